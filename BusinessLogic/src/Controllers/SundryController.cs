/*
 * Serves Web API create, read, update and delete actions over the Sundries table through Dapper.
 * Each action opens its own SqlConnection, using a connection string that Utility picks from the
 * current request. Writes set EnteredBy from Utility.GetAuth and then return the stored row by
 * calling the single-item GetSundry. The list action turns word operators in the filter into SQL,
 * checks the filter and order with Utility.IsFilter, and pages the results in memory.
 */
namespace BusinessLogic.Controllers
{
    using BusinessLogic.Models;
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
    using Newtonsoft.Json;
    using Dapper;

    /// <summary>
    /// Lets callers from any origin, with any header and any method, reach these actions.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class SundryController : ApiController
    {
        //Get Sundries
        public HttpResponseMessage GetSundry(string select = "Id,Name,Alias,Type,DefaultValue,EffectSalePurchaseLedger,Nature,RoundOff,TDSHead_Id", string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ")
                                .Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").Replace(" sub ", " - ")
                                .Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");

                // By this point the filter has had its double quotes swapped for single quotes and
                // its spaced word operators mapped, so "Status eq 1" becomes "Status = 1". If
                // Utility.IsFilter rejects the filter or the sort order, the action returns 400
                // without running a query.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(Sundry)))
                {
                    return this.Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // All matching rows are loaded here, and any paging happens afterwards in memory.
                List<Sundry> data = db.Query<Sundry>("Select * from Sundries where " + where + " order by " + orderby).ToList();

                // A take of 0, the default, returns every row and ignores skip. With skip=20 and
                // take=10, rows 21 to 30 are returned.
                if (take > 0)
                {
                    data = data.Skip(skip).Take(take).ToList();
                }

                string dataString = JsonConvert.SerializeObject(data);

                var response = this.Request.CreateResponse(HttpStatusCode.OK);
                // The JSON is serialized by hand and sent as UTF-8 with an application/json
                // content type.
                response.Content = new StringContent(dataString, Encoding.UTF8, "application/json");
                return response;
            }
        }



        //GET Sundry information
        [ResponseType(typeof(Sundry))]
        public HttpResponseMessage GetSundry(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // When no row matches, FirstOrDefault yields null, which serializes to the JSON
                // literal null and is still sent with status 200.
                var data = db.Query<Sundry>("Select * from Sundries where Id = @id", new { id }).FirstOrDefault();
                string dataString = JsonConvert.SerializeObject(data);

                var response = this.Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(dataString, Encoding.UTF8, "application/json");
                return response;
            }
        }

        // PUT: api/Sundry/5
        [ResponseType(typeof(Sundry))]
        public HttpResponseMessage PutSundry(string id, Sundry sundryUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The id in the route must equal the Id in the body, or the action returns 400.
                if (id != sundryUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Any EnteredBy value sent by the client is replaced with the value from
                // Utility.GetAuth.
                sundryUI.EnteredBy = Utility.GetAuth(Request, db);
                // An Update result of 0 is treated as no matching row and returns 404.
                if (Utility.Update(db, "Sundries", sundryUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // The row is read back so the response shows what was stored.
                return GetSundry(id);
            }
        }

        // POST: api/Sundry
        [ResponseType(typeof(Sundry))]
        public HttpResponseMessage PostSundry(Sundry sundry)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                sundry.EnteredBy = Utility.GetAuth(Request, db);
                // FitSundries receives the new sundry as a one-item list before Insert, so it runs
                // ahead of the row being stored.
                Utility.FitSundries(db, new List<Sundry> { sundry });
                Utility.Insert(db, "Sundries", sundry);
                // The read-back uses sundry.Id, so the object must carry its Id after Insert.
                return GetSundry(sundry.Id);
            }
        }

        // DELETE: api/Sundry/5
        public HttpResponseMessage DeleteSundry(string id)
        {
            if (!SundryExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from Sundries where Id = @id", new { id });
            }
            // A successful delete returns 200 with the deleted id as the body.
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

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

        private bool SundryExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // When the id exists, the grouped query returns one row holding its count. When it
                // does not, there is no row and ExecuteScalar<int> gives 0.
                int count = db.ExecuteScalar<int>("SELECT Count(Id) AS Count FROM Sundries GROUP BY Id HAVING Id = @id", new { id });
                return count > 0;
            }
        }

    }
}
