/*
 * A WPF page for creating or editing one menu button record. The constructor starts a
 * BackgroundWorker whose work is sent back to the UI dispatcher. That work builds the controls,
 * loads either a blank model or the record fetched by id, fills the group, size, nature and
 * visibility lists, and binds the model as DataContext. Meanwhile a modal preloader blocks until
 * the worker completes. On load an "Action" ribbon tab with Save and Close is appended to the
 * shared main menu. A successful save, a confirmed close or a completed delete removes that tab,
 * runs the optional callback where it applies, and navigates back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MeldeTix.Models;
using System.Windows.Controls.Ribbon;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VMenuButton.xaml
    /// </summary>
    public partial class VMenuButton : Page
    {
        /// <summary>
        /// The model bound as DataContext; it is null until Worker_DoWork assigns it, which happens
        /// before the constructor returns because ShowDialog blocks until then.
        /// </summary>
        private Models.MenuButton MenuButton;
        /// <summary>
        /// Optional; invoked only after a successful save or delete so the caller can refresh; null
        /// means nobody is notified.
        /// </summary>
        private CallBack callBack;
        public delegate void CallBack();
        /// <summary>
        /// A null or whitespace id means a new record; anything else is fetched as an existing one.
        /// </summary>
        private string id;
        /// <summary>
        /// Items of cmbVisibility: key 1 shows as Visible, key 0 as Hidden.
        /// </summary>
        Dictionary<int, string> status = new Dictionary<int, string>()
        { { 1 , "Visible" }, { 0, "Hidden" } };

        /// <summary>
        /// Items of cmbNature; each key equals its display text.
        /// </summary>
        Dictionary<string, string> nature = new Dictionary<string, string>()
        { { "Master" , "Master" }, { "Transaction", "Transaction" }, { "Report", "Report" }, { "Utility", "Utility" }, { "Help", "Help" } };
        /// <summary>
        /// Created at field initialization, shown modally in the constructor and closed by
        /// Worker_RunWorkerCompleted.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        public VMenuButton(string id = null,CallBack callBack=null)
        {
            this.id = id;
            this.callBack = callBack;
            // The worker is started before ShowDialog because ShowDialog does not return until the
            // completed handler closes the preloader. The dispatched work therefore runs inside
            // the dialog's message loop.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        /// <summary>
        /// Closing the preloader here is what lets the constructor continue past ShowDialog; DoWork
        /// catches its own exceptions, so this still runs after a load failure.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Controls may only be touched on the UI thread, so the whole load is marshalled
            // there. Background priority lets the preloader render before this work starts.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Named controls such as ddUIMenuGroup exist only after this call, so it must
                    // precede every line below.
                    this.InitializeComponent();
                    if (string.IsNullOrWhiteSpace(this.id))
                    {
                        MenuButton = new Models.MenuButton();
                        // The group list is requested with an empty dictionary for both new and
                        // existing records.
                        this.ddUIMenuGroup.ItemsSource = ApiHelper.Get<Models.UIMenuGroup>(new Dictionary<string, string>());
                        SizeCombo.ItemsSource = ApiHelper.LoadSize();
                    }
                    else
                    {
                        MenuButton = ApiHelper.Get<Models.MenuButton>(this.id, "N", "");
                        this.ddUIMenuGroup.ItemsSource = ApiHelper.Get<Models.UIMenuGroup>(new Dictionary<string, string>());
                        // The selection is set after ItemsSource so the stored group id can be
                        // matched against the loaded items.
                        ddUIMenuGroup.SelectedValue = MenuButton.UiMenuGroupId;
                        ddUIMenuGroup.ShowSelection();
                        SizeCombo.ItemsSource = ApiHelper.LoadSize();
                        SizeCombo.SelectedValue = MenuButton.Size;
                        SizeCombo.ShowSelection();
                    }

                    cmbNature.ItemsSource = nature;
                    cmbVisibility.ItemsSource = status;
                    // Assigned last so bindings see the fully loaded model; if anything above
                    // throws, the message is shown and DataContext stays unset.
                    this.DataContext = MenuButton;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }


        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the "Yes" choice; any other result leaves the page open.
                if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                {

                    // The tab is removed before navigating so the previous page does not inherit
                    // this page's Action tab.
                    RemoveMenu();
                    OblazoNavigator.GoBack();

                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            //textbox validation
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            // Focus was moved first so a TextBox whose binding commits on lost focus pushes its
            // text into MenuButton before Validate reads it.
            try
            {
                try
                {
                    if (Validate())
                    {
                        // Swaps in an Action tab whose Save button is disabled while the save call
                        // runs.
                        RefreshLoadMenu();
                        // An empty Id means the record was never stored, so true requests an
                        // insert; otherwise false requests an update.
                        if (string.IsNullOrWhiteSpace(MenuButton.Id))
                            ApiHelper.SaveMenuButton(MenuButton, true);
                        else
                            ApiHelper.SaveMenuButton(MenuButton, false);
                        if (callBack != null)
                            callBack();
                        RemoveMenu();
                        OblazoNavigator.GoBack();

                    }
                }
                catch (Exception ex)
                {
                    // Restores the normal tab with an enabled Save so the user can correct the
                    // data and retry.
                    MessageBox.Show(ex.Message);
                    RemoveMenu();
                    LoadMenu();
                }

                // Runs after success, after a failed save, and also when Validate returns false;
                // the outer catch handles its own failures.
                Utility.mainWindow.RefreshMenu();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LoadMenu();
            }

        }

        private void Page_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Escape goes through the same Quit confirmation as the Close button.
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    // With Ctrl+S the TextBox keeps focus, so its binding is flushed by hand;
                    // otherwise the last typed text would be missing from the saved model.
                    TextBox txt = e.Source as TextBox;
                    if (txt != null)
                    {
                        BindingExpression bindingExpr = txt.GetBindingExpression(TextBox.TextProperty);
                        if (bindingExpr != null)
                            bindingExpr.UpdateSource();

                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // No is the default button, so pressing Enter on the prompt does not delete.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        string id = MenuButton.Id;

                        try
                        {
                            ApiHelper.Delete<Models.MenuButton>(id);
                            if (callBack != null)
                                callBack();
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
                // Any key pressed in a TextBox resets its background, clearing the LightCyan mark
                // that Validate sets.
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

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // LoadMenu first removes any existing Action tab, so reloading the page does not
                // stack duplicates.
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checks Name and then DisplayIndex, stopping at the first failure; the failing box is
        /// highlighted and focused, and the save is skipped.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrWhiteSpace(MenuButton.Name))
            {
                txtName.Background = Brushes.LightCyan;
                txtName.Focus();
                return false;
            }
            else if (string.IsNullOrWhiteSpace(MenuButton.DisplayIndex.ToString()))
            {
                txtDisplayIndex.Background = Brushes.LightCyan;
                txtDisplayIndex.Focus();
                return false;
            }
            else
                return true;
        }

        private void ddUIMenuGroup_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // If nothing is selected, SelectedValue is null, ToString throws, and the catch
                // shows the message without changing the model.
                MenuButton.UiMenuGroupId = ddUIMenuGroup.SelectedValue.ToString();
                ddUIMenuGroup.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ddUIMenuGroup_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Return is marked handled so it goes no further in the group dropdown.
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void SizeCombo_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Return moves focus on to the image TextBox, keeping Enter-driven form
                    // navigation.
                    txtImage.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void SizeCombo_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                MenuButton.Size = SizeCombo.SelectedValue.ToString();
                SizeCombo.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region Menu
        public void RemoveMenu()
        {
            // The header is only used to detect the tab; removal always takes the last item,
            // relying on LoadMenu and RefreshLoadMenu appending it at the end. The break is
            // required because changing Items during the foreach would fail on the next iteration.
            foreach (HeaderedItemsControl RT in Utility.MainMenu.Items)
            {
                string TabName = RT.Header.ToString();
                if (TabName == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        public void LoadMenu()
        {
            RemoveMenu();
            // A new tab with fresh handlers is built on each call, so Save_Click and Close_Click
            // are wired to this page instance.
            RibbonTab r = new RibbonTab();
            r.Header = "Action";
            r.Name = "tabAction";
            r.KeyTip = "Z";

            RibbonGroup rg = new RibbonGroup() { Header = "Menu" };

            RibbonButton btn = new RibbonButton() { Label = "Save", Name = "btnSave", KeyTip = "S" };

            btn.Click += Save_Click;
            btn.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/AddMaster.png"));
            rg.Items.Add(btn);

            btn = new RibbonButton() { Label = "Close", Name = "btnClose", KeyTip = "C" };

            btn.Click += Close_Click;
            btn.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            rg.Items.Add(btn);

            r.Items.Add(rg);
            Utility.MainMenu.Items.Add(r);
            // Selecting the last index brings the freshly added Action tab to the front.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Same layout as LoadMenu except that Save is disabled, uses a different icon and has no
        /// KeyTip; it is used only while a save is in progress.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab r = new RibbonTab();
            r.Header = "Action";
            r.Name = "tabAction";
            r.KeyTip = "Z";

            RibbonGroup rg = new RibbonGroup() { Header = "Menu" };

            RibbonButton btn = new RibbonButton();
            btn.Label = "Save";
            btn.Name = "btnSave";
            btn.IsEnabled = false;
            btn.Click += Save_Click;
            btn.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            rg.Items.Add(btn);

            btn = new RibbonButton { Label = "Close", Name = "btnClose", KeyTip = "C" };

            btn.Click += Close_Click;
            btn.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            rg.Items.Add(btn);

            r.Items.Add(rg);
            Utility.MainMenu.Items.Add(r);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        #endregion

        /// <summary>
        /// These text box handlers delegate to shared Utility routines, so key, focus and
        /// lost-focus behaviour matches other pages.
        /// </summary>
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }
        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
