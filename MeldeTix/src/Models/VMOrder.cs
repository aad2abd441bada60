/*
 * Flat view row for order data: voucher numbers, ledger and item names, quantity, weight, amount,
 * balance and remark. VoucherDate and VDate are stored as yyyyMMdd ints, and VoucherDateV and
 * DateV convert them through Utility.ToDate on read and reformat them on write. TotalQty and
 * TotalWeight arrive as strings and are parsed to decimals only when TotalQtyV or TotalWeightV is
 * read.
 */
using System;
using System.Diagnostics;

namespace MeldeTix.Models
{
    public class VMOrder
    {
        public string RVoucherId { get; set; }
        public string VoucherId { get; set; }
        public string FormatedNumber { get; set; }
        public string SaudaNo { get; set; }
        /// <summary>
        /// VoucherDate is an eight-digit yyyyMMdd int; VoucherDateV below is its DateTime view.
        /// </summary>
        public int VoucherDate { get; set; }
        public string Pincode { get; set; }
        public DateTime VoucherDateV
        {
            get { return Utility.ToDate(VoucherDate); }
            // Formatting as yyyyMMdd keeps year, month and day only, so any time of day on the
            // assigned DateTime is dropped before parsing back to an int.
            set { VoucherDate = int.Parse(value.ToString("yyyyMMdd")); }
        }
        public int VDate { get; set; }
        public DateTime DateV
        {
            get { return Utility.ToDate(VDate); }
            set { VDate = int.Parse(value.ToString("yyyyMMdd")); }
        }
        public string LedgerId { get; set; }
        public string Ledger { get; set; }
        public string LedgerName { get; set; }
        public string OppLedger { get; set; }
        public string OppLedgerName { get; set; }
        public string PurLedger { get; set; }
        public string PurLedgerName { get; set; }
        public string SaleLedger { get; set; }
        public string SaleLedgerName { get; set; }
        public string Type { get; set; }
        public string TotalQty { get; set; }
        /// <summary>
        /// Only null maps to zero; decimal.Parse uses the current culture and throws on empty or
        /// non-numeric text, so a bad TotalQty fails on every read of TotalQtyV.
        /// </summary>
        public decimal TotalQtyV { get { if (TotalQty != null) { return decimal.Parse(TotalQty); } else { return decimal.Zero; } } }
        public string TotalWeight { get; set; }
        /// <summary>
        /// Same rule as TotalQtyV: null gives zero, unparsable text throws.
        /// </summary>
        public decimal TotalWeightV { get { if (TotalWeight != null) { return decimal.Parse(TotalWeight); } else { return decimal.Zero; } } }
        public string ItemGroupId { get; set; }
        public string ItemGroup { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// DebuggerBrowsable Never hides the backing field in the debugger, so only the Qty
        /// property is shown.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal qty = 0;
        public decimal Qty { get => qty; set => qty = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal weight = 0;
        public decimal Weight { get => weight; set => weight = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal amount = 0;
        public decimal Amount { get => amount; set => amount = value; }
        public decimal Balance { get; set; }
        public string Remark { get; set; }
    }
}
