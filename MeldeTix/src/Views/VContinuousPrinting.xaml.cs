/*
 * Lists vouchers of one series, and optionally one party, between two dates, and prints the
 * checked ones as a single PDF. Building the page is deferred onto the dispatcher while a modal
 * preloader runs. Every reload through LoadDO rebuilds the query from the shared SeriesId,
 * ledgerId, FromDate and ToDate fields and empties SelectedDOs. The grid checkboxes fill
 * SelectedDOs again. Printing asks the series which copy names it allows, fetches one PDF per
 * checked voucher, merges them into a file under Temp and opens it. An "Action" ribbon tab with a
 * Close button is added on load and removed on quit.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using Microsoft.Win32;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Diagnostics;
using System.Reflection;

namespace MeldeTix.Views
{
    public partial class VContinuousPrinting : Page
    {
        /// <summary>
        /// Both ends of the date range start at the login date, so the first load shows a single
        /// day.
        /// </summary>
        public DateTime ToDate = Utility.ToDate(@Utility.LoginDate);
        public DateTime FromDate = Utility.ToDate(@Utility.LoginDate);
        public string SeriesId = "", ledgerId = "";
        string CopyName = "";
        /// <summary>
        /// DOs holds everything the last load returned. SelectedDOs holds only the vouchers whose
        /// checkbox is ticked, and it is what gets printed.
        /// </summary>
        List<Voucher> DOs, SelectedDOs;
        List<Ledger> ledgers;
        SaveFileDialog dlg;
        List<VoucherSeries> LstSeries;
        /// <summary>
        /// Created with the page so the constructor can show it modally and the background worker's
        /// completion handler can close it.
        /// </summary>
        Win_PreLoader preLoader = new Win_PreLoader("Loading...");

        public VContinuousPrinting()
        {
            // ShowDialog below blocks the constructor in a nested message loop. The loop keeps
            // running until RunWorkerCompleted closes the preloader.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            preLoader.ShowDialog();
        }
        void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            preLoader.Close();
        }
        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker thread only queues this block on the UI dispatcher and waits for it.
            // InitializeComponent and every control access therefore run on the UI thread, inside
            // the preloader's message loop. Background priority lets the preloader render first.
            Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    InitializeComponent();
                    // SeriesId is still empty here, so the first load asks for vouchers whose
                    // series id equals an empty string.
                    LoadDO();
                    LstSeries = ApiHelper.Get<VoucherSeries>(new Dictionary<string, string>() { { "select", "Id,Name,PrintCopy" } });
                    cmbSeries.ItemsSource = LstSeries;
                    ledgers = ApiHelper.LoadLedgerVM("", "1");
                    // Placeholder entry whose Id is empty. When it is chosen, ledgerId becomes
                    // empty and LoadDO drops the party condition. The leading space in its names
                    // may make it sort ahead of real ledgers.
                    ledgers.Add(new Ledger { Id = "", Name = " --Select--", Alias = " --Select--", Balance = 0, Address1 = "", Address2 = "", City = "", GroupId = "", Code = "", GSTIN = "", State = "", TransporterId = "", Under = "", Agent = "", SalesManId = "" });
                    cmbParty.ItemsSource = ledgers;
                    txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                    txtFromDate.Text = FromDate.ToString("dd-MMM-yyyy");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }), DispatcherPriority.Background);
        }
        // event handler for page keydown
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                // Return acts like Tab for text boxes, combo boxes and date pickers. Marking the
                // event handled stops the control from also treating the key as its own input.
                if (e.Key == Key.Return)
                {
                    lblError.Text = "";
                    try
                    {
                        TextBox textBox = e.Source as TextBox;
                        if (textBox != null)
                        {
                            textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            e.Handled = true;
                        }
                        ComboBox comboBox = e.Source as ComboBox;
                        if (comboBox != null)
                        {
                            comboBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            e.Handled = true;
                        }
                        // For a DatePicker the focus move starts from OriginalSource, the inner
                        // element that received the key, rather than from the picker itself.
                        if (e.Source is DatePicker)
                        {
                            ((UIElement)e.OriginalSource).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            e.Handled = true;
                        }
                        // Runs after any Return, whichever control had focus, and selects all the
                        // From date text.
                        txtFromDate.SelectAll();
                    }
                    catch (Exception ex)
                    {
                        lblError.Text = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //load dos
        private void LoadDO()
        {
            try
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                // Doubling single quotes keeps an id containing a quote inside the quoted literal
                // of the where clause.
                string safeLedgerId = (ledgerId ?? "").Replace("'", "''");
                string safeSeriesId = (SeriesId ?? "").Replace("'", "''");
                // The party condition is added only when a ledger is chosen. Otherwise every party
                // in the series and date range is returned.
                if (!String.IsNullOrEmpty(ledgerId))
                {
                    // Dates go in as yyyyMMdd, so ge/le compare them as year, month, day. Both
                    // bounds are inclusive.
                    param.Add("where", "Vouchers.VoucherDate ge " + FromDate.ToString("yyyyMMdd") + " and Vouchers.VoucherDate le " + ToDate.ToString("yyyyMMdd") + " and Vouchers.Ledger_Id eq '" + safeLedgerId + "' and Vouchers.VoucherSeriesId eq '" + safeSeriesId + "'");
                }
                else
                {
                    param.Add("where", "Vouchers.VoucherDate ge " + FromDate.ToString("yyyyMMdd") + " and Vouchers.VoucherDate le " + ToDate.ToString("yyyyMMdd") + " and Vouchers.VoucherSeriesId eq '" + safeSeriesId + "'");
                }
                // The print set starts empty after each load, so only checked vouchers are
                // printed.
                DOs = ApiHelper.Get<Voucher>(param);
                SelectedDOs = new List<Voucher>();
                // Sorted by date, then by number within a date, the same order GeneratePdf uses
                // for the printed pages.
                MyDataGrid.ItemsSource = DOs.OrderBy(o => o.VoucherDate).ThenBy(o => o.Number);
                // Clears only this exact message. Other error text on the label is left as it is.
                if (lblError.Text == "No Record Selected")
                    lblError.Text = "";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //select single do
        // event handler for datagrid checkbox checked 
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lblError.Text == "No DO Selected")
                    lblError.Text = "";
                // Each grid row's checkbox has that row's Voucher as its DataContext.
                Voucher Voucher = (Voucher)((FrameworkElement)sender).DataContext;
                SelectedDOs.Add(Voucher);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // event handler for datagrid checkbox unchecked 
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {

            try
            {
                Voucher Voucher = (Voucher)((FrameworkElement)sender).DataContext;
                SelectedDOs.Remove(Voucher);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // event handler for print button click
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // SelectedDOs is emptied by every LoadDO, so after a reload nothing prints until
                // boxes are ticked again.
                if (SelectedDOs.Count < 1)
                {
                    lblError.Text = "No DO Selected";
                }
                else
                {
                    // Reads the selected series' PrintCopy list from the list loaded at startup.
                    // If no series is selected, SelectedValue is null and the ToString call
                    // throws, which the catch reports in a message box.
                    String printCopy = LstSeries.Where(o => o.Id == cmbSeries.SelectedValue.ToString()).FirstOrDefault().PrintCopy;
                    List<string> CopyList = new List<string>();
                    if (!string.IsNullOrEmpty(printCopy))
                    {
                        CopyList = printCopy.Split('|').ToList();
                        // A value such as "A|B" splits into two names and opens the chooser. A
                        // single name skips the chooser, and CopyName keeps its earlier value,
                        // which is empty until a choice is made.
                        if (CopyList.Count > 1)
                        {
                            Win_SelectPrintCopy M = new Win_SelectPrintCopy(CopyList);
                            M.ShowDialog();
                            CopyName = M.CopyName;
                        }
                    }
                    byte[] bytes = GeneratePdf();
                    // The time down to ten-thousandths of a second keeps repeated prints from
                    // overwriting one another. The path is relative, so a Temp folder has to exist
                    // under the current directory.
                    string filepath = "Temp\\Vouchers" + DateTime.Now.ToString("HHmmssffff") + ".pdf";
                    File.WriteAllBytes(filepath, bytes);
                    // The absolute path is built from the executing assembly's folder, and the
                    // shell opens the PDF with its associated viewer.
                    System.Diagnostics.Process.Start(Directory.GetParent(Assembly.GetExecutingAssembly().Location)?.ToString() + "\\" + filepath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // generate pdf file
        private byte[] GeneratePdf()
        {
            List<byte[]> print = new List<byte[]>();
            byte[] pdf = null;
            // Makes one round trip for the series and one for the print per voucher, in
            // date-then-number order. The merged document follows that order.
            foreach (Voucher Voucher in SelectedDOs.OrderBy(o => o.VoucherDate).ThenBy(o => o.Number))
            {
                Voucher.VoucherSeriesNav = ApiHelper.Get<VoucherSeries>(Voucher.VoucherSeriesId, "N", "");
                // With no copy name, an empty string is passed for the copy argument.
                if (string.IsNullOrEmpty(CopyName))
                {
                    pdf = ApiHelper.LoadPrint(Voucher.Id, "", "", "");
                }
                else
                {
                    pdf = ApiHelper.LoadPrint(Voucher.Id, CopyName, "", "");
                }
                print.Add(pdf);
            }
            // Hands the per-voucher PDFs, in order, to Utility.ConcatAndAddContent, whose output
            // is the single document that gets saved.
            pdf = Utility.ConcatAndAddContent(print);
            return pdf;
        }
        //series select
        private void cmbSeries_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Changing the series reloads at once with the current dates and party. Changing
                // the party only stores the id until Submit.
                SeriesId = cmbSeries.SelectedValue.ToString();
                LoadDO();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //preview key down to focus
        private void cmbSeries_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    // Return jumps into the party combo's search box, skipping the normal focus
                    // order.
                    cmbParty.txtSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // event handler for close button click
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaves only on the first button ("Yes"). Removing the ribbon tab before going
                // back keeps the Action tab from outliving the page.
                if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                {
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // event handler for textbox lostfocus 
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        // event handler for textbox lostfocus  
        private void txtFromDate_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The shared handler runs first, then non-empty text is parsed with Utility.ToDate
                // and rewritten as dd-MMM-yyyy. Unparseable text ends in a message box.
                Utility.LostFocus(sender, e);
                DateTime d;
                if (!String.IsNullOrEmpty(txtFromDate.Text))
                {
                    d = Utility.ToDate(txtFromDate.Text);
                    txtFromDate.Text = d.ToString("dd-MMM-yyyy");
                }
                TextBox textbox = e.Source as TextBox;
                if (textbox != null)
                {
                    textbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                // Focus moves on to the next control, and the To date text is selected so it can
                // be typed over.
                txtToDate.SelectAll();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // event handler for textbox lostfocus   
        private void txtToDate_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                Utility.LostFocus(sender, e);
                if (!String.IsNullOrEmpty(txtToDate.Text))
                {
                    DateTime d = Utility.ToDate(txtToDate.Text);
                    txtToDate.Text = d.ToString("dd-MMM-yyyy");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //load new data
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The boxes are parsed with DateTime.Parse, so the dd-MMM-yyyy text written by the
                // LostFocus handlers reads back. If the From date fails, ToDate has already
                // changed but no reload happens.
                ToDate = DateTime.Parse(txtToDate.Text);
                FromDate = DateTime.Parse(txtFromDate.Text);
                LoadDO();
                // After a reload, focus goes to Print, since the next step is ticking vouchers and
                // printing.
                btnPrint.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        // event handler for textbox keydown
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }
        // event handler for textbox keyup
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }
        // event handler for party combobox keydown 
        private void cmbParty_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Return moves from the party search straight to the From date box.
                txtFromDate.Focus();
            }
        }
        // load menu
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadMenu();
            // Moves focus to the first focusable element in the page's tab order.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }
        // event handler for selection changed event in party combobox
        private void cmbParty_SelectionChanged(object sender, EventArgs e)
        {
            // Only records the choice. The list keeps its old contents until Submit calls LoadDO.
            ledgerId = cmbParty.SelectedValue.ToString();
        }
        // to Load Menu/Ribon
        public void LoadMenu()
        {
            // Clears any earlier Action tab, so loading the page twice does not stack two tabs.
            RemoveMenu();
            // Action Tab Builder
            RibbonTab tabAction = new System.Windows.Controls.Ribbon.RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";
            // Create the Menu group
            RibbonGroup grpMenu = new System.Windows.Controls.Ribbon.RibbonGroup();
            grpMenu.Header = "Menu";
            // Create the Close Button
            RibbonButton btnClose = new RibbonButton();
            btnClose = new System.Windows.Controls.Ribbon.RibbonButton();
            btnClose.Label = "Close";
            btnClose.KeyTip = "C";
            btnClose.Name = "btnClose";
            btnClose.Click += Close_Click;
            btnClose.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
            grpMenu.Items.Add(btnClose);
            //GrpMenu to Menus
            tabAction.Items.Add(grpMenu);
            Utility.MainMenu.Items.Add(tabAction);
            // Selects the tab just appended, so the Close button shows without a click. Alt then Z
            // opens it by key tip.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        // event handler for textbox getfocus
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
        // to Remove Menu/Ribon
        public void RemoveMenu()
        {
            // When any tab is headed "Action", the last tab is removed, which is where LoadMenu
            // appends it. The break ends the foreach straight after the removal, before the
            // enumerator can run again over the changed collection.
            foreach (var i in Utility.MainMenu.Items)
            {
                string header = ((RibbonTab)i).Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }
    }
}
