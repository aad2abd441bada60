using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_FilterSeries.xaml
    /// </summary>
    public partial class Win_FilterSeries : Window
    {
        /// <summary>
        /// The series id to filter on; empty shows every series. Escape leaves the id passed in.
        /// </summary>
        public string SelectedSeries;

        /// <summary>
        /// Offers the series the voucher list's filter allows, in the current mode, as Win_Search does.
        /// </summary>
        public Win_FilterSeries(string selectedSeries, string where, string alias)
        {
            InitializeComponent();
            if (!string.IsNullOrEmpty(alias))
            {
                Title = alias;
            }
            SelectedSeries = selectedSeries;
            where = (string.IsNullOrWhiteSpace(where) ? "" : where.Replace("VoucherSeriesNav.", "") + "and ") + Utility.Mode + " eq 1";
            cmbSeries.DisplayMemberPath = "Name";
            cmbSeries.SelectedValuePath = "Id";
            cmbSeries.ItemsSource = ApiHelper.Get<Models.VoucherSeries>(new Dictionary<string, string> { { "where", where } });
            cmbSeries.SelectedValue = selectedSeries;
            cmbSeries.txtSearch.Focus();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            SelectedSeries = cmbSeries.SelectedValue?.ToString() ?? "";
            Close();
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            SelectedSeries = "";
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
