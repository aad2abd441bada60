/*
 * Defines an item group that can nest: Under holds the Id of a parent ItemGroup, and UnderNav
 * resolves it through a self-reference. A group must have a branch, a creator and a NumId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class ItemGroup
    {
        [Key]
        [Required]
        public string Id { set; get; }
        [Required]
        [MaxLength(255)]
        public string Name { set; get; }
        /// <summary>
        /// Under has no [Required], so a group can have no parent and then sits at the top of the
        /// tree.
        /// </summary>
        [ForeignKey("UnderNav")]
        public string Under { set; get; }
        public virtual ItemGroup UnderNav { set; get; }

        [Required]
        [ForeignKey("BranchNav")]
        public string Branch_Id { set; get; }
        public virtual Branch BranchNav { set; get; }

        [Required]
        [ForeignKey("EnteredByNav")]
        public string EnteredBy { set; get; }
        public virtual UserInfo EnteredByNav { set; get; }

        [Required]
        public int NumId { set; get; }

        /// <summary>
        /// Status starts at 1, and NumId is 0 unless it is assigned.
        /// </summary>
        [Required]
        public int Status { set; get; } = 1;
    }
}
