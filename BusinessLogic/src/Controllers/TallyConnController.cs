/*
 * Builds XML import documents for an accounting package from database rows and returns them as the
 * body of an HTTP reply. GetExport chooses a builder by the id string, reads the Mode, FromDate
 * and ToDate headers the chosen export needs, opens one SQL connection for the request and passes
 * it to that builder. LedgerGroup queries the user-defined ledger groups, appends a fixed set of
 * groups, renames some parent groups, and serializes the filled envelope object graph with
 * XmlSerializer into a string. Any exception in a request is turned into a 500 reply.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Xml.Serialization;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public partial class TallyConnController : ApiController
    {
        /// <summary>
        /// Each recognised id returns 200 with the built XML string as the reply content. An
        /// unrecognised id returns 204 with a message instead. The switch compares id by exact,
        /// case-sensitive text, so "ledger" falls to the default case.
        /// </summary>
        public HttpResponseMessage GetExport(string id)
        {
            try
            {

                // The connection string comes from the current request. The using block disposes
                // the connection on every path out of the switch, including each return and any
                // exception thrown by a builder.
                using (System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(this.Request)))
                {
                    string resxml = "";
                    byte[] fileBytes;
                    string mode;
                    int fromDate;
                    int toDate;
                    switch (id)
                    {
                        case "LedgerGroup":
                            resxml = LedgerGroup(conn);
                            fileBytes = Encoding.ASCII.GetBytes(resxml);
                            return Request.CreateResponse(HttpStatusCode.OK, resxml);

                        case "Ledger":
                            // HttpHeaders.GetValues throws InvalidOperationException when the
                            // header is absent, so a request without Mode reaches the catch block
                            // and gets a 500 reply rather than a null mode. If the header is
                            // repeated, only its first value is used.
                            mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            resxml = Ledger(conn, mode);
                            fileBytes = Encoding.ASCII.GetBytes(resxml);
                            return Request.CreateResponse(HttpStatusCode.OK, resxml);

                        case "Receipt":
                            // The headers are read in order FromDate, ToDate, then Mode, so the
                            // first missing or bad header is the one that fails. int.Parse accepts
                            // only a plain integer: a value such as "abc" or an empty header
                            // throws FormatException and the request ends with a 500 reply. The
                            // same three header reads repeat for every dated export below.
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            resxml = Receipt(conn, fromDate, toDate, mode);
                            fileBytes = Encoding.ASCII.GetBytes(resxml);
                            return Request.CreateResponse(HttpStatusCode.OK, resxml);

                        case "Payment":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            resxml = Payment(conn, fromDate, toDate, mode);
                            fileBytes = Encoding.ASCII.GetBytes(resxml);
                            return Request.CreateResponse(HttpStatusCode.OK, resxml);

                        case "Contra":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            resxml = Contra(conn, fromDate, toDate, mode);
                            fileBytes = Encoding.ASCII.GetBytes(resxml);
                            return Request.CreateResponse(HttpStatusCode.OK, resxml);

                        case "Journal":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            resxml = Journal(conn, fromDate, toDate, mode);
                            fileBytes = Encoding.ASCII.GetBytes(resxml);
                            return Request.CreateResponse(HttpStatusCode.OK, resxml);

                        case "Sale":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            resxml = Sale(conn, fromDate, toDate, mode);
                            fileBytes = Encoding.ASCII.GetBytes(resxml);
                            return Request.CreateResponse(HttpStatusCode.OK, resxml);

                        case "Purchase":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            resxml = Purchase(conn, fromDate, toDate, mode);
                            fileBytes = Encoding.ASCII.GetBytes(resxml);
                            return Request.CreateResponse(HttpStatusCode.OK, resxml);

                        case "CreditNote":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            resxml = CreditNote(conn, fromDate, toDate, mode);
                            fileBytes = Encoding.ASCII.GetBytes(resxml);
                            return Request.CreateResponse(HttpStatusCode.OK, resxml);

                        case "DebitNote":
                            fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                            toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                            mode = Request.Headers.GetValues("Mode").FirstOrDefault();
                            resxml = DebitNote(conn, fromDate, toDate, mode);
                            fileBytes = Encoding.ASCII.GetBytes(resxml);
                            return Request.CreateResponse(HttpStatusCode.OK, resxml);

                        // The message text goes out with a 204 status.
                        default:
                            return Request.CreateResponse(HttpStatusCode.NoContent, id + " report does not exist.");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Every failure, including bad headers and query errors, ends up here. The details
                // are logged on the server and the reply carries a plain message.
                System.Diagnostics.Trace.TraceError(ex.ToString());
                return Request.CreateResponse(HttpStatusCode.InternalServerError, "An error occurred while processing the request.");
            }
        }

        /// <summary>
        /// Returns the serialized envelope. Its header asks for "Import Data" and its request
        /// description names "All Masters". It holds one GROUP message for each database row and
        /// for each fixed group appended below.
        /// </summary>
        public static string LedgerGroup(System.Data.IDbConnection conn)
        {
            ENVELOPE envelope = new ENVELOPE();
            string resxml = "";
            envelope.HEADER = new clsHEADER();
            envelope.HEADER.TALLYREQUEST = "Import Data";
            envelope.BODY = new clsBODY();
            envelope.BODY.IMPORTDATA = new clsIMPORTDATA();
            envelope.BODY.IMPORTDATA.REQUESTDESC = new clsREQUESTDESC();
            envelope.BODY.IMPORTDATA.REQUESTDESC.REPORTNAME = "All Masters";

            List<clsTALLYMESSAGE> DATA = new List<clsTALLYMESSAGE>();
            // The self-join turns each group's Under id into the parent's name. The LEFT JOIN
            // keeps a group whose Under matches no row, with Under null. IsSystem = 0 drops
            // built-in groups. The ORDER BY sorts only the queried rows; the fixed groups added
            // next always come after them.
            string qrystr = "SELECT        LedgerGroups.Name AS LedgerGroup, LedgerGroups_1.Name AS Under, LedgerGroups.IsSystem FROM LedgerGroups LEFT OUTER JOIN LedgerGroups LedgerGroups_1 ON LedgerGroups.Under = LedgerGroups_1.Id WHERE(LedgerGroups.IsSystem = 0) order by LedgerGroups.Name";
            List<ModLedgerGroup> lst = conn.Query<ModLedgerGroup>(qrystr).ToList();

            // These six groups are appended whatever the database holds, so a stored non-system
            // group with one of these names is emitted twice. AGENT is added before BROKER, so
            // BROKER's parent appears earlier in the same document.
            ModLedgerGroup mlg = new ModLedgerGroup();
            mlg.LedgerGroup = "AGENT";
            mlg.Under = "SUNDRY CREDITORS";
            lst.Add(mlg);

            mlg = new ModLedgerGroup();
            mlg.LedgerGroup = "CUSTOMER";
            mlg.Under = "SUNDRY DEBTORS";
            lst.Add(mlg);

            mlg = new ModLedgerGroup();
            mlg.LedgerGroup = "BROKER";
            mlg.Under = "AGENT";
            lst.Add(mlg);

            mlg = new ModLedgerGroup();
            mlg.LedgerGroup = "GODOWN";
            mlg.Under = "CURRENT ASSETS";
            lst.Add(mlg);

            mlg = new ModLedgerGroup();
            mlg.LedgerGroup = "MILL";
            mlg.Under = "SUNDRY CREDITORS";
            lst.Add(mlg);

            mlg = new ModLedgerGroup();
            mlg.LedgerGroup = "TRANSPORT";
            mlg.Under = "SUNDRY CREDITORS";
            lst.Add(mlg);

            if (lst.Count != 0)
            {
                foreach (var Dlst in lst)
                {
                    clsTALLYMESSAGE DataObject = new clsTALLYMESSAGE();
                    DataObject.GROUP = new clsGROUP();
                    // The group name fills RESERVEDNAME, NAME and, further down, the language name
                    // list, so all three always carry the same text.
                    DataObject.GROUP.RESERVEDNAME = Dlst.LedgerGroup;
                    DataObject.GROUP.NAME = Dlst.LedgerGroup;
                    // Both sides are compared upper-cased, so the stored casing of a parent name
                    // does not matter, but each literal here must match the stored text exactly in
                    // its spacing and punctuation. Under is null for a group whose parent row is
                    // missing, and such a group is sent with no parent.
                    if (Dlst.Under == null)
                    {
                        DataObject.GROUP.PARENT = null;
                    }
                    else if (Dlst.Under.ToUpper() == "EXPENDITURE ACCOUNT (DIRECT)")
                    {
                        // Example: a stored parent "Expenditure Account (Direct)" upper-cases to
                        // "EXPENDITURE ACCOUNT (DIRECT)" and is sent as "Expenses (Direct)".
                        DataObject.GROUP.PARENT = "Expenses (Direct)";
                    }
                    else if (Dlst.Under.ToUpper() == "EXPENDITURE ACCOUNT (INDIRECT )")
                    {
                        // This literal has a space before the closing bracket. A stored
                        // "Expenditure Account (Indirect)" without that space matches no branch
                        // and is sent unchanged by the final else.
                        DataObject.GROUP.PARENT = "Expenses (Indirect)";
                    }
                    else if (Dlst.Under.ToUpper() == "SECURE LOANS")
                    {
                        DataObject.GROUP.PARENT = "Secured Loans";
                    }
                    else if (Dlst.Under.ToUpper() == "SECURITY & DEPOSITS (ASSETS)")
                    {
                        DataObject.GROUP.PARENT = "Deposits (Asset)";
                    }
                    else if (Dlst.Under.ToUpper() == "SUSPENSE ACCOUNT (TEMPORARY A/C)")
                    {
                        DataObject.GROUP.PARENT = "Suspense A/c";
                    }
                    else if (Dlst.Under.ToUpper() == "UNSECURE LOANS")
                    {
                        DataObject.GROUP.PARENT = "Unsecured Loans";
                    }
                    else if (Dlst.Under.ToUpper() == "LOAN & ADVANCES (ASSESTS)")
                    {
                        DataObject.GROUP.PARENT = "Loans & Advances (Asset)";
                    }
                    else if (Dlst.Under.ToUpper() == "LOAN (LIABILITIES)")
                    {
                        DataObject.GROUP.PARENT = "Loans (Liability)";
                    }
                    else
                    {
                        // Any other parent passes through with its stored casing. For example, the
                        // fixed CUSTOMER group goes out with the upper-case parent "SUNDRY
                        // DEBTORS".
                        DataObject.GROUP.PARENT = Dlst.Under;
                    }

                    // The three flags are sent as "No" for every group, stored or fixed.
                    DataObject.GROUP.ISSUBLEDGER = "No";
                    DataObject.GROUP.ISBILLWISEON = "No";
                    DataObject.GROUP.ISCOSTCENTRESON = "No";

                    // The name list carries a single entry of type "String" holding the group's
                    // own name.
                    DataObject.GROUP.LANGUAGENAME_LIST = new clsLANGUAGENAMELIST();
                    DataObject.GROUP.LANGUAGENAME_LIST.NAME_LIST = new clsNAMELISTGrp();
                    DataObject.GROUP.LANGUAGENAME_LIST.NAME_LIST.TYPE = "String";
                    DataObject.GROUP.LANGUAGENAME_LIST.NAME_LIST.NAME = Dlst.LedgerGroup;

                    DATA.Add(DataObject);
                }

                // The whole message list is attached at once, after the loop, so the serialized
                // order is the order of lst.
                envelope.BODY.IMPORTDATA.REQUESTDATA = DATA;
                // The serializer is built from the runtime type of envelope, so the XML element
                // names follow the envelope classes' names and any XML attributes on them.
                XmlSerializer envelopeSerializer = new XmlSerializer(envelope.GetType());
                using (StringWriter data = new StringWriter())
                {
                    // StringWriter reports UTF-16 as its encoding, so the XML declaration in the
                    // returned string names utf-16, even though the text is later handled as a
                    // .NET string.
                    envelopeSerializer.Serialize(data, envelope);
                    resxml = data.ToString();
                }

            }
            // The result stays the empty string only when lst is empty. Otherwise it is the
            // complete serialized envelope.
            return resxml;
        }

    }
}
