/*
 * Builds a printable GST tax invoice as PDF bytes for one voucher, on A5 pages, and returns the
 * bytes. GP1 reads the voucher row and its item and HSN-summary data over one SQL connection, then
 * draws everything at fixed coordinates on the writer's direct content. Two local functions redraw
 * the page header and the HSN heading. The item loop and the HSN loop each start a new page and
 * call those functions again when their rows run out of room. The totals, the amount in words, the
 * terms and the outer border are drawn once, on whichever page is current when the loops end.
 */
using BusinessLogic.Models;
using Dapper;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF as a byte array. The id selects both the Vouchers row and the
        /// data from GetVoucher, and CopyName is printed near the top right of every page.
        /// </summary>
        public static byte[] GP1(string id, HttpRequestMessage Request, string CopyName)
        {

            // The connection string is chosen from the incoming request. Both queries share this
            // connection, and it is disposed when the using block ends, after the PDF bytes are
            // taken.
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The voucher is looked up by a parameterized Id, and FirstOrDefault takes the
                // first match. This row supplies the formatted number, the date and the grand
                // total. The rest of the invoice comes from GetVoucher.
                var voucher = conn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // invoice.voucher holds the item rows, and each of them also carries the branch,
                // party and bank fields. Header code reads those fields from FirstOrDefault(), the
                // first row in returned order, not the lowest Serial. invoice.hsnSummary feeds the
                // tax table.
                var invoice = GetVoucher(id, conn);
                CultureInfo arEG = new CultureInfo("hi-IN");

                // A5 is 420 by 595 points with 15-point margins. All the drawing below uses
                // absolute coordinates from the bottom-left corner, so y=580 sits near the top
                // edge (595 - 15) and the content frame runs from x 15 to 405.
                var doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A5, 15, 15, 15, 15);
                MemoryStream memoryStream = new MemoryStream();

                // The writer has to be bound to the document and the stream before doc.Open, so
                // that pages are written into memoryStream.
                iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                // Drawing on DirectContent bypasses the document's flowing layout. Nothing here
                // breaks to a new page on its own, which is why both loops call doc.NewPage
                // themselves.
                iTextSharp.text.pdf.PdfContentByte cb = writer.DirectContent;

                // The header and item table, drawn on the first page here and again on each continuation page.
                void DrawPageHeader()
                {
                    // Each header value comes from the first item row. Several fields fall back to
                    // an empty string with ??, so a missing value prints nothing instead of being
                    // passed as null.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "GSTIN : ", 13, 580f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 0, invoice.voucher.FirstOrDefault().BranchGSTIN ?? "", 43, 580);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "State Code : ", 13, 570);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 0, invoice.voucher.FirstOrDefault().BranchGSTCode, 53, 570);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 0, "Mobile : ", 310, 577);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, invoice.voucher.FirstOrDefault().BranchNum ?? "", 340, 577);

                    // x=210 is the midpoint of the 15–405 frame. The series, business name,
                    // address and fixed code line are anchored there at descending y values: 575,
                    // 555, 535 and 515.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, invoice.voucher.FirstOrDefault().VoucherSeries ?? "", 210, 575);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15f, 1, invoice.voucher.FirstOrDefault().BusinessName ?? "", 210, 555);

                    // String concatenation treats a null part as empty, so one missing address
                    // line still prints the other, with a leading or trailing space.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 1, invoice.voucher.FirstOrDefault().BranchAdd1 + " " + invoice.voucher.FirstOrDefault().BranchAdd2, 210, 535);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 1, "ST-SAMPLETOWN-000000", 210, 515);

                    // Anchored at x=404, just inside the frame's right edge at 405.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7f, 2, CopyName, 404, 506);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Reverse Charges :", 17, 491);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Invoice No. :", 17, 479);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Invoice Date :", 17, 467);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State :", 17, 455);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State Code :", 140, 455);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "No", 95, 491);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, voucher.FormatedNumber ?? "", 95, 479);
                    // VoucherDate goes through Utility.ToDate before formatting. The "dd-MMM-yyyy"
                    // pattern gives a two-digit day, an abbreviated month name and a four-digit
                    // year.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 95, 467);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().BranchState ?? "", 50, 455);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().BranchGSTCode ?? "", 190, 455);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Bank Detail :", 215, 491);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Account :", 215, 479);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "IFSC :", 215, 467);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Bank Name :", 215, 455);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 270, 479);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().Bank1IFSC ?? "", 270, 467);
                    // If both bank fields are null, the concatenation still prints ", ".
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().Bank1Name + ", " + invoice.voucher.FirstOrDefault().Bank1Branch, 270, 455);


                    // The four corner pairs trace a grey band from x 15 to 405 and y 440 to 450.
                    // The two section titles sit on it at y=442.
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 440,
                        405, 440, 405, 450, 15, 450, 0.5f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Details of Receiver | Billed to", 45, 442);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Details of Consignee | Shipped to", 240, 442);

                    // Address parts are joined with single spaces and upper-cased when drawn. Null
                    // parts become empty, so a sparse address may keep extra spaces.
                    var company = invoice.voucher.FirstOrDefault().BAddress1 + " " + invoice.voucher.FirstOrDefault().BAddress2 + " " + invoice.voucher.FirstOrDefault().BCity;
                    var consignee = invoice.voucher.FirstOrDefault().SAddress1 + " " + invoice.voucher.FirstOrDefault().SAddress2 + " " + invoice.voucher.FirstOrDefault().SCity;
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Name", 17, 428);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Address", 17, 416);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Mob No.", 17, 392);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "GSTIN", 17, 380);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State", 17, 368);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State Code", 127, 368);


                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().BillTo ?? "", 55, 428);
                    // The billing address gets a box from x 55 to 210 between y 404 and 428, so it
                    // can wrap onto more than one line and stay above the "Mob No." row at 392.
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(company.ToUpper(), iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.HELVETICA, 8, 0, iTextSharp.text.BaseColor.Black))), 55, 428, 210, 404, 12, iTextSharp.text.Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().BMobile ?? "", 55, 392);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().BGSTIN ?? "", 55, 380);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().BState ?? "", 55, 368);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().BGSTCode ?? "", 175, 368);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Name", 212, 428);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Address", 212, 416);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Mob No.", 212, 392);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "GSTIN", 212, 380);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State", 212, 368);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State Code", 322, 368);


                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().ShipTo ?? "", 250, 428);
                    // The shipping address is handled the same way as the billing address, in a
                    // box from x 250 to 405.
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(consignee.ToUpper(), iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.HELVETICA, 8, 0, iTextSharp.text.BaseColor.Black))), 250, 428, 405, 404, 12, iTextSharp.text.Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().SMobile ?? "", 250, 392);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().SGSTIN ?? "", 250, 380);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().SState ?? "", 250, 368);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, invoice.voucher.FirstOrDefault().SGSTCode ?? "", 370, 368);


                    #region
                    // Voucher Info
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 160,
                        405, 160, 405, 365, 355, 365, 0.5f);
                    // This band from y 350 to 365 holds the column headings. The band from 160 to
                    // 175 drawn next holds the totals, and the tall rectangle before it shades the
                    // taxable-value column from x 355 to 405.
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 350,
                        405, 350, 405, 365, 15, 365, 0.5f);
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 160,
                        405, 160, 405, 175, 15, 175, 0.5f);

                    // The vertical lines split the table into columns: S.No. 15–27, Description
                    // 27–147, HSN 147–187, UOM 187–210, Qty 210–240, Rate 240–280, Amount 280–325,
                    // Less Dis 325–355 and Taxable Value 355–405. The x=210 line runs up to 502,
                    // so it also divides the party and bank blocks above the table.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 27, 365, 27, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 147, 365, 147, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 187, 365, 187, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 210, 502, 210, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 240, 365, 240, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 280, 365, 280, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 325, 365, 325, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355, 365, 355, 160f);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 6f, 0, "S.No.", 20, 351, 90);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 0, "Description", 30, 354);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 1, "HSN Code", 167, 358);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "UOM", 208, 354);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Qty", 230, 354);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Rate", 275, 354);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Amount", 320, 354);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Less:", 350, 358);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Dis", 350, 351);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 1, "Taxable", 385, 358);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 1, "Value", 385, 351);
                }
                // Draws the header on the first page. Later pages get it from the loops.
                DrawPageHeader();


                // h is the baseline of the next item row, just under the heading band, which ends
                // at 350. i numbers the rows and is not reset on a new page, so numbering carries
                // on across pages.
                int h = 342;
                int i = 1;

                // Item rows start at y=342 and move down 22 points each. Rows land at 342, 320, …
                // 188, so eight items fit above the totals band at 175. A ninth row starts a new
                // page, on which the header and the item table are drawn again.
                foreach (var voucherItem in invoice.voucher.OrderBy(o => o.Serial))
                {
                    if (h < 188)
                    {
                        // The frame is otherwise drawn only at the end, on the last page. Each
                        // page being left has to get its border here, before NewPage.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 502, 405, 502f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 502f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 502f);
                        doc.NewPage();
                        DrawPageHeader();
                        h = 342;
                    }
                    // The printed number is the running count i, not the item's Serial field.
                    // Serial only sets the order.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, i.ToString(), 25, h);
                    // The description box spans from h-12 to h+12, 24 points around the baseline,
                    // while rows are 22 points apart. A long name can wrap within that height.
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(voucherItem.ItemName ?? "",
                            iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.HELVETICA, 8, 0, iTextSharp.text.BaseColor.Black))),
                        30, h - 12, 157, h + 12, 12, iTextSharp.text.Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, voucherItem.HSNCode ?? "", 185, h);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, voucherItem.Variant ?? "", 208, h);
                    // Quantity, rate and the amounts below all go through Round(2) and then
                    // IndianCurrency before they are drawn.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, voucherItem.Quantity.Round(2).IndianCurrency(), 235, h);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, voucherItem.Rate.Round(2).IndianCurrency(), 275, h);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, voucherItem.Amount.Round(2).IndianCurrency(), 320, h);

                    // SundryAmount fills the "Less: Dis" column.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, voucherItem.SundryAmount.Round(2).IndianCurrency(), 350, h);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, voucherItem.TaxableAmount.Round(2).IndianCurrency(), 400, h);
                    h -= 22;
                    i++;
                }
                // The totals, on the last page, add up every row in invoice.voucher. Quantity is
                // summed across items whatever the unit.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, invoice.voucher.Sum(o => o.Quantity).Round(2).IndianCurrency(), 235, 164);
                // y=164 puts the totals inside the 160–175 band. Only Qty, Amount and Taxable
                // Value get totals.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, invoice.voucher.Sum(o => o.Amount).Round(2).IndianCurrency(), 320, 164);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, invoice.voucher.Sum(o => o.TaxableAmount).Round(2).IndianCurrency(), 400, 164);



                // Invoice Value area
                // The HSN summary heading, drawn here and again on each page the summary continues on.
                void DrawHsnHeading()
                {
                    // The heading labels sit at y 146–154, above the rule at 144. Column lines
                    // from 50 to 270 run between y 95 and 160, under the item table, which ends at
                    // 160.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 1, "HSN", 25, 154);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 1, "Code", 25, 146);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, "GST%", 81, 150);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, "Taxable", 126, 150);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, "CGST", 161, 150);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, "SGST", 196, 150);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, "IGST", 231, 150);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, "Amount", 266, 150);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 144, 270, 144f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 50, 95, 50, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 85, 95, 85, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 130, 95, 130, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 165, 95, 165, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 95, 200, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 235, 95, 235, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 270, 95, 270, 160f);
                }
                // Draws the HSN heading on the page where the item rows ended.
                DrawHsnHeading();

                // The HSN summary starts at y=137 and steps down 7 points per row. Six rows (137
                // to 102) fit above the divider at 95; a seventh goes on a new page, with the
                // header, item table and summary heading drawn again, where the total, amount in
                // words and footer that follow are drawn too.
                int j = 137;
                // Summary rows are drawn in the order hsnSummary returns them, one row per entry.
                foreach (var hsn in invoice.hsnSummary)
                {
                    if (j < 102)
                    {
                        // This closes the current page's border before the break, as in the item
                        // loop.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 502, 405, 502f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 502f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 502f);
                        doc.NewPage();
                        DrawPageHeader();
                        DrawHsnHeading();
                        j = 137;
                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 0, hsn.HSNCode, 17, j);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, hsn.GSTPer.Round(2).IndianCurrency(), 81, j);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, hsn.TaxableAmount.Round(2).IndianCurrency(), 126, j);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, hsn.CGST.Round(2).IndianCurrency(), 161, j);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, hsn.SGST.Round(2).IndianCurrency(), 196, j);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, hsn.IGST.Round(2).IndianCurrency(), 231, j);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 2, hsn.Amount.Round(2).IndianCurrency(), 268, j);
                    j -= 7;
                }
                #endregion

                // Sits to the right of the HSN table, which ends at x=270. The figure is
                // voucher.Amount from the Vouchers row, not a sum of the item or HSN rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 0, "Total Amt. After Tax", 272, 140);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 2, voucher.Amount.Round(2).IndianCurrency(), 403, 140);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 0, "Total Invoice Amount", 18, 87);
                // ConvertAmount receives the same rounded total that is shown above, and its text
                // follows the "In Words:-Rs. " prefix.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "In Words:-Rs. " + ConvertAmount(voucher.Amount.Round(2)), 86, 86);

                #region Inn words
                // This rule at y=95 closes the HSN area. The amount-in-words line sits between it
                // and the rule at 83.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 95, 405, 95f);
                #endregion


                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 83, 405, 83f);

                // The right-hand footer is anchored at x=403: the certification, "For" plus the
                // business name from the first row, and the signatory line at y=29.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, "Certified that the particulars given above true and correct", 403, 75);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 2, "For " + invoice.voucher.FirstOrDefault().BusinessName, 403, 65);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Authorised Signatory", 403, 29);

                // Terms
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8f, 0, "Terms and Conditions", 18, 75);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "1. Goods once sold can not be taken back or exchange.", 18, 65);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "2. No Guarantee No Claim.", 18, 56);
                // The jurisdiction clause inserts BranchCity from the first item row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "3. All disputes subject to " + invoice.voucher.FirstOrDefault().BranchCity + " Jurisdiction Only.", 18, 47);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "4. Interest will becharged @18% p.a. if payment is not made at the time of", 18, 38);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "Due Date.", 18, 29);

                // The outer frame from x 15 to 405 and y 25 to 502 encloses everything from the
                // invoice details down to the signatory line. These four lines border the last
                // page.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 502, 405, 502f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 502f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 502f);




                // Keeps doc.Close from closing memoryStream along with the writer.
                writer.CloseStream = false;
                // Closing the document writes out the remaining PDF structure, so the bytes are
                // complete only after this call.
                doc.Close();

                // ToArray copies the whole stream, whatever its current position, into the array
                // that is returned.
                var pdf = memoryStream.ToArray();

                return pdf;
            }
        }

    }
}
