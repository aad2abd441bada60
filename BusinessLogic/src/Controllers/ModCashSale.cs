/*
 * Carries one cash-sale line with voucher, item, customer name and mobile, an int date, quantity
 * and rate, and no amount is derived from them.
 */
namespace BusinessLogic.Controllers
{
    public class ModCashSale
    {        
        public string VoucherId { get; set; }
        public string ItemName { get; set; }
        public string CustomerName { get; set; }
        public string CashMobile { get; set; }
        public string FormatedNumber { get; set; }
        public int VoucherDate { get; set; }
        public decimal Quantity { get; set; }
        public decimal Rate { get; set; }
    }
}
