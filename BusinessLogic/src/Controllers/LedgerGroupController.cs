/*
 * Adds to LedgerGroupController a Get that lists every LedgerGroups row whose AccountingHeadId
 * equals the given number. The rows are returned as JSON with reference loops ignored.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System.Web.Http.Description;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Table;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Xml.Serialization;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors("*", "*", "*")]
    public partial class LedgerGroupController : ApiController
    {

        /// <summary>
        /// [NonAction] keeps Web API routing from exposing this method. The int id is written
        /// inside quotes, so id 3 produces where AccountingHeadId = '3'.
        /// </summary>
        [NonAction]
        public HttpResponseMessage Get(int id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var orders = db.Query(@"Select * from LedgerGroups where AccountingHeadId = '" + id + @"'");
                var ordersString = JsonConvert.SerializeObject(orders, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(ordersString, Encoding.UTF8, "application/json");

                return response;
            }
        }
    }
}
