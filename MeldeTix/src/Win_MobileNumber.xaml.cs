/*
 * Dialog that collects a mobile number. OK copies any non-empty text into the public MobileNo
 * field and closes, while Escape closes without setting it. The text-box key and focus handlers
 * forward to shared Utility methods.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_MobileNumber.xaml
    /// </summary>
    public partial class Win_MobileNumber : Window
    {
        /// <summary>
        /// Stays null unless OK is pressed with text entered. No DialogResult is set, so callers
        /// check this field rather than the ShowDialog result.
        /// </summary>
        public string MobileNo;
        public Win_MobileNumber()
        {
            InitializeComponent();
            this.txtMobileNo.Focus();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Empty input leaves any earlier value of MobileNo unchanged instead of clearing it.
            if (!string.IsNullOrEmpty(txtMobileNo.Text))
            {
                MobileNo = txtMobileNo.Text;
            }
            this.Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // PreviewKeyDown tunnels through the window first, so Escape closes the dialog
                // even while the text box has focus.
                if (e.Key == Key.Escape)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
