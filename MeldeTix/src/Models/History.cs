/*
 * Holds a flattened voucher-history row: the voucher's identity and number, its date, amounts,
 * item quantities and rates, tax and rebate figures, ledger details, and item groups as strings.
 * The only logic is DatedV, which converts between the integer Dated and a DateTime. Reading
 * DatedV while Dated is 0 fills Dated from the login date, so a read can change the object.
 */
using System;

namespace MeldeTix.Models
{
    public class History
    {
        public string VoucherId { get; set; }

        public string VoucherSeriesId { get; set; }

        public string VoucherGroupName { get; set; }

        public string FormatedNumber { get; set; }

        public int InvNumber { get; set; }

        /// <summary>
        /// A date stored as a yyyyMMdd integer, with 0 meaning unset. It is read and written
        /// through DatedV.
        /// </summary>
        public int Dated { get; set; }

        public decimal GridAmount { get; set; }

        public DateTime DatedV
        {

            // When Dated is unset, the getter writes the login date's day back into Dated. Later
            // reads then take the else branch and return that same day through Utility.ToDate.
            get {
                if (Dated == 0)
                {
                    Dated = Int32.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else return Utility.ToDate(Dated);
            }
            // The yyyyMMdd format keeps only the calendar day and drops any time of day in value.
            // The eight-digit result fits in an int.
            set { Dated = Int32.Parse(value.ToString("yyyyMMdd")); }
        }

        public int LiftingDated { get; set; }

        public decimal VoucherAmount { get; set; }

        public decimal Quantity { get; set; }

        public decimal Weight { get; set; }

        public decimal Rate { get; set; }

        public string ItemName { get; set; }

        public decimal Litrage { get; set; }


        public decimal ItemTaxable { get; set; }


        public decimal ItemAmount { get; set; }

        public string HSNCode { get; set; }

        public string RateApplicable { get; set; }


        public string Dept_Name { get; set; }

        public string Ledger { get; set; }

        public string LedgerID { get; set; }

        public string LedgerAddress1 { get; set; }
        public string LedgerAddress2 { get; set; }

        public string LedgerContact1 { get; set; }

        public string LedgerContact2 { get; set; }

        public string LedgerEmail { get; set; }

        public string LedgerGSTIN { get; set; }

        public string Agent { get; set; }

        public string ItemGroup1 { get; set; }

        public string ItemGroup2 { get; set; }

        public string ItemGroup3 { get; set; }

        public string ItemGroup4 { get; set; }

        public decimal CommissionPercentage { get; set; }

        public decimal CommissionRate { get; set; }

        public string ItemId { get; set; }

        public int VoucherGroupAccountsBooks { get; set; }

        public int VoucherGroupInventoryBooks { get; set; }

        public string Variant { get; set; }

        public decimal VariantValue { get; set; }

        public decimal Rebate1 { get; set; }

        public decimal Rebate1Amount { get; set; }

        public decimal Rebate2 { get; set; }

        public decimal Rebate2Amount { get; set; }

        public decimal Rebate3 { get; set; }

        public decimal Rebate3Amount { get; set; }

        public decimal CPer { get; set; }

        public decimal SPer { get; set; }

        public decimal IPer { get; set; }

        public decimal TPer { get; set; }

        public decimal CAmount { get; set; }

        public decimal SAmount { get; set; }

        public decimal IAmount { get; set; }

        public decimal TAmount { get; set; }

        public string MetaRemark2 { get; set; }

        public string MetaRemark1 { get; set; }
    }
}
