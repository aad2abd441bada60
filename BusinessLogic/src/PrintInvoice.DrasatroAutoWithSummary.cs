/*
 * Builds a GST tax invoice PDF for one sales voucher. It reads the voucher row, its line rows and
 * its HSN summary over one SQL connection, then draws lines, labels and values straight onto the
 * direct content at fixed coordinates. A local header routine draws the page frame, the seller,
 * transport, billed-to and shipped-to blocks, and the item table headings. It runs for the first
 * page and again whenever the item or HSN loop runs out of room. Both loops share one y cursor,
 * and the later blocks draw at fixed heights on whatever page is current, so the steps must run in
 * this order.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
    
        /// <summary>
        /// Renders one sales voucher as an A4 invoice and returns the finished PDF bytes. The
        /// whole layout uses fixed PDF coordinates in points from the bottom-left corner; item
        /// rows that do not fit above the totals row continue on a new page.
        /// </summary>
        public static byte[] DrasatroAutoWithSummary(string id, HttpRequestMessage Request ,string CopyName)
        {
            // The connection is created here and disposed at the end of the using block. The
            // Dapper query and GetVoucher both run on it before any drawing starts.
            using (var myConnection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The id is bound as the @id parameter from the anonymous object. Later lines read
                // result's fields with no null check, so a Vouchers row must exist for the id.
                var result = myConnection.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                // Each line row in data.voucher also carries the branch, party, transporter and
                // bank fields, which are read from its first row. The voucher must therefore have
                // at least one line row. data.hsnSummary feeds the tax summary table.
                var data = GetVoucher(id, myConnection);
                // Used only by the HSN summary. Its "C" format prints values with the Indian
                // currency symbol and Indian digit grouping, for example 1,00,000.00. The other
                // amounts use "N2" under the current culture.
                System.Globalization.CultureInfo hindi = new System.Globalization.CultureInfo("hi-IN");

                // A4 is 595 by 842 points. The 15-point margins do not limit direct-content
                // drawing, which places everything by absolute coordinates.
                iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 15, 15, 15, 15);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                // Direct content does not flow text or break pages on its own. That is why the
                // loops below call document.NewPage themselves and redraw the fixed frame.
                PdfContentByte cb = writer.DirectContent;
                int y;

                // The header and item table, drawn on the first page here and again on each continuation page.
                void DrawPageHeader()
                {
                    // These four calls draw the outer border from x 20 to 585 and y 25 to 818. The
                    // copy name and footer text are drawn just outside it.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);//Boundaries
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                    // Horizontal rules from the top down: 730 closes the seller block, 670 the
                    // voucher and transport block, 655 the receiver and consignee headings, and
                    // 575 to 555 frame the column headings. 262 to 245 frame the totals row, and
                    // 150 runs only under the HSN table at the left.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 730, 585, 730);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 670, 585, 670);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 655, 585, 655);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 555, 585, 555);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 262, 585, 262);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 245, 585, 245);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 105, 585, 105);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 150, 370, 150);



                    // Column dividers for the item table, running from 575 to the rule at 245. The
                    // divider at 294 starts at 730 and also splits the voucher and transport block
                    // and the billed-to and shipped-to blocks. The divider at 370 runs down to 100
                    // and separates the HSN table from the tax totals.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 575, 55, 245);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 228, 575, 228, 245);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 294, 730, 294, 245);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 340, 575, 340, 245);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 575, 370, 100);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 410, 575, 410, 245);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 575, 460, 245);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 490, 575, 490, 245);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 525, 575, 525, 245);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 775, 575, 775, 245);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 85, 585, 85);

                    // The series is drawn at 305, near the middle of the 595-point page width, and
                    // the copy name ends at the right border 585. Both sit at y 824, above the top
                    // border.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, data.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);
                    OblazoPdf.DrawText(cb, "Bold", "BASKVILL", "0,0,0", 20, 3, data.voucher.FirstOrDefault().BusinessName, 123, 800);
                    // Only one address line is shown: BranchAdd1 when it is not null, otherwise
                    // BranchAdd2.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchAdd1??data.voucher.FirstOrDefault().BranchAdd2??"", 123, 785);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "GSTIN : ",123, 770);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 755);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 280, 755);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 740);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchGSTIN??"", 190, 770);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchNum??"", 190, 755);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchOther1??"", 330, 755);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchEmail??"", 190, 740);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 720);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 705);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 690);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 675);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 675);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 297, 720);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 297, 705);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 297, 690);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 297, 675);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 605);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 592);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 580);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 580);

                    // The reverse charge value is the fixed text "No" on every invoice.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No" , 110, 720);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.FormatedNumber??"", 107, 705);
                    // The date prints as a two-digit day, abbreviated month name and four-digit
                    // year, with month names from the current culture.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 690);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BranchState, 107, 675);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BranchGSTCode, 245, 675);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().TransporterName ?? "", 430, 720);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.TransportVehicleNumber ?? "", 430, 705);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.TransportDocNumber ?? "", 430, 690);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.EwayBill ?? "", 430, 675);

                    // The buyer's name sits at the top of the left block, at the same y as the
                    // wrapped address box's upper edge.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BillTo ?? "", 23, 645);
                    // Both address lines are shown, joined by ", ". The text wraps inside
                    // the box from x 23 to 304 and y 610 to 645.
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new Chunk((data.voucher.FirstOrDefault().BAddress1 ?? "") + ", " + data.voucher.FirstOrDefault().BAddress2, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL))), 23, 610, 304, 645, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BMobile ?? "", 80, 605);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BGSTIN ?? "", 75, 592);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BState ?? "", 75, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BGSTCode ?? "", 260, 580);

                    // When a cash customer name is set, the consignee name, address and mobile
                    // come from the voucher row rather than the ship-to party, and no consignee
                    // GSTIN label or value is drawn.
                    if (!string.IsNullOrWhiteSpace(result.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 595);
                        // Drawn at y=645, at the top of the consignee block.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.CashCustomerName??"", 298, 645);

                        // The text is wrapped into the box from x 298 to 575 and y 610 to 645.
                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new Chunk((result.CashAddress1 ?? "") + ", " + result.CashAddress2, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL))), 298, 610, 575, 645, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.CashMobile ?? "", 365, 605);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 605);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 298, 592);
                        // The ship-to party's name, address, mobile and GSTIN are used when the
                        // voucher has no cash customer name.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().ShipTo ?? "", 298, 645);

                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new Chunk((data.voucher.FirstOrDefault().SAddress1 ?? "") + ", " + data.voucher.FirstOrDefault().SAddress2, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL))), 298, 610, 575, 645, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SMobile ?? "", 365, 605);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SGSTIN ?? "", 360, 592);
                    }
                    // The consignee state and state code always come from the ship-to fields of
                    // the first line row, whichever branch ran above.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SState ?? "", 360, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SGSTCode ?? "", 500, 580);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 660);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 660);
                    // Column headings are drawn at y 561, between the rules at 575 and 555, and
                    // line up with the dividers drawn above.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 239, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 305, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 350, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "MRP", 380, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 440, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Q.D.", 476, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "C.D.", 508, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Amount", 580, 561);
                }
                DrawPageHeader();

                // Item rows start at y=542 and move down the page. A row whose last line would
                // fall below 272, just above the rule at 262 over the totals row, starts a new
                // page, on which the header and item table are drawn again. So 28 short rows or
                // 14 wrapped rows fit on a page; the totals, summary and footer follow on the last.
                y = 542;
                // The serial number keeps counting across continuation pages instead of restarting
                // on each one.
                int serialNumber = 1;
                foreach (var item in data.voucher)
                {
                    // When ItemName or Remark is null, string concatenation treats it as empty, so
                    // the text can still be a single space. Its length alone decides whether the
                    // row is a 10-point line or a 20-point wrapped box.
                    string remark = item.ItemName + " " + item.Remark;
                    // A wrapped row needs 20 points, so it breaks at a higher y. At y=282 a
                    // wrapped row still fits and leaves y at 262. At y=272 it moves to a new page,
                    // while a short row at 272 is still drawn there. For example, 30 short items
                    // put 28 rows on the first page, and item 29, reached at y=262, starts the
                    // next page.
                    if (y < (remark.Length < 30 ? 272 : 282))
                    {
                        document.NewPage();
                        DrawPageHeader();
                        y = 542;
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, serialNumber.ToString(), 40, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.HSNCode??"", 239, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.Variant??"", 305, y);
                    // Quantity and MRP use the Round extension and default ToString. Rate, Q.D.
                    // and C.D. use away-from-zero rounding and the "N2" format.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, item.Quantity.Round(0).ToString(), 360, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, item.MRP.Round(2).ToString(), 405, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 455, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Rebate1, 2, MidpointRounding.AwayFromZero).ToString("N2"), 485, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Rebate2, 2, MidpointRounding.AwayFromZero).ToString("N2"), 518, y);
                    // The line amount is taxable value plus CGST, SGST and IGST, rounded after
                    // adding. For example, 100.00 + 9.00 + 9.00 + 0 prints 118.00.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round((item.TaxableAmount + item.CAmt + item.SAmt + item.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y);
                    if (remark.Length < 30)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, remark, 58, y);
                        y = y - 10;
                    }
                    else
                    {
                        // The wrapped text box spans x 58 to 230, ending just left of the divider
                        // at 228. It runs from 20 below to 10 above the row's baseline, so its
                        // first line stays level with the other columns.
                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new Chunk(remark, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL))), 58, y - 20, 230, y + 10, 10, Element.ALIGN_TOP);
                        y = y - 20;
                    }
                    serialNumber++;
                }

                // The totals row is drawn once, after the loop, so it appears only on the last
                // page that holds item rows. It sits between the rules at 262 and 245.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total", 30, 250);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, data.voucher.Sum(o => o.Quantity).Round(0).ToString(), 360, 250);
                // The four columns are summed over all lines before rounding once. This can differ
                // by a paisa from adding up the per-row rounded amounts shown above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(data.voucher.Sum(o => o.TaxableAmount) + data.voucher.Sum(o => o.CAmt) + data.voucher.Sum(o => o.SAmt) + data.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 250);
                // The HSN summary heading, drawn here and again on each page the summary continues on.
                void DrawHsnHeading()
                {
                    // Dividers for the HSN table, from just under the totals rule down to the rule
                    // at 150, all left of the 370 divider.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 70, 244, 70, 150);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 105, 244, 105, 150);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 165, 244, 165, 150);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 212, 244, 212, 150);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 259, 244, 259, 150);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 306, 244, 306, 150);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370, 244, 370, 150);
                    // Font names here are "BOLD" instead of "Bold". How the style string is matched
                    // depends on OblazoPdf.DrawText.
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9, 0, "HSN Code", 22, 235);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9, 0, "GST%", 72, 235);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9, 2, "Taxable Amt.", 162, 235);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9, 2, "CGST", 209, 235);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9, 2, "SGST", 256, 235);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9, 2, "IGST", 303, 235);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9, 2, "Amount", 367, 235);
                    // The rule at 232 separates the HSN headings from the first summary row at
                    // 222.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 232, 370, 232);
                }
                DrawHsnHeading();

                // HSN rows start at 222 and step 10 points. Eight rows, the last at 152, fit above
                // the rule at 150. A ninth row starts a new page, on which the header, item table
                // and summary heading are drawn again, and the tax totals, amount in words and
                // footer that follow are drawn there too.
                y = 222;
                // For HSN Summary
                foreach (var item in data.hsnSummary)
                {
                    if (y < 152)
                    {
                        document.NewPage();
                        DrawPageHeader();
                        DrawHsnHeading();
                        y = 222;
                    }
                    // The HSN code is left-aligned, while the six numeric columns end at each
                    // divider's x minus 3.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.HSNCode, 23, y);
                    // All six numeric values, the GST rate included, use the "C" format under the
                    // hi-IN culture.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(hindi, "{0:C}", item.GSTPer), 102, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(hindi, "{0:C}", item.TaxableAmount), 162, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(hindi, "{0:C}", item.CGST), 209, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(hindi, "{0:C}", item.SGST), 256, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(hindi, "{0:C}", item.IGST), 303, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(hindi, "{0:C}", item.Amount), 367, y);
                    // Each row is underlined 2 points below its baseline, so the last of the eight
                    // rows, at 152, is underlined at 150.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, y - 2, 370, y - 2);
                    y = y - 10;
                }

                // The tax box fills x 375 to 580, right of the 370 divider. It steps down 15
                // points per line, from 230 to 155.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 230);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round((data.voucher.Sum(o => o.TaxableAmount)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 230);

                decimal Amt = 0;
                // A buyer GST state code that differs from the branch's is treated as an
                // interstate sale, which shows one IGST line. Matching codes show CGST and SGST
                // lines. This choice also decides which tax sums go into Amt.
                if (data.voucher.FirstOrDefault().BGSTCode != data.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // Amt adds the Rebate1 and Rebate2 amounts, the tax amounts, the TCS and the
                    // taxable value. Amt is used only to work out the round-off below.
                    Amt = (data.voucher.Sum(o => o.Rebate2Amount) + data.voucher.Sum(o => o.Rebate1Amount) + data.voucher.Sum(o => o.IAmt) + data.voucher.Sum(o => o.TAmt) + data.voucher.Sum(o => o.TaxableAmount));
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 215);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round((data.voucher.Sum(o => o.IAmt)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 215);
                }
                else
                {
                    Amt = (data.voucher.Sum(o => o.Rebate2Amount) + data.voucher.Sum(o => o.SAmt) + data.voucher.Sum(o => o.CAmt) + data.voucher.Sum(o => o.TAmt) + data.voucher.Sum(o => o.TaxableAmount) + data.voucher.Sum(o => o.Rebate1Amount));
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 215);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round((data.voucher.Sum(o => o.CAmt)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 215);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 200);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round((data.voucher.Sum(o => o.SAmt)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 200);

                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 185);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round((data.voucher.Sum(o => o.TAmt)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 185);

                // The round-off is the gap between Amt rounded to whole units and Amt rounded to 2
                // places. For example, 1234.56 gives 1235 - 1234.56 = 0.44, and 1234.49 gives 1234
                // - 1234.49 = -0.49.
                decimal roundOff = Math.Round(Amt, MidpointRounding.AwayFromZero) - Math.Round(Amt, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 170);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(roundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 170);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 155);
                // The total printed here is the Amount stored on the voucher row, not Amt plus the
                // round-off computed above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(result.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 155);

                // The amount in words comes from ConvertAmount applied to the same stored voucher
                // Amount as the total above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : Rs. " + ConvertAmount(result.Amount), 30, 92);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 137);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 127);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 117);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch IFSC : ", 30, 107);

                // Bank details come from the first line row's Bank1 fields and are drawn in the
                // left box, under the HSN rule at 150 and above the rule at 105.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().Bank1Name??"", 150, 127);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().Bank1AccountNumber??"", 150, 117);
                // Null parts become empty here, so with no data this line prints only " & ".
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().Bank1Branch + " & " + data.voucher.FirstOrDefault().Bank1IFSC, 150, 107);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 75);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 75);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + data.voucher.FirstOrDefault().BusinessName, 580, 65);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35);
                // This text sits at y 15, below the border at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 28, 65);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 55);
                // The jurisdiction city is the branch's city taken from the first line row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. All disputes subject to " + data.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 45);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Interest will be changed @ 18% p.a. if payment is not made at the time of Due Date.", 28, 35);

                // With CloseStream set to false, document.Close leaves memoryStream open after it
                // writes the remaining PDF content into it.
                writer.CloseStream = false;
                document.Close();
                // ToArray must come after document.Close, because the PDF bytes in the stream are
                // not complete until then.
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }

      
    }
}
