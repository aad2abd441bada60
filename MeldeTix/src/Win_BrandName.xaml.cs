/*
 * Lets the user pick an item group from a searchable combo box filled by ApiHelper.Get<ItemGroup>
 * and hands the choice back through the two public fields. The constructor fills the list and
 * preselects any id it is given. Selection changes keep selectedItemGroupId current, and
 * Brand_Click sets both id and name before closing. A caller reads the fields after the window
 * closes; closing with Escape never sets selectedItemGroupName, so it stays null.
 */
using BusinessLogic;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using MeldeTix.Models;

namespace MeldeTix
{
    public partial class Win_BrandName : Window
    {
        /// <summary>
        /// Starts as the id passed in and follows the combo selection, so it can hold a value even
        /// when the window is closed with Escape.
        /// </summary>
        public string selectedItemGroupId;
        /// <summary>
        /// Set only by Brand_Click, from the Name of the selected ItemGroup.
        /// </summary>
        public string selectedItemGroupName;
        public Win_BrandName(string ItemGpId)
        {
            try
            {
                InitializeComponent();
                List<ItemGroup> lstItemGroup = ApiHelper.Get<ItemGroup>(new Dictionary<string, string>());
                cmbItemGroup.ItemsSource = lstItemGroup;
                // Focus goes to the combo's search box so the user can type at once.
                cmbItemGroup.txtSearch.Focus();

                selectedItemGroupId = ItemGpId;
                // A null or blank id leaves the combo with nothing selected.
                if (!string.IsNullOrWhiteSpace(ItemGpId))
                {
                    cmbItemGroup.SelectedValue = ItemGpId;
                    cmbItemGroup.ShowSelection();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbItemGroup_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // If SelectedValue is null, ToString throws and the catch shows the message.
                selectedItemGroupId = cmbItemGroup.SelectedValue.ToString();
                cmbItemGroup.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if(e.Key == Key.Escape)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Brand_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbItemGroup.SelectedValue == null)
                {
                    // With nothing picked, the id from the constructor is applied again; if that
                    // is null too, the next line throws and the message goes to lblError while the
                    // window stays open.
                    cmbItemGroup.SelectedValue = selectedItemGroupId;
                }
                selectedItemGroupId = cmbItemGroup.SelectedValue.ToString();
                selectedItemGroupName = ((ItemGroup)cmbItemGroup.SelectedItem).Name;
                cmbItemGroup.ShowSelection();
                this.Close();
                e.Handled = true;
            }
            catch (Exception Ex)
            {
                lblError.Text = Ex.Message;
            }
        }

        private void cmbItemGroup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                 // Enter moves focus from the combo to btnItemGroup.
                 if (e.Key == Key.Return) btnItemGroup.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
