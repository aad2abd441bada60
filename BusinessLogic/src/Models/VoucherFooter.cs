/*
 * One footer charge line of a voucher, linked to its Voucher and to a Sundry. It carries a Serial,
 * a name, and value, amount, brought-down and TDS figures stored as money columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class VoucherFooter
    {
        [Key]
        [Required]
        public string Id { get; set; }
        [ForeignKey("VoucherNav")]
        public string Voucher_Id { get; set; }
        public virtual Voucher VoucherNav { get; set; }
        [ForeignKey("SundryNav")]
        public string Sundry_Id { get; set; }
        public virtual Sundry SundryNav { get; set; }
        public int Serial { get; set; }
        /// <summary>
        /// The name is capped at 50 characters, so a longer sundry name must be shortened before
        /// saving.
        /// </summary>
        [MaxLength(50)]
        public string Name { get; set; }
        [Column(TypeName = "money")]
        public decimal Value { get; set; }
        [Column(TypeName = "money")]
        public decimal Amount { get; set; }
        [Column(TypeName = "money")]
        public decimal BroughtDown { get; set; }
        [Column(TypeName = "money")]        
        public decimal TDSAmount { get; set; }
        public int Type { get; set; }
        public string Nature { get; set; }
    }
}
