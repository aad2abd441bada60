/*
 * Carries one cashier entry with its ledger, group, int date and amount, plus the debit and credit
 * account names as plain strings.
 */
namespace BusinessLogic.Controllers
{
    public class ModCashier
    {        
        public string VoucherId { get; set; }
        public string Ledger { get; set; }
        public string Group { get; set; }
        public int Date { get; set; }
        public string FormatedNumber { get; set; }
        public decimal Amount { get; set; }
        public string DebitAcc { get; set; }
        public string CreditAcc { get; set; }
    }
}
