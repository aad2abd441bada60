/*
 * Looks up a GST registration number through a search service whose address comes from the
 * GstinSearchUrl app setting, and maps the JSON reply onto GSTINDetail and its nested address
 * classes. Each lookup builds its own RestClient instead of using ApiHelper's shared one. It
 * reports the outcome through DeductAPI before returning or throwing.
 */
using RestSharp;
using System;
using System.Net;
using System.Windows;

namespace MeldeTix
{
    public class GstApiHelper
    {

        /// <summary>
        /// Every call, whether it succeeds or fails, records one unit through
        /// OblazoCRM.DeductAPI.
        /// </summary>
        public static GSTINDetail GetGstinDetails(string gstin)
        {
            
            // Makes TLS 1.2 the only protocol for ServicePointManager, a process-wide setting that
            // also governs later HttpWebRequest connections made elsewhere in the application.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            // A built-in address is used when the GstinSearchUrl key is missing from the config
            // file.
            var client = new RestClient(System.Configuration.ConfigurationManager.AppSettings["GstinSearchUrl"] ?? "https://gstapi.charteredinfo.com/commonapi/v1.1/search");

            // The GET has no resource path, so RestSharp sends the four parameters as query-string
            // values on the base address.
            var request = new RestRequest(Method.GET);
            request.AddParameter("aspid", "YOUR_ASP_ID");
            request.AddParameter("password", "YOUR_ASP_PASSWORD");
            request.AddParameter("action", "TP");
            request.AddParameter("Gstin", gstin);
            var response = client.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Newtonsoft fills properties whose names match the reply's keys and leaves the
                // others null.
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<GSTINDetail>(response.Content);

                OblazoCRM.DeductAPI("Detail Fetched " + result.gstin + " " + result.tradeNam, 1);
                return result;
            }
            else
            {
                // A failed lookup is recorded with the input number and RestSharp's error text
                // before the exception is thrown.
                OblazoCRM.DeductAPI("Error Fetched " + gstin + " " + response.ErrorMessage, 1);
                throw new Exception(response.ErrorMessage);
            }
        }
    }

    #region GSTI FetchDetails
    /// <summary>
    /// Property names mirror the JSON keys and carry no attributes, so renaming one stops it from
    /// being filled. pradr is a single address, while adadr is an array.
    /// </summary>
    public class GSTINDetail
    {
        public string stjCd { get; set; }
        public string stj { get; set; }
        public string lgnm { get; set; }
        public string dty { get; set; }
        public Adadr[] adadr { get; set; }
        public string cxdt { get; set; }
        public string gstin { get; set; }
        public string[] nba { get; set; }
        public string lstupdt { get; set; }
        public string rgdt { get; set; }
        public string ctb { get; set; }
        public Pradr pradr { get; set; }
        public string sts { get; set; }
        public string tradeNam { get; set; }
        public string ctjCd { get; set; }
        public string ctj { get; set; }
    }

    public class Pradr
    {
        public Addr addr { get; set; }
        public string ntr { get; set; }
    }

    public class Addr
    {
        public string bnm { get; set; }
        public string st { get; set; }
        public string loc { get; set; }
        public string bno { get; set; }
        public string stcd { get; set; }
        public string dst { get; set; }
        public string city { get; set; }
        public string flno { get; set; }
        public string lt { get; set; }
        public string pncd { get; set; }
        public string lg { get; set; }
    }

    /// <summary>
    /// Adadr wraps Addr1, which has the same fields as Addr, just as Pradr wraps Addr.
    /// </summary>
    public class Adadr
    {
        public Addr1 addr { get; set; }
        public string ntr { get; set; }
    }

    public class Addr1
    {
        public string bnm { get; set; }
        public string st { get; set; }
        public string loc { get; set; }
        public string bno { get; set; }
        public string stcd { get; set; }
        public string dst { get; set; }
        public string city { get; set; }
        public string flno { get; set; }
        public string lt { get; set; }
        public string pncd { get; set; }
        public string lg { get; set; }
    }

    #endregion
}
