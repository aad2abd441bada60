/*
 * Lets the user split a voucher's amount into bill-wise references, each kept as a pair of
 * Adjustment rows in voucher1.Adjustments. The constructor loads the ledger's existing references,
 * takes the amount to split as the negated voucher amount, and shows only RecordNumber 1 rows in
 * the grid. Click_AddRecord checks the entry with Validate, then writes or rewrites a row on
 * Ledger_Id and a mirror row on LedgerId2 that has the opposite sign and the next serial.
 * EditRowBtn_Click fills the entry fields and sets adjustmentEdit, so the next save updates that
 * pair; DeleteRowBtn_Click removes a pair and renumbers the serials. After each change the grid
 * total and the unallocated remainder are recomputed.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_AdjustmentSupplyVoucher.xaml
    /// </summary>
    public partial class Win_AdjustmentSupplyVoucher : Window
    {
        /// <summary>
        /// The voucher being broken up. Its Adjustments collection is read and changed directly, so
        /// the rows added here stay on the caller's voucher after the window closes.
        /// </summary>
        Voucher voucher1;
        /// <summary>
        /// When null, the next save adds a new pair. Otherwise it holds the RecordNumber 1 row
        /// loaded by EditRowBtn_Click, which the save overwrites. Inside Click_AddRecord it briefly
        /// holds the pair's mirror row.
        /// </summary>
        Adjustment adjustmentEdit = null;
        /// <summary>
        /// The references already on record for the two ledgers, used as the choices of the
        /// reference combo in Adjust mode.
        /// </summary>
        private List<Adjustment> LedgerAdjustments = new List<Adjustment>();
        /// <summary>
        /// Scratch values used only while the typed due date is turned into a date.
        /// </summary>
        DateTime duedate = new DateTime();
        DateTime dated = new DateTime();
        /// <summary>
        /// The total to be split: the voucher amount with its sign flipped. Every on-account figure
        /// is this minus the sum of the RecordNumber 1 rows.
        /// </summary>
        decimal Amount = decimal.Zero;
        /// <summary>
        /// Set when the window is closed with Escape: "No" if at least one visible row exists,
        /// "Yes" if none.
        /// </summary>
        public string relay = "";
        /// <summary>
        /// The serial to give the next new pair's first row. Its mirror row gets this serial plus
        /// one.
        /// </summary>
        int serial = 1;
        public Win_AdjustmentSupplyVoucher(Voucher voucher,string Alias)
        {
            try
            {
                InitializeComponent();

                voucher1 = voucher;
                // Continues after the highest serial already present. With serials 1 to 4 the next
                // pair starts at 5; with no rows, DefaultIfEmpty gives 0, so it starts at 1.
                serial = voucher1.Adjustments.Select(o => o.Serial).DefaultIfEmpty(0).Max() + 1;

                // Method choices. Key 1 means a new reference typed into txtReff, and key 0 means
                // adjusting an existing reference picked from cmbReff. Click_AddRecord and
                // cmbMethod_SelectionChanged compare against these keys.
                Dictionary<int, string> Item = new Dictionary<int, string>();

                Item.Add(1, "New Reff");

                Item.Add(0, "Adjust");

                cmbMethod.ItemsSource = Item;

                // Dr maps to 1 and Cr to -1. Click_AddRecord multiplies the typed amount by the
                // chosen key, so the key is the sign of the stored row.
                Dictionary<int, string> DrCr = new Dictionary<int, string>();

                DrCr.Add(1, "Dr");

                DrCr.Add(-1, "Cr");

                cmbDrCr.ItemsSource = DrCr;

                if (string.IsNullOrEmpty(voucher.Id))
                {
                    txtReff.Text = "";
                    cmbReff.SelectedValue = null;
                    cmbMethod.SelectedValue = null;
                    txtAmount.Text = "";
                }
                LedgerAdjustments = ApiHelper.LoadListAdjustments(voucher.Ledger_Id,voucher.LedgerId2).ToList();

                cmbReff.ItemsSource = LedgerAdjustments;

                // Rows loaded with the voucher get their display text for the grid's method column
                // from IsNew, the same way a save sets it.
                foreach (Adjustment adj in voucher1.Adjustments.Where(o => o.RecordNumber == 1))
                {
                    if (adj.IsNew == 0)
                    {
                        adj.IsNewV = "Adjust";
                    }
                    else
                    {
                        adj.IsNewV = "New Reff";
                    }
                }

                // The negated voucher amount decides the default side. A voucher amount of -5000
                // gives 5000, so Dr is preselected; +5000 gives -5000 and Cr.
                Amount = decimal.MinusOne * voucher1.Amount;
                if (Amount > decimal.Zero)
                {
                    cmbDrCr.SelectedValue = 1;
                    cmbDrCr.ShowSelection();
                }
                else
                {
                    cmbDrCr.SelectedValue = -1;
                    cmbDrCr.ShowSelection();
                }

                txtGridTotal.Text = voucher1.Adjustments.Where(o=>o.RecordNumber==1).Sum(o=>o.Amount).IndianCurrencyDC();
                
                // The part not yet assigned to any reference. With Amount 5000 and one Dr row of
                // 2000 it shows 3000.
                txtOnAcc.Text = (Amount - voucher1.Adjustments.Where(o => o.RecordNumber == 1).Sum(o => o.Amount)).IndianCurrencyDC();

                if (voucher.LedgerIndexNav.LedgerNav != null)
                {
                    lblAccount.Text = "Bill-wise Breakup of : " + voucher.LedgerIndexNav.LedgerNav.Name;
                }
                lblAmount.Text = "Upto "+ Amount.IndianCurrencyDC();

                txtTotal.Text = Amount.IndianCurrencyDC();

                this.DataContext = voucher1;
                // The grid is bound to a filtered query rather than to the collection itself, so
                // it does not see added or removed rows. The handlers below reassign ItemsSource
                // after every change.
                MyDataGrid.ItemsSource = voucher1.Adjustments.Where(o=>o.RecordNumber==1);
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
                // balance is computed but not used by the steps below.
                decimal balance = Amount - voucher1.Adjustments.Where(o => o.RecordNumber == 1).Sum(o => o.Amount);
                if (e.Key == Key.Escape)
                {
                    if (Utility.Show("Quit ?", "Yes", "No") == Utility.MessageResult.Button1)
                    {
                        if(voucher1.Adjustments.Where(o=>o.RecordNumber==1).ToList().Count > 0)
                        {
                            this.relay = "No";
                        }
                        else
                        {
                            this.relay = "Yes";
                        }
                       
                        this.Close();
                    }
                }
                // Shift+Tab from a TextBox or an AdvanceCombo moves focus to the previous control
                // and marks the key handled. Other sources keep the default handling.
                if ((Keyboard.IsKeyDown(Key.LeftShift) && e.Key == Key.Tab) || Keyboard.IsKeyDown(Key.RightShift) && e.Key == Key.Tab)
                {
                    TextBox textBox = e.Source as TextBox;
                    if (textBox != null)
                    {
                        textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        e.Handled = true;
                    }

                    AdvanceCombo AdvanceCombo = e.Source as AdvanceCombo;
                    if (AdvanceCombo != null)
                    {
                        AdvanceCombo.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        private void cmbMethod_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedValue is the dictionary key set up in the constructor. Adjust ("0")
                // switches to the reference combo and clears the date, which the picked reference
                // then fills. New Reff switches to the text box and defaults the date to the
                // voucher date.
                if (cmbMethod.SelectedValue.ToString() == "0")
                {
                    txtReff.Visibility = System.Windows.Visibility.Collapsed;
                    cmbReff.Visibility = System.Windows.Visibility.Visible;
                    txtDate.Text = "";
                    // In Adjust mode the due date is disabled, because cmbReff_SelectionChanged
                    // copies it from the picked reference.
                    txtDueDate.IsEnabled = false;
                    cmbReff.txtSearch.Focus();
                }
                else
                {
                    cmbReff.Visibility = System.Windows.Visibility.Collapsed;
                    txtReff.Visibility = System.Windows.Visibility.Visible;
                    txtReff.Focus();
                    txtDueDate.IsEnabled = true;
                    txtDate.Text = voucher1.VoucherDate.ToDate().ToString("dd-MMM-yyyy");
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
        private void cmbReff_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // The selected reference fills the amount, due date and bill date. The stored
                // integer dates are turned back into dates through ToDate.
                string value = cmbReff.SelectedValue.ToString();
                // The amount box always holds a positive figure, and the sign is carried by the
                // Dr/Cr combo.
                txtAmount.Text = Math.Abs(((Adjustment)cmbReff.SelectedItem).Amount).ToString();
                txtDueDate.Text = ((Adjustment)cmbReff.SelectedItem).DueDate.ToDate().ToString("dd-MMM-yyyy");
                txtDate.Text = ((Adjustment)cmbReff.SelectedItem).Dated.ToDate().ToString("dd-MMM-yyyy");
                // The opposite side of the existing reference is preselected, so saving settles
                // it. A reference stored at +1500 selects Cr, and a save then stores -1500.
                if (((Adjustment)cmbReff.SelectedItem).Amount > decimal.Zero)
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
        private void Click_AddRecord(object sender, RoutedEventArgs e)
        {
            try
            {
                // Validate highlights and focuses the first missing field and returns false;
                // nothing is changed in that case.
                if (Validate())
                {
                    // This local value is the serial of the first row of the pair being saved,
                    // whether new or edited. The mirror row is always looked up or created at this
                    // value plus one.
                    int serial = 0;
                    Adjustment item;
                    if (adjustmentEdit == null)
                    {
                        item = new Adjustment();
                        // A new pair takes the next two serials, the mirror row the second, as
                        // each row of a voucher is saved under its own serial. Numbering
                        // continues after the highest serial of the rows already present.
                        item.Serial = serial = this.serial;
                        this.serial += 2;
                        item.RecordNumber = 1;
                    }
                    else
                    {
                        item = adjustmentEdit;
                        serial = item.Serial;
                    }
                    // Dates are stored as integers in yyyyMMdd form. An empty or unparsable
                    // txtDate makes DateTime.Parse throw, and the catch only shows the message.
                    item.Dated = int.Parse(DateTime.Parse(txtDate.Text).ToString("yyyyMMdd"));
                    item.LedgerId = voucher1.Ledger_Id;
                    // An empty due date falls back to the bill date.
                    if (string.IsNullOrEmpty(txtDueDate.Text))
                    {
                        item.DueDate = item.Dated;
                    }
                    else
                    {
                        item.DueDate = int.Parse(DateTime.Parse(txtDueDate.Text).ToString("yyyyMMdd"));
                    }


                    if (cmbMethod.SelectedValue.ToString()=="1")
                    {
                        item.IsNew = 1;
                        item.ReffNo = txtReff.Text;
                        item.IsNewV = "New Reff";
                        // A new reference on the Ledger_Id row is labelled with the name of the
                        // other ledger (LedgerId2). The mirror row below uses the name of
                        // Ledger_Id.
                        item.Remark = ApiHelper.Get<Ledger>(voucher1.LedgerId2, "N", "").Name;
                    }
                    else
                    {
                        item.IsNew = 0;
                        item.ReffNo = cmbReff.SelectedValue.ToString();
                        item.IsNewV = "Adjust";
                        // In Adjust mode both rows copy the remark of the picked reference, or an
                        // empty string when it has none.
                        item.Remark = ((Adjustment)cmbReff.SelectedItem).Remark??"";
                    }
                    
                    // The side picked in the Dr/Cr combo gives the sign of the first-ledger row,
                    // Dr positive and Cr negative. With no side picked the row is stored negative.
                    decimal drCr = cmbDrCr.SelectedValue == null ? decimal.MinusOne : Convert.ToDecimal(cmbDrCr.SelectedValue);
                    item.Amount = drCr * decimal.Parse(txtAmount.Text);


                    if (adjustmentEdit == null)
                    {
                        voucher1.Adjustments.Add(item);
                        MyDataGrid.ScrollIntoView(item);
                    }
                    else
                    {
                        // The edited visible row is updated in place, and its RecordNumber 2 row
                        // with the next serial is updated in place by the block below. If none
                        // exists, a new one is added with that serial.
                        adjustmentEdit = voucher1.Adjustments.Where(o => o.RecordNumber == 2 && o.Serial == serial + 1).FirstOrDefault();
                    }

                    // From here on, item is the mirror row on LedgerId2. It is either newly
                    // created with RecordNumber 2 or the existing one found above.
                    item = new Adjustment();
                    if (adjustmentEdit == null)
                    {
                        item = new Adjustment();
                        item.Serial = serial + 1;
                        item.RecordNumber = 2;
                    }
                    else
                    {
                        item = adjustmentEdit;
                    }
                    // The mirror row repeats the date, due date, method and reference of the first
                    // row, so both sides of the pair describe the same bill.
                    item.Dated = int.Parse(DateTime.Parse(txtDate.Text).ToString("yyyyMMdd"));
                    item.LedgerId = voucher1.LedgerId2;
                    if (string.IsNullOrEmpty(txtDueDate.Text))
                    {
                        item.DueDate = item.Dated;
                    }
                    else
                    {
                        item.DueDate = int.Parse(DateTime.Parse(txtDueDate.Text).ToString("yyyyMMdd"));
                    }

                    if (cmbMethod.SelectedValue.ToString() == "1")
                    {
                        item.IsNew = 1;
                        item.ReffNo = txtReff.Text;
                        item.IsNewV = "New Reff";
                        item.Remark = ApiHelper.Get<Ledger>(voucher1.Ledger_Id, "N", "").Name;
                    }
                    else
                    {
                        item.IsNew = 0;
                        item.ReffNo = cmbReff.SelectedValue.ToString();
                        item.IsNewV = "Adjust";
                        item.Remark = ((Adjustment)cmbReff.SelectedItem).Remark ?? "";
                    }

                    // The mirror row on LedgerId2 takes the opposite sign. Entering 1000 as Cr gives
                    // -1000 on Ledger_Id and +1000 here, so each pair sums to zero.
                    item.Amount = decimal.MinusOne * drCr * decimal.Parse(txtAmount.Text);

                    if (adjustmentEdit == null)
                    {
                        voucher1.Adjustments.Add(item);

                        MyDataGrid.ScrollIntoView(item);
                    }
                    else
                    {
                        adjustmentEdit = null;
                    }

                    // Refresh redraws the edited rows. Reassigning ItemsSource afterwards re-runs
                    // the filter, so newly added rows appear.
                    ICollectionView view = this.MyDataGrid.Items;
                    view.Refresh();

                    MyDataGrid.ItemsSource = voucher1.Adjustments.Where(o => o.RecordNumber == 1);
                    txtGridTotal.Text = voucher1.Adjustments.Where(o => o.RecordNumber == 1).Sum(o => o.Amount).IndianCurrencyDC();
                    // The remainder shown after the save is Amount minus the new total of the
                    // visible rows.
                    txtOnAcc.Text = (Amount - decimal.Parse(voucher1.Adjustments.Where(o => o.RecordNumber == 1).Sum(o => o.Amount).ToString())).IndianCurrencyDC();

                    txtReff.Text = "";
                    txtDueDate.Text = "";
                    // Resets the entry row after saving. The ShowSelection calls follow each programmatic
                    // selection on an AdvanceCombo.
                    cmbMethod.SelectedValue = null;
                    cmbMethod.ShowSelection();
                    cmbReff.SelectedValue = null;
                    cmbReff.ShowSelection();
                    txtAmount.Text = "";
                    cmbMethod.txtSearch.Focus();
                    cmbMethod.ShowSelection();

                    cmbDrCr.SelectedValue = null;
                    cmbDrCr.ShowSelection();
                    cmbMethod.txtSearch.Focus();

                    // When the rows now account for the whole amount exactly, the user is offered
                    // to close the window.
                    decimal totalbalance = Amount - voucher1.Adjustments.Where(o => o.RecordNumber == 1).Sum(o => o.Amount);
                    if (totalbalance == decimal.Zero)
                    {
                        if (Utility.Show("Quit ?", "Yes", "No") == Utility.MessageResult.Button1)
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
        /// The grid's selected row is assumed to be an Adjustment. With nothing selected the cast
        /// gives null, and reading IsNew throws into the catch.
        /// </summary>
        private void EditRowBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The pair's RecordNumber 2 row is kept; saving the edit updates it in place.
              
                adjustmentEdit = (Adjustment)MyDataGrid.SelectedItem;
               
                // The reference control is shown to match how the row was created: IsNew 0 uses
                // the combo and IsNew 1 uses the text box.
                if (adjustmentEdit.IsNew == 0)
                {
                    cmbReff.Visibility = System.Windows.Visibility.Visible;

                    txtReff.Visibility = System.Windows.Visibility.Collapsed;

                    cmbReff.SelectedValue = adjustmentEdit.ReffNo;

                    cmbReff.ShowSelection();
                }
                else
                {
                    cmbReff.Visibility = System.Windows.Visibility.Collapsed;
                    txtReff.Visibility = System.Windows.Visibility.Visible;

                    txtReff.Text = adjustmentEdit.ReffNo;
                }

                txtAmount.Text = Math.Abs(adjustmentEdit.Amount).ToString();

                // Follows the sign rule of Click_AddRecord: a positive stored amount means Dr (1)
                // and a negative one means Cr (-1).
                if (adjustmentEdit.Amount > decimal.Zero)
                {
                    cmbDrCr.SelectedValue = 1;
                    cmbDrCr.ShowSelection();
                }
                else
                {
                    cmbDrCr.SelectedValue = -1;
                    cmbDrCr.ShowSelection();
                }

                txtDueDate.Text = adjustmentEdit.DueDate.ToDate().ToString("dd-MMM-yyyy");
                txtDate.Text = adjustmentEdit.Dated.ToDate().ToString("dd-MMM-yyyy");


                // IsNew holds 1 or 0, the same values as the method keys, so the combo shows the
                // row's original method.
                cmbMethod.SelectedValue = adjustmentEdit.IsNew;
                cmbMethod.ShowSelection();

                cmbReff.SelectedValue = adjustmentEdit.ReffNo;
                cmbReff.ShowSelection();

                cmbMethod.txtSearch.Focus();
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
                // The default button is No, so only an explicit Yes deletes.
                if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    Adjustment MyRow = (Adjustment)MyDataGrid.SelectedItem;

                    try
                    {
                       voucher1.Adjustments.Remove(MyRow);
                        // If the deleted row was loaded for editing, the pending edit is dropped,
                        // so the next save adds a new pair.
                        if (MyRow == adjustmentEdit)
                        {
                            adjustmentEdit = null;
                        }
                        // MyRow is already gone, so this removes its paired RecordNumber 2 row,
                        // which carries the next serial.
                        voucher1.Adjustments.Remove(voucher1.Adjustments.Where(o => o.RecordNumber == 2 && o.Serial == MyRow.Serial + 1).FirstOrDefault());
                        // Worked example of the renumbering: with pairs 1/2, 3/4 and 5/6, deleting
                        // the pair at 3 leaves 1/2 and 5/6, which become 1/2 and 3/4, and serial
                        // becomes 5.
                        int nextSerial = 1;
                        // Serials are renumbered consecutively from 1 per remaining pair, each
                        // mirror row keeping the serial after its row's. The field serial
                        // continues after the last one.
                        var pairs = voucher1.Adjustments.Where(o => o.RecordNumber == 1).Select(o => new { Row = o, Mirror = voucher1.Adjustments.Where(m => m.RecordNumber == 2 && m.Serial == o.Serial + 1).FirstOrDefault() }).ToList();
                        foreach (var pair in pairs)
                        {
                            pair.Row.Serial = nextSerial++;
                            if (pair.Mirror != null)
                            {
                                pair.Mirror.Serial = nextSerial;
                            }
                            nextSerial++;
                        }
                        this.serial = nextSerial;
                        ICollectionView view = this.MyDataGrid.Items;
                        view.Refresh();
                        MyDataGrid.ItemsSource = voucher1.Adjustments.Where(o => o.RecordNumber == 1);
                        // With no rows left, both totals are blanked instead of showing zero and
                        // the full amount.
                        if (MyDataGrid.Items.Count > 0)
                        {
                            txtGridTotal.Text = voucher1.Adjustments.Where(o => o.RecordNumber == 1).Sum(o => o.Amount).IndianCurrencyDC();
                            txtOnAcc.Text = (Amount - decimal.Parse(voucher1.Adjustments.Where(o => o.RecordNumber == 1).Sum(o => o.Amount).ToString())).IndianCurrencyDC();
                        }
                        else
                        {
                            txtGridTotal.Text = "";
                            txtOnAcc.Text = "";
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
        /// Only two conditions are checked, in order: a typed reference when the method is New
        /// Reff, and a non-blank amount. The amount's format and the choice of reference in Adjust
        /// mode are left to the parsing in Click_AddRecord.
        /// </summary>
        private bool Validate()
        {
            if (Convert.ToString(cmbMethod.SelectedValue) == "1" && string.IsNullOrWhiteSpace(txtReff.Text))
            {
                // The failing field is tinted LightCyan.
                txtReff.Background = System.Windows.Media.Brushes.LightCyan;
                txtReff.Focus();
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtAmount.Text))
            {
                txtAmount.Background = System.Windows.Media.Brushes.LightCyan;
                txtAmount.Focus();
                return false;
            }
            
            return true;
        }
        /// <summary>
        /// Enter on the bill date jumps to the amount.
        /// </summary>
        private void dprDated_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtAmount.Focus();
            }
        }
        /// <summary>
        /// Enter in the amount moves to the Dr/Cr combo, and from there cmbDrCr_PreviewKeyDown
        /// moves on to the Add button.
        /// </summary>
        private void txtAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                cmbDrCr.txtSearch.Focus();
            }
        }
        private void dprDueDate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // The due date accepts either a date or a day count. Text that parses as a
                    // date is reformatted as dd-MMM-yyyy; otherwise it is read as days after the
                    // voucher date, so "30" gives the voucher date plus 30 days. Text that is
                    // neither makes double.Parse throw, and the message is shown.
                    if (!string.IsNullOrEmpty(txtDueDate.Text))
                    {
                        if (DateTime.TryParse(txtDueDate.Text, out duedate))
                        {
                            txtDueDate.Text = duedate.ToString("dd-MMM-yyyy");
                        }
                        else
                        {
                            dated = voucher1.VoucherDate.ToDate();
                            duedate = dated.AddDays(double.Parse(txtDueDate.Text));
                            txtDueDate.Text = duedate.ToString("dd-MMM-yyyy");
                        }
                    }
                    // Whether or not a due date was entered, Enter moves to the amount and selects
                    // its text, so it can be typed over.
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
        /// Focus styling for the text boxes is handled by the shared Utility helpers.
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
