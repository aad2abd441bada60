/*
 * Header row of a voucher: a numbered entry in a voucher series, linked to ledgers, users, a
 * branch and a city. Its lines (VoucherMeta), footer charges (VoucherFooter), adjustments, and
 * accounts and stock postings hang off it as child collections. Most links are string foreign
 * keys, each paired by [ForeignKey] with its own virtual navigation, which lets several columns
 * point at LedgerIndex or UserInfo without EF mixing them up. Amount and the quantity and weight
 * totals are stored as given; nothing here computes them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class Voucher
    {
        [Key]
        [Required]
        public string Id { get; set; }
        [Required]
        [ForeignKey("VoucherSeriesNav")]        
        public string VoucherSeriesId { get; set; }
        public virtual VoucherSeries VoucherSeriesNav { get; set; }
        public int Number { get; set; }
        [MaxLength(255)]
        public string FormatedNumber { get; set; }
        /// <summary>
        /// Ledger_Id, DispatchFrom, LedgerId2, Agent, IEPortId, TransporterId, SalesManId and
        /// CashPartyId all reference LedgerIndex. The attribute on each names a distinct
        /// navigation, which keeps these eight relationships apart.
        /// </summary>
        [ForeignKey("LedgerIndexNav")]
        public string Ledger_Id { get; set; }
        public virtual LedgerIndex LedgerIndexNav { get; set; }
        [ForeignKey("DispatchFromLedgerIndexNav")]
        public string DispatchFrom { get; set; }
        public virtual LedgerIndex DispatchFromLedgerIndexNav { get; set; }
        [ForeignKey("LedgerIndex2Nav")]
        public string LedgerId2 { get; set; }
        public virtual LedgerIndex LedgerIndex2Nav { get; set; }
        [ForeignKey("AgentLedgerIndexNav")]
        public string Agent { get; set; }
        public virtual LedgerIndex AgentLedgerIndexNav { get; set; }
        [ForeignKey("IEPortLedgerIndexNav")]
        public string IEPortId { get; set; }
        public virtual LedgerIndex IEPortLedgerIndexNav { get; set; }
        [ForeignKey("TransporterLedgerIndexNav")]
        public string TransporterId { get; set; }
        public virtual LedgerIndex TransporterLedgerIndexNav { get; set; }
        [ForeignKey("SalesManLedgerIndexNav")]
        public string SalesManId { get; set; }
        public virtual LedgerIndex SalesManLedgerIndexNav { get; set; }
        [MaxLength(255)]
        public string TransportDocNumber { get; set; }   
        /// <summary>
        /// Dates here are ints, not DateTime, and the class does no conversion, so comparisons and
        /// ranges depend on the int encoding the writer uses.
        /// </summary>
        public int TransportDocDate { get; set; }
        [MaxLength(255)]
        public string TransportVehicleNumber { get; set; } 
        [MaxLength(255)]
        public string TransportFreightType { get; set; }        
        /// <summary>
        /// A money column on SQL Server keeps four decimal places, so finer amounts cannot be
        /// stored exactly.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal Amount { get; set; }
        public int VoucherDate { get; set; }        
        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        public int NumId { get; set; }
        /// <summary>
        /// EnteredBy and ApprovedBy both point at UserInfo. Their separate navigation names keep
        /// the two relationships distinct.
        /// </summary>
        [ForeignKey("EnteredNav")]
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredNav { get; set; }
        [MaxLength(100)]
        public string ReferenceNumber { get; set; }
        public int Dated { get; set; }
        public int LiftingDate { get; set; }        
        /// <summary>
        /// Irn, the acknowledgement fields and the two JSON fields have no length limit, so EF maps
        /// them to unbounded text columns.
        /// </summary>
        public string Irn { get; set; }
        public string EwayBill { get; set; }
        public string AcknowledgementNumber { get; set; }
        public string AcknowledgementDate { get; set; }
        public string Other1 { get; set; }
        public string Other2 { get; set; }
        [MaxLength(255)]
        public string Other3 { get; set; }
        public string Other4 { get; set; }
        [MaxLength(255)]
        public string Other5 { get; set; }
        public string Other6 { get; set; }        
        public string Other7 { get; set; }        
        public string Other8 { get; set; }        
        public string Other9 { get; set; }        
        public string Other10 { get; set; }
        public string MOP { get; set; }
        /// <summary>
        /// Status starts at 1 only on vouchers created in code.
        /// </summary>
        public int Status { get; set; } = 1;
        /// <summary>
        /// The child collections start as empty lists, so lines can be added to a new voucher
        /// without a null check. On a loaded voucher they stay empty unless EF loads the related
        /// rows.
        /// </summary>
        public virtual List<VoucherMeta> Metas { get; set; } = new List<VoucherMeta>();
        public virtual List<VoucherFooter> Footers { get; set; } = new List<VoucherFooter>();
        /// <summary>
        /// InverseProperty ties this list to Adjustment.VoucherNav, telling EF which reference on
        /// Adjustment this collection mirrors.
        /// </summary>
        [InverseProperty("VoucherNav")]
        public virtual List<Adjustment> Adjustments { get; set; } = new List<Adjustment>();
        public virtual List<AccountsBook> Accounts { get; set; } = new List<AccountsBook>();
        public virtual List<StocksBook> Stocks { get; set; } = new List<StocksBook>();
        [Column(TypeName = "money")]
        public decimal TotalQuantity { get; set; }
        [Column(TypeName = "money")]
        public decimal TotalWeight { get; set; }
        public string EInvoiceJson { get; set; }
        public string EWayBillJson { get; set; }

        [MaxLength(255)]
        public string CashCustomerName { get; set; }
        [MaxLength(255)]
        public string CashAddress1 { get; set; }
        [MaxLength(255)]
        public string CashAddress2 { get; set; }
        [MaxLength(255)]
        public string CashPincode { get; set; }
        [MaxLength(255)]
        public string CashMobile { get; set; }
        public string CashAdhaarNo { get; set; }
        /// <summary>
        /// CashCity links to City, while CashState is a plain string with no relationship.
        /// </summary>
        [ForeignKey("CashCityNav")]
        [MaxLength(255)]
        public string CashCity { get; set; }
        public virtual City CashCityNav { get; set; }
        public string CashState { get; set; }
        [Column(TypeName = "money")]
        public decimal RoundOff { get; set; } = 0;

        [MaxLength(255)]
        public string Narration { get; set; }
        /// <summary>
        /// CreditLedgerId and DebitLedgerId have no [ForeignKey] and no navigation. Unlike the
        /// ledger fields above, the database does not check them against LedgerIndex.
        /// </summary>
        [MaxLength(255)]
        public string CreditLedgerId { get; set; }
        [MaxLength(255)]
        public string DebitLedgerId { get; set; }
        /// <summary>
        /// ManualRoundOff, IncludingTax, RCM, IsDirect and the sauda and bill-by-bill fields are
        /// int flags. They hold 0 on new instances, whether from an initializer or from the int
        /// default.
        /// </summary>
        public int ManualRoundOff { get; set; }
        public int IncludingTax { get; set; } = 0;
        public int RCM { get; set; } = 0;
        public int EntryDate { get; set; }
        public int EntryTime { get; set; }
        [ForeignKey("ApprovedNav")]
        public string ApprovedBy { get; set; }
        public virtual UserInfo ApprovedNav { get; set; }
        [ForeignKey("CashPartyLedgerIndexNav")]
        public string CashPartyId { get; set; }
        public virtual LedgerIndex CashPartyLedgerIndexNav { get; set; }
        [MaxLength(255)]
        public string OrderId { get; set; }
        [MaxLength(255)]
        public string OrderId2 { get; set; }
        public int IsDirect { get; set; }
        [Column(TypeName = "money")]
        public decimal TDS { get; set; }
        [MaxLength(255)]
        public string UploadFile { get; set; }
        public int ClearPurchaseSauda { get; set; } = 0;
        public int ClearSaleSauda { get; set; } = 0;
        public int IsBillByBill { get; set; } = 0;
    }
}
