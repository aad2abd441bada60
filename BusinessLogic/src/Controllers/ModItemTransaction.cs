/*
 * Carries one item line of a voucher together with its header, party, branch, transport and tax
 * details, so one flat row holds all of them. All properties are plain get/set with no validation.
 * Amounts, taxes, rebates and commission are stored as supplied and are not derived from Quantity,
 * Rate or the percentages. Unset decimals read as 0 and unset strings read as null.
 */
namespace BusinessLogic.Controllers
{
    public class ModItemTransaction
    {
        public string VoucherId { get; set; }
        public string SeriesId { get; set; }
        public string Series { get; set; }
        public string Group { get; set; }
        /// <summary>
        /// Date and Dated are two separate int fields, and nothing here keeps them equal.
        /// </summary>
        public int Date { get; set; }
        public int Dated { get; set; }
        public int Number { get; set; }
        /// <summary>
        /// IsTDS is an int, so any flag meaning is a convention of whoever sets it; nothing limits
        /// it to 0 or 1.
        /// </summary>
        public int IsTDS { get; set; }
        public string GSTNum { get; set; }
        public string PAN { get; set; }
        public string BillToId { get; set; }
        public string BillTo { get; set; }
        public string BillToTAN { get; set; }
        public string BillToLegalName { get; set; }
        public string BillToAddress { get; set; }
        public string BillToEmail { get; set; }
        public string BillToContactNo { get; set; }
        public string BillToCity { get; set; }
        public string ShipTo { get; set; }
        public string ShipToTAN { get; set; }
        public string ShipToCity { get; set; }
        public string Branch { get; set; }
        public string BranchId { get; set; }
        public string Mill { get; set; }
        public string MillId { get; set; }
        public string Broker { get; set; }
        public string SaleAdviseNumber { get; set; }
        public string PaymentMode { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// InvNo, FormatedNumber and ReferenceNumber are independent strings, unlike Number, which
        /// is an int.
        /// </summary>
        public string InvNo { get; set; }
        public string FormatedNumber { get; set; }
        public string ReferenceNumber { get; set; }
        public string TransportDocNumber { get; set; }
        public string TransportVehicleNumber { get; set; }
        public string TransportFreightType { get; set; }
        public string ItemName { get; set; }
        public string ItemGrp1 { get; set; }
        public string ItemGrp2 { get; set; }
        public string ItemGrp3 { get; set; }
        public string ItemGrp1Name { get; set; }
        public string ItemGrp2Name { get; set; }
        public string ItemGrp3Name { get; set; }
        public string ItemId { get; set; }
        public decimal GST { get; set; }
        public string UOM { get; set; }
        public string ItemHSN { get; set; }
        public decimal Quantity { get; set; }
        public decimal Literage { get; set; }
        public string Variant { get; set; }
        public decimal Weight { get; set; }
        public decimal Rate { get; set; }
        /// <summary>
        /// Amount, AmountBeforeTcs, AmountBeforeTds, TaxableAmount, GSTAmt, Total and FinalAmount
        /// are each set separately, and the class computes none of them from the others.
        /// </summary>
        public decimal Amount { get; set; }
        public decimal AmountBeforeTcs { get; set; }
        public decimal AmountBeforeTds { get; set; }
        public decimal Rebate2 { get; set; }
        public decimal Rebate2Amount { get; set; }
        public decimal Rebate1 { get; set; }
        public decimal Rebate1Amount { get; set; }
        public decimal TaxableAmount { get; set; }
        /// <summary>
        /// IAmt, CAmt, SAmt and TAmt stand beside GST and TPer, but no code here ties an amount to
        /// its percentage.
        /// </summary>
        public decimal IAmt { get; set; }
        public decimal CAmt { get; set; }
        public decimal SAmt { get; set; }
        public decimal TAmt { get; set; }
        public decimal TPer { get; set; }
        /// <summary>
        /// TDSPer and TDSAmt are likewise stored, not derived.
        /// </summary>
        public decimal TDSPer { get; set; }
        public decimal TDSAmt { get; set; }
        public decimal GSTAmt { get; set; }
        public decimal Total { get; set; }
        public string Mode { get; set; }
        public string RegStatus { get; set; }
        public string StateName { get; set; }
        public string SaleTo { get; set; }
        public decimal FinalAmount { get; set; }
        public decimal CommissionPer { get; set; }
        public decimal CommissionAmt { get; set; }
        public decimal Rebate3 { get; set; }
        public decimal Rebate3Amount { get; set; }
    }
}
