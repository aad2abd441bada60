/*
 * Exposes Web API endpoints to list, read, update, create and delete rows of the ItemGroup3 table,
 * using Dapper over a SqlConnection. Each action opens its own connection from the request, and
 * results are serialized by hand to UTF-8 JSON. The list endpoint turns word operators into SQL
 * symbols and then checks the filter with Utility.IsFilter before querying. Update and delete call
 * ItemGroupExists to tell a missing row apart from other failures.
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

    public class ItemGroup3Controller : ApiController
    {
        /// <summary>
        /// Only this action carries the CORS attribute; the other actions in this class have none.
        /// </summary>
        [EnableCors(origins: "*", headers: "*", methods: "*")]
        public HttpResponseMessage GetItemGroups(string select = "Id,Name", string where = "Status=1"
              , string orderby = "Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge "
                 , " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ")
                 .Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");
                // Both the rewritten where clause and orderby are checked against ItemGroup3; if
                // the check fails, the request gets 400 before any query runs.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(ItemGroup3)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                var resultList = db.Query<ItemGroup2>("Select * from ItemGroup3 where " + where + " order by " + orderby).ToList();
                // Paging happens in memory after every matching row is fetched, and take=0 returns
                // everything. For example, take=10 and skip=20 returns rows 21 to 30 of the
                // ordered result.
                if (take > 0) { resultList = resultList.Skip(skip).Take(take).ToList(); }
                string json = JsonConvert.SerializeObject(resultList);
                var res = Request.CreateResponse(HttpStatusCode.OK);
                res.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return res;
            }
        }

        public HttpResponseMessage GetItemGroup(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault gives null when no row matches, so an unknown id still returns
                // 200 with the JSON body null.
                ItemGroup3 itemGroup2 = (db.Query<ItemGroup3>("Select * from Itemgroup3 where Id = @Id", new { Id = id })).FirstOrDefault();
                string json = JsonConvert.SerializeObject(itemGroup2);
                var res = Request.CreateResponse(HttpStatusCode.OK);
                res.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return res;
            }
        }

        public HttpResponseMessage PutItemGroup(string id, ItemGroup3 itemGroupUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id and the body Id must match exactly, since string comparison is
                // case-sensitive; otherwise the result is 400 and no update is made.
                if (id != itemGroupUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // EnteredBy from the client is always replaced by the value from Utility.GetAuth.
                itemGroupUI.EnteredBy = Utility.GetAuth(Request, db);
                string sqlCommand = "update ItemGroup3 set [EnteredBy]=@EnteredBy,  [Name]=@Name" +
                ", [NumId]=case @NumId when '0' then [NumId] else @NumId end" +
                ", [Status]=@Status " +
                    "Where Id=@Id";
                try
                {
                    // NumId is sent as a string, so a value of 0 becomes '0' and the CASE keeps
                    // the stored NumId. Any other value overwrites it.
                    db.Execute(sqlCommand, new
                    {
                        itemGroupUI.EnteredBy,
                        itemGroupUI.Name,
                        NumId = itemGroupUI.NumId.ToString(),
                        Status = itemGroupUI.Status.ToString(),
                        Id = id
                    });
                }
                catch (Exception)
                {
                    // On a database error, a second query decides between 404 for a missing row
                    // and rethrowing the original exception.
                    if (!ItemGroupExists(id))
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound);
                    }
                    else
                    {
                        throw;
                    }
                }
                // The response body holds only Id and Name, not the full saved row.
                string json = JsonConvert.SerializeObject(new { itemGroupUI.Id, itemGroupUI.Name });
                var res = Request.CreateResponse(HttpStatusCode.OK);
                res.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return res;
            }
        }

        public HttpResponseMessage PostItemGroup(ItemGroup3 itemGroup)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                itemGroup.EnteredBy = Utility.GetAuth(Request, db);
                // FitItemGroup3 runs on the item before Insert.
                Utility.FitItemGroup3(db, new List<ItemGroup3> { itemGroup });
                Utility.Insert(db, "ItemGroup3", itemGroup);
                // The response comes from reading the row back by Id, so it shows what was stored.
                return GetItemGroup(itemGroup.Id);
            }
        }

        public HttpResponseMessage DeleteItemGroup(string id)
        {
            // The existence check uses its own connection, separate from the one that runs the
            // delete.
            if (!ItemGroupExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from ItemGroup3 where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        private bool ItemGroupExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // For a matching Id, GROUP BY/HAVING yields one count row; otherwise it yields no
                // rows, ExecuteScalar<int> returns 0, and the result is false.
                var qty = db.ExecuteScalar<int>("SELECT Count(Id) AS Count FROM ItemGroup3 GROUP BY Id HAVING Id = @Id", new { Id = id });
                return qty > 0;
            }
        }
    }
}
