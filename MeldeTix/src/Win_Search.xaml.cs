/*
 * Provides a WPF search dialog that lets the user enter a voucher number and pick a voucher series
 * and a ledger. The constructor loads the series with a caller-supplied filter plus a mode
 * condition, and loads ledgers through LoadLedgerVM. Choices are kept in the public VoucherNo,
 * SeriesId and LedgerId fields for the caller to read after the window closes. Escape closes
 * without clearing anything already set by selections.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
 

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_Search.xaml
    /// </summary>
    public partial class Win_Search
    {

        /// <summary>
        /// VoucherNo is set only by OK, and only for non-empty text. SeriesId is set by selection
        /// or by OK. LedgerId is set only by selection.
        /// </summary>
        public string VoucherNo;
        List<Models.VoucherSeries> voucherSeries;
        public string SeriesId;
        public string LedgerId;
        List<Models.Ledger> ledgers;
        /// <summary>
        /// The where argument must not be null, because Replace is called on it directly.
        /// </summary>
        public Win_Search(string where)

        {
            InitializeComponent();

            where = where.Replace("VoucherSeriesNav.", "")+"and "+Utility.Mode+" eq 1";
            // The where text built above has the "VoucherSeriesNav." prefix removed and "and
            // <Mode> eq 1" appended with no space added. For example, "VoucherSeriesNav.Active eq
            // 1 " with Mode M becomes "Active eq 1 and M eq 1".
            voucherSeries = ApiHelper.Get<Models.VoucherSeries>(new Dictionary<string, string>
            {
                {"where",where}
            });
            cmbVoucherSeries.ItemsSource =  voucherSeries;
            
            // The same code list and flag are used again when the ledger combo gets focus.
            ledgers = ApiHelper.LoadLedgerVM("MHO23,MHO20", "1");
            cmbLedger.ItemsSource = ledgers;

             
            txtVoucher.Focus();
            

        }
        /// <summary>
        /// Closing here keeps any SeriesId or LedgerId already picked, so the caller sees the same
        /// fields as after OK.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Key handling for the text boxes is delegated to Utility.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }
        private void cmbVoucherSeries_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                cmbLedger.txtSearch.Focus();
            }
        }

        /// <summary>
        /// A null selection is ignored, and any exception is swallowed without a message.
        /// </summary>
        private void cmbVoucherSeries_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if(cmbVoucherSeries.SelectedValue!=null)
                    SeriesId = cmbVoucherSeries.SelectedValue.ToString();

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// OK does not read the ledger combo, so LedgerId comes only from its SelectionChanged
        /// handler. An empty voucher box leaves VoucherNo at its earlier value.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(txtVoucher.Text))
                {
                    VoucherNo = txtVoucher.Text;
                }
                if (cmbVoucherSeries.SelectedValue != null)
                {
                    SeriesId = cmbVoucherSeries.SelectedValue.ToString();

                }
                Close();


            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }

        }

        /// <summary>
        /// The ledger list is fetched again on every focus and replaces the items source, so
        /// ledgers added after the window opened appear.
        /// </summary>
        private void cmbLedger_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                ledgers = ApiHelper.LoadLedgerVM("MHO23,MHO20","1");
                cmbLedger.ItemsSource = ledgers;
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
                if (cmbLedger.SelectedValue != null)
                {
                    LedgerId = cmbLedger.SelectedValue.ToString();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
        }

        /// <summary>
        /// Enter in the ledger combo sends focus to the OK button.
        /// </summary>
        private void cmbLedger_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnOK.Focus();
            }
        }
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
