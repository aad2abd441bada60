/*
 * A dialog for editing a date range. The caller passes in the current range and reads FromDate and
 * ToDate back after the window closes. Only an OK press that passes the check overwrites them.
 */
using System.Windows;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_ChangeDateRange.xaml
    /// </summary>
    public partial class Win_ChangeDateRange : Window
    {
        /// <summary>
        /// Start as the dates passed in, so closing with Escape leaves the caller's range as it was.
        /// </summary>
        public System.DateTime FromDate;
        public System.DateTime ToDate;

        public Win_ChangeDateRange(System.DateTime fromDate, System.DateTime toDate, string alias = "")
        {
            InitializeComponent();
            FromDate = fromDate;
            ToDate = toDate;
            // An empty or missing alias keeps the title set in the XAML.
            if (!string.IsNullOrEmpty(alias))
            {
                Title = alias;
            }
            dprFrom.SelectedDate = fromDate;
            dprTo.SelectedDate = toDate;
            dprFrom.Focus();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // The null checks are needed because a lifted comparison with an empty date is false,
            // which would let it through to .Value. A From after the To, such as 5 March to 1
            // March, shows the error and keeps the window open.
            if (dprFrom.SelectedDate == null || dprTo.SelectedDate == null || dprFrom.SelectedDate > dprTo.SelectedDate)
            {
                lblError.Text = "Enter a From date on or before the To date.";
                return;
            }
            FromDate = dprFrom.SelectedDate.Value;
            ToDate = dprTo.SelectedDate.Value;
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
