/*
 * Entity Framework entity that links optional item-group levels, an item, a tax category and an
 * item club to a set of money amounts and text settings, within a required branch and entering
 * user. Each reference is a string foreign key paired with a virtual navigation property that its
 * ForeignKey attribute names.
 */
using BusinessLogic.Models;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class CopyRate
    {
        [Key]
        [MaxLength(50)]
        public string Id { get; set; }

        /// <summary>
        /// The four group levels point at four different types, ItemGroup through ItemGroup4, and
        /// all are optional, so any mix of them may be null.
        /// </summary>
        [ForeignKey("ItemGroup1Nav")]
        public string ItemGroup1 { get; set; }
        public virtual ItemGroup ItemGroup1Nav { get; set; }

        [ForeignKey("ItemGroup2Nav")]
        public string ItemGroup2 { get; set; }
        public virtual ItemGroup2 ItemGroup2Nav { get; set; }

        [ForeignKey("ItemGroup3Nav")]
        public string ItemGroup3 { get; set; }
        public virtual ItemGroup3 ItemGroup3Nav { get; set; }

        [ForeignKey("ItemGroup4Nav")]
        public string ItemGroup4 { get; set; }
        public virtual ItemGroup4 ItemGroup4Nav { get; set; }

        [ForeignKey("ItemNav")]
        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }

        /// <summary>
        /// ItemName is its own column stored beside ItemId, so the mapping does not keep it in step
        /// with the Item row.
        /// </summary>
        [MaxLength(255)]
        public string ItemName { get; set; }

        [ForeignKey("TaxCategoryNav")]
        public string TaxCategoryId { get; set; }
        public virtual TaxCategory TaxCategoryNav { get; set; }

        [MaxLength(255)]
        public string Variant { get; set; }

        /// <summary>
        /// RateFrom and RateTo are free text of up to 255 characters rather than numbers, so
        /// comparing them compares strings unless they are parsed first.
        /// </summary>
        [MaxLength(255)]
        public string RateFrom { get; set; }

        [MaxLength(255)]
        public string RateTo { get; set; }

        /// <summary>
        /// Each amount maps to the database money type and is a non-nullable decimal, so an amount
        /// that is never set is saved as 0.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal Insurance { get; set; }

        [Column(TypeName = "money")]
        public decimal Rebate { get; set; }

        [Column(TypeName = "money")]
        public decimal Rebate2 { get; set; }

        [Column(TypeName = "money")]
        public decimal Discount1 { get; set; }

        [Column(TypeName = "money")]
        public decimal Discount2 { get; set; }

        [Column(TypeName = "money")]
        public decimal Tax { get; set; }

        [Column(TypeName = "money")]
        public decimal Freight { get; set; }

        [MaxLength(255)]
        public string On { get; set; }

        [Column(TypeName = "money")]
        public decimal Profit { get; set; }

        [MaxLength(255)]
        public string Rounding { get; set; }

        [ForeignKey("ItemClubNav")]
        public string ItemClubId { get; set; }
        public virtual ItemClub ItemClubNav { get; set; }

        [Required]
        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

        [Required]
        public int NumId { get; set; }

        [Required]
        [ForeignKey("EnteredByNav")]
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }

        [Required]
        public int Status { get; set; } = 1;

    }

}
