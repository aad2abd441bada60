/*
 * Holds one report row with voucher, ledger and group strings and the Amount, Interest, Dr and Cr
 * figures; no property is derived from another.
 */
namespace BusinessLogic.Controllers
{
    public class ModReportPurchaNakal
    {
        /// <summary>
        /// Dated and SerialNo are nullable ints, so a row may lack either.
        /// </summary>
        public int? Dated { get; set; }
        public int? SerialNo { get; set; }
        public string FormatedNumber { get; set; }
        public string LedgerId { get; set; }
        public string VoucherId { get; set; }
        public string Type { get; set; }
        public string Ledger { get; set; }
        public string OppLedger { get; set; }
        public string LedgerGroup { get; set; }
        public string VoucherGroup { get; set; }
        public string Svnum { get; set; }
        public string Narration { get; set; }
        public string ReferenceNumber { get; set; }
        public decimal Amount { get; set; }
        public decimal Interest { get; set; }
        public decimal Dr { get; set; }
        public decimal Cr { get; set; }
    }
}
