/*
 * A WPF page for creating or editing one ItemClub record. The constructor starts a
 * BackgroundWorker and then blocks on a modal preloader; the worker hands its work back to the UI
 * thread to build the page, fetch or create the record and bind it, and completion closes the
 * preloader. On load the page adds an "Action" ribbon tab with Save and Close to the shared main
 * menu. Escape, Ctrl+S and Ctrl+D route to close, save and delete, and each path that navigates
 * back removes that tab first.
 */
using MeldeTix.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using System.ComponentModel;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;
using FluentValidation.Results;
using System.Linq;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VItemClub.xaml
    /// </summary>
    public partial class VItemClub : Page
    {
        /// <summary>
        /// Bound record shown by the page; stays null until the worker's UI-thread work assigns it,
        /// and save and delete read its Id.
        /// </summary>
        ItemClub itemClub;
        private Page MyParent;
        /// <summary>
        /// Created with the page and shown modally by the constructor until the worker completes.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// Passed unchanged to Utility.ExecuteDisplaySetting once the controls exist.
        /// </summary>
        string Setting;
        /// <summary>
        /// Null, empty or whitespace means a new record is created instead of fetched.
        /// </summary>
        string id;

        public VItemClub(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.Setting = Setting;
            this.id = id;

            // The worker must be started before ShowDialog, because ShowDialog does not return
            // until RunWorkerCompleted closes the preloader. DoWork's Dispatcher.Invoke runs
            // inside the dialog's message loop, so completion fires only after the page is built.
            BackgroundWorker Worker = new BackgroundWorker();
            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }
        /// <summary>
        /// Calls RemoveMenu first so repeated calls replace the Action tab rather than stacking
        /// copies.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab Tab = new RibbonTab();
            Tab.Header = "Action";
            Tab.Name = "tabAction";
            Tab.KeyTip = "Z";

            RibbonGroup Group = new RibbonGroup();
            Group.Header = "Menu";
            RibbonButton Button = new RibbonButton();
            Button.Label = "Save";
            Button.KeyTip = "S";
            Button.Name = "btnSave";
            Button.Click += Save_Click;
            Button.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            Group.Items.Add(Button);
            Button = new RibbonButton();
            Button.Label = "Close";
            Button.KeyTip = "C";
            Button.Name = "btnClose";
            Button.Click += Close_Click;
            Button.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            Group.Items.Add(Button);
            Tab.Items.Add(Group);
            Utility.MainMenu.Items.Add(Tab);
            // The tab was just appended, so the last index selects it.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Builds the same tab but with Save disabled and without its key tip, so Save cannot be
        /// triggered again while a save is in progress.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab Tab = new RibbonTab();
            Tab.Header = "Action";
            Tab.Name = "tabAction";
            Tab.KeyTip = "Z";

            RibbonGroup Group = new RibbonGroup();
            Group.Header = "Menu";
            RibbonButton Button = new RibbonButton();
            Button.Label = "Save";
            Button.Name = "btnSave";
            Button.IsEnabled = false;
            Button.Click += Save_Click;
            Button.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            Group.Items.Add(Button);
            Button = new RibbonButton();
            Button.Label = "Close";
            Button.Name = "btnClose";
            Button.KeyTip = "C";
            Button.Click += Close_Click;
            Button.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            Group.Items.Add(Button);
            Tab.Items.Add(Group);
            Utility.MainMenu.Items.Add(Tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Removes the last ribbon item as soon as any item's header reads "Action", which relies
        /// on that tab being last. The break is also needed because changing the collection and
        /// then continuing the foreach would throw.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (HeaderedItemsControl Item in Utility.MainMenu.Items)
            {
                string s = Item.Header.ToString();
                if (s == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }
        void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closing the dialog lets the blocked constructor return.
            PreLoader.Close();
        }
        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The whole body runs on the UI thread because InitializeComponent and DataContext
            // need it. Errors are only shown, so itemClub may stay null.
            Dispatcher.Invoke(() =>
            {
                try
                {
                    InitializeComponent();
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        itemClub = new ItemClub();
                    }
                    else
                    {
                        itemClub = ApiHelper.Get<ItemClub>(id, "N", "");
                    }
                    this.DataContext = itemClub;
                    Utility.ExecuteDisplaySetting(this, Setting);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            , System.Windows.Threading.DispatcherPriority.Background);
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 corresponds to the first label, "Yes".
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
            // Moving focus off the current control commits bindings that update on lost focus, so
            // the record holds the latest typed value before validation.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                if (Validate())
                {
                    // If the save throws, the catch calls LoadMenu to restore the tab with Save
                    // enabled.
                    RefreshLoadMenu();
                    // A blank Id marks an unsaved record, so true asks for an insert and false for
                    // an update.
                    if (string.IsNullOrWhiteSpace(itemClub.Id))
                        ApiHelper.SaveItemClub(itemClub, true);
                    else
                        ApiHelper.SaveItemClub(itemClub, false);
                    // The parent is called late-bound and must expose a public LoadData. It
                    // reloads before this page navigates back.
                    if (MyParent != null)
                    {
                        (MyParent as dynamic).LoadData();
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
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    // Ctrl+S may arrive while a text box still has focus, so its Text binding is
                    // pushed to the record explicitly before saving.
                    TextBox content;
                    content = e.Source as TextBox;

                    if (content != null)
                    {
                        content.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;

                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        // The Id is read before the call so the delete and parent refresh work
                        // from one value.
                        string Id = itemClub.Id;
                        try
                        {
                            ApiHelper.Delete<ItemClub>(Id);
                            if (MyParent != null)
                            {
                                (MyParent as dynamic).LoadData();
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
                // Any key press in a text box resets its background to white, clearing any colour
                // set elsewhere.
                TextBox textBox;
                textBox = e.Source as TextBox;
                if (textBox != null)
                {
                    textBox.Background = System.Windows.Media.Brushes.White;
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
                LoadMenu();
                // Puts focus on the first focusable control so typing can start at once.
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Joins all failure messages one per line and shows them in a single box. For example,
        /// failures "A" and "B" give "A", a newline, then "B". Returns false so Save_Click skips
        /// the save.
        /// </summary>
        private bool Validate()
        {
            ItemClubValidator validator = new ItemClubValidator();
            FluentValidation.Results.ValidationResult results = validator.Validate(itemClub);
            if (!results.IsValid)
            {
                string Err = "";
                foreach (var failure in results.Errors)
                {
                    if (!string.IsNullOrWhiteSpace(Err))
                    {
                        Err += Environment.NewLine;
                    }
                    Err += failure.ErrorMessage;
                }
                MessageBox.Show(Err);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Each text-box handler forwards to a shared Utility routine so this page's inputs behave
        /// like other pages.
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
