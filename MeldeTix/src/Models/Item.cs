/*
 * Describes a stock item: identity and codes, branch and entering user, four group levels, rates
 * and discounts, packing, tax category, godown, department and stock settings. Each reference is
 * an id plus a navigation property. Most strings ending in V or Name are plain properties that
 * this class never sets. The exceptions are SaleRateV, ClosingQtyV, ClosingWhtV and ItemNameV,
 * which format values already on the item, and SpaceSearchingItem, which builds word initials. GST
 * reads and writes TaxCategoriesGST as a number.
 */
using FluentValidation;
using MeldeTix;
using System;
using System.Collections.Generic;
using System.Linq;


namespace MeldeTix.Models
{
    public class Item
    {
        public string Id { get; set; }

        public string Name { get; set; }

		public string Alias { get; set; }

		public string HSNCode { get; set; }

		public string Skucode { get; set; }

		public string Branch_Id { get; set; }

        
        public virtual Branch BranchNav { get; set; }

        public string EnteredBy { get; set; }


        public virtual UserInfo EnteredByNav { get; set; }

        public int NumId { get; set; }

		public decimal SaleRate { get; set; } = 0;

		public decimal PurchaseRate { get; set; } = 0;

		public string ItemGroup1 { get; set; }

        
        public virtual ItemGroup ItemGroup1Nav { get; set; }

        public string ItemGroup2 { get; set; }

        
        /// <summary>
        /// Levels two to four use their own id-and-name classes, while level one uses ItemGroup,
        /// which can have a parent through Under.
        /// </summary>
        public virtual ItemGroup2 ItemGroup2Nav { get; set; }

        public string ItemGroup3 { get; set; }

        
        public virtual ItemGroup3 ItemGroup3Nav { get; set; }

        public string ItemGroup4 { get; set; }

        
        public virtual ItemGroup4 ItemGroup4Nav { get; set; }

        public decimal Rate1 { get; set; } = 0;

		public decimal Rate2 { get; set; } = 0;

		public decimal Rate3 { get; set; } = 0;

		public decimal Rate4 { get; set; } = 0;

		public decimal Rate5 { get; set; } = 0;

		public decimal MinLevel { get; set; } = 0;

		public decimal MaxLevel { get; set; } = 0;

		/// <summary>
		/// Starts at 1, unlike the rate, discount and weight fields, which start at 0.
		/// </summary>
		public decimal BoxQuantity { get; set; } = 1;
		public decimal CommissionPercentage { get; set; } = 0;

		public decimal CommissionRate { get; set; } = 0;

		public string ItemCode { get; set; }


		public decimal TransportWeight { get; set; } = 0;

		public decimal SaleDiscount1Value { get; set; } = 0;

		public decimal SaleDiscount2Value { get; set; } = 0;

		public decimal SaleDiscount3Value { get; set; } = 0;
		public decimal PurchaseDiscount1Value { get; set; } = 0;

		public decimal PurchaseDiscount2Value { get; set; } = 0;

		public decimal PurchaseDiscount3Value { get; set; } = 0;

		public string BoxType { get; set; }

		public string ContainerId { get; set; }

        
        public virtual Container ContainerNav { get; set; }

        public string Variant { get; set; }

        /// <summary>
        /// Starts at 1, like BoxQuantity and RateDivider.
        /// </summary>
        public decimal VariantValue { get; set; } = 1;
        public string UOM { get; set; }

		public string RateOn { get; set; }

		public decimal MRP { get; set; } = 0;

		public decimal Cost { get; set; } = 0;

		public string GodownLedgerId { get; set; }

        
        public virtual Ledger GodownLedgerNav { get; set; }

        
        /// <summary>
        /// Has no initializer, so it is null until something assigns a list.
        /// </summary>
        public virtual List<StocksBook> StocksBookNav { get; set; }

        public string DepartmentId { get; set; }

        
        public virtual Department DepartmentNav { get; set; }

		public decimal SquareFeet { get; set; } = 0;

		public decimal SquareMetres { get; set; } = 0;

