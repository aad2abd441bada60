/*
 * Collects a query string for the caller, which reads the public Query field after the window
 * closes. OK copies non-empty text and closes. Escape closes without copying, so Query keeps its
 * initial empty value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_ExecuteQuery.xaml
    /// </summary>
    public partial class Win_ExecuteQuery : Window
    {
        public string Query = "";
        public Win_ExecuteQuery()
        {
            InitializeComponent();
            txtquery.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Empty text leaves Query at its initial value, the same result as closing with
            // Escape.
            if (!string.IsNullOrEmpty(txtquery.Text))
            {
                Query = txtquery.Text;
            }
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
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
