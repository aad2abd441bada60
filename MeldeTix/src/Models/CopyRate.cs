/*
 * Describes a rate copy rule and the items it covers: four group levels, an item, a tax category,
 * a club and a variant. It also holds rate-from and rate-to fields, the adjustment figures and a
 * rounding setting. CopyRateValidator requires both rate fields.
 */
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using TaxProEInvoice.API;
using FluentValidation;

namespace MeldeTix.Models
{
    public class CopyRate
    {
        public string Id { get; set; }

        /// <summary>
        /// Each selector is an id string paired with a navigation property. The first level uses
        /// ItemGroup, and the others use ItemGroup2 to ItemGroup4.
        /// </summary>
        public string ItemGroup1 { get; set; }
        public virtual ItemGroup ItemGroup1Nav { get; set; }

        public string ItemGroup2 { get; set; }
        public virtual ItemGroup2 ItemGroup2Nav { get; set; }

        public string ItemGroup3 { get; set; }
        public virtual ItemGroup3 ItemGroup3Nav { get; set; }

        public string ItemGroup4 { get; set; }
        public virtual ItemGroup4 ItemGroup4Nav { get; set; }

        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }

        public string ItemName { get; set; }

        public string TaxCategoryId { get; set; }
        public virtual TaxCategory TaxCategoryNav { get; set; }

        public string Variant { get; set; }


        /// <summary>
        /// Stored as strings; CopyRateValidator rejects null, empty or whitespace in either one.
        /// </summary>
        public string RateFrom { get; set; }

        public string RateTo { get; set; }

        /// <summary>
        /// Plain decimals with no unit or order of use defined in this class.
        /// </summary>
        public decimal Insurance { get; set; }

        public decimal Rebate { get; set; }

        public decimal Rebate2 { get; set; }

        public decimal Discount1 { get; set; }

        public decimal Discount2 { get; set; }

        public decimal Tax { get; set; }

        public decimal Freight { get; set; }

        public string On { get; set; }

        public decimal Profit { get; set; }

        public string Rounding { get; set; }

        public string ItemClubId { get; set; }
        public virtual ItemClub ItemClubNav { get; set; }

        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

        public int NumId { get; set; }

        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }

        /// <summary>
        /// The V and Name strings are display fields set on their own, not computed from the
        /// navigation properties.
        /// </summary>
        public string ItemGroup1V { get; set; }

        public string ItemGroup2V { get; set; }

        public string ItemGroup4V { get; set; }

        public string ItemClubV { get; set; }

        public string ItemGroupsName { get; set; }

        public string ItemGroup2Name { get; set; }

        public string ItemGroup3Name { get; set; }

        public string ItemGroup4Name { get; set; }

        public string ItemsName { get; set; }

        public string TaxCategoriesName { get; set; }

        public string BranchesName { get; set; }

        public string UserInfoesName { get; set; }

        public string ItemClubsName { get; set; }

        public int Status { get; set; } = 1;
    }

    /// <summary>
    /// Only RateFrom and RateTo are validated, so a rule with no item selection still passes.
    /// </summary>
    public class CopyRateValidator: AbstractValidator<CopyRate>
    {
        public CopyRateValidator()
        {
            RuleFor(o => o.RateFrom).NotEmpty();
            RuleFor(o => o.RateTo).NotEmpty();
        }
    }
}
