using System.Windows;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_Password.xaml
    /// </summary>
    public partial class Win_Password : Window
    {
        /// <summary>
        /// Set by OK or Enter; stays null when the window is closed with Escape.
        /// </summary>
        public string Password;

        public Win_Password()
        {
            InitializeComponent();
            txtPassword.Focus();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            Password = txtPassword.Password;
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
            else if (e.Key == Key.Return)
            {
                Ok_Click(sender, e);
            }
        }
    }
}
