/*
 * Entity Framework entity for a ledger club, laid out like ItemClub and Department: an unbounded
 * string key, a Name of up to 255 characters, optional branch and user foreign keys, a required
 * NumId, and a Status that starts at 1.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class LedgerClub
    {
        [Key]
        public string Id { get; set; }

        [MaxLength(255)]
        public string Name { get; set; }

        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

        [ForeignKey("EnteredByNav")]
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }

        [Required]
        public int NumId { get; set; }

        [Required]
        public int Status { get; set; } = 1;
    }
}
