/*
 * Serves adjustment totals as JSON. The Mode header picks one of three flag columns, and only rows
 * flagged 1 in that column with a non-zero Amount are read. Those rows are summed per ledger,
 * reference, dates and remark, and an optional Id narrows the result to one ledger.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using BusinessLogic.Models;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCorsAttribute("*", "*", "*")]
    public class AdjustmentCaldeZaController : ApiController
    {
        public HttpResponseMessage GetAdjustment(string Id = "")
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                string UserMode = "A";
                if (Request.Headers.Contains("Mode"))
                {
                    // Maps Business to A, Personal to B and Mix to AB; any other text passes
                    // through unchanged and is caught by the check below.
                    UserMode = Request.Headers.GetValues("Mode").FirstOrDefault().Replace("Business", "A")
                        .Replace("Personal", "B").Replace("Mix", "AB");
                }
                // UserMode is spliced into the SQL as a column name, so this limits it to A, B or
                // AB; a header of Other, for example, ends up as A.
                if (UserMode != "A" && UserMode != "B" && UserMode != "AB")
                {
                    UserMode = "A";
                }

                List<Adjust> DataList = Enumerable.ToList(db.Query<Adjust>("Select LedgerId, ReffNo, Dated, DueDate, Remark , Sum(Amount) as Amount from Adjustments where Amount <> 0 and " + UserMode + " = 1 group by LedgerId, ReffNo, Dated, DueDate, Remark"));
                if (Id != "")
                {
                    // Filtering runs in memory on the full grouped list. Only on this path are
                    // groups whose sum came to zero dropped, because the query's Amount <> 0 test
                    // applies to single rows before summing.
                    DataList = DataList.Where(o => o.LedgerId == Id && o.Amount != 0).ToList();
                }
                var jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(DataList, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore
                });
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                return result;
            }
        }
    }

    /// <summary>
    /// Dated and DueDate are read as int, so those columns must hold values Dapper can convert to
    /// int.
    /// </summary>
    public class Adjust
    {
        public string LedgerId { get; set; }
        public string ReffNo { get; set; }
        public int Dated { get; set; }
        public int DueDate { get; set; }
        public string Remark { get; set; }
        public decimal Amount { get; set; }
    }
}
