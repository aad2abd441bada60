/*
 * Copies pending purchase orders from a firm chosen in a combo box into new vouchers. On load, the
 * page reads the firm list from the JSON file Firm.txt, adds an "Import From Excel" entry and
 * hides the current firm. The import builds a new voucher for each pending order that has a
 * voucher id, copying header fields and item lines from the source voucher, and saves it through
 * ApiHelper. The ribbon Action tab is shared through Utility.MainMenu in the same way as on other
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Data;
using ClosedXML.Excel;
using System.Windows.Threading;
using MeldeTix.Models;
using Newtonsoft.Json;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VPendingsaleAdviceTransfer.xaml
    /// </summary>
    public partial class VPendingsaleAdviceTransfer : Page
    {
        /// <summary>
        /// Firms read from Firm.txt plus the "Import From Excel" entry; filled in Page_Loaded.
        /// </summary>
        List<FirmFile> Business;
        public VPendingsaleAdviceTransfer()
        {
            InitializeComponent();
        }
        List<Order1> importlst;
        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            // The combo's SelectedValue identifies the source firm both for listing pending orders
            // and for fetching each voucher, so a firm must be selected first.
            importlst = ApiHelper.LoadPurchaseOrderPending(cmbFirm.SelectedValue.ToString());
            foreach(Order1 o in importlst)
            {
               // Orders without a voucher id are skipped.
               if(!string.IsNullOrEmpty(o.Voucher_Id))
               {
                    
                    Voucher voucher = ApiHelper.Get<Voucher>(o.Voucher_Id, "", cmbFirm.SelectedValue.ToString());
                    Voucher voucher1 = new Voucher();
                    // The copy is dated Utility.StartDate rather than the source voucher's date.
                    voucher1.VoucherDate = Utility.StartDate;
                    voucher1.VoucherSeriesId = voucher.VoucherSeriesId;
                    voucher1.Branch_Id = voucher.Branch_Id;
                    voucher1.Ledger_Id = voucher.Ledger_Id;
                    voucher1.Other3 = voucher.Other3;
                    voucher1.Other4 = voucher.Other4;
                    voucher1.Other6 = voucher.Other6;
                       
                    // Serial numbers restart at 1 for each voucher and follow the source line
                    // order.
                    int i = 1;
                    foreach(VoucherMeta m in voucher.Metas)
                    {
                        VoucherMeta m1 = new VoucherMeta();
                        m1.Serial = i++;
                        if(m1.Serial==1)
                        {
                            // Only the first line takes a quantity, parsed from the source
                            // voucher's Other4, so Other4 must be a decimal string whenever the
                            // voucher has lines; for example, three lines with Other4 "5" give
                            // quantities 5, 0 and 0.
                            m1.Quantity = decimal.Parse(voucher.Other4);
                        } 
                        else
                        {
                            m1.Quantity =0;
                        }
                        // Stock quantity mirrors the line quantity.
                        m1.StockQuantity =  m1.Quantity;

                        m1.ItemId = m.ItemId;
                        m1.Rate = m.Rate;
                        voucher1.Metas.Add(m1);
                     }

                    ApiHelper.SaveVoucher(voucher1, true, "", "", "", "", "", "", "", "", "", "", "", "No", "N", "", "");
               }
            }
            MessageBox.Show("Done Successfully");
        }

        private void cmbFirm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Enter in the firm combo moves focus to the Import button, so the keyboard
                    // flow is to pick a firm and then press Enter.
                    ImportButton.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbFirm_SelectionChanged(object sender, EventArgs e)
        {
          
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                // On every key press in a TextBox, its background is reset to white.
                TextBox textBox = e.Source as TextBox;
                if (textBox != null)
                {
                    textBox.Background = Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void LoadMenu()
        {
            // Clears any previous Action tab so repeated loads keep a single tab.
            RemoveMenu();
            RibbonTab task = new RibbonTab();
            task.Header = "Action";
            task.Name = "tabAction";
            task.KeyTip = "Z";

            RibbonGroup taskGroup = new RibbonGroup();
            taskGroup.Header = "Menu";

            RibbonButton close = new RibbonButton();
            close.Label = "Close";
            close.Name = "btnClose";
            close.KeyTip = "C";
            close.Click += Close_Click;
            close.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));

            taskGroup.Items.Add(close);

            task.Items.Add(taskGroup);
            Utility.MainMenu.Items.Add(task);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }


        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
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
            foreach (var o in Utility.MainMenu.Items)
            {
                string header = ((RibbonTab)o).Header.ToString();
                if (header == "Action")
                {
                    // Removes the last tab once an "Action" header is found, relying on LoadMenu
                    // having appended it at the end.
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
                // Firm.txt is read from the working directory; a missing or malformed file ends up
                // in the catch below and leaves the combo empty.
                Business = JsonConvert.DeserializeObject<List<FirmFile>>(File.ReadAllText("Firm.txt"));
                Business.Add(new FirmFile() { BusinessName = "Import From Excel", DbKey = "", Url = "" });
                // Hides the firm whose BusinessName matches the current firm.
                cmbFirm.ItemsSource = Business.Where(o => o.BusinessName != Utility.firm.BusinessName).ToList();

                // Puts the cursor in the combo's search box so typing filters firms at once.
                cmbFirm.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
