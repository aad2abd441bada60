/*
 * Provides list, read, update, insert and delete over the Containers table, shaped like the city
 * controller: one connection per action, EnteredBy stamped from Utility.GetAuth on writes,
 * Utility.FitContainer called before an insert, and PUT and POST returning the row through
 * GetContainer. The list action differs because the caller's select text becomes the column list
 * of the query, so it is passed to Utility.IsFilter along with where and orderby. The Dispose
 * override opens a connection of its own while the controller is torn down, disposes it, and calls
 * the base Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using BusinessLogic.Models;
using System.Data;
using Dapper;
using System.Data.SqlClient;
using BusinessLogic;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using Newtonsoft.Json;
using System.Text;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ContainerController : ApiController
    {
        /// <summary>
        /// Returns the containers matching the rewritten where clause. Only the columns named in
        /// select are mapped, so with the default Id,Name the other properties of each Container
        /// keep their default values.
        /// </summary>
        public HttpResponseMessage GetContainers(
           string select = "Id,Name",
        string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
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
                // Here select is checked as well, because it is placed directly into the
                // statement.
                if (!Utility.IsFilter(new[] { select, where, orderby }, "", typeof(Container)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                var container=(db.Query<Container>("Select "+ select +" from Containers where "+ where +" order by "+orderby).ToList());
                // Paging is done in memory: a take of zero keeps all rows, otherwise the rows
                // after skip are returned, up to take of them.
                if (take > 0)
                {
                    container = container.Skip(skip).Take(take).ToList();
                }

                var data = JsonConvert.SerializeObject(container);
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(data, Encoding.UTF8, "application/json");
                return result;

            }
        }


        // GET: api/Container/5
        [ResponseType(typeof(Container))]
        public HttpResponseMessage GetContainer(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // No match gives null, which is sent back as the JSON null with status 200.
                var container = (db.Query<Container>("Select * from Containers where Id=@id", new { id })).FirstOrDefault();
                var json = JsonConvert.SerializeObject(container);
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return result;
            }
        }

        // PUT: api/Container/5
        [ResponseType(typeof(Container))]
        public HttpResponseMessage PutContainer(string id, Container containerUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id and the body id are compared as ordinal strings; a mismatch returns
                // 400.
                if (id != containerUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // EnteredBy comes from Utility.GetAuth and replaces any value sent in the request
                // body.
                containerUI.EnteredBy = Utility.GetAuth(Request, db);
                // A result of zero from Utility.Update is treated as the row not existing, so the
                // action returns 404.
                if (Utility.Update(db, "Containers", containerUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                return GetContainer(id);
            }
        }

        // POST: api/Container
        [ResponseType(typeof(Container))]
        public HttpResponseMessage PostContainer(Container container)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                container.EnteredBy = Utility.GetAuth(Request, db);
                // FitContainer receives the container as a one-item list before Insert;
                // GetContainer then looks up whatever Id the object carries afterward.
                Utility.FitContainer(db, new List<Container> { container });
                Utility.Insert(db, "Containers", container);
                return GetContainer(container.Id);
            }
        }

        // DELETE: api/Container/5
        public HttpResponseMessage DeleteContainer(string id)
        {
            // An unknown id returns 404; otherwise the delete runs on a new connection and the id
            // is echoed back.
            if (!ContainerExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from Containers where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>
        /// The connection is built from the current Request. When disposing is true it is disposed
        /// both by the explicit call and by the using block, and base.Dispose runs inside the using
        /// in either case.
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

        private bool ContainerExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Uses the same grouped count as the city controller: the count for the matching
                // id, or 0 when there is no such row.
                var result = db.ExecuteScalar<int>("SELECT Count(Id) AS Count FROM Containers GROUP BY Id HAVING Id = @id", new { id });
                return
                  result > 0;
            }
        }
    }
}
