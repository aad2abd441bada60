/*
 * Builds a stock list for the active firm from one of two sources and posts it as opening-stock
 * vouchers. One source is another firm's stock valuation for the period one year back; the other
 * is a file sent to the server as base64. Page_Loaded adds a ribbon tab and fills the firm list,
 * and choosing the import entry shows the file picker. OK_Click fills importlst and shows it in
 * the grid, and ImportButton_Click reads that same list, so OK must run before Import. Import
 * saves one voucher per godown and reports any rows whose item could not be matched.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using System.IO;
using System.Security.Policy;
using Microsoft.Win32;
using System.Data;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VStockTransfer.xaml
    /// </summary>
    public partial class VStockTransfer : Page
    {
        /// <summary>
        /// Firm entries read from Firm.txt, plus one added entry that stands for importing from a
        /// file.
        /// </summary>
        private List<FirmFile> Business;
        /// <summary>
        /// Rows shown in the grid, set by OK_Click and posted by ImportButton_Click.
        /// </summary>
        private List<StockList> importlst;
        public VStockTransfer()
        {
            InitializeComponent();
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Escape goes through the same confirm-and-leave path as the ribbon Close button.
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                // Any key pressed in a text box sets its background back to white.
                var control = e.Source as TextBox;
                if (control != null)
                {
                    control.Background = Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Calls RemoveMenu first so that reloading the page does not add a second Action tab.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab tabHome = new RibbonTab();
            tabHome.Header = "Action";
            tabHome.Name = "tabAction";
            tabHome.KeyTip = "Z";

            RibbonGroup groupFile = new RibbonGroup();
            groupFile.Header = "Menu";
            RibbonButton btnClose = new RibbonButton();
            btnClose.Label = "Close";
            btnClose.Name = "btnClose";
            btnClose.KeyTip = "C";
            btnClose.Click += new RoutedEventHandler(Close_Click);
            btnClose.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/" + "Icons/close.png"));
            groupFile.Items.Add(btnClose);

            tabHome.Items.Add(groupFile);
            // The tab is added last and selected, and RemoveMenu relies on it being the last tab.
            Utility.MainMenu.Items.Add(tabHome);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;

        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                {
                    RemoveMenu();
                    // The tab is removed before navigating back so it does not stay on the shared
                    // ribbon after the page is left.
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Once it finds a tab headed "Action" it removes the last ribbon tab, not the matched one,
        /// so this works only while LoadMenu's tab is last. The break stops the loop right after
        /// the removal, so the loop does not keep running over a collection that has just changed.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (RibbonTab item in Utility.MainMenu.Items)
            {
                string Header = item.Header.ToString();
                if (Header == "Action")
                {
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
                Business = JsonConvert.DeserializeObject<List<FirmFile>>(File.ReadAllText("Firm.txt"));
                // This entry has an empty DbKey, and the selection handler uses an empty value to
                // show the file inputs.
                Business.Add(new FirmFile() { BusinessName = "Import From Excel", DbKey = "", Url = "" });
                // The firm that is currently open is left out of the list, matched by business
                // name.
                cmbFirm.ItemsSource = Business.Where(o => o.BusinessName != Utility.firm.BusinessName).ToList();
                cmbFirm.txtSearch.Focus();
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
                // Enter moves focus to the file path box when it is visible and to OK otherwise.
                if (e.Key == Key.Return)
                {
                    if (txtFile.Visibility == Visibility.Visible)
                    {
                        txtFile.Focus();
                    }
                    else
                    {
                        OKButton.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbFirm_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // A null or empty selected value, such as the import entry, shows the file box and
                // browse button. Any other value hides them. In both cases the grid is cleared so
                // that rows from a previous choice are not imported.
                if (cmbFirm.SelectedValue == null || string.IsNullOrEmpty(cmbFirm.SelectedValue.ToString()))
                {
                    txtFile.Visibility = Visibility.Visible;
                    BrowseButton.Visibility = Visibility.Visible;
                }
                else
                {
                    txtFile.Visibility = Visibility.Collapsed;
                    BrowseButton.Visibility = Visibility.Collapsed;
                }
                MyDataGrid.ItemsSource = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);

        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                if (openFileDialog.ShowDialog() == true)
                {
                    txtFile.Text = openFileDialog.FileName;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty path means the stock is taken from the selected firm rather than from a
                // file. The file box is hidden for real firms, but a path typed earlier stays in
                // it.
                if (string.IsNullOrEmpty(txtFile.Text))
                {
                    importlst = new List<StockList>();
                    // Dates are yyyyMMdd integers, so subtracting 10000 moves each date back one
                    // year. For example, 20240401 becomes 20230401.
                    var lst = ApiHelper.LoadReportStockValuation(cmbFirm.SelectedValue.ToString(), "", "", "", "", "", Utility.StartDate - 10000, Utility.EndDate - 10000, "*");
                    foreach (var item in lst)
                    {
                        // Rows are kept if either quantity or weight is non-zero. Quantity and
                        // weight are rounded to 3 places and rate to 2.
                        if (item.Quantity != 0 || item.Weight != 0)
                        {
                            StockList importrecord = new StockList();
                            importrecord.Name = item.Name;
                            importrecord.Variant = item.Variant;
                            importrecord.Quantity = item.Quantity.Round(3);
                            importrecord.Weight = item.Weight.Round(3);
                            importrecord.Rate = item.Rate.Round(2);
                            importrecord.GodownId = item.GodownId;
                            importlst.Add(importrecord);
                        }

                    }
                }
                else
                {
                    var Dataset = File.ReadAllBytes(txtFile.Text);
                    // The file's raw bytes are sent to the server as a base64 string, and the
                    // server returns the parsed rows.
                    var FileName = Convert.ToBase64String(Dataset);
                    importlst = ApiHelper.ImportStock(FileName);
                }
                MyDataGrid.ItemsSource = importlst;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no rows, nothing is posted, but the form below is still reset.
                if (importlst.Count > 0)
                {
                    // Keys count unmatched rows from 0 across all godowns. They are not positions
                    // in the grid.
                    Dictionary<int, string> errors = new Dictionary<int, string>();
                    int count = 0;
                    // The serial number keeps counting across godowns and does not restart for
                    // each voucher.
                    var Sno = 0;
                    var allitems = ApiHelper.Get<Item>(new Dictionary<string, string> { { "where", "1=1" } });
                    var Groups = ApiHelper.Get<VoucherGroup>(new Dictionary<string, string> { });
                    var Serieses = ApiHelper.Get<VoucherSeries>(new Dictionary<string, string> { });

                    // Rows are grouped by godown, and each godown gets its own voucher with that
                    // godown as Ledger_Id.
                    var godowns = importlst.Select(o => o.GodownId).Distinct().ToList();
                    foreach (var godown in godowns)
                    {
                        Voucher voucher = new Voucher();
                        if (Utility.Mode == "A")
                        {
                            // The mode chooses the series in this voucher group whose A or B flag
                            // is 1. Any other mode leaves the series id at its default.
                            voucher.VoucherSeriesId = Serieses.Where(o => o.VoucherGroupId == "MHO14" && o.A == 1).FirstOrDefault().Id;
                        }

                        else if (Utility.Mode == "B")
                        {
                            voucher.VoucherSeriesId = Serieses.Where(o => o.VoucherGroupId == "MHO14" && o.B == 1).FirstOrDefault().Id;
                        }


                        // The voucher is dated the day before the period start. For example, a
                        // start of 20240401 gives 20240331.
                        voucher.VoucherDate = int.Parse(Utility.ToDate(Utility.StartDate).AddDays(-1).ToString("yyyyMMdd"));
                        voucher.Dated = voucher.VoucherDate;
                        voucher.IncludingTax = 1;
                        voucher.Ledger_Id = godown;
                        foreach (var import in importlst.Where(o => o.GodownId == godown).ToList())
                        {                           
                            // Items are matched by name and variant, ignoring case, and the first
                            // match is used.
                            if (allitems.Count(o => o.Name.ToLower() == import.Name.ToLower() && o.Variant.ToLower() == import.Variant.ToLower()) > 0)
                            {
                                VoucherMeta meta = new VoucherMeta();
                                var item = allitems.Where(o => o.Name.ToLower() == import.Name.ToLower() && o.Variant.ToLower() == import.Variant.ToLower()).FirstOrDefault();
                                meta.Serial = Sno++;
                                meta.ItemId = item.Id;
                                meta.Quantity = import.Quantity;
                                meta.Weight = import.Weight;
                                meta.StockQuantity = import.Quantity;
                                meta.Rate = import.Rate;
                                // Items rated per quintal are priced on weight, and all others on
                                // quantity. For example, a weight of 2.5 at a rate of 1000 gives
                                // 2500.00, rounded to 2 places with halves away from zero.
                                if (item.RateOn == "Quintal") meta.TaxableAmount = meta.Amount = meta.GridAmount = Math.Round(import.Weight * import.Rate, 2, MidpointRounding.AwayFromZero);
                                else meta.TaxableAmount = meta.Amount = meta.GridAmount = Math.Round(import.Quantity * import.Rate, 2, MidpointRounding.AwayFromZero);
                                voucher.Metas.Add(meta);

                            }
                            else
                            {
                                errors.Add(count, import.Name + " (" + import.Variant + ") Not Found");
                                count++;

                            }
                        }
                        var total = voucher.Metas.Sum(o => o.GridAmount);
                        // The voucher total is rounded to a whole amount, and the difference is
                        // kept as round-off. For example, a sum of 1234.50 gives an amount of 1235
                        // and a round-off of 0.50.
                        voucher.Amount = Math.Round(total, MidpointRounding.AwayFromZero);
                        voucher.RoundOff = (voucher.Amount - total).Round(2);
                        // Each godown's voucher is saved right after its rows are added, before
                        // the next godown is processed.
                        ApiHelper.SaveVoucher(voucher, true, "", "", "", "", "", "", "", "", "", "", "", "No", "N", "", "");

                    }
                    if (errors.Count() > 0)
                    {
                        string msg = "";
                        // Ordering by key lists the misses in the order they were found.
                        foreach (var item in errors.OrderBy(o => o.Key))
                        {
                            msg = msg + "Row(" + item.Key + ") " + item.Value + Environment.NewLine;
                        }
                        MessageBox.Show(msg);
                    }
                    else
                    {
                        MessageBox.Show("Stock Transfered Successfully");
                    }
                }
                // The selection, path and grid are cleared after every import attempt that gets
                // this far.
                cmbFirm.SelectedValue = null;
                cmbFirm.ShowSelection();
                txtFile.Text = "";
                MyDataGrid.ItemsSource = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }

    }
}
