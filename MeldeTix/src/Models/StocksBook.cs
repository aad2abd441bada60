/*
 * One stock line of a voucher: serial position, item, quantity, weight, amount and five remarks.
 * It also has a GodownId next to a LedgerIndex navigation.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MeldeTix.Models
{
    public class StocksBook
    {
        public string Id { get; set; }
        public string VoucherId { get; set; }
        public virtual Voucher VoucherNav { get; set; }
        public int Serial { get; set; }
        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// Weight and Amount default to zero and map to money columns. Quantity has no column type
        /// given.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal Weight { get; set; } = new decimal(0);
        [Column(TypeName = "money")]
        public decimal Amount { get; set; } = new decimal(0);
        public string Remark1 { get; set; }
        public string Remark2 { get; set; }
        public string Remark3 { get; set; }
        public string Remark4 { get; set; }
        public string Remark5 { get; set; }

        public string GodownId { get; set; }
        public virtual LedgerIndex LedgerIndexNav { get; set; }

        public int A { get; set; } = 0;
        public int B { get; set; } = 0;
        public int AB { get; set; } = 0;
    }
}
