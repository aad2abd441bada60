/*
 * Exposes voucher groups over HTTP GET. The list endpoint turns client filter and sort text into a
 * SQL query, checks it, then pages the rows in memory. A second endpoint looks up one group by Id.
 * Each call opens its own connection from the request-derived connection string and sends its JSON
 * as a string body.
 */
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using System.Text;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class VoucherGroupController : ApiController
    {
        public HttpResponseMessage GetVoucherGroups(string select = "Id, Name, Alias, AccountsBook, InventoryBook", string where = "Status=1", string orderby = "Numid", int take = 0, int skip = 0)
        {
            // The next statement rewrites OData-style operators into SQL and double quotes into
            // single quotes. For example, Name eq "X" becomes Name = 'X'. Each operator needs a
            // space on both sides to match, so Status eq1 is left as is.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ")
                .Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");
                // The query is built only after Utility.IsFilter accepts both where and orderby
                // against VoucherGroup with no table prefix. Otherwise the call returns 400 and
                // nothing runs against the database.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(VoucherGroup)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Every matching row is loaded before paging, because skip and take are applied to
                // the list and not in SQL.
                var models = db.Query<VoucherGroup>("Select * from VoucherGroups where " + where + " order by " + orderby).ToList();
                // When take is 0 or less, all rows come back and skip is ignored. For example,
                // skip=20 and take=10 returns rows 21 to 30 of the ordered list.
                if (take > 0)
                    models = models.Skip(skip).Take(take).ToList();
                string jsonString = JsonConvert.SerializeObject(models);
                HttpResponseMessage Response2 = Request.CreateResponse(HttpStatusCode.OK);
                Response2.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return Response2;
            }
        }

        // GET: api/VoucherGroup/5
        [ResponseType(typeof(VoucherGroup))]
        public HttpResponseMessage GetVoucherGroup(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The Id is passed as a parameter. When no row matches, FirstOrDefault gives null,
                // which is sent as JSON null with status 200, not 404.
                VoucherGroup voucherGroup = db.Query<VoucherGroup>("Select * from VoucherGroups where Id = @id", new { id }).FirstOrDefault();
                string jsonString = JsonConvert.SerializeObject(voucherGroup);
                HttpResponseMessage Response2 = Request.CreateResponse(HttpStatusCode.OK);
                Response2.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return Response2;
            }
        }
    }
}
