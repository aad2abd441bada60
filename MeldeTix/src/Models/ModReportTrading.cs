/*
 * One ledger line with its group, nature and integer DisplayIndex. It carries an Amount alongside
 * separate income, expense, asset and liability columns.
 */
namespace MeldeTix.Models
{
    public class ModReportTrading
    {
        public string GroupId { get; set; }
        public string LedgerGroup { get; set; }
        public string LedgerId { get; set; }
        public string Ledger { get; set; }
        public string Nature { get; set; }
        public string LedgerGpNature { get; set; }
        public int DisplayIndex { get; set; }
        public decimal Amount { get; set; }
        public decimal Income { get; set; }
        public decimal Expense { get; set; }
        public decimal Assets { get; set; }
        public decimal Liabilities { get; set; }
    }
}
