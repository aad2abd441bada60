/*
 * Toggles a voucher's Status through a PUT. It reads the voucher by id, writes only the Status
 * column back, and returns the id with the new status as JSON.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using BusinessLogic.Models;
using System.Data;
using Dapper;
using System.Data.SqlClient;
using BusinessLogic;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using Newtonsoft.Json;
using System.Text;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class CancelVoucherController : ApiController
    {
        [HttpPut]
        public HttpResponseMessage PutVoucher( string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Voucher voucher = (db.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).
                    FirstOrDefault());
                // An unknown id returns 404 before anything is written.
                if (voucher == null)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // Any nonzero status becomes 0 and 0 becomes 1, e.g. 2 goes to 0, so repeated
                // calls alternate between 0 and 1.
                voucher.Status=voucher.Status != 0 ? 0 : 1;
                // Dapper binds Status and Id from the voucher object; all other columns stay as
                // they are.
                db.Execute("Update vouchers set Status=@Status where Id = @Id", voucher);

                var user = new
                {
                    Id = voucher.Id,
                    Status = voucher.Status
                };

                var json = JsonConvert.SerializeObject(user);
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return result;
            }
        }
    }
}
