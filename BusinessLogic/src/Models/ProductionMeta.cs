/*
 * Maps one detail line of a Production, linked by ProductionId, naming an item with a serial
 * number and money-typed quantity and weight.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class ProductionMeta
    {
        [Key]
        [MaxLength(50)]
        public string Id { get; set; }

        [ForeignKey("ProductionNav")]
        public string ProductionId { get; set; }
        public virtual Production ProductionNav { get; set; }

        [ForeignKey("ItemNav")]
        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }

        /// <summary>
        /// Serial is a plain int with no key or uniqueness rule declared on it.
        /// </summary>
        public int Serial { get; set; }

        [Column(TypeName = "money")]
        public decimal Quantity { get; set; }

        [Column(TypeName = "money")]
        public decimal Weight { get; set; }
    }
}
