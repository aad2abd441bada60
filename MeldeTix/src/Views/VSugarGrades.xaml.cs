/*
 * Provides a WPF page for creating or editing an Item record, loading tax categories, item groups
 * and menu entries through ApiHelper and binding the page to a new Item or one fetched by id. The
 * constructor starts a BackgroundWorker whose DoWork marshals all of that loading back onto the UI
 * thread while a modal preloader dialog is open, and the completion handler closes the dialog. On
 * load an "Action" tab with Save and Close buttons is appended to the shared Utility.MainMenu, and
 * each path that navigates away removes it first. Escape, Ctrl+S and Ctrl+D map to close, save and
 * delete, and ApiHelper performs the save and delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dynamitey;
using MeldeTix.Models;

namespace MeldeTix.Views
{
    public partial class VSugarGrades : Page
    {
        #region Class Level Variables
        /// <summary>
        /// Record bound as DataContext; it stays null until DoWork runs, and Validate, Save_Click
        /// and the delete shortcut all read it.
        /// </summary>
        Item item;
        /// <summary>
        /// Item groups fetched in DoWork; the item group label and combo are made visible only when
        /// this list is non-empty.
        /// </summary>
        List<ItemGroup> lstItemGp = new List<ItemGroup>();
        /// <summary>
        /// Optional calling page; after a successful save its LoadData member is invoked late-bound
        /// through Dynamitey.
        /// </summary>
        Page MyParent;
        /// <summary>
        /// A null or whitespace id means a new item is being created. The tax category handlers
        /// overwrite Setting with the setting of the VTaxCategory menu entry.
        /// </summary>
        string Setting, id;
        /// <summary>
        /// Menu entries fetched with only Id, PageName and Setting selected, used to find the
        /// setting passed to VTaxCategory.
        /// </summary>
        List<MenuButton> menuList;
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        #endregion

        #region Operator
        /// <summary>
        /// ShowDialog runs a nested message pump, so the worker's Dispatcher.Invoke can execute
        /// while the dialog is open. The constructor therefore returns only after loading has run
        /// and RunWorkerCompleted has closed the preloader.
        /// </summary>
        public VSugarGrades(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.Setting = Setting;
            this.id = id;

            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }
        /// <summary>
        /// Closes the modal preloader, which lets the constructor return.
        /// </summary>
        void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) { PreLoader.Close(); }
        void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The whole body runs on the UI thread at Background priority while the worker thread
            // waits. InitializeComponent is called here, so the named controls do not exist until
            // this block runs.
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    InitializeComponent();
                    this.menuList = ApiHelper.Get<MenuButton>(new Dictionary<string, string>() { { "select", "Id,PageName,Setting" } });
                    cmbTaxCategoryId.ItemsSource = ApiHelper.Get<TaxCategory>(new Dictionary<string, string>());

                    lstItemGp = ApiHelper.Get<ItemGroup>(new Dictionary<string, string>());
                    if (lstItemGp.Count() > 0)
                    {
                        lblItemGroup1.Visibility = Visibility.Visible;
                        cmbItemGroup1.Visibility = Visibility.Visible;
                        cmbItemGroup1.ItemsSource = lstItemGp;
                    }
                    // An empty id starts a blank Item. Otherwise the stored item is fetched and
                    // both combos are set to its values.
                    if (string.IsNullOrWhiteSpace(id)) item = new Item();
                    else
                    {
                        item = ApiHelper.Get<Item>(id, "N", "");
                        // Setting SelectedValue alone does not update what the custom combo
                        // displays, so ShowSelection follows each assignment.
                        cmbTaxCategoryId.SelectedValue = item.TaxCategoryId;
                        cmbTaxCategoryId.ShowSelection();

                        cmbItemGroup1.SelectedValue = item.ItemGroup1;
                        cmbItemGroup1.ShowSelection();
                    }
                    // DataContext is assigned last so the bindings see the fully loaded item.
                    this.DataContext = item;
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }
        #endregion

        #region Ribbon Button Click Event
        /// <summary>
        /// Utility.Show returns Button1 for "Yes". Declining leaves both the page and the ribbon
        /// tab unchanged.
        /// </summary>
        void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                {
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus first makes the focused control push its pending bound value into item
            // before Validate reads it.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                try
                {
                    if (Validate())
                    {
                        // Swaps in a tab whose Save button is disabled while the save runs. On
                        // failure, the catch blocks call LoadMenu to restore an enabled Save.
                        RefreshLoadMenu();
                        // An empty Id is saved as a new record (true); otherwise the existing
                        // record is updated (false).
                        if (string.IsNullOrWhiteSpace(item.Id))
                        {
                            ApiHelper.SaveItem(item, true);
                        }
                        else
                        {
                            ApiHelper.SaveItem(item, false);
                        }
                        // If the parent page has no LoadData member, the call throws and the inner
                        // catch restores the menu.
                        if (MyParent != null) Dynamic.InvokeMemberAction(MyParent, "LoadData");

                        RemoveMenu();
                        OblazoNavigator.GoBack();
                    }
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); RemoveMenu(); LoadMenu(); }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); LoadMenu(); }
        }
        #endregion

        #region Page Event
        /// <summary>
        /// The preview (tunnelling) event sees keys before child controls do. The Ctrl checks group
        /// as (LeftCtrl and S) or (RightCtrl and S).
        /// </summary>
        void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    TextBox tbox = e.Source as TextBox;
                    if (tbox != null)
                    {
                        // Pushes the focused TextBox's text into item before saving.
                        tbox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // The dialog defaults to No, so pressing Enter does not delete.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        string SelectedId = item.Id;
                        try
                        {
                            ApiHelper.Delete<Item>(SelectedId);
                            RemoveMenu();
                            OblazoNavigator.GoBack();
                        }
                        catch (Exception ex) { MessageBox.Show(ex.Message); }
                    }
                    e.Handled = true;

                }
                // Any key pressed in a TextBox resets its background, clearing the LightCyan
                // highlight that Validate sets.
                TextBox tb = e.Source as TextBox;
                if (tb != null)
                {
                    tb.Background = Brushes.White;
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Builds the Action tab and focuses the first focusable element once the page is shown.
        /// </summary>
        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        #endregion

        #region Other funcation
        /// <summary>
        /// Checks Name and then TaxCategoryId, and stops at the first failure. Only that field is
        /// highlighted and focused, so a form missing both values flags only Name.
        /// </summary>
        bool Validate()
        {
            if (string.IsNullOrWhiteSpace(item.Name)) { txtName.Background = Brushes.LightCyan; txtName.Focus(); return false; }
            else if (string.IsNullOrWhiteSpace(item.TaxCategoryId)) { cmbTaxCategoryId.txtSearch.Background = Brushes.LightCyan; cmbTaxCategoryId.txtSearch.Focus(); return false; }
            return true;
        }
        public void LoadMenu()
        {
            // Clearing any existing Action tab first keeps repeated calls from stacking tabs.
            RemoveMenu();
            RibbonTab AddTab = new RibbonTab();
            {
                AddTab.Header = "Action";
                AddTab.Name = "tabAction";
                AddTab.KeyTip = "Z";

                RibbonGroup AddGroup = new RibbonGroup();
                AddGroup.Header = "Menu";

                RibbonButton AddButton = new RibbonButton();
                AddButton.Label = "Save";
                AddButton.KeyTip = "S";
                AddButton.Name = "btnSave";
                AddButton.Click += new RoutedEventHandler(Save_Click);
                AddButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
                AddGroup.Items.Add(AddButton);




                AddButton = new RibbonButton();
                AddButton.Label = "Close";
                AddButton.Name = "btnClose";
                AddButton.KeyTip = "C";
                AddButton.Click += new RoutedEventHandler(Close_Click);
                AddButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
                AddGroup.Items.Add(AddButton);
                AddTab.Items.Add(AddGroup);
                Utility.MainMenu.Items.Add(AddTab);
            }
            // The new tab is always last, so selecting index Count - 1 brings it to the front.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Same tab as LoadMenu, except that Save is disabled and has no KeyTip.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();

            RibbonTab AddTab = new RibbonTab();
            {
                AddTab.Header = "Action";
                AddTab.Name = "tabAction";
                AddTab.KeyTip = "Z";

                RibbonGroup AddGroup = new RibbonGroup();
                AddGroup.Header = "Menu";
                RibbonButton AddButton = new RibbonButton();
                AddButton.Label = "Save";
                AddButton.Name = "btnSave";
                AddButton.IsEnabled = false;
                AddButton.Click += new RoutedEventHandler(Save_Click);
                AddButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
                AddGroup.Items.Add(AddButton);
                AddButton = new RibbonButton();
                AddButton.Label = "Close";
                AddButton.Name = "btnClose";
                AddButton.KeyTip = "C";
                AddButton.Click += new RoutedEventHandler(Close_Click);
                AddButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
                AddGroup.Items.Add(AddButton);
                AddTab.Items.Add(AddGroup);
                Utility.MainMenu.Items.Add(AddTab);
            }
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Each tab must be a HeaderedItemsControl with a non-null Header, or the cast or ToString
        /// throws. When an "Action" header is found, the last tab is removed, which is where both
        /// menu builders append it. The break is needed because changing the collection inside the
        /// foreach would end the loop with an exception.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (object objTab in Utility.MainMenu.Items)
            {
                string strHeader = ((HeaderedItemsControl)objTab).Header.ToString();
                if (strHeader == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }
        #endregion

        private void cmbTaxCategoryId_CreateClick(object sender, EventArgs e)
        {
            try
            {
                // Matches menu entries by replacing "Pag_" with "V", so "Pag_TaxCategory" matches
                // "VTaxCategory". If no entry matches, FirstOrDefault returns null and the
                // resulting exception is shown by the catch.
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VTaxCategory").FirstOrDefault().Setting ?? "";
                VTaxCategory sugarGrades = new VTaxCategory(Setting, null, null);
                RemoveMenu();
                OblazoNavigator.Navigate(sugarGrades);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbTaxCategoryId_AlterClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VTaxCategory").FirstOrDefault().Setting ?? "";
                // With no tax category selected, SelectedValue is null and ToString throws; the
                // catch reports this.
                string Id = cmbTaxCategoryId.SelectedValue.ToString();
                cmbTaxCategoryId.SelectedValue = null;
                cmbTaxCategoryId.ShowSelection();
                // Opens the tax category editor for the selected id after clearing this page's
                // selection.
                VTaxCategory sugarGrades = new VTaxCategory(Setting, Id, null);
                RemoveMenu();
                OblazoNavigator.Navigate(sugarGrades);

            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbTaxCategoryId_SelectionChanged(object sender, EventArgs e)
        {
            // Copies the chosen tax category into item, which Validate then checks. A null
            // selection throws here and is shown as a message.
            try { item.TaxCategoryId = cmbTaxCategoryId.SelectedValue.ToString(); cmbTaxCategoryId.ShowSelection(); }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbTaxCategoryId_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }


        /// <summary>
        /// Key handling for text boxes is shared through Utility.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        /// <summary>
        /// Enter in the item group combo moves focus on to the name box.
        /// </summary>
        private void cmbItemGroup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtName.Focus();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void cmbItemGroup_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Copies the chosen group into item. A null selection throws and is reported.
                item.ItemGroup1 = cmbItemGroup1.SelectedValue.ToString();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Focus styling for text boxes is also delegated to Utility.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
