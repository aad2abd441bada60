/*
 * Endpoint open to any origin through CORS that reads the Companies table, as a filtered list or
 * as a fetch by Id. The list takes select, where and orderby text and maps OData-style operators
 * to SQL. Utility.IsFilter must accept the pieces against the Company model with no extra columns.
 * The code then queries, pages in memory and serializes to JSON. Dispose and CompanyExists each
 * open a fresh connection from the current Request.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BusinessLogic.Models;
using Newtonsoft.Json;
using Dapper;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors("*", "*", "*")]
    public class CompanyController : ApiController
    {
        public HttpResponseMessage GetCompanies(string select = "Id,Code,Name", string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            // Double quotes in where are kept as sent here; only the space-padded operator words
            // are replaced, so Code ne 5 becomes Code != 5.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace(" eq ", " = ").Replace(" ne ", " != ").
                        Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").
                        Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").
                        Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").
                        Replace(" mod ", " % ");
                if (!Utility.IsFilter(new[] { select, where, orderby }, "", typeof(Company)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                var orders = db.Query(@"Select " + select + @" from Companies where " + where + @" order by " + orderby).ToList();
                // With take above 0 the list is cut in memory: skip=5, take=5 gives rows 6 to 10
                // of the ordered result.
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

        [ResponseType(typeof(BusinessLogic.Models.Company))]
        public HttpResponseMessage GetCompany(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A missing Id gives null from FirstOrDefault and a 200 response whose body is
                // null.
                var orders = db.Query(@"Select * from Companies where Id = @id", new { id }).FirstOrDefault();
                var ordersString = JsonConvert.SerializeObject(orders);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(ordersString, Encoding.UTF8, "application/json");

            return response;
            }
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

        private bool CompanyExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // ExecuteScalar reads the count from the single group matching @id; with no such
                // group the result is 0 and the method returns false.
                var query = @"SELECT Count(Id) AS Count FROM Companies GROUP BY Id HAVING Id = @id";
                var count = db.ExecuteScalar<int>(query, new { id });
                return count > 0;
            }
        }
    }
}
