/*
 * Declares data-only row types alongside an empty partial of ReportController, which derives from
 * the Web API ApiController. Each row type is a set of public auto-properties with no
 * constructors, validation or behavior. Because every member is settable and each class has the
 * default parameterless constructor, instances can be filled field by field or populated by a
 * serializer or mapper by property name. None of the types reference each other; the only links
 * are matching values such as VoucherId, which appears on several of them. Anything not set keeps
 * its default: null for strings, zero for numbers.
 */
using System.Web.Http;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
    }
    #region Manufacturing Report Calculations

    /// <summary>
    /// Date and Time are ints rather than DateTime, so whatever encoding produces them must be read
    /// back the same way; nothing here checks their range.
    /// </summary>
    public class ModAuditTrail
    {
        public int Date { get; set; }
        public string VoucherId { get; set; }
        public string Action { get; set; }
        public int Time { get; set; }
        /// <summary>
        /// Both JSON strings are carried as raw text; this class does not parse or compare them.
        /// </summary>
        public string VoucherJson1 { get; set; }
        public string VoucherJson2 { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string VoucherSeriesName { get; set; }

    }
    /// <summary>
    /// Shares VoucherId, VehicleNumber and LedgerGroup with ModPurchaNakalItem; matching on
    /// VoucherId is the only link between the two, as neither holds a reference to the other.
    /// </summary>
    public class ModPurchaNakal
    {
        public string VoucherId { get; set; }
        public string LedgerGroupId { get; set; }
        public string LedgerName { get; set; }
        public string FormatedNumber { get; set; }
        public string VehicleNumber { get; set; }
        public string LedgerGroup { get; set; }
        public decimal TotalAmount { get; set; }

    }
    public class ModPurchaNakalItem
    {
        public string ItemName { get; set; }
        public string VoucherId { get; set; }
        public string VehicleNumber { get; set; }
        public string LedgerGroup { get; set; }
        public decimal Quantity { get; set; }
        public decimal GridAmount { get; set; }
        public decimal Weight { get; set; }
        public decimal FreeWeight { get; set; }
        public decimal Rate { get; set; }


    }
    public class ModCashSummary
    {
        public string LedgerGroup { get; set; }
        public string Ledger { get; set; }
        public string Narration { get; set; }
        /// <summary>
        /// Dr and Cr are separate decimal columns that both default to zero, so a row with only one
        /// side set still carries 0 on the other.
        /// </summary>
        public decimal Dr { get; set; }
        public decimal Cr { get; set; }

    }
    /// <summary>
    /// VoucherDate, Dated and DueDate are plain ints, so any ordering or due comparison relies on
    /// the callers' encoding sorting correctly as integers.
    /// </summary>
    public class ModBillDue
    {
        public int VoucherDate { get; set; }
        public int Dated { get; set; }
        public int DueDate { get; set; }
        public int Number { get; set; }
        public string FormatedNumber { get; set; }
        public string ReferenceNumber { get; set; }
        public string Ledger { get; set; }
        public decimal Amount { get; set; }
    }
    /// <summary>
    /// The weights, Rate and Freight are independent decimals; none is computed from another, so
    /// NetWeight is not derived from PartyWeight or DeductionWeight here.
    /// </summary>
    public class ModKantaReport
    {
        public string Id { get; set; }
        public string ItemId { get; set; }
        public string Item { get; set; }
        public int Slip { get; set; }
        public string VehicleNo { get; set; }
        public string Party { get; set; }
        public string INV { get; set; }
        public string GRNo { get; set; }
        public decimal PartyWeight { get; set; }
        public decimal NetWeight { get; set; }
        public decimal ReceiptWeight { get; set; }
        public decimal DeductionWeight { get; set; }
        public decimal Rate { get; set; }
        public decimal Freight { get; set; }
        public string GrossScale { get; set; }
    }
    /// <summary>
    /// Amount, Discount, Freight, Total and the commission amounts are stored rather than computed
    /// from the rates, so they stay consistent only if they are set together.
    /// </summary>
    public class CrissCrossReport
    {
        public string VoucherId { get; set; }
        public int SaudaDate { get; set; }
        public int DeliveryDate { get; set; }
        public string BillNo { get; set; }
        public string VehicleNo { get; set; }
        public string PurFrom { get; set; }
        public string SaleTo { get; set; }
        public string Item { get; set; }
        public string Variant { get; set; }
        public decimal Quantity { get; set; }
        public decimal Rate { get; set; }
        public decimal Amount { get; set; }
        public decimal Discount { get; set; }
        public decimal DiscountPer { get; set; }
        public decimal Freight { get; set; }
        public decimal Total { get; set; }
        public string Narration { get; set; }
        public decimal CommPer { get; set; }
        public decimal CommPerAmt { get; set; }
        public decimal CommAt { get; set; }
        public decimal CommAtAmt { get; set; }
    }
    /// <summary>
    /// The rates and Qty are int here, so fractional values cannot be held, unlike the decimal
    /// fields of SugarDifferenceRegister.
    /// </summary>
    public class SugarDifference
    {
        public string DONumber { get; set; }
        public int PurchaseRate { get; set; }
        public int DORate { get; set; }
        public int Qty { get; set; }
    }
    public class StockIssueReport
    {
        public string ItemGroup { get; set; }
        public string ItemName { get; set; }
        public string Ledger { get; set; }
        public decimal Amt { get; set; }
        public decimal Qty { get; set; }
        public string LedgerGroup { get; set; }
    }
    /// <summary>
    /// The purchase and sale sides each have their own quantity, rate and two commission fields,
    /// held side by side on one row with no derived totals.
    /// </summary>
    public class SugarDifferenceRegister
    {
        public string Id {get; set;}
	    public string EntryNo {get; set;}
	    public int VoucherDate {get; set;}
	    public string PurLedger {get; set;}
	    public string SaleLedger {get; set;}
	    public string Mill {get; set;}
	    public string MillGrade {get; set;}
	    public string DONumber {get; set;}
	    public string Remark {get; set;}
        public decimal PurQty { get; set; }
        public decimal PurRate { get; set; }
        public decimal SaleQty { get; set; }
        public decimal SaleRate { get; set; }
        public decimal DoRate { get; set; }
        public decimal PurCommQtl { get; set; }
        public decimal PurCommPer { get; set; }
        public decimal SaleCommQtl { get; set; }
        public decimal SaleCommPer { get; set; }
    }
    #endregion 
}
