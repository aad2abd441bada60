/*
 * Wraps the REST calls that read and write vouchers, ledgers, states, menu tabs, production, user
 * info, files and lookup lists, all through the class's shared client and DbKey. Each method
 * builds a RestRequest and puts DbKey and its call-specific values in HTTP headers. It runs the
 * request synchronously and deserializes the body with Json.NET only when the status is 200 OK.
 * Any other status throws a plain Exception whose text is the response body, a parsed Message
 * field, or the client's ErrorMessage, depending on the method. The Save methods share one shape:
 * isNew chooses POST to the collection route or PATCH to route/Id, and the object built from the
 * response is returned instead of the one passed in. Several calls also read Utility's login name
 * and password, Mode, EndDate or AuditTrail, so those values at call time shape the request.
 */
using MeldeTix.Models;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace MeldeTix
{
    public static partial class ApiHelper
    {
        /// <summary>
        /// Deletes the record of type T with the given Id at a route named after T. It returns the
        /// raw response body on 200 OK, and otherwise throws with the server's Message text when
        /// one can be found.
        /// </summary>
        public static string Delete<T>(string Id) where T : class, new()
        {
            // The route segment is the last dot-separated part of the full type name, so
            // MeldeTix.Models.Ledger with Id "5" becomes "Ledger/5". Split always yields at least
            // one element, so LastOrDefault does not return null here.
            string strName = typeof(T).ToString().Split('.').LastOrDefault();
            RestRequest req = new RestRequest($"{strName}/{Id}");
            req.RequestFormat = DataFormat.Json;
            // The credentials are joined as "name:password", encoded as UTF-8 and turned into
            // Base64; for example "a:b" becomes "YTpi". The save methods that send an Auth header
            // build it the same way.
            var plainTextBytes = Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            string auth = Convert.ToBase64String(plainTextBytes);
            req.AddHeader("DbKey", DbKey);
            req.AddHeader("Auth", auth);
            // AuditTrail is sent as its ToString text, so the server gets whatever that value
            // prints as.
            req.AddHeader("AuditTrail", Utility.AuditTrail.ToString());
            var data = client.Delete(req);
            if (data.StatusCode == HttpStatusCode.OK)
            {
                return data.Content;
            }
            else
            {
                // This is a plain substring test on the raw body, not a JSON check. When it
                // matches, the body is parsed dynamically and the Value of its Message token
                // becomes the exception text; otherwise the whole body is used.
                if (data.Content.Contains("Message"))
                {
                    dynamic dobj = JsonConvert.DeserializeObject(data.Content);
                    throw new Exception(dobj.Message.Value);
                }
                throw new Exception(data.Content);
            }
        }
        /// <summary>
        /// Fetches history rows from Report/HistoryDetails, with every filter sent as a header. The
        /// optional filters default to empty strings and Count defaults to 0, so they go out as ""
        /// and "0" rather than being left off.
        /// </summary>
        public static List<History> LoadCustomerBillWise(string Id, int FromDate, int ToDate, string Mode, string ItemId = "", string VouGroup = "", int Count=0)
        {
            RestRequest req = new RestRequest("Report/HistoryDetails");
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            // The int dates are sent as their decimal text with no formatting, so the server
            // receives exactly the digits of the numbers passed in.
            req.AddHeader("FromDate", FromDate.ToString());
            req.AddHeader("ToDate", ToDate.ToString());
            req.AddHeader("LedgerId", Id);
            req.AddHeader("ItemId", ItemId);
            req.AddHeader("VouGroup", VouGroup);
            req.AddHeader("Mode", Mode);
            req.AddHeader("Count", Count.ToString());
            var data = client.Get(req);
            List<History> accounts;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                accounts = JsonConvert.DeserializeObject<List<History>>(data.Content);
            }
            else
            {
                // Unlike Delete, a failure here reports the client's ErrorMessage rather than the
                // response body.
                throw new Exception(data.ErrorMessage);
            }
            return accounts;
        }
        /// <summary>
        /// Posts a new menu tab when isNew is true, and otherwise patches "uiMenuTab/{Id}". The
        /// returned tab is a new instance deserialized from the response, not the argument. This
        /// call sends no Auth header.
        /// </summary>
        public static UIMenuTab SaveUIMenuTab(UIMenuTab uiMenuTab, bool isNew = false)
        {
            RestRequest req;
            if (isNew)
            {
                req = new RestRequest($"uiMenuTab/", Method.POST);
                req.RequestFormat = DataFormat.Json;
            }
            else
            {
                req = new RestRequest($"uiMenuTab/{uiMenuTab.Id}", Method.PATCH);
                req.RequestFormat = DataFormat.Json;
            }
            req.AddHeader("DbKey", DbKey);
            // AddJsonBody serializes with RestSharp's own serializer, unlike SaveVoucher, which
            // serializes with Json.NET and its own settings.
            req.AddJsonBody(uiMenuTab);
            var data = client.Execute(req);
            // Only 200 counts as success, so a 201 or 204 reply also ends in the exception below.
            if (data.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<UIMenuTab>(data.Content);
            }
            else
            {
                throw new Exception(data.ErrorMessage);
            }
        }
        /// <summary>
        /// Follows the same create-or-patch pattern for a State, but adds the Auth header. On
        /// failure it throws with the response body.
        /// </summary>
        public static State SaveState(State state, bool isNew = false)
        {
            RestRequest req;
            if (isNew)
            {
                req = new RestRequest($"state/", Method.POST);
                req.RequestFormat = DataFormat.Json;
            }
            else
            {
                req = new RestRequest($"state/{state.Id}", Method.PATCH);
                req.RequestFormat = DataFormat.Json;
            }
            var plainTextBytes = Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            string auth = Convert.ToBase64String(plainTextBytes);
            req.AddHeader("Auth", auth);
            req.AddHeader("DbKey", DbKey);
            req.AddJsonBody(state);
            var data = client.Execute(req);
            if (data.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<State>(data.Content);
            }
            else
            {
                throw new Exception(data.Content);
            }
        }
        /// <summary>
        /// Works like SaveState, and also sends Utility.Mode so the server receives the current
        /// mode with the ledger.
        /// </summary>
        public static Ledger SaveLedger(Ledger ledger, bool isNew = false)
        {
            RestRequest req;
            if (isNew)
            {
                req = new RestRequest($"ledger/", Method.POST);
                req.RequestFormat = DataFormat.Json;
            }
            else
            {
                req = new RestRequest($"ledger/{ledger.Id}", Method.PATCH);
                req.RequestFormat = DataFormat.Json;
            }
            var plainTextBytes = Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            string auth = Convert.ToBase64String(plainTextBytes);
            req.AddHeader("Auth", auth);
            req.AddHeader("DbKey", DbKey);
            req.AddHeader("Mode", Utility.Mode);
            req.AddJsonBody(ledger);
            var data = client.Execute(req);
            if (data.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<Ledger>(data.Content);
            }
            else
            {
                throw new Exception(data.Content);
            }
        }
        /// <summary>
        /// Gets ledger balances for one group from Report/LedgerBalance, up to Utility.EndDate and
        /// in the current Mode. IncludeChild defaults to "1" and is passed through as text.
        /// </summary>
        public static List<Ledger> LoadLedgerVM(string GroupId, string IncludeChild = "1")
        {
            RestRequest req = new RestRequest("Report/LedgerBalance");
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            req.AddHeader("ToDate", Utility.EndDate.ToString());
            req.AddHeader("Mode", Utility.Mode);
            req.AddHeader("IncludeChild", IncludeChild);
            req.AddHeader("GroupId", GroupId);
            var data = client.Get(req);
            List<Ledger> accounts;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                accounts = JsonConvert.DeserializeObject<List<Ledger>>(data.Content);
            }
            else
            {
                throw new Exception(data.ErrorMessage);
            }
            return accounts;
        }
        /// <summary>
        /// Loads the discount-basis lookup as string pairs. A 200 reply whose body is the JSON
        /// literal null yields null rather than an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> LoadDiscountBasedOn()
        {
            RestRequest req = new RestRequest("DiscountBasedOn/");
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            var data = client.Get(req);
            Dictionary<string, string> basedOn;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                basedOn = JsonConvert.DeserializeObject<Dictionary<string, string>>(data.Content);
            }
            else
            {
                throw new Exception(data.ErrorMessage);
            }
            return basedOn;
        }
        /// <summary>
        /// Gets items from ReWrite/ItemBatchNo. IsEdit defaults to "N", and Mode is sent with the
        /// request.
        /// </summary>
        public static List<Item> ItemBatchNo(string IsEdit = "N")
        {
            RestRequest req = new RestRequest("ReWrite/ItemBatchNo");
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            req.AddHeader("IsEdit", IsEdit);
            req.AddHeader("Mode", Utility.Mode.ToString());
            // A value of -1 replaces the client's default timeout, and RestSharp's web request
            // then waits without a time limit. A slow reply therefore blocks the calling thread
            // until the server answers.
            req.Timeout = -1;
            var data = client.Get(req);
            List<Item> items;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                items = JsonConvert.DeserializeObject<List<Item>>(data.Content);
            }
            else
            {
                throw new Exception(data.Content);
            }
            return items;
        }
        /// <summary>
        /// Asks the server for the voucher number of a series on a given int date. The body is a
        /// JSON string literal, so a body of "\"12\"" comes back as 12.
        /// </summary>
        public static string LoadReportVNo(string SeriesId, int MyDate)
        {
            RestRequest req = new RestRequest("Report/VoucherNumber");
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            req.AddHeader("SeriesId", SeriesId);
            req.AddHeader("MyDate", MyDate.ToString());
            var data = client.Get(req);
            string voucherNumber;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                // Deserializing as string removes the JSON quotes. Returning data.Content directly
                // would keep them.
                voucherNumber = JsonConvert.DeserializeObject<string>(data.Content);
            }
            else
            {
                throw new Exception(data.ErrorMessage);
            }
            return voucherNumber;
        }
        /// <summary>
        /// Creates or patches a voucher and passes the messaging and copy options to the server as
        /// headers. It throws with the most specific error text available for each status class.
        /// </summary>
        public static Voucher SaveVoucher(Voucher voucher, bool isNew = false, string Number = "", 
            string ReceiverMobileNumber = "", string Mail = "", string WhatsAppPDF = "", string WhatsAppMSG = "", string SMS = "", string Content = "",
            string Copy = "", string ReceiverMobileNumber2 = "", string WhatsAppMSG2 = "", string Content2 = "",  string IsDO = "No", string isImage="N", 
            string ReceiverWhatsappGpId = "", string ReceiverWhatsappGpId2 = "")
        {
            // Metas and Footers must not be null, or these loops throw NullReferenceException. The
            // nulling changes the caller's voucher and stays in place after the call, even when
            // the save fails.
            foreach (var item in voucher.Metas)
            {
                item.VoucherNav = null;
                item.LedgerIndexNav = null;
                item.LedgerIndex2Nav = null;
                item.ItemNav = null;
                item.GodownLedgerIndexNav = null;
                item.ItemNameV = null;
                item.ItemVariantV = null;
                item.GodownLedgerV = null;
            }
            foreach (var item in voucher.Footers)
            {
                item.SundryNav = null;
                item.NameV = null;
            }
            // The top-level navigation objects, Stocks and Accounts are cleared as well. With
            // NullValueHandling.Ignore in the serializer settings, these properties are left out
            // of the JSON rather than sent as null.
            voucher.LedgerIndexNav = null;
            voucher.LedgerIndex2Nav = null;
            voucher.BranchNav = null;
            voucher.VoucherSeriesNav = null;
            voucher.DispatchFromLedgerIndexNav = null;

            voucher.Stocks = null;
            voucher.AgentLedgerIndexNav = null;
            voucher.IEPortLedgerIndexNav = null;
            voucher.TransporterLedgerIndexNav = null;
            voucher.SalesManLedgerIndexNav = null;
            voucher.Accounts = null;
            RestRequest req;
            if (isNew)
            {
                req = new RestRequest($"voucher/", Method.POST);
                req.RequestFormat = DataFormat.Json;
            }
            else
            {
                req = new RestRequest($"voucher/{voucher.Id}", Method.PATCH);
                req.RequestFormat = DataFormat.Json;
            }
            var plainTextBytes = Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            string auth = Convert.ToBase64String(plainTextBytes);
            req.AddHeader("DbKey", DbKey);
            // Each messaging option goes out as a header even when unused, as an empty string.
            // IsDO defaults to "No" and isImage defaults to "N".
            req.AddHeader("Copy", Copy);
            req.AddHeader("ReceiverMobileNumber", ReceiverMobileNumber);
            req.AddHeader("ReceiverMobileNumber2", ReceiverMobileNumber2);
            req.AddHeader("ReceiverWhatsappGpId", ReceiverWhatsappGpId);
            req.AddHeader("ReceiverWhatsappGpId2", ReceiverWhatsappGpId2);
            req.AddHeader("Mail", Mail);
            req.AddHeader("WhatsAppPDF", WhatsAppPDF);
            req.AddHeader("WhatsAppMSG", WhatsAppMSG);
            req.AddHeader("WhatsAppMSG2", WhatsAppMSG2);
            req.AddHeader("SMS", SMS);
            req.AddHeader("Content", Content);
            req.AddHeader("Content2", Content2);
            req.AddHeader("Auth", auth);
            req.AddHeader("Number", Number);
            req.AddHeader("isImage", isImage);
            req.AddHeader("IsDO", IsDO);
            req.AddHeader("AuditTrail", Utility.AuditTrail.ToString());
            // The voucher is serialized here with Json.NET so the null-ignoring settings apply.
            // Indented formatting changes only whitespace.
            string json = JsonConvert.SerializeObject(voucher, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore});
            // For a RequestBody parameter, RestSharp takes the name as the content type and the
            // value as the raw body, so the JSON is sent unchanged.
            req.AddParameter("application/json", json, ParameterType.RequestBody);
            var data = client.Execute(req);
            if (data.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<Voucher>(data.Content);
            }
            else if(data.StatusCode == HttpStatusCode.BadRequest || data.StatusCode == HttpStatusCode.InternalServerError)
            {
                if (!data.Content.Contains("Message"))
                {
                    throw new Exception(data.Content);
                }
                dynamic dobj = JsonConvert.DeserializeObject(data.Content);
                throw new Exception(dobj.Message.Value);
            }
            else if (data.StatusCode == HttpStatusCode.MultipleChoices)
            {
                throw new Exception(data.Content);
            }
            else if (data.StatusCode == HttpStatusCode.MethodNotAllowed)
            {
                throw new Exception(data.Content);
            }
            else
            {
                // All remaining statuses land here, including a transport failure, where RestSharp
                // reports status 0; in that case ErrorMessage carries the client's error text.
                throw new Exception(data.ErrorMessage);
            }
        }
        /// <summary>
        /// Posts a file payload to "UploadFile/{id}", sends the extension as a header, and returns
        /// the raw response body on success.
        /// </summary>
        public static string UploadFile(string id, string file, string Extension)
        {
            RestRequest req;
            req = new RestRequest($"UploadFile/{id}", Method.POST);
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            req.AddHeader("Extension", Extension);
            req.AddHeader("Content-Type", "application/json");
            // The value is wrapped in quotes but not escaped, so it must contain no double quote
            // or backslash to stay a valid JSON string.
            req.AddParameter("application/json", "\"" + file + "\"", ParameterType.RequestBody);
            var data = client.Execute(req);
            if (data.StatusCode == HttpStatusCode.OK)
            {
                return data.Content;
            }
            else
            {
                throw new Exception(data.Content);
            }
        }
        /// <summary>
        /// Reads the stored file for id from the same route with GET. Json.NET fills the byte[]
        /// part from a Base64 string in the JSON.
        /// </summary>
        public static StoredFile<string, byte[]> GetFile(string id)
        {
            RestRequest req;
            req = new RestRequest($"UploadFile/{id}", Method.GET);
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            var data = client.Execute(req);
            if (data.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<StoredFile<string, byte[]>>(data.Content);
            }
            else
            {
                throw new Exception(data.Content);
            }
        }
        /// <summary>
        /// Uses the same create-or-patch pattern for a Production, with the Auth header. isNew has
        /// no default here, so callers must pass it.
        /// </summary>
        public static Production SaveProduction(Production production, bool isNew)
        {
            RestRequest req;
            if (isNew)
            {
                req = new RestRequest($"production/", Method.POST);
                req.RequestFormat = DataFormat.Json;
            }
            else
            {
                req = new RestRequest($"production/{production.Id}", Method.PATCH);
                req.RequestFormat = DataFormat.Json;
            }
            var plainTextBytes = Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            string auth = Convert.ToBase64String(plainTextBytes);
            req.AddHeader("DbKey", DbKey);
            req.AddHeader("Auth", auth);
            req.AddJsonBody(production);
            var data = client.Execute(req);
            if (data.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<Production>(data.Content);
            }
            else
            {
                throw new Exception(data.Content);
            }
        }
        /// <summary>
        /// Uses the same create-or-patch pattern for a UserInfo, but sends no Auth header. On
        /// failure it reports ErrorMessage instead of the body.
        /// </summary>
        public static UserInfo SaveUserInfo(UserInfo userInfo, bool isNew=false)
        {
            RestRequest req;
            if (isNew)
            {
                req = new RestRequest($"userInfo/", Method.POST);
                req.RequestFormat = DataFormat.Json;
            }
            else
            {
                req = new RestRequest($"userInfo/{userInfo.Id}", Method.PATCH);
                req.RequestFormat = DataFormat.Json;
            }
            req.AddHeader("DbKey", DbKey);
            req.AddJsonBody(userInfo);
            var data = client.Execute(req);
            if (data.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<UserInfo>(data.Content);
            }
            else
            {
                throw new Exception(data.ErrorMessage);
            }
        }
        /// <summary>
        /// Gets a party's turnover as a decimal. A body of 1250.50 becomes 1250.50m, and VoucherId
        /// and Group go out as empty strings when they are not given.
        /// </summary>
        public static decimal LoadPartyTurnover(string id, string VoucherId="", string Group = "")
        {
            RestRequest req = new RestRequest($"PartyTurnover/{id}");
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            req.AddHeader("VoucherId", VoucherId);
            req.AddHeader("Group", Group);
            var data = client.Get(req);
            decimal turnover;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                turnover = JsonConvert.DeserializeObject<decimal>(data.Content);
            }
            else
            {
                throw new Exception(data.ErrorMessage);
            }
            return turnover;
        }
        /// <summary>
        /// This parameterless overload sends only DbKey, so unlike LoadLedgerVM(GroupId) it applies
        /// no Mode or date filter.
        /// </summary>
        public static List<Ledger> LoadLedgerVM()
        {
            // The select list names the fields to return and renames the nested names to City and
            // State through "as". The spaces inside the list stay in the route as written.
            string nav = $"ledger?select=Id,Name,CityNav.Name as City,GSTIN,Address1,Address2, StateNav.Name as State,IsTDS,Alias,MaintainBalanceAdjustment";
            RestRequest req = new RestRequest(nav);
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            var data = client.Get(req);
            List<Ledger> accounts;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                accounts = JsonConvert.DeserializeObject<List<Ledger>>(data.Content);
            }
            else
            {
                throw new Exception(data.ErrorMessage);
            }
            return accounts;
        }
        /// <summary>
        /// Loads the packing lookup as string pairs, handling errors the same way as
        /// LoadDiscountBasedOn.
        /// </summary>
        public static Dictionary<string, string> LoadPacking()
        {
            RestRequest req = new RestRequest("Packing/");
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            var data = client.Get(req);
            Dictionary<string, string> packings;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                packings = JsonConvert.DeserializeObject<Dictionary<string, string>>(data.Content);
            }
            else
            {
                throw new Exception(data.ErrorMessage);
            }
            return packings;
        }
        /// <summary>
        /// Gets the pending purchase orders for id from "PendingPurchaseOrder/{id}" as a list of
        /// Order1.
        /// </summary>
        public static List<Order1> LoadGetPendingPurchaseOrder(string id)
        {
            RestRequest req = new RestRequest($"PendingPurchaseOrder/{id}");
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            var data = client.Get(req);
            List<Order1> orders;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                orders = JsonConvert.DeserializeObject<List<Order1>>(data.Content);
            }
            else
            {
                throw new Exception(data.ErrorMessage);
            }
            return orders;
        }
        /// <summary>
        /// Sends the SQL text, encoded by Utility.UrlEncode, as the "Id" parameter, with isdecimal
        /// beside it. On a GET request RestSharp places these parameters in the query string. The
        /// reply is read as a list of strings.
        /// </summary>
        public static List<string> LoadSql(string sql, int isdecimal = 0)
        {
            RestRequest req = new RestRequest("Sql/");
            req.RequestFormat = DataFormat.Json;
            req.AddParameter("Id",Utility.UrlEncode(sql));
            req.AddParameter("isdecimal", isdecimal.ToString());
            req.AddHeader("DbKey", DbKey);
            var data = client.Get(req);
            List<string> rows;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                rows = JsonConvert.DeserializeObject<List<string>>(data.Content);
            }
            else
            {
                throw new Exception(data.ErrorMessage);
            }
            return rows;
        }
        /// <summary>
        /// Gets one ledger with its balance for LedgerId in the current Mode. The timeout is
        /// unlimited, and a failure throws with the response body.
        /// </summary>
        public static Ledger LedgerBal(string LedgerId)
        {
            RestRequest req = new RestRequest("ReWrite/LedgerBalance");
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            req.AddHeader("LedgerId", LedgerId);
            req.AddHeader("Mode", Utility.Mode);
            req.Timeout = -1;
            var data = client.Get(req);
            Ledger accounts;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                accounts = JsonConvert.DeserializeObject<Ledger>(data.Content);
            }
            else
            {
                throw new Exception(data.Content);
            }
            return accounts;
        }
        /// <summary>
        /// Builds the same request to ReWrite/LedgerBalance as LedgerBal, with the same headers,
        /// timeout and error handling, and returns a Ledger of the same shape.
        /// </summary>
        public static Ledger LedgerBalance(string LedgerId)
        {
            RestRequest req = new RestRequest("ReWrite/LedgerBalance");
            req.RequestFormat = DataFormat.Json;
            req.AddHeader("DbKey", DbKey);
            req.AddHeader("LedgerId", LedgerId);
            req.AddHeader("Mode", Utility.Mode);
            req.Timeout = -1;
            var data = client.Get(req);
            Ledger accounts;
            if (data.StatusCode == HttpStatusCode.OK)
            {
                accounts = JsonConvert.DeserializeObject<Ledger>(data.Content);
            }
            else
            {
                throw new Exception(data.Content);
            }
            return accounts;
        }
    }
}
