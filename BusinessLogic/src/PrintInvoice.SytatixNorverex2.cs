/*
 * Builds a GST tax-invoice PDF for one voucher and returns it as a byte array. One connection
 * serves two reads: the `Vouchers` row for the id, and the detail rows from `GetVoucher`.
 * Everything is then drawn at fixed page coordinates through the writer's direct content: the
 * frame and rules, seller block, IRN and acknowledgement block, billed-to and shipped-to parties,
 * item rows, tax summary, bank details and declarations. Most header text comes from the first
 * detail row. Items run ten to a page, and the totals and footer land on whichever page is current
 * after the last item.
 */
using System;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp;
using Dapper;
using System.Data;
using System.Net.Http;
using BusinessLogic.Models;
using iTextSharp.text.html.simpleparser;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF. `Request` is used only to obtain the connection string, and
        /// `CopyName` is printed at the top right of the first page.
        /// </summary>
        public static byte[] SytatixNorverex2(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when this block ends, after the PDF bytes have been
            // taken, so both queries run on it first.
            using (IDbConnection db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The id is passed as a Dapper parameter, not spliced into the SQL.
                // `FirstOrDefault` yields null when no row matches, and later lines read
                // `Voucher`'s members directly, so the id must match an existing voucher.
                var Voucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // The result's `voucher` list holds one row per item. Each row also carries
                // branch, party, bank and dispatch fields, which the code reads from the first
                // row, so the list must hold at least one row.
                var VoucherDetails = GetVoucher(id, db);
                var culture = new System.Globalization.CultureInfo("hi-IN");

                // Margins affect only flowing content. Everything here is drawn through
                // `DirectContent` at absolute positions, where the origin is the bottom-left
                // corner and y grows upward on an A4 page of 595 by 842 points.
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);

                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                // The writer must be bound to the document and stream before `Open`, or nothing
                // would be written to `memoryStream`.
                var write = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                PdfContentByte cb = write.DirectContent;

                #region Upper Part
               

                // The relative path resolves against the process's current directory. When no
                // image file exists for the acknowledgement number, the QR area is left blank
                // rather than failing.
                if (System.IO.File.Exists("QR\\" + Voucher.AcknowledgementNumber + ".png"))
                {
                    OblazoPdf.DrawImage(write, "QR\\" + Voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                }
                
                #region Box
                // The outer frame runs from x 20 to 585 and y 25 to 808. The rules after it split
                // the page into the header, IRN, invoice details, party, item and summary bands.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 808, 585, 808); //top
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 808, 20, 25); //left
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25); //bottom
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 808, 585, 25); //right
                // Separates the seller and QR band above from the IRN and acknowledgement lines
                // drawn at y 655 and 640.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                // Rules at 575 and 560 bound the strip holding the "Details of Receiver" and
                // "Details of Consignee" headings drawn at y 565.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                // Rules at 470 and 440 frame the item column headings drawn at y 453. The 235 rule
                // below closes the item area just under the lowest row position of 250.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 470, 585, 470);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 440, 585, 440);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 235, 585, 235);
                // The summary band is split unevenly: the left half is ruled at 190 under the
                // dispatch text, while the right half is ruled at 210 under the quantity and
                // amount totals printed at 220.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 190, 370, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 210, 585, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 145, 585, 145);
                
                // These vertical rules separate S.No. from Description, billed-to from shipped-to,
                // and the HSN column from the amount columns. They stop at different heights to
                // match the bands they divide.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 470, 55, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 470, 370, 145);
                
                // Column dividers at x 420, 470 and 520 bound the UOM, Qty, Rate and Amount
                // columns. Their values are drawn with their right edge near each divider, e.g.
                // Qty at 462 and Rate at 515.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 470, 420, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 470, 470, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 470, 520, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 775, 470, 775, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 90, 585, 90);
                #endregion

                // A null series prints as an empty string rather than failing inside the drawing
                // helper.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, VoucherDetails.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 820, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 1, "(Under Section 31 of CGST Act, 2017 R/W R-1 of TIR, 2017)", 305, 811, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, CopyName, 585, 811, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.Irn ?? "", 50, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementNumber ?? "", 70, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementDate ?? "", 370, 640, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, "SYTATIX NORVEREX", 23, 790, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "(A UNIT OF NORDEMEX STEEL ROLLING MILLS PVT. LTD.)", 23, 775, 0);
                // The two branch address lines are joined with no separator, and only the city
                // gets a leading space.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherDetails.voucher.FirstOrDefault().BranchAdd1 + VoucherDetails.voucher.FirstOrDefault().BranchAdd2 + " " + VoucherDetails.voucher.FirstOrDefault().BranchCity, 23, 760, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherDetails.voucher.FirstOrDefault().BranchState + " " + VoucherDetails.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 700, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "CIN : ", 23, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 23, 670, 0);
                // Values start at x 90 so they sit to the right of the labels drawn at x 23 on the
                // same baselines.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherDetails.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherDetails.voucher.FirstOrDefault().BranchNum ?? "", 90, 715, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherDetails.voucher.FirstOrDefault().BranchEmail ?? "", 90, 700, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherDetails.voucher.FirstOrDefault().BusinessCIN ?? "", 90, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherDetails.voucher.FirstOrDefault().BusinessPAN ?? "", 90, 670, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Freight : ", 307, 595, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 475, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 475, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 475, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 475, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber ?? "", 107, 610, 0);
                // The month abbreviation follows the current thread culture, because no culture is
                // passed. For example, the fifth of March prints as 05-Mar followed by the
                // four-digit year under an English culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportVehicleNumber ?? "", 400, 610, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportFreightType ?? "", 400, 595, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.EwayBill ?? "", 400, 580, 0);

                // Party fields use a `B` prefix for the billed-to side and an `S` prefix for the
                // shipped-to side. The two sides are laid out identically, offset from x 23 to x
                // 308.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new Chunk(VoucherDetails.voucher.FirstOrDefault().BAddress1 ?? ", ", iTextSharp.text.FontFactory.GetFont("Helvetica", 10, 0))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                // String concatenation turns a null city or pincode into an empty string. A
                // missing city with pincode "X" prints as " - X".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().BCity + " - " + VoucherDetails.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().BMobile ?? "", 75, 500, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new Chunk(VoucherDetails.voucher.FirstOrDefault().SAddress1 ?? ", ", iTextSharp.text.FontFactory.GetFont("Helvetica", 10, 0))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().SCity + " - " + VoucherDetails.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().SMobile ?? "", 360, 500, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);
                /*Lower Start */

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code ", 318, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 385, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 435, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 495, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 453, 0);

                int rowY = 430;
                int i = 1;
                // Item rows start at y=430 and step down 20 points each. Rows 1 to 10 land between
                // 430 and 250, above the 235 rule. After every 10 rows a new page is started and
                // rows continue from y=430 on it.
                foreach (VoucherPrint t in VoucherDetails.voucher)
                {
                    // The check runs before each row is drawn, so a new page starts only when
                    // another item actually follows. A voucher with exactly ten items stays on one
                    // page. Later pages receive only item rows plus, on the last one, the totals
                    // and footer.
                    if (rowY < 250)
                    {
                        doc.NewPage();
                        rowY = 430;
                    }
                    // The serial number keeps counting across pages, so the first row on page two
                    // shows 11.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, i.ToString(), 40, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, t.ItemName, 58, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, t.HSNCode ?? "", 340, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, t.Variant ?? "", 390, rowY, 0);
                    // Quantities are rounded explicitly to three places with midpoint away from
                    // zero before `N3` formatting. For example, 1234.5 prints as "1,234.500" under
                    // a culture that uses a comma for grouping.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(t.Quantity, 3, MidpointRounding.AwayFromZero).ToString("N3"), 462, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(t.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(t.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, rowY, 0);
                    rowY = rowY - 20;
                    i++;
                }

                // Totals are summed over every detail row, not just those on the current page.
                // They are drawn at y 220, in the band between the 235 and 210 rules.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VoucherDetails.voucher.Sum(o => o.Quantity), 3, MidpointRounding.AwayFromZero).ToString("N3"), 462, 220, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VoucherDetails.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 220, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 200, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VoucherDetails.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 200, 0);
                decimal RoundOffcalculate = 0;
                // When the buyer's GST state code differs from the branch's, the tax is shown as
                // IGST. When they match, it is shown as CGST plus SGST. The branch also decides
                // which tax amounts enter the round-off base.
                if (VoucherDetails.voucher.FirstOrDefault().BGSTCode != VoucherDetails.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // The interstate base is every rebate amount, IGST, TCS and taxable value.
                    // CGST and SGST are left out.
                    RoundOffcalculate = VoucherDetails.voucher.Sum(o => o.Rebate2Amount) + VoucherDetails.voucher.Sum(o => o.Rebate1Amount) + VoucherDetails.voucher.Sum(o => o.IAmt) + VoucherDetails.voucher.Sum(o => o.TAmt) + VoucherDetails.voucher.Sum(o => o.TaxableAmount);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 190, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VoucherDetails.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190, 0);
                }
                else
                {
                    // The intrastate base uses CGST and SGST in place of IGST, together with the
                    // same rebate amounts, TCS and taxable value.
                    RoundOffcalculate = VoucherDetails.voucher.Sum(o => o.Rebate2Amount) + VoucherDetails.voucher.Sum(o => o.SAmt) + VoucherDetails.voucher.Sum(o => o.CAmt) + VoucherDetails.voucher.Sum(o => o.TAmt) + VoucherDetails.voucher.Sum(o => o.TaxableAmount) + VoucherDetails.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 190, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VoucherDetails.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 180, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VoucherDetails.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 180, 0);
                }
                // TCS is printed in both cases, below the GST lines at y 170.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VoucherDetails.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 170, 0);

                // The round-off is the distance from the two-place figure to the nearest whole
                // rupee. For 1234.567 it is 1235 − 1234.57 = 0.43, and for 1234.4 it is 1234 −
                // 1234.40 = −0.40.
                var roundoff = Math.Round(RoundOffcalculate, MidpointRounding.AwayFromZero) - Math.Round(RoundOffcalculate, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(roundoff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 160, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 150, 0);
                // The total comes from the stored voucher amount, not from the round-off base
                // above, so the two are not reconciled in this method.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 150, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 120, 0);
                // `ConvertAmount` receives the same stored amount, so the words follow the printed
                // total.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(Voucher.Amount), 30, 110, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 30, 225, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Supply :", 30, 195, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 180, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch & IFSC : ", 30, 150, 0);
                // The dispatch-from name sits beside its label at y 225. The rest of that address
                // is drawn on its own line at y 210, with null parts concatenating as empty
                // strings.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().DispatchFrom ?? "", 110, 225, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().DispatchFromAddress2 + ", " + VoucherDetails.voucher.FirstOrDefault().DispatchFromCity + "-" + VoucherDetails.voucher.FirstOrDefault().DispatchFromPincode, 30, 210, 0);
                // The date of supply is the voucher date, in the same format as the invoice date
                // above.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 140, 195, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().Bank1Name ?? "", 150, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, VoucherDetails.voucher.FirstOrDefault().Bank1Branch + " " + VoucherDetails.voucher.FirstOrDefault().Bank1IFSC, 150, 150, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 2, "(A UNIT OF NORDEMEX STEEL ROLLING MILLS PVT. LTD.)", 580, 70, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For SYTATIX NORVEREX", 580, 80, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Note:Payment be made by Account Payee cheque / RTGS in favour of Company ", 28, 78, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Certified that the particulars given above are true and correct and the amount indicated", 28, 70, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "represents price actually charged and that there is no flow of additional consideration", 28, 62, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "directly from the buyer.", 28, 54, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "OR", 380, 54, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "That the particulars given above are true & correct and the amount indicated is provisional as the", 28, 46, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "consideration will be received from the selling agent after sale of the goods at his end.", 28, 38, 0);
                // `BranchCity` is not guarded with `??`, unlike most fields, so it must be
                // non-null for `ToUpper` to succeed.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Place : " + VoucherDetails.voucher.FirstOrDefault().BranchCity.ToUpper(), 28, 27, 0);

                #endregion

                // Leaves `memoryStream` open when the document closes, so the method still owns
                // the stream after `Close`.
                write.CloseStream = false;
                // Closing the document writes the remaining page content and the PDF trailer.
                // Bytes copied before this point would be an incomplete file.
                doc.Close();
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
