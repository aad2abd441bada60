/*
 * Edits one Discount record on a WPF page. The record is either loaded by id or started blank, the
 * user picks an item group, item, ledger group and ledger, and the record is saved or deleted
 * through ApiHelper. The constructor shows a modal preloader while a background worker sends page
 * setup and data fetches back to the UI thread, so the record and menu list exist before
 * Page_Loaded fills the combo boxes. Selection handlers copy combo values into the bound Discount,
 * and an "Action" ribbon tab is added to Utility.MainMenu on load and removed before each
 * navigation away.
 */
using MeldeTix.Models;
using Dynamitey;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
 
namespace MeldeTix.Views
{
    public partial class VDiscount : Page
    {
        /// <summary>
        /// Bound as DataContext. It is created empty or fetched by id in Worker_DoWork, changed by
        /// the selection handlers and sent to the API by Save_Click.
        /// </summary>
        Discount discount;
        /// <summary>
        /// Page refreshed after a save or delete by calling its LoadData member by name through
        /// Dynamitey; when null, no refresh happens.
        /// </summary>
        Page MyParent;
        /// <summary>
        /// Setting starts as the constructor's value, but the create and alter handlers overwrite
        /// it with the target page's setting before navigating. An id that is null or whitespace
        /// means a new record.
        /// </summary>
        string Setting, id;
        /// <summary>
        /// Filled in Worker_DoWork; the create and alter handlers look up the target page's Setting
        /// here.
        /// </summary>
        List<MenuButton> menuList = null;
        public VDiscount(string Setting, string id = null, Page MyParent = null)
        {
            try
            {
                this.MyParent = MyParent; this.Setting = Setting; this.id = id;
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += Worker_DoWork;
                worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
                // The worker must start before ShowDialog, because ShowDialog does not return
                // until the preloader is closed by Worker_RunWorkerCompleted. Its message loop
                // keeps running meanwhile, so the work dispatched to the UI thread can execute.
                worker.RunWorkerAsync();
                PreLoader.ShowDialog();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) { PreLoader.Close(); }
        /// <summary>
        /// A field initializer runs before the constructor body, so the preloader already exists
        /// when the constructor shows it.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // InitializeComponent and the DataContext assignment need the UI thread, so the work
            // is marshalled back with Invoke. It is queued at Background priority, below
            // rendering, and the worker thread waits until it finishes.
            this.Dispatcher.Invoke((Action)(() =>
              {
                  try
                  {
                      InitializeComponent();
                      // Only Id, PageName and Setting are requested; these are enough for the
                      // Setting lookups in the create and alter handlers.
                      menuList = ApiHelper.Get<MenuButton>(new Dictionary<string, string>() { { "select", "Id,PageName,Setting" } });
                      // No id gives a blank Discount whose Id stays empty, and Save_Click later
                      // treats that as an insert.
                      if (string.IsNullOrWhiteSpace(id)) { discount = new Discount(); }
                      else { discount = ApiHelper.Get<Discount>(id, "N", ""); }
                      this.DataContext = discount;
                  }
                  catch (Exception ex) { MessageBox.Show(ex.Message); }
              }), DispatcherPriority.Background);
        }
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    //-------------This is important process must be do before save --------------
                    var TB = e.Source as TextBox;
                    // A TextBox Text binding commits on lost focus by default, so the text being
                    // typed is pushed into discount here before Save_Click reads it.
                    if (TB != null) { TB.GetBindingExpression(TextBox.TextProperty).UpdateSource(); e.Handled = true; }
                    Save_Click(sender, new RoutedEventArgs());//my save btn click event
                    e.Handled = true;//this key not to handle by other process
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // The default button is No, so pressing Enter on the prompt keeps the record.
                    if (System.Windows.MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        // This local id shadows the field and takes the Id of the record currently
                        // bound.
                        var id = discount.Id;
                        try
                        {
                            ApiHelper.Delete<Discount>(id);
                            // The parent is refreshed before this page leaves, so its list no
                            // longer shows the deleted record on return.
                            if (MyParent != null) { Dynamic.InvokeMemberAction(MyParent, "LoadData"); }
                            RemoveMenu();
                            OblazoNavigator.GoBack();
                        }
                        catch (Exception ex) { MessageBox.Show(ex.Message); }
                    }
                    e.Handled = true;//this key not to handle by other process
                }
                // Runs after every key press and resets the LightCyan background that Validate
                // sets on an empty required box.
                var tb = e.Source as TextBox;
                if (tb != null) { tb.Background = System.Windows.Media.Brushes.White; }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                //cmbItemGroup
                var ItemGroups = ApiHelper.Get<ItemGroup>(new Dictionary<string, string>() { { "select", "Id,Name" } });
                // A " --Select--" entry with an empty Id is added so the user can pick "none";
                // selecting it stores an empty string in discount. The same pattern repeats for
                // the other three lists.
                ItemGroups.Add(new ItemGroup() { Id = "", Name = " --Select--", Under = "" }); cmbItemGroup1.ItemsSource = ItemGroups;
                //cmbItem
                var Items = ApiHelper.Get<Item>(new Dictionary<string, string>() { { "select", "Id,Name,Variant" } });
                Items.Add(new Item() { Id = "", Name = " --Select--", Variant = "" }); cmbItem.ItemsSource = Items;
                //cmbLedgerGroup
                var LedgerGroups = ApiHelper.Get<LedgerGroup>(new Dictionary<string, string>() { { "select", "Id,Name" } });
                LedgerGroups.Add(new LedgerGroup() { Id = "", Name = " --Select--" }); cmbLedgerGroup.ItemsSource = LedgerGroups;
                //cmbLedger
                var Ledgers = ApiHelper.Get<Ledger>(new Dictionary<string, string>() { { "select", "Id,Name,Address1,Address2" } });
                Ledgers.Add(new Ledger() { Id = "", Name = " --Select--", Address1 = "", Address2 = "" }); cmbLedger.ItemsSource = Ledgers;

