/*
 * Lists vouchers of one type in a grid whose query, columns and ribbon actions come from clause
 * strings given to the constructor. LoadData asks GetParameter to build select, where and orderby
 * parameters from the stored where clause, date range and dialog filters, fetches through
 * ApiHelper.Get, and rebuilds columns and totals. Filter, date and search dialogs set fields, then
 * reload. LoadMenu rebuilds an Action ribbon tab on load and on selection changes, and RemoveMenu
 * must run before leaving the page. Row actions read the selection dynamically for deletion,
 * prints, JSON exports and paid e-invoice or e-way bill requests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MeldeTix.Models;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;
using iTextSharp.text.pdf;
using System.Windows.Input;
using System.Windows.Threading;
using ClosedXML.Excel;
using Microsoft.Win32;
using Dynamitey;
using BusinessLogic;
using RestSharp;

namespace MeldeTix.Views {
    /// <summary>
    /// Interaction logic for VVoucherList.xaml
    /// </summary>
    public partial class VVoucherList : Page {
        /// <summary>
        /// Voucher type label shown in the title. LoadMenu compares it against fixed names to
        /// decide which ribbon buttons appear, and it is handed on to the edit and create pages.
        /// </summary>
        private string Alias;
        private string MyId;
        private string VoucherGroupId;
        private List<Voucher> vl;
        private string TableName;
        /// <summary>
        /// Sent to the API as the select parameter, and only when it is not blank.
        /// </summary>
        private string SelectClause;
        /// <summary>
        /// A comma-separated list of fields, each optionally followed by ' as ' and a header, which
        /// LoadData turns into grid columns.
        /// </summary>
        private string DisplayClause;
        private string SearchClause;
        /// <summary>
        /// The base filter for every query. GetParameter replaces each 'Mode' substring in it with
        /// Utility.Mode and stores the result back, so later readers receive the replaced text.
        /// Those readers include the edit, create, series and search windows.
        /// </summary>
        private string WhereClause;
        private string OrderByClause;
        /// <summary>
        /// Holds the page type name with 'Pag_' already swapped for 'V'. It is used to locate the
        /// edit page type and to show or hide page-specific buttons.
        /// </summary>
        private string PageName;
        private List<VoucherMeta> voucherMetas;

        /// <summary>
        /// The list range starts and ends on the login date, and the constructor may move FromDate
        /// back to the first of that month. After that, both dates change only through the date
        /// dialog.
        /// </summary>
        private DateTime FromDate = Utility.ToDate(Utility.LoginDate);
        private DateTime ToDate = Utility.ToDate(Utility.LoginDate);
        /// <summary>
        /// Modal 'Loading...' window shown while a background worker runs; the worker's completed
        /// handler closes it. PrintBtn_Click replaces it with a new instance each time, since a
        /// closed WPF window can't be shown again.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");

        /// <summary>
        /// Filters chosen in the filter and search dialogs. Each non-blank one adds an equality
        /// clause in GetParameter, and it stays in force for every later reload until a dialog
        /// replaces it.
        /// </summary>
        private string SelectedMill;
        private string SelectedBranch;
        private string SelectedSeries;
        private string SelectedVoucherNo;
        private string SelectedLedger;

        /// <summary>
        /// Signer name read from the 'Name On DSC' setting in LoadMenu. It is set whenever the Sign
        /// Invoice button exists, and that button is the only way to reach SignedEinvoice_Click.
        /// </summary>
        private string NameOnDSC;

        /// <summary>
        /// The logged-in user, captured once in the constructor. Its AllowDelete value decides
        /// whether deletion is offered at all.
        /// </summary>
        private UserInfo user;

        /// <summary>
        /// Id of the last selected row that had an IRN but no e-way bill. It is handed to the e-way
        /// bill number window.
        /// </summary>
        private string ewayBillVoucherId;

        /// <summary>
        /// Stores the clauses and loads the list. It then blocks in the preloader's modal
        /// ShowDialog until the background worker finishes and its completed handler closes the
        /// window. InitializeComponent must run before MyTitle, VoucherListDate and DataList are
        /// touched, because it creates those named elements.
        /// </summary>
        public VVoucherList(
            string tableName,
            string alias,
            string selectClause,
            string displayClause,
            string searchClause,
            string whereClause,
            string orderByClause,
            string pageName) {
            TableName = tableName;
            this.Alias = alias;
            this.SelectClause = selectClause;
            this.SearchClause = searchClause;
            this.DisplayClause = displayClause;
            WhereClause = whereClause;
            OrderByClause = orderByClause;
            // Only the 'Pag_' substring changes, so 'Pag_Sale' becomes 'VSale'.
            this.PageName = pageName.Replace("Pag_", "V");
            InitializeComponent();
            user = Utility.LoginUser;
            MyTitle.Text = "List of " + Alias;
            // For one specific software name the range widens to the whole month so far: a login
            // on day 17 lists day 1 through day 17.
            if (Utility.myToken.SoftwareName == "M21 CrissCross") {
                FromDate = new DateTime(FromDate.Year, FromDate.Month, 1);
            }
            VoucherListDate.Text = FromDate.ToString("dd-MMM-yyyy") + " to " + ToDate.ToString("dd-MMM-yyyy");
            // The first load runs synchronously here, before the preloader appears.
            LoadData();
            var Worker = new BackgroundWorker();
            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.RunWorkerAsync();
            // ShowDialog runs a nested message loop. That lets the worker's Dispatcher.Invoke and
            // the completed event still reach the UI thread while the constructor waits.
            PreLoader.ShowDialog();
        }

        /// <summary>
        /// Raised on the UI thread once DoWork returns. Closing the window here ends the
        /// constructor's wait.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            PreLoader.Close();
        }

        /// <summary>
        /// Runs on a pool thread but hands its body to the UI thread at background priority. Any
        /// exception inside is shown in a message box rather than passed back to the worker.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e) {
            Dispatcher.Invoke(
            new Action(
                () => {
                    try {
                    } catch (Exception ex) {
                        MessageBox.Show(ex.Message);
                    }
                }),
                DispatcherPriority.Background);
        }

        /// <summary>
        /// Rebuilds the grid from scratch: drops the generated columns, fetches vouchers with the
        /// current filters and sets the total and count. It then adds one column per DisplayClause
        /// entry, hides delete for users without permission, and refreshes the main window's mode
        /// and API balance labels. Filter, date, delete, cancel, upload and e-way actions call it
        /// again afterwards.
        /// </summary>
        private async void LoadData() {
            var DataListColumnCount = DataList.Columns.Count;
            // Keeps the first three columns and removes the rest by always deleting index 3. With
            // 7 columns the loop runs 4 times; with 3 or fewer it doesn't run.
            for (int i = 0; i < DataListColumnCount - 3; i++) {
                DataList.Columns.RemoveAt(3);
            }
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Empty arguments mean no dialog search terms. The date range therefore applies unless
            // a voucher number was chosen through SearchInvNo.
            GetParameter(parameters, "", "", "");
            var vouchers = ApiHelper.Get<Voucher>(parameters);
            DataList.ItemsSource = vouchers;
            // Sum of Amount rounded to two places; an empty list shows 0.
            txtTotal.Text = "Total Amount : " + vouchers.Sum(o => o.Amount).Round(2).ToString();
            txtNumberOfRecords.Text = "Count : " + vouchers.Count.ToString();
            // 'VoucherDate as Date, Amount' splits into 'VoucherDate as Date' and 'Amount' after
            // trimming.
            List<string> MyColumns = DisplayClause.Split(',').Select(x => x.Trim()).ToList();
            int dindex = 0;
            foreach (var Mycolumn in MyColumns) {
                DataGridTextColumn column = new DataGridTextColumn();
                // The search ignores case, so ' AS ' also separates a field from its header.
                int place = Mycolumn.IndexOf(" as ", StringComparison.InvariantCultureIgnoreCase);
                string FieldName = place > 0 ? Mycolumn.Substring(0, place) : Mycolumn;
                // For 'VoucherDate as Date', place is 11, so the field is 'VoucherDate' and the
                // header is the text from index 15, 'Date'. An entry without ' as ' uses the same
                // text for both field and header.
                string DisplayName = place > 0 ? Mycolumn.Substring(place + 4, Mycolumn.Length - (place + 4)) : Mycolumn;
                column.Header = DisplayName.Trim();
                column.Binding = new Binding(FieldName.Trim());
                // Matching on the field name is case-sensitive: 'VoucherDate' gets the date format
                // but 'voucherdate' doesn't. A field containing both words ends with the Amount
                // format, because that one is set last.
                if (FieldName.Contains("Date")) { column.Binding.StringFormat = "dd-MMM-yyyy"; }
                if (FieldName.Contains("Amount")) { column.Binding.StringFormat = "0.00"; }
                // Each generated column takes an equal star share of the remaining width.
                column.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                // DisplayIndex follows DisplayClause order, counting from 0.
                column.DisplayIndex = dindex++;
                DataList.Columns.Add(column);
            }
            txtSearch.Focus();
            txtSearch.SelectAll();
            // The Delete column is hidden here; DataList_PreviewKeyDown checks the same permission
            // before the Delete key reaches DeleteBtn_Click.
            if (user.AllowDelete == 0) {
                btnDelete.Visibility = Visibility.Collapsed;
            }
            var main = Utility.mainWindow;
            // 'A' shows Business, 'B' shows Personal, and any other value, null included, shows
            // Mix.
            main.lblMode.Text = Utility.Mode == "A" ? "Business" : Utility.Mode == "B" ? "Personal" : "Mix";
            main.lblApiCount.Text = "API Balance:" + OblazoCRM.APIBalanceAsync().ToString();
        }
        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted filter literal: A'B becomes
        /// A''B. A null value is returned as null.
        /// </summary>
        private static string EscapeFilterValue(string value) {
            return value == null ? value : value.Replace("'", "''");
        }
        /// <summary>
        /// Fills the API query dictionary. 'select' is added when SelectClause isn't blank; 'where'
        /// and 'orderby' only when WhereClause isn't blank, so a page with no where clause gets no
        /// date or filter restriction. The dictionary must start empty, since Add throws on a key
        /// already present. On an exception the message is shown and the dictionary keeps whatever
        /// was added so far.
        /// </summary>
        private void GetParameter(Dictionary<string, string> parameters, string VoucherNo, string Series, string LedgerId) {
            try {
                if (!string.IsNullOrWhiteSpace(SelectClause)) { parameters.Add("select", SelectClause); }
                if (!string.IsNullOrWhiteSpace(WhereClause)) {
                    // Every 'Mode' substring is replaced and the field itself is overwritten. With
                    // Mode 'A', 'VoucherSeries.Mode eq 1' becomes 'VoucherSeries.A eq 1' for this
                    // call and all later ones.
                    WhereClause = WhereClause.Replace("Mode", Utility.Mode);
                    string SearchFilter = "";
                    // These are the stored dialog filters. Mill and ledger both test
                    // Vouchers.Ledger_Id, so when both are set a row must match both. With branch
                    // 'B1' and series 'S2', the text gains two clauses, each starting with ' and
                    // '.
                    if (!string.IsNullOrWhiteSpace(SelectedMill)) { SearchFilter += " and Vouchers.Ledger_Id eq '" + EscapeFilterValue(SelectedMill) + "' "; }
                    if (!string.IsNullOrWhiteSpace(SelectedLedger)) { SearchFilter += " and Vouchers.Ledger_Id eq '" + EscapeFilterValue(SelectedLedger) + "' "; }
                    if (!string.IsNullOrWhiteSpace(SelectedBranch)) { SearchFilter += " and Vouchers.Branch_Id eq '" + EscapeFilterValue(SelectedBranch) + "' "; }
                    if (!string.IsNullOrWhiteSpace(SelectedSeries)) { SearchFilter += " and Vouchers.VoucherSeriesId eq '" + EscapeFilterValue(SelectedSeries) + "' "; }
                    if (!string.IsNullOrWhiteSpace(SelectedVoucherNo)) { SearchFilter += " and Vouchers.FormatedNumber eq '" + EscapeFilterValue(SelectedVoucherNo) + "' "; }
                    string SF = "";
                    // These are terms passed in from Search_Click. The ledger term matches either
                    // ledger column, grouped in parentheses so its 'or' stays inside the
                    // surrounding 'and' chain.
                    if (!string.IsNullOrWhiteSpace(VoucherNo)) { SF += "and Vouchers.ReferenceNumber eq '" + EscapeFilterValue(VoucherNo) + "' "; }
                    if (!string.IsNullOrWhiteSpace(Series)) { SF += "and Vouchers.VoucherSeriesId eq '" + EscapeFilterValue(Series) + "' "; }
                    if (!string.IsNullOrWhiteSpace(LedgerId)) { SF += "and(Vouchers.Ledger_Id eq '" + EscapeFilterValue(LedgerId) + "' or  Vouchers.LedgerId2 eq '" + EscapeFilterValue(LedgerId) + "') "; }
                    // Any search term, or a stored voucher number, drops the date range so a
                    // lookup can find vouchers outside it. A stored ledger, branch, mill or series
                    // on its own keeps the range.
                    if (!string.IsNullOrWhiteSpace(VoucherNo) || !string.IsNullOrWhiteSpace(Series) || !string.IsNullOrWhiteSpace(LedgerId) || !string.IsNullOrWhiteSpace(SelectedVoucherNo)) {
                        parameters.Add("where", WhereClause + " and VoucherSeries." + Utility.Mode + " eq 1 " + SF + SearchFilter);
                    } else {
                        // Dates are written unquoted in yyyyMMdd form, and ge with le makes both
                        // ends of the range inclusive.
                        parameters.Add("where", WhereClause + "and Vouchers.VoucherDate ge " + FromDate.ToString("yyyyMMdd") + " and Vouchers.VoucherDate le " + ToDate.ToString("yyyyMMdd") + " and VoucherSeries." + Utility.Mode + " eq 1 " + SearchFilter);
                    }
                    parameters.Add("orderby", OrderByClause);
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// The Action tab is removed before going back so it doesn't stay on the ribbon for the
        /// previous page.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e) {
            try {
                RemoveMenu();
                OblazoNavigator.GoBack();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Reads SelectedItem through Dynamitey, so Id is resolved at run time. With no selection,
        /// reading Id fails and the message is shown.
        /// </summary>
        private void EditBtn_Click(object sender, RoutedEventArgs e) {
            try {
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                // The edit page type is found by name in MeldeTix.Views and must have a
                // constructor taking the id, this list, the where clause and the alias. PageName
                // already had "Pag_" replaced in the constructor.
                var vItem = Dynamic.InvokeConstructor(Type.GetType("MeldeTix.Views." + PageName.Replace("Pag_", "V")), data.Id, this, WhereClause, Alias);
                // The menu is removed before navigating, for the same reason as in Close_Click.
                RemoveMenu();
                OblazoNavigator.Navigate(vItem);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Asks for confirmation with No as the default button, then deletes the selected voucher
        /// by Id and reloads. The inner catch reports API or selection failures in an error box;
        /// the outer one covers the dialog itself.
        /// </summary>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e) {
            try {
                if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes) {
                    try {
                        var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                        ApiHelper.Delete<Voucher>(data.Id);
                        LoadData();
                    } catch (Exception ex) {
                        MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void FilterSeries_Click(object sender, RoutedEventArgs e) {
            try {
                // Opens with the current series choice and the where clause. After the window
                // closes, its SelectedSeries replaces the stored one, a blank value clearing the
                // filter, and the list reloads.
                Win_FilterSeries WFS = new Win_FilterSeries(SelectedSeries, WhereClause, "");
                WFS.ShowDialog();
                this.SelectedSeries = WFS.SelectedSeries;
                LoadData();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Requests an e-way bill for the selected voucher, stopping before any request when no API
        /// balance is left. Any reply other than the token-required text costs one unit. A thrown
        /// error also costs one unit, with its message in the charge description. The list reloads
        /// after both outcomes, but not after the balance stop, because that return leaves the
        /// method.
        /// </summary>
        private void EwayBill_Click(object sender, RoutedEventArgs e) {
            try {
                if (OblazoCRM.APIBalance() <= 0) {
                    MessageBox.Show("Please Recharge Your API Account");
                    return;
                }
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                try {
                    string response = ApiHelper.LoadGSTApi("GENEWAYBILL", data.Id);
                    if (response != "Please Generate E-Way Bill Token") {
                        OblazoCRM.DeductAPI("E-Way Bill Generated", 1);
                    }
                    MessageBox.Show(response);
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message);
                    OblazoCRM.DeductAPI("E-Way Bill Generated : Error " + ex.Message, 1);
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
            LoadData();
        }
        /// <summary>
        /// Requests a token and charges one unit. The catch also charges one unit, so any failure
        /// inside the try, the balance check included, is logged with its message.
        /// </summary>
        private void EwayBillToken_Click(object sender, RoutedEventArgs e) {
            try {
                if (OblazoCRM.APIBalance() <= 0) {
                    MessageBox.Show("Please Recharge Your API Account");
                    return;
                }
                string response = ApiHelper.LoadGSTApi("EWAYBILLTOKEN", "", 0);
                OblazoCRM.DeductAPI("E-Way Bill Token Generated", 1);
                MessageBox.Show(response);
            } catch (Exception ex) {
                OblazoCRM.DeductAPI("E-Way Bill Token Generated:Error " + ex.Message, 1);
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Removes the last ribbon tab as soon as any tab is headed 'Action', relying on LoadMenu
        /// having appended that tab at the end. The break ends the loop before the changed
        /// collection is enumerated again, which would throw.
        /// </summary>
        public void RemoveMenu() {
            foreach (RibbonTab item in Utility.MainMenu.Items) {
                string Header = item.Header.ToString();
                if (Header == "Action") { Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1); break; }
            }
        }
        /// <summary>
        /// Fetches e-way bill JSON for the selected voucher. Only a reply containing 'supplyType'
        /// is treated as JSON: it overwrites Json.txt in the current directory and is opened with
        /// the program associated with the file. Any other reply is shown as an error.
        /// </summary>
        private void EwayBillJson_Click(object sender, RoutedEventArgs e) {
            try {
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                string Json = "";
                Json = ApiHelper.LoadGSTApi("EWAYJSON", data.Id);
                if (Json.Contains("supplyType")) {
                    File.WriteAllText("Json.txt", Json);
                    Process.Start($"Json.txt");
                } else {
                    MessageBox.Show(Json, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// One API call switches the voucher between cancelled and active, and the returned Status,
        /// 0 or not, picks the message. With no selection nothing happens; the list reloads only
        /// after a successful call.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            try {
                Voucher Data = (Voucher)DataList.SelectedItem;
                if (Data != null) {
                    Voucher Voucher = ApiHelper.SaveCancelVoucher(Data.Id);
                    MessageBox.Show(Voucher.Status == 0 ? "Voucher Cancelled Successfully" : "Voucher Back Successfully");
                    LoadData();
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Downloads the e-way bill print as PDF bytes, saves them under Temp with a time-based
        /// name and opens the file.
        /// </summary>
        private void EwayBillPrint_Click(object sender, RoutedEventArgs e) {
            try {
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                byte[] imageBytes = ApiHelper.LoadPrint(data.Id, "a", "EwayBill");
                if (!Directory.Exists("Temp")) {
                    Directory.CreateDirectory("Temp");
                }
                // HHmmssffff gives a name such as Vou1405091234.pdf for the time 14:05:09.1234.
                var f = "Temp\\Vou" + DateTime.Now.ToString("HHmmssffff") + ".pdf";
                File.WriteAllBytes(f, imageBytes);
                // The file is written relative to the current directory but opened from the
                // assembly's folder, so both must be the same folder.
                Process.Start(Directory.GetParent(Assembly.GetExecutingAssembly().Location)?.ToString() + "\\" + f);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Writes the IRN JSON reply to Json.txt without checking it, overwriting any earlier
        /// export, and opens it. No balance check or charge applies.
        /// </summary>
        private void ExportJson_Click(object sender, RoutedEventArgs e) {
            try {
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                string Json = ApiHelper.LoadGSTApi("IRNJson", data.Id);
                File.WriteAllText("Json.txt", Json);
                Process.Start($"Json.txt");
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same charging pattern as EwayBillToken_Click, for the e-invoice token: one unit on
        /// success and one on any failure.
        /// </summary>
        private void GenerateToken_Click(object sender, RoutedEventArgs e) {
            try {
                if (OblazoCRM.APIBalance() <= 0) {
                    MessageBox.Show("Please Recharge Your API Account");
                    return;
                }
                string response = ApiHelper.LoadGSTApi("EInvoiceToken", "", 0);
                OblazoCRM.DeductAPI("E-Invoice Token Generated", 1);
                MessageBox.Show(response);
            } catch (Exception ex) {
                OblazoCRM.DeductAPI("E-Invoice Token Generated:Error " + ex.Message, 1);
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Mirrors EwayBill_Click for IRN generation. There is no request without balance and no
        /// charge when the reply is the token-required text. A thrown error costs one unit, and the
        /// list reloads afterwards so the row's IRN shows.
        /// </summary>
        private void GenerateIRN_Click(object sender, RoutedEventArgs e) {
            try {
                if (OblazoCRM.APIBalance() <= 0) {
                    MessageBox.Show("Please Recharge Your API Account");
                    return;
                }
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                try {
                    string response = ApiHelper.LoadGSTApi("GenerateIRN", data.Id);
                    if (response != "Please Generate E-Invoice Token") {
                        OblazoCRM.DeductAPI("E-Invoice IRN Generated", 1);
                    }
                    MessageBox.Show(response);
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message);
                    OblazoCRM.DeductAPI("E-Invoice IRN Generated : Error " + ex.Message, 1);
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
            LoadData();
        }
        /// <summary>
        /// Sends the row's Irn rather than its Id. The reply itself isn't shown: success displays a
        /// fixed message and charges one unit, and a failure charges one unit with the error text.
        /// </summary>
        private void QRByIRN_Click(object sender, RoutedEventArgs e) {
            try {
                if (OblazoCRM.APIBalance() <= 0) {
                    MessageBox.Show("Please Recharge Your API Account");
                    return;
                }
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                try {
                    string response = ApiHelper.LoadGSTApi("EINVOICEBYIRN", data.Irn);
                    OblazoCRM.DeductAPI("E-Invoice QRCode Generated", 1);
                    MessageBox.Show("QR Generated");
                } catch (Exception ex) {
                    OblazoCRM.DeductAPI("E-Invoice QRCode Generated : Error " + ex.Message, 1);
                    MessageBox.Show(ex.Message);
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// A status check with no balance check and no charge; the reply is shown as received.
        /// </summary>
        private void NICHealth_Click(object sender, RoutedEventArgs e) {
            try {
                string response = ApiHelper.LoadGSTApi("NicHealth", "", 0);
                MessageBox.Show(response);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same as NICHealth_Click, for the other health endpoint code.
        /// </summary>
        private void GSPCheck_Click(object sender, RoutedEventArgs e) {
            try {
                string response = ApiHelper.LoadGSTApi("GspHealth", "", 0);
                MessageBox.Show(response);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same as ExportJson_Click except for the extra argument 1. It writes to the same
        /// Json.txt, so each export replaces the previous one.
        /// </summary>
        private void ExportEWBJson_Click(object sender, RoutedEventArgs e) {
            try {
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                string Json = "";
                Json = ApiHelper.LoadGSTApi("IRNJson", data.Id, 1);
                File.WriteAllText("Json.txt", Json);
                Process.Start($"Json.txt");
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same flow and charge text as GenerateIRN_Click, with the extra argument 1 on the
        /// request.
        /// </summary>
        private void GenEwayBill_Click(object sender, RoutedEventArgs e) {
            try {
                if (OblazoCRM.APIBalance() <= 0) {
                    MessageBox.Show("Please Recharge Your API Account");
                    return;
                }
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                try {
                    string response = ApiHelper.LoadGSTApi("GenerateIRN", data.Id, 1);
                    if (response != "Please Generate E-Invoice Token") {
                        OblazoCRM.DeductAPI("E-Invoice IRN Generated", 1);
                    }
                    MessageBox.Show(response);
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message);
                    OblazoCRM.DeductAPI("E-Invoice IRN Generated : Error " + ex.Message, 1);
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
            LoadData();
        }
        /// <summary>
        /// Prints only when the row has stored e-invoice JSON and both an e-way bill and an IRN.
        /// Otherwise it tells the user which part is missing.
        /// </summary>
        private void PrintEwayBillIRN_Click(object sender, RoutedEventArgs e) {
            try {
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                if (!string.IsNullOrEmpty(data.EInvoiceJson)) {
                    // Deserializing first means stored JSON that doesn't parse ends in the catch
                    // before any print request.
                    MyEinvoiceJSON CFormat = Newtonsoft.Json.JsonConvert.DeserializeObject<MyEinvoiceJSON>(data.EInvoiceJson);
                    if (!string.IsNullOrEmpty(data.EwayBill) && !string.IsNullOrEmpty(data.Irn)) {
                        byte[] imageBytes = ApiHelper.LoadPrint(data.Id, "a", "EwayBillIRN");
                        if (!Directory.Exists("Temp")) {
                            Directory.CreateDirectory("Temp");
                        }
                        var f = "Temp\\Vou" + DateTime.Now.ToString("HHmmssffff") + ".pdf";
                        File.WriteAllBytes(f, imageBytes);
                        Process.Start(Directory.GetParent(Assembly.GetExecutingAssembly().Location)?.ToString() + "\\" + f);
                    } else {
                        MessageBox.Show("E-Way Bill Details Not Available.");
                    }
                } else {
                    MessageBox.Show("EInvoice not Created.");
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        private void ExcelExport_Click(object sender, RoutedEventArgs e) {
            try {
                Utility.ExportToExcel(DataList, this);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// The dialog's voucher number and ledger replace the stored ones. A non-blank voucher
        /// number makes GetParameter drop the date range, while a ledger alone filters within the
        /// range.
        /// </summary>
        private void SearchInvNo_Click(object sender, RoutedEventArgs e) {
            try {
                Win_SearchInvNo WSI = new Win_SearchInvNo(SelectedVoucherNo);
                WSI.ShowDialog();
                this.SelectedVoucherNo = WSI.VoucherNo;
                this.SelectedLedger = WSI.selectedLedger;
                LoadData();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Prints the selected voucher using the packing slip name and print format from the
        /// settings list, and a missing format stops with a message. If either setting is absent,
        /// FirstOrDefault yields null and reading SelectedValue throws, which the catch shows.
        /// </summary>
        private void PackingSlip_Click(object sender, RoutedEventArgs e) {
            try {
                var data = (Voucher)DataList.SelectedItem;
                string packingName = Utility.ControlRooms.Where(o => o.Feature == "Name of Packing Slip").FirstOrDefault().SelectedValue;
                string FormatName = "";
                if (!string.IsNullOrEmpty(Utility.ControlRooms.Where(o => o.Feature == "Print Format for Packing Slip").FirstOrDefault().SelectedValue)) {
                    FormatName = Utility.ControlRooms.Where(o => o.Feature == "Print Format for Packing Slip").FirstOrDefault().SelectedValue;
                } else {
                    MessageBox.Show("Print Format Required");
                    return;
                }
                var imageBytes = ApiHelper.LoadPrint(data.Id, packingName, "", FormatName);
                if (!Directory.Exists("Temp")) {
                    Directory.CreateDirectory("Temp");
                }
                var f = "Temp\\Vou" + DateTime.Now.ToString("HHmmssffff") + ".pdf";
                File.WriteAllBytes(f, imageBytes);
                Process.Start(Directory.GetParent(Assembly.GetExecutingAssembly().Location)?.ToString() + "\\" + f);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Downloads the file attached to the selected voucher into the Documents folder under the
        /// current directory and opens it.
        /// </summary>
        private void ViewFile_Click(object sender, RoutedEventArgs e) {
            try {
                var data = (Voucher)DataList.SelectedItem;
                var myFile = ApiHelper.GetFile(data.Id);
                if (!Directory.Exists("Documents")) {
                    Directory.CreateDirectory("Documents");
                }
                byte[] imageBytes = myFile.FileByteArray;
                // GetFileName keeps only the last path segment, so a stored name '..\..\x.pdf'
                // becomes 'x.pdf'.
                string fileName = Path.GetFileName(myFile.FileName);
                string baseDir = Path.GetFullPath("Documents");
                string targetPath = Path.GetFullPath(Path.Combine(baseDir, fileName ?? ""));
                // Blank names are refused, as is any name whose full path doesn't start with the
                // Documents folder plus a separator. The prefix comparison ignores case.
                if (string.IsNullOrWhiteSpace(fileName) || !targetPath.StartsWith(baseDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)) {
                    MessageBox.Show("Invalid file name.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // The relative path resolves against the same current directory that GetFullPath
                // used for baseDir, so it names the file that was checked.
                File.WriteAllBytes("Documents\\" + fileName, imageBytes);
                Process.Start("Documents\\" + fileName);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Lets the user pick a file and hands the voucher Id, the path and the extension, such as
        /// '.pdf' with its dot, to the upload window. The reload at the end runs even when nothing
        /// was selected, the picker was cancelled or an error was shown.
        /// </summary>
        private void UploadFile_Click(object sender, RoutedEventArgs e) {
            try {
                Voucher Data = (Voucher)DataList.SelectedItem;
                if (Data != null) {
                    var OpenFile = new OpenFileDialog();
                    if (OpenFile.ShowDialog() == true) {
                        string filePath = OpenFile.FileName;
                        FileInfo myfile = new FileInfo(OpenFile.FileName);
                        string fileExt = myfile.Extension;
                        Win_UploadFile WF = new Win_UploadFile(Data.Id, filePath, fileExt);
                        WF.ShowDialog();
                    }
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
            LoadData();
        }
        /// <summary>
        /// Asks where to save, downloads the print, then signs the saved PDF once per page.
        /// Cancelling the save dialog returns before any download.
        /// </summary>
        private void SignedEinvoice_Click(object sender, RoutedEventArgs e) {
            try {
                var SaveFile = new SaveFileDialog();
                SaveFile.FileName = "Signed Invoice";
                SaveFile.DefaultExt = ".pdf";
                SaveFile.Filter = "Pdf File (.pdf)|*.pdf";
                if (SaveFile.ShowDialog().Value == false) { return; }
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                byte[] imageBytes = ApiHelper.LoadPrint(data.Id);
                File.WriteAllBytes(SaveFile.FileName, imageBytes);
                // The reader only counts pages and is closed before signing, which works on the
                // same file.
                PdfReader reader = new PdfReader(SaveFile.FileName);
                int n = reader.NumberOfPages;
                reader.Close();
                // Pages are numbered from 1, so a 3-page file is signed with page arguments 1, 2
                // and 3.
                for (int k = 1; k <= n; k++) {
                    Utility.Sign_PDF(NameOnDSC, SaveFile.FileName, k);
                }
                Process.Start(SaveFile.FileName);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same pattern as the series filter: the dialog's branch replaces the stored one and the
        /// list reloads.
        /// </summary>
        private void FilterBranch_Click(object sender, RoutedEventArgs e) {
            try {
                Win_FilterBranch WFB = new Win_FilterBranch(SelectedBranch);
                WFB.ShowDialog();
                SelectedBranch = WFB.SelectedBranch;
                LoadData();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// The mill choice adds a Vouchers.Ledger_Id clause in GetParameter. This button exists
        /// only on the VDO page.
        /// </summary>
        private void FilterMill_Click(object sender, RoutedEventArgs e) {
            try {
                Win_FilterMill WFM = new Win_FilterMill(SelectedMill);
                WFM.ShowDialog();
                SelectedMill = WFM.SelectedMill;
                LoadData();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Runs a one-off query with the dialog's voucher number, series and ledger on top of the
        /// stored filters, and any of the three drops the date range. The terms aren't stored, so
        /// the next LoadData returns to the stored filters. This path also leaves the columns and
        /// count label as they were.
        /// </summary>
        private void Search_Click(object sender, RoutedEventArgs e) {
            try {
                Win_Search WS = new Win_Search(WhereClause);
                WS.ShowDialog();
                string VoucherNo = WS.VoucherNo;
                string SeriesId = WS.SeriesId;
                string LedgerId = WS.LedgerId;
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                GetParameter(parameters, VoucherNo, SeriesId, LedgerId);
                List<Voucher> vouchers = ApiHelper.Get<Voucher>(parameters);
                DataList.ItemsSource = vouchers;
                txtTotal.Text = "Total Amount : " + vouchers.Sum(o => o.Amount).Round(2).ToString();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Builds the Action tab from scratch. It starts with RemoveMenu so repeated calls, one per
        /// selection change, leave a single Action tab. It ends by appending the tab last, as
        /// RemoveMenu expects, and selecting it.
        /// </summary>
        public void LoadMenu() {
            RemoveMenu();

            RibbonTab tab = new RibbonTab();
            tab.Header = "Action";
            tab.Name = "tabAction";
            tab.KeyTip = "Z";

            RibbonGroup group = new RibbonGroup();
            group.Header = "Menu";

            RibbonButton btnCreate = new RibbonButton();
            btnCreate.Label = "Add";
            btnCreate.Name = "btnAdd";
            btnCreate.KeyTip = "A";
            btnCreate.Click += Create_Click;
            btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/AddMaster.png"));
            group.Items.Add(btnCreate);

            btnCreate = new RibbonButton();
            btnCreate.Label = "Close";
            btnCreate.Name = "btnClose";
            btnCreate.KeyTip = "C";
            btnCreate.Click += Close_Click;
            btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            group.Items.Add(btnCreate);

            btnCreate = new RibbonButton();
            btnCreate.Label = "Date";
            btnCreate.KeyTip = "D";
            btnCreate.Name = "btnChangeDate";
            btnCreate.Click += ChangeDate_Click;
            btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/date.png"));
            group.Items.Add(btnCreate);

            btnCreate = new RibbonButton();
            btnCreate.Label = "Filter Series";
            btnCreate.KeyTip = "F";
            btnCreate.Name = "btnFilterSeries";
            btnCreate.Click += FilterSeries_Click;
            btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/filter.png"));
            group.Items.Add(btnCreate);

            // E-invoice buttons appear for Sale, Credit Note and Debit Note only when the
            // 'EInvoice Required' setting is 'Yes'. If that setting is missing, FirstOrDefault
            // returns null and this line throws.
            if ((Alias == "Sale" || Alias == "Credit Note" || Alias == "Debit Note") && Utility.ControlRooms.Where(s => s.Feature == "EInvoice Required").FirstOrDefault().SelectedValue == "Yes") {
                btnCreate = new RibbonButton();
                btnCreate.Label = "Export Json";
                btnCreate.KeyTip = "E";
                btnCreate.Name = "ExportJson";
                btnCreate.Click += ExportJson_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/json.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "Gen. Token";
                btnCreate.KeyTip = "G";
                btnCreate.Name = "GenToken";
                btnCreate.Click += GenerateToken_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/ticket.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "Gen. IRN";
                btnCreate.Name = "GenIRN";
                btnCreate.KeyTip = "N";
                btnCreate.Click += GenerateIRN_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/irn.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "QR Code by IRN";
                btnCreate.KeyTip = "Q";
                btnCreate.Name = "QRCodebyIRN";
                btnCreate.Click += QRByIRN_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/qr-code.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "NIC Health";
                btnCreate.KeyTip = "I";
                btnCreate.Name = "NICHealth";
                btnCreate.Click += NICHealth_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/gspHealth.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "GSP Health";
                btnCreate.Name = "GSPHealth";
                btnCreate.KeyTip = "S";
                btnCreate.Click += GSPCheck_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/gspHealth.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "Json + E-Way";
                btnCreate.Name = "ExportEWBJson";
                btnCreate.KeyTip = "J";
                btnCreate.Click += ExportEWBJson_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/json-eway.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "IRN + E-Way";
                btnCreate.Name = "GenEwayBill";
                btnCreate.KeyTip = "R";
                btnCreate.Click += GenEwayBill_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/irn-eway.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "IRN based E-Way Print";
                btnCreate.Name = "PrintEwayBillIRN";
                btnCreate.KeyTip = "B";
                btnCreate.Click += PrintEwayBillIRN_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/ewayPrint.png"));
                group.Items.Add(btnCreate);
            }
            // The plain e-way bill buttons cover the opposite case: Sale with e-invoicing not
            // 'Yes', excluding the VDO and VInvoicePaper pages and two specific software names. A
            // Sale list therefore gets one group or the other, never both.
            if (Alias == "Sale" && (Utility.ControlRooms.Where(s => s.Feature == "EInvoice Required").FirstOrDefault().SelectedValue != "Yes" && PageName != "VDO" && PageName != "VInvoicePaper" && Utility.myToken.SoftwareName != "M21 POS Edition" && Utility.myToken.SoftwareName != "M21 Store")) {
                btnCreate = new RibbonButton();
                btnCreate.Label = "Eway-Bill Token";
                btnCreate.KeyTip = "W";
                btnCreate.Name = "btnEwayBillToken";
                btnCreate.Click += EwayBillToken_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/token.png"));
                group.Items.Add(btnCreate);
                btnCreate = new RibbonButton();
                btnCreate.Label = "Eway-Bill Json";
                btnCreate.KeyTip = "L";
                btnCreate.Name = "btnEwayBillJson";
                btnCreate.Click += EwayBillJson_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/eway-json.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "Eway-Bill";
                btnCreate.Name = "btnEwayBill";
                btnCreate.KeyTip = "Y";
                btnCreate.Click += EwayBill_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/eway.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "Eway-Bill Print";
                btnCreate.KeyTip = "P";
                btnCreate.Name = "btnEwayBillPrint";
                btnCreate.Click += EwayBillPrint_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/ewayPrint.png"));
                group.Items.Add(btnCreate);
            }
            btnCreate = new RibbonButton();
            btnCreate.Label = "Cancel/Back";
            btnCreate.Name = "btnbtnCancel";
            btnCreate.KeyTip = "C";
            btnCreate.Click += btnCancel_Click;
            btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/cancel.png"));
            group.Items.Add(btnCreate);

            btnCreate = new RibbonButton();
            btnCreate.Label = "Excel Export";
            btnCreate.Name = "btnExcelExport";
            btnCreate.KeyTip = "O";
            btnCreate.Click += ExcelExport_Click;
            btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/excelExport.png"));
            group.Items.Add(btnCreate);

            // Supply gets the multi-field search dialog. Every other alias gets the voucher-number
            // search at the later Alias != 'Supply' check, so exactly one Search button appears.
            if (Alias == "Supply") {
                btnCreate = new RibbonButton();
                btnCreate.Label = "Search";
                btnCreate.Name = "btnSearch";
                btnCreate.KeyTip = "A";
                btnCreate.Click += Search_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/supply.png"));
                group.Items.Add(btnCreate);
            }
            if (Alias == "Opening Stock") {
                btnCreate = new RibbonButton();
                btnCreate.Label = "Stock Transfer";
                btnCreate.Name = "btnStockTransfer";
                btnCreate.KeyTip = "S";
                btnCreate.Click += StockTransfer_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/excelimport.png"));
                group.Items.Add(btnCreate);
            }
            // The mill and branch filters exist only on the VDO page.
            if (PageName == "VDO") {
                btnCreate = new RibbonButton();
                btnCreate.Label = "Filter-Mill";
                btnCreate.Name = "btnFilterMill";
                btnCreate.KeyTip = "M";
                btnCreate.Click += FilterMill_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/filter.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "Filter-Branch";
                btnCreate.Name = "btnFilterBranch";
                btnCreate.KeyTip = "H";
                btnCreate.Click += FilterBranch_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/filter.png"));
                group.Items.Add(btnCreate);
            }

            // Setting NameOnDSC here ties it to the Sign Invoice button's existence.
            if (!string.IsNullOrWhiteSpace(Utility.ControlRooms.Where(s => s.Feature == "Name On DSC").FirstOrDefault().SelectedValue)) {
                NameOnDSC = Utility.ControlRooms.Where(s => s.Feature == "Name On DSC").FirstOrDefault().SelectedValue;
                btnCreate = new RibbonButton();
                btnCreate.Label = "Sign Invoice";
                btnCreate.Name = "btnSignPDF";
                btnCreate.KeyTip = "V";
                btnCreate.Click += SignedEinvoice_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/sign.png"));
                group.Items.Add(btnCreate);
            }

            if (Alias == "Sale" && Utility.ControlRooms.Where(o => o.Feature == "Upload File With Sale Voucher").FirstOrDefault().SelectedValue == "Yes") {
                btnCreate = new RibbonButton();
                btnCreate.Label = "Upload File";
                btnCreate.Name = "btnUploadFile";
                btnCreate.KeyTip = "T";
                btnCreate.Click += UploadFile_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/upload.png"));
                group.Items.Add(btnCreate);

                btnCreate = new RibbonButton();
                btnCreate.Label = "View File";
                btnCreate.Name = "btnViewFile";
                btnCreate.KeyTip = "V";
                btnCreate.Click += ViewFile_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/file.png"));
                group.Items.Add(btnCreate);
            }
            // This button is labelled with the configured slip name and shown only when that name
            // is set. PackingSlip_Click also needs a print format before it prints.
            if (!string.IsNullOrEmpty(Utility.ControlRooms.Where(o => o.Feature == "Name of Packing Slip").FirstOrDefault().SelectedValue)) {
                btnCreate = new RibbonButton();
                btnCreate.Label = Utility.ControlRooms.Where(o => o.Feature == "Name of Packing Slip").FirstOrDefault().SelectedValue;
                btnCreate.Name = "btnPackingSlip";
                btnCreate.KeyTip = "K";
                btnCreate.Click += PackingSlip_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/packing.png"));
                group.Items.Add(btnCreate);
            }
            if (Alias != "Supply") {
                btnCreate = new RibbonButton();
                btnCreate.Label = "Search";
                btnCreate.Name = "btnSearchInv";
                btnCreate.KeyTip = "X";
                btnCreate.Click += SearchInvNo_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/search.png"));
                group.Items.Add(btnCreate);
            }
            if (Alias == "Sale Advice") {
                btnCreate = new RibbonButton();
                btnCreate.Label = "Import Sale Advice";
                btnCreate.Name = "btnImportSaleAdvice";
                btnCreate.KeyTip = "X";
                btnCreate.Click += ImportSaleAdvice_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/excelimport.png"));
                group.Items.Add(btnCreate);
            }
            if (Alias == "Sauda") {
                btnCreate = new RibbonButton();
                btnCreate.Label = "Import Pending Sauda";
                btnCreate.Name = "btnImportPendingSauda";
                btnCreate.KeyTip = "I";
                btnCreate.Click += ImportPendingSauda_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/excelimport.png"));
                group.Items.Add(btnCreate);
            }
            // ewayBillPending is set by DataList_SelectionChanged when the selected row has an IRN
            // but no e-way bill, so this button applies to that row only.
            if (ewayBillPending) {
                btnCreate = new RibbonButton();
                btnCreate.Label = "Enter EwayBill Number";
                btnCreate.Name = "btnEnterEwayBillNumber";
                btnCreate.KeyTip = "E";
                btnCreate.Click += EnterEwayBillNumber_Click;
                btnCreate.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/change.png"));
                group.Items.Add(btnCreate);
            }

            tab.Items.Add(group);
            Utility.MainMenu.Items.Add(tab);
            // Selects the tab just added, which Add placed last.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Read by LoadMenu and changed only by DataList_SelectionChanged, so the extra button is
        /// absent before the first selection.
        /// </summary>
        bool ewayBillPending = false;

        private void EnterEwayBillNumber_Click(object sender, RoutedEventArgs e) {
            try {
                // ewayBillVoucherId holds the Id of the last row that showed this button; it is
                // not cleared when a later row clears ewayBillPending.
                Win_EwayBillNumber WFM = new Win_EwayBillNumber(ewayBillVoucherId);
                WFM.ShowDialog();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Navigates through the main window's frame rather than the navigator used by the other
        /// actions, and the Action tab is not removed on this path.
        /// </summary>
        private void ImportPendingSauda_Click(object sender, RoutedEventArgs e) {
            try {
                VPendingSaudaTransfer VPST = new VPendingSaudaTransfer();
                Utility.mainWindow.MainFrame.Navigate(VPST);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same as ImportPendingSauda_Click, opening the pending sale advice page instead.
        /// </summary>
        private void ImportSaleAdvice_Click(object sender, RoutedEventArgs e) {
            try {
                VPendingsaleAdviceTransfer VPST = new VPendingsaleAdviceTransfer();
                Utility.mainWindow.MainFrame.Navigate(VPST);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Goes through the navigator like Edit and Create, but without removing the Action tab
        /// first.
        /// </summary>
        private void StockTransfer_Click(object sender, RoutedEventArgs e) {
            try {
                VStockTransfer VST = new VStockTransfer();
                OblazoNavigator.Navigate(VST);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The Action tab is built on load, then focus moves to the first focusable element on the
        /// page.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e) {
            try {
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Preview events tunnel down from the page, so these keys act before the focused control
        /// sees them. Escape removes the menu and goes back, F2 opens the date dialog, and Enter
        /// with either Ctrl key opens a new voucher. Handled is never set here, so the key still
        /// reaches the control below.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Escape) {
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
                if (e.Key == Key.F2) {
                    ChangeDate_Click(sender, new RoutedEventArgs()); // Change date Hot key user defined
                }
                if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.Return) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.Return)) {
                    Create_Click(sender, new RoutedEventArgs());
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// The dialog starts from the current range. Its FromDate and ToDate are copied back as
        /// returned, then the header label is refreshed and the list reloads.
        /// </summary>
        private void ChangeDate_Click(object sender, RoutedEventArgs e) {
            try {
                Win_ChangeDateRange WCDR = new Win_ChangeDateRange(FromDate, ToDate);
                WCDR.ShowDialog();
                FromDate = WCDR.FromDate;
                ToDate = WCDR.ToDate;
                VoucherListDate.Text = FromDate.ToString("dd-MMM-yyyy") + " to " + ToDate.ToString("dd-MMM-yyyy");
                LoadData();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Opens an empty voucher page of the same type as the edit page through Utility.GetPage,
        /// passing this list, the where clause and the alias.
        /// </summary>
        private void Create_Click(object sender, RoutedEventArgs e) {
            try {
                RemoveMenu();
                var vItem = (Page)Utility.GetPage(Utility.PageType.Voucher, "MeldeTix.Views." + PageName.Replace("Pag_", "V"), "", null, this, WhereClause, Alias);
                OblazoNavigator.Navigate(vItem);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Double-click reuses the edit path, so a click with no row selected shows the error from
        /// reading Id.
        /// </summary>
        private void DataList_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            try {
                EditBtn_Click(sender, e);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Prints the selected voucher behind a fresh preloader. The worker marshals the work onto
        /// the UI thread, which keeps running because ShowDialog pumps messages until the completed
        /// handler closes the window.
        /// </summary>
        private void PrintBtn_Click(object sender, RoutedEventArgs e) {
            var Worker = new BackgroundWorker();
            Worker.DoWork += PrintWorker_DoWork;
            Worker.RunWorkerCompleted += PrintWorker_RunWorkerCompleted;
            PreLoader = new Win_PreLoader("Loading...");
            Worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }
        /// <summary>
        /// Closes the preloader created by PrintBtn_Click, which ends its ShowDialog.
        /// </summary>
        private void PrintWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            PreLoader.Close();
        }
        /// <summary>
        /// Runs on a pool thread but does all its work through Dispatcher.Invoke, because reading
        /// DataList and showing message boxes need the UI thread. Errors are shown inside, so the
        /// worker itself completes normally.
        /// </summary>
        private void PrintWorker_DoWork(object sender, DoWorkEventArgs e) {
            Dispatcher.Invoke(
            new Action(
                () => {
                    try {
                        var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                        byte[] imageBytes = ApiHelper.LoadPrint(data.Id);
                        if (!Directory.Exists("Temp")) {
                            Directory.CreateDirectory("Temp");
                        }
                        // Same time-based naming and open path as EwayBillPrint_Click.
                        var f = "Temp\\Vou" + DateTime.Now.ToString("HHmmssffff") + ".pdf";
                        File.WriteAllBytes(f, imageBytes);
                        Process.Start(Directory.GetParent(Assembly.GetExecutingAssembly().Location)?.ToString() + "\\" + f);
                    } catch (Exception ex) {
                        MessageBox.Show(ex.Message);
                    }
                }));
        }
        /// <summary>
        /// Enter reloads with the stored filters and keeps focus in the box. Marking the key
        /// handled stops it from going any further.
        /// </summary>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Return) {
                    LoadData();
                    e.Handled = true;
                    txtSearch.Focus();
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Enter on the grid opens the selected voucher for editing.
        /// </summary>
        private void DataList_PreviewKeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Return) {
                    EditBtn_Click(sender, e);
                }
                // The Delete key runs the same confirmation and delete as the button, only for
                // users allowed to delete.
                if (e.Key == Key.Delete && user.AllowDelete != 0) {
                    DeleteBtn_Click(sender, e);
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Every selection change rebuilds the ribbon. A null selection leaves the menu and
        /// ewayBillPending unchanged.
        /// </summary>
        private void DataList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                var data = Dynamic.InvokeGet(DataList, "SelectedItem");
                if (data != null) {
                    var Irn = data.Irn;
                    // A row with an IRN but no e-way bill turns on the Enter EwayBill Number
                    // button and records its Id. Any other row turns the button off, and both
                    // paths rebuild the menu.
                    if (!string.IsNullOrEmpty(Irn) && string.IsNullOrEmpty(data.EwayBill)) {
                        ewayBillPending = true;
                        ewayBillVoucherId = data.Id;
                        LoadMenu();
                    } else {
                        ewayBillPending = false;
                        LoadMenu();
                    }
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Both focus handlers pass the event straight to the shared Utility helpers.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e) {
            Utility.LostFocus(sender, e);
        }
        private void Textbox_GotFocus(object sender, RoutedEventArgs e) {
            Utility.GotFocus(sender, e);
        }
    }
}
