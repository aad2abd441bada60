/*
 * Exposes list, read, create, update and delete operations for Productions rows and their
 * ProductionMetas child rows. Each action opens its own connection from the request. Create and
 * update both write the header row and then rebuild all child rows through WriteMetas. They return
 * the saved record by calling GetProductions, which adds the child list to the header. The list
 * action turns a filter written with operator words into SQL and applies paging in memory.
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
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ProductionController : ApiController
    {
        // GET /api/Production
        public HttpResponseMessage GetProduction(string select = "Id,ItemId", string where = "Status=1", string orderby = "ItemId", int take = 0, int skip = 0)
        {
            // Operator words must have spaces on both sides to be replaced, so "ItemId eq \"A1\""
            // becomes "ItemId = 'A1'" while "ItemId eq\"A1\"" is left as it is. Double quotes
            // always become single quotes.
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ")
                  .Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").Replace(" sub ", " - ")
                  .Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");

                // The request is refused with 400 when Utility.IsFilter does not accept the where
                // and orderby text. The extra allowed names are listed alongside the Production
                // type.
                if (!Utility.IsFilter(new[] { where, orderby }, "rec.,ItemsName,ItemsVariant", typeof(Production)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // The outer select over the derived table rec lets where and orderby refer to the
                // computed ItemsName and ItemsVariant columns as well as Productions columns.
                var orderlist = conn.Query<object>($"select rec.*, rec.ItemsName, rec.ItemsVariant " +
                    $" from (SELECT Productions.*, (select Items.Name from Items where Productions.ItemId = Items.Id) as ItemsName, (select Items.Variant from Items where Productions.ItemId = Items.Id) " +
                    $"as ItemsVariant FROM Productions ) as rec where {where} order by {orderby}").ToList();


                // Paging runs in memory after the full query. With take 0 every row is returned
                // and skip is ignored.
                if (take > 0)
                {
                    orderlist = orderlist.Skip(skip).Take(take).ToList();
                }

                string json = JsonConvert.SerializeObject(orderlist);
                HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return result;
            }
        }

        // GET /api/Production/{id}
        [ResponseType(typeof(Production))]
        public HttpResponseMessage GetProductions(string id)
        {
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault yields null when no row matches, which becomes 404.
                var obj = conn.Query<Production>("Select * from Productions where Id = @id", new { id }).FirstOrDefault();
                if (obj == null)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // The JSON round trip hands back a separate Production instance, which then
                // receives the child rows.
                string json = JsonConvert.SerializeObject(obj);
                var userDetails = JsonConvert.DeserializeObject<Production>(json);

                var voucherMetas = conn.Query<ProductionMeta>("Select * from ProductionMetas where ProductionId = @id", new { id }).ToList();
                string json1 = JsonConvert.SerializeObject(voucherMetas);
                userDetails.ProductionMetas = JsonConvert.DeserializeObject<List<ProductionMeta>>(json1);
                // Null properties are left out of the indented JSON reply.
                string json3 = JsonConvert.SerializeObject(userDetails, Formatting.Indented, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore

                });

                HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(json3, Encoding.UTF8, "application/json");
                return result;
            }
        }

        // PATCH /api/Production/{id}
        [ResponseType(typeof(Production))]
        public HttpResponseMessage PatchProduction(string id, Production productionUI)
        {
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The id in the URL must equal the body's Id, or the request fails with 400 before
                // anything is written.
                if (id != productionUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                productionUI.EnteredBy = Utility.GetAuth(Request, conn);
                // A zero count from Utility.Update means no row was changed and gives 404, and in
                // that case the meta rows are not touched.
                if (Utility.Update(conn, "Productions", productionUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                WriteMetas(conn, productionUI);
                return GetProductions(id);
            }
        }

        // POST /api/Production
        [ResponseType(typeof(Production))]
        public HttpResponseMessage PostProduction(Production production)
        {
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                if (String.IsNullOrWhiteSpace(production.Branch_Id))
                {
                    // When no branch is given, the first branch row returned by the server is
                    // used.
                    production.Branch_Id = conn.ExecuteScalar<string>("Select top 1 id from Branches");
                }
                // Numbers are counted per branch. If branch "B1" has a highest NumId of 7, the new
                // row gets NumId 8 and Id "B18".
                production.NumId = conn.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Productions where Branch_Id = @Branch_Id", new { production.Branch_Id }) + 1;
                production.Id = production.Branch_Id + production.NumId.ToString();
                production.EnteredBy = Utility.GetAuth(Request, conn);
                Utility.Insert(conn, "Productions", production);
                WriteMetas(conn, production);
                return GetProductions(production.Id);
            }
        }

        // DELETE /api/Production/{id}
        public HttpResponseMessage DeleteProduction(string id)
        {
            // A missing id returns 404 before any delete runs.
            if (!ProductionExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Child rows are removed before the production row itself.
                conn.Execute("Delete from ProductionMetas where ProductionId = @id", new { id });
                conn.Execute("Delete from Productions where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>
        /// The old meta rows are all deleted and then the given list is inserted again. The list
        /// must not be null, and an empty list leaves the production with no metas.
        /// </summary>
        private static void WriteMetas(IDbConnection conn, Production production)
        {
            conn.Execute("Delete from ProductionMetas where ProductionId = @Id", new { production.Id });
            int i = 1;
            foreach (var meta in production.ProductionMetas)
            {
                meta.ProductionId = production.Id;
                meta.Serial = i++;
                // Serials restart at 1 on every write, so the third meta of production "B18" gets
                // Serial 3 and Id "B18|3".
                meta.Id = production.Id + "|" + meta.Serial.ToString();
                Utility.Insert(conn, "ProductionMetas", meta);
            }
        }

        protected override void Dispose(bool disposing)
        {
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                if (disposing)
                {
                    conn.Dispose();
                }
                base.Dispose(disposing);
            }
        }

        private bool ProductionExists(string id)
        {
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // When no row has this Id the query returns no rows, ExecuteScalar<int> yields 0
                // and the result is false.
                int count = conn.ExecuteScalar<int>(@"SELECT Count(Id) AS Count FROM Productions GROUP BY Id HAVING Id = @id", new { id });
                return count > 0;
            }
        }
    }
}
