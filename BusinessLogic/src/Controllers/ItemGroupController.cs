/*
 * Serves create, read, update and delete over HTTP for rows of the ItemGroups table. Each action
 * opens its own SqlConnection, using the connection string Utility.GetDbConnectionString derives
 * from the request. The list action rewrites a filter written with operator words into SQL, checks
 * it with Utility.IsFilter and pages the rows in memory. The write actions set EnteredBy from
 * Utility.GetAuth and then return through GetItemGroup, so a successful write answers with the row
 * as read back from the database.
 */
using System.Net;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using System.Linq;
using BusinessLogic.Models;
using System.Data.SqlClient;
using Dapper;
using Newtonsoft.Json;
using System.Data;
using System.Net.Http.Headers;
using System;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ItemGroupController : ApiController
    {
        // GET: api/Itemgroups
        public HttpResponseMessage GetItemGroups(string select = "Id,Name", string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            // Before the check below, the filter is rewritten: double quotes become single quotes,
            // and each operator word becomes its SQL operator only when it has a space on both
            // sides. So Name eq "Rice" becomes Name = 'Rice', while Status eq1 is left unchanged.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ")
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
                // The rewritten filter and the order clause go to Utility.IsFilter together with
                // the ItemGroup type. If it returns false, the request ends with 400 before any
                // query runs.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(ItemGroup)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // The filter and order text are concatenated into the SQL. With the defaults, the
                // query is Select * from ItemGroups where Status=1 order by Name.
                var itemgroups = db.Query<ItemGroup>("Select * from ItemGroups where " + where + " order by " + orderby).ToList();

                // Paging runs after every matching row has been loaded, and only when take is
                // positive. For example, take=10 and skip=20 give rows 21 to 30, while take=0
                // ignores skip and returns all rows.
                if (take > 0)
                {
                    itemgroups = itemgroups.Skip(skip).Take(take).ToList();
                }
                var jsonItemGroups = JsonConvert.SerializeObject(itemgroups);

                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(jsonItemGroups, Encoding.UTF8, "application/json");
                return resp;
            }
        }



        //GET: api/Itemgroups/5
        [ResponseType(typeof(ItemGroup))]
        public HttpResponseMessage GetItemGroup(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // When no row matches, FirstOrDefault gives null, which serializes to the JSON
                // literal null under status 200, not 404.
                var itemgroups = db.Query<ItemGroup>("Select * from Itemgroups where Id = @id", new { id }).FirstOrDefault();

                var jsonItemGroups = JsonConvert.SerializeObject(itemgroups);

                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(jsonItemGroups, Encoding.UTF8, "application/json");
                return resp;
            }

        }



        // PUT: api/Itemgroups/5
        [ResponseType(typeof(ItemGroup))]
        public HttpResponseMessage PutItemGroup(string id, ItemGroup itemGroupUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id must equal the Id in the body; otherwise the response is 400 and
                // nothing is written.
                if (id != itemGroupUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                itemGroupUI.EnteredBy = Utility.GetAuth(Request, db);
                // Execute returns the number of affected rows, so 0 means no row has this Id and
                // the response is 404. Only Name, Under and EnteredBy change.
                if (db.Execute("Update ItemGroups set Name=@Name,Under=@Under,EnteredBy=@EnteredBy where Id = @Id", itemGroupUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                return GetItemGroup(id);
            }
        }

        // POST: api/Itemgroups
        [ResponseType(typeof(ItemGroup))]
        public HttpResponseMessage PostItemGroup(ItemGroup itemGroup)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                itemGroup.EnteredBy = Utility.GetAuth(Request, db);
                // Utility.FitItemGroup receives a one-item list before the insert, and the row is
                // then read back by itemGroup.Id as it stands after these calls.
                Utility.FitItemGroup(db, new List<ItemGroup> { itemGroup });
                Utility.Insert(db, "ItemGroups", itemGroup);
                return GetItemGroup(itemGroup.Id);
            }
        }

        // DELETE: api/Itemgroups/5
        public HttpResponseMessage DeleteItemGroup(string id)
        {
            if (!ItemGroupExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from ItemGroups where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        private bool ItemGroupExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // HAVING keeps only the group for this Id. When no row matches, there is no
                // scalar, which Dapper turns into 0 for int, so the result is false.
                int count = db.ExecuteScalar<int>("SELECT Count(Id) AS Count FROM ItemGroups GROUP BY Id HAVING Id = @id", new { id });
                return count > 0;
            }
        }
    }
}
