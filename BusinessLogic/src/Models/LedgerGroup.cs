/*
 * Maps a ledger group that belongs to a required branch and may sit under a parent group of the
 * same type, forming a tree through Under and UnderNav. HierarchyId, NumId and Status are
 * required. For new objects, IsSystem defaults to false and DisplayIndex to 1.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class LedgerGroup
    {

        [Key]
        [Required]
        public string Id { get; set; }//Primary Key

        [Required]
        [MaxLength(255)]
        public string Name { get; set; }

        [Required]
        [MaxLength(255)]
        public string Alias { get; set; }

        [Required]
        [MaxLength(1)]
        public string Nature { get; set; } // N=NA,C=Capital,L=Liababilities,A=Assets,E=Expenses,I=Income

        /// <summary>
        /// A null Under leaves the group without a parent, and the key points back into this same
        /// table.
        /// </summary>
        [ForeignKey("UnderNav")]
        public string Under { get; set; }
        public virtual LedgerGroup UnderNav { get; set; }

        [Required]
        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

        [ForeignKey("EnteredByNav")]
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }

        [Required]
        public int NumId { get; set; }


        [Required]
        [MaxLength(255)]
        public string HierarchyId { get; set; }

        [Required]
        public int Status { get; set; } = 1;// 1='Active',0='Disabled'

        public bool IsSystem { get; set; } = false;

        public int DisplayIndex { get; set; } = 1;

    }
}
