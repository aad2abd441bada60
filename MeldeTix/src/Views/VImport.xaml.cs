/*
 * A WPF page that lets the user pick a file, reads its bytes, Base64-encodes them and sends them
 * with the page's Id through ApiHelper.Import, then shows the returned text. The constructor runs
 * InitializeComponent through a BackgroundWorker that hands the work back to the UI dispatcher,
 * while a modal preloader window waits until the worker completes. On load the page adds an
 * "Action" ribbon tab to the shared Utility.MainMenu. Closing, by button or Escape, removes that
 * tab before navigating back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Media.Imaging;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VImport.xaml
    /// </summary>
    public partial class VImport : Page
    {
        String PageName = "";
        String Id = "";

         
        /// <summary>
        /// Created during field initialisation, before the constructor body runs, so the worker's
        /// completion handler always has a window to close.
        /// </summary>
        private Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        public VImport(String PageName,String Id)
        {
            this.PageName = PageName;
            this.Id = Id;
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // The worker is started before ShowDialog. ShowDialog then blocks the constructor but
            // keeps the dispatcher pumping, so the queued InitializeComponent can run inside the
            // modal loop.
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            
                // DoWork runs off the UI thread, so the controls must be built through the
                // dispatcher. Invoke waits for that, so completion is raised only after
                // InitializeComponent has finished or failed.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    try
                    {
                        InitializeComponent();
                    }
                    catch (Exception ex)
                    {
                        // A failure is only shown. The worker still completes, so the preloader
                        // closes either way.
                        MessageBox.Show(ex.Message);
                    }
                }), System.Windows.Threading.DispatcherPriority.Background);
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

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The whole file is read into memory. An empty or missing path throws, and the
                // catch below shows the message.
                Byte[] bytes = System.IO.File.ReadAllBytes(txtFile.Text);
                // Every 3 bytes become 4 characters, so a 300-byte file becomes a 400-character
                // string.
                String file = Convert.ToBase64String(bytes);
                string output = ApiHelper.Import(Id,file);
                MessageBox.Show(output);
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
                if(e.Key == Key.Escape)
                {
                    // Escape goes through the same confirmation prompt as the Close button.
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
                // Only Button1 ("Yes") continues. The tab is removed before going back so the
                // previous page does not keep this page's menu.
                if(Utility.Show("Quit ?","Yes","No")==Utility.MessageResult.Button1)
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

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(PageName);
        }

        public void LoadMenu()
        {
            // Clearing first means that loading the page again does not stack a second "Action"
            // tab.
            RemoveMenu();
            var tabAction = new System.Windows.Controls.Ribbon.RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";
        
            var Add = new System.Windows.Controls.Ribbon.RibbonGroup();
            Add.Header = "Menu";

            var Close = new System.Windows.Controls.Ribbon.RibbonButton();
            Close = new System.Windows.Controls.Ribbon.RibbonButton();
            Close.Label = "Close";
            Close.Name = "btnClose";
            Close.KeyTip = "C";
            Close.Click += Close_Click;

            Close.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            Add.Items.Add(Close);
           
            tabAction.Items.Add(Add);

            Utility.MainMenu.Items.Add(tabAction);
            // The new tab was just appended, so the last index selects it.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            LoadMenu();
            // Puts keyboard focus on the first focusable element in the page.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }

        public void RemoveMenu()
        {
            foreach (var item in Utility.MainMenu.Items)
            {
                HeaderedItemsControl T = ((HeaderedItemsControl)item);
                String name = T.Header.ToString();
                if (name == "Action")
                {
                    // This removes the last tab, not the one that matched. That relies on the
                    // "Action" tab having been appended last. The break is required because
                    // changing the collection during the foreach would throw on the next
                    // iteration.
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }
    }
}
