using System.Windows;
using System.Windows.Controls;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Builds the window's controls from MainWindow.xaml before anything uses them.
            InitializeComponent();
        }
    }
}
