/*
 * Runs SQL text passed in the route id against the request's database and returns the first column
 * of every row as a JSON array. The values are strings, or doubles when isdecimal is non-zero. The
 * id is URL-decoded before it is executed, and a new connection is opened for each call and
 * disposed once the response is built.
 */
using BusinessLogic.Models;
using Dapper;
using MimeKit;
using Newtonsoft.Json;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class SqlController : ApiController
    {
        [HttpGet]
        public HttpResponseMessage GetSql(string id,int isdecimal=0)
        {
            // The query arrives URL-encoded in the route, so it is decoded into plain SQL text
            // before Dapper runs it.
            id = OblazoApiHelper.UrlDecode(id);
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
  
                // Any value other than 0 takes the numeric branch, so isdecimal=1 and isdecimal=5
                // behave the same.
                if (isdecimal==0)
                {
                    // Dapper maps only the first column of each row to the requested type, and the
                    // true argument buffers all rows before the connection is disposed.
                    string[] columns = conn.Query<string>(id, null, null, true, null, null).ToArray();
                    var serializedResponse = JsonConvert.SerializeObject(columns);
                    var response = Request.CreateResponse(HttpStatusCode.OK);
                    response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
                    return response;
                }
                else
                {
                    double[] columns = conn.Query<double>(id, null, null, true, null, null).ToArray();
                    var serializedResponse = JsonConvert.SerializeObject(columns);
                    var response = Request.CreateResponse(HttpStatusCode.OK);
                    response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
                    return response;
                }
            }
        }
    }
}
