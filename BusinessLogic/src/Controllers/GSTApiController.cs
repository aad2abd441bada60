/*
 * Exposes one Web API GET action that turns an operation keyword into calls to GST e-invoice and
 * e-way bill services. Sandbox or production is chosen by the name in the first Businesses row.
 * Each operation opens its own SQL connection from the string Utility provides for the request,
 * reads vouchers, ledgers, branches and ControlRooms settings with Dapper, sends a RestSharp
 * request and writes returned numbers, raw JSON or tokens back into Vouchers or Branches. The
 * token operations must run first, because the IRN, e-way bill and lookup calls read the auth JSON
 * they store on the first branch. FillObject, FillObjectold and FillObjectEway turn a loaded
 * voucher into payload objects, and the JSON operations return these payloads without contacting a
 * service.
 */
using BusinessLogic.Models;
using BusinessLogic.ViewModels;
using Dapper;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    /// <summary>
    /// Allows cross-origin calls from any origin, with any header and any method, so browser
    /// clients on other hosts can send the VoucherId and EwayBill headers that this action reads.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class GSTApiController : ApiController
    {
        /// <summary>
        /// Each base address is read from appSettings every time it is used, not cached in a field.
        /// A missing key falls back to the built-in default. The paths below are joined to these
        /// values by plain string concatenation, so a configured address must end with a slash for
        /// the resulting URL to be well formed.
        /// </summary>
        private static string GspSandboxUrl => System.Configuration.ConfigurationManager.AppSettings["GspSandboxUrl"] ?? "http://gstsandbox.charteredinfo.com/";
        /// <summary>
        /// GspSandboxUrl and GspUrl are the hosts for every token, IRN, e-way bill and lookup call.
        /// The choice between them depends only on whether the first Businesses row is named
        /// exactly "SANDBOX".
        /// </summary>
        private static string GspUrl => System.Configuration.ConfigurationManager.AppSettings["GspUrl"] ?? "https://einvapi.charteredinfo.com/";
        /// <summary>
        /// The NIC pair is read only by NICHealth. No other method in this class uses these two
        /// addresses.
        /// </summary>
        private static string NicSandboxUrl => System.Configuration.ConfigurationManager.AppSettings["NicSandboxUrl"] ?? "https://einv-apisandbox.nic.in/";
        private static string NicUrl => System.Configuration.ConfigurationManager.AppSettings["NicUrl"] ?? "https://api.einvoice1.gst.gov.in/";
        /// <summary>
        /// Dispatches on id after ToUpper, so "generateirn" and "GenerateIRN" both reach
        /// GenerateIRN. Every branch produces a string that is sent back with status 200, and this
        /// includes validation texts such as "Please Generate E-Invoice Token". Only a thrown
        /// exception becomes a 400. An unrecognised id returns 200 with an empty string. A null id
        /// throws at the first ToUpper call, and the catch turns that into a 400 as well.
        /// </summary>
        public HttpResponseMessage GetEInvoice(string id)
        {
            // Header reads inside the branches can throw. GetValues throws when the VoucherId
            // header is absent, and int.Parse throws on a non-numeric EwayBill value. Both cases
            // reach the catch below and come back as 400 responses carrying the exception message.
            try
            {
                string ResultObj = "";
                if (id.ToUpper() == "NICHEALTH")
                {
                    ResultObj = NICHealth();
                }
                else if (id.ToUpper() == "GSPHEALTH")
                {
                    ResultObj = GSPHealth();
                }
                else if (id.ToUpper() == "EINVOICETOKEN")
                {
                    ResultObj = EInvoiceToken();
                }
                else if (id.ToUpper() == "EWAYBILLTOKEN")
                {
                    ResultObj = EWayBillToken();
                }
                else if (id.ToUpper() == "GENERATEIRN")
                {
                    // GENERATEIRN needs a VoucherId header. EwayBill is optional: a missing header
                    // means 0, and any non-zero number makes FillObject attach e-way bill
                    // transport details to the invoice it posts.
                    var headers = Request.Headers;
                    string VoucherId = headers.GetValues("VoucherId").FirstOrDefault();
                    int withEWB = headers.Contains("EwayBill") ? int.Parse(headers.GetValues("EwayBill").FirstOrDefault()) : 0;
                    ResultObj = GenerateIRN(VoucherId, withEWB);
                }
                else if (id.ToUpper() == "IRNJSON")
                {
                    // Reads the headers exactly as GENERATEIRN does, but the resulting payload is
                    // only serialized and returned. Nothing is posted to a service and nothing is
                    // written to the database.
                    var headers = Request.Headers;
                    string VoucherId = headers.GetValues("VoucherId").FirstOrDefault();
                    int withEWB = headers.Contains("EwayBill") ? int.Parse(headers.GetValues("EwayBill").FirstOrDefault()) : 0;
                    ResultObj = IRNJson(VoucherId, withEWB);
                }
                else if (id.ToUpper() == "EWAYJSON")
                {
                    // EWAYJSON runs the e-way bill field checks, then returns either the first
                    // validation message or the EWayBill payload as indented JSON.
                    var headers = Request.Headers;
                    string VoucherId = headers.GetValues("VoucherId").FirstOrDefault();
                    ResultObj = EwayJson(VoucherId);
                }
                else if (id.ToUpper() == "EINVOICEBYIRN")
                {
                    // The value of the header named VoucherId is passed on unchanged as the IRN
                    // that EInvoiceByIrn escapes and appends to its lookup URL.
                    var headers = Request.Headers;
                    string VoucherId = headers.GetValues("VoucherId").FirstOrDefault();
                    ResultObj = EInvoiceByIrn(VoucherId);
                }
                else if (id.ToUpper() == "GENEWAYBILL")
                {
                    // GENEWAYBILL posts a standalone e-way bill. It relies on a token that
                    // EWAYBILLTOKEN has already stored on the first branch.
                    var headers = Request.Headers;
                    string VoucherId = headers.GetValues("VoucherId").FirstOrDefault();
                    ResultObj = GenEWayBill(VoucherId);
                }
                else
                {
                    ResultObj = "";
                }
                // CreateResponse sends the string through content negotiation. A JSON client
                // therefore receives it as a quoted, escaped JSON string, even when the string
                // itself already holds a JSON document such as a service reply.
                var response = Request.CreateResponse(System.Net.HttpStatusCode.OK, ResultObj);
                return response;
            }
            catch (Exception Ex)
            {
                // Only the message text reaches the caller. The exception type and stack trace are
                // not included in the 400 response.
                var response = Request.CreateResponse(System.Net.HttpStatusCode.BadRequest, Ex.Message);
                return response;
            }
        }
        /// <summary>
        /// Validates the voucher, builds an EWayBill with FillObjectEway, posts it, and on success
        /// stores the returned e-way bill number and the raw reply on the voucher. A failed check
        /// returns a plain message instead of throwing, so GetEInvoice sends it with status 200.
        /// The GSTIN, user name and token in the URL come from the first Branches row. The company
        /// GSTIN, city and pincode checks use the voucher's own branch, loaded further down.
        /// </summary>
        private string GenEWayBill(string VoucherId)
        {
            using (System.Data.IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Only the first row of Businesses and of Branches is used. With an empty table
                // FirstOrDefault yields null, and the next member access throws, which reaches the
                // caller as a 400.
                Business[] businessess = conn.Query<Business>("Select * from Businesses").ToArray();
                Business business = businessess.FirstOrDefault();
                Branch[] branches = conn.Query<Branch>("Select * from Branches").ToArray();
                Branch branch = branches.FirstOrDefault();
                string ManualShipTo = "";
                List<ControlRoom> controlRoomList = conn.Query<ControlRoom>("Select * from ControlRooms").ToList();
                // ExecuteScalar returns null when no ControlRooms row has this feature, and
                // ToString then throws. A NULL SelectedValue becomes DBNull, whose ToString is an
                // empty string, so it behaves like any value other than "Yes".
                ManualShipTo = conn.ExecuteScalar("SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Manual ShipTo Required';").ToString();
                // Sets the protocol through the static ServicePointManager, which affects the
                // whole process and not just this request. Every method here that contacts a
                // service repeats this line before it connects.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                RestSharp.RestClient restClient;
                // Parses the JSON that EWayBillToken stored; its authtoken goes into the query
                // string. A branch that never obtained a token holds null here, and deserializing
                // that throws.
                var tokenResult = JsonConvert.DeserializeObject<EWayBillToken>(branch.EWayBillToken);
                // Only a Businesses name of exactly "SANDBOX" (the comparison is case-sensitive)
                // selects the sandbox host. The sandbox and production paths put the version and
                // dec segments in different orders, so each literal is specific to its
                // environment.
                if (business.Name == "SANDBOX")
                {
                    // Every authentication value is concatenated into the client's base URL as
                    // query-string text. The request object itself carries only the JSON body and
                    // the content-type header.
                    restClient = new RestSharp.RestClient(GspSandboxUrl + "ewaybillapi/dec/v1.03/ewayapi?action=GENEWAYBILL&aspid=YOUR_ASP_ID&password=YOUR_ASP_PASSWORD&gstin=" + branch.GstNumber + "&username=" + branch.EWayBillUserName + "&authtoken=" + tokenResult.authtoken);

                }
                else
                {
                    restClient = new RestSharp.RestClient(GspUrl + "v1.03/dec/ewayapi?action=GENEWAYBILL&aspid=YOUR_ASP_ID&password=YOUR_ASP_PASSWORD&gstin=" + branch.GstNumber + "&username=" + branch.EWayBillUserName + "&authtoken=" + tokenResult.authtoken);
                }
                // A Timeout of -1 is handed to the underlying HttpWebRequest, which treats it as
                // no limit. The call therefore waits for as long as the service takes to answer.
                restClient.Timeout = -1;
                RestSharp.RestRequest restRequest = new RestSharp.RestRequest(RestSharp.Method.POST);
                // RequestFormat must be Json before the AddBody call further down, because AddBody
                // serializes the object using the format that is set at that moment.
                restRequest.AddHeader("Content-Type", "application/json; charset=utf-8");
                restRequest.RequestFormat = RestSharp.DataFormat.Json;
                // The voucher must exist. FirstOrDefault returns null for an unknown id, and the
                // next line then throws, which the caller sees as a 400. Metas supply the item
                // list, and Footers are loaded onto the voucher as well.
                Voucher voucher = conn.Query<Voucher>("Select * from Vouchers where Id=@VoucherId", new { VoucherId }).FirstOrDefault();
                voucher.Metas = conn.Query<VoucherMeta>("Select * from VoucherMetas where VoucherId=@VoucherId", new { VoucherId }).ToList();
                voucher.Footers = conn.Query<VoucherFooter>("Select * from VoucherFooters where Voucher_Id=@VoucherId", new { VoucherId }).ToList();
                // BranchNav is the voucher's own branch. It can differ from the first branch,
                // whose GSTIN and token went into the URL above.
                voucher.BranchNav = conn.Query<Branch>("Select * from Branches where Id=@Id", new { Id = voucher.Branch_Id }).FirstOrDefault();
                // The checks run in a fixed order and stop at the first failure, so the caller
                // sees one message at a time: company GSTIN, company city, company pincode, party
                // city, bill-to pincode, and finally transporter or vehicle.
                if (string.IsNullOrEmpty(voucher.BranchNav.GstNumber))
                {
                    return "Please Fill Company GSTIN.";
                }
                if (string.IsNullOrEmpty(voucher.BranchNav.City))
                {
                    return "Please Fill Company City.";
                }
                if (string.IsNullOrEmpty(voucher.BranchNav.PinCode))
                {
                    return "Please Fill Company Pincode.";
                }
                // When manual ship-to is "Yes", a city set on the voucher itself (CashCity) is
                // enough, and only an empty CashCity requires the cash party ledger to have a
                // City_Id. In every other case the ledger referenced by LedgerId2 must have a
                // City_Id.
                if (ManualShipTo == "Yes")
                {
                    if (string.IsNullOrEmpty(voucher.CashCity))
                    {
                        // City_Id is read as a string only to test for emptiness. The LEFT OUTER
                        // JOIN keeps the voucher row, so a missing ledger yields NULL rather than
                        // no row, and either way the check fails.
                        string LedgerCity = conn.ExecuteScalar<string>("SELECT Ledgers.City_Id FROM   Vouchers LEFT OUTER JOIN   Ledgers ON Vouchers.CashPartyId = Ledgers.Id WHERE Vouchers.Id = @VoucherId", new { VoucherId });
                        if (string.IsNullOrEmpty(LedgerCity))
                        {
                            return "Enter City in this voucher.";
                        }
                    }
                }
                else
                {
                    // Without manual ship-to, the ship-to party is the ledger in LedgerId2, and
                    // its City_Id decides this check.
                    string LedgerCity = conn.ExecuteScalar<string>("SELECT Ledgers.City_Id FROM   Vouchers LEFT OUTER JOIN   Ledgers ON Vouchers.LedgerId2 = Ledgers.Id WHERE Vouchers.Id = @VoucherId", new { VoucherId });
                    if (string.IsNullOrEmpty(LedgerCity))
                    {
                        return "Enter City in this voucher.";
                    }
                }
                // The pincode check always uses the ledger in Ledger_Id, whichever ship-to mode is
                // active.
                string LedgerPincode = conn.ExecuteScalar<string>("SELECT Ledgers.Pincode FROM   Vouchers LEFT OUTER JOIN   Ledgers ON Vouchers.Ledger_Id = Ledgers.Id WHERE Vouchers.Id = @VoucherId", new { VoucherId });
                if (string.IsNullOrEmpty(LedgerPincode))
                {
                    return "Enter Party's PINCODE of this voucher.";
                }
                // A voucher without TransporterId must carry a vehicle number. A voucher with a
                // transporter passes if either the vehicle number or that transporter ledger's
                // GSTIN is present. Example: TransporterId is set, the ledger's GSTIN is empty and
                // a vehicle number is filled in, so the check passes.
                if (string.IsNullOrEmpty(voucher.TransporterId))
                {
                    if (string.IsNullOrEmpty(voucher.TransportVehicleNumber))
                    {
                        return "Enter Transporter or Vehicle No. of this voucher.";
                    }
                }
                else
                {
                    string TransportGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM  Vouchers LEFT OUTER JOIN Ledgers ON Vouchers.TransporterId = Ledgers.Id WHERE Vouchers.Id = @VoucherId", new { VoucherId });
                    if (string.IsNullOrEmpty(voucher.TransportVehicleNumber) && string.IsNullOrEmpty(TransportGSTIN))
                    {
                        return "Enter Transporter GSTIN or Vehicle No. of this voucher.";
                    }
                }
                // FillObjectEway works out the transaction type and fills the addresses. AddBody
                // then serializes the result as JSON, because the format was set to Json above.
                EWayBill item = FillObjectEway(conn, voucher, ManualShipTo);
                restRequest.AddBody(item);
                // The request is sent here, and RestSharp returns a response object instead of
                // throwing on an HTTP error status. The tests below inspect only the body text.
                var response = restClient.Post(restRequest);
                EwayResult resp = new EwayResult();
                var content = response.Content;
                // Any body that contains the text "message" anywhere is treated as an error reply.
                // It is returned unchanged with status 200, and the voucher is not touched.
                if (response.Content.Contains("message"))
                {
                    return response.Content;
                }
                // A success body is a JSON string literal whose value is itself JSON, so it is
                // decoded twice: first to the inner text, then into EwayResult.
                var m = JsonConvert.DeserializeObject<string>(content);
                resp = JsonConvert.DeserializeObject<EwayResult>(m);
                // On success, the number from the decoded reply and the raw outer body (not the
                // decoded inner JSON) are written to the voucher row. That raw body is then
                // returned. A null EwayResult leads to the throw below, which carries the body
                // text.
                if (resp != null)
                {
                    voucher.EwayBill = resp.ewayBillNo.ToString();
                    voucher.EWayBillJson = content;
                    string stQuery = "update Vouchers set EwayBill=@EwayBill, EWayBillJson=@EWayBillJson Where Id=@VoucherId";
                    conn.Execute(stQuery, new { voucher.EwayBill, voucher.EWayBillJson, VoucherId });
                    return content;
                }
                else
                {
                    throw new Exception(response.Content);
                }
            }
        }
        /// <summary>
        /// Requests a fresh e-way bill token on every call; there is no reuse of a stored one. The
        /// full JSON reply is saved on the first branch, where GenEWayBill later reads its
        /// authtoken. The GSTIN, user name and e-way bill password come from that same first
        /// branch.
        /// </summary>
        private string EWayBillToken()
        {
            using (System.Data.IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Business[] businessess = conn.Query<Business>("Select * from Businesses").ToArray();
                Business business = businessess.FirstOrDefault();
                Branch[] branches = conn.Query<Branch>("Select * from Branches").ToArray();
                Branch branch = branches.FirstOrDefault();
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                RestSharp.RestClient restClient;
                if (business.Name == "SANDBOX")
                {
                    restClient = new RestSharp.RestClient(GspSandboxUrl + "ewaybillapi/dec/v1.03/auth");
                }
                else
                {
                    restClient = new RestSharp.RestClient(GspUrl + "v1.03/dec/auth");
                }
                restClient.Timeout = -1;
                // RestSharp sends the GetOrPost parameters of a GET request as query-string
                // entries, so the action, ASP credentials, GSTIN, user name and password all
                // travel in the URL.
                RestSharp.RestRequest restRequest = new RestSharp.RestRequest(RestSharp.Method.GET);
                restRequest.AddParameter("action", "ACCESSTOKEN");
                restRequest.AddParameter("aspid", "YOUR_ASP_ID");
                restRequest.AddParameter("password", "YOUR_ASP_PASSWORD");
                restRequest.AddParameter("gstin", branch.GstNumber);
                restRequest.AddParameter("username", branch.EWayBillUserName);
                restRequest.AddParameter("ewbpwd", branch.EWayBillPassword);
                var response = restClient.Execute(restRequest);
                // Only HTTP 200 counts as success. The body is stored exactly as received, without
                // inspecting its content.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    branch.EWayBillToken = response.Content;
                    // Dapper takes @EWayBillToken and @Id from the branch object's matching
                    // properties, so only the first branch's row is updated.
                    var stQuery = "update Branches set  EWayBillToken=@EWayBillToken ";
                    stQuery += " WHERE Id = @Id ";
                    conn.Execute(stQuery, branch);
                    return response.Content;
                }
                else
                {
                    // ErrorMessage is RestSharp's transport-level error text rather than anything
                    // read from the response body.
                    throw new Exception(response.ErrorMessage);
                }
            }
        }
        /// <summary>
        /// Builds the same EInvoice payload that GenerateIRN would post and returns it as indented
        /// JSON. It does not check the token or contact the service. Footers are not loaded, and
        /// FillObject does not read them.
        /// </summary>
        private string IRNJson(string VoucherId, int withEWB)
        {
            using (System.Data.IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The "No" initialiser is always replaced by the ControlRooms query on the next
                // lines, unless that query throws.
                string ManualShipTo = "No";
                List<ControlRoom> controlRoomList = conn.Query<ControlRoom>("Select * from ControlRooms").ToList();
                ManualShipTo = conn.ExecuteScalar("SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Manual ShipTo Required';").ToString();
                Voucher voucher = conn.Query<Voucher>("Select * from Vouchers where Id=@VoucherId", new { VoucherId }).FirstOrDefault();
                voucher.Metas = conn.Query<VoucherMeta>("Select * from VoucherMetas where VoucherId=@VoucherId", new { VoucherId }).ToList();
                // withEWB comes straight from the EwayBill header, so the preview includes EwbDtls
                // exactly when a real GENERATEIRN call with the same headers would.
                var invoice = FillObject(conn, voucher, ManualShipTo, withEWB);
                string IRNObj = JsonConvert.SerializeObject(invoice, Newtonsoft.Json.Formatting.Indented);
                return IRNObj;
            }
        }
        /// <summary>
        /// Runs the same validation sequence as GenEWayBill, then returns the FillObjectEway
        /// payload as indented JSON. It posts nothing and needs no token. The party city and
        /// pincode lookups here use Ledgers RIGHT OUTER JOIN Vouchers filtered on voucher.Id, which
        /// returns the same single row as the LEFT JOIN form used in GenEWayBill.
        /// </summary>
        private string EwayJson(string VoucherId)
        {
            using (System.Data.IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                // The voucher is loaded before the ControlRooms lookup here. The order has no
                // effect, because every step only reads over the same connection.
                Voucher voucher = conn.Query<Voucher>("Select * from Vouchers where Id=@VoucherId", new { VoucherId }).FirstOrDefault();
                voucher.Metas = conn.Query<VoucherMeta>("Select * from VoucherMetas where VoucherId=@VoucherId", new { VoucherId }).ToList();
                voucher.Footers = conn.Query<VoucherFooter>("Select * from VoucherFooters where Voucher_Id=@VoucherId", new { VoucherId }).ToList();
                string ManualShipTo = "";
                List<ControlRoom> controlRoomList = conn.Query<ControlRoom>("Select * from ControlRooms").ToList();
                ManualShipTo = conn.ExecuteScalar("SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Manual ShipTo Required';").ToString();
                voucher.BranchNav = conn.Query<Branch>("Select * from Branches where Id=@Id", new { Id = voucher.Branch_Id }).FirstOrDefault();
                // Validation failures are returned as the method result rather than thrown. The
                // caller therefore gets plain text with status 200 where it would otherwise get
                // JSON.
                if (string.IsNullOrEmpty(voucher.BranchNav.GstNumber))
                {
                    return "Please Fill Company GSTIN.";
                }
                if (string.IsNullOrEmpty(voucher.BranchNav.City))
                {
                    return "Please Fill Company City.";
                }
                if (string.IsNullOrEmpty(voucher.BranchNav.PinCode))
                {
                    return "Please Fill Company Pincode.";
                }
                if (ManualShipTo == "Yes")
                {
                    if (string.IsNullOrEmpty(voucher.CashCity))
                    {
                        // Uses the cash party ledger's City_Id only when the voucher's own
                        // CashCity is empty, the same rule as in GenEWayBill.
                        string LedgerCity = conn.ExecuteScalar<string>("SELECT  Ledgers.City_Id FROM  Ledgers RIGHT OUTER JOIN   Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                        if (string.IsNullOrEmpty(LedgerCity))
                        {
                            return "Enter City in this voucher.";
                        }
                    }
                }
                else
                {
                    string LedgerCity = conn.ExecuteScalar<string>("SELECT  Ledgers.City_Id FROM  Ledgers RIGHT OUTER JOIN   Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                    if (string.IsNullOrEmpty(LedgerCity))
                    {
                        return "Enter City in this voucher.";
                    }
                }
                // As in GenEWayBill, the party pincode is taken from the ledger in Ledger_Id, not
                // from the ship-to party.
                string LedgerPincode = conn.ExecuteScalar<string>("SELECT  Ledgers.Pincode FROM  Ledgers RIGHT OUTER JOIN   Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                if (string.IsNullOrEmpty(LedgerPincode))
                {
                    return "Enter Party's PINCODE of this voucher.";
                }
                if (string.IsNullOrEmpty(voucher.TransporterId))
                {
                    if (string.IsNullOrEmpty(voucher.TransportVehicleNumber))
                    {
                        return "Enter Transporter or Vehicle No. of this voucher.";
                    }
                }
                else
                {
                    // This query binds the VoucherId string from the header, while the other
                    // lookups in this method bind voucher.Id from the loaded row. Both identify
                    // the same voucher.
                    String TransportGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM  Vouchers LEFT OUTER JOIN Ledgers ON Vouchers.TransporterId = Ledgers.Id WHERE Vouchers.Id = @VoucherId", new { VoucherId });
                    if (string.IsNullOrEmpty(voucher.TransportVehicleNumber) && string.IsNullOrEmpty(TransportGSTIN))
                    {
                        return "Enter Transporter GSTIN or Vehicle No. of this voucher.";
                    }
                }
                // The EWayBill created on this line is replaced by the one that FillObjectEway
                // returns.
                EWayBill itemObj = new EWayBill();
                itemObj = FillObjectEway(conn, voucher, ManualShipTo);
                string EWayBillObj = JsonConvert.SerializeObject(itemObj, Newtonsoft.Json.Formatting.Indented);
                return EWayBillObj;
            }
        }
        /// <summary>
        /// Pings the heartbeat path under the NIC base address without sending any credentials, and
        /// returns the body on HTTP 200. The database is read only to choose between sandbox and
        /// production from the first Businesses row.
        /// </summary>
        private string NICHealth()
        {
            using (System.Data.IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Business[] businessess = conn.Query<Business>("Select * from Businesses").ToArray();
                Business business = businessess.FirstOrDefault();
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                RestSharp.RestClient objRestClient;
                if (business.Name == "SANDBOX")
                {
                    objRestClient = new RestSharp.RestClient(NicSandboxUrl + "eivital/api/heartbeat/ping");
                }
                else
                {
                    objRestClient = new RestSharp.RestClient(NicUrl + "eivital/api/heartbeat/ping");
                }
                // No time limit applies, so a service that does not answer keeps this request
                // waiting.
                objRestClient.Timeout = -1;
                RestSharp.RestRequest objRestRequest = new RestSharp.RestRequest(RestSharp.Method.GET);
                RestSharp.IRestResponse objIRestResponse = objRestClient.Execute(objRestRequest);
                if (objIRestResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return objIRestResponse.Content;
                }
                else
                {
                    throw new Exception(objIRestResponse.ErrorMessage);
                }
            }
        }
        /// <summary>
        /// Pings the heartbeat endpoint under the GSP base address, sending the ASP credentials and
        /// the first branch's GSTIN as query parameters. The sandbox path starts with eivital and
        /// the production path with eiewb, so the two environments are checked on different paths.
        /// </summary>
        private string GSPHealth()
        {
            using (System.Data.IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Business[] businessess = conn.Query<Business>("Select * from Businesses").ToArray();
                Business business = businessess.FirstOrDefault();
                Branch[] branches = conn.Query<Branch>("Select * from Branches").ToArray();
                Branch branch = branches.FirstOrDefault();
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                RestSharp.RestClient objRestClient;
                if (business.Name == "SANDBOX")
                {
                    objRestClient = new RestSharp.RestClient(GspSandboxUrl + "eivital/api/heartbeat/ping");
                }
                else
                {
                    objRestClient = new RestSharp.RestClient(GspUrl + "eiewb/api/heartbeat/ping");
                }
                objRestClient.Timeout = -1;
                RestSharp.RestRequest objRestRequest = new RestSharp.RestRequest(RestSharp.Method.GET);
                objRestRequest.AddParameter("aspid", "YOUR_ASP_ID");
                objRestRequest.AddParameter("password", "YOUR_ASP_PASSWORD");
                objRestRequest.AddParameter("Gstin", branch.GstNumber);
                RestSharp.IRestResponse objIRestResponse = objRestClient.Execute(objRestRequest);
                if (objIRestResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return objIRestResponse.Content;
                }
                else
                {
                    throw new Exception(objIRestResponse.ErrorMessage);
                }
            }
        }
        /// <summary>
        /// Returns the stored token JSON while its TokenExpiry is still later than the server
        /// clock. Only otherwise does it ask the service for a new token, which then replaces the
        /// stored JSON on the first branch. GenerateIRN and EInvoiceByIrn read AuthToken from that
        /// stored JSON, so they depend on this call having succeeded earlier.
        /// </summary>
        private string EInvoiceToken()
        {
            using (System.Data.IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Business[] businessess = conn.Query<Business>("Select * from Businesses").ToArray();
                Business business = businessess.FirstOrDefault();
                Branch[] branches = conn.Query<Branch>("Select * from Branches").ToArray();
                Branch branch = branches.FirstOrDefault();
                // A blank stored value skips the reuse check and goes straight to the service. A
                // stored value that is not valid token JSON throws here instead of triggering a
                // fresh request.
                if (!(string.IsNullOrWhiteSpace(branch.EInvoiceToken)))
                {
                    var tokenResult = JsonConvert.DeserializeObject<EInvoiceToken>(branch.EInvoiceToken);
                    // Example: with TokenExpiry at 14:00 and DateTime.Now at 13:59, the cached
                    // JSON is returned; at 14:00 or later a new token is requested. DateTime
                    // comparison ignores Kind, so the stored value is compared with local server
                    // time as it is.
                    if (tokenResult.Data.TokenExpiry > DateTime.Now)
                    {
                        return branch.EInvoiceToken;
                    }
                }
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                RestSharp.RestClient objRestClient;
                if (business.Name == "SANDBOX")
                {
                    objRestClient = new RestSharp.RestClient(GspSandboxUrl + "eivital/dec/v1.04/auth");
                }
                else
                {
                    objRestClient = new RestSharp.RestClient(GspUrl + "eivital/dec/v1.04/auth");
                }
                objRestClient.Timeout = -1;
                RestSharp.RestRequest objRestRequest = new RestSharp.RestRequest(RestSharp.Method.GET);
                objRestRequest.AddParameter("aspid", "YOUR_ASP_ID");
                objRestRequest.AddParameter("password", "YOUR_ASP_PASSWORD");
                objRestRequest.AddParameter("Gstin", branch.GstNumber);
                // Unlike the e-way bill token request, these parameter names are user_name and
                // eInvPwd, and the credentials are the branch's e-invoice fields.
                objRestRequest.AddParameter("user_name", branch.EInvoiceUserName);
                objRestRequest.AddParameter("eInvPwd", branch.EInvoicePassword);
                RestSharp.IRestResponse objIRestResponse = objRestClient.Execute(objRestRequest);
                if (objIRestResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The whole body, including its Data wrapper, is stored. Later callers
                    // deserialize this into EInvoiceToken and read Data.AuthToken and
                    // Data.TokenExpiry.
                    branch.EInvoiceToken = objIRestResponse.Content;
                    var stQuery = "update Branches set  EInvoiceToken=@EInvoiceToken ";
                    stQuery += " WHERE Id = @Id ";
                    conn.Execute(stQuery, branch);
                    return objIRestResponse.Content;
                }
                else
                {
                    throw new Exception(objIRestResponse.ErrorMessage);
                }
            }
        }
        /// <summary>
        /// Posts the voucher as an e-invoice. On success it records the IRN, acknowledgement number
        /// and date, the raw reply and any e-way bill number on the voucher, and writes the QR
        /// image to disk. It never refreshes the token itself: a missing or expired token returns a
        /// message, so EINVOICETOKEN has to be called first. withEWB decides whether e-way bill
        /// details are included in the payload.
        /// </summary>
        private string GenerateIRN(string VoucherId, int withEWB)
        {
            using (System.Data.IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                string ManualShipTo = "No";
                List<ControlRoom> controlRoomList = conn.Query<ControlRoom>("Select * from ControlRooms").ToList();
                ManualShipTo = conn.ExecuteScalar("SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Manual ShipTo Required';").ToString();
                Business[] businessess = conn.Query<Business>("Select * from Businesses").ToArray();
                Business business = businessess.FirstOrDefault();
                Branch[] branches = conn.Query<Branch>("Select * from Branches").ToArray();
                Branch branch = branches.FirstOrDefault();
                // Only null is tested here. Any non-null stored string, including an empty one,
                // goes on to the expiry check.
                if (branch.EInvoiceToken == null)
                {
                    return "Please Generate E-Invoice Token";
                }
                else if (JsonConvert.DeserializeObject<EInvoiceToken>(branch.EInvoiceToken).Data.TokenExpiry <= DateTime.Now)
                {
                    return "Please Generate E-Invoice Token";
                }
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                RestSharp.RestClient objRestClient;
                if (business.Name == "SANDBOX")
                {
                    // QrCodeSize=250 is part of the base URL's query string. EInvoiceByIrn sends
                    // the same size as a separate parameter.
                    objRestClient = new RestSharp.RestClient(GspSandboxUrl + "eicore/dec/v1.03/Invoice?QrCodeSize=250");
                }
                else
                {
                    objRestClient = new RestSharp.RestClient(GspUrl + "eicore/dec/v1.03/Invoice?QrCodeSize=250");
                }
                RestSharp.RestRequest objRestRequest = new RestSharp.RestRequest(RestSharp.Method.POST);
                // Unlike the e-way bill calls, authentication here travels in HTTP headers.
                // AuthToken is taken from the Data part of the stored token JSON.
                objRestRequest.AddHeader("Gstin", branch.GstNumber);
                objRestRequest.AddHeader("user_name", branch.EInvoiceUserName);
                var authToken = JsonConvert.DeserializeObject<EInvoiceToken>(branch.EInvoiceToken);
                objRestRequest.AddHeader("AuthToken", authToken.Data.AuthToken);
                objRestRequest.AddHeader("aspid", "YOUR_ASP_ID");
                objRestRequest.AddHeader("password", "YOUR_ASP_PASSWORD");
                objRestRequest.AddHeader("Content-Type", "application/json; charset=utf-8");
                // Json must be set before AddBody so that the invoice is serialized as JSON.
                objRestRequest.RequestFormat = RestSharp.DataFormat.Json;
                // The voucher must exist, because the assignments that follow dereference it. An
                // unknown id throws and reaches the caller as a 400.
                Voucher voucher = conn.Query<Voucher>("Select * from Vouchers where Id=@VoucherId", new { VoucherId }).FirstOrDefault();
                voucher.Metas = conn.Query<VoucherMeta>("Select * from VoucherMetas where VoucherId=@VoucherId", new { VoucherId }).ToList();
                voucher.Footers = conn.Query<VoucherFooter>("Select * from VoucherFooters where Voucher_Id=@VoucherId", new { VoucherId }).ToList();
                EInvoice invoice = FillObject(conn, voucher, ManualShipTo, withEWB);
                objRestRequest.AddBody(invoice);
                RestSharp.IRestResponse objIRestResponse = objRestClient.Post(objRestRequest);
                EInvoiceResult invResult = new EInvoiceResult();
                var content = objIRestResponse.Content;
                // The reply is an envelope whose Data holds the result as a JSON string. Data is
                // null when the service rejects the invoice, which sends control to the error
                // branches.
                invResult = JsonConvert.DeserializeObject<EInvoiceResult>(content);
                if (invResult.Data != null)
                {
                    // Data is decoded a second time into RespPlGenIRNDec. The parameter names in
                    // the update match the anonymous object's property names, Irn, AckNo, AckDt,
                    // EinvoiceJson, EwbNo and VoucherId, so Dapper binds them directly.
                    RespPlGenIRNDec objRespPlGenIRNDec = new RespPlGenIRNDec();
                    objRespPlGenIRNDec = JsonConvert.DeserializeObject<RespPlGenIRNDec>(invResult.Data);
                    voucher.Irn = objRespPlGenIRNDec.Irn;
                    voucher.AcknowledgementNumber = objRespPlGenIRNDec.AckNo;
                    voucher.AcknowledgementDate = objRespPlGenIRNDec.AckDt;
                    voucher.EInvoiceJson = content;
                    voucher.EwayBill = objRespPlGenIRNDec.EwbNo;
                    string stQuery = "update Vouchers set Irn=@Irn, AcknowledgementNumber=@AckNo,AcknowledgementDate=@AckDt,EInvoiceJson=@EInvoiceJson,EwayBill=@EwbNo Where Id=@VoucherId";
                    conn.Execute(stQuery, new { objRespPlGenIRNDec.Irn, objRespPlGenIRNDec.AckNo, objRespPlGenIRNDec.AckDt, EInvoiceJson = content, objRespPlGenIRNDec.EwbNo, VoucherId });
                    // QrCodeImage is base64 text. The Bitmap TypeConverter turns the decoded byte
                    // array into an image, which is saved as a PNG named after the acknowledgement
                    // number inside a QR folder relative to the current directory. The voucher row
                    // is updated before this step, so a failure while decoding or saving leaves
                    // the IRN stored even though the caller receives a 400.
                    byte[] bitmapData = Convert.FromBase64String(objRespPlGenIRNDec.QrCodeImage);
                    var imageConverter = TypeDescriptor.GetConverter(typeof(Bitmap));
                    Bitmap bitmap = (Bitmap)imageConverter.ConvertFrom(bitmapData);
                    // CreateDirectory does nothing when the folder already exists, so repeated
                    // calls can write into it without a separate existence check.
                    System.IO.Directory.CreateDirectory("QR");
                    bitmap.Save("QR\\" + objRespPlGenIRNDec.AckNo + ".png");
                    return "E-Invoice Generated";
                }
                else if (invResult.ErrorDetails.ToString().Contains("2150"))
                {
                    var info = invResult.InfoDtls.ToString();
                    List<ErrorDetail> invoiceErrorObj = JsonConvert.DeserializeObject<List<ErrorDetail>>(info);
                    voucher.Irn = invoiceErrorObj.FirstOrDefault().Desc.Irn;
                    voucher.AcknowledgementNumber = invoiceErrorObj.FirstOrDefault().Desc.AckNo.ToString();
                    voucher.AcknowledgementDate = invoiceErrorObj.FirstOrDefault().Desc.AckDt;
                    // The parameter names here are the voucher's property names, which is why this
                    // statement binds AcknowledgementNumber instead of AckNo.
                    string stQuery = "update Vouchers set Irn=@Irn, AcknowledgementNumber=@AcknowledgementNumber,AcknowledgementDate=@AcknowledgementDate Where Id=@VoucherId";
                    conn.Execute(stQuery, new { voucher.Irn, voucher.AcknowledgementNumber, voucher.AcknowledgementDate, VoucherId });
                    return content;
                }
                else
                {
                    // Any other rejection is thrown with the error details text, which GetEInvoice
                    // returns as the body of a 400.
                    throw new Exception(invResult.ErrorDetails.ToString());
                }
            }
        }
        /// <summary>
        /// Performs the same steps as GenerateIRN, line for line. These are the token gate, the
        /// POST of the FillObject payload, the voucher update and QR file on success, and the
        /// handling of the 2150 code. withEWB has the same meaning as there.
        /// </summary>
        private string GenerateEWayJson(string VoucherId, int withEWB)
        {
            using (System.Data.IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                string ManualShipTo = "No";
                List<ControlRoom> controlRoomList = conn.Query<ControlRoom>("Select * from ControlRooms").ToList();
                ManualShipTo = conn.ExecuteScalar("SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Manual ShipTo Required';").ToString();
                Business[] businessess = conn.Query<Business>("Select * from Businesses").ToArray();
                Business business = businessess.FirstOrDefault();
                Branch[] branches = conn.Query<Branch>("Select * from Branches").ToArray();
                Branch branch = branches.FirstOrDefault();
                // Same token gate as GenerateIRN: a null or expired stored token returns the
                // prompt without calling the service.
                if (branch.EInvoiceToken == null)
                {
                    return "Please Generate E-Invoice Token";
                }
                else if (JsonConvert.DeserializeObject<EInvoiceToken>(branch.EInvoiceToken).Data.TokenExpiry <= DateTime.Now)
                {
                    return "Please Generate E-Invoice Token";
                }
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                RestSharp.RestClient objRestClient;
                if (business.Name == "SANDBOX")
                {
                    objRestClient = new RestSharp.RestClient(GspSandboxUrl + "eicore/dec/v1.03/Invoice?QrCodeSize=250");
                }
                else
                {
                    objRestClient = new RestSharp.RestClient(GspUrl + "eicore/dec/v1.03/Invoice?QrCodeSize=250");
                }
                RestSharp.RestRequest objRestRequest = new RestSharp.RestRequest(RestSharp.Method.POST);
                objRestRequest.AddHeader("Gstin", branch.GstNumber);
                objRestRequest.AddHeader("user_name", branch.EInvoiceUserName);
                var authToken = JsonConvert.DeserializeObject<EInvoiceToken>(branch.EInvoiceToken);
                objRestRequest.AddHeader("AuthToken", authToken.Data.AuthToken);
                objRestRequest.AddHeader("aspid", "YOUR_ASP_ID");
                objRestRequest.AddHeader("password", "YOUR_ASP_PASSWORD");
                objRestRequest.AddHeader("Content-Type", "application/json; charset=utf-8");
                objRestRequest.RequestFormat = RestSharp.DataFormat.Json;
                Voucher voucher = conn.Query<Voucher>("Select * from Vouchers where Id=@VoucherId", new { VoucherId }).FirstOrDefault();
                voucher.Metas = conn.Query<VoucherMeta>("Select * from VoucherMetas where VoucherId=@VoucherId", new { VoucherId }).ToList();
                voucher.Footers = conn.Query<VoucherFooter>("Select * from VoucherFooters where Voucher_Id=@VoucherId", new { VoucherId }).ToList();
                EInvoice invoice = FillObject(conn, voucher, ManualShipTo, withEWB);
                objRestRequest.AddBody(invoice);
                RestSharp.IRestResponse objIRestResponse = objRestClient.Post(objRestRequest);
                EInvoiceResult invResult = new EInvoiceResult();
                var content = objIRestResponse.Content;
                invResult = JsonConvert.DeserializeObject<EInvoiceResult>(content);
                // A non-null Data is treated as success, and the same voucher columns and QR file
                // are written as in GenerateIRN.
                if (invResult.Data != null)
                {
                    RespPlGenIRNDec objRespPlGenIRNDec = new RespPlGenIRNDec();
                    objRespPlGenIRNDec = JsonConvert.DeserializeObject<RespPlGenIRNDec>(invResult.Data);
                    voucher.Irn = objRespPlGenIRNDec.Irn;
                    voucher.AcknowledgementNumber = objRespPlGenIRNDec.AckNo;
                    voucher.AcknowledgementDate = objRespPlGenIRNDec.AckDt;
                    voucher.EInvoiceJson = content;
                    voucher.EwayBill = objRespPlGenIRNDec.EwbNo;
                    string stQuery = "update Vouchers set Irn=@Irn, AcknowledgementNumber=@AckNo,AcknowledgementDate=@AckDt,EInvoiceJson=@EInvoiceJson,EwayBill=@EwbNo Where Id=@VoucherId";
                    conn.Execute(stQuery, new { objRespPlGenIRNDec.Irn, objRespPlGenIRNDec.AckNo, objRespPlGenIRNDec.AckDt, EInvoiceJson = content, objRespPlGenIRNDec.EwbNo, VoucherId });
                    byte[] bitmapData = Convert.FromBase64String(objRespPlGenIRNDec.QrCodeImage);
                    var imageConverter = TypeDescriptor.GetConverter(typeof(Bitmap));
                    Bitmap bitmap = (Bitmap)imageConverter.ConvertFrom(bitmapData);
                    System.IO.Directory.CreateDirectory("QR");
                    bitmap.Save("QR\\" + objRespPlGenIRNDec.AckNo + ".png");
                    return "E-Invoice Generated";
                }
                else if (invResult.ErrorDetails.ToString().Contains("2150"))
                {
                    var info = invResult.InfoDtls.ToString();
                    List<ErrorDetail> invoiceErrorObj = JsonConvert.DeserializeObject<List<ErrorDetail>>(info);
                    voucher.Irn = invoiceErrorObj.FirstOrDefault().Desc.Irn;
                    voucher.AcknowledgementNumber = invoiceErrorObj.FirstOrDefault().Desc.AckNo.ToString();
                    voucher.AcknowledgementDate = invoiceErrorObj.FirstOrDefault().Desc.AckDt;
                    string stQuery = "update Vouchers set Irn=@Irn, AcknowledgementNumber=@AcknowledgementNumber,AcknowledgementDate=@AcknowledgementDate Where Id=@VoucherId";
                    conn.Execute(stQuery, new { voucher.Irn, voucher.AcknowledgementNumber, voucher.AcknowledgementDate, VoucherId });
                    return content;
                }
                else
                {
                    throw new Exception(invResult.ErrorDetails.ToString());
                }
            }
        }
        /// <summary>
        /// Fetches an e-invoice by IRN, saves its QR image and returns the raw reply body. The IRN
        /// is escaped with Uri.EscapeDataString before it is appended to the path, so characters
        /// such as '/' stay inside one path segment. There is no check for token presence or expiry
        /// here; a missing stored token throws during deserialization and reaches the caller as a
        /// 400.
        /// </summary>
        public string EInvoiceByIrn(string IRN)
        {
            using (System.Data.IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Business[] businessess = conn.Query<Business>("Select * from Businesses").ToArray();
                Business business = businessess.FirstOrDefault();
                Branch[] branches = conn.Query<Branch>("Select * from Branches").ToArray();
                Branch branch = branches.FirstOrDefault();
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                RestSharp.RestClient objRestClient;
                if (business.Name == "SANDBOX")
                {
                    objRestClient = new RestSharp.RestClient(GspSandboxUrl + "eicore/dec/v1.03/Invoice/irn/" + Uri.EscapeDataString(IRN));
                }
                else
                {
                    objRestClient = new RestSharp.RestClient(GspUrl + "eicore/dec/v1.03/Invoice/irn/" + Uri.EscapeDataString(IRN));
                }
                // Every value, including AuthToken, the credentials, Content-Type and QrCodeSize,
                // is added as a GET parameter. RestSharp sends these as query-string entries, not
                // as headers.
                RestSharp.RestRequest objRestRequest = new RestSharp.RestRequest(RestSharp.Method.GET);
                objRestRequest.AddParameter("Gstin", branch.GstNumber);
                objRestRequest.AddParameter("user_name", branch.EInvoiceUserName);
                var authToken = JsonConvert.DeserializeObject<EInvoiceToken>(branch.EInvoiceToken);
                objRestRequest.AddParameter("AuthToken", authToken.Data.AuthToken);
                objRestRequest.AddParameter("aspid", "YOUR_ASP_ID");
                objRestRequest.AddParameter("password", "YOUR_ASP_PASSWORD");
                objRestRequest.AddParameter("Content-Type", "application/json; charset=utf-8");
                objRestRequest.AddParameter("QrCodeSize", "250");
                objRestRequest.RequestFormat = RestSharp.DataFormat.Json;
                // The decoding below expects a success reply with Data set. Any other reply makes
                // one of the decoding steps throw, and the caller sees that as a 400.
                RestSharp.IRestResponse objIRestResponse = objRestClient.Get(objRestRequest);
                string content = objIRestResponse.Content;
                EInvoiceResult invResult = JsonConvert.DeserializeObject<EInvoiceResult>(content);
                RespPlGenIRNDec objRespPlGenIRNDec = new RespPlGenIRNDec();
                objRespPlGenIRNDec = JsonConvert.DeserializeObject<RespPlGenIRNDec>(invResult.Data);
                byte[] bitmapData = Convert.FromBase64String(objRespPlGenIRNDec.QrCodeImage);
                var imageConverter = TypeDescriptor.GetConverter(typeof(Bitmap));
                Bitmap bitmap = (Bitmap)imageConverter.ConvertFrom(bitmapData);
                System.IO.Directory.CreateDirectory("QR");
                // Builds an absolute path from the current directory, which is the same QR folder
                // that GenerateIRN reaches through a relative path. The file name is the AckNo of
                // the fetched invoice. Nothing is written to the database here.
                bitmap.Save(System.IO.Directory.GetCurrentDirectory() + "\\QR\\" + objRespPlGenIRNDec.AckNo + ".png");

                return objIRestResponse.Content;
            }
        }
        /// <summary>
        /// Turns a voucher, with Metas already loaded, into the EInvoice payload. The shipment is
        /// classified into transaction types 1 to 4 by comparing the bill-to ledger (Ledger_Id)
        /// with the ship-to party and checking DispatchFrom. Seller and buyer blocks are always
        /// added, ShipDtls for types 2 and 4, and DispDtls for types 3 and 4. Any exception inside
        /// is rethrown as a plain Exception with the same message.
        /// </summary>
        private EInvoice FillObject(System.Data.IDbConnection conn, Voucher voucher, string manualShipTo = "No", int withEWB = 0)
        {
            try
            {
                // VoucherSeriesNav and its VoucherGroupNav must both exist. The group's name later
                // decides the document type.
                voucher.VoucherSeriesNav = conn.Query<VoucherSeries>("Select * from VoucherSeries where Id = @Id", new { Id = voucher.VoucherSeriesId }).FirstOrDefault();
                voucher.VoucherSeriesNav.VoucherGroupNav = conn.Query<VoucherGroup>("Select * from VoucherGroups where Id = @Id", new { Id = voucher.VoucherSeriesNav.VoucherGroupId }).FirstOrDefault();
                voucher.BranchNav = conn.Query<Branch>("Select * from Branches where Id=@Id", new { Id = voucher.Branch_Id }).FirstOrDefault();
                //Seller Detail
                string legalName = conn.ExecuteScalar<string>("Select LegalName from Businesses");
                string businessName = conn.ExecuteScalar<string>("Select Name from Businesses");
                //Transport Detail
                string transportName = conn.ExecuteScalar<string>("SELECT Ledgers.Name FROM Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.TransporterId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                string transportGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.TransporterId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                int transactionType = 0;
                // gstin and the own* values describe the ledger in Ledger_Id, which fills
                // BuyerDtls in every transaction type. ownState and ownPOS run the identical
                // query, so they always hold the same state code.
                string gstin = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                string ownLegalName = conn.ExecuteScalar<string>("SELECT Ledgers.LegalName FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                string ownName = conn.ExecuteScalar<string>("SELECT Ledgers.Name FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                string ownState = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM   Ledgers LEFT OUTER JOIN  States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                string ownAddress1 = conn.ExecuteScalar<string>("SELECT Ledgers.Address1 FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                string ownAddress2 = conn.ExecuteScalar<string>("SELECT Ledgers.Address2 FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                string ownLocation = conn.ExecuteScalar<string>("SELECT Cities.Name FROM Ledgers LEFT OUTER JOIN Cities ON Ledgers.City_Id = Cities.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                string ownPOS = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM   Ledgers LEFT OUTER JOIN  States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                string ownPincode = conn.ExecuteScalar<string>("SELECT Ledgers.Pincode FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                int distance = 0;
                string partyGSTIN;
                string partyLedgerName;
                string partyName;
                string partyAddress1;
                string partyAddress2;
                string partyPincode;
                string partyLocation;
                string partyPOS;
                // With manual ship-to, the party is taken from fields typed on the voucher
                // (CashCustomerName, CashAddress1/2, CashPincode, CashCity, CashState). The ledger
                // in CashPartyId supplies the GSTIN, legal name and distance, and serves as the
                // fallback for pincode and city. Otherwise every party value comes from the ledger
                // in LedgerId2.
                if (manualShipTo == "Yes")
                {
                    partyGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                    partyLedgerName = conn.ExecuteScalar<string>("SELECT Ledgers.LegalName FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE Vouchers.Id = @Id", new { voucher.Id });
                    partyName = voucher.CashCustomerName;
                    // Null address lines become empty strings so they can match the bill-to
                    // ledger's text in the classification below.
                    partyAddress1 = voucher.CashAddress1 == null ? "" : voucher.CashAddress1;
                    partyAddress2 = voucher.CashAddress2 == null ? "" : voucher.CashAddress2;
                    // A blank or whitespace CashPincode falls back to the cash party ledger's
                    // pincode.
                    partyPincode = String.IsNullOrWhiteSpace(voucher.CashPincode) ? conn.ExecuteScalar<string>("SELECT Ledgers.Pincode FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE Vouchers.Id = @Id", new { voucher.Id }) : voucher.CashPincode;
                    string partyLocation1 = conn.ExecuteScalar<string>("SELECT  Cities.Name FROM  Vouchers LEFT OUTER JOIN Cities ON Vouchers.CashCity = Cities.Id WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                    string partyLocation2 = conn.ExecuteScalar<string>("SELECT Cities.Id FROM Cities RIGHT OUTER JOIN Ledgers ON Cities.Id = Ledgers.City_Id RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                    string partyLocation3 = conn.ExecuteScalar<string>("SELECT Cities.Name FROM Cities RIGHT OUTER JOIN Ledgers ON Cities.Id = Ledgers.City_Id RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                    // Location is the name of the voucher's CashCity when CashCity is set.
                    // Otherwise it is the cash party ledger's city name when that ledger has a
                    // city, and an empty string when it has none. partyLocation2 is the city id,
                    // read only to test whether the ledger has a city.
                    partyLocation = voucher.CashCity != null ? partyLocation1 : partyLocation2 != null ? partyLocation3 : "";
                    // The state code comes only from CashState. A voucher without CashState
                    // matches no row, so partyPOS is null.
                    partyPOS = conn.ExecuteScalar<string>("SELECT GSTCode FROM States where Id= @Id", new { Id = voucher.CashState });
                    // The cash party ledger's DistanceKM becomes the e-way bill distance. Dapper
                    // turns a NULL into 0.
                    distance = conn.ExecuteScalar<int>("SELECT Ledgers.DistanceKM FROM   Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                }
                else
                {
                    partyGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    partyLedgerName = conn.ExecuteScalar<string>("SELECT Ledgers.LegalName FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    partyPincode = conn.ExecuteScalar<string>("SELECT Ledgers.Pincode FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    partyName = conn.ExecuteScalar<string>("SELECT Ledgers.Name FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    partyAddress1 = conn.ExecuteScalar<string>("SELECT Ledgers.Address1 FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    partyAddress2 = conn.ExecuteScalar<string>("SELECT Ledgers.Address2 FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    partyLocation = conn.ExecuteScalar<string>("SELECT Cities.Name FROM Ledgers LEFT OUTER JOIN Cities ON Ledgers.City_Id = Cities.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    partyPOS = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM   Ledgers LEFT OUTER JOIN  States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    distance = conn.ExecuteScalar<int>("SELECT Ledgers.DistanceKM FROM   Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                }

                // Type 1 means there is no DispatchFrom and the ship-to party matches the bill-to
                // ledger on name, both address lines, location, pincode and state code. Type 2
                // means no DispatchFrom but some of those differ. Type 3 means DispatchFrom is set
                // and all of them match, and type 4 means it is set and some differ. The
                // comparisons use exact, case-sensitive string equality, where two nulls count as
                // equal.
                if (String.IsNullOrEmpty(voucher.DispatchFrom) && ownName == partyName && ownAddress1 == partyAddress1 && ownAddress2 == partyAddress2 && ownLocation == partyLocation && ownPincode == partyPincode && ownPOS == partyPOS)
                {
                    transactionType = 1;
                }
                else if (String.IsNullOrEmpty(voucher.DispatchFrom))
                {
                    transactionType = 2;
                }
                else if (!String.IsNullOrEmpty(voucher.DispatchFrom) && ownName == partyName && ownAddress1 == partyAddress1 && ownAddress2 == partyAddress2 && ownLocation == partyLocation && ownPincode == partyPincode && ownPOS == partyPOS)
                {
                    transactionType = 3;
                }
                else
                {
                    transactionType = 4;
                }
                // Version is fixed at 1.1 for every payload this method builds.
                EInvoice invoice = new EInvoice();

                invoice.Version = "1.1";
                invoice.TranDtls = new Trandtls();
                invoice.TranDtls.TaxSch = "GST";
                // The supply type is B2C when the bill-to ledger has no GSTIN and B2B otherwise.
                // IGST-on-intra is always sent as N.
                if (string.IsNullOrWhiteSpace(gstin))
                {
                    invoice.TranDtls.SupTyp = "B2C";   //SupTyp = {'B2B','SEZWP','SEZWOP','EXPWP','EXPWOP'};
                }
                else
                {
                    invoice.TranDtls.SupTyp = "B2B";   //SupTyp = {'B2B','SEZWP','SEZWOP','EXPWP','EXPWOP'};
                }
                invoice.TranDtls.IgstOnIntra = "N";
                invoice.DocDtls = new Docdtls();
                // The document type follows the voucher group name exactly: Sale gives INV, Debit
                // Note gives DBN, Credit Note gives CRN, and any other group gives an empty
                // string.
                if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Sale")
                {
                    invoice.DocDtls.Typ = "INV";
                }
                else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Debit Note")
                {
                    invoice.DocDtls.Typ = "DBN";
                }
                else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Credit Note")
                {
                    invoice.DocDtls.Typ = "CRN";
                }
                else
                {
                    invoice.DocDtls.Typ = "";
                }
                invoice.DocDtls.No = voucher.FormatedNumber;
                // The escaped slashes make the format emit a literal '/' whatever date separator
                // the current culture uses.
                invoice.DocDtls.Dt = Utility.ToDate(voucher.VoucherDate).ToString("dd\\/MM\\/yyyy");
                // Seller and buyer are filled the same way in all four types. The seller comes
                // from the voucher's branch and the first Businesses row, and the buyer from the
                // Ledger_Id ledger. A Pin is parsed only when the text is non-blank, and a
                // non-numeric pincode makes int.Parse throw.
                if (transactionType == 1)
                {
                    invoice.SellerDtls = new Sellerdtls();
                    invoice.SellerDtls.Gstin = voucher.BranchNav.GstNumber;
                    invoice.SellerDtls.LglNm = legalName;
                    invoice.SellerDtls.TrdNm = businessName;
                    invoice.SellerDtls.Addr1 = voucher.BranchNav.Address1;
                    invoice.SellerDtls.Addr2 = voucher.BranchNav.Address2;
                    // The seller's location and state code come from the voucher's branch, whose
                    // City and State ids are joined to Cities and States.
                    invoice.SellerDtls.Loc = conn.ExecuteScalar<string>("SELECT Cities.Name as Name FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN Cities ON Branches.City = Cities.Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                    if (!(string.IsNullOrWhiteSpace(voucher.BranchNav.PinCode)))
                    {
                        invoice.SellerDtls.Pin = int.Parse(voucher.BranchNav.PinCode);
                    }
                    invoice.SellerDtls.Stcd = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN States ON Branches.State = States.Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                    invoice.SellerDtls.Ph = voucher.BranchNav.ContactNumber;
                    invoice.SellerDtls.Em = voucher.BranchNav.email;
                    invoice.BuyerDtls = new Buyerdtls();
                    invoice.BuyerDtls.Gstin = gstin;
                    invoice.BuyerDtls.LglNm = ownLegalName;
                    invoice.BuyerDtls.TrdNm = ownName;
                    // Pos and Stcd both carry the bill-to ledger's state code, because ownState
                    // and ownPOS come from the same query.
                    invoice.BuyerDtls.Pos = ownState;
                    invoice.BuyerDtls.Stcd = ownPOS;
                    invoice.BuyerDtls.Addr1 = ownAddress1;
                    invoice.BuyerDtls.Addr2 = ownAddress2;
                    invoice.BuyerDtls.Loc = ownLocation;
                    if (!(string.IsNullOrWhiteSpace(ownPincode)))
                    {
                        invoice.BuyerDtls.Pin = int.Parse(ownPincode);
                    }
                }
                else if (transactionType == 2)
                {
                    invoice.SellerDtls = new Sellerdtls();
                    invoice.SellerDtls.Gstin = voucher.BranchNav.GstNumber;
                    invoice.SellerDtls.LglNm = legalName;
                    invoice.SellerDtls.TrdNm = businessName;
                    invoice.SellerDtls.Addr1 = voucher.BranchNav.Address1;
                    invoice.SellerDtls.Addr2 = voucher.BranchNav.Address2;
                    invoice.SellerDtls.Loc = conn.ExecuteScalar<string>("SELECT Cities.Name as Name FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN Cities ON Branches.City = Cities.Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                    if (!(string.IsNullOrWhiteSpace(voucher.BranchNav.PinCode)))
                    {
                        invoice.SellerDtls.Pin = int.Parse(voucher.BranchNav.PinCode);
                    }
                    invoice.SellerDtls.Stcd = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN States ON Branches.State = States.Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                    invoice.SellerDtls.Ph = voucher.BranchNav.ContactNumber;
                    invoice.SellerDtls.Em = voucher.BranchNav.email;
                    invoice.BuyerDtls = new Buyerdtls();
                    invoice.BuyerDtls.Gstin = gstin;
                    invoice.BuyerDtls.LglNm = ownLegalName;
                    invoice.BuyerDtls.TrdNm = ownName;
                    invoice.BuyerDtls.Pos = ownState;
                    invoice.BuyerDtls.Stcd = ownPOS;
                    invoice.BuyerDtls.Addr1 = ownAddress1;
                    invoice.BuyerDtls.Addr2 = ownAddress2;
                    invoice.BuyerDtls.Loc = ownLocation;
                    if (!(string.IsNullOrWhiteSpace(ownPincode)))
                    {
                        invoice.BuyerDtls.Pin = int.Parse(ownPincode);
                    }
                    invoice.ShipDtls = new Shipdtls();
                    invoice.ShipDtls.Gstin = String.IsNullOrWhiteSpace(partyGSTIN) ? "URP" : partyGSTIN;
                    invoice.ShipDtls.LglNm = partyLedgerName;
                    invoice.ShipDtls.TrdNm = partyName;
                    invoice.ShipDtls.Addr1 = partyAddress1;
                    invoice.ShipDtls.Addr2 = partyAddress2;
                    invoice.ShipDtls.Loc = partyLocation;
                    if (!(string.IsNullOrWhiteSpace(partyPincode)))
                    {
                        invoice.ShipDtls.Pin = int.Parse(partyPincode);
                    }
                    invoice.ShipDtls.Stcd = partyPOS;
                }
                else if (transactionType == 3)
                {
                    invoice.SellerDtls = new Sellerdtls();
                    invoice.SellerDtls.Gstin = voucher.BranchNav.GstNumber;
                    invoice.SellerDtls.LglNm = legalName;
                    invoice.SellerDtls.TrdNm = businessName;
                    invoice.SellerDtls.Addr1 = voucher.BranchNav.Address1;
                    invoice.SellerDtls.Addr2 = voucher.BranchNav.Address2;
                    invoice.SellerDtls.Loc = conn.ExecuteScalar<string>("SELECT Cities.Name as Name FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN Cities ON Branches.City = Cities.Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                    if (!(string.IsNullOrWhiteSpace(voucher.BranchNav.PinCode)))
                    {
                        invoice.SellerDtls.Pin = int.Parse(voucher.BranchNav.PinCode);
                    }
                    invoice.SellerDtls.Stcd = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN States ON Branches.State = States.Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                    invoice.SellerDtls.Ph = voucher.BranchNav.ContactNumber;
                    invoice.SellerDtls.Em = voucher.BranchNav.email;
                    invoice.BuyerDtls = new Buyerdtls();
                    invoice.BuyerDtls.Gstin = gstin;
                    invoice.BuyerDtls.LglNm = ownLegalName;
                    invoice.BuyerDtls.TrdNm = ownName;
                    invoice.BuyerDtls.Pos = ownState;
                    invoice.BuyerDtls.Stcd = ownPOS;
                    invoice.BuyerDtls.Addr1 = ownAddress1;
                    invoice.BuyerDtls.Addr2 = ownAddress2;
                    invoice.BuyerDtls.Loc = ownLocation;
                    if (!(string.IsNullOrWhiteSpace(ownPincode)))
                    {
                        invoice.BuyerDtls.Pin = int.Parse(ownPincode);
                    }
                    invoice.DispDtls = new Dispdtls();
                    invoice.DispDtls.Nm = conn.ExecuteScalar("SELECT Ledgers.Name FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    invoice.DispDtls.Addr1 = conn.ExecuteScalar("SELECT Address1 FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    invoice.DispDtls.Addr2 = conn.ExecuteScalar("SELECT Address2 FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    invoice.DispDtls.Loc = conn.ExecuteScalar("SELECT Cities.Name as Name FROM Cities RIGHT OUTER JOIN  Ledgers ON Cities.Id = Ledgers.City_Id RIGHT OUTER JOIN   Vouchers ON Ledgers.Id = Vouchers.DispatchFrom    WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    string partyPincode1 = "";
                    partyPincode1 = conn.ExecuteScalar("SELECT Pincode FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    // The dispatch pincode is parsed only when it is non-blank. A NULL column has
                    // already become an empty string through ToString, so DispDtls.Pin is left
                    // unset.
                    if (!(string.IsNullOrWhiteSpace(partyPincode1)))
                    {
                        invoice.DispDtls.Pin = int.Parse(partyPincode1);
                    }
                    invoice.DispDtls.Stcd = conn.ExecuteScalar("SELECT States.GSTCode as GSTCode FROM States RIGHT OUTER JOIN  Ledgers ON States.Id = Ledgers.State_Id RIGHT OUTER JOIN   Vouchers ON Ledgers.Id = Vouchers.DispatchFrom    WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                }
                else if (transactionType == 4)
                {
                    invoice.SellerDtls = new Sellerdtls();
                    invoice.SellerDtls.Gstin = voucher.BranchNav.GstNumber;
                    invoice.SellerDtls.LglNm = legalName;
                    invoice.SellerDtls.TrdNm = businessName;
                    invoice.SellerDtls.Addr1 = voucher.BranchNav.Address1;
                    invoice.SellerDtls.Addr2 = voucher.BranchNav.Address2;
                    invoice.SellerDtls.Loc = conn.ExecuteScalar<string>("SELECT Cities.Name as Name FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN Cities ON Branches.City = Cities.Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                    if (!(string.IsNullOrWhiteSpace(voucher.BranchNav.PinCode)))
                    {
                        invoice.SellerDtls.Pin = int.Parse(voucher.BranchNav.PinCode);
                    }
                    invoice.SellerDtls.Stcd = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN States ON Branches.State = States.Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                    invoice.SellerDtls.Ph = voucher.BranchNav.ContactNumber;
                    invoice.SellerDtls.Em = voucher.BranchNav.email;
                    invoice.BuyerDtls = new Buyerdtls();
                    invoice.BuyerDtls.Gstin = gstin;
                    invoice.BuyerDtls.LglNm = ownLegalName;
                    invoice.BuyerDtls.TrdNm = ownName;
                    invoice.BuyerDtls.Pos = ownState;
                    invoice.BuyerDtls.Stcd = ownPOS;
                    invoice.BuyerDtls.Addr1 = ownAddress1;
                    invoice.BuyerDtls.Addr2 = ownAddress2;
                    invoice.BuyerDtls.Loc = ownLocation;
                    if (!(string.IsNullOrWhiteSpace(ownPincode)))
                    {
                        invoice.BuyerDtls.Pin = int.Parse(ownPincode);
                    }
                    invoice.ShipDtls = new Shipdtls();
                    invoice.ShipDtls.Gstin = String.IsNullOrWhiteSpace(partyGSTIN) ? "URP" : partyGSTIN;
                    invoice.ShipDtls.LglNm = partyLedgerName;
                    invoice.ShipDtls.TrdNm = partyName;
                    invoice.ShipDtls.Addr1 = partyAddress1;
                    invoice.ShipDtls.Addr2 = partyAddress2;
                    invoice.ShipDtls.Loc = partyLocation;
                    if (!(string.IsNullOrWhiteSpace(partyPincode)))
                    {
                        invoice.ShipDtls.Pin = int.Parse(partyPincode);
                    }
                    invoice.ShipDtls.Stcd = partyPOS;
                    invoice.DispDtls = new Dispdtls();
                    invoice.DispDtls.Nm = conn.ExecuteScalar("SELECT Ledgers.Name FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    invoice.DispDtls.Addr1 = conn.ExecuteScalar("SELECT Address1 FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    invoice.DispDtls.Addr2 = conn.ExecuteScalar("SELECT Address2 FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    invoice.DispDtls.Loc = conn.ExecuteScalar("SELECT Cities.Name as Name FROM Cities RIGHT OUTER JOIN  Ledgers ON Cities.Id = Ledgers.City_Id RIGHT OUTER JOIN   Vouchers ON Ledgers.Id = Vouchers.DispatchFrom    WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    string partyPincode2 = "";
                    partyPincode2 = conn.ExecuteScalar("SELECT Pincode FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    if (!(string.IsNullOrWhiteSpace(partyPincode2)))
                    {
                        invoice.DispDtls.Pin = int.Parse(partyPincode2);
                    }
                    invoice.DispDtls.Stcd = conn.ExecuteScalar("SELECT States.GSTCode as GSTCode FROM States RIGHT OUTER JOIN  Ledgers ON States.Id = Ledgers.State_Id RIGHT OUTER JOIN   Vouchers ON Ledgers.Id = Vouchers.DispatchFrom    WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                }
                // Builds one Itemlist per VoucherMeta, in the order the query returned them. SlNo
                // is the meta's Serial, not a running counter.
                invoice.ItemList = new List<Itemlist>();
                foreach (VoucherMeta meta in voucher.Metas)
                {
                    Itemlist itemlist = new Itemlist();
                    // The item and its tax category are looked up for each meta, so a voucher with
                    // n lines runs 2n extra queries. A missing item or category makes the next
                    // member access throw.
                    meta.ItemNav = conn.Query<Item>("Select * from Items where Id=@ItemId", new { meta.ItemId }).FirstOrDefault();
                    itemlist.SlNo = meta.Serial.ToString();
                    itemlist.PrdDesc = meta.ItemNav.Name;
                    itemlist.HsnCd = meta.ItemNav.HSNCode;
                    meta.ItemNav.TaxCategoryNav = conn.Query<TaxCategory>("SELECT  * FROM  Items LEFT OUTER JOIN  TaxCategories ON Items.TaxCategoryId = TaxCategories.Id WHERE(Items.Id = @ItemId)", new { meta.ItemId }).FirstOrDefault();
                    // Goods, meaning IsService is anything other than 1, get a quantity, unit and
                    // unit price; services leave those fields unset. The quantity is the Weight
                    // when the item's RateOn is "Quintal" and the Quantity otherwise, rounded to 3
                    // places.
                    if (meta.ItemNav.TaxCategoryNav.IsService != 1)
                    {
                        itemlist.IsServc = "N";
                        if (meta.ItemNav.RateOn == "Quintal")
                        {
                            itemlist.Qty = Math.Round(meta.Weight, 3);
                        }
                        else
                        {
                            itemlist.Qty = Math.Round(meta.Quantity, 3);
                        }
                        // The unit is cut to its first three characters, so "BAGS" becomes "BAG"
                        // while "KG" stays as it is.
                        itemlist.Unit = meta.ItemNav.UOM.Length > 3 ? meta.ItemNav.UOM.Substring(0, 3) : meta.ItemNav.UOM;
                        itemlist.UnitPrice = Math.Round(meta.Rate, 2);
                    }
                    else
                    {
                        itemlist.IsServc = "Y";
                    }
                    // Discount is the sum of the three rebate amounts. PreTaxVal and AssAmt both
                    // carry the taxable amount.
                    itemlist.TotAmt = Math.Round(meta.Amount, 2);
                    itemlist.Discount = Math.Round(meta.Rebate1Amount + meta.Rebate2Amount + meta.Rebate3Amount, 2);
                    itemlist.PreTaxVal = Math.Round(meta.TaxableAmount, 2);
                    itemlist.AssAmt = Math.Round(meta.TaxableAmount, 2);
                    itemlist.GstRt = meta.ItemNav.TaxCategoryNav.GST.Round(2);
                    itemlist.IgstAmt = Math.Round(meta.IAmt, 2);
                    itemlist.CgstAmt = Math.Round(meta.CAmt, 2);
                    itemlist.SgstAmt = Math.Round(meta.SAmt, 2);
                    // Every cess field and the line's other-charge field are set to zero.
                    itemlist.CesRt = 0;
                    itemlist.CesAmt = 0.00f;
                    itemlist.CesNonAdvlAmt = 0;
                    itemlist.StateCesRt = 0;
                    itemlist.StateCesAmt = 0.00f;
                    itemlist.StateCesNonAdvlAmt = 0;
                    itemlist.OthChrg = 0;
                    // The line total adds the rounded taxable value and the three GST amounts, for
                    // example 1000.00 + 0 + 90.00 + 90.00 = 1180.00.
                    itemlist.TotItemVal = Math.Round(itemlist.PreTaxVal + itemlist.IgstAmt + itemlist.CgstAmt + itemlist.SgstAmt, 2);
                    itemlist.AttribDtls = null;
                    itemlist.BchDtls = null;
                    invoice.ItemList.Add(itemlist);
                }
                // Each total sums the unrounded meta values and then rounds once to two places.
                // The invoice-level discount is fixed at zero.
                invoice.ValDtls = new Valdtls();
                invoice.ValDtls.AssVal = Math.Round(voucher.Metas.Sum(o => o.TaxableAmount), 2);
                invoice.ValDtls.CgstVal = Math.Round(voucher.Metas.Sum(o => o.CAmt), 2);
                invoice.ValDtls.SgstVal = Math.Round(voucher.Metas.Sum(o => o.SAmt), 2);
                invoice.ValDtls.Discount = 0;
                invoice.ValDtls.IgstVal = Math.Round(voucher.Metas.Sum(o => o.IAmt), 2);
                invoice.ValDtls.CesVal = (decimal)0.00;
                invoice.ValDtls.StCesVal = 0.00f;
                // Invoice-level other charges are the summed TAmt of the metas, while each line's
                // OthChrg stays 0. TotAmount adds them to the assessable value and the three tax
                // totals.
                invoice.ValDtls.OthChrg = Math.Round(voucher.Metas.Sum(o => o.TAmt), 2);
                decimal TotAmount = invoice.ValDtls.AssVal + invoice.ValDtls.CgstVal + invoice.ValDtls.SgstVal + invoice.ValDtls.IgstVal + invoice.ValDtls.OthChrg;
                // The Auto Round Off setting controls rounding: only "Yes" rounds the total to a
                // whole number. A missing ControlRooms row makes ToString throw. A NULL value
                // becomes an empty string and takes the two-decimal branch.
                var roundOff = conn.ExecuteScalar("SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Auto Round Off';").ToString();
                if (!(string.IsNullOrWhiteSpace(roundOff)))
                {
                    if (roundOff == "Yes")
                    {
                        // Example: a TotAmount of 1234.565 gives TotInvVal 1235, TotInvValFc
                        // 1234.57 and RndOffAmt 1235 − 1234.57 = 0.43. With 1234.40 the round-off
                        // is −0.40 and TotInvVal is 1234. Midpoints round away from zero in each
                        // step.
                        invoice.ValDtls.RndOffAmt = Math.Round((Math.Round(TotAmount, MidpointRounding.AwayFromZero) - Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero)), 2, MidpointRounding.AwayFromZero);
                        invoice.ValDtls.TotInvVal = Math.Round(TotAmount, MidpointRounding.AwayFromZero);
                        invoice.ValDtls.TotInvValFc = Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        // Without rounding, both totals hold the amount at two decimals and the
                        // round-off is zero.
                        invoice.ValDtls.RndOffAmt = (decimal)0.00;
                        invoice.ValDtls.TotInvVal = Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero);
                        invoice.ValDtls.TotInvValFc = Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero);
                    }
                }
                else
                {
                    invoice.ValDtls.RndOffAmt = (decimal)0.00;
                    invoice.ValDtls.TotInvVal = Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero);
                    invoice.ValDtls.TotInvValFc = Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero);
                }
                // EwbDtls is attached only when withEWB is non-zero; otherwise it is set
                // explicitly to null.
                if (withEWB != 0)
                {
                    invoice.EwbDtls = new Ewbdtls();
                    // An empty transporter GSTIN is sent as null rather than as an empty string.
                    // The transport document date falls back to the voucher date when
                    // TransportDocDate is 0 or less. Vehicle type R and mode 1 are fixed.
                    invoice.EwbDtls.TransId = String.IsNullOrEmpty(transportGSTIN) ? null : transportGSTIN;
                    invoice.EwbDtls.TransDocNo = voucher.TransportDocNumber;
                    invoice.EwbDtls.TransDocDt = voucher.TransportDocDate > 0 ? Utility.ToDate(voucher.TransportDocDate).ToString("dd\\/MM\\/yyyy") : Utility.ToDate(voucher.VoucherDate).ToString("dd\\/MM\\/yyyy");
                    invoice.EwbDtls.VehNo = voucher.TransportVehicleNumber;
                    invoice.EwbDtls.TransName = transportName != null ? transportName : null;
                    invoice.EwbDtls.Distance = distance;
                    invoice.EwbDtls.VehType = "R";
                    invoice.EwbDtls.TransMode = "1";
                }
                else
                {
                    invoice.EwbDtls = null;
                }
                return invoice;
            }
            catch (Exception ex)
            {
                // Only the message is kept, so the caller's 400 shows the original text, for
                // example from an int.Parse failure on a pincode.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Builds the same EInvoice shape as FillObject, but without transaction types or manual
        /// ship-to. ShipDtls is added whenever Ledger_Id and LedgerId2 differ, DispDtls whenever
        /// DispatchFrom is non-blank, and the ship-to party always comes from LedgerId2.
        /// </summary>
        private EInvoice FillObjectold(System.Data.IDbConnection conn, Voucher voucher, int withEWB = 0)
        {
            try
            {
                EInvoice invoice = new EInvoice();
                invoice.Version = "1.1";
                invoice.TranDtls = new Trandtls();
                invoice.TranDtls.TaxSch = "GST";
                var gstin = conn.ExecuteScalar<string>("SELECT  Ledgers.GSTIN FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                if (string.IsNullOrWhiteSpace(gstin))
                {
                    invoice.TranDtls.SupTyp = "B2C";   //SupTyp = {'B2B','SEZWP','SEZWOP','EXPWP','EXPWOP'};
                }
                else
                {
                    invoice.TranDtls.SupTyp = "B2B";   //SupTyp = {'B2B','SEZWP','SEZWOP','EXPWP','EXPWOP'};
                }
                invoice.TranDtls.IgstOnIntra = "N";
                invoice.DocDtls = new Docdtls();
                voucher.VoucherSeriesNav = conn.Query<VoucherSeries>("Select * from VoucherSeries where Id = @Id", new { Id = voucher.VoucherSeriesId }).FirstOrDefault();
                voucher.VoucherSeriesNav.VoucherGroupNav = conn.Query<VoucherGroup>("Select * from VoucherGroups where Id = @Id", new { Id = voucher.VoucherSeriesNav.VoucherGroupId }).FirstOrDefault();
                if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Sale")
                {
                    invoice.DocDtls.Typ = "INV";
                }
                else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Debit Note")
                {
                    invoice.DocDtls.Typ = "DBN";
                }
                else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Credit Note")
                {
                    invoice.DocDtls.Typ = "CRN";
                }
                else
                {
                    invoice.DocDtls.Typ = "";
                }
                invoice.DocDtls.No = voucher.FormatedNumber;
                invoice.DocDtls.Dt = Utility.ToDate(voucher.VoucherDate).ToString("dd\\/MM\\/yyyy");
                invoice.SellerDtls = new Sellerdtls();
                voucher.BranchNav = conn.Query<Branch>("Select * from Branches where Id=@Id", new { Id = voucher.Branch_Id }).FirstOrDefault();
                invoice.SellerDtls.Gstin = voucher.BranchNav.GstNumber;
                string legalName = conn.ExecuteScalar<string>("Select LegalName from Businesses");
                string businessName = conn.ExecuteScalar<string>("Select Name from Businesses");
                invoice.SellerDtls.LglNm = legalName;
                invoice.SellerDtls.TrdNm = businessName;
                invoice.SellerDtls.Addr1 = voucher.BranchNav.Address1;
                invoice.SellerDtls.Addr2 = voucher.BranchNav.Address2;
                // Location and state code are read through Query<City> and Query<State> followed
                // by FirstOrDefault, so these lines need the voucher row to exist and throw
                // otherwise.
                invoice.SellerDtls.Loc = conn.Query<City>("SELECT Cities.Name as Name FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN Cities ON Branches.City = Cities.Id WHERE Vouchers.Id = @Id", new { voucher.Id }).FirstOrDefault().Name;
                if (!(string.IsNullOrWhiteSpace(voucher.BranchNav.PinCode)))
                {
                    invoice.SellerDtls.Pin = int.Parse(voucher.BranchNav.PinCode);
                }
                invoice.SellerDtls.Stcd = conn.Query<State>("SELECT States.GSTCode FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN States ON Branches.State = States.Id WHERE Vouchers.Id = @Id", new { voucher.Id }).FirstOrDefault().GSTCode;
                invoice.SellerDtls.Ph = voucher.BranchNav.ContactNumber;
                invoice.SellerDtls.Em = voucher.BranchNav.email;
                invoice.BuyerDtls = new Buyerdtls();
                invoice.BuyerDtls.Gstin = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                invoice.BuyerDtls.LglNm = conn.ExecuteScalar<string>("SELECT Ledgers.LegalName FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                invoice.BuyerDtls.TrdNm = conn.ExecuteScalar<string>("SELECT Ledgers.Name FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                invoice.BuyerDtls.Pos = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM   Ledgers LEFT OUTER JOIN  States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                invoice.BuyerDtls.Addr1 = conn.ExecuteScalar<string>("SELECT Ledgers.Address1 FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                invoice.BuyerDtls.Addr2 = conn.ExecuteScalar<string>("SELECT Ledgers.Address2 FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                invoice.BuyerDtls.Loc = conn.ExecuteScalar<string>("SELECT Cities.Name FROM Ledgers LEFT OUTER JOIN Cities ON Ledgers.City_Id = Cities.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                invoice.BuyerDtls.Stcd = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM   Ledgers LEFT OUTER JOIN  States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                // partyPincode is reused three times: first for the bill-to pincode, then the
                // ship-to pincode, then the dispatch pincode. Each value is parsed only when it is
                // non-blank.
                var partyPincode = conn.ExecuteScalar<string>("SELECT Ledgers.Pincode FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE Vouchers.Id = @Id", new { voucher.Id });
                if (!(string.IsNullOrWhiteSpace(partyPincode)))
                {
                    invoice.BuyerDtls.Pin = int.Parse(partyPincode);
                }
                // ShipDtls appears only when the two ledger ids differ. Equal ids mean the bill-to
                // ledger is also the ship-to party, and the block stays null.
                if (voucher.Ledger_Id != voucher.LedgerId2)
                {
                    invoice.ShipDtls = new Shipdtls();
                    var LedgerGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    var partyName = conn.ExecuteScalar<string>("SELECT Ledgers.LegalName FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    var partyName2 = conn.ExecuteScalar<string>("SELECT Ledgers.Name FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    var state = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM   Ledgers LEFT OUTER JOIN  States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    var add1 = conn.ExecuteScalar<string>("SELECT Ledgers.Address1 FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    var add2 = conn.ExecuteScalar<string>("SELECT Ledgers.Address2 FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    var loc = conn.ExecuteScalar<string>("SELECT Cities.Name FROM Ledgers LEFT OUTER JOIN Cities ON Ledgers.City_Id = Cities.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    var stcd = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM   Ledgers LEFT OUTER JOIN  States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    invoice.ShipDtls.Gstin = String.IsNullOrWhiteSpace(LedgerGSTIN) ? "URP" : LedgerGSTIN;
                    invoice.ShipDtls.LglNm = partyName;
                    invoice.ShipDtls.TrdNm = partyName2;
                    invoice.ShipDtls.Addr1 = add1;
                    invoice.ShipDtls.Addr2 = add2;
                    invoice.ShipDtls.Loc = loc;
                    partyPincode = conn.ExecuteScalar<string>("SELECT Ledgers.Pincode FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE Vouchers.Id = @Id", new { voucher.Id });
                    if (!(string.IsNullOrWhiteSpace(partyPincode)))
                    {
                        invoice.ShipDtls.Pin = int.Parse(partyPincode);
                    }
                    invoice.ShipDtls.Stcd = state;
                }
                // Dispatch details are driven only by DispatchFrom being non-blank, without
                // comparing any addresses.
                if (!(string.IsNullOrWhiteSpace(voucher.DispatchFrom)))
                {
                    invoice.DispDtls = new Dispdtls();
                    invoice.DispDtls.Nm = conn.ExecuteScalar("SELECT Ledgers.Name FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    invoice.DispDtls.Addr1 = conn.ExecuteScalar("SELECT Address1 FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    invoice.DispDtls.Addr2 = conn.ExecuteScalar("SELECT Address2 FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    invoice.DispDtls.Loc = conn.ExecuteScalar("SELECT Cities.Name as Name FROM Cities RIGHT OUTER JOIN  Ledgers ON Cities.Id = Ledgers.City_Id RIGHT OUTER JOIN   Vouchers ON Ledgers.Id = Vouchers.DispatchFrom    WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    partyPincode = "";
                    partyPincode = conn.ExecuteScalar("SELECT Pincode FROM Vouchers LEFT JOIN Ledgers ON Vouchers.DispatchFrom = Ledgers.Id WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                    if (!(string.IsNullOrWhiteSpace(partyPincode)))
                    {
                        invoice.DispDtls.Pin = int.Parse(partyPincode);
                    }
                    invoice.DispDtls.Stcd = conn.ExecuteScalar("SELECT States.GSTCode as GSTCode FROM States RIGHT OUTER JOIN  Ledgers ON States.Id = Ledgers.State_Id RIGHT OUTER JOIN   Vouchers ON Ledgers.Id = Vouchers.DispatchFrom    WHERE(((Vouchers.Id) = @Id))", new { voucher.Id }).ToString();
                }
                // The line items and the totals below are built exactly as in FillObject,
                // including the Auto Round Off handling.
                invoice.ItemList = new List<Itemlist>();
                foreach (VoucherMeta meta in voucher.Metas)
                {
                    Itemlist itemlist = new Itemlist();
                    meta.ItemNav = conn.Query<Item>("Select * from Items where Id=@ItemId", new { meta.ItemId }).FirstOrDefault();
                    itemlist.SlNo = meta.Serial.ToString();
                    itemlist.PrdDesc = meta.ItemNav.Name;
                    itemlist.HsnCd = meta.ItemNav.HSNCode;
                    meta.ItemNav.TaxCategoryNav = conn.Query<TaxCategory>("SELECT  * FROM  Items LEFT OUTER JOIN  TaxCategories ON Items.TaxCategoryId = TaxCategories.Id WHERE(Items.Id = @ItemId)", new { meta.ItemId }).FirstOrDefault();
                    if (meta.ItemNav.TaxCategoryNav.IsService != 1)
                    {
                        itemlist.IsServc = "N";
                        if (meta.ItemNav.RateOn == "Quintal")
                        {
                            itemlist.Qty = Math.Round(meta.Weight, 3);
                        }
                        else
                        {
                            itemlist.Qty = Math.Round(meta.Quantity, 3);
                        }
                        itemlist.Unit = meta.ItemNav.UOM.Length > 3 ? meta.ItemNav.UOM.Substring(0, 3) : meta.ItemNav.UOM;
                        itemlist.UnitPrice = Math.Round(meta.Rate, 2);
                    }
                    else
                    {
                        itemlist.IsServc = "Y";
                    }
                    itemlist.TotAmt = Math.Round(meta.Amount, 2);
                    itemlist.Discount = Math.Round(meta.Rebate1Amount + meta.Rebate2Amount + meta.Rebate3Amount, 2);
                    itemlist.PreTaxVal = Math.Round(meta.TaxableAmount, 2);
                    itemlist.AssAmt = Math.Round(meta.TaxableAmount, 2);
                    itemlist.GstRt = meta.ItemNav.TaxCategoryNav.GST.Round(2);
                    itemlist.IgstAmt = Math.Round(meta.IAmt, 2);
                    itemlist.CgstAmt = Math.Round(meta.CAmt, 2);
                    itemlist.SgstAmt = Math.Round(meta.SAmt, 2);
                    itemlist.CesRt = 0;
                    itemlist.CesAmt = 0.00f;
                    itemlist.CesNonAdvlAmt = 0;
                    itemlist.StateCesRt = 0;
                    itemlist.StateCesAmt = 0.00f;
                    itemlist.StateCesNonAdvlAmt = 0;
                    itemlist.OthChrg = 0;
                    itemlist.TotItemVal = Math.Round(itemlist.PreTaxVal + itemlist.IgstAmt + itemlist.CgstAmt + itemlist.SgstAmt, 2);
                    itemlist.AttribDtls = null;
                    itemlist.BchDtls = null;
                    invoice.ItemList.Add(itemlist);
                }
                invoice.ValDtls = new Valdtls();
                invoice.ValDtls.AssVal = Math.Round(voucher.Metas.Sum(o => o.TaxableAmount), 2);
                invoice.ValDtls.CgstVal = Math.Round(voucher.Metas.Sum(o => o.CAmt), 2);
                invoice.ValDtls.SgstVal = Math.Round(voucher.Metas.Sum(o => o.SAmt), 2);
                invoice.ValDtls.Discount = 0;
                invoice.ValDtls.IgstVal = Math.Round(voucher.Metas.Sum(o => o.IAmt), 2);
                invoice.ValDtls.CesVal = (decimal)0.00;
                invoice.ValDtls.StCesVal = 0.00f;
                invoice.ValDtls.OthChrg = Math.Round(voucher.Metas.Sum(o => o.TAmt), 2);
                decimal TotAmount = invoice.ValDtls.AssVal + invoice.ValDtls.CgstVal + invoice.ValDtls.SgstVal + invoice.ValDtls.IgstVal + invoice.ValDtls.OthChrg;
                var roundOff = conn.ExecuteScalar("SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Auto Round Off';").ToString();
                if (!(string.IsNullOrWhiteSpace(roundOff)))
                {
                    if (roundOff == "Yes")
                    {
                        invoice.ValDtls.RndOffAmt = Math.Round((Math.Round(TotAmount, MidpointRounding.AwayFromZero) - Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero)), 2, MidpointRounding.AwayFromZero);
                        invoice.ValDtls.TotInvVal = Math.Round(TotAmount, MidpointRounding.AwayFromZero);
                        invoice.ValDtls.TotInvValFc = Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        invoice.ValDtls.RndOffAmt = (decimal)0.00;
                        invoice.ValDtls.TotInvVal = Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero);
                        invoice.ValDtls.TotInvValFc = Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero);
                    }
                }
                else
                {
                    invoice.ValDtls.RndOffAmt = (decimal)0.00;
                    invoice.ValDtls.TotInvVal = Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero);
                    invoice.ValDtls.TotInvValFc = Math.Round(TotAmount, 2, MidpointRounding.AwayFromZero);
                }
                string transportName = conn.ExecuteScalar<string>("SELECT Ledgers.Name FROM Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.TransporterId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                string transportGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.TransporterId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                // Here the transporter GSTIN is sent only when the transporter name was found, and
                // the document number and date only when that GSTIN is non-null. Distance comes
                // from the LedgerId2 ledger.
                if (withEWB != 0)
                {
                    invoice.EwbDtls = new Ewbdtls();
                    invoice.EwbDtls.TransId = transportName != null ? transportGSTIN : null;
                    if (invoice.EwbDtls.TransId != null)
                    {
                        invoice.EwbDtls.TransDocNo = voucher.TransportDocNumber;
                        invoice.EwbDtls.TransDocDt = voucher.TransportDocDate > 0 ? Utility.ToDate(voucher.TransportDocDate).ToString("dd\\/MM\\/yyyy") : Utility.ToDate(voucher.VoucherDate).ToString("dd\\/MM\\/yyyy");
                    }
                    else
                    {
                        invoice.EwbDtls.TransDocNo = null;
                        invoice.EwbDtls.TransDocDt = null;
                    }
                    invoice.EwbDtls.VehNo = voucher.TransportVehicleNumber;
                    invoice.EwbDtls.TransName = transportName != null ? transportName : null;
                    int DistanceEway = conn.ExecuteScalar<int>("SELECT Ledgers.DistanceKM FROM   Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.Ledgerid2 WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                    invoice.EwbDtls.Distance = DistanceEway;
                    invoice.EwbDtls.VehType = "R";
                    invoice.EwbDtls.TransMode = "1";
                }
                else
                {
                    invoice.EwbDtls = null;
                }
                return invoice;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Turns a voucher into the EWayBill payload. It picks the ship-to party from the manual
        /// fields or the LedgerId2 ledger, reads the bill-to ledger (Ledger_Id) into ownPin1 to
        /// ownPin7, and classifies types 1 to 4 as FillObject does. It then fills the from, to,
        /// ship-to and dispatch fields by type, followed by the transport fields and one item per
        /// meta. There is no try/catch, so exceptions reach the caller unchanged.
        /// </summary>
        private EWayBill FillObjectEway(System.Data.IDbConnection conn, Voucher voucher, string manualShipTo = "No")
        {
            EWayBill itemObj = new EWayBill();
            // The whole States table is loaded once, so the manual branch can look up CashState's
            // code in memory.
            var States = conn.Query<State>("Select * from States").ToList();
            // This query has no WHERE clause, so ExecuteScalar returns the state code from the
            // first row the join produces. The int.Parse calls that use it later need it to be
            // numeric.
            string company2 = conn.ExecuteScalar<string>("SELECT States.GSTCode FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN States ON Branches.State = States.Id");
            string partyAddress1;
            string partyAddress2;
            string partyLocation;
            string partyPincode;
            string partyGSTIN;
            string partyName;
            // partyPOS and distance are ints. Dapper converts the text state code to a number,
            // which drops a leading zero, so "09" becomes 9.
            int partyPOS;
            int distance;
            if (manualShipTo == "Yes")
            {
                partyAddress1 = voucher.CashAddress1 == null ? "" : voucher.CashAddress1;
                partyAddress2 = voucher.CashAddress2 == null ? "" : voucher.CashAddress2;
                var partyLocation1 = conn.ExecuteScalar<string>("SELECT  Cities.Name FROM  Vouchers LEFT OUTER JOIN Cities ON Vouchers.CashCity = Cities.Id WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                var partyLocation2 = conn.ExecuteScalar<string>("SELECT Cities.Id FROM Cities RIGHT OUTER JOIN Ledgers ON Cities.Id = Ledgers.City_Id RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                var partyLocation3 = conn.ExecuteScalar<string>("SELECT Cities.Name FROM Cities RIGHT OUTER JOIN Ledgers ON Cities.Id = Ledgers.City_Id RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                partyLocation = voucher.CashCity != null ? partyLocation1 : partyLocation2 != null ? partyLocation3 : "";
                // Unlike FillObject, a blank CashPincode is not replaced by the ledger pincode; a
                // null value becomes an empty string.
                partyPincode = voucher.CashPincode == null ? "" : voucher.CashPincode;
                partyGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                partyName = voucher.CashCustomerName;
                State cashState = States.Where(o => o.Id == voucher.CashState).FirstOrDefault();
                // A CashState found in States supplies its code through int.Parse. Otherwise the
                // cash party ledger's state code is used, or 0 when it is NULL.
                partyPOS = cashState != null ? int.Parse(cashState.GSTCode) : conn.ExecuteScalar<int>("SELECT  States.GSTCode FROM  Ledgers LEFT OUTER JOIN States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                distance = conn.ExecuteScalar<int>("SELECT Ledgers.DistanceKM FROM   Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.CashPartyId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
            }
            else
            {
                partyAddress1 = conn.ExecuteScalar<string>("SELECT Ledgers.Address1 FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                partyAddress2 = conn.ExecuteScalar<string>("SELECT Ledgers.Address2 FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                partyLocation = conn.ExecuteScalar<string>("SELECT Cities.Name FROM  Ledgers LEFT OUTER JOIN Cities ON Ledgers.City_Id = Cities.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                partyPincode = conn.ExecuteScalar<string>("SELECT Ledgers.Pincode FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                partyGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM   Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                partyName = conn.ExecuteScalar<string>("SELECT Ledgers.Name FROM   Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                partyPOS = conn.ExecuteScalar<int>("SELECT  States.GSTCode FROM  Ledgers LEFT OUTER JOIN States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.LedgerId2 WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                distance = conn.ExecuteScalar<int>("SELECT Ledgers.DistanceKM FROM   Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.Ledgerid2 WHERE(Vouchers.Id = @Id)", new { voucher.Id });
            }
            // ownPin1 to ownPin7 hold, in order, the bill-to ledger's two address lines, its city
            // name, pincode, GSTIN, name and numeric state code. They form the "to" side for types
            // 1 and 3, and the GSTIN, name and state for every type.
            string ownPin1 = conn.ExecuteScalar<string>("SELECT Ledgers.Address1 FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE(Vouchers.Id = @Id)", new { voucher.Id });
            string ownPin2 = conn.ExecuteScalar<string>("SELECT Ledgers.Address2 FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE(Vouchers.Id = @Id)", new { voucher.Id });
            string ownPin3 = conn.ExecuteScalar<string>("SELECT Cities.Name FROM  Ledgers LEFT OUTER JOIN Cities ON Ledgers.City_Id = Cities.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE(Vouchers.Id = @Id)", new { voucher.Id });
            string ownPin4 = conn.ExecuteScalar<string>("SELECT Ledgers.Pincode FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE(Vouchers.Id = @Id)", new { voucher.Id });
            string ownPin5 = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM   Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE(Vouchers.Id = @Id)", new { voucher.Id });
            string ownPin6 = conn.ExecuteScalar<string>("SELECT Ledgers.Name FROM   Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE(Vouchers.Id = @Id)", new { voucher.Id });
            int ownPin7 = conn.ExecuteScalar<int>("SELECT States.GSTCode FROM  Ledgers LEFT OUTER JOIN States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.Ledger_Id WHERE(Vouchers.Id = @Id)", new { voucher.Id });
            string transportName = conn.ExecuteScalar<string>("SELECT Ledgers.Name FROM Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.TransporterId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
            string transportGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.TransporterId WHERE(Vouchers.Id = @Id)", new { voucher.Id });
            // Supply type O, sub-type 1 and document type INV are sent for every voucher, whatever
            // its voucher group.
            itemObj.supplyType = "O";
            itemObj.subSupplyType = "1";
            itemObj.subSupplyDesc = "";
            itemObj.docType = "INV";
            itemObj.docNo = voucher.FormatedNumber;
            itemObj.docDate = Utility.ToDate(voucher.VoucherDate).ToString("dd\\/MM\\/yyyy");
            // Same classification as FillObject, but comparing against the ownPin values, and
            // comparing state codes as ints.
            if (String.IsNullOrEmpty(voucher.DispatchFrom) && partyName == ownPin6 && ownPin1 == partyAddress1 && ownPin2 == partyAddress2 && ownPin3 == partyLocation && ownPin4 == partyPincode && ownPin7 == partyPOS)
            {
                itemObj.transactionType = 1;
            }
            else if (String.IsNullOrEmpty(voucher.DispatchFrom))
            {
                itemObj.transactionType = 2;
            }
            else if (!String.IsNullOrEmpty(voucher.DispatchFrom) && partyName == ownPin6 && ownPin1 == partyAddress1 && ownPin2 == partyAddress2 && ownPin3 == partyLocation && ownPin4 == partyPincode && ownPin7 == partyPOS)
            {
                itemObj.transactionType = 3;
            }
            else
            {
                itemObj.transactionType = 4;
            }



            // Types 1 and 2 ship from the branch. fromPincode uses int.Parse and fromPlace reads
            // Name from Query<City>, so a blank or non-numeric branch pincode throws. Type 1 sends
            // everything to the bill-to ledger, with null texts replaced by empty strings and a
            // blank GSTIN sent as "URP".
            if (itemObj.transactionType == 1)
            {
                voucher.BranchNav = conn.Query<Branch>("Select * from Branches where Id = @Id", new { Id = voucher.Branch_Id }).FirstOrDefault();
                string company = conn.ExecuteScalar<string>("Select Name from Businesses ");
                itemObj.fromGstin = voucher.BranchNav.GstNumber;
                itemObj.fromTrdName = company;
                itemObj.fromStateCode = int.Parse(company2);
                itemObj.fromAddr1 = voucher.BranchNav.Address1;
                itemObj.fromAddr2 = voucher.BranchNav.Address2;
                itemObj.fromPincode = int.Parse(voucher.BranchNav.PinCode);
                itemObj.fromPlace = conn.Query<City>("SELECT Cities.Name as Name FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN Cities ON Branches.City = Cities.Id WHERE Vouchers.Id = @Id", new { voucher.Id }).FirstOrDefault().Name;
                itemObj.actFromStateCode = int.Parse(company2);
                itemObj.toGstin = !String.IsNullOrEmpty(ownPin5) ? ownPin5 : "URP";
                itemObj.toTrdName = ownPin6;
                itemObj.toAddr1 = ownPin1 == null ? "" : ownPin1;
                itemObj.toAddr2 = ownPin2 == null ? "" : ownPin2;
                itemObj.toPlace = ownPin3 == null ? "" : ownPin3;
                itemObj.toPincode = ownPin4 == null ? "" : ownPin4;
                itemObj.toStateCode = ownPin7;
                itemObj.actToStateCode = ownPin7;
            }
            else if (itemObj.transactionType == 2)
            {
                voucher.BranchNav = conn.Query<Branch>("Select * from Branches where Id = @Id", new { Id = voucher.Branch_Id }).FirstOrDefault();
                string company = conn.ExecuteScalar<string>("Select Name from Businesses ");
                itemObj.fromGstin = voucher.BranchNav.GstNumber;
                itemObj.fromTrdName = company;
                itemObj.fromStateCode = int.Parse(company2);
                itemObj.fromAddr1 = voucher.BranchNav.Address1;
                itemObj.fromAddr2 = voucher.BranchNav.Address2;
                itemObj.fromPincode = int.Parse(voucher.BranchNav.PinCode);
                itemObj.fromPlace = conn.Query<City>("SELECT Cities.Name as Name FROM(Vouchers LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN Cities ON Branches.City = Cities.Id WHERE Vouchers.Id = @Id", new { voucher.Id }).FirstOrDefault().Name;
                itemObj.actFromStateCode = int.Parse(company2);
                itemObj.toGstin = !String.IsNullOrEmpty(ownPin5) ? ownPin5 : "URP";
                itemObj.toTrdName = ownPin6;
                itemObj.toStateCode = ownPin7;
                itemObj.shipToGSTIN = !String.IsNullOrEmpty(partyGSTIN) ? partyGSTIN : "URP";
                itemObj.shipToTradeName = partyName;
                itemObj.actToStateCode = partyPOS;
                itemObj.toAddr1 = partyAddress1 == null ? "" : partyAddress1;
                itemObj.toAddr2 = partyAddress2 == null ? "" : partyAddress2;
                itemObj.toPlace = partyLocation == null ? "" : partyLocation;
                itemObj.toPincode = partyPincode == null ? "" : partyPincode;
            }
            else if (itemObj.transactionType == 3)
            {
                voucher.BranchNav = conn.Query<Branch>("Select * from Branches where Id = @Id", new { Id = voucher.Branch_Id }).FirstOrDefault();
                string company = conn.ExecuteScalar<string>("Select Name from Businesses ");
                itemObj.fromGstin = voucher.BranchNav.GstNumber;
                itemObj.fromTrdName = company;
                itemObj.fromStateCode = int.Parse(company2);
                itemObj.dispatchFromGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.dispatchFromTradeName = conn.ExecuteScalar<string>("SELECT Ledgers.Name FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.fromAddr1 = conn.ExecuteScalar<string>("SELECT Ledgers.Address1 FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.fromAddr2 = conn.ExecuteScalar<string>("SELECT Ledgers.Address2 FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.fromPincode = conn.ExecuteScalar<int>("SELECT Ledgers.Pincode FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.fromPlace = conn.ExecuteScalar<string>("SELECT Cities.Name FROM  Ledgers LEFT OUTER JOIN Cities ON Ledgers.City_Id = Cities.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.actFromStateCode = conn.ExecuteScalar<int>("SELECT  States.GSTCode FROM  Ledgers LEFT OUTER JOIN States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.toGstin = !String.IsNullOrEmpty(ownPin5) ? ownPin5 : "URP";
                itemObj.toTrdName = ownPin6;
                itemObj.toAddr1 = ownPin1 == null ? "" : ownPin1;
                itemObj.toAddr2 = ownPin2 == null ? "" : ownPin2;
                itemObj.toPlace = ownPin3 == null ? "" : ownPin3;
                itemObj.toPincode = ownPin4 == null ? "" : ownPin4;
                itemObj.toStateCode = ownPin7;
                itemObj.actToStateCode = ownPin7;
            }
            else if (itemObj.transactionType == 4)
            {
                voucher.BranchNav = conn.Query<Branch>("Select * from Branches where Id = @Id", new { Id = voucher.Branch_Id }).FirstOrDefault();
                string company = conn.ExecuteScalar<string>("Select Name from Businesses ");
                itemObj.fromGstin = voucher.BranchNav.GstNumber;
                itemObj.fromTrdName = company;
                itemObj.fromStateCode = int.Parse(company2);
                itemObj.dispatchFromGSTIN = conn.ExecuteScalar<string>("SELECT Ledgers.GSTIN FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.dispatchFromTradeName = conn.ExecuteScalar<string>("SELECT Ledgers.Name FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.fromAddr1 = conn.ExecuteScalar<string>("SELECT Ledgers.Address1 FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.fromAddr2 = conn.ExecuteScalar<string>("SELECT Ledgers.Address2 FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.fromPincode = conn.ExecuteScalar<int>("SELECT Ledgers.Pincode FROM  Ledgers RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.fromPlace = conn.ExecuteScalar<string>("SELECT Cities.Name FROM  Ledgers LEFT OUTER JOIN Cities ON Ledgers.City_Id = Cities.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.actFromStateCode = conn.ExecuteScalar<int>("SELECT  States.GSTCode FROM  Ledgers LEFT OUTER JOIN States ON Ledgers.State_Id = States.Id RIGHT OUTER JOIN  Vouchers ON Ledgers.Id = Vouchers.DispatchFrom WHERE(Vouchers.Id = @Id)", new { voucher.Id });
                itemObj.toGstin = !String.IsNullOrEmpty(ownPin5) ? ownPin5 : "URP";
                itemObj.toTrdName = ownPin6;
                itemObj.toStateCode = ownPin7;
                itemObj.shipToGSTIN = !String.IsNullOrEmpty(partyGSTIN) ? partyGSTIN : "URP";
                itemObj.shipToTradeName = partyName;
                itemObj.actToStateCode = partyPOS;
                itemObj.toAddr1 = partyAddress1 == null ? "" : partyAddress1;
                itemObj.toAddr2 = partyAddress2 == null ? "" : partyAddress2;
                itemObj.toPlace = partyLocation == null ? "" : partyLocation;
                itemObj.toPincode = partyPincode == null ? "" : partyPincode;
            }
            // The transport fields are filled for every type. A missing document number,
            // transporter GSTIN or transporter name is sent as an empty string rather than null.
            itemObj.transDistance = distance;
            itemObj.transDocNo = voucher.TransportDocNumber == null ? "" : voucher.TransportDocNumber;
            // The document date is formatted only when TransportDocDate's text is exactly eight
            // characters long. A value of 0, or any other length, sends an empty string.
            itemObj.transDocDate = voucher.TransportDocDate.ToString().Length == 8 ? Utility.ToDate(voucher.TransportDocDate).ToString("dd\\/MM\\/yyyy") : "";
            itemObj.transporterId = !String.IsNullOrEmpty(transportGSTIN) ? transportGSTIN : "";
            itemObj.transporterName = !String.IsNullOrEmpty(transportName) ? transportName : "";
            itemObj.vehicleNo = voucher.TransportVehicleNumber;
            // Mode 1 is sent only when a vehicle number is present. Without one the mode is empty,
            // while the vehicle type stays R.
            itemObj.transMode = !String.IsNullOrEmpty(itemObj.vehicleNo) ? "1" : "";
            itemObj.vehicleType = "R";
            itemObj.itemList = new List<EwayItemlist>();
            // Each meta produces one item. The quantity is Quantity multiplied by VariantValue and
            // passed through .Round(2); for example, 10 and 2.5 give 25. The HSN code comes from
            // the meta, not from the item, and the unit is the item's UOM cut to three characters.
            foreach (var meta in voucher.Metas)
            {
                EwayItemlist ewayItem = new EwayItemlist();
                meta.ItemNav = conn.Query<Item>("Select * from Items where Id=@ItemId", new { meta.ItemId }).FirstOrDefault();
                ewayItem.productName = meta.ItemNav.Name;
                ewayItem.productDesc = meta.ItemNav.Name;
                ewayItem.hsnCode = meta.HSNCode == null ? "" : meta.HSNCode;
                ewayItem.quantity = (meta.Quantity * meta.VariantValue).Round(2);
                ewayItem.qtyUnit = meta.ItemNav.UOM.Length > 3 ? meta.ItemNav.UOM.Substring(0, 3) : meta.ItemNav.UOM;
                ewayItem.taxableAmount = meta.TaxableAmount.Round(2);
                // The three tax rates are the meta's own percentage fields, not the item's tax
                // category, which this method never loads.
                ewayItem.cgstRate = meta.CPer.Round(2);
                ewayItem.igstRate = meta.IPer.Round(2);
                ewayItem.sgstRate = meta.SPer.Round(2);
                // The cess amount and cess rate are zero on every item.
                ewayItem.cessNonAdvol = 0;
                ewayItem.cessRate = 0;
                itemObj.itemList.Add(ewayItem);
            }
            return itemObj;
        }
    }
}
