/*
 * Imports an exported purchase file: the user picks an XML file, and its bytes go to the server as
 * Base64 with the kind "Purchase". The result or the error is then shown. The page builds itself
 * behind a modal preloader: the constructor's worker queues InitializeComponent on the UI thread,
 * and ShowDialog waits until the worker's completion closes the preloader. LoadMenu gives the
 * ribbon an Action tab holding only Close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Media.Imaging;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VImportTallyconn.xaml: sends a purchase file exported from Tally to the
    /// server, which saves its purchase vouchers.
    /// </summary>
    public partial class VImportTallyconn : Page
    {
        /// <summary>
        /// Created with the page and shown by the constructor; it is closed only from
        /// RunWorkerCompleted.
        /// </summary>
        private Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        public VImportTallyconn()
        {
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            // Blocks until the worker completes, while the dispatcher keeps running the queued
            // initialisation.
            PreLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Controls must be created on the UI thread; Background priority lets the preloader
            // show first.
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    InitializeComponent();
                }
                catch (Exception ex)
                {
                    // A failed initialisation shows its message, and the preloader still closes.
                    MessageBox.Show(ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                // XML files are offered first, with all files as a fallback.
                openFileDialog.Filter = "XML Files (*.xml)|*.xml|All Files (*.*)|*.*";
                if (openFileDialog.ShowDialog() == true)
                {
                    // The path can also be typed; Import reads whatever the box holds.
                    txtFile.Text = openFileDialog.FileName;
                }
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
                // The whole file is read into memory and Base64-encoded. An empty or wrong path
                // throws here and ends in the message below.
                String file = Convert.ToBase64String(System.IO.File.ReadAllBytes(txtFile.Text));
                // The first argument names the voucher kind, Purchase.
                ApiHelper.ImportTallyConn("Purchase", file);
                // "Done" appears only when the call returns without throwing.
                MessageBox.Show("Done");
            }
            catch (Exception ex)
            {
                // A refused file shows the server's answer.
                MessageBox.Show(ex.Message);
            }
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    // Escape asks before leaving, like the Close button.
                    Close_Click(sender, new RoutedEventArgs());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Utility.Show("Quit ?", "Yes", "No") == Utility.MessageResult.Button1)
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

        public void LoadMenu()
        {
            // Removing first keeps repeated loads from stacking Action tabs.
            RemoveMenu();
            var tabAction = new System.Windows.Controls.Ribbon.RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";

            var Add = new System.Windows.Controls.Ribbon.RibbonGroup();
            Add.Header = "Menu";

            var Close = new System.Windows.Controls.Ribbon.RibbonButton();
            Close.Label = "Close";
            Close.Name = "btnClose";
            Close.KeyTip = "C";
            Close.Click += Close_Click;
            Close.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            Add.Items.Add(Close);

            tabAction.Items.Add(Add);
            Utility.MainMenu.Items.Add(tabAction);
            // Selects the new tab, which was added last.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        public void RemoveMenu()
        {
            // Each item is cast to HeaderedItemsControl. Once any Action tab is found, the last
            // tab, where LoadMenu puts its own, is removed, and the break ends the loop after the
            // collection changes.
            foreach (var item in Utility.MainMenu.Items)
            {
                if (((HeaderedItemsControl)item).Header.ToString() == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The Action tab is added before focus moves to the first control.
            LoadMenu();
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The text box handlers pass to the shared Utility ones.
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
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
