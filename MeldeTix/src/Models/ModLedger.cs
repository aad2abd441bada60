/*
 * Flat text-only copy of a ledger's main fields, with Ledger, LedgerGroup and State as strings
 * rather than ids or navigation links, and with no validation or defaults.
 */
using FluentValidation;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class ModLedger
    {
        public string Ledger { get; set; }
        public string LedgerGroup { get; set; }

        public string Alias { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string ContactNumber1 { get; set; }
        public string ContactNumber2 { get; set; }
        public string State { get; set; }
        public string EmailId { get; set; }
        public string PAN { get; set; }
        public string RegStatus { get; set; }
        public string AdhaarNo { get; set; }
    }
}
