/*
 * Lists voucher meta rows together with a few columns from their voucher and item, and deletes
 * single rows by Id. The list path rewrites, checks and runs the client's where and orderby text,
 * then pages in memory. The delete path uses the affected-row count to choose the status.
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
using System.Text;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class VoucherMetaController : ApiController
    {
        /// <summary>
        /// The default where starts with "not" and has no space before it, so the " not " rewrite
        /// skips it. It still runs because SQL keywords are case-insensitive.
        /// </summary>
        public HttpResponseMessage GetVoucherMetas(string select = "Id, VoucherId, Amount, Dated", string where = "not VoucherId is null", string orderby = "Serial", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ")
                .Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");
                // Only VoucherMeta is passed for checking, with an empty prefix, even though the
                // query joins Vouchers and Items.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(VoucherMeta)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Rows are dynamic, so the joined aliases VouchersOther3, VouchersVoucherSeriesId
                // and ItemsName appear as extra JSON properties. The LEFT JOINs keep metas that
                // have no matching voucher or item; those alias values are then null.
                var models = db.Query<dynamic>("SELECT VoucherMetas.*, Vouchers.Other3 as VouchersOther3, Vouchers.VoucherSeriesId as VouchersVoucherSeriesId, Items.Name as ItemsName FROM(VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id  where " + where + " order by " + orderby).ToList();
                if (take > 0)
                    models = models.Skip(skip).Take(take).ToList();
                // ReferenceLoopHandling.Ignore makes the serializer skip a self-referencing member
                // rather than throw.
                string jsonString = JsonConvert.SerializeObject(models, new JsonSerializerSettings() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                HttpResponseMessage Response2 = Request.CreateResponse(HttpStatusCode.OK);
                Response2.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return Response2;
            }
        }

        // DELETE: api/VoucherMeta/5
        public HttpResponseMessage DeleteVoucherMeta(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Execute returns the affected-row count, so a single statement both deletes and
                // tells whether the Id existed. Zero gives 404; otherwise the deleted id is echoed
                // with 200.
                if (db.Execute("Delete from VoucherMetas where Id = @id", new { id }) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                return Request.CreateResponse(HttpStatusCode.OK, id);
            }
        }
    }
}
