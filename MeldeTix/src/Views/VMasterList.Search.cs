/*
 * Filters the page's list as the user types, by turning the comma-separated column list in
 * SearchClause into a Dynamic LINQ condition that is applied to ItemsSource. Pressing Enter
 * reloads the data through LoadData instead. The focus handlers pass their events to Utility.
 */
using System;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BusinessLogic;
using System.Collections;
using Microsoft.Win32;
using ClosedXML.Excel;

namespace MeldeTix.Views
{
    public partial class VMasterList : Page
    {
        private void txtSearch_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                string SearchString = "";
                var searchClause = SearchClause.Split(',').Select(x => x.Trim()).ToList();
                foreach (var search in searchClause)
                {
                    int s = search.IndexOf(" as ", StringComparison.InvariantCultureIgnoreCase);
                    // Keeps only the text before " as ", so an entry like "Name as N" searches on
                    // "Name". An entry that starts with " as " gives s == 0 and stays whole.
                    string AsName = s > 0 ? search.Substring(0, s) : search;
                    if (SearchString != "")
                        SearchString += " || ";
                    // Terms are joined with "||", so any matching column keeps a row. For example,
                    // "Name as N, Code" becomes "Name.ToUpper().Contains(@0) ||
                    // Code.ToUpper().Contains(@0)". Both the columns and the typed text are
                    // upper-cased, so matching ignores case.
                    SearchString += string.Format("{0}.ToUpper().Contains(@0)", AsName);
                }

                /* added Dynamic as IEnumerable<dynamic> has no Where function*/
                DataList.ItemsSource = ItemsSource.AsQueryable().Where(SearchString, txtSearch.Text.ToUpper());

                txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    LoadData();
                    // Marks Enter as handled so nothing else processes that key press.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }

    }
}
