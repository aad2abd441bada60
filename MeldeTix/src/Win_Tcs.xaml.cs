/*
 * A dialog that edits one decimal TCS amount. The caller seeds it and reads the public Tcs field
 * after close. Enter parses and closes, Escape closes without changing the value.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace MeldeTix {
    /// <summary>
    /// Interaction logic for Win_Tcs.xaml
    /// </summary>
    public partial class Win_Tcs : Window {
        public decimal Tcs;
        public Win_Tcs(decimal tcs) {
            try {
                InitializeComponent();
                // Tcs is the result on Escape or if no parse ever succeeds.
                this.Tcs = tcs;
                this.txtTcs.Focus();
                txtTcs.Text = Tcs.ToString();
                this.txtTcs.SelectAll();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Escape) {
                    this.Close();
                } else if (e.Key == Key.Return) {
                    try {
                        // Unparsable text throws here, so Close is skipped and the window stays
                        // open.
                        Tcs = decimal.Parse(txtTcs.Text);
                        this.Close();
                        e.Handled = true;
                    } catch (Exception ex) {
                        // Errors show in the window's label so the user can edit and press Enter
                        // again.
                        lblError.Text = ex.Message;
                    }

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
