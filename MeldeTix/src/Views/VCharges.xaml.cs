/*
 * Builds a WPF page that creates or edits one Sundry record and saves it through ApiHelper. The
 * constructor starts a BackgroundWorker and then blocks on a modal preloader. The worker's DoWork
 * hands all of its work back to the UI thread through the Dispatcher, where it builds the page,
 * loads the menu list and binds the record. Completion closes the preloader. Page_Loaded fills the
 * combo boxes and restores saved selections. Save and delete refresh the optional parent page by
 * calling its LoadData member by name, take down the "Action" ribbon tab this page adds to
 * Utility.MainMenu, and navigate back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using MeldeTix.Models;
using Dynamitey;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VCharges.xaml
    /// </summary>
    public partial class VCharges : Page
    {
        /// <summary>
        /// Record bound as the DataContext. It is a new instance when no id is given, otherwise the
        /// one fetched by id. It is assigned inside DoWork, so it is set by the time the
        /// constructor returns unless loading threw.
        /// </summary>
        Models.Sundry sundry;
        /// <summary>
        /// Optional page whose "LoadData" member is invoked at runtime through Dynamitey after a
        /// save or delete, so there is no compile-time check that the member exists.
        /// </summary>
        Page MyParent;
        Win_PreLoader preLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// Setting starts as the constructor argument and is overwritten by the create/alter
        /// handlers with the matching menu entry's setting.
        /// </summary>
        string Setting, id;

        /// <summary>
        /// Menu entries (Id, PageName, Setting) used only to look up the Setting passed to the
        /// ledger and TDS head pages.
        /// </summary>
        List<MenuButton> menuList;
        /// <summary>
        /// A null or whitespace id means "create new"; any other id is fetched as an existing
        /// record.
        /// </summary>
        public VCharges(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.id = id;
            this.Setting = Setting;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // The worker is started before ShowDialog, which blocks this constructor until
            // RunWorkerCompleted closes the preloader.
            worker.RunWorkerAsync();
            preLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            preLoader.Close();
        }
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Everything runs on the UI thread because InitializeComponent and the controls must
            // be touched there. The worker thread only waits on Invoke while ShowDialog's nested
            // message loop processes the queued call.
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    InitializeComponent();
                    menuList = ApiHelper.Get<MenuButton>(new Dictionary<string, string>() { { "select", "Id,PageName,Setting" } });
                    // Must come after InitializeComponent, since cmbLedgerTo exists only once the
                    // XAML is loaded. The string is a format read by that control type.
                    this.cmbLedgerTo.DisplayMemberPath = "Name,!Alias,>Balance=BalanceV,Search=%SpaceSearchingLedger";
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        sundry = new Models.Sundry();
                    }
                    else
                    {
                        sundry = ApiHelper.Get<Models.Sundry>(id);
                    }
                    this.DataContext = sundry;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Escape closes, Ctrl+S saves and Ctrl+D deletes, with either Ctrl key. After any key, a
        /// source TextBox's background is reset to white, which clears the LightCyan highlight that
        /// Validate sets.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    TextBox txt = e.Source as TextBox;
                    if (txt != null)
                    {
                        // Text bindings normally commit on lost focus, so the focused box is
                        // pushed into the record first; otherwise the last typed value would be
                        // missing from the save.
                        txt.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }

                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // The default answer is No, so pressing Enter on the prompt does not delete.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        var result = sundry.Id;
                        try
                        {
                            // On success the parent list is refreshed, the Action tab is removed
                            // and the page goes back. Any API failure leaves the page open and
                            // shows the message.
                            ApiHelper.Delete<Models.Sundry>(result);
                            if (MyParent != null)
                            {
                                Dynamic.InvokeMemberAction(MyParent, "LoadData");
                            }
                            RemoveMenu();
                            OblazoNavigator.GoBack();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    e.Handled = true;
                }
                TextBox tb = e.Source as TextBox;
                if (tb != null)
                {
                    tb.Background = Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Calls RemoveMenu first so repeated loads do not stack duplicate Action tabs. It then
        /// adds an Action tab holding Save and Close and selects it.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab ribbonTab = new RibbonTab();
            ribbonTab.Header = "Action";
            ribbonTab.Name = "tabAction";
            ribbonTab.KeyTip = "Z";

            RibbonGroup ribbonGroup1 = new RibbonGroup();
            ribbonGroup1.Header = "Menu";

            RibbonButton btnAdd = new RibbonButton();
            btnAdd.Label = "Save";
            btnAdd.Name = "btnSave";
            btnAdd.KeyTip = "S";
            btnAdd.Click += Save_Click;
            btnAdd.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/AddMaster.png"));
            ribbonGroup1.Items.Add(btnAdd);

            btnAdd = new RibbonButton();
            btnAdd.Label = "Close";
            btnAdd.Name = "btnClose";
            btnAdd.KeyTip = "C";
            btnAdd.Click += Close_Click;
            btnAdd.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            ribbonGroup1.Items.Add(btnAdd);

            ribbonTab.Items.Add(ribbonGroup1);
            Utility.MainMenu.Items.Add(ribbonTab);
            // Count - 1 is the tab just added, so it becomes the selected tab.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Same tab as LoadMenu but with Save disabled. Save_Click shows it between validation and
        /// the API save, then calls LoadMenu to restore the enabled button.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab ribbonTab = new RibbonTab();
            ribbonTab.Header = "Action";
            ribbonTab.Name = "tabAction";
            ribbonTab.KeyTip = "Z";

            RibbonGroup ribbonGroup1 = new RibbonGroup();
            ribbonGroup1.Header = "Menu";

            RibbonButton btnAdd = new RibbonButton();
            btnAdd.Label = "Save";
            btnAdd.Name = "btnSave";
            btnAdd.KeyTip = "S";
            btnAdd.IsEnabled = false;
            btnAdd.Click += Save_Click;
            btnAdd.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/AddMaster.png"));
            ribbonGroup1.Items.Add(btnAdd);

            btnAdd = new RibbonButton();
            btnAdd.Label = "Close";
            btnAdd.Name = "btnClose";
            btnAdd.KeyTip = "C";
            btnAdd.Click += Close_Click;
            btnAdd.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            ribbonGroup1.Items.Add(btnAdd);

            ribbonTab.Items.Add(ribbonGroup1);
            Utility.MainMenu.Items.Add(ribbonTab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Scans the tabs and, on finding any tab headed "Action", removes the last tab in the
        /// collection rather than the matched one, then stops. Every item is cast to RibbonTab, so
        /// a non-tab item would throw.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (var item in Utility.MainMenu.Items)
            {

                string s = ((RibbonTab)item).Header.ToString();
                if (s == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    // Stopping right after the removal keeps the loop from continuing over a
                    // collection it just changed.
                    break;
                }
            }
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The ribbon is built on every load, so coming back to this page restores its
                // Action tab.
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));

                Dictionary<int, string> type = new Dictionary<int, string>();
                // Keys are 1 for Additive and -1 for Subtractive.
                type.Add(1, "Additive");
                type.Add(-1, "Subtractive");
                TypeCombo.ItemsSource = type;

                Dictionary<int, string> Adjust = new Dictionary<int, string>();
                // The keys 1 and 0 match the "1"/"0" strings that Validate and
                // cmb_AdjustSalePurchase_SelectionChanged compare against.
                Adjust.Add(1, "Yes");
                Adjust.Add(0, "No");
                cmb_AdjustSalePurchase.ItemsSource = Adjust;

                Dictionary<string, string> Nature = new Dictionary<string, string>();
                // For the text choices, key and display text are the same string.
                Nature.Add("Absolute Amount", "Absolute Amount");
                Nature.Add("Per Quantity", "Per Quantity");
                Nature.Add("Per Weight", "Per Weight");
                Nature.Add("Percentage", "Percentage");
                this.cmbNature.ItemsSource = Nature;

                Dictionary<string, string> On = new Dictionary<string, string>();
                On.Add("Items Basic Amount", "Items Basic Amount");
                On.Add("Previous Bill Sundry(s) Amount", "Previous Bill Sundry(s) Amount");
                On.Add("Running Amount", "Running Amount");
                this.cmbOn.ItemsSource = On;

                Dictionary<string, string> RoundOff = new Dictionary<string, string>();
                RoundOff.Add("No Rounding", "No Rounding");
                RoundOff.Add("Automatic", "Automatic");
                RoundOff.Add("Lower Limit", "Lower Limit");
                RoundOff.Add("Upper Limit", "Upper Limit");
                this.cmbRoundOff.ItemsSource = RoundOff;

                List<Models.Ledger> ledgers = ApiHelper.LoadLedgerVM("", "1");
                // Placeholder entry with an empty Id. Its name begins with a space.
                ledgers.Add(new Models.Ledger()
                {
                    Id = "",
                    Name = " --Select--",
                    Alias = " --Select--",
                    Balance = 0,
                    Address1 = "",
                    Address2 = "",
                    City = "",
                    GroupId = "",
                    Code = "",
                    GSTIN = "",
                    State = "",
                    TransporterId = "",
                    Under = "",
                    Agent = "",
                    SalesManId = ""
                });
                this.cmbLedgerTo.ItemsSource = ledgers;

                //TDSHead
                List<TDSHead> TDSHead = ApiHelper.Get<TDSHead>(new Dictionary<string, string>());
                // The "Not Applicable" entry has Id "", so selecting "" in the TDS combo means no
                // TDS head.
                TDSHead.Add(new TDSHead()
                {
                    Id = "",
                    Name = "Not Applicable",
                    Limit = 0,
                    Percentage = 0,
                    Ledger_Id = "",
                    Section = ""
                });
                cmbTDSHead.ItemsSource = TDSHead;


                // Only a saved record has an Id. Its ledger and TDS head are re-selected, and a
                // missing TDS head falls back to "Not Applicable". A new record always starts at
                // "Not Applicable".
                if (!string.IsNullOrEmpty(sundry.Id))
                {
                    this.cmbLedgerTo.SelectedValue = sundry.Ledger_Id;
                    cmbLedgerTo.ShowSelection();
                    if (!string.IsNullOrEmpty(sundry.TDSHead_Id))
                    {
                        cmbTDSHead.SelectedValue = sundry.TDSHead_Id;
                        cmbTDSHead.ShowSelection();
                    }
                    else
                    {
                        cmbTDSHead.SelectedValue = "";
                        cmbTDSHead.ShowSelection();
                    }
                }
                else
                {
                    cmbTDSHead.SelectedValue = "";
                    cmbTDSHead.ShowSelection();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus forward makes the focused field lose focus, so its binding commits
            // before Validate reads the record.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                // Both catch blocks show the message and call LoadMenu, so a failed save leaves an
                // enabled Save button.
                try
                {

                    if (Validate())
                    {
                        RefreshLoadMenu();
                        // The "" of "Not Applicable" is stored as null. A null SelectedValue
                        // throws here and ends in the catch.
                        if (string.IsNullOrEmpty(cmbTDSHead.SelectedValue.ToString()))
                        {
                            sundry.TDSHead_Id = null;
                        }
                        // The flag is true for an insert, when the record has no Id yet, and false
                        // for an update.
                        if (string.IsNullOrWhiteSpace(sundry.Id))
                        {
                            ApiHelper.SaveSundry(sundry, true);
                        }
                        else
                        {
                            ApiHelper.SaveSundry(sundry, false);
                        }
                        // The tab is restored, then removed again just before navigating back.
                        LoadMenu();
                        if (MyParent != null)
                        {
                            Dynamic.InvokeMemberAction(MyParent, "LoadData");
                        }
                        RemoveMenu();
                        OblazoNavigator.GoBack();
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    LoadMenu();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LoadMenu();
            }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the "Yes" choice; any other result keeps the page open.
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
        /// <summary>
        /// Name is always required. A ledger is required only when Adjust Sale/Purchase is "0"
        /// (No). The first failing field is tinted LightCyan and focused, and false is returned.
        /// Example: Name "Freight", Adjust No, no ledger picked gives false with the ledger box
        /// highlighted.
        /// </summary>
        bool Validate()
        {
            if (string.IsNullOrWhiteSpace(sundry.Name))
            {
                txtName.Background = Brushes.LightCyan;
                txtName.Focus();
                return false;
            }
            else if (cmb_AdjustSalePurchase.SelectedValue.ToString() == "0" && cmbLedgerTo.SelectedValue == null)
            {
                cmbLedgerTo.Background = Brushes.LightCyan;
                cmbLedgerTo.txtSearch.Focus();
                return false;
            }
            return true;
        }
        private void cmbLedgerTo_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Copies the picked ledger's Id into the record. A null selection throws on
                // ToString, and the catch shows the message.
                sundry.Ledger_Id = cmbLedgerTo.SelectedValue.ToString();
                this.cmbLedgerTo.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void cmb_AdjustSalePurchase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // "1" (Yes) disables and clears the ledger, because Validate then no longer
                // requires it. "0" (No) enables it again.
                if (cmb_AdjustSalePurchase.SelectedValue.ToString() == "1")
                {
                    cmbLedgerTo.IsEnabled = false;
                    this.cmbLedgerTo.SelectedValue = null;
                    cmbLedgerTo.ShowSelection();
                    this.lblLedger.IsEnabled = false;
                }
                else if (cmb_AdjustSalePurchase.SelectedValue.ToString() == "0")
                {
                    cmbLedgerTo.IsEnabled = true;
                    this.lblLedger.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void cmbNature_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // "On" applies only to the Percentage nature. Any other nature disables cmbOn and
                // sets its value to "".
                if (cmbNature.SelectedValue.ToString() == "Percentage")
                {
                    cmbOn.IsEnabled = true;
                    this.lblOn.IsEnabled = true;
                }
                else
                {
                    cmbOn.IsEnabled = false;
                    this.cmbOn.SelectedValue = "";
                    this.lblOn.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region Ledger
        void cmbLedgerTo_CreateClick(object sender, EventArgs e)
        {
            try
            {
                // Matches the menu entry whose PageName becomes "VLedger" after replacing "Pag_"
                // with "V", for example "Pag_Ledger". If none matches, FirstOrDefault returns null
                // and the exception is shown by the catch.
                Setting = this.menuList.Where(o => (o.PageName.Replace("Pag_", "V") == "VLedger")).FirstOrDefault().Setting ?? "";
                VLedger ledger = new VLedger(Setting); //--Add Page[Ledger Type]
                RemoveMenu();
                // The ribbon tab is removed before leaving, because the ledger page manages its
                // own menu.
                OblazoNavigator.Navigate(ledger);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        void cmbLedgerTo_AlterClick(object sender, EventArgs e)
        {
            try
            {
                Setting = this.menuList.Where(o => (o.PageName.Replace("Pag_", "V") == "VLedger")).FirstOrDefault().Setting ?? "";
                // The id is read before the selection is cleared, and the ledger page is then
                // opened to edit that ledger.
                string id = this.cmbLedgerTo.SelectedValue.ToString();
                this.cmbLedgerTo.SelectedValue = null; cmbLedgerTo.ShowSelection();
                VLedger ledger = new VLedger(Setting, id);//--Add Page[Ledger Type]
                RemoveMenu();
                OblazoNavigator.Navigate(ledger);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void cmbTDSHead_CreateClick(object sender, EventArgs e)
        {
            try
            {
                // Same lookup as for the ledger page, matching "VTDSHead" instead.
                Setting = this.menuList.Where(o => (o.PageName.Replace("Pag_", "V") == "VTDSHead")).FirstOrDefault().Setting ?? "";
                VTDSHead tdsHead = new VTDSHead(Setting);
                RemoveMenu();
                OblazoNavigator.Navigate(tdsHead);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        void cmbTDSHead_AlterClick(object sender, EventArgs e)
        {
            try
            {
                Setting = this.menuList.Where(o => (o.PageName.Replace("Pag_", "V") == "VTDSHead")).FirstOrDefault().Setting ?? "";
                // The TDS head id is captured before the selection is cleared and passed to the
                // editor page.
                string id = this.cmbTDSHead.SelectedValue.ToString();
                this.cmbTDSHead.SelectedValue = null; cmbTDSHead.ShowSelection();
                VTDSHead tdsHead = new VTDSHead(Setting, id);
                RemoveMenu();
                OblazoNavigator.Navigate(tdsHead);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region KeyDownEvents
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Key handling is delegated to Utility.Key_Down.
            Utility.Key_Down(sender, e);
        }
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }
        private void cmbLedgerTo_GotFocus(object sender, RoutedEventArgs e)
        {
            // Reloads ledgers on every focus, so ledgers created on another page appear. Unlike
            // Page_Loaded, this list has no placeholder entry.
            cmbLedgerTo.ItemsSource = ApiHelper.LoadLedgerVM("", "1");
        }
        
        private void cmbTDSHead_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reloaded on every focus, with the same "Not Applicable" entry that Page_Loaded
                // adds.
                List<TDSHead> TDSHead = ApiHelper.Get<TDSHead>(new Dictionary<string, string>());
                TDSHead.Add(new TDSHead()
                {
                    Id = "",
                    Name = "Not Applicable",
                    Limit = 0,
                    Percentage = 0,
                    Ledger_Id = "",
                    Section = ""
                });
                cmbTDSHead.ItemsSource = TDSHead;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void cmbTDSHead_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Stores the picked head's Id ("" for Not Applicable) and moves focus to the name
                // box. Save_Click later turns "" into null.
                sundry.TDSHead_Id = cmbTDSHead.SelectedValue.ToString();
                txtName.Focus();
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
        private void cmbLedgerTo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the ledger search moves focus on to the Nature combo.
                if (e.Key == Key.Return)
                {
                    this.cmbNature.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus styling is delegated to Utility.GotFocus.
            Utility.GotFocus(sender, e);
        }
    }
}
