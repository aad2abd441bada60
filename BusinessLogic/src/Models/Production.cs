/*
 * Maps a production header for one item, entered by a required user, with its detail lines in
 * ProductionMetas.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class Production
    {
        [Key]
        [MaxLength(50)]
        public string Id { get; set; }

        [ForeignKey("ItemNav")]
        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }


        /// <summary>
        /// Branch_Id is an optional plain column here, with no navigation property.
        /// </summary>
        public string Branch_Id { get; set; }


        [Required]
        public int NumId { get; set; }

        [Required]
        [ForeignKey("EnteredByNav")]
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }

        [Required]
        public int Status { get; set; } = 1;// 1='Active',0='Disabled'

        /// <summary>
        /// Starting with an empty list lets new lines be added without a null check. Each line
        /// links back through ProductionMeta.ProductionId.
        /// </summary>
        public virtual List<ProductionMeta> ProductionMetas { get; set; } = new List<ProductionMeta>();//navigation

    }
}
