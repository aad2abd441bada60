/*
 * CRUD endpoint for TDSHeads. The list wraps the table in a derived table rec that adds
 * LedgersName, the name of the ledger in Ledger_Id. Caller where and orderby text can then refer
 * to it after OData-style translation and a Utility.IsFilter check. Put and Post stamp EnteredBy
 * from Utility.GetAuth, write the row, and answer through the by-Id GetTDS overload. Delete checks
 * existence first; every call opens its own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Description;
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors("*", "*", "*")]
    public class TDSHeadController : ApiController
    {
        public HttpResponseMessage GetTDS(string select = "Id,Name,Limit,Percentage,Ledger_Id,Section", string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                select = "new(" + select + ")";
                where = where.Replace('\"', '\'').Replace(" eq ", " = ").Replace(" ne ", " != ").
                        Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").
                        Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").
                        Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").
                        Replace(" mod ", " % ");
                // Only where and orderby are checked, with LedgersName passed as the extra name
                // alongside typeof(TDSHead).
                if (!Utility.IsFilter(new[] { where, orderby }, "LedgersName", typeof(TDSHead)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Because the subquery result is named rec, where and orderby see TDSHeads columns
                // and LedgersName as plain names, so orderby=LedgersName sorts by ledger name.
                var orders = db.Query(@"Select rec.*,rec.LedgersName from (SELECT TDSHeads.*, (select Ledgers.Name from  Ledgers where TDSHeads.Ledger_Id = Ledgers.Id) as LedgersName FROM TDSHeads) as rec where " + where + @" order by " + orderby).ToList();
                // take=0 keeps all rows; otherwise skip and take slice the loaded list.
                if (take > 0)
                {
                    orders = orders.Skip(skip).Take(take).ToList();
                }

                var taxString = JsonConvert.SerializeObject(orders);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(taxString, Encoding.UTF8, "application/json");

                return response;
            }
        }

        // GET: api/TDSHeads/5
        [ResponseType(typeof(BusinessLogic.Models.TDSHead))]
        public HttpResponseMessage GetTDS(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // This overload returns the raw TDSHeads row without LedgersName; a missing Id
                // gives a 200 response whose body is null.
                var tds = db.Query(@"Select * from TDSHeads where Id = @id", new { id }).FirstOrDefault();
                var tdsString = JsonConvert.SerializeObject(tds);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(tdsString, Encoding.UTF8, "application/json");

           return response;
            }
        }

        // PUT: api/TDSHeads/5
        [ResponseType(typeof(TDSHead))]
        public HttpResponseMessage PutTDSHead(string id, TDSHead tDSHeadUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A body whose Id differs from the route Id is rejected with 400 before anything
                // is written.
                if (id != tDSHeadUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                tDSHeadUI.EnteredBy = Utility.GetAuth(Request, db);
                // Zero updated rows is reported as 404; otherwise the stored row is re-read
                // through GetTDS(id).
                if (Utility.Update(db, "TDSHeads", tDSHeadUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                return GetTDS(id);
            }
        }

        // POST: api/TDSHeads
        [ResponseType(typeof(TDSHead))]
        public HttpResponseMessage PostTDSHead(TDSHead tDSHead)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                tDSHead.EnteredBy = Utility.GetAuth(Request, db);
                // Utility.FitTDSHead gets the head in a one-element list ahead of the insert, and
                // the read-back uses the Id the object holds afterwards.
                Utility.FitTDSHead(db, new List<TDSHead> { tDSHead });
                Utility.Insert(db, "TDSHeads", tDSHead);
                return GetTDS(tDSHead.Id);
            }
        }

        // DELETE: api/TDSHeads/5
        public HttpResponseMessage DeleteTDSHead(string id)
        {
            // The existence check runs on its own connection; an unknown Id returns 404 without
            // reaching the delete.
            if (!TDSHeadExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from TDSHeads where Id = @id", new { id });
            }
            // The deleted Id is echoed back with status 200 once the statement has run.
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>
        /// Opens a connection from the current Request, disposes it when disposing is true, then
        /// calls base.Dispose inside the using block.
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

        private bool TDSHeadExists(string id)
        {
            using(IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Returns true only when a group for @id exists; otherwise ExecuteScalar<int>
                // gives 0.
                var query = @"SELECT Count(Id) AS Count FROM TDSHeads GROUP BY Id HAVING Id = @id";
                var count = db.ExecuteScalar<int>(query, new { id });
                return count > 0;
            }
        }
    }
}
