/*
 * Defines the ledger entity, one row per account or party. Each row holds contact and tax
 * identifiers, credit terms, balances, login fields and default rebates. Several keys point back
 * at Ledger itself (agent, transporter, payment collector, salesman, sister concern, default
 * ship-to), so a row can reference other rows in the same table. The group, branch and creator
 * links are required, and the other links are optional. Three lists are marked NotMapped, so they
 * exist only in memory and start empty on each new instance.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class Ledger
    {
        [Key]
        [Required]
        public string Id { set; get; }

        /// <summary>
        /// GroupId is required, so each ledger must belong to a LedgerGroup.
        /// </summary>
        [Required]
        [ForeignKey("LedgerGroupNav")]
        public string GroupId { set; get; }
        public virtual LedgerGroup LedgerGroupNav { set; get; }

        [Required]
        [MaxLength(255)]
        public string Name { set; get; }
        [MaxLength(255)]
        public string Alias { set; get; }
        [MaxLength(255)]
        public string Address1 { set; get; }
        [MaxLength(255)]
        public string Address2 { set; get; }
        [MaxLength(255)]
        public string ContactNumber1 { set; get; }
        [MaxLength(255)]
        public string ContactNumber2 { set; get; }
        [MaxLength(255)]
        public string EmailId { set; get; }

        [MaxLength(255)]
        public string PAN { set; get; }

        [MaxLength(255)]
        public string AdhaarNo { set; get; }
        [ForeignKey("StateNav")]
        public string State_Id { set; get; }
        public virtual State StateNav { set; get; }
        [ForeignKey("CityNav")]
        public string City_Id { set; get; }
        public virtual City CityNav { set; get; }
        [MaxLength(255)]
        public string Pincode { set; get; }
        [MaxLength(255)]
        public string GSTIN { set; get; }
        /// <summary>
        /// CreditLimit starts at 0 and, as a money column, keeps four decimal places.
        /// </summary>
        private decimal _creditLimit = 0;
        [Column(TypeName = "money")]
        public decimal CreditLimit { get => _creditLimit; set => _creditLimit = value; }
        /// <summary>
        /// DueDays is a plain int with no range check here, and it is 0 unless assigned.
        /// </summary>
        public int DueDays { set; get; }
        /// <summary>
        /// Agent holds another Ledger's Id. Each of the self-referencing keys names its own
        /// navigation, which keeps the several Ledger-to-Ledger links separate.
        /// </summary>
        [ForeignKey("AgentNav")]
        public string Agent { set; get; }
        public virtual Ledger AgentNav { set; get; }
        /// <summary>
        /// TransporterId is limited to 255 characters and, like the collector and salesman keys
        /// below, references a Ledger row.
        /// </summary>
        [MaxLength(255)]
        [ForeignKey("TransporterIdNav")]
        public string TransporterId { set; get; }
        public virtual Ledger TransporterIdNav { set; get; }
        [MaxLength(255)]
        [ForeignKey("PaymentCollectorIdNav")]
        public string PaymentCollectorId { set; get; }
        public virtual Ledger PaymentCollectorIdNav { set; get; }
        [MaxLength(255)]
        [ForeignKey("SalesManIdNav")]
        public string SalesManId { set; get; }
        public virtual Ledger SalesManIdNav { set; get; }
        [MaxLength(255)]
        [ForeignKey("LedgerClubNav")]
        public string LedgerClubId { set; get; }
        public virtual LedgerClub LedgerClubNav { set; get; }
        [MaxLength(255)]
        public string Remark { set; get; }
        /// <summary>
        /// ClosingA and ClosingB are unbounded strings, separate from the decimal BalanceA and
        /// BalanceB columns.
        /// </summary>
        public string ClosingA { set; get; }
        public string ClosingB { set; get; }


        public bool IgnoreNature { set; get; }

        /// <summary>
        /// BalanceA uses a zero-initialised field while BalanceB is an auto-property; both start at
        /// 0 and are stored as money.
        /// </summary>
        private decimal _balanceA = 0;
        [Column(TypeName = "money")]
        public decimal BalanceA { get => _balanceA; set => _balanceA = value; }

        [Column(TypeName = "money")]
        public decimal BalanceB { set; get; }

        /// <summary>
        /// These lists are not read from or written to the database. Each starts as an empty list,
        /// so callers can add entries without a null check.
        /// </summary>
        [NotMapped]
        public List<AccountsBook> Accounts { set; get; } = new List<AccountsBook>();
        [NotMapped]
        public List<Adjustment> Adjustments { set; get; } = new List<Adjustment>();
        [NotMapped]
        public List<StocksBook> Stocks { set; get; } = new List<StocksBook>();

        /// <summary>
        /// Status starts at 1 on a new instance.
        /// </summary>
        [Required]
        public int Status { set; get; } = 1;

        [MaxLength(255)]
        public string RegStatus { set; get; }
        [MaxLength(255)]
        public string RateApplicable { set; get; }
        [MaxLength(255)]
        public string RateApplicable2 { set; get; }
        /// <summary>
        /// Branch_Id is required here, unlike Item's optional Branch_Id.
        /// </summary>
        [Required]
        [ForeignKey("BranchNav")]
        public string Branch_Id { set; get; }
        public virtual Branch BranchNav { set; get; }
        [MaxLength(255)]
        public string UserLogin { set; get; }
        [MaxLength(255)]
        public string UserPwd { set; get; }
        /// <summary>
        /// Three rebate amount and type pairs follow. Each amount starts at 0, and each type string
        /// is free text that this class does not restrict.
        /// </summary>
        private decimal _defaultRebate = 0;
        [Column(TypeName = "money")]
        public decimal DefaultRebate { get => _defaultRebate; set => _defaultRebate = value; }
        public string DefaultRebateType { set; get; }
        private decimal _defaultRebat2 = 0;
        [Column(TypeName = "money")]
        public decimal DefaultRebat2 { get => _defaultRebat2; set => _defaultRebat2 = value; }
        public string DefaultRebate2Type { set; get; }
        private decimal _defaultRebat3 = 0;
        [Column(TypeName = "money")]
        public decimal DefaultRebat3 { get => _defaultRebat3; set => _defaultRebat3 = value; }
        public string DefaultRebate3Type { set; get; }

        /// <summary>
        /// DistanceKM uses the money type, so it is kept to four decimal places.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal DistanceKM { set; get; }

        public bool AllowPS { set; get; }
        [Required]
        [ForeignKey("EnteredByNav")]
        public string EnteredBy { set; get; }
        public virtual UserInfo EnteredByNav { set; get; }

        [MaxLength(255)]
        public string EximCode { set; get; }

        [MaxLength(255)]
        public string Code { set; get; }
        /// <summary>
        /// NumId is 0 if left unset, and [Required] on an int does not reject that.
        /// </summary>
        [Required]
        public int NumId { set; get; }

        [MaxLength(255)]
        public string ContactPerson { set; get; }
        private decimal _turnOver = 0;
        [Column(TypeName = "money")]
        public decimal TurnOver { get => _turnOver; set => _turnOver = value; }
        /// <summary>
        /// IsTDS is an int, not a bool, and this class places no limit on its values.
        /// </summary>
        public int IsTDS { set; get; }
        /// <summary>
        /// SisterConcernLedgerId is another optional link back into the Ledger table.
        /// </summary>
        [ForeignKey("SisterConcernLedgerNav")]
        public string SisterConcernLedgerId { set; get; }
        public virtual Ledger SisterConcernLedgerNav { set; get; }
        [MaxLength(255)]
        public string LicenceNumber { set; get; }
        [MaxLength(255)]
        public string TAN { set; get; }
        [MaxLength(255)]
        public string WhatsappGpId { set; get; }
        /// <summary>
        /// The attribute names the navigation "DefaultShipToNav", which is the property below.
        /// </summary>
        [ForeignKey("DefaultShipToNav")]
        public string DefaultShipTo { set; get; }
        public virtual Ledger DefaultShipToNav { set; get; }
        public string LegalName { set; get; }
        /// <summary>
        /// MaintainBalanceAdjustment is an int that starts at 0, with no allowed values defined in
        /// this class.
        /// </summary>
        public int MaintainBalanceAdjustment { set; get; } = 0;

    }
}
