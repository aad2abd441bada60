/*
 * Shows a dictionary's entries as a pick list of their values. On double-click it hands the chosen
 * entry's key back to the caller through SelectedValue and sets DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_MergeList.xaml
    /// </summary>
    public partial class Win_MergeList : Window
    {
        public string SelectedValue { get; set; }
        public Win_MergeList(Dictionary<string, string> MyColl)
        {
            try
            {
                InitializeComponent();
                this.mergeList.ItemsSource = MyColl;
                // Each bound item is a KeyValuePair, so the list shows Value while SelectedValue
                // yields Key; for example, entry "A"→"Alpha" displays Alpha and returns "A".
                this.mergeList.DisplayMemberPath = "Value";
                this.mergeList.SelectedValuePath = "Key";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void mergeList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With no item selected, SelectedValue is null and ToString throws, so the catch
                // shows the message and the dialog stays open.
                this.SelectedValue = this.mergeList.SelectedValue.ToString();
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
