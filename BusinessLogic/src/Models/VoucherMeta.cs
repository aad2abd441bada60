/*
 * One line of a voucher. It points back to its Voucher and may name an item, several ledgers, a
 * godown, a tax category and three tax ledgers. Every figure for the line is stored as a separate
 * column: quantities, weights, rate, three rebates, sundry shares, taxable amount, tax percentages
 * and amounts, commission and MRP. Nothing here derives one figure from another, so whoever fills
 * a row must keep them consistent.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class VoucherMeta
    {
        [Key]
        [Required]
        public string Id { get; set; }
        /// <summary>
        /// This is the only Voucher reference in the class, so EF pairs it with Voucher.Metas by
        /// convention.
        /// </summary>
        [ForeignKey("VoucherNav")]
        public string VoucherId { get; set; }
        public virtual Voucher VoucherNav { get; set; }
        public int Serial { get; set; }
        [ForeignKey("LedgerIndexNav")]
        public string Ledger_Id { get; set; }
        public virtual LedgerIndex LedgerIndexNav { get; set; }
        [ForeignKey("LedgerIndex2Nav")]
        public string LedgerId2 { get; set; }
        public virtual LedgerIndex LedgerIndex2Nav { get; set; }
        [Column(TypeName = "money")]
        public decimal Amount { get; set; }
        public string ReferenceNumber { get; set; }
        public int Dated { get; set; }
        [ForeignKey("ItemNav")]
        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }
        /// <summary>
        /// ComputeQuantity is an unbounded string, not a number.
        /// </summary>
        public string ComputeQuantity { get; set; }
        /// <summary>
        /// New lines get VariantValue 1, an empty UOM and HSNCode rather than null, and zero
        /// quantities and weights. Rows read from the database keep their stored values instead.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal VariantValue { get; set; } = 1;
        [MaxLength(255)]
        public string UOM { get; set; } = "";
        [Column(TypeName = "money")]
        public decimal BoxQuantity { get; set; } = 0;
        /// <summary>
        /// Quantity and weight each come in plain, Free and Stock forms, all typed as money, so
        /// they keep four decimal places on SQL Server. For example, a weight of 1.23456 cannot be
        /// stored exactly.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal Quantity { get; set; } = 0;       
        [Column(TypeName = "money")]
        public decimal FreeQuantity { get; set; } = 0;
        [Column(TypeName = "money")]
        public decimal StockQuantity { get; set; } = 0;
        [Column(TypeName = "money")]
        public decimal Weight { get; set; } = 0;
        [Column(TypeName = "money")]
        public decimal FreeWeight { get; set; } = 0;
        [Column(TypeName = "money")]
        public decimal StockWeight { get; set; } = 0;
        [Column(TypeName = "money")]
        public decimal LessWeight { get; set; } = 0;
        [Column(TypeName = "money")]
        public decimal Rate { get; set; }
        [MaxLength(255)]
        public string RateOn { get; set; }
        /// <summary>
        /// RateDivider defaults to 1 and RatePer to 100 on new lines, while Rate has no initializer
        /// and starts at 0.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal RateDivider { get; set; } = 1;
        [Column(TypeName = "money")]
        public decimal RatePer { get; set; } = 100;
        public string Packing { get; set; }
        [MaxLength(255)]
        public string Remark { get; set; }
        [MaxLength(255)]
        public string Remark2 { get; set; }
        [MaxLength(255)]
        public string Remark3 { get; set; }
        /// <summary>
        /// Each of the three rebates is a set of four fields: a money value, a string type, an int
        /// nature and a money amount. None has an initializer, so they start at 0 or null.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal Rebate1 { get; set; }
        public string Rebate1Type { get; set; }
        public int Rebate1Nature { get; set; }
        [Column(TypeName = "money")]
        public decimal Rebate1Amount { get; set; }
        [Column(TypeName = "money")]
        public decimal Rebate2 { get; set; }
        public string Rebate2Type { get; set; }
        public int Rebate2Nature { get; set; }
        [Column(TypeName = "money")]
        public decimal Rebate2Amount { get; set; }
        [Column(TypeName = "money")]
        public decimal Rebate3 { get; set; }
        public string Rebate3Type { get; set; }
        public int Rebate3Nature { get; set; }
        [Column(TypeName = "money")]
        public decimal Rebate3Amount { get; set; }
        [Column(TypeName = "money")]
        public decimal SundryAmount { get; set; }
        [Column(TypeName = "money")]
        public decimal Sundry2Amount { get; set; }
        [Column(TypeName = "money")]
        public decimal TaxableAmount { get; set; }        
        [Column(TypeName = "money")]
        public decimal CPer { get; set; }
        [Column(TypeName = "money")]
        public decimal SPer { get; set; }
        [Column(TypeName = "money")]
        public decimal IPer { get; set; }
        [Column(TypeName = "money")]
        public decimal TPer { get; set; }
        [Column(TypeName = "money")]
        public decimal TDSPer { get; set; }
        [Column(TypeName = "money")]
        public decimal CAmt { get; set; }
        [Column(TypeName = "money")]
        public decimal SAmt { get; set; }
        [Column(TypeName = "money")]
        public decimal IAmt { get; set; }
        [Column(TypeName = "money")]
        public decimal TAmt { get; set; }
        [Column(TypeName = "money")]
        public decimal TDSAmt { get; set; }
        [ForeignKey("GodownLedgerIndexNav")]
        public string GodownLedger_Id { get; set; }
        public virtual LedgerIndex GodownLedgerIndexNav { get; set; }
        public int GridNumber { get; set; }
        /// <summary>
        /// GST is a separate money field defaulting to 0, kept alongside TaxCategoryId.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal GST { get; set; } = 0;
        [ForeignKey("TaxCategoryNav")]
        public string TaxCategoryId { get; set; }
        public virtual TaxCategory TaxCategoryNav { get; set; }

        [MaxLength(255)]
        public string HSNCode { get; set; } = "";

        [ForeignKey("CLedgerNav")]
        public string CLedgerId { get; set; }
        public virtual LedgerIndex CLedgerNav { get; set; }
        [ForeignKey("SLedgerNav")]
        public string SLedgerId { get; set; }
        public virtual LedgerIndex SLedgerNav { get; set; }
        [ForeignKey("ILedgerNav")]
        public string ILedgerId { get; set; }
        public virtual LedgerIndex ILedgerNav { get; set; }
        /// <summary>
        /// MultiWeight is a string of up to 255 characters, not a number.
        /// </summary>
        [MaxLength(255)]
        public string MultiWeight { get; set; }
        [Column(TypeName = "money")]
        public decimal CommissionPer { get; set; }
        [Column(TypeName = "money")]
        public decimal CommissionAt { get; set; }
        [Column(TypeName = "money")]
        public decimal MRP { get; set; }
        [Column(TypeName = "money")]
        public decimal Rate2 { get; set; }
        [Column(TypeName = "money")]
        public decimal DORate { get; set; }
        /// <summary>
        /// IsService is an int with no initializer, so it starts at 0.
        /// </summary>
        public int IsService { get; set; }
        /// <summary>
        /// Amount2, GridAmount, RateDis and Bharti start at 0 on new lines.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal Amount2 { get; set; } = 0;
        [Column(TypeName = "money")]
        public decimal GridAmount { get; set; } = 0;
        [Column(TypeName = "money")]
        public decimal RateDis { get; set; } = 0;
        [Column(TypeName = "money")]
        public decimal Bharti { get; set; } = 0;
        [MaxLength(255)]
        public string BatchNo { get; set; }
    }
}
