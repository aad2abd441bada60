/*
 * Wraps the REST calls for reports, rates, charge sets, branches, merges, prints, backups and
 * financial-year rollover. Each method builds a RestRequest and passes its arguments mostly as
 * headers next to the DbKey header. On HTTP 200 it turns the body into the return type with
 * Json.NET; other statuses throw an Exception carrying either the transport ErrorMessage or the
 * raw body. Most calls share the class's client field, while SaveBackup and AMC each build their
 * own RestClient from an app setting. SaveBackup, AMC and NewFY read ClientUSID.txt from the
 * working directory on every call, so that file must exist first.
 */
using MeldeTix.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.IO;
using System.IO.Compression;

namespace MeldeTix
{
    public static partial class ApiHelper
    {
        /// <summary>
        /// Fetches the order report rows for the given Type, which is sent as a header. A non-200
        /// status throws with response.ErrorMessage rather than the server's body.
        /// </summary>
        public static List<VMOrder> LoadOrderVM(string Type)
        {
            var request = new RestRequest("/Report/OrderPS");

            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Type", Type);
            var response = client.Get(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<VMOrder>>(response.Content);
            }
            throw new Exception(response.ErrorMessage);
        }

        /// <summary>
        /// Asks for the item's last purchase rate under the current Utility.Mode. A non-200 status
        /// throws the body text, so any server message reaches the caller.
        /// </summary>
        public static string LastPurRate(string ItemId)
        {
            var request = new RestRequest("ReWrite/ItemLastPurRate");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("ItemId", ItemId);
            request.AddHeader("Mode", Utility.Mode);
            request.Timeout = -1;
            var response = client.Get(request);
         
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The body is read as a dynamic object whose StockLastPurRate field holds the rate
                // text, empty when the item has no purchase yet.
                dynamic d = JsonConvert.DeserializeObject(response.Content);
                return (string)d.StockLastPurRate;
            }
            throw new Exception(response.Content);

        }
        /// <summary>
        /// Clears navigation references on the set and on each ChargeMeta before sending, so only
        /// scalar fields and the metas travel. This changes the caller's object, and those
        /// references stay null after the call. isNew picks a POST to chargeset/ or a PUT to
        /// chargeset/{Id}. The server's copy is returned; 400 throws the body, and other failures
        /// throw ErrorMessage.
        /// </summary>
        public static ChargeSet SaveChargeSet(ChargeSet chargeSet, bool isNew = false)
        {
            chargeSet.BranchNav = null;
            chargeSet.EnteredByNav = null;
            // ChargeMetas must not be null here, or the loop throws before any request is made.
            foreach (ChargeMeta ch in chargeSet.ChargeMetas)
            {
                ch.ChargeSetNav = null;
                ch.SundryNameV = null;
                ch.SundryNav = null;
            }

            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("chargeset/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("chargeset/" + chargeSet.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            request.AddHeader("DbKey", DbKey);
            // NullValueHandling.Ignore leaves the cleared navigation properties out of the JSON
            // instead of sending them as null; Indented only adds whitespace.
            string json = JsonConvert.SerializeObject(chargeSet, Formatting.Indented,
                   new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            request.AddParameter("application/json", json, ParameterType.RequestBody);

            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<ChargeSet>(response.Content);
            }
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                throw new Exception(response.Content);
            }
            throw new Exception(response.ErrorMessage);
        }
        /// <summary>
        /// Gets a reference number for the series, optionally scoped to a ledger. The empty default
        /// is still sent as a LedgerId header. The body is a JSON string, so
        /// DeserializeObject&lt;string&gt; strips the quotes.
        /// </summary>
        public static string LoadReportRefNo(string SeriesId, string LedgerId = "")
        {
            var request = new RestRequest("Report/ReferenceNumber");

            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("SeriesId", SeriesId);
            request.AddHeader("LedgerId", LedgerId);
            var response = client.Get(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<string>(response.Content);
            }
            throw new Exception(response.ErrorMessage);
        }
         