		/// <summary>
		/// New items keep stock by default, and IsService starts at 0.
		/// </summary>
		public bool MaintainStock { get; set; } = true;

		public int IsService { get; set; } = 0;

		public string TaxCategoryId { get; set; }

        
        /// <summary>
        /// This is the only navigation property created up front, so a new item's TaxCategoryNav is
        /// never null, while the other navigations start null.
        /// </summary>
        public virtual TaxCategory TaxCategoryNav { get; set; } = new TaxCategory();

        public string ItemClubId { get; set; }

        
        public virtual ItemClub ItemClubNav { get; set; }

        public string BatchNo { get; set; }

        public string Remark1 { get; set; }

        public string Remark2 { get; set; }

        public string Remark3 { get; set; }

        public decimal RateDivider { get; set; } = 1;

        /// <summary>
        /// ClosingQty and ClosingWht are stored as given. ClosingQtyV and ClosingWhtV only format
        /// them.
        /// </summary>
        public decimal ClosingQty { get; set; }

        public decimal ClosingWht { get; set; }

        
        /// <summary>
        /// N3 gives three decimals with group separators from the current culture. For example,
        /// 1234.5 shows as "1,234.500" under an English culture.
        /// </summary>
        public string SaleRateV
        {
            get {

                return SaleRate.ToString("N3"); ;
            }
        }

        public string ClosingQtyV
        {
            get
            {
                
                return ClosingQty.ToString("N3"); ;
            }
        }

        public string ClosingWhtV
        {
            get
            {
                
                return ClosingWht.ToString("N3"); ;
            }
        }

        
        /// <summary>
        /// String concatenation treats a null Variant as empty, so a Name of "Brick" with no
        /// variant gives "Brick " with a trailing space.
        /// </summary>
        public string ItemNameV
        {
            get {

                return Name + " " + Variant;
            }
        }

        /// <summary>
        /// Builds the first letter of each word, each followed by a space: "Red Brick Tile" gives
        /// "R B T ". Consecutive spaces leave empty words, whose FirstOrDefault is the char '\0'. A
        /// null Name is treated as empty.
        /// </summary>
        public string SpaceSearchingItem
        {
            get
            {

                string initials = "";

                string[] words = (Name ?? "").Split(' ');
                foreach (string word in words)
                {
                    {
                        // Each word adds exactly two characters, so three words give six. A null
                        // or empty Name still splits into one empty word, which yields '\0'
                        // followed by a space.
                        initials += word.FirstOrDefault().ToString() + " ";
                    }
                }

                return initials;
            }
        }

        public string BranchV { get; set; }

        public string ItemGroup1V { get; set; }

        public string ItemGroup2V { get; set; }

        public string ItemGroup3V { get; set; }

        public string ItemGroup4V { get; set; }

        public string EnteredByV { get; set; }

        public string TaxCategoryV { get; set; }

        /// <summary>
        /// The rate of the item's tax category, which the item list answers as TaxCategoriesGST.
        /// </summary>
        public decimal GST
        {
            // Parsing uses any number style and the invariant culture, so "18" and "18.0" both
            // give 18. Null, empty or non-numeric text gives 0 instead of throwing.
            get { return decimal.TryParse(TaxCategoriesGST, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal gst) ? gst : 0; }
            // The setter stores the value's invariant text, so 12.5 becomes "12.5" and reading GST
            // returns the same number.
            set { TaxCategoriesGST = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        
        public string BranchesName { get; set; }

        public string ItemGroupsName { get; set; }

        public string ItemGroup2Name { get; set; }

        public string ItemGroup3Name { get; set; }

        public string ItemGroup4Name { get; set; }

        public string ContainersName { get; set; }

        public string GodownName { get; set; }

        public string DepartmentsName { get; set; }

        public string TaxCategoriesName { get; set; }

        public string TaxCategoriesGST { get; set; }

        public string ItemClubsName { get; set; }

        public string UserInfoesName { get; set; }

        /// <summary>
        /// Set to 1 for each new item.
        /// </summary>
        public int Status { get; set; } = 1;
    }
}
