/*
 * Flat summary row of debit and credit amounts per ledger and ledger group, with a narration.
 */
using FluentValidation;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class ModCashSummary
    {
        public string LedgerGroup { get; set; }
        public string Ledger { get; set; }
        public string Narration { get; set; }
        public decimal Dr { get; set; }
        public decimal Cr { get; set; }
    }
}
