/*
 * Builds and runs an editor page for one item group record. The constructor starts a
 * BackgroundWorker whose work is sent back to the UI thread. That work builds the page, fills the
 * parent-group combo, loads a new or existing record and applies a setting string, while a modal
 * preloader waits for the worker to finish. When the page loads it adds an "Action" ribbon tab,
 * with Save and Close, to the shared Utility.MainMenu. Save validates the record, saves it through
 * ApiHelper, asks the parent page to reload, removes the tab and navigates back. Escape, Ctrl+S
 * and Ctrl+D map to close, save and delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BusinessLogic;
using Dynamitey;
using MeldeTix.Models;
using MessageBox = System.Windows.MessageBox;
using Ribbon = System.Windows.Controls.Ribbon;
using System.ComponentModel;


namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VItemGroup.xaml
    /// </summary>
    public partial class VItemGroup
    {
        ItemGroup itemGroup;
        Page MyParent;
        string Setting;
        string id;

        /// <summary>
        /// Modal loading window shown by the constructor and closed by Worker_RunWorkerCompleted.
        /// </summary>
        private Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// The fields are assigned before RunWorkerAsync because Worker_DoWork reads id and
        /// Setting. ShowDialog then blocks the constructor until the worker completes, so the page
        /// is built before the constructor returns.
        /// </summary>
        public VItemGroup(string Setting, string id = null, Page MyParent = null)
        {
            
            this.MyParent = MyParent;
            this.id = id;
            this.Setting = Setting;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        /// <summary>
        /// Closing the preloader ends its ShowDialog, which lets the constructor finish.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a pool thread, but controls may only be touched on the UI thread, so
            // the whole body is marshalled there. Invoke is synchronous, so the worker completes
            // only after this body has finished. The preloader's modal message loop keeps the
            // dispatcher pumping, which lets this Background-priority call run.
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    InitializeComponent();
                    // The combo is filled before the record is loaded so that setting
                    // SelectedValue below can match an item.
                    cmbUnder.ItemsSource = ApiHelper.Get<ItemGroup>(new Dictionary<string, string>());
                    // A null, empty or whitespace id means a new, blank record; any other id
                    // fetches the existing record.
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        itemGroup = new ItemGroup();
                    }
                    else
                    {
                        itemGroup = ApiHelper.Get<ItemGroup>(id, "N", "");
                        cmbUnder.SelectedValue = itemGroup.Under;
                        cmbUnder.ShowSelection();
                    }
                    // Binds the XAML fields to the record, so edits flow into itemGroup through
                    // the bindings.
                    DataContext = itemGroup;
                    // Must run after InitializeComponent, because it finds controls by name with
                    // FindName.
                    ExecuteSetting(Setting);

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
            
        }
        /// <summary>
        /// Takes a comma-separated list of tokens. A token containing "!" hides the TextBlock lblX,
        /// the TextBox txtX and the ComboBox or AdvanceCombo cmbX, where X is the token with every
        /// "!" removed; controls that do not exist are skipped. Any other token of the form
        /// "Text=X" sets lblX's text. For example, "!Under,Group Name=Name" hides lblUnder,
        /// txtUnder and cmbUnder, and sets lblName to "Group Name". The type checks compare exact
        /// types, so subclasses of these controls are not matched.
        /// </summary>
        void ExecuteSetting(string setting)
        {
            try
            {
                List<string> Menu = setting.Split(',').ToList();
                foreach (string s in Menu)
                {
                    if (s.Contains("!"))
                    {
                        var lbl = FindName("lbl" + s.Replace("!", ""));
                        var txt = FindName("txt" + s.Replace("!", ""));
                        var cmb = FindName("cmb" + s.Replace("!", ""));
                        if (lbl != null)
                        {
                            if (lbl.GetType() == typeof(TextBlock))
                            {
                                ((TextBlock)lbl).Visibility = Visibility.Hidden;
                            }
                        }
                        if (txt != null)
                        {
                            if (txt.GetType() == typeof(TextBox))
                            {
                                ((TextBox)txt).Visibility = Visibility.Hidden;
                            }
                        }
                        if (cmb != null)
                        {
                            if (cmb.GetType() == typeof(ComboBox) || cmb.GetType() == typeof(AdvanceCombo))
                            {
                                if (cmb.GetType() == typeof(ComboBox))
                                {
                                    ((ComboBox)cmb).Visibility = Visibility.Hidden;
                                }
                                else
                                {
                                    ((AdvanceCombo)cmb).Visibility = Visibility.Hidden;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With more than one "=", the first part is the text and the last part is
                        // the name: "A=B=C" sets lblC to "A". A token with no "=" is ignored.
                        var LableText = s.Split('=').ToList();
                        if (LableText.Count > 1)
                        {
                            var l = FindName("lbl" + LableText.LastOrDefault());
                            if(l.GetType() == typeof(TextBlock))
                            {
                                ((TextBlock)l).Text = LableText.FirstOrDefault();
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
        /// <summary>
        /// Calls RemoveMenu first, so repeated loads do not stack Action tabs. The new tab is
        /// appended as the last ribbon item and selected.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();

            var tabAction = new Ribbon.RibbonTab
            {
                Header = "Action",
                Name = "tabAction",
                KeyTip = "Z"
            };

            var group = new Ribbon.RibbonGroup();
            ((Ribbon.RibbonGroup)group).Header = "Menu";

            var Save = new Ribbon.RibbonButton
            {
                Label = "Save",
                Name = "btnSave",
                KeyTip = "S"
            };
            Save.Click += Save_Click;
            Save.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            group.Items.Add(Save);

            // The Save variable is reused to build the Close button.
            Save = new Ribbon.RibbonButton
            {
                Label = "Close",
                Name = "btnClose",
                KeyTip = "C"
            };
            Save.Click += Close_Click;
            Save.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            group.Items.Add(Save);

            tabAction.Items.Add(group);

            Utility.MainMenu.Items.Add(tabAction);

            Utility.MainMenu.SelectedIndex = (Utility.MainMenu.Items.Count) - 1;

        }
        /// <summary>
        /// Same tab as LoadMenu, but Save is disabled and has no KeyTip. Save_Click calls this
        /// before saving, so Save cannot be clicked again while the API call runs.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();

            var tabAction = new Ribbon.RibbonTab
            {
                Header = "Action",
                Name = "tabAction",
                KeyTip = "Z"
            };

            var group = new Ribbon.RibbonGroup();
            ((Ribbon.RibbonGroup)group).Header = "Menu";

            var Save = new Ribbon.RibbonButton
            {
                Label = "Save",
                Name = "btnSave",
                IsEnabled = false
            };
            Save.Click += Save_Click;
            Save.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            group.Items.Add(Save);

            Save = new Ribbon.RibbonButton
            {
                Label = "Close",
                Name = "btnClose",
                KeyTip = "C"
            };
            Save.Click += Close_Click;
            Save.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            group.Items.Add(Save);

            tabAction.Items.Add(group);

            Utility.MainMenu.Items.Add(tabAction);

            Utility.MainMenu.SelectedIndex = (Utility.MainMenu.Items.Count) - 1;

        }
        /// <summary>
        /// Looks for a tab headed "Action" but removes the last ribbon item. This works because
        /// LoadMenu and RefreshLoadMenu always append that tab at the end. The break is needed
        /// because the foreach cannot continue once the collection has been changed.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (Ribbon.RibbonTab r in Utility.MainMenu.Items)
            {
                var Header = r.Header.ToString();
                if (Header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt((Utility.MainMenu.Items.Count) - 1);
                    break;
                }
            }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 corresponds to the "Yes" button. Any other answer leaves the page open.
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
            // Moving focus out of the current TextBox commits its binding into itemGroup before
            // validation reads it.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                try
                {
                    // If validation fails, Validate has already shown the errors and the menu is
                    // left as it was.
                    if (Validate())
                    {
                        RefreshLoadMenu();

                        // An empty Id marks a record that has never been saved, so true is passed
                        // for it and false for an existing one.
                        if (string.IsNullOrWhiteSpace(itemGroup.Id))
                            ApiHelper.SaveItemGroup(itemGroup, true);
                        else
                            ApiHelper.SaveItemGroup(itemGroup, false);

                        if (MyParent != null)
                        {
                            // Calls LoadData by name on the parent at runtime, so any parent page
                            // type works if it has such a method; if it does not, the exception
                            // reaches the catch below.
                            Dynamic.InvokeMemberAction(MyParent, "LoadData");
                        }
                        RemoveMenu();
                        OblazoNavigator.GoBack();
                    }

                }
                catch (Exception ex)
                {
                    // Rebuilds the normal menu, which re-enables Save after the disabled tab from
                    // RefreshLoadMenu, so the user can retry.
                    MessageBox.Show(ex.Message);
                    RemoveMenu();
                    LoadMenu();
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown from inside the inner catch, such as while rebuilding
                // the menu.
                MessageBox.Show(ex.Message);
                LoadMenu();
            }
        }

        #region Page Events
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    // Escape goes through Close_Click, so it asks for confirmation too.
                    Close_Click(sender, new RoutedEventArgs(null, null));
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    if (e.Source is TextBox t)
                    {
                        // The focused TextBox has not lost focus yet, so its binding is pushed by
                        // hand to get the latest text into the record.
                        t.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }

                    Save_Click(sender, new RoutedEventArgs(null, null));
                    e.Handled = true;
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // MessageBoxResult.No is the default, so pressing Enter on the prompt does not
                    // delete.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) ==
                        MessageBoxResult.Yes)
                    {
                        var TID = itemGroup.Id;
                        try
                        {
                            ApiHelper.Delete<ItemGroup>(TID);

                            if (MyParent != null)
                            {
                                // As in Save_Click, the parent reloads before navigation returns
                                // to it.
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


                // Runs for every key pressed in a TextBox, after the shortcut checks, and resets
                // its background to white.
                if (e.Source is TextBox tx)
                {
                    tx.Background = System.Windows.Media.Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// The ribbon tab is added when the page is shown rather than in the constructor, and focus
        /// is put on the first focusable control.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Joins every failure message with newlines, with no newline before the first; failures
        /// "A" and "B" give "A", newline, "B". Returns true only when ItemGroupValidator reports
        /// the record as valid.
        /// </summary>
        private bool Validate()
        {
            var val = new ItemGroupValidator();
            var resVal = val.Validate(itemGroup);

            if (!resVal.IsValid)
            {
                var errors = "";
                foreach (var failure in resVal.Errors)
                {
                    if (!string.IsNullOrWhiteSpace(errors))
                    {
                        errors += Environment.NewLine;
                    }
                    errors = errors + failure.ErrorMessage;
                }

                MessageBox.Show(errors);
                return false;
            }
            return true;
        }
        #endregion

        private void cmbUnder_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the parent combo moves focus on to the name box.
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
                // Copies the chosen parent into the record, because the combo's selection is not
                // bound to Under here.
                itemGroup.Under = cmbUnder.SelectedValue.ToString();
                cmbUnder.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #region KeyBoard Events

        /// <summary>
        /// The keyboard and focus handlers pass on to shared Utility handlers.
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

        #endregion


    }
}
