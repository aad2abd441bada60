/*
 * Serves three report endpoints: the next reference number for a voucher series (optionally
 * narrowed to one ledger), the voucher Id for an IRN, and a purchase report over a date range.
 * Each method opens its own SQL connection from the connection string derived from the current
 * request and queries it with Dapper. Each then serializes the result with Json.NET into a UTF-8
 * application/json response. The methods share no state and can be called in any order.
 */
using BusinessLogic.Controllers;
using BusinessLogic.Models;
using Dapper;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Services;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Ionic.Zip;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;

using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using System.Linq.Dynamic;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Text;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Collections.Concurrent;
using Google.Apis.Gmail.v1.Data;
using MimeKit.Utils;
using System.Net.Mail;
using System.Xml.XPath;
using static Dapper.SqlMapper;

namespace BusinessLogic.Controllers
{
    public partial class ReportController: ApiController
    {
        //
        // Generating Next Reference Number of Vouchers
        //

        public HttpResponseMessage NextReferenceNumber(string SeriesId,string LedgerId)
        {
            // The connection is disposed when the using block ends, which is after the response
            // has been built and returned.
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(this.Request)))
            {
                string ReferenceNo = "";
                string jsonstring2 = "";
                HttpResponseMessage response = new HttpResponseMessage();
                // A null or empty LedgerId numbers across the whole series; otherwise numbering is
                // counted per ledger within the series.
                if(string.IsNullOrEmpty(LedgerId))
                {
                    var vouchers = con.Query<dynamic>("Select ReferenceNumber,VoucherSeriesId from Vouchers where VoucherSeriesId = @SeriesId ", new { SeriesId }).ToList();

                    // A series with no vouchers starts at reference "1".
                    if (vouchers.Count == 0)
                    {
                        ReferenceNo = "1";
                    }
                    else
                    {
                        List<long> list = new List<long>();
                        foreach (var item in vouchers)
                        {
                            long number;
                            // Every run of non-digits is stripped before parsing, so "INV-0042/A"
                            // becomes "0042" and gives 42, while "12-B3" joins into 123. A null
                            // ReferenceNumber becomes "", which fails TryParse and is skipped, as
                            // are digit strings too large for a long.
                            if (long.TryParse((new Regex("[^0-9]+")).Replace((string)item.ReferenceNumber ?? "", ""), out number))
                                list.Add(number);
                        }
                        // When vouchers exist but none had a parseable reference, this falls back
                        // to 1; otherwise parsed values 7, 42 and 9 give "43".
                        ReferenceNo = (list.Count == 0 ? 1 : list.Max(o => o) + 1).ToString();

                    }
                }
                else
                {
                    // Same numbering as the branch above, with the query limited to vouchers whose
                    // Ledger_Id matches the given ledger.
                    var vouchers = con.Query<dynamic>("Select ReferenceNumber,VoucherSeriesId,Ledger_Id from Vouchers where VoucherSeriesId = @SeriesId and Ledger_Id = @LedgerId", new { SeriesId, LedgerId }).ToList();

                    if (vouchers.Count == 0)
                    {
                        ReferenceNo = "1";
                    }
                    else
                    {
                        List<long> list = new List<long>();
                        foreach (var item in vouchers)
                        {
                            long number;
                            if (long.TryParse((new Regex("[^0-9]+")).Replace((string)item.ReferenceNumber ?? "", ""), out number))
                                list.Add(number);
                        }
                        ReferenceNo = (list.Count == 0 ? 1 : list.Max(o => o) + 1).ToString();
                    }
                }

                // The reference is serialized as a JSON string, so a body of 43 is sent as "43"
                // with quotes.
                jsonstring2 = JsonConvert.SerializeObject(ReferenceNo);
                response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(jsonstring2, Encoding.UTF8, "application/json");
                return response;
            }
        }

        //
        // Find Voucher By IRN No
        //

        public HttpResponseMessage VoucherByIRN(string IRN)
        {
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(this.Request)))
            {
                // The IRN is looked up in the Irn column. When more than one voucher matches,
                // only the first row returned is used, and the query sets no ordering.
                var voucher = con.Query<BusinessLogic.Models.Voucher>("Select * from Vouchers where Irn = @IRN", new { IRN }).FirstOrDefault();

                if (voucher != null)
                {
                    // Only the voucher's Id goes back to the caller, not the voucher row.
                    var jsonstring2 = JsonConvert.SerializeObject(voucher.Id);
                    var response = Request.CreateResponse(HttpStatusCode.OK);
                    response.Content = new StringContent(jsonstring2, Encoding.UTF8, "application/json");
                    return response;
                }
                else
                {
                    // No matching IRN gives a 404 with no body.
                    var response = Request.CreateResponse(HttpStatusCode.NotFound);
                    return response;
                }
            }
        }

        //
        // Purchase Report
        //

        public HttpResponseMessage Purchase(int FromDate, int ToDate)
        {
           
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(this.Request)))
            {
                // FromDate and ToDate are compared inclusively against VoucherDate as integers.
                // Only vouchers with Status above 0 in a series whose group is named Purchase are
                // kept; that WHERE test also drops rows whose series or group join found nothing.
                // Grouping by voucher, item and rate merges repeated lines of the same item at the
                // same rate into one row with summed quantity, weight and amounts. FinalAmount is
                // the taxable amount plus CAmt, SAmt, IAmt and TAmt.
                var result = con.Query<ModItemTransaction>(@"SELECT VoucherMetas.VoucherId as VoucherId,Vouchers.VoucherSeriesId as SeriesId, VoucherSeries.Name as Series, Vouchers.VoucherDate as [Date], Vouchers.Dated as Dated,Vouchers.Number, Ledgers.Name as BillTo, Ledgers.GSTIN as GSTNum, Ledgers_1.Name as ShipTo, Vouchers.FormatedNumber, Vouchers.TransportDocNumber, Vouchers.TransportVehicleNumber, Vouchers.TransportFreightType, Items.Name as ItemName,Items.UOM, Items.HSNCode as ItemHSN, VoucherMetas.Rate, VoucherGroups.Name as [Group], Sum(VoucherMetas.Quantity) AS Quantity, Sum(VoucherMetas.Weight) AS Weight, Sum(VoucherMetas.Amount) AS Amount, Sum(VoucherMetas.Rebate2Amount) AS Rebate2Amount, Sum(VoucherMetas.Rebate1Amount) AS Rebate1Amount, Sum(VoucherMetas.TaxableAmount) AS TaxableAmount, Sum(VoucherMetas.CAmt) AS CAmt, Sum(VoucherMetas.SAmt) AS SAmt, Sum(VoucherMetas.IAmt) AS IAmt, Sum(VoucherMetas.TAmt) AS TAmt,Sum(VoucherMetas.TaxableAmount + VoucherMetas.CAmt + VoucherMetas.SAmt + VoucherMetas.IAmt + VoucherMetas.TAmt) as FinalAmount FROM(((((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.LedgerId2 = Ledgers_1.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id WHERE Vouchers.VoucherDate >= " + FromDate.ToString() + " And Vouchers.VoucherDate <= " + ToDate.ToString()+ " AND Vouchers.Status > 0 and VoucherGroups.Name ='Purchase' GROUP BY VoucherMetas.VoucherId,Vouchers.VoucherSeriesId, VoucherSeries.Name, Vouchers.VoucherDate, Vouchers.Dated, Vouchers.Number, Ledgers.Name, Ledgers.GSTIN, Ledgers_1.Name, Vouchers.FormatedNumber, Vouchers.TransportDocNumber, Vouchers.TransportVehicleNumber, Vouchers.TransportFreightType, Items.Name,Items.UOM, Items.HSNCode, VoucherMetas.Rate, VoucherGroups.Name;").ToList();
                // The SQL has no ORDER BY, so rows are sorted here by date and then by voucher
                // number.
                result = result.OrderBy(s => s.Date).ThenBy(o => o.Number).ToList();
                string jsonstring2 = JsonConvert.SerializeObject(result);
                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(jsonstring2, Encoding.UTF8, "application/json");
                return response;
            }
        }

    }
}
