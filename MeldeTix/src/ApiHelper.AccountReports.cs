/*
 * Fetches accounting, stock, receipt, brokerage and sauda reports from a remote REST service, and
 * saves ledger groups, through the shared static RestSharp client. Each report loader follows one
 * pattern: build a request for a route, put its arguments into HTTP headers as text rather than a
 * query string or body, send it as a GET, and on status 200 deserialize the JSON body with
 * Newtonsoft into the model type. Any other status raises a plain Exception carrying either the
 * response's ErrorMessage or its raw Content. The DbKey header normally comes from the shared
 * static DbKey. Mode comes either from an argument or from Utility.Mode read at call time, so
 * changing that shared value affects every later request that reads it.
 */
using MeldeTix.Models;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
namespace MeldeTix
{
    public static partial class ApiHelper
    {
        #region Ledgers
        /// <summary>
        /// Ledger rows for one ledger between FromDate and ToDate. The ledger is chosen by the
        /// LedgerId header, and both dates are sent as the decimal text of the ints, so 5 is sent
        /// as "5". The caller must pass the dates already encoded the way the service reads them.
        /// </summary>
        public static List<ModReportAccount> LoadReportLedger(string Id, int FromDate, int ToDate, string Mode)
        {
            var request = new RestRequest("Report/Ledger");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", Id);
            request.AddHeader("Mode", Mode);

            // client.Get sends the request as an HTTP GET carrying the headers above and no body;
            // the route is resolved against whatever base address the shared client holds.
            IRestResponse response = client.Get(request);
            // Only status 200 counts as success; any other code, including other 2xx codes such as
            // 204, goes to the throw branch.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The body is parsed as a JSON array of ModReportAccount. A body of JSON null
                // gives the caller null, not an empty list, and malformed JSON throws Newtonsoft's
                // own exception, not the one below.
                return JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                // Failures surface as a bare System.Exception, so callers that want to handle a
                // failed report must catch that base type.
                throw new Exception(response.ErrorMessage);
            }
        }

        /// <summary>
        /// Same request shape as LoadReportLedger, but no LedgerId header is sent, so the route
        /// alone selects which ledger is reported.
        /// </summary>
        public static List<ModReportAccount> LoadCashLedger(int FromDate, int ToDate, string Mode)
        {
            var request = new RestRequest("Report/CashLedger");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }

        /// <summary>
        /// With isNew true the group is POSTed to the collection route. Otherwise it is PUT to a
        /// route ending in ledgerGroup.Id, so Id 17 gives "ledgergroup/17". The returned object is
        /// the service's response deserialized afresh, not the instance passed in.
        /// </summary>
        public static LedgerGroup SaveLedgerGroup(LedgerGroup ledgerGroup, bool isNew = false)
        {
            RestRequest request;
            if (isNew)
            {
                request = new RestRequest("ledgergroup/", Method.POST);
                request.RequestFormat = DataFormat.Json;
            }
            else
            {
                // The Id is joined by string concatenation, so an empty or null Id leaves the
                // route as "ledgergroup/" while still using PUT.
                request = new RestRequest("ledgergroup/" + ledgerGroup.Id, Method.PUT);
                request.RequestFormat = DataFormat.Json;
            }

            // The stored user name and password are joined as "name:password", UTF-8 encoded, then
            // Base64 encoded; "user:pass" becomes "dXNlcjpwYXNz". The result goes in a custom Auth
            // header rather than the standard Authorization header.
            byte[] bytes = Encoding.UTF8.GetBytes(Utility.LUserName + ":" + Utility.LPassword);
            string base64Credentials = Convert.ToBase64String(bytes);

            request.AddHeader("Auth", base64Credentials);
            request.AddHeader("DbKey", DbKey);
            // AddJsonBody serializes the whole ledgerGroup as the request body, and Execute sends
            // it with whichever method was chosen above, unlike the report loaders that use Get.
            request.AddJsonBody(ledgerGroup);
            IRestResponse response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<LedgerGroup>(response.Content);
            }
            else
            {
                // Unlike most report loaders, this failure path carries the response body text, so
                // any error message the service writes in the body reaches the caller.
                throw new Exception(response.Content);
            }
        }

        #endregion

        #region Final Accounts
        /// <summary>
        /// Trial balance up to ToDate only; no FromDate header is sent. When the caller omits Mode,
        /// "Business" is sent.
        /// </summary>
        public static List<ModReportAccount> LoadReportStandardTrial(int ToDate, string Mode = "Business")
        {
            var request = new RestRequest("Report/StandardTrial");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }

        /// <summary>
        /// Mode here is read from Utility.Mode, not passed in. MyLedgerGroup defaults to an empty
        /// string, and the header is still sent, with an empty value.
        /// </summary>
        public static List<ModReportTrading> LoadReportProfitnLoss(int FromDate, int ToDate, string MyLedgerGroup = "")
        {
            var request = new RestRequest("Report/ProfitnLoss");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);
            request.AddHeader("LedgerGroup", MyLedgerGroup);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Returns ModReportTrading rows rather than ModReportAccount, the same row type
                // the balance sheet loaders use.
                return JsonConvert.DeserializeObject<List<ModReportTrading>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Same headers as LoadReportProfitnLoss but on the BalanceSheet route. LoadBalanceSheet
        /// below calls the same route without the LedgerGroup header.
        /// </summary>
        public static List<ModReportTrading> LoadReportBalanceSheet(int FromDate, int ToDate, string MyLedgerGroup = "")
        {
            var request = new RestRequest("Report/BalanceSheet");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);
            request.AddHeader("LedgerGroup", MyLedgerGroup);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModReportTrading>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Closing balance of one ledger as of AsonDate, returned as a single string. There is no
        /// range, so only one date header is sent.
        /// </summary>
        public static string LoadClosingBalance(string LedgerId, int AsonDate, string Mode)
        {
            var request = new RestRequest("Report/ClosingBalance");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("LedgerId", LedgerId);
            request.AddHeader("AsonDate", AsonDate.ToString());
            request.AddHeader("Mode", Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The body is parsed as JSON, so a quoted JSON string comes back without its
                // quotes. The value is passed back as text and is not converted to a number here.
                return JsonConvert.DeserializeObject<string>(response.Content);
            }
            else
            {
                // The failure message is the raw response body, as in SaveLedgerGroup.
                throw new Exception(response.Content);
            }
        }
        /// <summary>
        /// The four item group filters go out under the header names Group1 to Group4, in argument
        /// order, together with Variant and Godown.
        /// </summary>
        public static List<ModReportStockSummary> LoadReportStock(string ItemGroup1, string ItemGroup2,
            string ItemGroup3, string ItemGroup4, string Variant, int FromDate, int ToDate, string Godown)
        {
            var request = new RestRequest("Report/Stock");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Group1", ItemGroup1);
            request.AddHeader("Group2", ItemGroup2);
            request.AddHeader("Group3", ItemGroup3);
            request.AddHeader("Group4", ItemGroup4);
            request.AddHeader("Variant", Variant);
            // Mode comes from Utility.Mode; there is no Mode parameter on this method.
            request.AddHeader("Mode", Utility.Mode);
            request.AddHeader("Godown", Godown);

            IRestResponse response = client.Get(request);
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
        /// Cash summary for the range. Unlike the stock and final-account calls, this one takes
        /// Mode as an argument, with no default.
        /// </summary>
        public static List<ModCashSummary> LoadReportCashSummary(int FromDate, int ToDate, string Mode)
        {
            var request = new RestRequest("Report/CashSummary");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModCashSummary>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// The DbKey parameter shadows the shared static DbKey, so the header set below uses the
        /// caller's key. This lets a balance sheet be fetched for a key other than the shared one.
        /// No LedgerGroup header is sent, unlike LoadReportBalanceSheet.
        /// </summary>
        public static List<ModReportTrading> LoadBalanceSheet(string DbKey, int FromDate, int ToDate)
        {
            var request = new RestRequest("Report/BalanceSheet");
            request.RequestFormat = DataFormat.Json;
            // This DbKey resolves to the method parameter, not the static field.
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModReportTrading>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// RegNo is sent as its own header to narrow the receipts; Mode falls back to "Business"
        /// when omitted.
        /// </summary>
        public static List<ModHospitalSummary> LoadReportReceiptSummary(int FromDate, int ToDate, string RegNo, string Mode = "Business")
        {
            var request = new RestRequest("Report/ReceiptSummary");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("RegNo", RegNo);
            request.AddHeader("Mode", Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModHospitalSummary>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Every receipt of the range, one row each, with its series name.
        /// </summary>
        public static List<ModHospitalSummary> LoadReportDetailReceipt(int FromDate, int ToDate, string Mode = "Business")
        {
            // Same shape as LoadReportReceiptSummary but with no RegNo header, and it reuses the
            // ModHospitalSummary row type.
            var request = new RestRequest("Report/DetailReceipt");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModHospitalSummary>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Filters by the purchase ledger, the sale ledger and Mill over the range. No Mode header
        /// is sent, unlike most loaders here.
        /// </summary>
        public static List<SugarDifferenceRegister> LoadReportRegister(string PurLedger, string SaleLedger, string Mill, int FromDate, int ToDate)
        {
            var request = new RestRequest("Report/Register");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("PurLedger", PurLedger);
            request.AddHeader("SaleLedger", SaleLedger);
            request.AddHeader("Mill", Mill);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<SugarDifferenceRegister>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        #endregion

        #region Reports
        /// <summary>
        /// PdfName selects the route, so "Ledger" gives "Export/Ledger". Every id argument is sent
        /// as a header even when left at its empty-string default, so the service receives empty
        /// values rather than missing headers.
        /// </summary>
        public static byte[] LoadExport(string LedgerId, string Mode, int Fromdate, int Todate, string PdfName, string RegNo = "",
             string LedgerId2 = "", string CrissCrossLedger = "")
        {
            var request = new RestRequest("Export/" + PdfName);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("LedgerId", LedgerId);
            request.AddHeader("LedgerId2", LedgerId2);
            request.AddHeader("RegNo", RegNo);
            request.AddHeader("CrissCrossLedger", CrissCrossLedger);
            request.AddHeader("Mode", Mode);
            request.AddHeader("FromDate", Fromdate.ToString());
            request.AddHeader("ToDate", Todate.ToString());
            // Timeout is in milliseconds: 300000 ms is five minutes. It applies only to this
            // request; the other loaders keep the client's default.
            request.Timeout = 300000;

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Newtonsoft reads a byte[] from a JSON string holding Base64 text. The body must
                // therefore be a quoted Base64 string, and the caller receives the decoded raw
                // bytes.
                return JsonConvert.DeserializeObject<byte[]>(response.Content);
            }
            else
            {
                // The failure message is the response body text, not ErrorMessage.
                throw new Exception(response.Content);
            }
        }
        /// <summary>
        /// Group-level rows for the range. The group id is sent under the same LedgerId header name
        /// that LoadReportLedger uses for a single ledger.
        /// </summary>
        public static List<ModReportAccount> LoadReportLedgerGroup(string Id, int FromDate, int ToDate, string Mode)
        {
            var request = new RestRequest("Report/LedgerGroup");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", Id);
            request.AddHeader("Mode", Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Kanta report rows for the range, with Mode passed in by the caller.
        /// </summary>
        public static List<ModKantaReport> LoadReportKanta(int FromDate, int ToDate, string Mode)
        {
            var request = new RestRequest("Report/Kanta");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModKantaReport>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// MelvaVio rows for the range; Mode defaults to "Business".
        /// </summary>
        public static List<ModMelvaVio> LoadReportMelvaVio(int FromDate, int ToDate, string Mode = "Business")
        {
            var request = new RestRequest("Report/MelvaVio");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModMelvaVio>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// The day's sale and purchase copies, one row per voucher line, for the date AsonDate.
        /// </summary>
        public static List<BusinessLogic.Controllers.ModTemp> LoadReportPurchaNakal(int AsonDate, string Mode)
        {
            // Only the single AsonDate header is sent, with no FromDate or ToDate. The row type
            // ModTemp lives in the BusinessLogic.Controllers namespace, not in Models.
            var request = new RestRequest("Report/PurchaNakal");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("AsonDate", AsonDate.ToString());
            request.AddHeader("Mode", Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<BusinessLogic.Controllers.ModTemp>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// TDS rows for one ledger over the range; Mode defaults to "Business".
        /// </summary>
        public static List<ModSundryTDS> LoadReportSundryTDSReport(string LedgerId, int FromDate, int ToDate, string Mode = "Business")
        {
            var request = new RestRequest("Report/SundryTDSReport");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", LedgerId);
            request.AddHeader("Mode", Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModSundryTDS>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Mode comes from Utility.Mode.
        /// </summary>
        public static List<ModItemTransaction> LoadReportCustomerBrokerage(string LedgerID, int FromDate, int ToDate)
        {
            var request = new RestRequest("Report/CustomerBrokerage");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            // The header is named "LedgerID" here but "LedgerId" elsewhere. HTTP header names are
            // case-insensitive, so it is the same header once sent.
            request.AddHeader("LedgerID", LedgerID);
            request.AddHeader("Mode", Utility.Mode);

            IRestResponse response = client.Get(request);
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
        /// Only the dates and Utility.Mode are sent. Headers are added in a different order than
        /// elsewhere, which has no effect on the request.
        /// </summary>
        public static List<ModCashSale> LoadReportCashCustomerDetail(int FromDate, int ToDate)
        {
            var request = new RestRequest("Report/CashCustomerDetail");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Mode", Utility.Mode);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModCashSale>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Cashier rows for the range, with Mode supplied by the caller.
        /// </summary>
        public static List<ModCashier> LoadCashierReport(int FromDate, int ToDate, string Mode)
        {
            var request = new RestRequest("Report/CashierReport");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Mode);
            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModCashier>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// A non-empty dbkey overrides the shared key for this one request; null or "" falls back
        /// to the static DbKey. The lowercase parameter is a different identifier from the static
        /// field because C# is case-sensitive.
        /// </summary>
        public static List<VorderTemp> LoadPendingSaudaItemWise(int FromDate, int ToDate, string dbkey = "")
        {
            var request = new RestRequest("Report/PendingSaudaItemWise");
            request.RequestFormat = DataFormat.Json;
            if (!string.IsNullOrEmpty(dbkey))
            {
                request.AddHeader("DbKey", dbkey);
            }
            else
            {
                request.AddHeader("DbKey", DbKey);

            }
            // No Mode header is sent for this report.
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<VorderTemp>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Like the item-wise call, but it always uses the shared DbKey and also sends no Mode
        /// header.
        /// </summary>
        public static List<VMOrder> LoadPendingSaudaBrandWise(int FromDate, int ToDate)
        {
            var request = new RestRequest("Report/PendingSaudaBrandWise");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<VMOrder>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// The route is "OutstandingAll", not a name matching the method, and it returns
        /// ModAdjustment rows.
        /// </summary>
        public static List<ModAdjustment> LoadDetailOutstanding(int FromDate, int ToDate)
        {
            var request = new RestRequest("Report/OutstandingAll");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModAdjustment>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// The voucher id is sent under the header name "SaudaVId", with no dates, so the result
        /// depends only on VType, VId and Utility.Mode.
        /// </summary>
        public static List<VMOrder> LoadPurSaleFromSauda(string VType, string VId)
        {
            var request = new RestRequest("Report/PurSaleFromSauda");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("SaudaVId", VId);
            request.AddHeader("VType", VType);
            request.AddHeader("Mode", Utility.Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<VMOrder>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Pending sauda rows for one ledger over the range; no Mode header is sent.
        /// </summary>
        public static List<VMOrder> LoadPendingSaudaDetail(string LedgerId, int FromDate, int ToDate)
        {
            var request = new RestRequest("Report/PendingSaudaDetail");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", LedgerId);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<VMOrder>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Narrows the commission rows by both ItemGroupId and LedgerId; empty strings are sent as
        /// empty headers, not left out.
        /// </summary>
        public static List<VMOrder> LoadDetailedCommissionReport(string ItemGroupId, string LedgerId, int FromDate, int ToDate)
        {
            var request = new RestRequest("Report/DetailedCommissionReport");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Mode", Utility.Mode);
            request.AddHeader("ItemGroupId", ItemGroupId);
            request.AddHeader("LedgerId", LedgerId);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<VMOrder>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// The same VMOrder row type as the detailed commission report, but with only the range and
        /// Utility.Mode as filters.
        /// </summary>
        public static List<VMOrder> LoadCommissionReport(int FromDate, int ToDate)
        {
            var request = new RestRequest("Report/CommissionReport");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Mode", Utility.Mode);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<VMOrder>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// Inward supply rows for the range, returned as ModTransaction and filtered by
        /// Utility.Mode.
        /// </summary>
        public static List<ModTransaction> LoadReportInwardSupply(int FromDate, int ToDate)
        {
            var request = new RestRequest("Report/InwardSupply");
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);

            IRestResponse response = client.Get(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModTransaction>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        #endregion
    }
}
