/*
 * Fetches server-side report data over HTTP and returns it as typed lists for the rest of the
 * program. Each method builds one synchronous GET request to a fixed or caller-chosen resource. It
 * passes its filters as HTTP headers rather than query parameters, and deserializes a JSON array
 * from the body into a list of model objects. All methods read the class-wide client and DbKey at
 * call time, and many also read Utility.Mode, so a change to either affects the next call. The
 * methods share no other state and need no call order among themselves. Each one throws on any
 * status other than 200.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using System.Net;
using Microsoft.Win32;
using Newtonsoft.Json;
using MeldeTix.Models;

namespace MeldeTix
{
    public static partial class ApiHelper
    {
        /// <summary>
        /// Requests the outward supply report for a date range. FromDate and ToDate are sent as the
        /// plain digits of the int, in headers, and nothing checks that FromDate is not after
        /// ToDate. Mode comes from Utility.Mode as it stands when the call is made.
        /// </summary>
        public static List<ModTransaction> LoadReportOutwardSupply(int FromDate, int ToDate)
        {
            RestRequest request = new RestRequest("Report/OutwardSupply");
            request.RequestFormat = RestSharp.DataFormat.Json;
            // Every request in this class carries the DbKey header. It is read when the request is
            // built, so changing DbKey between calls redirects the next call without rebuilding
            // anything.
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);
            // The GET is synchronous and blocks the calling thread until a response or a transport
            // failure. No per-request timeout is set here, so the client's own timeout applies.
            IRestResponse response = client.Get(request);
            List<ModTransaction> Trns = new List<ModTransaction>();
            // Only status 200 counts as success. Any other code, including other 2xx codes such as
            // 201 or 204, goes to the throw.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The pre-built empty list is replaced by the deserialized one. A body that is the
                // JSON literal null makes this method return null, not an empty list. A body that
                // is not a JSON array of the expected shape makes Newtonsoft throw instead of
                // returning.
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModTransaction>>(response.Content);
            }
            else
            {
                // The message is the client's ErrorMessage, which describes transport-level
                // failures. The status code and the response body are not carried into the
                // exception, so a catching caller sees no server text.
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Requests the HSN-wise purchase summary for a date range, with the same DbKey, date and
        /// Mode headers as the outward supply call. It returns ModHSN rows.
        /// </summary>
        public static List<ModHSN> LoadReportHSNPurchase(int FromDate, int ToDate)
        {
            RestRequest request = new RestRequest("Report/HSNPurchase");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);
            List<ModHSN> Trns = new List<ModHSN>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModHSN>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Requests the HSN-wise sale summary. It differs from the purchase call only in the
        /// resource path, so both share the same headers and the same ModHSN result shape.
        /// </summary>
        public static List<ModHSN> LoadReportHSNSale(int FromDate, int ToDate)
        {
            RestRequest request = new RestRequest("Report/HSNSale");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);
            List<ModHSN> Trns = new List<ModHSN>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModHSN>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Fetches a whole ledger list from a report the caller names, with no date range. Whatever
        /// report is named, the body is parsed as ModLedger objects, so the named report must
        /// return that shape or deserialization fails.
        /// </summary>
        public static List<ModLedger> LoadReportAddressBook(string name)
        {
            // The name is concatenated after "Report/" without encoding. Passing "X" requests
            // "Report/X", a name containing "/" adds further path segments, and a null name leaves
            // the path as "Report/".
            RestRequest request = new RestRequest("Report/" +name);
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);
            List<ModLedger> Trns = new List<ModLedger>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModLedger>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Requests the dispatch report for a date range. Unlike most calls here it sends no Mode
        /// header, only DbKey and the two dates.
        /// </summary>
        public static List<ModItemTransaction> LoadDispatchReport(int FromDate, int ToDate)
        {
            RestRequest request = new RestRequest("Report/Dispatch");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            IRestResponse response = client.Get(request);
            List<ModItemTransaction> Trns = new List<ModItemTransaction>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModItemTransaction>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Requests a ledger report that pairs two ledgers, sent as LedgerId and LedgerId2, over a
        /// date range. Mode is taken from the argument, not from Utility.Mode, so the caller
        /// decides it per call.
        /// </summary>
        public static List<ModReportAccount> LoadReportCrissCrossLedger(string Id,string Id2 ,int FromDate, int ToDate,string Mode)
        {
            RestRequest request = new RestRequest("Report/CrissCrossLedger");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", Id);
            request.AddHeader("LedgerId2", Id2);
            request.AddHeader("Mode", Mode);
            IRestResponse response = client.Get(request);
            List<ModReportAccount> Trns = new List<ModReportAccount>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Requests the opening trial report with no dates or ledger filter. Mode comes from the
        /// argument rather than Utility.Mode.
        /// </summary>
        public static List<ModReportAccount> LoadReportOpeningTrial(string Mode)
        {
            RestRequest request = new RestRequest("Report/OpeningTrial");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("Mode", Mode);
            IRestResponse response = client.Get(request);
            List<ModReportAccount> Trns = new List<ModReportAccount>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Requests the payment collector outstanding report for one ledger and a date range. Mode
        /// comes from Utility.Mode.
        /// </summary>
        public static List<ModReportAccount> LoadReportPaymentCollectorOutstanding(string LedgerId, int FromDate, int ToDate)
        {
            RestRequest request = new RestRequest("Report/PaymentCollectorOutstanding");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", LedgerId);
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);

            List<ModReportAccount> Trns = new List<ModReportAccount>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Lets the caller pick the report by name and sends only DbKey and the date range, with no
        /// Mode header. The body must be a JSON array of ModItemTransaction whatever report is
        /// named.
        /// </summary>
        public static List<ModItemTransaction> LoadReportSale(int FromDate, int ToDate, string reportName)
        {
            // Concatenated like the address book path: passing "X" requests "Report/X".
            RestRequest request = new RestRequest("Report/" + reportName);
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            IRestResponse response = client.Get(request);

            List<ModItemTransaction> Trns = new List<ModItemTransaction>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModItemTransaction>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Requests a caller-named item report narrowed by item, three item groups, variant, ledger
        /// and a date type, plus the date range. No Mode header is sent.
        /// </summary>
        public static List<ModItemTransaction> LoadReportFilter(int FromDate, int ToDate, string reportName, string ItemId, string ItemGroupId, string ItemGroup2Id, string ItemGroup3Id, string Variant, string LedgerId, string DateType)
        {
            RestRequest request = new RestRequest("Report/" + reportName);
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            // Every filter header is added unconditionally, one per argument. The method drops no
            // empty values, so the server receives exactly the strings the caller passes.
            request.AddHeader("ItemId", ItemId);
            request.AddHeader("ItemGroupId", ItemGroupId);
            request.AddHeader("ItemGroup2Id", ItemGroup2Id);
            request.AddHeader("ItemGroup3Id", ItemGroup3Id);
            request.AddHeader("Variant", Variant);
            request.AddHeader("LedgerId", LedgerId);
            request.AddHeader("DateType", DateType);
            IRestResponse response = client.Get(request);

            List<ModItemTransaction> Trns = new List<ModItemTransaction>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModItemTransaction>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Requests the GST register for a ledger and date range, narrowed by voucher type,
        /// registration status, state, tax status and tax slab. Several header names differ from
        /// the parameter names: Id goes out as LedgerId, vtype as VType and State as VState.
        /// </summary>
        public static List<ModItemTransaction> LoadGSTRegister(string Id, int FromDate, int ToDate,string vtype,string regStatus,string State,string TaxStatus,string TaxSlab)
        {
            // The resource path contains a space, which is percent-encoded as %20 when the request
            // URL is built.
            RestRequest request = new RestRequest("Report/GST Register");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", Id);
            request.AddHeader("VType", vtype);
            request.AddHeader("RegStatus", regStatus);
            request.AddHeader("VState", State);
            request.AddHeader("TaxStatus", TaxStatus);
            request.AddHeader("TaxSlab", TaxSlab);
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);

            List<ModItemTransaction> Trns = new List<ModItemTransaction>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModItemTransaction>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Despite its name, this method calls the DOReport resource, narrowed by Mill and Branch
        /// headers over a date range. It sends no Mode header.
        /// </summary>
        public static List<ModItemTransaction> LoadReportPurchase(int FromDate, int ToDate, string Mill,string Branch)
        {
            RestRequest request = new RestRequest("Report/DOReport");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mill", Mill);
            request.AddHeader("Branch", Branch);
            IRestResponse response = client.Get(request);

            List<ModItemTransaction> Trns = new List<ModItemTransaction>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModItemTransaction>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Fetches pending purchase orders from a resource outside the Report/ prefix, with no date
        /// or Mode headers. The optional NDbKey lets a caller target another key for this one call
        /// without changing the class-wide DbKey.
        /// </summary>
        public static List<Order1> LoadPurchaseOrderPending(string NDbKey = "")
        {
            RestRequest request = new RestRequest("PendingPurchaseOrder");
            request.RequestFormat = RestSharp.DataFormat.Json;
            // Only null or "" falls back to the class-wide DbKey. Any other value, including a
            // string of spaces such as "  ", is sent as the DbKey header unchanged.
            if (string.IsNullOrEmpty(NDbKey))
            {
                request.AddHeader("DbKey", DbKey);
            }
            else
            {
                request.AddHeader("DbKey", NDbKey);
            }
            IRestResponse response = client.Get(request);

            List<Order1> Order1s = new List<Order1>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Order1s = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Order1>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Order1s;
        }

        /// <summary>
        /// Requests outstanding entries for one ledger over a date range. OnlyPending defaults to
        /// "Y" and is sent verbatim, so any other string the caller passes reaches the server
        /// unchanged.
        /// </summary>
        public static List<ModAdjustment> LoadOutstanding(string Id,int FromDate,int ToDate, string OnlyPending ="Y")
        {
            RestRequest request = new RestRequest("Report/Outstanding");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", Id);
            request.AddHeader("OnlyPending", OnlyPending);
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);
            List<ModAdjustment> Adjs = new List<ModAdjustment>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Adjs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModAdjustment>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Adjs;
        }

        /// <summary>
        /// Same as the single-ledger outstanding call, but adds a CrissCrossLedger header naming a
        /// second ledger. Both ledger values and OnlyPending are sent as given.
        /// </summary>
        public static List<ModAdjustment> LoadCrissCrossOutstanding(string Id,string CrissCrossLedger, int FromDate, int ToDate, string OnlyPending = "Y")
        {
            RestRequest request = new RestRequest("Report/CrissCrossOutstanding");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", Id);
            request.AddHeader("CrissCrossLedger", CrissCrossLedger);
            request.AddHeader("OnlyPending", OnlyPending);
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);
            List<ModAdjustment> Adjs = new List<ModAdjustment>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Adjs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModAdjustment>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Adjs;
        }

        /// <summary>
        /// Requests outstanding entries grouped across ledgers for a date range, with no ledger
        /// filter.
        /// </summary>
        public static List<ModAdjustment> LoadGroupOutstanding(int FromDate, int ToDate)
        {
            RestRequest request = new RestRequest("Report/GroupOutstanding");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);
            List<ModAdjustment> Adjs = new List<ModAdjustment>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Adjs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModAdjustment>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Adjs;
        }

        /// <summary>
        /// Requests the detail rows behind one outstanding entry, identified by LedgerId, Remark
        /// and ReffNo, with no date range. The three values are sent as given, so they must match
        /// what the server stored for the entry.
        /// </summary>
        public static List<ModAdjustment> LoadDetailOutstanding(string LedgerId, string Remark, string ReffNo)
        {
            RestRequest request = new RestRequest("Report/DetailOutstanding");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("LedgerId", LedgerId);
            request.AddHeader("Remark", Remark);
            request.AddHeader("ReffNo", ReffNo);
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);
            List<ModAdjustment> Adjs = new List<ModAdjustment>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Adjs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModAdjustment>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Adjs;
        }

        /// <summary>
        /// Requests supplier bill due rows for one ledger and a date range. The result is parsed as
        /// ModBillDue, and Mode is taken from the argument rather than Utility.Mode.
        /// </summary>
        public static List<ModBillDue> LoadSupplierBillDue(string Id, int FromDate, int ToDate,string Mode)
        {
            RestRequest request = new RestRequest("Report/SupplierBillDue");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", Id);
            request.AddHeader("Mode", Mode);
            IRestResponse response = client.Get(request);
            List<ModBillDue> Adjs = new List<ModBillDue>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Adjs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModBillDue>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Adjs;
        }

        /// <summary>
        /// Requests the interest calculation for one ledger. The parameter order puts the dates
        /// first, then the ledger, then AsonDate, days and rate. AsonDate is an int sent as digits
        /// like the other dates.
        /// </summary>
        public static List<ModReportAccount> LoadFirmInterest(int FromDate, int ToDate, string Id, int AsonDate, decimal days, decimal rate)
        {
            RestRequest request = new RestRequest("Report/InterestCal");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("AsonDate", AsonDate.ToString());
            // decimal.ToString() uses the current culture and keeps the value's scale. So 12.50m
            // becomes "12.50", not "12.5", and 18.5m becomes "18,5" under a culture whose decimal
            // separator is a comma.
            request.AddHeader("Days", days.ToString());
            request.AddHeader("Rate", rate.ToString());
            request.AddHeader("LedgerId", Id);
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);
            List<ModReportAccount> Accs = new List<ModReportAccount>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Accs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Accs;
        }

        /// <summary>
        /// Requests the mutual sale register between two ledgers for a series and a date range,
        /// parsed as SupplyRegister rows. No Mode header is sent.
        /// </summary>
        public static List<SupplyRegister> LoadReportMutualSale(string LedgerId, string LedgerId2, string Series, int FromDate, int ToDate)
        {
            RestRequest request = new RestRequest("Report/MutualSale");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("LedgerId", LedgerId);
            request.AddHeader("LedgerId2", LedgerId2);
            request.AddHeader("Series", Series);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            // A timeout of -1 removes the time limit for this request. A slow report therefore
            // blocks the calling thread until the server answers or the connection fails.
            request.Timeout = -1;
            IRestResponse response = client.Get(request);
            List<SupplyRegister> Supplies = new List<SupplyRegister>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Supplies = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SupplyRegister>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Supplies;
        }



        /// <summary>
        /// Requests audit trail entries for a date range, with only DbKey and the dates, and the
        /// same unlimited timeout as the mutual sale call.
        /// </summary>
        public static List<AuditTrail> LoadReportAuditTrail(int FromDate, int ToDate)
        {
            RestRequest request = new RestRequest("Report/AuditTrail");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.Timeout = -1;
            IRestResponse response = client.Get(request);
            List<AuditTrail> Trails = new List<AuditTrail>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trails = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AuditTrail>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trails;
        }

        /// <summary>
        /// Requests the stock issue report for a date range, with Mode from Utility.Mode. Like the
        /// audit trail call, it sets no time limit on the request.
        /// </summary>
        public static List<ModStockIssueReport> LoadReportStockIssueReport(int FromDate, int ToDate)
        {
            RestRequest request = new RestRequest("Report/StockIssueReport");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Utility.Mode);
            request.Timeout = -1;
            IRestResponse response = client.Get(request);
            List<ModStockIssueReport> Issues = new List<ModStockIssueReport>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Issues = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModStockIssueReport>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Issues;
        }

        /// <summary>
        /// Requests the agent report for one ledger over a date range, parsed as ModAgent rows,
        /// with Mode from Utility.Mode.
        /// </summary>
        public static List<ModAgent> LoadReportAgent(string LedgerId, int FromDate, int ToDate)
        {
            RestRequest request = new RestRequest("Report/AgentReport");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("LedgerId", LedgerId);
            request.AddHeader("Mode", Utility.Mode);
            IRestResponse response = client.Get(request);
            List<ModAgent> Agents = new List<ModAgent>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Agents = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModAgent>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Agents;
        }

        /// <summary>
        /// Requests outstanding rows for a salesman, narrowed by two item groups, department, rates
        /// and party over a date range. This is the only method here that turns a JSON null body
        /// into an empty list, so its callers never receive null on success.
        /// </summary>
        public static List<History> LoadReportSalesManOutstanding(string SalesManId, string ItemGroup1, string ItemGroup2, int FromDate, int ToDate,string Department,string Rates, string Party)
        {
            RestRequest request = new RestRequest("Report/SalesManOutstanding");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("FromDate", FromDate.ToString());
            // Calling ToString() on a string returns the same string. A null SalesManId therefore
            // throws NullReferenceException here, before any request is sent.
            request.AddHeader("SalesManId", SalesManId.ToString());
            request.AddHeader("Mode", Utility.Mode);
            // The item group arguments go out under the shorter header names Group1 and Group2.
            request.AddHeader("Group1", ItemGroup1);
            request.AddHeader("Group2", ItemGroup2);
            request.AddHeader("Department", Department);
            request.AddHeader("Rates", Rates);
            request.AddHeader("Party", Party);
            IRestResponse response = client.Get(request);
            List<History> Outstandings = new List<History>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Outstandings = Newtonsoft.Json.JsonConvert.DeserializeObject<List<History>>(response.Content);
                // DeserializeObject yields null when the body is the JSON literal null. This check
                // replaces that null with a fresh empty list.
                if (Outstandings == null)
                {
                    Outstandings = new List<History>();
                }
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Outstandings;
        }

        /// <summary>
        /// Requests the moved accounts summary for a date range. Mode defaults to "Business" when
        /// omitted, so this call does not follow Utility.Mode unless the caller passes it
        /// explicitly.
        /// </summary>
        public static List<ModReportAccount> LoadReportMovedAccount(int FromDate, int ToDate,string Mode = "Business")
        {
            RestRequest request = new RestRequest("Report/MovedAccSummary");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Mode", Mode);
            IRestResponse response = client.Get(request);
            List<ModReportAccount> Trns = new List<ModReportAccount>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Trns = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModReportAccount>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Trns;
        }

        /// <summary>
        /// Requests a stock summary narrowed by four item groups, a variant and a godown over a
        /// date range. Mode defaults to "Business" like the moved accounts call, and each filter is
        /// sent as its own header whatever its value.
        /// </summary>
        public static List<ModReportStockSummary> LoadReportBarStockSummary(string ItemGroup1, string ItemGroup2, string ItemGroup3, string ItemGroup4, string Variant, int FromDate, int ToDate, string Godown,string Mode = "Business")
        {
            RestRequest request = new RestRequest("Report/BarStockSummary");
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddHeader("DbKey", DbKey);
            request.AddHeader("FromDate", FromDate.ToString());
            request.AddHeader("ToDate", ToDate.ToString());
            request.AddHeader("Group1", ItemGroup1);
            request.AddHeader("Group2", ItemGroup2);
            request.AddHeader("Group3", ItemGroup3);
            request.AddHeader("Group4", ItemGroup4);
            request.AddHeader("Variant", Variant);
            request.AddHeader("Mode", Mode);
            request.AddHeader("Godown", Godown);
            IRestResponse response = client.Get(request);
            List<ModReportStockSummary> Stocks = new List<ModReportStockSummary>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stocks = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ModReportStockSummary>>(response.Content);
            }
            else
            {
                throw new Exception(response.ErrorMessage);
            }

            return Stocks;
        }
    }
}
