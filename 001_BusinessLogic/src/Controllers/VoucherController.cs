using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using Zen.Barcode;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class VoucherController : ApiController
    {
        [ResponseType(typeof(Voucher))]
        public HttpResponseMessage GetVoucher(string id)
        {
            using (IDbConnection dbcon = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var Query = "Select * from Vouchers where Id=@id";
                var aa = dbcon.Query<Voucher>(Query, new { id }).FirstOrDefault();
                var sOrder = JsonConvert.SerializeObject(aa);
                var ds = JsonConvert.DeserializeObject<Voucher>(sOrder);
                // Line items come back sorted by Serial, then by GridNumber within the same
                // Serial.
                var Query2 = "Select * from VoucherMetas where VoucherId=@id order by Serial,GridNumber";
                var aa2 = dbcon.Query<VoucherMeta>(Query2, new { id }).ToList();
                var sOrder2 = JsonConvert.SerializeObject(aa2);
                ds.Metas = JsonConvert.DeserializeObject<List<VoucherMeta>>(sOrder2);

                var Query6 = "Select * from VoucherFooters where Voucher_Id=@id order by Serial";
                var aa6 = dbcon.Query<VoucherFooter>(Query6, new { id }).ToList();
                var sOrder6 = JsonConvert.SerializeObject(aa6);
                ds.Footers = JsonConvert.DeserializeObject<List<VoucherFooter>>(sOrder6);

                if (Request.Headers.Contains("Mode"))
                {
                    var Mode = Request.Headers.GetValues("Mode").First();
                    // Header words map to column names: Business to A, Personal to B, Mix to AB. A
                    // header that is already A, B or AB passes through unchanged.
                    Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                    // Mode is put straight into the SQL text as a column name, so only these three
                    // values are let through. Anything else gets a 400 before any query runs.
                    if (Mode != "A" && Mode != "B" && Mode != "AB")
                    {
                        return Request.CreateResponse(HttpStatusCode.BadRequest);
                    }

                    // Only adjustments whose chosen flag column equals 1 are returned. With Mix,
                    // that is the AB column, not the union of A and B.
                    var Query3 = "Select * from Adjustments where " + Mode + "=1 and Voucher_Id=@id order by Serial";
                    var aa3 = dbcon.Query<Adjustment>(Query3, new { id }).ToList();
                    var sOrder3 = JsonConvert.SerializeObject(aa3);
                    ds.Adjustments = JsonConvert.DeserializeObject<List<Adjustment>>(sOrder3);
                }
                else
                {
                    // Without a Mode header, every adjustment of the voucher is returned.
                    var Query3 = "Select * from Adjustments where Voucher_Id=@id order by Serial";
                    var aa3 = dbcon.Query<Adjustment>(Query3, new { id }).ToList();
                    var sOrder3 = JsonConvert.SerializeObject(aa3);
                    ds.Adjustments = JsonConvert.DeserializeObject<List<Adjustment>>(sOrder3);
                }
                // Null properties are left out of the JSON, so clients must treat an absent field
                // as null.
                var sOrder1 = JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented,
                     new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(sOrder1, System.Text.Encoding.UTF8, "application/json");
                return resp;
            }
        }

        private bool VoucherExists(string id)
        {
            using (IDbConnection dbcon = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var Query = "select count(*) from Vouchers where Id = @id";
                var customers = dbcon.ExecuteScalar<int>(Query, new { id });
                // The voucher exists when at least one row has the id.
                return customers > 0;
            }

        }

        private void SetDefaultValues(Voucher voucher, string Number, string Username, string Password)
        {
            using (IDbConnection dbcon = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                if (string.IsNullOrWhiteSpace(voucher.EnteredBy))
                {
                    // Name and password are both lowercased before the lookup. EnteredBy stays
                    // null if no user matches.
                    voucher.EnteredBy = dbcon.ExecuteScalar<string>("Select top 1 Id from UserInfoes where Name = @Name and Password = @Password", new { Name = Username.ToLower(), Password = Password.ToLower() });
                }
                if (string.IsNullOrWhiteSpace(voucher.Branch_Id))
                {
                    // The branch comes from the voucher's series, and only when the caller left it
                    // blank.
                    voucher.Branch_Id = dbcon.ExecuteScalar<string>("Select top 1 Branch_Id from VoucherSeries where Id = @SeriesId", new { SeriesId = voucher.VoucherSeriesId });
                }

                int maxnumber = 0;

                // An empty Number means the next number is worked out as the current maximum plus
                // one. The count starts at 1 when no voucher matches, because isnull turns a
                // missing maximum into 0.
                if (string.IsNullOrEmpty(Number))
                {
                    // Purchase vouchers are checked before Style, so their Style is never used.
                    // Their formatted number is the reference number, not a padded one.
                    if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Purchase")
                    {
                        maxnumber = dbcon.ExecuteScalar<int>("Select  isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @SeriesId and VoucherDate = " + voucher.VoucherDate, new { SeriesId = voucher.VoucherSeriesId });
                        voucher.Number = maxnumber + 1;
                        voucher.FormatedNumber = voucher.ReferenceNumber;
                    }
                    else if (voucher.VoucherSeriesNav.Style == 2)
                    {
                        // Style 2 numbers run across the whole series and never restart.
                        maxnumber = dbcon.ExecuteScalar<int>("Select isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @SeriesId", new { SeriesId = voucher.VoucherSeriesId });
                        voucher.Number = maxnumber + 1;
                        // Example: Prefix "INV-", MinimumWidth 5, Number 42 and an empty Postfix
                        // give "INV-00042". PadLeft never shortens a number that is already wider
                        // than MinimumWidth.
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == 1)
                    {
                        // Style 1 restarts each month. VoucherDate is read as eight digits with
                        // the year at positions 0 to 3 and the month at positions 4 to 5, on both
                        // the C# side and the SQL side. SQL Substring counts from 1, so 5,2 and
                        // 1,4 pick the same digits as 4,2 and 0,4.
                        maxnumber = dbcon.ExecuteScalar<int>("Select isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @SeriesId and Substring(VoucherDate,5,2) = @Month and Substring(VoucherDate,1,4) = @Year", new { SeriesId = voucher.VoucherSeriesId, Month = voucher.VoucherDate.ToString().Substring(4, 2), Year = voucher.VoucherDate.ToString().Substring(0, 4) });
                        voucher.Number = maxnumber + 1;
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == 0)
                    {
                        // Style 0 restarts each day and counts only vouchers with the same
                        // VoucherDate.
                        maxnumber = dbcon.ExecuteScalar<int>("Select isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @SeriesId and VoucherDate = " + voucher.VoucherDate, new { SeriesId = voucher.VoucherSeriesId });
                        voucher.Number = maxnumber + 1;
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == 3)
                    {
                        // Style 3 keeps whatever Number the voucher already has and only formats
                        // it.
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                }
                else
                {
                    if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Purchase")
                    {
                        // A caller-supplied Number takes the place of the computed one. int.Parse
                        // throws if it is not a whole number.
                        voucher.Number = int.Parse(Number);
                        voucher.FormatedNumber = voucher.ReferenceNumber;
                    }
                    else if (voucher.VoucherSeriesNav.Style == 2)
                    {
                        voucher.Number = int.Parse(Number);
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == 1)
                    {
                        voucher.Number = int.Parse(Number);
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == 0)
                    {
                        voucher.Number = int.Parse(Number);
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == 3)
                    {
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                }

                // Any Dated value that does not print as exactly eight digits, such as 0, falls
                // back to VoucherDate.
                if (voucher.Dated.ToString().Length != 8)
                {
                    voucher.Dated = voucher.VoucherDate;
                }


            }
        }
    }
}
