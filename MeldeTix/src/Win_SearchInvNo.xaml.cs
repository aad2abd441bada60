/*
 * A dialog that asks for a voucher number and lets the user pick a ledger; after it closes, the
 * caller reads the public VoucherNo and selectedLedger fields. The ledger list is loaded once in
 * the constructor. Key handling lets the user step from the ledger box to OK with Enter and leave
 * with Escape.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MeldeTix.Models;

namespace MeldeTix {
    /// <summary>
    /// Interaction logic for Win_SearchInvNo.xaml
    /// </summary>
    public partial class Win_SearchInvNo : Window {
        /// <summary>
        /// Stays null unless OK is clicked with a non-empty voucher text, so Escape or an empty box
        /// leaves it null.
        /// </summary>
        public string VoucherNo;
        public string selectedLedger;
        public Win_SearchInvNo(string InvNo) {
            InitializeComponent();
            // The empty first argument passes no filter, unlike the filtered loads in the other
            // filter windows.
            var ledger = ApiHelper.LoadLedgerVM("","1");
            this.cmbLedger.ItemsSource = ledger;
            // Prefills the box only for a non-empty argument, so the XAML default text stays
            // otherwise.
            if (!String.IsNullOrEmpty(InvNo)) {
                txtVoucher.Text = InvNo;
            }
            this.txtVoucher.Focus();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Escape) {
                    this.Close();
                } 
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e) {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e) {
            Utility.Key_Up(sender, e);
        }

        private void Ok_Click(object sender, RoutedEventArgs e) {
            try {
                // An empty box still closes the window but leaves any earlier VoucherNo value
                // unchanged.
                if (!string.IsNullOrEmpty(this.txtVoucher.Text)) {
                    VoucherNo = this.txtVoucher.Text;
                }
                this.Close();
            } catch (Exception ex) {
                lblError.Text = ex.Message;
            }
        }

        private void cmbLedger_SelectionChanged(object sender, EventArgs e) {
            try {
                // Holds the selected value as a string, updated on every change rather than only
                // at OK.
                selectedLedger = cmbLedger.SelectedValue.ToString();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        
        private void cmbLedger_PreviewKeyDown(object sender, KeyEventArgs e) {
            try {
                // Enter on the ledger box moves focus to OK instead of confirming, so a second
                // Enter is needed to accept.
                if (e.Key == Key.Return) {
                    this.btnOK.Focus();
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
