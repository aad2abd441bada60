/*
 * Endpoint open to any origin through CORS that reads StockCategories, as a filtered, ordered and
 * optionally paged list or as a single row by Id. The list path translates OData-style operators
 * in where. Utility.IsFilter must then accept select, where and orderby against the StockCategory
 * model with no extra names. The pieces are spliced into one query and the rows go back as UTF-8
 * JSON. Each call opens its own connection from the current Request.
 */
using System;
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
    public class StockCategoryController : ApiController
    {
        public HttpResponseMessage GetStockCategories(string select = "Id,Name", string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            // The default where Status=1 and orderby Name pass through translation unchanged;
            // where=Name eq "Raw" reaches SQL as Name = 'Raw'.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").
                        Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").
                        Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").
                        Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").
                        Replace(" mod ", " % ");
                // A refusal returns 400 with no body, and no query is run.
                if (!Utility.IsFilter(new[] { select, where, orderby }, "", typeof(StockCategory)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                var orders = db.Query(@"Select " + select + @" from StockCategories where " + where + @" order by " + orderby).ToList();
                // take=3, skip=0 gives the first three rows; take=0 returns the whole list
                // whatever skip is.
                if (take > 0)
                {
                    orders = orders.Skip(skip).Take(take).ToList();
                }

                var ordersString = JsonConvert.SerializeObject(orders);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(ordersString, Encoding.UTF8, "application/json");

                return response;

            }

        }


        [ResponseType(typeof(BusinessLogic.Models.StockCategory))]
        public HttpResponseMessage GetStockCategory(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Id is bound as a parameter; with no match the body is the JSON text null under
                // status 200.
                var orders = db.Query(@"Select * from StockCategories where Id = @id", new { id }).FirstOrDefault();
                var ordersString = JsonConvert.SerializeObject(orders);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(ordersString, Encoding.UTF8, "application/json");

                return response;
            }
        }

        private bool StockCategoryExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // One group per Id means the count for @id, or no row and thus 0 when the Id is
                // absent.
                var query = @"SELECT Count(Id) AS Count FROM StockCategories GROUP BY Id HAVING Id = @id";
                var count = db.ExecuteScalar<int>(query, new { id });
                return count > 0;
            }
        }
    }
}
