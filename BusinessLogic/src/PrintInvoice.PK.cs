/*
 * Builds a GST invoice for one voucher id as PDF bytes, drawing every rule, label and value at
 * fixed coordinates on iText's direct content layer. The voucher header row is read with Dapper,
 * and GetVoucher supplies the line rows plus two lists of footer charge entries. Seller, buyer,
 * consignee, bank and dispatch details are all read from the first line row. Items are printed 12
 * points apart starting at y 406; when they reach the bottom of the frame, the page is closed and
 * the whole header is redrawn on a new page. The footer with totals, tax lines, words, bank
 * details and terms is drawn once, on a fresh page if the charge entries would not fit below the
 * last row, and the finished document is returned as a byte array.
 */
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using BusinessLogic.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the complete PDF for voucher id. Request is used only to pick the connection
        /// string, and CopyName is printed in the top-right corner of every page. The method relies
        /// on a matching Vouchers row and on GetVoucher returning at least one line row, because
        /// fields of both are read from the first drawing call onward.
        /// </summary>
        public static Byte[] PK(string id,HttpRequestMessage Request, string CopyName)
        {
            // One connection serves both queries and is disposed when the method returns; Dapper
            // opens a closed connection for the duration of its own query.
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // IRN, acknowledgement data, voucher number and date, transport fields,
                // cash-customer name and address, round-off and grand total all come from this
                // row. FirstOrDefault yields null when no row matches the id.
                var Vouchers = cn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // The returned object's voucher collection holds one entry per printed item and
                // also carries the party and branch fields. Its BGST and AGST lists become the
                // charge entries drawn above the tax summary.
                var Print = GetVoucher(id, cn);

                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("hi-IN");

                // In iText, A4 is 595 by 842 points. The 15-point margins do not limit anything
                // below, because every item is placed at absolute coordinates measured from the
                // bottom-left corner, so y values fall as the layout moves down the page.
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                // The PDF is written into this memory stream and copied out at the end; the only
                // file reads are the two optional images.
                MemoryStream output = new MemoryStream();

                PdfWriter writer = PdfWriter.GetInstance(doc, output);

                // The document must be open before any drawing, because iText accepts content,
                // including direct content, only once the document is open.
                doc.Open();

                // cb is the page-level drawing surface. The same object stays in use across
                // doc.NewPage, and drawing calls made after a page break land on the new page; the
                // rest of the method paginates this way.
                PdfContentByte cb = writer.DirectContent;

                // The QR image is looked up by acknowledgement number in a QR folder relative to
                // the process working directory. It is drawn only on the first page, in a
                // 150-point square from x 430 and y 665, which fills the space above the rule at
                // 665 up to just under the top frame. When the file is absent the area stays
                // blank.
                if (File.Exists("QR\\" + Vouchers.AcknowledgementNumber + ".png") == true)
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + Vouchers.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                }

                // These four lines form the page frame from x 20 to 585 and from y 25 to 818,
                // inside the 595 by 842 page.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                // The horizontal rules split the page into bands: the seller block above 665,
                // e-invoice data from 665 to 635, voucher and transport fields from 635 to 575,
                // party headings from 575 to 560, the two party blocks down to 446, and item
                // column headings from 446 to 416.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 446, 585, 446);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 416, 585, 416);
                
                // The voucher series and CopyName sit at y 824, above the top frame line at 818.
                // Both are drawn again for every page, so each copy label appears on all pages of
                // that copy.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Print.voucher.FirstOrDefault().VoucherSeries == null ? "" : Print.voucher.FirstOrDefault().VoucherSeries, 305, 824, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                // The e-invoice labels are drawn first and their values follow separately at x 50,
                // 70 and 370. Each label and its value are independent calls, so changing a
                // label's length can make it run into its value.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);

                // Null IRN and acknowledgement values are replaced by empty strings before
                // drawing, the same guard used for most text fields in this method.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Vouchers.Irn == null ? "" : Vouchers.Irn, 50, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Vouchers.AcknowledgementNumber == null ? "" : Vouchers.AcknowledgementNumber, 70, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Vouchers.AcknowledgementDate == null ? "" : Vouchers.AcknowledgementDate, 370, 640, 0);

                // The business name is the only 18-point text on the page. It is drawn again in
                // the footer after "For", so both places use the first row's value.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, Print.voucher.FirstOrDefault().BusinessName, 23, 790, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchAdd1 == null ? "" : Print.voucher.FirstOrDefault().BranchAdd1, 23, 775, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchAdd2 == null ? "" : Print.voucher.FirstOrDefault().BranchAdd2, 23, 760, 0);
                // String concatenation treats null as empty text, so a branch with neither state
                // nor pincode prints a single space here instead of failing.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchState + " " + Print.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);

                // The seller contact labels are drawn at x 23 and their values at x 100 in the
                // block below, so the label column can only hold text narrower than that gap.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23, 670, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchGSTIN == null ? "" : Print.voucher.FirstOrDefault().BranchGSTIN, 100, 730, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchNum == null ? "" : Print.voucher.FirstOrDefault().BranchNum, 100, 715, 0);
                // The Phone line shows the branch's Other1 field, and the FSSAI line below shows
                // the licence number.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchOther1 == null ? "" : Print.voucher.FirstOrDefault().BranchOther1, 100, 700, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchEmail == null ? "" : Print.voucher.FirstOrDefault().BranchEmail, 100, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().LicenceNumber == null ? "" : Print.voucher.FirstOrDefault().LicenceNumber, 100, 670, 0);

                // Voucher-band labels start at x 23 and transport-band labels at x 307, just right
                // of the divider at x 304 that is drawn when a page is finished.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 480, 610, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 307, 595, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);

                // Buyer labels are drawn at x 23 and consignee labels at x 308; rows step down by
                // about 12 points from 500 to 451, above the heading rule at 446.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Aadhar : ", 23, 475, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 463, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 451, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 451, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Aadhar : ", 308, 475, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 463, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 451, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 451, 0);

                // Reverse charge always prints the fixed text "No"; no voucher field feeds it.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.FormatedNumber == null ? "" : Vouchers.FormatedNumber, 107, 610, 0);
                // The voucher date goes through the ToDate extension and is then formatted as a
                // two-digit day, abbreviated month name and four-digit year.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 595, 0);

                // The branch state code printed here is the same value that the footer later
                // compares with the buyer's code to choose between IGST and CGST plus SGST.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().TransporterName == null ? "" : Print.voucher.FirstOrDefault().TransporterName, 430, 625, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.TransportVehicleNumber == null ? "" : Vouchers.TransportVehicleNumber, 415, 610, 0);
                // The G/R number is anchored at x 580 with mode 2, the same anchor used for
                // right-hand amounts, so it sits against the right side of the frame rather than
                // after its label at 480.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Vouchers.TransportDocNumber == null ? "" : Vouchers.TransportDocNumber, 580, 610, 0);
                // The transport-band Mobile No value comes from the voucher's Other4 field.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.Other4 == null ? "" : Vouchers.Other4, 430, 595, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.EwayBill == null ? "" : Vouchers.EwayBill, 430, 580, 0);

                // Bill-to details come from the first line row. The name is drawn on a single line
                // at 550, and the address block fills 530 down to 510.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BillTo == null ? "" : Print.voucher.FirstOrDefault().BillTo, 23, 550, 0);
                // The first address line is laid into a box from x 23 to 304 between y 530 and 550
                // with 10-point leading, so long text can wrap inside the left party column. A
                // missing line is replaced by a comma and space rather than empty text.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Print.voucher.FirstOrDefault().BAddress1 == null ? ", " : Print.voucher.FirstOrDefault().BAddress1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BAddress2 == null ? "" : Print.voucher.FirstOrDefault().BAddress2, 23, 520, 0);
                // The separator is always printed, so a missing city and pincode leave " - " on
                // the line.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BCity + " - " + Print.voucher.FirstOrDefault().BPincode, 23, 510, 0);

                // Buyer values sit at x 75, to the right of the labels at x 23; the buyer state
                // code goes to x 260, next to its label at 155.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BMobile2 == null ? "" : Print.voucher.FirstOrDefault().BMobile2, 75, 500, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BGSTIN == null ? "" : Print.voucher.FirstOrDefault().BGSTIN, 75, 487, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BAdhaar == null ? "" : Print.voucher.FirstOrDefault().BAdhaar, 75, 475, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BPAN == null ? "" : Print.voucher.FirstOrDefault().BPAN, 75, 463, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BState == null ? "" : Print.voucher.FirstOrDefault().BState, 75, 451, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BGSTCode == null ? "" : Print.voucher.FirstOrDefault().BGSTCode, 260, 451, 0);

                // A non-empty cash customer name on the voucher switches the consignee column from
                // the ship-to party to the cash customer; null and empty names both keep the
                // ship-to branch. The decision is made again on each page with the same result,
                // because the Vouchers row does not change while drawing.
                if (string.IsNullOrEmpty(Vouchers.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().ShipTo == null ? "" : Print.voucher.FirstOrDefault().ShipTo, 308, 550, 0);
                    // The consignee's first address line wraps in a box from x 308 to 575,
                    // mirroring the bill-to box on the left.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Print.voucher.FirstOrDefault().SAddress1 == null ? ", " : Print.voucher.FirstOrDefault().SAddress1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SAddress2 == null ? "" : Print.voucher.FirstOrDefault().SAddress2, 308, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SCity + " - " + Print.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SMobile2 == null ? "" : Print.voucher.FirstOrDefault().SMobile2, 360, 500, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SGSTIN == null ? "" : Print.voucher.FirstOrDefault().SGSTIN, 360, 487, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SAdhaar == null ? "" : Print.voucher.FirstOrDefault().SAdhaar, 360, 475, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SPAN == null ? "" : Print.voucher.FirstOrDefault().SPAN, 360, 463, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SState == null ? "" : Print.voucher.FirstOrDefault().SState, 360, 451, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SGSTCode == null ? "" : Print.voucher.FirstOrDefault().SGSTCode, 500, 451, 0);
                }
                else
                {
                    // In the cash branch the name, address lines and mobile come from the Vouchers
                    // row. City, pincode, GSTIN, Aadhaar, PAN and state come from the first line
                    // row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.CashCustomerName == null ? "" : Vouchers.CashCustomerName, 308, 550, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Vouchers.CashAddress1 == null ? ", " : Vouchers.CashAddress1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.CashAddress2 == null ? "" : Vouchers.CashAddress2, 308, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCity + " - " + Print.voucher.FirstOrDefault().CashPincode, 308, 510, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.CashMobile == null ? "" : Vouchers.CashMobile, 360, 500, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCustGSTIN == null ? "" : Print.voucher.FirstOrDefault().CashCustGSTIN, 360, 487, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCustAdhaar == null ? "" : Print.voucher.FirstOrDefault().CashCustAdhaar, 360, 475, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCustPAN == null ? "" : Print.voucher.FirstOrDefault().CashCustPAN, 360, 463, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashPartyState == null ? "" : Print.voucher.FirstOrDefault().CashPartyState, 360, 451, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashPartyStateGSTCode == null ? "" : Print.voucher.FirstOrDefault().CashPartyStateGSTCode, 500, 451, 0);
                }

                // The two band headings sit in the 575 to 560 band, anchored at x 150 and 430 over
                // the left and right party columns.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);

                // Column headings sit at y 429, between the rules at 446 and 416. Item values in
                // the loop use x anchors at or near these, so moving a heading means moving its
                // value to match.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 429, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 429, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 429, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 429, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 429, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 429, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 429, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 429, 0);

                // yaxis is the baseline of the next item row; 406 is 10 points below the heading
                // rule at 416.
                int yaxis = 406;
                // The serial number keeps counting across pages, so with 32 rows per page the
                // first row on page two is numbered 33.
                int rowcounters = 1;

                // page is the number of the page currently being drawn. It is printed just before
                // each NewPage and once more for the final page.
                int page = 1;
                // Items print in the order GetVoucher returns them, one line each.
                foreach (var data in Print.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Convert.ToString(rowcounters), 40, yaxis, 0);
                    // A non-empty Remark2 replaces the item name as the description; otherwise
                    // ItemName is printed.
                    if (!string.IsNullOrEmpty(data.Remark2))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.Remark2, 58, yaxis, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.ItemName, 58, yaxis, 0);
                    }
                    // A null HSN code prints as empty text. The UOM column shows the row's Variant
                    // field.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, data.HSNCode == null ? "" : data.HSNCode, 276, yaxis, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, data.Variant == null ? "" : data.Variant, 337, yaxis, 0);
                    // Quantity goes through the Round extension with 0, while weight, rate and
                    // amount use Math.Round to 2 places.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.Quantity.Round(0).ToString(), 390, yaxis, 0);
                    // AwayFromZero rounds a midpoint up in magnitude, so 2.125 becomes 2.13 rather
                    // than the 2.12 that default banker's rounding gives; the rounded value is
                    // then formatted with IndianCurrency.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Math.Round(data.Weight, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 450, yaxis, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(data.Rate, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 515, yaxis, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(data.Amount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, yaxis, 0);
                    // Rows are 12 points apart, and the break test runs after each row. A row
                    // drawn at 34 leaves 22, which is at or below 30, so rows are drawn at 406,
                    // 394 and on down to 34: 32 rows per page.
                    yaxis = yaxis - 12;
                    // The test follows the decrement even for the last item. An item count that is
                    // an exact multiple of 32 therefore ends on a new page that has the header but
                    // no rows. The footer then goes on that page unless there are 19 or more
                    // charge entries, because 220 + 190 is above 406.
                    if (yaxis <= 30)
                    {
                        // Before a full page is left, the column dividers are drawn down to the
                        // frame at 25. The divider at 304 starts at 635, so it also splits the
                        // transport and consignee halves of the upper bands; the one at 247 starts
                        // at 470, inside the bill-to block.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 446, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 470, 247, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 446, 370, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 446, 420, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 446, 470, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 446, 520, 25);

                        // The page number is drawn at y 18, below the frame. Only the running
                        // count is printed, with no total.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + Convert.ToString(page), 580, 18, 0);

                        page++;

                        // NewPage finishes the current page; everything drawn after it, through
                        // the same cb, goes onto the next page.
                        doc.NewPage();

                        // Resetting to 406 starts the next page's rows just under that page's own
                        // column headings.
                        yaxis = 406;

                        // From here to the end of this block, the first-page header is repeated
                        // without the QR image. A layout change to the header has to be made here,
                        // in the copy before the footer, and in the first-page drawing.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 446, 585, 446);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 416, 585, 416);

                        // Every header value is read again from the same Vouchers row and first
                        // line row, so each page shows identical header data.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Print.voucher.FirstOrDefault().VoucherSeries == null ? "" : Print.voucher.FirstOrDefault().VoucherSeries, 305, 824, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Vouchers.Irn == null ? "" : Vouchers.Irn, 50, 655, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Vouchers.AcknowledgementNumber == null ? "" : Vouchers.AcknowledgementNumber, 70, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Vouchers.AcknowledgementDate == null ? "" : Vouchers.AcknowledgementDate, 370, 640, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, Print.voucher.FirstOrDefault().BusinessName, 23, 790, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchAdd1 == null ? "" : Print.voucher.FirstOrDefault().BranchAdd1, 23, 775, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchAdd2 == null ? "" : Print.voucher.FirstOrDefault().BranchAdd2, 23, 760, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchState + " " + Print.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23, 670, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchGSTIN == null ? "" : Print.voucher.FirstOrDefault().BranchGSTIN, 100, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchNum == null ? "" : Print.voucher.FirstOrDefault().BranchNum, 100, 715, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchOther1 == null ? "" : Print.voucher.FirstOrDefault().BranchOther1, 100, 700, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchEmail == null ? "" : Print.voucher.FirstOrDefault().BranchEmail, 100, 685, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().LicenceNumber == null ? "" : Print.voucher.FirstOrDefault().LicenceNumber, 100, 670, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 480, 610, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 307, 595, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Aadhar : ", 23, 475, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 463, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 451, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 451, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Aadhar : ", 308, 475, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 463, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 451, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 451, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.FormatedNumber == null ? "" : Vouchers.FormatedNumber, 107, 610, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 595, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().TransporterName == null ? "" : Print.voucher.FirstOrDefault().TransporterName, 430, 625, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.TransportVehicleNumber == null ? "" : Vouchers.TransportVehicleNumber, 415, 610, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Vouchers.TransportDocNumber == null ? "" : Vouchers.TransportDocNumber, 580, 610, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.Other4 == null ? "" : Vouchers.Other4, 430, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.EwayBill == null ? "" : Vouchers.EwayBill, 430, 580, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BillTo == null ? "" : Print.voucher.FirstOrDefault().BillTo, 23, 550, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Print.voucher.FirstOrDefault().BAddress1 == null ? ", " : Print.voucher.FirstOrDefault().BAddress1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BAddress2 == null ? "" : Print.voucher.FirstOrDefault().BAddress2, 23, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BCity + " - " + Print.voucher.FirstOrDefault().BPincode, 23, 510, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BMobile2 == null ? "" : Print.voucher.FirstOrDefault().BMobile2, 75, 500, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BGSTIN == null ? "" : Print.voucher.FirstOrDefault().BGSTIN, 75, 487, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BAdhaar == null ? "" : Print.voucher.FirstOrDefault().BAdhaar, 75, 475, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BPAN == null ? "" : Print.voucher.FirstOrDefault().BPAN, 75, 463, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BState == null ? "" : Print.voucher.FirstOrDefault().BState, 75, 451, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BGSTCode == null ? "" : Print.voucher.FirstOrDefault().BGSTCode, 260, 451, 0);

                        // The same cash-customer test as on the first page chooses the consignee
                        // column's source.
                        if (string.IsNullOrEmpty(Vouchers.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().ShipTo == null ? "" : Print.voucher.FirstOrDefault().ShipTo, 308, 550, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Print.voucher.FirstOrDefault().SAddress1 == null ? ", " : Print.voucher.FirstOrDefault().SAddress1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SAddress2 == null ? "" : Print.voucher.FirstOrDefault().SAddress2, 308, 520, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SCity + " - " + Print.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SMobile2 == null ? "" : Print.voucher.FirstOrDefault().SMobile2, 360, 500, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SGSTIN == null ? "" : Print.voucher.FirstOrDefault().SGSTIN, 360, 487, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SAdhaar == null ? "" : Print.voucher.FirstOrDefault().SAdhaar, 360, 475, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SPAN == null ? "" : Print.voucher.FirstOrDefault().SPAN, 360, 463, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SState == null ? "" : Print.voucher.FirstOrDefault().SState, 360, 451, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SGSTCode == null ? "" : Print.voucher.FirstOrDefault().SGSTCode, 500, 451, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.CashCustomerName == null ? "" : Vouchers.CashCustomerName, 308, 550, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Vouchers.CashAddress1 == null ? ", " : Vouchers.CashAddress1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.CashAddress2 == null ? "" : Vouchers.CashAddress2, 308, 520, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCity + " - " + Print.voucher.FirstOrDefault().CashPincode, 308, 510, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.CashMobile == null ? "" : Vouchers.CashMobile, 360, 500, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCustGSTIN == null ? "" : Print.voucher.FirstOrDefault().CashCustGSTIN, 360, 487, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCustAdhaar == null ? "" : Print.voucher.FirstOrDefault().CashCustAdhaar, 360, 475, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCustPAN == null ? "" : Print.voucher.FirstOrDefault().CashCustPAN, 360, 463, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashPartyState == null ? "" : Print.voucher.FirstOrDefault().CashPartyState, 360, 451, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashPartyStateGSTCode == null ? "" : Print.voucher.FirstOrDefault().CashPartyStateGSTCode, 500, 451, 0);
                        }

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);

                        // The column headings are redrawn here because the loop continues on this
                        // new page, placing rows under them from 406.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 429, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 429, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 429, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 429, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 429, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 429, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 429, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 429, 0);
                    }
                    // The counter advances after any page break, so numbering continues across
                    // pages.
                    rowcounters++;
                }
                // The footer block (totals, tax summary, bank details, terms) occupies from 225
                // plus the footer-entry allowance down to the frame. When the last row has gone
                // below 220 plus that allowance, the footer is moved to a fresh page that carries
                // only the header and no item rows.
                if (yaxis < 220 + 10 * (Print.BGST.Count() + Print.AGST.Count()))
                {
                    // This branch finishes the current items page with full-height dividers and
                    // its number, then opens a page with only the header, so the footer has all
                    // the space below 416. With two charge entries the threshold is 240: a last
                    // row drawn at 250 leaves yaxis at 238 and moves the footer, while 242 keeps
                    // it on the same page. yaxis is not reset, because nothing after this test
                    // reads it.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 446, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 446, 247, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 446, 370, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 446, 420, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 446, 470, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 446, 520, 25);

                    // The outgoing page is numbered before NewPage; the new page gets its number
                    // once the header below has been drawn.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + Convert.ToString(page), 580, 18, 0);

                    page++;

                    doc.NewPage();

                    // This header copy matches the one in the item loop.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 446, 585, 446);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 416, 585, 416);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Print.voucher.FirstOrDefault().VoucherSeries == null ? "" : Print.voucher.FirstOrDefault().VoucherSeries, 305, 824, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Vouchers.Irn == null ? "" : Vouchers.Irn, 50, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Vouchers.AcknowledgementNumber == null ? "" : Vouchers.AcknowledgementNumber, 70, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Vouchers.AcknowledgementDate == null ? "" : Vouchers.AcknowledgementDate, 370, 640, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, Print.voucher.FirstOrDefault().BusinessName, 23, 790, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchAdd1 == null ? "" : Print.voucher.FirstOrDefault().BranchAdd1, 23, 775, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchAdd2 == null ? "" : Print.voucher.FirstOrDefault().BranchAdd2, 23, 760, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchState + " " + Print.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23, 670, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchGSTIN == null ? "" : Print.voucher.FirstOrDefault().BranchGSTIN, 100, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchNum == null ? "" : Print.voucher.FirstOrDefault().BranchNum, 100, 715, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchOther1 == null ? "" : Print.voucher.FirstOrDefault().BranchOther1, 100, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().BranchEmail == null ? "" : Print.voucher.FirstOrDefault().BranchEmail, 100, 685, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Print.voucher.FirstOrDefault().LicenceNumber == null ? "" : Print.voucher.FirstOrDefault().LicenceNumber, 100, 670, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 480, 610, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 307, 595, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Aadhar : ", 23, 475, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 463, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 451, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 451, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Aadhar : ", 308, 475, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 463, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 451, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 451, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.FormatedNumber == null ? "" : Vouchers.FormatedNumber, 107, 610, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 595, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().TransporterName == null ? "" : Print.voucher.FirstOrDefault().TransporterName, 430, 625, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.TransportVehicleNumber == null ? "" : Vouchers.TransportVehicleNumber, 415, 610, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Vouchers.TransportDocNumber == null ? "" : Vouchers.TransportDocNumber, 580, 610, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.Other4 == null ? "" : Vouchers.Other4, 430, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.EwayBill == null ? "" : Vouchers.EwayBill, 430, 580, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BillTo == null ? "" : Print.voucher.FirstOrDefault().BillTo, 23, 550, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Print.voucher.FirstOrDefault().BAddress1 == null ? ", " : Print.voucher.FirstOrDefault().BAddress1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BAddress2 == null ? "" : Print.voucher.FirstOrDefault().BAddress2, 23, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BCity + " - " + Print.voucher.FirstOrDefault().BPincode, 23, 510, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BMobile2 == null ? "" : Print.voucher.FirstOrDefault().BMobile2, 75, 500, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BGSTIN == null ? "" : Print.voucher.FirstOrDefault().BGSTIN, 75, 487, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BAdhaar == null ? "" : Print.voucher.FirstOrDefault().BAdhaar, 75, 475, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BPAN == null ? "" : Print.voucher.FirstOrDefault().BPAN, 75, 463, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BState == null ? "" : Print.voucher.FirstOrDefault().BState, 75, 451, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().BGSTCode == null ? "" : Print.voucher.FirstOrDefault().BGSTCode, 260, 451, 0);


                    // The consignee column again follows the cash-customer test so that the footer
                    // page's header matches the earlier pages.
                    if (string.IsNullOrEmpty(Vouchers.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().ShipTo == null ? "" : Print.voucher.FirstOrDefault().ShipTo, 308, 550, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Print.voucher.FirstOrDefault().SAddress1 == null ? ", " : Print.voucher.FirstOrDefault().SAddress1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SAddress2 == null ? "" : Print.voucher.FirstOrDefault().SAddress2, 308, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SCity + " - " + Print.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SMobile2 == null ? "" : Print.voucher.FirstOrDefault().SMobile2, 360, 500, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SGSTIN == null ? "" : Print.voucher.FirstOrDefault().SGSTIN, 360, 487, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SAdhaar == null ? "" : Print.voucher.FirstOrDefault().SAdhaar, 360, 475, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SPAN == null ? "" : Print.voucher.FirstOrDefault().SPAN, 360, 463, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SState == null ? "" : Print.voucher.FirstOrDefault().SState, 360, 451, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().SGSTCode == null ? "" : Print.voucher.FirstOrDefault().SGSTCode, 500, 451, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.CashCustomerName == null ? "" : Vouchers.CashCustomerName, 308, 550, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Vouchers.CashAddress1 == null ? ", " : Vouchers.CashAddress1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.CashAddress2 == null ? "" : Vouchers.CashAddress2, 308, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCity + " - " + Print.voucher.FirstOrDefault().CashPincode, 308, 510, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Vouchers.CashMobile == null ? "" : Vouchers.CashMobile, 360, 500, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCustGSTIN == null ? "" : Print.voucher.FirstOrDefault().CashCustGSTIN, 360, 487, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCustAdhaar == null ? "" : Print.voucher.FirstOrDefault().CashCustAdhaar, 360, 475, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashCustPAN == null ? "" : Print.voucher.FirstOrDefault().CashCustPAN, 360, 463, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashPartyState == null ? "" : Print.voucher.FirstOrDefault().CashPartyState, 360, 451, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().CashPartyStateGSTCode == null ? "" : Print.voucher.FirstOrDefault().CashPartyStateGSTCode, 500, 451, 0);
                    }

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);

                    // The column headings are drawn even though no rows follow on this page, so
                    // the footer's dividers hang from a complete table head.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 429, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 429, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 429, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 429, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 429, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 429, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 429, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 429, 0);
                }
                // This numbers the page that carries the footer. Together with the numbering
                // before each NewPage, every page gets exactly one number.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + Convert.ToString(page), 580, 18, 0);
                // cess is the vertical space reserved for charge entries, 10 points per entry. The
                // table's bottom rule, the dividers and the totals row move up by this amount,
                // while the tax summary from 190 down stays fixed.
                int cess = 0;
                // BGST entries are added first and AGST entries after them, and they print from
                // the top down in that order.
                List<VoucherPrintFooter> Cesss = new List<VoucherPrintFooter>();
                Cesss.AddRange(Print.BGST);
                Cesss.AddRange(Print.AGST);
                cess = 10 * (Cesss.Count());

                // Item-table dividers at 55, 247 and 304 stop at the footer's top rule, 225 plus
                // cess. The one at 370 runs down to 135 to separate the left footer column from
                // the tax summary, and the dividers at 420, 470 and 520 stop at the totals rule,
                // 200 plus cess.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 446, 55, 225 + cess);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 446, 247, 225 + cess);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 225 + cess);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 446, 370, 135);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 446, 420, 200 + cess);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 446, 470, 200 + cess);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 446, 520, 200 + cess);

                // With two charge entries, cess is 20. The footer top rule is at 245, the totals
                // print at 230, the rule under them on the right is at 220, and the entries print
                // at 210 and 200, directly above Taxable Amount at 190.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 225 + cess, 585, 225 + cess);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 200 + cess, 585, 200 + cess);

                // The left footer column is closed at 180 below the dispatch block. The full-width
                // rule at 135 sits under the tax summary, and the one at 105 closes the
                // amount-in-words band above the terms.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 180, 370, 180);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 135, 585, 135);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 105, 585, 105);

                // Totals sum the raw line values and round only the result, so they can differ
                // from the sum of the printed rows. For example, two rows of exactly 1.005 each
                // print as 1.01, but their raw total of 2.01 prints as 2.01.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Print.voucher.Sum(o => o.Quantity).Round(0).ToString(), 410, 210 + cess, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Math.Round(Print.voucher.Sum(o => o.Weight), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 450, 210 + cess, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Print.voucher.Sum(o => o.Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 210 + cess, 0);

                int entryOffset = 0;
                // Entry i, counting from 0, is drawn at 190 plus cess minus 10i. With n entries
                // the last one always lands at 200, whatever n is, just above Taxable Amount at
                // 190.
                foreach (VoucherPrintFooter data in Cesss)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, data.Name, 375, 190 + cess - entryOffset, 0);
                    // Entry amounts go straight to IndianCurrency without a Math.Round step,
                    // unlike the other footer amounts.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, data.Amount.IndianCurrency(), 580, 190 + cess - entryOffset, 0);
                    entryOffset = entryOffset + 10;
                }
                
                // The tax summary from 190 down to 140 is at fixed positions; only the charge
                // entries above it move with cess.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 190, 0);
                // The taxable amount is summed over all rows and rounded to 2 places away from
                // zero.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Print.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 190, 0);

                // grossAmount is filled by whichever tax branch below is taken.
                decimal grossAmount = 0;

                // Different buyer and branch state codes, both read from the first row, select the
                // IGST layout; equal codes print CGST and SGST on two lines. The buyer code is the
                // bill-to one even when a cash customer fills the consignee column. In the IGST
                // layout the slot at 170 stays empty.
                if (Print.voucher.FirstOrDefault().BGSTCode != Print.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // The sum adds both rebate totals, the IGST total, TCS and the taxable amount
                    // across all rows. The other branch adds CGST and SGST in place of IGST.
                    grossAmount = Print.voucher.Select(o => o.Rebate2Amount).Sum() + Print.voucher.Select(o => o.Rebate1Amount).Sum() + Print.voucher.Select(o => o.IAmt).Sum() + Print.voucher.Select(o => o.TAmt).Sum() + Print.voucher.Select(o => o.TaxableAmount).Sum();
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 180, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Print.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 180, 0);
                }
                else
                {
                    // This is the same sum with state and central tax totals in place of IGST;
                    // addition order does not affect the result.
                    grossAmount = Print.voucher.Select(o => o.Rebate2Amount).Sum() + Print.voucher.Select(o => o.SAmt).Sum() + Print.voucher.Select(o => o.CAmt).Sum() + Print.voucher.Select(o => o.TAmt).Sum() + Print.voucher.Select(o => o.TaxableAmount).Sum() + Print.voucher.Select(o => o.Rebate1Amount).Sum();
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 180, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Print.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 180, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 170, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Print.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 170, 0);
                }

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 160, 0);
                // TCS is printed at 160 in both layouts, including when its sum is zero.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Print.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 160, 0);

                // DD is grossAmount rounded to a whole number minus grossAmount rounded to 2
                // places; for 1234.56 that is 1235 minus 1234.56, giving 0.44.
                decimal DD = Math.Round(grossAmount, MidpointRounding.AwayFromZero) - Math.Round(grossAmount, 2, MidpointRounding.AwayFromZero);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 150, 0);
                // Round Off and Total Amount are read from the stored Vouchers row and are not
                // recalculated from the line rows, so the printed total is the value saved with
                // the voucher.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Vouchers.RoundOff, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 150, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 140, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Vouchers.Amount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 140, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 125, 0);
                // ConvertAmount turns the same stored total into words, printed after "Rs." on the
                // line below the label.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(Vouchers.Amount), 30, 115, 0);

                // The dispatch block sits at 215 and 200 in the left footer column. Its position
                // is fixed: with no charge entries the footer top rule is at 225, just above it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 30, 215, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().DispatchFrom == null ? "" : Print.voucher.FirstOrDefault().DispatchFrom, 110, 215, 0);
                // Null address, city or pincode become empty text in the concatenation, leaving
                // the comma and hyphen on the line.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().DispatchFromAddress2 + ", " + Print.voucher.FirstOrDefault().DispatchFromCity + "-" + Print.voucher.FirstOrDefault().DispatchFromPincode, 30, 200, 0);

                // Bank details are the first row's Bank1 name, account number and IFSC, at y 160,
                // 150 and 140, so one account is printed.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 150, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 30, 140, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().Bank1Name == null ? "" : Print.voucher.FirstOrDefault().Bank1Name, 150, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().Bank1AccountNumber == null ? "" : Print.voucher.FirstOrDefault().Bank1AccountNumber, 150, 150, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Print.voucher.FirstOrDefault().Bank1IFSC == null ? "" : Print.voucher.FirstOrDefault().Bank1IFSC, 150, 140, 0);

                // The terms occupy the band below the rule at 105. The numbered lines step down 10
                // points from 77 to 37, and the composition statement sits at 27, just above the
                // frame at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Terms and Condition:", 35, 90, 0);

                // The right side of the terms band holds the declaration at 95, the "For" line at
                // 85, the optional signature image and the signatory label at 35.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 95, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + Print.voucher.FirstOrDefault().BusinessName, 580, 85, 0);

                // The signature path is relative to the working directory, like the QR image. The
                // image is drawn at x 480, y 45, 85 by 35 points, so it spans 45 to 80, between
                // the signatory label and the "For" line; without the file the space stays empty.
                if (File.Exists("Icons\\sign.png") == true)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\sign.png", 480, 45, 85, 35);
                }

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);

                // A fixed text is drawn below the frame's bottom-left corner, opposite the page
                // number at the bottom right.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 28, 77, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 67, 0);
                // The jurisdiction city is the first row's branch city. A null city leaves two
                // spaces in the sentence.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. All disputes subject to " + Print.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 57, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Interest will be changed @ 18% p.a. if payment is not made at the time of Due Date.", 28, 47, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "5. Transportation/Freight will be paid customer at their own.", 28, 37, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Composition Taxable Person Not Eligible to Collect Tax on Supplies.", 28, 27, 0);


                // CloseStream set to false stops the writer from closing output when the document
                // closes, so the memory stream stays open for the copy below.
                writer.CloseStream = false;

                // Closing the document writes the last page and the PDF trailer into output. The
                // bytes form a complete file only after this call, so the copy has to follow it.
                doc.Close();

                // ToArray copies the written bytes into a new array of exactly that length, which
                // the caller receives as the finished PDF.
                Byte[] bytes = output.ToArray();

                return bytes;
            }
        }
    }
}
