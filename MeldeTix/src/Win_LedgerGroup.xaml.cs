/*
 * A picker for a ledger group. It loads every group from the API, binds the list to a searchable
 * combo, and preselects the Id it was given. The caller reads selectedLedgerGroupId and
 * selectedLedgerGroupName after the window closes. Escape leaves the Id as seeded or last selected
 * and leaves the name unset.
 */
using BusinessLogic;
using FluentValidation;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using ClosedXML.Excel;
using Newtonsoft.Json;
using RestSharp;
using MeldeTix.Models;
using System.Data.SqlClient;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_LedgerGroup.xaml
    /// </summary>
    public partial class Win_LedgerGroup : Window
    {
        public string selectedLedgerGroupId;
        public string selectedLedgerGroupName;

        public Win_LedgerGroup(string LedgerGpId)
        {
            InitializeComponent();
            // The empty dictionary passes no filter parameters to the request.
            List<LedgerGroup> listLedgerGroup = ApiHelper.Get<LedgerGroup>(new Dictionary<string, string>());
            cmbGroupId.ItemsSource = listLedgerGroup;
            cmbGroupId.txtSearch.Focus();
            // Seeded with the incoming Id so that confirming without a new pick returns the
            // original group.
            selectedLedgerGroupId = LedgerGpId;
            if (!string.IsNullOrWhiteSpace(LedgerGpId))
            {
                cmbGroupId.SelectedValue = LedgerGpId;
                cmbGroupId.ShowSelection();
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ddGroup_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // When the selection is cleared, SelectedValue is null. The resulting exception is
                // caught and shown.
                selectedLedgerGroupId = cmbGroupId.SelectedValue.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ddGroup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return) btnLedgerGroup.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void LedgerGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Falls back to the seeded Id. If that Id is empty or not in the list, the lines
                // below throw, the message goes to lblError, and the window stays open.
                if (cmbGroupId.SelectedValue == null)
                {
                    cmbGroupId.SelectedValue = selectedLedgerGroupId;
                }
                selectedLedgerGroupId = cmbGroupId.SelectedValue.ToString();
                selectedLedgerGroupName = ((LedgerGroup)cmbGroupId.SelectedItem).Name;
                cmbGroupId.ShowSelection();
                this.Close();
                // Marks the click handled after Close so it does not bubble further.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }
        }
    }
}
