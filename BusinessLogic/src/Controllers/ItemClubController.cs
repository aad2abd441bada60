/*
 * Exposes list, read, update, insert and delete actions on the ItemClubs table. Each action opens
 * its own SqlConnection from Utility.GetDbConnectionString(Request). The list action rewrites the
 * where text, checks it with Utility.IsFilter and pages the result in memory. Put and Post
 * overwrite EnteredBy with the result of Utility.GetAuth and finish by calling GetItemClub, so the
 * client gets back the row as read from the table. Delete checks that the row exists through
 * ItemClubExists before removing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Data.SqlClient;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using BusinessLogic.Models;
using Newtonsoft.Json;
using Dapper;

namespace BusinessLogic.Controllers {
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ItemClubController : ApiController {
        // GET: Api/ItemClub/GetItemClubs?where=Status==true&orderby=Name&select=Id,Name&take=10&skip=20
        public HttpResponseMessage GetItemClubs
            (
                string select = "Id,Name",
                string where = "Status=1",
                string orderby = "Name",
                int take = 0,
                int skip = 0
            ) {

            // Word operators need a space on each side to be replaced, so "Status eq 1" becomes
            // "Status = 1"; double quotes turn into single quotes.
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request))) {
                where = where
                     .Replace("\"", "'")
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
                // The check runs on the rewritten text and the ItemClub type; failing it returns
                // 400 and no query is sent.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(ItemClub))) {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                var itemclubs = conn.Query<ItemClub>("Select * from ItemClubs where " + where + " order by " + orderby).ToList();
                // Paging is applied only when take is positive, and then skip first: take=10,
                // skip=20 yields items 21 to 30.
                if (take > 0) {
                    itemclubs = itemclubs.Skip(skip).Take(take).ToList();
                }
                var json = JsonConvert.SerializeObject(itemclubs);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return response;
            }
        }

        // GET: api/ItemClub/GetItemClub/5
        [ResponseType(typeof(ItemClub))]
        public HttpResponseMessage GetItemClub(string id) {
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request))) {
                // FirstOrDefault gives null when no row matches, which serializes to the JSON text
                // null, still with status 200.
                var itemclub = conn.Query<ItemClub>("Select * from itemClubs where Id = @id", new { id }).FirstOrDefault();
                var json = JsonConvert.SerializeObject(itemclub);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return response;
            }
        }

        // PUT: api/ItemClub/5
        [ResponseType(typeof(ItemClub))]
        public HttpResponseMessage PutItemClub(string id, ItemClub itemClubUI)
        {
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id must equal the body's Id by ordinal string comparison, so even a
                // case difference returns 400.
                if (id != itemClubUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Any EnteredBy sent by the client is replaced with the value GetAuth returns for
                // this request and connection.
                itemClubUI.EnteredBy = Utility.GetAuth(Request, conn);
                // A count of 0 from Update is answered with 404.
                if (Utility.Update(conn, "ItemClubs", itemClubUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // GetItemClub opens a second connection while this one is still in scope and
                // returns the stored row as JSON.
                return GetItemClub(id);
            }
        }

        // POST: api/ItemClub
        [ResponseType(typeof(ItemClub))]
        public HttpResponseMessage PostItemClub(ItemClub itemClub)
        {
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                itemClub.EnteredBy = Utility.GetAuth(Request, conn);
                // FitItemClub gets the item wrapped in a one-element list before Insert, so
                // whatever it sets on the object is what gets inserted and what Id the final
                // lookup uses.
                Utility.FitItemClub(conn, new List<ItemClub> { itemClub });
                Utility.Insert(conn, "ItemClubs", itemClub);
                return GetItemClub(itemClub.Id);
            }
        }

        // DELETE: api/ItemClub/5
        public HttpResponseMessage DeleteItemClub(string id)
        {
            // The existence check and the delete each use a separate connection; a missing id
            // gives 404, otherwise 200 with the id as the body.
            if (!ItemClubExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                conn.Execute("Delete from ItemClubs where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>
        /// Builds a connection from the current request and disposes it when disposing is true,
        /// then calls the base Dispose inside the using block.
        /// </summary>
        protected override void Dispose(bool disposing) {
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request))) {
                if (disposing) {
                    conn.Dispose();
                }
                base.Dispose(disposing);
            }
        }

        private bool ItemClubExists(string id) {
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request))) {
                // Rows are grouped by Id and only the group equal to id is kept; with no match no
                // row comes back, ExecuteScalar<int> yields 0, and the method returns false.
                int counts = conn.ExecuteScalar<int>("SELECT Count(Id) AS Count FROM ItemClubs GROUP BY Id HAVING Id = @id", new { id });
                return counts > 0;
            }
        }
    }
}
