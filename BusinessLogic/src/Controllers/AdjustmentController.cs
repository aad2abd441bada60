/*
 * Returns, as JSON, the net open amount per reference between the two ledgers named in the
 * CreditLedger and DebitLedger headers, limited to the flag column chosen by the Mode header.
 */
using BusinessLogic.Models;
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
using System.Web.Http.Cors;
using System.Web.Http.Description;

namespace BusinessLogic.Controllers
{
    [EnableCorsAttribute("*", "*", "*")]
    public class AdjustmentController : ApiController
    {

        // GET: api/Adjustment
        [ResponseType(typeof(Adjustment))]
        public HttpResponseMessage GetAdjustment()
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                string UserMode = "A";
                if (Request.Headers.Contains("Mode"))
                {
                    // This uses the same word mapping as the other adjustment endpoint but has no
                    // fallback. A value other than A, B or AB matches none of the query's mode
                    // branches, so no rows come back.
                    UserMode = Request.Headers.GetValues("Mode").FirstOrDefault().Replace("Business", "A")
                        .Replace("Personal", "B").Replace("Mix", "AB");
                }

                

                var CreditLedger = "";
                var DebitLedger = "";
                // GetValues throws when a header is absent, so both ledger headers are required;
                // the empty-string initial values are always overwritten.
                CreditLedger = Request.Headers.GetValues("CreditLedger").FirstOrDefault();
                DebitLedger = Request.Headers.GetValues("DebitLedger").FirstOrDefault();

                string query = "";
                // Vouchers match when the two ledgers appear in either order. IsNew=1 rows add and
                // other rows subtract, so 100 new and 40 not new on one reference gives 60. The
                // WHERE on Vouchers columns drops adjustments that have no matching voucher.
                query = @"SELECT Adjustments.ReffNo, Adjustments.Dated, Adjustments.DueDate, Sum(IIf(Adjustments.IsNew=1,Adjustments.Amount,-1*Adjustments.Amount)) AS Amount FROM Adjustments LEFT JOIN Vouchers ON Adjustments.Voucher_Id = Vouchers.Id WHERE((((Vouchers.Ledger_Id) = @DebitLedger) AND ((Vouchers.LedgerId2) = @CreditLedger)) OR (((Vouchers.Ledger_Id) = @CreditLedger) AND((Vouchers.LedgerId2) = @DebitLedger))) and((Adjustments.Amount) > 0) and ((@UserMode = 'A' and Adjustments.A = 1) or (@UserMode = 'B' and Adjustments.B = 1) or (@UserMode = 'AB' and Adjustments.AB = 1)) GROUP BY Adjustments.ReffNo, Adjustments.Dated, Adjustments.DueDate;";

                List<Adjustment> DataList = Enumerable.ToList(db.Query<Adjustment>(query, new { DebitLedger, CreditLedger, UserMode }));
                // Zero net amounts are dropped and the rest are sorted by ReffNo length, so "9"
                // comes before "10"; equal lengths keep the query's order.
                var jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(DataList.Where(o => o.Amount != 0).OrderBy(o => o.ReffNo.Length).ToList(), new Newtonsoft.Json.JsonSerializerSettings()
                {
                    ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore
                });
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                return result;
            }
        }
    }
}
