/*
 * Read-only endpoint over the CPMSSetting table, open to any origin through CORS. GetCPMSSettings
 * builds one SQL statement from caller-supplied select, where and orderby text. It answers 400
 * when Utility.IsFilter refuses the pieces; otherwise it pages the rows in memory and returns them
 * as UTF-8 JSON. Each method opens its own connection from the current Request.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors("*", "*", "*")]
    public class CPMSSettingController : ApiController
    {
        public HttpResponseMessage GetCPMSSettings(string select = "Id,DiscountLedgerId,SalesGodownId,CreditBillManyDebit", string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            // Before the check, double quotes in where become single quotes and space-padded OData
            // words become SQL operators, so Status eq 1 becomes Status = 1. A word without a
            // space on both sides, such as eq at the very start, is left unchanged.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").
                        Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").
                        Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").
                        Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").
                        Replace(" mod ", " % ");
                // The allowed names are Id, Name, the three setting columns and Status, which
                // covers the default where (Status=1) and orderby (Name).
                if (!Utility.IsFilter(new[] { select, where, orderby }, "Id,Name,DiscountLedgerId,SalesGodownId,CreditBillManyDebit,Status"))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                var orders = db.Query(@"Select " + select + @" from CPMSSetting where " + where + @" order by " + orderby).ToList();
                // Paging happens after the full result is fetched: take=10, skip=20 yields rows 21
                // to 30, and with take=0 skip is ignored.
                if (take > 0)
                {
                    orders = orders.Skip(skip).Take(take).ToList();
                }

                var cpmsString = JsonConvert.SerializeObject(orders);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(cpmsString, Encoding.UTF8, "application/json");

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

        private bool CPMSExists()
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var query = @"SELECT Count(Id) AS Count FROM CPMSSetting GROUP BY Id HAVING Id <> ''";
                var count = db.ExecuteScalar<int>(query);
                return count > 0;
            }
        }
    }
}
