/*
 * A date range and ledger filter dialog. The caller reads the results from the public fields and
 * the arguments dictionary once it closes. Dates are shown as dd-MMM-yyyy while editing and passed
 * on as yyyyMMdd. FromDate and ToDate hold the last accepted dates and are the fallback whenever a
 * From date later than the To date is entered. Focus moves with Enter from From Date to To Date,
 * then through the purchase, sale and mill ledger boxes, and finally to OK. Each ledger box
 * reloads its list whenever it gets focus.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using MeldeTix.Models;
using System.Windows.Controls;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_SugarDiffFilter.xaml
    /// </summary>
    public partial class Win_SugarDiffFilter : Window
    {
        /// <summary>
        /// Last accepted dates; the text boxes are restored from these when the order check fails.
        /// </summary>
        public DateTime FromDate;
        public DateTime ToDate;
        /// <summary>
        /// The Id fields stay null until a selection is made in the matching box, and null is
        /// passed into arguments as is.
        /// </summary>
        public string selectedPurLedgerId;
        public string selectedPurLedgerName;
        public string selectedSaleLedgerId;
        public string selectedSaleLedgerName;
        public string selectedMillLedgerId;
        public string selectedMillLedgerName;
        /// <summary>
        /// Filled only by OK or Escape; it stays empty if the window is closed some other way.
        /// </summary>
        public Dictionary<String, String> arguments = new Dictionary<String, String>();
        public Win_SugarDiffFilter(DateTime fromDate, DateTime toDate)
        {
            this.InitializeComponent();
            this.FromDate = fromDate;
            this.ToDate = toDate;
            this.txtToDate.Text = this.ToDate.ToString("dd-MMM-yyyy");
            this.txtFromDate.Text = this.FromDate.ToString("dd-MMM-yyyy");
            // Purchase and sale share one list from the same filter; the mill box uses a separate
            // filter.
            var purLedger = ApiHelper.LoadLedgerVM("MHO20,MHO23", "1");
            var millLedger = ApiHelper.LoadLedgerVM("MHO30", "1");
            this.cmbPurLedger.ItemsSource = purLedger;
            this.cmbSaleLedger.ItemsSource = purLedger;
            this.cmbMillLedger.ItemsSource = millLedger;
            // The same column spec is used for all three boxes and is read by the combo control
            // itself.
            this.cmbPurLedger.DisplayMemberPath = "Name,!Alias,!Address1,!Address2,City,!GSTIN,>Balance=BalanceV,Search=%SpaceSearchingLedger";
            this.cmbSaleLedger.DisplayMemberPath = "Name,!Alias,!Address1,!Address2,City,!GSTIN,>Balance=BalanceV,Search=%SpaceSearchingLedger";
            this.cmbMillLedger.DisplayMemberPath = "Name,!Alias,!Address1,!Address2,City,!GSTIN,>Balance=BalanceV,Search=%SpaceSearchingLedger";
            this.txtFromDate.Focus();
            this.txtFromDate.SelectAll();
        }
        private void txtFromDate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Both texts are parsed afresh here, so an edited To Date is also checked.
                    if(Utility.ToDate(this.txtToDate.Text) < Utility.ToDate(this.txtFromDate.Text))
                    {
                        this.txtFromDate.Text = this.FromDate.ToString("dd-MMM-yyyy");
                        this.txtToDate.Text = this.ToDate.ToString("dd-MMM-yyyy");
                        this.txtFromDate.Focus();
                        this.txtFromDate.SelectAll();
                        // Thrown after restoring the texts so the catch shows the message; the
                        // dates keep their earlier values.
                        throw new Exception("From Date must be smaller than the TO Date");
                    }
                    TextBox tb = e.Source as TextBox;
                    if (tb != null)
                    {                        
                        tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }

                    // Selects the To Date text so that typing replaces it once focus arrives
                    // there.
                    this.txtToDate.SelectAll();
                    // Both dates are reparsed and written back in display format, which normalises
                    // whatever form the user typed.
                    FromDate = Utility.ToDate(this.txtFromDate.Text);
                    ToDate = Utility.ToDate(this.txtToDate.Text);
                    this.txtFromDate.Text = this.FromDate.ToString("dd-MMM-yyyy");
                    this.txtToDate.Text = this.ToDate.ToString("dd-MMM-yyyy");
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void txtToDate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Only the To Date is reparsed here. The order check runs from the From Date field
                // and from OK.
                ToDate = Utility.ToDate(this.txtToDate.Text);
                // Writes the parsed date back so the box shows the standard dd-MMM-yyyy form.
                this.txtToDate.Text = this.ToDate.ToString("dd-MMM-yyyy");
                // Skips ordinary tab order and jumps straight into the purchase ledger's search
                // box.
                this.cmbPurLedger.txtSearch.Focus();
                e.Handled = true;
            }
        }
        private void cmbLedger_GotFocus(object sender, RoutedEventArgs e)
        {
            // Reloads on every focus and gives the purchase and sale boxes one shared list
            // instance.
            var ledger = ApiHelper.LoadLedgerVM("MHO20,MHO23", "1");
            this.cmbPurLedger.ItemsSource = ledger;
            this.cmbSaleLedger.ItemsSource = ledger;
        }

        private void cmbLedger_SelectionChanged(object sender, EventArgs e)
        {
            // Only the Id is stored; the matching Name field is not set by any handler here.
            selectedPurLedgerId = cmbPurLedger.SelectedValue.ToString();
        }

        private void cmbLedger_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.cmbSaleLedger.txtSearch.Focus();
            }
        }

        private void cmbSaleLedger_GotFocus(object sender, RoutedEventArgs e)
        {
            // Same reload as the purchase box, so focus on either box refreshes both.
            var ledger = ApiHelper.LoadLedgerVM("MHO20,MHO23", "1");
            this.cmbPurLedger.ItemsSource = ledger;
            this.cmbSaleLedger.ItemsSource = ledger;
        }

        private void cmbSaleLedger_SelectionChanged(object sender, EventArgs e)
        {
            selectedSaleLedgerId = cmbSaleLedger.SelectedValue.ToString();
        }

        private void cmbSaleLedger_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.cmbMillLedger.txtSearch.Focus();
            }
        }
        private void cmbMillLedger_GotFocus(object sender, RoutedEventArgs e)
        {
            var ledger = ApiHelper.LoadLedgerVM("MHO30", "1");
            this.cmbMillLedger.ItemsSource = ledger;
        }

        private void cmbMillLedger_SelectionChanged(object sender, EventArgs e)
        {
            selectedMillLedgerId = cmbMillLedger.SelectedValue.ToString();
        }

        private void cmbMillLedger_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.btnOK.Focus();
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Re-runs the order check because the To Date may have changed after the From Date's
            // Enter check.
            if (Utility.ToDate(this.txtToDate.Text) < Utility.ToDate(this.txtFromDate.Text))
            {
                this.txtFromDate.Text = this.FromDate.ToString("dd-MMM-yyyy");
                this.txtToDate.Text = this.ToDate.ToString("dd-MMM-yyyy");
                MessageBox.Show("From Date must be smaller than the TO Date");
                // Returns without closing, so the user can correct the restored dates.
                return;
            }
            this.FromDate = Utility.ToDate(this.txtFromDate.Text);
            this.ToDate = Utility.ToDate(this.txtToDate.Text);
            // Replaces the dictionary rather than updating it, so keys from an earlier build are
            // never kept.
            arguments = new Dictionary<string, string>() {
                { "SugarPurLedgerId", this.selectedPurLedgerId },
                { "SugarSaleLedgerId", this.selectedSaleLedgerId },
                { "SugarMillLedgerId", this.selectedMillLedgerId },
                { "FromDate", this.FromDate.ToString("yyyyMMdd") },
                { "ToDate", this.ToDate.ToString("yyyyMMdd") },
            };
            this.Close();
            e.Handled = true;
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Escape) {
                    // Escape builds the same dictionary as OK from the last accepted dates but
                    // skips the order check, so the caller gets arguments whichever way the window
                    // closes.
                    arguments = new Dictionary<string, string>() {
                { "SugarPurLedgerId", this.selectedPurLedgerId },
                { "SugarSaleLedgerId", this.selectedSaleLedgerId },
                { "SugarMillLedgerId", this.selectedMillLedgerId },
                { "FromDate", this.FromDate.ToString("yyyyMMdd") },
                { "ToDate", this.ToDate.ToString("yyyyMMdd") },
            };
                    this.Close();
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_LostFocus(Object sender, RoutedEventArgs e) {
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e) {
            Utility.GotFocus(sender, e);
        }
    }
}
