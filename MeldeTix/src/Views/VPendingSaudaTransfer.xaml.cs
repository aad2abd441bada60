/*
 * Imports another firm's pending sauda entries into the current firm as new vouchers, one voucher
 * per distinct pending source voucher. On load the page adds an "Action" ribbon tab to the shared
 * Utility.MainMenu and fills the firm picker from Firm.txt. The Import button then pulls the
 * selected firm's pending rows and item list and builds voucher lines from them. Each voucher is
 * saved through ApiHelper as soon as it is built. Escape or the ribbon Close button asks for
 * confirmation, removes the tab and navigates back, so LoadMenu and RemoveMenu must stay paired
 * around the page's life.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Markup;

namespace MeldeTix.Views
{
    public partial class VPendingSaudaTransfer : Page, IComponentConnector
    {
        /// <summary>
        /// Firm list read from Firm.txt, plus one extra "Import From Excel" entry appended in
        /// Page_Loaded.
        /// </summary>
        List<FirmFile> Business;
        public VPendingSaudaTransfer()
        {
            InitializeComponent();
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both date bounds are shifted by the same amount before the query. If no firm is
                // selected, SelectedValue.ToString() throws and the catch shows the message.
                var rows = ApiHelper.LoadPendingSaudaItemWise(Utility.StartDate - 10000, Utility.EndDate - 10000, cmbFirm.SelectedValue.ToString());

                var ItemRows = ApiHelper.Get<Item>(new Dictionary<string, string>(), cmbFirm.SelectedValue.ToString());

                // Distinct on an anonymous type compares all four values, so rows that repeat the
                // same voucher, type, ledger and date collapse to one entry.
                var SaudaList = rows.Select(o => new { o.RVoucherId, o.Type, o.Ledger_Id, o.VoucherDate }).Distinct().ToList();

                foreach (var rec in SaudaList)
                {
                    // Quantities of all rows of this voucher and type are netted, so rows of 5 and
                    // -5 give 0 and that voucher is skipped.
                    var PendingQty = rows.Where(o => o.RVoucherId == rec.RVoucherId && o.Type == rec.Type).Sum(o => o.Qty);
                    if (PendingQty > 0)
                    {

                        var newObj = new Voucher();
                        newObj.VoucherSeriesId = "MHO22";
                        newObj.VoucherDate = rec.VoucherDate;
                        // Type "P" puts the party on Ledger_Id and "S" on LedgerId2. Any other
                        // type leaves both unset.
                        if (rec.Type == "P")
                        {
                            newObj.Ledger_Id = rec.Ledger_Id;

                        }
                        if (rec.Type == "S")
                        {
                            newObj.LedgerId2 = rec.Ledger_Id;

                        }

                        // Line serials restart at 1 for every voucher built.
                        int TravelingSr = 1;
                        foreach (var meta in rows.Where(o => o.RVoucherId == rec.RVoucherId && o.Type == rec.Type))
                        {
                            var newMeta = new VoucherMeta();
                            newMeta.Serial = TravelingSr++;
                            newMeta.ItemId = meta.ItemId;
                            // FirstOrDefault gives null when the item is missing from the firm's
                            // item list. The RateOn check below then throws, and vouchers already
                            // saved stay saved.
                            newMeta.ItemNav = ItemRows.Where(o => o.Id == meta.ItemId).FirstOrDefault();
                            newMeta.Quantity = meta.Qty;
                            newMeta.Weight = meta.Wgt;
                            // Only one of Rate and Rate2 is filled per type. For "P" the price
                            // lands in Amount, and for "S" it lands in Amount2.
                            if (rec.Type == "P")
                            {
                                newMeta.Rate = meta.Rate;
                            }
                            if (rec.Type == "S")
                            {                                
                                newMeta.Rate2 = meta.Rate;
                            }

                            if (rec.Type == "S")
                            {
                                newMeta.Ledger_Id = newObj.LedgerId2;
                            }

                            // Quintal items price the net weight (Weight minus LessWeight), others
                            // the quantity, with the rate scaled by RateDivider. Example: weight
                            // 250, no less weight, rate 2000, divider 100 gives 250 × 20 = 5000,
                            // plus Rebate1Amount, rounded to 2 places away from zero.
                            if (newMeta.ItemNav.RateOn == "Quintal")
                            {
                                newMeta.Amount = Math.Round((newMeta.Weight - newMeta.LessWeight) * (newMeta.Rate / newMeta.ItemNav.RateDivider) + newMeta.Rebate1Amount,2,MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                newMeta.Amount = Math.Round((newMeta.Quantity) * (newMeta.Rate / newMeta.ItemNav.RateDivider) + newMeta.Rebate1Amount,2,MidpointRounding.AwayFromZero);
                            }                                
                            
                            if (newMeta.ItemNav.RateOn == "Quintal")
                            {
                                newMeta.Amount2 = Math.Round((newMeta.Weight - newMeta.LessWeight) * (newMeta.Rate2) / newMeta.ItemNav.RateDivider + newMeta.Rebate1Amount, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                newMeta.Amount2 = Math.Round((newMeta.Quantity) * (newMeta.Rate2 / newMeta.ItemNav.RateDivider) + newMeta.Rebate1Amount, 2, MidpointRounding.AwayFromZero);
                            }

                            // Each rebate amount is added to Amount times its nature multiplier.
                            // Example: Amount 5000 with a nature of -1 on a 50 rebate gives 4950.
                            newMeta.GridAmount = newMeta.Amount + newMeta.Rebate1Nature * newMeta.Rebate1Amount + newMeta.Rebate2Nature * newMeta.Rebate2Amount + newMeta.Rebate3Nature * newMeta.Rebate3Amount;
                            newObj.Metas.Add(newMeta);

                        }
                        
                        // Saving inside the loop means each voucher is stored before the next is
                        // built, so a later failure does not undo earlier ones.
                        ApiHelper.SaveVoucher(newObj,true,"", "", "", "", "", "", "","", "", "", "", "No", "N", "", "");
                    }
                }

                // Shown even when no voucher had a positive pending quantity.
                MessageBox.Show("Done Successfully");
              
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbFirm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    ImportButton.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }

                // Any key pressed in a TextBox resets that box's background to white.
                TextBox textBox = e.Source as TextBox;
                if (textBox != null) textBox.Background = System.Windows.Media.Brushes.White;
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void LoadMenu()
        {
            // Clears a leftover Action tab first, so reloading the page does not add a second one.
            RemoveMenu();
            RibbonTab tabAction = new RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";


            RibbonGroup groupRecord = new RibbonGroup();
            groupRecord.Header = "Menu";

            RibbonButton btnClose = new RibbonButton();
            btnClose.Label = "Close";
            btnClose.Name = "btnClose";
            btnClose.KeyTip = "C";
            btnClose.Click += Close_Click;
            btnClose.LargeImageSource =
                new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            groupRecord.Items.Add(btnClose);
            tabAction.Items.Add(groupRecord);

            Utility.MainMenu.Items.Add(tabAction);
            // Selects the tab just appended.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the "Yes" choice.
                if ((Utility.Show("Quit ?", "Yes", "No", "", 200)) == Utility.MessageResult.Button1)
                {
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void RemoveMenu()
        {
            foreach (RibbonTab item in Utility.MainMenu.Items)
            {
                string stringHeader = item.Header.ToString();
                if (stringHeader == "Action")
                {
                    // Removes the last tab rather than the matched one, relying on LoadMenu having
                    // appended Action last. The break stops the foreach right after the collection
                    // changes, which avoids enumerating a modified collection.
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                Business = Newtonsoft.Json.JsonConvert.DeserializeObject<List<FirmFile>>(
                                    File.ReadAllText("Firm.txt"));

                // The extra entry has an empty DbKey and Url.
                Business.Add(new FirmFile { BusinessName = "Import From Excel", DbKey = "", Url="" });
                // The current firm is left out by BusinessName, so a firm cannot import from
                // itself.
                cmbFirm.ItemsSource = Business.Where(o => o.BusinessName != Utility.firm.BusinessName).ToList();
                // Focus goes to the picker's search box so typing can start at once.
                cmbFirm.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbFirm_SelectionChanged(object sender, EventArgs e)
        {

        }
    }
}
