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
    public class BranchController : ApiController
    {
        public HttpResponseMessage GetBranches(string select = "Id,Code,Name,Short,GroupBranch", string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").
                        Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").
                        Replace(" le ", " <= ").Replace(" not ", " ! ").Replace(" add ", " + ").
                        Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").
                        Replace(" mod ", " % ");
                var orders = db.Query(@"Select " + select + @" from Branches where " + where + @" order by " + orderby).ToList();
                if (take > 0)
                {
                    orders = orders.Skip(skip).Take(take).ToList();
                }

                var branchString = JsonConvert.SerializeObject(orders);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(branchString, Encoding.UTF8, "application/json");

                return response;
            }
        }

        [ResponseType(typeof(BusinessLogic.Models.Branch))]
        public HttpResponseMessage GetBranch(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var branch = db.Query(@"Select * from Branches where Id = @id", new { id }).FirstOrDefault();
                var branchString = JsonConvert.SerializeObject(branch);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(branchString, Encoding.UTF8, "application/json");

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

        private bool BranchExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var query = @"SELECT Count(Id) AS Count FROM Branches GROUP BY Id HAVING Id = @id";
                var count = db.ExecuteScalar<int>(query, new { id });
                return count > 0;
            }
        }
    }
}
