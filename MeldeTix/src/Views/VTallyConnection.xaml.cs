/*
 * A WPF page that exports accounting data for a fixed date range to files, one button per data
 * type such as ledgers, receipts, sales or credit notes. Each export handler asks
 * ApiHelper.LoadTallyConn for a string, asks the user for a target path, and writes the string
 * there unchanged. Construction blocks behind a modal preloader while a background worker marshals
 * InitializeComponent back to the UI thread. Loading the page adds an "Action" ribbon tab with a
 * Close button to the shared Utility.MainMenu, and closing removes that tab again before
 * navigating back.
 */
using BusinessLogic;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Management;
using System.IO;
using System.Windows.Controls.Ribbon;
using System.ComponentModel;
using Newtonsoft.Json;

namespace MeldeTix.Views
{
    /// <summary>
    /// Flat row type holding one item's quantity against a bill, purchase and sale side, each with
    /// its own rate, taxable amount and three rebate slots.
    /// </summary>
    public class CrissCross
    {
        public Int32 Serial { get; set; }
        public string PurchaseLedgerId { get; set; }
        public string PurchaseFrom { get; set; }
        public string SaleLedgerId { get; set; }
        public string SaleTo { get; set; }
        public string ItemId { get; set; }
        public string ItemName { get; set; }
        public string Variant { get; set; }
        public Decimal Quantity { get; set; }
        public Decimal BillRate { get; set; }
        public Decimal Purchaserate { get; set; }
        public Decimal SaleRate { get; set; }
        public Decimal BillTaxableAmt { get; set; }
        public Decimal PurchaseTaxableAmt { get; set; }
        public Decimal SaleTaxableAmt { get; set; }
        /// <summary>
        /// Each rebate slot is a pair of a rebate value and its resulting amount, repeated for the
        /// bill, purchase and sale sides; the three slot names below are shared by all three sides.
        /// </summary>
        public Decimal BillRebate1 { get; set; }
        public Decimal BillRebate1Amount { get; set; }
        public Decimal BillRebate2 { get; set; }
        public Decimal BillRebate2Amount { get; set; }
        public Decimal BillRebate3 { get; set; }
        public Decimal BillRebate3Amount { get; set; }
        public Decimal PurchaseRebate1 { get; set; }
        public Decimal PurchaseRebate1Amount { get; set; }
        public Decimal PurchaseRebate2 { get; set; }
        public Decimal PurchaseRebate2Amount { get; set; }
        public Decimal PurchaseRebate3 { get; set; }
        public Decimal PurchaseRebate3Amount { get; set; }
        public Decimal SaleRebate1 { get; set; }
        public Decimal SaleRebate1Amount { get; set; }
        public Decimal SaleRebate2 { get; set; }
        public Decimal SaleRebate2Amount { get; set; }
        public Decimal SaleRebate3 { get; set; }
        public Decimal SaleRebate3Amuont { get; set; }
        public string Rebate1Name { get; set; }
        public string Rebate2Name { get; set; }
        public string Rebate3Name { get; set; }
    }

    public partial class VTallyConnection : Page
    {
        /// <summary>
        /// Field initializers run once per page instance, so the export range is fixed when the
        /// page is created and does not follow later changes to the login date.
        /// </summary>
        int FromDate = Utility.StartDate;
        /// <summary>
        /// Formats the login date as year, month and day digits and parses them, giving an
        /// eight-digit integer where later dates compare greater, the same shape passed to
        /// LoadTallyConn with FromDate.
        /// </summary>
        int ToDate = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
        int Skip = 1;
        int Take = 1;

