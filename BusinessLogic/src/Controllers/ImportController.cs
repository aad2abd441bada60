/*
 * Receives a base64-encoded file together with an import kind, decodes the file into a memory
 * stream and passes that stream to the controller's import method for that kind, whose response is
 * returned as is. Unknown kinds get a 204 NoContent status with a message that names the kind. The
 * file also declares token shapes: EWayBillToken holds string status, auth token and sek values,
 * EInvoiceToken holds a numeric Status with token data and loosely typed details, and ErrorDetail
 * pairs a code with a Desc.
 */
#region
using BusinessLogic.Models;
using Microsoft.Owin;
using MimeKit;
using MimeKit.Text;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using Dapper;
using ClosedXML.Excel;
#endregion

namespace BusinessLogic.Controllers
{
    public class EWayBillToken
    {
        public string status { get; set; }

        public string authtoken { get; set; }

        public string sek { get; set; }
    }

    public class EInvoiceToken
    {
        public int Status { get; set; }
        public TokenData Data { get; set; }
        /// <summary>
        /// Typed as object, so these members carry whatever shape the payload gives them, with no
        /// fixed layout.
        /// </summary>
        public object ErrorDetails { get; set; }
        public object InfoDtls { get; set; }
    }

    public class ErrorDetail
    {
        public string InfCd { get; set; }
        public Desc Desc { get; set; }
    }

    #region ImportController
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public partial class ImportController : ApiController
    {
        #region POST: PostReports
        /// <summary>
        /// The id must match one of the case labels exactly, including letter case, and the file
        /// arrives as a base64 string in the request body.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage PostReports(string id, [FromBody]
                                               string Base64File)
        {
            // Each matched case builds its own stream from freshly decoded bytes, so decoding only
            // happens once a known kind is chosen.
            MemoryStream ms;
            switch (id)
            {
                case "City":
                    // Convert.FromBase64String throws on a null or malformed string, so a bad body
                    // fails here before any import runs.
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return City(ms);
                case "State":
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return State(ms);
                case "Ledger":
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return Ledger(ms);
                #region OpeningBalance
                case "OpeningBalance":
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return OpeningBalance(ms);
                #endregion
                #region Stock
                case "Stock":
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return Stock(ms);
                #endregion
                #region PartyWiseRate
                case "PartyWiseRate":
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return PartyWiseRate(ms);
                #endregion
                case "LedgerGroup":
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return LedgerGroup(ms);
                case "Item":
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return Item(ms);
                case "ItemGroup":
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return ItemGroup(ms);
                case "ItemGroup2":
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return ItemGroup2(ms);
                case "ItemGroup3":
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return ItemGroup3(ms);
                case "ItemGroup4":
                    ms = new MemoryStream(System.Convert.FromBase64String(Base64File));
                    return ItemGroup4(ms);
                // An unknown id never decodes the body, so even a malformed file gets this answer;
                // for example, id "Town" yields "Town report does not exist."
                default:
                    var msg = id + " report does not exist.";
                    return Request.CreateResponse(HttpStatusCode.NoContent, msg);
            }
        }
        #endregion
    }
    #endregion
}
