/*
 * Hosts an editor page for one MetaSetting record and drives a ribbon "Action" tab in the shared
 * main menu while the page is open. The constructor shows a modal loading window, and a
 * BackgroundWorker queues InitializeComponent and the record load back onto the UI thread. The
 * page then builds a new record when id is 0, or fetches one through ApiHelper. Save and Close
 * each remove the Action tab and navigate back on success. Every path that leaves or rebuilds the
 * menu first calls RemoveMenu, so at most one Action tab is added by this page at a time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using MeldeTix.Models;
using Dynamitey;
using System.ComponentModel;
using System.Windows.Threading;

namespace MeldeTix.Views
{
    public partial class VMetaSetting : Page
    {
        public delegate void CallBack();

        #region Variable & Property

        /// <summary>
        /// When set, a successful save calls this page's LoadData member by name at runtime, so the
        /// parent can refresh its list.
        /// </summary>
        Page MyParent;
        MetaSetting metaSetting;
        CallBack callBack;
        /// <summary>
        /// Modal loading window that blocks the constructor until the worker completes.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");

        string Setting;
        /// <summary>
        /// Zero means a new record; any other value is fetched by ApiHelper.Get when the page
        /// loads.
        /// </summary>
        int id;

        #endregion
        #region Constructor

        /// <summary>
        /// ShowDialog blocks here in a nested message loop. That loop lets the Background-priority
        /// Dispatcher.Invoke in Worker_DoWork run InitializeComponent on the UI thread. The
        /// completed event then closes the dialog and lets the constructor return with the page
        /// built.
        /// </summary>
        public VMetaSetting(int id = 0, CallBack callBack = null)
        {
            this.id = id;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The work runs on the UI thread, because InitializeComponent and DataContext need the
            // dispatcher thread. Background priority lets the loading window render before this
            // runs.
            Dispatcher.Invoke(() =>
            {
                try
                {
                    InitializeComponent();
                    if (id == 0)
                    {
                        metaSetting = new MetaSetting();
                    }
                    else
                    {
                        metaSetting = ApiHelper.Get<MetaSetting>(id);
                    }
                    DataContext = metaSetting;
                }
                catch (Exception ex)
                {
                    // A failed load only shows the message, which leaves metaSetting null or
                    // DataContext unset for the rest of the page's life.
                    MessageBox.Show(ex.Message);
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// When any tab's header is "Action", the last tab in the menu is removed, which assumes
        /// the Action tab was appended last. The break is required because removing from Items
        /// during the foreach would invalidate the enumerator.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (var item in Utility.MainMenu.Items)
            {
                var header = ((HeaderedItemsControl)item).Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab tab = new RibbonTab();
            tab.Header = "Action";
            tab.Name = "tabAction";
            tab.KeyTip = "Z";

            RibbonGroup grp = new RibbonGroup();
            grp.Header = "Menu";

            RibbonButton btn = new RibbonButton();
            btn.Label = "Save";
            btn.Name = "btnSave";
            btn.KeyTip = "S";
            btn.Click += Save_Click;
            btn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            grp.Items.Add(btn);

            btn = new RibbonButton();
            btn.Label = "Close";
            btn.KeyTip = "C";
            btn.Name = "btnClose";
            btn.Click += Close_Click;
            btn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            grp.Items.Add(btn);

            tab.Items.Add(grp);

            Utility.MainMenu.Items.Add(tab);
            // Selects the newly added tab so the Save and Close buttons are in view.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Builds the same tab as LoadMenu but with Save disabled, so it can't be clicked again
        /// while a save is in progress.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab tab = new RibbonTab();
            tab.Header = "Action";
            tab.Name = "tabAction";
            tab.KeyTip = "Z";

            RibbonGroup grp = new RibbonGroup();
            grp.Header = "Menu";

            RibbonButton btn = new RibbonButton();
            btn.Label = "Save";
            btn.Name = "btnSave";
            btn.IsEnabled = false;
            btn.Click += Save_Click;
            btn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            grp.Items.Add(btn);

            btn = new RibbonButton();
            btn.Label = "Close";
            btn.Name = "btnClose";
            btn.KeyTip = "C";
            btn.Click += Close_Click;
            btn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            grp.Items.Add(btn);

            tab.Items.Add(grp);

            Utility.MainMenu.Items.Add(tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        #endregion
        #region Events

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus off the current text box pushes its pending binding value into
            // metaSetting before validation reads it.
            MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                RemoveMenu();
                RefreshLoadMenu();

                try
                {
                    if (Validate())
                    {
                        // An Id of 0 means the record has not been stored yet, so true is passed
                        // to save it as new rather than as an update.
                        if (metaSetting.Id == 0)
                        {
                            ApiHelper.SaveMetaSetting(metaSetting, true);
                        }
                        else
                        {
                            ApiHelper.SaveMetaSetting(metaSetting, false);
                        }

                        if (this.MyParent != null)
                            Dynamic.InvokeMemberAction(MyParent, "LoadData");

                        RemoveMenu();
                        OblazoNavigator.GoBack();
                    }
                    else
                    {
                        // Restores the tab with Save enabled after the disabled version shown
                        // during the attempt.
                        RemoveMenu();
                        LoadMenu();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    RemoveMenu();
                    // Rebuilds the menu with Save enabled so the user can retry. A failed
                    // validation rebuilds it the same way in the else branch above.
                    LoadMenu();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private bool Validate()
        {
            // Only DisplayName is required. The light cyan highlight stays until the next key
            // press in a text box, which resets it in Page_PreviewKeyDown.
            if (string.IsNullOrWhiteSpace(metaSetting.DisplayName))
            {
                txtDisplayName.Background = Brushes.LightCyan;
                txtDisplayName.Focus();
                return false;
            }
            return true;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a Button1 result removes the Action tab and navigates back; any other
                // result leaves the page open with its edits.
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

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Builds the Action tab each time the page loads, and RemoveMenu first drops any
                // earlier one.
                LoadMenu();
                MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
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
                // LeftCtrl + S or RightCtrl + S
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) ||
                   (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    // Ctrl+S fires while focus is still in the text box, so its Text binding is
                    // pushed explicitly before saving.
                    TextBox textbox = e.Source as TextBox;
                    if (textbox != null)
                    {
                        var be = textbox.GetBindingExpression(TextBox.TextProperty);
                        be.UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                // This runs for every key, including after Escape or a save, and clears the
                // validation highlight on the text box being typed in.
                TextBox tbx = e.Source as TextBox;
                if (tbx != null)
                {
                    tbx.Background = Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion
        #region TextBox Events

        /// <summary>
        /// These four handlers forward to Utility, so all text boxes on the page share the same key
        /// and focus behavior.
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
