/*
 * Entity Framework entity for a named charge set that belongs to a required branch and records the
 * user who entered it. Its ChargeMetas list holds the ChargeMeta rows attached to the set.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class ChargeSet
    {
        [Key]
        [MaxLength(50)]
        public string Id { get; set; }

        [MaxLength(50)]
        [Required]
        public string Name { get; set; }

        [MaxLength(50)]
        [Required]
        public string Alias { get; set; }

        [Required]
        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

        [Required]
        public int NumId { get; set; }

        [Required]
        [ForeignKey("EnteredByNav")]
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }

        [Required]
        public int Status { get; set; } = 1;

        /// <summary>
        /// Starts as an empty list, so new sets can take ChargeMeta rows without a null check.
        /// </summary>
        public virtual List<ChargeMeta> ChargeMetas { get; set; } = new List<ChargeMeta>();
    }
}
