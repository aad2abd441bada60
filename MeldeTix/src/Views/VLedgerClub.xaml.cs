/*
 * A WPF page for creating or editing one LedgerClub record. The constructor queues loading onto
 * the UI dispatcher from a BackgroundWorker while a modal preloader is shown, then binds either a
 * new record or one fetched by id as the DataContext. On load, an "Action" ribbon tab with Save
 * and Close is appended to the shared main menu. Save validates, saves, calls LoadData on the
 * parent page by name, removes the tab and navigates back. Escape, Ctrl+S and Ctrl+D route into
 * the close, save and delete paths.
 */
using FluentValidation.Results;
using MeldeTix.Models;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.ComponentModel;
using System.Windows.Threading;
using Dynamitey;

namespace MeldeTix.Views
{
    public partial class VLedgerClub : Page
    {
        /// <summary>
        /// The record bound as DataContext. Save, delete and validation all act on this instance.
        /// </summary>
        LedgerClub ledgerClub;
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// Optional calling page. When set, its LoadData member is invoked by name after a save or
        /// delete.
        /// </summary>
        Page MyParent;
        /// <summary>
        /// Setting is passed to Utility.ExecuteDisplaySetting. A null or blank id means a new
        /// record.
        /// </summary>
        string Setting, id;
        public VLedgerClub(string Setting,string id=null,Page MyParent=null)
        {
            this.MyParent = MyParent;
            this.id = id;
            this.Setting = Setting;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            // ShowDialog blocks the constructor but pumps messages, so the work queued by DoWork
            // through Dispatcher.Invoke runs during it. The dialog closes when the worker
            // completes.
            PreLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }
        public void LoadMenu()
        {
            RemoveMenu();
            // RemoveMenu runs first so repeated loads leave a single Action tab. The new tab is
            // appended last and then selected by its index, Count - 1.
            RibbonTab Tab = new RibbonTab() { Header = "Action", Name = "tabAction", KeyTip = "Z", };
            RibbonGroup Group = new RibbonGroup();
            Group.Header = "Menu";

            RibbonButton btnSave = new RibbonButton() { Label = "Save", KeyTip = "S", Name = "btnSave" };
            btnSave.Click += new RoutedEventHandler(Save_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            Group.Items.Add(btnSave);

            RibbonButton btnClose = new RibbonButton() { Label = "Close", KeyTip = "C", Name = "btnClose" };
            btnClose.Click += new RoutedEventHandler(Close_Click);
            btnClose.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            Group.Items.Add(btnClose);

            Tab.Items.Add(Group);
            Utility.MainMenu.Items.Add(Tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Same tab as LoadMenu, but Save is disabled and has no KeyTip. Save_Click uses this while
        /// the save call runs, and LoadMenu restores an enabled Save if the call fails.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab Tab = new RibbonTab() { Header = "Action", Name = "tabAction", KeyTip = "Z", };
            RibbonGroup Group = new RibbonGroup();
            Group.Header = "Menu";

            RibbonButton btnSave = new RibbonButton() { Label = "Save", Name = "btnSave", IsEnabled = false };
            btnSave.Click += new RoutedEventHandler(Save_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            Group.Items.Add(btnSave);

            RibbonButton btnClose = new RibbonButton() { Label = "Close", KeyTip = "C", Name = "btnClose" };
            btnClose.Click += new RoutedEventHandler(Close_Click);
            btnClose.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            Group.Items.Add(btnClose);

            Tab.Items.Add(Group);
            Utility.MainMenu.Items.Add(Tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Once any tab's header is "Action", the last tab is removed. LoadMenu and RefreshLoadMenu
        /// always append that tab last.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (RibbonTab Tab in Utility.MainMenu.Items)
            {
                string Header = Tab.Header.ToString();
                if (Header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    // Leaving the loop right after RemoveAt keeps the foreach from advancing over
                    // a collection that has just changed.
                    break;
                }
            }
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The body runs on the UI thread, where InitializeComponent and DataContext must be
            // set. That includes the ApiHelper fetch. The worker thread waits until this delegate
            // finishes.
            Dispatcher.Invoke(new Action(delegate()
            {
                try
                {
                    this.InitializeComponent();
                    // A null, empty or whitespace id creates a fresh LedgerClub. Any other value
                    // is fetched through ApiHelper.Get.
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        ledgerClub = new LedgerClub();
                    }
                    else
                    {
                        ledgerClub = ApiHelper.Get<LedgerClub>(id);
                    }
                    DataContext = ledgerClub;
                    Utility.ExecuteDisplaySetting(this, Setting);
                }
                catch (Exception ex)
                {
                    // On failure the message is shown, the worker still completes, and the
                    // preloader closes.
                    MessageBox.Show(ex.Message);
                }
            }), DispatcherPriority.Background);
        }
        
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The page is left only when the first button ("Yes") is chosen.
                if (Utility.Show("Quit ?", "Yes", "No") == Utility.MessageResult.Button1)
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
            // Moving focus away commits an edit in a focused TextBox. Its Text binding updates the
            // source on lost focus by default, so ledgerClub holds the typed value before
            // validation.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                if (Validate())
                {
                    
                    // Reached only after validation passes. A failed validation leaves the menu
                    // untouched.
                    RefreshLoadMenu();
                    // An empty Id passes true to SaveLedgerClub, marking a new record. An existing
                    // Id passes false.
                    if (string.IsNullOrWhiteSpace(ledgerClub.Id))
                        ApiHelper.SaveLedgerClub(ledgerClub, true);
                    else
                        ApiHelper.SaveLedgerClub(ledgerClub, false);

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
                // Rebuilds the menu with Save enabled again after RefreshLoadMenu disabled it.
                LoadMenu();
            }
        }
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Escape goes through Close_Click, so the quit confirmation still applies.
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    // The Ctrl+S key press is handled before the TextBox loses focus, so its Text
                    // binding is pushed to the source explicitly before saving.
                    TextBox obj = e.Source as TextBox;
                    if (obj != null)
                    {
                        obj.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // The prompt defaults to No. On Yes the current Id is deleted, the parent
                    // reloads, and the page navigates back. A failed delete shows the error and
                    // stays on the page.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        var Id = ledgerClub.Id;
                        try
                        {
                            ApiHelper.Delete<LedgerClub>(Id);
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
                // This runs for every key that reaches here, including the shortcuts above, and
                // sets the source TextBox background to white.
                TextBox txt = (e.Source as TextBox);
                if (txt != null)
                {
                    txt.Background = Brushes.White;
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
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Runs LedgerClubValidator over ledgerClub. For example, failures "A" and "B" produce one
        /// box reading "A", a newline, then "B". Returns false after showing it, and true when the
        /// record is valid.
        /// </summary>
        private bool Validate()
        {
            LedgerClubValidator validator = new LedgerClubValidator();
            FluentValidation.Results.ValidationResult results = validator.Validate(ledgerClub);
            if (results.IsValid == false)
            {
                string Message = "";
                foreach (ValidationFailure failure in results.Errors)
                {
                    // Skips the newline before the first message, so the text never starts with a
                    // blank line.
                    if (!string.IsNullOrWhiteSpace(Message))
                    {
                        Message += Environment.NewLine;
                    }
                    Message += failure.ErrorMessage;
                }
                MessageBox.Show(Message);
                return false;
            }
            else
                return true;
        }
        #region Other Functions
        /// <summary>
        /// These TextBox handlers only forward to the shared Utility handlers of the same kind.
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
