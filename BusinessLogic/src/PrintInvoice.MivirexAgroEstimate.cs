/*
 * Builds a one-voucher estimate as an A5 PDF and returns its bytes. MivirexAgroEstimate reads the
 * voucher header row and its item rows from SQL Server, then draws everything at absolute
 * coordinates on iTextSharp's direct content: a header with series, number, date, vehicle and copy
 * name, a party block, a ruled item table, and, on the last page, a totals bar, discount,
 * round-off and net total with the amount in words. Rows run 11 points apart. When the cursor
 * drops below 40, the page is closed with its rules and page number, and the header and table
 * headings are drawn again on a new page. If too little room remains after the last row, the
 * footer moves to one more page.
 */
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using BusinessLogic.Models;
using System.Data.SqlClient;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF as a byte array for the voucher with the given id. Request is
        /// used only to pick the connection string. CopyName is printed at the top right of every
        /// page, so calling this once per copy name yields separate copies that differ only in that
        /// label.
        /// </summary>
        public static byte[] MivirexAgroEstimate(string id, System.Net.Http.HttpRequestMessage Request, string CopyName)
        {
            // The connection lives for the whole build and is disposed when the method returns.
            // Dapper opens a closed connection for each query itself, so no explicit Open is
            // needed.
            using (var db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The header row supplies number, date, vehicle, narration, round-off and net
                // amount. The code expects a matching row and reads its fields without a null
                // check.
                var voucher = db.Query<Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // The item rows come from GetVoucher. Besides the line figures, they carry the
                // party fields: BillTo, address, mobile, state and GST code. Those fields, and the
                // series, are always read from the first item row, so the code expects at least
                // one item.
                var voucherItem = GetVoucher(id, db);
                CultureInfo ci = new CultureInfo("hi-IN");
                // A5 portrait is 420 by 595 points with the origin at the bottom left, so larger y
                // values sit higher on the page. The 15-point margins match the outer frame drawn
                // from x 15 to 405.
                Document doc = new Document(PageSize.A5, 15f, 15f, 15f, 15f);

                MemoryStream memoryStream = new MemoryStream();
                {
                    // The writer sends its output into memoryStream, which is read back after the
                    // document is closed.
                    PdfWriter pdfWriter = PdfWriter.GetInstance(doc, memoryStream);
                    doc.Open();

                    // All drawing goes through this direct content at fixed coordinates.
                    // iTextSharp does not repeat anything across pages here, so headers, rules and
                    // page numbers must be drawn by hand on each page.
                    PdfContentByte cb = pdfWriter.DirectContent;
                    // The relative path resolves against the process's current directory, not the
                    // assembly's folder. A missing file just leaves the logo off every page.
                    int logoPresent = File.Exists("Icons\\logo1.png") == true ? 1 : 0;
                    if (logoPresent == 1)
                    {
                        OblazoPdf.DrawImage(pdfWriter, "Icons\\logo1.png", 18, 538, 65, 49);
                    }

                    // Header block. Series is centred, while number, date, vehicle and copy name
                    // share the right edge at x 400, each 11 to 14 points lower than the one
                    // above.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, (voucherItem.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 210, 575, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, voucher.FormatedNumber ?? "", 400, 576, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 400, 565, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, voucher.TransportVehicleNumber ?? "", 400, 554, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, CopyName, 400, 540, 0);
                    // Grey band from y 520 to 535 that carries the "Details of Party" caption.
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 520, 405, 520, 405, 535, 15, 535, 0.5f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Party", 200, 523, 0);
                    // String concatenation turns a null Narration into an empty string, so only
                    // the label is printed in that case.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "G.P. : " + voucher.Narration, 400, 508, 0);
                    string billtoaddress = "";

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "From,", 17, 510, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address :", 17, 498, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mob No. :", 17, 486, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State :", 17, 474, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code :", 127, 474, 0);

                    // Null parts concatenate as empty strings but keep their separating spaces, so
                    // an all-null address prints as blank rather than failing.
                    billtoaddress = voucherItem.voucher.FirstOrDefault().BAddress1 + " " + voucherItem.voucher.FirstOrDefault().BAddress2 + " " + voucherItem.voucher.FirstOrDefault().BCity;

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BillTo ?? "", 65, 510, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, billtoaddress.ToUpper() ?? "", 65, 498, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BMobile ?? "", 65, 486, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BState ?? "", 55, 474, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BGSTCode ?? "", 185, 474, 0);

                    // The Amount column shading stops at y 90 when the footer shares the page, and
                    // runs to 35 otherwise. The 27 matches the footer test after the loop: 27 rows
                    // leave y at 440 - 27 × 11 = 143, which is not below 142, so the footer fits.
                    // A 28th row gives 132 and pushes the footer to its own page.
                    if (voucherItem.voucher.Count() > 27)
                    {
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 345, 35, 405, 35, 405, 470, 345, 470, 0.5f);
                    }
                    else
                    {
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 345, 90, 405, 90, 405, 470, 345, 470, 0.5f);
                    }

                    // Grey heading band from 455 to 470 for the table column titles drawn just
                    // below.
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 455, 405, 455, 405, 470, 15, 470, 0.5f);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 458, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Description", 50, 458, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Qty", 255, 458, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Rate", 295, 458, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Dis", 340, 458, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Amount", 385, 458, 0);

                    // Baseline of the first item row, 15 points under the heading band. y is the
                    // running cursor for every row that follows.
                    int y = 440;
                    int count = 1;
                    int pageno = 1;
                    // Rows are printed in Serial order. count is never reset, so S.No. runs 1, 2,
                    // 3 … across page breaks regardless of the stored Serial values.
                    foreach (var b in voucherItem.voucher.OrderBy(o => o.Serial))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, count.ToString(), 35, y, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, b.ItemName ?? "", 50, y, 0);
                        // Columns are right-aligned to fixed x positions: quantity at 260, rate at
                        // 305, discount at 340 and amount at 400.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, b.Quantity.Round(2).IndianCurrency(), 260, y, 0);
                        // The Rate column shows the rate the amount takes, Rate with Rebate1 by
                        // its nature: 100.00 - 5.00 prints 95.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, (b.Rate.Round(2) + b.Rebate1.Round(2) * b.Rebate1Nature).Round(2).ToString(), 305, y, 0);
                        // The "Dis" column shows Rebate2 as stored. It does not change the line
                        // amount printed next to it.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, b.Rebate2.Round(2).ToString(), 340, y, 0);
                        // Line amount is (Rate + Rebate1 * Rebate1Nature) * Quantity, rounded to 2
                        // places. For example, Rate 100, Rebate1 5, Rebate1Nature -1 and Quantity
                        // 2 give (100 - 5) * 2 = 190.00. Rebate2, shown in its own column, and
                        // Rebate3 do not enter this figure.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, ((b.Rate.Round(2) + b.Rebate1.Round(2) * b.Rebate1Nature) * b.Quantity).Round(2).IndianCurrency(), 400, y, 0);

                        // Each row takes 11 points. Starting at 440, the cursor reaches 33 after
                        // the 37th row, so a full page holds 37 rows.
                        y = y - 11;
                        count++;

                        // The row just drawn was the last one that fits. The current page is
                        // finished and a fresh one is set up before the next row.
                        if (y < 40)
                        {
                            // Column separators and the outer frame are drawn only when a page is
                            // complete, because they span the whole table body down to y 35.
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 45, 470, 45, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 470, 230, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, 470, 265, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 470, 310, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 345, 470, 345, 35);

                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 590, 405, 590);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 35, 405, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 35, 15, 590);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 35, 405, 590);
                            // Bottom-right page number for the page being closed. pageno is
                            // incremented only after this.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Page " + pageno.ToString(), 405, 13, 0);

                            // NewPage starts a blank page. cb keeps drawing on the new page, so
                            // everything below is drawn again from scratch.
                            doc.NewPage();
                            // The shading test uses the total item count, not the rows left, so
                            // every page of one voucher gets the same shaded height.
                            if (voucherItem.voucher.Count() > 27)
                            {
                                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 345, 35, 405, 35, 405, 470, 345, 470, 0.5f);
                            }
                            else
                            {
                                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 345, 90, 405, 90, 405, 470, 345, 470, 0.5f);
                            }
                            // The cursor goes back to the first-row baseline under the redrawn
                            // headings.
                            y = 440;
                            pageno++;
                            if (logoPresent == 1)
                            {
                                OblazoPdf.DrawImage(pdfWriter, "Icons\\logo1.png", 42, 750, 50, 45);
                            }
                            // This header, party block and heading band repeat the drawing done
                            // before the loop, and are repeated once more in the footer-overflow
                            // branch. A layout change must be made in all three places to keep
                            // pages consistent.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, (voucherItem.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 210, 575, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, voucher.FormatedNumber ?? "", 400, 576, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 400, 565, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, voucher.TransportVehicleNumber ?? "", 400, 554, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, CopyName, 400, 540, 0);
                            OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 520, 405, 520, 405, 535, 15, 535, 0.5f);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Party", 200, 523, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "From,", 17, 510, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address :", 17, 498, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mob No. :", 17, 486, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State :", 17, 474, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code :", 127, 474, 0);

                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BillTo ?? "", 65, 510, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, billtoaddress.ToUpper() ?? "", 65, 498, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BMobile ?? "", 65, 486, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BState ?? "", 55, 474, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BGSTCode ?? "", 185, 474, 0);

                            OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 455, 405, 455, 405, 470, 15, 470, 0.5f);

                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 458, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Description", 50, 458, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Qty", 255, 458, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Rate", 295, 458, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Dis", 340, 458, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Amount", 385, 458, 0);
                        }
                    }
                    // The footer occupies y 63 to 118 below the table, so when the last row sits
                    // too low there is no room. The current page is closed and the footer goes on
                    // a new page with only the header and empty table headings.
                    if (y < 142)
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 45, 470, 45, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 470, 230, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, 470, 265, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 470, 310, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 345, 470, 345, 35);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 590, 405, 590);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 35, 405, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 35, 15, 590);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 35, 405, 590);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Page " + pageno.ToString(), 405, 13, 0);

                        doc.NewPage();
                        if (voucherItem.voucher.Count() > 27)
                        {
                            OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 345, 35, 405, 35, 405, 470, 345, 470, 0.5f);
                        }
                        else
                        {
                            OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 345, 90, 405, 90, 405, 470, 345, 470, 0.5f);
                        }
                        // Only pageno changes here. The closing page number at the bottom then
                        // shows the count of pages, including this footer page.
                        pageno++;
                        if (logoPresent == 1)
                        {
                            OblazoPdf.DrawImage(pdfWriter, "Icons\\logo1.png", 42, 750, 50, 45);
                        }
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, (voucherItem.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 210, 575, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, voucher.FormatedNumber ?? "", 400, 576, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 400, 565, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, voucher.TransportVehicleNumber ?? "", 400, 554, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, CopyName, 400, 540, 0);
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 520, 405, 520, 405, 535, 15, 535, 0.5f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Party", 200, 523, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "From,", 17, 510, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address :", 17, 498, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mob No. :", 17, 486, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State :", 17, 474, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code :", 127, 474, 0);

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BillTo ?? "", 65, 510, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, billtoaddress.ToUpper() ?? "", 65, 498, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BMobile ?? "", 65, 486, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BState ?? "", 55, 474, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherItem.voucher.FirstOrDefault().BGSTCode ?? "", 185, 474, 0);
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 455, 405, 455, 405, 470, 15, 470, 0.5f);

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 458, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Description", 50, 458, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Qty", 255, 458, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Rate", 295, 458, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Dis", 340, 458, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, "Amount", 385, 458, 0);
                    }
                    // The totals bar sits at a fixed height of 103 to 118 on the last page,
                    // whatever the last row's position. The overflow check above keeps rows clear
                    // of it.
                    int x = 103;


                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, x, 405, x, 405, x + 15, 15, x + 15, 0.5f);
                    // Grand quantity is the sum of raw quantities, rounded once at the end, not
                    // the sum of the rounded per-line figures.
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, voucherItem.voucher.Sum(o => o.Quantity).Round(2).IndianCurrency(), 260, x + 4, 0);
                    // Grand amount recomputes every line with the same formula as the per-line
                    // Amount column. It is rounded only after summing, so it can differ by a paisa
                    // from adding up the printed line amounts.
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, voucherItem.voucher.Sum(o => (o.Rate.Round(2) + o.Rebate1.Round(2) * o.Rebate1Nature) * o.Quantity).Round(2).IndianCurrency(), 400, x + 4, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "C.D.", 272, 93, 0);
                    // The cash-discount figure is the sum of each row's Rebate2Amount. Math.Round
                    // with AwayFromZero rounds midpoint values up in magnitude instead of to the
                    // nearest even digit.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(voucherItem.voucher.Sum(o => o.Rebate2Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 403, 92, 0);

                    // On the last page the column separators stop at the totals bar at x. The one
                    // at 265 runs on to 67 because it also forms the left edge of the summary
                    // block.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 45, 470, 45, x);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 470, 230, x);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, 470, 265, 67);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 470, 310, x);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 345, 470, 345, x);
                    // Divides the summary labels from their values, from the totals bar down to
                    // 67.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 332, x, 332, 67);

                    // Horizontal rules at 90 and 80 separate the discount, round-off and net-total
                    // rows.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, 90, 405, 90);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Round Off", 272, 82, 0);
                    // Round Off and Net Total come straight from the stored voucher row, not from
                    // the line figures. The printed rows are therefore not reconciled against the
                    // computed grand amount.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, voucher.RoundOff.Round(2).ToString(), 403, 82, 0);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, 80, 405, 80);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Net Total", 272, 71, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, voucher.Amount.IndianCurrency(), 403, 71, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Total Invoice Amount", 137, 93, 0);
                    // The amount in words is the text ConvertAmount returns for voucher.Amount,
                    // prefixed with "Rs.". It is wrapped inside the box from x 18 to 260 and y 93
                    // down to 63 with 10-point leading, so long text wraps within that space.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new iTextSharp.text.Chunk("Rs. " + ConvertAmount(voucher.Amount), FontFactory.GetFont("Helvetica-Bold", 9.0f, iTextSharp.text.Font.NORMAL))), 18, 93, 260, 63, 10f, 4);

                    // Closes the summary area. The terms lines are printed below this rule.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 67, 405, 67);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "1. Interest will be charged @ 18% per annum if payment is not made within 4 Days.", 18, 55, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "2. E&OE", 18, 40, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Authorized Signatory", 400, 28, 0);
                    // The last page's number. After any breaks, it equals the total page count.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Page " + pageno.ToString(), 405, 13, 0);
                    // The last page's frame extends down to y 25, instead of 35 on continuation
                    // pages, to enclose the terms and signature line.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 590, 405, 590);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 590);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 590);

                    // Leaves memoryStream open after doc.Close so it can still be read.
                    pdfWriter.CloseStream = false;
                    // Closing the document writes the rest of the PDF, including its trailer. The
                    // bytes are complete only after this call, so ToArray must come after it.
                    doc.Close();
                    byte[] data = memoryStream.ToArray();
                    return data;
                }
            }
        }
    }
}
