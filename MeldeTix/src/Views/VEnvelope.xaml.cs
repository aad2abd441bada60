/*
 * Shows a WPF page where the user picks a ledger party and exports an envelope PDF for it. The
 * constructor starts a background worker whose work marshals InitializeComponent back onto the UI
 * dispatcher while a modal loading window is shown, and the worker's completion closes that
 * window. On load the page adds an "Action" ribbon tab with a Close button and fills the party
 * combo box from ApiHelper. Choosing a party stores its Id in a field that the print handler later
 * reads, while Escape or Close asks for confirmation, removes the tab and navigates back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Threading;
using MeldeTix.Models;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VEnvelope.xaml
    /// </summary>
    public partial class VEnvelope : Page
    {
        public VEnvelope()
        {
            var worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            // Field initializers run before this body, so PreLoader already exists here.
            // ShowDialog blocks the constructor until the worker's completion handler closes the
            // window.
            PreLoader.ShowDialog();
        }
        List<Ledger> parties;

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Controls may only be built on the UI thread. This Invoke can proceed because
                // ShowDialog keeps that thread pumping messages.
                Dispatcher.Invoke(new Action(() =>
                {
                    InitializeComponent();

                }), DispatcherPriority.Background);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape goes through the same confirmation path as the ribbon Close button.
                Close_Click(sender, new RoutedEventArgs());
            }
        }
        /// <summary>
        /// The Id of the selected party, which stays empty until a selection is made.
        /// </summary>
        string id = "";
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                LoadMenu();
                // The returned list is kept in parties and also bound as the combo box's items.
                parties = ApiHelper.LoadLedgerVM("MHO20,MHO23",  "1");

                #region Load Sales Party
                cmbParty.ItemsSource = parties;               
                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                byte[] res;
                

                // An entry value of "Yes" selects the plain "Envelope" export, and any other value
                // selects "EnvelopeWithPrinting".
                if (Utility.ControlRooms.Where(o => o.Feature == "Pre-Printed Envelope").FirstOrDefault().SelectedValue == "Yes")
                {
                    res = ApiHelper.LoadExport(id, Utility.Mode, 0, 0, "Envelope");
                }
                else
                {
                    res = ApiHelper.LoadExport(id,Utility.Mode ,0, 0, "EnvelopeWithPrinting");
                }
                if (!Directory.Exists("Temp"))
                {
                    Directory.CreateDirectory("Temp");
                }
                // The timestamp keeps names distinct. For example, 14:05:09.1234 gives
                // Temp\Vou1405091234.pdf.
                var filename = "Temp\\Vou" + DateTime.Now.ToString("HHmmssffff") + ".pdf";
                File.WriteAllBytes(filename, res);
                // Builds a full path from the executing assembly's folder plus the relative file
                // name, then starts it.
                System.Diagnostics.Process.Start(Directory.GetParent(Assembly.GetExecutingAssembly().Location)?.ToString() + "//" + filename);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbParty_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // The item is read as dynamic so Id is resolved at runtime. With no selection this
                // throws, and the message is shown.
                dynamic c = cmbParty.SelectedItem;
                id = c.Id;
                btnPrint.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbParty_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    btnPrint.Focus();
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
                // Only Button1 confirms the quit. Any other answer leaves the page open.
                if (Utility.Show("Quit ?") == Utility.MessageResult.Button1)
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

        #region Methods
        #region Ribbon

        public void LoadMenu()
        {
            // Clearing first keeps repeated loads from stacking several Action tabs.
            RemoveMenu();

            #region Action Tab
            RibbonTab oTab = new RibbonTab { Header = "Action", Name = "tabAction", KeyTip = "Z" };

            #region Menu
            RibbonGroup oGrpMenu = new RibbonGroup { Header = "Menu" };
            RibbonButton btnMenuClose = new RibbonButton();

            btnMenuClose = new RibbonButton
            {
                Label = "Close",
                Name = "btnClose",
                KeyTip = "C",
                LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icons/close.png"))
            };
            btnMenuClose.Click += Close_Click;

            oGrpMenu.Items.Add(btnMenuClose);
            #endregion

            oTab.Items.Add(oGrpMenu);
            // add all tab groups to tab

            #endregion

            // add tab to the ribbon
            Utility.MainMenu.Items.Add(oTab);

            // The new tab was appended last, so this index selects it.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;//Your Current Ribbontab

        }

        public void RemoveMenu()
        {
            foreach (RibbonTab tab in Utility.MainMenu.Items)
            {
                string text = tab.Header.ToString();
                if (text == "Action")
                {
                    // This removes the last tab instead of the matched one, relying on LoadMenu
                    // having appended Action at the end. The break stops the foreach before the
                    // changed collection is enumerated again.
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }

        }
        #endregion
        #endregion
    }
}
