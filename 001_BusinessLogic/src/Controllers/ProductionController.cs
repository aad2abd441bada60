using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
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
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ")
                  .Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " ! ").Replace(" add ", " + ").Replace(" sub ", " - ")
                  .Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");

                var orderlist = conn.Query<object>($"select rec.*, rec.ItemsName, rec.ItemsVariant " +
                    $" from (SELECT Productions.*, (select Items.Name from Items where Productions.ItemId = Items.Id) as ItemsName, (select Items.Variant from Items where Productions.ItemId = Items.Id) " +
                    $"as ItemsVariant FROM Productions ) as rec where {where} order by {orderby}").ToList();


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
                var obj = conn.Query<Production>("Select * from Productions where Id = @id", new { id }).FirstOrDefault();
                string json = JsonConvert.SerializeObject(obj);
                var userDetails = JsonConvert.DeserializeObject<Production>(json);

                var voucherMetas = conn.Query<ProductionMeta>("Select * from ProductionMetas where ProductionId = @id", new { id }).ToList();
                string json1 = JsonConvert.SerializeObject(voucherMetas);
                userDetails.ProductionMetas = JsonConvert.DeserializeObject<List<ProductionMeta>>(json1);
                string json3 = JsonConvert.SerializeObject(userDetails, Formatting.Indented, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore

                });

                HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(json3, Encoding.UTF8, "application/json");
                return result;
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
                int count = conn.ExecuteScalar<int>(@"SELECT Count(Id) AS Count FROM Productions GROUP BY Id HAVING Id = @id", new { id });
                return count > 0;
            }
        }
    }
}
