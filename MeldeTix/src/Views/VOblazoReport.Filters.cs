/*
 * Lets the user change a report page's filters through modal dialogs and reloads the page
 * afterwards. Each click handler picks a dialog according to Alias and copies the dialog's choices
 * into the shared arguments dictionary. It then calls LoadData, so the grid reads the new values.
 * Print_Click sends the same arguments to ApiHelper.LoadExport and opens the PDF it returns.
 * Argument reads optional keys, and RunBalance fills running balances on loaded ledger rows. Each
 * handler catches its own exceptions and shows them in a message box.
 */
using MeldeTix.ReportGrid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MeldeTix.Views
{
    public partial class VOblazoReport : Page 
    {
        /// <summary>
        /// Opens a ledger picker scoped by the string passed as its second argument. The dialog's
        /// fields are copied back whatever the dialog result is, so closing the dialog still
        /// overwrites LedgerId and LedgerName with what it holds.
        /// </summary>
        private void ChangeLedger_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Stock and item ledger share one scope; the customer and supplier branches below
                // each pass another.
                if (Alias == "Stock" || Alias == "ItemLedger")
                {
                    Win_LedgerName ShowDialog = new Win_LedgerName(arguments["LedgerId"], "MHO17");
                    ShowDialog.ShowDialog();
                    arguments["LedgerId"] = ShowDialog.selectedLedgerId;
                    arguments["LedgerName"] = ShowDialog.selectedLedgerName;
                }
                else if (Alias == "Report Customer Billwise" || Alias == "Report Customer ItemWise" || Alias== "Customer Brokerage")
                {
                    Win_LedgerName ShowDialog = new Win_LedgerName(arguments["LedgerId"], "MHO20");
                    ShowDialog.ShowDialog();
                    arguments["LedgerId"] = ShowDialog.selectedLedgerId;
                    arguments["LedgerName"] = ShowDialog.selectedLedgerName;
                }
                else if (Alias == "Report Supplier Billwise" || Alias == "Supplier InBill Discount" || Alias == "Report Supplier ItemWise" || Alias == "Report Supplier BillDue")
                {
                    Win_LedgerName ShowDialog = new Win_LedgerName(arguments["LedgerId"], "MHO23");
                    ShowDialog.ShowDialog();
                    arguments["LedgerId"] = ShowDialog.selectedLedgerId;
                    arguments["LedgerName"] = ShowDialog.selectedLedgerName;
                }                
                else if (Alias == "Payment Collector Outstanding")
                {
                    // Two codes joined by a comma, so this picker spans both scopes.
                    Win_LedgerName ShowDialog = new Win_LedgerName(arguments["LedgerId"], "MAN8,MHO40");
                    ShowDialog.ShowDialog();
                    arguments["LedgerId"] = ShowDialog.selectedLedgerId;
                    arguments["LedgerName"] = ShowDialog.selectedLedgerName;
                }
                else if (Alias == "Group Ledger")
                {
                    // Group Ledger stores a group id rather than a ledger id. Argument gives ""
                    // when the key is absent, and the name falls back to "" when the dialog
                    // returns null.
                    Win_LedgerGroup ShowDialog = new Win_LedgerGroup(Argument("LedgerGroupId"));
                    ShowDialog.ShowDialog();
                    arguments["LedgerGroupId"] = ShowDialog.selectedLedgerGroupId;
                    arguments["LedgerName"] = ShowDialog.selectedLedgerGroupName ?? "";
                }
                else if(Alias== "Sales Man Details")
                {
                    // The scope is built from the group id of every ledger under Salesman. For
                    // example, salesmen in groups 5, 7 and 5 give "5,5,7" after the join; the list
                    // is not deduplicated.
                    var SalesManIds = ApiHelper.LoadLedgerVM("", "1").Where(o => o.Under == "Salesman").Select(o => new { o.Id, o.GroupId }).ToList();
                    List<string> group_ids = new List<string>();
                    foreach(var id in SalesManIds)
                    {
                        group_ids.Add(id.GroupId);
                    }
                    string LedgerGroups = string.Join(",", group_ids);
                    Win_LedgerName ShowDialog = new Win_LedgerName(arguments["LedgerId"], LedgerGroups);
                    ShowDialog.ShowDialog();
                    arguments["LedgerId"] = ShowDialog.selectedLedgerId;
                    arguments["LedgerName"] = ShowDialog.selectedLedgerName;
                }
                else if (Alias == "Criss Cross Ledger" || Alias == "Mutual Sale" || Alias == "Criss Cross Outstanding")
                {
                    // These reports compare two parties within a series, so the current two
                    // ledgers and the series go in, and all five values come back.
                    Win_CrissCrossPartyName ShowDialog = new Win_CrissCrossPartyName(arguments["LedgerId"], arguments["LedgerId2"], arguments["SeriesId"], "", Alias);
                    ShowDialog.ShowDialog();
                    arguments["LedgerId"] = ShowDialog.selectedLedgerId;
                    arguments["LedgerName"] = ShowDialog.selectedLedgerName;
                    arguments["LedgerId2"] = ShowDialog.selectedLedgerId2;
                    arguments["LedgerName2"] = ShowDialog.selectedLedgerName2;
                    arguments["SeriesId"] = ShowDialog.selectedSeries;
                }
                else if (Alias == "Interest Calculation")
                {
                    Win_LedgerName ShowDialog = new Win_LedgerName(arguments["LedgerId"], "", Alias);
                    ShowDialog.ShowDialog();
                    arguments["LedgerId"] = ShowDialog.selectedLedgerId;
                    arguments["LedgerName"] = ShowDialog.selectedLedgerName;
                    // Days and Rate are kept as text, like every other argument.
                    arguments["Days"] = ShowDialog.Days.ToString();
                    arguments["Rate"] = ShowDialog.Rate.ToString();
                }
                else
                {
                    // Default picker: no scope list, with the Alias passed instead.
                    Win_LedgerName ShowDialog = new Win_LedgerName(arguments["LedgerId"], "",Alias);
                    ShowDialog.ShowDialog();
                    arguments["LedgerId"] = ShowDialog.selectedLedgerId;
                    arguments["LedgerName"] = ShowDialog.selectedLedgerName;
                }
                // Reloads once, after whichever branch ran, so the report uses the updated
                // arguments.
                LoadData();
            }
            catch (Exception ex)
            {
                // A failure after some assignments leaves those arguments changed, and LoadData is
                // not reached.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Prints the report as the server draws it and opens the file; Parcha Nakal prints the
        /// day it shows, Group Ledger the group chosen.
        /// </summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int to = int.Parse(arguments["ToDate"]);
                // Parcha Nakal uses the to date for both bounds, so the export covers that single
                // day.
                int from = Alias == "Parcha Nakal" ? to : int.Parse(arguments["FromDate"]);
                // Group Ledger sends its group id instead of the ledger id. Three aliases are
                // renamed to the names the export expects, and every other alias is sent
                // unchanged.
                byte[] pdf = ApiHelper.LoadExport(Alias == "Group Ledger" ? Argument("LedgerGroupId") : arguments["LedgerId"], Utility.Mode, from, to, Alias == "Kanta Report" ? "Kanta" : Alias == "Parcha Nakal" ? "PurchaNakal" : Alias == "Group Ledger" ? "LedgerGroup" : Alias);
                // Relative to the working directory; the call does nothing if the folder already
                // exists.
                System.IO.Directory.CreateDirectory("Temp");
                // A time stamp down to ten-thousandths of a second keeps names distinct between
                // prints. For example, 14:05:09.1234 gives Temp\Rep1405091234.pdf.
                string filename = "Temp\\Rep" + DateTime.Now.ToString("HHmmssffff") + ".pdf";
                System.IO.File.WriteAllBytes(filename, pdf);
                // The full path is passed so the file is found regardless of how the relative name
                // would be resolved by the started process.
                System.Diagnostics.Process.Start(System.IO.Path.GetFullPath(filename));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The filters of the reports that take neither a ledger nor an item: the mill and branch
        /// of the DO report, the mobile number of the cash sales and the item groups of the stock
        /// summary. Then reloads.
        /// </summary>
        private void ChangeFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Alias == "DO Report")
                {
                    Win_FilterMill mill = new Win_FilterMill(Argument("Mill"));
                    mill.ShowDialog();
                    // The mill dialog closes before the branch dialog opens, and both results are
                    // stored only after the second closes.
                    Win_FilterBranch branch = new Win_FilterBranch(Argument("Branch"));
                    branch.ShowDialog();
                    arguments["Mill"] = mill.SelectedMill;
                    arguments["Branch"] = branch.SelectedBranch;
                }
                else if (Alias == "Cash Sale By Mobile")
                {
                    Win_MobileNumber mobile = new Win_MobileNumber();
                    mobile.ShowDialog();
                    // A null from the dialog keeps the previous number, or "" if none was set.
                    arguments["MobileNumber"] = mobile.MobileNo ?? Argument("MobileNumber");
                }
                else if (Alias == "Stock Summary")
                {
                    Win_ChangeItemGroups groups = new Win_ChangeItemGroups(Alias);
                    groups.ShowDialog();
                    // Copies every key the dialog set, overwriting matching keys and leaving all
                    // others as they were.
                    foreach (var arg in groups.arguments) arguments[arg.Key] = arg.Value;
                }
                // For any other alias nothing changes, and the report is simply reloaded.
                LoadData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A filter that only some reports set; empty when not chosen.
        /// </summary>
        private string Argument(string key)
        {
            // A missing key and a null value both give "", so callers never receive null.
            return arguments.TryGetValue(key, out string value) && value != null ? value : "";
        }

        /// <summary>
        /// The running balance of each ledger's rows, as the ledger report computes it: the sum of
        /// the amounts so far, shown without sign, with Dr for a debit and Cr for a credit balance.
        /// </summary>
        private static void RunBalance(List<Models.ModReportAccount> rows)
        {
            // GroupBy keeps rows in their list order within each ledger, so the balance
            // accumulates in the order the rows were loaded.
            foreach (var ledger in rows.GroupBy(o => o.LedgerName))
            {
                decimal balance = 0;
                foreach (var rec in ledger)
                {
                    balance += rec.Amount;
                    // For example, amounts 100 then -250 give 100 Dr, then 150 Cr.
                    rec.RunningBalance = Math.Abs(balance).Round(2);
                    // A balance of exactly zero gets an empty DrCr.
                    rec.DrCr = balance > 0 ? "Dr" : balance < 0 ? "Cr" : "";
                }
            }
        }

        /// <summary>
        /// Detailed Commission Report picks a brand and returns early; every other report picks an
        /// item. Both paths reload afterwards.
        /// </summary>
        private void ChangeItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The commission detail is filtered by brand, the first item group.
                if (Alias == "Detailed Commission Report")
                {
                    Win_BrandName brand = new Win_BrandName(arguments["CommItemGroupId"]);
                    brand.ShowDialog();
                    arguments["CommItemGroupId"] = brand.selectedItemGroupId;
                    arguments["CommBrandName"] = brand.selectedItemGroupName;
                    LoadData();
                    return;
                }
                // Replaces ItemId and ItemName with whatever the item dialog holds when it closes.
                Win_Item ShowDialog = new Win_Item(arguments["ItemId"]);
                ShowDialog.ShowDialog();
                arguments["ItemId"] = ShowDialog.SelectedItem;
                arguments["ItemName"] = ShowDialog.SelectedItemName;
                LoadData();
            }
            catch (Exception ex)
            {
                // Errors from either dialog or from LoadData end up here; arguments set before the
                // failure stay set.
                MessageBox.Show(ex.Message);
            }
        }

    }
}
