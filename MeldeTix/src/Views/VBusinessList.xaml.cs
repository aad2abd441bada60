/*
 * Lists the firms read from the JSON file Firm.txt and opens the chosen one. Enter or a
 * double-click on the list calls BusinessDetails. That method stores the firm in Utility.firm,
 * starts a local server first if the firm's Url contains "localhost", then navigates the main
 * frame to VLogin. Escape anywhere on the page ends the process.
 */
namespace MeldeTix.Views
{
    using MeldeTix.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.IO;
    using Newtonsoft.Json;
    using OblazoApiHelper = BusinessLogic.OblazoApiHelper;

    public partial class VBusinessList : Page
    {
        /// <summary>
        /// Holds the list deserialised from Firm.txt. It also serves as the list box's ItemsSource
        /// and as the lookup list in BusinessDetails.
        /// </summary>
        List<FirmFile> Business;
        public VBusinessList()
        {
            this.InitializeComponent();
            // The file is read relative to the working directory. There is no try block here, so a
            // missing or malformed file throws out of the constructor.
            Business = JsonConvert.DeserializeObject<List<FirmFile>>(File.ReadAllText("Firm.txt"));
            lstBusiness.ItemsSource = Business;
            lstBusiness.Focus();
            // The first firm is preselected, so pressing Enter right away opens it.
            lstBusiness.SelectedIndex = 0;
        }
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void lstBusiness_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    BusinessDetails();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void lstBusiness_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                BusinessDetails();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        public void BusinessDetails()
        {
            try
            {
                // If nothing is selected, firm is null and the NullReferenceException is shown by
                // the outer catch.
                var firm = (FirmFile)lstBusiness.SelectedItem;
                Utility.firm = firm;
                if (firm.Url.Contains("localhost"))
                {
                    try
                    {
                        // Looks up the first firm with the same DbKey and starts the server at
                        // that firm's Url.
                        OblazoApiHelper.StartServer(Business.Where(a => a.DbKey == firm.DbKey).FirstOrDefault().Url);
                    }
                    catch
                    {
                        // Any failure to start the local server is reported as another running
                        // instance, and the application exits.
                        MessageBox.Show("Other Instance of Software is already running.");
                        Environment.Exit(0);
                    }
                }
                // The chosen firm is passed to VLogin as well as kept in Utility.firm.
                var v = new VLogin(firm);
                Utility.mainWindow.MainFrame.Navigate(v);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
