/*
 * Holds one row of an account report: voucher, ledger and narration strings with debit, credit,
 * running balance and interest figures, plus an optional list of LedgerInventory rows.
 */
using System.Collections.Generic;
using BusinessLogic.Models;

namespace BusinessLogic.Controllers
{
    public class ModReportAccount
    {
        /// <summary>
        /// Dated and SerialNo are nullable ints, so a row may have neither, and callers reading
        /// them must handle null.
        /// </summary>
        public int? Dated { get; set; }
        public int? SerialNo { get; set; }
        public string Name { get; set; }
        public string FormatedNumber { get; set; }
        public string LedgerId { get; set; }
        public string VoucherId { get; set; }
        public string Type { get; set; }
        public string Ledger { get; set; }
        public string LedgerName { get; set; }
        public string OppLedger { get; set; }
        public string LedgerGroup { get; set; }
        public string Narration { get; set; }
        public string ReferenceNumber { get; set; }
        public decimal Amount { get; set; }

        public string DrCr { get; set; }
        public decimal Interest { get; set; }
        public decimal Dr { get; set; }
        public decimal Cr { get; set; }
        public decimal RunningBal { get; set; }
        public decimal Days { get; set; }
        public decimal Rate { get; set; }
        
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }

        /// <summary>
        /// lstInventory stays null until it is assigned, because nothing here creates an empty
        /// list.
        /// </summary>
        public List<LedgerInventory> lstInventory { get; set; }
    }
}
