/*
 * Validates a TaxCategory with FluentValidation, requiring Name and eight ledger-id properties to
 * be non-empty. Each ledger rule carries its own message, so a failure names the exact ledger that
 * is missing.
 */
using FluentValidation;

namespace MeldeTix.Models
{
    public class TaxCategoryValidator : FluentValidation.AbstractValidator<TaxCategory>
    {
        public TaxCategoryValidator()
        {
            // Name sets no custom message, so FluentValidation's default NotEmpty text is reported
            // for it.
            RuleFor(o => o.Name).NotEmpty();
            // Each rule is checked on its own, so a category missing three ledgers yields three
            // separate errors, not just the first.
            RuleFor(o => o.PurLedgerId).NotEmpty().WithMessage("Purchase Ledger must not be Empty");
            RuleFor(o => o.SaleLedgerId).NotEmpty().WithMessage("Sale Ledger must not be Empty");
            // NotEmpty fails on null as well as on an empty value, so an unset id is caught the
            // same way as a blank one.
            RuleFor(o => o.CInLedgerId).NotEmpty().WithMessage("CIn Ledger must not be Empty");
            RuleFor(o => o.COutLedgerId).NotEmpty().WithMessage("COut Ledger must not be Empty");
            RuleFor(o => o.SInLedgerId).NotEmpty().WithMessage("SIn Ledger must not be Empty");
            RuleFor(o => o.SOutLedgerId).NotEmpty().WithMessage("SOut Ledger must not be Empty");
            RuleFor(o => o.IInLedgerId).NotEmpty().WithMessage("IIn Ledger must not be Empty");
            RuleFor(o => o.IOutLedgerId).NotEmpty().WithMessage("IOut Ledger must not be Empty");
        }
    }
}
