/*
 * Named grouping of vouchers owned by a branch, recording the user who entered it. Name, branch,
 * user and NumId are required; Alias is optional.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class VoucherGroup
    {
        [Key]
        [Required]
        public string Id { get; set; }
        [Required]
        [MaxLength(255)]
        public string Name { get; set; }
        [MaxLength(255)]
        public string Alias { get; set; }
        [Required]
        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        [Required]
        [ForeignKey("EnteredByNav")]
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }
        [Required]
        public int NumId { get; set; }
        /// <summary>
        /// AccountsBook and InventoryBook are ints with no initializer, so they start at 0, while
        /// Status starts at 1.
        /// </summary>
        public int AccountsBook { get; set; }
        public int InventoryBook { get; set; }
        public int Status { get; set; } = 1;
    }
}
