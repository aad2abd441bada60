/*
 * Holds one voucher list entry with an int date, bill-to and ship-to, series name and id, voucher
 * id, formatted number, amount and mode.
 */
namespace BusinessLogic.Controllers
{
    public class ModVoucherList
    { 
        public int Date { get; set; }
        public string BillTo { get; set; }
        public string ShipTo { get; set; }
        public string SeriesName { get; set; }
        public string SeriesId { get; set; }
        public string VoucherId { get; set; }
        public string FormatedNumber { get; set; }
        public decimal Amount { get; set; }
        public string Mode { get; set; }
    }
}
