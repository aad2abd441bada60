/*
 * A dialog that edits one decimal TDS amount, seeded by the caller and read back from the public
 * Tds field after close. Enter parses the text and closes. A parse failure shows the error in the
 * window and keeps it open. Escape closes and leaves Tds at the value passed in.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_TDS.xaml
    /// </summary>
    public partial class Win_TDS : Window
    {
        public decimal Tds;
        public Win_TDS(decimal tds)
        {
            try
            {
                InitializeComponent();
                // Tds keeps the passed value until a successful parse, so it is also the result
                // when Escape closes the window.
                this.Tds = tds;
                this.txtTds.Focus();
                txtTds.Text = Tds.ToString();
                // Selecting the text lets the first keystroke replace the old amount.
                this.txtTds.SelectAll();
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
                if (e.Key == Key.Escape)
                {
                    this.Close();
                }
                else if (e.Key == Key.Return)
                {
                    try
                    {
                        // decimal.Parse uses the current culture; text such as "abc" or an empty
                        // box throws before Close, so the window stays open.
                        Tds = decimal.Parse(txtTds.Text);
                        this.Close();
                        e.Handled = true;
                    }
                    catch(Exception ex)
                    {
                        // The error goes to the label rather than a message box, keeping focus in
                        // the window for another try.
                        lblError.Text = ex.Message;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void TextBox_LostFocus(Object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
