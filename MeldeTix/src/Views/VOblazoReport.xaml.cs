/*
 * Drills down from the selected row of a report grid. The report kind, held in Alias, decides
 * which cells are read by position from the row and where the user goes next. ReportToVoucher
 * first pulls a ledger id, item id or voucher id out of the row. It then either opens a narrower
 * VOblazoReport with a fresh argument dictionary, or loads the voucher with its series and group
 * through ApiHelper and opens an entry page. That page is chosen by voucher group name, the
 * Receipt/Payment Format setting and Utility.myToken.SoftwareName. Every navigation calls
 * RemoveMenu before OblazoNavigator.Navigate, and any exception ends in a message box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MeldeTix.Models;
using BusinessLogic;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using System.Web;
using System.Management;
using System.Web.UI.WebControls;


namespace MeldeTix.Views
{
    public partial class VOblazoReport : Page
    {
            /// <summary>
            /// Works in three stages that run one after another rather than as alternatives: read
            /// key cells for the current Alias, run the report-to-report branches, then run the
            /// voucher lookup and entry-page branches. A report-to-report branch does not return,
            /// so control still reaches the voucher stage afterwards; with no voucher id read, that
            /// stage usually matches nothing.
            /// </summary>
            private void ReportToVoucher()
            {
                // Catches failures from row access, runtime binding, missing dictionary keys and
                // API calls alike, so the user sees one message instead of an unhandled exception.
                try
                {

                     // Held as dynamic, so Row.ItemArray and each cell are bound at run time.
                     // Assigning a cell to a string variable converts at run time, and a cell that
                     // is not a string fails that conversion.
                     dynamic obj = MyGrid.OblazoGrid.SelectedItem;

                    // With no row selected the method does nothing.
                    if (obj != null)
                    {
                        // An empty string means "not read from the row"; an empty id later skips
                        // the voucher lookup entirely.
                        string voucherSeriesName = "";
                        string id = "";
                        string ledgerID = "";
                        string itemId = "";

                        // For these trial and summary reports, column 1 is the ledger id and
                        // column 3 the ledger name. The name overwrites arguments["LedgerName"] on
                        // this page, and later branches read it from there.
                        if (Alias == "OpeningTrial" || Alias == "StandardTrial" || Alias == "Moved A/c Summary" || Alias == "Outstanding Report All")
                        {
                            ledgerID = obj.Row.ItemArray[1];

                            arguments["LedgerName"] = obj.Row.ItemArray[3];
                        }
                        else if (Alias == "Stock" && (Utility.myToken.SoftwareName == "M21 Bar" || Utility.myToken.SoftwareName == "Test"))
                        {
                            arguments["ItemName"] = obj.Row.ItemArray[3];
                        }
                        else if (Alias == "Stock")
                        {
                            itemId = obj.Row.ItemArray[1];
                            arguments["ItemName"] = obj.Row.ItemArray[3];
                        }
                        else if (Alias == "Kanta Report")
                        {
                            voucherSeriesName = obj.Row.ItemArray[1];
                        }
                        else if (Alias == "Group Ledger" || Alias == "Cashier Report" || Alias == "DayBook" || Alias == "GST Register" || Alias == "Criss Cross Ledger" || Alias == "Detailed Commission Report" || Alias == "Sauda Detail" || Alias == "Detail Outstanding" || Alias == "Interest Calculation" || Alias == "Purchase Pending Dispatch" || Alias == "Cash Sale By Mobile" || Alias == "Party Sauda Pending" || Alias == "Sale Pending Dispatch" || Alias == "Dispatch Report" || Alias == "Report Ledger" || Alias == "ItemLedger" || Alias == " TCS Sale Register" || Alias == " TCS Purchase Register" || Alias == "Sale Report" || Alias == "Purchase Report" || Alias == "Report Customer Billwise" || Alias == "Report Customer ItemWise" || Alias == "Report Supplier Billwise" || Alias == "Report Supplier ItemWise" || Alias == "Mutual Sale" || Alias == "Customer Brokerage")
                        {
                            // If reading or converting column 1 fails, id stays empty and the
                            // method carries on, falling through to the Alias-based branches at
                            // the end instead of aborting.
                            try
                            {
                                id = obj.Row.ItemArray[1];
                            }
                            catch (Exception)
                            {

                            }
                        }

                        // From here each branch builds a new argument dictionary and opens another
                        // VOblazoReport under a different Alias. ledgerID is still empty for this
                        // Alias, since only the trial and summary aliases set it.
                        if (Alias == "Brand Sauda Pending")
                        {
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            // The arguments indexer needs every key read here to exist; a missing
                            // key throws and lands in the outer catch.
                            dic.Add("LedgerName", arguments["LedgerName"]);
                            dic.Add("LedgerId", ledgerID);
                            dic.Add("VId", obj.Row.ItemArray[1]);
                            dic.Add("VType", obj.Row.ItemArray[2]);
                            dic.Add("FromDate", arguments["FromDate"]);
                            dic.Add("ToDate", arguments["ToDate"]);

                            VOblazoReport dashboard = new VOblazoReport("Sauda Detail", dic, false);
                            RemoveMenu();

                            OblazoNavigator.Navigate(dashboard);
                            MyGrid.OblazoGrid.Focus();
                        }
                        else if (Alias == "Group Outstanding")
                        {
                            // All four outstanding reports open "Detail Outstanding" with the same
                            // keys, but each report lays out its columns differently. Here Remark,
                            // ledger id and reference number come from columns 9, 1 and 10.
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            dic.Add("LedgerName", arguments["LedgerName"]);
                            dic.Add("LedgerId", ledgerID);
                            dic.Add("Remark", obj.Row.ItemArray[9]);
                            dic.Add("OutstandingLedgerId", obj.Row.ItemArray[1]);
                            dic.Add("OutstandingReffNo", obj.Row.ItemArray[10]);
                            dic.Add("FromDate", arguments["FromDate"]);
                            dic.Add("ToDate", arguments["ToDate"]);


                            VOblazoReport dashboard = new VOblazoReport("Detail Outstanding", dic, false);
                            RemoveMenu();

                            OblazoNavigator.Navigate(dashboard);
                            MyGrid.OblazoGrid.Focus();
                        }
                        else if (Alias == "Outstanding")
                        {
                            // In the plain Outstanding layout, the remark is column 4, the ledger
                            // id column 1 and the reference number column 3.
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            dic.Add("LedgerName", arguments["LedgerName"]);
                            dic.Add("LedgerId", ledgerID);
                            dic.Add("Remark", obj.Row.ItemArray[4]);
                            dic.Add("OutstandingLedgerId", obj.Row.ItemArray[1]);
                            dic.Add("OutstandingReffNo", obj.Row.ItemArray[3]);
                            dic.Add("FromDate", arguments["FromDate"]);
                            dic.Add("ToDate", arguments["ToDate"]);
                            VOblazoReport dashboard = new VOblazoReport("Detail Outstanding", dic, false);
                            RemoveMenu();

                            OblazoNavigator.Navigate(dashboard);
                            MyGrid.OblazoGrid.Focus();
                        }
                        else if (Alias == "Outstanding Report All")
                        {
                            // This Alias also matched the first stage, so ledgerID is the row's
                            // column 1. LedgerName is the row's column 3, written into arguments a
                            // few lines earlier.
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            dic.Add("LedgerName", arguments["LedgerName"]);
                            dic.Add("LedgerId", ledgerID);
                            dic.Add("Remark", obj.Row.ItemArray[9]);
                            dic.Add("OutstandingLedgerId", obj.Row.ItemArray[1]);
                            dic.Add("OutstandingReffNo", obj.Row.ItemArray[8]);
                            dic.Add("FromDate", arguments["FromDate"]);
                            dic.Add("ToDate", arguments["ToDate"]);
                            VOblazoReport dashboard = new VOblazoReport("Detail Outstanding", dic, false);
                            RemoveMenu();

                            OblazoNavigator.Navigate(dashboard);
                            MyGrid.OblazoGrid.Focus();
                        }
                        else if (Alias == "Criss Cross Outstanding")
                        {
                            // In this layout the outstanding ledger id sits in column 2, not
                            // column 1 as in the other outstanding reports.
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            dic.Add("LedgerName", arguments["LedgerName"]);
                            dic.Add("LedgerId", ledgerID);
                            dic.Add("Remark", obj.Row.ItemArray[5]);
                            dic.Add("OutstandingLedgerId", obj.Row.ItemArray[2]);
                            dic.Add("OutstandingReffNo", obj.Row.ItemArray[4]);
                            dic.Add("FromDate", arguments["FromDate"]);
                            dic.Add("ToDate", arguments["ToDate"]);
                            VOblazoReport dashboard = new VOblazoReport("Detail Outstanding", dic, false);
                            RemoveMenu();

                            OblazoNavigator.Navigate(dashboard);
                            MyGrid.OblazoGrid.Focus();
                        }
                        else if (Alias == "Profit/Loss" && arguments["Style"] == "Summarized")
                        {
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            dic.Add("LedgerGroupName", obj.Row.ItemArray[2]);
                            dic.Add("LedgerGroupId", obj.Row.ItemArray[1]);
                            dic.Add("FromDate", arguments["FromDate"]);
                            dic.Add("ToDate", arguments["ToDate"]);
                            dic.Add("LedgerName", arguments["LedgerName"]);
                            dic.Add("Style", "Summarized");

                            VOblazoReport dashboard = new VOblazoReport("Group Profit/Loss", dic, false);
                            RemoveMenu();

                            OblazoNavigator.Navigate(dashboard);
                            MyGrid.OblazoGrid.Focus();
                        }
                        else if (Alias == "Balance Sheet" && arguments["Style"] == "Summarized")
                        {
                            // Unlike the Profit/Loss branch, no Style key is passed to the group
                            // report.
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            dic.Add("LedgerName", arguments["LedgerName"]);
                            dic.Add("LedgerGroupName", obj.Row.ItemArray[2]);
                            dic.Add("LedgerGroupId", obj.Row.ItemArray[1]);
                            dic.Add("FromDate", arguments["FromDate"]);
                            dic.Add("ToDate", arguments["ToDate"]);

                            VOblazoReport dashboard = new VOblazoReport("Group BalanceSheet", dic, true);
                            RemoveMenu();

                            OblazoNavigator.Navigate(dashboard);
                            MyGrid.OblazoGrid.Focus();
                        }
                        else if (Alias == "Total Commission Report")
                        {
                            // Columns 1 to 4 carry the item group id, ledger id, brand name and
                            // ledger name of the commission line.
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            dic.Add("LedgerName", arguments["LedgerName"]);
                            dic.Add("LedgerId", ledgerID);
                            dic.Add("CommItemGroupId", obj.Row.ItemArray[1]);
                            dic.Add("CommLedgerId", obj.Row.ItemArray[2]);
                            dic.Add("CommBrandName", obj.Row.ItemArray[3]);
                            dic.Add("CommLedgerName", obj.Row.ItemArray[4]);
                            dic.Add("FromDate", arguments["FromDate"]);
                            dic.Add("ToDate", arguments["ToDate"]);

                            VOblazoReport dashboard = new VOblazoReport("Detailed Commission Report", dic, true);
                            RemoveMenu();

                            OblazoNavigator.Navigate(dashboard);
                            MyGrid.OblazoGrid.Focus();
                        }
                        else if (Alias == "Group BalanceSheet" || Alias == "Group Profit/Loss" || Alias == "Profit/Loss" && arguments["Style"] == "Detailed" || (Alias == "Balance Sheet" && arguments["Style"] == "Detailed"))
                        {
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            dic.Add("LedgerId", obj.Row.ItemArray[1]);
                            dic.Add("FromDate", arguments["FromDate"]);
                            dic.Add("ToDate", arguments["ToDate"]);
                            dic.Add("Style", "Summarized");
                            VOblazoReport dashboard = new VOblazoReport("Report Ledger", dic, false);
                            RemoveMenu();

                            OblazoNavigator.Navigate(dashboard);
                            MyGrid.OblazoGrid.Focus();
                        }

                        // Starts empty, so when no voucher id was read, none of the group-name
                        // branches below can match.
                        string voucherGroupName = "";
                        Voucher voucher = new Voucher();
                        ModReportAccount mod = new ModReportAccount();
                        // Loads voucher, then series, then group, each call using an id from the
                        // previous result, to get the group name that picks the entry page.
                        if (!string.IsNullOrWhiteSpace(id) && Alias != "Kanta Report")
                        {
                            voucher = ApiHelper.Get<Voucher>(id, "N", "");
                            voucher.VoucherSeriesNav = ApiHelper.Get<VoucherSeries>(voucher.VoucherSeriesId,"N", "");
                            voucher.VoucherSeriesNav.VoucherGroupNav = ApiHelper.Get<VoucherGroup>(voucher.VoucherSeriesNav.VoucherGroupId, "N", "");
                            voucherGroupName = voucher.VoucherSeriesNav.VoucherGroupNav.Name;
                        }


                        // Parsed as (setting is BillByBill and group is Receipt or Payment) or
                        // (voucher flagged IsBillByBill == 1 and group is Receipt or Payment).
                        // Either way the bill-by-bill page wins over VReceiptPaymentM21 further
                        // down.
                        if (Utility.ControlRooms.Where(o => o.Feature == "Receipt/Payment Format").FirstOrDefault().SelectedValue == "BillByBill" && (voucherGroupName == "Receipt" || voucherGroupName == "Payment") || (voucher.IsBillByBill == 1 && (voucherGroupName == "Receipt" || voucherGroupName == "Payment")))
                        {
                            // Each entry page receives the voucher id, this page, a filter on
                            // group name and series Status 1 built from the group name, and the
                            // group name itself.
                            VReceiptPaymentCaldeZa dlg = new VReceiptPaymentCaldeZa(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                            RemoveMenu();
                            OblazoNavigator.Navigate(dlg);
                        }
                        else if (Utility.ControlRooms.Where(o => o.Feature == "Receipt/Payment Format").FirstOrDefault().SelectedValue == "BillByBill" && (voucherGroupName == "Journal Voucher") || (voucher.IsBillByBill == 1 && voucherGroupName == "Journal Voucher"))
                        {
                            VJournalVoucherCaldeZa dlg = new VJournalVoucherCaldeZa(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                            RemoveMenu();
                            OblazoNavigator.Navigate(dlg);
                        }
                        else
                        {
                            // Kanta Report stops here without navigating.
                            if (Alias == "Kanta Report")
                            {
                            }
                            else if (voucherGroupName == "Sale" && Utility.myToken.SoftwareName == "M21 Bar")
                            {
                                VBar dlg = new VBar(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (Utility.myToken.SoftwareName == "M21 Sugar Difference" && voucherGroupName == "Supply")
                            {
                                VSugarDifference dlg = new VSugarDifference(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (voucherGroupName == "Sale" && Utility.myToken.SoftwareName == "M21 Paper")
                            {
                                VInvoicePaper dlg = new VInvoicePaper(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (voucherGroupName == "Purchase" || voucherGroupName == "Sale" || voucherGroupName == "Credit Note" || voucherGroupName == "Debit Note" || voucherGroupName == "Opening Stock")
                            {
                                VInvoiceM21 dlg = new VInvoiceM21(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (voucherGroupName == "Receipt" || voucherGroupName == "Payment")
                            {
                                VReceiptPaymentM21 dlg = new VReceiptPaymentM21(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (voucherGroupName == "Contra")
                            {
                                VContra dlg = new VContra(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (voucherGroupName == "Journal Voucher")
                            {
                                VJournalVoucherM21 dlg = new VJournalVoucherM21(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (voucherGroupName == "GST Inward" || voucherGroupName == "GST Outward")
                            {
                                VGSTInwardOutward dlg = new VGSTInwardOutward(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (voucherGroupName == "Supply" && Utility.myToken.SoftwareName == "M21 CrissCross")
                            {
                                VCrissCross3 dlg = new VCrissCross3(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (voucherGroupName == "Supply" && Utility.myToken.SoftwareName == "M21 Mandi Broker")
                            {
                                VSupplyVoucher dlg = new VSupplyVoucher(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (voucherGroupName == "Sauda")
                            {
                                VCrissCrossCaldeZa dlg = new VCrissCrossCaldeZa(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (Alias == "OpeningTrial" || Alias == "StandardTrial" || Alias == "Moved A/c Summary")
                            {
                                Dictionary<string, string> dic = new Dictionary<string, string>();
                                dic.Add("LedgerId", ledgerID);
                                dic.Add("FromDate", arguments["FromDate"]);
                                dic.Add("ToDate", arguments["ToDate"]);
                                dic.Add("LedgerName", arguments["LedgerName"]);
                                dic.Add("Style", "Summarized");
                                   VOblazoReport dashboard = new VOblazoReport("Report Ledger", dic, false);
                                  RemoveMenu();

                                OblazoNavigator.Navigate(dashboard);
                                MyGrid.OblazoGrid.Focus();

                            }
                            else if (Alias == "Purchase Pending Dispatch" || Alias == "Sale Pending Dispatch")
                            {
                                VCrissCrossCaldeZaDispatch dlg = new VCrissCrossCaldeZaDispatch(id, this, "VoucherGroups.Name eq '" + voucherGroupName + "' and VoucherSeries.Status eq 1", voucherGroupName);
                                RemoveMenu();
                                OblazoNavigator.Navigate(dlg);
                            }
                            else if (Alias == "Stock")
                            {
                                Dictionary<string, string> dic = new Dictionary<string, string>();
                                dic.Add("ItemId", itemId);
                                dic.Add("ItemName", arguments["ItemName"]);
                                dic.Add("FromDate", arguments["FromDate"]);
                                dic.Add("ToDate", arguments["ToDate"]);
                                dic.Add("Style", "Summarized");
                                dic.Add("LedgerId", arguments["LedgerId"]);
                                VOblazoReport dashboard = new VOblazoReport("ItemLedger", dic, true);
                                RemoveMenu();

                                OblazoNavigator.Navigate(dashboard);
                                MyGrid.OblazoGrid.Focus();
                            }

                        }

                    }
                }
                catch (Exception ex)
                {
                    // Shows only the exception text; no navigation happens and the current report
                    // stays open.
                    MessageBox.Show(ex.Message);
                }
            }

        }
    }
