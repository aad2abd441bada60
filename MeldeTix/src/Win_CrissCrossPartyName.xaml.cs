/*
 * Lets the user pick two ledgers from one shared list, plus a voucher series when opened with the
 * "Mutual Sale" alias, and exposes the picks in public fields. The constructor binds both pickers,
 * preselects the ids passed in and shows the series picker only for that alias. SelectionChanged
 * handlers update the id fields as the user picks. Ledger_Click fills any empty picker back from
 * those fields, reads ids and names, and closes. The Create and Alter handlers close this window
 * and navigate to a VLedger page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MeldeTix.Models;

using Microsoft.Win32;
using MeldeTix.Views;
using System.Windows.Threading;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_CrissCrossPartyName.xaml
    /// </summary>
    public partial class Win_CrissCrossPartyName : Window
    {
        /// <summary>
        /// The id fields start as the constructor's arguments and are rewritten on each selection
        /// change; the name fields are set only in Ledger_Click.
        /// </summary>
        public string selectedLedgerId;
        public string selectedLedgerName;
        public string selectedLedgerId2;
        public string selectedLedgerName2;
        /// <summary>
        /// Not taken from the Series argument; it is set only by the series picker's
        /// SelectionChanged handler or by Ledger_Click.
        /// </summary>
        public string selectedSeries;

        public Win_CrissCrossPartyName(string LedgerId, string LedgerId2,string Series, string LedgerGroupId = "", string Alias = "")
        {
            try
            {
                InitializeComponent();
                // One list backs both pickers, so both offer the same ledgers.
                var ledgers = ApiHelper.LoadLedgerVM(LedgerGroupId, "1");
                cmbLedger.ItemsSource = ledgers;
                cmbLedger2.ItemsSource = ledgers;

                cmbLedger.txtSearch.Focus();
                selectedLedgerId = LedgerId;
                selectedLedgerId2 = LedgerId2;
                cmbLedger.DisplayMemberPath = "Name,!Alias,!Address1,!Address2,City,!GSTIN,>Balance=BalanceV,Search=%SpaceSearchingLedger";

                cmbLedger2.DisplayMemberPath = "Name,!Alias,!Address1,!Address2,City,!GSTIN,>Balance=BalanceV,Search=%SpaceSearchingLedger";
                // Only this alias loads and shows the series picker. The Return chain from
                // cmbLedger2 checks its Visibility to skip it otherwise.
                if (Alias == "Mutual Sale")
                {
                    cmbFilterSeries.ItemsSource = ApiHelper.Get<VoucherSeries>(new Dictionary<string, string>() { {"where","VoucherGroups.Id eq 'MHO17'" } });
                    lblSeries.Visibility = Visibility.Visible;
                    cmbFilterSeries.Visibility = Visibility.Visible;
                }
                else
                {
                    lblSeries.Visibility = Visibility.Hidden;
                    cmbFilterSeries.Visibility = Visibility.Hidden;
                }





                // A blank or whitespace id leaves its picker empty; each assignment is followed by
                // ShowSelection.
                if (!string.IsNullOrWhiteSpace(LedgerId))
                {
                    cmbLedger.SelectedValue = LedgerId;
                    cmbLedger.ShowSelection();
                }
                if (!string.IsNullOrWhiteSpace(LedgerId2))
                {
                    cmbLedger2.SelectedValue = LedgerId2;
                    cmbLedger2.ShowSelection();
                }
                // The series is assigned even when the picker is hidden, though its list is bound
                // only for "Mutual Sale".
                if (!string.IsNullOrWhiteSpace(Series))
                {
                    cmbFilterSeries.SelectedValue = Series;
                    cmbFilterSeries.ShowSelection();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Escape closes without Ledger_Click's work: the name fields stay unset, while the id
        /// fields keep whatever the constructor or a selection change stored.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close();

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The window closes before navigating, so the new ledger is made on the VLedger page and
        /// not picked here.
        /// </summary>
        private void cmbLedger_CreateClick(object sender, EventArgs e)
        {

            Close();
            try
            {
                VLedger ledgerPage = new VLedger("");
                OblazoNavigator.Navigate(ledgerPage);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedger2_CreateClick(object sender, EventArgs e)
        {

            Close();
            try
            {
                VLedger ledgerPage = new VLedger("");
                OblazoNavigator.Navigate(ledgerPage);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The id is read before the selection is cleared, then passed as VLedger's second
        /// argument.
        /// </summary>
        private void cmbLedger2_AlterClick(object sender, EventArgs e)
        {
            Close();
            try
            {
                string str = cmbLedger2.SelectedValue.ToString();
                cmbLedger2.SelectedValue = null;
                cmbLedger2.ShowSelection();
                VLedger ledgerPage = new VLedger("", str);
                OblazoNavigator.Navigate(ledgerPage);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void cmbLedger_AlterClick(object sender, EventArgs e)
        {
            Close();
            try
            {
                string str = cmbLedger.SelectedValue.ToString();
                cmbLedger.SelectedValue = null;
                cmbLedger.ShowSelection();
                VLedger ledgerPage = new VLedger("", str);
                OblazoNavigator.Navigate(ledgerPage);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Keeps selectedLedgerId in step with the picker, so Ledger_Click can restore it if the
        /// picker's value is later null.
        /// </summary>
        private void cmbLedger_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                selectedLedgerId = cmbLedger.SelectedValue.ToString();
                cmbLedger.ShowSelection();
            }catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void cmbLedger2_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                selectedLedgerId2 = cmbLedger2.SelectedValue.ToString();
                cmbLedger2.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedger_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if(e.Key == Key.Return)
                    cmbLedger2.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Return goes to the series picker when it is shown, otherwise straight to btnLedger.
        /// </summary>
        private void cmbLedger2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if(cmbFilterSeries.Visibility == Visibility.Visible)
                        cmbFilterSeries.txtSearch.Focus();
                    else
                        btnLedger.Focus();
                }
                    
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A null picker is first refilled from its field, so a preselected id or an earlier pick
        /// still counts after the selection is cleared.
        /// </summary>
        private void Ledger_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbLedger.SelectedValue == null)
                {
                    cmbLedger.SelectedValue = selectedLedgerId;
                }
                if (cmbLedger2.SelectedValue == null)
                {
                    cmbLedger2.SelectedValue = selectedLedgerId2;
                }
                if (cmbFilterSeries.SelectedValue == null)
                {
                    cmbFilterSeries.SelectedValue = selectedSeries;
                }

                // Reads only from pickers that hold a value. The name comes from SelectedItem cast
                // to Ledger, the type of the list bound in the constructor.
                if (cmbLedger.SelectedValue != null && cmbLedger.SelectedValue != "")
                {
                    selectedLedgerId = cmbLedger.SelectedValue.ToString();
                    selectedLedgerName = ((Ledger)cmbLedger.SelectedItem).Name;
                    cmbLedger.ShowSelection();
                }
                if (cmbLedger2.SelectedValue != null && cmbLedger2.SelectedValue != "")
                {
                    selectedLedgerId2 = cmbLedger2.SelectedValue.ToString();
                    selectedLedgerName2 = ((Ledger)cmbLedger2.SelectedItem).Name;

                    cmbLedger2.ShowSelection();
                }
                if (cmbFilterSeries.SelectedValue != null && cmbFilterSeries.SelectedValue != "")
                {
                    selectedSeries = cmbFilterSeries.SelectedValue.ToString();
                }

                Close();
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // Errors show in lblError and the window stays open.
                lblError.Text = ex.Message;
            }
        }

        private void cmbFilterSeries_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                    btnLedger.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbFilterSeries_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                selectedSeries = cmbFilterSeries.SelectedValue.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
