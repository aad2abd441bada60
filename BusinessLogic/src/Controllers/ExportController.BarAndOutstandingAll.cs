/*
 * Builds two PDF reports from the accounting database through Dapper queries and iTextSharp
 * drawing. BarReport reads sale vouchers and per-ledger totals for a date range, turns them into
 * two lists of numbered rows (a left list of sale bills and a right list of ledger blocks), then
 * prints both side by side, row number by row number, and returns the PDF bytes. OutstandingAll
 * reads the open adjustment references up to a date, marks each as Dr or Cr, computes days past
 * the due date and hands the list to OutstandingAllPdf. Both methods turn Mode into the column
 * name A, B or AB before it is placed in SQL. Dates are integers in yyyyMMdd form throughout.
 */
using BusinessLogic.Models;
using BusinessLogic.Controllers;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web.Http.Cors;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BusinessLogic.Controllers
{
	public partial class ExportController : System.Web.Http.ApiController
	{
		/// <summary>
		/// FromDate and ToDate are yyyyMMdd integers compared directly with Vouchers.VoucherDate.
		/// Mode accepts Business, Personal or Mix; anything else throws ArgumentException.
		/// </summary>
		public byte[] BarReport(int FromDate, int ToDate, string Mode)
		{
			List<BarSale> barSale = new List<BarSale>();
			List<BarSaleR> barSaleR = new List<BarSaleR>();
			List<TFormatBar> tFormatBarLeft = new List<TFormatBar>();
			List<TFormatBar> tFormatBarRight = new List<TFormatBar>();
			TFormatBar tFormatBar;
			string CompanyName = "";
			decimal totalAmtYr = 0;
			decimal totalAmtMnth = 0;
			decimal totCrN = 0;
			decimal totDbN = 0;
			int LineCounter = 0;

			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("hi-IN");

			using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				// Replace works on substrings, so the value only passes the check below if what
				// remains is exactly A, B or AB. Those letters are then concatenated into the SQL
				// as the AccountsBooks column to filter on, so the check must stay before the
				// queries.
				Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
				if (Mode != "A" && Mode != "B" && Mode != "AB")
					throw new ArgumentException("Invalid mode.", "Mode");
				// Amounts from the MHO3 voucher group are negated, so they subtract from the MHO1
				// amounts in the Total row. Only vouchers with Status above 0 in the range are
				// read, ordered by date.
				barSale = con.Query<BarSale>(@"SELECT iif(VoucherSeries.VoucherGroupId = 'MHO3', -1 * Vouchers.Amount,Vouchers.Amount) as Amount,Vouchers.FormatedNumber, Ledgers.Name as Particular, VoucherSeries.VoucherGroupId  FROM Ledgers RIGHT OUTER JOIN Vouchers ON Ledgers.Id = Vouchers.Ledger_Id LEFT OUTER JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id WHERE (VoucherSeries.VoucherGroupId = 'MHO1' or VoucherSeries.VoucherGroupId = 'MHO3') and Vouchers.Status > 0 and Vouchers.VoucherDate >= " + FromDate.ToString() + " and Vouchers.VoucherDate <= " + ToDate.ToString() + "order by Vouchers.VoucherDate").ToList();
				// One row per ledger, voucher group and opposite ledger, with Amount summed. Only
				// ledgers whose group HierarchyId begins with MHO2;MHO15; or MHO2;MHO16; are
				// included, together with books whose Mode column is 1 and vouchers with Status
				// above 0.
				barSaleR = con.Query<BarSaleR>(@"SELECT AccountsBooks.Ledger_Id,Ledgers.Name as Ledger, VoucherGroups.Name as VoucherGroup, Ledgers_1.Name As oppLedger, Sum(AccountsBooks.Amount) AS Amount  FROM((((AccountsBooks LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN(Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Ledgers AS Ledgers_1 ON AccountsBooks.OppositeLedger_Id = Ledgers_1.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((Vouchers.VoucherDate) >= " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ") AND((LedgerGroups.HierarchyId)Like 'MHO2;MHO15;%' Or (LedgerGroups.HierarchyId) Like 'MHO2;MHO16;%')) GROUP BY AccountsBooks.Ledger_Id,Ledgers.Name, VoucherGroups.Name, Ledgers_1.Name, AccountsBooks." + Mode + ", Vouchers.Status HAVING(((AccountsBooks." + Mode + ") = 1) AND((Vouchers.Status) > 0)) ORDER BY Ledgers.Name, VoucherGroups.Name, Ledgers_1.Name").ToList();
				totalAmtYr = con.ExecuteScalar<decimal>(@"SELECT SUM( VoucherMetas.TaxableAmount) AS Ysale FROM   VoucherSeries LEFT OUTER JOIN  VoucherGroups ON  VoucherSeries.VoucherGroupId =  VoucherGroups.Id LEFT OUTER JOIN  Vouchers ON  VoucherSeries.Id =  Vouchers.VoucherSeriesId RIGHT OUTER JOIN  VoucherMetas ON  Vouchers.Id =  VoucherMetas.VoucherId WHERE  VoucherGroups.Name = 'Sale' AND  Vouchers.VoucherDate >= " + (con.ExecuteScalar<int>("SELECT top 1 Businesses.StartDate AS StartDate FROM Businesses")).ToString() + " AND  Vouchers.VoucherDate <= " + int.Parse(DateTime.Now.ToString("yyyyMMdd")));
				totDbN = con.ExecuteScalar<decimal>(@"SELECT SUM( VoucherMetas.TaxableAmount) AS Ysale FROM   VoucherSeries LEFT OUTER JOIN  VoucherGroups ON  VoucherSeries.VoucherGroupId =  VoucherGroups.Id LEFT OUTER JOIN  Vouchers ON  VoucherSeries.Id =  Vouchers.VoucherSeriesId RIGHT OUTER JOIN  VoucherMetas ON  Vouchers.Id =  VoucherMetas.VoucherId WHERE  VoucherGroups.Name = 'Credit Note' AND  Vouchers.VoucherDate >= " + (con.ExecuteScalar<int>("SELECT top 1 Businesses.StartDate AS StartDate FROM Businesses")).ToString() + " AND  Vouchers.VoucherDate <= " + int.Parse(DateTime.Now.ToString("yyyyMMdd")));
				totalAmtYr = totalAmtYr - totDbN;
				// t1 is the first day of the current month, so month-to-date covers t1 through
				// today. Credit notes are subtracted from it in the same way, e.g. 50,000 sale
				// minus 2,000 credit gives an MTD of 48,000.
				var t1 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
				totalAmtMnth = con.ExecuteScalar<decimal>(@"SELECT SUM( VoucherMetas.TaxableAmount) AS Ysale FROM   VoucherSeries LEFT OUTER JOIN  VoucherGroups ON  VoucherSeries.VoucherGroupId =  VoucherGroups.Id LEFT OUTER JOIN  Vouchers ON  VoucherSeries.Id =  Vouchers.VoucherSeriesId RIGHT OUTER JOIN  VoucherMetas ON  Vouchers.Id =  VoucherMetas.VoucherId WHERE  VoucherGroups.Name = 'Sale' AND  Vouchers.VoucherDate >= " + int.Parse(t1.ToString("yyyyMMdd")) + " AND  Vouchers.VoucherDate <= " + int.Parse(DateTime.Now.ToString("yyyyMMdd")));
				totCrN = con.ExecuteScalar<decimal>(@"SELECT SUM( VoucherMetas.TaxableAmount) AS Ysale FROM   VoucherSeries LEFT OUTER JOIN  VoucherGroups ON  VoucherSeries.VoucherGroupId =  VoucherGroups.Id LEFT OUTER JOIN  Vouchers ON  VoucherSeries.Id =  Vouchers.VoucherSeriesId RIGHT OUTER JOIN  VoucherMetas ON  Vouchers.Id =  VoucherMetas.VoucherId WHERE  VoucherGroups.Name = 'Credit Note' AND  Vouchers.VoucherDate >= " + int.Parse(t1.ToString("yyyyMMdd")) + " AND  Vouchers.VoucherDate <= " + int.Parse(DateTime.Now.ToString("yyyyMMdd")));
				totalAmtMnth = totalAmtMnth - totCrN;
				CompanyName = (con.ExecuteScalar<string>("SELECT top 1 Businesses.Name AS FirstOfName FROM Businesses;")).ToString();

				#region

				// Serial numbers start at 1 and are the row index used by the drawing loop. Left
				// rows are a title, a column header, one row per bill and a Total row. Amounts are
				// preformatted as strings with IndianCurrency.
				LineCounter = 1;
				tFormatBar = new TFormatBar();
				tFormatBar.Serial = LineCounter;
				tFormatBar.Amount = "";
				tFormatBar.Particular = "";
				tFormatBar.FormatedNumber = "Sale Details";
				tFormatBar.isBold = true;
				tFormatBarLeft.Add(tFormatBar);
				LineCounter++;

				tFormatBar = new TFormatBar();
				tFormatBar.Serial = LineCounter;
				tFormatBar.Amount = "Amount";
				tFormatBar.Particular = "Particulars";
				tFormatBar.FormatedNumber = "Bill No.";
				tFormatBar.isBold = true;
				tFormatBarLeft.Add(tFormatBar);
				LineCounter++;
				foreach (var item in barSale)
				{
					tFormatBar = new TFormatBar();
					tFormatBar.Serial = LineCounter;
					tFormatBar.Amount = (item.Amount).IndianCurrency();
					tFormatBar.Particular = item.Particular;
					tFormatBar.FormatedNumber = item.FormatedNumber;
					tFormatBar.isBold = false;
					tFormatBarLeft.Add(tFormatBar);
					LineCounter++;
				}

				tFormatBar = new TFormatBar();
				tFormatBar.Serial = LineCounter;
				// The Total sums the signed amounts, so MHO3 rows reduce it.
				tFormatBar.Amount = (barSale.Sum(o => o.Amount)).IndianCurrency();
				tFormatBar.FormatedNumber = "Total";
				tFormatBar.isBold = true;
				tFormatBarLeft.Add(tFormatBar);

				// Each distinct ledger name becomes one block in the right list: an Opening row, a
				// header row, its detail rows and a Closing row. The right list's Serial numbering
				// restarts at 1, so right rows share row numbers with left rows and print beside
				// them.
				var dRs = barSaleR.Select(o => o.Ledger).Distinct().ToList();

				LineCounter = 1;
				foreach (var item in dRs)
				{
					tFormatBar = new TFormatBar();
					tFormatBar.Serial = LineCounter;
					tFormatBar.Group = item;
					tFormatBar.OppLedger = "Opening : ";
					// The opening balance sums the ledger's AccountsBooks entries dated before
					// FromDate, counting entries with no voucher or with a voucher whose Status is
					// above 0, for the same Mode column. The Ledger_Id comes from the first
					// barSaleR row carrying this ledger name.
					var openAmt = con.ExecuteScalar<decimal>(@"SELECT sum(AccountsBooks.Amount) AS Amount FROM(AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE  AccountsBooks.Ledger_Id = @LedgerId AND AccountsBooks.Dated < " + FromDate.ToString() + " AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + " = 1 ", new { LedgerId = (barSaleR.Where(o => o.Ledger == item).FirstOrDefault()).Ledger_Id });
					tFormatBar.Amount = openAmt.IndianCurrency();
					tFormatBar.isBold = true;
					tFormatBarRight.Add(tFormatBar);
					LineCounter++;
					tFormatBar = new TFormatBar();
					tFormatBar.Serial = LineCounter;
					tFormatBar.Group = "Group";
					tFormatBar.OppLedger = "Opp ledger";
					tFormatBar.Amount = "Amount";
					tFormatBar.isBold = true;
					tFormatBarRight.Add(tFormatBar);
					LineCounter++;
					foreach (var i in barSaleR.Where(o => o.Ledger == item))
					{
						tFormatBar = new TFormatBar();
						tFormatBar.Serial = LineCounter;
						tFormatBar.Group = i.VoucherGroup;
						tFormatBar.OppLedger = i.OppLedger;
						tFormatBar.Amount = (i.Amount).IndianCurrency();
						tFormatBar.isBold = false;
						tFormatBarRight.Add(tFormatBar);
						LineCounter++;
					}
					tFormatBar = new TFormatBar();
					tFormatBar.Serial = LineCounter;
					tFormatBar.OppLedger = "Closing : ";
					// Closing is the opening plus every detail amount of the ledger, e.g. opening
					// 1,000 with details 200 and -50 gives 1,150.
					tFormatBar.Amount = (barSaleR.Where(o => o.Ledger == item).Sum(o => o.Amount) + openAmt).IndianCurrency();
					tFormatBar.isBold = true;
					tFormatBarRight.Add(tFormatBar);
					LineCounter++;
				}

				#endregion

			}

			// A4 with margins of 25, 25, 25 and 15 points; the y coordinates below count up from
			// the page bottom.
			Document document = new Document(PageSize.A4, 25, 25, 25, 15);
			MemoryStream memoryStream = new MemoryStream();
			PdfWriter PDFWriter = PdfWriter.GetInstance(document, memoryStream);

			document.Open();

			PdfContentByte cb = PDFWriter.DirectContent;

			var deptsRs = barSaleR.Select(o => o.Ledger).Distinct().ToList();

			// The loop must cover the longer of the two lists, because each serial number may
			// exist in only one of them.
			var leftCnt = tFormatBarLeft.Count();
			var rightCnt = tFormatBarRight.Count();
			var maxCnt = leftCnt > rightCnt ? leftCnt : rightCnt;

			// The company name, title, date range and YTD/MTD figures are drawn only once, at the
			// top of the first page.
			OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, CompanyName, 295, 815, 0);
			OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Daily Report", 295, 800, 0);
			OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, (Utility.ToDate(FromDate)).ToString("dd-MMM-yyyy") + "-" + (Utility.ToDate(ToDate)).ToString("dd-MMM-yyyy"), 295, 785, 0);
			OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Sale (Before GST)", 20, 815, 0);
			OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "YTD : " + (totalAmtYr).IndianCurrency(), 20, 800, 0);
			OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "MTD : " + (totalAmtMnth).IndianCurrency(), 20, 785, 0);




			// yPosition tracks the left column and yPosition1 the right column independently, so
			// the two sides can drift apart as rows of different heights print.
			int yPosition = 760;
			int yPosition1 = 760;
			for (var i = 1; i <= maxCnt; i++)
			{
				if (tFormatBarLeft.Where(o => o.Serial == i).Count() > 0)
				{
					tFormatBar = tFormatBarLeft.Where(o => o.Serial == i).FirstOrDefault();
					if (tFormatBar.isBold == true)
					{
						// Bold rows print their text, then a rule 5 points lower, and move 15
						// points in total, the same height as a plain row. Particulars are cut to
						// 30 characters.
						OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, tFormatBar.Amount ?? "", 60, yPosition, 0);
						OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, tFormatBar.FormatedNumber ?? "", 70, yPosition, 0);
						OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, tFormatBar.Particular != null ? (tFormatBar.Particular.Length > 30 ? tFormatBar.Particular.Substring(0, 30) : tFormatBar.Particular) : "", 130, yPosition, 0);
						yPosition -= 5;
						OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 15, yPosition, 230, yPosition);
						yPosition -= 10;
					}
					else
					{
						OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, tFormatBar.Amount ?? "", 60, yPosition, 0);
						OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, tFormatBar.FormatedNumber ?? "", 70, yPosition, 0);
						OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, tFormatBar.Particular != null ? (tFormatBar.Particular.Length > 30 ? tFormatBar.Particular.Substring(0, 30) : tFormatBar.Particular) : "", 130, yPosition, 0);
						yPosition -= 15;
					}
				}
				if (tFormatBarRight.Where(o => o.Serial == i).Count() > 0)
				{
					tFormatBar = tFormatBarRight.Where(o => o.Serial == i).FirstOrDefault();
					if (tFormatBar.isBold == true)
					{
						// A Closing row gets a rule 10 points above its text and then drops 30
						// points, which leaves a gap before the next ledger's Opening row. Group
						// is cut to 14 characters and OppLedger to 22.
						if (tFormatBar.OppLedger.Contains("Closing : "))
						{
							OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 300, yPosition1 + 10, 580, yPosition1 + 10);
							OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, tFormatBar.Group != null ? (tFormatBar.Group.Length > 14 ? tFormatBar.Group.Substring(0, 14) : tFormatBar.Group) : "", 305, yPosition1, 0);
							OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, tFormatBar.OppLedger != null ? (tFormatBar.OppLedger.Length > 22 ? tFormatBar.OppLedger.Substring(0, 22) : tFormatBar.OppLedger) : "", 395, yPosition1, 0);
							OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, tFormatBar.Amount ?? "", 570, yPosition1, 0);
							yPosition1 -= 30;
						}
						else 
						{
							OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, tFormatBar.Group != null ? (tFormatBar.Group.Length > 14 ? tFormatBar.Group.Substring(0, 14) : tFormatBar.Group) : "", 305, yPosition1, 0);
							OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, tFormatBar.OppLedger != null ? (tFormatBar.OppLedger.Length > 22 ? tFormatBar.OppLedger.Substring(0, 22) : tFormatBar.OppLedger) : "", 395, yPosition1, 0);
							OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, tFormatBar.Amount ?? "", 570, yPosition1, 0);
							yPosition1 -= 5;
							OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 300, yPosition1, 580, yPosition1);
							yPosition1 -= 10;
						}
					}
					else
					{
						OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, tFormatBar.Group != null ? (tFormatBar.Group.Length > 14 ? tFormatBar.Group.Substring(0, 14) : tFormatBar.Group) : "", 305, yPosition1, 0);
						OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, tFormatBar.OppLedger != null ? (tFormatBar.OppLedger.Length > 22 ? tFormatBar.OppLedger.Substring(0, 22) : tFormatBar.OppLedger) : "", 395, yPosition1, 0);
						OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, tFormatBar.Amount ?? "", 570, yPosition1, 0);
						yPosition1 -= 15;
					}
				}

				// When either column falls below 40, the left column's vertical separators at x 65
				// and 125 are finished down to yPosition. A new page is then started and both
				// cursors restart at 745, below where the first page's header sat.
				if (yPosition < 40 || yPosition1 < 40)
				{
					OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 65, 755, 65, yPosition);
					OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 125, 755, 125, yPosition);
					document.NewPage();
					yPosition = 745;
					yPosition1 = 745;
				}
			}
			// After the loop the last left row is the bold Total row. If its text was at y,
			// yPosition is now y - 15, so these separators end at y - 5, on its underline. The
			// rule at yPosition + 25 lands at y + 10, just above the Total. This holds unless a
			// page break has just reset yPosition to 745.
			OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 65, 755, 65, yPosition + 10);
			OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 125, 755, 125, yPosition + 10);
			OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 15, yPosition + 25, 230, yPosition + 25);

			// Setting CloseStream to false keeps memoryStream open when the document is closed.
			// The PDF bytes are then read after Close, which writes out the remaining content.
			PDFWriter.CloseStream = false;
			document.Close();
			byte[] bytes = memoryStream.ToArray();
			return bytes;
		}


		/// <summary>
		/// Unlike BarReport, the combined mode here is named Merge; the default Business maps to
		/// column A. conn is used as given and is not disposed here.
		/// </summary>
		public System.Net.Http.HttpResponseMessage OutstandingAll(IDbConnection conn, int FromDate, int ToDate, string Mode = "Business")
		{
			Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Merge", "AB");
			if (Mode != "A" && Mode != "B" && Mode != "AB")
				throw new ArgumentException("Invalid mode.", "Mode");
			// One row per ledger, remark and reference number, with Pending as the net of
			// all its adjustments up to ToDate. Opening sums only the rows with IsNew = 1.
			// References that net to zero are dropped by the HAVING clause, so Pending is never 0
			// here.
			List<ModAdjustment> adjustments = conn.Query<ModAdjustment>("SELECT Ledgers.Name AS LedgerName, Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo, Min(Adjustments.Dated) AS Dated, Min(Adjustments.DueDate) AS DueDate, Sum(Adjustments.Amount) AS Pending, Sum(IIf(Adjustments.IsNew=1,Adjustments.Amount,0)) AS Opening FROM Adjustments LEFT JOIN Ledgers ON Adjustments.LedgerId = Ledgers.Id WHERE(((Adjustments.Dated) <= " + ToDate.ToString() + ") AND((Adjustments." + Mode + ") = 1)) GROUP BY Ledgers.Name, Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo HAVING(((Sum(Adjustments.Amount)) <> 0)) ORDER BY Min(Adjustments.Dated);").ToList();
			foreach (ModAdjustment v_OutStanding in adjustments)
			{
				// Pending keeps its sign and is never 0 after the HAVING clause, so a positive net
				// is Dr and a negative net is Cr.
				if (v_OutStanding.Pending > 0)
				{
					v_OutStanding.DrCr = "Dr";
				}
				else
				{
					v_OutStanding.DrCr = "Cr";
				}
				// Opening is marked Dr when positive and Cr otherwise, including 0, and is then
				// stored as an absolute value. A -300 opening therefore becomes 300 with Cr.
				if (v_OutStanding.Opening > 0)
				{
					v_OutStanding.OpnDrCr = "Dr";
					v_OutStanding.Opening = Math.Abs(v_OutStanding.Opening);
				}
				else
				{
					v_OutStanding.OpnDrCr = "Cr";
					v_OutStanding.Opening = Math.Abs(v_OutStanding.Opening);
				}
				// Days is today minus the due date, so a due date in the future gives a negative
				// number, e.g. due tomorrow gives -1.
				v_OutStanding.Days = (DateTime.Now.Date - Utility.ToDate(v_OutStanding.DueDate)).TotalDays;
			}
			// The adjusted list and the mode letter (A, B or AB), not the original Mode word, are
			// passed to OutstandingAllPdf. Its bytes are returned in a 200 response.
			byte[] pdfX = OutstandingAllPdf(conn, adjustments, FromDate, ToDate, Mode);
			return Request.CreateResponse(System.Net.HttpStatusCode.OK, pdfX);
		}
	}
}
