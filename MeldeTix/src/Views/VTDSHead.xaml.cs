/*
 * A WPF page that creates or edits one TDSHead record: a blank record when no id is given,
 * otherwise one fetched by id. The constructor starts a BackgroundWorker whose DoWork hands
 * everything back to the UI thread to build the controls, fetch the menu list and the record, and
 * bind the record as DataContext, while a modal preloader waits until the worker completes. On
 * load the page adds an "Action" ribbon tab with Save and Close to the shared main menu and fills
 * the ledger picker. Every path that leaves the page removes that tab before navigating away, and
 * a successful save also asks the parent page to reload.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Dynamitey;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Windows.Threading;
using Point = System.Drawing.Point;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VTDSHead.xaml
    /// </summary>
    public partial class VTDSHead : Page
    {
        #region <Variables>
        /// <summary>
        /// Record bound as the page's DataContext; it stays null until DoWork assigns it, and its
        /// Id decides between insert and update.
        /// </summary>
        TDSHead tDSHead;
        /// <summary>
        /// Optional caller page; when set, it receives a dynamic LoadData call after a successful
        /// save.
        /// </summary>
        Page MyParent;
        /// <summary>
        /// Replaced by the ledger-page setting from menuList when the create or alter buttons open
        /// VLedger.
        /// </summary>
        string Setting;
        string id;
        List<MenuButton> menuList;
        /// <summary>
        /// Created with the page, shown modally by the constructor and closed once the worker
        /// completes.
        /// </summary>
        Win_PreLoader preLoader = new Win_PreLoader("Loading...");
        #endregion

        #region <<Constructor Code>>
        public VTDSHead(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.id = id;
            this.Setting = Setting;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            // ShowDialog runs a nested message loop, so the work DoWork queues on the Dispatcher
            // runs while the dialog is open, and the constructor does not return until the
            // preloader is closed.
            preLoader.ShowDialog();
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, so closing the preloader
        /// here is what releases the constructor's ShowDialog.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            preLoader.Close();
        }
        #endregion

        /// <summary>
        /// Calls RemoveMenu first so that repeated loads replace the Action tab instead of stacking
        /// a second one.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab tabAction = new RibbonTab()
            {
                Header = "Action",
                Name = "tabAction",
                KeyTip = "Z"
            };

            RibbonGroup grpMenu = new RibbonGroup()
            {
                Header = "Menu"
            };

            RibbonButton btnSave = new RibbonButton()
            {
                Label = "Save",
                Name = "btnSave",
                KeyTip = "S"
            };
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            grpMenu.Items.Add(btnSave);

            // The btnSave variable is reused for the Close button; the Save button is already in
            // the group.
            btnSave = new RibbonButton()
            {
                Label = "Close",
                Name = "btnClose",
                KeyTip = "C"
            };

            btnSave.Click += Close_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            grpMenu.Items.Add(btnSave);

            tabAction.Items.Add(grpMenu);
            Utility.MainMenu.Items.Add(tabAction);
            // The new tab is always appended, so Count - 1 selects it and brings it to the front.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Same tab as LoadMenu, but with Save disabled and no KeyTip; Save_Click swaps it in while
        /// the record is being sent.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab tabAction = new RibbonTab()
            {
                Header = "Action",
                Name = "tabAction",
                KeyTip = "Z"
            };

            RibbonGroup grpMenu = new RibbonGroup()
            {
                Header = "Menu"
            };

            RibbonButton btnSave = new RibbonButton()
            {
                Label = "Save",
                Name = "btnSave",
                IsEnabled = false
            };
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            grpMenu.Items.Add(btnSave);

            btnSave = new RibbonButton()
            {
                Label = "Close",
                Name = "btnClose",
                KeyTip = "C"
            };

            btnSave.Click += Close_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            grpMenu.Items.Add(btnSave);

            tabAction.Items.Add(grpMenu);
            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Matches the tab by its "Action" header but removes the last tab, which holds because
        /// LoadMenu always appends the Action tab at the end.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (RibbonTab ribbonTab in Utility.MainMenu.Items)
            {
                string Header = ribbonTab.Header.ToString();
                if (Header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    // Leaving the loop right after the removal means the foreach never advances
                    // over the changed collection.
                    break;
                }
            }
        }


        #region <Methods>
        /// <summary>
        /// Runs on a pool thread, but all of its work is marshalled to the UI thread at Background
        /// priority, because the controls and InitializeComponent belong to that thread.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {

            Dispatcher.Invoke(() =>
            {
                try
                {
                    InitializeComponent();
                    // Fetches only the Id, PageName and Setting fields of every menu entry; the
                    // create and alter handlers use them to find the ledger page's setting.
                    menuList = ApiHelper.Get<MenuButton>(new Dictionary<string, string>
                    {
                        {"select", "Id,PageName,Setting" }
                    });
                    cmbLedgerTo.DisplayMemberPath = "Name,!Alias,!Address1,!Address2,City,!GSTIN,>Balance=BalanceV,!Code";

                    // A null, empty or whitespace id yields a new blank record; otherwise the
                    // stored record is loaded by id.
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        tDSHead = new TDSHead();
                    }
                    else
                    {
                        tDSHead = ApiHelper.Get<TDSHead>(id, "N", "");
                    }

                    DataContext = tDSHead;

                }
                catch (Exception ex)
                {
                    // Errors are shown and swallowed here, so tDSHead can still be null when the
                    // page loads.
                    MessageBox.Show(ex.Message);
                }
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Escape goes through the Quit confirmation in Close_Click, and Ctrl+S triggers a save
        /// from the keyboard.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                TextBox textBox;
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    textBox = e.Source as TextBox;
                    if (textBox != null)
                    {
                        // A TextBox Text binding updates its source on lost focus by default, so
                        // without this push the value just typed would not reach tDSHead before
                        // saving.
                        textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                // Any key pressed in a text box clears the LightCyan highlight that Validate sets.
                textBox = e.Source as TextBox;
                if (textBox != null)
                {
                    textBox.Background = Brushes.White;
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
                List<Ledger> Customers = ApiHelper.LoadLedgerVM("", "1");
                cmbLedgerTo.ItemsSource = Customers;

                // A non-empty Id marks a stored record, so its ledger is preselected; a new record
                // leaves the picker empty.
                if (!string.IsNullOrEmpty(tDSHead.Id))
                {
                    cmbLedgerTo.SelectedValue = tDSHead.Ledger_Id;
                    cmbLedgerTo.ShowSelection();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus away makes the focused field commit its binding when Save is clicked
            // from the ribbon.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                try
                {
                    if (Validate())
                    {
                        RefreshLoadMenu();
                        // A blank Id sends the record as new (true); otherwise it is sent as an
                        // update (false).
                        if (string.IsNullOrWhiteSpace(tDSHead.Id))
                        {
                            ApiHelper.SaveTDSHead(tDSHead, true);
                        }
                        else
                        {
                            ApiHelper.SaveTDSHead(tDSHead, false);
                        }

                        if (MyParent != null)
                        {
                            // Dynamitey resolves LoadData by name at run time and calls it with no
                            // arguments, so the parent page needs a method with that name.
                            Dynamic.InvokeMemberAction(MyParent, "LoadData", new object[] { });
                        }
                        RemoveMenu();
                        OblazoNavigator.GoBack();
                    }
                }
                catch (Exception ex)
                {
                    // On failure the menu is rebuilt with Save enabled again and the page stays
                    // open.
                    MessageBox.Show(ex.Message);
                    RemoveMenu();
                    LoadMenu();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LoadMenu();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The page is left only when the first button ("Yes") is chosen; any other result
                // keeps it open.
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

        /// <summary>
        /// Only Name is required; a blank or whitespace Name is highlighted, focused and stops the
        /// save.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrWhiteSpace(tDSHead.Name))
            {
                txtName.Background = Brushes.LightCyan;
                txtName.Focus();
                return false;
            }
            else
                return true;
        }
        #endregion

        #region <Event Code>
        private void cmbLedgerTo_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Copies the picked ledger's id into the record, then moves the user on to the
                // Name field.
                tDSHead.Ledger_Id = cmbLedgerTo.SelectedValue.ToString();
                cmbLedgerTo.ShowSelection();
                txtName.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedgerTo_CreateClick(object sender, EventArgs e)
        {
            try
            {
                // Finds the menu entry whose PageName, with "Pag_" replaced by "V", equals
                // "VLedger"; a null Setting on that entry becomes "".
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VLedger").FirstOrDefault().Setting ?? "";
                VLedger ledger = new VLedger(Setting);
                RemoveMenu();
                OblazoNavigator.Navigate(ledger);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedgerTo_AlterClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VLedger").FirstOrDefault().Setting ?? "";
                // The selected id is read before the selection is cleared, because the ledger page
                // needs it to open that ledger.
                string LedgerId = cmbLedgerTo.SelectedValue.ToString();
                cmbLedgerTo.SelectedValue = null;
                cmbLedgerTo.ShowSelection();
                VLedger ledger = new VLedger(Setting, LedgerId);
                RemoveMenu();
                OblazoNavigator.Navigate(ledger);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The text-box key and focus handlers below hand their events to the shared Utility
        /// handlers.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        /// <summary>
        /// Reloads the ledger list on every focus, so ledgers created or changed on the ledger page
        /// show up after returning.
        /// </summary>
        private void cmbLedgerTo_GotFocus(object sender, RoutedEventArgs e)
        {
            List<Ledger> Customers = ApiHelper.LoadLedgerVM("", "1");
            cmbLedgerTo.ItemsSource = Customers;
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
        #endregion
    }
}
