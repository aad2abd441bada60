/*
 * Edits one branch on a page that loads itself while a modal preloader is shown. The constructor
 * starts a BackgroundWorker whose work hands the loading straight back to the UI thread, and
 * ShowDialog keeps the constructor waiting until the worker completes and closes the preloader.
 * Loading fills the business, city and state lists and binds the page to a new or fetched branch.
 * Save validates it, sends it, asks the parent page to reload and goes back, while LoadMenu and
 * RemoveMenu add and take away the page's Action ribbon tab.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MeldeTix.Models;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VBranch.xaml: the branch's GST identity, address, banks and the
    /// logins for mail, SMS, WhatsApp, e-invoice and e-way bill. A new branch is saved under the
    /// Id typed here; an existing one keeps its Id.
    /// </summary>
    public partial class VBranch : Page
    {
        /// <summary>
        /// The page that opened this one; after a save it must offer a public LoadData method.
        /// </summary>
        private Page MyParent = null;
        private Branch branch;
        private string Setting;
        private string id;

        private Win_PreLoader preLoader = new Win_PreLoader("Loading...");

        /// <summary>
        /// An empty or whitespace id means a new branch, and the same test is passed to SaveBranch
        /// as that flag.
        /// </summary>
        public VBranch(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.Setting = Setting;
            this.id = id;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();

            // ShowDialog blocks here while still pumping messages, so the queued load runs and the
            // constructor returns only after the preloader closes.
            preLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Raised back on the UI thread once DoWork returns, which comes after the dispatched
            // load has finished because Invoke waits.
            preLoader.Close();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Controls must be built on the UI thread, so the worker only queues the load there.
            // Background priority lets the preloader appear first.
            Dispatcher.Invoke(() =>
            {
                try
                {
                    InitializeComponent();
                    // Only Id and Name are requested for the three lists.
                    var businesses = ApiHelper.Get<Business>(new Dictionary<string, string>() { { "select", "Id,Name" } });
                    ddBusiness.ItemsSource = businesses;
                    ddCity.ItemsSource = ApiHelper.Get<City>(new Dictionary<string, string>() { { "select", "Id,Name" } });
                    ddState.ItemsSource = ApiHelper.Get<State>(new Dictionary<string, string>() { { "select", "Id,Name" } });
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        branch = new Branch();
                        // A new branch starts under the first business, or the default value when
                        // there is none.
                        branch.BusinessId = businesses.Select(o => o.Id).FirstOrDefault();
                    }
                    else
                    {
                        branch = ApiHelper.Get<Branch>(id);
                        // The Id is the key the firm's records carry, so an existing branch keeps it.
                        txtId.IsEnabled = false;
                    }
                    // The bindings write edits straight into branch, which Save then sends.
                    this.DataContext = branch;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }, DispatcherPriority.Background);
        }

        private bool Validate()
        {
            // Both Id and Name must be non-blank; whitespace alone fails.
            if (string.IsNullOrWhiteSpace(branch.Id) || string.IsNullOrWhiteSpace(branch.Name))
            {
                MessageBox.Show("Id and Name are Required");
                return false;
            }
            return true;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus commits the text box being edited before the branch is read.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                if (Validate())
                {
                    ApiHelper.SaveBranch(branch, string.IsNullOrWhiteSpace(id));
                    if (MyParent != null)
                    {
                        // Resolved at run time. A parent without LoadData throws here after the
                        // save has already gone through, and the catch only shows the message.
                        dynamic mine = MyParent;
                        mine.LoadData();
                    }
                    // The Action tab is removed before leaving so it does not stay on the ribbon.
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
            // Removing first keeps a second load of the page from adding a second Action tab.
            RemoveMenu();
            RibbonTab tbAdd = new RibbonTab();
            tbAdd.Header = "Action";
            tbAdd.Name = "tabAction";
            tbAdd.KeyTip = "Z";

            RibbonGroup Group1 = new RibbonGroup();
            Group1.Header = "Menu";
            RibbonButton rb = new RibbonButton();
            rb.Label = "Save";
            rb.Name = "btnSave";
            rb.KeyTip = "S";
            rb.Click += Save_Click;
            rb.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            Group1.Items.Add(rb);

            rb = new RibbonButton();
            rb.Label = "Close";
            rb.Name = "btnClose";
            rb.KeyTip = "C";
            rb.Click += Close_Click;
            rb.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            Group1.Items.Add(rb);

            tbAdd.Items.Add(Group1);
            Utility.MainMenu.Items.Add(tbAdd);
            // Selects the new tab, which was added last.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        public void RemoveMenu()
        {
            // Every ribbon item must be a HeaderedItemsControl. Once any tab headed "Action" is
            // found, the last tab, where LoadMenu puts its own, is removed. The break stops the
            // loop because the collection has just changed.
            foreach (HeaderedItemsControl item in Utility.MainMenu.Items)
            {
                if (item.Header.ToString() == "Action")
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
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                LoadMenu();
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

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    // Escape goes through the same Yes/No prompt as the Close button.
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && e.Key == Key.S)
                {
                    // Ctrl+S arrives before the text box loses focus, so its text is pushed to
                    // the branch here.
                    (e.Source as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                // Any key in a text box resets its background to white.
                var txt = e.Source as TextBox;
                if (txt != null)
                {
                    txt.Background = Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // The text box handlers hand over to the shared Utility ones.
            Utility.Key_Up(sender, e);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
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
