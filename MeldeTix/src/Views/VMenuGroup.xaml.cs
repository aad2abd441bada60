/*
 * Edit page for one menu group record, which is either fetched by id or created empty, bound as
 * the page's DataContext, and then saved, deleted or abandoned. The constructor shows a modal
 * preloader while a background worker marshals all setup, including InitializeComponent, back onto
 * the UI thread, so the controls exist only after that queued work runs. Page_Loaded then adds an
 * "Action" ribbon tab with Save and Close buttons to the shared Utility.MainMenu. Every exit path
 * removes that tab before navigating back, and failed saves rebuild it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MeldeTix.Models;
using System.Windows.Controls.Ribbon;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Threading;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VMenuGroup.xaml
    /// </summary>
    public partial class VMenuGroup : Page
    {
        /// <summary>
        /// Signature of the optional callBack, which runs only after a successful Ctrl+D delete.
        /// </summary>
        public delegate void CallBack();
        /// <summary>
        /// The record being edited; Validate, the save calls and the delete all read it, and the
        /// tab dropdown writes its UiMenuTabId.
        /// </summary>
        UIMenuGroup uIMenuGroup;
        CallBack callBack;
        string id;
        /// <summary>
        /// Items source for cmbVisibility, mapping stored value 1 to "Visible" and 0 to "Hidden".
        /// </summary>
        Dictionary<int, string> status = new Dictionary<int, string> { { 1, "Visible" }, { 0, "Hidden" } };
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
       
        /// <summary>
        /// A null or whitespace id opens the page for a new record, and any other value loads that
        /// record.
        /// </summary>
        public VMenuGroup(string id = null, CallBack callBack = null)
        {
            this.id = id;
            this.callBack = callBack;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // The worker starts before ShowDialog, and ShowDialog blocks the constructor in a
            // modal loop until Worker_RunWorkerCompleted closes the preloader.
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        /// <summary>
        /// Runs on a worker thread but does all its work through a synchronous Dispatcher.Invoke,
        /// because controls and InitializeComponent need the UI thread. Completion therefore fires
        /// only after setup has finished.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    InitializeComponent();
                    this.callBack = callBack;
                    if (String.IsNullOrWhiteSpace(id))
                    {
                        uIMenuGroup = new UIMenuGroup();
                        // New records get the tab list without any preselected tab.
                        ddUIMenuTab.ItemsSource = ApiHelper.Get<UIMenuTab>(new Dictionary<string, string> { });
                    }
                    else
                    {
                        uIMenuGroup = ApiHelper.Get<UIMenuGroup>(id, "N", "");
                        ddUIMenuTab.ItemsSource = ApiHelper.Get<UIMenuTab>(new Dictionary<string, string> { });

                        // The tab list must be assigned before SelectedValue, so that the stored
                        // tab id can match an item.
                        ddUIMenuTab.SelectedValue = uIMenuGroup.UiMenuTabId;

                        ddUIMenuTab.ShowSelection();
                    }
                    cmbVisibility.ItemsSource = status;
                    DataContext = uIMenuGroup;
                }
                catch (Exception ex)
                {
                    // Load errors are only shown, so the page can stay open with uIMenuGroup null
                    // or the controls unfilled.
                    MessageBox.Show(ex.Message);
                }
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Shared by the ribbon Close button and Escape. Only the first button result leaves the
        /// page, after removing the Action tab.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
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
            // Moves focus off the field being edited first, so that field's focus-loss handling
            // runs before Validate reads the model.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                try
                {
                    if (Validate())
                    {
                        // Swaps the ribbon for a copy whose Save button is disabled, so the save
                        // cannot be clicked again while it is in progress.
                        RefreshLoadMenu();
                        // An empty Id means the record was never stored, so true is passed for a
                        // new record and false for an existing one.
                        if (String.IsNullOrWhiteSpace(uIMenuGroup.Id))
                            ApiHelper.SaveUIMenuGroup(uIMenuGroup, true);
                        else
                            ApiHelper.SaveUIMenuGroup(uIMenuGroup, false);
                        RemoveMenu();
                        OblazoNavigator.GoBack();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    // On a failed save, the ribbon with the disabled Save button is replaced by
                    // the normal one, so the user can retry.
                    RemoveMenu();
                    LoadMenu();
                }
                // Runs whether the save succeeded, failed validation or threw, so the main
                // window's menu always reflects the latest server state.
                Utility.mainWindow.RefreshMenu();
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
                // Escape goes through the same confirmation as the Close button.
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    var text = e.Source as TextBox;
                    if (text != null)
                    {
                        // Pushes the focused TextBox's text into the bound property directly,
                        // because a shortcut keypress does not move focus the way clicking Save
                        // does.
                        text.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    MessageBoxResult result = MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
                    if (result == MessageBoxResult.Yes)
                    {
                        // The id is captured before the delete so that later handlers cannot
                        // change which record is removed.
                        var id = uIMenuGroup.Id;
                        try
                        {
                            ApiHelper.Delete<UIMenuGroup>(id);
                            // The callback runs only after the delete call returns without
                            // throwing.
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
                // On every key press, a TextBox that is the source gets its white background back,
                // clearing the LightCyan highlight that Validate sets.
                var text1 = e.Source as TextBox;
                if (text1 != null)
                {
                    text1.Background = Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Rebuilds the "Action" ribbon tab with enabled Save (KeyTip S) and Close (KeyTip C)
        /// buttons and selects it. Calling RemoveMenu first keeps repeated calls from stacking
        /// duplicate tabs.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab tabActive = new RibbonTab();
            tabActive.Header = "Action";
            tabActive.Name = "tabAction";
            tabActive.KeyTip = "Z";
            RibbonGroup groupActive = new RibbonGroup();
            groupActive.Header = "Menu";
            RibbonButton openFolder = new RibbonButton();
            openFolder.Label = "Save";
            openFolder.Name = "btnSave";
            openFolder.KeyTip = "S";
            openFolder.Click += Save_Click;
            openFolder.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            groupActive.Items.Add(openFolder);
            openFolder = new RibbonButton();
            openFolder.Label = "Close";
            openFolder.Name = "btnClose";
            openFolder.KeyTip = "C";
            openFolder.Click += Close_Click;
            openFolder.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            groupActive.Items.Add(openFolder);
            tabActive.Items.Add(groupActive);
            Utility.MainMenu.Items.Add(tabActive);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Builds the same tab as LoadMenu, except that Save is disabled and has no KeyTip.
        /// Save_Click uses it while a save is running.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab tabActive = new RibbonTab();
            tabActive.Header = "Action";
            tabActive.Name = "tabAction";
            tabActive.KeyTip = "Z";
            RibbonGroup groupActive = new RibbonGroup();
            groupActive.Header = "Menu";
            RibbonButton openFolder = new RibbonButton();
            openFolder.Label = "Save";
            openFolder.Name = "btnSave";
            openFolder.IsEnabled = false;
            openFolder.Click += Save_Click;
            openFolder.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            groupActive.Items.Add(openFolder);
            openFolder = new RibbonButton();
            openFolder.Label = "Close";
            openFolder.Name = "btnClose";
            openFolder.KeyTip = "C";
            openFolder.Click += Close_Click;
            openFolder.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            groupActive.Items.Add(openFolder);
            tabActive.Items.Add(groupActive);
            Utility.MainMenu.Items.Add(tabActive);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Scans the ribbon's tabs, and once any tab with the header "Action" is found, it removes
        /// the last tab in the collection and stops. At most one tab is removed per call.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (HeaderedItemsControl ribbonTab in Utility.MainMenu.Items)
            {
                string header = ribbonTab.Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the ribbon tab when the page is shown and puts focus on the first focusable
        /// control.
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
        /// Checks the fields in order and stops at the first failure, highlighting that field in
        /// LightCyan and focusing it. An empty Name is reported before the display index is
        /// checked.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrWhiteSpace(uIMenuGroup.Name))
            {
                txtName.Background = Brushes.LightCyan;
                txtName.Focus();
                return false;
            }
            else if (string.IsNullOrWhiteSpace(uIMenuGroup.DisplayIndex.ToString()))
            {
                txtDisplayIndex.Background = Brushes.LightCyan;
                txtDisplayIndex.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the chosen tab's key into the model. A null SelectedValue throws there, and the
        /// catch shows the message.
        /// </summary>
        private void ddUIMenuTab_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                uIMenuGroup.UiMenuTabId = ddUIMenuTab.SelectedValue.ToString();
                ddUIMenuTab.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ddUIMenuTab_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The four TextBox handlers pass straight through to shared Utility handlers, so the
        /// behaviour of key presses and focus changes lives there.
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
