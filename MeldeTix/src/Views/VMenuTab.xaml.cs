/*
 * An editing page for a single UIMenuTab record, which creates a new record or loads one by id.
 * The constructor loads the record on the UI thread while a modal preloader is shown. Page_Loaded
 * then adds an "Action" ribbon tab with Save and Close to the shared Utility.MainMenu. Save, close
 * and delete each remove that tab before navigating back, so the ribbon only carries it while this
 * page is open. Keyboard shortcuts in Page_PreviewKeyDown route into the same handlers as the
 * ribbon buttons.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows.Controls.Ribbon;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VMenuTab.xaml
    /// </summary>
    public partial class VMenuTab : Page
    {
        public delegate void CallBack();

        /// <summary>
        /// Items for the visibility combo box, mapping the stored flag to its label: 1 is "Visible"
        /// and 0 is "Hidden".
        /// </summary>
        Dictionary<int, string> status = new Dictionary<int, string>
        {
            { 1,"Visible"},    { 0,"Hidden"}
        };
        UIMenuTab uIMenuTab;
        CallBack callBack;
        string id;
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");

        public VMenuTab(string id = null, CallBack callBack = null)
        {

            this.id = id;
            // The worker's DoWork marshals straight back to the UI thread, so the worker only
            // provides a way to run the load after ShowDialog has started its modal message loop.
            // That loop processes the Invoke while this constructor is blocked.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();

            // Blocks until Worker_RunWorkerCompleted closes the preloader, so the constructor
            // returns only after InitializeComponent and the data load have run.
            PreLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {

            // Invoke waits until the UI thread runs the delegate, which happens inside the
            // preloader's ShowDialog loop. Any load error is shown here, and the preloader still
            // closes afterwards.
            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    InitializeComponent();
                    this.callBack = callBack;

                    // A blank or whitespace id means a new record, which is later saved with isNew
                    // true because its Id is still blank.
                    if (string.IsNullOrWhiteSpace(id))
                         uIMenuTab = new UIMenuTab();
                    else
                        uIMenuTab = ApiHelper.Get<UIMenuTab>(id);
                    cmbVisibility.ItemsSource = status;
                    // Setting DataContext after InitializeComponent lets the XAML bindings attach
                    // to the loaded record.
                    this.DataContext = uIMenuTab;

                    
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message);
                }
            }, DispatcherPriority.Background);
        }

        #region Navigation

        /// <summary>
        /// Calls RemoveMenu first, so calling this again replaces the Action tab rather than adding
        /// a second one. The new tab is appended last and selected.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            var tabAction = new RibbonTab
            {
                Header = "Action",
                Name = "tabAction",
                KeyTip = "Z",
            };

            var gpAction = new RibbonGroup { Header = "Menu" };

            var btnSave = new RibbonButton
            {
                Label = "Save",
                KeyTip = "S",
                Name = "btnSave"
            };
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource =
                new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            gpAction.Items.Add(btnSave);

            var btnClose = new RibbonButton
            {
                Label = "Close",
                KeyTip = "C",
                Name = "btnClose"
            };
            btnClose.Click += Close_Click;
            btnClose.LargeImageSource =
                new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            gpAction.Items.Add(btnClose);

            tabAction.Items.Add(gpAction);

            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Builds the same tab as LoadMenu but with Save disabled, so Save cannot be clicked again
        /// while a save is in progress.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            var tabAction = new RibbonTab
            {
                Header = "Action",
                Name = "tabAction",
                KeyTip = "Z",
            };

            var gpAction = new RibbonGroup { Header = "Menu" };

            var btnSave = new RibbonButton
            {
                Label = "Save",
                Name = "btnSave",
                IsEnabled = false
            };
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource =
                new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            gpAction.Items.Add(btnSave);

            var btnClose = new RibbonButton
            {
                Label = "Close",
                KeyTip = "C",
                Name = "btnClose"
            };
            btnClose.Click += Close_Click;
            btnClose.LargeImageSource =
                new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            gpAction.Items.Add(btnClose);

            tabAction.Items.Add(gpAction);

            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        public void RemoveMenu()
        {
            // The cast fails with an exception if any ribbon item is not a RibbonTab.
            foreach (RibbonTab tab in Utility.MainMenu.Items)
            {

                string name = tab.Header.ToString();
                if (name == "Action")
                {
                    // Removes the last tab rather than the matched one, which relies on the Action
                    // tab being appended last by LoadMenu or RefreshLoadMenu. The break is
                    // required because the loop cannot continue after the collection changes.
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus off the current TextBox commits its binding, so Validate and the save
            // see the value just typed.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                try
                {
                    if (Validate())
                    {
                        // If Validate fails, nothing is saved and the enabled menu stays in place.
                        // On success the menu is swapped for the disabled version until the page
                        // navigates back.
                        RefreshLoadMenu();


                        if (string.IsNullOrWhiteSpace(uIMenuTab.Id))
                            ApiHelper.SaveUIMenuTab(uIMenuTab, isNew: true);
                        else
                            ApiHelper.SaveUIMenuTab(uIMenuTab, isNew: false);

                        RemoveMenu();
                        OblazoNavigator.GoBack();
                    }

                }


                catch (Exception err)
                {
                    // After a failed save the enabled Save button is restored, so the user can
                    // retry.
                    MessageBox.Show(err.Message);
                    LoadMenu();
                }
                // Runs after a successful save, after a failed validation and after a caught save
                // error alike. An exception thrown here reaches the outer catch, which also
                // restores the menu.
                Utility.mainWindow.RefreshMenu();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                LoadMenu();
            }

        }

        /// <summary>
        /// Fields are checked in order and the first empty one is tinted and focused. The tint is
        /// cleared by Page_PreviewKeyDown on the next key press in that box.
        /// </summary>
        bool Validate()
        {

            if (string.IsNullOrWhiteSpace(uIMenuTab.Name))
            {
                txtName.Background = Brushes.LightCyan;
                txtName.Focus();
                return false;
            }
            else if (string.IsNullOrWhiteSpace(uIMenuTab.DisplayIndex.ToString()))
            {
                txtDisplayIndex.Background = Brushes.LightCyan;
                txtDisplayIndex.Focus();
                return false;
            }
            return true;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the first button, "Yes". Answering "No" leaves the page and its menu
                // unchanged.
                var result = Utility.Show("Quit ?", "Yes", "No", Width: 200);
                if (result == Utility.MessageResult.Button1)
                {
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception err) { MessageBox.Show(err.Message); }

        }
        #endregion




        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }

                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S
                        || Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S)
                {

                    // Ctrl+S does not move focus away from the box, so the binding is pushed here
                    // explicitly before saving.
                    TextBox source = e.Source as TextBox;
                    if (source != null)
                    {
                        source.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }

                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D
                        || Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D)
                {
                    // The default button is No, so pressing Enter on this dialog does not delete.
                    // If the delete fails, the page and menu stay as they are.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete",
                         MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        string _id = uIMenuTab.Id;
                        try
                        {
                            ApiHelper.Delete<UIMenuTab>(_id);
                            RemoveMenu();
                            OblazoNavigator.GoBack();
                        }
                        catch (Exception err)
                        {
                            MessageBox.Show(err.Message);
                        }
                    }

                    e.Handled = true;
                }

                // Runs after every key, including the shortcuts above. Any key press in a TextBox
                // clears the highlight set by Validate.
                TextBox src = e.Source as TextBox;
                if (src != null)
                {
                    src.Background = Brushes.White;
                }


            }
            catch (Exception err)
            {

                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Adds the ribbon tab once the page is shown and focuses the first focusable control.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        #region Events

        /// <summary>
        /// These text box handlers all delegate to shared Utility routines so that behaviour
        /// matches across editing pages.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }

        #endregion


    }
}
