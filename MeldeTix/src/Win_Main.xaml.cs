/*
 * Hosts the main window: at construction it runs initialization through a BackgroundWorker while a
 * welcome dialog is shown modally, then builds a ribbon menu from server-supplied tabs, groups and
 * buttons, filtered by the logged-in user's permission flags and control-room settings. Ribbon
 * clicks go through Button_ItemClick, which navigates to voucher lists, master lists, reports or
 * pages built by reflection, or starts a backup or new-financial-year job. Each job follows one
 * pattern: a BackgroundWorker whose DoWork marshals its whole body back to the UI thread with
 * Dispatcher.Invoke, and a modal preloader that blocks the caller until RunWorkerCompleted closes
 * it. Keyboard chords in PreviewKeyDown switch firms and open reports, and closing the window asks
 * for confirmation and may write an automatic backup first. Shared state lives in static Utility
 * and ApiHelper members, plus the result field and loader windows here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Dynamitey;
using MeldeTix.Models;
using MeldeTix.Views;
using Newtonsoft.Json;
using Image = System.Drawing.Image;

namespace MeldeTix
{
    public partial class Win_Main : Window
    {
        /// <summary>
        /// Holds the last string returned by ApiHelper in the new-financial-year and backup jobs;
        /// EmailBackup_DoWork shows it to the user.
        /// </summary>
        string result;
        /// <summary>
        /// Startup worker only; the closing and menu handlers create their own local workers that
        /// shadow this field.
        /// </summary>
        BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Welcome window shown modally by the constructor and closed by Worker_RunWorkerCompleted
        /// once initialization has run.
        /// </summary>
        Win_Welcome loader = new Win_Welcome();
        /// <summary>
        /// Replaced with a fresh instance each time New Financial Year starts;
        /// NewFY_RunWorkerCompleted closes whichever instance the field holds at that moment.
        /// </summary>
        Win_PreLoader newFYLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// Shared by every backup job, and each job assigns a fresh instance before ShowDialog,
        /// since a WPF window that has been closed cannot be shown again.
        /// </summary>
        Win_PreLoader backupLoader = new Win_PreLoader("Generating Backup");
        /// <summary>
        /// Does no direct setup: it starts the worker and then blocks in the welcome dialog, so by
        /// the time the constructor returns, InitializeComponent and the registration check have
        /// run inside that dialog's message loop.
        /// </summary>
        public Win_Main()
        {
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // The worker is started before ShowDialog; its DoWork waits on Dispatcher.Invoke,
            // which the UI thread can only service once it is pumping messages inside the welcome
            // dialog's nested loop.
            worker.RunWorkerAsync();
            loader.ShowDialog();
        }
        /// <summary>
        /// Raised on the UI thread because the worker was created there; closing the welcome dialog
        /// returns control to the constructor.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Close();
        }

        /// <summary>
        /// The thread-pool thread only waits here: the whole body is dispatched to the UI thread,
        /// because InitializeComponent and every control access must run on the thread that owns
        /// the window.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                try
                {
                    // Named controls such as lblMode and lblVersion exist only after this call, so
                    // every line below depends on it running first.
                    InitializeComponent();
                        Assembly assemb = Assembly.GetExecutingAssembly();
                        System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(assemb.Location);
                        Title = Utility.LName;
                        // Other handlers and pages reach this window's controls through
                        // Utility.mainWindow, so it is set before anything can navigate.
                        Utility.mainWindow = this;
                        // Mode "A" shows Business, "B" shows Personal, and any other value, null
                        // included, shows Mix; the same mapping is repeated after a firm switch.
                        lblMode.Text = Utility.Mode == "A" ? "Business" : Utility.Mode == "B" ? "Personal" : "Mix";
                          Utility.Version = "Software Version " + fvi.FileVersion;
                        lblVersion.Text = Utility.Version;

                        // A result of 0 ends the process at once; any other value lets startup
                        // continue.
                        int val = OblazoCRM.Validate();
                        if (val == 0)
                        {
                            MessageBox.Show("This system is not Registered.");
                            // Environment.Exit ends the process directly, so Window_Closing and
                            // its confirmation never run on this path.
                            Environment.Exit(0);
                        }
                }
                catch (Exception ex)
                {
                    // A failure anywhere above only shows its message; the constructor still
                    // returns with whatever was initialized before the exception.
                    MessageBox.Show(ex.Message);
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Confirms the exit, then decides how to end the process: with no DbKey or no control-room
        /// settings it exits at once; otherwise the "Auto Backup" setting chooses between an
        /// automatic backup ("Yes"), a prompt ("Ask") or none, and Application.Current.Shutdown
        /// follows.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                var result = MessageBox.Show("Do you really want to exit?", "Exiting...", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result == MessageBoxResult.No)
                {
                    // Cancelling keeps the window open; nothing else in this handler runs.
                    e.Cancel = true;
                }
                else
                {
                    // With an empty DbKey the process exits here, skipping both the backup step
                    // and Shutdown.
                    if (string.IsNullOrEmpty(ApiHelper.DbKey))
                    {
                        Environment.Exit(0);
                    }

                    if (Utility.ControlRooms != null)
                    {
                        // Local worker shadowing the startup field; since "Auto Backup" holds one
                        // value, at most one of the two blocks below subscribes and starts it.
                        BackgroundWorker worker = new BackgroundWorker();
                        // If ControlRooms has no "Auto Backup" entry, FirstOrDefault yields null
                        // and the dereference throws, landing in the catch below, which shows the
                        // message and exits.
                        if (Utility.ControlRooms.Where(s => s.Feature == "Auto Backup").FirstOrDefault().SelectedValue == "Yes")
                        {
                            worker.DoWork += AutoBackup_DoWork;
                            worker.RunWorkerCompleted += AutoBackup_RunWorkerCompleted;
                            backupLoader = new Win_PreLoader("Generating Backup");
                            worker.RunWorkerAsync();
                            // ShowDialog blocks until AutoBackup_RunWorkerCompleted closes it. So
                            // Shutdown below runs only after the backup attempt has finished.
                            backupLoader.ShowDialog();
                        }
                        // "Ask" prompts with No as the default button; answering No skips the
                        // backup but still reaches Shutdown.
                        if (Utility.ControlRooms.Where(s => s.Feature == "Auto Backup").FirstOrDefault().SelectedValue == "Ask")
                        {
                            if (MessageBox.Show("Are you sure want to store backup?", "Backup", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                            {
                                worker.DoWork += AutoBackup_DoWork;
                                worker.RunWorkerCompleted += AutoBackup_RunWorkerCompleted;
                                backupLoader = new Win_PreLoader("Generating Backup");
                                worker.RunWorkerAsync();
                                backupLoader.ShowDialog();
                            }
                        }
                        // Reached for every "Auto Backup" value, including values other than "Yes"
                        // and "Ask", which back up nothing.
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        Environment.Exit(0);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception during closing is shown and the process still ends, so the window
                // can never stay open after a failed close.
                MessageBox.Show(ex.Message);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Writes the server backup into a "Backup" folder under the current working directory,
        /// under two rotating names: the last list element plus " M" and the login month, and the
        /// same plus " D" and the login day. For login month 03 and day 15 with last element
        /// "Shop", it writes "Backup\Shop M03.zip" and copies it to "Backup\Shop D15.zip". Both
        /// writes overwrite, so a name keeps at most 12 monthly and 31 daily files.
        /// </summary>
        private void AutoBackup_DoWork(object sender, DoWorkEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                try
                {
                    if (!Directory.Exists("Backup"))
                    {
                        Directory.CreateDirectory("Backup");
                    }

                    // The first element is the base64 archive content and the last is used as the
                    // file-name prefix, matching how the other backup jobs read this list.
                    List<string> backup = ApiHelper.LoadBackup();
                    string zipPath = "Backup\\" + backup.LastOrDefault() + " M" + Utility.ToDate(Utility.LoginDate).ToString("MM")+ ".zip";
                    string zipPath2 = "Backup\\" + backup.LastOrDefault() + " D" + Utility.ToDate(Utility.LoginDate).ToString("dd") + ".zip";
                    // An empty list gives a null first element, and Convert.FromBase64String
                    // throws on null; the catch below shows that message.
                    File.WriteAllBytes(zipPath, Convert.FromBase64String(backup.FirstOrDefault()));
                    File.Copy(zipPath, zipPath2, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }, DispatcherPriority.Background);
        }
        /// <summary>
        /// Closing the loader releases the ShowDialog call in Window_Closing, which then goes on to
        /// Shutdown.
        /// </summary>
        private void AutoBackup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            backupLoader.Close();
        }

        /// <summary>
        /// Preview tunnelling lets these chords run before the focused control sees the key.
        /// Branches are tested in order and the first match wins; the Ctrl+letter report chords
        /// require both Alt keys to be up, so they never clash with the Ctrl+Alt chords.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Only the left Ctrl and left Alt keys count for this toggle.
                if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl)
                    && System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftAlt)
                    && e.Key == System.Windows.Input.Key.P)
                {
                    tabPersonalize.Visibility = tabPersonalize.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.Tab) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.Tab))
                {
                    // Either Ctrl key with Tab opens the firm switcher modally.
                    Win_ChangeFirm win = new Win_ChangeFirm();
                    win.ShowDialog();
                    // Only when Utility.LName differs from the dialog's LastBusinessLogin are the
                    // frame, navigation stack, labels, control-room settings and menu reloaded.
                    if (Utility.LName != win.LastBusinessLogin)
                    {
                        Title = Utility.LName;
                        // Navigating to null empties the frame, so no page from the previous firm
                        // stays visible.
                        Utility.mainWindow.MainFrame.Navigate(null);
                        OblazoNavigator.ClearStack();
                        var mw = Utility.mainWindow;
                        mw.lblMode.Text = Utility.Mode == "A" ? "Business" : Utility.Mode == "B" ? "Personal" : "Mix";
                        mw.lblApiCount.Text = "API Balance:" + OblazoCRM.APIBalanceAsync();
                        // Control-room settings are reloaded before RefreshMenu because its button
                        // filter reads "Receipt/Payment Format" from them.
                        Utility.ControlRooms = ApiHelper.Get<ControlRoom>(new Dictionary<string, string>());
                        RefreshMenu();
                    }
                }
                else if (Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl)
                    && Keyboard.IsKeyDown(System.Windows.Input.Key.LeftAlt)
                    && e.Key == Key.M)
                {
                    // Returning here leaves e.Handled false, so the key still reaches the focused
                    // control when mode changes are not allowed.
                    if (Utility.LoginUser.AllowModeChange == 0)
                    {
                        return;
                    }
                    // Marking the key handled stops it from reaching the focused control.
                    e.Handled = true;
                    Win_Mode win = new Win_Mode();
                    // Shown modelessly, so this handler returns without waiting for the mode
                    // window.
                    win.Show();
                }
                else if (!Keyboard.IsKeyDown(Key.LeftAlt) && !Keyboard.IsKeyDown(Key.RightAlt)
                    && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))  && e.Key == Key.L)
                {
                    // RemoveMenu runs before navigating so the "Action" tab is dropped before the
                    // report page appears.
                    RemoveMenu();
                    e.Handled = true;
                    OblazoNavigator.Navigate(new VOblazoReport("Report Ledger", null, true));
                }
                else if (!Keyboard.IsKeyDown(Key.LeftAlt) && !Keyboard.IsKeyDown(Key.RightAlt) && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && e.Key == Key.I)
                {
                    RemoveMenu();
                    e.Handled = true;

                    OblazoNavigator.Navigate(new VOblazoReport("Report Customer ItemWise", null, true));
                }
                else if (!Keyboard.IsKeyDown(Key.LeftAlt) && !Keyboard.IsKeyDown(Key.RightAlt) && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && e.Key == Key.N)
                {
                    RemoveMenu();
                    e.Handled = true;
                    OblazoNavigator.Navigate(new VOblazoReport("Customer Brokerage", null, true));
                }
                else if (!Keyboard.IsKeyDown(Key.LeftAlt) && !Keyboard.IsKeyDown(Key.RightAlt) && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && e.Key == Key.B)
                {
                    RemoveMenu();
                    e.Handled = true;
                    OblazoNavigator.Navigate(new VOblazoReport("Report Customer Billwise", null, true));
                }
                else if (Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.A)
                {
                    // Ctrl+Alt+A asks for a password; only a match with the value compared below
                    // resaves "MenuTableUpdate" and rebuilds the ribbon from the updated menu
                    // tables.
                    Win_Password win = new Win_Password();
                    win.ShowDialog();
                    if(win.Password == "ADMIN_PASSWORD_PLACEHOLDER")
                    {
                        ApiHelper.ResaveVoucher("MenuTableUpdate");
                        Utility.mainWindow.RefreshMenu();
                        MessageBox.Show("Done");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// After the first render the frame opens the business list; it reaches the frame through
        /// Utility.mainWindow, set during startup.
        /// </summary>
        private void ThemedWindow_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                VBusinessList P = new VBusinessList();
                Utility.mainWindow.MainFrame.Navigate(P);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the master list for the menu-tab table; by the parameter order used in
        /// Button_ItemClick, the arguments are table name, alias, then empty select, display,
        /// search, where, order-by, page name and setting.
        /// </summary>
        private void MenuTab_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VMasterList window = new VMasterList("UIMenuTabs", "MenuTab", "", "", "", "", "", "", "");
                OblazoNavigator.Navigate(window);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same as MenuTab_Click, but for the menu-group table.
        /// </summary>
        private void MenuGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VMasterList window = new VMasterList("UIMenuGroups", "MenuGroup", "", "", "", "", "", "", "");
                OblazoNavigator.Navigate(window);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same as MenuTab_Click, but for the menu-button table.
        /// </summary>
        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VMasterList window = new VMasterList("MenuButtons", "MenuButton", "", "", "", "", "", "", "");
                OblazoNavigator.Navigate(window);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Asks with No as the default, then resaves "AccountBook" on the server; success is
        /// reported only when ResaveVoucher returns without throwing.
        /// </summary>
        private void ReWriteAccountBook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show("Are you sure want to Rewrite AccountBook?", "Resave", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    ApiHelper.ResaveVoucher("AccountBook");
                    MessageBox.Show("Done Successfully");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Rebuilds the ribbon from the server menu tables. Tabs, groups and buttons with Status 1
        /// are kept and ordered by DisplayIndex; a button survives only if the software setting
        /// lists it and no control-room or permission rule hides it. Groups and tabs left empty are
        /// dropped, and some are hidden by header. Any exception stops the rebuild with a message,
        /// keeping the tabs added so far.
        /// </summary>
        public void RefreshMenu()
        {
            try
            {
                // A null LoginUser ends the process, since every permission check below
                // dereferences it.
                if (Utility.LoginUser == null)
                {
                    MessageBox.Show("Wrong Username and Password");
                    Environment.Exit(0);
                }

                MenuList menuList = ApiHelper.LoadMenuList();
                int count = MyMenu.Items.Count;
                // Removes every item but the first: with 4 items the loop runs 3 times, each
                // removing index 1, leaving only item 0.
                for (int i = 1; i < count; i++)
                {
                    MyMenu.Items.RemoveAt(1);
                }

                List<UIMenuTab> uIMenuTabs = menuList.menuTabs.Where(o => o.Status == 1).OrderBy(o => o.DisplayIndex).ToList();

                foreach (UIMenuTab Mytab in uIMenuTabs)
                {
                        RibbonTab myTab = new RibbonTab();
                        myTab.Header = Mytab.Alias;
                        myTab.ToolTip = Mytab.ToolTip;
                        myTab.KeyTip = Mytab.KeyTip;
                        List<UIMenuGroup> menuGroups = menuList.menuGroups.Where(o => o.Status == 1 && o.UiMenuTabId == Mytab.Id).OrderBy(o => o.DisplayIndex).ToList();
                        foreach (UIMenuGroup MyGroup in menuGroups)
                        {

                            RibbonGroup myRibbonGroup = new RibbonGroup();
                            myRibbonGroup.Header = MyGroup.Alias;
                            myRibbonGroup.ToolTip = MyGroup.ToolTip;
                            myRibbonGroup.KeyTip = MyGroup.KeyTip;
                            List<MenuButton> menuButtons = menuList.menuButtons.Where(o => o.Status == 1 && o.UiMenuGroupId == MyGroup.Id).OrderBy(o => o.DisplayIndex).ToList();
                            foreach (MenuButton MyButton in menuButtons)
                            {
                            // Membership is a substring test for the Id followed by a semicolon;
                            // an empty or null SoftwareSetting hides every button.
                            if (string.IsNullOrEmpty(Utility.myToken.SoftwareSetting) || !Utility.myToken.SoftwareSetting.Contains(MyButton.Id + ";"))
                            {
                                continue;
                            }

                           
                            // When the API URL contains either host string tested here, button
                            // MHO82 is skipped.
                            if (ApiHelper.Url.Contains("meldetix.example") || ApiHelper.Url.Contains("203.0.113.57"))
                                {
                                    if (MyButton.Id == "MHO82")
                                    {
                                        continue;
                                    }
                                }
                                // A missing "Receipt/Payment Format" entry, or a null
                                // ControlRooms, throws here and ends the rebuild through the outer
                                // catch.
                                if (Utility.ControlRooms.Where(o => o.Feature == "Receipt/Payment Format").FirstOrDefault().SelectedValue == "Standard" && (MyButton.Id == "MHO137" || MyButton.Id == "MHO138" || MyButton.Id == "MHO139"))
                                {
                                    continue;
                                }

                                // "Standard" and "BillByBill" hide different sets, so at most one
                                // of these two rules applies to a given setting.
                                if (Utility.ControlRooms.Where(o => o.Feature == "Receipt/Payment Format").FirstOrDefault().SelectedValue == "BillByBill" && (MyButton.Id == "MHO21" || MyButton.Id == "MHO20" || MyButton.Id == "MHO25"))
                                {
                                    continue;
                                }
                                // Each rule below hides its listed Ids when the user's flag is 0.
                                // A button is hidden if any one rule matches, and some Ids appear
                                // under several flags: MHO17 under LedgerMaster and Charges, and
                                // MHO35 and MHO44 under their history flag and OtherReport.
                                if (Utility.LoginUser.LedgerMaster == 0 && (MyButton.Id == "MHO1" || MyButton.Id == "MHO64" || MyButton.Id == "MHO2" || MyButton.Id == "MHO3" || MyButton.Id == "MHO4" || MyButton.Id == "MHO17" || MyButton.Id == "MHO92"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.ItemMaster == 0 && (MyButton.Id == "MHO10" || MyButton.Id == "MHO53" || MyButton.Id == "MHO65" || MyButton.Id == "MHO13" || MyButton.Id == "MHO14" || MyButton.Id == "MHO15" || MyButton.Id == "MHO16"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.Sales == 0 && (MyButton.Id == "MHO19" || MyButton.Id == "MHO23" || MyButton.Id == "MHO60"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.Purchase == 0 && (MyButton.Id == "MHO18" || MyButton.Id == "MHO22" || MyButton.Id == "MHO59"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.AllowCreditNoteSimple == 0 && (MyButton.Id == "MHO67"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.AllowDebitNoteSimple == 0 && (MyButton.Id == "MHO66"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.Receipt == 0 && (MyButton.Id == "MHO21"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.Payment == 0 && (MyButton.Id == "MHO20"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.JournalVoucher == 0 && (MyButton.Id == "MHO25"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.Contra == 0 && (MyButton.Id == "MHO24"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.StockJournal == 0 && (MyButton.Id == "MHO26"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.OtherVoucher == 0 && (MyButton.Id == "MHO27" || MyButton.Id == "MHO56" || MyButton.Id == "MHO57" || MyButton.Id == "MHO72"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.BulkUpdate == 0 && (MyButton.Id == "MHO47" || MyButton.Id == "MHO48" || MyButton.Id == "MHO91"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.Backup == 0 && (MyButton.Id == "MHO73" || MyButton.Id == "MHO82" || MyButton.Id == "MHO83"))
                                {
                                    continue;
                                }

                                if (Utility.LoginUser.CustomerHistory == 0 && (MyButton.Id == "MHO34" || MyButton.Id == "MHO103" || MyButton.Id == "MHO44"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.SupplierHistory == 0 && (MyButton.Id == "MHO58" || MyButton.Id == "MHO118" || MyButton.Id == "MHO35"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.AgentReport == 0 && (MyButton.Id == "MHO80" || MyButton.Id == "MHO87"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.OutstandingReport == 0 && (MyButton.Id == "MHO88" || MyButton.Id == "MHO106"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.OtherReport == 0 && (MyButton.Id == "MHO78" || MyButton.Id == "MHO102" || MyButton.Id == "MHO74" || MyButton.Id == "MHO101" || MyButton.Id == "MHO100" || MyButton.Id == "MHO63" || MyButton.Id == "MHO45" || MyButton.Id == "MHO97" || MyButton.Id == "MHO98" || MyButton.Id == "MHO105" || MyButton.Id == "MHO95" || MyButton.Id == "MHO96" || MyButton.Id == "MHO79" || MyButton.Id == "MHO46" || MyButton.Id == "MHO35" || MyButton.Id == "MHO44" || MyButton.Id == "MHO81" || MyButton.Id == "MHO43" || MyButton.Id == "MHO42" || MyButton.Id == "MHO69" || MyButton.Id == "MHO70" || MyButton.Id == "MHO94" || MyButton.Id == "MHO117" || MyButton.Id == "MHO123"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.Charges == 0 && (MyButton.Id == "MHO17" || MyButton.Id == "MHO89"))
                                {
                                    continue;
                                }
                                if (Utility.LoginUser.PartyRate == 0 && (MyButton.Id == "MHO61"))
                                {
                                    continue;
                                }
                                // WPF requires Name to be a valid identifier; setting anything
                                // else throws and ends the rebuild through the outer catch.
                                RibbonButton myRibbonButton = new RibbonButton();
                                myRibbonButton.Label = MyButton.Alias;
                                myRibbonButton.Name = MyButton.Name;
                                myRibbonButton.ToolTip = MyButton.ToolTip;
                                myRibbonButton.KeyTip = MyButton.KeyTip;

                                // "L" sets a large image that falls back to pixels.png if loading
                                // fails; "S" sets a small image with no such fallback; any other
                                // Size leaves the button without an image.
                                if (MyButton.Size == "L")
                                {
                                    if (!string.IsNullOrEmpty(MyButton.Image))
                                    {
                                        try
                                        {
                                            myRibbonButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/" + MyButton.Image));
                                        }
                                        catch
                                        {
                                            myRibbonButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/pixels.png"));
                                        }
                                    }
                                    else
                                    {
                                        myRibbonButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/pixels.png"));
                                    }
                                }
                                else if (MyButton.Size == "S")
                                {
                                    if (!string.IsNullOrEmpty(MyButton.Image))
                                    {
                                        myRibbonButton.SmallImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/" + MyButton.Image));
                                    }
                                    else
                                    {
                                        myRibbonButton.SmallImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/pixels.png"));
                                    }
                                }
                                // The lambda captures MyButton, and a foreach variable is fresh on
                                // each iteration, so each button passes its own row's fields.
                                myRibbonButton.Click += (sender, e) =>
                                {
                                    Button_ItemClick(sender, e, MyButton.Nature, MyButton.TableName, MyButton.Alias, MyButton.SelectClause, MyButton.DisplayClause, MyButton.SearchClause, MyButton.WhereClause, MyButton.OrderByClause, MyButton.PageName, MyButton.Setting);
                                };
                                myRibbonGroup.Items.Add(myRibbonButton);

                            }
                            // Groups whose buttons were all filtered out are not added.
                            if (myRibbonGroup.Items.Count == 0)
                            {
                                continue;
                            }
                            // These header rules compare the displayed Alias exactly, case
                            // included, and run only after the group's buttons are built.
                            if (Utility.LoginUser.AccountReport == 0 && myRibbonGroup.Header.ToString() == "Financial Accounting")
                        {
                            continue;
                        }
                        if (Utility.LoginUser.StockReport == 0 && myRibbonGroup.Header.ToString() == "Stock")
                        {
                            continue;
                        }
                        if (Utility.LoginUser.GSTReport == 0 && myRibbonGroup.Header.ToString() == "GST")
                        {
                            continue;
                        }

                        myTab.Items.Add(myRibbonGroup);

                        }
                        // A tab is added only if at least one group survived; the "Administrator"
                        // tab is also hidden when AdministrativeTool is 0.
                        if (myTab.Items.Count == 0)
                        {
                            continue;
                        }
                        if (Utility.LoginUser.AdministrativeTool == 0 && Mytab.Alias == "Administrator")
                        {
                            continue;
                        }
                        MyMenu.Items.Add(myTab);
                        // Assigned only when a tab is added; if no tab survives, Utility.MainMenu
                        // keeps its earlier value, and RemoveMenu reads it.
                        Utility.MainMenu = MyMenu;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Scans the ribbon tabs; if any header is "Action", the last tab is removed. The break is
        /// required because changing Items during the foreach would make the next iteration throw.
        /// A null Utility.MainMenu throws, so callers wrap this in try/catch.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (var item in Utility.MainMenu.Items)
            {
                string name = ((RibbonTab)item).Header.ToString();
                if(name == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count-1);
                    break;
                }
            }
        }
        /// <summary>
        /// Dispatches on the button's nature: "Transaction" opens a voucher list, "Master" a master
        /// list with the setting, "Report" a report titled by the alias, and "Utility" picks a job
        /// or page by alias or page name. Any other nature does nothing.
        /// </summary>
        private void Button_ItemClick(object sender, RoutedEventArgs e, string nature, string tableName, string alias, string selectClause, string displayClause, string searchClause, string whereClause, string orderByClause, string pageName,string setting)
        {
            try
            {
                if (nature == "Transaction")
                {
                    // The list page is built before RemoveMenu, so a constructor failure leaves
                    // the ribbon unchanged.
                    VVoucherList VL = new VVoucherList(tableName, alias, selectClause, displayClause, searchClause, whereClause, orderByClause, pageName);
                    RemoveMenu();
                    OblazoNavigator.Navigate(VL);
                }
                else if (nature == "Master")
                {
                    VMasterList VL = new VMasterList(tableName, alias, selectClause, displayClause, searchClause, whereClause, orderByClause, pageName,setting);
                    RemoveMenu();
                    OblazoNavigator.Navigate(VL);
                }
                else if (nature == "Report")
                {
                    RemoveMenu();
                    OblazoNavigator.Navigate(new VOblazoReport(alias, null, true));
                }
                else if (nature == "Utility")
                {
                    if (alias == "Backup")
                    {
                        // Local worker; ShowDialog below blocks this click handler until
                        // Backup_RunWorkerCompleted closes the loader.
                        BackgroundWorker worker = new BackgroundWorker();
                        worker.DoWork += Backup_DoWork;
                        worker.RunWorkerCompleted += Backup_RunWorkerCompleted;
                        backupLoader = new Win_PreLoader("Generating Backup");
                        worker.RunWorkerAsync();

                        backupLoader.ShowDialog();
                    }
                    else if (alias == "Email Backup")
                    {
                        BackgroundWorker worker = new BackgroundWorker();
                        worker.DoWork += EmailBackup_DoWork;
                        worker.RunWorkerCompleted += EmailBackup_RunWorkerCompleted;
                        backupLoader = new Win_PreLoader("Generating Backup");
                        worker.RunWorkerAsync();

                        backupLoader.ShowDialog();
                    }
                    else if (alias == "Cloud Backup")
                    {
                        BackgroundWorker worker = new BackgroundWorker();
                        worker.DoWork += CloudBackup_DoWork;
                        worker.RunWorkerCompleted += CloudBackup_RunWorkerCompleted;
                        backupLoader = new Win_PreLoader("Generating Backup");
                        worker.RunWorkerAsync();

                        backupLoader.ShowDialog();
                    }
                    else if (alias == "New Financial Year")
                    {
                        BackgroundWorker worker = new BackgroundWorker();
                        worker.DoWork += NewFY_DoWork;
                        worker.RunWorkerCompleted += NewFY_RunWorkerCompleted;
                        // Uses its own loader field, so NewFY_RunWorkerCompleted closes the right
                        // window.
                        newFYLoader = new Win_PreLoader("Loading...");
                        worker.RunWorkerAsync();
                        newFYLoader.ShowDialog();
                    }
                    else
                    {
                        RemoveMenu();
                        // This maps a page name of the form "Pag_X" to the type MeldeTix.Views.VX
                        // and builds it with a parameterless constructor. The name must match an
                        // existing view type.
                        dynamic page = Dynamic.InvokeConstructor(Type.GetType("MeldeTix.Views." + pageName.Replace("Pag_", "V")));
                        // Type.GetType with only a namespace-qualified name searches the executing
                        // assembly and mscorlib; an unmatched name yields a null type, and a null
                        // pageName makes Replace throw into the catch below.
                        OblazoNavigator.Navigate(page);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Closing this loader releases the ShowDialog in Button_ItemClick.
        /// </summary>
        private void NewFY_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            newFYLoader.Close();
        }

        /// <summary>
        /// Asks the server to open a new financial year from the current backup. The base64 reply
        /// is decoded to UTF-8 text of the form "name:key", and the new firm is added to Firm.txt
        /// in the working directory. The firm switcher then opens, and if the user moves to another
        /// firm, the window resets as for Ctrl+Tab. All of it runs on the UI thread while the
        /// loader is modal.
        /// </summary>
        private void NewFY_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        List<string> backup = ApiHelper.LoadBackup();
                        result = ApiHelper.NewFY(backup);
                        byte[] rep = Convert.FromBase64String(result);
                        string data = System.Text.Encoding.UTF8.GetString(rep);
                        var firmFile = JsonConvert.DeserializeObject<List<FirmFile>>(File.ReadAllText("Firm.txt"));
                        string json = File.ReadAllText("Firm.txt");
                        // An empty part before the first colon means nothing is added and no
                        // switcher is shown.
                        if (!string.IsNullOrEmpty(data.Split(':')[0]))
                        {
                            // Integer division by 10000 drops the four MMdd digits of a yyyyMMdd
                            // value, leaving the year, and 1 is added: start year Y and end year
                            // Y+1 give "name Y+1-Y+2".
                            string businessName = data.Split(':')[0] + " " + (Utility.StartDate / 10000 + 1) + "-" + (Utility.EndDate / 10000 + 1);
                            // The duplicate check ignores case; an existing entry is left as it
                            // is.
                            if (firmFile.Where(o => o.BusinessName.ToLower() == businessName.ToLower()).Count() == 0)
                            {
                                FirmFile d = new FirmFile();
                                d.BusinessName = businessName;
                                // The key is the text after the first colon; a reply with no colon
                                // makes index 1 throw, which the inner catch reports.
                                d.DbKey = data.Split(':')[1];
                                // The new firm reuses the current firm's URL.
                                d.Url = Utility.firm.Url;
                                firmFile.Add(d);
                            }

                            string jsonString = JsonConvert.SerializeObject(firmFile, Formatting.Indented);
                            // Firm.txt is rewritten, indented, even when no entry was added.
                            File.WriteAllText("Firm.txt", jsonString);

                            MessageBox.Show("Created Successfully");
                            Win_ChangeFirm win = new Win_ChangeFirm();
                            win.ShowDialog();
                            if (Utility.LName != win.LastBusinessLogin)
                            {
                                Title = Utility.LName;
                                Utility.mainWindow.MainFrame.Navigate(null);
                                OblazoNavigator.ClearStack();
                                var mw = Utility.mainWindow;
                                mw.lblMode.Text = Utility.Mode == "A" ? "Business" : Utility.Mode == "B" ? "Personal" : "Mix";
                                mw.lblApiCount.Text = "API Balance:" + OblazoCRM.APIBalanceAsync();
                                Utility.ControlRooms = ApiHelper.Get<ControlRoom>(new Dictionary<string, string>());
                                RefreshMenu();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }, DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Backup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            backupLoader.Close();
        }

        /// <summary>
        /// Lets the user pick a file name, then writes the decoded first element of LoadBackup
        /// there. Cancelling the dialog returns false, so nothing is fetched or written.
        /// </summary>
        private void Backup_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                        // The default name is built from the login date, formatted as "Backup dd
                        // MMM yyyy HHmmss.zip".
                        saveFileDialog.FileName = "Backup " + Utility.ToDate(Utility.LoginDate).ToString("dd MMM yyyy HHmmss") + ".zip";
                        // The filter label says zip, but the pattern matches every file.
                        saveFileDialog.Filter = "Zip files (*.zip)|*.*";
                        if (saveFileDialog.ShowDialog().Value)
                        {

                            List<string> backup = ApiHelper.LoadBackup();
                            string backupData = backup.FirstOrDefault();

                            File.WriteAllBytes(saveFileDialog.FileName, Convert.FromBase64String(backupData));
                            MessageBox.Show("Backup done.");
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }, DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void CloudBackup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            backupLoader.Close();
        }

        /// <summary>
        /// Hands the backup list to the server with mode 0 and an empty address; the fixed message
        /// appears whenever SaveBackup returns without throwing, and its reply is only kept in
        /// result.
        /// </summary>
        private void CloudBackup_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    try
                    {

                        List<string> backup = ApiHelper.LoadBackup();
                        result = ApiHelper.SaveBackup(backup, 0, "");



                        MessageBox.Show("Cloud Backup Done");

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }, DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void EmailBackup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            backupLoader.Close();
        }

        /// <summary>
        /// Sends the backup by mode 1 to Utility.BranchEmail and shows the server's reply; a blank
        /// address shows a prompt instead of calling SaveBackup.
        /// </summary>
        private void EmailBackup_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    try
                    {

                        List<string> backup = ApiHelper.LoadBackup();
                        if(string.IsNullOrWhiteSpace(Utility.BranchEmail))
                        {
                            result = "Please update your Email Address.";
                        }
                        else
                        {
                            result = ApiHelper.SaveBackup(backup, 1, Utility.BranchEmail);
                        }
                        
                        MessageBox.Show(result);

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }, DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Opens a date picker at the current login date and clamps the choice into the range from
        /// StartDate to EndDate. All three are yyyyMMdd integers, and fixed-width digits keep
        /// numeric order equal to calendar order, so a date after EndDate becomes EndDate and one
        /// before StartDate becomes StartDate.
        /// </summary>
        private void lblLoginDate_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                
                Win_LoginDate win = new Win_LoginDate(Utility.ToDate( Utility.LoginDate));
                win.ShowDialog();
                int LoginDate = int.Parse(win.LoginDate.ToString("yyyyMMdd"));
                if (LoginDate > Utility.EndDate)
                {
                    Utility.LoginDate = Utility.EndDate;
                }
                else if (LoginDate < Utility.StartDate)
                {
                    Utility.LoginDate = Utility.StartDate;
                }
                else
                {
                    Utility.LoginDate = LoginDate; 
                }
                lblLoginDate.Text = "LoginDate: " + Utility.ToDate(Utility.LoginDate).ToString("dd-MMM-yyyy");
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reloads control-room settings only; the ribbon is not rebuilt, so format-based button
        /// rules change only at the next RefreshMenu.
        /// </summary>
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Utility.ControlRooms = ApiHelper.Get<ControlRoom>(new Dictionary<string, string>());
                MessageBox.Show("Done Successfully !");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the master list for meta settings, with the same empty clause arguments as the
        /// menu-table handlers.
        /// </summary>
        private void MetaSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VMasterList window = new VMasterList("MetaSettings", "MetaSetting", "", "", "", "", "", "","");
                OblazoNavigator.Navigate(window);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sends the query typed in the dialog to the server and shows its reply; an empty or null
        /// query is not sent.
        /// </summary>
        private void ExecuteQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Win_ExecuteQuery win = new Win_ExecuteQuery();
                win.ShowDialog();
                if (!string.IsNullOrEmpty(win.Query))
                {
                    MessageBox.Show(ApiHelper.LoadExecuteQuery(win.Query));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Fetches the AMC document as bytes, writes it to a "Temp" folder under the working
        /// directory with a time-stamped name, and passes its full path to Process.Start.
        /// </summary>
        private void lblLicenceUptoDate_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                byte[] pdfBytes = ApiHelper.AMC();
                if (!Directory.Exists("Temp"))
                {
                    Directory.CreateDirectory("Temp");
                }
                // HHmmssffff adds ten-thousandths of a second, so a run at 14:05:09.1234 gives
                // "AMC1405091234.pdf" and repeated clicks get distinct names.
                string temp = "Temp\\AMC" + DateTime.Now.ToString("HHmmssffff") + ".pdf";
                File.WriteAllBytes(temp, pdfBytes);
                // The path passed on is built from the executable's directory plus the relative
                // name written above.
                System.Diagnostics.Process.Start(Directory.GetParent(Assembly.GetExecutingAssembly().Location)?.ToString() + "\\" + temp);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