                // Only an existing record has stored ids to show, so its four selections are
                // restored here and each control is told to display its choice.
                if (!string.IsNullOrEmpty(discount.Id))
                {
                    cmbLedger.ItemsSource = Ledgers;
                    cmbLedgerGroup.ItemsSource = LedgerGroups;
                    cmbItem.ItemsSource = Items;
                    cmbItemGroup1.ItemsSource = ItemGroups;
                    cmbLedger.SelectedValue = discount.LedgerId; cmbLedger.ShowSelection();
                    cmbLedgerGroup.SelectedValue = discount.LedgerGroupId; cmbLedgerGroup.ShowSelection();
                    cmbItem.SelectedValue = discount.ItemId; cmbItem.ShowSelection();
                    cmbItemGroup1.SelectedValue = discount.ItemGroupId; cmbItemGroup1.ShowSelection();
                }
                // Puts focus on the first focusable control so keyboard entry can start at once.
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus commits the focused TextBox's binding, for the same reason as in the
            // Ctrl+S branch, before Validate and the save read discount.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                if (Validate())
                {
                    // The tab is swapped for one with Save disabled, so a second click cannot
                    // start another save. If saving throws, the catch calls LoadMenu to restore
                    // the enabled button.
                    RefreshLoadMenu();
                    // The boolean tells SaveDiscount whether this is a new record: an empty Id
                    // gives true, otherwise false.
                    if (string.IsNullOrWhiteSpace(discount.Id)) { ApiHelper.SaveDiscount(discount, true); }
                    else { ApiHelper.SaveDiscount(discount, false); }
                    if (MyParent != null) { Dynamic.InvokeMemberAction(MyParent, "LoadData"); }
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message); LoadMenu(); }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the "Yes" choice; any other result leaves the page open with its
                // ribbon tab in place.
                if (Utility.Show("Quit ?", "Yes", "No") == Utility.MessageResult.Button1)
                {
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// The rebate text is the only required field. When it is blank, the box is marked
        /// LightCyan and focused, and Save_Click does nothing further.
        /// </summary>
        private bool Validate()
        {

            if (string.IsNullOrWhiteSpace(txtRebate.Text)) { txtRebate.Background = System.Windows.Media.Brushes.LightCyan; txtRebate.Focus(); return false; }

            return true;
        }
        private void cmbLedger_SelectionChanged(object sender, EventArgs e)
        {
            // Copies the chosen Id into discount and refreshes what the control displays. The
            // other three selection handlers follow the same pattern for their own field.
            try { discount.LedgerId = cmbLedger.SelectedValue.ToString(); cmbLedger.ShowSelection(); }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        private void cmbNature_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        private void cmbItemGroup1_SelectionChanged(object sender, EventArgs e)
        {
            try { discount.ItemGroupId = cmbItemGroup1.SelectedValue.ToString(); cmbItemGroup1.ShowSelection(); }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbItem_SelectionChanged(object sender, EventArgs e)
        {
            try { discount.ItemId = cmbItem.SelectedValue.ToString(); cmbItem.ShowSelection(); }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbLedgerGroup_SelectionChanged(object sender, EventArgs e)
        {
            try { discount.LedgerGroupId = cmbLedgerGroup.SelectedValue.ToString(); cmbLedgerGroup.ShowSelection(); }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// Key handling for the text boxes is shared in Utility.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e) { Utility.Key_Down(sender, e); }
        private void TextBox_KeyUp(object sender, KeyEventArgs e) { Utility.Key_Up(sender, e); }



        private void cmbItemGroup1_CreateClick(object sender, EventArgs e)
        {
            try
            {
                // Each PageName has "Pag_" replaced by "V" and is compared with the target page's
                // class name; for example, "Pag_ItemGroup" becomes "VItemGroup" and matches. A
                // null Setting becomes an empty string.
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VItemGroup").FirstOrDefault().Setting;
                if (Setting == null) { Setting = ""; }
                VItemGroup v = new VItemGroup(Setting);
                // The Action tab belongs to this page, so it is removed before the next page is
                // shown.
                RemoveMenu();
                OblazoNavigator.Navigate(v);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbItemGroup1_AlterClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VItemGroup").FirstOrDefault().Setting;
                if (Setting == null) { Setting = ""; }
                // The id is read first because the next lines clear the selection.
                var id = cmbItemGroup1.SelectedValue.ToString();
                //for data reload when comeback 
                cmbItemGroup1.SelectedValue = null; cmbItemGroup1.ShowSelection();
                VItemGroup v = new VItemGroup(Setting, id);
                RemoveMenu();
                OblazoNavigator.Navigate(v);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbItem_AlterClick(object sender, EventArgs e)
        {
            try
            {
                // The item editor page is VItemPaint, so its menu entry supplies the Setting.
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VItemPaint").FirstOrDefault().Setting;
                if (Setting == null) { Setting = ""; }
                var id = cmbItem.SelectedValue.ToString();
                //for data reload when comeback 
                cmbItem.SelectedValue = null; cmbItem.ShowSelection();
                VItemPaint v = new VItemPaint(Setting, id);
                RemoveMenu();
                OblazoNavigator.Navigate(v);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Builds the "Action" tab with Save (key tip S) and Close (key tip C), both wired to this
        /// page's handlers. Any existing Action tab is dropped first, and the new tab is made the
        /// selected one by choosing the last index.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            System.Windows.Controls.Ribbon.RibbonTab rbt = new System.Windows.Controls.Ribbon.RibbonTab();
            rbt.Header = "Action"; rbt.Name = "tabAction"; rbt.KeyTip = "Z";
            System.Windows.Controls.Ribbon.RibbonGroup rbg = new System.Windows.Controls.Ribbon.RibbonGroup();
            rbg.Header = "Menu";
            System.Windows.Controls.Ribbon.RibbonButton rbtn;
            rbtn = new System.Windows.Controls.Ribbon.RibbonButton()
            {
                Label = "Save",
                Name = "btnSave",
                KeyTip = "S"
            };
            rbtn.Click += Save_Click;
            rbtn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/save.png"));
            rbg.Items.Add(rbtn);
            rbtn = new System.Windows.Controls.Ribbon.RibbonButton()
            {
                Label = "Close",
                Name = "btnClose",
                KeyTip = "C"
            };
            rbtn.Click += Close_Click;
            rbtn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
            rbg.Items.Add(rbtn);
            rbt.Items.Add(rbg);
            Utility.MainMenu.Items.Add(rbt);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;

        }
        /// <summary>
        /// Same tab as LoadMenu, but Save is disabled and has no key tip. Save_Click uses it while
        /// a save is in progress.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            System.Windows.Controls.Ribbon.RibbonTab rbt = new System.Windows.Controls.Ribbon.RibbonTab();
            rbt.Header = "Action"; rbt.Name = "tabAction"; rbt.KeyTip = "Z";
            System.Windows.Controls.Ribbon.RibbonGroup rbg = new System.Windows.Controls.Ribbon.RibbonGroup();
            rbg.Header = "Menu";
            System.Windows.Controls.Ribbon.RibbonButton rbtn;
            rbtn = new System.Windows.Controls.Ribbon.RibbonButton()
            {
                Label = "Save",
                Name = "btnSave",
                IsEnabled = false
            };
            rbtn.Click += Save_Click;
            rbtn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/save.png"));
            rbg.Items.Add(rbtn);
            rbtn = new System.Windows.Controls.Ribbon.RibbonButton()
            {
                Label = "Close",
                Name = "btnClose",
                KeyTip = "C"
            };
            rbtn.Click += Close_Click;
            rbtn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
            rbg.Items.Add(rbtn);
            rbt.Items.Add(rbg);
            Utility.MainMenu.Items.Add(rbt);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;

        }
        /// <summary>
        /// Looks for a tab headed "Action" and, once found, removes the last tab rather than the
        /// match itself, then stops. This relies on the Action tab having been added last. Every
        /// item in MainMenu is cast to RibbonTab.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (System.Windows.Controls.Ribbon.RibbonTab rbt in Utility.MainMenu.Items)
            {
                string header = rbt.Header.ToString();
                // The break also stops the enumeration right after the collection changes.
                if (header == "Action") { Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1); break; }
            }
        }

        private void cmbItem_CreateClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VItemPaint").FirstOrDefault().Setting;
                if (Setting == null) { Setting = ""; }
                // Called without an id, so the item page opens for a new record.
                VItemPaint v = new VItemPaint(Setting);
                RemoveMenu();
                OblazoNavigator.Navigate(v);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbLedger_AlterClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VLedger").FirstOrDefault().Setting;
                if (Setting == null) { Setting = ""; }
                var id = cmbLedger.SelectedValue.ToString();
                //for data reload when comeback 
                cmbLedger.SelectedValue = null; cmbLedger.ShowSelection();
                // Opens the ledger page for the id captured above; this handler follows the same
                // steps as the item group alter handler.
                VLedger v = new VLedger(Setting, id);
                RemoveMenu();
                OblazoNavigator.Navigate(v);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbLedger_CreateClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VLedger").FirstOrDefault().Setting;
                if (Setting == null) { Setting = ""; }
                // Called without an id, so the ledger page opens for a new record.
                VLedger v = new VLedger(Setting);
                RemoveMenu();
                OblazoNavigator.Navigate(v);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbItemGroup1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter moves focus along a fixed chain: item group, item, ledger group, ledger,
                // then quantity. Each combo passes focus to the next one's search box.
                if (e.Key == Key.Return)
                {
                    cmbItem.txtSearch.Focus();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    cmbLedgerGroup.txtSearch.Focus();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbLedgerGroup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    cmbLedger.txtSearch.Focus();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbLedger_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtQuantity.Focus();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// Focus handling for the text boxes is shared in Utility, the same way as key handling.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e) { Utility.LostFocus(sender, e); }
        private void Textbox_GotFocus(object sender, RoutedEventArgs e) { Utility.GotFocus(sender, e); }
    }
}
