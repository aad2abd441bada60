/*
 * Holds one account party with its contact, tax, credit and agent details, plus a FluentValidation
 * validator for it. Two balances are stored signed, in BalanceA and BalanceB. The V properties
 * split each one into a magnitude rounded to two places and a sign of -1 or 1. A private sign
 * field keeps the chosen sign while a balance is zero, so an amount entered next lands on that
 * side. Navigation properties link to state, city, branch, group and other ledgers, and a further
 * region carries plain name and text fields alongside the ids.
 */
using FluentValidation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class Ledger
    {
        public string Id { get; set; }
        
        public string GroupId { get; set; }

        public string Name { get; set; }

        public string Alias { get; set; }

        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string ContactNumber1 { get; set; }
        public string ContactNumber2 { get; set; }
        public string EmailId { get; set; }
        public string PAN { get; set; }
        public string AdhaarNo { get; set; }

        public string State_Id { get; set; }
        
        public string City_Id { get; set; }
        
        public string Pincode { get; set; }
        public string GSTIN { get; set; }
        
        public decimal CreditLimit { get; set; }
        
        public int DueDays { get; set; }
        
        public string Agent { get; set; }
        
        public string AgentName { get; set; }
        
        public string TransporterId { get; set; }
        
        public string PaymentCollectorId { get; set; }
        
        public string SalesManId { get; set; }
        
        public string Remark { get; set; }

        public string ClosingA { get; set; }
        public string ClosingB { get; set; }

        public int Status { get; set; } = 1;
        public bool IgnoreNature { get; set; }

        /// <summary>
        /// Signed balance: a negative value is carried as type -1 by BalanceATypeV, positive as
        /// type 1, and zero as the sign last set (1 by default).
        /// </summary>
        decimal balanceA = 0;
        /// <summary>
        /// Written only by the BalanceATypeV setter. Setting BalanceA directly never changes it, so
        /// a balance set to zero by hand keeps whatever sign was chosen last.
        /// </summary>
        int balanceASign = 1;
        public decimal BalanceA { get { return balanceA; } set { balanceA = value; } }
        public decimal BalanceB { get; set; }
        public string RegStatus { get; set; }
        public string RateApplicable { get; set; }
        public string RateApplicable2 { get; set; }
        public string Branch_Id { get; set; }
        public int MaintainBalanceAdjustment { get; set; } = 0;
        public string UserLogin { get; set; }
        public string UserPwd { get; set; }
        decimal defaultRebate = 0;
        public decimal DefaultRebate { get { return defaultRebate; } set { defaultRebate = value; } }
        public string DefaultRebateType { get; set; }
        decimal defaultRebate2 = 0;
        public decimal DefaultRebat2 { get { return defaultRebate2; } set { defaultRebate2 = value; } }
        public string DefaultRebate2Type { get; set; }
        decimal defaultRebate3 = 0;
        public decimal DefaultRebat3 { get { return defaultRebate3; } set { defaultRebate3 = value; } }
        public string DefaultRebate3Type { get; set; }
        public decimal DistanceKM { get; set; }
        public bool AllowPS { get; set; }
        public string EnteredBy { get; set; }
        public string EximCode { get; set; }
        public string Code { get; set; }
        public int NumId { get; set; }
        public string ContactPerson { get; set; }
        public string LegalName { get; set; }
        public string LedgerClubId { get; set; }

        decimal turnOver = 0;
        public decimal TurnOver { get { return turnOver; } set { turnOver = value; } }

        public string SisterConcernLedgerId { get; set; }

        #region Virtual
        public virtual State StateNav { get; set; }
        public virtual City CityNav { get; set; }
        /// <summary>
        /// AgentNav, TransporterIdNav, PaymentCollectorIdNav, SalesManIdNav and
        /// SisterConcernLedgerNav all point to other Ledger instances, so one ledger can name other
        /// ledgers in those roles.
        /// </summary>
        public virtual Ledger AgentNav { get; set; }
        public virtual Ledger TransporterIdNav { get; set; }
        public virtual Ledger PaymentCollectorIdNav { get; set; }
        public virtual Ledger SalesManIdNav { get; set; }
        public virtual Branch BranchNav { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }
        public virtual LedgerGroup LedgerGroupNav { get; set; }
        public virtual Ledger SisterConcernLedgerNav { get; set; }
        /// <summary>
        /// The three collections start as empty lists, so a new instance can be enumerated or added
        /// to without a null check unless a caller assigns null.
        /// </summary>
        public virtual List<AccountsBook> Accounts { get; set; } = new List<AccountsBook>();
        public virtual List<Adjustment> Adjustments { get; set; } = new List<Adjustment>();
        public virtual List<StocksBook> Stocks { get; set; } = new List<StocksBook>();
        #endregion

        #region Interface Members
        /// <summary>
        /// The getter drops the sign of BalanceA and rounds it to two places; the setter reapplies
        /// the current sign from BalanceATypeV. With BalanceA at -150, reading gives 150 and
        /// writing 200 stores -200. With BalanceA at 0 and the sign last set to -1, writing 50
        /// stores -50.
        /// </summary>
        public decimal BalanceAV
        {
            get
            {
                return Math.Abs(BalanceA).Round(2);
            }

            set
            {
                BalanceA = value * (decimal)BalanceATypeV;
            }
        }

        /// <summary>
        /// Sign of BalanceA: -1 when it is negative, 1 when it is positive, and the sign last set
        /// when it is zero.
        /// </summary>
        public int BalanceATypeV
        {
            get
            {
                return BalanceA < 0 ? -1 : (BalanceA == 0 ? balanceASign : 1);
            }
            set
            {
                // Rebuilds BalanceA from the rounded magnitude, so setting the sign also drops
                // digits past two decimals. A zero balance stays zero and keeps the chosen sign
                // for the magnitude entered next.
                balanceASign = value;
                BalanceA = BalanceAV * value;
            }
        }

        /// <summary>
        /// Same magnitude view for BalanceB, using BalanceBTypeV for the sign. With BalanceB at 80,
        /// writing 30 stores 30, and after BalanceBTypeV is set to -1 the stored value becomes -30.
        /// </summary>
        public decimal BalanceBV
        {
            get
            {
                return Math.Abs(BalanceB).Round(2);
            }

            set
            {
                BalanceB = value * (decimal)BalanceBTypeV;
            }
        }

        /// <summary>
        /// Remembered sign for a zero BalanceB. It starts at 1 and changes only through the
        /// BalanceBTypeV setter.
        /// </summary>
        int balanceBSign = 1;

        /// <summary>
        /// Returns -1 for a negative BalanceB, 1 for a positive one, and balanceBSign when it is
        /// zero. The setter records the sign, then rebuilds BalanceB as the rounded magnitude times
        /// that sign, so a zero balance stays zero.
        /// </summary>
        public int BalanceBTypeV
        {
            get
            {
                return BalanceB < 0 ? -1 : (BalanceB == 0 ? balanceBSign : 1);
            }
            set
            {
                balanceBSign = value;
                BalanceB = BalanceBV * value;
            }
        }

        public string LicenceNumber { get; set; }
        public string TAN { get; set; }

        public string WhatsappGpId { get; set; }

        public string Under { get; set; }


        #endregion
        #region Additional Properties

        /// <summary>
        /// City and State here are plain text, separate from State_Id, City_Id, StateNav and
        /// CityNav; nothing in the class fills one from the other.
        /// </summary>
        public string City { get; set; }
        public string State { get; set; }
        /// <summary>
        /// Balance stands alone: the class never derives it from BalanceA or BalanceB, and BalanceV
        /// only formats it through the IndianCurrencyDC extension.
        /// </summary>
        public decimal Balance { get; set; }
        public string BalanceV { get { return Balance.IndianCurrencyDC(); } }
        /// <summary>
        /// Any nonzero IsTDS reads as Yes, so 0 gives No while 1 or -1 give Yes.
        /// </summary>
        public string IsTDSV { get { if (IsTDS == 0) { return "No"; } else { return "Yes"; } } }

        /// <summary>
        /// Builds one initial per space-separated word of Name, each followed by a space, so "Kisan
        /// Cotton Mills" gives "K C M ".
        /// </summary>
        public string SpaceSearchingLedger
        {
            get
            {
                string initials = "";
                // A null Name is treated as empty. With consecutive spaces the empty words yield the '\0'
                // character from FirstOrDefault.
                foreach (var item in (Name ?? "").Split(' '))
                {
                    initials = initials + item.FirstOrDefault().ToString() + " ";
                }
                return initials;
            }
        }
        public string StateV { get; set; }
        public string CityV { get; set; }
        public string LedgerClubV { get; set; }
        public string PaymentCollectorV { get; set; }
        public string HierarchyId { get; set; }
        public string GroupV { get; set; }
        public string BranchV { get; set; }
        public string EnteredByV { get; set; }
        public string LedgerGroupsName { get; set; }
        public string StatesName { get; set; }
        public string CitiesName { get; set; }
        public string TransporterName { get; set; }
        public string SalesManName { get; set; }
        public string PaymentCollectorName { get; set; }
        public string BranchesName { get; set; }
        public string UserInfoesName { get; set; }
        public string LedgerClubsName { get; set; }
        public string SisterConcernName { get; set; }
        public string LedgerGroupsHierarchyId { get; set; }

        public string DefaultShipTo { get; set; }
        
        public int IsTDS { get; set; } = 0;
        #endregion
    }

    /// <summary>
    /// Validation fails on a null, empty or whitespace-only Name or GroupId. Only the GroupId
    /// failure carries a custom message; Name uses the library's default text.
    /// </summary>
    public class LedgerValidator : AbstractValidator<Ledger>
    {
        public LedgerValidator()
        {
            RuleFor(Ledger => Ledger.Name).NotEmpty();
            RuleFor(os => os.GroupId).NotEmpty().WithMessage("Group must not be Empty");
        }
    }
}
