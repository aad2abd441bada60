/*
 * Maps one stock line of a voucher, keyed by its own Id and required to point at a Voucher. It
 * holds an item, money-typed quantity, weight and amount, five remark strings and a batch number.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class StocksBook
    {
        [Key]
        [Required]
        [MaxLength(50)]
        public string Id { get; set; }//primary key

        [Required]
        [MaxLength(50)]
        [ForeignKey("VoucherNav")]
        public string VoucherId { get; set; }
        public virtual Voucher VoucherNav { get; set; }

        /// <summary>
        /// Serial is a plain int and carries no uniqueness rule within a voucher here.
        /// </summary>
        public int Serial{ get; set; }

        [ForeignKey("ItemNav")]
        [MaxLength(50)]
        public string ItemId { get; set; }

        public virtual Item ItemNav { get; set; }

        [Column(TypeName = "money")]
        public decimal Quantity { get; set; }

        [Column(TypeName = "money")]
        public decimal Weight { get; set; }

        [Column(TypeName = "money")]
        public decimal Amount { get; set; }


        [MaxLength(255)]
        public string Remark1 { get; set; }

        [MaxLength(255)]
        public string Remark2 { get; set; }

        [MaxLength(255)]
        public string Remark3 { get; set; }

        [MaxLength(255)]
        public string Remark4 { get; set; }

        [MaxLength(255)]
        public string Remark5 { get; set; }

        /// <summary>
        /// GodownId holds a LedgerIndex Id, so the godown resolves through LedgerIndex to a Ledger,
        /// the same path Order.Ledger_Id uses.
        /// </summary>
        [ForeignKey("LedgerIndexNav")]
        [MaxLength(50)]
        public string GodownId { get; set; }
        public virtual LedgerIndex LedgerIndexNav { get; set; }

        [MaxLength(255)]
        public string BatchNo { get; set; }

        public int A { get; set; } = 0;

        public int B { get; set; } = 0;

        public int AB { get; set; } = 0;

    }
}
