/*
 * Holds one stock movement row with serial, voucher, int date, type, godown and particular, and
 * stores Qty, Wht and Value as given.
 */
namespace BusinessLogic.Controllers
{
    public class ModReportStockDetail
    {
        public int Serial { get; set; }
        public string VoucherId { get; set; }
        public int Dated { get; set; }
        public string VoucherType { get; set; }
        public string FormatedNumber { get; set; }
        public string Godown { get; set; }
        public string Particular { get; set; }
        public decimal Qty { get; set; }
        public decimal Wht { get; set; }
        public decimal Value { get; set; }
            
    }
}
