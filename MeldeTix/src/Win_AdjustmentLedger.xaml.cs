/*
 * Lets the user split a ledger's balance into bill-wise adjustment rows for the mode held in
 * Utility.Mode ("A" or "B"), changing ledger1.Adjustments in place. The constructor, the add path
 * and the delete path each recompute the grid total and the on-account remainder, which is the
 * balance minus the sum of that mode's rows with no Voucher_Id. They then put that remainder into
 * the amount box, with Dr or Cr chosen by its sign. adjustmentEdit links the edit button to the
 * add button: while it is set, the next add overwrites that row instead of appending a new one.
 * Enter moves focus from the date to the reference, due date, amount, Dr/Cr combo and add button,
 * and relay records how the window was closed.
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

namespace MeldeTix
{
    public partial class Win_AdjustmentLedger : Window
    {
        /// <summary>
        /// The ledger whose Adjustments collection this window adds to, edits and removes from
        /// directly, so the caller sees every change without any copy being returned.
        /// </summary>
        public Ledger ledger1;
        /// <summary>
        /// Row loaded by the edit button; while non-null, Click_AddRecord writes into this object
        /// instead of creating a new one, then clears it.
        /// </summary>
        Adjustment adjustmentEdit;
        /// <summary>
        /// dated keeps the last date parsed by dprDated_PreviewKeyDown; if the box is empty on
        /// Enter it keeps its previous value.
        /// </summary>
        private DateTime dated, dueDate;
        /// <summary>
        /// Ledger balance for the current mode minus the sum of that mode's unvouchered rows; its
        /// sign picks Dr (positive) or Cr (zero or negative).
        /// </summary>
        private decimal OnAccBalance;
        private string Mode;
        /// <summary>
        /// Set to "Yes" when the user quits with Escape and "No" when quitting after the remainder
        /// reaches zero; it stays empty if the window closes any other way.
        /// </summary>
        public string relay = "";
        int serial=1;

        /// <summary>
        /// Fills the form for the given ledger and shows its unvouchered rows for the current mode.
        /// Any exception is shown in a message box, leaving the window partly set up.
        /// </summary>
        public Win_AdjustmentLedger(Ledger ledger)
        {
            try
            {
                InitializeComponent();
                ledger1 = ledger;
                if (string.IsNullOrEmpty(ledger.Id))
                {
                    txtReff.Text = "" ;
                    txtAmount.Text = "";
                    txtGridTotal.Text = "";
                }
                // Keys are the signs multiplied into an entered amount: 1 for Dr, -1 for Cr.
                Dictionary<int, string> drCr = new Dictionary<int, string>() { { 1, "Dr" }, { -1, "Cr" } };
                cmbDrCr.ItemsSource = drCr;
                if (Utility.Mode == "A")
                {
                    txtGridTotal.Text = ledger1.Adjustments.Where(o => o.A == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).IndianCurrencyDC();
                    // Example: BalanceA 1000 with unvouchered A rows of 300 and -100 sums to 200,
                    // giving an on-account remainder of 800, so Dr is chosen and 800 is prefilled.
                    OnAccBalance = ledger1.BalanceA - decimal.Parse(ledger1.Adjustments.Where(o => o.A == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).ToString()).Round(2);
                    lblAmount.Text = "Upto " + ledger1.BalanceA.IndianCurrencyDC();
                    txtTotal.Text = ledger1.BalanceA.IndianCurrencyDC();
                }
                else if (Utility.Mode == "B")
                {
                    txtGridTotal.Text = ledger1.Adjustments.Where(o => o.B == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).IndianCurrencyDC();
                    // Same as the A branch but over B rows and BalanceB. With any other mode,
                    // OnAccBalance stays 0 and Cr is selected below.
                    OnAccBalance = ledger1.BalanceB - decimal.Parse(ledger1.Adjustments.Where(o => o.B == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).ToString()).Round(2);
                    lblAmount.Text = "Upto " + ledger1.BalanceB.IndianCurrencyDC();
                    txtTotal.Text = ledger1.BalanceB.IndianCurrencyDC();
                }
                txtOnAcc.Text = OnAccBalance.IndianCurrencyDC();
                // A zero remainder falls to the else branch and selects Cr.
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
                // The amount box always gets the unsigned remainder; the sign is carried by the
                // Dr/Cr selection.
                txtAmount.SelectedText = Math.Abs(OnAccBalance).ToString();
                lblAccount.Text = "Bill-wise Breakup of : " + ledger.Name;
                dprDated.SelectedText = Utility.ToDate(Utility.StartDate).ToString("dd-MMM-yyyy");
                DataContext = ledger1;
                Mode = Utility.Mode;
                // System.Linq.Dynamic.Core parses the string predicate, so mode "A" becomes "A=1"
                // and the grid lists only unvouchered rows whose A property equals 1.
                MyDataGrid.ItemsSource = ledger1.Adjustments.Where(o => string.IsNullOrEmpty(o.Voucher_Id)).AsQueryable().Where(Mode+"=1");
                dprDated.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Escape asks whether to quit. Shift+Tab (either Shift key) moves focus back one control
        /// when the source is a TextBox or an AdvanceCombo, and marks the key as handled so the
        /// default handling does not also act.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    // Closes only when Utility.Show returns its first button, which is labelled
                    // "Yes".
                    if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                    {
                        relay = "Yes";
                        Close();
                    }
                }
                if ((Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.Tab) || (Keyboard.IsKeyDown(Key.RightShift) && e.Key == Key.Tab))
                {
                    TextBox textBox = e.Source as TextBox;
                    if (textBox != null)
                    {
                        textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        e.Handled = true;
                    }
                    AdvanceCombo advanceCombo = e.Source as AdvanceCombo;
                    if (advanceCombo != null)
                    {
                        advanceCombo.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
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
        /// Loads the selected grid row into the input fields and remembers it for the next add.
        /// With no row selected, adjustmentEdit becomes null, the next line throws, and the message
        /// box shows the error.
        /// </summary>
        private void EditRowBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                adjustmentEdit = MyDataGrid.SelectedItem as Adjustment;
                txtReff.Text = adjustmentEdit.ReffNo;
                txtAmount.Text = Math.Abs(adjustmentEdit.Amount).ToString();
                // Positive amounts load as Dr and all others as Cr, matching how Click_AddRecord
                // rebuilds the sign.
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
                // Dated and DueDate are stored as numbers and converted back to display text
                // through Utility.ToDate.
                dprDated.Text = Utility.ToDate(adjustmentEdit.Dated).ToString("dd-MMM-yyyy");
                dprDueDate.Text =  Utility.ToDate(adjustmentEdit.DueDate).ToString("dd-MMM-yyyy");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the selected row after confirmation, renumbers the rows and recomputes the
        /// totals and the prefilled remainder.
        /// </summary>
        private void DeleteRowBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    Adjustment adjustment = MyDataGrid.SelectedItem as Adjustment;
                    try
                    {
                        ledger1.Adjustments.Remove(adjustment);
                        // Clears edit mode when the removed row was the one being edited, so a
                        // later add does not write into an object that is no longer in the
                        // collection.
                        if (adjustment == adjustmentEdit)
                        {
                            adjustmentEdit = null;
                        }
                        // Renumbers every adjustment in the collection, whatever its mode or
                        // voucher, as 1, 2, 3 and so on in collection order.
                        int i = 1;
                        foreach (var adj in ledger1.Adjustments)
                        {
                            adj.RecordNumber = i++;
                        }
                        // The grid source is rebuilt and refreshed so it shows the collection
                        // without the removed row.
                        MyDataGrid.ItemsSource = ledger1.Adjustments.Where(o => string.IsNullOrEmpty(o.Voucher_Id)).AsQueryable().Where(Mode + "=1");
                        MyDataGrid.Items.Refresh();
                        if (Utility.Mode == "A")
                        {
                            txtGridTotal.Text = ledger1.Adjustments.Where(o => o.A == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).IndianCurrencyDC();
                            OnAccBalance = (ledger1.BalanceA - decimal.Parse(ledger1.Adjustments.Where(o => o.A == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).ToString())).Round(2);
                        }
                        else if (Utility.Mode == "B")
                        {
                            txtGridTotal.Text = ledger1.Adjustments.Where(o => o.B == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).IndianCurrencyDC();
                            OnAccBalance = (ledger1.BalanceB - decimal.Parse(ledger1.Adjustments.Where(o => o.B == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).ToString())).Round(2);
                        }
                        txtOnAcc.Text = OnAccBalance.IndianCurrencyDC();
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
                        txtAmount.Text = "";
                        // Clearing first makes SelectedText fill an empty box with the new
                        // remainder.
                        txtAmount.SelectedText = Math.Abs(OnAccBalance).ToString();
                        dprDated.SelectAll();
                        dprDated.Focus();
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
        /// Validates the inputs, then either appends a new row or updates the one being edited. It
        /// refreshes the grid and totals, resets the inputs for the next entry, and offers to quit
        /// once the remainder reaches zero.
        /// </summary>
        private void Click_AddRecord(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Validate())
                {
                    Adjustment adjustment;
                    if (adjustmentEdit == null)
                    {
                        adjustment = new Adjustment();
                        // The new row's RecordNumber is one more than the count of rows for this
                        // mode, vouchered ones included; with 3 such rows the new row gets 4.
                        serial = ledger1.Adjustments.AsQueryable().Where(Mode+"=1").ToList().Count + 1;
                        adjustment.RecordNumber = serial++;
                        adjustment.Serial = 1;
                    }
                    else
                    {
                        adjustment = adjustmentEdit;
                    }
                    adjustment.ReffNo = txtReff.Text;
                    // Sign times magnitude: choosing Cr (-1) and entering 250 stores -250.
                    adjustment.Amount = decimal.Parse(cmbDrCr.SelectedValue.ToString()) * decimal.Parse(txtAmount.Text);
                    // Stores the date as an integer built from the yyyyMMdd digits.
                    adjustment.Dated = int.Parse(DateTime.Parse(dprDated.Text).ToString("yyyyMMdd"));

                    if (string.IsNullOrEmpty(dprDueDate.Text))
                    {
                        // With no due date entered, the due date defaults to the bill date.
                        adjustment.DueDate = adjustment.Dated;
                    }
                    else
                    {
                        adjustment.DueDate = int.Parse(DateTime.Parse(dprDueDate.Text).ToString("yyyyMMdd"));
                    }
                    adjustment.LedgerId = ledger1.Id;
                    adjustment.IsNew = 1;
                    if (Utility.Mode == "A")
                    {
                        adjustment.A = 1;
                        // Both modes set AB along with their own flag; only the flag for the
                        // current mode is set here.
                        adjustment.AB = 1;
                    }
                    else if (Utility.Mode == "B")
                    {
                        adjustment.B = 1;
                        adjustment.AB = 1;
                    }

                    if (adjustmentEdit == null)
                    {
                        ledger1.Adjustments.Add(adjustment);
                    }
                    else
                    {
                        // An edited row is already in the collection, so it is not added again;
                        // edit mode simply ends.
                        adjustmentEdit = null;
                    }
                    MyDataGrid.ItemsSource = ledger1.Adjustments.Where(o => string.IsNullOrEmpty(o.Voucher_Id)).AsQueryable().Where(Mode+"=1");
                    MyDataGrid.Items.Refresh();
                    // Scrolls to the added or edited row so it is visible after the refresh.
                    MyDataGrid.ScrollIntoView(adjustment);
                    if (Utility.Mode == "A")
                    {
                        txtGridTotal.Text = ledger1.Adjustments.Where(o => o.A == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).IndianCurrencyDC();
                        OnAccBalance = (ledger1.BalanceA - decimal.Parse(ledger1.Adjustments.Where(o => o.A == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).ToString())).Round(2);
                    }
                    else if (Utility.Mode == "B")
                    {
                        txtGridTotal.Text = ledger1.Adjustments.Where(o => o.B == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).IndianCurrencyDC();
                        OnAccBalance = (ledger1.BalanceB - decimal.Parse(ledger1.Adjustments.Where(o => o.B == 1 && string.IsNullOrEmpty(o.Voucher_Id)).Sum(o => o.Amount).ToString())).Round(2);
                    }
                    txtOnAcc.Text = OnAccBalance.IndianCurrencyDC();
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
                    txtAmount.Text = "";
                    txtAmount.SelectedText = Math.Abs(OnAccBalance).ToString();
                    txtReff.Text = "";
                    dprDueDate.Text = "";
                    dprDated.SelectAll();
                    dprDated.Focus();
                    // Once the rows account for the whole balance, the user is offered to close;
                    // relay "No" separates this exit from an Escape exit.
                    if (OnAccBalance == 0)
                    {
                        if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                        {
                            relay = "No";
                            Close();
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
        /// Checks only that the reference is non-empty and the amount is not blank. It highlights
        /// and focuses the first failing box; whether the amount parses is left to Click_AddRecord.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrEmpty(txtReff.Text))
            {
                txtReff.Background = Brushes.LightCyan;
                txtReff.Focus();
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtAmount.Text))
            {
                txtAmount.Background = Brushes.LightCyan;
                txtAmount.Focus();
                return false;
            }
            else
                return true;
        }
        private void txtReff_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                dprDueDate.Focus();
            }
        }
        /// <summary>
        /// On Enter, normalises a typed date to dd-MMM-yyyy. A date later than Utility.StartDate
        /// keeps focus on the date box; any other date moves focus to the reference box.
        /// </summary>
        private void dprDated_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if(!string.IsNullOrEmpty(dprDated.Text))
                    {
                        dated = Utility.ToDate(dprDated.Text);
                        dprDated.Text = dated.ToString("dd-MMM-yyyy");
                    }
                    if (dated > Utility.ToDate(Utility.StartDate))
                    {
                        dprDated.Focus();
                    }
                    else
                    {
                        txtReff.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void txtAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Focus goes to the combo's inner search box instead of the combo itself, so
                    // typing can pick Dr or Cr straight away.
                    cmbDrCr.txtSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// On Enter, reformats a non-empty due date to dd-MMM-yyyy and moves on to the amount; an
        /// empty due date is left empty and later defaults to the bill date.
        /// </summary>
        private void dprDueDate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (!string.IsNullOrEmpty(dprDueDate.Text))
                    {
                        DateTime dueDate = Utility.ToDate(dprDueDate.Text);
                        dprDueDate.Text = dueDate.ToString("dd-MMM-yyyy");
                    }
                    txtAmount.Focus();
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
            {
                btnAdd.Focus();
            }
        }

        /// <summary>
        /// Focus highlighting is delegated to Utility so this window behaves like the others that
        /// use it.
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
