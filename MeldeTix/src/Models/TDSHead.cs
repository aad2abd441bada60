/*
 * Describes a TDS head with a decimal Limit and Percentage, a ledger key with its navigation
 * object, a Section, and branch and entry fields.
 */
namespace MeldeTix.Models
{
    public class TDSHead
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public decimal Limit { get; set; }
        public decimal Percentage { get; set; }
        public string Ledger_Id { get; set; }
        /// <summary>
        /// Ledger_Id holds the key and LedgerIndexNav the linked object; nothing here keeps the two
        /// in step.
        /// </summary>
        public virtual LedgerIndex LedgerIndexNav { get; set; }
        public string Section { get; set; }
        public string Branch_Id { get; set; }
        public int NumId { get; set; }
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }
        /// <summary>
        /// Status starts at 1 on every new instance.
        /// </summary>
        public int Status { get; set; } = 1;
        public string LedgersName { get; set; }
    }
}
