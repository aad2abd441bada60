/*
 * Models a voucher header: series and number, several ledger links (main, dispatch-from, second
 * ledger, agent, port, transporter, salesman, cash party), transport and e-invoice fields,
 * cash-customer details, and child lists of metas, footers, adjustments, account entries and stock
 * entries. Dates are kept as yyyyMMdd ints; VoucherDateV and DatedV expose them as DateTime and,
 * when the stored int is 0, fill it with the login date as a side effect of reading. Every
 * LedgerIndex navigation except CashPartyLedgerIndexNav, and every child list, starts as a new
 * empty object, so a fresh voucher can be walked without null checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace MeldeTix.Models
{
    public class Voucher
    {
        public string Id { get; set; }
        public string VoucherSeriesId { get; set; }
        public virtual VoucherSeries VoucherSeriesNav { get; set; }
        public int Number { get; set; }
        public string FormatedNumber { get; set; }
        public string Ledger_Id { get; set; }
        /// <summary>
        /// Each id string sits beside its navigation object, and nothing here keeps the pair in
        /// step, so setting Ledger_Id alone leaves LedgerIndexNav as the empty placeholder.
        /// </summary>
        public virtual LedgerIndex LedgerIndexNav { get; set; } = new();
        public string DispatchFrom { get; set; }
        public virtual LedgerIndex DispatchFromLedgerIndexNav { get; set; } = new();
        public string LedgerId2 { get; set; }
        public virtual LedgerIndex LedgerIndex2Nav { get; set; } = new();
        public string Agent { get; set; }
        public virtual LedgerIndex AgentLedgerIndexNav { get; set; } = new();
        public string IEPortId { get; set; }
        public virtual LedgerIndex IEPortLedgerIndexNav { get; set; } = new();
        public string TransporterId { get; set; }
        public virtual LedgerIndex TransporterLedgerIndexNav { get; set; } = new();
        public string SalesManId { get; set; }
        public virtual LedgerIndex SalesManLedgerIndexNav { get; set; } = new();
        public string TransportDocNumber { get; set; }
        /// <summary>
        /// TransportDocDate is a bare int with no DateTime wrapper, unlike VoucherDate and Dated
        /// below.
        /// </summary>
        public int TransportDocDate { get; set; }
        public string TransportVehicleNumber { get; set; }
        public string TransportFreightType { get; set; }
        public decimal Amount { get; set; }
        public int VoucherDate { get; set; }
        /// <summary>
        /// IncludingTax, RCM, IsBillByBill and IsDirect are int switches that start at 0.
        /// </summary>
        public int IncludingTax { get; set; } = 0;
        public int RCM { get; set; } = 0;
        public int IsBillByBill { get; set; } = 0;
        public int IsDirect { get; set; } = 0;
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        public int NumId { get; set; }
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredNav { get; set; }
        /// <summary>
        /// Status starts at 1; Color below treats 0 specially.
        /// </summary>
        public int Status { get; set; } = 1;
        public string ReferenceNumber { get; set; }
        public int Dated { get; set; }
        public int LiftingDate { get; set; }
        public string Irn { get; set; }
        public string EwayBill { get; set; }
        public string AcknowledgementNumber { get; set; }
        /// <summary>
        /// AcknowledgementDate is text, unlike the int date fields of this class.
        /// </summary>
        public string AcknowledgementDate { get; set; }
        public string Other1 { get; set; }
        public string Other2 { get; set; }
        public string Other3 { get; set; }
        public string Other4 { get; set; }
        public string Other5 { get; set; }
        public string Other6 { get; set; }
        public string Other7 { get; set; }
        public string Other8 { get; set; }
        public string Other9 { get; set; }
        public string Other10 { get; set; }
        public string MOP { get; set; }
        public decimal TotalQuantity { get; set; }
        public decimal TotalWeight { get; set; }
        /// <summary>
        /// Hidden from the debugger so only RoundOff appears; it starts at zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal roundOff = 0;
        public decimal RoundOff { get => roundOff; set => roundOff = value; }
        public string Narration { get; set; }
        public string EInvoiceJson { get; set; }
        public string EWayBillJson { get; set; }
        public string CreditLedgerId { get; set; }
        public string DebitLedgerId { get; set; }
        /// <summary>
        /// ManualRoundOff has no default, so it starts at 0.
        /// </summary>
        public int ManualRoundOff { get; set; }
        public string CashCustomerName { get; set; }
        public string CashAddress1 { get; set; }
        public string CashAddress2 { get; set; }
        public string CashMobile { get; set; }
        public string CashCity { get; set; }
        public virtual City CashCityNav { get; set; }
        /// <summary>
        /// 0 means no date; any other value must be a yyyyMMdd int that Utility.ToDate can convert.
        /// </summary>
        public DateTime VoucherDateV
        {
            get
            {
                if (VoucherDate == 0)
                {
                    // Reading the property on an unset voucher writes the login date into
                    // VoucherDate, so even a data-binding or debugger read changes the object;
                    // later reads take the else branch.
                    VoucherDate = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    // Returns the converted login date directly, matching the value just stored.
                    return Utility.ToDate(Utility.LoginDate);
                }
                else
                    return Utility.ToDate(VoucherDate);
            }
            // Only year, month and day survive the round trip through the yyyyMMdd format.
            set { VoucherDate = int.Parse(value.ToString("yyyyMMdd")); }
        }
        public DateTime DatedV
        {
            get
            {
                // Same rule as VoucherDateV: a Dated of 0 is replaced with the login date on first
                // read.
                if (Dated == 0)
                {
                    Dated = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else
                    return Utility.ToDate(Dated);
            }
            set { Dated = int.Parse(value.ToString("yyyyMMdd")); }
        }
        /// <summary>
        /// These V- and Name-suffixed strings are independent properties; nothing here derives them
        /// from the ids or keeps them current.
        /// </summary>
        public string VoucherSeriesV { get; set; }
        public string VoucherGroupV { get; set; }
        public string LedgerV { get; set; }
        public string Ledger2V { get; set; }
        public string Ledger1CityV { get; set; }
        public string BranchV { get; set; }
        public string AgentV { get; set; }
        public string EnteredByV { get; set; }
        public string VoucherSeriesName { get; set; }
        public string VoucherGroupsName { get; set; }
        public string BillToName { get; set; }
        public string ShipToName { get; set; }
        public string BillToCity { get; set; }
        public string BranchesName { get; set; }
        public string AgentName { get; set; }
        public string UserInfoesName { get; set; }
        /// <summary>
        /// Child collections start empty rather than null, so a new voucher can be filled with Add
        /// straight away.
        /// </summary>
        public virtual List<VoucherMeta> Metas { get; set; } = new();
        public virtual List<VoucherFooter> Footers { get; set; } = new();
        public virtual List<Adjustment> Adjustments { get; set; } = new();
        public virtual List<AccountsBook> Accounts { get; set; } = new();
        public virtual List<StocksBook> Stocks { get; set; } = new();
        /// <summary>
        /// Gives a light red hex colour string for a voucher whose Status is 0, and empty text for
        /// any other Status.
        /// </summary>
        public string Color { get { return Status == 0 ? "#ffcccc" : ""; } }
        public int EntryDate { get; set; }
        public int EntryTime { get; set; }
        /// <summary>
        /// EntryTime 0 gives empty text; otherwise Utility.ToTime's result is shown as HH:mm:ss
        /// followed by an AM or PM designator, so the hour stays on the 24-hour clock alongside the
        /// designator.
        /// </summary>
        public string EntryTimeV { get { if (EntryTime == 0) { return ""; } else return Utility.ToTime(EntryTime).ToString("HH:mm:ss tt"); } }
        public string ApprovedBy { get; set; }
        public virtual UserInfo ApprovedNav { get; set; }
        public string CashPartyId { get; set; }
        /// <summary>
        /// Unlike the other LedgerIndex navigations, this one has no initializer and starts as
        /// null.
        /// </summary>
        public virtual LedgerIndex CashPartyLedgerIndexNav { get; set; }
        public string OrderId { get; set; }
        public string OrderId2 { get; set; }
        /// <summary>
        /// Hidden from the debugger so only TDS appears; it starts at zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal tds = 0;
        public decimal TDS { get => tds; set => tds = value; }
        public string CashPincode { get; set; }
        public string CashState { get; set; }
        public string CashAdhaarNo { get; set; }
        public string UploadFile { get; set; }
        /// <summary>
        /// ClearPurchaseSauda and ClearSaleSauda are int switches with no default, so both start at
        /// 0.
        /// </summary>
        public int ClearPurchaseSauda { get; set; }
        public int ClearSaleSauda { get; set; }
    }
}
