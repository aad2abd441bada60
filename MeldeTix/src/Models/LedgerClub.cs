/*
 * Names a club that a ledger can point to through LedgerClubId, tied to a branch and with Status
 * starting at 1, plus a validator that rejects a null, empty or whitespace-only Name.
 */
using FluentValidation;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class LedgerClub
    {
        public string Id { get; set; }
        
        public string Name { get; set; }

        public string Branch_Id { get; set; }
        public int Status { get; set; } = 1;
        public string EnteredBy { get; set; }
        public int NumId { get; set; }

        #region Virtual
        public virtual Branch BranchNav { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }
        #endregion
    }

    public class LedgerClubValidator : AbstractValidator<LedgerClub>
    {
        public LedgerClubValidator()
        {

            RuleFor(o => o.Name).NotEmpty();
        }
    }
}
