/*
 * Holds one row with voucher group, ledger name, an int Sno, narration, a string Number,
 * particular and amount.
 */
namespace BusinessLogic.Controllers
{
    public class ModTemp{
        public string VoucherGroup { get; set; }
        public string LedgerName { get; set; }
        public int Sno { get; set; }
        public string Narration { get; set; }
        public string Number { get; set; }
        public string Particular { get; set; }
        public decimal Amount { get; set; }
    }    
}
