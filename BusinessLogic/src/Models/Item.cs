/*
 * Defines the stock item entity, mapped through data annotations. It has a string key, a required
 * Name and a required NumId, plus many amount columns stored with the money column type. Each
 * string property marked [ForeignKey] is the key column for the virtual navigation property the
 * attribute names. This links an item to its branch, creator, four group types, container, a
 * Ledger, a department, a tax category and an item club. Most decimal properties wrap a private
 * field set to zero, so a new Item starts with zero amounts. BoxQuantity, VariantValue and
 * RateDivider start at one instead.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class Item
    {
        /// <summary>
        /// Primary key. [Required] makes validation reject a null Id, but nothing in this class
        /// supplies a value, so the caller sets it.
        /// </summary>
        [Key]
        [Required]
        public string Id { set; get; }
        /// <summary>
        /// Name must be present and is limited to 255 characters. The other text columns marked
        /// MaxLength(255) share that limit.
        /// </summary>
        [MaxLength(255)]
        [Required]
        public string Name { set; get; }
        [MaxLength(255)]
        public string Alias { set; get; }
        [MaxLength(255)]
        public string HSNCode { set; get; }
        [MaxLength(255)]
        public string Skucode { set; get; }
        /// <summary>
        /// The attribute pairs Branch_Id with BranchNav below. Unlike ItemGroup's Branch_Id, this
        /// one carries no [Required].
        /// </summary>
        [ForeignKey("BranchNav")]
        public string Branch_Id { set; get; }
        public virtual Branch BranchNav { set; get; }

        [ForeignKey("EnteredByNav")]
        public string EnteredBy { set; get; }
        public virtual UserInfo EnteredByNav { set; get; }

        /// <summary>
        /// NumId is a value type, so an unset NumId is 0. [Required] on an int passes validation
        /// even then, so it does not force callers to assign a number.
        /// </summary>
        [Required]
        public int NumId { set; get; }
        /// <summary>
        /// The backing field starts at 0 and the property only reads and writes it, so it acts like
        /// an auto-property with a zero default.
        /// </summary>
        private decimal _saleRate = 0;
        /// <summary>
        /// The money column type keeps four decimal places, so an input such as 12.34567 does not
        /// come back from the database unchanged. Values beyond roughly plus or minus 922 trillion
        /// cannot be stored at all.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal SaleRate { get => _saleRate; set => _saleRate = value; }
        private decimal _purchaseRate = 0;
        [Column(TypeName = "money")]
        public decimal PurchaseRate { get => _purchaseRate; set => _purchaseRate = value; }
        /// <summary>
        /// Each of the four group keys points at a different type (ItemGroup, ItemGroup2,
        /// ItemGroup3, ItemGroup4). One item can therefore carry four independent classifications,
        /// each optional here.
        /// </summary>
        [ForeignKey("ItemGroup1Nav")]
        public string ItemGroup1 { set; get; }
        public virtual ItemGroup ItemGroup1Nav { set; get; }
        [ForeignKey("ItemGroup2Nav")]
        public string ItemGroup2 { set; get; }
        public virtual ItemGroup2 ItemGroup2Nav { set; get; }
        [ForeignKey("ItemGroup3Nav")]
        public string ItemGroup3 { set; get; }
        public virtual ItemGroup3 ItemGroup3Nav { set; get; }
        [ForeignKey("ItemGroup4Nav")]
        public string ItemGroup4 { set; get; }
        public virtual ItemGroup4 ItemGroup4Nav { set; get; }
        /// <summary>
        /// Status starts at 1 on a new instance, and this class does not limit which integers it
        /// may hold.
        /// </summary>
        [Required]
        public int Status { set; get; } = 1;
        private decimal _rate1 = 0;
        [Column(TypeName = "money")]
        public decimal Rate1 { get => _rate1; set => _rate1 = value; }
        private decimal _rate2 = 0;
        [Column(TypeName = "money")]
        public decimal Rate2 { get => _rate2; set => _rate2 = value; }
        private decimal _rate3 = 0;
        [Column(TypeName = "money")]
        public decimal Rate3 { get => _rate3; set => _rate3 = value; }
        private decimal _rate4 = 0;
        [Column(TypeName = "money")]
        public decimal Rate4 { get => _rate4; set => _rate4 = value; }
        private decimal _rate5 = 0;
        [Column(TypeName = "money")]
        public decimal Rate5 { get => _rate5; set => _rate5 = value; }
        private decimal _minLevel = 0;
        [Column(TypeName = "money")]
        public decimal MinLevel { get => _minLevel; set => _minLevel = value; }
        private decimal _maxLevel = 0;
        [Column(TypeName = "money")]
        public decimal MaxLevel { get => _maxLevel; set => _maxLevel = value; }
        private decimal _commissionPercentage = 0;
        /// <summary>
        /// CommissionPercentage also uses the money type, so it too is limited to four decimal
        /// places.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal CommissionPercentage { get => _commissionPercentage; set => _commissionPercentage = value; }
        private decimal _commissionRate = 0;
        [Column(TypeName = "money")]
        public decimal CommissionRate { get => _commissionRate; set => _commissionRate = value; }
        /// <summary>
        /// ItemCode has no MaxLength, unlike the other codes, so the provider maps it to its
        /// unbounded string type (nvarchar(max) on SQL Server).
        /// </summary>
        public string ItemCode { set; get; }
        private decimal _transportWeight = 0;
        [Column(TypeName = "money")]
        public decimal TransportWeight { get => _transportWeight; set => _transportWeight = value; }
        /// <summary>
        /// BoxQuantity starts at 1 rather than 0, through the property initializer.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal BoxQuantity { get; set; } = 1;
        private decimal _saleDiscount1Value = 0;
        [Column(TypeName = "money")]
        public decimal SaleDiscount1Value { get => _saleDiscount1Value; set => _saleDiscount1Value = value; }
        private decimal _saleDiscount2Value = 0;
        [Column(TypeName = "money")]
        public decimal SaleDiscount2Value { get => _saleDiscount2Value; set => _saleDiscount2Value = value; }
        private decimal _saleDiscount3Value = 0;
        [Column(TypeName = "money")]
        public decimal SaleDiscount3Value { get => _saleDiscount3Value; set => _saleDiscount3Value = value; }
        private decimal _purchaseDiscount1Value = 0;
        [Column(TypeName = "money")]
        public decimal PurchaseDiscount1Value { get => _purchaseDiscount1Value; set => _purchaseDiscount1Value = value; }
        private decimal _purchaseDiscount2Value = 0;
        [Column(TypeName = "money")]
        public decimal PurchaseDiscount2Value { get => _purchaseDiscount2Value; set => _purchaseDiscount2Value = value; }
        private decimal _purchaseDiscount3Value = 0;
        [Column(TypeName = "money")]
        public decimal PurchaseDiscount3Value { get => _purchaseDiscount3Value; set => _purchaseDiscount3Value = value; }
        public string BoxType { set; get; }
        [ForeignKey("ContainerNav")]
        public string ContainerId { set; get; }
        /// <summary>
        /// The container link is optional and is resolved through ContainerNav by the ContainerId
        /// key above.
        /// </summary>
        public virtual Container ContainerNav { set; get; }

        public bool MaintainStock { set; get; }
        [MaxLength(255)]
        public string Variant { set; get; }
        /// <summary>
        /// VariantValue also starts at 1 on a new instance, matching BoxQuantity.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal VariantValue { set; get; } = 1;
        [MaxLength(255)]
        public string UOM { set; get; }
        [MaxLength(255)]
        public string RateOn { set; get; }
        /// <summary>
        /// RateDivider's field starts at 1, unlike the other field-backed amounts, which start at
        /// 0.
        /// </summary>
        private decimal _rateDivider = 1;
        [Column(TypeName = "money")]
        public decimal RateDivider { get => _rateDivider; set => _rateDivider = value; }
        private decimal __MRP = 0;
        [Column(TypeName = "money")]
        public decimal MRP { get => __MRP; set => __MRP = value; }
        private decimal __cost = 0;
        [Column(TypeName = "money")]
        public decimal Cost { get => __cost; set => __cost = value; }
        /// <summary>
        /// GodownLedgerId is limited to 100 characters, not 255, and it references a Ledger row
        /// rather than a separate table.
        /// </summary>
        [MaxLength(100)]
        [ForeignKey("GodownLedgerNav")]
        public string GodownLedgerId { set; get; }
        public virtual Ledger GodownLedgerNav { set; get; }
        /// <summary>
        /// This collection has no initializer, so it is null on a newly constructed Item until it
        /// is assigned or loaded. No foreign key for it is declared in this class.
        /// </summary>
        public virtual List<StocksBook> StocksBookNav { set; get; }
        [ForeignKey("DepartmentNav")]
        public string DepartmentId { set; get; }
        public virtual Department DepartmentNav { set; get; }

        /// <summary>
        /// SquareFeet and SquareMetres are stored separately; nothing in this class derives one
        /// from the other or keeps them in step.
        /// </summary>
        private decimal _squareFeet = 0;
        [Column(TypeName = "money")]
        public decimal SquareFeet { get => _squareFeet; set => _squareFeet = value; }
        private decimal _squareMetres = 0;
        [Column(TypeName = "money")]
        public decimal SquareMetres { get => _squareMetres; set => _squareMetres = value; }
        /// <summary>
        /// The tax category and item club links are plain optional string keys, each resolved
        /// through its own navigation.
        /// </summary>
        [ForeignKey("TaxCategoryNav")]
        public string TaxCategoryId { set; get; }
        public virtual TaxCategory TaxCategoryNav { set; get; }
        [ForeignKey("ItemClubNav")]
        public string ItemClubId { set; get; }
        public virtual ItemClub ItemClubNav { set; get; }
    }
}
