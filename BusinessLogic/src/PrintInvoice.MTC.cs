/*
 * Builds an A4 invoice PDF for one voucher and returns its bytes. MTC reads the Vouchers row and
 * the print rows over one SQL connection. It then draws every border, label and value at a fixed
 * coordinate on the PDF direct content, with y measured up from the bottom of the page. Item rows
 * run down the page from y 460 in steps of 12. When a page fills, the page is closed with column
 * rules and a page number, a new page is started and the full header is drawn again; this happens
 * once more if the totals block would not fit under the last row. The header drawing appears word
 * for word in three places, so any layout change there must be made in all of them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Dapper;
using System.Data.SqlClient;
using BusinessLogic.Models;
using System.Net.Http;
using RestSharp;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Drawing.Imaging;
using System.IO;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.xml;
using System.Drawing.Drawing2D;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        #region MTC

        /// <summary>
        /// Returns the finished PDF as a byte array. id selects both the Vouchers row and the print
        /// rows, Request is used only to pick the connection string, and CopyName is printed at the
        /// top right of every page. id must match a Vouchers row and GetVoucher must return at
        /// least one print row, because Master and the first print row are read without checks.
        /// </summary>
        public static byte[] MTC(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when the using block ends, which is after the PDF bytes
            // have been taken, so both queries run while it is in scope.
            using (var connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper maps the columns to Voucher by name, and the @Id parameter keeps id out
                // of the SQL text. FirstOrDefault gives null when no row matches. Master later
                // supplies the number, date, transport fields, round-off and total.
                Voucher Master = connection.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // GetVoucher uses the same connection and returns the line rows in voucher.voucher
                // and the extra tax lines in BGST and AGST. The rows are printed in the order that
                // list holds them.
                PrintFormat voucher = GetVoucher(id, connection);
                // A4 is 595 by 842 points. The 15-point margins only affect flowing content, and
                // everything below is placed at absolute positions on the direct content, so the
                // margins do not move it.
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                // The writer streams the PDF into this buffer, and its contents are read out only
                // after doc.Close.
                MemoryStream memoryStream = new MemoryStream();
                // GetInstance ties the writer to doc, so doc.Open, NewPage and Close drive what is
                // written into memoryStream.
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                // The document has to be open before anything is drawn on the direct content.
                // Drawing starts on page 1.
                doc.Open();
                // cb stays the same object for the whole document; after doc.NewPage, drawing
                // through it goes to the new page.
                PdfContentByte cb = writer.DirectContent;

                // Outer border of the page: top at 818, left at 20, bottom at 25, right at 585. A
                // larger y is higher on the page.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                // Full-width dividers from top to bottom: 665 under the business block, 605 under
                // the voucher and transport block, 590 under the party captions, 500 under the
                // party details, and 470 under the item column captions.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 605, 585, 605);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 590, 585, 590);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 500, 585, 500);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 470, 585, 470);

                // The series and the copy name share baseline 824, above the top border at 818.
                // The series prints as empty when null.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, voucher.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                // The business name is the only 18-point text. The branch lines under it step down
                // 15 points at a time, from 775 to 670.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, voucher.voucher.FirstOrDefault().BusinessName, 23, 790, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760, 0);
                // State and pincode are joined with a space. String concatenation turns a null
                // part into an empty string, so this line needs no fallback.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchState + " " + voucher.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);

                // The labels at x 23 and their values at x 90 are drawn by separate calls, so
                // moving this column means changing both sets.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23, 670, 0);

                // Phone shows BranchOther1 and FSSAI shows LicenceNumber, and a null value prints
                // as empty.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchNum ?? "", 90, 715, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchOther1 ?? "", 90, 700, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().LicenceNumber ?? "", 90, 670, 0);

                // The left half of the voucher block holds the voucher labels at x 23, and the
                // right half from x 307 holds the transport labels. The vertical rule at x 304,
                // drawn when each page is closed, divides them.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 610, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 610, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 610, 0);

                // The party labels for bill-to (x 23) and ship-to (x 308) sit at 530, 517 and 505,
                // between the address lines and the divider at 500.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 530, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 517, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 505, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 505, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 530, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 517, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 505, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 505, 0);

                // Reverse charge is always printed as the fixed text No.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 655, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.FormatedNumber ?? "", 107, 640, 0);
                // The value from ToDate is formatted as a two-digit day, the month abbreviation of
                // the current culture, and a four-digit year, separated by hyphens.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 625, 0);
                // The header state and state code come from the branch fields. BranchGSTCode is
                // compared with BGSTCode later to choose between an IGST line and CGST and SGST
                // lines.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BranchState, 107, 610, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BranchGSTCode, 245, 610, 0);

                // The transporter name comes from the first print row. The vehicle, G/R and e-way
                // bill numbers come from Master.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().TransporterName ?? "", 430, 655, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.TransportVehicleNumber ?? "", 430, 640, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.TransportDocNumber ?? "", 430, 625, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.EwayBill ?? "", 430, 610, 0);

                // The bill-to name sits at 580, just under the divider at 590.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BillTo ?? "", 23, 580, 0);
                // The first address line gets a box from x 23 to 304 and y 560 to 580 instead of a
                // single baseline, which keeps it inside the bill-to half. The rule at x 304
                // closes that half on the right.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().BAddress1 ?? "" + ", " ?? "", FontFactory.GetFont(FontFactory.HELVETICA, 10, BaseColor.Black))),
                    23, 560, 304, 580, 10, Element.ALIGN_TOP);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BAddress2 ?? "", 23, 550, 0);
                // City and pincode are joined with a hyphen. If either is null, the hyphen still
                // prints with one side empty.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BCity + " - " + voucher.voucher.FirstOrDefault().BPincode, 23, 540, 0);
                // Bill-to values sit at x 75, to the right of the labels at x 23. The state code
                // value sits at 260, beside its label at 155.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BMobile2 ?? "", 75, 530, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BGSTIN ?? "", 75, 517, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BState ?? "", 75, 505, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BGSTCode ?? "", 260, 505, 0);

                // The ship-to block mirrors the bill-to block moved right: the name and address at
                // 308, the values at 360 and the state code at 500, with the wrap box ending at
                // 575.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().ShipTo ?? "", 308, 580, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().SAddress1 ?? "" + ", " ?? "", FontFactory.GetFont(FontFactory.HELVETICA, 10, BaseColor.Black))),
                    308, 560, 575, 580, 10, Element.ALIGN_TOP);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SAddress2 ?? "", 308, 550, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SCity + " - " + voucher.voucher.FirstOrDefault().SPincode, 308, 540, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SMobile2 ?? "", 360, 530, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SGSTIN ?? "", 360, 517, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SState ?? "", 360, 505, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SGSTCode ?? "", 500, 505, 0);

                // Both captions sit at 595, inside the 15-point band between the dividers at 605
                // and 590.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 595, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 595, 0);

                // Column captions at 483 sit between the dividers at 500 and 470. Their x
                // positions match the row values below and the vertical rules drawn when each page
                // is closed, so moving a column touches all three.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 483, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 483, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 483, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 483, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 483, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 483, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 483, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 483, 0);

                // Heights is the baseline of the next item row. The value 460 places the first row
                // just under the 470 divider.
                int Heights = 460;
                // Sno keeps counting across pages and is not reset at a page break.
                int Sno = 1;
                // Page is the number printed at the bottom of the page being drawn.
                int Page = 1;

                foreach (var data in voucher.voucher)
                {
                    // Each value is drawn at the column x used by the caption row and at the same
                    // baseline Heights.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Sno.ToString(), 40, Heights, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.ItemName, 58, Heights, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, data.HSNCode ?? "", 276, Heights, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.Variant ?? "", 320, Heights, 0);
                    // Quantity goes through Round(0) and shows no decimals. Weight, Rate and
                    // Amount are rounded to two places with midpoints away from zero, so 0.125
                    // becomes 0.13 and not the to-even 0.12, and are then formatted by
                    // IndianCurrency.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.Quantity.Round(0).ToString(), 390, Heights, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Math.Round(data.Weight, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 450, Heights, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(data.Rate, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 515, Heights, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(data.Amount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, Heights, 0);

                    // Rows are 12 points apart.
                    Heights = Heights - 12;


                    // The page-break check runs after the row is drawn. Heights after the nth row
                    // on a page is 460 - 12n, which first reaches 30 or less at n = 36 (value 28).
                    // A full page therefore holds 36 rows, the last at baseline 40, just above the
                    // bottom border at 25.
                    if (Heights <= 30)
                    {
                        // Once a page is full, the column rules run from the 500 divider to the
                        // bottom border. The rule at x 304 starts at 665, so it also splits the
                        // voucher and transport halves and the bill-to and ship-to halves.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 500, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 500, 247, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 665, 304, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 500, 370, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 500, 420, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 500, 470, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 500, 520, 25);

                        // Page number of the page being closed, at baseline 18 below the border.
                        // Page then moves on to number the next page.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + Page.ToString(), 580, 18, 0);
                        Page = Page + 1;



                        // NewPage closes the current page. From here on, drawing on cb lands on
                        // the new page.
                        doc.NewPage();

                        // Rows on the continuation page start again at 460, under a full copy of
                        // the header drawn next.
                        Heights = 460;
                        // This block repeats the first-page header exactly: border, dividers,
                        // business and branch block, voucher and transport block, party blocks and
                        // column captions.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 605, 585, 605);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 590, 585, 590);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 500, 585, 500);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 470, 585, 470);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, voucher.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, voucher.voucher.FirstOrDefault().BusinessName, 23, 790, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchState + " " + voucher.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23, 670, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchNum ?? "", 90, 715, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchOther1 ?? "", 90, 700, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().LicenceNumber ?? "", 90, 670, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 655, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 610, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 610, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 655, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 610, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 530, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 517, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 505, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 530, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 517, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 505, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 655, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.FormatedNumber ?? "", 107, 640, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 625, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BranchState, 107, 610, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BranchGSTCode, 245, 610, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().TransporterName ?? "", 430, 655, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.TransportVehicleNumber ?? "", 430, 640, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.TransportDocNumber ?? "", 430, 625, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.EwayBill ?? "", 430, 610, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BillTo ?? "", 23, 580, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().BAddress1 ?? "" + ", " ?? "", FontFactory.GetFont(FontFactory.HELVETICA, 10, BaseColor.Black))),
                        23, 560, 304, 580, 10, Element.ALIGN_TOP);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BAddress2 ?? "", 23, 550, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BCity + " - " + voucher.voucher.FirstOrDefault().BPincode, 23, 540, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BMobile2 ?? "", 75, 530, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BGSTIN ?? "", 75, 517, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BState ?? "", 75, 505, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BGSTCode ?? "", 260, 505, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().ShipTo ?? "", 308, 580, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().SAddress1 ?? "" + ", " ?? "", FontFactory.GetFont(FontFactory.HELVETICA, 10, BaseColor.Black))),
                        308, 560, 575, 580, 10, Element.ALIGN_TOP);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SAddress2 ?? "", 308, 550, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SCity + " - " + voucher.voucher.FirstOrDefault().SPincode, 308, 540, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SMobile2 ?? "", 360, 530, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SGSTIN ?? "", 360, 517, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SState ?? "", 360, 505, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SGSTCode ?? "", 500, 505, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 595, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 595, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 483, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 483, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 483, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 483, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 483, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 483, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 483, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 483, 0);
                    }
                    // Sno is raised after the page check, so a row moved to a new page still gets
                    // the next number.
                    Sno = Sno + 1;
                }

                // The totals block needs the area from about y 225 down, raised by 10 for each
                // extra tax line. If the rows have already gone below 220 plus that lift, the
                // totals move to a fresh page that has the header but no item rows. Items with
                // Heights at or above that mark share the page with the totals.
                if (Heights < 220 + 10 * (voucher.BGST.Count() + voucher.AGST.Count()))
                {
                    // The page holding the last rows is closed with full-height column rules, the
                    // same way as a page that rows filled.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 500, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 500, 247, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 665, 304, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 500, 370, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 500, 420, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 500, 470, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 500, 520, 25);

                    // The current page is numbered before Page goes up, and the totals page gets
                    // the next number from the final page-number draw.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + Page.ToString(), 580, 18, 0);
                    Page = Page + 1;
                    doc.NewPage();

                    // Header for the totals page, identical to the first page. No item rows are
                    // drawn here, so the item area stays empty down to the totals divider.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 605, 585, 605);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 590, 585, 590);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 500, 585, 500);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 470, 585, 470);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, voucher.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, voucher.voucher.FirstOrDefault().BusinessName, 23, 790, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchState + " " + voucher.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23, 670, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchNum ?? "", 90, 715, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchOther1 ?? "", 90, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().LicenceNumber ?? "", 90, 670, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 610, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 610, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 610, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 530, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 517, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 505, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 505, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 530, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 517, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 505, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 505, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 655, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.FormatedNumber ?? "", 107, 640, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 625, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BranchState, 107, 610, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BranchGSTCode, 245, 610, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().TransporterName ?? "", 430, 655, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.TransportVehicleNumber ?? "", 430, 640, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.TransportDocNumber ?? "", 430, 625, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.EwayBill ?? "", 430, 610, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BillTo ?? "", 23, 580, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().BAddress1 ?? "" + ", " ?? "", FontFactory.GetFont(FontFactory.HELVETICA, 10, BaseColor.Black))),
                        23, 560, 304, 580, 10, Element.ALIGN_TOP);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BAddress2 ?? "", 23, 550, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BCity + " - " + voucher.voucher.FirstOrDefault().BPincode, 23, 540, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BMobile2 ?? "", 75, 530, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BGSTIN ?? "", 75, 517, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BState ?? "", 75, 505, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BGSTCode ?? "", 260, 505, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().ShipTo ?? "", 308, 580, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().SAddress1 ?? "" + ", " ?? "", FontFactory.GetFont(FontFactory.HELVETICA, 10, BaseColor.Black))),
                        308, 560, 575, 580, 10, Element.ALIGN_TOP);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SAddress2 ?? "", 308, 550, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SCity + " - " + voucher.voucher.FirstOrDefault().SPincode, 308, 540, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SMobile2 ?? "", 360, 530, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SGSTIN ?? "", 360, 517, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SState ?? "", 360, 505, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SGSTCode ?? "", 500, 505, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 595, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 595, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 483, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 483, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 483, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 483, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 483, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 483, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 483, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 483, 0);
                }
                // Page number for the last page. It is drawn once here whether or not a totals
                // page was added.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + Page.ToString(), 580, 18, 0);
                // BGST lines are added before AGST lines, which sets their top-to-bottom order in
                // the totals block.
                List<VoucherPrintFooter> AllTaxes = new List<VoucherPrintFooter>();
                AllTaxes.AddRange(voucher.BGST);
                AllTaxes.AddRange(voucher.AGST);

                // totalsLift lifts the totals block by 10 points for each extra tax line. With 2 lines,
                // totalsLift is 20, so the totals divider sits at 245 instead of 225.
                int totalsLift = 0;
                // totalsLift replaces its starting 0 with the lift for the combined count of extra
                // tax lines.
                totalsLift = 10 * AllTaxes.Count();
                // Column rules on the last page stop at the totals divider (225 + totalsLift) or at the
                // amount summary line (200 + totalsLift). The rule at x 370 runs to 135 so that it
                // splits the summary from the bank block.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 500, 55, 225 + totalsLift);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 500, 247, 225 + totalsLift);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 665, 304, 225 + totalsLift);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 500, 370, 135);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 500, 420, 200 + totalsLift);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 500, 470, 200 + totalsLift);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 500, 520, 200 + totalsLift);

                // The line at 225 + totalsLift sits above the totals row and spans the full width. The
                // line at 200 + totalsLift is under the totals and covers only the amount side. The
                // lines at 135 and 105 enclose the amount-in-words strip.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 225 + totalsLift, 585, 225 + totalsLift);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 200 + totalsLift, 585, 200 + totalsLift);
                // The short divider at 180 spans only the left side, under Date of Supply at 185
                // and above Bank Details at 170.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 180, 370, 180);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 135, 585, 135);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 105, 585, 105);



                // The totals row sits at 210 + totalsLift, between the dividers at 225 +
                // totalsLift and 200 + totalsLift. Values are summed over all rows before
                // rounding, so two rows of 0.125 show 0.13 each but their total prints as 0.25,
                // not 0.26.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, voucher.voucher.Sum(o => o.Quantity).Round(0).ToString(), 410, 210 + totalsLift, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Math.Round(voucher.voucher.Sum(o => o.Weight), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 450, 210 + totalsLift, 0);
                // This amount total comes from the rows, while Total Amount further down comes
                // from Master.Amount.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 210 + totalsLift, 0);

                // Each extra tax line is printed 10 points below the previous one. It starts at
                // 190 + totalsLift, and totalsLift falls to 0 after the last line, so the final line lands at
                // 200 and the Taxable Amount line fits at 190.
                foreach (var item in AllTaxes)
                {
                    // With two tax lines totalsLift starts at 20, so the first line prints at 210
                    // and the second at 200, under the totals row at 230. item.Amount is printed
                    // as stored, without the two-place rounding used for the other amounts.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, item.Name, 375, 190 + totalsLift, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, item.Amount.IndianCurrency(), 580, 190 + totalsLift, 0);
                    totalsLift = totalsLift - 10;
                }

                // Taxable Amount at 190 and the tax lines from 180 down are fixed.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 190, 0);
                // Taxable Amount is the sum of TaxableAmount over all rows, rounded to two places.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 190, 0);

                decimal Nleft = 0;

                // BGSTCode is the bill-to state code and BranchGSTCode is the branch state code,
                // and both are printed under State Code above. If they differ, a single IGST line
                // prints at 180. If they are equal, CGST prints at 180 and SGST at 170.
                if (voucher.voucher.FirstOrDefault().BGSTCode != voucher.voucher.FirstOrDefault().BranchGSTCode)
                {
                    Nleft = voucher.voucher.Sum(o => o.Rebate2Amount) + voucher.voucher.Sum(o => o.Rebate1Amount) + voucher.voucher.Sum(o => o.IAmt) + voucher.voucher.Sum(o => o.TAmt) + voucher.voucher.Sum(o => o.TaxableAmount);
                    // IGST is the rounded sum of IAmt over all rows, and the 170 line stays empty
                    // in this branch.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 180, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 180, 0);
                }
                else
                {
                    Nleft = voucher.voucher.Sum(o => o.Rebate2Amount) + voucher.voucher.Sum(o => o.SAmt) + voucher.voucher.Sum(o => o.CAmt) + voucher.voucher.Sum(o => o.TAmt) + voucher.voucher.Sum(o => o.TaxableAmount) + voucher.voucher.Sum(o => o.Rebate1Amount);
                    // CGST comes from CAmt and SGST from SAmt, each summed over all rows and
                    // rounded to two places.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 180, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 180, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 170, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 170, 0);
                }

                // TCS always prints at 160, taken from the summed TAmt, even when that sum is
                // zero.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 160, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 150, 0);
                // Round Off and Total Amount come from Master rather than the rows, so they show
                // the values stored on the voucher.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Master.RoundOff, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 150, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 140, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Master.Amount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 140, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 125, 0);
                // ConvertAmount gets Master.Amount, the same value printed as Total Amount, so the
                // words and the figure come from one source.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(Master.Amount), 30, 115, 0);

                // The left side of the summary block has its labels at x 30, below the totals
                // divider and above the amount-in-words strip at 135, and left of the rule at x
                // 370.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 30, 215, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Supply :", 30, 185, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 150, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 30, 140, 0);

                // Dispatch values start at x 110, after the Dispatch From label. The second
                // dispatch line below starts back at x 30 because it has no label.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().DispatchFrom ?? "", 110, 215, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().DispatchFromAddress2 + ", " +
                    voucher.voucher.FirstOrDefault().DispatchFromCity + "-" + voucher.voucher.FirstOrDefault().DispatchFromPincode, 30, 200, 0);
                // Date of Supply repeats the voucher date in the same format as Invoice Date.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Master.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 140, 185, 0);
                // Bank details come from the Bank1 fields of the first print row and print as
                // empty when null.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().Bank1Name ?? "", 150, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 150, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().Bank1IFSC ?? "", 150, 140, 0);

                // The footer sits below the 105 divider: terms on the left, and the certification
                // line and signatory on the right, down to the bottom border at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Terms and Condition:", 35, 90, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 95, 0);
                // The For line repeats BusinessName from the first print row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + voucher.voucher.FirstOrDefault().BusinessName, 580, 85, 0);

                // The signature image uses a relative path with a Windows separator. It is placed
                // in the gap between the For line at 85 and Authorised Signatory at 35.
                OblazoPdf.DrawImage(writer, "Icons\\stc.png", 480, 45, 85, 35);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);
                // This text sits at baseline 15, below the bottom border, and appears on the last
                // page only.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15, 0);

                // The jurisdiction city is BranchCity from the first print row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to " + voucher.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 70, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 55, 0);

                // CloseStream false tells the writer not to close memoryStream when doc.Close
                // finishes the PDF.
                writer.CloseStream = false;
                // doc.Close writes the last page and the end of the PDF file, so the bytes are
                // complete only after this call.
                doc.Close();
                // ToArray copies the written bytes into a new array of the exact length, which the
                // caller receives.
                return memoryStream.ToArray();
            }
        }

        #endregion



    }
}
