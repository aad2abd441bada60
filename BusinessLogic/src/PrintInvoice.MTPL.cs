/*
 * Renders one sales voucher as an A4 GST tax invoice PDF and returns the file's bytes. MTPL reads
 * the voucher header row with Dapper and gets the line and tax data through GetVoucher on the same
 * connection. It then draws every label, value and ruling line at fixed coordinates on the
 * writer's direct content. Item rows flow down the page from a running y position. When space runs
 * out, that page's grid is closed off, a new page starts and the full header block is drawn again.
 * The totals, tax breakdown, amount in words, bank details and terms are drawn only once, on the
 * last page, and then the document is closed into a byte array.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using BusinessLogic.Models;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Dapper;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Builds the PDF for the voucher whose Id is id and returns it as bytes. Request is used
        /// only to resolve the connection string, and CopyName is printed at the top of every page.
        /// Header and party fields come from the first row of Master.voucher, so id is expected to
        /// match a Vouchers row and GetVoucher to return at least one line row. Coordinates are PDF
        /// points from the bottom-left corner; A4 is 595 by 842 points, so y 818 is near the top
        /// and y 25 near the bottom.
        /// </summary>
        public static byte[] MTPL(string id, HttpRequestMessage Request, string CopyName)
        {

            // The connection stays open for the whole block and is disposed only after the PDF
            // bytes are produced, although both queries run before any drawing starts.
            using (IDbConnection con = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper maps the matching Vouchers row onto Voucher, and the anonymous parameter
                // object keeps id out of the SQL text. FirstOrDefault yields null when no row
                // matches, and Voucher's fields are read below without a check.
                var Voucher = con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // Master supplies the line rows (Master.voucher) and the two tax lists BGST and
                // AGST printed in the summary. Each Master.voucher.FirstOrDefault() below reads
                // header data carried on the first line row.
                var Master = GetVoucher(id, con);

                CultureInfo ci = new CultureInfo("hi-IN");

                // The document has fifteen-point margins on all sides. They have little effect
                // here because every item is placed at absolute coordinates instead of being
                // flowed into the document.
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                // The PDF is written into memory, so this stream must still be readable after
                // doc.Close for the bytes to be copied out at the end.
                MemoryStream workStream = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(doc, workStream);
                // The document must be open before DirectContent is drawn on. cb is the one
                // drawing surface for the whole method, and after each NewPage it draws onto the
                // new current page.
                doc.Open();
                PdfContentByte cb = writer.DirectContent;
                // The QR image is looked up by acknowledgement number in a QR folder, resolved
                // against the process's current directory. If no file exists, the top-right area
                // is left blank. The same check is repeated on every new page.
                int IsQRAvailabe = File.Exists("QR\\" + Voucher.AcknowledgementNumber + ".png") == true ? 1 : 0;
                if (IsQRAvailabe == 1)
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + Voucher.AcknowledgementNumber + ".png", 440, 675, 150, 150);
                }
                // The top strip holds the voucher series near the page centre and the caller's
                // copy label near the right border at x 585.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Master.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                // The IRN and acknowledgement fields sit in the band around the rules at 700 and
                // 680, left of the QR area, which is enclosed by the vertical rule at x 443.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 686, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.Irn ?? "", 50, 686, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 275, 735, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 275, 720, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementNumber ?? "", 330, 735, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementDate ?? "", 330, 720, 0);

                // The seller block has the business name in 28-point bold, then the branch address
                // lines, then state and pincode joined by a space. The GSTIN, mobile and email
                // values sit at x 90, after their labels at x 23.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 28, 3, Master.voucher.FirstOrDefault().BusinessName, 23, 790, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 765, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchState + " " + Master.voucher.FirstOrDefault().BranchPincode, 23, 750, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 735, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 720, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 705, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 735, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchNum ?? "", 90, 720, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchEmail ?? "", 90, 705, 0);


                // Invoice detail labels are set in two columns between the rules at 680 and 615:
                // invoice facts on the left half at x 23 and 180, transport facts on the right
                // half at x 307.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 665, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No. : ", 180, 665, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 650, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 635, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 620, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 620, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 665, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 650, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 635, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 620, 0);

                // These are the bill-to party's contact and state labels. The ship-to labels for
                // mobile and GSTIN are added later, depending on whether the sale is to a cash
                // customer.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 540, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 527, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 515, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 515, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 515, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 515, 0);



                // Reverse charge is always printed as the fixed text No, and PO No. takes the
                // voucher's Other4 value.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 665, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.Other4 ?? "", 245, 665, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber ?? "", 107, 650, 0);
                // Utility.ToDate converts the stored voucher date. The format prints a two-digit
                // day, the abbreviated month name and a four-digit year, with the month name taken
                // from the current thread culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 635, 0);
                // This line prints the branch's state and GST code. That same branch code is
                // compared with the buyer's code in the tax summary to choose IGST or CGST and
                // SGST.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BranchState, 107, 620, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BranchGSTCode, 245, 620, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().TransporterName ?? "", 430, 665, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportVehicleNumber ?? "", 430, 650, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportDocNumber ?? "", 430, 635, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.EwayBill ?? "", 430, 620, 0);

                // The bill-to block sits under the Billed to heading, in the left half of the page
                // between the rules at 600 and 510.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BillTo ?? "", 23, 590, 0);
                // The first address line goes through the column-text helper instead of a single
                // DrawText call. Its box is bounded on the right by the divider at x 304, so a
                // long line can wrap. A null address falls back to the text ", ".
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Master.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10))), 23, 570, 304, 590, 10, 4);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BAddress2 ?? "", 23, 560, 0);
                // City and pincode are joined directly, so a missing value leaves one side of the
                // " - " separator empty instead of being skipped.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BCity + " - " + Master.voucher.FirstOrDefault().BPincode, 23, 550, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BMobile ?? "", 75, 540, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BGSTIN ?? "", 75, 527, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BState ?? "", 75, 515, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BGSTCode ?? "", 260, 515, 0);

                // A non-blank cash customer name switches the ship-to half to the walk-in
                // customer's name, address and mobile from the Vouchers row, with no GSTIN label
                // or value. Otherwise the registered ship-to party from the first line row is
                // printed.
                if (!string.IsNullOrWhiteSpace(Voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 540, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 308, 590, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10))), 308, 570, 575, 590, 10, 4);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 308, 560, 0);
                    // Unlike the other cash-customer fields, the city is read from the first line
                    // row, not from the Vouchers row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().CashCity ?? "", 308, 550, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 360, 540, 0);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 540, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 527, 0);

                    // The registered ship-to details mirror the bill-to block, offset to x 308 for
                    // text and x 360 for the mobile and GSTIN values.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().ShipTo ?? "", 308, 590, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Master.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10))), 308, 570, 575, 590, 10, 4);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SAddress2 ?? "", 308, 560, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SCity + " - " + Master.voucher.FirstOrDefault().SPincode, 308, 550, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SMobile ?? "", 360, 540, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SGSTIN ?? "", 360, 527, 0);
                }

                // Ship-to state and state code are drawn after both branches, so a cash sale still
                // shows the state fields from the line row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SState ?? "", 360, 515, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SGSTCode ?? "", 500, 515, 0);

                // The two section headings sit in the 15-point band between the rules at 615 and
                // 600, one over each half of the page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Billed to", 150, 605, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Shipped to", 430, 605, 0);

                // The item table headings sit between the rules at 510 and 490. The vertical rules
                // at 55, 304, 370, 420, 470 and 520 separate the columns.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 495, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 495, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 495, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 395, 495, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 495, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 495, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 495, 0);

                // y is the baseline of the next item row. Starting at 480 places the first row 10
                // points below the heading rule at 490.
                int y = 480;

                // i is the printed serial number and counts rows in print order. The Serial field
                // only decides that order and is never printed.
                int i = 1;
                // Lines are printed sorted by Serial, and each one takes at least one 10-point
                // row.
                foreach (var sl in Master.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, i.ToString(), 40, y, 0);
                    // The item name starts at x 58, just right of the serial-column rule at 55.
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, sl.ItemName, 58, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, sl.HSNCode ?? "", 320, y, 0);
                    // Lines with MetaIsService equal to 1 are printed without unit, quantity and
                    // rate; only HSN code and taxable value appear. The same flag keeps them out
                    // of the quantity total below.
                    if (sl.MetaIsService != 1)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, sl.Variant ?? "", 395, y, 0);
                        // Round(2) here is the quantity type's own extension, whose midpoint rule
                        // is not set in this method. Rate and amounts, by contrast, round halves
                        // away from zero explicitly.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, sl.Quantity.Round(2).ToString(), 450, y, 0);
                        // The rate is rounded to two places with halves going away from zero, so
                        // 2.345 becomes 2.35. N2 then formats it with group separators and two
                        // decimals in the current culture.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(sl.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515, y, 0);
                    }

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(sl.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y, 0);
                    // Each line moves y down 10 points, plus 10 more for each non-empty remark.
                    // For example, a line with Remark and Remark3 set but Remark2 empty uses rows
                    // at 480, 470 and 460, leaving y at 450.
                    y = y - 10;
                    // Remarks are printed in regular weight under the item name at x 58, each on
                    // its own row.
                    if (!string.IsNullOrEmpty(sl.Remark))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, sl.Remark ?? "", 58, y, 0);
                        y = y - 10;
                    }
                    if (!string.IsNullOrEmpty(sl.Remark2))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, sl.Remark2 ?? "", 58, y, 0);
                        y = y - 10;
                    }
                    if (!string.IsNullOrEmpty(sl.Remark3))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, sl.Remark3 ?? "", 58, y, 0);
                        y = y - 10;
                    }
                    i = i + 1;

                    // The page-break check runs only after a whole line and its remarks are drawn,
                    // so pages break between lines, never inside one. Once y drops below 40, the
                    // page is finished with its border and table grid, and the column rules run
                    // down to the bottom border at 25.
                    if (y < 40)
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                        // Header rules: 700 and 680 bound the IRN band, x 443 encloses the QR
                        // area, 615 and 600 frame the party headings, and 510 and 490 frame the
                        // item headings.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 700, 443, 700);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 680, 585, 680);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 443, 818, 443, 680);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 615, 585, 615);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 600, 585, 600);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 510, 585, 510);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 490, 585, 490);
                        // On a page that ends in the loop, the column rules run the full height to
                        // the bottom border, because only the final page has a summary area.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 510, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 680, 304, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 510, 370, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 510, 420, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 510, 470, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 510, 520, 25);
                        // NewPage ends the page whose grid was just drawn; every call after this,
                        // made through the same cb, lands on the fresh page.
                        doc.NewPage();

                        // Continuation pages restart the rows at 460, two rows lower than the 480
                        // used on the first page.
                        y = 460;
                        // From here to the item headings, the whole first-page header is drawn
                        // again with identical coordinates. A third copy precedes the summary
                        // page, so any header layout change must be made in all three places.
                        IsQRAvailabe = File.Exists("QR\\" + Voucher.AcknowledgementNumber + ".png") == true ? 1 : 0;
                        if (IsQRAvailabe == 1)
                        {
                            OblazoPdf.DrawImage(writer, "QR\\" + Voucher.AcknowledgementNumber + ".png", 440, 675, 150, 150);
                        }
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Master.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 686, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.Irn ?? "", 50, 686, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 275, 735, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 275, 720, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementNumber ?? "", 330, 735, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementDate ?? "", 330, 720, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 28, 3, Master.voucher.FirstOrDefault().BusinessName, 23, 790, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 765, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchState + " " + Master.voucher.FirstOrDefault().BranchPincode, 23, 750, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 735, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 720, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 705, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 735, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchNum ?? "", 90, 720, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchEmail ?? "", 90, 705, 0);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 665, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No. : ", 180, 665, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 650, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 635, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 620, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 620, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 665, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 650, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 635, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 620, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 540, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 527, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 515, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 515, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 515, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 515, 0);



                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 665, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.Other4 ?? "", 245, 665, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber ?? "", 107, 650, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 635, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BranchState, 107, 620, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BranchGSTCode, 245, 620, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().TransporterName ?? "", 430, 665, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportVehicleNumber ?? "", 430, 650, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportDocNumber ?? "", 430, 635, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.EwayBill ?? "", 430, 620, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BillTo ?? "", 23, 590, 0);

                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Master.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10))), 23, 570, 304, 590, 10, 4);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BAddress2 ?? "", 23, 560, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BCity + " - " + Master.voucher.FirstOrDefault().BPincode, 23, 550, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BMobile ?? "", 75, 540, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BGSTIN ?? "", 75, 527, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BState ?? "", 75, 515, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BGSTCode ?? "", 260, 515, 0);

                        if (!string.IsNullOrWhiteSpace(Voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 540, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 308, 590, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10))), 308, 570, 575, 590, 10, 4);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 308, 560, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().CashCity ?? "", 308, 550, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 360, 540, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 540, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 527, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().ShipTo ?? "", 308, 590, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Master.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10))), 308, 570, 575, 590, 10, 4);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SAddress2 ?? "", 308, 560, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SCity + " - " + Master.voucher.FirstOrDefault().SPincode, 308, 550, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SMobile ?? "", 360, 540, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SGSTIN ?? "", 360, 527, 0);
                        }

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SState ?? "", 360, 515, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SGSTCode ?? "", 500, 515, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Billed to", 150, 605, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Shipped to", 430, 605, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 495, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 495, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 495, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 395, 495, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 495, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 495, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 495, 0);
                    }
                }
                // The summary needs the area below the rule at 185. If item rows have reached
                // below 190, the page is closed with a full-height grid, and a fresh page with
                // only the header and table headings takes the summary. For example, 30 single-row
                // lines on the first page leave y at 480 − 300 = 180, which triggers this.
                if (y < 190)
                {
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 700, 443, 700);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 680, 585, 680);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 443, 818, 443, 680);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 615, 585, 615);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 600, 585, 600);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 510, 585, 510);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 490, 585, 490);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 510, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 680, 304, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 510, 370, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 510, 420, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 510, 470, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 510, 520, 25);
                    doc.NewPage();

                    // This is the same header block as on the first page and on continuation
                    // pages; keep the three copies in step.
                    IsQRAvailabe = File.Exists("QR\\" + Voucher.AcknowledgementNumber + ".png") == true ? 1 : 0;
                    if (IsQRAvailabe == 1)
                    {
                        OblazoPdf.DrawImage(writer, "QR\\" + Voucher.AcknowledgementNumber + ".png", 440, 675, 150, 150);
                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Master.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 686, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.Irn ?? "", 50, 686, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 275, 735, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 275, 720, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementNumber ?? "", 330, 735, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementDate ?? "", 330, 720, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 28, 3, Master.voucher.FirstOrDefault().BusinessName, 23, 790, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 765, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchState + " " + Master.voucher.FirstOrDefault().BranchPincode, 23, 750, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 735, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 720, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 705, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 735, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchNum ?? "", 90, 720, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Master.voucher.FirstOrDefault().BranchEmail ?? "", 90, 705, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 665, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No. : ", 180, 665, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 650, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 635, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 620, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 620, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 665, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 650, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 635, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 620, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 540, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 527, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 515, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 515, 0);



                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 665, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.Other4 ?? "", 245, 665, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber ?? "", 107, 650, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 635, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BranchState, 107, 620, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BranchGSTCode, 245, 620, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().TransporterName ?? "", 430, 665, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportVehicleNumber ?? "", 430, 650, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportDocNumber ?? "", 430, 635, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.EwayBill ?? "", 430, 620, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BillTo ?? "", 23, 590, 0);

                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Master.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10))), 23, 570, 304, 590, 10, 4);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BAddress2 ?? "", 23, 560, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BCity + " - " + Master.voucher.FirstOrDefault().BPincode, 23, 550, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BMobile ?? "", 75, 540, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BGSTIN ?? "", 75, 527, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BState ?? "", 75, 515, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().BGSTCode ?? "", 260, 515, 0);

                    if (!string.IsNullOrWhiteSpace(Voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 540, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 308, 590, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10))), 308, 570, 575, 590, 10, 4);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 308, 560, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().CashCity ?? "", 308, 550, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 360, 540, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 540, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 527, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().ShipTo ?? "", 308, 590, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Master.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10))), 308, 570, 575, 590, 10, 4);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SAddress2 ?? "", 308, 560, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SCity + " - " + Master.voucher.FirstOrDefault().SPincode, 308, 550, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SMobile ?? "", 360, 540, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SGSTIN ?? "", 360, 527, 0);
                    }

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SState ?? "", 360, 515, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().SGSTCode ?? "", 500, 515, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Billed to", 150, 605, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Shipped to", 430, 605, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 495, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 495, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 495, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 395, 495, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 495, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 495, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 495, 0);
                }

                // The final page's grid has the border, the header rules, and item columns that
                // stop at 185, where the summary begins. Below that, the rules at 170, 135 and 91
                // mark out the totals row, the amount in words, the bank details and the terms.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 700, 443, 700);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 680, 585, 680);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 443, 818, 443, 680);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 615, 585, 615);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 600, 585, 600);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 510, 585, 510);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 490, 585, 490);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 185, 585, 185);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 170, 585, 170);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 135, 370, 135);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 510, 55, 185);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 680, 304, 185);
                // The vertical rule at 370 runs down to 91, splitting the left text blocks from
                // the tax summary on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 510, 370, 91);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 510, 420, 170);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 510, 470, 170);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 510, 520, 170);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 91, 585, 91);

                // Total quantity counts goods lines only, matching the blank quantity cells of
                // service lines. It sits between the rules at 185 and 170, under the Qty column.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Master.voucher.Where(o => o.MetaIsService != 1).Sum(o => o.Quantity).Round(2).ToString(), 450, 174, 0);

                // The taxable value total covers all lines, goods and services alike, and is
                // repeated as the first row of the tax summary.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Master.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 174, 0);


                // y1 runs down the tax summary in 10-point rows from 160, so each BGST or AGST
                // entry pushes every later row lower. With both lists empty on an intra-state
                // invoice, the rows fall at 160, 150, 140, 130, 120 and 110 for taxable, CGST,
                // SGST, TCS, round off and total, just above the rule at 91.
                int y1 = 160;
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, y1, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Master.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y1, 0);
                y1 = y1 - 10;
                // BGST entries are printed by name and amount between the taxable amount and the
                // GST rows. Their amounts are displayed only and are not added into totalAmount.
                foreach (var cs in Master.BGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, cs.Name, 375, y1, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(cs.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y1, 0);
                    y1 = y1 - 10;
                }
                decimal totalAmount = 0;

                // Comparing the buyer's GST code with the branch's chooses one IGST row or
                // separate CGST and SGST rows. The values are compared as they are, so two null
                // codes count as equal and select the CGST and SGST layout.
                if (Master.voucher.FirstOrDefault().BGSTCode != Master.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // The inter-state total adds taxable value, IGST, TCS and both rebate amounts,
                    // each summed over every line. CAmt and SAmt do not enter this branch.
                    totalAmount = Master.voucher.Sum(o => o.Rebate2Amount)
                        + Master.voucher.Sum(o => o.Rebate1Amount)
                        + Master.voucher.Sum(o => o.IAmt)
                        + Master.voucher.Sum(o => o.TAmt)
                        + Master.voucher.Sum(o => o.TaxableAmount);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, y1, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Master.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y1, 0);
                    y1 = y1 - 10;
                }
                else
                {
                    // The intra-state total adds the same parts as the inter-state total, with
                    // CGST plus SGST in place of IGST.
                    totalAmount = Master.voucher.Sum(o => o.Rebate2Amount)
                        + Master.voucher.Sum(o => o.SAmt)
                        + Master.voucher.Sum(o => o.CAmt)
                        + Master.voucher.Sum(o => o.TAmt)
                        + Master.voucher.Sum(o => o.TaxableAmount)
                        + Master.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, y1, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Master.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y1, 0);

                    // SGST is drawn 10 points below CGST, and y1 then drops by 20 to account for
                    // both rows.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, y1 - 10, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Master.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y1 - 10, 0);

                    y1 = y1 - 20;
                }

                // AGST entries follow the GST rows. Like BGST, they are displayed only and do not
                // feed totalAmount.
                foreach (var cs in Master.AGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, cs.Name, 375, y1, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(cs.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y1, 0);
                    y1 = y1 - 10;
                }
                // TCS is the summed TAmt of all lines, which is already included in totalAmount.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, y1, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Master.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y1, 0);

                // totAmountRounded rounds to a whole number and totAmount to two places, both with
                // halves away from zero; roundOff is their difference. For 1234.567 this gives
                // 1235 − 1234.57 = 0.43; for 1234.495 it gives 1234 − 1234.50 = −0.50.
                decimal totAmountRounded = Math.Round(totalAmount, MidpointRounding.AwayFromZero);
                decimal totAmount = Math.Round(totalAmount, 2, MidpointRounding.AwayFromZero);
                decimal roundOff = totAmountRounded - totAmount;

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, y1 - 10, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(roundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y1 - 10, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, y1 - 20, 0);
                // The printed total is the stored Voucher.Amount, not totalAmount or
                // totAmountRounded from above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y1 - 20, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 170, 0);

                // The amount in words comes from ConvertAmount applied to Voucher.Amount, the same
                // value as the printed total, prefixed with "Rs. ". It is laid out as column text
                // between x 30 and 365, above the rule at 135.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("Rs. "+ConvertAmount(Voucher.Amount), FontFactory.GetFont("Helvetica", 10))), 30, 145, 365, 165, 10, 4);

                // Bank details are printed from the first line row's Bank1 fields, with labels at
                // x 30 and values at x 150, between the rules at 135 and 91.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 125, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 115, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 105, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 30, 95, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().Bank1Name ?? "", 150, 115, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 105, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Master.voucher.FirstOrDefault().Bank1IFSC ?? "", 150, 95, 0);

                // The certification, the "For" line with the seller's business name and the
                // signatory caption sit at the right, below the rule at 91, leaving signature
                // space between y 70 and 35.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 80, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + (Master.voucher.FirstOrDefault().BusinessName), 580, 70, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 81, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 28, 68, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 58, 0);
                // The jurisdiction clause is built from the branch city on the first line row, so
                // a null city leaves a gap in the sentence.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. All disputes subject to " + Master.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 48, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Interest will be changed @ 18% p.a. if payment is not made at the time of Due Date.", 28, 38, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "5. Any Debit Note not acceptable without our confirmation.", 28, 28, 0);

                // A fixed bold footer line is drawn at y 15, below the bottom border at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15, 0);

                // PdfWriter closes its output stream when the document closes unless CloseStream
                // is false. Setting it before doc.Close keeps workStream usable for the copy that
                // follows.
                writer.CloseStream = false;
                doc.Close();
                // ToArray copies the finished PDF bytes out of the memory stream, and that array
                // is what the caller receives.
                byte[] byteInfo = workStream.ToArray();

                return byteInfo;
            }
        }
    }
}
