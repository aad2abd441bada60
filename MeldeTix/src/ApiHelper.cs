/*
 * Wraps calls to a REST API in static methods that each build a RestSharp request, send it through
 * the shared `client`, and turn the HTTP status into either a deserialized result or an exception.
 * Every request carries a `DbKey` header taken from the static field, or from a caller's non-empty
 * override where one is accepted. Calls that need the signed-in user add an `Auth` header built
 * from `Utility` credentials. Ledger- and voucher-related calls add a `Mode` header. The generic
 * `Get` overloads choose the endpoint from the model type's name, so one method serves many
 * resources. `DbKey` is shared, process-wide state and has to be assigned before any call here is
 * made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using RestSharp;
using System.Web.UI;
using System.Net;
using System.Drawing.Imaging;
using System.Data;

# pragma warning disable CS1591
namespace MeldeTix
{
    public static partial class ApiHelper
    {
        /// <summary>
        /// Sent as the "DbKey" header on every request built in this class, except where a caller
        /// passes a non-empty override key to `Get`.
        /// </summary>
        public static string DbKey;
        public static string Url;


        /// <summary>
        /// Caller-supplied headers are added after `DbKey`, so they travel alongside it. Only a 200
        /// returns a result. A 404 becomes an exception carrying the server's message, status 0 (no
        /// HTTP response received) becomes a network message, and any other status throws the raw
        /// body.
        /// </summary>
        public static MeldeTix.Models.ModLogin GetLogin(Dictionary<string, string> headers)
        {
            string ApiName = "Login";
            var request = new RestRequest(ApiName);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            foreach (KeyValuePair<string, string> header in headers) { request.AddHeader(header.Key, header.Value); }
            IRestResponse response = client.Get(request);
            // This default object is returned only on the OK path, because every other branch
            // throws.
            MeldeTix.Models.ModLogin ml = new Models.ModLogin();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                ml = JsonConvert.DeserializeObject<MeldeTix.Models.ModLogin>(response.Content);
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                
                // A plain substring test: a 404 body that never mentions "Message" is taken to
                // mean bad credentials and is not parsed as JSON.
                if (!response.Content.Contains("Message"))
                {
                    throw new Exception("Invalid UserName and Password");
                }
                // The untyped parse yields a JSON object; `.Value` on its Message member unwraps
                // the raw string for the exception text.
                dynamic exerr = JsonConvert.DeserializeObject(response.Content);
                throw new Exception(exerr.Message.Value);
            }
            else if (response.StatusCode == 0)
            {
                throw new Exception("Check Your Network Connection");
            }
            else { throw new Exception(response.Content); }

            return ml;
        }

        public static T Get<T>(string id, string IsAuth = "N", string NDbkey = "") where T : class, new()
        {
            // The resource name comes from the last dotted segment of the model type's full name,
            // so MeldeTix.Models.Ledger is requested as "Ledger/{id}". Renaming a model class
            // therefore changes which endpoint it calls.
            string ApiName = typeof(T).ToString().Split('.').LastOrDefault();
            RestRequest request;
            request = new RestRequest(ApiName + "/" + id); ;
            request.RequestFormat = DataFormat.Json;
            // Only these two resource names get the `Mode` header on a single-item fetch. The list
            // overloads use a different pair.
            if (ApiName == "Ledger" || ApiName == "Voucher")
            {
                request.AddHeader("Mode", Utility.Mode);
            }
            // `Auth` is Base64 of UTF-8 "user:password". For example, user "ab" and password "cd"
            // give "ab:cd", which encodes to "YWI6Y2Q=".
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            string base64 = Convert.ToBase64String(plainTextBytes);
            // A non-empty `NDbkey` replaces the static key for this one request only; an empty or
            // null value falls back to `DbKey`.
            if (!string.IsNullOrEmpty(NDbkey))
            {
                request.AddHeader("DbKey", NDbkey);
            }
            else
            {
                request.AddHeader("DbKey", DbKey);
            }
            request.AddHeader("Auth", base64);
            // Passed through unchanged; the default is "N".
            request.AddHeader("IsAuth", IsAuth);

            IRestResponse response = client.Get(request);

            T obj;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                obj = JsonConvert.DeserializeObject<T>(response.Content);
            }
            else
            {
                // Non-OK responses throw with the client's ErrorMessage rather than the response
                // body.
                throw new Exception(response.ErrorMessage);
            }
            return obj;
        }
        /// <summary>
        /// Both ledger filters travel as headers and default to empty strings, which are still
        /// sent. `Mode` is always included.
        /// </summary>
        public static List<Models.Adjustment> LoadListAdjustments(string CreditLedger = "", string DebitLedger = "")
        {
            RestRequest request;
            request = new RestRequest("Adjustment");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("CreditLedger", CreditLedger);
            request.AddHeader("DebitLedger", DebitLedger);
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);

            List<Models.Adjustment> obj;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                obj = JsonConvert.DeserializeObject<List<Models.Adjustment>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return obj;
        }
        /// <summary>
        /// The answer is taken from the status code alone and the body is ignored. A 200 gives
        /// true; every other status, including 0 when no response arrived, gives false instead of
        /// throwing.
        /// </summary>
        public static bool SameSupplyVoucher(string BillTo, string InvoiceNo, string Type, string VoucherId, string Date)
        {
            RestRequest request;
            request = new RestRequest("ReWrite/SameSupplyVoucher");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("BillTo", BillTo);
            request.AddHeader("VoucherId", VoucherId);
            request.AddHeader("InvoiceNo", InvoiceNo);
            request.AddHeader("Type", Type);
            // The date string is sent under the header name "MyDate", not "Date".
            request.AddHeader("MyDate", Date);
            // Overrides the client's timeout for this call with -1; the other ReWrite calls in
            // this class set the same value.
            request.Timeout = -1;
            IRestResponse response = client.Get(request);

            bool Val;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Val = true;
            }
            else
            {
                Val = false;
            }
            return Val;
        }
        /// <summary>
        /// Reads a list of `Ledger` models from the ReWrite route, scoped by `DbKey` and `Mode`. A
        /// non-OK status throws with the response body.
        /// </summary>
        public static List<Models.Ledger> DistinctGodownId()
        {
            RestRequest request;
            request = new RestRequest("ReWrite/DistinctGodownId");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Mode", Utility.Mode);
            request.Timeout = -1;

            IRestResponse response = client.Get(request);

            List<Models.Ledger> Val;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Val = JsonConvert.DeserializeObject<List<Models.Ledger>>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
            return Val;
        }

        /// <summary>
        /// Builds "TypeName?k1=v1&amp;k2=v2" from the dictionary in enumeration order. For example,
        /// {"a":"1","b":"2"} for `Ledger` gives "Ledger?a=1&amp;b=2", and an empty dictionary gives
        /// "Ledger?".
        /// </summary>
        public static List<T> Get<T>(Dictionary<string, string> parameters, string dbkey = "") where T : class, new()
        {
            string ApiName = typeof(T).ToString().Split('.').LastOrDefault();
            // Keys and values are inserted exactly as given, so callers must escape any characters
            // that are reserved in a query string.
            string str = ApiName + "?" + string.Join("&", parameters.Select(kvp => kvp.Key + "=" + kvp.Value));
            RestRequest request = new RestRequest(str);

            request.RequestFormat = DataFormat.Json;
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            string base64 = Convert.ToBase64String(plainTextBytes);
            // An empty or null `dbkey` falls back to the static key.
            if (string.IsNullOrEmpty(dbkey))
            {
                request.AddHeader("DbKey", DbKey);
            }
            else
            {
                request.AddHeader("DbKey", dbkey);
            }
            request.AddHeader("Auth", base64);
            if (ApiName == "VoucherSeries" || ApiName == "Voucher")
            {
                request.AddHeader("Mode", Utility.Mode);
            }

            IRestResponse response = client.Get(request);

            List<T> obj;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                obj = JsonConvert.DeserializeObject<List<T>>(response.Content);
            }
            else
            {
                // Failures throw the response body rather than ErrorMessage, so the server's error
                // text reaches the caller.
                throw new Exception(response.Content);
            }
            return obj;
        }
        /// <summary>
        /// Same as the overload above, but it always uses the static `DbKey`. A call such as
        /// `Get&lt;T&gt;(dict)` binds here, because C# prefers the candidate that needs no default
        /// arguments filled in.
        /// </summary>
        public static List<T> Get<T>(Dictionary<string, string> parameters) where T : class, new()
        {
            string ApiName = typeof(T).ToString().Split('.').LastOrDefault();
            string str = ApiName + "?" + string.Join("&", parameters.Select(kvp => kvp.Key + "=" + kvp.Value));
            RestRequest request = new RestRequest(str);

            request.RequestFormat = DataFormat.Json;
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            string base64 = Convert.ToBase64String(plainTextBytes);

            request.AddHeader("DbKey", DbKey);

            request.AddHeader("Auth", base64);
            if (ApiName == "VoucherSeries" || ApiName == "Voucher")
            {
                request.AddHeader("Mode", Utility.Mode);
            }

            IRestResponse response = client.Get(request);

            List<T> obj;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                obj = JsonConvert.DeserializeObject<List<T>>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
            return obj;
        }

        /// <summary>
        /// With `isNew` set, the item is POSTed to "VoucherSeries/"; otherwise it is PUT to
        /// "VoucherSeries/{Id}". In both cases the item is serialized as the JSON body and the
        /// server's returned copy is deserialized.
        /// </summary>
        public static MeldeTix.Models.VoucherSeries SaveVoucherSeries(MeldeTix.Models.VoucherSeries item, bool isNew = false)
        {

            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("VoucherSeries/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("VoucherSeries/" + item.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }


            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            string base64 = Convert.ToBase64String(plainTextBytes);

            request.AddHeader("Auth", base64);
            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(item);

            IRestResponse response = client.Execute(request);
            // Only 200 counts as success, so a server that replies 201 or 204 would land in the
            // throwing branch.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<MeldeTix.Models.VoucherSeries>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

        }

        /// <summary>
        /// Fetches a JSON-encoded string for the given id from the GSTApi route.
        /// </summary>
        public static string LoadGSTApi(string id,string VoucherId="",int withEWB=0)
        {
            RestRequest request;
            request = new RestRequest("GSTApi/" + id);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            // `VoucherId` is sent only when it holds a non-whitespace value.
            if (!string.IsNullOrWhiteSpace(VoucherId))
            {
                request.AddHeader("VoucherId", VoucherId);
            }
            // The e-way-bill flag is sent as its decimal text, "0" by default.
            request.AddHeader("EwayBill", withEWB.ToString());
            IRestResponse response = client.Get(request);

            string Val;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The body is a JSON string literal, so deserializing it as a string removes the
                // surrounding quotes and escapes.
                Val = JsonConvert.DeserializeObject<string>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
            return Val;
        }
        /// <summary>
        /// Needs only `DbKey`; no `Auth` or `Mode` header is sent.
        /// </summary>
        public static MeldeTix.Models.MenuList LoadMenuList( )
        {
            RestRequest request;
                request = new RestRequest("Export/MenuList");
            
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);

            IRestResponse response = client.Get(request);

         
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<MeldeTix.Models.MenuList>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

        }
        /// <summary>
        /// Returns the backup route's JSON array as a list of strings. Any non-OK status throws the
        /// body.
        /// </summary>
        public static List<string> LoadBackup()
        {
            RestRequest request;
            request = new RestRequest("Backup");

            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);

            IRestResponse response = client.Get(request);


            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<string>>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }

        }

        /// <summary>
        /// Sends a PUT with no body; the id in the path selects the voucher, and the updated
        /// voucher comes back. A 400 is unwrapped like the login 404, using its Message value when
        /// present. A 300 throws the body, and other statuses throw ErrorMessage.
        /// </summary>
        public static MeldeTix.Models.Voucher SaveCancelVoucher(string id )
        {

            RestRequest request;
            request = new RestRequest("CancelVoucher/" + id, Method.PUT);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);

            IRestResponse response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<MeldeTix.Models.Voucher>(response.Content);
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                if (!response.Content.Contains("Message"))
                {
                    throw new Exception(response.Content);
                }
                dynamic exerr = JsonConvert.DeserializeObject(response.Content);
                throw new Exception(exerr.Message.Value);
            }
            else if (response.StatusCode == HttpStatusCode.MultipleChoices) {
                throw new Exception(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

        }

        /// <summary>
        /// Works like `SaveVoucherSeries`, but the route is the lowercase "city/" and failures
        /// throw the response body.
        /// </summary>
        public static MeldeTix.Models.City SaveCity(MeldeTix.Models.City city, bool isNew)
        {

            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("city/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("city/" + city.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }


            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            string base64 = Convert.ToBase64String(plainTextBytes);

            request.AddHeader("Auth", base64);
            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(city);

            IRestResponse response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<MeldeTix.Models.City>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }

        }

        /// <summary>
        /// Sends the voucher id and the e-way bill number as headers on a GET and returns the
        /// server's JSON string status.
        /// </summary>
        public static string UpdateEwayBillNumber(string vid, string ewaybillnumber)
        {
            RestRequest request = new RestRequest("Export/UpdateEwayBillNumber");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("vid", vid);
            request.AddHeader("ewaybillnumber", ewaybillnumber);

            IRestResponse response = client.Get(request);

            string status;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                status = JsonConvert.DeserializeObject<string>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return status;
        }
        /// <summary>
        /// `Dated` goes out as its decimal text. The response must be a JSON object with a Remark
        /// member, whose raw value is returned.
        /// </summary>
        public static string AdjustmentRemarkVeldariaJi(string ReffNo, string LedgerId, int Dated)
        {
            RestRequest request;
            request = new RestRequest("ReWrite/AdjustmentRemarkVeldariaJi");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("ReffNo", ReffNo);
            request.AddHeader("LedgerId", LedgerId);
            request.AddHeader("Dated", Dated.ToString());
            request.AddHeader("Mode", Utility.Mode);
            request.Timeout = -1;
            IRestResponse response = client.Get(request);

            string Val;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                dynamic val = JsonConvert.DeserializeObject(response.Content);
                Val = val.Remark.Value;
            }
            else
            {
                throw new Exception(response.Content);
            }
            return Val;
        }

        // For Purchase Rewrite...
        public static bool SamePurReffNo(string BillTo, string InvoiceNo)
        {
            // Like `SameSupplyVoucher`, the result reflects only whether the server answered 200.
            // It checks the bill-to party and invoice number against the purchase route.
            RestRequest request;
            request = new RestRequest("ReWrite/SamePurchaseReffNo");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("BillTo", BillTo );
            request.AddHeader("InvoiceNo", InvoiceNo);
            request.Timeout = -1;
            IRestResponse response = client.Get(request);

            bool Val;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Val = true;
            }
            else
            {
                Val = false;
            }
            return Val;
        }
    }
}
