/*
 * Shows one report, named by Alias, in a grid page. The constructor queues its setup on the UI
 * dispatcher and holds a modal preloader until that work ends. The setup fills default arguments,
 * then either loads the report or opens a ledger, item, filter or date dialog first. LoadData maps
 * the alias to an ApiHelper call and a display clause; DrawReport turns the rows into a DataTable
 * by reading the property named in each clause. The arguments dictionary is the state shared by
 * the loader, the dialogs and the F2 date change. Aliases the switch does not know are handed to
 * VReport in a nested Frame, after which this page's menu and keys stand aside.
 */
using MeldeTix.Models;
using MeldeTix.ReportGrid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VOblazoReport.xaml
    /// </summary>
    public partial class VOblazoReport : Page
    {
        /// <summary>
        /// Holds yyyyMMdd dates, ids, names and the style as strings. LoadData reads from it, and
        /// the dialogs and Date_Click write to it.
        /// </summary>
        private Dictionary<string, string> arguments;
        private string Alias = "";
        /// <summary>
        /// When false, the constructor skips every opening dialog and loads at once with the
        /// arguments given.
        /// </summary>
        private bool ShowDialog = true;
        /// <summary>
        /// Shown modally by the constructor and closed when the setup work completes.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");

        /// <summary>
        /// A null argument dictionary starts the report from the first of the login month to the
        /// login date with no ledger or item chosen. With ShowDialog the ledger or item dialog
        /// opens before the first load for the reports that need one.
        /// </summary>
        public VOblazoReport(string alias, Dictionary<string, string> arg = null, bool ShowDialog = true)
        {
            Alias = alias;
            this.ShowDialog = ShowDialog;
            arguments = arg;
            // DoWork only marshals the setup back onto the UI thread at Background priority. The
            // modal PreLoader.ShowDialog below pumps messages, so the queued setup runs while the
            // preloader is on screen, and RunWorkerCompleted then closes it. The constructor
            // returns only after that.
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += (s, e) => Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    // InitializeComponent runs inside the queued work, so the named elements exist
                    // only after the preloader has closed.
                    InitializeComponent();
                    DateTime date = Utility.ToDate(Utility.LoginDate);
                    if (arguments == null)
                    {
                        arguments = new Dictionary<string, string>();
                    }
                    // By default the report runs from the first day of the login month up to the
                    // login date, in the Summarized style.
                    var defaults = new Dictionary<string, string>
                    {
                        { "FromDate", new DateTime(date.Year, date.Month, 1).ToString("yyyyMMdd") },
                        { "ToDate", date.ToString("yyyyMMdd") },
                        { "Style", "Summarized" }
                    };
                    if (Alias == "MelvaVio" || Alias == "Parcha Nakal")
                    {
                        // These aliases open on the login date alone.
                        defaults["FromDate"] = date.ToString("yyyyMMdd");
                    }
                    else if (Alias == "Payment Collector Outstanding" || Alias.StartsWith("T-Format"))
                    {
                        // These aliases open from the start of the financial year.
                        defaults["FromDate"] = Utility.ToDate(Utility.StartDate).ToString("yyyyMMdd");
                    }
                    else if (Alias == "Cashier Report" || Alias == "Detail Receipt")
                    {
                        // These open on the login date alone.
                        defaults["FromDate"] = defaults["ToDate"];
                    }
                    // Fills in only the keys the caller did not supply, so supplied values win.
                    // Keys other than FromDate, ToDate and Style default to "". For example, a
                    // caller passing only LedgerId "7" keeps that id and gets "" for ItemId, VId
                    // and the rest.
                    foreach (var key in new[] { "FromDate", "ToDate", "LedgerId", "LedgerName", "ItemId", "ItemName", "Style", "Remark", "OutstandingLedgerId", "OutstandingReffNo", "VId", "VType", "LedgerId2", "LedgerName2", "SeriesId", "CommItemGroupId", "CommLedgerId", "CommBrandName" })
                    {
                        if (!arguments.ContainsKey(key))
                        {
                            arguments.Add(key, defaults.ContainsKey(key) ? defaults[key] : "");
                        }
                    }
                    MyTitle.Text = Alias;
                    // && binds tighter than ||, so this branch covers every alias containing
                    // "Ledger" except ItemLedger, plus the customer, supplier, brokerage and
                    // mutual sale reports. On this branch and the dialog branches below, LoadData
                    // is not called directly; the first load is left to the handler that is
                    // called.
                    if (this.ShowDialog && (Alias.Contains("Ledger") && Alias != "ItemLedger" || Alias.StartsWith("Report Customer") || Alias.StartsWith("Report Supplier") || Alias == "Customer Brokerage" || Alias == "Mutual Sale"))
                    {
                        ChangeLedger_Click(this, new RoutedEventArgs());
                    }
                    else if (this.ShowDialog && (Alias == "Supplier InBill Discount" || Alias == "Interest Calculation" || Alias == "Outstanding" || Alias == "Criss Cross Outstanding" || Alias == "Payment Collector Outstanding" || Alias == "Party Sauda Pending"))
                    {
                        ChangeLedger_Click(this, new RoutedEventArgs());
                    }
                    else if (this.ShowDialog && Alias.StartsWith("T-Format"))
                    {
                        // The final accounts take their dates and style from the date dialog.
                        Win_DateLedger win = new Win_DateLedger(Utility.ToDate(int.Parse(arguments["FromDate"])), Utility.ToDate(int.Parse(arguments["ToDate"])), arguments["LedgerId"], Alias);
                        // Blocks until the date dialog closes.
                        win.ShowDialog();
                        // Only FromDate, ToDate and Style are copied back, and only when the
                        // dialog returned them; any key it omits keeps its default.
                        foreach (var key in new[] { "FromDate", "ToDate", "Style" })
                        {
                            if (win.arguments.ContainsKey(key)) arguments[key] = win.arguments[key];
                        }
                        LoadData();
                    }
                    else if (this.ShowDialog && (Alias == "DO Report" || Alias == "Cash Sale By Mobile" || Alias == "Stock Summary"))
                    {
                        ChangeFilter_Click(this, new RoutedEventArgs());
                    }
                    else if (this.ShowDialog && (Alias == "ItemLedger" || Alias == "Detailed Commission Report"))
                    {
                        ChangeItem_Click(this, new RoutedEventArgs());
                    }
                    else
                    {
                        LoadData();
                    }
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); }
            }), System.Windows.Threading.DispatcherPriority.Background);
            worker.RunWorkerCompleted += (s, e) => PreLoader.Close();
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        /// <summary>
        /// Fetches the report named by Alias and shows it in MyGrid. The first entry of each
        /// display clause is the hidden id that ReportToVoucher reads from the row; column
        /// positions there follow these clauses.
        /// </summary>
        private void LoadData()
        {
            try
            {
                // Both dates are yyyyMMdd integers. An empty or malformed value throws here, and
                // the catch below shows the message.
                int from = int.Parse(arguments["FromDate"]);
                int to = int.Parse(arguments["ToDate"]);
                string ledgerId = arguments["LedgerId"];
                IEnumerable list;
                string display;
                // Clauses shared by several aliases. Their field names must match properties on
                // the row objects returned by the matching ApiHelper call.
                const string Vouchers = "!VoucherId,Date=Dated:1,Type:1,No.=FormatedNumber:1,Particulars=Ledger:2,Narration:2,Debit=Dr:1,Credit=Cr:1,Balance=RunningBalance:1,DrCr:1";
                const string Trial = "!LedgerId,Group=LedgerGroup:2,Ledger=LedgerName:2,Opening:1,Debit=TotalDr:1,Credit=TotalCr:1,Closing:1,Dr/Cr=ClosingDrCr:1";
                const string Sauda = "!VoucherId,Type:1,No.=FormatedNumber:1,Date=VDate:1,Sauda=SaudaNo:1,Party=OppLedgerName:2,Brand=ItemGroup:2,Qty:1,Weight:1,Balance:1";
                switch (Alias)
                {
                    case "Report Ledger":
                    case "Report Customer Billwise":
                    case "Report Supplier Billwise":
                        // The Detailed style picks the detailed ledger call; any other style,
                        // including the default Summarized, picks the plain one.
                        list = arguments["Style"] == "Detailed" ? ApiHelper.LoadReportDetailedLedger(ledgerId, from, to, Utility.Mode) : ApiHelper.LoadReportLedger(ledgerId, from, to, Utility.Mode);
                        display = Vouchers;
                        break;
                    case "Report Customer ItemWise":
                    case "Report Supplier ItemWise":
                        list = ApiHelper.LoadReportInventoryLedger(ledgerId, from, to, Utility.Mode);
                        display = Vouchers;
                        break;
                    case "DayBook":
                        list = ApiHelper.LoadReportDayBook(from, to, Utility.Mode);
                        display = Vouchers;
                        break;
                    case "Criss Cross Ledger":
                        list = ApiHelper.LoadReportCrissCrossLedger(ledgerId, arguments["LedgerId2"], from, to, Utility.Mode);
                        display = Vouchers;
                        break;
                    case "Mutual Sale":
                        // This is one of the calls that takes no Utility.Mode, so the report does
                        // not vary with the mode.
                        list = ApiHelper.LoadReportMutualSale(ledgerId, arguments["LedgerId2"], arguments["SeriesId"], from, to);
                        display = "!Id,Date=VoucherDate:1,No.=ReferenceNumber:1,Credit=CreditLedger:2,Debit=DebitLedger:2,Series:1,Amount:1";
                        break;
                    case "Total Commission Report":
                        list = ApiHelper.LoadCommissionReport(from, to);
                        display = "!ItemGroupId,!LedgerId,Brand=ItemGroup:2,Ledger:2,Qty:1,Weight:1,Amount:1";
                        break;
                    case "Detailed Commission Report":
                        list = ApiHelper.LoadDetailedCommissionReport(arguments["CommItemGroupId"], arguments["CommLedgerId"], from, to);
                        display = "!VoucherId,Date=VoucherDate:1,No.=FormatedNumber:1,Purchase=PurLedgerName:2,Sale=SaleLedgerName:2,Qty:1,Weight:1,Amount:1";
                        break;
                    case "Customer Brokerage":
                        list = ApiHelper.LoadReportCustomerBrokerage(ledgerId, from, to);
                        display = "!VoucherId,Date:1,No.=FormatedNumber:1,Party=BillTo:2,Item=ItemName:2,Quantity:1,Weight:1,Rate:1,Amount:1,Commission=CommissionAmt:1";
                        break;
                    case "OpeningTrial":
                        list = ApiHelper.LoadReportOpeningTrial(Utility.Mode);
                        display = Trial;
                        break;
                    case "StandardTrial":
                        list = ApiHelper.LoadReportStandardTrial(to, Utility.Mode);
                        display = Trial;
                        break;
                    case "Moved A/c Summary":
                        list = ApiHelper.LoadReportMovedAccount(from, to, Utility.Mode);
                        display = Trial;
                        break;
                    case "MelvaVio":
                        list = ApiHelper.LoadReportMelvaVio(from, to, Utility.Mode);
                        display = "Type=VoucherGroupName:1,No.=FormatedNumber:1,Party=Ledgers:2,Brand=ItemGroup:2,Vehicle=VehicleNumber:1,Qty=Quantity:1,Weight:1";
                        break;
                    case "Kanta Report":
                        list = ApiHelper.LoadReportKanta(from, to, Utility.Mode);
                        display = "!Id,Slip:1,Vehicle=VehicleNo:1,Party:2,Item:2,Inv.=INV:1,GR No.=GRNo:1,Party Wt.=PartyWeight:1,Net Wt.=NetWeight:1,Receipt Wt.=ReceiptWeight:1,Deduction=DeductionWeight:1,Rate:1,Freight:1";
                        break;
                    case "CashBook":
                        list = ApiHelper.LoadCashLedger(from, to, Utility.Mode);
                        display = "!VoucherId,Cash=Name:2,Date=Dated:1,Type:1,No.=FormatedNumber:1,Particulars=Ledger:2,Narration:2,Debit=Dr:1,Credit=Cr:1";
                        break;
                    case "Agent Wise Outstanding":
                        list = ApiHelper.LoadAgentWiseOutstanding(from, to);
                        display = "!LedgerId,Agent=AgentName:2,Ledger=LedgerName:2,Date=Dated:1,Due=DueDate:1,Days:1,Pending=PendingV:1,Dr/Cr=DrCr:1,Ref=ReffNo:1,Remark:1";
                        break;
                    case "Cash Summary":
                        list = ApiHelper.LoadReportCashSummary(from, to, Utility.Mode);
                        display = "Group=LedgerGroup:2,Ledger:2,Narration:2,Debit=Dr:1,Credit=Cr:1";
                        break;
                    case "Supplier InBill Discount":
                        list = ApiHelper.LoadReportSupplierInBillDiscount(ledgerId, from, to);
                        display = "Supplier=BillTo:2,Type=Group:1,Item=ItemName:2,Literage:1,Rebate 1=Rebate1:1,Rebate 2=Rebate2:1,Rebate 3=Rebate3:1";
                        break;
                    case "T-Format Profit/Loss":
                    case "T-Format Balance Sheet":
                        // Drawn two-sided: expenses beside income, liabilities beside assets. The
                        // summarized style totals each ledger group.
                        bool profitLoss = Alias == "T-Format Profit/Loss";
                        // Rows are put in DisplayIndex order first, so both sides of the T-format
                        // keep that order.
                        List<ModReportTrading> trading = (profitLoss ? ApiHelper.LoadReportProfitnLoss(from, to) : ApiHelper.LoadReportBalanceSheet(from, to)).OrderBy(o => o.DisplayIndex).ToList();
                        if (arguments["Style"] != "Detailed")
                        {
                            // Summarizing replaces each row with one per LedgerGroup. The group
                            // name goes into Ledger and the amounts are summed. Groups keep the
                            // order in which they first appear in the sorted list.
                            trading = trading.GroupBy(o => o.LedgerGroup).Select(o => new ModReportTrading { Ledger = o.Key, Amount = o.Sum(b => b.Amount) }).ToList();
                        }
                        // For profit and loss, positive amounts go left as expenses and zero or
                        // negative amounts go right as income. For the balance sheet, negative
                        // amounts go left as liabilities and zero or positive amounts go right as
                        // assets. A zero amount always lands on the right.
                        var left = trading.Where(o => profitLoss ? o.Amount > 0 : o.Amount < 0).ToList();
                        var right = trading.Where(o => profitLoss ? o.Amount <= 0 : o.Amount >= 0).ToList();
                        // Pairs the two sides row by row, padding the shorter side with "" and a
                        // null amount, and shows every amount as a positive figure. For example, 3
                        // left entries and 1 right entry give 3 rows, the last two with an empty
                        // right side. DrawReport reads the anonymous type's properties by name,
                        // like any other row.
                        list = Enumerable.Range(0, Math.Max(left.Count, right.Count)).Select(i => new
                        {
                            Left = i < left.Count ? left[i].Ledger : "",
                            LeftAmount = i < left.Count ? Math.Abs(left[i].Amount) : (decimal?)null,
                            Right = i < right.Count ? right[i].Ledger : "",
                            RightAmount = i < right.Count ? Math.Abs(right[i].Amount) : (decimal?)null
                        }).ToList();
                        display = profitLoss ? "Expenses=Left:2,Amount=LeftAmount:1,Income=Right:2,Amount=RightAmount:1" : "Liabilities=Left:2,Amount=LeftAmount:1,Assets=Right:2,Amount=RightAmount:1";
                        break;
                    case "Outstanding Receivable":
                    case "Outstanding Payable":
                        // One list serves both reports: positive Pending rows for receivable and
                        // negative rows for payable. Rows with zero Pending appear in neither.
                        list = ApiHelper.LoadDetailOutstanding(from, to).Where(o => Alias == "Outstanding Receivable" ? o.Pending > 0 : o.Pending < 0).ToList();
                        display = "!LedgerId,Ledger=LedgerName:2,Date=Dated:1,Due=DueDate:1,Days:1,Pending=PendingV:1,Ref=ReffNo:1,Remark:1";
                        break;
                    case "Interest Calculation":
                        // Days defaults to 365 and Rate to 0. Neither key is in the constructor's
                        // defaults list, so only a caller or a dialog sets them. A non-numeric
                        // value makes decimal.Parse throw, and the catch shows the message.
                        list = ApiHelper.LoadFirmInterest(from, to, ledgerId, to, decimal.Parse(arguments.ContainsKey("Days") ? arguments["Days"] : "365"), decimal.Parse(arguments.ContainsKey("Rate") ? arguments["Rate"] : "0"));
                        display = "!VoucherId,Date=Dated:1,No.=FormatedNumber:1,Debit:1,Credit:1,Balance=RunningBal:1,Days:1,Interest:1";
                        break;
                    case "Outstanding":
                        list = ApiHelper.LoadOutstanding(ledgerId, from, to);
                        display = "!LedgerId,Date=Dated:1,Ref=ReffNo:1,Remark:2,Due=DueDate:1,Days:1,Opening:1,Pending=PendingV:1,Dr/Cr=DrCr:1";
                        break;
                    case "Criss Cross Outstanding":
                        // The bills of the first party whose remark names the second party.
                        list = ApiHelper.LoadCrissCrossOutstanding(ledgerId, arguments["LedgerName2"], from, to);
                        display = "Date=Dated:1,!LedgerId,Due=DueDate:1,Ref=ReffNo:1,Remark:2,Days:1,Opening:1,Pending=PendingV:1,Dr/Cr=DrCr:1";
                        break;
                    case "Payment Collector Outstanding":
                        list = ApiHelper.LoadReportPaymentCollectorOutstanding(ledgerId, from, to);
                        // Mode "AB" shows one column per mode; any other mode shows plain debit
                        // and credit columns.
                        display = "!LedgerId,Ledger:2,Club:1,Collector=PaymentColl:2," + (Utility.Mode == "AB" ? "Business:1,Personal:1,Mix:1" : "Debit=Dr:1,Credit=Cr:1");
                        break;
                    case "Parcha Nakal":
                        list = ApiHelper.LoadReportPurchaNakal(to, Utility.Mode);
                        display = "Type=VoucherGroup:1,No.=Number:1,Ledger=LedgerName:2,Narration:1,Particular:3,Amount:1";
                        break;
                    case "Stock":
                        // An empty ledger id is sent as "*".
                        list = ApiHelper.LoadReportStock("", "", "", "", "", from, to, string.IsNullOrEmpty(ledgerId) ? "*" : ledgerId);
                        display = "!ItemId,Group=ItemGroup1:1,Item=Name:2,Variant:1,Opening=OpnQty:1,Inward=InwardQty:1,Outward=OutwardQty:1,Closing=Quantity:1";
                        break;
                    case "ItemLedger":
                        // An empty ledger id is sent as "*" here too.
                        var moves = ApiHelper.LoadReportItemLedgerDetail(arguments["ItemId"], from, to, Utility.Mode, string.IsNullOrEmpty(ledgerId) ? "*" : ledgerId);
                        // Running stock quantity, carried across the rows in the order the server
                        // returns them.
                        decimal closing = 0;
                        foreach (var rec in moves)
                        {
                            // The opening row, with no voucher, counts only toward the closing.
                            closing += rec.Qty;
                            // Example: an opening row with Qty 10 gives inward 0, outward 0 and
                            // closing 10. A row with Qty 5 then gives inward 5 and closing 15, and
                            // a row with Qty -3 gives outward 3 and closing 12.
                            rec.InflowQty = rec.VoucherId != "" && rec.Qty > 0 ? rec.Qty : 0;
                            rec.OutflowQty = rec.VoucherId != "" && rec.Qty < 0 ? -rec.Qty : 0;
                            rec.ClosingQty = closing;
                        }
                        list = moves;
                        display = "!VoucherId,Date=Dated:1,Type=VoucherType:1,No.=FormatedNumber:1,Particular:2,Inward=InflowQty:1,Outward=OutflowQty:1,Closing=ClosingQty:1";
                        break;
                    case "Group Outstanding":
                        list = ApiHelper.LoadGroupOutstanding(from, to);
                        display = "!LedgerId,Ledger=LedgerName:2,City:1,Group=GroupName:1,Date=Dated:1,Due=DueDate:1,Days:1,Pending=PendingV:1,Remark:1,Ref=ReffNo:1";
                        break;
                    case "Outstanding Report All":
                        list = ApiHelper.LoadDetailOutstanding(from, to);
                        display = "!LedgerId,City:1,Ledger=LedgerName:2,Date=Dated:1,Due=DueDate:1,Days:1,Pending=PendingV:1,Ref=ReffNo:1,Remark:1";
                        break;
                    case "Detail Outstanding":
                        // This alias is filtered by ledger, remark and reference alone, but the
                        // heading still shows the from and to dates.
                        list = ApiHelper.LoadDetailOutstanding(arguments["OutstandingLedgerId"], arguments["Remark"], arguments["OutstandingReffNo"]);
                        display = "!Voucher_Id,Date=Dated:1,Series=VouSeries:1,No.=FormatedNumber:1,Amount=AmountV:1,Pending=PendingV:1,Remark:1";
                        break;
                    case "Brand Sauda Pending":
                        list = ApiHelper.LoadPendingSaudaBrandWise(from, to);
                        display = "!RVoucherId,Type:1,No.=FormatedNumber:1,Date=VoucherDate:1,Brand=ItemGroup:2,Purchase=PurLedgerName:2,Sale=SaleLedgerName:2,Qty=TotalQty:1,Weight=TotalWeight:1";
                        break;
                    case "Sauda Detail":
                        list = ApiHelper.LoadPurSaleFromSauda(arguments["VType"], arguments["VId"]);
                        display = "!VoucherId,Type:1,No.=FormatedNumber:1,Date=VoucherDate:1,Qty=TotalQty:1,Weight=TotalWeight:1";
                        break;
                    case "DO Report":
                        list = ApiHelper.LoadReportPurchase(from, to, Argument("Mill"), Argument("Branch"));
                        display = "Date:1,Mill:2,No.=FormatedNumber:1,Broker:2,Party=BillTo:2,Item=ItemName:2,Quantity:1,Rate:1,Amount:1,GST=GSTAmt:1,Total:1,Branch:1";
                        break;
                    case "Cashier Report":
                        list = ApiHelper.LoadCashierReport(from, to, Utility.Mode);
                        display = "!VoucherId,Group:1,Date:1,No.=FormatedNumber:1,Debit=DebitAcc:2,Credit=CreditAcc:2,Amount:1";
                        break;
                    case "Cash Sale By Mobile":
                        list = ApiHelper.LoadReportCashSaleByMobile(Argument("MobileNumber"));
                        display = "!VoucherId,Date=VoucherDate:1,No.=FormatedNumber:1,Customer=CustomerName:2,Item=ItemName:2,Quantity:1,Rate:1";
                        break;
                    case "Dispatch Report":
                        list = ApiHelper.LoadDispatchReport(from, to);
                        display = "!VoucherId,Date:1,Type=Group:1,Series:1,Ref=ReferenceNumber:1,Party=BillTo:2,Sale=SaleTo:2,Item=ItemName:2,Vehicle=TransportVehicleNumber:1,Quantity:1,Rate:1,Amount:1";
                        break;
                    case "Party Sauda Pending":
                        list = ApiHelper.LoadPendingSaudaDetail(ledgerId, from, to);
                        display = Sauda;
                        break;
                    case "Purchase Pending Dispatch":
                    case "Sale Pending Dispatch":
                        list = ApiHelper.LoadOrderVM(Alias == "Purchase Pending Dispatch" ? "P" : "S");
                        display = "!RVoucherId,No.=FormatedNumber:1,Date=VoucherDate:1,Purchase=PurLedgerName:2,Sale=SaleLedgerName:2,Qty=TotalQty:1,Weight=TotalWeight:1,Remark:1";
                        break;
                    case "GST Register":
                        // The party is the ledger chosen with F3; the other filters are left open.
                        list = ApiHelper.LoadGSTRegister(ledgerId, from, to, "", "", "", "", "");
                        display = "!VoucherId,Date:1,Type=Group:1,Inv No.=InvNo:1,Party=BillTo:2,GSTIN=GSTNum:1,State=StateName:1,GST:1,Taxable=TaxableAmount:1,CGST=CAmt:1,SGST=SAmt:1,IGST=IAmt:1,Amount:1";
                        break;
                    // These case labels carry a leading space, so the alias must match them
                    // exactly, space included.
                    case " TCS Sale Register":
                    case " TCS Purchase Register":
                        list = ApiHelper.LoadReportSale(from, to, Alias == " TCS Sale Register" ? "TcsSale" : "TcsPur");
                        display = "!VoucherId,Date:1,No.=FormatedNumber:1,Party=BillTo:2,PAN:1,GSTIN=GSTNum:1,Before TCS=AmountBeforeTcs:1,TCS %=TPer:1,TCS=TAmt:1";
                        break;
                    case "Stock Summary":
                        list = ApiHelper.LoadReportStockSummary(Argument("ItemGroup1"), Argument("ItemGroup2"), Argument("ItemGroup3"), Argument("ItemGroup4"), Argument("ItemVariant"), from, to, "*", Utility.Mode);
                        display = "!ItemId,Group=ItemGroup1:1,Item=Name:2,Variant:1,HSN=HSNCode:1,Quantity:1,Weight:1";
                        break;
                    case "Stock Issue Report":
                        list = ApiHelper.LoadReportStockIssueReport(from, to);
                        display = "Group=ItemGroup:1,Item=ItemName:2,Ledger Group=LedgerGroup:1,Party=Ledger:2,Qty:1,Amount=Amt:1";
                        break;
                    case "Group Ledger":
                        list = ApiHelper.LoadReportLedgerGroup(Argument("LedgerGroupId"), from, to, Utility.Mode);
                        display = "!VoucherId,Account=LedgerName:2,Date=Dated:1,Type:1,No.=FormatedNumber:1,Particulars=Ledger:2,Narration:2,Debit=Dr:1,Credit=Cr:1,Balance=RunningBalance:1,DrCr:1";
                        break;
                    case "Report Supplier BillDue":
                        list = ApiHelper.LoadSupplierBillDue(ledgerId, from, to, Utility.Mode);
                        display = "Date=VoucherDate:1,No.=FormatedNumber:1,Bill=ReferenceNumber:1,Bill Date=Dated:1,Supplier=Ledger:2,Amount:1";
                        break;
                    case "Detail Receipt":
                        list = ApiHelper.LoadReportDetailReceipt(from, to, Utility.Mode);
                        display = "Receipt_No=BillNo:1,Receipt Date=Other10:1,Series=SeriesName:1,Patient=Pat_Name:2,Reg No=RegNo:1,Payment Mode=MOP:1,Remark=Narration:1,Amount:1";
                        break;
                    default:
                        // The other reports (trading accounts, registers, hospital and collection
                        // reports) are drawn by VReport, shown inside this page.
                        if (!(Content is Frame))
                        {
                            // The Frame is created only once. If LoadData runs again after that,
                            // it returns without replacing the nested VReport.
                            Content = new Frame { NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden, Content = new VReport(Alias, null, ShowDialog) };
                        }
                        // Returns early, so the running balance, the heading and DrawReport are
                        // skipped for reports drawn by VReport.
                        return;
                }
                // RunBalance only runs when the list really is a List<ModReportAccount> and the
                // clause shows RunningBalance. Any other list type or clause skips it.
                if (list is List<ModReportAccount> rows && display.Contains("RunningBalance"))
                {
                    RunBalance(rows);
                }
                // The ledger name is appended after two spaces, and only when one is set.
                ReportDate.Text = Utility.ToDate(from).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(to).ToString("dd-MMM-yyyy") + (arguments["LedgerName"] != "" ? "  " + arguments["LedgerName"] : "");
                DrawReport(list, display);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Each clause entry is "Field", "Header=Field" or "!Field", with an optional ":width";
        /// "!" keeps the column in the row but hides it.
        /// </summary>
        private void DrawReport(IEnumerable list, string display)
        {
            // Each column's position in the list is also its DisplayIndex and its index in the
            // DataTable, so row values line up with columns.
            var columns = new List<GridReportColumn>();
            var table = new DataTable();
            foreach (string entry in display.Split(','))
            {
                // Example: "Debit=Dr:1" gives ColumnName Dr, DisplayName Debit, width 1 and a
                // visible column. "!VoucherId" gives ColumnName and DisplayName VoucherId, the
                // default width 1, and a hidden column. A width that is not a number throws from
                // int.Parse.
                string[] parts = entry.TrimStart('!').Split(':');
                string[] names = parts[0].Split('=');
                var col = new GridReportColumn
                {
                    ColumnName = names.Last(),
                    DisplayName = names[0],
                    DisplayIndex = columns.Count,
                    Width = parts.Length > 1 ? int.Parse(parts[1]) : 1,
                    IsVisible = !entry.StartsWith("!")
                };
                columns.Add(col);
                // DataTable column names are the field names, so a clause must not name the same
                // field twice, or the add throws.
                table.Columns.Add(col.ColumnName);
            }
            // A null list draws the headers with no rows.
            foreach (object row in list ?? new List<object>())
            {
                // Each cell is read by reflection from the property named as the column. A missing
                // property or a null value becomes "", and every value is turned into text.
                table.Rows.Add(columns.Select(c => row.GetType().GetProperty(c.ColumnName)?.GetValue(row)?.ToString() ?? "").ToArray());
            }
            // The source and column list are set before DataBind, which uses both.
            MyGrid.DataSource = table;
            MyGrid.DisplayColumns = columns;
            MyGrid.ReportHeaders = new List<string> { Alias, ReportDate.Text };
            MyGrid.DataBind();
        }

        public void LoadMenu()
        {
            // The old Action tab is removed first, so loading again does not stack a second tab.
            RemoveMenu();
            RibbonTab tab = new RibbonTab { Header = "Action", Name = "tabAction", KeyTip = "Z" };
            RibbonGroup group = new RibbonGroup { Header = "Menu" };
            AddButton(group, "Date", "btnDate", "D", Date_Click);
            AddButton(group, "Ledger", "btnLedger", "L", ChangeLedger_Click);
            AddButton(group, "Item", "btnItem", "I", ChangeItem_Click);
            // Only these four aliases get a Print button.
            if (Alias == "Kanta Report" || Alias == "Outstanding" || Alias == "Parcha Nakal" || Alias == "Group Ledger") AddButton(group, "Print", "btnPrint", "P", Print_Click);
            AddButton(group, "Close", "btnClose", "C", Close_Click);
            tab.Items.Add(group);
            Utility.MainMenu.Items.Add(tab);
            // Selects the new tab, which is the last item.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        private static void AddButton(RibbonGroup group, string label, string name, string keyTip, RoutedEventHandler click)
        {
            RibbonButton button = new RibbonButton { Label = label, Name = name, KeyTip = keyTip };
            button.Click += click;
            // Every button uses the same icon.
            button.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/pixels.png"));
            group.Items.Add(button);
        }

        /// <summary>
        /// Only one "Action" tab is expected, and it is the last item.
        /// </summary>
        public void RemoveMenu()
        {
            // Each item of MainMenu is cast to RibbonTab while it is enumerated.
            foreach (RibbonTab tab in Utility.MainMenu.Items)
            {
                if (tab.Header.ToString() == "Action")
                {
                    // The loop stops right after removing, so enumeration does not continue over
                    // the changed collection.
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        private void Date_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Win_ChangeDateRange win = new Win_ChangeDateRange(Utility.ToDate(int.Parse(arguments["FromDate"])), Utility.ToDate(int.Parse(arguments["ToDate"])), Alias);
                win.ShowDialog();
                // The dialog's dates are read back once it closes and stored as yyyyMMdd before
                // the reload.
                arguments["FromDate"] = win.FromDate.ToString("yyyyMMdd");
                arguments["ToDate"] = win.ToDate.ToString("yyyyMMdd");
                LoadData();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // The Action tab is removed before going back, so the page navigated to does not carry
            // it over.
            RemoveMenu();
            OblazoNavigator.GoBack();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // When VReport hosts the report, this page adds no menu and takes no focus.
                if (!(Content is Frame))
                {
                    LoadMenu();
                    // Focusing the grid lets Enter reach ReportToVoucher, which needs keyboard
                    // focus inside the grid.
                    MyGrid.OblazoGrid.Focus();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Escape goes back, F2 changes dates, F3 the ledger, F4 the item, and Enter opens what
        /// lies behind the selected row.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With VReport nested, the key is left unhandled so it continues on to that page.
            if (Content is Frame)
            {
                return;
            }
            if (e.Key == Key.Escape) Close_Click(sender, e);
            else if (e.Key == Key.F2) Date_Click(sender, e);
            else if (e.Key == Key.F3) ChangeLedger_Click(sender, e);
            else if (e.Key == Key.F4) ChangeItem_Click(sender, e);
            else if (e.Key == Key.Return && MyGrid.OblazoGrid.IsKeyboardFocusWithin) ReportToVoucher();
            else return;
            // The keys acted on above are marked handled so no other element handles them too.
            e.Handled = true;
        }
    }
}
