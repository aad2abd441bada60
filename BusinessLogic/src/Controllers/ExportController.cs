/*
 * An HTTP endpoint that serves reports and exports. It picks one by the string id in the route and
 * reads each one's parameters from request headers. Most reports share a single SQL Server
 * connection built from the request, and the helper's result is sent back as the response body.
 * One branch writes an e-way bill number to a voucher instead of building a report. Any exception
 * in the dispatch is logged and turned into a generic 500 reply. The class is partial and allows
 * CORS from any origin, header and method.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.IO;
using System.Web.Http.Cors;
using Dapper;
using System.Data.SqlClient;
using System.Data;
using System.Dynamic;
using System.Data.OleDb;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Web;
using DocumentFormat.OpenXml;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// Dispatches on the exact, case-sensitive id. Each case reads its headers and calls one
        /// helper, then returns either that helper's HttpResponseMessage or a response wrapping its
        /// return value. Any id that matches no case falls through to the 204 reply below.
        /// </summary>
        public HttpResponseMessage GetExport(string id)
        {
            try
            {
                // The connection is disposed as soon as any case returns, so a helper given cn
                // must be finished with it before returning. The connection is created before the
                // switch, even for ids that never touch the database.
                using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
                {
                    // These locals are declared once above the switch because all cases share one
                    // scope. For the same reason, values declared inside a case (LedgerId2, gstr1,
                    // env, env2, b1, vid) need names that are unique across the whole switch.
                    int fromDate; int toDate; string Mode; string LedgerId; string CrissCrossLedger;string jsonString;byte[] jsonByte; byte[] b;
                    switch (id)
                    {
                        
                        case "MenuList":
                            return LoadMenuList(cn);
                        case "Ledger":
                            // HttpHeaders.GetValues throws when the header is absent, and
                            // int.Parse throws on empty or non-numeric text. For example, a
                            // missing FromDate or a value of "2024-01-01" ends up in the catch
                            // block as a 500, not a 400.
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            LedgerId = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                            return Ledger(cn, LedgerId, fromDate, toDate, Mode);
                        case "AgentReport":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            LedgerId = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                            return Agent(cn, LedgerId, fromDate, toDate, Mode);
                        case "Outstanding":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            LedgerId = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                            return Outstanding(cn, LedgerId, fromDate, toDate, Mode);
                        case "CrissCrossOutstanding":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            LedgerId = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                            // Only this case needs the extra CrissCrossLedger header. The other
                            // outstanding-style cases read just the four common headers.
                            CrissCrossLedger = Request.Headers.GetValues("CrissCrossLedger").FirstOrDefault();
                            return CrissCrossOutstanding(cn, LedgerId, CrissCrossLedger, fromDate, toDate, Mode);
                        case "CrissCrossLedger":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            LedgerId = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                            // LedgerId2 is a second ledger read only for this case. Its name must
                            // not clash with any other local in the switch.
                            string LedgerId2 = Request.Headers.GetValues("LedgerId2").FirstOrDefault();
                            b = CrisCrossLedgerPdf(cn, LedgerId, fromDate, toDate, LedgerId2, Mode);
                            // When a byte array goes back through CreateResponse, it is serialized
                            // by the negotiated formatter. With the JSON formatter, that makes it
                            // a base64 string rather than raw file bytes.
                            return Request.CreateResponse(HttpStatusCode.OK, b);                       
                        case "GSTR3B":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            // Mode is optional for the GST cases and defaults to "Business" when
                            // the header is absent. The ledger-style cases above call GetValues
                            // directly, so for them Mode is required.
                            Mode = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                            b = GSTR3B(cn, fromDate, toDate);
                            return Request.CreateResponse(HttpStatusCode.OK, b);    
                        case "GSTR3BExcel":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                            b = GSTR3BExcel(cn, fromDate, toDate);
                            return Request.CreateResponse(HttpStatusCode.OK, b);
                        case "GSTR1Json":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                            jsonString = GSTR1Json(cn, fromDate, toDate);
                            // The JSON text is turned into bytes with ASCII encoding, so any
                            // character above 127 becomes '?'. The byte array is then sent like
                            // the PDF and Excel outputs.
                            jsonByte = System.Text.Encoding.ASCII.GetBytes(jsonString);
                            return Request.CreateResponse(HttpStatusCode.OK, jsonByte);
                        case "GSTR1":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                            var gstr1 = GSTR1(cn, fromDate, toDate);
                            return Request.CreateResponse(HttpStatusCode.OK, gstr1);
                        // The envelope cases need only LedgerId and no date range.
                        case "Envelope":                            
                            LedgerId = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                            var env = Envelope(cn, LedgerId);
                            return Request.CreateResponse(HttpStatusCode.OK, env);
                        case "EnvelopeWithPrinting":
                            LedgerId = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                            var env2 = EnvelopeWithPrinting(cn, LedgerId);
                            return Request.CreateResponse(HttpStatusCode.OK, env2);
                        case "GSTR9":
                            Mode = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                            var gstr9 = GSTR9(cn);
                            return Request.CreateResponse(HttpStatusCode.OK, gstr9);
                        case "IFF":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                            jsonString = IFF(cn, fromDate, toDate);
                            jsonByte = System.Text.Encoding.ASCII.GetBytes(jsonString);
                            return Request.CreateResponse(HttpStatusCode.OK, jsonByte);
                        case "Kanta":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            // KantaReport, PurchaNakal, LedgerGroup, DetailLedger and BarReport
                            // are called without cn. This open connection is not handed to them.
                            byte[] b1 = KantaReport(fromDate, toDate, Mode);
                            return Request.CreateResponse(HttpStatusCode.OK, b1);
                         case "PurchaNakal":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.GetValues("Mode").FirstOrDefault();                           
                            b = PurchaNakal(fromDate, toDate, Mode);
                            return Request.CreateResponse(HttpStatusCode.OK, b);
                        case "LedgerGroup":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            LedgerId = Request.Headers.GetValues("LedgerId").FirstOrDefault();                           
                            return LedgerGroup(LedgerId,fromDate, toDate, Mode);
                        case "DetailLedger":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            LedgerId = Request.Headers.GetValues("LedgerId").FirstOrDefault();                             
                            b=DetailLedger(fromDate, toDate, Mode, LedgerId);
                            return Request.CreateResponse(HttpStatusCode.OK, b);
                        case "OutstandingAll":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.GetValues("Mode").FirstOrDefault();                           
                            // OutstandingAll takes no LedgerId, only the date range and Mode. Like
                            // Ledger, Agent and Outstanding, it returns its own
                            // HttpResponseMessage, which is passed through unchanged.
                            return OutstandingAll(cn,fromDate, toDate, Mode);
                        case "BarReport":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            Mode = Request.Headers.GetValues("Mode").FirstOrDefault();                           
                             b = BarReport(fromDate, toDate, Mode);
                            return Request.CreateResponse(HttpStatusCode.OK, b);
                        case "UpdateEwayBillNumber":
                            // Both the voucher id and the new number come from headers as raw
                            // strings, with no parsing here. A missing header throws and becomes a
                            // 500 through the catch.
                            string vid = Request.Headers.GetValues("vid").FirstOrDefault();
                            string ewaybillnumber = Request.Headers.GetValues("ewaybillnumber").FirstOrDefault();
                            // The reply is "done" with 200 whenever the update does not throw,
                            // including when no voucher matched vid.
                            UpdateEwayBillNumber(vid, ewaybillnumber);
                            return Request.CreateResponse(HttpStatusCode.OK, "done");
                    }
                    // This is reached only when no case matched. The reply echoes the requested id
                    // in its message.
                    return Request.CreateResponse(HttpStatusCode.NoContent, id + " report does not exist.");
                }
            }
            catch (Exception ex)
            {
                // The full exception, including its stack trace, goes only to the trace listeners.
                // The client gets a fixed message with no detail.
                System.Diagnostics.Trace.TraceError(ex.ToString());
                return Request.CreateResponse(HttpStatusCode.InternalServerError, "An error occurred while processing the request.");
            }


        }


        /// <summary>
        /// Opens its own connection rather than using the one from GetExport, so it can also be
        /// called outside that switch. It needs Request to be set, because the connection string is
        /// derived from it.
        /// </summary>
        public void UpdateEwayBillNumber(string vid,string ewaybillnumber )
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
               // Dapper opens the closed connection itself and sends both values as SQL
               // parameters. The affected-row count it returns is not checked, so zero matches and
               // one match behave the same to the caller.
               var res= cn.Execute("update vouchers set EwayBill = @EwayBill where id = @Id", new { EwayBill = ewaybillnumber, Id = vid });
                
            }
        }
    }
}
