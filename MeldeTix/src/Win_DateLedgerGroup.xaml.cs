/*
 * Shows a dialog that collects a ledger group and a date range, then writes them into the public
 * `arguments` dictionary for the caller to read after the window closes. The groups are fetched
 * through ApiHelper.Get with only Id and Name selected, and the same fetch runs again each time
 * the picker gets focus. FromDate and ToDate hold the last accepted dates, and the date boxes
 * revert to them when To Date comes before From Date. The Enter key moves focus from the group
 * picker to From Date, To Date and then OK.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static MeldeTix.ApiHelper;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_DateLedgerGroup.xaml
    /// </summary>
    public partial class Win_DateLedgerGroup : Window
    {
        /// <summary>
        /// Filled on Escape or OK with the keys LedgerGroupId, FromDate, ToDate, LedgerGroupName
        /// and Style; both dates are written as yyyyMMdd text.
        /// </summary>
        public Dictionary<string, string> arguments = new Dictionary<string, string>();
        /// <summary>
        /// FromDate and ToDate are updated only after a range passes the check, so they always hold
        /// the last range that did not run backwards.
        /// </summary>
        public DateTime FromDate;
        public DateTime ToDate;
        /// <summary>
        /// The id starts as the constructor argument and follows each selection. The name is set
        /// only in Ok_Click, so an Escape before OK reports it as null.
        /// </summary>
        public string selectedLedgerGroupId;
        public string selectedLedgerGroupName;
        string LedgerGroup;
        string Alias;
        public string Style;
        public Win_DateLedgerGroup(DateTime fromDate, DateTime toDate, string LedgerGroupId = "")
        {
            try
            {
                InitializeComponent();
                // Only Id and Name are requested, which are the fields this window reads from each
                // group.
                List<LedgerGroup> Ledgers = ApiHelper.Get<LedgerGroup>(new Dictionary<string, string>(){{ "Select", "Id,Name" }});
                cmbLedgerGroup.ItemsSource = Ledgers;
                Dictionary<string, string> styles = new Dictionary<string, string>();
                styles.Add("Summarized", "Summarized");
                styles.Add("Detailed", "Detailed");

                selectedLedgerGroupId = LedgerGroupId;
                FromDate = fromDate;
                ToDate = toDate;
                txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                txtFromDate.Text = FromDate.ToString("dd-MMM-yyyy");
                // Focus starts in the picker's search box so that typing filters the groups at
                // once.
                cmbLedgerGroup.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // This runs outside the try so that a preselection is still attempted after a load
            // error. A null or whitespace id leaves the picker without a selection.
            if (!string.IsNullOrWhiteSpace(LedgerGroupId))
            {
                cmbLedgerGroup.SelectedValue = LedgerGroupId;
                cmbLedgerGroup.ShowSelection();
            }
        }

        /// <summary>
        /// The list is fetched again and ItemsSource replaced on each focus, which can clear the
        /// current selection. Ok_Click covers this by falling back on selectedLedgerGroupId.
        /// </summary>
        private void cmbLedgerGroup_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                List<MeldeTix.Models.LedgerGroup> Ledgers = ApiHelper.Get<MeldeTix.Models.LedgerGroup>(new Dictionary<string, string>(){{ "Select", "Id,Name" }});
                cmbLedgerGroup.ItemsSource = Ledgers;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The From Date text is selected so that typing replaces the whole date.
        /// </summary>
        private void cmbLedgerGroup_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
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

        /// <summary>
        /// Keeps the fallback id current. A null SelectedValue throws here and is shown in a
        /// message box.
        /// </summary>
        private void cmbLedgerGroup_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                selectedLedgerGroupId = cmbLedgerGroup.SelectedValue.ToString();
                cmbLedgerGroup.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Escape reports the last accepted dates and not the current text of the date boxes.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    arguments = new Dictionary<string, string>() { { "LedgerGroupId", selectedLedgerGroupId }, { "FromDate", FromDate.ToString("yyyyMMdd") }, { "ToDate", ToDate.ToString("yyyyMMdd") }, { "LedgerGroupName", selectedLedgerGroupName }, { "Style", Style } };
                    Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Enter on From Date checks the range. If it passes, focus moves on along the tab order,
        /// both dates are committed, and both boxes are rewritten as dd-MMM-yyyy. If it fails, both
        /// boxes revert and the message goes to lblError.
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

        private void txtToDate_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // To Date is stored only when it does not precede From Date; otherwise both boxes
                // revert to the last accepted dates. Focus goes straight to OK because this
                // window has no style combo.
                if (Utility.ToDate(txtToDate.Text) < Utility.ToDate(txtFromDate.Text))
                {
                    txtFromDate.Text = FromDate.ToString("dd-MMM-yyyy");
                    txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                    txtToDate.SelectAll();
                    lblError.Text = "From Date must be smaller than the TO Date";
                    e.Handled = true;
                    return;
                }
                lblError.Text = "";
                ToDate = Utility.ToDate(txtToDate.Text);
                txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                btnOK.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// The group is always read here, since this window has no mode that hides the picker. With
        /// no selection and no remembered id, the cast or ToString throws and the message lands in
        /// lblError.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selection can be cleared by the reload in cmbLedgerGroup_GotFocus, so the
                // remembered id is restored before it is read.
                if (cmbLedgerGroup.SelectedValue == null)
                {
                    cmbLedgerGroup.SelectedValue = selectedLedgerGroupId;
                }
                selectedLedgerGroupId = cmbLedgerGroup.SelectedValue.ToString();
                selectedLedgerGroupName = ((MeldeTix.Models.LedgerGroup)cmbLedgerGroup.SelectedItem).Name;
                cmbLedgerGroup.ShowSelection();
                // Only a strictly earlier To Date is rejected. For example, From on the 10th and
                // To on the 1st fails: both boxes revert and the window stays open.
                if (Utility.ToDate(txtToDate.Text) < Utility.ToDate(txtFromDate.Text))
                {
                    txtFromDate.Text = FromDate.ToString("dd-MMM-yyyy");
                    txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                    throw new Exception("From Date must be smaller than the TO Date");
                }
                // The dates are committed only after the check, so the caller never receives a
                // reversed range.
                FromDate = Utility.ToDate(txtFromDate.Text);
                ToDate = Utility.ToDate(txtToDate.Text);
                arguments = new Dictionary<string, string>() { { "LedgerGroupId", selectedLedgerGroupId }, { "FromDate", FromDate.ToString("yyyyMMdd") }, { "ToDate", ToDate.ToString("yyyyMMdd") }, { "LedgerGroupName", selectedLedgerGroupName }, { "Style", Style } };
                Close();
                e.Handled = true;
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }
        }
        private void cmbStyle_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Enter on the style combo moves focus to OK.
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
        /// Focus formatting is passed to the shared Utility helpers.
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
