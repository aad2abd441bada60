/*
 * A sundry charge definition with a type, a default value, optional ledger and TDS head links, and
 * Nature, On and RoundOff text. It also carries branch, numbering and entry details.
 */
namespace MeldeTix.Models
{
    public class Sundry
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// DefaultValue starts at zero and Status at 1. BranchV and EnteredByV are plain strings
        /// set by whatever fills them; they are not derived from the navigations.
        /// </summary>
        public decimal DefaultValue { get; set; } = new decimal(0);
        public int EffectSalePurchaseLedger { get; set; }
        public string Ledger_Id { get; set; }
        public virtual Ledger LedgerNav { get; set; }
        public string TDSHead_Id { get; set; }
        public virtual TDSHead TDSHeadNav { get; set; }
        public string Nature { get; set; }
        public string On { get; set; }
        public string RoundOff { get; set; }

        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        public int NumId { get; set; }
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }
        public int Status { get; set; } = 1;
        public string BranchV { get; set; }
        public string EnteredByV { get; set; }
    }
}
