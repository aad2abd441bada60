/*
 * Serves read, update and delete operations on the Roles table over HTTP using Dapper. Each action
 * opens its own SQL connection from a connection string that Utility builds from the current
 * request. GetRoles builds its query from caller-supplied select, where and order-by text after
 * turning word operators into SQL symbols. GetRole, PutRole and DeleteRole look rows up by a bound
 * id parameter, and PutRole and DeleteRole both use RoleExists to decide when to answer 404.
 * Results are serialised with Json.NET and returned as UTF-8 JSON.
 */
using BusinessLogic.Models;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using Dapper;
using Newtonsoft.Json;

namespace BusinessLogic.Controllers
{
    /// <summary>
    /// The three wildcards allow any origin, header and method.
    /// </summary>
    [EnableCors("*", "*", "*")]
    public class RoleController : ApiController
    {
        // GET api/<controller>
        public HttpResponseMessage GetRoles(string select = "Id,Name", string where = "Status=1", string orderby = "Numid", int take = 0, int skip = 0)
        {

            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'");
                where = where.Replace(" eq ", " = ");
                where = where.Replace(" ne ", " != ");
                where = where.Replace(" gt ", " > ");
                where = where.Replace(" ge ", " >= ");
                where = where.Replace(" lt ", " < ");
                where = where.Replace(" le ", " <= ");
                where = where.Replace(" not ", " NOT ");
                where = where.Replace(" add ", " + ");
                where = where.Replace(" sub ", " - ");
                where = where.Replace(" mul ", " * ");
                where = where.Replace(" div ", " / ");
                where = where.Replace(" mod ", " % ");

                // The rewritten where text, select and orderby are checked by Utility.IsFilter
                // against the Role type, and a false result returns 400 before any query runs.
                if (!Utility.IsFilter(new[] { select, where, orderby }, "", typeof(Role)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                List<Role> roles = conn.Query<Role>($"Select {select} from Roles where {where} order by {orderby}").ToList();
                // Paging happens in memory after all matching rows are loaded. A take of 0 or less
                // returns every row and ignores skip, while take=10, skip=20 returns rows 21 to 30
                // of the ordered result.
                if (take > 0)
                {
                    roles = roles.Skip(skip).Take(take).ToList();
                }
                var json = JsonConvert.SerializeObject(roles);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

                return response;
            }
        }

        // GET api/<controller>/5
        [ResponseType(typeof(Role))]
        public HttpResponseMessage GetRole(string id)
        {
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault yields null when no row matches, so the reply is still 200, with
                // a JSON body of null.
                Role role = conn.Query<Role>("Select * from Roles where Id = @id", new { id }).FirstOrDefault();
                var json = JsonConvert.SerializeObject(role);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                return response;
            }
        }
        // PUT api/<controller>/5

        [ResponseType(typeof(void))]
        public HttpResponseMessage PutRole(string id, Role roleUI)
        {
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id must equal the Id in the body, and a mismatch returns 400 without
                // changing any row.
                if (id != roleUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                var role = conn.Query<Role>("Select * from Roles where Id = @id", new { id }).FirstOrDefault();
                var sqlcmd = "update Roles set Name=@name  Where Id=@id";
                try
                {
                    // Only Name is written. If the update throws, RoleExists chooses between 404
                    // for a missing id and rethrowing the original exception.
                    conn.Execute(sqlcmd, new { name = roleUI.Name, id });
                }
                catch (System.Exception)
                {
                    if (!RoleExists(id))
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound);
                    }
                    else
                    {
                        throw;
                    }
                }

                // The reply echoes the submitted id and name under lowercase keys rather than
                // re-reading the row.
                var json = JsonConvert.SerializeObject(new
                {
                    id = roleUI.Id,
                    name = roleUI.Name
                });
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                return response;
            }
        }


        // DELETE api/<controller>/5
        public HttpResponseMessage DeleteRole(string id)
        {
            // The existence check runs on its own connection first, so a missing id gets 404 and
            // the delete then runs on a second connection.
            if (!RoleExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                conn.Execute("Delete from Roles where Id = @id", new { id });
            }
            // On success the deleted id is sent back as the 200 body.
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        protected override void Dispose(bool disposing)
        {
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {                
                if (disposing)
                {
                    conn.Dispose();
                }
                base.Dispose(disposing);
            }
        }

        private bool RoleExists(string id)
        {
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Grouping by Id with HAVING Id = @id gives one row holding the count when the id
                // exists and no row otherwise. ExecuteScalar<int> then yields 0, and the method
                // returns false.
                string sqlcmd = "SELECT Count(Id) AS Count FROM Roles GROUP BY Id" + " HAVING Id = @id";
                int itemCount = conn.ExecuteScalar<int>(sqlcmd, new { id });
                return itemCount > 0;
            }

        }
    }
}
