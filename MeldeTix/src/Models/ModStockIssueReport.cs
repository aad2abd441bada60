/*
 * Holds one flat report row: four text fields naming item and ledger groupings, plus decimal Amt
 * and Qty, which start at zero.
 */
namespace MeldeTix.Models
{
    public class ModStockIssueReport
    {
        public string ItemGroup { get; set; }
        public string ItemName { get; set; }
        public string LedgerGroup { get; set; }
        public string Ledger { get; set; }
        public decimal Amt { get; set; }
        public decimal Qty { get; set; }
    }
}
