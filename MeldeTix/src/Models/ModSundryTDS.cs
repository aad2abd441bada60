/*
 * One row per party charge: ledger, voucher number, section, integer date, and an Amount with a
 * separate TDSAmount.
 */
namespace MeldeTix.Models
{
    public class ModSundryTDS
    {
        public string Ledger_Id { get; set; }
        public string VNumber { get; set; }
        public string Party { get; set; }
        public string Charge_Name { get; set; }
        public string Section { get; set; }
        public int VoucherDate { get; set; }
        public decimal Amount { get; set; }
        public decimal TDSAmount { get; set; }
    }
}
