/*
 * Defines a third flat group type, shaped like ItemGroup2. It has a required name, branch and
 * creator, with 50-character ids and a 100-character name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class ItemGroup3
    {
        [Key]
        [Required]
        [MaxLength(50)]
        public string Id { set; get; }
        [Required]
        [MaxLength(100)]
        public string Name { set; get; }

        [Required]
        [MaxLength(50)]
        [ForeignKey("BranchNav")]
        public string Branch_Id { set; get; }
        public virtual Branch BranchNav { set; get; }

        [Required]
        [MaxLength(50)]
        [ForeignKey("EnteredByNav")]
        public string EnteredBy { set; get; }
        public virtual UserInfo EnteredByNav { set; get; }

        [Required]
        public int NumId { set; get; }

        /// <summary>
        /// Status starts at 1 on a new instance, while an unassigned NumId stays 0 and still passes
        /// [Required].
        /// </summary>
        [Required]
        public int Status { set; get; } = 1;
    }
}
