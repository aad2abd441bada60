/*
 * Computes outstanding quantities per Other3 value. It adds the quantities of vouchers in series
 * 'MHO10' and subtracts those in series 'MHO2', then returns only the non-zero balances as JSON.
 * The id parameter optionally limits both queries to one ledger.
 */
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class PendingPurchaseOrderController : ApiController
    {
        public HttpResponseMessage GetPendingPurchaseOrder(string id = null)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // When id is null, the (@id is null or ...) test admits every ledger; otherwise
                // only vouchers whose Ledger_Id equals id are read. Only this query selects
                // Voucher_Id.
                List<Order1> order1 = db.Query<Order1>("SELECT Vouchers.Id as Voucher_Id, Vouchers.Other3 as Other3, VoucherMetas.Quantity as Quantity FROM(VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id WHERE Vouchers.VoucherSeriesId = 'MHO10' and (@id is null or Vouchers.Ledger_Id = @id);", new { id }).ToList();
                // Quantity is negated in SQL, so summing both lists gives the first series minus
                // the second.
                List<Order1> order2 = db.Query<Order1>("SELECT Vouchers.Other3 as Other3, (-1 * VoucherMetas.Quantity) as Quantity FROM(VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id WHERE Vouchers.VoucherSeriesId = 'MHO2' and (@id is null or Vouchers.Ledger_Id = @id);", new { id }).ToList();

                List<Order1> order = new List<Order1>();
                order.AddRange(order1);
                order.AddRange(order2);

                List<Order1> grouped = order.GroupBy(t => new { t.Ledger_Id, t.Name, t.Other3 })
                  .Select(grp => new Order1()
                  {
                      Ledger_Id = grp.Key.Ledger_Id,
                      Name = grp.Key.Name,
                      Other3 = grp.Key.Other3,
                      Voucher_Id = grp.Max(t => t.Voucher_Id),
                      Quantity = grp.Sum(t => t.Quantity)
                  }).ToList();
                // This pass leaves one row per Other3, summing Quantity and keeping the largest
                // Voucher_Id. For example, Other3 A with 100 from MHO10 and 60 from MHO2 ends at
                // 100 + (-60) = 40.
                grouped = grouped.GroupBy(t => new { t.Other3 })
                  .Select(grp => new Order1()
                  {
                      Other3 = grp.Key.Other3,
                      Voucher_Id = grp.Max(t => t.Voucher_Id),
                      Quantity = grp.Sum(t => t.Quantity)
                  }).ToList();
                // Balances that net to exactly zero are dropped, so 100 against 100 leaves no row,
                // while negative balances stay.
                grouped = grouped.Where(o => o.Quantity != 0).ToList();
                var jsonorders = JsonConvert.SerializeObject(grouped);

                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(jsonorders, Encoding.UTF8, "application/json");
                return resp;
            }

        }
    }
}
