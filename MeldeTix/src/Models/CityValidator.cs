/*
 * Checks only that a City's Name is not null, empty or whitespace.
 */
using FluentValidation;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;

namespace MeldeTix.Models
{
    public class CityValidator : AbstractValidator<City>
    {
        public CityValidator()
        {
            RuleFor(o => o.Name).NotEmpty();
        }
    }
}
