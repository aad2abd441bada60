/*
 * Returns one ledger's voucher turnover as a bare JSON number. It sums the ledger's voucher
 * amounts, optionally limited by a filter expression in the Group header, and takes off the amount
 * of the voucher named in the VoucherId header.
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
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
	[EnableCors(origins: "*", headers: "*", methods: "*")]
	public class PartyTurnoverController : ApiController
	{
		public HttpResponseMessage GetPartyTurnover(string id)
		{
			using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				// An absent header counts as an empty string, and only the first value of a header
				// is used.
				var voucherid = Request.Headers.Contains("VoucherId") ? Request.Headers.GetValues("VoucherId").FirstOrDefault() : "";
				var group = Request.Headers.Contains("Group") ? Request.Headers.GetValues("Group").FirstOrDefault() : "";
				double turnover = 0;
				if (!string.IsNullOrEmpty(group))
				{
					group = group.Replace("\"", "'")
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
					// The filter is checked against the Voucher, VoucherSeries and VoucherGroup
					// types and the listed table prefixes; when IsFilter reports false the answer
					// is 400.
					if (!Utility.IsFilter(new[] { group }, "Vouchers.,VoucherSeries.,VoucherGroups.", typeof(Voucher), typeof(VoucherSeries), typeof(VoucherGroup)))
					{
						return Request.CreateResponse(HttpStatusCode.BadRequest);
					}
					// The joins let the filter use series and group columns; grouping by Ledger_Id
					// yields one row or none, and no row reads as 0.
					turnover = db.ExecuteScalar<double>("SELECT Sum(Vouchers.Amount) AS amount FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id where Vouchers.Ledger_Id = @id and "+ group + " GROUP BY Vouchers.Ledger_Id ", new { id });
				}
				else
				{
					// A ledger with no vouchers sums to NULL, which comes back as 0.
					turnover = db.ExecuteScalar<double>("select sum(Amount) as amount from Vouchers where Ledger_Id=@id", new { id });
				}
			
				if (!string.IsNullOrEmpty(voucherid))
				{
					// A total of 1500 with VoucherId naming a voucher of 200 gives 1300; an
					// unknown id takes off 0.
					turnover -= db.ExecuteScalar<double>("select Amount from Vouchers where Id = @voucherid", new { voucherid });
				}

				var jsonTurnover = JsonConvert.SerializeObject(turnover);
				var resp = Request.CreateResponse(HttpStatusCode.OK);
				resp.Content = new StringContent(jsonTurnover, Encoding.UTF8, "application/json");
				return resp;
			}

		}
	}
}
