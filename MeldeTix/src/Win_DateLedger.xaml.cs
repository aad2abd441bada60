/*
 * Shows a dialog that collects a ledger, a date range and a report style, then closes and hands
 * the choices back through the public `arguments` dictionary, which the caller reads after the
 * window closes. The Enter key moves focus from the ledger picker to From Date, To Date, the style
 * combo and the OK button. FromDate and ToDate hold the last accepted dates, and the date boxes
 * revert to them whenever a typed range is rejected. For the four final-accounts aliases, the
 * ledger picker is hidden and the style comes from a control-room setting.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_DateLedger.xaml
    /// </summary>
    public partial class Win_DateLedger : Window
    {
        /// <summary>
        /// Filled only when the window closes through Escape or OK, with the keys LedgerId,
        /// FromDate, ToDate, LedgerName and Style; both dates are written as yyyyMMdd text.
        /// </summary>
        public Dictionary<string, string> arguments = new Dictionary<string, string>();
        /// <summary>
        /// FromDate and ToDate change only after a range passes the check, so they always hold the
        /// last range that did not run backwards.
        /// </summary>
        public DateTime FromDate;
        public DateTime ToDate;
        /// <summary>
        /// Starts as the constructor's LedgerId and changes on each selection change and on OK.
        /// selectedLedgerName is set only in Ok_Click, so an Escape before OK reports it as null.
        /// </summary>
        public string selectedLedgerId;
        public string selectedLedgerName;
        /// <summary>
        /// Kept so that cmbLedger_GotFocus can reload the list with the same group filter.
        /// </summary>
        string LedgerGroup;
        string Alias;
        public string Style;
        /// <summary>
        /// LedgerId preselects a ledger, and LedgerGroupId filters the ledger list. Alias sets the
        /// mode: "Report Ledger" adds the Inventory style, and the four final-accounts aliases hide
        /// the ledger picker.
        /// </summary>
        public Win_DateLedger(DateTime fromDate, DateTime toDate, string LedgerId, string Alias, string LedgerGroupId = "")
        {
            // A failure anywhere in this block is shown in a message box, and the preselection
            // after the catch still runs.
            try
            {
                InitializeComponent();
                LedgerGroup = LedgerGroupId;
                this.Alias = Alias;
                List<Ledger> Ledgers = ApiHelper.LoadLedgerVM(LedgerGroupId, "1");
                cmbLedger.ItemsSource = Ledgers;
                cmbLedger.DisplayMemberPath = "Name,!Alias,!Address1,!Address2,City,!GSTIN,>Balance=BalanceV,Search=%SpaceSearchingLedger";
                // Each key equals its value, so the combo's selected value is the style name
                // itself.
                Dictionary<string, string> styles = new Dictionary<string, string>();
                styles.Add("Summarized", "Summarized");
                styles.Add("Detailed", "Detailed");
                if (Alias == "Report Ledger")
                {
                    styles.Add("Inventory", "Inventory");
                }

                cmbStyle.ItemsSource = styles;

                selectedLedgerId = LedgerId;
                FromDate = fromDate;
                ToDate = toDate;
                txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                txtFromDate.Text = FromDate.ToString("dd-MMM-yyyy");
                // Summarized is the default, and Style is copied at once so that an Escape before
                // any style change still reports it.
                cmbStyle.SelectedValue = "Summarized";
                cmbStyle.ShowSelection();
                Style = cmbStyle.SelectedValue.ToString();
                // Final-accounts reports need no ledger, so their default style comes from the
                // "Default Nature of Final Accounts" control-room entry and focus starts at From
                // Date. If that entry is absent, FirstOrDefault returns null and the catch below
                // shows the exception.
                if (Alias == "Profit/Loss" || Alias == "Balance Sheet" || Alias == "T-Format Profit/Loss" || Alias == "T-Format Balance Sheet")
                {
                    cmbStyle.SelectedValue = Utility.ControlRooms.Where(o=>o.Feature == "Default Nature of Final Accounts").FirstOrDefault().SelectedValue;
                    cmbStyle.ShowSelection();
                    Style = cmbStyle.SelectedValue.ToString();
                    lblPartyName.Visibility = Visibility.Collapsed;
                    cmbLedger.Visibility = Visibility.Collapsed;
                    txtFromDate.Focus();
                    txtFromDate.SelectAll();
                }
                else
                {
                    cmbLedger.txtSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // This runs outside the try so that a preselection is still attempted after a load
            // error. A null or whitespace id leaves the picker without a selection.
            if (!string.IsNullOrWhiteSpace(LedgerId))
            {
                cmbLedger.SelectedValue = LedgerId;
                cmbLedger.ShowSelection();
            }
        }
        private void Page_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Escape reports the last accepted values and not the current text of the date
                // boxes, so unconfirmed edits are dropped.
                if (e.Key == Key.Escape)
                {
                    arguments = new Dictionary<string, string>() { { "LedgerId", selectedLedgerId }, { "FromDate", FromDate.ToString("yyyyMMdd") }, { "ToDate", ToDate.ToString("yyyyMMdd") }, { "LedgerName", selectedLedgerName }, { "Style", Style } };
                    Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedger_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // The text is selected so that typing replaces the whole date.
                if (e.Key == Key.Return)
                {
                    txtFromDate.Focus();
                    txtFromDate.SelectAll();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedger_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Keeps the remembered id in step with the picker, which Ok_Click falls back on. A
                // null SelectedValue makes ToString throw, and the message box shows the error.
                selectedLedgerId = cmbLedger.SelectedValue.ToString();
                cmbLedger.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is replaced each time the picker gets focus, which can clear its
                // selection, so the remembered id is put back before it is read.
                if (cmbLedger.SelectedValue == null)
                {
                    cmbLedger.SelectedValue = selectedLedgerId;
                }
                // The ledger is read only when the picker is visible. For final-accounts reports
                // the id stays as passed in and the name stays null.
                if (Alias != "Profit/Loss" && Alias != "Balance Sheet" && Alias != "T-Format Profit/Loss" && Alias != "T-Format Balance Sheet")
                {
                    selectedLedgerId = cmbLedger.SelectedValue.ToString();
                    selectedLedgerName = ((Ledger)cmbLedger.SelectedItem).Name;
                    cmbLedger.ShowSelection();
                }
                // Only a strictly earlier To Date is rejected, so equal dates pass. For example,
                // From on the 10th and To on the 1st fails: both boxes revert, the catch puts the
                // message in lblError, and the window stays open.
                if (Utility.ToDate(txtToDate.Text) < Utility.ToDate(txtFromDate.Text))
                {
                    txtFromDate.Text = FromDate.ToString("dd-MMM-yyyy");
                    txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                    throw new Exception("From Date must be smaller than the TO Date");
                }
                // The dates are committed only after the check, so the fields never hold a
                // reversed range.
                FromDate = Utility.ToDate(txtFromDate.Text);
                ToDate = Utility.ToDate(txtToDate.Text);
                arguments = new Dictionary<string, string>() { { "LedgerId", selectedLedgerId }, { "FromDate", FromDate.ToString("yyyyMMdd") }, { "ToDate", ToDate.ToString("yyyyMMdd") }, { "LedgerName", selectedLedgerName }, { "Style", Style } };
                Close();
                e.Handled = true;
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }
        }


        /// <summary>
        /// Enter on From Date checks the range against the current To Date text. If the range
        /// passes, focus moves on, both dates are committed, and both boxes are rewritten as
        /// dd-MMM-yyyy.
        /// </summary>
        private void txtFromDate_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    lblError.Text = "";
                    try
                    {
                        if (Utility.ToDate(txtToDate.Text) < Utility.ToDate(txtFromDate.Text))
                        {
                            txtFromDate.Text = FromDate.ToString("dd-MMM-yyyy");
                            txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                            txtFromDate.Focus();
                            txtFromDate.SelectAll();
                            throw new Exception("From Date must be smaller than the TO Date");
                        }
                        // e.Source is the TextBox that received the key, and Next follows the tab
                        // order from it.
                        TextBox obj = e.Source as TextBox;
                        if (obj != null)
                        {
                            (obj as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        txtToDate.SelectAll();
                        FromDate = Utility.ToDate(txtFromDate.Text);
                        ToDate = Utility.ToDate(txtToDate.Text);
                        txtFromDate.Text = FromDate.ToString("dd-MMM-yyyy");
                        txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                        e.Handled = true;
                    }
                    catch (Exception ex)
                    {
                        lblError.Text = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Enter on To Date commits it without comparing it to From Date. The range is checked
        /// again in Ok_Click.
        /// </summary>
        private void txtToDate_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ToDate = Utility.ToDate(txtToDate.Text);
                txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                cmbStyle.txtSearch.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each focus fetches the ledger list again with the same group filter and replaces
        /// ItemsSource, which is why Ok_Click has to restore the selection.
        /// </summary>
        private void cmbLedger_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                List<Ledger> Ledgers = ApiHelper.LoadLedgerVM(LedgerGroup, "1");
                cmbLedger.ItemsSource = Ledgers;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Style is read from here when the window closes, by Escape as well as by OK.
        /// </summary>
        private void cmbStyle_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                Style = cmbStyle.SelectedValue.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Enter on the style combo moves focus to OK, and a click or key press there runs
        /// Ok_Click.
        /// </summary>
        private void cmbStyle_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    btnOK.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Focus formatting is passed to the shared Utility helpers, which the other dialogs also
        /// use.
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
