/*
 * Serves list, read and delete actions for the Kantas table, and each action opens a SqlConnection
 * from the connection string Utility builds for the request. The list action adds the names of the
 * linked ledger, branch and entering user to each row, rewrites and vets the caller's filter, then
 * pages the results in memory. Delete checks the private existence test before it removes the row.
 */
namespace BusinessLogic.Controllers
{
    using BusinessLogic.Models;
    using Dapper;
    using Newtonsoft.Json;
    using System;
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
    /// Kanta
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class KantaController : ApiController
    {
        /// <summary>
        /// With the defaults, the action returns active rows (Status=1) sorted by FormatedNumber
        /// with no paging.
        /// </summary>
        public HttpResponseMessage GetKantas(string select = "Id,VehicleNo,FormatedNumber", string where = "Status=1"
            , string orderby = "FormatedNumber", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                select = "new(" + select + ")";
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge "
                 , " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ")
                 .Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");
                // The three looked-up names are passed as extra allowed names because the query
                // below exposes them as columns for filtering and sorting, so a rewritten filter
                // such as BranchesName = 'North' can pass.
                if (!Utility.IsFilter(new[] { where, orderby }, "LedgersName,BranchesName,UserInfoesName", typeof(Kanta)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Wrapping the lookups in the derived table rec lets where and order by refer to
                // the looked-up names as plain columns; rows are read as dynamic so those names
                // reach the JSON along with the Kantas columns.
                var resultList = db.Query<dynamic>("select rec.*, rec.LedgersName, rec.BranchesName, rec.UserInfoesName from (SELECT Kantas.*," +
                    "  (select Ledgers.Name from Ledgers where Kantas.Ledger_Id = Ledgers.Id) as LedgersName," +
                    "  (select Branches.Name from Branches where Kantas.Branch_Id = Branches.Id) as BranchesName," +
                    "  (select UserInfoes.Name from UserInfoes where Kantas.EnteredBy = UserInfoes.Id) as UserInfoesName" +
                    "  FROM Kantas) as rec where " + where + " order by " + orderby).ToList();
                // take=5, skip=0 returns the first five rows; take=0 returns them all.
                if (take > 0) { resultList = resultList.Skip(skip).Take(take).ToList(); }
                string json = JsonConvert.SerializeObject(resultList);
                var res = Request.CreateResponse(HttpStatusCode.OK);
                res.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return res;
            }
        }
        /// <summary>
        /// Declares Kanta as the body type for API descriptions, since the action returns a raw
        /// HttpResponseMessage.
        /// </summary>
        [ResponseType(typeof(Kanta))]
        public HttpResponseMessage GetKanta(String id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A missing id yields null, serialized as null with status 200.
                Kanta kanta = (db.Query<Kanta>("Select * from Kantas where Id = @Id", new { Id = id })).FirstOrDefault();
                string json = JsonConvert.SerializeObject(kanta);
                var res = Request.CreateResponse(HttpStatusCode.OK);
                res.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return res;
            }
        }
        // DELETE: api/Kanta/5
        public HttpResponseMessage DeleteKanta(string id)
        {
            // The 404 comes from the separate existence check before any delete runs.
            if (!KantaExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from Kantas where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>
        /// The connection built here is distinct from the ones the actions used, which their own
        /// using blocks have already closed; base.Dispose runs while it is still in scope.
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

        private bool KantaExists(String id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // With no row for the id, the grouped query returns nothing and the count reads as
                // 0.
                var qty = db.ExecuteScalar<int>("SELECT Count(Id) AS Count FROM Kantas GROUP BY Id HAVING Id = @Id", new { Id = id });
                return qty > 0;
            }
        }
    }
}
