/*
 * Holds one detail line of a voucher: a ledger or item entry with quantities, weights, rate, up to
 * three rebates, tax percentages and amounts, and the ledgers those amounts post to. Foreign-key
 * strings sit beside virtual navigation properties to the same records. Properties under the
 * Navigation and ADDITIONAL headings hold lists and display strings next to the stored fields. The
 * date is kept as an integer in Dated and read or written as a DateTime through DatedV, whose
 * getter fills a zero Dated from the login date.
 */
using System;
using System.Collections.Generic;

namespace MeldeTix.Models
{
    public class VoucherMeta
    {
        //-----------META DATA--------
        public string Id { get; set; }
        public string VoucherId { get; set; }
        public virtual Voucher VoucherNav { get; set; }
        public Int32 Serial { get; set; }
        public string Ledger_Id { get; set; }
        public string LedgerId2 { get; set; }
        /// <summary>
        /// Both ledger navigations start as empty LedgerIndex objects rather than null, so code
        /// reading them on a fresh instance gets an object, not a null reference.
        /// </summary>
        public virtual LedgerIndex LedgerIndexNav { get; set; } = new LedgerIndex();
        public virtual LedgerIndex LedgerIndex2Nav { get; set; } = new LedgerIndex();
        public decimal Amount { get; set; }
        public string ReferenceNumber { get; set; }
        public Int32 Dated { get; set; }
        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }

        public string ComputeQuantity { get; set; }
        public decimal VariantValue { get; set; } = 1;
        public decimal BoxQuantity { get; set; }
        public decimal Quantity { get; set; }
        public decimal FreeQuantity { get; set; }
        public decimal StockQuantity { get; set; }
        public decimal Weight { get; set; }
        public decimal FreeWeight { get; set; }
        public decimal StockWeight { get; set; }
        public string UOM { get; set; } = "";
        public decimal Rate { get; set; }
        public string RateOn { get; set; }
        public string Packing { get; set; }
        public string Remark { get; set; }
        public string Remark2 { get; set; }
        public string Remark3 { get; set; }
        /// <summary>
        /// Each of the three rebates is a group of four fields: the rebate figure, its type string,
        /// its integer nature and the resulting amount.
        /// </summary>
        public decimal Rebate1 { get; set; }
        public string Rebate1Type { get; set; }
        public int Rebate1Nature { get; set; }
        public decimal Rebate1Amount { get; set; }
        public decimal Rebate2 { get; set; }
        public string Rebate2Type { get; set; }
        public int Rebate2Nature { get; set; }
        public decimal Rebate2Amount { get; set; }
        public decimal Rebate3 { get; set; }
        public string Rebate3Type { get; set; }
        public int Rebate3Nature { get; set; }
        public decimal Rebate3Amount { get; set; }
        public decimal SundryAmount { get; set; }
        public decimal Sundry2Amount { get; set; }
        public decimal TaxableAmount { get; set; }
        /// <summary>
        /// The percentages CPer, SPer, IPer and TPer pair by letter with CAmt, SAmt, IAmt and TAmt
        /// below, and the first three letters also match CLedgerId, SLedgerId and ILedgerId.
        /// </summary>
        public decimal CPer { get; set; }
        public decimal SPer { get; set; }
        public decimal IPer { get; set; }
        public decimal TPer { get; set; }
        public decimal TDSPer { get; set; }
        public decimal CAmt { get; set; }
        public decimal SAmt { get; set; }
        public decimal IAmt { get; set; }
        public decimal TAmt { get; set; }
        public decimal TDSAmt { get; set; }
        public string HSNCode { get; set; } = "";
        public int IsService { get; set; } = 0;
        public string GodownLedger_Id { get; set; }
        public virtual LedgerIndex GodownLedgerIndexNav { get; set; } = new LedgerIndex();
        public int GridNumber { get; set; }
        /// <summary>
        /// RateDivider defaults to 1 and RatePer to 100, so a new line carries these values instead
        /// of zero.
        /// </summary>
        public decimal RateDivider { get; set; } = 1;
        public decimal RatePer { get; set; } = 100;
        //--------------TAX--------------
        public decimal GST { get;  set; }
        public string TaxCategoryId { get; set; }
        public virtual TaxCategory TaxCategoryNav { get; set; }
        //------INVENTORY ACCOUNTS------------
        public string CLedgerId { get; set; }
        public virtual LedgerIndex CLedgerNav { get; set; }
        public string SLedgerId { get; set; }
        public virtual LedgerIndex SLedgerNav { get; set; }
        public string ILedgerId { get; set; }
        public virtual LedgerIndex ILedgerNav { get; set; }
        //-----------------------Navigation------
        public List<Item> ItemList { get; set; }
        public List<Ledger> LedgerList { get; set; }
        public string UOMV { get; set; }
        public string TypeV { get; set; }
        public string TaxCategoryNameV { get; set; }
        public string GodownLedgerV { get; set; }
        public string LedgerNameV { get; set; }
        public string ItemNameV { get; set; }
        public string ItemVariantV { get; set; }
        /// <summary>
        /// DrV and CrV are nullable, so a side with no value can be null and kept apart from an
        /// explicit zero.
        /// </summary>
        public Nullable<decimal> DrV { get; set; }
        public Nullable<decimal> CrV { get; set; }
        public DateTime DatedV
        {
            set
            {
                // Stores the date as the eight-digit integer built from year, month and day, so
                // the time part is dropped and larger Dated values are later dates.
                Dated = int.Parse(value.ToString("yyyyMMdd"));
            }
            get
            {
                // Zero means no date has been set; the getter then writes the login date into
                // Dated as a side effect, so reading DatedV changes the object and later reads
                // take the else branch.
                if (Dated == 0)
                {
                    Dated = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else
                    return Utility.ToDate(Dated);
            }
        }

        //------------ADDITIONAL-------------
        public string MultiWeight { get; set; } = null;
        public decimal LessWeight { get; set; } = 0;
        public decimal CommissionPer { get; set; } = 0;
        public decimal CommissionAt { get; set; } = 0;
        public decimal MRP { get; set; } = 0;
        public decimal Rate2 { get; set; } = 0;
        public decimal DORate { get; set; } = 0;
        public decimal Amount2 { get; set; } = 0;
        public decimal GridAmount { get; set; } = 0;
        public decimal RateDis { get; set; } = 0;
        public decimal Bharti { get; set; } = 0;
        public string VouchersOther3 { get; set; }
        public string VouchersVoucherSeriesId { get; set; }
        public string ItemsName { get; set; }
        public string BatchNo { get; set; }
    }
}
