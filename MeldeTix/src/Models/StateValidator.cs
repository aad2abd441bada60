/*
 * Requires a State's Name, and a GSTCode of exactly two characters.
 */
using FluentValidation;

namespace MeldeTix.Models
{
    public class StateValidator : AbstractValidator<State>
    {
        public StateValidator()
        {
            RuleFor(o => o.Name).NotEmpty();
            RuleFor(o => o.GSTCode).NotEmpty().Length(2);
        }

    }
}
