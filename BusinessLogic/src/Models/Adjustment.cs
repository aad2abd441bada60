/*
 * Entity for one adjustment row that links a ledger and a voucher, with a reference, dates held as
 * ints, a required money amount and a remark.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class Adjustment
    {
        [Key]
        [Required]
        public string Id { get; set; }

        public int Serial { get; set; }

        public int RecordNumber { get; set; }

        [ForeignKey("LedgerIndexNav")]
        public string LedgerId { get; set; }
        public virtual LedgerIndex LedgerIndexNav { get; set; }

        [ForeignKey("VoucherNav")]
        public string Voucher_Id { get; set; }
        public virtual Voucher VoucherNav { get; set; }

        public int IsNew { get; set; }

        [MaxLength(255)]
        public string ReffNo { get; set; }

        /// <summary>
        /// Dated and DueDate are both ints, not DateTime values.
        /// </summary>
        public int Dated { get; set; }

        public int DueDate { get; set; }

        /// <summary>
        /// Amount starts at 0. Because decimal is a value type, the [Required] check below always
        /// finds a value.
        /// </summary>
        private decimal amount = 0;
        [Required]
        [Column(TypeName = "money")]
        public decimal Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        [MaxLength(255)]
        public string Remark { get; set; }

        public int A { get; set; } = 0;

        public int B { get; set; } = 0;

        public int AB { get; set; } = 0;
    }
}
