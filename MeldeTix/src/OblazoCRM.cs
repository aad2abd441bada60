using Newtonsoft.Json;
using RestSharp;
using System;
using System.Configuration;
using System.IO;
using System.Net;

namespace MeldeTix
{
    /// <summary>
    /// Registration and API credit of this installation, as the licence server keeps them for the
    /// id in ClientUSID.txt. The server's address is the appSettings entry "CrmUrl". Whatever the
    /// server does not confirm counts as not registered and as no credit, errors included.
    /// </summary>
    public static class OblazoCRM
    {
        private static RestRequest Request(string resource, Method method = Method.GET)
        {
            var request = new RestRequest("OblazoAPI/" + resource, method);
            request.AddHeader("USID", File.Exists("ClientUSID.txt") ? File.ReadAllText("ClientUSID.txt").Trim() : "");
            return request;
        }

        private static IRestResponse Execute(RestRequest request)
        {
            var client = new RestClient(ConfigurationManager.AppSettings["CrmUrl"] ?? "http://crm.example/api/");
            client.Timeout = 15000;
            return client.Execute(request);
        }

        /// <summary>
        /// Returns 1 and keeps the granted edition in Utility.myToken when the server confirms the
        /// registration; 0 otherwise.
        /// </summary>
        public static int Validate()
        {
            try
            {
                var response = Execute(Request("Validate"));
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return 0;
                }
                var token = JsonConvert.DeserializeObject<MyToken>(response.Content);
                if (token == null || string.IsNullOrEmpty(token.SoftwareName))
                {
                    return 0;
                }
                Utility.myToken = token;
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The API units left; 0 unless the server states a balance.
        /// </summary>
        public static decimal APIBalance()
        {
            try
            {
                var response = Execute(Request("Balance"));
                return response.StatusCode == HttpStatusCode.OK && decimal.TryParse(response.Content.Trim('"'), out decimal units) ? units : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The balance for the status bar, read the same way.
        /// </summary>
        public static decimal APIBalanceAsync()
        {
            return APIBalance();
        }

        /// <summary>
        /// Charges units for one paid call; a failure to reach the server leaves the balance as
        /// the server has it.
        /// </summary>
        public static void DeductAPI(string description, int units)
        {
            try
            {
                var request = Request("Deduct", Method.POST);
                request.AddHeader("Description", description ?? "");
                request.AddHeader("Units", units.ToString());
                Execute(request);
            }
            catch (Exception)
            {
            }
        }
    }
}
