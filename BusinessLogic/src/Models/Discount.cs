/*
 * Maps one discount row that can point at an item group, an item, a ledger group and a ledger.
 * Each link is an optional string foreign key with its own navigation property. Quantity, rebate
 * and rate are stored as SQL Server money columns. Branch_Id and NumId are required plain columns
 * with no navigation property.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class Discount
    {
        [Key]
        [Required]
        [MaxLength(50)]
        public string Id { get; set; } //Primary Key

        [ForeignKey("ItemGroupNav")]
        public string ItemGroupId { get; set; }
        public virtual ItemGroup ItemGroupNav { get; set; }

        [ForeignKey("ItemNav")]
        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }

        [ForeignKey("LedgerGroupNav")]
        public string LedgerGroupId { get; set; }
        public virtual LedgerGroup LedgerGroupNav { get; set; }

        [ForeignKey("LedgerNav")]
        public string LedgerId { get; set; }
        public virtual Ledger LedgerNav { get; set; }

        /// <summary>
        /// The money type keeps four decimal places, so finer fractions are not stored.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal Quantity { get; set; }

        [Column(TypeName = "money")]
        public decimal RebateValue { get; set; }

        [Column(TypeName = "money")]
        public decimal Rate { get; set; }


        [Required]
        [MaxLength(50)]
        public string Branch_Id { get; set; }

        [Required]
        public int NumId { get; set; }

        [Required]
        public int Status { get; set; } = 1;// 1='Active',0='Disabled'
    }
}
