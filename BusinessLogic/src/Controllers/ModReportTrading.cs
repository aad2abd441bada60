/*
 * Holds one trading report row with group and ledger names and ids, two nature strings, an amount
 * and an int DisplayIndex.
 */
namespace BusinessLogic.Controllers
{
    public class ModReportTrading
    {
        public string GroupId { get; set; }
        public string LedgerGroup { get; set; }
        public string LedgerId { get; set; }
        public string Ledger { get; set; }
        public string Nature { get; set; }
        public string LedgerGpNature { get; set; }
        public decimal Amount { get; set; }
        public int DisplayIndex { get; set; }
    }    
}
