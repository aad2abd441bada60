using MeldeTix.Models;
using System.Windows;
using System.Windows.Threading;

namespace MeldeTix {
    /// <summary>
    /// Interaction logic for Win_Welcome.xaml
    /// </summary>
    public partial class Win_Welcome : Window {
        /// <summary>
        /// Splash window. Its text and indeterminate progress bar are declared entirely in XAML.
        /// </summary>
        public Win_Welcome() {
            InitializeComponent();
        }
    }
}
