/*
 * Maps a role with a name of at most 50 characters that must belong to a branch. NumId is
 * required, and Status starts at 1 for new objects.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class Role
    {

        [Key]
        [Required]
        public string Id { get; set; }//Primary Key

        [Required]
        [MaxLength(50)]
        public string Name { get; set; }

        [Required]
        public int NumId { get; set; }

        [Required]
        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

        [Required]
        public int Status { get; set; } = 1;// 1='Active',0='Disabled'



    }
}
