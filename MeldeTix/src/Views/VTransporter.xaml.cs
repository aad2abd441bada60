/*
 * Provides a WPF page for creating or editing a ledger record that is always placed in group
 * MHO25. The constructor starts a background worker whose DoWork only hands all setup back to the
 * UI dispatcher, while a modal preloader blocks until the completion handler closes it. Setup
 * either builds a new ledger with its city and state taken from the branch fetched with key MHO,
 * or fetches the existing ledger by id; it then fills the combo boxes and binds the page to the
 * ledger. Save and Close come from an "Action" ribbon tab added to the shared main menu on load
 * and removed before navigating back, and Escape, Ctrl+S and Ctrl+D map onto close, save and
 * delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Ribbon;
using MeldeTix.Models;
using Dynamitey;


namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VTransporter.xaml
    /// </summary>
    public partial class VTransporter : Page
    {
        /// <summary>
        /// Record bound as DataContext; the selection handlers write into it and Save and delete
        /// read from it. It stays null until the dispatched setup assigns it.
        /// </summary>
        Ledger ledger;
        /// <summary>
        /// Optional calling page; after a successful save its LoadData member is invoked so it can
        /// reload.
        /// </summary>
        Page MyParent;

        /// <summary>
        /// Created with the page and shown modally from the constructor until the worker completes.
        /// </summary>
        private Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        string Setting;
        /// <summary>
        /// Null or whitespace means a new ledger is created; any other value is used to fetch an
        /// existing one.
        /// </summary>
        string id;

        public VTransporter(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.Setting = Setting;
            this.id = id;
            // The worker is started before ShowDialog, because ShowDialog does not return until
            // RunWorkerCompleted closes the preloader. The dialog's message loop keeps the
            // dispatcher running, so the setup invoked from DoWork can run while the constructor
            // waits.
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // RunWorkerAsync was called on the UI thread, so this completion handler runs there
            // and can close the window.
            PreLoader.Close();
        }

        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Invoke blocks the worker thread until the UI thread has run the setup at Background
            // priority. All control access, including InitializeComponent, must happen on that
            // thread.
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Named controls exist only after this call, so it has to come before any
                    // control is touched.
                    InitializeComponent();
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        ledger = new Ledger();
                        ddCity.ItemsSource = ApiHelper.Get<City>(new Dictionary<string, string>());
                        ddState.ItemsSource = ApiHelper.Get<State>(new Dictionary<string, string>());
                        RegCombo.ItemsSource = ApiHelper.LoadRegStatus();
                        TypeCombo.ItemsSource = ApiHelper.LoadDiscountBasedOn();
                        // The new ledger defaults its city and state to this branch's values and
                        // starts as "Regular Registration" with a "Percentage" rebate type.
                        var b = ApiHelper.Get<Branch>("MHO", "N", "");
                        ledger.City_Id = b.City;
                        ledger.State_Id = b.State;
                        ledger.RegStatus = "Regular Registration";
                        ledger.DefaultRebateType = "Percentage";
                    }
                    else
                    {
                        // Item sources are filled before SelectedValue is set, because a selection
                        // can only match items that are already loaded.
                        ledger = ApiHelper.Get<Ledger>(id, "N", "");
                        ddCity.ItemsSource = ApiHelper.Get<City>(new Dictionary<string, string>());
                        ddState.ItemsSource = ApiHelper.Get<State>(new Dictionary<string, string>());
                        RegCombo.ItemsSource = ApiHelper.LoadRegStatus();
                        TypeCombo.ItemsSource = ApiHelper.LoadDiscountBasedOn();
                        ddCity.SelectedValue = ledger.City_Id;
                        ddCity.ShowSelection();
                        ddState.SelectedValue = ledger.State_Id;
                        ddState.ShowSelection();
                        RegCombo.SelectedValue = ledger.RegStatus;
                        RegCombo.ShowSelection();
                        TypeCombo.SelectedValue = ledger.DefaultRebateType;
                        TypeCombo.ShowSelection();
                    }
                    // In both paths the group list is filtered to the single id MHO25, the ledger
                    // is forced into that group and the dropdown is locked.
                    ddGroup.ItemsSource = ApiHelper.Get<LedgerGroup>(new Dictionary<string, string>() { { "where", "Id eq 'MHO25'" } });
                    ledger.GroupId = "MHO25";
                    ddGroup.IsEnabled = false;
                    // Binding is done last, so the bindings first see a ledger whose defaults and
                    // group are already set.
                    DataContext = ledger;
                }
                catch (Exception ex)
                {
                    // Errors are only reported; the page stays with whatever was loaded before the
                    // failure.
                    MessageBox.Show(ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.Background);


        }

        /// <summary>
        /// Checks only two fields, returning at the first failure. That field is tinted LightCyan
        /// and focused, and Page_PreviewKeyDown resets the tint on the next key pressed in it. An
        /// empty GSTIN box passes; a non-empty one must pass Utility.ValidateGST.
        /// </summary>
        bool Validate()
        {
            if (string.IsNullOrWhiteSpace(ledger.Name))
            {
                txtName.Background = System.Windows.Media.Brushes.LightCyan;
                txtName.Focus();
                return false;
            }
            if (txtGSTIN.Text.Length > 0)
            {
                if (!Utility.ValidateGST(txtGSTIN.Text))
                {
                    txtGSTIN.Background = System.Windows.Media.Brushes.LightCyan;
                    txtGSTIN.Focus();
                    return false;
                }
            }
           
            return true;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the "Yes" button, so only that answer removes the Action tab and
                // navigates back.
                if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                {
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // A TextBox pushes its Text binding on LostFocus by default, so moving focus first
            // lets the value still being edited reach the ledger before Validate reads it.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                try
                {
                    if (Validate())
                    {
                        // A ledger that keeps bill-wise balances gets its opening breakup first.
                        if (ledger.MaintainBalanceAdjustment == 1)
                        {
                            new Win_AdjustmentLedger(ledger).ShowDialog();
                        }
                        // Rebuilds the Action tab with Save disabled while the save runs. Both
                        // catch blocks call LoadMenu to bring back an enabled Save button after a
                        // failure.
                        RefreshLoadMenu();
                        // A blank Id means the record has never been stored, so the true flag is
                        // passed; otherwise false.
                        if (string.IsNullOrWhiteSpace(ledger.Id)) ApiHelper.SaveLedger(ledger, true);
                        else ApiHelper.SaveLedger(ledger, false);
                        // Late-bound call to a LoadData member of the parent page. With no such
                        // member it throws after the save has gone through, which lands in the
                        // catch below.
                        if (MyParent != null) Dynamic.InvokeMemberAction(MyParent, "LoadData");
                        RemoveMenu();
                        OblazoNavigator.GoBack();
                    }
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); RemoveMenu(); LoadMenu(); }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); LoadMenu(); }
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    // Escape goes through the same Yes/No confirmation as the Close button.
                    Close_Click(sender, new RoutedEventArgs());
                }

                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && (e.Key == Key.S)) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    // Bind text box text
                    TextBox txt = e.Source as TextBox;
                    if (txt != null)
                    {
                        // Commits the text box's value directly to the ledger before Save_Click
                        // runs.
                        BindingExpression bd = txt.GetBindingExpression(TextBox.TextProperty);
                        bd.UpdateSource();
                        e.Handled = true;
                    }

                    // Save data
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // Delete the current record
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        // Deletes by the bound ledger's Id after the confirmation; the Action tab
                        // is removed and navigation goes back only if the call does not throw.
                        var id = ledger.Id;
                        try
                        {
                            ApiHelper.Delete<Ledger>(id);
                            RemoveMenu();
                            OblazoNavigator.GoBack();
                        }
                        catch (Exception ex) { MessageBox.Show(ex.Message); }
                    }
                    e.Handled = true;

                }
                // Runs for every key that reaches the page, including those handled above, and
                // clears any highlight that Validate placed on the source text box.
                TextBox box = e.Source as TextBox;
                if (box != null)
                {
                    box.Background = Brushes.White;
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                // Places the caret on the first focusable element once the ribbon tab is in place.
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void RegCombo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtGSTIN.Focus();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void TypeCombo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtAddress1.Focus();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Removes any existing Action tab first, so repeated calls never stack tabs. It then
        /// appends a new tab with Save and Close and selects it as the last tab of the shared main
        /// menu.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab actionTab = new RibbonTab();
            actionTab.Header = "Action";
            actionTab.Name = "tabAction";
            actionTab.KeyTip = "Z";


            // Action Group
            RibbonGroup menuGroup = new RibbonGroup();
            menuGroup.Header = "Menu";
            RibbonButton menuButton = new RibbonButton()
            {
                Label = "Save",
                KeyTip = "S",
                Name = "btnSave",
                LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"))
            };
            menuButton.Click += new RoutedEventHandler(Save_Click);
            menuGroup.Items.Add(menuButton);
            menuButton = new RibbonButton()
            {
                Label = "Close",
                Name = "btnClose",
                KeyTip = "C",
                LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"))
            };
            menuButton.Click += new RoutedEventHandler(Close_Click);
            menuGroup.Items.Add(menuButton);
            actionTab.Items.Add(menuGroup);

            Utility.MainMenu.Items.Add(actionTab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Same tab as LoadMenu, but Save is disabled and has no KeyTip, so Save cannot be
        /// triggered again from the ribbon while a save is in progress.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab actionTab = new RibbonTab();
            actionTab.Header = "Action";
            actionTab.Name = "tabAction";
            actionTab.KeyTip = "Z";


            // Action Group
            RibbonGroup menuGroup = new RibbonGroup();
            menuGroup.Header = "Menu";
            RibbonButton menuButton = new RibbonButton()
            {
                Label = "Save",
                Name = "btnSave",
                IsEnabled = false,
                LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"))
            };
            menuButton.Click += new RoutedEventHandler(Save_Click);
            menuGroup.Items.Add(menuButton);
            menuButton = new RibbonButton()
            {
                Label = "Close",
                Name = "btnClose",
                KeyTip = "C",
                LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"))
            };
            menuButton.Click += new RoutedEventHandler(Close_Click);
            menuGroup.Items.Add(menuButton);
            actionTab.Items.Add(menuGroup);

            Utility.MainMenu.Items.Add(actionTab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Removes the last tab, not the matched one, so it relies on LoadMenu and RefreshLoadMenu
        /// always appending the Action tab at the end. The break is needed because changing the
        /// collection inside foreach would throw on the next step. Each call removes at most one
        /// tab, and it does nothing if no tab has the header "Action".
        /// </summary>
        public void RemoveMenu()
        {
            foreach (var item in Utility.MainMenu.Items)
            {
                var tab = ((RibbonTab)item).Header.ToString();
                if (tab == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        private void ddCity_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtPinCode.Focus();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void ddState_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtPhoneNumber.Focus();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Each selection handler copies the combo's SelectedValue as a string into the matching
        /// ledger property. If nothing is selected, ToString throws and the catch shows the
        /// message.
        /// </summary>
        private void RegCombo_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                ledger.RegStatus = RegCombo.SelectedValue.ToString();
                RegCombo.ShowSelection();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void ddCity_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                ledger.City_Id = ddCity.SelectedValue.ToString();
                ddCity.ShowSelection();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void ddState_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                ledger.State_Id = ddState.SelectedValue.ToString();
                ddState.ShowSelection();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void TypeCombo_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                ledger.DefaultRebateType = TypeCombo.SelectedValue.ToString();
                TypeCombo.ShowSelection();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// The text box handlers forward to shared Utility routines, so key and focus behaviour
        /// matches the other pages that use them.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }


}
