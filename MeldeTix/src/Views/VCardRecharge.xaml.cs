/*
 * Runs a card recharge and refund screen. The operator types a card name, the matching ledger's
 * report entries are loaded to show a balance, and a Save or Refund posts a balanced voucher
 * through ApiHelper. The constructor builds the page on the UI thread behind a modal preloader,
 * Page_Loaded adds an Action ribbon tab, and RemoveMenu takes that tab away again. The card lookup
 * in TextBox_KeyDown1 must run first, because it sets the ledger and balance fields that
 * Save_Click and btnRefund_Click read. Close_Click, Save_Click and btnRefund_Click each refresh
 * the parent by calling its LoadData by name and then navigate back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MeldeTix.Models;
using System.Windows.Data;
using Dynamitey;
using FluentValidation.Results;
namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VCardRecharge.xaml
    /// </summary>
    public partial class VCardRecharge : Page
    {
        #region Variables 

        /// <summary>
        /// Modal "Loading..." window, created with the page. The constructor shows it, and
        /// Worker_RunWorkerCompleted closes it.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// Page that opened this one. Close, save and refund call its LoadData method by name
        /// through Dynamitey, so the page only needs a public LoadData; it does not need a shared
        /// type.
        /// </summary>
        private Page MyParent;
        string whereClause = "";
        string Alias = "";
        private string id = "";
        /// <summary>
        /// Card ledger found by the last successful lookup in TextBox_KeyDown1. It stays null until
        /// then, so Save_Click and btnRefund_Click depend on a lookup having run; a null here ends
        /// in their catch blocks.
        /// </summary>
        private Ledger ledger;
        /// <summary>
        /// Voucher narration text, rebuilt on each save or refund from the ledger name, contact
        /// person and contact number.
        /// </summary>
        string narration = "";
        /// <summary>
        /// Sum of the sign-flipped report amounts from the last lookup. btnRefund_Click pays back
        /// this value plus the deposit.
        /// </summary>
        decimal balance = 0;
        #endregion

        #region Constructor

        /// <summary>
        /// Stores the arguments and then starts a BackgroundWorker. ShowDialog runs a nested
        /// message loop, so the work that DoWork queues back to the dispatcher runs while the
        /// preloader is open. The constructor returns only after the completion handler closes the
        /// dialog.
        /// </summary>
        public VCardRecharge(string id = null, Page MyParent = null, string whereClause = "", string Alias = "")
        {
            this.MyParent = MyParent;
            this.id = id;
            this.whereClause = whereClause;
            this.Alias = Alias;
            var worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        /// <summary>
        /// Raised on the thread that started the worker. Closing the preloader here ends its
        /// ShowDialog, which lets the constructor finish.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Builds the Action ribbon tab with Save and Close buttons and adds it to the shared
        /// Utility.MainMenu. It calls RemoveMenu first, so repeated loads keep a single Action tab.
        /// Selecting the last index makes the new tab the active one.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab Tab = new RibbonTab();
            Tab.Header = "Action";
            Tab.Name = "tabAction";
            Tab.KeyTip = "Z";

            RibbonGroup Menus = new RibbonGroup();
            Menus.Header = "Menu";

            RibbonButton btnSave = new RibbonButton { Label = "Save", Name = "btnSave", KeyTip = "S" };
            btnSave.Click += Save_Click;
            BitmapImage btnSaveImage = new BitmapImage();
            btnSaveImage.BeginInit();
            btnSaveImage.UriSource = new Uri("pack://application:,,,/Icons/AddMaster.png");
            btnSaveImage.EndInit();
            btnSave.LargeImageSource = btnSaveImage;
            Menus.Items.Add(btnSave);

            RibbonButton btnClose = new RibbonButton { Label = "Close", Name = "btnClose", KeyTip = "C" };
            btnClose.Click += Close_Click;
            BitmapImage btnCloseImage = new BitmapImage();
            btnCloseImage.BeginInit();
            btnCloseImage.UriSource = new Uri("pack://application:,,,/Icons/close.png");
            btnCloseImage.EndInit();
            btnClose.LargeImageSource = btnCloseImage;
            Menus.Items.Add(btnClose);

            Tab.Items.Add(Menus);

            Utility.MainMenu.Items.Add(Tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Same tab as LoadMenu except that Save is disabled. Save_Click calls it after validation
        /// passes, so the Save button cannot be pressed again while that save runs.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab Tab = new RibbonTab();
            Tab.Header = "Action";
            Tab.Name = "tabAction";
            Tab.KeyTip = "Z";

            RibbonGroup Menus = new RibbonGroup();
            Menus.Header = "Menu";


            RibbonButton btnSave = new RibbonButton { Label = "Save", Name = "btnSave", KeyTip = "S" };
            btnSave.Click += Save_Click;

            btnSave.IsEnabled = false;
            BitmapImage btnSaveImage = new BitmapImage();
            btnSaveImage.BeginInit();
            btnSaveImage.UriSource = new Uri("pack://application:,,,/Icons/AddMaster.png");
            btnSaveImage.EndInit();
            btnSave.LargeImageSource = btnSaveImage;
            Menus.Items.Add(btnSave);

            RibbonButton btnClose = new RibbonButton { Label = "Close", Name = "btnClose", KeyTip = "C" };
            btnClose.Click += Close_Click;
            BitmapImage btnCloseImage = new BitmapImage();
            btnCloseImage.BeginInit();
            btnCloseImage.UriSource = new Uri("pack://application:,,,/Icons/close.png");
            btnCloseImage.EndInit();
            btnClose.LargeImageSource = btnCloseImage;
            Menus.Items.Add(btnClose);

            Tab.Items.Add(Menus);

            Utility.MainMenu.Items.Add(Tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Removes the last tab when any tab is headed "Action". It relies on the Action tab being
        /// the last item, as LoadMenu and RefreshLoadMenu add it. The break stops the loop right
        /// after the collection being enumerated has changed.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (RibbonTab Item in Utility.MainMenu.Items)
            {
                string tabname = Item.Header.ToString();
                if (tabname == "Action")
                {
                    int Length = Utility.MainMenu.Items.Count;
                    Utility.MainMenu.Items.RemoveAt(Length - 1);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread but sends all its work straight back to the UI dispatcher at
        /// Background priority, because WPF controls must be created and filled on the thread that
        /// owns them. Errors from InitializeComponent or LoadData are shown in a message box and
        /// are not rethrown.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    InitializeComponent();
                    LoadData();
                }
                catch (Exception Ex)
                {
                    MessageBox.Show(Ex.Message);
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Fills the payment-mode combo from ApiHelper.LoadLedgerVM. Its SelectedValue is later
        /// used as the ledger id of the payment side of each voucher. The time text uses a 24-hour
        /// HH together with the tt AM/PM marker.
        /// </summary>
        public void LoadData()
        {
            this.cmbModOfPayment.ItemsSource = ApiHelper.LoadLedgerVM("MHO15,MHO16", "1");
            txtTimer.Text = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss tt");
        }
        #endregion

        #region Events       

        /// <summary>
        /// Page-wide key handling. Escape either returns from the card details to card entry or
        /// asks to quit. Ctrl+S saves. Any key pressed in a TextBox resets that box's background to
        /// white.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    // A hidden card field means a card is loaded. In that case Escape restores the
                    // card-entry layout, hides the details, grid and refund button, and clears
                    // balance, amount and card number; it does not leave the page.
                    if (lblCard.Visibility == System.Windows.Visibility.Hidden)
                    {
                        lblCard.Visibility = Visibility.Visible;
                        txtCard.Visibility = Visibility.Visible;

                        lblContactNumber.Visibility = System.Windows.Visibility.Hidden;
                        txtContactNumber.Visibility = System.Windows.Visibility.Hidden;
                        lblName.Visibility = System.Windows.Visibility.Hidden;
                        txtName.Visibility = System.Windows.Visibility.Hidden;
                        lblAmount.Visibility = System.Windows.Visibility.Hidden;
                        txtAmount.Visibility = System.Windows.Visibility.Hidden;
                        lblMOP.Visibility = System.Windows.Visibility.Hidden;
                        cmbModOfPayment.Visibility = System.Windows.Visibility.Hidden;
                        MyDataGrid.Visibility = System.Windows.Visibility.Hidden;

                        lblSecurity.Visibility = System.Windows.Visibility.Hidden;
                        txtSecurity.Visibility = System.Windows.Visibility.Hidden;
                        lblRecharge.Visibility = System.Windows.Visibility.Hidden;
                        txtRecharge.Visibility = System.Windows.Visibility.Hidden;
                        btnRefund.Visibility = System.Windows.Visibility.Hidden;

                        txtBalance.Text = "0.00";
                        // With the amount cleared, Validate fails, so a Ctrl+S after Escape posts
                        // nothing until a card is loaded again and an amount is typed.
                        txtAmount.Text = "";
                        txtCardNumber.Text = "";
                        txtCard.Focus();
                    }
                    else
                    {
                        // Nothing is loaded, so Escape acts like the Close button, including its
                        // Yes/No confirmation.
                        Close_Click(sender, new RoutedEventArgs());
                    }
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    // Pushes the focused box's bound text to its source before saving, so a value
                    // typed just before Ctrl+S is not lost to the box's update timing.
                    TextBox textBox1 = e.Source as TextBox;
                    if (textBox1 != null && textBox1.GetBindingExpression(TextBox.TextProperty) != null)
                    {
                        textBox1.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    e.Handled = true;
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                TextBox textBox = e.Source as TextBox;
                if (textBox != null)
                {
                    textBox.Background = Brushes.White;
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation. Only Button1 (the "Yes" label) refreshes the parent, removes the
        /// Action tab and navigates back; any other answer leaves the page as it is.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Utility.Show("Quit ?", "Yes", "No") == Utility.MessageResult.Button1)
                {
                    Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }

        /// <summary>
        /// Adds the Action tab once the page is in the visual tree, then puts keyboard focus on the
        /// first focusable element.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }

        /// <summary>
        /// Records a recharge. It first saves the edited contact details on the card ledger, then
        /// posts one voucher whose lines balance to zero, and then leaves the page. Validate only
        /// checks that a payment mode is chosen and that the amount is non-empty. A non-numeric
        /// amount throws during decimal.Parse and shows the error; by then the ledger may already
        /// be saved and the Save button disabled.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus away first triggers the focused field's lost-focus handling, so its
            // latest text is used below.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                if (Validate())
                {

                    RefreshLoadMenu();

                    ledger.ContactPerson = txtName.Text;
                    ledger.ContactNumber1 = txtContactNumber.Text;
                    ApiHelper.SaveLedger(ledger);

                    Voucher Vouchers = new Voucher();
                    // The current date formatted as yyyyMMdd and parsed as an eight-digit integer,
                    // which is the date form the voucher uses.
                    Vouchers.VoucherDate = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
                    Vouchers.Amount = Math.Round(decimal.Parse(txtAmount.Text), 2);
                    Vouchers.VoucherSeriesId = "MHO8";
                    Vouchers.Other1 = txtName.Text;
                    Vouchers.Other2 = txtContactNumber.Text;
                                        
                    // The name is followed by each non-empty contact part, separated by ", ". A
                    // card named C1 with contact person P and no number gives "C1, P".
                    narration = ledger.Name;

                    if (!String.IsNullOrEmpty(ledger.ContactPerson))
                    {
                        narration = narration + ", " + ledger.ContactPerson;
                    }
                    if (!String.IsNullOrEmpty(ledger.ContactNumber1))
                    {
                        narration = narration + ", " + ledger.ContactNumber1;
                    }
                    Vouchers.Narration = narration;

                    VoucherMeta meta = new VoucherMeta();
                    meta.Serial = 1;
                    meta.Ledger_Id = cmbModOfPayment.SelectedValue.ToString();
                    meta.Remark = "Recharge";
                    meta.Amount = Math.Round(decimal.Parse(txtAmount.Text), 2);
                    Vouchers.Metas.Add(meta);

                    meta = new VoucherMeta();
                    meta.Serial = 2;
                    meta.Ledger_Id = ledger.Id;
                    meta.Remark = "Recharge";
                    meta.Amount = decimal.MinusOne * (Math.Round(decimal.Parse(txtAmount.Text), 2));
                    Vouchers.Metas.Add(meta);

                    // Exact text match against the value the card lookup writes. Only "0.00" skips
                    // the deposit lines.
                    if (txtSecurity.Text != "0.00")
                    {
                        // Deposit lines: +security on the card ledger and −security on ledger
                        // MHO515. For amount 500 and security 100.00, the card's net movement is
                        // −500 + 100 = −400, which matches the 400 shown in txtRecharge.
                        meta = new VoucherMeta();
                        meta.Serial = 3;
                        meta.Ledger_Id = ledger.Id; ;
                        meta.Remark = "Card Security Deduction";
                        meta.Amount = Math.Round(decimal.Parse(txtSecurity.Text), 2);
                        Vouchers.Metas.Add(meta);


                        meta = new VoucherMeta();
                        meta.Serial = 4;
                        meta.Ledger_Id = "MHO515";
                        meta.Remark = "Card Security Deduction";
                        meta.Amount = decimal.MinusOne * (Math.Round(decimal.Parse(txtSecurity.Text), 2));
                        Vouchers.Metas.Add(meta);
                    }

                    Voucher voucher = ApiHelper.SaveVoucher(Vouchers, true);
                    Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Returns false when no payment mode is selected or the amount text is empty, and shows no
        /// message. Numeric format is not checked here; Save_Click's parse handles that.
        /// </summary>
        private Boolean Validate()
        {
            if (cmbModOfPayment.SelectedValue == null)
            {
                return false;
            }
            else if (String.IsNullOrEmpty(txtAmount.Text))
            {
                return false;
            }
            return true;
        }




        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }


        /// <summary>
        /// Puts focus on the amount and selects its text, so the next keystrokes replace the
        /// current value instead of appending to it.
        /// </summary>
        private void cmbModOfPayment_SelectionChanged(object sender, EventArgs e)
        {
            txtAmount.SelectAll();
            txtAmount.Focus();
        }

        /// <summary>
        /// Recomputes the shown recharge on each key release as amount minus security. For example,
        /// 500 with security 100.00 gives 400, and 50 with 100.00 gives −50. Empty text leaves the
        /// previous result in place. Text that does not parse shows an error box on each key.
        /// </summary>
        private void txtAmount_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(txtAmount.Text))
                {
                    decimal recharge = Math.Round(decimal.Parse(txtAmount.Text), 2) - Math.Round(decimal.Parse(txtSecurity.Text), 2);

                    txtRecharge.Text = recharge.Round(2).ToString();
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        /// <summary>
        /// Closes out a card. It pays the lookup balance plus the 100 deposit back through the
        /// selected payment mode, merges the card ledger, clears the ledger's contact details and
        /// leaves the page. It uses the balance field from the lookup, not txtAmount, and it does
        /// not call Validate.
        /// </summary>
        private void btnRefund_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbModOfPayment.SelectedValue == null)
                {
                    MessageBox.Show("Please Select Mode of Payment");
                    cmbModOfPayment.txtSearch.Focus();
                    return;
                }


                // The voucher total is balance + 100. With a balance of 250 it is 350.
                Voucher Vouchers = new Voucher();
                Vouchers.VoucherDate = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
                Vouchers.Amount = balance + 100;
                Vouchers.VoucherSeriesId = "MHO8";
                Vouchers.Other1 = txtName.Text;
                Vouchers.Other2 = txtContactNumber.Text;
                
                narration = ledger.Name;

                if (!String.IsNullOrEmpty(ledger.ContactPerson))
                {
                    narration = narration + ", " + ledger.ContactPerson;
                }
                if (!String.IsNullOrEmpty(ledger.ContactNumber1))
                {
                    narration = narration + ", " + ledger.ContactNumber1;
                }
                Vouchers.Narration = narration;

                VoucherMeta meta = new VoucherMeta();
                meta.Serial = 1;
                meta.Ledger_Id = ledger.Id;
                meta.Remark = "Refund";
                meta.Amount = balance + 100;
                Vouchers.Metas.Add(meta);

                meta = new VoucherMeta();
                meta.Serial = 2;
                meta.Ledger_Id = cmbModOfPayment.SelectedValue.ToString();
                meta.Remark = "Refund";
                meta.Amount = (decimal.MinusOne * (balance + 100));
                Vouchers.Metas.Add(meta);


                meta = new VoucherMeta();
                meta.Serial = 3;
                meta.Ledger_Id = "MHO515";
                meta.Remark = "Card Security Reimbursed";
                meta.Amount = 100;
                Vouchers.Metas.Add(meta);

                meta = new VoucherMeta();
                meta.Serial = 4;
                meta.Ledger_Id = ledger.Id;
                meta.Remark = "Card Security Reimbursed";
                meta.Amount = -100;
                Vouchers.Metas.Add(meta);

                // The voucher is posted before the merge and the ledger save. An exception in
                // those later calls stops the handler after the voucher already exists and keeps
                // the user on the page.
                Voucher voucher = ApiHelper.SaveVoucher(Vouchers, true);

                // merge
                var status = ApiHelper.Merge("Ledger", ledger.Id, "MHO516","Yes");
                // The card ledger is saved with empty contact fields, so the next lookup of this
                // card prefills blank name and number.
                ledger.ContactPerson = "";
                ledger.ContactNumber1 = "";
                ApiHelper.SaveLedger(ledger);
                Dynamic.InvokeMemberAction(MyParent, "LoadData");
                RemoveMenu();
                OblazoNavigator.GoBack();
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }
        
        /// <summary>
        /// Card lookup on Enter. It finds the ledger whose Name exactly equals the typed text,
        /// taking the first match. It loads that ledger and its report entries from
        /// Utility.StartDate to today, then either switches to the details layout or shows the
        /// not-found label. The typed text is cleared in both cases.
        /// </summary>
        private void TextBox_KeyDown1(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (!String.IsNullOrEmpty(txtCard.Text))
                    {
                        txtCardNumber.Text = txtCard.Text;
                        string ledgerId = ApiHelper.LoadLedgerVM("", "1").Where(o => o.Name == txtCard.Text).Select(o => o.Id).FirstOrDefault();

                        if (!String.IsNullOrEmpty(ledgerId))
                        {
                            // Sets the ledger field that Save_Click and btnRefund_Click rely on.
                            ledger = ApiHelper.Get<Ledger>(ledgerId);
                            List<ModReportAccount> result = ApiHelper.LoadReportLedger(ledgerId, Utility.StartDate, int.Parse(DateTime.Now.ToString("yyyyMMdd")), Utility.Mode);
                                                       
                            MyDataGrid.Visibility = System.Windows.Visibility.Visible;

                            // Flips the sign of every report amount in place. Both the grid and
                            // the balance below use the flipped values.
                            foreach (var item in result)
                            {
                                item.Amount = decimal.MinusOne * item.Amount;
                            }

                           

                            // A card with no non-zero entries is treated as new and is charged the
                            // 100.00 deposit on its first recharge. Any card with history gets
                            // 0.00. For example, flipped entries 300 and −50 give security 0.00.
                            if (result.Where(o=>o.Amount!=0.00M).Count() > 0)
                            {
                                txtSecurity.Text = "0.00";
                            }
                            else
                            {
                                txtSecurity.Text = "100.00";
                            }
                            // Zero-amount rows are left out of the grid. Rows are ordered by
                            // VoucherId, and larger amounts come first within a voucher. The
                            // columns are cleared and rebuilt on each lookup, so repeated lookups
                            // do not add duplicate columns.
                            MyDataGrid.ItemsSource = result.Where(o=>o.Amount !=0.00M).OrderBy(o=>o.VoucherId).ThenByDescending(o=>o.Amount);
                            MyDataGrid.Columns.Clear();

                            DataGridTextColumn dt = new DataGridTextColumn();
                            dt.Header = "Date";

                            dt.Binding = new Binding("DatedV");
                           
                            dt.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                            MyDataGrid.Columns.Add(dt);

                            dt = new DataGridTextColumn();
                            dt.Header = "Remark";

                            dt.Binding = new Binding("ReferenceNumber");

                            dt.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                            MyDataGrid.Columns.Add(dt);


                            dt = new DataGridTextColumn();
                            dt.Header = "Amount";

                            dt.Binding = new Binding("Amount");
                            
                            dt.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                            dt.Binding.StringFormat = "0.00";
                            MyDataGrid.Columns.Add(dt);
                            // Sum of all flipped amounts; zero rows add nothing. Entries 300 and
                            // −50 give a balance of 250. A card with no entries gives 0.
                            balance = result.Sum(o => o.Amount);
                            txtBalance.Text = balance.IndianCurrency();
                            // Refund is offered only when the balance is not negative and a deposit was taken.
                            if (balance >= 0 && txtSecurity.Text == "0.00")
                            {
                                btnRefund.Visibility = System.Windows.Visibility.Visible;
                            }



                            lblCard.Visibility = System.Windows.Visibility.Hidden;
                            txtCard.Visibility = System.Windows.Visibility.Hidden;
                            lblerror.Visibility = System.Windows.Visibility.Hidden;




                            // Null contact fields on the ledger are shown as empty text, so the
                            // save narration skips them.
                            lblContactNumber.Visibility = System.Windows.Visibility.Visible;
                            txtContactNumber.Visibility = System.Windows.Visibility.Visible;
                            txtContactNumber.Text = ledger.ContactNumber1 ?? "";

                            lblName.Visibility = System.Windows.Visibility.Visible;
                            txtName.Visibility = System.Windows.Visibility.Visible;
                            txtName.Text = ledger.ContactPerson ?? "";

                            lblMOP.Visibility = System.Windows.Visibility.Visible;
                            cmbModOfPayment.Visibility = System.Windows.Visibility.Visible;

                            lblAmount.Visibility = System.Windows.Visibility.Visible;
                            txtAmount.Visibility = System.Windows.Visibility.Visible;

                            lblSecurity.Visibility = System.Windows.Visibility.Visible;
                            txtSecurity.Visibility = System.Windows.Visibility.Visible;

                            lblRecharge.Visibility = System.Windows.Visibility.Visible;
                            txtRecharge.Visibility = System.Windows.Visibility.Visible;
                            // The amount starts at "0", not empty, so Validate passes as soon as a
                            // payment mode is chosen.
                            txtAmount.Text = "0";
                            // Passes the Enter on to the shared key-down handler after the layout
                            // changes.
                            Utility.Key_Down(sender, e);




                        }
                        else
                        {
                            // No exact name match, so the not-found label is shown and every
                            // detail control stays hidden. The ledger and balance fields keep the
                            // values from any earlier lookup.
                            lblerror.Visibility = System.Windows.Visibility.Visible;
                            MyDataGrid.Visibility = System.Windows.Visibility.Hidden;


                            lblContactNumber.Visibility = System.Windows.Visibility.Hidden;
                            txtContactNumber.Visibility = System.Windows.Visibility.Hidden;
                            lblName.Visibility = System.Windows.Visibility.Hidden;
                            txtName.Visibility = System.Windows.Visibility.Hidden;
                            lblAmount.Visibility = System.Windows.Visibility.Hidden;
                            txtAmount.Visibility = System.Windows.Visibility.Hidden;
                            lblMOP.Visibility = System.Windows.Visibility.Hidden;
                            cmbModOfPayment.Visibility = System.Windows.Visibility.Hidden;

                            lblSecurity.Visibility = System.Windows.Visibility.Hidden;
                            txtSecurity.Visibility = System.Windows.Visibility.Hidden;
                            lblRecharge.Visibility = System.Windows.Visibility.Hidden;
                            txtRecharge.Visibility = System.Windows.Visibility.Hidden;
                        }

                        txtCard.Text = "";
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }
    }
    #endregion


}
