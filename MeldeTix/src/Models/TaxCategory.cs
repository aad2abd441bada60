using System.ComponentModel.DataAnnotations.Schema;

namespace MeldeTix.Models
{
    public class TaxCategory
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public int IsService { get; set; }
        public decimal GST { get; set; }
        public string PurLedgerId { get; set; }
        public virtual LedgerIndex PurLedgerIndexNav { get; set; }
        public string SaleLedgerId { get; set; }
        public virtual LedgerIndex SaleLedgerIndexNav { get; set; }
        public string CInLedgerId { get; set; }
        public virtual LedgerIndex CInLedgerIndexNav { get; set; }
        public string SInLedgerId { get; set; }
        public virtual LedgerIndex SInLedgerIndexNav { get; set; }
        public string IInLedgerId { get; set; }
        public virtual LedgerIndex IInLedgerIndexNav { get; set; }
        public string COutLedgerId { get; set; }
        public virtual LedgerIndex COutLedgerIndexNav { get; set; }
        public string SOutLedgerId { get; set; }
        public virtual LedgerIndex SOutLedgerIndexNav { get; set; }
        public string IOutLedgerId { get; set; }
        public virtual LedgerIndex IOutLedgerIndexNav { get; set; }
        public string Branch_Id { get; set; }

        public int NumId { get; set; }
        public string EnteredBy { get; set; }
        /// <summary>
        /// Status starts at 1. Unlike Sundry and Production, this class has no branch or user
        /// navigation, only the raw Branch_Id and EnteredBy strings.
        /// </summary>
        public int Status { get; set; } = 1;
    }
}
