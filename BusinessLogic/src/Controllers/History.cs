/*
 * Flat record with no behavior: its auto-properties hold voucher, item, ledger, commission, rebate
 * and tax values side by side, so one instance can carry a voucher header and one item line
 * together. Nothing here computes or checks any value. Amounts and percentages are stored as
 * given, unset decimals read as 0, and unset strings read as null.
 */
namespace BusinessLogic.Controllers
{
    public class History
    {
        public string VoucherId { get; set; }
        
        public string VoucherSeriesId { get; set; }
        public string VoucherGroupName { get; set; }
        public string VouGroupId { get; set; }
        public int InvNumber { get; set; }
        /// <summary>
        /// Dated and LiftingDated are int, not DateTime, so comparing or sorting them follows plain
        /// integer order, and any date meaning depends on what fills them.
        /// </summary>
        public int Dated { get; set; }
        public int LiftingDated { get; set; }
        public decimal VoucherAmount { get; set; }
        public decimal Quantity { get; set; }
        public decimal Weight { get; set; }
        public decimal Rate { get; set; }

        public string ItemName { get; set; }
        public decimal ItemTaxable { get; set; }
        public decimal ItemAmount { get; set; }
        public string HSNCode { get; set; }

        public string Ledger { get; set; }
        public string LedgerID { get; set; }
        public string LedgerAddress1 { get; set; }
        public string LedgerAddress2 { get; set; }
        public string LedgerContact1 { get; set; }
        public string LedgerContact2 { get; set; }
        public string LedgerEmail { get; set; }
        public string LedgerGSTIN { get; set; }
        
        public string Agent { get; set; }
        public string ItemGroup1 { get; set; }
        public string ItemGroup2 { get; set; }
        public string ItemGroup3 { get; set; }
        public string ItemGroup4 { get; set; }
        public decimal CommissionPercentage { get; set; }
        public decimal CommissionRate { get; set; }
        public string ItemId { get; set; }
        
        public int VoucherGroupAccountsBooks { get; set; }
        public int VoucherGroupInventoryBooks { get; set; }
        
        public string Variant { get; set; }        
        public decimal VariantValue { get; set; }

        /// <summary>
        /// Each rebate rate and its amount are separate properties, and the class does not derive
        /// Rebate1Amount from Rebate1 or from any base, so a caller who changes one must set the
        /// other itself.
        /// </summary>
        public decimal Rebate1 { get; set; }
        public decimal Rebate1Amount { get; set; }
        public decimal Rebate2 { get; set; }
        public decimal Rebate2Amount { get; set; }
        public decimal Rebate3 { get; set; }
        public decimal Rebate3Amount { get; set; }
        /// <summary>
        /// CPer through TPer and CAmount through TAmount are independent settable values; no code
        /// here links a percentage to its amount or checks that they add up.
        /// </summary>
        public decimal CPer { get; set; }
        public decimal SPer { get; set; }
        public decimal IPer { get; set; }
        public decimal TPer { get; set; }
        public decimal GridAmount { get; set; }
        
        public decimal CAmount { get; set; }
        public decimal SAmount { get; set; }
        public decimal IAmount { get; set; }
        public decimal TAmount { get; set; }

        public string FormatedNumber { get; set; }
        public string MetaRemark1 { get; set; }
        public string MetaRemark2 { get; set; }
    }
}
