/*
 * Hosts the OWIN web app at a given URL. If NotificationSetting.json exists at start, it also runs
 * a once-a-minute timer that sends scheduled reports. On each tick the settings file is reread.
 * For every notification whose trigger time matches the current HH:mm, a report is requested from
 * the app's own export API, saved to a local PDF and posted to a WhatsApp messaging service. Stop
 * disposes only the web app, not the timer.
 */
using System;
using System.Timers;
using Microsoft.Owin.Hosting;
using System.IO;
using Newtonsoft.Json;
using RestSharp;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BusinessLogic
{

    public class WebServer
    {
        /// <summary>
        /// Static, so one timer per process is shared by all WebServer instances.
        /// </summary>
        static System.Timers.Timer aTimer;
        private readonly string url = "";
        private IDisposable _webapp;

        public WebServer(string url)
        {
            this.url = url;
        }

        public void Start()
        {
            try
            {
                // A failure here is rethrown as a new Exception carrying the same message and the
                // original's inner exception.
                _webapp = WebApp.Start<Startup>(url);
                try
                {
                    // The timer is set up only if the file exists in the working directory at
                    // start; errors here are ignored so the web app keeps running.
                    if (File.Exists("NotificationSetting.json"))
                    {
                        SetTimer();
                    }
                }
                catch
                {
                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e.InnerException);
            }
        }

        private static void SetTimer()
        {
            aTimer = new System.Timers.Timer(60 * 1000);
            aTimer.Elapsed += OnTimedEvent;
            aTimer.AutoReset = true;
            aTimer.Enabled = true;
        }

        static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Any exception ends the whole tick silently and skips the remaining notifications
            // until the next tick.
            try
            {
                string NotificationJson = File.ReadAllText("NotificationSetting.json");
                List<Notification> Notifications = JsonConvert.DeserializeObject<List<Notification>>(NotificationJson);

                foreach (Notification notification in Notifications)
                {
                    // This is an exact string match, so TriggerTime must be two-digit 24-hour
                    // time, e.g. "09:30", not "9:30".
                    string timeNow = DateTime.Now.ToString("HH:mm");

                    if (timeNow != notification.TriggerTime) { continue; }
                    else
                    {
                        var url = System.Configuration.ConfigurationSettings.AppSettings["url"];

                        var client = new RestSharp.RestClient(url);
                        RestSharp.RestRequest request = new RestSharp.RestRequest("api/Export/" + notification.ReportName);

                        request.RequestFormat = RestSharp.DataFormat.Json;

                        request.AddHeader("DbKey", notification.DbKey);
                        request.AddHeader("Authorization", notification.Authorization);
                        // With NoOfDays 7 this covers today−6 through today; the other branch
                        // covers today−7 through yesterday, also seven days.
                        if (notification.IncludeToday == 1)
                        {
                            request.AddHeader("FromDate", DateTime.Now.AddDays((notification.NoOfDays * -1) + 1).ToString("yyyyMMdd"));
                            request.AddHeader("ToDate", DateTime.Now.ToString("yyyyMMdd"));
                        }
                        else
                        {
                            request.AddHeader("FromDate", DateTime.Now.AddDays((notification.NoOfDays * -1)).ToString("yyyyMMdd"));
                            request.AddHeader("ToDate", DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
                        }
                        request.AddHeader("Mode", "A");
                        var response = client.Get(request);
                        // The body is expected to be a JSON Base64 string, which Json.NET reads
                        // into a byte array.
                        var byteArray = JsonConvert.DeserializeObject<byte[]>(response.Content);
                        System.IO.File.WriteAllBytes("testing.pdf", byteArray);

                        // Empty credentials are passed so that SendWhatsApp takes them from
                        // settings; the file name falls back to "Report".
                        SendWhatsApp(byteArray, notification.MobileNumber, (System.Configuration.ConfigurationManager.AppSettings["WhatsAppApiUrl"] ?? "https://app.messageautosender.com/") + "message/new", "", "", string.IsNullOrEmpty(notification.FileName) ? "Report" : notification.FileName);
                    }
                }
            }
            catch 
            {

            }
        }

        /// <summary>
        /// Posts the PDF as multipart form data with login and receiver fields; the response is not
        /// checked.
        /// </summary>
        private static void SendWhatsApp(byte[] byteArray, string receiverMobileNumber, string WhatAppApi, string UserName, string Password, string NameOfPDf = "")
        {
            // Empty credentials fall back to app settings, then to built-in defaults.
            if (string.IsNullOrEmpty(UserName)) UserName = System.Configuration.ConfigurationManager.AppSettings["WhatsAppUserName"] ?? "notifier@mail.example";
            if (string.IsNullOrEmpty(Password)) Password = System.Configuration.ConfigurationManager.AppSettings["WhatsAppPassword"] ?? "PASSWORD_PLACEHOLDER";

            var client = new RestSharp.RestClient(WhatAppApi);
            var request = new RestSharp.RestRequest(RestSharp.Method.POST);

            request.AlwaysMultipartFormData = true;
            request.AddParameter("username", UserName);
            request.AddParameter("password", Password);
            request.AddParameter("receiverMobileNo", receiverMobileNumber);
            if (!string.IsNullOrEmpty(NameOfPDf))
            {
                // Each run of non-alphanumeric characters becomes one underscore, so "Sales
                // Report-Q1" becomes "Sales_Report_Q1".
                NameOfPDf = Regex.Replace(NameOfPDf, "[^0-9a-zA-Z]+", "_");
                request.AddFileBytes("uploadFile", byteArray, NameOfPDf + ".pdf", "application/pdf");
            }
            else
            {
                // Used only when the name is empty; the timestamp uses 12-hour hours and the first
                // letter of AM/PM.
                request.AddFileBytes("uploadFile", byteArray, "DO" + DateTime.Now.ToString("ddMMMyyyyhhmst") + ".pdf", "application/pdf");
            }

            client.Execute(request);

        }

        public void Stop()
        {
            // Does nothing if Start never created the app.
            _webapp?.Dispose();
        }
    }
}
