/*
 * Shows an editor page for one Business record and, while it is open, an "Action" tab with Save
 * and Close buttons on the shared Utility.MainMenu ribbon. The constructor runs the loading work
 * on a BackgroundWorker, but that work is marshalled back to the UI thread. It loads a new record
 * or fetches an existing one through ApiHelper, binds it as DataContext, and fills the three date
 * boxes by hand. Those boxes convert their text back into integers in their LostFocus handlers, so
 * save, delete and close must first remove the ribbon tab, then refresh the parent page, then
 * navigate back.
 */
namespace MeldeTix.Views
{
    using Dynamitey;
    using MeldeTix.Models;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;
    public partial class VBusiness : Page
    {
        private Business business;
        Page MyParent;
        private int id = 0;
        /// <summary>
        /// The modal "Loading..." window stays open while the page is being built, and
        /// Worker_RunWorkerCompleted closes it.
        /// </summary>
        Win_PreLoader preLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// id 0 means a new record; any other value is fetched from the API. MyParent is the page
        /// whose LoadData is called after a save or delete.
        /// </summary>
        public VBusiness(int id = 0, Page MyParent = null)
        {
            this.id = id;
            this.MyParent = MyParent;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            // ShowDialog blocks the constructor but pumps messages, so the Dispatcher.Invoke
            // queued by Worker_DoWork runs while it waits. The constructor returns only after
            // RunWorkerCompleted closes the dialog, so the page is fully built by the time the
            // caller gets it.
            preLoader.ShowDialog();
        }
        /// <summary>
        /// Builds the "Action" ribbon tab with Save (key tip S) and Close (key tip C), appends it
        /// to the shared main menu and selects it.
        /// </summary>
        public void LoadMenu()
        {
            // Any existing Action tab is cleared first, so calling this again replaces the tab
            // instead of adding a second one.
            this.RemoveMenu();

            System.Windows.Controls.Ribbon.RibbonTab tab = new System.Windows.Controls.Ribbon.RibbonTab();
            tab.Header = "Action";
            tab.Name = "tabAction";
            tab.KeyTip = "Z";

            System.Windows.Controls.Ribbon.RibbonGroup grp1 = new System.Windows.Controls.Ribbon.RibbonGroup();
            grp1.Header = "Menu";

            System.Windows.Controls.Ribbon.RibbonButton btnSave;
            btnSave = new System.Windows.Controls.Ribbon.RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            btnSave.KeyTip = "S";
            btnSave.Click += new RoutedEventHandler(Save_Click);
            btnSave.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Icons/AddMaster.png"));
            grp1.Items.Add(btnSave);

            System.Windows.Controls.Ribbon.RibbonButton btnClose;
            btnClose = new System.Windows.Controls.Ribbon.RibbonButton();
            btnClose.Label = "Close";
            btnClose.Name = "btnClose";
            btnClose.KeyTip = "C";
            btnClose.Click += new RoutedEventHandler(Close_Click);
            btnClose.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Icons/close.png"));
            grp1.Items.Add(btnClose);

            tab.Items.Add(grp1);
            Utility.MainMenu.Items.Add(tab);
            // The new tab is the last item, so Count - 1 selects it.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Builds the same Action tab as LoadMenu. Save_Click calls this before trying to save.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();

            System.Windows.Controls.Ribbon.RibbonTab tab = new System.Windows.Controls.Ribbon.RibbonTab();
            tab.Header = "Action";
            tab.Name = "tabAction";
            tab.KeyTip = "Z";

            System.Windows.Controls.Ribbon.RibbonGroup grp1 = new System.Windows.Controls.Ribbon.RibbonGroup();
            grp1.Header = "Menu";

            System.Windows.Controls.Ribbon.RibbonButton btnSave;
            btnSave = new System.Windows.Controls.Ribbon.RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            btnSave.KeyTip = "S";
            btnSave.Click += new RoutedEventHandler(Save_Click);
            btnSave.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Icons/AddMaster.png"));
            grp1.Items.Add(btnSave);

            System.Windows.Controls.Ribbon.RibbonButton btnClose;
            btnClose = new System.Windows.Controls.Ribbon.RibbonButton();
            btnClose.Label = "Close";
            btnClose.Name = "btnClose";
            btnClose.KeyTip = "C";
            btnClose.Click += new RoutedEventHandler(Close_Click);
            btnClose.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Icons/close.png"));
            grp1.Items.Add(btnClose);

            tab.Items.Add(grp1);
            Utility.MainMenu.Items.Add(tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Scans the shared ribbon for a tab whose header is "Action". If it finds one, it removes
        /// the last item and stops.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (var item in Utility.MainMenu.Items)
            {
                // Every ribbon item is cast to RibbonTab, so any other item type here would throw.
                var tab = (System.Windows.Controls.Ribbon.RibbonTab)item;
                string strHeader = tab.Header.ToString();
                if (strHeader == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    // The break is required, because going on through the foreach after changing
                    // Items would throw.
                    break;
                }

            }
        }
        /// <summary>
        /// This runs whether or not the load succeeded, because Worker_DoWork catches its own
        /// exceptions, so the preloader always closes.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            preLoader.Close();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The background thread only waits here: controls and bindings can be touched only on
            // the UI thread, so the whole load runs through Dispatcher.Invoke.
            this.Dispatcher.Invoke(() =>
           {
               try
               {
                   this.InitializeComponent();
                   if (id == 0)
                   {
                       business = new Business();
                   }
                   else
                   {
                       //Get Data
                       business = ApiHelper.Get<Business>(id);
                       // The date boxes are filled directly rather than through the DataContext
                       // binding. The stored integers go through Utility.ToDate and are shown as
                       // dd-MMM-yyyy.
                       dprStartDate.Text = Utility.ToDate(business.StartDate).ToString("dd-MMM-yyyy");
                       dprEndDate.Text = Utility.ToDate(business.EndDate).ToString("dd-MMM-yyyy");
                       // A set freeze date is an eight-digit yyyyMMdd number. A value of 0 becomes
                       // "0", which has length 1, so the box is cleared instead.
                       if (business.FreezingUpto.ToString().Length == 8)
                       {
                           dprFreezeDate.Text = Utility.ToDate(business.FreezingUpto).ToString("dd-MMM-yyyy");
                       }
                       else
                       {
                           dprFreezeDate.Text = "";
                       }
                   }
                   // The binding is set only after the record is in place. Fields bound in XAML
                   // then display the fetched values, or empty ones for a new record.
                   this.DataContext = business;

               }
               catch (Exception ex)
               {
                   MessageBox.Show(ex.Message);
               }
           });
        }
        /// <summary>
        /// Also reached from Escape with null event args, which this handler does not use.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the first label, "Yes". The menu is removed before navigating back,
                // so the previous page does not inherit this page's Save and Close buttons.
                if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                {
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Reached from the ribbon Save button and from Ctrl+S.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus away commits the control being edited. TextBox bindings update on
            // LostFocus, and the date handlers write StartDate, EndDate and FreezingUpto only when
            // focus leaves their box.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                RemoveMenu();
                RefreshLoadMenu();
                try
                {
                    // Id 0 marks a record not yet stored, so SaveBusiness gets true for an insert
                    // and false for an update of an existing id.
                    if (business.Id == 0)
                        //Save Method
                        ApiHelper.SaveBusiness(business, true);
                    else
                        ApiHelper.SaveBusiness(business, false);
                    RemoveMenu();
                    LoadMenu();
                    if (MyParent != null)
                    {
                        // Dynamitey calls a member named LoadData on the parent by name at run
                        // time, so the parent can be any page type that has that method.
                        Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    }
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
                catch (Exception x)
                {
                    MessageBox.Show(x.Message);
                    // If the save fails, the page stays open with its Action tab rebuilt, so the
                    // user can correct the data and try again.
                    RemoveMenu();
                    LoadMenu();
                }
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
                if (e.Key == Key.Escape)
                    Close_Click(sender, null);
                // Ctrl+S is accepted with either Ctrl key.
                if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    System.Windows.Controls.TextBox txtbox = e.Source as System.Windows.Controls.TextBox;
                    if (txtbox != null)
                    {
                        // The focused TextBox has not lost focus yet, so its LostFocus binding
                        // would not have pushed the text. UpdateSource copies it into business
                        // before the save.
                        BindingExpression be = txtbox.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);
                        if (be != null)
                            be.UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, null);
                    e.Handled = true;
                }
                if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // The dialog defaults to No, so pressing Enter by accident does not delete.
                    MessageBoxResult result = MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                    if (result == MessageBoxResult.Yes)
                    {
                        // Deletes by the loaded record's Id. For an unsaved record this Id is 0.
                        var Id = business.Id;
                        try
                        {
                            ApiHelper.Delete<Business>(Id);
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
                var textBox = e.Source as System.Windows.Controls.TextBox;
                if (textBox != null)
                {
                    // Any key pressed in a TextBox resets its background to white.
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
                // The Action tab is added on load rather than in the constructor, so it appears
                // when the page is actually shown.
                this.LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            MeldeTix.Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            MeldeTix.Utility.Key_Up(sender, e);
        }

        /// <summary>
        /// Selecting all text on focus means that typing replaces the whole value instead of
        /// inserting into it.
        /// </summary>
        private void PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            System.Windows.Controls.TextBox txt = e.Source as System.Windows.Controls.TextBox;
            if (txt != null)
            {
                txt.SelectAll();
            }
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            MeldeTix.Utility.LostFocus(sender, e);
        }
        /// <summary>
        /// Normalises typed text through Utility.ToDate, shows it as dd-MMM-yyyy and stores it in
        /// StartDate as an integer in yyyyMMdd form.
        /// </summary>
        private void dprStartDate_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
            // Empty text leaves the stored StartDate unchanged rather than clearing it.
            if (!string.IsNullOrEmpty(dprStartDate.Text))
            {
                DateTime asOnDate = Utility.ToDate(dprStartDate.Text);
                dprStartDate.Text = asOnDate.ToString("dd-MMM-yyyy");
                // The displayed text is parsed again and formatted as yyyyMMdd, so the stored
                // integer always has the eight-digit form that Worker_DoWork expects.
                business.StartDate = int.Parse(DateTime.Parse(dprStartDate.Text).ToString("yyyyMMdd"));
            }
            // Focus is forced on to the end date, so the date boxes are filled in a fixed order.
            dprEndDate.Focus();
        }
        private void dprEndDate_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
            if (!string.IsNullOrEmpty(dprEndDate.Text))
            {
                DateTime asOnDate = Utility.ToDate(dprEndDate.Text);
                dprEndDate.Text = asOnDate.ToString("dd-MMM-yyyy");
                business.EndDate = int.Parse(DateTime.Parse(dprEndDate.Text).ToString("yyyyMMdd"));
            }
            // After the end date, focus moves to the name box.
            txtName.Focus();
        }
        /// <summary>
        /// Works like the start date handler for FreezingUpto, except that it does not move focus
        /// afterwards.
        /// </summary>
        private void dprFreezeDate_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
            if (!string.IsNullOrEmpty(dprFreezeDate.Text))
            {
                DateTime asOnDate = Utility.ToDate(dprFreezeDate.Text);
                dprFreezeDate.Text = asOnDate.ToString("dd-MMM-yyyy");
                business.FreezingUpto = int.Parse(DateTime.Parse(dprFreezeDate.Text).ToString("yyyyMMdd"));
            }
        }
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
