/*
 * Renders a list of outstanding-balance rows into an A4 PDF held in memory and returns its bytes.
 * A header block is drawn on the first page and again after each page break. It holds the optional
 * business name, GST number and address from the first branch row, the title, the as-of date and
 * the column labels. Rows are placed at absolute coordinates on the direct content layer, moving
 * down from y 700, and long ledger names and remarks wrap inside fixed boxes. Vertical column
 * rules are drawn only when a page fills or after the last row, so their lower end follows how far
 * the rows reached.
 */
using ClosedXML.Excel;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Linq.Dynamic;
using System.Web.Http;
using Dapper;
using System.Web;
using System.Security.Cryptography;
using System.IO;
using System.Dynamic;
using System.IO.Compression;
using System.Web.Http.Cors;
using System.Linq.Expressions;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        #region Outstanding
        /// <summary>
        /// Builds the PDF from Report in list order. Mode "A" adds the business name, GST number
        /// and address lines to every page header, and ToDate is the date printed under the title.
        /// </summary>
        public byte[] OutstandingAllPdf(IDbConnection conn, List<ModAdjustment> Report, int FromDate, int ToDate, string Mode)
        {
            CultureInfo indianCulture = new CultureInfo("hi-IN");
            // A4 page with 25-point left, right and top margins and a 15-point bottom margin. All
            // drawing below uses absolute page points measured from the bottom-left corner.
            Document doc = new Document(PageSize.A4, 25, 25, 25, 15);
            MemoryStream output = new MemoryStream();
            PdfWriter writer = PdfWriter.GetInstance(doc, output);
            doc.Open();
            PdfContentByte cb = writer.DirectContent;
            // These two rules frame the column-label band, whose labels sit at y 719 between the
            // lines at 730 and 715.
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 730, 585, 730);
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 715, 585, 715);
            // Concatenating with + turns a null Address1 or Address2 into an empty string. Each
            // part keeps a trailing space so the city appended later stays separated. Both the
            // address and the city come from whichever branch row the database returns first.
            string addPart1 = conn.ExecuteScalar<string>("Select top 1 Address1 from Branches") + " " + conn.ExecuteScalar<string>("Select top 1 Address2 from Branches") + " ";
            string CityId = conn.ExecuteScalar<string>("Select top 1 City from Branches");
            string city = conn.ExecuteScalar<string>("Select top 1 Name from Cities where Id = @Id", new { Id = CityId });
            // Only Mode "A" prints the business identity lines; other modes start the page with
            // the title at y 765.
            if (Mode == "A")
            {
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, (conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id")), 295, 810, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, addPart1 + city, 295, 780, 0);
            }
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Outstanding Report", 295, 765, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 295, 738, 00);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Ledger", 22, 719, 00);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Dated", 130, 719, 00);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reff", 195, 719, 00);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Remark", 235, 719, 00);
            // Opening, Pending and Days use the same x and alignment argument (2) as their row
            // values, so each label lines up with its figures. The other labels use 0, as their
            // row values do.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Opening", 410, 719, 00);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Pending", 485, 719, 00);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Due Date", 495, 719, 00);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Days", 575, 719, 00);
            // CurrentStart is the baseline y of the next row. Page counts completed pages so the
            // first page's column rules can end at a different height.
            int CurrentStart = 700;
            int Page = 0;
            int ledgerNameLength = 0;
            int RemarkLength = 0;
            foreach (var item in Report)
            {
                if(!string.IsNullOrWhiteSpace(item.LedgerName))
                {
                    ledgerNameLength = item.LedgerName.Length;
                }
                // A null remark counts as length 0, so it takes the single-line path and prints an
                // empty string.
                RemarkLength = item.Remark != null ? item.Remark.Length : 0;
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Utility.ToDate(item.Dated).ToString("dd-MMM-yyyy") ?? "", 130, CurrentStart, 00);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.ReffNo ?? "", 195, CurrentStart, 00);
                // Opening is rounded to two places and suffixed with OpnDrCr. Pending is shown as
                // an absolute value: -1234.567 rounds to -1234.57 and prints as 1234.57 followed
                // by DrCr, so the side comes only from DrCr.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Extensions.IndianCurrency(item.Opening.Round(2)) + " " + item.OpnDrCr, 410, CurrentStart, 00);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Extensions.IndianCurrency(Math.Abs(item.Pending.Round(2))) + " " + item.DrCr, 485, CurrentStart, 00);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Utility.ToDate(item.DueDate).ToString("dd-MMM-yyyy"), 495, CurrentStart, 00);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, item.Days.ToString(), 575, CurrentStart, 00);
                // Names of up to 18 characters are drawn on one line. Longer ones go into a column
                // box from x 22 to 123, spanning 10 points above and below the baseline with
                // 10-point leading, so they wrap inside the Ledger column.
                if(ledgerNameLength<=18)
                { 
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.LedgerName ?? "", 22, CurrentStart, 00);
                }
                else
                {
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item.LedgerName, FontFactory.GetFont("Helvetica", 9, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 22, CurrentStart + 10,123, CurrentStart - 10, 10, Element.ALIGN_TOP);
                }
                // Remarks follow the same rule with a 12-character limit, wrapping in a box from x
                // 235 to 343 inside the Remark column.
                if (RemarkLength <= 12)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.Remark ?? "", 235, CurrentStart, 00);
                }
                else
                {
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item.Remark, FontFactory.GetFont("Helvetica", 9, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 235, CurrentStart+10, 343, CurrentStart - 10, 10, Element.ALIGN_TOP);
                }
                // When the ledger name is longer than the remark, the row step depends only on
                // whether the name wrapped; otherwise it is 25 when the remark wrapped. For
                // example, a 20-character name with a 5-character remark steps 25. A 10-character
                // name with a 14-character remark takes the else branch and also steps 25. A
                // 10-character name with an 8-character remark steps 15.
                if (ledgerNameLength>RemarkLength)
                {
                    if (ledgerNameLength > 18)
                    {
                        CurrentStart = CurrentStart - 25;
                    }
                    else
                    {
                        CurrentStart = CurrentStart - 15;
                    }
                }
                else
                {
                    if(RemarkLength > 12 || ledgerNameLength > 35)
                    {
                        CurrentStart = CurrentStart - 25;
                    }
                    else
                    {
                        CurrentStart = CurrentStart - 15;
                    }
                }
                // Once the baseline reaches 45 or lower the page is full. The column rules are
                // closed off, a new page is started and the header is redrawn before the next row.
                if (CurrentStart <= 45)
                {
                    // On the first page the rules run down to y 45; on later pages they stop at
                    // 50.
                    if (Page == 0)
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 190, 730, 190, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 730, 230, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 345, 730, 345, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 415, 730, 415, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 490, 730, 490, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 550, 730, 550, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, 45);
                    }
                    else
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 190, 730, 190, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 730, 230, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 345, 730, 345, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 415, 730, 415, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 490, 730, 490, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 550, 730, 550, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, 50);
                    }
                    // Drawing after NewPage goes onto the new page through the same cb, so the
                    // header calls below land there.
                    doc.NewPage();
                    Page++;
                    OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 730, 585, 730);
                    OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 715, 585, 715);
                    // addPart1 and city are reused from the first lookup, while the business name
                    // and GST number are queried again for each new page.
                    if (Mode == "A")
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, (conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id")), 295, 810, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, addPart1 + city, 295, 780, 0);
                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Outstanding Report", 295, 765, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 295, 738, 00);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Ledger", 22, 719, 00);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Dated", 130, 719, 00);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reff", 195, 719, 00);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Remark", 235, 719, 00);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Opening", 410, 719, 00);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Pending", 485, 719, 00);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Due Date", 495, 719, 00);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Days", 575, 719, 00);
                    // Rows on every page restart at y 700, under the label band.
                    CurrentStart = 700;
                }
            }
            // Closing grid: the column rules run from 730 down to one point above the current
            // baseline, which already sits a full row step below the last row drawn. With an empty
            // Report they stop at 701, leaving a header-only grid.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, CurrentStart+1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 190, 730, 190, CurrentStart + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 730, 230, CurrentStart + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 345, 730, 345, CurrentStart + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 415, 730, 415, CurrentStart + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 490, 730, 490, CurrentStart + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 550, 730, 550, CurrentStart + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, CurrentStart + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, CurrentStart + 1);
            // This horizontal rule closes the bottom of the table at the same height where the
            // vertical rules end.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, CurrentStart + 1, 585, CurrentStart + 1);
            // With CloseStream false, closing the document finishes the PDF into output without
            // closing output itself. ToArray then copies the complete bytes to return.
            writer.CloseStream = false;
            doc.Close();
            var final = output.ToArray();
            return final;
        }
        #endregion
    }
}
