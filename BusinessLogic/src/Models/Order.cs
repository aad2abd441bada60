/*
 * Maps one order line keyed by a string Id, tied to an item and to a ledger through LedgerIndex
 * rather than Ledger directly. Quantity, weight and rate are money columns, and Serial is
 * required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class Order
    {
        [MaxLength (50)]
        [Key]
        public string Id { get; set; }//primary key

        [MaxLength(255)]
        public string Type { get; set; }

        [MaxLength (255)]
        public string VoucherId { get; set; }

        [MaxLength(255)]
        public string RVoucherId { get; set; }

        [MaxLength(255)]
        public string Remark { get; set; }


        /// <summary>
        /// Ledger_Id holds a LedgerIndex Id, which in turn maps to a Ledger through
        /// LedgerIndex.LedgerId.
        /// </summary>
        [ForeignKey("LedgerIndexNav")]
        public string Ledger_Id { get; set; }
        public virtual LedgerIndex LedgerIndexNav { get; set; }

        [ForeignKey("ItemNav")]
        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }

        [Column(TypeName = "money")]
        public decimal Quantity { get; set; }

        [Column(TypeName = "money")]
        public decimal Weight { get; set; }

        [Column(TypeName = "money")]
        public decimal Rate { get; set; }
        
        [Required]
        public int Serial { get; set; }
    }
}
