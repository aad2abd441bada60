/*
 * Lets the user pick one branch from the list the API returns, or clear the filter. The chosen id
 * is left in SelectedBranch for the caller to read once the window closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_FilterBranch.xaml
    /// </summary>
    public partial class Win_FilterBranch : Window
    {
        /// <summary>
        /// The branch id to filter on; empty shows every branch. Escape leaves the id passed in.
        /// </summary>
        public string SelectedBranch;

        public Win_FilterBranch(string selectedBranch)
        {
            InitializeComponent();
            SelectedBranch = selectedBranch;
            cmbBranch.DisplayMemberPath = "Name";
            cmbBranch.SelectedValuePath = "Id";
            // The list is loaded before SelectedValue is set so that the id passed in can be
            // matched against loaded branches.
            cmbBranch.ItemsSource = ApiHelper.Get<Models.Branch>(new Dictionary<string, string>());
            cmbBranch.SelectedValue = selectedBranch;
            cmbBranch.txtSearch.Focus();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, OK also gives an empty id, the same as Clear.
            SelectedBranch = cmbBranch.SelectedValue?.ToString() ?? "";
            Close();
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            SelectedBranch = "";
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