        /// <summary>
        /// Returns the customer detail rows matching the mobile number header; failures throw
        /// ErrorMessage.
        /// </summary>
        public static List<CustomerDetailByPhone> LoadCustomerDetailsByPhone(string MobileNo)
        {
            var request = new RestRequest("Report/CustomerDetailByPhone");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("MobileNo", MobileNo);
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<CustomerDetailByPhone>>(response.Content);
            }
            throw new Exception(response.ErrorMessage);
        }
        /// <summary>
        /// Lists cash sales for a mobile number under Utility.Mode; the empty default is still sent
        /// as the header value.
        /// </summary>
        public static List<ModCashSale> LoadReportCashSaleByMobile (string MobileNumber = "")
        {
            var request = new RestRequest("Report/CashSaleByMobile");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Mode", Utility.Mode);
            request.AddHeader("MobileNumber", MobileNumber);
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModCashSale>>(response.Content);
            }
            throw new Exception(response.ErrorMessage);
        }
        /// <summary>
        /// Posts with every argument in the query string and no body; ToUpdate defaults to empty
        /// and is still sent. Returns the server's JSON string reply, and failures throw the body.
        /// </summary>
        public static string UpdateRate(string ItemId, string LedgerId, string SeriesId, decimal Rate, string ToUpdate = "")
        {
            var request = new RestRequest(string.Format("UpdateRate?ItemId=" + ItemId + "&LedgerId=" + LedgerId + "&SeriesId=" + SeriesId + "&ToUpdate=" + ToUpdate + "&Rate=" + Rate.ToString()), Method.POST);
            request.AddHeader("DbKey", DbKey);
        
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<string>(response.Content);
            }
            throw new Exception(response.Content);
        }
        /// <summary>
        /// Returns the brought-down TDS amount for the Type, BillTo and TDSHead headers, starting
        /// from 0.
        /// </summary>
        public static decimal TDSBroughtDown(string Type, string BillTo, string TDSHead)
        {
            var request = new RestRequest("ReWrite/TDSBroughtDown");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Type", Type);
            request.AddHeader("BillTo", BillTo);
            request.AddHeader("TDSHead", TDSHead);
            request.Timeout = -1;
            var response = client.Get(request);
            decimal BD = 0;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The body is only parsed when it carries the amount "A". Any other 200 body, and
                // any non-200 status, returns 0 without throwing, so callers cannot tell a zero
                // balance from a failed call.
                if (response.Content.Contains("\"A\""))
                {
                    dynamic d = JsonConvert.DeserializeObject(response.Content);
                    // The dynamic value A is cast to decimal, so {"A": 150.5} yields 150.5.
                    BD = (decimal)d.A;
                }
                return BD;

            }
            return BD;

        }
        /// <summary>
        /// Sends a GET to Merge/{id} with ToMerge and MergeWith as headers and returns the JSON
        /// string reply. No Keep header is sent. A call with exactly three arguments binds here
        /// rather than to the overload with an optional keep, because C# prefers the candidate that
        /// needs no default.
        /// </summary>
        public static string Merge(string id, string ToMerge, string MergeWith)
        {
            var request = new RestRequest(string.Format("Merge/" + id), method: Method.GET);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("ToMerge", ToMerge);
            request.AddHeader("MergeWith", MergeWith);
         
            var response = client.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<string>(response.Content);
            }
            throw new Exception(response.Content);
        }
        /// <summary>
        /// Fetches the rendered print for a document id as bytes, always with IsBarcode set to No.
        /// Json.NET reads a byte array from a base64 JSON string.
        /// </summary>
        public static byte[] LoadPrint(string id, string CopyName = "", string EwayBill = "", string PrintName = "")
        {
            var request = new RestRequest(string.Format("Print/" + id));

            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("IsBarcode", "No");
            request.AddHeader("EwayBill", EwayBill);

            // For the weighing-scale software name, the caller's PrintName and CopyName are
            // overridden with KantaParchi and an empty copy name before the headers are added.
            if (Utility.myToken.SoftwareName == "M21 Weighing Scale")
            {
                PrintName = "KantaParchi";
                CopyName = "";
            }
            
            request.AddHeader("CopyName", CopyName);
            request.AddHeader("PrintName", PrintName);
            var response = client.Get(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {

                // A 200 body is scanned as raw text for "Message" before any bytes are read. A
                // match is treated as an error object, and its Message is thrown.
                if (response.Content.Contains("Message"))
                {
                    dynamic json = JsonConvert.DeserializeObject(response.Content);
                    throw new Exception((string)json.Message);
                }

                return JsonConvert.DeserializeObject<byte[]>(response.Content);

            }
            throw new Exception(response.ErrorMessage);
        }

        /// <summary>
        /// Same Merge/{id} GET as the three-argument overload, plus a Keep header. Callers must
        /// pass keep to reach this overload, since three arguments bind to the other one.
        /// </summary>
        public static string Merge(string id, string ToMerge, string MergeWith, string keep = "No")
        {
            var request = new RestRequest(string.Format("Merge/" + id), method: Method.GET);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("ToMerge", ToMerge);
            request.AddHeader("MergeWith", MergeWith);
            request.AddHeader("Keep", keep);
            var response = client.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<string>(response.Content);
            }
            throw new Exception(response.Content);
        }
        /// <summary>
        /// Loads the sugar difference balance rows for the two ledger headers; failures throw
        /// ErrorMessage.
        /// </summary>
        public static List<SugarDifference> LoadSugarDifference(string LedgerId, string LedgerId2)
        {
            var request = new RestRequest("Report/SugarDifferenceBalance");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("LedgerId", LedgerId);
            request.AddHeader("LedgerId2", LedgerId2);
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<SugarDifference>>(response.Content);
            }
            throw new Exception(response.ErrorMessage);
        }
        /// <summary>
        /// Posts the list as a JSON body to the backup service given by the BackupUrl app setting,
        /// or the fixed fallback address. The request has no resource path, so it goes to the
        /// client's base URL. SendMail is sent as its integer text, for example 1 becomes "1". The
        /// reply is returned as raw text, not deserialized.
        /// </summary>
        public static string SaveBackup(List<string> list, int SendMail = 0, string clientMail = "")
        {
            // This local client hides the shared client field only inside this method.
            var client = new RestClient(System.Configuration.ConfigurationManager.AppSettings["BackupUrl"] ?? "http://backup.example:51101/api/Backup");
           
            var request = new RestRequest(Method.POST);
            request.RequestFormat = DataFormat.Json;
            // File.ReadAllText throws if ClientUSID.txt is missing, so no request is sent in that
            // case.
            string ClientUSID = File.ReadAllText("ClientUSID.txt");
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("SendMail", SendMail.ToString());
            request.AddHeader("ClientMail", clientMail);
            request.AddHeader("ClientUSID", ClientUSID);
            request.AddHeader("BusinessName", Utility.LName);
            request.AddJsonBody(list);
            var response = client.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return response.Content;
            }
            throw new Exception(response.Content);
        }
        /// <summary>
        /// Requests a byte payload for this installation's USID from the service in the CrmUrl app
        /// setting. The byte array is read from a base64 JSON string.
        /// </summary>
        public static byte[] AMC()
        {
            string ClientUSID = File.ReadAllText("ClientUSID.txt");
            var client = new RestClient(System.Configuration.ConfigurationManager.AppSettings["CrmUrl"] ?? "http://crm.example/api/");
            var request = new RestRequest("OblazoAPI");

            request.RequestFormat = DataFormat.Json;
            request.AddHeader("Authorization", "YOUR_AUTHORIZATION_TOKEN");
            request.AddHeader("USID", ClientUSID);

            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<byte[]>(response.Content);
            }
            // Non-200 bodies containing "message" are read as dynamic, and the text is taken from
            // a message field nested under a Value property. Other failures throw the raw body.
            if (response.Content.Contains("message"))
            {
                dynamic d = JsonConvert.DeserializeObject(response.Content);
                throw new Exception(d.Value.message.Value);

            }
            throw new Exception(response.Content);
        }
        /// <summary>
        /// Posts the list to NewFinancialYear/ for this installation, waiting up to 120000
        /// milliseconds (two minutes). Non-200 statuses throw the body.
        /// </summary>
        public static string NewFY(List<string> list)
        {
            var request = new RestRequest("NewFinancialYear/", Method.POST);
            request.RequestFormat = DataFormat.Json;
            request.Timeout = 120000;
            string ClientUSID  = File.ReadAllText("ClientUSID.txt");
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("ClientUSID", ClientUSID);
            request.AddJsonBody(list);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // A 200 body without "Info" is returned as raw text. Otherwise the Info field
                // under the Value property is returned as the result string.
                if (!response.Content.Contains("Info"))
                {
                    return response.Content;
                }
                else
                {
                    dynamic d = JsonConvert.DeserializeObject(response.Content);
                    return d.Value.Info;
                }
            }
            throw new Exception(response.Content);
        }
        /// <summary>
        /// Saves a branch with POST to branch/ when isNew, else PUT to branch/{Id}. Unlike
        /// SaveChargeSet it clears no navigation references, and AddJsonBody uses RestSharp's
        /// serializer, not the Json.NET null-ignoring settings. Failures throw ErrorMessage.
        /// </summary>
        public static Branch SaveBranch(Branch branch, bool isNew = false)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("branch/", Method.POST);
                request.RequestFormat = DataFormat.Json;

            }
            else
            {
                request = new RestRequest("branch/" + branch.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;

            }
            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(branch);

            var response = client.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<Branch>(response.Content);
            }
            throw new Exception(response.ErrorMessage);
        }
        /// <summary>
        /// Generic fetch by integer id for any model class with a parameterless constructor. A 200
        /// body is deserialized into T, and any other status throws ErrorMessage.
        /// </summary>
        public static T Get<T>(int id) where T : class, new()
        {
            // The resource path is the type's short name. For example, MeldeTix.Models.Branch with
            // id 7 gives "Branch/7". For a generic type the text after the last dot includes the
            // generic arguments.
            var TName = typeof(T).ToString().Split('.').LastOrDefault();
            var request = new RestRequest(TName + "/" + id.ToString());

            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            var response = client.Get(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<T>(response.Content);
            }
            throw new Exception(response.ErrorMessage);
        }

    }
}
