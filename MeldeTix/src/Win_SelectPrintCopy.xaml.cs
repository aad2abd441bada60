/*
 * A dialog that lets the user pick one print copy name from a list given by the caller, exposed
 * afterwards through the public CopyName field. Each name becomes both the key and the value of a
 * dictionary bound to a searchable combo box, so the selected value is the name itself. Enter in
 * the box moves focus to the button, and Escape closes without setting CopyName.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_SelectPrintCopy.xaml
    /// </summary>
    public partial class Win_SelectPrintCopy : Window {
        /// <summary>
        /// Key and value are the same name, so SelectedValue returns the copy name to store in
        /// CopyName.
        /// </summary>
        Dictionary<String, String> dic = new Dictionary<String, String>();
        public String CopyName;
        public Win_SelectPrintCopy(List<String> ListCopyName) {
            try {
                InitializeComponent();


                foreach (var ls in ListCopyName) {
                    // Dictionary.Add throws on a repeated name, which the catch below reports;
                    // names after it are not added.
                    dic.Add(ls, ls);
                }

                cmbPrintCopy.txtSearch.Focus();
                cmbPrintCopy.ItemsSource = dic;

            } catch (Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void Copy_Click(object sender, RoutedEventArgs e) {
            try {
                // CopyName is set only for a non-empty selected value; on Escape it stays null.
                if (!string.IsNullOrEmpty(cmbPrintCopy.SelectedValue.ToString())) CopyName = cmbPrintCopy.SelectedValue.ToString();
                this.Close();
                e.Handled = true;
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Escape) {
                    this.Close();
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        private void cmbPrintCopy_PreviewKeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Return)
                    this.btnCopy.Focus();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
