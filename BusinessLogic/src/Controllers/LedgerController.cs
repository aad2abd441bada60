/*
 * Serves the ledger resource over HTTP: a filtered, ordered list, one ledger with its account
 * entries and opening adjustments, and create, patch and delete. Each action opens its own
 * connection from the connection string that Utility derives from the request. Create and patch
 * store the Ledgers row, then call WriteOpening to rebuild the ledger's voucher-less AccountsBooks
 * rows (and Adjustments rows when bill-wise balances are kept), and answer with a fresh read
 * through GetLedger. Delete refuses a ledger still referenced elsewhere and removes its
 * voucher-less rows before the ledger itself.
 */
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class LedgerController : ApiController
    {
        // GET: api/Ledgers
        public IHttpActionResult GetLedgers(string select = "Id,Name,Alias,GSTIN,Address1,LedgerGroupNav.Name as Under",
            string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Operator words change only when surrounded by single spaces, so "Status eq 1"
                // becomes "Status = 1" and double quotes become single quotes for SQL literals;
                // the regex then drops the dot after the listed table names, so
                // "LedgerGroups.Name" becomes "LedgerGroupsName", a computed column of the inner
                // query.
                try
                {
                    where = where.Replace("\"", "'")
                   .Replace(" eq ", " = ")
                   .Replace(" ne ", " != ")
                   .Replace(" gt ", " > ")
                   .Replace(" ge ", " >= ")
                   .Replace(" lt ", " < ")
                   .Replace(" le ", " <= ")
                   .Replace(" not ", " NOT ")
                   .Replace(" add ", " + ")
                   .Replace(" sub ", " - ")
                   .Replace(" mul ", " * ")
                   .Replace(" div ", " / ")
                   .Replace(" mod ", " % ");
                    where = Regex.Replace(where, @"\b(LedgerGroups|States|Cities|Branches|UserInfoes|LedgerClubs)\.", "$1");
                    // IsFilter receives both the where and orderby text, the extra computed column
                    // names and the Ledger type; when it reports false the request gets 400 before
                    // any SQL is built.
                    if (!Utility.IsFilter(new[] { where, orderby }, "LedgerGroupsName,StatesName,CitiesName,TransporterName,SalesManName,PaymentCollectorName,BranchesName,UserInfoesName,LedgerClubsName,SisterConcernName,LedgerGroupsHierarchyId", typeof(Ledger)))
                    {
                        return BadRequest();
                    }
                    // The inner query adds names looked up by correlated subqueries to every
                    // Ledgers row. Ledgers is aliased four times because transporter, salesman,
                    // payment collector and sister concern are ledger ids. The outer where and
                    // order by run against rec, so filters can use those names as columns.
                    var ledgers = db.Query<dynamic>("select rec.*,rec.LedgerGroupsName,rec.StatesName,rec.CitiesName,rec.TransporterName,rec.SalesManName,rec.PaymentCollectorName,rec.BranchesName,rec.UserInfoesName,rec.LedgerClubsName,rec.SisterConcernName,rec.LedgerGroupsHierarchyId" +
                        " from (SELECT Ledgers.*, (select LedgerGroups.Name from LedgerGroups where Ledgers.GroupId = LedgerGroups.Id) LedgerGroupsName,(select  States.Name from States where Ledgers.State_Id = States.Id)  StatesName,(select Cities.Name from Cities where Ledgers.City_Id = Cities.Id) CitiesName, (select Ledgers_1.Name from Ledgers Ledgers_1 where Ledgers.TransporterId = Ledgers_1.Id) TransporterName,(select  Ledgers_2.Name from Ledgers Ledgers_2 where Ledgers.SalesManId = Ledgers_2.Id) SalesManName,(select  Ledgers_3.Name  from Ledgers Ledgers_3 where Ledgers.PaymentCollectorId = Ledgers_3.Id) PaymentCollectorName,(select  Branches.Name from Branches where Ledgers.Branch_Id = Branches.Id) BranchesName, (select UserInfoes.Name from UserInfoes where Ledgers.EnteredBy = UserInfoes.Id) UserInfoesName, (select LedgerClubs.Name from LedgerClubs where Ledgers.LedgerClubId = LedgerClubs.Id) LedgerClubsName, (select Ledgers_4.Name from  Ledgers Ledgers_4 where Ledgers.SisterConcernLedgerId = Ledgers_4.Id) SisterConcernName,(select LedgerGroups.HierarchyId from LedgerGroups where Ledgers.GroupId = LedgerGroups.Id) LedgerGroupsHierarchyId from Ledgers) as rec where " + where + " order by " + orderby + " ;").ToList();


                    // Paging is done in memory after the whole result is read; take 0, the
                    // default, returns every row and ignores skip, while skip=20, take=10 returns
                    // rows 21 to 30.
                    if (take > 0)
                    {
                        ledgers = ledgers.Skip(skip).Take(take).ToList();
                    }
                    return Ok(ledgers);
                }
                catch (Exception ex)
                {
                    // Any exception, including an SQL error from a malformed filter, becomes 400
                    // carrying the exception message.
                    return BadRequest(ex.Message);
                }
            }
        }

        // GET: api/Ledgers/5
        [ResponseType(typeof(Ledger))]
        public HttpResponseMessage GetLedger(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var ledger = db.Query<Ledger>("Select * from Ledgers where Id = @id", new { id }).FirstOrDefault();
                if (ledger == null)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // The JSON round trip yields a separate Ledger object, which receives Accounts and
                // Adjustments and is serialised again as the response body.
                var jsonledger = JsonConvert.SerializeObject(ledger);
                var ledger_new = JsonConvert.DeserializeObject<Ledger>(jsonledger);

                // Accounts holds every AccountsBooks row of the ledger ordered by Serial, whereas
                // Adjustments holds only rows with no voucher.
                var accounts = db.Query<AccountsBook>("Select * from AccountsBooks where Ledger_Id=@id order by Serial", new { id });
                var jsonAccounts = JsonConvert.SerializeObject(accounts);
                ledger_new.Accounts = JsonConvert.DeserializeObject<List<AccountsBook>>(jsonAccounts);

                var adjustments = db.Query<Adjustment>("Select * from Adjustments where LedgerId=@id and Voucher_Id is null order by Serial", new { id }).ToList();
                var jsonadjustments = JsonConvert.SerializeObject(adjustments);
                ledger_new.Adjustments = JsonConvert.DeserializeObject<List<Adjustment>>(jsonadjustments);

                var jsonledger_new = JsonConvert.SerializeObject(ledger_new);

                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(jsonledger_new, Encoding.UTF8, "application/json");
                return resp;
            }

        }

        // PATCH: api/Ledgers/5
        [ResponseType(typeof(Ledger))]
        public HttpResponseMessage PatchLedger(string id, Ledger ledgerUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id must equal the body's Id; otherwise 400 is returned before anything
                // is written.
                if (id != ledgerUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // EnteredBy is set from GetAuth, replacing whatever the client sent.
                ledgerUI.EnteredBy = Utility.GetAuth(Request, db);
                // Zero affected rows means no ledger has this Id, so 404 is returned and the
                // opening rows are left untouched.
                if (Utility.Update(db, "Ledgers", ledgerUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // Openings are rebuilt after the update so they follow the new field values; the
                // reply is the ledger read back through GetLedger.
                WriteOpening(db, ledgerUI);
                return GetLedger(id);
            }
        }

        // POST: api/Ledgers
        [ResponseType(typeof(Ledger))]
        public HttpResponseMessage PostLedger(Ledger ledger)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                ledger.EnteredBy = Utility.GetAuth(Request, db);
                try
                {
                    // FitLedger gets a one-element list; any exception it throws becomes 400 with
                    // its message, and nothing is inserted.
                    Utility.FitLedger(db, new List<Ledger> { ledger });
                }
                catch (Exception ex)
                {
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, ex.Message);
                }
                Utility.Insert(db, "Ledgers", ledger);
                WriteOpening(db, ledger);
                // GetLedger reads by ledger.Id as it stands after FitLedger and Insert.
                return GetLedger(ledger.Id);
            }
        }

        // DELETE: api/Ledgers/5
        public HttpResponseMessage DeleteLedger(string id)
        {
            // The existence check uses its own connection, opened and closed before the main one.
            if (!LedgerExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A ledger found by InUse among the LedgerReferences gets 409 with a message, and
                // nothing is deleted.
                if (MergeController.InUse(db, MergeController.LedgerReferences, id))
                {
                    return Request.CreateResponse(HttpStatusCode.Conflict, new { Message = "The ledger is in use and can't be deleted." });
                }
                // Voucher-less AccountsBooks and Adjustments rows go first, then the Ledgers row.
                db.Execute("Delete from AccountsBooks where Ledger_Id = @id and VoucherId is null", new { id });
                db.Execute("Delete from Adjustments where LedgerId = @id and Voucher_Id is null", new { id });
                db.Execute("Delete from Ledgers where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>Posts the ledger's opening balance, and its opening bill when it keeps bill-wise balances, as ReWrite does.</summary>
        internal static void WriteOpening(IDbConnection db, Ledger ledger)
        {
            // The ledger's voucher-less AccountsBooks rows are deleted before the new ones are
            // inserted, so repeated calls from every patch replace the opening entries instead of
            // adding more. Adjustments are rebuilt only when MaintainBalanceAdjustment is 1; with
            // any other value the existing voucher-less adjustments stay as they are.
            db.Execute("Delete from AccountsBooks where Ledger_Id = @Id and VoucherId is null", new { ledger.Id });
            Utility.WriteAccountBookOpening(db, ledger).ForEach(o => Utility.Insert(db, "AccountsBooks", o));
            if (ledger.MaintainBalanceAdjustment == 1)
            {
                db.Execute("Delete from Adjustments where LedgerId = @Id and Voucher_Id is null", new { ledger.Id });
                Utility.WriteAdjustmentOpening(db, ledger).ForEach(o => Utility.Insert(db, "Adjustments", o));
            }
        }

        private bool LedgerExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // With GROUP BY Id HAVING Id = @id the query returns one row with a count when the
                // ledger exists and no row otherwise, which ExecuteScalar<int> turns into 0.
                int count = db.ExecuteScalar<int>("SELECT Count(Id) AS Count FROM Ledgers GROUP BY Id HAVING Id = @id", new { id });
                return count > 0;
            }
        }
    }
}
