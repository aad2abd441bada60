/*
 * Implements a WPF page that creates or edits a single note voucher tied to one ledger, with a
 * date and free-text remark, and saves it through ApiHelper. The constructor loads data on a
 * BackgroundWorker that marshals back to the UI thread while a modal "Loading..." dialog is shown.
 * LoadData fills the form and sets the voucher as DataContext. Save_Click and the keyboard
 * shortcuts route through Validate and ApiHelper, then either reset the form for another new
 * voucher or return to the parent page. An "Action" ribbon tab is added to the shared
 * Utility.MainMenu while the page is active and removed before leaving it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Dynamitey;
using MeldeTix.Models;
using RestSharp;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VCoverNote.xaml
    /// </summary>
    public partial class VCoverNote : Page
    {
        /// <summary>
        /// The voucher being edited; it is replaced on every LoadData and is the DataContext the
        /// XAML bindings write into.
        /// </summary>
        Voucher voucher = new Voucher();

        List<Ledger> ledgersList = new List<Ledger>();

        /// <summary>
        /// Page that opened this one; after save, close or delete its LoadData method is invoked
        /// dynamically by name, so it must expose a parameterless LoadData.
        /// </summary>
        Page MyParent;
        string id;
        string whereClause;
        string Alias;
        List<MenuButton> menuList;
        List<VoucherSeries> voucherSeries;
        /// <summary>
        /// The where clause and alias as passed in, before the "VoucherSeriesNav." prefix is
        /// stripped, kept so LoadData can be called again with the same arguments after a save.
        /// </summary>
        string originalWhere = "";
        string originalAlias = "";

        string ID = "";
        public DateTime MyDate = Utility.ToDate(Utility.LoginDate);
        /// <summary>
        /// Date given to newly created vouchers; after each successful create it takes the saved
        /// voucher's date, so consecutive new notes start on the last date used.
        /// </summary>
        DateTime dt = Utility.ToDate(Utility.LoginDate);
        string Setting = "";
        /// <summary>
        /// Set by dprVoucherDate_LostFocus; Save_Click stops when the date text could not be
        /// parsed.
        /// </summary>
        private bool voucherDateValid = true;

        /// <summary>
        /// The work runs on the UI thread through Dispatcher.Invoke, so the worker thread only
        /// waits; ShowDialog blocks the constructor but pumps messages, letting the queued
        /// InitializeComponent and LoadData run before the dialog is closed.
        /// </summary>
        public VCoverNote(string id = null, Page MyParent=null,string whereClause = "",String Alias="")
        {
            this.id = id;
            this.Alias = Alias;
            this.whereClause = whereClause;
            this.MyParent=MyParent;
            BackgroundWorker Worker = new BackgroundWorker();
            Worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
            Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);

            Worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        /// <summary>
        /// Closes the loading dialog, which lets the constructor return.
        /// </summary>
        void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this dialog already exists when
        /// the constructor shows it.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");

        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dispatcher.Invoke(new Action(() => 
            {
                try
                {
                    InitializeComponent();
                    LoadData(id, MyParent, whereClause, Alias);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }), DispatcherPriority.Background);
        }
      
        /// <summary>
        /// Used both for the first load and to reset the form after creating a voucher. An empty or
        /// null id means create mode, otherwise the voucher is fetched by id. Any failure is only
        /// reported in a message box, so the form can be left partly filled.
        /// </summary>
        public void LoadData(string id = null, Page myParent = null, string whereClause = "",String Alias="")
        {
            try
            {
                menuList = ApiHelper.Get<MenuButton>(new Dictionary<string, string>() {
                { "select", "Id,PageName,Setting" } });
                MyParent = myParent;
                ID = id;
                originalWhere = whereClause;
                originalAlias = Alias;
                // The series query does not use the navigation prefix; for example
                // "VoucherSeriesNav.Name='X'" becomes "Name='X'".
                whereClause = whereClause.Replace("VoucherSeriesNav.","");
                voucherSeries = ApiHelper.Get<VoucherSeries>(new Dictionary<string, string>() {
                { "where", whereClause } });
                dprVoucherDate.Text = dt.ToString("dd-MMM-yyyy");

                cmbLedger.DisplayMemberPath = "Name,!Alias,>Balance=BalanceV,Search=%SpaceSearchingLedger";
                if (string.IsNullOrWhiteSpace(id))
                {
                    lblTitle.Text = "Create " + Alias;
                    // A fresh voucher dated with dt, so a reload after create clears the ledger,
                    // remark and note number.
                    voucher = new Voucher();
                    voucher.VoucherDateV = dt;
                    cmbLedger.SelectedValue = null;
                    cmbLedger.ShowSelection();
                    txtRemark.Document.Blocks.Clear();
                    lblInvoiceNo.Text = "";
                }
                else
                {

                    lblTitle.Text = "Edit " + Alias;
                    voucher = ApiHelper.Get<Voucher>(id, "N", "");
                    dprVoucherDate.Text = (Utility.ToDate(voucher.VoucherDate)).ToString("dd-MMM-yyyy");
                    lblInvoiceNo.Text = "Note No. : " + voucher.ReferenceNumber;
                    // The stored remark is appended as plain text into the rich text box;
                    // Save_Click reads it back out as plain text.
                    txtRemark.AppendText(voucher.Other10);
                }
                // Set last so the bindings see the voucher that has just been loaded or created.
                DataContext = voucher;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
      
        /// <summary>
        /// Checks run in order and stop at the first failure. The yyyyMMdd integer compares in the
        /// same order as the dates it encodes. The first series found by the where clause is
        /// assigned here, so with several matches the first one returned is used. A missing ledger
        /// only moves focus to the combo, with no message.
        /// </summary>
        bool Validate()
        {
            if (voucher.VoucherDate > Utility.LoginDate)
            {
                MessageBox.Show("Voucher Date cannot be greater than Login Date", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            if (voucherSeries.Count > 0)
                voucher.VoucherSeriesId = voucherSeries.FirstOrDefault().Id;
            else
            {
                MessageBox.Show("No Series Found");
                return false;
            }
            if (string.IsNullOrWhiteSpace(voucher.Ledger_Id))
            {
                cmbLedger.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Moving focus first makes the focused control commit its binding, and the date handler is
        /// run directly so VoucherDate reflects the current text even if the date box never lost
        /// focus.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                dprVoucherDate_LostFocus(sender, e);
                if (!voucherDateValid)
                {
                    dprVoucherDate.Focus();
                    return;
                }
                TextRange textRange = new TextRange(txtRemark.Document.ContentStart, txtRemark.Document.ContentEnd);
                string str = textRange.Text;
                voucher.Other10 = str;
                try
                {
                    if (Validate())
                    {
                        // Swaps in a ribbon whose Save button is disabled while the request runs;
                        // every path that follows either rebuilds the menu with LoadMenu or
                        // removes it.
                        RefreshLoadMenu();
                        if (string.IsNullOrWhiteSpace(voucher.Id))
                        {
                            // Create path: the page stays open, the form is reset for the next
                            // voucher with the date carried over, and an enabled menu is restored.
                            Voucher v = ApiHelper.SaveVoucher(voucher,true);
                            dt = v.VoucherDateV;
                            LoadData(ID, MyParent,originalWhere,originalAlias);
                            LoadMenu();
                        }
                        else
                        {
                            // Edit path: after saving, the parent list is refreshed and the page
                            // navigates back.
                            ApiHelper.SaveVoucher(voucher, false);
                            Dynamic.InvokeMemberAction(MyParent, "LoadData");
                            RemoveMenu();
                            OblazoNavigator.GoBack();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    LoadMenu();
                }
                dprVoucherDate.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                LoadMenu();
            }
        }

        /// <summary>
        /// Leaving asks for confirmation; on "Yes" the parent is refreshed and the ribbon tab
        /// removed before going back.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Utility.Show("Quit ?", "Yes", "No") == Utility.MessageResult.Button1)
                {
                    Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
                dprVoucherDate.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Only reachable from the Delete button or Ctrl+D, both of which appear only when an
        /// existing voucher is loaded.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    try
                    {
                        ApiHelper.Delete<Voucher>(voucher.Id);
                        Dynamic.InvokeMemberAction(MyParent, "LoadData");
                        RemoveMenu();
                        OblazoNavigator.GoBack();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                Utility.Key_Up(sender, e);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                Utility.Key_Down(sender, e);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// On entering a TextBox all its text is selected; focus on an AdvanceCombo is redirected
        /// to its inner search box so typing starts a search.
        /// </summary>
        private void PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                TextBox tb = e.Source as TextBox;
                if (tb != null)
                {
                    tb.SelectAll();
                }
                AdvanceCombo ac = e.Source as AdvanceCombo;
                if (ac != null)
                {
                    ac.txtSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }
        public delegate void CallBack();
        /// <summary>
        /// Normalises the typed date to dd-MMM-yyyy through Utility.ToDate, then stores it on the
        /// voucher as a yyyyMMdd integer. An empty text skips the normalising step, and the parse
        /// that follows throws and marks the date as invalid.
        /// </summary>
        private void dprVoucherDate_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                Utility.LostFocus(sender, e);
                if (!string.IsNullOrEmpty(dprVoucherDate.Text))
                {
                    // This local shadows the dt field, so editing the date box never changes the
                    // default date for new vouchers.
                    DateTime dt = Utility.ToDate(dprVoucherDate.Text);
                    dprVoucherDate.Text = dt.ToString("dd-MMM-yyyy");
                }
                voucher.VoucherDate = int.Parse(DateTime.Parse(dprVoucherDate.Text).ToString("yyyyMMdd"));
                voucherDateValid = true;
            }
            catch (Exception ex)
            {
                voucherDateValid = false;
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Enter in the ledger combo jumps straight to the remark box.
        /// </summary>
        private void cmbLedger_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                  txtRemark.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        

        /// <summary>
        /// Each new ledger choice fetches the next reference number for the first series and that
        /// ledger and shows it as the note number.
        /// </summary>
        private void cmbLedger_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                voucher.Ledger_Id = cmbLedger.SelectedValue.ToString();
                cmbLedger.ShowSelection();
                voucher.ReferenceNumber = ApiHelper.LoadReportRefNo(voucherSeries.FirstOrDefault().Id, voucher.Ledger_Id);
                lblInvoiceNo.Text = "Note No. : " + voucher.ReferenceNumber;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Finds the menu entry for the ledger page by turning the "Pag_" prefix into "V", for
        /// example "Pag_Ledger" becomes "VLedger", and passes its Setting to the new page.
        /// FirstOrDefault returning null makes the .Setting access throw, which is caught and
        /// shown.
        /// </summary>
        private void cmbLedger_CreateClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_","V") == "VLedger").FirstOrDefault().Setting ?? "";
                VLedger u = new VLedger(Setting);
                RemoveMenu();
                OblazoNavigator.Navigate(u);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Clears the selection before leaving so the combo does not keep showing the ledger being
        /// altered.
        /// </summary>
        private void cmbLedger_AlterClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VLedger").FirstOrDefault().Setting ?? "";
                string LedgerId = cmbLedger.SelectedValue.ToString();
                cmbLedger.SelectedValue = null;
                cmbLedger.ShowSelection();
                VLedger u = new VLedger(Setting, LedgerId);
                RemoveMenu();
                OblazoNavigator.Navigate(u);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the "Action" tab: Save and Close always, Delete only when the page was opened
        /// with an id. The new tab is appended and then selected as the last item, which RemoveMenu
        /// relies on.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();

            RibbonTab ribbonTab = new RibbonTab();
            ribbonTab.Header = "Action";
            ribbonTab.Name = "tabAction";
            ribbonTab.KeyTip = "Z";


            RibbonGroup GroupMenu = new RibbonGroup();
            GroupMenu.Header = "Menu";

            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            btnSave.KeyTip = "S";
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            GroupMenu.Items.Add(btnSave);
            btnSave = new RibbonButton();
            btnSave.Label = "Close";
            btnSave.KeyTip = "C";
            btnSave.Name = "btnClose";
            btnSave.Click += Close_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            GroupMenu.Items.Add(btnSave);
            if (!string.IsNullOrWhiteSpace(id))
            {
                btnSave = new RibbonButton();
                btnSave.Label = "Delete";
                btnSave.Name = "btnDelete";
                btnSave.KeyTip = "D";
                btnSave.Click += btnDelete_Click;
                btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/delete.png"));
                GroupMenu.Items.Add(btnSave);
            }

            ribbonTab.Items.Add(GroupMenu);

            Utility.MainMenu.Items.Add(ribbonTab);

            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Same tab as LoadMenu except Save is disabled, so a save cannot be started again while
        /// one is running.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();

            RibbonTab ribbonTab = new RibbonTab();
            ribbonTab.Header = "Action";
            ribbonTab.Name = "tabAction";
            ribbonTab.KeyTip = "Z";


            RibbonGroup GroupMenu = new RibbonGroup();
            GroupMenu.Header = "Menu";

            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            btnSave.KeyTip = "S";
            btnSave.IsEnabled = false;
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            GroupMenu.Items.Add(btnSave);
            btnSave = new RibbonButton();
            btnSave.Label = "Close";
            btnSave.Name = "btnClose";
            btnSave.KeyTip = "C";
            btnSave.Click += Close_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            GroupMenu.Items.Add(btnSave);
            if (!string.IsNullOrWhiteSpace(id))
            {
                btnSave = new RibbonButton();
                btnSave.Label = "Delete";
                btnSave.Name = "btnDelete";
                btnSave.KeyTip = "D";
                btnSave.Click += btnDelete_Click;
                btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/delete.png"));
                GroupMenu.Items.Add(btnSave);
            }

            ribbonTab.Items.Add(GroupMenu);

            Utility.MainMenu.Items.Add(ribbonTab);

            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Once any tab titled "Action" is found, the last tab is removed, which depends on the
        /// Action tab having been appended last. The break is required because removing from the
        /// collection while the foreach continues would throw.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (RibbonTab item in Utility.MainMenu.Items)
            {
                string header = item.Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }
      
        /// <summary>
        /// The ledger list is fetched again on every focus so ledgers created or altered on the
        /// ledger page show up.
        /// </summary>
        private void cmbLedger_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                ledgersList = ApiHelper.LoadLedgerVM("MHO23,MHO20", "1");
                cmbLedger.ItemsSource = ledgersList;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }

        /// <summary>
        /// Esc closes, Ctrl+S saves and Ctrl+D deletes, the last only when the voucher has an Id.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs(null, null));
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    // The shortcut skips the usual lost-focus commit, so the focused TextBox's
                    // binding is pushed into the voucher before saving.
                    TextBox tb = e.Source as TextBox;
                    if (tb != null && tb.GetBindingExpression(TextBox.TextProperty) != null)
                    {
                        tb.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    e.Handled = true;
                    Save_Click(sender, new RoutedEventArgs(null, null));
                    e.Handled = true;
                }
                else if ((!string.IsNullOrEmpty(voucher.Id)) && ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D)))
                {
                    btnDelete_Click(sender, new RoutedEventArgs(null, null));
                    e.Handled = true;
                }
                // Any key pressed in a TextBox resets its background to white.
                TextBox bo = e.Source as TextBox;
                if (bo != null)
                {
                    bo.Background = Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Ledgers are loaded before the selection is set, because SelectedValue can only match an
        /// item already in ItemsSource; in edit mode this shows the stored ledger.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                dprVoucherDate.SelectAll();
                ledgersList = ApiHelper.LoadLedgerVM("MHO23,MHO20", "1");
                cmbLedger.ItemsSource = ledgersList;
                if (!string.IsNullOrWhiteSpace(voucher.Id))
                {
                    cmbLedger.SelectedValue = voucher.Ledger_Id;
                    cmbLedger.ShowSelection();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
