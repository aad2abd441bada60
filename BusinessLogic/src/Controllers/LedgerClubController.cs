/*
 * Serves list, read, update, create and delete actions over the LedgerClubs table, and each action
 * opens its own SqlConnection from Utility's request-based connection string. Update and create
 * set EnteredBy to the current user and write through Utility.Update or Utility.Insert. Both then
 * answer by calling the read action, so the client gets the stored row. The list action has
 * Utility.IsFilter vet the caller's filter and sort before joining them into SQL, and it pages in
 * memory.
 */
namespace BusinessLogic.Controllers
{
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
    using System.Text;
    using System.Web.Http;
    using System.Web.Http.Cors;
    using System.Web.Http.Description;
    /// <summary>
    /// Ledger Clubs
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class LedgerClubController : ApiController
    {
        /// <summary>
        /// With the defaults, the action returns active rows (Status=1) ordered by Name with no
        /// paging.
        /// </summary>
        public HttpResponseMessage GetLedgerClubs(string select = "Id,Name", string where = "Status=1"
             , string orderby = "Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge "
                 , " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ")
                 .Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");
                // The rewritten filter and the sort are checked against LedgerClub with no extra
                // names; for example, Status eq 1 and Name ne "X" becomes Status = 1 and Name !=
                // 'X' before the check, and a false result gives 400.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(LedgerClub)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Filter and sort are joined into the statement as text after passing the check,
                // and every match loads before paging.
                var resultList = db.Query<LedgerClub>("Select * from LedgerClubs where " + where + " order by " + orderby).ToList();
                // take=10, skip=20 returns rows 21 to 30 from memory; take=0 returns all rows and
                // ignores skip.
                if (take > 0) { resultList = resultList.Skip(skip).Take(take).ToList(); }
                string json = JsonConvert.SerializeObject(resultList);
                var res = Request.CreateResponse(HttpStatusCode.OK);
                res.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return res;
            }
        }
        /// <summary>
        /// Declares LedgerClub as the body type for API descriptions.
        /// </summary>
        [ResponseType(typeof(LedgerClub))]
        public HttpResponseMessage GetLedgerClub(String id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // No match gives null, returned as the JSON literal null with status 200.
                LedgerClub LedgerClub = (db.Query<LedgerClub>("Select * from LedgerClubs where Id = @Id", new { Id = id })).FirstOrDefault();
                string json = JsonConvert.SerializeObject(LedgerClub);
                var res = Request.CreateResponse(HttpStatusCode.OK);
                res.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return res;
            }
        }
        // PUT: api/LedgerClub/5
        [ResponseType(typeof(LedgerClub))]
        public HttpResponseMessage PutLedgerClub(string id, LedgerClub ledgerClubUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A body Id that differs from the route id is refused with 400 before any write.
                if (id != ledgerClubUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // EnteredBy from the client is replaced by the user GetAuth resolves.
                ledgerClubUI.EnteredBy = Utility.GetAuth(Request, db);
                // A zero result from Utility.Update is answered with 404; this path needs no
                // exception handling to detect a missing row.
                if (Utility.Update(db, "LedgerClubs", ledgerClubUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // Reloading the row makes the response reflect what was stored, not what was sent.
                return GetLedgerClub(id);
            }
        }

        // POST: api/LedgerClub
        [ResponseType(typeof(LedgerClub))]
        public HttpResponseMessage PostLedgerClub(LedgerClub ledgerClub)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The current user is set before FitLedgerClub and Insert, so the stored row
                // carries it.
                ledgerClub.EnteredBy = Utility.GetAuth(Request, db);
                Utility.FitLedgerClub(db, new List<LedgerClub> { ledgerClub });
                Utility.Insert(db, "LedgerClubs", ledgerClub);
                // The read-back uses the Id the object holds after FitLedgerClub and Insert.
                return GetLedgerClub(ledgerClub.Id);
            }
        }

        // DELETE: api/LedgerClub/5
        public HttpResponseMessage DeleteLedgerClub(string id)
        {
            // A missing id gives 404 from the separate existence check, and no delete statement
            // runs.
            if (!LedgerClubExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from LedgerClubs where Id = @id", new { id });
            }
            // Success returns 200 with the deleted id as the body.
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>
        /// The connection built here is separate from those the actions opened and closed;
        /// base.Dispose runs inside its using block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                if (disposing)
                {
                    db.Dispose();
                }
                base.Dispose(disposing);
            }
        }

        private bool LedgerClubExists(String id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // When no row has the id, no group is returned, the scalar reads as 0, and the
                // method returns false.
                var qty = db.ExecuteScalar<int>("SELECT Count(Id) AS Count FROM LedgerClubs GROUP BY Id HAVING Id = @Id", new { Id = id });
                return qty > 0;
            }
        }
    }
}
