/*
 * Shows a form for adding or editing one ledger group. The constructor starts a BackgroundWorker,
 * but that worker sends all of its work back to the UI dispatcher, where it builds the page, fills
 * the parent-group combo and loads either a blank record or a stored one. A modal preloader stays
 * open until the worker completes, and only then does a comma-separated setting string hide or
 * relabel fields. On load, an "Action" ribbon tab with Save and Close is added to the shared main
 * menu. Save, Close and Delete (Escape, Ctrl+S and Ctrl+D also reach them) remove that tab before
 * navigating back.
 */
using Dynamitey;
using FluentValidation;
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Imaging;

namespace MeldeTix.Views
{
    public partial class VLedgerGroup : Page
    {
        /// <summary>
        /// Record bound as DataContext: a new empty instance when no id is given, otherwise the one
        /// fetched by id. Save and Delete both read it.
        /// </summary>
        LedgerGroup ledgerGroup;
        /// <summary>
        /// Optional calling page. After a save or delete, its LoadData member is invoked by name at
        /// runtime, so that page must expose a LoadData callable with no arguments.
        /// </summary>
        private Page MyParent;
        private string Setting;
        /// <summary>
        /// Null, empty or whitespace means a new record is being created.
        /// </summary>
        private string id;
        /// <summary>
        /// Shown modally in the constructor and closed by Worker_RunWorkerCompleted.
        /// </summary>
        private Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// The order of steps matters: ShowDialog blocks here until the worker finishes, so
        /// ExecuteSetting runs only after InitializeComponent has created the named controls it
        /// looks up.
        /// </summary>
        public VLedgerGroup(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.Setting = Setting;
            this.id = id;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork; ;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();

            // ShowDialog runs a nested message loop, which lets the dispatcher process the
            // Background-priority work queued by Worker_DoWork while the constructor waits.
            PreLoader.ShowDialog();
            ExecuteSetting(Setting);
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a pool thread, but controls may only be touched on the UI thread, so
            // the whole body is invoked synchronously there. The pool thread just waits, which
            // means the completion event fires only after the page is built.
            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    // Named controls such as cmbUnder exist only after this call, so it must come
                    // before any access to them.
                    InitializeComponent();
                    // An empty filter fetches every ledger group as a possible parent.
                    cmbUnder.ItemsSource = ApiHelper.Get<LedgerGroup>(new Dictionary<string, string>());
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        ledgerGroup = new LedgerGroup();
                    }
                    else
                    {
                        // When editing, the combo shows the stored parent and is disabled, so the
                        // parent group cannot be changed.
                        ledgerGroup = ApiHelper.Get<LedgerGroup>(id, "N", "");
                        cmbUnder.SelectedValue = ledgerGroup.Under;
                        cmbUnder.ShowSelection();
                        cmbUnder.IsEnabled = false;
                    }
                    DataContext = ledgerGroup;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }, DispatcherPriority.Background);
        }
        /// <summary>
        /// Entries are separated by commas. An entry containing "!" hides controls: for example
        /// "!Name" collapses lblName, txtName and cmbName, whichever exist. An entry "Label=Key"
        /// sets lblKey's text to "Label"; with "a=b=c" the text is "a" and the target is lblc.
        /// Entries with neither character are ignored. If no lbl control has the named key, the
        /// failure lands in the catch below and the remaining entries are skipped.
        /// </summary>
        private void ExecuteSetting(string setting)
        {
            try
            {
                List<string> list = setting.Split(',').ToList();

                foreach (string s in list)
                {
                    if (s.Contains("!"))
                    {
                        object lbl = this.FindName("lbl" + s.Replace("!", ""));
                        object txt = this.FindName("txt" + s.Replace("!", ""));
                        object cmb = this.FindName("cmb" + s.Replace("!", ""));

                        if (lbl != null)
                        {
                            if (lbl.GetType() == typeof(TextBlock))
                            {
                                ((TextBlock)lbl).Visibility = Visibility.Collapsed;
                            }
                        }

                        if (txt != null)
                        {
                            if (txt.GetType() == typeof(TextBox))
                            {
                                ((TextBox)txt).Visibility = Visibility.Collapsed;
                            }
                        }

                        if (cmb != null)
                        {
                            // Exact type comparisons, so a subclass of ComboBox is matched only if
                            // it is AdvanceCombo itself.
                            if (cmb.GetType() == typeof(ComboBox) || cmb.GetType() == typeof(AdvanceCombo))
                            {
                                if (cmb.GetType() == typeof(ComboBox))
                                {
                                    ((ComboBox)cmb).Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    ((AdvanceCombo)cmb).Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }
                    else
                    {
                        List<string> list2 = s.Split('=').ToList();
                        if (list2.Count > 1)
                        {
                            object lbl = this.FindName("lbl" + list2.LastOrDefault());
                            if (lbl.GetType() == typeof(TextBlock))
                            {
                                ((TextBlock)lbl).Text = list2.FirstOrDefault();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the first button, "Yes". The tab is removed first so it does not
                // linger on the shared menu after leaving.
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

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus away from a TextBox commits its Text binding, whose default update
            // trigger is LostFocus, so the last edit reaches ledgerGroup before validation.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                if (Validate())
                {
                    // Swaps in a tab whose Save button is disabled while the save runs. If the
                    // save fails, the catch calls LoadMenu to restore an enabled Save.
                    RefreshLoadMenu();
                    // An empty Id means the record was never stored, so true requests an insert
                    // and false an update.
                    if (string.IsNullOrWhiteSpace(ledgerGroup.Id))
                        ApiHelper.SaveLedgerGroup(ledgerGroup, true);
                    else
                        ApiHelper.SaveLedgerGroup(ledgerGroup, false);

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
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    // Escape leads to the same confirmation and exit as the Close button.
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S)
                    || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    TextBox txt = e.Source as TextBox;
                    if (txt != null)
                    {
                        // Pushes the text of the box that received Ctrl+S into the record before
                        // saving.
                        txt.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D)
                    || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // The default button is No, so pressing Enter on the prompt cancels the
                    // delete.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        string ledgerGroupId = ledgerGroup.Id;
                        try
                        {
                            ApiHelper.Delete<LedgerGroup>(ledgerGroupId);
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
                // Any key pressed in a TextBox resets its background to white, clearing any
                // highlight set elsewhere.
                TextBox txt1 = e.Source as TextBox;
                if (txt1 != null)
                {
                    txt1.Background = Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void pPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Joins all failure messages with newlines into one box. For example, two failures "A" and
        /// "B" display as "A", a line break, then "B". Returns true only when no failures were
        /// found.
        /// </summary>
        private bool Validate()
        {
            LedgerGroupValidator validator = new LedgerGroupValidator();
            FluentValidation.Results.ValidationResult result = validator.Validate(ledgerGroup);

            if (result.IsValid == false)
            {
                string msg = "";
                foreach (FluentValidation.Results.ValidationFailure failure in result.Errors)
                {
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        msg += Environment.NewLine;
                    }
                    msg += failure.ErrorMessage;
                }
                MessageBox.Show(msg);
                return false;
            }
            else
                return true;
        }
        public void RemoveMenu()
        {
            // Every top-level menu item must be a HeaderedItemsControl, or the foreach cast
            // throws. When any item has the header "Action", the last item is removed, on the
            // expectation that LoadMenu always appends the tab at the end. The break is needed
            // because changing the collection during a foreach would throw.
            foreach (HeaderedItemsControl item in Utility.MainMenu.Items)
            {
                string header = item.Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }
        public void LoadMenu()
        {
            // Removing first keeps repeated loads from stacking more than one Action tab.
            RemoveMenu();
            RibbonTab tabAction = new RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";

            RibbonGroup rgMenu = new RibbonGroup();
            rgMenu.Header = "Menu";

            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.KeyTip = "S";
            btnSave.Name = "btnSave";
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            rgMenu.Items.Add(btnSave);

            btnSave = new RibbonButton();
            btnSave.Label = "Close";
            btnSave.KeyTip = "C";
            btnSave.Name = "btnClose";
            btnSave.Click += Close_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            rgMenu.Items.Add(btnSave);

            tabAction.Items.Add(rgMenu);

            Utility.MainMenu.Items.Add(tabAction);
            // Selects the tab that was just added, the last item, so its buttons are visible at
            // once.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Same tab as LoadMenu, except Save is disabled and has no KeyTip.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab tabAction = new RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";

            RibbonGroup rgMenu = new RibbonGroup();
            rgMenu.Header = "Menu";

            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            btnSave.IsEnabled = false;
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            rgMenu.Items.Add(btnSave);

            btnSave = new RibbonButton();
            btnSave.Label = "Close";
            btnSave.Name = "btnClose";
            btnSave.KeyTip = "C";
            btnSave.Click += Close_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            rgMenu.Items.Add(btnSave);

            tabAction.Items.Add(rgMenu);

            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        private void cmbUnder_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the parent combo moves focus to the name field.
                if (e.Key == Key.Return)
                {
                    txtName.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbUnder_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                cmbUnder.BorderBrush = Brushes.Gray;
                // The selected parent is copied to the record here rather than through a binding.
                // A null SelectedValue makes ToString throw, which is reported by the catch below.
                ledgerGroup.Under = cmbUnder.SelectedValue.ToString();
                cmbUnder.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Passes to the shared Utility key handler used by the application's text boxes.
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        /// <summary>
        /// Same steps as pPage_Loaded: installs the Action tab and focuses the first focusable
        /// control.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Passes to the shared Utility focus handlers.
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
