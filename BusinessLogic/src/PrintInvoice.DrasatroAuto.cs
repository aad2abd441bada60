/*
 * Renders one sales voucher as an A4 invoice PDF with iTextSharp and returns the finished file as
 * a byte array. The voucher row is read with Dapper, and GetVoucher supplies the printed lines.
 * The first of those lines also carries the business, branch, party, transporter and bank fields
 * used in the header and footer. Everything is drawn straight onto the page content layer at fixed
 * point coordinates through OblazoPdf helpers, with y counting up from the bottom edge. Item rows
 * move down from a running y; when a page fills, its grid is closed, a new page is started and the
 * whole header block is drawn again. The totals, tax split, bank details and terms then go into a
 * fixed footer band on the last page.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.IO.Compression;
using System.Data.SqlClient;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using Dapper;
using ClosedXML.Excel;
using System.Web.Http;
using BusinessLogic.Models;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Builds the invoice for the voucher whose Id equals id. Request is used here only to
        /// choose the connection string. CopyName is printed in the top strip near the right edge
        /// of every page that gets a header. The returned array is the complete PDF file.
        /// </summary>
        public static byte[] DrasatroAuto(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection stays open for the whole render because GetVoucher reads through cn
            // and the using block also encloses all the drawing. It is disposed when the method
            // returns.
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Precondition: id must match a Vouchers row and GetVoucher must return at least
                // one line, because v and p.voucher.FirstOrDefault() are used directly below. v
                // supplies the voucher-level values: number, date, transport fields, cash buyer,
                // narration and total amount.
                Voucher v = cn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // p.voucher is the list of item rows printed in the table. Its first element is
                // read again and again for the header, party boxes, bank block and terms.
                PrintFormat p = GetVoucher(id, cn);
                var culture = new System.Globalization.CultureInfo("hi-IN");
                // A4 is 595 by 842 points. The 15-point margins only affect content added to doc
                // itself; nothing is added that way here, so every position below is an absolute
                // coordinate on the page.
                iTextSharp.text.Document doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 15, 15, 15, 15);
                // The PDF bytes accumulate in this in-memory stream and are copied out with
                // ToArray once the document is closed.
                MemoryStream msOutPut = new MemoryStream();
                iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, msOutPut);
                // Open begins the first page, so all drawing on cb has to come after it.
                doc.Open();
                // cb is the content layer shared by every draw call in this method. After
                // doc.NewPage the same object writes onto the new page.
                iTextSharp.text.pdf.PdfContentByte cb = writer.DirectContent;


                //// logo



                int logo = (File.Exists("Icons\\banaraslogo.png")) ? 1 : 0;
                // The logo path is relative to the process working directory. If the file is
                // missing, pages simply have no logo and the rest of the layout does not move.
                if (logo == 1)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\banaraslogo.png", 28f, 735f, 80f, 80f);
                }



                //// Top
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, p.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);

                ////BusinessDetails
                OblazoPdf.DrawText(cb, "Bold", "BASKVILL", "0,0,0", 20, 3, p.voucher.FirstOrDefault().BusinessName, 123, 800);
                // Only one branch address line appears. BranchAdd2 is used just when BranchAdd1 is
                // null, so an empty but non-null BranchAdd1 prints nothing there.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchAdd1 ?? p.voucher.FirstOrDefault().BranchAdd2 ?? "", 123, 785);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "GSTIN : ", 123, 770);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 755);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 280, 755);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 740);
                // Values sit at fixed x offsets from their labels, for example GSTIN label at 123
                // and value at 190. Moving a label means moving its value as well, and no text is
                // measured, so a long value can run into the next label.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchGSTIN ?? "", 190, 770);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchNum ?? "", 190, 755);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchOther1 ?? "", 330, 755);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchEmail ?? "", 190, 740);

                ////BillDetails
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 720);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 705);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 690);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 675);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 675);
                // In the bill-details strip, the left half (labels at x=23, values at 107) holds
                // voucher data and the right half (labels at 297, values at 430) holds transport
                // data. The vertical rule at x=295 drawn with the grid separates the two halves.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 297, 720);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 297, 705);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 297, 690);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 297, 675);

                // These labels belong to the party boxes drawn further down. The x=23 and x=155
                // set is for the billed-to party, and the State lines at x=298 and 440 are for the
                // shipped-to party. The consignee Mobile and GSTIN labels are drawn later because
                // they depend on the cash-customer branch.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 605);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 592);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 298, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 580);

                // Reverse charge is a fixed "No" and is not read from the voucher.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 720);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.FormatedNumber ?? "", 107, 705);
                // VoucherDate goes through Utility.ToDate and is formatted with the pattern
                // dd-MMM-yyyy. The month abbreviation follows the current thread culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 107, 690);
                // The state and state code in this strip are the branch's own, not the buyer's.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BranchState, 107, 675);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BranchGSTCode, 245, 675);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().TransporterName ?? "", 430, 720);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.TransportVehicleNumber ?? "", 430, 705);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.TransportDocNumber ?? "", 430, 690);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.EwayBill ?? "", 430, 675);

                // Billed-to party: the name is at the top of the left box, then the wrapped
                // address, then mobile, GSTIN, state and state code on fixed rows at 605, 592 and
                // 580.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BillTo ?? "", 23, 645);
                // Both address lines are shown, joined by ", ". The column box runs from
                // y=610 to y=645 with 10pt leading, so about three lines fit. Longer text is cut
                // off and not carried over.
                OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(((p.voucher.FirstOrDefault().BAddress1 ?? "") + ", " + p.voucher.FirstOrDefault().BAddress2)
                             , iTextSharp.text.FontFactory.GetFont("Helvetica", 10, 0))), 23f, 610f, 304f, 645f, 10f, 4);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BMobile ?? "", 80, 605);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BGSTIN ?? "", 75, 592);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BState ?? "", 75, 580);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BGSTCode ?? "", 260, 580);

                // A non-blank CashCustomerName switches the consignee box to the cash buyer's
                // name, address and mobile from the voucher row. Otherwise the ship-to party from
                // the first line is used. The cash variant draws no GSTIN label or value.
                if (!String.IsNullOrWhiteSpace(v.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 595);
                    // The name goes at y=645, at the top of the consignee box.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, v.CashCustomerName ?? "", 298, 645);
                    // A null CashAddress2 is treated as empty by string concatenation, so the box
                    // then shows the first address line followed by a trailing ", ".
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(((v.CashAddress1 ?? "") + ", " + v.CashAddress2)
                                         , iTextSharp.text.FontFactory.GetFont("Helvetica", 10, 0))), 298f, 610f, 575f, 645f, 10f, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashMobile ?? "", 365, 605);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 605);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 298, 592);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().ShipTo ?? "", 298, 645);
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(((p.voucher.FirstOrDefault().SAddress1 ?? "") + ", " + p.voucher.FirstOrDefault().SAddress2)
                                         , iTextSharp.text.FontFactory.GetFont("Helvetica", 10, 0))), 298f, 610f, 575f, 645f, 10f, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SMobile ?? "", 365, 605);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SGSTIN ?? "", 360, 592);
                }
                // State and state code come from the ship-to fields in both branches, so a cash
                // buyer's box still shows the ship-to party's state.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SState ?? "", 360, 580);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SGSTCode ?? "", 500, 580);

                ////Body
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 660);
                // Both section titles sit in the band between the horizontal rules at y=670 and
                // y=655.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 660);

                // Column headings sit at y=561, between the rules at 575 and 555. Each heading
                // falls between the vertical rules drawn later at x=55, 259, 310, 345, 390, 415,
                // 460 and 514.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 561);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 561);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "HSN Code", 308, 561);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Tax %", 328, 561);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 368, 561);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 401, 561);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "M.R.P.", 440, 561);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 485, 561);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Amount", 580, 561);

                // y is the baseline of the next item row and decreases down the page. 542 is the
                // first row below the heading band, and the same value is restored after each page
                // break inside the loop.
                Int32 y = 542;
                // x is the serial number in the S.No. column. It is not reset on a page break, so
                // numbering continues across pages.
                int x = 1;
                foreach (VoucherPrint dt in p.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, x.ToString(), 40, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, dt.HSNCode ?? "", 308, y);
                    // The GST rate column shows MetaTaxCategoryGST passed through Round(0), with a
                    // percent sign appended.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, dt.MetaTaxCategoryGST.Round(0) + " % ", 343, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, dt.Variant ?? "", 388, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, dt.Quantity.Round(0).ToString() ?? "", 413, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, dt.MRP.Round(2).ToString() ?? "", 458, y);
                    // Rate is the tax-inclusive unit price, printed through IndianCurrency. The
                    // line's taxable amount plus CGST, SGST and IGST is rounded to 2 places,
                    // divided by the quantity rounded to 2 places, and rounded again. For taxable
                    // 100.00, CGST 9.00, SGST 9.00, IGST 0 and quantity 2, it prints 59.00.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Extensions.IndianCurrency(Extensions.Round(Extensions.Round((dt.TaxableAmount + dt.CAmt + dt.SAmt + dt.IAmt), 2) / Extensions.Round(dt.Quantity, 2), 2)), 512, y);
                    // Amount is the same tax-inclusive line total, 118.00 in the example above,
                    // rounded half away from zero. Math.Round without a mode would use banker's
                    // rounding, which differs on exact halves: 0.125 gives 0.12 instead of 0.13.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Extensions.IndianCurrency(Math.Round(dt.TaxableAmount + dt.CAmt + dt.SAmt + dt.IAmt, 2, MidpointRounding.AwayFromZero)), 580, y);
                    // Item name and remark are joined with a space. A null part becomes empty, so
                    // an item with no remark ends in a space, and that space counts toward the
                    // length test below.
                    string name = dt.ItemName + " " + dt.Remark;
                    // Descriptions under 28 characters are drawn on one line and use a 12-point
                    // row. Longer ones are wrapped in a box from x=58 to 255 spanning y-20 to y+10
                    // with 11-point leading, and the row takes 24 points. That box holds about two
                    // lines, so longer text is cut off.
                    if (name.Length < 28)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, name, 58, y);
                        y -= 12;
                    }
                    else
                    {
                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(name, iTextSharp.text.FontFactory.GetFont("Helvetica", 11, 0))), 58, y - 20, 255, y + 10, 11, 4);
                        y -= 24;
                    }
                    x++;
                    // The page-break test runs after y has moved down, so a row is drawn whenever
                    // y was still at least 30. With only short rows, rows land at 542, 530, … 38,
                    // and after the 43rd y is 26, which closes the page. The break also happens
                    // after the last item, in which case the footer lands on a new page with an
                    // empty table.
                    if (y < 30)
                    {
                        // Before leaving a full page, the column rules are drawn at full height,
                        // from the heading rule at 575 down to the bottom border at 25, because
                        // this page carries no footer band.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 575, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 259, 575, 259, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 310, 575, 310, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 345, 575, 345, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 390, 575, 390, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 415, 575, 415, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 575, 460, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 514, 575, 514, 25);

                        // Outer border (x 20 to 585, y 25 to 818) and the horizontal rules
                        // separating the business block, bill details, section titles, party boxes
                        // and column headings.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 730, 585, 730);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 670, 585, 670);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 655, 585, 655);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 555, 585, 555);

                        // Vertical divider between the left and right halves of the bill-details
                        // strip and the party boxes, running from 730 down to 575.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 295, 730, 295, 575);

                        // Rules must be drawn before NewPage, since cb always writes to the
                        // current page. After the switch, y returns to the first row and the
                        // header block below is redrawn to match the first page.
                        doc.NewPage();
                        y = 542;

                        // From here to the end of this block the code repeats the first-page
                        // header. A header change has to be made in all three copies: the first
                        // page, this in-loop break and the footer-space break after the loop.
                        if (logo == 1)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\banaraslogo.png", 28f, 735f, 80f, 80f);
                        }

                        //// Top
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, p.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);

                        ////BusinessDetails
                        OblazoPdf.DrawText(cb, "Bold", "BASKVILL", "0,0,0", 20, 3, p.voucher.FirstOrDefault().BusinessName, 123, 800);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchAdd1 ?? p.voucher.FirstOrDefault().BranchAdd2 ?? "", 123, 785);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "GSTIN : ", 123, 770);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 755);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 280, 755);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 740);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchGSTIN ?? "", 190, 770);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchNum ?? "", 190, 755);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchOther1 ?? "", 330, 755);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchEmail ?? "", 190, 740);

                        ////BillDetails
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
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 298, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 580);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 720);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.FormatedNumber ?? "", 107, 705);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 107, 690);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BranchState, 107, 675);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BranchGSTCode, 245, 675);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().TransporterName ?? "", 430, 720);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.TransportVehicleNumber ?? "", 430, 705);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.TransportDocNumber ?? "", 430, 690);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.EwayBill ?? "", 430, 675);

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BillTo ?? "", 23, 645);
                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(((p.voucher.FirstOrDefault().BAddress1 ?? "") + ", " + p.voucher.FirstOrDefault().BAddress2)
                                     , iTextSharp.text.FontFactory.GetFont("Helvetica", 10, 0))), 23f, 610f, 304f, 645f, 10f, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BMobile ?? "", 80, 605);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BGSTIN ?? "", 75, 592);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BState ?? "", 75, 580);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BGSTCode ?? "", 260, 580);

                        if (!String.IsNullOrWhiteSpace(v.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 595);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, v.CashCustomerName ?? "", 298, 645);
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(((v.CashAddress1 ?? "") + ", " + v.CashAddress2)
                                                 , iTextSharp.text.FontFactory.GetFont("Helvetica", 10, 0))), 298f, 610f, 575f, 645f, 10f, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashMobile ?? "", 365, 605);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 605);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 298, 592);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().ShipTo ?? "", 298, 645);
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(((p.voucher.FirstOrDefault().SAddress1 ?? "") + ", " + p.voucher.FirstOrDefault().SAddress2)
                                                 , iTextSharp.text.FontFactory.GetFont("Helvetica", 10, 0))), 298f, 610f, 575f, 645f, 10f, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SMobile ?? "", 365, 605);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SGSTIN ?? "", 360, 592);
                        }
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SState ?? "", 360, 580);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SGSTCode ?? "", 500, 580);

                        ////Body
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 660);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 660);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 561);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 561);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "HSN Code", 308, 561);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Tax %", 328, 561);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 368, 561);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 401, 561);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "M.R.P.", 440, 561);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 485, 561);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Amount", 580, 561);
                    }
                }

                //// Table Size should be more than this to have space for Bank Detail 
                if (y < 190)
                {
                    // The footer band starts at the rule at y=185. If the next row position is
                    // below 190, the rows already reach into that band, so this page is closed
                    // with full-height rules and the footer moves to a fresh page. Example: 30
                    // short rows leave y at 542 − 360 = 182, which triggers this.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 575, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 259, 575, 259, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 310, 575, 310, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 345, 575, 345, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 390, 575, 390, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 415, 575, 415, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 575, 460, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 514, 575, 514, 25);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 730, 585, 730);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 670, 585, 670);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 655, 585, 655);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 555, 585, 555);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 295, 730, 295, 575);

                    // y is not reset here because nothing after this block reads it. The new page
                    // gets the header and column headings but no item rows, leaving the table area
                    // empty above the footer.
                    doc.NewPage();

                    ////logo
                    if (logo == 1)
                    {
                        OblazoPdf.DrawImage(writer, "Icons\\banaraslogo.png", 28f, 735f, 80f, 80f);
                    }


                    //// Top
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, p.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);

                    ////BusinessDetails
                    OblazoPdf.DrawText(cb, "Bold", "BASKVILL", "0,0,0", 20, 3, p.voucher.FirstOrDefault().BusinessName, 123, 800);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchAdd1 ?? p.voucher.FirstOrDefault().BranchAdd2 ?? "", 123, 785);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "GSTIN : ", 123, 770);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 755);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 280, 755);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 740);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchGSTIN ?? "", 190, 770);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchNum ?? "", 190, 755);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchOther1 ?? "", 330, 755);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, p.voucher.FirstOrDefault().BranchEmail ?? "", 190, 740);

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
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 298, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 580);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 720);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.FormatedNumber ?? "", 107, 705);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 107, 690);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BranchState, 107, 675);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BranchGSTCode, 245, 675);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().TransporterName ?? "", 430, 720);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.TransportVehicleNumber ?? "", 430, 705);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.TransportDocNumber ?? "", 430, 690);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.EwayBill ?? "", 430, 675);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BillTo ?? "", 23, 645);
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(((p.voucher.FirstOrDefault().BAddress1 ?? "") + ", " + p.voucher.FirstOrDefault().BAddress2)
                                 , iTextSharp.text.FontFactory.GetFont("Helvetica", 10, 0))), 23f, 610f, 304f, 645f, 10f, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BMobile ?? "", 80, 605);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BGSTIN ?? "", 75, 592);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BState ?? "", 75, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BGSTCode ?? "", 260, 580);

                    if (!String.IsNullOrWhiteSpace(v.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 595);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, v.CashCustomerName ?? "", 298, 645);
                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(((v.CashAddress1 ?? "") + ", " + v.CashAddress2)
                                             , iTextSharp.text.FontFactory.GetFont("Helvetica", 10, 0))), 298f, 610f, 575f, 645f, 10f, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashMobile ?? "", 365, 605);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 605);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 298, 592);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().ShipTo ?? "", 298, 645);
                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(((p.voucher.FirstOrDefault().SAddress1 ?? "") + ", " + p.voucher.FirstOrDefault().SAddress2)
                                             , iTextSharp.text.FontFactory.GetFont("Helvetica", 10, 0))), 298f, 610f, 575f, 645f, 10f, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SMobile ?? "", 365, 605);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SGSTIN ?? "", 360, 592);
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SState ?? "", 360, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().SGSTCode ?? "", 500, 580);

                    ////Body
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 660);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 660);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "HSN Code", 308, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Tax %", 328, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 368, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 401, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "M.R.P.", 440, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 485, 561);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Amount", 580, 561);
                }

                // Final-page grid: the column rules run from 575 down to the totals rule at 171.
                // The rule at x=345 is the one exception: it continues to 117 and splits the
                // footer into bank details on the left and the tax summary on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 575, 55, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 259, 575, 259, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 310, 575, 310, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 345, 575, 345, 117);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 390, 575, 390, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 415, 575, 415, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 575, 460, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 514, 575, 514, 171);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 730, 585, 730);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 670, 585, 670);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 655, 585, 655);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 555, 585, 555);
                // Footer rows: 185 to 171 is the Total row, 171 to 117 holds the bank details and
                // tax summary, 117 to 100 the narration, 100 to 85 the amount in words, and the
                // space below 85 holds the terms and signature.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 185, 585, 185);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 171, 585, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 117, 585, 117);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 100, 585, 100);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 85, 585, 85);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total", 30, 174);
                // Total quantity sums the raw quantities and rounds once, so it can differ from
                // the rounded per-line figures. For example, two lines of 1.4 each print as 1 and
                // 1, but the total prints 3.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, p.voucher.Sum(o => o.Quantity).Round(0).ToString() ?? "", 413, 174);
                // The total adds the four column sums and rounds once, while each line amount was
                // rounded separately. The Amount column can therefore differ from this total by a
                // few hundredths when lines carry more than two decimals. N2 adds grouping
                // separators according to the current thread culture.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(p.voucher.Sum(o => o.TaxableAmount) + p.voucher.Sum(o => o.CAmt) + p.voucher.Sum(o => o.SAmt) + p.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2") ?? "", 580, 174);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round((p.voucher.Sum(o => o.TaxableAmount)), 2, MidpointRounding.AwayFromZero).ToString("N2") ?? "", 580, 160);

                decimal roundSum = 0;
                // A buyer state code different from the branch's is treated as an interstate sale
                // and gets a single IGST line. Equal codes get CGST and SGST on two lines. A null
                // code on one side compares unequal to a non-null code and takes the IGST path.
                if (p.voucher.FirstOrDefault().BGSTCode != p.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // roundSum rebuilds the voucher total from the taxable amount, TAmt, both
                    // rebate amounts and only the tax that applies to this case. Here IGST is
                    // added, while the other branch adds CGST and SGST instead.
                    roundSum = p.voucher.Sum(o => o.Rebate2Amount) + p.voucher.Sum(o => o.Rebate1Amount)
                        + p.voucher.Sum(o => o.IAmt)
                        + p.voucher.Sum(o => o.TAmt) + p.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 150);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(p.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2") ?? "", 580, 150);
                }
                else
                {
                    roundSum = p.voucher.Sum(o => o.Rebate2Amount) + p.voucher.Sum(o => o.SAmt)
                        + p.voucher.Sum(o => o.CAmt) + p.voucher.Sum(o => o.TAmt) + p.voucher.Sum(o => o.TaxableAmount)
                        + p.voucher.Sum(o => o.Rebate1Amount);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 150);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(p.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2") ?? "", 580, 150);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 140);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(p.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2") ?? "", 580, 140);
                }
                // Round Off is the gap between the total rounded to whole units and the total
                // rounded to two places, both half away from zero. For roundSum 1234.56 it is 1235
                // − 1234.56 = 0.44, and for 1234.49 it is 1234 − 1234.49 = −0.49.
                decimal roundOff = Math.Round(roundSum, MidpointRounding.AwayFromZero) - Math.Round(roundSum, 2, MidpointRounding.AwayFromZero);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 130);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(roundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 130);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 120);
                // Total Amount prints the stored v.Amount rather than roundSum plus roundOff, so
                // this method does not reconcile the summary lines above against it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(v.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 120);

                // ConvertAmount supplies the words for v.Amount. The text is drawn on one line at
                // x=30 with no wrapping.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : Rs. " + ConvertAmount(v.Amount), 30, 90);

                // The bank block sits left of the x=345 rule. Values start at x=150 and come from
                // the first line's Bank1 fields.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 148);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 136);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch IFSC : ", 30, 124);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().Bank1Name ?? "", 150, 148);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 136);
                // Branch and IFSC are joined with " & ". A null part becomes empty, so missing
                // data still prints the ampersand.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().Bank1Branch + " & " + p.voucher.FirstOrDefault().Bank1IFSC, 150, 124);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Narration : ", 30, 106);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.Narration ?? "", 90, 106);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 75);
                // The signature block is drawn at x=580, just inside the right border, from the
                // certification line at 75 down to the signatory line at 35.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 75);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + p.voucher.FirstOrDefault().BusinessName, 580, 65);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35);

                // This credit line sits at y=15, below the bottom border at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 28, 65);
                // BranchCity is inserted into the jurisdiction clause. A null city leaves a double
                // space between "to" and "Jurisdiction".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. All disputes subject to " + p.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 55);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. Interest will be changed @ 18% p.a. if payment is not made at the time of Due Date.", 28, 45);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. The prices mentioned above are inclusive of all taxes.", 28, 35);

                // With CloseStream false, doc.Close finishes the PDF without closing msOutPut.
                writer.CloseStream = false;
                // Close writes the remaining PDF structure, so the bytes must be read after this
                // call to get a complete file.
                doc.Close();
                // ToArray copies everything written to the stream, regardless of the stream's
                // current position.
                byte[] bytes = msOutPut.ToArray();
                return bytes;
            }
        }
    }
}
