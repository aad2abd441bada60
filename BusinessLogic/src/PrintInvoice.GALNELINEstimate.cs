/*
 * Renders one voucher as an A5 PDF estimate and returns the file as a byte array. GALNELINEstimate
 * reads the voucher header row with Dapper and its print lines through GetVoucher, sharing one
 * connection. It then draws everything at absolute coordinates through OblazoPdf onto the writer's
 * direct content, whose origin is the bottom-left corner of a 420 by 595 point page. Line items
 * are listed in Serial order, 11 points apart. Whenever rows run low, a new page repeats the
 * header, party block and table heading. The totals band, net total box and terms are drawn on the
 * last page, then the document is closed and the memory stream is copied out.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

using BusinessLogic.Models;

using Dapper;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        //GALNELIN Estimate
        public static byte[] GALNELINEstimate(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection string is chosen from the incoming request. The using block disposes
            // the connection after the PDF bytes are built. Dapper opens and closes the connection
            // around each query when it is not already open.
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The header row supplies FormatedNumber, VoucherDate, TransportVehicleNumber,
                // RoundOff and Amount. If no row has this id, voucher is null and the first access
                // to one of its members throws.
                Voucher voucher = conn.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                // voucherPrint.voucher holds one entry per line item. Party and series fields are
                // read from its first entry, so an empty list makes those reads throw.
                PrintFormat voucherPrint = GetVoucher(id, conn);

                CultureInfo ss = new CultureInfo("hi-IN");
                // A5 in portrait with 15 point margins. The margins do not limit the
                // direct-content drawing below, which places every element by coordinates.
                Document document = new Document(PageSize.A5, 15, 15, 15, 15);
                MemoryStream ms = new MemoryStream();

                // The writer streams the PDF into ms. pdfContentByte below is the layer on which
                // all text, lines and rectangles are drawn.
                PdfWriter writer = PdfWriter.GetInstance(document, ms);

                document.Open();
                PdfContentByte pdfContentByte = writer.DirectContent;
                // The path is relative, so it resolves against the process working directory. The
                // logo is drawn only when the file exists there.
                int imagefileavailable = (File.Exists("Icons\\jaishreeram.png") == true) ? 1 : 0;
                if (imagefileavailable == 1)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\jaishreeram.png", 160, 572, 90f, 20f);
                }
                // The top band is drawn here and again on every new page: series, voucher number,
                // date, vehicle number and CopyName. All copies of this band must be changed
                // together.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 1, voucherPrint.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210, 555);
                OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 11, 2, voucher.FormatedNumber ?? "", 400, 556);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 2, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy") ?? "", 400, 545);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 2, voucher.TransportVehicleNumber ?? "", 400, 554);
                OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, CopyName, 400, 572);
                // A grey strip from y 520 to 535 forms the title bar for the party block below it.
                OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 15, 520, 405, 520, 405, 535, 15, 535, 0.5f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9, 1, "Details of Party", 200, 523);
                string billToAddress = "";
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "Name :", 17, 510);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "Address :", 17, 498);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "Mob No. :", 17, 486);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "State :", 17, 474);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "State Code :", 127, 474);
                // Address lines and city are joined with single spaces, and C# string
                // concatenation treats a null part as empty. The result is computed once and
                // reused on every continuation page.
                billToAddress = voucherPrint.voucher.FirstOrDefault().BAddress1 + " " + voucherPrint.voucher.FirstOrDefault().BAddress2 + " " + voucherPrint.voucher.FirstOrDefault().BCity;
                OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BillTo ?? "", 65, 510);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, billToAddress.ToUpper() ?? "", 65, 498);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BMobile ?? "", 65, 486);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BState ?? "", 55, 474);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BGSTCode ?? "", 185, 474);
                // The grey Amount column, x 345 to 405, runs down to y 35 when the table will
                // spill past the first page. Otherwise it stops at y 90, which leaves room for the
                // totals band. The threshold of 27 matches the row arithmetic in the loop. With 27
                // items, top ends at 440 minus 297, which is 143, so the totals still fit. With 28
                // items, top ends at 132, which is below 142.
                if (voucherPrint.voucher.Count > 27)
                {
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 345, 35, 405, 35, 405, 470, 345, 470, 0.5f);
                }
                else
                {
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 345, 90, 405, 90, 405, 470, 345, 470, 0.5f);
                }
                // Grey heading row from y 455 to 470. The column dividers drawn later start at its
                // top edge, y 470.
                OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 15, 455, 405, 455, 405, 470, 15, 470, 0.5f);
                OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 458);
                OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 0, "Description", 50, 458);
                OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Qty", 255, 458);
                OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Rate", 295, 458);
                OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Dis%", 340, 458);
                OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Amount", 385, 458);

                // top is the baseline of the next row, and each row moves it down 11 points. sno
                // numbers rows across all pages, while pageno counts pages for the footer label.
                int top = 440;
                int sno = 1;
                int pageno = 1;
                // Rows are drawn in Serial order, not in the order GetVoucher returned them.
                foreach (var j in voucherPrint.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 2, sno.ToString(), 35, top);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, j.ItemName ?? "", 50, top);
                    // Quantity and line amount use IndianCurrency formatting, while rate and
                    // discount use plain ToString of the rounded value.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 2, Extensions.Round(j.Quantity, 2).IndianCurrency(), 260, top);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 2, Extensions.Round(j.Rate, 2).ToString(), 305, top);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 2, Extensions.Round(j.Rebate2, 2).ToString(), 340, top);
                    // The line amount adds Rebate2Amount scaled by Rebate2Nature to Amount. The
                    // totals band uses the same expression, so its sum matches the rows up to
                    // rounding, because each row is rounded separately.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 2, Extensions.Round(j.Amount + j.Rebate2Amount * j.Rebate2Nature, 2).IndianCurrency(), 400, top);
                    top = top - 11;
                    sno++;
                    // A page holds 37 rows. After 36 rows top is 44, and after the 37th it is 33,
                    // which is below 40, so the page is closed here before the next row is drawn.
                    if (top < 40)
                    {
                        // Closing a full page draws the five column dividers from the heading down
                        // to y 35, the outer frame from y 25 to 570, and the page number. Nothing
                        // else is drawn, because the totals only appear on the last page.
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 45, 470, 45, 35);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 230, 470, 230, 35);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 265, 470, 265, 35);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 310, 470, 310, 35);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 345, 470, 345, 35);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 15, 570, 405, 570);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 15, 25, 405, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 15, 25, 15, 570);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 405, 25, 405, 570);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8, 2, "Page " + pageno.ToString(), 405, 13);
                        // After NewPage, the same content byte object draws on the new page, so
                        // the grey column, header, party block and table heading are repeated
                        // before any further rows.
                        document.NewPage();
                        if (voucherPrint.voucher.Count > 27)
                        {
                            OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 345, 35, 405, 35, 405, 470, 345, 470, 0.5f);
                        }
                        else
                        {
                            OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 345, 90, 405, 90, 405, 470, 345, 470, 0.5f);
                        }
                        // Reset to the first row position below the repeated table heading.
                        top = 440;
                        pageno++;
                        if (imagefileavailable == 1)
                        {
                            // Continuation pages draw the logo at 80 by 30 rather than the 90 by
                            // 20 used on the first page.
                            OblazoPdf.DrawImage(writer, "Icons\\jaishreeram.png", 160, 572, 80f, 30f);
                        }
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 1, voucherPrint.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210, 555);
                        OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 11, 2, voucher.FormatedNumber ?? "", 400, 556);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 2, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy") ?? "", 400, 545);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 2, voucher.TransportVehicleNumber ?? "", 400, 554);
                        OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, CopyName, 400, 572);
                        OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 15, 520, 405, 520, 405, 535, 15, 535, 0.5f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9, 1, "Details of Party", 200, 523);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "Name :", 17, 510);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "Address :", 17, 498);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "Mob No. :", 17, 486);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "State :", 17, 474);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "State Code :", 127, 474);
                        OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BillTo ?? "", 65, 510);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, billToAddress.ToUpper() ?? "", 65, 498);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BMobile ?? "", 65, 486);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BState ?? "", 55, 474);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BGSTCode ?? "", 185, 474);
                        OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 15, 455, 405, 455, 405, 470, 15, 470, 0.5f);
                        OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 458);
                        OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 0, "Description", 50, 458);
                        OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Qty", 255, 458);
                        OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Rate", 295, 458);
                        OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Dis%", 340, 458);
                        OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Amount", 385, 458);
                    }
                }
                // The totals band, its box and the terms need the area below y 142. If the last
                // row ended lower than that, the current page is closed and a fresh page with only
                // the header and table heading receives them. If the row count is an exact
                // multiple of 37, top was just reset to 440, so the totals go on the page the loop
                // opened and no extra page is added.
                if (top < 142)
                {
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 45, 470, 45, 35);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 230, 470, 230, 35);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 265, 470, 265, 35);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 310, 470, 310, 35);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 345, 470, 345, 35);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 15, 570, 405, 570);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 15, 25, 405, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 15, 25, 15, 570);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 405, 25, 405, 570);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8, 2, "Page " + pageno.ToString(), 405, 13);
                    document.NewPage();
                    if (voucherPrint.voucher.Count > 27)
                    {
                        OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 345, 35, 405, 35, 405, 470, 345, 470, 0.5f);
                    }
                    else
                    {
                        OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 345, 90, 405, 90, 405, 470, 345, 470, 0.5f);
                    }
                    // top is not reset here because nothing after this block reads it.
                    pageno++;
                    if (imagefileavailable == 1)
                    {
                        OblazoPdf.DrawImage(writer, "Icons\\jaishreeram.png", 160, 572, 80f, 30f);
                    }
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 1, voucherPrint.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210, 555);
                    OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 11, 2, voucher.FormatedNumber ?? "", 400, 556);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 2, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy") ?? "", 400, 545);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 2, voucher.TransportVehicleNumber ?? "", 400, 554);
                    OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, CopyName, 400, 572);
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 15, 520, 405, 520, 405, 535, 15, 535, 0.5f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9, 1, "Details of Party", 200, 523);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "Name :", 17, 510);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "Address :", 17, 498);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "Mob No. :", 17, 486);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "State :", 17, 474);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10, 0, "State Code :", 127, 474);
                    OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BillTo ?? "", 65, 510);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, billToAddress.ToUpper() ?? "", 65, 498);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BMobile ?? "", 65, 486);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BState ?? "", 55, 474);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10, 0, voucherPrint.voucher.FirstOrDefault().BGSTCode ?? "", 185, 474);
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 15, 455, 405, 455, 405, 470, 15, 470, 0.5f);
                    OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 458);
                    OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 0, "Description", 50, 458);
                    OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Qty", 255, 458);
                    OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Rate", 295, 458);
                    OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Dis%", 340, 458);
                    OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, "Amount", 385, 458);
                }


                // The totals band sits from y 103 to 118, directly above the net total box. Its
                // quantity and amount figures line up with the Qty and Amount columns at x 260 and
                // 400.
                int above = 103;
                OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 15, above, 405, above, 405, above + 15, 15, above + 15, 0.5f);
                OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, Extensions.Round(voucherPrint.voucher.Sum(o => o.Quantity), 2).IndianCurrency(), 260, above + 4);
                // Only the summed value is rounded, so it can differ in the last digit from adding
                // up the rounded row amounts shown above.
                OblazoPdf.DrawText(pdfContentByte, "bold", "", "0,0,0", 9, 2, Extensions.Round(voucherPrint.voucher.Sum(o => o.Amount + o.Rebate2Amount * o.Rebate2Nature), 2).IndianCurrency(), 400, above + 4);
                // On the last page, the dividers stop at the totals band instead of y 35, because
                // the area below holds the summary.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 45, 470, 45, above);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 230, 470, 230, above);
                // The divider at x 265 runs further down to y 67 and separates the words area on
                // the left from the round-off and net total box on the right.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 265, 470, 265, 67);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 310, 470, 310, above);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 345, 470, 345, above);
                // A short divider at x 332 splits the box between y 103 and 67 into a label column
                // and a value column.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 332, above, 332, 67);
                // Horizontal rules at y 90 and y 80 split the right box into the Round Off row and
                // the Net Total row.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 265, 90, 405, 90);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8, 0, "Round Off", 272, 82);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9, 2, Extensions.Round(voucher.RoundOff, 2).ToString(), 403, 82);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 265, 80, 405, 80);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8, 0, "Net Total", 272, 71);
                // The net total is the header row's own Amount, not a sum of the lines shown above
                // it.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9, 2, voucher.Amount.IndianCurrency(), 403, 71);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8, 1, "Total Invoice Amount", 137, 93);
                // The text "Rs. " plus the result of ConvertAmount on the net amount is laid out
                // by DrawColumnText inside the box from x 18 to 260, between y 93 and 63, so
                // longer text wraps onto further lines.
                OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk("Rs. " + (ConvertAmount(voucher.Amount)),
                FontFactory.GetFont("Helvetica-Bold", 9, Font.NORMAL))), 18, 93, 260, 63, 10, 4);
                // This rule at y 67 closes the summary area and sits above the three terms lines
                // at y 55, 43 and 31.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 15, 67, 405, 67);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9, 0, "1. Interest will be charged @ 18% per annum if payment is not made within 4 Days.", 18, 55);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9, 0, "2. E&OE", 18, 43);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9, 0, "3. NO RETURN, NO EXCHANGE.", 18, 31);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8, 2, "Authorized Signatory", 400,28);
                // pageno now holds the count of pages drawn, so the last page shows the total page
                // number.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8, 2, "Page " + pageno.ToString(), 405, 13);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 15, 570, 405, 570);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 15, 25, 405, 25);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 15, 25, 15, 570);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 405, 25, 405, 570);
                // With CloseStream false, closing the document writes the rest of the PDF into ms
                // but leaves ms open. Closing must come before ToArray, or the copied bytes would
                // lack the file's ending structures.
                writer.CloseStream = false;
                document.Close();

                byte[] bytes = ms.ToArray();
                return bytes;
            }
        }
    }
}
