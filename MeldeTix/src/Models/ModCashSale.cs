/*
 * Flat row for a cash sale line: the voucher, item, customer name and mobile, formatted number,
 * voucher date as an int, and quantity with rate. Nothing is derived from these.
 */
using FluentValidation;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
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
