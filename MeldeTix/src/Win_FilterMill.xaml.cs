using System.Windows;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_FilterMill.xaml
    /// </summary>
    public partial class Win_FilterMill : Window
    {
        /// <summary>
        /// The mill's ledger id to filter on; empty shows every voucher. Escape leaves the id passed in.
        /// </summary>
        public string SelectedMill;

        public Win_FilterMill(string selectedMill)
        {
            InitializeComponent();
            SelectedMill = selectedMill;
            cmbMill.DisplayMemberPath = "Name,!Alias,City,Search=%SpaceSearchingLedger";
            cmbMill.SelectedValuePath = "Id";
            cmbMill.ItemsSource = ApiHelper.LoadLedgerVM();
            cmbMill.SelectedValue = selectedMill;
            cmbMill.txtSearch.Focus();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            SelectedMill = cmbMill.SelectedValue?.ToString() ?? "";
            Close();
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            SelectedMill = "";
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
