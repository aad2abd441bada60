/*
 * Runs SQL text taken from the "Query" request header against a SQL Server database chosen from
 * the request, as an HTTP PATCH action. Success returns 200 with a fixed message, and any
 * exception returns 400 with the message of the innermost exception, looking at most two levels
 * deep.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Data.SqlClient;
using Dapper;


namespace BusinessLogic.Controllers
{
    public class Docperddtls
    {
        public string InvStDt { get; set; }
        public string InvEndDt { get; set; }
    }
    public class Attribdtl
    {
        public string Nm { get; set; }
        public string Val { get; set; }
    }
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ExecuteQueryController : ApiController
    {
        [HttpPatch]
        public HttpResponseMessage PatchExecuteQuery()
        {
            // The using disposes the connection whichever return leaves the block.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
                {
                    try
                    {
                        // GetValues throws when the header is absent, which the catch turns into a
                        // 400. With repeated headers only the first value is used.
                        var query = OblazoApiHelper.UrlDecode(Request.Headers.GetValues("Query").FirstOrDefault());
                    // The affected-row count Execute returns is discarded.
                    db.Execute(query);
                    var response = Request.CreateResponse(HttpStatusCode.OK, "Done Successfully");
                    return response;
                    }
                catch (Exception ex)
                {
                    // For example, an outer exception wrapping one that wraps a SqlException
                    // reports the SqlException's message, and a third nested level is never
                    // reached.
                    if (ex.InnerException == null)
                    {
                        return Request.CreateResponse(HttpStatusCode.BadRequest, ex.Message);
                    }
                    else if (ex.InnerException.InnerException == null)
                    {
                        return Request.CreateResponse(HttpStatusCode.BadRequest, ex.InnerException.Message);
                    }
                    else
                    {
                        return Request.CreateResponse(HttpStatusCode.BadRequest, ex.InnerException.InnerException.Message);
                    }
                }
                }
           
        }

    }
}
