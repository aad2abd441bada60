/*
 * Splits a voucher's amount into bill-wise adjustments for its ledger, either as new references or
 * as allocations against the ledger's existing references. The constructor loads the ledger's
 * references, derives the signed amount to allocate and shows the unallocated remainder. The
 * method, reference, date, amount and Dr/Cr handlers fill the entry fields, while Click_AddRecord
 * turns them into an Adjustment row. Adding, editing and deleting rows all work directly on the
 * voucher's own Adjustments collection, and each recomputes the remaining on-account balance. The
 * Enter-key handlers chain focus through the fields in entry order, ending at the Add button.
 */
namespace MeldeTix
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using MeldeTix.Models;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;

    public partial class Win_AdjustmentVoucher : Window
    {
        /// <summary>
        /// The ledger's existing references, ordered by date; they are the choices in cmbReff when
        /// the method is Adjust.
        /// </summary>
        List<Adjustment> LedgerAdjustments = new List<Adjustment>();
        /// <summary>
        /// Set when the window is closed with Escape: "No" if the voucher has any adjustment rows,
        /// otherwise "Yes".
        /// </summary>
        public string relay = "";
        private Voucher voucher1;
        /// <summary>
        /// The grid row being edited; Click_AddRecord updates it in place instead of adding a new
        /// row, then clears it.
        /// </summary>
        private Adjustment adjustmentEdit;
        /// <summary>
        /// Serial for the next new row; the constructor raises it once per existing adjustment, so
        /// with 3 rows the next one gets 4.
        /// </summary>
        int serial = 1;
        private DateTime duedate;
        private DateTime dated;
        /// <summary>
        /// Signed total to allocate, negated for Purchase and GST Inward, so 1000 on a purchase
        /// becomes -1000.
        /// </summary>
        private decimal Amount;
        /// <summary>
        /// Amount minus the sum of the row amounts, which is what is still unallocated; recomputed
        /// after every add or delete.
        /// </summary>
        public decimal OnAccBalance;
        string Alias = "";
        /// <summary>
        /// Keys are the values the handlers compare: the method value 1 means New Reff and 0 means
        /// Adjust, and the Dr/Cr value of 1 or -1 is the sign multiplied into a row's amount.
        /// </summary>
        public Win_AdjustmentVoucher(Voucher voucher, string Alias,string FormatedNumber="",string ReferenceNumber="")
        {
            try
            {
                this.InitializeComponent();
                voucher1 = voucher;
                this.Alias = Alias;
                Dictionary<int, string> MethodsType = new Dictionary<int, string>();
                MethodsType.Add(1, "New Reff");
                MethodsType.Add(0, "Adjust");
                cmbMethod.ItemsSource = MethodsType;
                Dictionary<int, string> DrCr = new Dictionary<int, string>();
                DrCr.Add(1, "Dr");
                DrCr.Add(-1, "Cr");
                cmbDrCr.ItemsSource = DrCr;
                if (string.IsNullOrEmpty(voucher.Id))
                {
                    txtReff.Text = "";
                    cmbReff.SelectedValue = null;
                    cmbMethod.SelectedValue = 1;
                    cmbMethod.ShowSelection();
                    txtAmount.Text = "";
                }
                // These references are the choices in cmbReff and supply an Adjust row's date, due
                // date and remark.
                LedgerAdjustments = ApiHelper.LoadAdjustments(voucher.Ledger_Id).OrderBy(o => o.Dated).ToList();
                cmbReff.ItemsSource = LedgerAdjustments;
                // Fills each row's display label from its IsNew flag and counts the rows so the
                // serial continues after them.
                foreach (Adjustment ad in voucher1.Adjustments)
                {
                    if (ad.IsNew == 0)
                    {
                        ad.IsNewV = "Adjust";
                    }
                    else
                    {
                        ad.IsNewV = "New Reff";
                    }
                    serial += 1;
                }
                // For Purchase and GST Inward the sign is flipped and the reference number
                // prefilled; other aliases use the formatted number instead.
                if (Alias == "Purchase" || Alias == "GST Inward")
                {
                    Amount = -1 * voucher1.Amount;
                    txtReff.Text = ReferenceNumber;
                }
                else
                {
                    Amount = voucher1.Amount;
                    txtReff.Text = FormatedNumber;
                }
                txtGridTotal.Text = voucher1.Adjustments.Sum(o => o.Amount).IndianCurrencyDC();
                // Example: amount 1000 with rows totalling 600 leaves 400, so the amount box is
                // prefilled with 400 and Dr is preselected; a negative remainder preselects Cr.
                OnAccBalance = Amount - voucher1.Adjustments.Sum(o => o.Amount);
                txtOnAcc.Text = OnAccBalance.IndianCurrencyDC();
                txtAmount.SelectedText = Math.Abs(OnAccBalance).ToString();
                if (OnAccBalance > 0)
                {
                    cmbDrCr.SelectedValue = 1;
                    cmbDrCr.ShowSelection();
                }
                else
                {
                    cmbDrCr.SelectedValue = -1;
                    cmbDrCr.ShowSelection();
                }

                if (voucher.LedgerIndexNav.LedgerNav != null)
                {
                    lblAccount.Text = "Bill-wise Breakup of : " + voucher.LedgerIndexNav.LedgerNav.Name;
                }

                lblAmount.Text = "Upto " + Amount.IndianCurrencyDC();
                txtTotal.Text = Amount.IndianCurrencyDC();
                this.DataContext = voucher1;
                MyDataGrid.ItemsSource = voucher1.Adjustments;
                cmbMethod.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                decimal Balance = 0;
                // Escape asks for confirmation before closing and records in relay whether any
                // rows were entered.
                Balance = Amount - voucher1.Adjustments.Sum(o => o.Amount);
                if (e.Key == Key.Escape)
                {
                    if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                    {
                        if (voucher1.Adjustments.Count > 0)
                        {
                            relay = "No";
                            
                        }
                        else
                        {
                            relay = "Yes"; 
                        }
                        this.Close();
                    }
                }
                  // Shift+Tab moves focus backwards from a TextBox or AdvanceCombo, and the key is
                  // marked handled.
                  if ((Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.Tab) || (Keyboard.IsKeyDown(Key.RightShift) && e.Key == Key.Tab))
                {
                    TextBox tbx = e.Source as TextBox;
                    if (tbx != null)
                    {
                        tbx.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        e.Handled = true;
                    }
                        AdvanceCombo cbx = e.Source as AdvanceCombo;
                    if (cbx != null)
                    {
                        cbx.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Switching the method changes which reference control is visible and how the dates are
        /// filled.
        /// </summary>
        private void cmbMethod_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Adjust uses cmbReff; the date is cleared and the due date is disabled because
                // both come from the chosen reference in cmbReff_SelectionChanged.
                if (cmbMethod.SelectedValue.ToString() == "0")
                {
                    this.txtReff.Visibility = Visibility.Hidden;
                    cmbReff.Visibility = Visibility.Visible;
                    cmbReff.ShowSelection();
                    txtDate.Text = "";
                    txtDueDate.IsEnabled = false;
                    
                }
                else
                {
                    // For a new reference the date is the voucher date, using Dated for Purchase
                    // and GST Inward and VoucherDate otherwise, and the due date is that date plus
                    // the ledger's DueDays.
                    this.cmbReff.Visibility = Visibility.Hidden;
                    txtReff.Visibility = Visibility.Visible;
                    txtReff.Focus();
                    txtDueDate.IsEnabled = true;
                    if (Alias == "Purchase" || Alias == "GST Inward")
                    {
                        txtDate.Text = Utility.ToDate(voucher1.Dated).ToString("dd-MMM-yyyy");
                        txtDueDate.Text = Utility.ToDate(voucher1.Dated).AddDays(voucher1.LedgerIndexNav.LedgerNav.DueDays).ToString("dd-MMM-yyyy");
            }
            else
            {
                txtDate.Text = Utility.ToDate(voucher1.VoucherDate).ToString("dd-MMM-yyyy");
                        txtDueDate.Text = Utility.ToDate(voucher1.VoucherDate).AddDays(voucher1.LedgerIndexNav.LedgerNav.DueDays).ToString("dd-MMM-yyyy");

            }
        }
        // Focus goes to whichever reference control is now visible.
        if (cmbReff.Visibility == Visibility.Hidden)
                {
                    txtReff.Focus();
                }
                else
                {
                    cmbReff.txtSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void txtReff_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtDueDate.Focus();
            }
        }
         
        /// <summary>
        /// Fills the entry fields from the chosen existing reference, suggesting the smaller of the
        /// remaining balance and that reference's balance.
        /// </summary>
        private void cmbReff_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                string refNo = cmbReff.SelectedValue.ToString();

                txtAmount.Text = "";
                OnAccBalance = Amount - voucher1.Adjustments.Sum(o => o.Amount);
                // The reference balance is rounded to 2 places; with 400 unallocated and a
                // reference of 250, the suggested amount is 250.
                var activeReffBalance = ((Adjustment)cmbReff.SelectedItem).Amount.Round(2);

                txtAmount.SelectedText = Math.Min(Math.Abs(OnAccBalance), Math.Abs(activeReffBalance)).ToString();
                txtDueDate.Text = Utility.ToDate(((Adjustment)cmbReff.SelectedItem).DueDate).ToString("dd-MMM-yyyy");
                txtDate.Text = Utility.ToDate(((Adjustment)cmbReff.SelectedItem).Dated).ToString("dd-MMM-yyyy");
                // The side opposite the reference's sign is picked so the row offsets it: a
                // positive reference gets Cr (-1), otherwise Dr (1).
                if (((Adjustment)cmbReff.SelectedItem).Amount > 0)
                {
                    cmbDrCr.SelectedValue = -1;
                    cmbDrCr.ShowSelection();
                }
                else
                {
                    cmbDrCr.SelectedValue = 1;
                    cmbDrCr.ShowSelection();
                }
                txtAmount.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Builds or updates one Adjustment from the entry fields, then resets the form for the
        /// next row.
        /// </summary>
        private void Click_AddRecord(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Validate())
                {
                    Adjustment ad;
                    if (adjustmentEdit == null)
                    {
                        ad = new Adjustment();
                        ad.Serial = serial++;
                        ad.RecordNumber = 1;
                    }
                    else
                    {
                        ad = adjustmentEdit;
                    }

                    // Dates are stored as eight-digit yyyyMMdd integers parsed from the displayed
                    // text.
                    ad.Dated = int.Parse(DateTime.Parse(txtDate.Text).ToString("yyyyMMdd"));
                    ad.LedgerId = voucher1.Ledger_Id;
                    // New Reff takes the typed reference number and, when the control-room feature
                    // "Voucher Remark Required In Adjustment" is "Yes", the voucher's Other4 as
                    // remark; Adjust takes the chosen reference number and its remark, with null
                    // replaced by "".
                    if (cmbMethod.SelectedValue.ToString() == "1")
                    {
                        ad.IsNew = 1;
                        ad.ReffNo = txtReff.Text;
                        ad.IsNewV = "New Reff";
                        if (Utility.ControlRooms.Where(o => o.Feature == "Voucher Remark Required In Adjustment").FirstOrDefault().SelectedValue == "Yes")
                        {
                            ad.Remark = voucher1.Other4;
                        }
                        else
                        {
                            ad.Remark = "";
                             
                        }
                    }
                    else
                    {

                        ad.IsNew = 0;
                        ad.ReffNo = cmbReff.SelectedValue.ToString();
                        ad.IsNewV = "Adjust";
                        ad.Remark = ((Adjustment)cmbReff.SelectedItem).Remark ?? "";
                    }
                    ad.DueDate = int.Parse(DateTime.Parse(txtDueDate.Text).ToString("yyyyMMdd"));
                    // The sign comes from the Dr/Cr value: Cr (-1) with 250 typed gives -250.
                    ad.Amount = decimal.Parse(cmbDrCr.SelectedValue.ToString()) * decimal.Parse(txtAmount.Text);
                    // New rows are appended to the voucher's collection; an edited row is already
                    // in it, so only the edit marker is cleared.
                    if (adjustmentEdit == null)
                    {
                        voucher1.Adjustments.Add(ad);
                        MyDataGrid.ScrollIntoView(ad);
                    }
                    else
                    {
                        adjustmentEdit = null;
                    }
                    MyDataGrid.Items.Refresh();
                    txtGridTotal.Text = voucher1.Adjustments.Sum(o => o.Amount).IndianCurrencyDC();  
                    txtAmount.Text = "";
                    // Recomputes the remainder and prefills its absolute value with the matching
                    // Dr/Cr side for the next row.
                    OnAccBalance = Amount - voucher1.Adjustments.Sum(o => o.Amount);
                    txtOnAcc.Text = OnAccBalance.IndianCurrencyDC();
                    txtAmount.Text = Math.Abs(OnAccBalance).ToString();
                    if (OnAccBalance > 0)
                    {
                        cmbDrCr.SelectedValue = 1;
                        cmbDrCr.ShowSelection();
                    }
                    else
                    {
                        cmbDrCr.SelectedValue = -1;
                        cmbDrCr.ShowSelection();
                    }
                    // Clears the reference, due date and method selections, then returns focus to
                    // the method box.
                    txtReff.Text = "";
                    txtDueDate.Text = "";
                    cmbMethod.SelectedValue = null;
                    cmbMethod.ShowSelection();
                    cmbReff.SelectedValue = null;
                    cmbReff.ShowSelection();
                    cmbMethod.txtSearch.Focus();
                    cmbMethod.ShowSelection();
                    decimal Balance = 0;
                    Balance = Amount - voucher1.Adjustments.Sum(o => o.Amount);
                    // Once the rows use up the whole amount, the user is offered to close the
                    // window.
                    if (Balance == 0)
                    {
                        if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                        {
                            this.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Loads the selected grid row into the entry fields and marks it as the row being edited.
        /// </summary>
        private void EditRowBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                adjustmentEdit = (Adjustment)MyDataGrid.SelectedItem;
                if (adjustmentEdit.IsNew == 0)
                {
                    cmbReff.Visibility = Visibility.Visible;
                    txtReff.Visibility = Visibility.Hidden;
                    cmbReff.SelectedValue = adjustmentEdit.ReffNo;
                    cmbReff.ShowSelection();
                }
                else
                {
                    cmbReff.Visibility = Visibility.Hidden;
                    txtReff.Visibility = Visibility.Visible;
                    txtReff.Text = adjustmentEdit.ReffNo;
                }
                // The amount is shown unsigned; its sign picks Dr for positive and Cr otherwise.
                txtAmount.Text = Math.Abs(adjustmentEdit.Amount).ToString();
                if (adjustmentEdit.Amount > 0)
                {
                    cmbDrCr.SelectedValue = 1;
                    cmbDrCr.ShowSelection();
                }
                else
                {
                    cmbDrCr.SelectedValue = -1;
                    cmbDrCr.ShowSelection();
                }
                txtDueDate.Text = Utility.ToDate(adjustmentEdit.DueDate).ToString("dd-MMM-yyyy");
                txtDate.Text = Utility.ToDate(adjustmentEdit.Dated).ToString("dd-MMM-yyyy");
                // The method is set from IsNew, which is 0 or 1 like the method keys.
                cmbMethod.SelectedValue = adjustmentEdit.IsNew;
                cmbMethod.ShowSelection();
                cmbReff.SelectedValue = adjustmentEdit.ReffNo;
                cmbReff.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// After confirmation, removes the selected row and recomputes totals and the remainder.
        /// </summary>
        private void DeleteRowBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    var row = (Adjustment)MyDataGrid.SelectedItem;
                    try
                    {
                        voucher1.Adjustments.Remove(row);
                        // Clears the edit marker if the deleted row was being edited, so a later
                        // add does not update a row that is no longer in the collection.
                        if (row == adjustmentEdit)
                        {
                            adjustmentEdit = null;
                        }
                        // Renumbers the remaining rows 1, 2, 3 and so on, so serials stay
                        // contiguous after a removal.
                        int i = 1;
                        foreach (Adjustment ad in voucher1.Adjustments)
                        {
                            ad.Serial = i++;
                        }
                        MyDataGrid.Items.Refresh();
                        // The grid total is refreshed only while rows remain.
                        if (MyDataGrid.Items.Count > 0)
                        {
                            txtGridTotal.Text = voucher1.Adjustments.Sum(o => o.Amount).IndianCurrencyDC();
                        }
                        OnAccBalance = Amount - voucher1.Adjustments.Sum(o => o.Amount);
                        txtOnAcc.Text = OnAccBalance.IndianCurrencyDC();
                        txtAmount.Text = Math.Abs(OnAccBalance).ToString();
                        if (OnAccBalance > 0)
                        {
                            cmbDrCr.SelectedValue = 1;
                            cmbDrCr.ShowSelection();
                        }
                        else
                        {
                            cmbDrCr.SelectedValue = -1;
                            cmbDrCr.ShowSelection();
                        }

                        cmbMethod.txtSearch.Focus();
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

        /// <summary>
        /// Returns false and highlights the first failing field: the reference text is required
        /// only for New Reff, and the amount is always required.
        /// </summary>
        private bool Validate()
        {
            if (Convert.ToString(cmbMethod.SelectedValue) == "1" && string.IsNullOrWhiteSpace(txtReff.Text))
            {
                txtReff.Background=Brushes.LightCyan; 
                txtReff.Focus();
                return false;
            }
            if (string.IsNullOrWhiteSpace(txtAmount.Text))
            {
                txtAmount.Background = Brushes.LightCyan;
                txtAmount.Focus();
                return false;
            }
             return true;
        }

        private void dprDated_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtAmount.Focus();
            }
        }

        private void txtAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                cmbDrCr.txtSearch.Focus();
            }
        }

        /// <summary>
        /// On Enter, a due date that does not parse as a date is read as a number of days after the
        /// voucher date, so "30" gives the voucher date plus 30 days; text that is neither raises
        /// an exception, which is shown as a message.
        /// </summary>
        private void dprDueDate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (!String.IsNullOrEmpty(txtDueDate.Text))
                    {
                        if (DateTime.TryParse(txtDueDate.Text, out duedate))
                        {
                            txtDueDate.Text = duedate.ToString("dd-MMM-yyyy");
                        }
                        else
                        {
                            if (Alias == "Purchase" || Alias == "GST Inward")
                            {
                                dated = Utility.ToDate(voucher1.Dated);
                            }
                            else
                            {
                                dated = Utility.ToDate(voucher1.VoucherDate);
                            }
                            duedate = dated.AddDays(double.Parse(txtDueDate.Text));
                            txtDueDate.Text = duedate.ToString("dd-MMM-yyyy");
                        } 
                    }
                    // After the due date, focus moves to the amount with its text selected so
                    // typing replaces it.
                    txtAmount.Focus();
                    txtAmount.SelectAll();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbDrCr_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                btnAdd.Focus();
        }

        /// <summary>
        /// For a voucher with no Id, the method defaults to New Reff again once the window has
        /// loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(voucher1.Id))
            {
                cmbMethod.SelectedValue = 1;
                cmbMethod.ShowSelection();
            }
        }

        /// <summary>
        /// Focus styling is handled by the shared Utility helpers.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
