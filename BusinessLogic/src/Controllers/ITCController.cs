/*
 * Serves rows of the ITCs table as JSON. GetITCs first rewrites word operators in the caller's
 * where text into SQL operators. It then passes that text and orderby to Utility.IsFilter against
 * the ITC type and, if they pass, runs the query through Dapper. Paging happens in memory after
 * the full result is loaded. ModVoucher is a plain holder for invoice values and tax amounts, with
 * no behaviour here.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Data.SqlClient;
using System.Web.Http;
using System.Web.Http.Cors;
using BusinessLogic.Models;
using Newtonsoft.Json;
using Dapper;

namespace BusinessLogic.Controllers {
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ITCController : ApiController {

        public HttpResponseMessage GetITCs
            (
                string select = "*",
                string where = "1=1",
                string orderby = "Id",
                int take = 0,
                int skip = 0 
            ) {

            // Each operator word only matches with a space on both sides, so "Id eq 5" becomes "Id
            // = 5" while "Id eq5" stays as is; double quotes become single quotes for string
            // literals.
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request))) {
                where = where
                     .Replace("\"", "'")
                     .Replace(" eq ", " = ")
                     .Replace(" ne ", " != ")
                     .Replace(" gt ", " > ")
                     .Replace(" ge ", " >= ")
                     .Replace(" lt ", " < ")
                     .Replace(" le ", " <= ")
                     .Replace(" not ", " NOT ")
                     .Replace(" add ", " + ")
                     .Replace(" sub ", " - ")
                     .Replace(" mul ", " * ")
                     .Replace(" div ", " / ")
                     .Replace(" mod ", " % ");
                // Both texts are checked after the rewrite, so the check sees SQL operators rather
                // than words; a false result returns 400 before any query runs.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(ITC))) {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                var itcs = conn.Query<ITC>("Select * from ITCs where " + where + " order by " + orderby).ToList();
                // Skip is ignored unless take is positive; take=10, skip=20 gives rows 21 to 30 of
                // the ordered list, and take=0 returns every row.
                if (take > 0) {
                    itcs = itcs.Skip(skip).Take(take).ToList();
                }
                var json = JsonConvert.SerializeObject(itcs);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return response;
            }
        }

    }

    public class ModVoucher {
        public int InvDate { get; set; }
        public string GSTIN { get; set; }
        public string InvNum { get; set; }
        public string VoucherId { get; set; }
        public decimal Taxable { get; set; }
        public decimal CGST { get; set; }
        public decimal SGST { get; set; }
        public decimal IGGST { get; set; }
        public decimal CESS { get; set; }
    }
}
