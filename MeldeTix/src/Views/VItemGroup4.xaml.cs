/*
 * Code-behind for a WPF page that creates or edits one ItemGroup4 record bound as the page's
 * DataContext. The constructor starts a BackgroundWorker whose work is marshalled straight back to
 * the UI thread to build the page and load the record, while a modal preloader blocks until it
 * finishes. ExecuteSetting then hides or relabels controls from a setting string. Page_Loaded adds
 * an "Action" ribbon tab to Utility.MainMenu with Save and Close buttons, and every exit path
 * (save, close, delete) removes that tab before navigating back. After a save or delete, the
 * parent page is asked to refresh through its LoadData method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Ribbon;
using Dynamitey;
using MeldeTix.Models;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VItemGroup4.xaml
    /// </summary>
    public partial class VItemGroup4 : Page
    {
        /// <summary>
        /// Record being edited and the page's DataContext; stays null until Worker_DoWork runs.
        /// </summary>
        private ItemGroup4 itemGroup;
        /// <summary>
        /// Optional calling page; if set, its LoadData method is invoked by name after a save or
        /// delete.
        /// </summary>
        private Page MyParent;
        private string Setting;
        private string id;
        /// <summary>
        /// Created when the page object is built, before the constructor body runs, so it exists
        /// when ShowDialog is called.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        public VItemGroup4(string Setting, string id = null, Page MyParent = null)
        {

            this.MyParent = MyParent;
            this.Setting = Setting;
            this.id = id;

            // DoWork runs on a pool thread but at once hands all its work to the UI dispatcher, so
            // the worker only delays that work until ShowDialog's modal loop is pumping messages.
            System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker();
            backgroundWorker.DoWork += Worker_DoWork;
            backgroundWorker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync();
            // Blocks the constructor until Worker_RunWorkerCompleted closes the preloader, so the
            // page is initialised and loaded before the constructor returns.
            PreLoader.ShowDialog();
        }
        #region BackGround Worker  
        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {

            PreLoader.Close();
        }
        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                try
                {
                    InitializeComponent();
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        itemGroup = new ItemGroup4();
                    }
                    else
                    {
                        // An existing record is fetched by id; a blank or whitespace id instead
                        // gives a new empty record, whose empty Id later makes Save insert rather
                        // than update.
                        itemGroup = ApiHelper.Get<ItemGroup4>(id, "N", "");
                    }
                    this.DataContext = itemGroup;
                    // Runs only after InitializeComponent, because FindName needs the named
                    // controls to exist.
                    ExecuteSetting(Setting);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }, System.Windows.Threading.DispatcherPriority.Background);
        }
        #endregion 
        public void LoadMenu()
        {
            // Clears any "Action" tab left behind so the main ribbon never shows two of them.
            RemoveMenu();
            RibbonTab ribbonTab = new RibbonTab();
            ribbonTab.Header = "Action";
            ribbonTab.Name = "tabAction";
            ribbonTab.KeyTip = "Z";
            RibbonGroup ribbonGroup = new RibbonGroup();
            ribbonGroup.Header = "Menu";

            RibbonButton button = new RibbonButton();
            button.Label = "Save";
            button.Name = "btnSave";
            button.KeyTip = "S";
            button.Click += Save_Click;
            button.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            ribbonGroup.Items.Add(button);


            button = new RibbonButton();
            button.Label = "Close";
            button.Name = "btnClose";
            button.KeyTip = "C";
            button.Click += Close_Click;
            button.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            ribbonGroup.Items.Add(button);

            ribbonTab.Items.Add(ribbonGroup);

            Utility.MainMenu.Items.Add(ribbonTab);
            // Selects the newly appended tab so its buttons are shown at once.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1; //move control on last added row
        }
        public void RefreshLoadMenu()
        {
            // Rebuilds the tab with Save disabled, so a second save cannot start while the first
            // is running; on failure Save_Click calls LoadMenu to enable it again.
            RemoveMenu();
            RibbonTab ribbonTab = new RibbonTab();
            ribbonTab.Header = "Action";
            ribbonTab.Name = "tabAction";
            ribbonTab.KeyTip = "Z";
            RibbonGroup ribbonGroup = new RibbonGroup();
            ribbonGroup.Header = "Menu";

            RibbonButton button = new RibbonButton();
            button.Label = "Save";
            button.Name = "btnSave";
            button.IsEnabled = false;
            button.Click += Save_Click;
            button.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            ribbonGroup.Items.Add(button);


            button = new RibbonButton();
            button.Label = "Close";
            button.Name = "btnClose";
            button.KeyTip = "C";
            button.Click += Close_Click;
            button.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            ribbonGroup.Items.Add(button);

            ribbonTab.Items.Add(ribbonGroup);

            Utility.MainMenu.Items.Add(ribbonTab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1; //move control on last added row
        }
        public void RemoveMenu()
        {
            // Every ribbon item is cast to RibbonTab. When any tab's header is "Action", the last
            // tab is removed, on the basis that LoadMenu and RefreshLoadMenu always append the
            // Action tab at the end.
            foreach (var MenuItem in Utility.MainMenu.Items)
            {
                string Header = ((RibbonTab)(MenuItem)).Header.ToString();
                if (Header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }
        private void ExecuteSetting(string setting)
        {
            try
            {
                // The setting is a comma list. An entry with "!" hides the lbl, txt and cmb
                // controls named after it, and an entry "Text=Name" sets the label's text. For
                // example "!Code,Group Name=Name" hides lblCode, txtCode and cmbCode, then sets
                // lblName to "Group Name".
                List<string> AllList = setting.Split(',').ToList();
                foreach (string OneSetting in AllList)
                {
                    if (OneSetting.Contains("!"))
                    {
                        object lbl = FindName("lbl" + OneSetting.Replace("!", ""));
                        object txt = FindName("txt" + OneSetting.Replace("!", ""));
                        object cmb = FindName("cmb" + OneSetting.Replace("!", ""));
                        if (lbl != null)
                        {
                            // Exact type checks, so controls whose type derives from TextBlock,
                            // TextBox or ComboBox are left visible.
                            if (lbl.GetType() == typeof(TextBlock))
                            {
                                ((TextBlock)lbl).Visibility = System.Windows.Visibility.Hidden;
                            }
                        }
                        if (txt != null)
                        {
                            if (txt.GetType() == typeof(TextBox))
                            {
                                ((TextBox)txt).Visibility = System.Windows.Visibility.Hidden;
                            }
                        }
                        if (cmb != null)
                        {
                            if (cmb.GetType() == typeof(ComboBox) || cmb.GetType() == typeof(AdvanceCombo))
                            {
                                if (cmb.GetType() == typeof(ComboBox))
                                {
                                    ((ComboBox)cmb).Visibility = System.Windows.Visibility.Hidden;
                                }
                                else
                                {
                                    ((AdvanceCombo)cmb).Visibility = System.Windows.Visibility.Hidden;
                                }
                            }
                        }
                    }
                    else
                    {
                        List<string> OneList = OneSetting.Split('=').ToList();
                        // Entries without "=" are ignored. With more than one "=", the first part
                        // is used as the text and the last part as the name.
                        if (OneList.Count > 1)
                        {
                            object lbl = FindName("lbl" + OneList.LastOrDefault());
                            // If no control with this name exists, lbl is null, the exception
                            // lands in the catch below, and any later entries are not applied.
                            if (lbl.GetType() == typeof(TextBlock))
                            {
                                ((TextBlock)lbl).Text = OneList.FirstOrDefault();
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
        #region Control Event
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Navigation happens only when the first button ("Yes") is chosen; any other
                // answer leaves the page as it is.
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
            // Moving focus forces the focused TextBox to lose focus, which pushes its typed text
            // into itemGroup before Validate reads it.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                if (Validate())
                {
                    RefreshLoadMenu();
                    // An empty Id means a new record, so true asks for an insert and false for an
                    // update.
                    if (string.IsNullOrWhiteSpace(itemGroup.Id))
                        ApiHelper.SaveItemGroup(itemGroup, true);
                    else
                        ApiHelper.SaveItemGroup(itemGroup, false);
                    if (MyParent != null)
                    {
                        // Invoked by member name at runtime, so the parent page only needs a
                        // public LoadData method.
                        Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    }
                    RemoveMenu();
                    OblazoNavigator.GoBack();



                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // Restores the tab with Save enabled after RefreshLoadMenu disabled it, so the
                // user can retry.
                LoadMenu();
            }
        }
        #endregion

        #region Control Method
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    // Escape behaves exactly like the Close button, including the Quit prompt.
                    Close_Click(sender, new RoutedEventArgs());

                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    TextBox txt = e.Source as TextBox;
                    if (txt != null)
                    {
                        // Ctrl+S arrives while the TextBox still has focus, so its binding is
                        // pushed at once. Otherwise the text just typed could miss the save.
                        txt.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // The default answer is No, so pressing Enter in the dialog does not delete.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        // Deletes by the record's current Id. The delete has its own try so a
                        // failure keeps the user on the page.
                        String id = itemGroup.Id;
                        try
                        {
                            ApiHelper.Delete<ItemGroup4>(id);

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

                // Any key pressed in a TextBox, including after the shortcuts above, resets its
                // background and so clears the LightCyan highlight set by Validate.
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
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The ribbon tab is added only once the page is loaded and its setup in the
                // constructor is done.
                LoadMenu();
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion  
        #region Validation Method
        private Boolean Validate()
        {
            // Name is the only required field. On failure the box is highlighted and focused, and
            // the save is cancelled before any menu change or API call.
            if (string.IsNullOrWhiteSpace(itemGroup.Name))
            {
                txtName.Background = Brushes.LightCyan;
                txtName.Focus();
                return false;
            }
            return true;
        }
        #endregion
        #region Textbox Control
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Each TextBox event handler below passes straight to the matching shared Utility
            // routine, so the page adds no behaviour of its own.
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
