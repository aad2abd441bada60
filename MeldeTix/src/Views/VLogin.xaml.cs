/*
 * Logs a user in to the firm chosen earlier and prepares the shared client state for the session.
 * The constructor points ApiHelper at the firm's URL and database key, so it must run before any
 * request is made. The login button, or Enter from the password box, posts the credentials and
 * installs the returned Authorization header. It then copies the login details into Utility and
 * resets the main window's labels, menu and navigation.
 */
using MeldeTix.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VLogin.xaml: logs in to the chosen firm's server and sets up the
    /// client for the user.
    /// </summary>
    public partial class VLogin : Page
    {
        /// <summary>
        /// Kept for its BusinessName, which becomes the login name once sign-in succeeds.
        /// </summary>
        private readonly FirmFile firm;

        public VLogin(FirmFile firm)
        {
            InitializeComponent();
            this.firm = firm;
            lblBusiness.Text = firm.BusinessName;
            ApiHelper.DbKey = firm.DbKey;
            ApiHelper.Url = firm.Url;
            // Every later ApiHelper request, including the login itself, goes to the firm's Url
            // followed by /api/.
            ApiHelper.client.BaseUrl = new Uri(firm.Url + "/api/");
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            txtUserName.Focus();
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return is acted on; every other key passes through untouched.
            if (e.Key == Key.Return)
            {
                // Enter in the user name box moves to the password box, and Enter from any other
                // element submits, so both fields can be filled without the mouse.
                if (e.Source == txtUserName)
                {
                    txtPassword.Focus();
                }
                else
                {
                    Login_Click(sender, e);
                }
                // Marking Enter handled stops any control from also acting on the same key press.
                e.Handled = true;
            }
        }

        /// <summary>
        /// The server's Authorization answer is sent with every later request. The login's dates,
        /// settings and branch details go where the rest of the client reads them, and the
        /// working date is today's, kept inside the financial year.
        /// </summary>
        private void Login_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the message from an earlier attempt before trying again.
                lblError.Text = "";
                ModLogin login = ApiHelper.GetLogin(new Dictionary<string, string>
                {
                    { "username", txtUserName.Text },
                    { "password", txtPassword.Password }
                });
                // An empty or null Authorization means the server refused the credentials, and in
                // that case the shared state is left unchanged.
                if (string.IsNullOrEmpty(login.Authorization))
                {
                    lblError.Text = "You are not a registered user.";
                    return;
                }
                // Any Authorization header from an earlier login is removed first, so signing in
                // again replaces the header rather than adding a second one. ToList copies the
                // matches, so removing them does not alter the sequence being enumerated.
                foreach (var header in ApiHelper.client.DefaultParameters.Where(o => o.Name == "Authorization").ToList())
                {
                    ApiHelper.client.DefaultParameters.Remove(header);
                }
                ApiHelper.client.AddDefaultHeader("Authorization", login.Authorization);

                Utility.LUserName = txtUserName.Text;
                Utility.LPassword = txtPassword.Password;
                Utility.LName = firm.BusinessName;
                Utility.StartDate = login.StartDate;
                Utility.EndDate = login.EndDate;
                int today = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
                // yyyyMMdd integers compare in date order, so the clamp works directly on them. A
                // today before StartDate becomes StartDate, a today after EndDate becomes EndDate,
                // and any day in between is kept.
                Utility.LoginDate = Math.Min(Math.Max(today, login.StartDate), login.EndDate);
                Utility.ControlRooms = login.ControlRooms;
                Utility.StateId = login.StateId;
                Utility.BranchGST = login.BranchGST;
                Utility.BranchEmail = login.BranchEmail;
                Utility.BranchAddress = login.BranchAddress;
                Utility.EInvoiceUserName = login.EInvoiceUserName;
                Utility.EInvoicePassword = login.EInvoicePassword;
                // This call comes after the new header is installed, so the request carries the
                // fresh token.
                Utility.LoginUser = ApiHelper.Get<UserInfo>("None", "Y", "");

                var main = Utility.mainWindow;
                main.Title = Utility.LName;
                // Mode "A" shows Business and "B" shows Personal; any other value shows Mix. Mode
                // is only read here.
                main.lblMode.Text = Utility.Mode == "A" ? "Business" : Utility.Mode == "B" ? "Personal" : "Mix";
                main.lblLoginDate.Text = "LoginDate: " + Utility.ToDate(Utility.LoginDate).ToString("dd-MMM-yyyy");
                main.lblLoginUser.Text = "User: " + Utility.LUserName;
                main.lblApiCount.Text = "API Balance:" + OblazoCRM.APIBalanceAsync();
                main.RefreshMenu();
                // The main frame is emptied and the navigator stack cleared, so the session starts
                // with no page open.
                main.MainFrame.Navigate(null);
                OblazoNavigator.ClearStack();
            }
            catch (Exception ex)
            {
                // Any failure, whether network or parsing, is shown in the label. Values assigned
                // before the failure stay assigned.
                lblError.Text = ex.Message;
            }
        }
    }
}
