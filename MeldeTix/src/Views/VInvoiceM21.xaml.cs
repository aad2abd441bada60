/*
 * Recalculates a voucher's footer charges ("sundries") and line-item taxes, and builds the page's
 * "Action" ribbon tab. RefreshSundry reads the page's voucher, sundriesList, itemsList, Alias, tcs
 * and tds fields and writes its results back onto the voucher's footers and line items. It first
 * prices each footer in list order, with TDS where one applies. It then spreads the footer totals
 * over the lines in proportion to each line's net value and works out GST, TCS and TDS for every
 * line. Finally it rebinds both grids. LoadMenu calls RemoveMenu before adding a new tab, so the
 * ribbon keeps only one Action tab for this page.
 */
using MeldeTix.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VInvoiceM21.xaml
    /// </summary>
    public partial class VInvoiceM21 : Page
    {
        /// <summary>
        /// Footers are priced in their list order because a "Running Amount" percentage footer
        /// includes the signed amounts of every footer before it. The pass over the lines must
        /// follow the footer pass, since it reads the footer amounts just written.
        /// </summary>
        private void RefreshSundry()
        {
            try
            {
                // Runs before anything else, ahead of the later comparison of Utility.StateId with
                // PlaceOfSupplyStateId.
                PlaceOfSupply();

                // Running total of the signed amounts of the footers already processed in this
                // loop, read only by "Running Amount" percentage footers.
                decimal SundryRunningSeriesAmount = 0;
                foreach (VoucherFooter footer in voucher.Footers)
                {
                    decimal SundryValue = footer.Value;
                    // Finds the sundry master that defines how this footer is priced and rounded.
                    Sundry sundry = sundriesList.Where(x => x.Id == footer.Sundry_Id).FirstOrDefault();
                    decimal SundryAmount = 0;
                    // footer.Value is read as a rate per unit, per weight or per hundred, or as a
                    // plain amount, depending on Nature. For example, Value 2 with a total line
                    // quantity of 50 gives 100.
                    if (sundry.Nature == "Per Quantity")
                    {
                        decimal TotalQuantity = voucher.Metas.Sum(o => o.Quantity);
                        SundryAmount = SundryValue * TotalQuantity;
                    }
                    else if (sundry.Nature == "Per Weight")
                    {
                        decimal TotalWeight = voucher.Metas.Sum(o => o.LessWeight);
                        SundryAmount = SundryValue * TotalWeight;
                    }
                    else if (sundry.Nature == "Percentage")
                    {
                        // Example with line net value 1000: a fixed footer of 100 is processed
                        // first, leaving a running total of 100. A 5% "Running Amount" footer then
                        // gives 5 × 1100 / 100 = 55, while the same 5% on the gross gives 50.
                        if (sundry.On == "Running Amount")
                        {
                            // Net line value is the sum of the line amounts plus each of the three
                            // rebate amounts multiplied by its nature value.
                            decimal TotalRunningValue = SundryRunningSeriesAmount +
                                voucher.Metas.Sum(o => o.Amount) +
                                voucher.Metas.Sum(o => o.Rebate1Amount * o.Rebate1Nature) +
                                voucher.Metas.Sum(o => o.Rebate2Amount * o.Rebate2Nature) +
                                voucher.Metas.Sum(o => o.Rebate3Amount * o.Rebate3Nature);
                            SundryAmount = SundryValue * TotalRunningValue / 100;
                        }
                        else
                        {
                            decimal GrossValue = voucher.Metas.Sum(o => o.Amount) +
                                voucher.Metas.Sum(o => o.Rebate1Amount * o.Rebate1Nature) +
                                voucher.Metas.Sum(o => o.Rebate2Amount * o.Rebate2Nature) +
                                voucher.Metas.Sum(o => o.Rebate3Amount * o.Rebate3Nature);
                            SundryAmount = SundryValue * GrossValue / 100;
                        }
                    }
                    else
                    {
                        SundryAmount = SundryValue;
                    }

                    // Rounding is applied before the sign, to the unsigned amount. Automatic
                    // rounds 12.4 to 12, Lower Limit floors it to 12, Upper Limit ceils it to 13,
                    // and any other setting keeps two decimals.
                    if (sundry.RoundOff == "Automatic")
                    {
                        SundryAmount = Extensions.Round(SundryAmount, 0);
                    }
                    else if (sundry.RoundOff == "Lower Limit")
                    {
                        SundryAmount = Math.Floor(SundryAmount);
                    }
                    else if (sundry.RoundOff == "Upper Limit")
                    {
                        SundryAmount = Math.Ceiling(SundryAmount);
                    }
                    else
                    {
                        SundryAmount = Extensions.Round(SundryAmount, 2);
                    }

                    // sundry.Type multiplies the rounded amount, so its sign decides whether the
                    // footer adds to or takes from the totals that follow.
                    footer.Amount = sundry.Type * SundryAmount;

                    // footer.TDSAmount is only rewritten when the sundry has a TDS head; otherwise
                    // the footer keeps whatever TDS value it already held.
                    if (!string.IsNullOrEmpty(sundry.TDSHead_Id))
                    {
                        // The TDS head is fetched again on every refresh, so changes to its limit
                        // or percentage take effect on the next recalculation.
                        sundry.TDSHeadNav = ApiHelper.Get<TDSHead>(sundry.TDSHead_Id, "N", "");
                        // With a limit of 50000 and a rate of 1%: if BroughtDown is 60000, TDS is
                        // charged on this footer's 15000 only, giving 150. If BroughtDown is
                        // 40000, the 15000 takes the total past the limit, so TDS is charged on
                        // the whole 55000, giving 550. If the total stays under the limit, TDS is
                        // 0.
                        if (footer.BroughtDown >= sundry.TDSHeadNav.Limit)
                        {
                            footer.TDSAmount = Extensions.Round(footer.Amount * sundry.TDSHeadNav.Percentage / 100, 0);
                        }
                        else if (footer.BroughtDown + footer.Amount >= sundry.TDSHeadNav.Limit)
                        {
                            footer.TDSAmount = Extensions.Round((footer.Amount + footer.BroughtDown) * sundry.TDSHeadNav.Percentage / 100, 0);
                        }
                        else
                        {
                            footer.TDSAmount = 0;
                        }
                    }

                    // Adds the signed, rounded amount so that later "Running Amount" footers
                    // include it.
                    SundryRunningSeriesAmount += footer.Amount;
                }
                // Footers marked 1 for EffectSalePurchaseLedger are spread into each line's
                // SundryAmount and so into its taxable value.
                decimal SundryRunningSeriesAmount1 = Extensions.Round(voucher.Footers.Where(o => o.SundryNav.EffectSalePurchaseLedger == 1).Sum(o => o.Amount), 2);


                // Footers marked 0 are spread into Sundry2Amount, which enters only the TCS base.
                // A footer with any other value falls into neither total.
                decimal SundryRunningSeriesAmount2 = Extensions.Round(voucher.Footers.Where(o => o.SundryNav.EffectSalePurchaseLedger == 0).Sum(o => o.Amount), 2);


                // Clearing ItemsSource before assigning the same collection again makes the grid
                // re-read every row, including amounts changed in place.
                SundryGrid.ItemsSource = null;
                SundryGrid.ItemsSource = voucher.Footers;
            

                // Total net value of all lines, used as the denominator for sharing the footer
                // totals among the lines.
                decimal netLineValue = Extensions.Round(voucher.Metas.Sum(o => o.Amount) +
                    voucher.Metas.Sum(o => o.Rebate1Amount * o.Rebate1Nature) +
                    voucher.Metas.Sum(o => o.Rebate2Amount * o.Rebate2Nature) +
                    voucher.Metas.Sum(o => o.Rebate3Amount * o.Rebate3Nature), 2);
                foreach (VoucherMeta vm in voucher.Metas)
                {
                    // The check avoids dividing by zero when all lines net to zero; in that case
                    // no footer amount is given to any line.
                    if (netLineValue != 0)
                    {
                        // Each line's share is proportional to its own net value. For example, a
                        // footer total of 100 with a voucher net value of 1000 gives a line
                        // netting 250 a share of 25. Each share is rounded separately, so the
                        // shares may not add up exactly to the total.
                        vm.SundryAmount = Extensions.Round(SundryRunningSeriesAmount1 / netLineValue * (vm.Amount +
                            vm.Rebate1Nature * vm.Rebate1Amount +
                            vm.Rebate2Nature * vm.Rebate2Amount +
                            vm.Rebate3Nature * vm.Rebate3Amount), 2);

                        vm.Sundry2Amount = Extensions.Round(SundryRunningSeriesAmount2 / netLineValue * (vm.Amount +
                            vm.Rebate1Nature * vm.Rebate1Amount +
                            vm.Rebate2Nature * vm.Rebate2Amount +
                            vm.Rebate3Nature * vm.Rebate3Amount), 2);
                    }
                    else
                    {
                        vm.SundryAmount = 0;
                        vm.Sundry2Amount = 0;
                    }

                    // For a tax-inclusive voucher this is still the gross value here, and it is
                    // reduced to the pre-tax value further down.
                    vm.TaxableAmount = Extensions.Round(vm.Amount +
                        vm.Rebate1Nature * vm.Rebate1Amount +
                        vm.Rebate2Nature * vm.Rebate2Amount +
                        vm.Rebate3Nature * vm.Rebate3Amount +
                        vm.SundryAmount, 2);
                    decimal itemGST;
                    // Job work vouchers always carry zero GST. Sales and credit notes carry zero
                    // GST when the "All Sale With Zero GST" setting is "Yes". Every other voucher
                    // takes the rate from the item master.
                    if (Alias == "Job Work Issue" || Alias == "Job Work Received")
                    {
                        itemGST = 0;
                    }
                    else if ((Alias == "Sale" || Alias == "Credit Note") &&
                        Utility.ControlRooms.Where(o => o.Feature == "All Sale With Zero GST").FirstOrDefault().SelectedValue == "Yes")
                    {
                        itemGST = 0;
                    }
                    else
                    {
                        itemGST = itemsList.Where(o => o.Id == vm.ItemId).FirstOrDefault().GST;
                    }
                    // The line keeps the rate it is taxed at, which the GST returns read.
                    vm.GST = itemGST;
                    decimal gross = 0;
                    // For tax-inclusive entry, the gross is kept and the taxable value is backed
                    // out of it. With 12% GST, a gross of 100 gives 100 / 112 × 100 = 89.29.
                    if (voucher.IncludingTax == 1)
                    {
                        gross = Extensions.Round(vm.TaxableAmount, 2);
                        vm.TaxableAmount = Extensions.Round((vm.TaxableAmount / (100 + itemGST) * 100), 2);
                        vm.TaxableAmount = Extensions.Round(vm.TaxableAmount, 2);
                    }




                    // With no party ledger, or the "-Main-" ledger, the line is always split
                    // evenly into state and central tax. Otherwise it is split the same way when
                    // the company's state matches the place-of-supply state, and taxed fully as
                    // integrated tax when they differ.
                    if (voucher.Ledger_Id == null || voucher.Ledger_Id == "" || voucher.Ledger_Id == "-Main-")
                    {
                        vm.IPer = 0;
                        vm.IAmt = 0;
                        vm.SPer = itemGST / 2;
                        vm.CPer = itemGST / 2;
                        vm.SAmt = Extensions.Round(vm.TaxableAmount * vm.SPer / 100, 2);
                        vm.CAmt = Extensions.Round(vm.TaxableAmount * vm.CPer / 100, 2);
                    }
                    else
                    {
                        if (Utility.StateId == PlaceOfSupplyStateId)
                        {
                            vm.IPer = 0;
                            vm.IAmt = 0;
                            vm.SPer = itemGST / 2;
                            vm.CPer = itemGST / 2;
                            vm.SAmt = Extensions.Round(vm.TaxableAmount * vm.SPer / 100, 2);
                            vm.CAmt = Extensions.Round(vm.TaxableAmount * vm.CPer / 100, 2);
                        }
                        else
                        {
                            vm.CPer = 0;
                            vm.CAmt = 0;
                            vm.SPer = 0;
                            vm.SAmt = 0;
                            vm.IPer = itemGST;
                            vm.IAmt = Extensions.Round(vm.TaxableAmount * vm.IPer / 100, 2);
                        }
                    }

                    // The difference corrects rounding so that taxable value plus tax equals the
                    // gross exactly. Continuing the 12% example: 6% of 89.29 is 5.36 for each
                    // half, giving 89.29 + 10.72 = 100.01. The difference is −0.01, so the taxable
                    // value becomes 89.28.
                    if (voucher.IncludingTax == 1)
                    {
                        decimal difference = Extensions.Round(gross - (vm.TaxableAmount + vm.CAmt + vm.SAmt + vm.IAmt), 2);
                        vm.TaxableAmount = vm.TaxableAmount + difference;
                    }

                    // Job work vouchers carry no TCS. For other vouchers the rate is the
                    // page-level tcs value, applied to taxable value plus all GST plus the line's
                    // Sundry2Amount share.
                    if (Alias == "Job Work Issue" || Alias == "Job Work Received")
                    {
                        vm.TPer = 0;
                    }
                    else
                    {
                        vm.TPer = tcs;
                    }
                    vm.TAmt = Extensions.Round((vm.TaxableAmount + vm.IAmt + vm.SAmt + vm.CAmt + vm.Sundry2Amount) * vm.TPer / 100, 2);
                    // TDS uses the page-level tds rate and, unlike TCS, is charged on the taxable
                    // value alone. Job work vouchers get a rate of 0.
                    if (Alias == "Job Work Issue" || Alias == "Job Work Received")
                    {
                        vm.TDSPer = 0;
                    }
                    else
                    {
                        vm.TDSPer = tds;
                    }
                    vm.TDSAmt = Extensions.Round(vm.TaxableAmount * vm.TDSPer / 100, 2);
                    // With "RoundOff TCS Amount" set to "Yes", TCS is rounded to a whole number
                    // with midpoints going away from zero, so 12.50 becomes 13.
                    if (Utility.ControlRooms.Where(s => s.Feature == "RoundOff TCS Amount").FirstOrDefault().SelectedValue == "Yes")
                    {
                        vm.TAmt = Math.Round(vm.TAmt, MidpointRounding.AwayFromZero);
                    }

                    vm.TDSAmt = vm.TDSAmt;
                }

                // Rebinding the same way as the footer grid shows the recalculated line values.
                MyDataGrid.ItemsSource = null;
                MyDataGrid.ItemsSource = voucher.Metas;
            }
            catch (Exception ex)
            {
                // Any failure stops the recalculation and shows only the message. Footers and
                // lines already updated before the failure keep their new values.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds one ribbon group whose buttons depend on the voucher alias, on whether the
        /// voucher is already saved (id set), and on control-room settings.
        /// </summary>
        public void LoadMenu()
        {
            // Removing first prevents a second Action tab from piling up when the page builds its
            // menu again.
            RemoveMenu();

            RibbonTab ribbonTab = new RibbonTab();
            ribbonTab.Header = "Action";
            ribbonTab.Name = "tabAction";
            ribbonTab.KeyTip = "Z";

            RibbonGroup ribbonGroup;
            RibbonButton ribbonButton;

            ribbonGroup = new RibbonGroup();
            ribbonGroup.Header = "Menu";

            ribbonButton = new RibbonButton();
            ribbonButton.Label = "Save";
            ribbonButton.Name = "btnSave";
            ribbonButton.KeyTip = "S";
            ribbonButton.Click += Save_Click;
            ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/save.png"));
            ribbonGroup.Items.Add(ribbonButton);

            ribbonButton = new RibbonButton();
            ribbonButton.Label = "Close";
            ribbonButton.Name = "btnClose";
            ribbonButton.KeyTip = "C";
            ribbonButton.Click += Close_Click;
            ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
            ribbonGroup.Items.Add(ribbonButton);

            // Job work vouchers do not get the TCS, TDS or tax-detail buttons, matching the zero
            // TCS and TDS rates set for them during recalculation.
            if (Alias != "Job Work Issue" && Alias != "Job Work Received")
            {
                ribbonButton = new RibbonButton();
                ribbonButton.Label = "TCS";
                ribbonButton.Name = "btnTcs";
                ribbonButton.KeyTip = "T";
                ribbonButton.Click += Tcs_Click;
                ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/tcs.png"));
                ribbonGroup.Items.Add(ribbonButton);

                ribbonButton = new RibbonButton();
                ribbonButton.Label = "TDS";
                ribbonButton.Name = "btnTds";
                ribbonButton.KeyTip = "G";
                ribbonButton.Click += Tds_Click;
                ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/tds.png"));
                ribbonGroup.Items.Add(ribbonButton);

                ribbonButton = new RibbonButton();
                ribbonButton.Label = "Tax Details";
                ribbonButton.Name = "btnTaxDetails";
                ribbonButton.KeyTip = "A";
                ribbonButton.Click += btnTaxDetails_Click;
                ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/tax.png"));
                ribbonGroup.Items.Add(ribbonButton);
            }

            ribbonButton = new RibbonButton();
            ribbonButton.Label = "Round Off";
            ribbonButton.Name = "btnRoundOff";
            ribbonButton.KeyTip = "R";
            ribbonButton.Click += btnRoundOff_Click;
            ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/roundOff.png"));
            ribbonGroup.Items.Add(ribbonButton);

            ribbonButton = new RibbonButton();
            ribbonButton.Label = "Print";
            ribbonButton.Name = "btnPrint";
            ribbonButton.KeyTip = "P";
            ribbonButton.Click += Print_Click;
            ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/printer.png"));
            ribbonGroup.Items.Add(ribbonButton);

            if (Alias != "Job Work Issue" && Alias != "Job Work Received")
            {
                ribbonButton = new RibbonButton();
                ribbonButton.Label = "Dispatch";
                ribbonButton.Name = "btnDispatch";
                ribbonButton.KeyTip = "I";
                ribbonButton.Click += btnDispatch_Click;
                ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/dispatch.png"));
                ribbonGroup.Items.Add(ribbonButton);

                ribbonButton = new RibbonButton();
                ribbonButton.Label = "Load Rebate";
                ribbonButton.Name = "btnRebate";
                ribbonButton.KeyTip = "L";
                ribbonButton.Click += btnLoadRebate_Click;
                ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/discount.png"));
                ribbonGroup.Items.Add(ribbonButton);

                // The number can only be changed while the voucher is new, which is when id is
                // empty.
                if (string.IsNullOrEmpty(id))
                {
                    ribbonButton = new RibbonButton();
                    ribbonButton.Label = "Change Voucher Number";
                    ribbonButton.Name = "btnChangeNumber";
                    ribbonButton.KeyTip = "V";
                    ribbonButton.Click += Number_Click;
                    ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/change.png"));
                    ribbonGroup.Items.Add(ribbonButton);
                }

                ribbonButton = new RibbonButton();
                ribbonButton.Label = "Customer Details";
                ribbonButton.Name = "btnCustomerDetails";
                ribbonButton.KeyTip = "U";
                ribbonButton.Click += btnCustomerDetail_Click;
                ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/ledger.png"));
                ribbonGroup.Items.Add(ribbonButton);

                ribbonButton = new RibbonButton();
                ribbonButton.Label = "Packing Slip";
                ribbonButton.Name = "btnPackingSlip";
                ribbonButton.KeyTip = "S";
                ribbonButton.Click += PackingSlip_Click;
                ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/slip.png"));
                ribbonGroup.Items.Add(ribbonButton);
            }

            // These setting lookups expect a "Voucher Paste Required" entry to exist in
            // Utility.ControlRooms.
            if (Utility.ControlRooms.Where(s => s.Feature == "Voucher Paste Required").FirstOrDefault().SelectedValue == "Yes")
            {
                ribbonButton = new RibbonButton();
                ribbonButton.Label = "Paste Item";
                ribbonButton.KeyTip = "E";
                ribbonButton.Name = "btnPasteItem";
                ribbonButton.Click += btnPasteItem_Click;
                ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/copyPaste.png"));
                ribbonGroup.Items.Add(ribbonButton);
            }

            // Both the copy and paste buttons for the item grid are added together, under a single
            // setting.
            if (Utility.ControlRooms.Where(s => s.Feature == "Copy and Paste Item Grid Required").FirstOrDefault().SelectedValue == "Yes")
            {
                ribbonButton = new RibbonButton();
                ribbonButton.Label = "Copy Item";
                ribbonButton.Name = "btnCopyItemGrid";
                ribbonButton.KeyTip = "Y";
                ribbonButton.Click += btnCopyItemGrid_Click;
                ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/copyPaste.png"));
                ribbonGroup.Items.Add(ribbonButton);

                ribbonButton = new RibbonButton();
                ribbonButton.Label = "Paste Item";
                ribbonButton.Name = "btnPasteItemGrid";
                ribbonButton.KeyTip = "M";
                ribbonButton.Click += btnPasteItemGrid_Click;
                ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/copyPaste.png"));
                ribbonGroup.Items.Add(ribbonButton);
            }

            // Delete is offered only for a saved voucher, the opposite of the rule for the
            // change-number button.
            if (!string.IsNullOrEmpty(id))
            {
                ribbonButton = new RibbonButton();
                ribbonButton.Label = "Delete";
                ribbonButton.Name = "btnDelete";
                ribbonButton.KeyTip = "D";
                ribbonButton.Click += btnDelete_Click;
                ribbonButton.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/delete.png"));
                ribbonGroup.Items.Add(ribbonButton);
            }
            ribbonTab.Items.Add(ribbonGroup);

            Utility.MainMenu.Items.Add(ribbonTab);
            // Switches the ribbon to the newly added Action tab.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Removes the last tab as soon as any tab titled "Action" is found; LoadMenu places its
        /// Action tab at the end of the ribbon.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (object obj in Utility.MainMenu.Items)
            {
                string header = ((HeaderedItemsControl)obj).Header.ToString();
                if (header == "Action")
                {
                    // Leaving the loop straight after the removal stops it from continuing over a
                    // collection that has just changed.
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }
    }
}
