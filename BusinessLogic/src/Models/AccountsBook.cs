/*
 * Entity for one posting row that joins a voucher, a ledger and an opposite ledger by string
 * foreign keys, with an amount, serial, reference, narration and an integer date.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace BusinessLogic.Models
{
    public class AccountsBook
    {
        [Key]
        [Required]
        public string Id { get; set; }

        [ForeignKey("VoucherNav")]
        public string VoucherId { get; set; }
        public virtual Voucher VoucherNav { get; set; }

        public int Serial { get; set; }

        [ForeignKey("LedgerIndexNav")]
        public string Ledger_Id { get; set; }
        public virtual LedgerIndex LedgerIndexNav { get; set; }

        /// <summary>
        /// This key and Ledger_Id both point at LedgerIndex; the ForeignKey names keep the two
        /// navigation properties apart.
        /// </summary>
        [ForeignKey("OppositeLedgerIndexNav")]
        public string OppositeLedger_Id { get; set; }
        public virtual LedgerIndex OppositeLedgerIndexNav { get; set; }

        /// <summary>
        /// The backing field starts at 0, so a new row reads Amount as zero until it is set.
        /// </summary>
        private decimal amount = 0;

        [Column(TypeName = "money")]
        public decimal Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        [MaxLength(255)]
        public string ReferenceNumber { get; set; }

        [MaxLength(255)]
        public string Narration { get; set; }

        public int A { get; set; } = 0;

        public int B { get; set; } = 0;

        public int AB { get; set; } = 0;

        /// <summary>
        /// The date is held as an int, not a DateTime.
        /// </summary>
        public int Dated { get; set; }

    }
}
