/*
 * Shows a grid of ledgers with a positive balance and sends each ticked ledger a WhatsApp message
 * built from a template, with a ribbon tab for Send and Close. The constructor starts a
 * BackgroundWorker whose DoWork hands all its work back to the UI dispatcher, so the grid is built
 * on the UI thread while a modal loading window is shown. The ticked rows are kept in a list fed
 * by the row checkbox events, and Send_Click reads from it. LoadMenu and RemoveMenu share
 * Utility.MainMenu with other pages and assume their "Action" tab is the last one added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Windows.Threading;
using MeldeTix.Models;
using ClosedXML.Excel;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VPaymentReminder.xaml
    /// </summary>
    public partial class VPaymentReminder : Page
    {
        /// <summary>
        /// Ledgers whose row checkbox is ticked, in tick order; filled by CheckBox_Checked and
        /// emptied by CheckBox_Unchecked.
        /// </summary>
        List<Ledger> SelectedLedger = new List<Ledger>();
        public VPaymentReminder()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            // ShowDialog blocks here but keeps pumping the dispatcher, so the queued DoWork
            // callback can run; RunWorkerCompleted then closes the window, which lets the
            // constructor return.
            preLoader.ShowDialog();

        }
        /// <summary>
        /// Field initializers run before the constructor body, so this window already exists when
        /// ShowDialog is called above.
        /// </summary>
        Win_PreLoader preLoader = new Win_PreLoader("Loading...");

        
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            preLoader.Close();
        }

        
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Invoke marshals the whole body to the UI thread, since InitializeComponent and the
            // grid must be touched there; Background priority lets the loading window render
            // first.
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    InitializeComponent();
                   
                    // The ledger list is fetched twice, once for this check and once for the
                    // binding, and the grid is bound only when at least one ledger has a balance
                    // above zero.
                    if (ApiHelper.LoadLedgerVM("MHO20,MHO23","1").Where(o => o.Balance > 0).Count()>0)
                    {
                        MyDataGrid.ItemsSource = ApiHelper.LoadLedgerVM("MHO20,MHO23","1").Where(o => o.Balance > 0);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }
        private void Send_Click(object sender, RoutedEventArgs e)
        {
            // The first branch returned by an unfiltered query supplies the WhatsApp account
            // details used for every message.
            Branch branch = ApiHelper.Get<Branch>(new Dictionary<string, string>()).FirstOrDefault();
            List<string> mobiles = SelectedLedger.Select(o=>o.ContactNumber1).ToList();
            
            if(SelectedLedger!=null && SelectedLedger.Count > 0)
            {
                foreach (Ledger item in SelectedLedger)
                {
                    // Placeholders are replaced per ledger; for example, "Hi {Customer}, due
                    // {Amount}" with Name "A" becomes "Hi A, due " followed by the balance passed
                    // through Round(2).
                    string msg=this.txtMessage.Text.Replace("{Customer}", item.Name).Replace("{Amount}",item.Balance.Round(2).ToString());
                   
                    Utility.SendWhatsAppAPI(msg, item.ContactNumber1, branch.WhatsAppUserName,branch.WhatsAppPassword);
                }
            }
           
            MessageBox.Show("Send Successfully");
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
         
        /// <summary>
        /// Takes the ledger from the ticked checkbox's own row, whichever row the grid has selected.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The ledger is taken from the checkbox's DataContext, which is the row's item, so
                // it does not depend on the grid's current selection.
                Ledger select = (Ledger)((FrameworkElement)sender).DataContext;
                SelectedLedger.Add(select);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {

            try
            {
                Ledger select = (Ledger)((FrameworkElement)sender).DataContext;
                // Remove drops the first entry equal to this ledger; if it is not in the list,
                // nothing changes.
                SelectedLedger.Remove(select);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    // Escape goes through the same Quit confirmation as the ribbon Close button.
                    Close_Click(sender, new RoutedEventArgs());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Moves keyboard focus to the first focusable element inside the page once it is
            // loaded.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            LoadMenu();
        }
        public void LoadMenu()
        {
            // Any existing Action tab is removed first so reloading the page does not stack
            // duplicate tabs.
            RemoveMenu();
            RibbonTab task = new RibbonTab();
            task.Header = "Action";
            task.Name = "tabAction";
            task.KeyTip = "Z";

            RibbonGroup taskGroup = new RibbonGroup();
            taskGroup.Header = "Menu";

            RibbonButton Send = new RibbonButton();
            Send = new RibbonButton();
            Send.Label = "Send";
            Send.Name = "btnSend";
            Send.KeyTip = "S";
            Send.Click += Send_Click;
            Send.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/whatsapp.png"));

            RibbonButton close = new RibbonButton();
            close.Label = "Close";
            close.Name = "btnClose";
            close.KeyTip = "C";
            close.Click += Close_Click;
            close.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
            
            taskGroup.Items.Add(Send);
            taskGroup.Items.Add(close);

            task.Items.Add(taskGroup);
            Utility.MainMenu.Items.Add(task);
            // Selects the tab just appended so the page's actions are showing.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
       
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        public void RemoveMenu()
        {
            // Once any tab with the "Action" header is found, the last tab is removed, relying on
            // LoadMenu having appended it at the end; break also stops enumeration before the
            // collection is changed again.
            foreach (var o in Utility.MainMenu.Items)
            {
                string header = ((RibbonTab)o).Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
