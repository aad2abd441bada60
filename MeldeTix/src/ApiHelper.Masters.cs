/*
 * Wraps calls to a REST server made through RestSharp: master records are saved by POST or PUT,
 * removed by DELETE on a route named after their type, and lookups and reports are fetched by GET.
 * Each method builds a request, adds the shared DbKey header, sends it through the shared static
 * client, and turns the reply body into the return type with Newtonsoft.Json. Only a 200 reply is
 * taken as success, and any other status throws a plain Exception. Several saves also send an Auth
 * header built from the Utility login fields, and four of them call LoadLedgerVM after a
 * successful save.
 */
namespace MeldeTix
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Net;
    using MeldeTix.Models;
    using Newtonsoft.Json;
    using System.Data;
    using RestSharp;
    using DataFormat = RestSharp.DataFormat;
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;

    public static partial class ApiHelper
    {
        /// <summary>
        /// Saves a menu group. With isNew it POSTs to the collection route; otherwise it PUTs to
        /// the route that ends in the group's Id. The result is a new object parsed from the reply,
        /// not the argument, so callers must use the returned value to see what the server sent
        /// back. No Auth header is sent here, unlike the saves that read Utility's login fields.
        /// </summary>
        public static UIMenuGroup SaveUIMenuGroup(UIMenuGroup uiMenuGroup, bool isNew = false)
        {
            RestRequest request;
            if (isNew)
            {
                // A new record goes to the bare collection route with a trailing slash. The Id is
                // not in the path, only in the JSON body.
                request = new RestRequest("uiMenuGroup/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                // For an Id of 12 the route is "uiMenuGroup/12".
                request = new RestRequest("uiMenuGroup/" + uiMenuGroup.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            // DbKey is the shared static value and is read at each call, so a change to it applies
            // to the next request sent.
            request.AddHeader("DbKey", DbKey);
            // The whole object becomes the JSON body, for POST and PUT alike.
            request.AddJsonBody(uiMenuGroup);
            var response = client.Execute(request);
            // Only status 200 counts as success. A 201 or 204 reply still falls to the throw
            // below, even though both are success codes.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // A reply body of JSON null makes this return null without an error.
                return JsonConvert.DeserializeObject<UIMenuGroup>(response.Content);
            }
            else
            {
                // ErrorMessage is RestSharp's own text for a failed transfer, such as a lost
                // connection. It is not the server's reply body, which the saves that throw
                // Content pass on instead.
                throw new Exception(response.ErrorMessage);
            }
        }

        /// <summary>
        /// Follows the same steps as SaveUIMenuGroup for the Business route, also without an Auth
        /// header. The PUT path uses item.Id.ToString(), so an Id of 3 gives "Business/3".
        /// </summary>
        public static Business SaveBusiness(Business item, bool isNew = false)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("Business/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("Business/" + item.Id.ToString(), Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(item);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<Business>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }

        /// <summary>
        /// The route is built from the type's short name. For MeldeTix.Models.Item and Id 5, the
        /// text "MeldeTix.Models.Item" splits on '.' to "Item", so the DELETE goes to "Item/5".
        /// Any class used for T must share its name with a server route.
        /// </summary>
        public static string Delete<T>(int Id) where T : class, new()
        {
            // The text comes from Type.ToString, so a nested class keeps its '+' part in the
            // route, as in "Outer+Inner".
            var name = typeof(T).ToString().Split('.').LastOrDefault();
            var request = new RestRequest(name + "/" + Id.ToString());
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            // client.Delete sends the request with the DELETE method. No body is attached, only
            // the DbKey header.
            var response = client.Delete(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
            }
            else
            {
                // Unlike most of the loaders, a failure here carries the server's reply body as
                // the message.
                throw new Exception(response.Content);
            }
            // Success always yields an empty string, so callers learn of a failure only through
            // the exception.
            return "";
        }

        /// <summary>
        /// Reads the unit list as a flat string-to-string map, so a body of {"a":"b"} becomes one
        /// entry with key "a". A body of JSON null makes the method return null rather than an
        /// empty map.
        /// </summary>
        public static Dictionary<string, string> LoadUom()
        {
            RestRequest request = new RestRequest("Uom/");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            var response = client.Get(request);
            Dictionary<string, string> uoms;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                uoms = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return uoms;
        }

        /// <summary>
        /// Uses the same request and parsing as LoadUom, against the "size/" route.
        /// </summary>
        public static Dictionary<string, string> LoadSize()
        {
            RestRequest request = new RestRequest("size/");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            var response = client.Get(request);
            Dictionary<string, string> sizes;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                sizes = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return sizes;
        }

        /// <summary>
        /// Saves an item like the other saves, but it also sends the Auth header. After a 200 reply
        /// it calls LoadLedgerVM("", "1") before parsing the reply. If that call throws, the
        /// exception leaves this method even though the server has already accepted the save.
        /// </summary>
        public static Item SaveItem(Item item, bool isNew = false)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("item/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("item/" + item.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            // The Auth value is the UTF-8 bytes of the user name, a colon and the password,
            // encoded in Base64. User "a" with password "b" gives "a:b", which is the bytes 61 3A
            // 62 and so "YTpi". A colon inside the user name is not escaped.
            var authenticationBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            var auth = System.Convert.ToBase64String(authenticationBytes);
            request.AddHeader("Auth", auth);

            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(item);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                LoadLedgerVM("", "1");
                return JsonConvert.DeserializeObject<Item>(response.Content);
            }
            else
            {
                // Failures here carry the reply body, so the server's own message reaches the
                // caller.
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Follows the same steps as SaveItem for the Sundry route: Auth header, DbKey, JSON body,
        /// LoadLedgerVM on success, and the reply body as the error text. isNew has no default
        /// here, so every caller must choose POST or PUT.
        /// </summary>
        public static Sundry SaveSundry(Sundry sundry, bool isNew)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("Sundry/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("Sundry/" + sundry.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            var authenticationBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            var auth = System.Convert.ToBase64String(authenticationBytes);
            request.AddHeader("Auth", auth);

            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(sundry);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                LoadLedgerVM("", "1");
                return JsonConvert.DeserializeObject<Sundry>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Asks the server for one item's stock. The item and batch travel in headers rather than
        /// in the route, so the path is always "ReWrite/ItemStock".
        /// </summary>
        public static ModReportItem ItemStock(string ItemId, string BatchNo = "")
        {
            RestRequest request = new RestRequest("ReWrite/ItemStock");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("ItemId", ItemId);
            // With the default BatchNo the header is still sent, but with an empty value.
            request.AddHeader("BatchNo", BatchNo);
            request.AddHeader("Mode", Utility.Mode);
            // A timeout of -1 goes to the underlying web request as no time limit, so this call
            // waits for as long as the server takes. VeldariaJi and VeldariaJiDueDays do the same.
            request.Timeout = -1;
            var response = client.Get(request);
            ModReportItem stock;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                stock = JsonConvert.DeserializeObject<ModReportItem>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
            return stock;
        }

        /// <summary>
        /// Fetches the stock of all items up to a date. ToDate is an int sent as its decimal text,
        /// so 20 becomes the header value "20". Mode comes from Utility.Mode, not from a parameter.
        /// </summary>
        public static List<Item> LoadReportItemStock(int ToDate)
        {
            RestRequest request = new RestRequest("Report/ItemStock");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);
            var response = client.Get(request);
            List<Item> items;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                items = JsonConvert.DeserializeObject<List<Item>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return items;
        }

        /// <summary>
        /// Saves a TDSHead with the same Auth, DbKey and LoadLedgerVM steps as SaveItem. isNew must
        /// be given.
        /// </summary>
        public static TDSHead SaveTDSHead(TDSHead tDSHead, bool isNew)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("TDSHead/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("TDSHead/" + tDSHead.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            var authenticationBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            var auth = System.Convert.ToBase64String(authenticationBytes);
            request.AddHeader("Auth", auth);

            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(tDSHead);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // This runs after the server has accepted the save and before the reply is parsed.
                LoadLedgerVM("", "1");
                return JsonConvert.DeserializeObject<TDSHead>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// With the default empty Ledger_Id the route is "AdjustmentCaldeZa/", with nothing after
        /// the slash.
        /// </summary>
        public static List<Adjustment> LoadAdjustments(string Ledger_Id = "")
        {
            // Ledger_Id is appended without escaping, so a value that holds '/' or '?' changes the
            // route or starts a query string.
            RestRequest request = new RestRequest("AdjustmentCaldeZa/" + Ledger_Id);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            // Mode is read from Utility.Mode, and failures throw ErrorMessage rather than the
            // reply body.
            request.AddHeader("Mode", Utility.Mode);
            var response = client.Get(request);
            List<Adjustment> adjustments;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                adjustments = JsonConvert.DeserializeObject<List<Adjustment>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return adjustments;
        }

        /// <summary>
        /// Saves a ledger club with the Auth header. Unlike SaveItem, it does not call LoadLedgerVM
        /// after success.
        /// </summary>
        public static LedgerClub SaveLedgerClub(LedgerClub ledgerClub, bool isNew)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("ledgerClub/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("ledgerClub/" + ledgerClub.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            var authenticationBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            var auth = System.Convert.ToBase64String(authenticationBytes);
            request.AddHeader("Auth", auth);

            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(ledgerClub);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<LedgerClub>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Works the same way as SaveLedgerClub for the itemClub route, also with no LoadLedgerVM
        /// call.
        /// </summary>
        public static ItemClub SaveItemClub(ItemClub itemClub, bool isNew)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("itemClub/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("itemClub/" + itemClub.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            var authenticationBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            var auth = System.Convert.ToBase64String(authenticationBytes);
            request.AddHeader("Auth", auth);

            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(itemClub);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<ItemClub>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Sends the id in the route and the barcode choice in headers. CopyName is always sent
        /// empty on this path.
        /// </summary>
        public static byte[] LoadPrintBarcode(string id, string BarcodeName)
        {
            RestRequest request = new RestRequest("Print/" + id);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("IsBarcode", "Yes");
            request.AddHeader("CopyName", "");
            request.AddHeader("BarcodeName", BarcodeName);

            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Newtonsoft reads a byte[] from a Base64 JSON string, so a body of "AQI=" gives
                // the two bytes 1 and 2.
                return JsonConvert.DeserializeObject<byte[]>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }

        public static List<Adjustment> LoadAdjustmentsPaint(string Ledger_Id = "", string VoucherId = "", int Resave = 0)
        {
            // Ledger_Id goes into the path and Resave into a hand-built query string. Ledger_Id
            // "L7" with Resave 1 gives "AdjustmentPaint/L7?Resave=1", and the defaults give
            // "AdjustmentPaint/?Resave=0". No Mode header is sent, unlike in LoadAdjustments.
            RestRequest request = new RestRequest("AdjustmentPaint/" + Ledger_Id + "?Resave=" + Resave.ToString());
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            var response = client.Get(request);
            List<Adjustment> adjustments;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                adjustments = JsonConvert.DeserializeObject<List<Adjustment>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return adjustments;
        }

        /// <summary>
        /// Saves a discount with the Auth header. After a 200 reply it makes the same
        /// LoadLedgerVM("", "1") call that SaveItem makes.
        /// </summary>
        public static Discount SaveDiscount(Discount discount, bool isNew)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("discount/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("discount/" + discount.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            var authenticationBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            var auth = System.Convert.ToBase64String(authenticationBytes);
            request.AddHeader("Auth", auth);

            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(discount);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                LoadLedgerVM("", "1");
                return JsonConvert.DeserializeObject<Discount>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Saves a tax category with the Auth header but without the LoadLedgerVM call. Failures
        /// carry the reply body.
        /// </summary>
        public static TaxCategory SaveTaxCategory(TaxCategory taxCategory, bool isNew)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("TaxCategory/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("TaxCategory/" + taxCategory.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            var authenticationBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            var auth = System.Convert.ToBase64String(authenticationBytes);
            request.AddHeader("Auth", auth);

            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(taxCategory);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<TaxCategory>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Saves a menu button like SaveUIMenuGroup: no Auth header, and failures carry
        /// ErrorMessage, not the reply body.
        /// </summary>
        public static MenuButton SaveMenuButton(MenuButton MenuButton, bool isNew = false)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("MenuButton/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("MenuButton/" + MenuButton.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(MenuButton);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<MenuButton>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }

        /// <summary>
        /// Saves a control room without an Auth header. Unlike the other saves without Auth, a
        /// failure here throws the reply body.
        /// </summary>
        public static ControlRoom SaveControlRooms(ControlRoom controlRoom, bool isNew)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("ControlRoom/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("ControlRoom/" + controlRoom.Id.ToString(), Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(controlRoom);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<ControlRoom>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Fetches day book rows for a date range. Mode is a parameter that defaults to "Business"
        /// instead of being read from Utility.Mode. The two ledger reports below also take Mode
        /// from the caller, but with no default.
        /// </summary>
        public static List<ModReportAccount> LoadReportDayBook(int FromDate, int ToDate, string Mode = "Business")
        {
            RestRequest request = new RestRequest("Report/DayBook");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Mode);
            var response = client.Get(request);
            List<ModReportAccount> accounts;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                accounts = JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return accounts;
        }

        /// <summary>
        /// Both dates go as decimal header text, and Mode comes from Utility.Mode. No agent or
        /// ledger is named in the request.
        /// </summary>
        public static List<ModAdjustment> LoadAgentWiseOutstanding(int FromDate, int ToDate)
        {
            RestRequest request = new RestRequest("Report/AgentWiseOutstandingAll");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);
            var response = client.Get(request);
            List<ModAdjustment> outstandings;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                outstandings = JsonConvert.DeserializeObject<List<ModAdjustment>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return outstandings;
        }

        /// <summary>
        /// Fetches ledger detail rows. The ledger Id goes in a LedgerId header, and Mode is
        /// whatever the caller passes.
        /// </summary>
        public static List<ModReportAccount> LoadReportDetailedLedger(string Id, int FromDate, int ToDate, string Mode)
        {
            RestRequest request = new RestRequest("Report/DetailedLedger");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", Id);
            request.AddHeader("Mode", Mode);
            var response = client.Get(request);
            List<ModReportAccount> accounts;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                accounts = JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return accounts;
        }

        /// <summary>
        /// Sends exactly the headers of LoadReportDetailedLedger, including the one named LedgerId,
        /// but to the "Report/ItemWiseLedger" route. Whatever Id the caller gives travels under
        /// that header name.
        /// </summary>
        public static List<ModReportAccount> LoadReportInventoryLedger(string Id, int FromDate, int ToDate, string Mode)
        {
            RestRequest request = new RestRequest("Report/ItemWiseLedger");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", Id);
            request.AddHeader("Mode", Mode);
            var response = client.Get(request);
            List<ModReportAccount> accounts;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                accounts = JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return accounts;
        }

        /// <summary>
        /// Uses the same request and parsing as LoadUom, for the "RegStatus/" route.
        /// </summary>
        public static Dictionary<string, string> LoadRegStatus()
        {
            RestRequest request = new RestRequest("RegStatus/");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            var response = client.Get(request);
            Dictionary<string, string> statuses;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                statuses = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
            return statuses;
        }
        /// <summary>
        /// Runs the "ReWrite/VeldariaJi" call with no time limit and returns the reply read as a
        /// JSON string. A body of "\"ok\"" gives ok, and a body of null gives null.
        /// </summary>
        public static string VeldariaJi()
        {
            RestRequest request = new RestRequest("ReWrite/VeldariaJi");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Mode", Utility.Mode.ToString());
            request.Timeout = -1;
            var response = client.Get(request);
            // This starting value never reaches the caller: the OK branch replaces it and every
            // other branch throws.
            string result = "";
            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = JsonConvert.DeserializeObject<string>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
            return result;
        }

        /// <summary>
        /// Uses the same headers, the same unlimited timeout and the same parsing as VeldariaJi.
        /// </summary>
        public static string VeldariaJiDueDays()
        {
            RestRequest request = new RestRequest("ReWrite/VeldariaJiDueDays");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Mode", Utility.Mode.ToString());
            request.Timeout = -1;
            var response = client.Get(request);
            string result = "";
            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = JsonConvert.DeserializeObject<string>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
            return result;
        }

        /// <summary>
        /// Four overloads share this name and differ only in the model type. The compiler picks one
        /// by the argument's static type, and each overload has its own route. For example, an
        /// ItemGroup3 whose Id is 9, saved with isNew false, is PUT to "itemgroup3/9".
        /// </summary>
        public static ItemGroup SaveItemGroup(ItemGroup item, bool isNew = false)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("itemgroup/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("itemgroup/" + item.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            // The Auth header is built in the same way as in SaveItem, from the current Utility
            // login fields at each call.
            var authenticationBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            var auth = System.Convert.ToBase64String(authenticationBytes);
            request.AddHeader("Auth", auth);
            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(item);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<ItemGroup>(response.Content);
            }
            else
            {
                // Failures here carry ErrorMessage even though the Auth header is sent, whereas
                // SaveItem throws the reply body.
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// This overload is for ItemGroup2 and uses the "itemgroup2/" route, with the same headers
        /// and error text as the ItemGroup overload.
        /// </summary>
        public static ItemGroup2 SaveItemGroup(ItemGroup2 item, bool isNew = false)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("itemgroup2/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("itemgroup2/" + item.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            var authenticationBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            var auth = System.Convert.ToBase64String(authenticationBytes);
            request.AddHeader("Auth", auth);
            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(item);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<ItemGroup2>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// This overload is for ItemGroup3 and uses the "itemgroup3/" route. Its steps match the
        /// other overloads.
        /// </summary>
        public static ItemGroup3 SaveItemGroup(ItemGroup3 item, bool isNew = false)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("itemgroup3/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("itemgroup3/" + item.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            var authenticationBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            var auth = System.Convert.ToBase64String(authenticationBytes);
            request.AddHeader("Auth", auth);
            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(item);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<ItemGroup3>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// This overload is for ItemGroup4 and uses the "itemgroup4/" route. Its steps match the
        /// other overloads.
        /// </summary>
        public static ItemGroup4 SaveItemGroup(ItemGroup4 item, bool isNew = false)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("itemgroup4/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                request = new RestRequest("itemgroup4/" + item.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            var authenticationBytes = System.Text.Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            var auth = System.Convert.ToBase64String(authenticationBytes);
            request.AddHeader("Auth", auth);
            request.AddHeader("DbKey", DbKey);
            request.AddJsonBody(item);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<ItemGroup4>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
    }
}
