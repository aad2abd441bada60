/*
 * An item picker that loads every item from the API and preselects the id passed in. After the
 * window closes, the caller reads the chosen id and name from SelectedItem and SelectedItemName.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using MeldeTix.Models;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_Item.xaml
    /// </summary>
    public partial class Win_Item : Window
    {
        /// <summary>
        /// The picked item's id and name. Escape leaves the id passed in; Clear empties both.
        /// </summary>
        public string SelectedItem;
        public string SelectedItemName;

        public Win_Item(string itemId)
        {
            InitializeComponent();
            SelectedItem = itemId;
            cmbItem.DisplayMemberPath = "Name,Variant";
            cmbItem.SelectedValuePath = "Id";
            cmbItem.ItemsSource = ApiHelper.Get<Item>(new Dictionary<string, string>());
            cmbItem.SelectedValue = itemId;
            // The name is filled here too, so that Escape, which keeps the id passed in, leaves a
            // matching name. It is null when no item ends up selected.
            SelectedItemName = ((Item)cmbItem.SelectedItem)?.Name;
            cmbItem.txtSearch.Focus();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            SelectedItem = cmbItem.SelectedValue?.ToString() ?? "";
            // Unlike the constructor, OK turns a missing selection into empty strings rather than
            // null.
            SelectedItemName = ((Item)cmbItem.SelectedItem)?.Name ?? "";
            Close();
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            SelectedItem = "";
            SelectedItemName = "";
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
