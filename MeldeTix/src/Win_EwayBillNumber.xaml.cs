/*
 * Takes the id given to the constructor and, when Enter is pressed, sends it with the typed number
 * to ApiHelper.UpdateEwayBillNumber, shows the returned text and closes. Escape closes the window
 * without sending anything. If the update throws, the message appears in lblError and the window
 * stays open for another try.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_EwayBillNumber.xaml
    /// </summary>
    public partial class Win_EwayBillNumber : Window
    {
        /// <summary>
        /// The id is kept for the update call made on Enter.
        /// </summary>
        public string vid;
        public Win_EwayBillNumber(string vid)
        {
            InitializeComponent();
            this.vid = vid;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
                // The handler is attached at window level, so Enter submits from whichever control
                // has focus.
                if (e.Key == Key.Return)
                {
                    try
                    {
                        string pResult = ApiHelper.UpdateEwayBillNumber(vid, txtEwayNumber.Text);
                        MessageBox.Show(pResult);
                        Close();
                        e.Handled = true;
                    }
                    catch (Exception ex)
                    {
                        // The window stays open, so the number can be corrected and Enter pressed
                        // again.
                        lblError.Text = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