        /// <summary>
        /// Created with the page so the constructor can show it modally and the completion handler
        /// can close the same instance.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// The worker must be started before ShowDialog, because ShowDialog does not return until
        /// the preloader is closed. While it waits, its modal loop keeps the dispatcher pumping,
        /// which lets the worker's Invoke run.
        /// </summary>
        public VTallyConnection()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, here the UI thread, so
        /// closing the preloader directly is allowed. Closing it ends ShowDialog and lets the
        /// constructor finish.
        /// </summary>
        void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }
        /// <summary>
        /// Runs on a pool thread, so the UI work is sent to the page's dispatcher. Invoke blocks
        /// until InitializeComponent finishes, so the worker completes, and the preloader closes,
        /// only once the controls exist.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    InitializeComponent();
                }), DispatcherPriority.Background);

            }
            catch (Exception ex)
            {
                // An exception thrown by InitializeComponent is passed back through Invoke and
                // ends up here. The worker still completes, so the preloader still closes.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Fetches the data before the dialog opens, so cancelling the dialog still costs a full
        /// fetch. The file name is the type key followed by the login date as six digits, year,
        /// month and day.
        /// </summary>
        private void btnLedgerGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string JSONString = ApiHelper.LoadTallyConn(FromDate, ToDate, "LedgerGroup");

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "LedgerGroup" + Utility.ToDate(Utility.LoginDate).ToString("yyMMdd");
                dlg.DefaultExt = ".xml"; // Default file extension
                dlg.Filter = "XAML File (.xml)|*.xml"; // Filter files by extension
                // ShowDialog returns a nullable bool, so both false and null count as a cancel and
                // nothing is written.
                if (dlg.ShowDialog() != true)
                    return;

                // WriteAllText creates the file or replaces the contents of an existing one with
                // the fetched string.
                File.WriteAllText(dlg.FileName, JSONString);
                MessageBox.Show("File Exported");
            }
            catch (Exception ex)
            {
                // Failures from the fetch, the dialog or the write all end here as a message, and
                // no partial success message is shown.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same fetch, ask and write sequence as the ledger group export, using the "Ledger" key
        /// for both the request and the default file name.
        /// </summary>
        private void btnLedger_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string JSONString = ApiHelper.LoadTallyConn(FromDate, ToDate, "Ledger");

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "Ledger" + Utility.ToDate(Utility.LoginDate).ToString("yyMMdd");
                dlg.DefaultExt = ".xml"; // Default file extension
                dlg.Filter = "XAML File (.xml)|*.xml"; // Filter files by extension
                if (dlg.ShowDialog() != true)
                    return;

                File.WriteAllText(dlg.FileName, JSONString);
                MessageBox.Show("File Exported");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnItemGroup_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnItem_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Only the first button ("Yes") closes the page. RemoveMenu runs before GoBack so this
        /// page's Action tab does not stay on the shared ribbon after leaving.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
            {
                RemoveMenu();
                OblazoNavigator.GoBack();
            }
        }

        /// <summary>
        /// Same export sequence using the "Receipt" key.
        /// </summary>
        private void btnReceipt_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string JSONString = ApiHelper.LoadTallyConn(FromDate, ToDate, "Receipt");

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "Receipt" + Utility.ToDate(Utility.LoginDate).ToString("yyMMdd");
                dlg.DefaultExt = ".xml"; // Default file extension
                dlg.Filter = "XAML File (.xml)|*.xml"; // Filter files by extension
                if (dlg.ShowDialog() != true)
                    return;

                File.WriteAllText(dlg.FileName, JSONString);
                MessageBox.Show("File Exported");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same export sequence using the "Payment" key.
        /// </summary>
        private void btnPayment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string JSONString = ApiHelper.LoadTallyConn(FromDate, ToDate, "Payment");

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "Payment" + Utility.ToDate(Utility.LoginDate).ToString("yyMMdd");
                dlg.DefaultExt = ".xml"; // Default file extension
                dlg.Filter = "XAML File (.xml)|*.xml"; // Filter files by extension
                if (dlg.ShowDialog() != true)
                    return;

                File.WriteAllText(dlg.FileName, JSONString);
                MessageBox.Show("File Exported");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same export sequence using the "Contra" key.
        /// </summary>
        private void btnContra_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string JSONString = ApiHelper.LoadTallyConn(FromDate, ToDate, "Contra");

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "Contra" + Utility.ToDate(Utility.LoginDate).ToString("yyMMdd");
                dlg.DefaultExt = ".xml"; // Default file extension
                dlg.Filter = "XAML File (.xml)|*.xml"; // Filter files by extension
                if (dlg.ShowDialog() != true)
                    return;

                File.WriteAllText(dlg.FileName, JSONString);
                MessageBox.Show("File Exported");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same export sequence using the "Journal" key.
        /// </summary>
        private void btnJournal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string JSONString = ApiHelper.LoadTallyConn(FromDate, ToDate, "Journal");

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "Journal" + Utility.ToDate(Utility.LoginDate).ToString("yyMMdd");
                dlg.DefaultExt = ".xml"; // Default file extension
                dlg.Filter = "XAML File (.xml)|*.xml"; // Filter files by extension
                if (dlg.ShowDialog() != true)
                    return;

                File.WriteAllText(dlg.FileName, JSONString);
                MessageBox.Show("File Exported");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same export sequence using the "Sale" key.
        /// </summary>
        private void btnSale_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string JSONString = ApiHelper.LoadTallyConn(FromDate, ToDate, "Sale");

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "Sale" + Utility.ToDate(Utility.LoginDate).ToString("yyMMdd");
                dlg.DefaultExt = ".xml"; // Default file extension
                dlg.Filter = "XAML File (.xml)|*.xml"; // Filter files by extension
                if (dlg.ShowDialog() != true)
                    return;

                File.WriteAllText(dlg.FileName, JSONString);
                MessageBox.Show("File Exported");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same export sequence using the "Purchase" key.
        /// </summary>
        private void btnPurchase_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string JSONString = ApiHelper.LoadTallyConn(FromDate, ToDate, "Purchase");

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "Purchase" + Utility.ToDate(Utility.LoginDate).ToString("yyMMdd");
                dlg.DefaultExt = ".xml"; // Default file extension
                dlg.Filter = "XAML File (.xml)|*.xml"; // Filter files by extension
                if (dlg.ShowDialog() != true)
                    return;

                File.WriteAllText(dlg.FileName, JSONString);
                MessageBox.Show("File Exported");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same export sequence using the "DebitNote" key.
        /// </summary>
        private void btnDebitNote_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                string JSONString = ApiHelper.LoadTallyConn(FromDate, ToDate, "DebitNote");

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "DebitNote" + Utility.ToDate(Utility.LoginDate).ToString("yyMMdd");
                dlg.DefaultExt = ".xml"; // Default file extension
                dlg.Filter = "XAML File (.xml)|*.xml"; // Filter files by extension
                if (dlg.ShowDialog() != true)
                    return;

                File.WriteAllText(dlg.FileName, JSONString);
                MessageBox.Show("File Exported");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same export sequence using the "CreditNote" key.
        /// </summary>
        private void btnCreditNote_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string JSONString = ApiHelper.LoadTallyConn(FromDate, ToDate, "CreditNote");

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "CreditNote" + Utility.ToDate(Utility.LoginDate).ToString("yyMMdd");
                dlg.DefaultExt = ".xml"; // Default file extension
                dlg.Filter = "XAML File (.xml)|*.xml"; // Filter files by extension
                if (dlg.ShowDialog() != true)
                    return;

                File.WriteAllText(dlg.FileName, JSONString);
                MessageBox.Show("File Exported");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Moving focus to the first focusable element places keyboard focus inside the page, so
        /// key presses tunnel through Page_PreviewKeyDown.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            // Loaded can fire more than once for a page, which is why LoadMenu clears any existing
            // Action tab before adding its own.
            LoadMenu();
        }

        /// <summary>
        /// Escape goes through the same Yes/No confirmation as the Close ribbon button, because it
        /// calls that handler directly.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    this.Close_Click(sender, new RoutedEventArgs());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Calling RemoveMenu first keeps at most one tab headed "Action" on the shared ribbon when
        /// this runs repeatedly.
        /// </summary>
        public void LoadMenu()
        {

            RemoveMenu();


            RibbonTab tabAction = new RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";

            RibbonGroup GrpMenu = new RibbonGroup();
            GrpMenu.Header = "Menu";

            //Close
            RibbonButton btnClose = new RibbonButton();
            btnClose = new RibbonButton();
            btnClose.Label = "Close";
            btnClose.Name = "btnClose";
            btnClose.KeyTip = "C";
            btnClose.Click += Close_Click;
            // The pack URI loads the icon from the application's own resources, so the image must
            // be built into the assembly under Icons.
            btnClose.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            GrpMenu.Items.Add(btnClose);

            tabAction.Items.Add(GrpMenu);


            // The tab is appended, so it is the last item, and the next line selects it through
            // Count - 1.
            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Depends on LoadMenu having appended the Action tab last: once any tab with that header
        /// is found, it is the last item that gets removed.
        /// </summary>
        public void RemoveMenu()
        {
            // The cast to RibbonTab throws if the ribbon holds any other item type, and
            // tab.Header.ToString() throws on a tab with no header.
            foreach (RibbonTab tab in Utility.MainMenu.Items)
            {
                string Header = tab.Header.ToString();
                if (Header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    // Leaving the loop right after the removal is required, because changing a
                    // collection while it is being enumerated with foreach makes the next step
                    // throw InvalidOperationException.
                    break;
                }
            }
        }
    }
}
