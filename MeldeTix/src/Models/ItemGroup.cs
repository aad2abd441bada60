/*
 * Describes an item group that can sit under a parent group through Under and UnderNav. Its
 * validator only checks that Name is not null, so an empty Name passes.
 */
using FluentValidation;

namespace MeldeTix.Models
{
    public class ItemGroup
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Under { get; set; }


        public virtual ItemGroup UnderNav { get; set; }
    }
    public class ItemGroupValidator : AbstractValidator<ItemGroup>
    {
        public ItemGroupValidator()
        {
            RuleFor(o => o.Name).NotNull();
        }
    }
}
