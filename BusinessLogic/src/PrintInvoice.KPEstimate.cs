/*
 * Renders one voucher as an A5 estimate PDF and returns its bytes. It reads the voucher row and
 * its print lines over one connection, then draws a header and column headings. It lists the lines
 * in Serial order, breaking to a new page when the cursor nears the bottom. On the last page it
 * draws the footer charges, gross and net totals, the amount text and fixed terms. Everything is
 * drawn at absolute coordinates on the writer's direct content, so each page's header, grid lines
 * and page number are drawn again by hand whenever a page is closed or started.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// The id selects the voucher in both queries, and CopyName is printed at the top right of
        /// every page header; the result is the finished PDF as a byte array.
        /// </summary>
        public static Byte[] KPEstimate(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection string is taken from the incoming request, and the using block
            // disposes the connection when the bytes are returned.
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // This row supplies the formatted number, the date and the stored Amount used for
                // Net Total and the amount text.
                var voucher = cn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // format.voucher holds one entry per printed line, and its first entry also
                // provides the series, party name and mobile for every page header; format.BGST
                // and format.AGST hold the footer charge rows.
                PrintFormat format = GetVoucher(id, cn);
                CultureInfo ProvideFormat = new CultureInfo("hi-IN");


                // A5 is 420 by 595 points, so with 15-point margins x = 405 is the right border
                // and y values near 575 sit at the top of the page.
                Document document = new Document(PageSize.A5, 15, 15, 15, 15);
                MemoryStream memoryStream = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                // Direct content draws at fixed positions outside the document flow, so nothing is
                // carried onto a new page automatically.
                PdfContentByte cb = writer.DirectContent;

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 34, 0, "M.N", 20, 550, 0);
                // The series is upper-cased and becomes an empty string when null.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, format.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210, 575, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "No   :" + voucher.FormatedNumber, 400, 560, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Date :" + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 400, 545, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, CopyName, 400, 575, 0);

                string BAdd = "";

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "To", 17, 530, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Phone", 300, 515, 0);

                BAdd = format.voucher.FirstOrDefault().BAddress1 + " " + format.voucher.FirstOrDefault().BAddress2 + " " + format.voucher.FirstOrDefault().BCity;

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0,
                    format.voucher.FirstOrDefault().BillTo ?? "", 25, 515, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, format.voucher.FirstOrDefault().BMobile ?? "", 350, 515, 0);

                // The rules at 508 and 493 enclose the column heading band whose labels are drawn
                // at 496.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 508, 405, 508);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 493, 405, 493);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 493, 405, 493);


                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 496, 0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Description", 50, 496, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Quantity", 260, 496, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Rate", 328, 496, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Amount", 385, 496, 0);

                // TopHeight is the y position of the next item row, Serial is the printed running
                // number across all pages, and page feeds the page labels.
                int TopHeight = 480;
                int Serial = 1;
                int page = 1;

                // The printed S.No. comes from the counter rather than row.Serial, so gaps in
                // Serial values do not show.
                foreach (var row in format.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Serial.ToString(), 35, TopHeight, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, row.ItemName ?? "", 50, TopHeight, 0);
                    // The quantity is rounded to two places and joined to the Variant with " X ".
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, row.Quantity.Round(2).IndianCurrency() + " X " + row.Variant, 285, TopHeight, 0);
                    // The rate column shows the rate the amount column takes, Rate with Rebate1
                    // by its nature (100 - 5 = 95), so rate times quantity gives the amount.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, (row.Rate.Round(2) + row.Rebate1.Round(2) * row.Rebate1Nature).Round(2).ToString(), 340, TopHeight, 0);
                    // Worked example: rate 100, Rebate1 5, nature -1 and quantity 3 give (100 - 5)
                    // × 3 = 285, rounded only after multiplying.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, ((row.Rate.Round(2) + (row.Rebate1.Round(2)) * row.Rebate1Nature) * row.Quantity).Round(2).IndianCurrency(), 400, TopHeight, 0);
                    // Each item row takes 11 points.
                    TopHeight -= 11;
                    Serial++;

                    // On the first page TopHeight starts at 480 and falls to 480 - 451 = 29 after
                    // row 41, so 41 rows fit; continuation pages start at 440 and break after 37
                    // rows (440 - 407 = 33).
                    if (TopHeight < 40)
                    {

                        // A full page is closed by running the column separators at x 45, 205, 290
                        // and 345 the whole height from 508 to 25, then adding the bottom and side
                        // borders.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 45, 508, 45, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 205, 508, 205, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 290, 508, 290, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 345, 508, 345, 25);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 508);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 508);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Page " + page.ToString(), 405, 13, 0);

                        // NewPage has to come before the header is drawn again, because cb then
                        // draws on the new page.
                        document.NewPage();
                        // Restarting at 440 leaves a gap below the heading band at 496.
                        TopHeight = 440;
                        page++;

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 34, 0, "M.N", 20, 550, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, format.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "No   :" + voucher.FormatedNumber, 400, 560, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Date :" + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 400, 545, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, CopyName, 400, 575, 0);


                        BAdd = format.voucher.FirstOrDefault().BAddress1 + " " + format.voucher.FirstOrDefault().BAddress2 + " " + format.voucher.FirstOrDefault().BCity;

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "To", 17, 530, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Phone", 300, 515, 0);

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0,
                             format.voucher.FirstOrDefault().BillTo ?? "", 25, 515, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, format.voucher.FirstOrDefault().BMobile ?? "", 350, 515, 0);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 508, 405, 508);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 493, 405, 493);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 493, 405, 493);

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 496, 0);

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Description", 50, 496, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Quantity", 260, 496, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Rate", 328, 496, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Amount", 385, 496, 0);

                    }
                }

                // A TopHeight below 142 means the last rows sit too low for the totals block, so
                // this page is closed like a full one and the totals go on a fresh page that
                // carries only the header. With two footer entries, Gross Total lands at 117 and
                // the grid ends at 128, while passing this check keeps the last row at 153 or
                // higher.
                if (TopHeight < 142)
                {

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 45, 508, 45, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 205, 508, 205, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 290, 508, 290, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 345, 508, 345, 25);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 508);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 508);


                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Page " + page.ToString(), 405, 13, 0);

                    document.NewPage();
                    page++;

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 34, 0, "M.N", 20, 550, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, format.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210, 575, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "No   :" + voucher.FormatedNumber, 400, 560, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Date :" + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 400, 545, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, CopyName, 400, 575, 0);


                    BAdd = format.voucher.FirstOrDefault().BAddress1 + " " + format.voucher.FirstOrDefault().BAddress2 + " " + format.voucher.FirstOrDefault().BCity;

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "To", 17, 530, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Phone", 300, 515, 0);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0,
                         format.voucher.FirstOrDefault().BillTo ?? "", 25, 515, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, format.voucher.FirstOrDefault().BMobile ?? "", 350, 515, 0);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 508, 405, 508);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 493, 405, 493);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 493, 405, 493);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 496, 0);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Description", 50, 496, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Quantity", 260, 496, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Rate", 328, 496, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Amount", 385, 496, 0);

                }

                // BGST entries come first, and entries are drawn upward from 97, so the first BGST
                // entry ends up lowest and Gross Total sits above all of them.
                var allFooter = new List<VoucherPrintFooter>();

                allFooter.AddRange(format.BGST);
                allFooter.AddRange(format.AGST);


                int FooterHeight = 97;

                foreach (var row in allFooter)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, row.Name, 272, FooterHeight, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, row.Amount.Round(2).IndianCurrency(), 403, FooterHeight, 0);

                    FooterHeight += 10;
                }

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Gross Total", 272, FooterHeight, 0);
                // Gross Total uses the same per-line formula but sums the products without
                // rounding each one, so it can differ by rounding from the sum of the printed
                // Amount column.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, format.voucher.Sum(o => (o.Rate.Round(2) + (o.Rebate1.Round(2)) * o.Rebate1Nature) * o.Quantity).IndianCurrency(), 403, FooterHeight, 0);

                // On the last page the separators stop at FooterHeight + 11, just above Gross
                // Total, and the rule drawn at that height closes the item grid.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 45, 508, 45, FooterHeight + 11);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 205, 508, 205, FooterHeight + 11);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 290, 508, 290, FooterHeight + 11);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 345, 508, 345, FooterHeight + 11);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, FooterHeight + 11, 405, FooterHeight + 11);

                // Net Total is fixed at 87, below the lowest footer entry at 97, whatever the
                // number of footer entries.
                FooterHeight = 87;

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Net Total", 272, FooterHeight, 0);
                // This amount is the Amount stored on the voucher row, not a value computed from
                // the lines.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, voucher.Amount.IndianCurrency(), 403, FooterHeight, 0);

                // The rules at 83 and 67 bracket the amount text drawn at 73.
                FooterHeight -= 4;

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, FooterHeight, 405, FooterHeight);

                FooterHeight -= 16;

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, FooterHeight, 405, FooterHeight);

                // The text is ConvertAmount's result for the same stored Amount, prefixed with
                // "Rs. ".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Rs. " + ConvertAmount(voucher.Amount), 18, FooterHeight + 6, 0);

                // The fixed terms run from y 58 down to 28, just above the bottom border at 25.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "TERMS & CONDITIONS:", 18, 58, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "E.&O.E.", 18, 48, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "1. Payment Must Be Made Within 7 Days.", 18, 38, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "2. No Guarantee of Goods in Transite.", 18, 28, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Authorized Signatory", 400, 28, 0);

                // The page number and borders for the last page are drawn here, because the loop
                // and the check above only close pages they break.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Page " + page.ToString(), 405, 13, 0);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 508);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 508);
                // This must be set before document.Close, which finishes writing the PDF and would
                // otherwise close memoryStream too; the bytes are read only after Close so they
                // hold the complete file.
                writer.CloseStream = false;
                document.Close();
                Byte[] bytes = memoryStream.ToArray();

                return bytes;
            }
        }
    }
}
