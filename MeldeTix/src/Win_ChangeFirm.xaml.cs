/*
 * Lists the firms read as JSON from Firm.txt and switches the session to the one chosen by Enter
 * or double-click. changefirm points ApiHelper's DbKey and client base address at the chosen firm
 * and restarts the local server through OblazoApiHelper when that firm's Url contains "localhost".
 * It then logs in again with the stored user name and password. On success it copies the login
 * data into Utility's static fields and closes. On a refused login or any exception, Restore puts
 * back the earlier settings and the window stays open.
 */
using BusinessLogic;
using MeldeTix.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace MeldeTix
{
    public partial class Win_ChangeFirm : Window
    {
        /// <summary>
        /// Parsed from Firm.txt. changefirm looks up the chosen firm's Url here, once by DbKey and
        /// once by BusinessName.
        /// </summary>
        private List<FirmFile> Businesses;

        /// <summary>
        /// Holds the firm name from before any switch, because a successful changefirm overwrites
        /// Utility.LName.
        /// </summary>
        public string LastBusinessLogin;

        public Win_ChangeFirm()
        {
            try
            {
                InitializeComponent();
                LastBusinessLogin = Utility.LName;
                // If reading or parsing fails, the message is shown, Businesses stays null and the
                // list is left unbound.
                Businesses = JsonConvert.DeserializeObject<List<FirmFile>>(File.ReadAllText("Firm.txt"));
                lsbChangeFirm.ItemsSource = Businesses;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                lsbChangeFirm.Focus();
                // Selects the first firm so that Enter works straight away.
                lsbChangeFirm.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void lsbChangeFirm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if(e.Key == Key.Return)
                {
                    changefirm();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void lsbChangeFirm_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                changefirm();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void changefirm()
        {
            // Saved so a rejected or failed login can put back the previous key, URL, address and firm.
            string dbkey = ApiHelper.DbKey;
            string httpUrl = ApiHelper.Url;
            Uri baseUrl = ApiHelper.client.BaseUrl;
            var prevFirm = Utility.firm;
            // The server is always stopped first and is started again only when the saved Url
            // contains "localhost"; a null or empty saved Url leaves it stopped.
            void Restore()
            {
                ApiHelper.DbKey = dbkey;
                ApiHelper.Url = httpUrl;
                ApiHelper.client.BaseUrl = baseUrl;
                Utility.firm = prevFirm;
                OblazoApiHelper.StopServer();
                if (!string.IsNullOrEmpty(httpUrl) && httpUrl.Contains("localhost"))
                {
                    OblazoApiHelper.StartServer(httpUrl);
                }
            }
            try
            {
                // SelectedValue is used as the firm's DbKey; with nothing selected this throws and
                // the catch calls Restore.
                ApiHelper.DbKey = lsbChangeFirm.SelectedValue.ToString();

                OblazoApiHelper.StopServer();
                // If no firm matches the key, FirstOrDefault returns null and reading Url throws,
                // which sends control to Restore.
                if (Businesses.Where(a => a.DbKey == ApiHelper.DbKey).FirstOrDefault().Url.Contains("localhost"))
                {
                    OblazoApiHelper.StartServer(Businesses.Where(a => a.DbKey == ApiHelper.DbKey).FirstOrDefault().Url);

                }
                FirmFile firm = (FirmFile)lsbChangeFirm.SelectedItem;
                Utility.firm = firm;
                string nUrl = Businesses.Where(a => a.BusinessName == firm.BusinessName).FirstOrDefault().Url;
                ApiHelper.client.BaseUrl = new Uri(nUrl + "/api/");
                ModLogin rlLogin = ApiHelper.GetLogin(new Dictionary<string, string>
                    {
                        { "username", Utility.LUserName},
                        {"password", Utility.LPassword }
                    });
                // An empty Authorization means the login was refused; DbKey, Url, address, firm and
                // server are put back and the window stays open for another choice.
                if (string.IsNullOrEmpty(rlLogin.Authorization))
                {
                    lblError.Text = "You are not a registered user.";
                    lsbChangeFirm.Focus();
                    Restore();
                    return;
                }
                // ApiHelper.Url and Utility.LName change only after the login is accepted, so a
                // refusal leaves them as they were.
                ApiHelper.Url = firm.Url;
                Utility.LName = firm.BusinessName;

                Utility.ControlRooms = rlLogin.ControlRooms;
                Utility.StartDate = rlLogin.StartDate;
                Utility.EndDate = rlLogin.EndDate;
                // Keeps the login date, a yyyyMMdd integer, inside the login's range: a day after
                // EndDate becomes EndDate, a day before StartDate becomes StartDate, and any other
                // day is used as it is.
                if (int.Parse(DateTime.Now.ToString("yyyyMMdd")) > Utility.EndDate)
                {
                    Utility.LoginDate = Utility.EndDate;
                }

                else if (int.Parse(DateTime.Now.ToString("yyyyMMdd")) < Utility.StartDate)
                {
                    Utility.LoginDate = Utility.StartDate;
                }

                else { Utility.LoginDate = int.Parse(DateTime.Now.ToString("yyyyMMdd")); }

                // ControlRooms is set again here with the same value as above.
                Utility.ControlRooms = rlLogin.ControlRooms;
                Utility.StateId = rlLogin.StateId;
                Utility.BranchGST = rlLogin.BranchGST;
                Utility.BranchEmail = rlLogin.BranchEmail;
                Utility.BranchAddress = rlLogin.BranchAddress;
                Utility.EInvoiceUserName = rlLogin.EInvoiceUserName;
                Utility.EInvoicePassword = rlLogin.EInvoicePassword;
                // The window closes only on this path; a refused login or an exception leaves it
                // open for another choice.
                this.Close();
                return;

            }
            catch (Exception ex)
            {
                Restore();
                MessageBox.Show(ex.Message);
            }
        }
    }
}
