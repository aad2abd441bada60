/*
 * Serves a single voucher as JSON to mobile clients and holds private helpers that fill in a
 * voucher's default fields and check whether a voucher exists. GetVoucher reads the voucher row,
 * then its metas, footers and adjustments, attaches each list to the voucher and writes the whole
 * graph as indented JSON. A client can send a Mode header to restrict which adjustments are
 * returned. Each method opens its own SQL connection, built from the current request, and closes
 * it when it returns.
 */
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http.Cors;
using System.Web.Http.Description;

namespace BusinessLogic.Controllers
{
    /// <summary>
    /// The three wildcards allow cross-origin calls from any origin, with any header and any HTTP
    /// method.
    /// </summary>
    [EnableCorsAttribute("*", "*", "*")]
    public class MobileVoucherController : System.Web.Http.ApiController
    {
        [ResponseType(typeof(Voucher))]
        public HttpResponseMessage GetVoucher(string id)
        {
            using (System.Data.IDbConnection con = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault yields null when no row matches, which becomes the 404 below.
                Voucher voucher = con.Query<Voucher>("Select * from Vouchers where Id=@Id", new { Id = id }).FirstOrDefault();
                if (voucher == null)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // Serializing and deserializing builds vchr as a new Voucher carrying whatever the
                // JSON round trip keeps; the child lists are attached to vchr, not to voucher.
                string _voucherJson = JsonConvert.SerializeObject(voucher);
                Voucher vchr = JsonConvert.DeserializeObject<Voucher>(_voucherJson);

                List<VoucherMeta> metas = con.Query<VoucherMeta>("Select * from VoucherMetas where VoucherId=@Id order by Serial,GridNumber", new { Id = id }).ToList();
                string _metasVMeta = JsonConvert.SerializeObject(metas);
                vchr.Metas = JsonConvert.DeserializeObject<List<VoucherMeta>>(_metasVMeta);

                // Footers are keyed by the Voucher_Id column, while metas above use VoucherId.
                List<VoucherFooter> footers = con.Query<VoucherFooter>("Select * from VoucherFooters where Voucher_Id=@Id order by Serial", new { Id = id }).ToList();
                string _metasVFooter = JsonConvert.SerializeObject(footers);
                vchr.Footers = JsonConvert.DeserializeObject<List<VoucherFooter>>(_metasVFooter);

                if (Request.Headers.Contains("Mode"))
                {
                    // The header's first value is mapped to a column name: "Business" becomes A,
                    // "Personal" becomes B and "Mix" becomes AB.
                    string header_mode = Request.Headers.GetValues("Mode").FirstOrDefault().Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                    // Only the exact results A, B or AB get past this check, so only those strings
                    // are concatenated into the SQL below; anything else returns 400.
                    if (header_mode != "A" && header_mode != "B" && header_mode != "AB")
                    {
                        return Request.CreateResponse(HttpStatusCode.BadRequest);
                    }
                    // Keeps adjustments whose chosen flag column equals 1; for "Mix" that is the
                    // AB column.
                    List<Adjustment> adjustments = con.Query<Adjustment>("Select * from Adjustments where " + header_mode + "=1 and Voucher_Id=@Id order by Serial", new { Id = id }).ToList();
                    string _adjustments = JsonConvert.SerializeObject(adjustments);
                    vchr.Adjustments = JsonConvert.DeserializeObject<List<Adjustment>>(_adjustments);
                }
                else
                {
                    // Without a Mode header every adjustment of the voucher is returned.
                    List<Adjustment> adjustments = con.Query<Adjustment>("Select * from Adjustments where Voucher_Id=@Id order by Serial", new { Id = id }).ToList();
                    string _adjustments = JsonConvert.SerializeObject(adjustments);
                    vchr.Adjustments = JsonConvert.DeserializeObject<List<Adjustment>>(_adjustments);
                }
                // Null properties are left out of the response JSON.
                string voucherjson = JsonConvert.SerializeObject(vchr, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(voucherjson, Encoding.UTF8, "application/json");

                return resp;
            }
        }

        /// <summary>
        /// Requires VoucherSeriesNav and its VoucherGroupNav to be loaded, since both are read
        /// without null checks.
        /// </summary>
        private void SetDefaultValues(Voucher voucher, string Username, string Password)
        {
            using (System.Data.IDbConnection con = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                if (string.IsNullOrWhiteSpace(voucher.EnteredBy))
                {
                    // Both name and password are lowercased before matching, so the stored values
                    // must be lowercase to be found.
                    voucher.EnteredBy = con.ExecuteScalar<string>("Select top 1 Id from UserInfoes where Name = @Name and Password = @Password",
                        new { Name = Username.ToLower(), Password = Password.ToLower() });
                }
                if (string.IsNullOrWhiteSpace(voucher.Branch_Id))
                {
                    voucher.Branch_Id = con.ExecuteScalar<string>("Select top 1 Branch_Id from VoucherSeries where Id = @Id", new { Id = voucher.VoucherSeriesId });
                }

                // Each numbering branch takes the highest existing Number in its scope plus one;
                // isnull turns an empty scope into 0, so the first voucher gets 1.
                int val = 0;
                // Purchase vouchers are numbered per series and voucher date, and their formatted
                // number is the reference number instead of prefix and postfix.
                if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Purchase")
                {
                    val = con.ExecuteScalar<int>("Select  isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @VoucherSeriesId and VoucherDate = @VoucherDate",
                            new { VoucherSeriesId = voucher.VoucherSeriesId, VoucherDate = voucher.VoucherDate });
                    voucher.Number = val + 1;
                    voucher.FormatedNumber = voucher.ReferenceNumber;
                }
                else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Continuous) //by year
                {
                    // Continuous numbering counts across the whole series without any date filter.
                    val = con.ExecuteScalar<int>("Select isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @VoucherSeriesId", new { VoucherSeriesId = voucher.VoucherSeriesId });
                    voucher.Number = val + 1;
                    // Example: Prefix "INV-", MinimumWidth 4, Number 7 and an empty Postfix give
                    // "INV-0007".
                    voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') +
                                                    voucher.VoucherSeriesNav.Postfix;
                }
                else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Monthly) //by month/year
                {
                    // VoucherDate is treated as a yyyyMMdd value. SQL Substring is 1-based, so
                    // position 5 length 2 matches C# Substring(4, 2) for the month, and the first
                    // four characters give the year.
                    val = con.ExecuteScalar<int>("Select isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @VoucherSeriesId and Substring(convert(varchar(10), VoucherDate),5,2) = @Month and Substring(convert(varchar(10), VoucherDate),1,4) = @Year",
                        new { VoucherSeriesId = voucher.VoucherSeriesId, Month = voucher.VoucherDate.ToString().Substring(4, 2), Year = voucher.VoucherDate.ToString().Substring(0, 4) });
                    voucher.Number = val + 1;
                    voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') +
                                                voucher.VoucherSeriesNav.Postfix;
                }
                else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Daily)
                {
                    val = con.ExecuteScalar<int>("Select isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @VoucherSeriesId and VoucherDate = @VoucherDate",
                        new { VoucherSeriesId = voucher.VoucherSeriesId, VoucherDate = voucher.VoucherDate });
                    voucher.Number = val + 1;
                    voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') +
                                                voucher.VoucherSeriesNav.Postfix;
                }
                else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Manual)
                    voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') +
                                                voucher.VoucherSeriesNav.Postfix;

                // A Dated value that does not print as exactly eight digits, such as 0, is
                // replaced by VoucherDate.
                if (voucher.Dated.ToString().Length != 8)
                {
                    voucher.Dated = voucher.VoucherDate;
                }
            }
        }

        private bool VoucherExists(string id)
        {
            using (System.Data.IDbConnection con = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Counts matching rows and reports true when there is at least one.
                return con.ExecuteScalar<int>("select count(*) from Vouchers where Id = @Id", new { Id = id }) > 0;
            }
        }
    }
}
