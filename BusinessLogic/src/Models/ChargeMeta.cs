/*
 * One line of a charge set that joins a ChargeSet and a Sundry by string keys, with an order
 * Serial, a money Amount and a Status that starts at 1.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace BusinessLogic.Models
{
    public class ChargeMeta
    {
        /// <summary>
        /// The key is capped at 50 characters.
        /// </summary>
        [Key]
        [MaxLength(50)]
        public string Id { get; set; }

        [ForeignKey("ChargeSetNav")]
        public string ChargeSetId { get; set; }
        public virtual ChargeSet ChargeSetNav { get; set; }

        public int Serial { get; set; }

        [ForeignKey("SundryNav")]
        public string SundryId { get; set; }
        public virtual Sundry SundryNav { get; set; }

        [Column(TypeName = "money")]
        public decimal Amount { get; set; }

        [Required]
        public int Status { get; set; } = 1;
    }
}
