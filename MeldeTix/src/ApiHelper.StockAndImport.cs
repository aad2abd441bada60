/*
 * Client-side wrappers for the server's report, rewrite, import and save endpoints. Each method
 * builds a RestSharp request on a relative resource path, sends it through the shared static
 * client, and turns a 200 response into a model object by JSON deserialization. Every request
 * carries a DbKey header, and many also send a Mode header, usually from Utility.Mode. Report
 * filters travel as HTTP headers rather than query parameters. Other statuses become a plain
 * Exception carrying either RestSharp's ErrorMessage or the server's body, except Import, which
 * returns 406 row errors as text.
 */
using MeldeTix.Models;
using Newtonsoft.Json;
using RestSharp;
using DataFormat = RestSharp.DataFormat;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;



namespace MeldeTix
{
    public static partial class ApiHelper
    {
        /// <summary>
        /// Mode defaults to "Business" and is sent as given, so this report ignores Utility.Mode
        /// unless the caller passes it in. A 200 whose body is the JSON literal null yields null
        /// rather than an empty list.
        /// </summary>
        public static List<ModReportStockSummary> LoadReportStockSummary(string ItemGroup1, string ItemGroup2, string ItemGroup3, string ItemGroup4, string Variant, int FromDate, int ToDate, string Godown, string Mode = "Business")
        {
            var request = new RestRequest("Report/StockSummary");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            // The integer dates are sent as their decimal text, so whatever integer form the
            // caller uses reaches the server unchanged.
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Group1", ItemGroup1);
            request.AddHeader("Group2", ItemGroup2);
            request.AddHeader("Group3", ItemGroup3);
            request.AddHeader("Group4", ItemGroup4);
            request.AddHeader("Variant", Variant);
            request.AddHeader("Mode", Mode);
            request.AddHeader("Godown", Godown);
            // client.Get waits for the reply, and a transport failure does not throw here; it
            // arrives as a non-200 status with ErrorMessage set.
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModReportStockSummary>>(response.Content);
            }
            else
            {
                // ErrorMessage is RestSharp's own error text, not the server's body, unlike the
                // rewrite, save and import methods below, which throw with response.Content.
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Mode comes from Utility.Mode, and Valuation is an extra header, empty by default. A call
        /// with four group strings, a variant string, two ints and a godown string binds here,
        /// because the other overload expects a string where this one takes FromDate.
        /// </summary>
        public static List<ModReportStockSummary> LoadReportStockValuation(string ItemGroup1, string ItemGroup2, string ItemGroup3, string ItemGroup4, string Variant, int FromDate, int ToDate, string Godown, string Valuation = "")
        {
            var request = new RestRequest("Report/StockValuation");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Group1", ItemGroup1);
            request.AddHeader("Group2", ItemGroup2);
            request.AddHeader("Group3", ItemGroup3);
            request.AddHeader("Group4", ItemGroup4);
            request.AddHeader("Variant", Variant);
            request.AddHeader("Mode", Utility.Mode);
            request.AddHeader("Godown", Godown);
            request.AddHeader("Valuation", Valuation);
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModReportStockSummary>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }

        /// <summary>
        /// Selects one ledger through the LedgerID header and returns its rows as
        /// ModItemTransaction rather than a stock summary type.
        /// </summary>
        public static List<ModItemTransaction> LoadReportSupplierInBillDiscount(string LedgerID, int FromDate, int ToDate)
        {
            var request = new RestRequest("Report/SupplierInBillDiscount");
            request.RequestFormat = DataFormat.Json;

            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerID", LedgerID);
            request.AddHeader("Mode", Utility.Mode);
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModItemTransaction>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// The DbKey parameter hides the static DbKey inside this method, so the header carries the
        /// caller's key and the shared value is left alone. No Valuation header is sent.
        /// </summary>
        public static List<ModReportStockSummary> LoadReportStockValuation(string DbKey, string ItemGroup1, string ItemGroup2, string ItemGroup3, string ItemGroup4,
            string Variant, int FromDate, int ToDate, string Godown)
        {
            var request = new RestRequest("Report/StockValuation");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Group1", ItemGroup1);
            request.AddHeader("Group2", ItemGroup2);
            request.AddHeader("Group3", ItemGroup3);
            request.AddHeader("Group4", ItemGroup4);
            request.AddHeader("Variant", Variant);
            request.AddHeader("Mode", Utility.Mode);
            request.AddHeader("Godown", Godown);
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModReportStockSummary>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }

        /// <summary>
        /// Finds the item by name through the ItemName header, whereas LoadReportItemLedgerDetail
        /// below uses an ItemId header. Both take Mode explicitly and return ModReportStockDetail
        /// rows.
        /// </summary>
        public static List<ModReportStockDetail> LoadReportBarItemLedgerDetail(string ItemName, int FromDate, int ToDate, string Mode, string Godown)
        {
            var request = new RestRequest("Report/BarItemLedger");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("ItemName", ItemName);
            request.AddHeader("Mode", Mode);
            request.AddHeader("Godown", Godown);
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModReportStockDetail>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        public static List<ModReportStockDetail> LoadReportItemLedgerDetail(string Id, int FromDate, int ToDate, string Mode, string Godown)
        {
            var request = new RestRequest("Report/ItemLedger");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("ItemId", Id);
            request.AddHeader("Mode", Mode);
            request.AddHeader("Godown", Godown);
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModReportStockDetail>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }

        /// <summary>
        /// The id is appended straight to the path, so "42" requests ReWrite/42. The body must be a
        /// JSON string: a reply of "Done" in quotes returns Done.
        /// </summary>
        public static string ResaveVoucher(string id)
        {
            var request = new RestRequest("ReWrite/" + id);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Mode", Utility.Mode);
            // Timeout is set to -1 here and in DistinctNarration, PatchCopyRate and
            // LoadExecuteQuery, while the report calls keep the client's setting.
            request.Timeout = -1;
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<string>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Fixed path under the same ReWrite prefix; returns the server's list of DistinctNarr
        /// items.
        /// </summary>
        public static List<DistinctNarr> DistinctNarration()
        {
            var request = new RestRequest("ReWrite/DistinctNarration");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Mode", Utility.Mode);
            request.Timeout = -1;
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<DistinctNarr>>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// isNew picks the verb and path: POST to MetaSetting/ creates, and PUT to MetaSetting/{Id}
        /// updates, so an update needs setting.Id filled. The returned object is parsed from the
        /// server's reply, not the argument.
        /// </summary>
        public static MetaSetting SaveMetaSetting(MetaSetting setting, bool isNew)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("MetaSetting/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }

            else
            {
                request = new RestRequest("MetaSetting/" + setting.Id.ToString(), Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            request.AddHeader("DbKey", DbKey);

            request.AddJsonBody(setting);
            // Execute is used instead of Get because the verb was already set on the request as
            // POST or PUT.
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<MetaSetting>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Posts file text to Import/{id}. A 200 returns the raw body without deserializing, a 406
        /// returns formatted row errors, and any other status throws with the body.
        /// </summary>
        public static string Import(string id, string file)
        {
            var request = new RestRequest("Import/" + id, Method.POST);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Content-Type", "application/json");
            // The text is wrapped in double quotes to form a JSON string with no escaping, so it
            // must hold no quote, backslash or control characters; Base64 text meets this.
            request.AddParameter("application/json", "\"" + file + "\"", ParameterType.RequestBody);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return response.Content;
            }
            else if (response.StatusCode == HttpStatusCode.NotAcceptable)
            {
                // The 406 body is a JSON object keyed by row number, such as {"3":"Bad
                // date","1":"No name"}, read here into int keys.
                var rowErrors = JsonConvert.DeserializeObject<Dictionary<int, string>>(response.Content);
                string rowMessages = "";
                // Sorting by key turns that example into "Row(1) No name", then "Row(3) Bad date",
                // each ending in a newline.
                foreach (var row in rowErrors.OrderBy(o => o.Key))
                {
                    rowMessages += "Row(" + row.Key + ") " + row.Value + System.Environment.NewLine;
                }
                // The same text goes to the clipboard, and WPF's Clipboard must be called from an
                // STA thread such as the UI thread, or it throws.
                Clipboard.SetText(rowMessages);
                // The caller gets a string both on success and on row errors and must tell them
                // apart by content.
                return rowMessages;
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Sends a Tally export file, Base64 text as a JSON string like Import, to be read as the
        /// vouchers that id names; any answer but 200 throws with the server's text.
        /// </summary>
        public static string ImportTallyConn(string id, string file)
        {
            var request = new RestRequest("ImportTallyConn/" + id, Method.POST);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Content-Type", "application/json");
            request.AddParameter("application/json", "\"" + file + "\"", ParameterType.RequestBody);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return response.Content;
            }
            // No 406 branch here, so row-level rejections arrive as an exception carrying the
            // body.
            throw new Exception(response.Content);
        }

        /// <summary>
        /// Uses the same quoted body as Import, posted to the fixed Import/Stock path, and parses a
        /// 200 as a StockList array.
        /// </summary>
        public static List<StockList> ImportStock(string file)
        {
            var request = new RestRequest("Import/Stock", Method.POST);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Content-Type", "application/json");
            request.AddParameter("application/json", "\"" + file + "\"", ParameterType.RequestBody);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<StockList>>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }

        }

        /// <summary>
        /// Same flow as ImportStock, posted to Import/OpeningBalance and parsed into ImportBalList
        /// rows.
        /// </summary>
        public static List<ImportBalList> ImportBalance(string file)
        {
            var request = new RestRequest("Import/OpeningBalance", Method.POST);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Content-Type", "application/json");
            request.AddParameter("application/json", "\"" + file + "\"", ParameterType.RequestBody);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ImportBalList>>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }

        }

        /// <summary>
        /// A PATCH with no body, so only the DbKey header tells the server which database to act
        /// on; the reply is a JSON string.
        /// </summary>
        public static string PatchCopyRate()
        {
            var request = new RestRequest("CopyRate", Method.PATCH);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.Timeout = -1;
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<string>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// tableName becomes the last path segment, so a '/' inside it would add another segment.
        /// Dates and Mode go in headers, and the reply is one JSON string, not a list.
        /// </summary>
        public static string LoadTallyConn(int Fromdate, int Todate, string tableName)
        {
            var request = new RestRequest("TallyConn/" + tableName);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", Fromdate.ToString());
            request.AddHeader("ToDate", Todate.ToString());
            request.AddHeader("Mode", Utility.Mode);
            var response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<string>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }

        /// <summary>
        /// The query text goes out in a header after Utility.UrlEncode, not in a body, on a PATCH;
        /// the reply is read as one JSON string.
        /// </summary>
        public static string LoadExecuteQuery(string Query)
        {
            var request = new RestRequest("ExecuteQuery", Method.PATCH);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Query", Utility.UrlEncode(Query));
            request.Timeout = -1;
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<string>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Same create-or-update pattern as SaveMetaSetting on the lowercase container/ route;
        /// container.Id is concatenated into the path, so updates need it set.
        /// </summary>
        public static Container SaveContainer(Container container, bool isNew)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("container/", Method.POST);
                request.RequestFormat = DataFormat.Json;

            }
            else
            {
                request = new RestRequest("container/" + container.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            request.AddHeader("DbKey", DbKey);

            request.AddJsonBody(container);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<Container>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }

        }

        /// <summary>
        /// POSTs to department/ when isNew, otherwise PUTs to department/{Id}, and returns the
        /// Department parsed from the reply.
        /// </summary>
        public static Department SaveDepartment(Department department, bool isNew)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("department/", Method.POST);
                request.RequestFormat = DataFormat.Json;

            }
            else
            {
                request = new RestRequest("department/" + department.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }
            request.AddHeader("DbKey", DbKey);

            request.AddJsonBody(department);
            var response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<Department>(response.Content);
            }
            else
            {
                throw new Exception(response.Content);
            }

        }

        /// <summary>
        /// Shared by all the methods above and created without a base address. Because their paths
        /// are relative, such as Report/StockSummary, the client must be given the server's base
        /// address before any call.
        /// </summary>
        public static RestClient client { get; set; } = new RestClient();
    }
}
