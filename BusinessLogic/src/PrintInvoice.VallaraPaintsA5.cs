/*
 * Builds a one-page A5 PDF tax invoice for one voucher and returns the finished file as a byte
 * array. It loads the voucher row by Id with Dapper and a print model from GetVoucher, whose
 * voucher rows carry both the header and party details (read from the first row) and the item
 * lines, plus an HSN-wise tax summary. Every label, value, line and shaded band is drawn at a
 * fixed absolute position on the writer's direct content, so nothing reflows when data grows. The
 * document has to be closed before the memory stream's bytes are copied out, because closing is
 * what completes the PDF.
 */
namespace BusinessLogic
{
    using BusinessLogic.Models;
    using ClosedXML.Excel;
    using Dapper;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using Image = iTextSharp.text.Image;

    public static partial class PrintInvoice
    {

        /// <summary>
        /// Renders the invoice for the voucher with the given Id on a connection chosen by
        /// Utility.GetDbConnectionString from the request; CopyName is printed verbatim near the
        /// top right, so one call produces one labelled copy. The Vouchers row and the first row of
        /// printFormat.voucher are both dereferenced without checks, so an Id with no matching data
        /// ends in a NullReferenceException rather than an empty PDF.
        /// </summary>
        public static byte[] VallaraPaintsA5(string id, HttpRequestMessage Request,string CopyName)
        {
            // The connection is shared by both queries below and is disposed when the method
            // returns, after the PDF is complete.
            using (var connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                #region Get Voucher Info
                // The Vouchers row supplies the invoice number, date, vehicle number and grand
                // total; FirstOrDefault yields null when no row matches.
                var voucher = connection.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // GetVoucher's result provides the per-item lines, the party and branch fields and
                // the HSN summary drawn further down.
                var printFormat = GetVoucher(id, connection);
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("hi-IN");
                #endregion
                // PageSize.A5 is 420 by 595 points, and the 15-point margins match the frame drawn
                // at x 15 to 405 and y 25 to 450 at the end. Positions are measured from the
                // bottom-left corner, so a larger y sits higher on the page.
                Document oDoc = new Document(iTextSharp.text.PageSize.A5, 15f, 15f, 15f, 15f);
                MemoryStream ms = new MemoryStream();
                // The writer targets an in-memory stream, so no file is touched and the bytes are
                // returned directly.
                PdfWriter oPdfWriter = PdfWriter.GetInstance(oDoc, ms);
                oDoc.Open();
                PdfContentByte cb = oPdfWriter.DirectContent;
                // The series title is centred near the top of the page, above the bordered area
                // that begins at y 450.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printFormat.voucher.FirstOrDefault().VoucherSeries ?? "", 210, 575);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, CopyName, 404, 505);
                // Left header block: labels at x 17 and values at x 95, one row every 12 points
                // from y 491 down to 455.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Reverse Charges :", 17, 491);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Invoice No. :", 17, 479);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Invoice Date :", 17, 467);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State :", 17, 455);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code :", 140, 455);
                // Reverse charge is always printed as "No"; no field is consulted for it.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "No", 95, 491);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, voucher.FormatedNumber ?? "", 95, 479);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, (Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy")) ?? "", 95, 467);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().BranchState ?? "", 50, 455);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().BranchGSTCode ?? "", 190, 455);
                // Right header block: transport labels at x 215 and values at x 290, on the same
                // baselines as the invoice number rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Transport :", 215, 491);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Vehicle Number :", 215, 479);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().TransporterName ?? "", 290, 491);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, voucher.TransportVehicleNumber ?? "", 290, 479);
                // Shaded band between y 440 and 450 that carries the two party headings; the
                // vertical line at x 210 drawn below splits it in half.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15f, 440f, 405f, 440f, 405f, 450f, 15f, 450f, 0.5f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Details of Receiver | Billed to", 45, 442);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Details of Consignee | Shipped to", 240, 442);

                // Address parts are joined with single spaces; a null part becomes an empty string
                // in C# concatenation, which leaves extra spaces but does not throw.
                var billToAddress = printFormat.voucher.FirstOrDefault().BAddress1 + " " + printFormat.voucher.FirstOrDefault().BAddress2 + " " + printFormat.voucher.FirstOrDefault().BCity;
                var shipToAddress = printFormat.voucher.FirstOrDefault().SAddress1 + " " + printFormat.voucher.FirstOrDefault().SAddress2 + " " + printFormat.voucher.FirstOrDefault().SCity;

                // Billed-to block: labels at x 17, values at x 55, rows every 12 points from 428
                // down to 368, with y 404 left free for the address's second line.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Name", 17f, 428);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 17f, 416);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mob No.", 17f, 392);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 17f, 380);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 17f, 368);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 127f, 368);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().BillTo ?? "", 55f, 428f);
                // The address wraps inside a column from x 55 to 210 between y 404 and 428 with
                // 12-point leading, giving room for about two upper-case lines before the Mob No.
                // row at 392.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(billToAddress.ToUpper(), FontFactory.GetFont("Helvetica", 8, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 55f, 428, 210f, 404f, 12);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().BMobile ?? "", 55f, 392);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().BGSTIN ?? "", 55f, 380);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().BState ?? "", 55f, 368);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().BGSTCode ?? "", 175f, 368);
                // Shipped-to block mirrors the billed-to block, shifted right by 195 points to the
                // half past the divider at x 210.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Name", 212f, 428);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 212f, 416);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mob No.", 212f, 392);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 212f, 380);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 212f, 368);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 322f, 368);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().ShipTo ?? "", 250f, 428f);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(shipToAddress.ToUpper(), FontFactory.GetFont("Helvetica", 8, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 250f, 428, 405f, 404f, 12);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().SMobile ?? "", 250f, 392);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().SGSTIN ?? "", 250f, 380);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().SState ?? "", 250f, 368);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().SGSTCode ?? "", 370f, 368);

                // Shaded column for the taxable value, x 355 to 405, running the full height of
                // the item table from 160 to 365.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355f, 160f, 405f, 160f, 405f, 365f, 355f, 365f, 0.5f);
                // Shaded header band of the item table, y 350 to 365; the next rectangle is the
                // totals band, y 160 to 175.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15f, 350f, 405f, 350f, 405f, 365f, 15f, 365f, 0.5f);
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15f, 160f, 405f, 160f, 405f, 175f, 15f, 175f, 0.5f);
                // Column dividers of the item table, each running from 365 down to 160; the one at
                // x 210 also rises to 450 to split the party blocks.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 27f, 365f, 27f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 167f, 365f, 167f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 187f, 365f, 187f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 210f, 450f, 210f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 240f, 365f, 240f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 280f, 365f, 280f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 325f, 365f, 325f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355f, 365f, 355f, 160f);

                // The S.No. heading is passed an extra trailing argument of 90, unlike every other
                // label.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 6, 0, "S.No.", 20f, 351f, 90);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, "Description", 30f, 354);
                // Two-line headings use baselines 358 and 351 so they fit inside the 15-point
                // header band; single-line ones sit at 354.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "HSN", 177f, 358);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "Code", 177f, 351);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "UOM", 208f, 354);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Qty", 230f, 354);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Rate", 275f, 354);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Amount", 320f, 354);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Less:", 350f, 358);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Dis", 350f, 351);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "Taxable", 385f, 358f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "Value", 385f, 351);

                // First item baseline, just under the header band at 350. Each item moves down 10
                // points, so rows land at 342, 332, …, 182, which is 17 rows, before reaching the
                // totals band at 175.
                int size = 342;
                int Sno = 1;
                // Items are printed in Serial order, while Sno counts from 1 in that order, so the
                // printed number does not depend on the stored Serial values.
                foreach (var f in printFormat.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Sno.ToString(), 25f, size);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, f.ItemName ?? "", 30f, size);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, f.HSNCode ?? "", 185f, size);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, f.Variant ?? "", 208f, size);
                    // Each numeric cell is rounded to two decimals before formatting and placed at
                    // the x used for its column heading.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, f.Quantity.Round(2).IndianCurrency(), 235f, size);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, f.Rate.Round(2).IndianCurrency(), 275f, size);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, f.Amount.Round(2).IndianCurrency(), 320f, size);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, f.SundryAmount.Round(2).IndianCurrency(), 350f, size);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, f.TaxableAmount.Round(2).IndianCurrency(), 400f, size);
                    size = size - 10;
                    Sno++;
                }
                // Column totals sum every row of printFormat.voucher, not only the rows that fit
                // on the page, and sit on the totals band at y 164.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, printFormat.voucher.Sum(o => o.Quantity).Round(2).IndianCurrency(), 235f, 164f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, printFormat.voucher.Sum(o => o.Amount).Round(2).IndianCurrency(), 320f, 164f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, printFormat.voucher.Sum(o => o.TaxableAmount).Round(2).IndianCurrency(), 400f, 164f);
                // HSN summary table occupies the area from x 15 to 270 between y 95 and 160, with
                // its heading row above the rule at y 144.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 1, "HSN", 25f, 154);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 1, "Code", 25f, 146);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "GST%", 58f, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "Taxable", 102f, 150f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "CGST", 143f, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "SGST", 183f, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "IGST", 223f, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "Amount", 266f, 150);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 144f, 270f, 144f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 38f, 95f, 38f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 60f, 95f, 60f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 105f, 95f, 105f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 145f, 95f, 145f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 185f, 95f, 185f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 225f, 95f, 225f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 270f, 95f, 270f, 160f);

                // First summary baseline; rows step down 7 points (137, 130, …, 102), so six rows
                // fit above the rule at y 95.
                int y = 137; ;
                foreach (var f in printFormat.hsnSummary)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, f.HSNCode, 17f, y);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, f.GSTPer.Round(2).IndianCurrency(), 58f, y);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, f.TaxableAmount.Round(2).IndianCurrency(), 103f, y);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, f.CGST.Round(2).IndianCurrency(), 143f, y);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, f.SGST.Round(2).IndianCurrency(), 183f, y);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, f.IGST.Round(2).IndianCurrency(), 223f, y);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, f.Amount.Round(2).IndianCurrency(), 268f, y);
                    y = y - 7;
                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, "Total Amt. After Tax", 272f, 140f);
                // The grand total comes from the Vouchers row, not from summing the lines, so it
                // can differ from the taxable total printed above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, voucher.Amount.Round(2).IndianCurrency(), 403f, 140f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, "Total Invoice Amount", 18f, 87f);
                // The amount in words is produced from the same rounded grand total that is
                // printed to its right.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "In Words:-Rs. " + ConvertAmount(voucher.Amount.Round(2)), 86f, 86f);
                // Rules at y 95 and 83 enclose the "Total Invoice Amount" strip between the
                // summary table and the footer.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 95f, 405f, 95f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 83f, 405f, 83f);
                // Footer right side is drawn with the same alignment value and x of 403 as the
                // numeric columns, next to the right frame line at 405.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, "Certified that the particulars given above true and correct", 403f, 75f);
                // The business name is read from the first print row, like all other header data.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "For " + printFormat.voucher.FirstOrDefault().BusinessName, 403f, 65f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Authorised Signatory", 403f, 29f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, "Terms and Conditions", 18f, 75f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "1. Goods once sold can not be taken back or exchange.", 18f, 65f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "2. No Guarantee No Claim.", 18f, 56f);
                // The jurisdiction clause uses the branch city from the first print row; a null
                // city just leaves the gap empty.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "3. All disputes subject to " + printFormat.voucher.FirstOrDefault().BranchCity + " Jurisdiction Only.", 18f, 47f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "4. Interest will becharged @18% p.a. if payment is not made at the time of", 18f, 38f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "Due Date.", 18f, 29f);
                // Outer frame of the invoice body: top and bottom rules at y 450 and 25, sides at
                // x 15 and 405.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 450f, 405f, 450f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 25f, 405f, 25f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 25f, 15f, 450f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405f, 25f, 405f, 450f);

                // With CloseStream set to false, closing the document leaves the MemoryStream
                // open, so its contents can still be read after the next line.
                oPdfWriter.CloseStream = false;
                // Closing the document writes the remaining PDF structure; bytes taken before this
                // point would not form a complete file.
                oDoc.Close();


                byte[] bytes = ms.ToArray();
                return bytes;
            }

        }
    }
}
