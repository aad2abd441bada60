/*
 * Builds outstanding-bills reports for one ledger as PDF bytes returned in an HTTP response. Each
 * entry point groups the ledger's Adjustments rows into one line per bill, using the stored dates
 * up to ToDate and the Business/Personal flag column chosen by Mode, keeping only bills whose
 * amounts don't net to zero. It then totals the signed amounts, tags each bill Dr or Cr and
 * computes days past due. OutstandingPdf draws the lines onto A4 pages, repeating the header after
 * each page break. Mode travels from the query into the PDF, where "A" alone adds the business
 * name, GST number and address.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using BusinessLogic.Models;
using ClosedXML.Excel;
using System.Web.Hosting;
using System.Web;
using System.Globalization;
using System.IO;
using System.Net.Http.Headers;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        #region Outstanding

        /// <summary>
        /// Returns a PDF of unsettled bills for Ledger_Id dated up to ToDate; FromDate only appears
        /// in the printed date range. An empty Ledger_Id skips the query and Mode check and yields
        /// a PDF with headers and zero totals only.
        /// </summary>
        public HttpResponseMessage Outstanding(IDbConnection conn, string Ledger_Id, int FromDate, int ToDate, string Mode = "Business")
        {
            List<ModAdjustment> Report = new List<ModAdjustment>();
            List<Ledger> Ledgers = conn.Query<Ledger>("Select Id,Name from Ledgers", new { }, commandType: CommandType.Text).ToList();
            // Maps the friendly mode name to the Adjustments flag column it filters on: Business
            // to A, Personal to B, Mix to AB.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            if (!string.IsNullOrEmpty(Ledger_Id))
            {
                // Mode becomes part of the SQL text as a column name, so only the three known
                // column names may reach the query.
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Rows are grouped per bill (reference and remark), and a bill drops out once
                // its amounts net to zero. Pending is the signed net: positive reads as debit,
                // negative as credit. Opening sums only the rows flagged IsNew.
                Report = conn.Query<ModAdjustment>("SELECT Adjustments.LedgerId, Adjustments.ReffNo, Adjustments.Remark, " +
                    "Min(Adjustments.Dated) AS Dated, Min(Adjustments.DueDate) AS DueDate,  " +
                    "Sum(Adjustments.Amount) AS Pending , " +
                    "sum(iif(Adjustments.IsNew=1,Adjustments.Amount,0)) as Opening " +
                    "FROM Adjustments  " +
                    "WHERE Adjustments.LedgerId = @Ledger_Id AND Adjustments.Dated <= " + ToDate + " and Adjustments." + Mode + "=1 GROUP BY Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo  " +
                    "HAVING(((Sum(Adjustments.Amount)) <> 0)) ORDER BY Min(Adjustments.Dated); ", new { Ledger_Id }, commandType: CommandType.Text).ToList();
            }
            // Totals are taken from the signed values before the loop below makes Opening
            // absolute; their sign later picks Dr or Cr in the total row.
            var TotOpening = Extensions.Round(Report.Sum(o => (o.Opening)), 2);
            var TotPending = Extensions.Round(Report.Sum(o => (o.Pending)), 2);
            foreach (var o in Report)
            {
                // Pending is never zero here because the HAVING clause drops settled bills, so Cr
                // means a negative net. Example: rows of 500 and -200 give Pending 300, Dr.
                if (o.Pending > 0)
                {
                    o.DrCr = "Dr";
                }
                else
                {
                    o.DrCr = "Cr";
                }
                // Opening keeps only its label and magnitude from here on; an Opening of zero is
                // labelled Cr.
                if (o.Opening > 0)
                {
                    o.OpnDrCr = "Dr";
                    o.Opening = Math.Abs(o.Opening);
                }
                else
                {
                    o.OpnDrCr = "Cr";
                    o.Opening = Math.Abs(o.Opening);
                }
                // Days past due measured from today; a due date 10 days ago gives 10, a future due
                // date gives a negative number.
                o.Days = (DateTime.Now.Date - o.DueDate.ToDate()).TotalDays;

            }
            // Ledger name for the report title; it is read separately so it is available even when
            // Report is empty.
            var Name = conn.ExecuteScalar<string>("Select top 1 Name from Ledgers where Id = @Ledger_Id", new { Ledger_Id });
            var pdf = OutstandingPdf(conn, Report, FromDate, ToDate, Name, TotOpening, TotPending, Mode);
            HttpResponseMessage httpresponse = Request.CreateResponse(HttpStatusCode.OK, pdf);
            return httpresponse;
        }

        /// <summary>
        /// Draws the report with absolute page coordinates on an A4 page (595 by 842 points) and
        /// returns the finished PDF as bytes. Rows start at y 705 and step down 15 points, so a
        /// page holds 44 rows, the last at y 60.
        /// </summary>
        public byte[] OutstandingPdf(IDbConnection conn, List<ModAdjustment> Report, int FromDate, int ToDate, string Name, decimal TotOpening, decimal TotPending, string Mode)
        {
            CultureInfo hi_IN = new CultureInfo("hi-IN");
            // The margins have no effect on placement because every item is drawn directly on the
            // content byte layer at fixed positions.
            Document doc = new Document(PageSize.A4, 25, 25, 25, 15);
            MemoryStream ms = new MemoryStream();
            PdfWriter writer = PdfWriter.GetInstance(doc, ms);
            doc.Open();
            PdfContentByte cb = writer.DirectContent;
            // The two horizontal rules at 730 and 715 frame the column-heading band drawn at y
            // 719.
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 730, 585, 730);
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 715, 585, 715);
            // Address parts come from the first Branches row; the trailing spaces separate them
            // when joined with the city name.
            var address1 = conn.ExecuteScalar<string>("Select top 1 Address1 from Branches") + " ";
            var address2 = conn.ExecuteScalar<string>("Select top 1 Address2 from Branches") + " ";
            var city = conn.ExecuteScalar<string>("Select top 1 City from Branches");
            var cityName = conn.ExecuteScalar<string>("Select top 1 Name from Cities where Id = @city", new { city });
            // The business block (name, GST number, address) is printed only for Business mode.
            if (Mode == "A")
            {
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id"), 295, 810);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, address1 + address2 + cityName, 295, 780);
            }
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Outstanding Report", 295, 765);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, Name, 295, 750);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, FromDate.ToDate().ToString("dd-MMM-yyyy") + " to " + ToDate.ToDate().ToString("dd-MMM-yyyy"), 295, 738);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Dated", 22, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reff No", 88, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Party", 130, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Opening", 391, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Pending", 475, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Due Date", 487, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Days", 575, 719);
            // y is the baseline of the next row; PageFull counts completed pages and chooses where
            // the vertical column lines end.
            var y = 705;
            var PageFull = 0;
            foreach (var o in Report)
            {
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, o.Dated.ToDate().ToString("dd-MMM-yyyy") ?? "", 22, y);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, o.ReffNo ?? "", 88, y);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, o.Remark ?? "", 130, y);
                // Opening was already made absolute by the caller, while Pending is still signed
                // and is made absolute here with its label.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, o.Opening.ToString("N2") + " " + o.OpnDrCr, 391, y);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Extensions.Round(Math.Abs(o.Pending), 2).ToString("N2") + " " + o.DrCr, 475, y);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, o.DueDate.ToDate().ToString("dd-MMM-yyyy"), 487, y);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, o.Days.ToString(), 575, y);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, y - 5, 585, y - 5);
                y = y - 15;
                // After the row at y 60, y drops to 45 and the page is closed. Column separators
                // are drawn from the heading band down to the page bottom before moving on.
                if (y <= 45)
                {
                    // The first page's separators end at 45 and later pages' at 50.
                    if (PageFull == 0)
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 83, 730, 83, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 730, 315, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 399, 730, 399, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 483, 730, 483, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 545, 730, 545, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, 45);
                    }
                    else
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 83, 730, 83, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 730, 315, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 399, 730, 399, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 483, 730, 483, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 545, 730, 545, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, 50);
                    }
                    // The content byte object is reused after NewPage, so the header, the business
                    // block and the column headings must be redrawn for the new page.
                    doc.NewPage();
                    PageFull = PageFull + 1;
                    OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 730, 585, 730);
                    OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 715, 585, 715);
                    if (Mode == "A")
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id"), 295, 810);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, address1 + address2 + cityName, 295, 780);
                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Outstanding Report", 295, 765);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, Name, 295, 750);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, FromDate.ToDate().ToString("dd-MMM-yyyy") + " to " + ToDate.ToDate().ToString("dd-MMM-yyyy"), 295, 738);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Dated", 22, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reff No", 88, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Party", 130, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Opening", 391, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Pending", 475, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Due Date", 487, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Days", 575, 719);
                    y = 705;
                }
            }
            // The total row sits 5 points below the next free row position; if the last row filled
            // the page, it lands near the top of a fresh page.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "TOTAL : ", 25, y - 5);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, TotOpening > 0 ? TotOpening.ToString("N2") + " Dr" : Math.Abs(TotOpening).ToString("N2") + " Cr", 391, y - 5);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, TotPending > 0 ? TotPending.ToString("N2") + " Dr" : Math.Abs(TotPending).ToString("N2") + " Cr", 475, y - 5);
            // The final page's separators stop at y-10, and the closing rule below the totals
            // finishes the table.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 83, 730, 83, y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 730, 315, y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 399, 730, 399, y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 483, 730, 483, y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 545, 730, 545, y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, y - 10, 585, y - 10);
            // Must be set before doc.Close so closing the document leaves the MemoryStream open
            // for ToArray.
            writer.CloseStream = false;
            doc.Close();
            return ms.ToArray();
        }
        #endregion


        #region CrissCross Outstanding

        /// <summary>
        /// Like Outstanding, but limited to bills whose Remark equals CrissCrossLedger. Mode is
        /// always validated here and the combined option is named Merge instead of Mix.
        /// </summary>
        public HttpResponseMessage CrissCrossOutstanding(IDbConnection conn, string Ledger_Id, string CrissCrossLedger, int FromDate, int ToDate, string Mode = "Business")
        {
            List<ModAdjustment> Report = new List<ModAdjustment>();
            List<Ledger> Ledgers = conn.Query<Ledger>("Select Id,Name from Ledgers", new { }, commandType: CommandType.Text).ToList();
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Merge", "AB");
            if (Mode != "A" && Mode != "B" && Mode != "AB")
            {
                return Request.CreateResponse(HttpStatusCode.BadRequest);
            }
            // Grouping and HAVING are the same as in Outstanding: one line per reference and
            // remark, and settled bills are dropped.
            Report = conn.Query<ModAdjustment>("SELECT Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo, " +
                "Min(Adjustments.Dated) AS Dated, Min(Adjustments.DueDate) AS DueDate,  " +
                "Sum(Adjustments.Amount) AS Pending , " +
                "sum(iif(Adjustments.IsNew=1,Adjustments.Amount,0)) as Opening " +
                "FROM Adjustments  " +
                "WHERE Adjustments.LedgerId = @Ledger_Id and Remark = @CrissCrossLedger AND Adjustments.Dated <= " + ToDate + " and Adjustments." + Mode + "=1 GROUP BY Adjustments.LedgerId, Adjustments.ReffNo, Adjustments.Remark  " +
                "HAVING(((Sum(Adjustments.Amount)) <> 0)) ORDER BY Min(Adjustments.Dated); ", new { Ledger_Id, CrissCrossLedger }, commandType: CommandType.Text).ToList();
            // As in Outstanding, totals use the signed amounts before Opening is made absolute in
            // the loop.
            var TotOpening = Extensions.Round(Report.Sum(o => (o.Opening)), 2);
            var TotPending = Extensions.Round(Report.Sum(o => (o.Pending)), 2);
            foreach (var o in Report)
            {
                if (o.Pending > 0)
                {
                    o.DrCr = "Dr";
                }
                else
                {
                    o.DrCr = "Cr";
                }
                if (o.Opening > 0)
                {
                    o.OpnDrCr = "Dr";
                    o.Opening = Math.Abs(o.Opening);
                }
                else
                {
                    o.OpnDrCr = "Cr";
                    o.Opening = Math.Abs(o.Opening);
                }
                // Same day count as in Outstanding: positive when the due date has passed.
                o.Days = (DateTime.Now.Date - o.DueDate.ToDate()).TotalDays;
            }
            var Name = conn.ExecuteScalar<string>("Select top 1 Name from Ledgers where Id = @Ledger_Id", new { Ledger_Id });
            // Hands the prepared rows and signed totals to a separate PDF builder for this report.
            var pdf = CrissCrossOutstandingPdf(conn, Report, FromDate, ToDate, Name, TotOpening, TotPending, Mode);
            HttpResponseMessage httpresponse = Request.CreateResponse(HttpStatusCode.OK, pdf);
            return httpresponse;
        }
        #endregion
    }
}
