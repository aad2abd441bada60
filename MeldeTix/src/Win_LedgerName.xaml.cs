/*
 * A ledger picker whose contents depend on Alias and LedgerGroupId. It builds the ledger list,
 * appends a " --Select--" entry with an empty Id, binds the list to a searchable combo, and
 * preselects the given Id. Confirming writes selectedLedgerId and selectedLedgerName, and in
 * interest mode also Days and Rate, for the caller to read after closing. The combo's Create and
 * Alter actions close this window and navigate to the VLedger view.
 */
using BusinessLogic;
using FluentValidation;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using ClosedXML.Excel;
using Newtonsoft.Json;
using RestSharp;
using MeldeTix.Models;
using System.Data;
using System.Data.SqlClient;
using MeldeTix.Views;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_LedgerName.xaml
    /// </summary>
    /// 

    public partial class Win_LedgerName : Window
    {

        public string selectedLedgerId;
        public string selectedLedgerName;
        /// <summary>
        /// The days of a year and the yearly rate the interest calculation takes.
        /// </summary>
        public decimal Days = 365;
        public decimal Rate = 0;

        /// <summary>
        /// Starts empty. Every path below replaces or extends it before it is bound.
        /// </summary>
        List<Ledger> listLedger = new List<Ledger>();
        public Win_LedgerName(string LedgerId, string LedgerGroupId = "", string Alias = "")
        {
            try
            {
                InitializeComponent();
                // This panel's visibility is the mode flag for the rest of the class. It decides
                // whether Enter goes to txtDays and whether Ledger_Click parses Days and Rate.
                if (Alias == "Interest Calculation")
                {
                    pnlInterest.Visibility = Visibility.Visible;
                }
                if (Alias == "Outstanding")
                {
                    // Keeps only ledgers whose MaintainBalanceAdjustment is 1.
                    listLedger = ApiHelper.LoadLedgerVM(LedgerGroupId, "1").Where(o => o.MaintainBalanceAdjustment == 1).ToList();
                }
                else
                {
                    listLedger = ApiHelper.LoadLedgerVM(LedgerGroupId, "1");
                }

                // For this group the list loaded above is discarded. It is replaced by
                // DistinctGodownId plus two extra entries with Ids "*" and "-Main-".
                if (LedgerGroupId == "MHO17")
                {
                    listLedger = ApiHelper.DistinctGodownId();

                    listLedger.Add(new Ledger
                    {
                        Id = "*",
                        Name = "-All-",
                        Address1 = "",
                        Address2 = "",
                        Alias = "",
                        City = "",
                        Code = "",
                        GSTIN = "",
                        State = "",
                        Under = "",
                        Balance = 0
                    });
                    listLedger.Add(new Ledger
                    {
                        Id = "-Main-",
                        Name = "-Main-",
                        Address1 = "",
                        Address2 = "",
                        Alias = "",
                        City = "",
                        Code = "",
                        GSTIN = "",
                        State = "",
                        Under = "",
                        Balance = 0
                    });
                }

                // This group shows only the Name column. All other groups show the longer
                // multi-field layout that the combo parses from this string.
                if (LedgerGroupId == "MAN8")
                {
                    cmbLedger.DisplayMemberPath = "Name,Search=%SpaceSearchingLedger";
                }
                else
                {
                    cmbLedger.DisplayMemberPath = "Name,!Alias,!Address1,!Address2,City,!GSTIN,>Balance=BalanceV,Search=%SpaceSearchingLedger";
                }

                // Appended in every mode, so the list is never empty. Choosing this entry yields
                // an empty selectedLedgerId.
                listLedger.Add(new Ledger()
                {
                    Id = "",
                    Name = " --Select--",
                    Alias = " --Select--",
                    Balance = 0,
                    Address1 = "",
                    Address2 = "",
                    City = "",
                    GroupId = "",
                    Code = "",
                    GSTIN = "",
                    State = "",
                    TransporterId = "",
                    Under = "",
                    Agent = "",
                    SalesManId = ""
                });

                cmbLedger.ItemsSource = listLedger;
                cmbLedger.txtSearch.Focus();
                // Seeded so that Ledger_Click can restore it when the combo has no selection.
                selectedLedgerId = LedgerId;
                if (!string.IsNullOrWhiteSpace(LedgerId))
                {
                    cmbLedger.SelectedValue = LedgerId;
                    cmbLedger.ShowSelection();
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedger_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Updates the Id on each change, so a later Escape leaves the last selected Id in
                // the field while selectedLedgerName stays unset.
                selectedLedgerId = cmbLedger.SelectedValue.ToString();
                cmbLedger.ShowSelection();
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

        private void Ledger_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the seeded Id is empty or unknown, the lines below throw, the message goes to
                // lblError, and the window stays open.
                if (cmbLedger.SelectedValue == null)
                {
                    cmbLedger.SelectedValue = selectedLedgerId;
                }
                selectedLedgerId = cmbLedger.SelectedValue.ToString();
                selectedLedgerName = ((Ledger)cmbLedger.SelectedItem).Name;
                cmbLedger.ShowSelection();
                // Parsed only in interest mode. A bad number sends the error to lblError after the
                // Id and name have already been updated.
                if (pnlInterest.Visibility == Visibility.Visible)
                {
                    Days = decimal.Parse(txtDays.Text);
                    Rate = decimal.Parse(txtRate.Text);
                }
                this.Close();
                e.Handled = true;
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }
        }

        private void cmbLedger_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // In interest mode Enter moves to the days box instead of the confirm button.
                if (e.Key == Key.Return && pnlInterest.Visibility == Visibility.Visible)
                {
                    txtDays.Focus();
                    return;
                }
                if (e.Key == Key.Return) btnLedger.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedger_CreateClick(object sender, EventArgs e)
        {
            // The window closes before navigation, so any navigation error appears in a message
            // box after it is gone.
            this.Close();
            try
            {
                VLedger vLedger = new VLedger("", null, null);
                OblazoNavigator.Navigate(vLedger);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbLedger_AlterClick(object sender, EventArgs e)
        {
            this.Close();
            try
            {
                // Throws when nothing is selected, and the error is shown. Otherwise the selection
                // is cleared and the Id is passed as VLedger's second argument.
                string Id = cmbLedger.SelectedValue.ToString();
                cmbLedger.SelectedValue = null;
                cmbLedger.ShowSelection();
                VLedger vLedger = new VLedger("", Id, null);
                OblazoNavigator.Navigate(vLedger);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
