/*
 * Describes an item club tied to a branch and to the user who entered it. Its validator requires a
 * Name that is not null, empty or whitespace.
 */
using FluentValidation;

namespace MeldeTix.Models
{
    public class ItemClub
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Branch_Id { get; set; }

        
        public virtual Branch BranchNav { get; set; }

        public string EnteredBy { get; set; }


        public virtual UserInfo EnteredByNav { get; set; }

        public int NumId { get; set; }


        /// <summary>
        /// Set to 1 for each new club.
        /// </summary>
        public int Status { get; set; } = 1;
    }

    public class ItemClubValidator : AbstractValidator<ItemClub>
    {
        public ItemClubValidator()
        {
            RuleFor(o => o.Name).NotEmpty();
        }
    }
}
