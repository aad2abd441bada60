/*
 * Builds one of several named reports on a WPF page, chosen by an alias string. The constructor
 * starts a BackgroundWorker and then shows a modal preloader. The worker's DoWork sends the whole
 * setup back onto the UI thread through the Dispatcher: it fills default arguments, lets LoadData
 * show a filter dialog for some aliases, fetches rows through ApiHelper and renders them.
 * DrawReport turns a comma-separated display clause into Display descriptors and uses reflection
 * over the row type to build a DataTable and matching DataGrid columns. The arguments dictionary
 * is the shared state: the date, ledger and item actions change it and call LoadData again.
 * Selecting a row drills down to another VReport or to a voucher page, and an "Action" ribbon tab
 * is added on load and removed before leaving.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VReport.xaml
    /// </summary>
    public partial class VReport : Page
    {
        /// <summary>
        /// Filter values read by LoadData and the drill-down code. Dates are stored as yyyyMMdd
        /// strings, parsed with int.Parse and passed to Utility.ToDate. A filter dialog can replace
        /// the whole dictionary, so each key read later must come back from that dialog.
        /// </summary>
        private Dictionary<string, string> arguments = new Dictionary<string, string>();
        private UserInfo user;
        private Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// When true, LoadData opens the alias's filter dialog once and then clears the flag, so
        /// later reloads from the date, ledger or item actions reuse the current arguments without
        /// asking again.
        /// </summary>
        private bool ShowDialog = true;
        /// <summary>
        /// Picks the branch taken in LoadData, ChangeLedger_Click and ReportToVoucher. LoadPage
        /// also uses it as the default title.
        /// </summary>
        private string Alias = "";
        /// <summary>
        /// Column layout for the current report. LoadData sets it before each DrawReport call, and
        /// SetDisplayMember parses this field rather than DrawReport's parameter.
        /// </summary>
        private string DisplayClause = "";
        /// <summary>
        /// Names of the columns to total. LoadData sets it only in some branches;
        /// CreateTotalSummaries receives it.
        /// </summary>
        private string SummaryClause = "";
        /// <summary>
        /// Parsed display descriptors, rebuilt on each DrawReport call from DisplayClause.
        /// </summary>
        private List<Display> ToShow = new List<Display>();
        /// <summary>
        /// Backing table for the grid. DrawReport replaces it on every draw, so columns from an
        /// earlier report do not carry over.
        /// </summary>
        private DataTable dataTable = new DataTable();
        /// <summary>
        /// A null arg makes Worker_DoWork build a full default dictionary. A supplied dictionary is
        /// used as it is, so it must hold every key the chosen alias reads; a missing key throws
        /// KeyNotFoundException, which the catch blocks show as a message.
        /// </summary>
        public VReport(string alias, Dictionary<string, string> arg = null, bool ShowDialog = true)
        {
            Alias = alias;
            this.ShowDialog = ShowDialog;
            arguments = arg;
            // The worker runs no real work off the UI thread. Its job is to let the preloader open
            // before the report is built on the dispatcher.
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(Worker_DoWork);
            worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            // The worker must start before ShowDialog, because ShowDialog blocks this constructor
            // until the preloader closes. The dialog's modal loop keeps the dispatcher running, so
            // the work queued by DoWork is still processed while the constructor waits.
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        /// <summary>
        /// The worker was created on the UI thread, so BackgroundWorker raises this event there.
        /// Closing the preloader ends its modal loop and lets the constructor return.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so DoWork returns only after the whole load has run on
        /// the UI thread at Background priority. That gives the preloader a chance to render first.
        /// An exception thrown inside the delegate comes back out of Invoke and is caught here.
        /// </summary>
        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    // Must run before ReportDate, MyTitle or DataList are touched. Those named
                    // elements are assigned only when the XAML is loaded.
                    InitializeComponent();
                    user = Utility.LoginUser;
                    DateTime date = Utility.ToDate(Utility.LoginDate);
                    DateTime dfrom;
                    // Chooses the default start date. These aliases start on the login date
                    // itself, giving a one-day range. The next group starts at Utility.StartDate.
                    // Every other alias starts on the first of the login month, for example day 15
                    // of a month becomes day 1 of that month.
                    if (Alias == "Parcha Nakal" || Alias == "Cashier Report" || Alias == "MelvaVio" || Alias == "DayBook" || Alias == "OPD Report" || Alias == "IPD Report" || Alias == "Summarized OPD Report" || Alias == "User-Wise Collection" || Alias == "Dept-Wise Collection" || Alias == "Detail Receipt")
                    {
                        dfrom = Utility.ToDate(Utility.LoginDate).Date;
                    }
                    else if (Alias == "Payment Collector Outstanding" || Alias == "Brand Sauda Pending" || Alias == "Profit/Loss" || Alias == "Balance Sheet")
                    {
                        dfrom = Utility.ToDate(Utility.StartDate);
                    }
                    else
                    {
                        dfrom = new DateTime(date.Year, date.Month, 1);
                    }
                    // Defaults are built only when the caller passed no dictionary. A drill-down
                    // caller's partial dictionary is not topped up with these keys.
                    if (arguments == null)
                    {
                        arguments = new Dictionary<string, string>();
                        // Stored as its eight yyyyMMdd digits so that int.Parse gives the integer
                        // form that Utility.ToDate takes.
                        arguments.Add("FromDate", dfrom.ToString("yyyyMMdd"));
                        arguments.Add("ToDate", Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                        arguments.Add("LedgerId", "");
                        arguments.Add("LedgerName", "");
                        arguments.Add("LedgerId2", "");
                        arguments.Add("LedgerName2", "");
                        arguments.Add("ItemId", "");
                        arguments.Add("ItemName", "");
                        // "Summarized" makes Profit/Loss and Balance Sheet group by ledger group,
                        // and makes Report Ledger use the plain per-row running balance.
                        arguments.Add("Style", "Summarized");
                        arguments.Add("CommItemGroupId", "");
                        arguments.Add("CommLedgerId", "");
                        arguments.Add("CommBrandName", "");
                        arguments.Add("CommLedgerName", "");
                        arguments.Add("LedgerGroupId", "");
                        arguments.Add("LedgerGroupName", "");
                        arguments.Add("OutstandingLedgerId", "");
                        arguments.Add("OutstandingReffNo", "");
                        arguments.Add("VId", "");
                        arguments.Add("VType", "");
                        arguments.Add("ItemGroup1", "");
                        arguments.Add("ItemGroup2", "");
                        arguments.Add("ItemGroup3", "");
                        arguments.Add("ItemGroup4", "");
                        arguments.Add("ItemGroupName1", "");
                        arguments.Add("ItemGroupName2", "");
                        arguments.Add("ItemGroupName3", "");
                        arguments.Add("ItemGroupName4", "");
                        arguments.Add("ItemVariant", "");
                        arguments.Add("Department", "");
                        arguments.Add("Rates", "");
                        arguments.Add("Ledger", "");
                        arguments.Add("RegNo", "");
                        arguments.Add("DateType", "");
                        arguments.Add("SugarPurLedgerId", "");
                        arguments.Add("SugarSaleLedgerId", "");
                        arguments.Add("SugarMillLedgerId", "");
                    }
                    // Shows the range as dd-MMM-yyyy. LoadData and Button_Click rewrite it
                    // whenever a dialog may have changed the dates.
                    ReportDate.Text = Utility.ToDate(int.Parse(arguments["FromDate"])).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(int.Parse(arguments["ToDate"])).ToString("dd-MMM-yyyy");

                    // LoadPage sets the title to the alias first, and LoadData then overwrites it
                    // for some aliases, so this order decides which title is shown.
                    LoadPage(Alias);
                    LoadData();
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); };
        }

        /// <summary>
        /// Builds the "Action" ribbon tab with Date, Close and Export buttons. RemoveMenu runs
        /// first so that loading the page again, for example after navigating back, does not stack
        /// a second Action tab.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab tab = new RibbonTab();
            tab.Header = "Action";
            tab.Name = "tabAction";
            tab.KeyTip = "Z";

            RibbonGroup group = new RibbonGroup();
            group.Header = "Menu";

            RibbonButton Invoke = new RibbonButton();
            Invoke.Label = "Date";
            Invoke.Name = "btnDate";
            Invoke.KeyTip = "D";
            // The Date button opens the same date-range dialog as F2 and then reloads the report.
            Invoke.Click += new RoutedEventHandler(Button_Click);
            Invoke.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/pixels.png"));
            group.Items.Add(Invoke);

            RibbonButton close = new RibbonButton();
            close.Label = "Close";
            close.Name = "btnClose";
            close.KeyTip = "C";
            close.Click += new RoutedEventHandler(Close_Click);
            close.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/pixels.png"));
            group.Items.Add(close);

            RibbonButton print = new RibbonButton();
            print.Label = "Export-Excel";
            print.Name = "btnExportExcel";
            print.KeyTip = "E";
            print.Click += new RoutedEventHandler(Export_Click);
            print.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/pixels.png"));
            group.Items.Add(print);

            tab.Items.Add(group);
            Utility.MainMenu.Items.Add(tab);
            // The new tab was just appended, so the last index selects it.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Looks for a tab whose header is "Action"; when one is found, it removes the last tab in
        /// the ribbon, which is where LoadMenu appends it. The break is required because changing
        /// the collection and then continuing the foreach would throw InvalidOperationException.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (RibbonTab tab in Utility.MainMenu.Items)
            {
                string header = tab.Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }
        /// <summary>
        /// Exports what the grid shows, including any hidden columns' handling inside
        /// Utility.ExportToExcel.
        /// </summary>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Utility.ExportToExcel(DataList, this, "");
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// The Action tab is removed before going back so the previous page does not inherit this
        /// page's buttons.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RemoveMenu();
                OblazoNavigator.GoBack();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Works in two phases. First, for aliases with a filter window, it shows that window while
        /// ShowDialog is true and takes its arguments. Then it fetches and draws the data for the
        /// alias. Every other action reaches the report by calling this method again after changing
        /// arguments.
        /// </summary>
        private void LoadData()
        {
            try
            {
                if (Alias == "Report Ledger")
                {
                    if (ShowDialog == true)
                    {
                        // The window is seeded with the current range, ledger id and alias.
                        Win_DateLedger win = new Win_DateLedger(Utility.ToDate(int.Parse(arguments["FromDate"])), Utility.ToDate(int.Parse(arguments["ToDate"])), arguments["LedgerId"], Alias, "");
                        win.ShowDialog();
                        // The window's dictionary replaces the current one entirely, so it must
                        // carry LedgerId, Style and both dates for the ledger branch below.
                        arguments = win.arguments;
                        ShowDialog = false;
                    }
                    // Refreshes the header, since the dialog may have changed the range.
                    ReportDate.Text = Utility.ToDate(int.Parse(arguments["FromDate"])).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(int.Parse(arguments["ToDate"])).ToString("dd-MMM-yyyy");
                }
                if (Alias == "Register")
                {
                    if (ShowDialog == true)
                    {
                        // Only the dates are passed in. The returned dictionary must supply the
                        // three sugar ledger ids that the Register branch reads.
                        Win_SugarDiffFilter win = new Win_SugarDiffFilter(Utility.ToDate(int.Parse(arguments["FromDate"])), Utility.ToDate(int.Parse(arguments["ToDate"])));
                        win.ShowDialog();
                        arguments = win.arguments;
                        ShowDialog = false;
                    }
                    ReportDate.Text = Utility.ToDate(int.Parse(arguments["FromDate"])).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(int.Parse(arguments["ToDate"])).ToString("dd-MMM-yyyy");
                }
                if (Alias == "Profit/Loss")
                {
                    if (ShowDialog == true)
                    {
                        Win_DateLedger win = new Win_DateLedger(Utility.ToDate(int.Parse(arguments["FromDate"])), Utility.ToDate(int.Parse(arguments["ToDate"])), arguments["LedgerId"], Alias, "");
                        win.ShowDialog();
                        arguments = win.arguments;
                        ShowDialog = false;
                    }
                    ReportDate.Text = Utility.ToDate(int.Parse(arguments["FromDate"])).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(int.Parse(arguments["ToDate"])).ToString("dd-MMM-yyyy");
                }
                if (Alias == "Balance Sheet")
                {
                    if (ShowDialog == true)
                    {
                        Win_DateLedger win = new Win_DateLedger(Utility.ToDate(int.Parse(arguments["FromDate"])), Utility.ToDate(int.Parse(arguments["ToDate"])), arguments["LedgerId"], Alias, "");
                        win.ShowDialog();
                        arguments = win.arguments;
                        ShowDialog = false;
                    }
                    ReportDate.Text = Utility.ToDate(int.Parse(arguments["FromDate"])).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(int.Parse(arguments["ToDate"])).ToString("dd-MMM-yyyy");
                }
                if (Alias == "Group Profit/Loss" || Alias == "Group BalanceSheet")
                {
                    if (ShowDialog == true)
                    {
                        // Seeded with the current ledger group. The returned dictionary must hold
                        // LedgerGroupId and LedgerGroupName, which the group branches read for the
                        // query and the title.
                        Win_DateLedgerGroup win = new Win_DateLedgerGroup(Utility.ToDate(int.Parse(arguments["FromDate"])), Utility.ToDate(int.Parse(arguments["ToDate"])), arguments["LedgerGroupId"]);
                        win.ShowDialog();
                        arguments = win.arguments;
                        ShowDialog = false;
                    }
                    ReportDate.Text = Utility.ToDate(int.Parse(arguments["FromDate"])).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(int.Parse(arguments["ToDate"])).ToString("dd-MMM-yyyy");
                }
                if (Alias == "Sale Report" || Alias == "Purchase Report")
                {
                    if (ShowDialog == true)
                    {
                        // The returned dictionary must carry ItemId, ItemGroup1-3, ItemVariant,
                        // LedgerId and DateType, which the sale and purchase query reads.
                        Win_SaleRegisterFilter win = new Win_SaleRegisterFilter(Utility.ToDate(int.Parse(arguments["FromDate"])), Utility.ToDate(int.Parse(arguments["ToDate"])), arguments["LedgerId"], Alias);
                        win.ShowDialog();
                        arguments = win.arguments;
                        ShowDialog = false;
                    }
                    ReportDate.Text = Utility.ToDate(int.Parse(arguments["FromDate"])).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(int.Parse(arguments["ToDate"])).ToString("dd-MMM-yyyy");
                }
                if (Alias == "Sales Man Details" && ShowDialog == true)
                {
                    // The group filter returns no dates, so its keys are merged into the current
                    // arguments instead of replacing them.
                    Win_ChangeItemGroups win = new Win_ChangeItemGroups(Alias);
                    win.ShowDialog();
                    foreach (var arg in win.arguments) arguments[arg.Key] = arg.Value;
                    ShowDialog = false;
                }

                if (Alias == "DayBook")
                {
                    List<ModReportAccount> List = ApiHelper.LoadReportDayBook(int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), Utility.Mode);
                    // Clause syntax: a leading "!" hides the column, "Header=Field" renames it and
                    // ":n" sets a star width. The hidden VoucherId comes first so that
                    // ReportToVoucher can read it as ItemArray[0].
                    DisplayClause = "!VoucherId,Date=Dated:1,Vch Type=Type:1,Vch No.=FormatedNumber:1,Ledger:2,Particulars=OppLedger:2,Narr=Narration:1,Debit=Dr:1,Credit=Cr:1";
                    DrawReport(List, DisplayClause);
                }
                else if (Alias == "Report Ledger")
                {
                    List<ModReportAccount> List = new List<ModReportAccount>();
                    decimal balance = 0;
                    string voucherId = "";
                    // "Detailed" shows every line of each voucher with totals on the voucher's
                    // first row; anything else shows one row per entry with a running balance.
                    if (arguments["Style"] == "Detailed")
                    {
                        MyTitle.Text = "Report Detailed Ledger";
                        List = ApiHelper.LoadReportDetailedLedger(arguments["LedgerId"], int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), Utility.Mode);
                        // Sorting by date and then voucher id keeps a voucher's lines next to each
                        // other, which the loop below needs to spot repeats by comparing with the
                        // previous voucherId. Within a voucher, larger amounts come first.
                        List = List.OrderBy(o => o.Dated).ThenBy(o => o.VoucherId).ThenByDescending(o => o.Amount).ToList();
                        foreach (ModReportAccount rec in List)
                        {
                            // The per-line label uses the sign of the line's own Amount: positive
                            // is Cr and negative is Dr. A zero amount gets an empty label.
                            rec.DetailDrCr = rec.Amount > 0 ? "Cr" : rec.Amount < 0 ? "Dr" : "";
                            // A later line of the same voucher has its voucher-level fields
                            // cleared to blank or zero. This way the totals and the balance appear
                            // only once per voucher and the Dr/Cr summary does not count them
                            // twice.
                            if (voucherId != "" && voucherId == rec.VoucherId)
                            {
                                rec.Type = "";
                                rec.FormatedNumber = "";
                                rec.DrCr = "";
                                rec.TotalDrNullable = 0;
                                rec.TotalCrNullable = 0;
                                rec.RunningBalance = 0;
                            }
                            else
                            {
                                // On a voucher's first row, the balance moves by the sum of all
                                // that voucher's lines. For example, lines of 500 and -200 add
                                // 300, giving RunningBalance 300 and DrCr "Dr" when starting from
                                // zero.
                                balance += List.Where(o => o.VoucherId == rec.VoucherId).Sum(o => o.Amount);
                                // The balance is shown as an absolute value rounded to two places,
                                // and its sign goes into DrCr instead.
                                rec.RunningBalance = Math.Abs(balance).Round(2);
                                rec.DrCr = balance > 0 ? "Dr" : balance < 0 ? "Cr" : "";
                                // Voucher-wide totals of Dr and Cr shown on the first row. These
                                // are the fields that SummaryClause names for totalling.
                                rec.TotalDrNullable = Math.Abs(List.Where(o => o.VoucherId == rec.VoucherId).Sum(o => o.Dr)).Round(2);
                                rec.TotalCrNullable = Math.Abs(List.Where(o => o.VoucherId == rec.VoucherId).Sum(o => o.Cr)).Round(2);
                                voucherId = rec.VoucherId;
                            }
                        }
                        DisplayClause = "!VoucherId,!LedgerId,Dated:1,Type:1,FormatedNumber:1,Ledger:2,Narr=Narration:1,ReferenceNumber:1,Amount=AmountV:1,Dr/Cr=DetailDrCr:1,Dr=TotalDrNullable:2,Cr=TotalCrNullable:2,RunningBalance:2,DrCr:1";
                        SummaryClause = "TotalDrNullable,TotalCrNullable";
                    }
                    else
                    {
                        MyTitle.Text = "Report Ledger";
                        // One row per entry. For example, amounts 1000 then -1500 give balances of
                        // 1000 Dr and then 500 Cr.
                        List = ApiHelper.LoadReportLedger(arguments["LedgerId"], int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), Utility.Mode);
                        foreach (ModReportAccount rec in List)
                        {
                            balance += rec.Amount;
                            rec.RunningBalance = Math.Abs(balance).Round(2);
                            rec.DrCr = balance > 0 ? "Dr" : balance < 0 ? "Cr" : "";
                        }
                        DisplayClause = "!VoucherId,!LedgerId,Dated:1,Type:1,FormatedNumber:1,Ledger:2,Narr=Narration:1,ReferenceNumber:1,Dr:2,Cr:2,RunningBalance:2,DrCr:1";
                        SummaryClause = "Dr,Cr";
                    }
                    DrawReport(List.ToList(), DisplayClause);
                }

                else if (Alias == "StandardTrial")
                {
                    MyTitle.Text = "Standard Trial"; ;
                    // Only ToDate is sent, so the trial balance is computed as at that date.
                    List<ModReportAccount> List = ApiHelper.LoadReportStandardTrial(int.Parse(arguments["ToDate"]), Utility.Mode);

                    // Column order LedgerId, LedgerGroup, Ledger is what ReportToVoucher relies on
                    // when it reads ItemArray[0] as the ledger id and ItemArray[2] as the ledger
                    // name.
                    DisplayClause = "!LedgerId,LedgerGroup:2,Ledger:2,Dr:1,Cr:1";
                    SummaryClause = "Dr,Cr";
                    DrawReport(List, DisplayClause);
                }

                else if (Alias == "Profit/Loss")
                {
                    MyTitle.Text = "Profit & Loss";
                    List<ModReportTrading> List = new List<ModReportTrading>();
                    if (arguments["Style"] == "Summarized")
                    {
                        List = ApiHelper.LoadReportProfitnLoss(int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), "");
                        // Groups ledger rows into one row per group and sums their amounts. For
                        // example, two ledgers of one group with 300 and -100 become one row of
                        // 200.
                        List = List.GroupBy(o => new { o.LedgerGroup, o.GroupId }).Select(o => new ModReportTrading { GroupId = o.Key.GroupId, LedgerGroup = o.Key.LedgerGroup, Amount = o.Sum(b => b.Amount) }).ToList();
                        foreach (ModReportTrading rec in List)
                        {
                            // A positive amount is an expense. Anything else, zero included, is an
                            // income of the negated amount, so -250 becomes Income 250.
                            if (rec.Amount > 0) rec.Expense = rec.Amount;
                            else rec.Income = (-1) * rec.Amount;
                        }
                        // GroupId comes first and LedgerGroup second, which is the order the
                        // summarized drill-down in ReportToVoucher reads from ItemArray.
                        DisplayClause = "!GroupId,LedgerGroup:2,Dr=Expense:1,Cr=Income:1";
                        SummaryClause = "Expense,Income";
                    }
                    else
                    {
                        MyTitle.Text = "Detailed Profit & Loss";
                        List = ApiHelper.LoadReportProfitnLoss(int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), "");
                        foreach (ModReportTrading rec in List)
                        {
                            if (rec.Amount > 0) rec.Expense = rec.Amount;
                            else rec.Income = (-1) * rec.Amount;
                        }
                        // LedgerId comes first so that a drill-down opens Report Ledger for the
                        // selected ledger.
                        DisplayClause = "!LedgerId,LedgerGroup:2,Ledger:2,Expense:1,Income:1";
                        SummaryClause = "Expense,Income";
                    }
                    DrawReport(List, DisplayClause);
                }

                else if (Alias == "Group Profit/Loss")
                {
                    // The title depends on LedgerGroupName being present in the arguments, whether
                    // it came from a dialog or from the drill-down caller.
                    MyTitle.Text = arguments["LedgerGroupName"] + " Profit & Loss";
                    List<ModReportTrading> List = new List<ModReportTrading>();
                    // The group id restricts the profit-and-loss query to that group's ledgers.
                    List = ApiHelper.LoadReportProfitnLoss(int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), arguments["LedgerGroupId"]);
                    foreach (ModReportTrading rec in List)
                    {
                        if (rec.Amount > 0) rec.Expense = rec.Amount;
                        else rec.Income = (-1) * rec.Amount;
                    }
                    DisplayClause = "!LedgerId,Ledger:2,Expense:1,Income:1";
                    SummaryClause = "Expense,Income";
                    DrawReport(List, DisplayClause);
                }
                else if (Alias == "Group BalanceSheet")
                {
                    MyTitle.Text = arguments["LedgerGroupName"] + " Balance Sheet";
                    List<ModReportTrading> List = new List<ModReportTrading>();
                    List = ApiHelper.LoadReportBalanceSheet(int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), arguments["LedgerGroupId"]);
                    foreach (ModReportTrading rec in List)
                    {
                        // A negative amount is a liability shown as a positive value. Anything
                        // else, zero included, is an asset, so -400 becomes Liabilities 400.
                        if (rec.Amount < 0) rec.Liabilities = (-1) * rec.Amount;
                        else rec.Assets = rec.Amount;
                    }
                    DisplayClause = "!LedgerId,Ledger:2,Liabilities:1,Assets:1";
                    SummaryClause = "Liabilities,Assets";
                    DrawReport(List, DisplayClause);
                }

                else if (Alias == "Balance Sheet")
                {
                    MyTitle.Text = "Balance Sheet";
                    List<ModReportTrading> List = new List<ModReportTrading>();
                    if (arguments["Style"] == "Summarized")
                    {
                        List = ApiHelper.LoadReportBalanceSheet(int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), "");
                        // Same grouping as the summarized profit-and-loss: one row per ledger
                        // group holding the summed amount.
                        List = List.GroupBy(o => new { o.LedgerGroup, o.GroupId }).Select(o => new ModReportTrading { GroupId = o.Key.GroupId, LedgerGroup = o.Key.LedgerGroup, Amount = o.Sum(b => b.Amount) }).ToList();
                        foreach (ModReportTrading rec in List)
                        {
                            if (rec.Amount < 0) rec.Liabilities = (-1) * rec.Amount;
                            else rec.Assets = rec.Amount;
                        }
                        DisplayClause = "!GroupId,LedgerGroup:2,Liabilities:1,Assets:1";
                        SummaryClause = "Liabilities,Assets";
                    }
                    else
                    {
                        MyTitle.Text = "Detailed Balance Sheet";
                        List = ApiHelper.LoadReportBalanceSheet(int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), "");
                        foreach (ModReportTrading rec in List)
                        {
                            if (rec.Amount < 0) rec.Liabilities = (-1) * rec.Amount;
                            else rec.Assets = rec.Amount;
                        }
                        // LedgerId comes first so that a drill-down opens Report Ledger for the
                        // selected ledger.
                        DisplayClause = "!LedgerId,LedgerGroup:2,Ledger:2,Liabilities:1,Assets:1";
                        SummaryClause = "Liabilities,Assets";
                    }
                    DrawReport(List, DisplayClause);
                }
                else if (Alias == "Receipt Summary")
                {
                    // Filtered by the RegNo argument, which is empty in the default dictionary.
                    List<ModHospitalSummary> List = ApiHelper.LoadReportReceiptSummary(int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), arguments["RegNo"], Utility.Mode);
                    DisplayClause = "Receipt_No=BillNo:1,Receipt Date=Other10:1,Payment Mode=MOP:1,Remark=Narration:1,Amount:1";
                    SummaryClause = "Amount";
                    DrawReport(List, DisplayClause);
                }
                else if (Alias == "Register")
                {
                    DisplayClause = "";
                    // The three ledger ids come from the Register filter dialog, since the
                    // defaults leave them empty.
                    List<SugarDifferenceRegister> List = ApiHelper.LoadReportRegister(arguments["SugarPurLedgerId"], arguments["SugarSaleLedgerId"], arguments["SugarMillLedgerId"], int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]));
                    DisplayClause = "!Id,EntryNo:1,Date=VoucherDateV:1,PurLedger:1,Mill:1,PurQty:1,PurRate:1,MillGrade:1,SaleLedger:1,SaleQty:1,SaleRate:1,DoRate:1,PurCommQtl:1,PurCommPer:1,SaleCommQtl:1,SaleCommPer:1,DONumber:1,Remark:1";
                    DrawReport(List, DisplayClause);
                }
                else if (Alias == "Sale Report" || Alias == "Purchase Report")
                {
                    // One query serves both aliases; the alias decides whether "SaleFilter" or
                    // "PurchaseFilter" is sent.
                    List<ModItemTransaction> List = ApiHelper.LoadReportFilter(int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), Alias == "Sale Report" ? "SaleFilter" : "PurchaseFilter", arguments["ItemId"], arguments["ItemGroup1"], arguments["ItemGroup2"], arguments["ItemGroup3"], arguments["ItemVariant"], arguments["LedgerId"], arguments["DateType"]);
                    DisplayClause = "!VoucherId,Date:1,No.=FormatedNumber:1,Party=BillTo:2,Item=ItemName:2,Quantity:1,Rate:1,Amount:1";
                    DrawReport(List, DisplayClause);
                }
                else if (Alias == "Sales Man Details")
                {
                    // Combines the salesman ledger with the item groups and the Department, Rates
                    // and Ledger filters merged in by the group dialog.
                    List<History> List = ApiHelper.LoadReportSalesManOutstanding(arguments["LedgerId"], arguments["ItemGroup1"], arguments["ItemGroup2"], int.Parse(arguments["FromDate"]), int.Parse(arguments["ToDate"]), arguments["Department"], arguments["Rates"], arguments["Ledger"]);
                    DisplayClause = "!VoucherId,Date=Dated:1,Type=VoucherGroupName:1,No.=FormatedNumber:1,Party=Ledger:2,Item=ItemName:2,Quantity:1,Rate:1,Amount=ItemTaxable:1";
                    DrawReport(List, DisplayClause);
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); };
        }

        /// <summary>
        /// SetDisplayMember parses the DisplayClause field, which each caller has just set to the
        /// same string passed here. Columns are created in clause order, so ItemArray positions
        /// follow the clause. Each clause entry must name a public property of T; otherwise prop is
        /// null and the catch reports the exception with the grid only partly built.
        /// </summary>
        private void DrawReport<T>(List<T> list, string DisplayClause)
        {
            try
            {
                ToShow = SetDisplayMember();
                Type ObjType = typeof(T);
                PropertyInfo[] properties = ObjType.GetProperties();

                dataTable = new DataTable();
                // Named after the row type, for example ModReportAccount's full name.
                dataTable.TableName = typeof(T).FullName;
                DataList.Columns.Clear();

                foreach (Display field in ToShow)
                {
                    PropertyInfo prop = properties.Where(o => o.Name == field.FieldName).FirstOrDefault();
                    // This is a substring test on the whole clause, not an exact match against the
                    // entry.
                    if (DisplayClause.Contains(prop.Name))
                    {
                        // Integer properties whose names contain "Date" hold yyyyMMdd numbers.
                        // They become string columns so they can show as dd-MMM-yyyy.
                        if (prop.PropertyType == typeof(int) && prop.Name.Contains("Date"))
                        {
                            DataColumn dc = new DataColumn(prop.Name, typeof(string));
                            dataTable.Columns.Add(dc);
                        }
                        else
                        {
                            // Nullable types are unwrapped, because a DataColumn cannot be typed
                            // as Nullable<T>. For example, decimal? becomes decimal.
                            DataColumn dc = new DataColumn(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
                            dataTable.Columns.Add(dc);
                        }

                        DataGridTextColumn col = new DataGridTextColumn();
                        col.Header = field.HeaderText;
                        col.Binding = new System.Windows.Data.Binding(prop.Name);
                        // Decimals show with two places, for example 1234.5 appears as 1234.50.
                        if (prop.PropertyType == typeof(decimal) || prop.PropertyType == typeof(decimal?))
                            col.Binding.StringFormat = "0.00";

                        // A hidden column stays in the DataTable, so it still takes up its
                        // ItemArray position for the drill-down code.
                        if (field.DisplayOnGrid == 0)
                            col.Visibility = Visibility.Hidden;
                        // Widths are star-proportional, so a column of width 2 gets twice the
                        // space of a column of width 1.
                        col.Width = new DataGridLength(field.Width, DataGridLengthUnitType.Star);
                        DataList.Columns.Add(col);
                    }
                }
                // A null or empty list still leaves the headers drawn, with no rows.
                if (list != null && list.Count > 0)
                {
                    foreach (var rec in list)
                    {
                        // Values are filled in column order by looking up the property that
                        // matches each column name.
                        object[] data = new object[dataTable.Columns.Count];
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            PropertyInfo prop = properties.Where(o => o.Name == dataTable.Columns[i].ColumnName).FirstOrDefault();
                            // Converts the yyyyMMdd integer through Utility.ToDate to dd-MMM-yyyy,
                            // matching the string type given to this column above.
                            if (prop.PropertyType == typeof(int) && dataTable.Columns[i].ColumnName.Contains("Date")) data[i] = Utility.ToDate((int)prop.GetValue(rec)).ToString("dd-MMM-yyyy");
                            else data[i] = prop.GetValue(rec);
                        }
                        dataTable.Rows.Add(data);
                    }
                }

                // Each grid item is therefore a DataRowView, which ReportToVoucher reaches through
                // drv.Row.
                DataList.DataContext = dataTable.DefaultView;
                CreateTotalSummaries(SummaryClause);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); };
        }

        private void CreateTotalSummaries(string summary)
        {
            try
            {
                if (Alias == "DayBook")
                {
                }

                if (Alias == "StandardTrial" || Alias == "OpeningTrial")
                {
                }

                if (Alias == "Profit/Loss" && arguments["Style"] == "Detailed")
                {
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); };
        }

        /// <summary>
        /// Records the alias and shows it as the initial title. LoadData may replace that title for
        /// some aliases.
        /// </summary>
        private void LoadPage(string alias)
        {
            Alias = alias;
            MyTitle.Text = Alias;

            if (Alias == "DO Report")
            {
            }
        }

        private void DataList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ReportToVoucher();
        }
        /// <summary>
        /// Escape leaves the page the same way the Close button does. F2 changes the dates, F3 the
        /// ledger and F4 the item, and each of these reloads the report.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }

                else if (e.Key == Key.F2) Button_Click(sender, new RoutedEventArgs());

                else if (e.Key == Key.F3) ChangeLedger_Click(sender, new RoutedEventArgs());
                else if (e.Key == Key.F4) ChangeItem_Click(sender, new RoutedEventArgs());
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.E) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.E))
                { }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); };
        }

        /// <summary>
        /// The item picker is seeded with the current ItemId. Its selection is written back and the
        /// report is reloaded with it.
        /// </summary>
        private void ChangeItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Win_Item winLedger = new Win_Item(arguments["ItemId"]);
                winLedger.ShowDialog();
                arguments["ItemId"] = winLedger.SelectedItem;
                arguments["ItemName"] = winLedger.SelectedItemName;
                LoadData();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); };
        }
        /// <summary>
        /// Chooses the restriction string passed to the ledger picker according to the alias, or
        /// the group picker for the group reports. It then writes the selection back and reloads.
        /// The ledger branches update LedgerId and LedgerName, and the group branch updates
        /// LedgerGroupId and LedgerGroupName.
        /// </summary>
        private void ChangeLedger_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Alias == "Stock" || Alias == "ItemLedger")
                {
                    Win_LedgerName winLedger = new Win_LedgerName(arguments["LedgerId"], "MHO17", "");
                    winLedger.ShowDialog();
                    arguments["LedgerId"] = winLedger.selectedLedgerId;
                    arguments["LedgerName"] = winLedger.selectedLedgerName;
                }
                else if (Alias == "Report Customer Billwise" || Alias == "Report Customer ItemWise")
                {
                    Win_LedgerName winLedger = new Win_LedgerName(arguments["LedgerId"], "MHO20", "");
                    winLedger.ShowDialog();
                    arguments["LedgerId"] = winLedger.selectedLedgerId;
                    arguments["LedgerName"] = winLedger.selectedLedgerName;
                }
                else if (Alias == "Report Supplier Billwise" || Alias == "Report Supplier ItemWise" || Alias == "Report Supplier BillDue")
                {
                    Win_LedgerName winLedger = new Win_LedgerName(arguments["LedgerId"], "MHO23", "");
                    winLedger.ShowDialog();
                    arguments["LedgerId"] = winLedger.selectedLedgerId;
                    arguments["LedgerName"] = winLedger.selectedLedgerName;
                }
                else if (Alias == "Payment Collector Outstanding")
                {
                    Win_LedgerName winLedger = new Win_LedgerName(arguments["LedgerId"], "MAN8,MHO40", "");
                    winLedger.ShowDialog();
                    arguments["LedgerId"] = winLedger.selectedLedgerId;
                    arguments["LedgerName"] = winLedger.selectedLedgerName;
                }
                else if (Alias == "Group Profit/Loss" || Alias == "Group BalanceSheet")
                {
                    Win_LedgerGroup winLedgerGroup = new Win_LedgerGroup(arguments["LedgerGroupId"]);
                    winLedgerGroup.ShowDialog();
                    arguments["LedgerGroupId"] = winLedgerGroup.selectedLedgerGroupId;
                    arguments["LedgerGroupName"] = winLedgerGroup.selectedLedgerGroupName;
                }

                else if (Alias == "Sales Man Details")
                {

                    // Fetches the ledgers in the group named Salesman. Their GroupIds are joined
                    // with commas without removing duplicates, so groups G1, G1 and G2 give
                    // "G1,G1,G2" as the picker's restriction.
                    List<Ledger> GroupIds = ApiHelper.Get<Ledger>(new Dictionary<string, string> { { "where", "LedgerGroups.Name eq 'Salesman'" }, { "select", "Id,GroupId" } });
                    List<string> DName = new List<string>();
                    foreach (Ledger row in GroupIds)
                    {
                        DName.Add(row.GroupId);
                    }
                    string listString = string.Join(",", DName);
                    Win_LedgerName winLedger = new Win_LedgerName(arguments["LedgerId"], listString, "");
                    winLedger.ShowDialog();
                    arguments["LedgerId"] = winLedger.selectedLedgerId;
                    arguments["LedgerName"] = winLedger.selectedLedgerName;
                }
                else
                {
                    Win_LedgerName winLedger = new Win_LedgerName(arguments["LedgerId"], "", "");
                    winLedger.ShowDialog();
                    arguments["LedgerId"] = winLedger.selectedLedgerId;
                    arguments["LedgerName"] = winLedger.selectedLedgerName;
                }
                LoadData();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); };
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the date-range dialog seeded with the current range. Its chosen dates are
                // written back as yyyyMMdd, and the header and data are refreshed.
                Win_ChangeDateRange win = new Win_ChangeDateRange(Utility.ToDate(int.Parse(arguments["FromDate"])), Utility.ToDate(int.Parse(arguments["ToDate"])), Alias);
                win.ShowDialog();
                arguments["FromDate"] = win.FromDate.ToString("yyyyMMdd");
                arguments["ToDate"] = win.ToDate.ToString("yyyyMMdd");
                ReportDate.Text = Utility.ToDate(int.Parse(arguments["FromDate"])).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(int.Parse(arguments["ToDate"])).ToString("dd-MMM-yyyy");
                LoadData();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); };
        }

        private void DataList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {

                // Enter without Ctrl drills into the selected row, the same as a double-click.
                if (e.Key == Key.Return && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    ReportToVoucher();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); };
        }
        /// <summary>
        /// Reads the selected row by position in ItemArray, which follows the clause order used by
        /// DrawReport. Depending on the alias, it sets a voucher id, or opens a grouped sub-report,
        /// or opens Report Ledger for a ledger. If a voucher id was set, it then finds the
        /// voucher's group name and opens the matching voucher page. Nothing happens when no row is
        /// selected.
        /// </summary>
        private void ReportToVoucher()
        {
            try
            {
                dynamic drv = DataList.SelectedItem;
                if (drv != null)
                {
                    string VId = "";
                    string VGroup = "";
                    string LedgerId = "";

                    if (Alias == "OpeningTrial" || Alias == "StandardTrial" || Alias == "Moved A/c Summary")
                    {
                        // For the trial reports, column 0 is the hidden LedgerId and column 2 is
                        // Ledger. The name is stored in arguments so the Report Ledger drill-down
                        // below can pass it on.
                        LedgerId = (string)drv.Row.ItemArray[0];
                        arguments["LedgerName"] = (string)drv.Row.ItemArray[2];
                    }
                    else if (Alias == "DayBook" || Alias == "GST Register" || Alias == "Criss Cross Ledger" || Alias == "Detailed Commission Report" || Alias == "Sauda Detail" || Alias == "Detail Outstanding" || Alias == "Interest Calculation" || Alias == "Purchase Pending Dispatch" || Alias == "Cash Sale By Mobile" || Alias == "Party Sauda Pending" || Alias == "Sale Pending Dispatch" || Alias == "Dispatch Report" || Alias == "Report Ledger" || Alias == "ItemLedger" || Alias == " TCS Sale Register" || Alias == " TCS Purchase Register" || Alias == "Sale Report" || Alias == "Purchase Report" || Alias == "Report Customer Billwise" || Alias == "Report Supplier Billwise" || Alias == "Report Supplier Item wise")
                    {
                        try
                        {
                            // For these aliases, the first column is expected to be the voucher
                            // id. If the cast fails, the empty catch leaves VId empty, so no
                            // voucher page opens.
                            VId = (string)drv.Row.ItemArray[0];
                        }
                        catch (Exception) { };
                    }
                    else if (Alias == "Profit/Loss" && arguments["Style"] == "Summarized")
                    {
                        Dictionary<string, string> arg = new Dictionary<string, string>();
                        // In the summarized layout, column 1 is LedgerGroup and column 0 is
                        // GroupId; the dynamic row supplies them as the string values Add needs.
                        arg.Add("LedgerGroupName", drv.Row.ItemArray[1]);
                        arg.Add("LedgerGroupId", drv.Row.ItemArray[0]);
                        arg.Add("FromDate", arguments["FromDate"]);
                        arg.Add("ToDate", arguments["ToDate"]);
                        arg.Add("LedgerName", arguments["LedgerName"]);
                        arg.Add("Style", "Summarized");
                        // Passing false skips the filter dialog, so the sub-report runs at once
                        // for this group with the same dates.
                        VReport reportLedger = new VReport("Group Profit/Loss", arg, false);
                        RemoveMenu(); OblazoNavigator.Navigate(reportLedger);
                        DataList.Focus();
                    }
                    else if (Alias == "Balance Sheet" && arguments["Style"] == "Summarized")
                    {
                        Dictionary<string, string> arg = new Dictionary<string, string>();
                        arg.Add("LedgerName", arguments["LedgerName"]);
                        arg.Add("LedgerGroupName", drv.Row.ItemArray[1]);
                        arg.Add("LedgerGroupId", drv.Row.ItemArray[0]);
                        arg.Add("FromDate", arguments["FromDate"]);
                        arg.Add("ToDate", arguments["ToDate"]);
                        // Passing true makes the new page show its date and group dialog first,
                        // with this row's group preselected.
                        VReport reportLedger = new VReport("Group BalanceSheet", arg, true);
                        RemoveMenu(); OblazoNavigator.Navigate(reportLedger);
                        DataList.Focus();
                    }
                    else if (Alias == "Group BalanceSheet" || Alias == "Group Profit/Loss" || (Alias == "Profit/Loss" && arguments["Style"] == "Detailed") || (Alias == "Balance Sheet" && arguments["Style"] == "Detailed"))
                    {
                        Dictionary<string, string> arg = new Dictionary<string, string>();
                        // The detailed and group layouts all put LedgerId first. Report Ledger
                        // opens without a dialog in Summarized style, which gives one row per
                        // entry with a running balance.
                        arg.Add("LedgerId", drv.Row.ItemArray[0]);
                        arg.Add("FromDate", arguments["FromDate"]);
                        arg.Add("ToDate", arguments["ToDate"]);
                        arg.Add("Style", "Summarized");
                        VReport reportLedger = new VReport("Report Ledger", arg, false);
                        RemoveMenu(); OblazoNavigator.Navigate(reportLedger);
                        DataList.Focus();
                    }

                    // Resolves the voucher's group name through three lookups: voucher, then its
                    // series, then the series' group.
                    if (!string.IsNullOrWhiteSpace(VId) && Alias != "Kanta Report")
                    {
                        Voucher o1 = ApiHelper.Get<Voucher>(VId, "N", "");
                        o1.VoucherSeriesNav = ApiHelper.Get<VoucherSeries>(o1.VoucherSeriesId, "N", "");
                        o1.VoucherSeriesNav.VoucherGroupNav = ApiHelper.Get<VoucherGroup>(o1.VoucherSeriesNav.VoucherGroupId, "N", "");
                        VGroup = o1.VoucherSeriesNav.VoucherGroupNav.Name;
                    }

                    // A Supply voucher opens the sugar difference page only under this software
                    // name. The filter string passed on restricts to that voucher group with
                    // series status 1.
                    if (Utility.myToken.SoftwareName == "M21 Sugar Difference" && VGroup == "Supply")
                    {
                        VSugarDifference reportLedger = new VSugarDifference(VId, this, "VoucherGroups.Name eq '" + VGroup + "' and VoucherSeries.Status eq 1", VGroup);
                        RemoveMenu(); OblazoNavigator.Navigate(reportLedger);
                    }
                    else if (VGroup == "Receipt" || VGroup == "Payment")
                    {
                        VReceiptPaymentM21 reportLedger = new VReceiptPaymentM21(VId, this, "VoucherGroups.Name eq '" + VGroup + "' and VoucherSeries.Status eq 1", VGroup);
                        RemoveMenu(); OblazoNavigator.Navigate(reportLedger);
                    }
                    else if (VGroup == "Journal Voucher")
                    {
                        VJournalVoucherM21 reportLedger = new VJournalVoucherM21(VId, this, "VoucherGroups.Name eq '" + VGroup + "' and VoucherSeries.Status eq 1", VGroup);
                        RemoveMenu(); OblazoNavigator.Navigate(reportLedger);
                    }
                    else if (Alias == "OpeningTrial" || Alias == "StandardTrial" || Alias == "Moved A/c Summary")
                    {
                        Dictionary<string, string> arg = new Dictionary<string, string>
                                {
                                    {"LedgerId", LedgerId},
                                    {"FromDate", arguments["FromDate"]},
                                    {"ToDate", arguments["ToDate"]},
                                    { "LedgerName", arguments["LedgerName"] },
                                    { "Style", "Summarized"}
                                };
                        VReport reportLedger = new VReport("Report Ledger", arg, false);
                        RemoveMenu(); OblazoNavigator.Navigate(reportLedger);
                        DataList.Focus();
                    }
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); };
        }
        /// <summary>
        /// Runs every time the page is loaded, so the Action tab is rebuilt, and keyboard focus
        /// goes to the grid.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                DataList.Focus();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); };
        }

        /// <summary>
        /// Parses DisplayClause into Display descriptors, numbered from 1. "!" anywhere in an entry
        /// hides the column, "^" centres it and "&gt;" right-aligns it. For example,
        /// "Narr=Narration:1" gives header Narr, field Narration, width 1, visible and
        /// left-aligned. "!VoucherId" gives field and header VoucherId, hidden, with no width set
        /// here.
        /// </summary>
        public List<Display> SetDisplayMember()
        {
            List<string> listDisplayClause = DisplayClause.Split(',').ToList();
            List<Display> listDisplay = new List<Display>();
            int count = 1;
            foreach (string column in listDisplayClause)
            {
                Display disp = new Display();
                disp.Id = count++;
                disp.Value = column;
                //!Name=VNo:1^
                //NameV=VNo:1^
                if (column.Contains("="))
                {
                    // Before the '=' is the header and after it is the field with its optional
                    // ":width". Any text after a second '=' is dropped.
                    disp.FieldName = column.Replace("!", "").Replace("^", "").Replace(">", "").Split(new string[] { "=" }, StringSplitOptions.None)[1];
                    disp.HeaderText = column.Replace("!", "").Replace("^", "").Replace(">", "").Split(new string[] { "=" }, StringSplitOptions.None)[0];
                    if (disp.HeaderText.Contains(":"))
                        disp.HeaderText = disp.HeaderText.Split(new string[] { ":" }, StringSplitOptions.None)[0];
                }
                else
                {
                    // Without '=', the header is the field name itself, with ":width" stripped off
                    // just below.
                    disp.FieldName = column.Replace("!", "").Replace("^", "").Replace(">", "");
                    disp.HeaderText = column.Replace("!", "").Replace("^", "").Replace(">", "");
                    if (disp.HeaderText.Contains(":"))
                        disp.HeaderText = disp.HeaderText.Split(new string[] { ":" }, StringSplitOptions.None)[0];
                }
                if (disp.FieldName.Contains(":"))
                {
                    // The width after ':' becomes the star width used by DrawReport, and the field
                    // name keeps only the part before ':'.
                    disp.Width = float.Parse(disp.FieldName.Split(new string[] { ":" }, StringSplitOptions.None)[1]);
                    disp.FieldName = disp.FieldName.Split(new string[] { ":" }, StringSplitOptions.None)[0];
                }
                // The hide and alignment markers are checked on the raw entry, since FieldName and
                // HeaderText have already had them stripped.
                if (column.Contains("!"))
                    disp.DisplayOnGrid = 0;
                else
                    disp.DisplayOnGrid = 1;

                if (column.Contains("^"))
                    disp.Alignment = "C";
                else if (column.Contains(">"))
                    disp.Alignment = "R";
                else
                    disp.Alignment = "L";

                listDisplay.Add(disp);
            }
            return listDisplay;
        }
    }
}
