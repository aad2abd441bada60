/*
 * Lets the user create or edit one voucher: a header with series, date, an optional voucher ledger
 * and narration, plus a grid of lines, each a party ledger with an amount, instrument date and
 * reference. The constructor shows a modal preloader while a background worker hands
 * InitializeComponent and LoadData back to the UI thread; Page_Loaded then fills the ledger lists
 * and adds the Action ribbon tab. Lines are built in the input fields and committed by
 * Click_AddRecord, or reopened through the shared vmEdit field, and each change recomputes the
 * total in DisplayTotal. Save_Click normalizes the dates, runs Validate and sends the voucher
 * through ApiHelper.SaveVoucher. A new voucher then reloads a blank page for the next entry, while
 * an edited one returns to the parent page. Subclasses can override LedgerGroups, PartyGroups and
 * Journal to reuse the page.
 */
using Dynamitey;
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MeldeTix.Views
{
    public partial class VDNoteCNote : Page
    {
        /// <summary>
        /// Serial number for the next new line; Click_AddRecord recomputes it from the line count
        /// on every add, so the value left here carries nothing between adds.
        /// </summary>
        private int serial = 1;
        /// <summary>
        /// The voucher being entered; it is also the DataContext, and its Metas list is the grid's
        /// ItemsSource, so the grid and the total read the same line objects.
        /// </summary>
        private Models.Voucher voucher;
        private List<Ledger> ledgersList;
        /// <summary>
        /// Ledgers offered for lines, loaded from PartyGroups; Click_AddRecord and Page_Loaded look
        /// line ledger names up here, so a line whose ledger is missing from this list makes those
        /// lookups throw.
        /// </summary>
        private List<Ledger> customersList;
        /// <summary>
        /// Page that opened this one; after an edit is saved, a delete or a close, its LoadData is
        /// called by name through Dynamitey before navigating back.
        /// </summary>
        private Page MyParent;
        /// <summary>
        /// The grid line opened by EditRowBtn_Click; null means the next Add creates a new line.
        /// </summary>
        private VoucherMeta vmEdit;
        string GReffVoucherId = "";
        decimal GBalanceAmt = 0;
        /// <summary>
        /// Constructor arguments, kept until the background load passes them to LoadData; LoadMenu
        /// also reads id to decide whether to offer Delete.
        /// </summary>
        String id, whereClause, Alias;
        /// <summary>
        /// Arguments of the last LoadData call, used by Save_Click to reload the page after a new
        /// voucher is saved.
        /// </summary>
        string originalWhere = "", originalAlias = "";
        string ID = "";
        /// <summary>
        /// Default date for the voucher and instrument date boxes; after a new voucher is saved it
        /// takes that voucher's date, so the next voucher starts on the same day.
        /// </summary>
        DateTime dt = Utility.ToDate(Utility.LoginDate);
        string Setting = "";
        /// <summary>
        /// Set by dprVoucherDate_LostFocus; false when the typed voucher date could not be parsed,
        /// which makes Save_Click stop.
        /// </summary>
        private bool voucherDateValid = true;
        /// <summary>
        /// Menu entries read in LoadData; the Create and Alter handlers take the ledger page's
        /// Setting from them.
        /// </summary>
        List<MenuButton> menuList;
        /// <summary>
        /// Modal loading dialog shown by the constructor and closed when the background worker
        /// completes.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        public System.DateTime MyDate = Utility.ToDate(Utility.LoginDate);

        /// <summary>
        /// The ledger groups offered for the voucher's ledger and for its lines, as LoadLedgerVM
        /// takes them. The contra and journal pages name their own.
        /// </summary>
        protected virtual string LedgerGroups { get { return "MHO20,MHO23"; } }
        /// <summary>
        /// Ledger groups offered for a line's party, passed to LoadLedgerVM in the same form as
        /// LedgerGroups.
        /// </summary>
        protected virtual string PartyGroups { get { return "!MHO23,MHO20"; } }

        /// <summary>
        /// A journal has no voucher ledger: each line is posted to its own ledger, a debit
        /// positive and a credit negative, and the lines must net to zero.
        /// </summary>
        protected virtual bool Journal { get { return false; } }

        //-------Constructor--------------------
        public VDNoteCNote(string id = null, Page MyParent = null, String whereClause = "", string Alias = "")
        {
            // ShowDialog blocks at the end of this block with its own message loop, so the
            // dispatched load runs while the dialog is up, and the constructor returns only after
            // RunWorkerCompleted closes the dialog.
            try
            {
                this.id = id;
                this.whereClause = whereClause;
                this.Alias = Alias;
                this.MyParent = MyParent;
                BackgroundWorker Worker = new BackgroundWorker();
                Worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
                Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
                Worker.RunWorkerAsync();
                PreLoader.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread once DoWork has returned, which is after the dispatched load has
        /// finished, because Dispatcher.Invoke waits for it.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The work creates and fills controls, so it is sent back to the UI thread and the
            // worker thread only waits. Background priority is below rendering, so the preloader
            // dialog can draw before the load starts.
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    InitializeComponent();
                    LoadData(id, MyParent, whereClause, Alias);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// A null or blank id opens a new voucher; any other id loads that voucher for editing. The
        /// arguments are kept in ID, originalWhere and originalAlias so that Save can reload the page
        /// with the same arguments.
        /// </summary>
        public void LoadData(string id = null, Page myParent = null, String whereClause = "", string Alias = "")
        {
            try
            {
                menuList = ApiHelper.Get<MenuButton>(new Dictionary<string, string>() { { "select", "Id,PageName,Setting" } } );
                MyParent = myParent;
                ID = id;
                originalWhere = whereClause;
                originalAlias = Alias;

                // The filter may name fields through the VoucherSeriesNav. prefix; removing it
                // leaves the field names of VoucherSeries itself, which this query reads. The
                // unchanged text stays in originalWhere for reloads.
                whereClause = whereClause.Replace("VoucherSeriesNav.", "");
                List<VoucherSeries> voucherList = ApiHelper.Get<VoucherSeries>(new Dictionary<string, string>() { { "where", whereClause } });

                cmbVoucherType.ItemsSource = voucherList;
                dprVoucherDate.Text = dt.ToString("dd-MMM-yyyy");

                cmbLedger.DisplayMemberPath = "Name,!Alias,>Balance=BalanceV";                
                // A journal posts every line to its own ledger, so the voucher ledger box is
                // hidden and the debit/credit side selector is shown instead.
                lblLedger.Visibility = cmbLedger.Visibility = Journal ? Visibility.Collapsed : Visibility.Visible;
                cmbSide.Visibility = Journal ? Visibility.Visible : Visibility.Collapsed;
                cmbParty.DisplayMemberPath = "Name,!Alias,!Address1,!Address2,City,!GSTIN,>Balance=BalanceV";

                // New voucher: it is dated with dt, and the series is preset only when the filter
                // leaves exactly one series; with several, Validate requires the user to pick one.
                if (string.IsNullOrWhiteSpace(id))
                {
                    lblTitle.Text = "Create " + Alias;
                    voucher = new Models.Voucher();
                    voucher.VoucherDateV = dt;
                    cmbLedger.SelectedValue = null;

                    if (voucherList.Count == 1)
                    {
                        voucher.VoucherSeriesId = voucherList.FirstOrDefault().Id;
                    }

                    cmbLedger.ShowSelection();
                    txtNarration.Text = "";
                }
                else
                {
                    lblTitle.Text = "Edit " + Alias;
                    // Editing: the voucher is fetched from the API and its stored date is shown in
                    // the date box.
                    voucher = ApiHelper.Get<Models.Voucher>(id);

                    dprVoucherDate.Text = Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy");

                    if (voucherList.Count == 1)
                    {
                        voucher.VoucherSeriesId = voucherList.FirstOrDefault().Id;
                    }
                    // The series is reloaded into the navigation property, and the series box is
                    // locked so an existing voucher keeps its series.
                    voucher.VoucherSeriesNav = ApiHelper.Get<VoucherSeries>(voucher.VoucherSeriesId);

                    cmbVoucherType.IsEnabled = false;

                    cmbParty.ItemsSource = customersList;

                    // An empty id and "-Main-" both count as no ledger; only a real ledger id gets
                    // a LedgerIndexNav, whose LedgerNav Save_Click checks for bill-wise
                    // adjustment.
                    if (voucher.Ledger_Id != null && voucher.Ledger_Id != "" && voucher.Ledger_Id != "-Main-")
                    {
                        voucher.LedgerIndexNav = new LedgerIndex() { Id = voucher.Ledger_Id, LedgerId = voucher.Ledger_Id, LedgerNav = ApiHelper.Get<Ledger>(voucher.Ledger_Id) };
                    }

                    if (voucher.LedgerId2 != null && voucher.LedgerId2 != "" && voucher.LedgerId2 != "-Main-")
                    {
                        voucher.LedgerIndex2Nav = new LedgerIndex() { Id = voucher.LedgerId2, LedgerId = voucher.LedgerId2, LedgerNav = ApiHelper.Get<Ledger>(voucher.LedgerId2) };
                    }
                }

                this.DataContext = voucher;

                // The instrument date always starts at the default date, also when an existing
                // voucher is opened.
                dprInstrumentDate.Text = dt.ToString("dd-MMM-yyyy");

                MyDataGrid.ItemsSource = voucher.Metas;

                DisplayTotal();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Recomputes voucher.Amount from the lines and shows it. For a journal with lines of 100,
        /// -100 and 50, only the positive amounts count: 150 becomes "150.000", is parsed back into
        /// Amount as 150 and is then shown as "150.00". Outside a journal every line counts, so
        /// lines of 100 and 50 give 150.
        /// </summary>
        private void DisplayTotal()
        {
            try
            {
                decimal final;
                final = 0;
                if (voucher.Metas.Count == 0)
                {
                    // With no lines the box shows 0 and voucher.Amount keeps whatever value it
                    // had.
                    txtFinalAmount.Text = "0";
                }
                else
                {
                    // A journal's amount is its debit side.
                    txtFinalAmount.Text = voucher.Metas.Where(o => !Journal || o.Amount > 0).Sum(o => o.Amount).ToString("0.000");
                    // Amount is parsed from the three-decimal text, so the stored value is the sum
                    // rounded to three places.
                    voucher.Amount = decimal.Parse(txtFinalAmount.Text);

                    final = voucher.Amount;
                    txtFinalAmount.Text = final.ToString("N2");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure. Only the date failure and a
        /// journal whose lines do not net to zero show a message; the other checks just move focus
        /// to the field that needs input.
        /// </summary>
        private bool Validate()
        {
            // VoucherDate holds the yyyyMMdd value that dprVoucherDate_LostFocus wrote, which
            // Save_Click calls just before this check.
            if (voucher.VoucherDate > Utility.LoginDate)
            {
                MessageBox.Show("Voucher Date cannot be greater than Login Date", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            else if (!Journal && string.IsNullOrWhiteSpace(voucher.Ledger_Id))
            {
                cmbLedger.Focus();
                return false;
            }
            else if (string.IsNullOrWhiteSpace(voucher.VoucherSeriesId))
            {
                cmbVoucherType.Focus();
                return false;
            }

            else if (string.IsNullOrWhiteSpace(voucher.Metas[0].Ledger_Id))
            {
                cmbLedger.Focus();
                return false;
            }
            else if (Journal && voucher.Metas.Sum(o => o.Amount) != 0)
            {
                MessageBox.Show("Debit and Credit differ by " + voucher.Metas.Sum(o => o.Amount).ToString("N2"), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the line inputs before Click_AddRecord builds a line: an empty field is tinted
        /// light cyan and focused. The amount is only checked for blank text; text that is not a
        /// number fails later in decimal.Parse and is reported by Click_AddRecord's catch.
        /// </summary>
        private bool Validate2()
        {
            if (cmbParty.SelectedValue == null)
            {
                cmbParty.Background = Brushes.LightCyan;
                cmbParty.Focus();
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtAmount.Text))
            {
                txtAmount.Background = Brushes.LightCyan;
                txtAmount.Focus();
                return false;
            }

            return true;
        }

        //------------Save Button Click--------------
        void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus away from the current field fires its LostFocus handling and binding
            // updates, so what was typed last reaches the voucher before it is checked.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                // The date handlers are called directly because focus may never have left those
                // boxes; the voucher date handler is also what writes VoucherDate.
                dprVoucherDate_LostFocus(sender, e);
                if (!voucherDateValid)
                {
                    dprVoucherDate.Focus();
                    return;
                }
                dprInstrumentDate_LostFocus(sender, e);
                
                try
                {
                    if (Validate())
                    {
                        // A ledger that keeps bill-wise balances gets its breakup before the save.
                        if (voucher.LedgerIndexNav?.LedgerNav?.MaintainBalanceAdjustment == 1)
                        {
                            // The adjustment window receives the voucher itself and runs modally,
                            // so the save continues only after it closes.
                            new Win_AdjustmentVoucher(voucher, Alias, voucher.FormatedNumber, voucher.ReferenceNumber).ShowDialog();
                        }
                        // An empty narration box leaves any narration already on the voucher
                        // unchanged.
                        if (!string.IsNullOrEmpty(txtNarration.Text))
                        {
                            voucher.Narration = txtNarration.Text;
                        }
                        // The ribbon is rebuilt with Save disabled while the API call runs;
                        // LoadMenu restores it after a new voucher is saved or after an error.
                        RefreshLoadMenu();
                        if (string.IsNullOrWhiteSpace(voucher.Id))
                        {
                            // An empty Id means the voucher has never been saved; the second
                            // argument tells SaveVoucher which case it is.
                            Models.Voucher v = ApiHelper.SaveVoucher(voucher, true);

                            this.dt = v.VoucherDateV;

                            // Resets the page for the next entry: ID is blank for a new voucher,
                            // so LoadData builds a fresh voucher dated like the one just saved,
                            // and Page_Loaded reloads the lists and moves focus to the first
                            // field.
                            LoadData(ID, MyParent, originalWhere, originalAlias);
                            LoadMenu();
                            Page_Loaded(sender, e);
                        }
                        else
                        {
                            // After an edit the parent reloads its list, this page's Action tab is
                            // removed and the navigator returns to the parent.
                            ApiHelper.SaveVoucher(voucher, false);
                            Dynamic.InvokeMemberAction(MyParent, "LoadData");
                            RemoveMenu();
                            OblazoNavigator.GoBack();
                        }
                    }
                }
                catch (Exception ex1)
                {
                    // Both catches call LoadMenu, since RefreshLoadMenu had disabled Save before
                    // the failure.
                    MessageBox.Show(ex1.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    LoadMenu();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                LoadMenu();
            }
        }

        //------------Close Button Click--------------
        void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the first button, Yes; answering No keeps the page open.
                if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                {
                    Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }

                // Focus returns to the voucher date whichever answer was given.
                dprVoucherDate.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void dprVoucherDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void txtAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Enter walks the line inputs: instrument date to the Add button, as the party box moves
        /// to the amount and the narration to the party search.
        /// </summary>
        private void dprInstrumentDate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {

                if (e.Key == Key.Return)
                    btnAdd.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds a line from the inputs and either appends it or writes it back into the line
        /// opened by EditRowBtn_Click. A parse failure in the amount or date, or a party missing
        /// from customersList, throws and ends in the message box, leaving the inputs as typed.
        /// </summary>
        private void Click_AddRecord(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Validate2())
                {
                    VoucherMeta vm;

                    if (vmEdit == null)
                    {
                        vm = new VoucherMeta();

                        // A new line is numbered one past the current count, so serials run 1..n
                        // as long as deletions renumber the rest, which DeleteRowBtn_Click does.
                        serial = voucher.Metas.Count + 1;

                        vm.Serial = serial++;
                    }
                    else
                        vm = vmEdit;

                    vm.Ledger_Id = cmbParty.SelectedValue.ToString();
                    vm.LedgerNameV = customersList.Find(o => o.Id == vm.Ledger_Id).Name;

                    // Amounts are kept to two decimals: 250.456 is stored as 250.46, and on a
                    // journal's credit side (index 1 of cmbSide) as -250.46.
                    vm.Amount = Math.Round(decimal.Parse(txtAmount.Text), 2);
                    if (Journal && cmbSide.SelectedIndex == 1)
                    {
                        vm.Amount = -vm.Amount;
                    }

                    // The instrument date is stored as an int in yyyyMMdd form, the same form as
                    // the voucher date.
                    vm.Dated = int.Parse(DateTime.Parse(dprInstrumentDate.Text).ToString("yyyyMMdd"));

                    vm.ReferenceNumber = txtReferenceNumber.Text;

                    if (vmEdit == null)
                    {
                        voucher.Metas.Add(vm);
                        MyDataGrid.Items.Refresh();

                        if (MyDataGrid.Items.Count > 0)
                        {
                            // The grid's first visual child is its border, whose child is the
                            // ScrollViewer; scrolling to the end keeps the new line in view. If
                            // either cast yields null, nothing scrolls.
                            Decorator decorator = VisualTreeHelper.GetChild(MyDataGrid, 0) as Decorator;
                            if (decorator != null)
                            {
                                ScrollViewer scrollViewer = decorator.Child as ScrollViewer;
                                if (scrollViewer != null)
                                    scrollViewer.ScrollToEnd();
                            }
                        }
                    }
                    else
                    {
                        // The edited line is already in Metas, so only the edit mode is cleared
                        // and the grid is redrawn to show its new values.
                        vmEdit = null;
                        
                        MyDataGrid.Items.Refresh();
                    }

                    DisplayTotal();

                    // Inputs are reset for the next line, with the instrument date back at the
                    // default date and focus on the party search.
                    cmbParty.SelectedValue = null;
                    cmbParty.ShowSelection();
                    txtAmount.Text = "";
                    txtReferenceNumber.Text = "";
                    dprInstrumentDate.Text = dt.ToString("dd-MMM-yyyy");

                    cmbParty.txtSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Loads the selected line into the inputs and sets vmEdit, so the next Add writes the
        /// changes into that same object instead of appending; the line stays in the grid
        /// meanwhile. With no row selected vmEdit becomes null, and reading its ledger throws,
        /// which the catch reports.
        /// </summary>
        private void EditRowBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                vmEdit = (VoucherMeta)MyDataGrid.SelectedItem;

                cmbParty.SelectedValue = vmEdit.Ledger_Id;
                cmbParty.ShowSelection();
                
                txtAmount.Text = vmEdit.Amount.Round(2).ToString();
                // A journal shows the side separately: a negative amount selects the credit side
                // (index 1) and the box gets the absolute value, so -80 appears as 80 on side 1.
                if (Journal)
                {
                    cmbSide.SelectedIndex = vmEdit.Amount < 0 ? 1 : 0;
                    txtAmount.Text = Math.Abs(vmEdit.Amount).Round(2).ToString();
                }
                txtReferenceNumber.Text = vmEdit.ReferenceNumber.ToString();

                dprInstrumentDate.Text = Utility.ToDate(vmEdit.Dated).ToString("dd-MMM-yyyy");

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void DeleteRowBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The confirmation defaults to No, so pressing Enter does not delete.
                if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    VoucherMeta vm = (VoucherMeta)MyDataGrid.SelectedItem;

                    try
                    {
                        bool result = voucher.Metas.Remove(vm);
                        // The remaining lines are renumbered from 1 so serials stay consecutive,
                        // then the total and the grid are refreshed.
                        int i = 1;
                        foreach (VoucherMeta meta in voucher.Metas)
                            meta.Serial = i++;

                        DisplayTotal();

                        MyDataGrid.Items.Refresh();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedger_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    txtRemark.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Keeps voucher.Ledger_Id and the fetched ledger in step with the box; Save_Click reads
        /// that ledger's MaintainBalanceAdjustment. A null selection makes ToString throw, and the
        /// catch shows the message.
        /// </summary>
        private void cmbLedger_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                voucher.Ledger_Id = cmbLedger.SelectedValue.ToString();
                cmbLedger.ShowSelection();
                voucher.LedgerIndexNav.LedgerNav = ApiHelper.Get<Ledger>(voucher.Ledger_Id);
            }
            
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedger_CreateClick(object sender, EventArgs e)
        {
            try
            {
                // The ledger page's Setting comes from the menu entry whose PageName, with Pag_
                // replaced by V, is VLedger; a null Setting becomes empty, and if no entry
                // matches, FirstOrDefault returns null and this line throws.
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VLedger").FirstOrDefault().Setting ?? "";

                VLedger page = new VLedger(Setting, null, null);
                RemoveMenu();
                OblazoNavigator.Navigate(page);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedger_AlterClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VLedger").FirstOrDefault().Setting ?? "";

                // The ledger being altered is the current selection; with none, ToString throws
                // and the catch reports it. The selection is cleared before VLedger opens with
                // that id, and the list is fetched again the next time the box gets focus.
                string prevId = cmbLedger.SelectedValue.ToString();
                cmbLedger.SelectedValue = null;
                cmbLedger.ShowSelection();

                VLedger page = new VLedger(Setting, prevId, null);
                RemoveMenu();
                OblazoNavigator.Navigate(page);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same as cmbLedger_CreateClick, for the line's party box.
        /// </summary>
        private void cmbParty_CreateClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VLedger").FirstOrDefault().Setting ?? "";

                VLedger page = new VLedger(Setting, null, null);
                RemoveMenu();
                OblazoNavigator.Navigate(page);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbParty_AlterClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VLedger").FirstOrDefault().Setting ?? "";

                // With no party selected, ToString throws and the catch reports it; otherwise the
                // selection is cleared and VLedger opens with the party's id.
                string prevId = cmbParty.SelectedValue.ToString();

                cmbParty.SelectedValue = null;
                cmbParty.ShowSelection();

                VLedger page = new VLedger(Setting, prevId, null);
                RemoveMenu();
                OblazoNavigator.Navigate(page);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbParty_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Only redraws the grid and total; the chosen party is not written to any line
                // until Click_AddRecord.
                MyDataGrid.Items.Refresh();
                DisplayTotal();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbParty_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    txtAmount.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }


        /// <summary>
        /// Selecting all text on focus lets typing replace a field's value; a focused AdvanceCombo
        /// passes focus on to its inner search box.
        /// </summary>
        private void PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                TextBox fe = e.Source as TextBox;
                if (fe != null)
                {
                    fe.SelectAll();
                }

                AdvanceCombo c = e.Source as AdvanceCombo;
                if (c != null)
                {
                    c.txtSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        /// <summary>
        /// Normalizes the typed date and writes it to voucher.VoucherDate as a yyyyMMdd int.
        /// Utility.ToDate reads the text first and the result is rewritten as dd-MMM-yyyy, which
        /// DateTime.Parse then reads. Any failure, an empty box included, sets voucherDateValid to
        /// false, and Save_Click then refocuses the date and stops.
        /// </summary>
        private void dprVoucherDate_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                Utility.LostFocus(sender, e);

                if (!string.IsNullOrEmpty(dprVoucherDate.Text))
                {
                    // This local dt hides the field dt, so the default date is not changed here.
                    DateTime dt = Utility.ToDate(dprVoucherDate.Text);
                    dprVoucherDate.Text = dt.ToString("dd-MMM-yyyy");
                }

                voucher.VoucherDate = int.Parse(DateTime.Parse(dprVoucherDate.Text).ToString("yyyyMMdd"));
                voucherDateValid = true;
            }
            catch (Exception ex)
            {
                voucherDateValid = false;
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedger_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is fetched from the API on every focus, so ledgers created or altered
                // on the VLedger page appear on return.
                ledgersList = ApiHelper.LoadLedgerVM(LedgerGroups, "1");
                cmbLedger.ItemsSource = ledgersList;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbParty_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                customersList = ApiHelper.LoadLedgerVM(PartyGroups, "1");
                cmbParty.ItemsSource = customersList;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Normalizes the instrument date like the voucher date but stores nothing; Click_AddRecord
        /// reads the text when the line is added. An empty box is left empty, and focus then moves
        /// to the Add button.
        /// </summary>
        private void dprInstrumentDate_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                Utility.LostFocus(sender, e);

                if (!string.IsNullOrEmpty(dprInstrumentDate.Text))
                {
                    DateTime dt = Utility.ToDate(dprInstrumentDate.Text);
                    dprInstrumentDate.Text = dt.ToString("dd-MMM-yyyy");
                }
                btnAdd.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the whole voucher through the API after a confirmation that defaults to No;
        /// LoadMenu adds its ribbon button only when the page was opened with an id. On success the
        /// parent reloads and the page closes; on failure the page stays open.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    try
                    {
                        ApiHelper.Delete<Models.Voucher>(voucher.Id);
                        Dynamic.InvokeMemberAction(MyParent, "LoadData");
                        RemoveMenu();
                        OblazoNavigator.GoBack();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //----------------Page Loaded------------
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Also called by Save_Click after a new voucher is saved, to refill the lists and
                // set focus for the next entry.
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                dprVoucherDate.SelectAll();
                ledgersList = ApiHelper.LoadLedgerVM(LedgerGroups, "1");
                cmbLedger.ItemsSource = ledgersList;

                customersList = ApiHelper.LoadLedgerVM(PartyGroups, "1");
                cmbParty.ItemsSource = customersList;

                // Earlier narrations are offered as suggestions in the narration box.
                txtNarration.ItemsSource = ApiHelper.DistinctNarration();

                // For an existing voucher the ledger box is set only now, once its list has been
                // loaded.
                if (!string.IsNullOrWhiteSpace(voucher.Id))
                {
                    cmbLedger.SelectedValue = voucher.Ledger_Id;
                    cmbLedger.ShowSelection();
                }
                
                // Each line's displayed ledger name is filled from customersList; a line whose
                // ledger is not in that list makes Find return null, and the loop stops with a
                // message.
                foreach (VoucherMeta meta in voucher.Metas)
                    meta.LedgerNameV = customersList.Find(o => o.Id == meta.Ledger_Id).Name;

                MyDataGrid.Items.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Replaces any Action tab on the main ribbon with one holding Save, Close and, when the
        /// page was opened with an id, Delete, and selects it. RemoveMenu runs first, so repeated
        /// calls leave a single Action tab.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();

            RibbonTab Tab_Action = new RibbonTab();
            Tab_Action.Header = "Action";
            Tab_Action.Name = "tabAction";
            Tab_Action.KeyTip = "Z";

            RibbonGroup grpMenu = new RibbonGroup();
            grpMenu.Header = "Menu";

            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            btnSave.KeyTip = "S";
            btnSave.Click += new RoutedEventHandler(Save_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/save.png"));
            grpMenu.Items.Add(btnSave);

            btnSave = new RibbonButton();
            btnSave.Label = "Close";
            btnSave.Name = "btnClose";
            btnSave.KeyTip = "C";
            btnSave.Click += new RoutedEventHandler(Close_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
            grpMenu.Items.Add(btnSave);

            if (!string.IsNullOrWhiteSpace(id))
            {
                btnSave = new RibbonButton();
                btnSave.Label = "Delete";
                btnSave.Name = "btnDelete";
                btnSave.KeyTip = "D";
                btnSave.Click += new RoutedEventHandler(btnDelete_Click);
                btnSave.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/delete.png"));
                grpMenu.Items.Add(btnSave);
            }

            Tab_Action.Items.Add(grpMenu);
            Utility.MainMenu.Items.Add(Tab_Action);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Builds the same tab as LoadMenu but with Save disabled and without its key tip;
        /// Save_Click puts it up before calling the API.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();

            RibbonTab Tab_Action = new RibbonTab();
            Tab_Action.Header = "Action";
            Tab_Action.Name = "tabAction";
            Tab_Action.KeyTip = "Z";

            RibbonGroup grpMenu = new RibbonGroup();
            grpMenu.Header = "Menu";

            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            btnSave.IsEnabled = false;
            btnSave.Click += new RoutedEventHandler(Save_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/save.png"));
            grpMenu.Items.Add(btnSave);

            btnSave = new RibbonButton();
            btnSave.Label = "Close";
            btnSave.Name = "btnClose";
            btnSave.KeyTip = "C";
            btnSave.Click += new RoutedEventHandler(Close_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
            grpMenu.Items.Add(btnSave);

            if (!string.IsNullOrWhiteSpace(id))
            {
                btnSave = new RibbonButton();
                btnSave.Label = "Delete";
                btnSave.Name = "btnDelete";
                btnSave.KeyTip = "D";
                btnSave.Click += new RoutedEventHandler(btnDelete_Click);
                btnSave.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/delete.png"));
                grpMenu.Items.Add(btnSave);
            }

            Tab_Action.Items.Add(grpMenu);
            Utility.MainMenu.Items.Add(Tab_Action);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        private void txtNarration_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            try
            {
                if (e.Key == Key.Enter)
                    cmbParty.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }

        /// <summary>
        /// If any tab is headed Action, removes the last tab of the ribbon rather than the one
        /// found; this matches only while the Action tab is last, as LoadMenu and RefreshLoadMenu
        /// add it. The break leaves the foreach before the changed collection is enumerated again.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (var tab in Utility.MainMenu.Items)
            {
                string headerName = ((RibbonTab)tab).Header.ToString();

                if (headerName == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        /// <summary>
        /// Keyboard shortcuts: Escape asks to close, Ctrl+S saves and Ctrl+D deletes a voucher that
        /// already has an Id. Any key in a text box also sets its background back to white,
        /// clearing the tint that Validate2 applies.
        /// </summary>
        [Obsolete]
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs(null, null));
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) ||
                    (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    TextBox sourceBox = e.Source as TextBox;
                    // UpdateSource pushes a bound text box's current text into the voucher before
                    // the save reads it.
                    if (sourceBox != null && sourceBox.GetBindingExpression(TextBox.TextProperty) != null)
                    {
                        sourceBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    e.Handled = true;
                    Save_Click(sender, new RoutedEventArgs(null, null));
                    e.Handled = true;
                }
                else if (!string.IsNullOrEmpty(voucher.Id) &&
                    ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) ||
                    (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D)))
                {
                    btnDelete_Click(sender, new RoutedEventArgs(null, null));
                    e.Handled = true;
                }

                TextBox textBox = e.Source as TextBox;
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
    }
}
