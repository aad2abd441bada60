using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_Mode.xaml
    /// </summary>
    public partial class Win_Mode : Window
    {
        public Win_Mode()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the books the client works in: "A" business, "B" personal, "AB" both, and shows
        /// it in the main window's status bar. Pages opened afterwards load with the new mode.
        /// </summary>
        private void Mode_Click(object sender, RoutedEventArgs e)
        {
            Utility.Mode = (string)((Button)sender).Tag;
            Utility.mainWindow.lblMode.Text = Utility.Mode == "A" ? "Business" : Utility.Mode == "B" ? "Personal" : "Mix";
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
