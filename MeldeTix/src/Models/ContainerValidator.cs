/*
 * FluentValidation rules for Container: Name must be non-null, non-empty and not only whitespace.
 * Nothing else is checked.
 */
using FluentValidation;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using TaxProEInvoice.API;

namespace MeldeTix.Models
{
    public class ContainerValidator : AbstractValidator<Container>
    {
        public ContainerValidator()
        {
            RuleFor(o => o.Name).NotEmpty();
        }
    }
}
