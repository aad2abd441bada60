/*
 * Recalculates a voucher's footer charges in order and then spreads them over the item lines to
 * work out each line's taxable amount, GST, TCS and TDS. It reads and writes the page's `voucher`
 * and looks up sundry and item definitions in `sundriesList` and `itemsList`. It also uses the
 * page's `Alias`, `tcs` and `tds` values. Footers are computed first, because their totals feed
 * the per-line apportionment. Both grids are then rebound so they show the changed values, and any
 * exception is shown in a message box instead of being thrown.
 */
using MeldeTix.Models;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VBar.xaml
    /// </summary>
    public partial class VBar : Page
    {
        private void RefreshSundry()
        {
            try
            {
                // Running sum of the footer amounts already processed; the "Running Amount"
                // percentage mode uses it, so footer order matters.
                decimal GrossTotal = 0;
                foreach (var footer in voucher.Footers)
                {
                    decimal Value = footer.Value;
                    // Looks up the sundry definition for this footer; its Nature, On, RoundOff,
                    // Type and TDS head drive every step below.
                    Models.Sundry sundry = sundriesList.Where(o => o.Id == footer.Sundry_Id).FirstOrDefault();
                    decimal TotalAmount = 0;
                    // A per-quantity charge multiplies the rate by the total quantity of all
                    // lines, e.g. a rate of 2 with quantities summing to 50 gives 100.
                    if (sundry.Nature == "Per Quantity")
                    {
                        decimal Quantity = voucher.Metas.Sum(o => o.Quantity);
                        TotalAmount = Value * Quantity;
                    }
                    else if (sundry.Nature == "Per Weight")
                    {
                        decimal Weight = voucher.Metas.Sum(o => o.LessWeight);
                        TotalAmount = Value * Weight;
                    }
                    else if (sundry.Nature == "Percentage")
                    {
                        // The percentage base is the line amounts plus each rebate times its
                        // Nature factor; "Running Amount" also adds the earlier footers, e.g. 5%
                        // on lines of 1000 after earlier footers of 100 gives 5 × 1100 / 100 = 55.
                        if (sundry.On == "Running Amount")
                        {
                            decimal RunningAmount = GrossTotal;
                            RunningAmount = RunningAmount + voucher.Metas.Sum(o => o.Amount) + voucher.Metas.Sum(o => o.Rebate1Amount * o.Rebate1Nature) + voucher.Metas.Sum(o => o.Rebate2Amount * o.Rebate2Nature) + voucher.Metas.Sum(o => o.Rebate3Amount * o.Rebate3Nature);
                            TotalAmount = Value * RunningAmount / 100;
                        }
                        else
                        {
                            decimal RunningAmount = voucher.Metas.Sum(o => o.Amount) + voucher.Metas.Sum(o => o.Rebate1Amount * o.Rebate1Nature) + voucher.Metas.Sum(o => o.Rebate2Amount * o.Rebate2Nature) + voucher.Metas.Sum(o => o.Rebate3Amount * o.Rebate3Nature);
                            TotalAmount = Value * RunningAmount / 100;
                        }
                    }
                    else
                    {
                        // Any other nature uses the entered value as a fixed amount.
                        TotalAmount = Value;
                    }

                    // RoundOff picks whole-number rounding, floor or ceiling; anything else is
                    // rounded to two decimals.
                    if (sundry.RoundOff == "Automatic")
                    {
                        TotalAmount = TotalAmount.Round(0);
                    }
                    else if (sundry.RoundOff == "Lower Limit")
                    {
                        TotalAmount = Math.Floor(TotalAmount);
                    }
                    else if (sundry.RoundOff == "Upper Limit")
                    {
                        TotalAmount = Math.Ceiling(TotalAmount);
                    }
                    else
                    {
                        TotalAmount = TotalAmount.Round(2);
                    }

                    // The sundry's Type is applied as a multiplier, so it sets the sign and scale
                    // of the stored amount.
                    footer.Amount = sundry.Type * TotalAmount;
                    // TDS applies only when the sundry names a TDS head, which is fetched through
                    // ApiHelper for each footer.
                    if (!string.IsNullOrEmpty(sundry.TDSHead_Id))
                    {
                        sundry.TDSHeadNav = ApiHelper.Get<Models.TDSHead>(sundry.TDSHead_Id, "N");
                        // If the amount brought down has already reached the limit, only this
                        // footer's amount is taxed. If this footer takes the total over the limit,
                        // the combined total is taxed. Below the limit, TDS is zero.
                        if (footer.BroughtDown >= sundry.TDSHeadNav.Limit)
                        {
                            footer.TDSAmount = ((footer.Amount * sundry.TDSHeadNav.Percentage) / 100).Round(0);
                        }
                        else if ((footer.BroughtDown + footer.Amount) >= sundry.TDSHeadNav.Limit)
                        {
                            footer.TDSAmount = (((footer.Amount + footer.BroughtDown) * sundry.TDSHeadNav.Percentage) / 100).Round(0);
                        }
                        else
                        {
                            footer.TDSAmount = 0;
                        }
                    }
                    GrossTotal = GrossTotal + footer.Amount;
                }
                // Footers that affect the sale/purchase ledger (tAmount) are folded into each
                // line's taxable amount; the others (tAmount2) enter only the TCS base.
                var tAmount = voucher.Footers.Where(o => o.SundryNav.EffectSalePurchaseLedger==1).Sum(o => o.Amount).Round(2);
                var tAmount2 = voucher.Footers.Where(o => o.SundryNav.EffectSalePurchaseLedger == 0).Sum(o => o.Amount).Round(2);
                // Clearing ItemsSource before assigning the same list makes the grid reread the
                // changed footers.
                SundryGrid.ItemsSource = null;
                SundryGrid.ItemsSource = voucher.Footers;
                // Net value of all lines, which is the denominator for sharing the footer totals
                // out in proportion.
                var TaxableAmount = (voucher.Metas.Sum(o => o.Amount) + voucher.Metas.Sum(o => o.Rebate1Amount * o.Rebate1Nature) + voucher.Metas.Sum(o => o.Rebate2Amount * o.Rebate2Nature) + voucher.Metas.Sum(o => o.Rebate3Amount * o.Rebate3Nature)).Round(2);
                foreach (var vm in voucher.Metas)
                {
                    // A zero total would make the division fail, so shares are set to zero
                    // instead.
                    if (TaxableAmount != 0)
                    {
                        // Each line gets a share in proportion to its net value, e.g. tAmount 50,
                        // total 1000 and a line of 200 gives 10.
                        vm.SundryAmount = (tAmount / TaxableAmount * (vm.Amount + vm.Rebate1Nature * vm.Rebate1Amount + vm.Rebate2Nature * vm.Rebate2Amount + vm.Rebate3Nature * vm.Rebate3Amount)).Round(2);
                        vm.Sundry2Amount = (tAmount2 / TaxableAmount * (vm.Amount + vm.Rebate1Nature * vm.Rebate1Amount + vm.Rebate2Nature * vm.Rebate2Amount + vm.Rebate3Nature * vm.Rebate3Amount)).Round(2);
                    }
                    else
                    {
                        vm.SundryAmount = 0;
                        vm.Sundry2Amount = 0;
                    }

                    vm.TaxableAmount = (vm.Amount + vm.Rebate1Nature * vm.Rebate1Amount + vm.Rebate2Nature * vm.Rebate2Amount + vm.Rebate3Nature * vm.Rebate3Amount + vm.SundryAmount).Round(2);

                    decimal itemGST;
                    // When the control-room option for zero GST on sales is "Yes", Sale and Credit
                    // Note vouchers use a GST rate of 0.
                    if (((Alias == "Sale" || Alias == "Credit Note") && Utility.ControlRooms.Where(o => o.Feature == "All Sale With Zero GST").FirstOrDefault().SelectedValue == "Yes"))
                    {
                        itemGST = 0;
                    }
                    else
                    {
                        itemGST = itemsList.Where(o => o.Id == vm.ItemId).FirstOrDefault().GST;
                    }

                    decimal origValue = 0;

                    // For tax-inclusive vouchers the inclusive value is kept and the tax is taken
                    // out, e.g. 1180 at 18% gives 1180 / 118 × 100 = 1000.
                    if (voucher.IncludingTax == 1)
                    {
                        origValue = vm.TaxableAmount.Round(2);
                        vm.TaxableAmount = (vm.TaxableAmount / (100 + itemGST) * 100).Round(2);
                        vm.TaxableAmount = vm.TaxableAmount.Round(2);
                    }

                    // With no ledger or "-Main-", the line is treated like an in-state sale: GST
                    // is split equally into SPer and CPer.
                    if (voucher.Ledger_Id == null || voucher.Ledger_Id == "" || voucher.Ledger_Id == "-Main-")
                    {
                        vm.IPer = 0;
                        vm.IAmt = 0;
                        vm.SPer = itemGST / 2;
                        vm.CPer = itemGST / 2;
                        vm.SAmt = (vm.TaxableAmount * vm.SPer / 100).Round(2);
                        vm.CAmt = (vm.TaxableAmount * vm.CPer / 100).Round(2);
                    }
                    else
                    {
                        // The ledger's state is compared with `Utility.StateId`; a match gives the
                        // equal split, and a mismatch puts the whole rate into IPer.
                        if (Utility.StateId == voucher.LedgerIndexNav.LedgerNav.State_Id)
                        {
                            vm.IPer = 0;
                            vm.IAmt = 0;
                            vm.SPer = itemGST / 2;
                            vm.CPer = itemGST / 2;
                            vm.SAmt = (vm.TaxableAmount * vm.SPer / 100).Round(2);
                            vm.CAmt = (vm.TaxableAmount * vm.CPer / 100).Round(2);
                        }
                        else
                        {
                            vm.CPer = 0;
                            vm.CAmt = 0;
                            vm.SPer = 0;
                            vm.SAmt = 0;
                            vm.IPer = itemGST;
                            vm.IAmt = (vm.TaxableAmount * vm.IPer / 100).Round(2);
                        }
                    }

                    if (voucher.IncludingTax == 1)
                    {
                        // Rounding can leave the parts a little off the original inclusive value,
                        // so the gap is added to the taxable amount. This keeps taxable plus tax
                        // equal to origValue.
                        var difference = (origValue - (vm.TaxableAmount + vm.CAmt + vm.SAmt + vm.IAmt)).Round(2);
                        vm.TaxableAmount = vm.TaxableAmount + difference;
                    }

                    vm.TPer = tcs;
                    // The TCS base is the taxable amount plus all GST and the non-ledger sundry
                    // share; TDS uses only the taxable amount.
                    vm.TAmt = ((vm.TaxableAmount + vm.IAmt + vm.SAmt + vm.CAmt + vm.Sundry2Amount) *vm.TPer / 100).Round(2);
                    vm.TDSPer = tds;
                    vm.TDSAmt = ((vm.TaxableAmount) * vm.TDSPer / 100).Round(2);
                    // An optional control-room setting rounds TCS to a whole number, with
                    // midpoints going away from zero.
                    if (Utility.ControlRooms.Where(s => s.Feature == "RoundOff TCS Amount").FirstOrDefault().SelectedValue == "Yes")
                    {
                        vm.TAmt = Math.Round(vm.TAmt, MidpointRounding.AwayFromZero);
                    }
                    vm.TDSAmt = vm.TDSAmt;
                }
                // The lines grid is rebound the same way as the footer grid so that it shows the
                // recalculated figures.
                MyDataGrid.ItemsSource = null;
                MyDataGrid.ItemsSource = voucher.Metas;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
