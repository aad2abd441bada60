/*
 * Renders one voucher as a landscape A4 tax-invoice PDF and returns its bytes. Belvedex opens a
 * SQL connection from the request, reads the voucher row and the print model built by GetVoucher,
 * then draws each element at fixed coordinates through OblazoPdf helpers onto the writer's direct
 * content. Item rows are written downward from y 310. When the cursor runs low, the page's column
 * separators are finished, a new page is started and the whole page header is drawn again. The
 * last page carries the item totals, the tax and round-off column, a tax summary read by a second
 * query, bank details, terms and signatures. CopyName picks the string values passed to the header
 * text calls, and it is also printed at the top right.
 */
using Dapper;
using BusinessLogic.Models;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Linq;
using System;
using System.IO;
using System.Net.Http;
using System.Web.Http;
using System.Globalization;
using Ionic.Zip;
using iTextSharp.text.html.simpleparser;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the PDF for the voucher whose Id equals id. Request is used only to get the
        /// connection string through Utility.GetDbConnectionString. CopyName is compared with three
        /// exact, case-sensitive strings to pick the header text arguments. Any other value takes
        /// the final else branch. All drawing, the second query and the byte extraction happen
        /// inside the using block, so the connection stays open until the bytes have been read from
        /// the memory stream.
        /// </summary>
        public static byte[] Belvedex(String id, HttpRequestMessage Request, string CopyName)
        {
            // The connection lives for the whole method because the summary query near the end
            // reuses db after the drawing above. Disposal happens when the using block exits
            // through the return.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Loads the voucher header row with a parameterised Dapper query, in which the
                // anonymous object's id fills @id, and keeps only the first match. v supplies the
                // invoice number and date, challan, PO, place-of-supply, vehicle, e-way bill and
                // acknowledgement fields, the cash-customer fields, and the Amount printed as the
                // total and in words.
                var v = db.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                // GetVoucher builds the model read throughout the method. ps.voucher is the item
                // sequence, and its first element also supplies the branch, bill-to, ship-to and
                // bank fields. ps.BGST and ps.AGST are lists of named amounts printed before and
                // after the tax lines in the totals column. ps.hsnSummary is overwritten further
                // down by a query of its own.
                var ps = GetVoucher(id, db);
                var culture = new CultureInfo("hi-IN");
                // PageSize.A4.Rotate() gives a landscape page 842 points wide and 595 high. Each
                // coordinate below is in PDF points measured from the bottom-left corner, so y
                // values fall as the layout moves down the page. The outer frame drawn below spans
                // x 20 to 820 and y 25 to 580.
                var doc = new Document(PageSize.A4.Rotate());
                doc.SetPageSize(PageSize.A4.Rotate());
                // The PDF is built entirely in memory. GetInstance binds the writer to both the
                // document and this stream, and the document has to be opened before anything is
                // drawn on its direct content.
                MemoryStream memoryStream = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                // DirectContent is the absolute-position layer of the current page. The writer
                // keeps the same object across doc.NewPage(), which lets the single cb variable
                // serve the continuation pages drawn later.
                PdfContentByte cb = writer.DirectContent;
                // The QR image path is built from the acknowledgement number under a relative QR
                // folder, so it resolves against the process's current directory. A null
                // acknowledgement number concatenates as empty text, which gives the path
                // "QR\.png". The result is kept as 1 or 0 and checked again for each new page.
                var qrExists = File.Exists("QR\\" + v.AcknowledgementNumber + ".png") ? 1 : 0;
                if (qrExists == 1)
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + v.AcknowledgementNumber + ".png", 678, 337, 150, 150);
                }
                // Both icon files must exist for either icon to be drawn. If only one is present,
                // neither appears. Unlike the QR flag, these two flags are computed once here and
                // reused unchanged on every later page.
                var Msc = File.Exists("Icons\\MSC.png") ? 1 : 0;
                var Msme = File.Exists("Icons\\MSME.png") ? 1 : 0;
                if (Msc == 1 && Msme == 1)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\MSC.png", 20, 529, 60, 50);
                    OblazoPdf.DrawImage(writer, "Icons\\MSME.png", 725, 525, 85, 60);
                }
                // The rules at y 528 and 515 bound the row that holds the branch GSTIN, the
                // voucher series and the copy name. The shaded band from 450 to 463 sits behind
                // the two party headings. The band from 320 to 345 sits behind the two rows of
                // item column headings drawn further down.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 528, 820, 528);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 515, 820, 515);
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 450, 685, 450, 685, 463, 20, 463, 0.5f);
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 320, 820, 320, 820, 345, 20, 345, 0.5f);
                // The band from 155 to 170 frames the totals row written at y 158. With
                // single-line descriptions, 15 rows leave the cursor at 310 − 15 × 10 = 160, which
                // passes the y < 160 test after the loop, so the totals stay on this page. On the
                // first page the band is drawn only for 15 or fewer items.
                if (ps.voucher.Count() <= 15)
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 155, 820, 155, 820, 170, 20, 170, 0.5f);
                // These four lines are the outer frame: top edge, left edge, bottom edge and right
                // edge, joining (20,25) and (820,580).
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 820, 580);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 25, 820, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 820, 580, 820, 25);
                // The four branches draw the same seven header texts at the same positions and
                // sizes. Only the string passed third changes: "255,0,0", "0,0,255", "255,255,0"
                // or "0,0,0". The comparison is exact, so a copy name that differs in case or
                // spacing falls into the last branch.
                if (CopyName == "Original for Recipient")
                {
                    // Business name, branch address, phone numbers and email are stacked near x
                    // 420 from y 564 down to 533. All of them come from the first item record
                    // rather than from v. String concatenation prints a null part as empty text,
                    // so a missing BranchAdd1 still prints the city after a single space.
                    OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                    OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                    OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                    // The row between the rules at 528 and 515 carries the branch GSTIN at the
                    // left edge (x 23), the voucher series at 420, and CopyName at 810.
                    OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                    // A null VoucherSeries falls back to an empty string before it is
                    // upper-cased.
                    OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                    OblazoPdf.DrawText(cb, "", "", "255,0,0", 8, 2, CopyName, 810, 518, 0);
                }
                else if (CopyName == "Duplicate for Transporter")
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,255", 8, 2, CopyName, 810, 518, 0);
                }
                else if (CopyName == "Triplicate for Supplier")
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                    OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                    OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                    OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                    OblazoPdf.DrawText(cb, "", "", "255,255,0", 8, 2, CopyName, 810, 518, 0);
                }
                else
                {
                    // This fallback branch passes "0,0,0", the same value used by the fixed labels
                    // and values on the rest of the page.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, CopyName, 810, 518, 0);
                }
                // The invoice facts block uses three label/value pairs of columns, at x 23/105,
                // 180/240 and 420/490, on rows 506, 493, 480 and 467. Reverse Charge is always
                // printed as ": No"; nothing in the voucher is read for it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charge", 23, 506, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 105, 506, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 23, 493, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + v.FormatedNumber, 105, 493, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date", 23, 480, 0);
                // Utility.ToDate converts the stored VoucherDate before it is formatted as day,
                // abbreviated month and four-digit year. No format provider is passed, so the
                // month abbreviation follows the current thread culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 105, 480, 0);
                // State and State Code use their own value offsets, 85 and 280, instead of the 105
                // used by the rows above. The branch state code comes from the first item record.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State", 23, 467, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + ps.voucher.FirstOrDefault().BranchState, 85, 467, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State Code", 220, 467, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + ps.voucher.FirstOrDefault().BranchGSTCode, 280, 467, 0);
                // The Challan, P.O. and Place of Supply values come from v.Other4, v.Other3 and
                // v.Narration. Each null value prints as empty text, so the labels still appear
                // with nothing beside them.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Challan No.  :", 180, 506, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Other4 ?? "", 240, 506, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "P.O. No.  :", 180, 493, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Other3 ?? "", 240, 493, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Place of Supply  :", 180, 480, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Narration ?? "", 240, 480, 0);
                // The vehicle number shares the 420/490 column pair with IRN and the
                // acknowledgement fields. The e-Way Bill pair is pushed out to the far right of
                // the same row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Vehicle No.  :", 420, 506, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.TransportVehicleNumber ?? "", 490, 506, 0);
                // The label is left-aligned at 640 and the value is right-aligned at 810, so the
                // value sits to the right of the label.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "E-Way Bill No.  :", 640, 506, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, v.EwayBill ?? "", 810, 506, 0);
                // IRN, acknowledgement number and acknowledgement date come straight from the
                // voucher row. The acknowledgement number is the same value used to build the QR
                // file path.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "IRN :", 420, 493, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Irn ?? "", 490, 493, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Ack. No.  :", 420, 480, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.AcknowledgementNumber ?? "", 490, 480, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Ack. Date  :", 420, 467, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.AcknowledgementDate ?? "", 490, 467, 0);
                // The two party blocks share label rows 441, 428, 376, 363 and 350. Billed-to
                // labels sit at x 23 with values at 80; consignee labels sit at x 370 with values
                // at 425. The rows 415, 402 and 389 between Address and Mobile hold the wrapped
                // first address line, the second address line and the city–pincode line.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Receiver | Billed to", 163, 454, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 23, 441, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address : ", 23, 428, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 376, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 363, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 350, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Consignee | Shipped to", 550, 454, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 370, 441, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address: ", 370, 428, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 370, 376, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 370, 363, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 370, 350, 0);
                // Bill-to values always come from the first item record. BAddress1 is wrapped by
                // DrawColumnText in the region x 80 to 304, y 415 to 441, with a spacing argument
                // of 10. When BAddress1 is null, the text ", " is drawn instead.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BillTo ?? "", 80, 441, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ps.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 80, 415, 304, 441, 10, Element.ALIGN_LEFT | Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BAddress2 ?? "", 80, 402, 0);
                // City and pincode are joined with " - ". A null part prints as empty text on its
                // side of the dash.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BCity + " - " + ps.voucher.FirstOrDefault().BPincode, 80, 389, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BMobile ?? "", 80, 376, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BGSTIN ?? "", 80, 363, 0);
                // The bill-to state is followed by its GST code in parentheses. A null BState is
                // coalesced to empty text, so only the parenthesised code shows.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (ps.voucher.FirstOrDefault().BState ?? "") + " (" + ps.voucher.FirstOrDefault().BGSTCode + ")", 80, 350, 0);
                // A non-empty CashCustomerName switches the consignee block to cash-sale details.
                // Name, both address lines, pincode and mobile come from v, while CashCity,
                // CashCustGSTIN and CashPartyState come from the first item record. An empty or
                // null name uses that record's ship-to fields instead. The cash city line joins
                // with " -  ", which has two spaces after the dash.
                if (!string.IsNullOrEmpty(v.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashCustomerName ?? "", 425, 441, 0);
                    // The cash address uses a wider wrap region than the bill-to block, x 425 to
                    // 685, stopping at the vertical line drawn at 685. It also falls back to ", "
                    // when null.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(v.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 425, 415, 685, 441, 10, Element.ALIGN_LEFT | Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashAddress2 ?? "", 425, 402, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().CashCity + " -  " + v.CashPincode, 425, 389, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashMobile ?? "", 425, 376, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().CashCustGSTIN ?? "", 425, 363, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().CashPartyState ?? "", 425, 350, 0);
                }
                else
                {
                    // The ship-to block mirrors the bill-to layout at x 425 and reads the
                    // S-prefixed fields of the first item record.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().ShipTo ?? "", 425, 441, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ps.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 425, 415, 685, 441, 10, Element.ALIGN_LEFT | Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SAddress2 ?? "", 425, 402, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SCity + " - " + ps.voucher.FirstOrDefault().SPincode, 425, 389, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SMobile ?? "", 425, 376, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SGSTIN ?? "", 425, 363, 0);
                    // SState is not coalesced here, unlike BState; concatenation still prints a
                    // null as empty text before the parenthesised code.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SState + " (" + ps.voucher.FirstOrDefault().SGSTCode + ")", 425, 350, 0);
                }
                // Dividers: x 410 splits the invoice facts block between 515 and 463, and x 360
                // separates the two party blocks. x 685 with the horizontal at 480 boxes off the
                // right-hand area beside the consignee block. The short line at 332 from 560 to
                // 750 separates the CGST, SGST and IGST headings from their "% Amt" sub-headings.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 410, 515, 410, 463);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360, 463, 360, 345);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 480, 685, 345);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 480, 820, 480);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 332, 750, 332);
                // Item headings sit on rows 335 and 325 inside the shaded band. Their x positions
                // must stay aligned with the row values drawn in the loop and with the separators
                // at 42, 218, 268, 310, 360, 418, 475, 500, 560, 580, 623, 645, 685, 710 and 750.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "S.No.", 22, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Description", 60, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "HSN", 245, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Code ", 244, 325, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "UOM", 289, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Qty", 337, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Rate", 388, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 433, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Disc.", 477, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%", 488, 325, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Taxable", 517, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 517, 325, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "CGST", 580, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 570, 325, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "SGST", 640, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 635, 325, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IGST", 710, 335, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 700, 325, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Total", 810, 335, 0);

                // y is the baseline of the next item row and starts just below the heading band,
                // which ends at 320. so numbers the rows from 1; after the loop it is reused as
                // the y cursor of the totals column.
                int y = 310;
                int so = 1;
                // Rows are printed in ascending Serial order. The header fields read
                // ps.voucher.FirstOrDefault() in the sequence's own order, so the record used for
                // them need not be the first printed row.
                foreach (var obj in ps.voucher.OrderBy(o => o.Serial))
                {
                    
                    // The serial number is drawn at x 40, just left of the separator at 42. The
                    // numeric cells likewise use positions a couple of points left of their
                    // separators: Qty at 358 before 360, Rate at 415 before 418, Amount at 473
                    // before 475, and so on across the row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, so.ToString(), 40, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, obj.HSNCode ?? "", 245, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, obj.Variant ?? "", 289, y, 0);
                    // Quantity, rate, amount, discount and taxable amount each pass through
                    // Round(2) before IndianCurrency. The discount cell under the "Disc. %"
                    // heading shows Rebate2.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.Quantity.Round(2).IndianCurrency(), 358, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.Rate.Round(2).IndianCurrency(), 415, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.Amount.Round(2).IndianCurrency(), 473, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.Rebate2.Round(2).IndianCurrency(), 498, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.TaxableAmount.Round(2).IndianCurrency(), 557, y, 0);
                    // Tax percentages use plain ToString rather than IndianCurrency, and the tax
                    // columns drop to size 8 to fit the narrow % and Amt sub-columns.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, obj.CPer.Round(2).ToString(), 578, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, obj.CAmt.Round(2).IndianCurrency(), 620, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, obj.SPer.Round(2).ToString(), 644, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, obj.SAmt.Round(2).IndianCurrency(), 684, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, obj.IPer.Round(2).ToString(), 708, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, obj.IAmt.Round(2).IndianCurrency(), 748, y, 0);
                    // The row total adds TaxableAmount, CAmt, SAmt and IAmt from their unrounded
                    // values and skips Round(2). For example, 100.004 + 9.003 + 9.003 + 0 gives
                    // 118.010, which goes to IndianCurrency as is.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (obj.TaxableAmount + obj.CAmt + obj.SAmt + obj.IAmt).IndianCurrency(), 810, y, 0);
                    // The description column prints Remark2 when it has text and falls back to
                    // ItemName otherwise, so a remark replaces the item name rather than adding to
                    // it. Text under 41 characters is drawn as one line at x 45 and moves the
                    // cursor 10 points. Longer text is wrapped between x 45 and 218 and moves it
                    // 20. For example, a 40-character text takes y from 310 to 300, and a
                    // 41-character one from 310 to 290.
                    if(!string.IsNullOrEmpty(obj.Remark2))
                    {
                        if (obj.Remark2.Length < 41)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, obj.Remark2, 45, y, 0);
                            y -= 10;
                        }
                        else
                        {
                            // The wrap region runs from y − 20 up to y + 10, so its top lies above
                            // the baseline of the row's other cells. Its right edge at 218 matches
                            // the separator before the HSN column.
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(obj.Remark2, FontFactory.GetFont("Helvetica", 9, iTextSharp.text.Font.NORMAL))), 45, y - 20, 218, y + 10, 10, Element.ALIGN_LEFT | Element.ALIGN_TOP);
                            y -= 20;
                        }
                    }
                    else
                    {
                        // The same 41-character rule as for Remark2 is applied to ItemName.
                        if (obj.ItemName.Length < 41)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, obj.ItemName, 45, y, 0);
                            y -= 10;
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(obj.ItemName, FontFactory.GetFont("Helvetica", 9, iTextSharp.text.Font.NORMAL))), 45, y - 20, 218, y+ 10, 10, Element.ALIGN_LEFT | Element.ALIGN_TOP);
                            y -= 20;
                        }
                    }
                    // so advances once per item, whichever description branch ran, so serial
                    // numbers continue across pages.
                    so++;
                    // The page breaks once the cursor drops below 30. The check runs after the row
                    // is drawn, so rows can sit at baselines down to 30. With single-line rows the
                    // break follows row 29, because 310 − 29 × 10 = 20.
                    if (y < 30)
                    {
                        
                        // Before the page is left, the column separators run the full height from
                        // the heading band at 345 down to the frame bottom at 25, since this page
                        // gets no totals row. The CGST, SGST and IGST inner lines start at 332,
                        // below their shared headings.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 42, 345, 42, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 218, 345, 218, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 268, 345, 268, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 345, 310, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360, 345, 360, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 418, 345, 418, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 475, 345, 475, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 500, 345, 500, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 345, 560, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 332, 580, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 623, 345, 620, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 645, 332, 645, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 345, 685, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 710, 332, 710, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 750, 345, 750, 25);
                        // NewPage starts a fresh page and y returns to 310. Everything from here
                        // to the end of this block repeats the first page's images, frame, header,
                        // party blocks, dividers and headings with the same coordinates. A layout
                        // change above therefore has to be copied here and into the block after
                        // the loop.
                        doc.NewPage();
                        y = 310;
                        // The QR file check runs again for each new page, while Msc and Msme keep
                        // the values taken on the first page.
                        qrExists = File.Exists("QR\\" + v.AcknowledgementNumber + ".png") ? 1 : 0;
                        if (qrExists == 1)
                        {
                            OblazoPdf.DrawImage(writer, "QR\\" + v.AcknowledgementNumber + ".png", 678, 337, 150, 150);
                        }
                        if (Msc == 1 && Msme == 1)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\MSC.png", 20, 529, 60, 50);
                            OblazoPdf.DrawImage(writer, "Icons\\MSME.png", 725, 525, 85, 60);
                        }
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 528, 820, 528);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 515, 820, 515);
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 450, 685, 450, 685, 463, 20, 463, 0.5f);
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 320, 820, 320, 820, 345, 20, 345, 0.5f);
                        // On continuation pages the band at 155–170 is drawn without the
                        // item-count test used on the first page.
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 155, 820, 155, 820, 170, 20, 170, 0.5f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 820, 580);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 25, 820, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 820, 580, 820, 25);
                        // The copy-name branches repeat the first page's choice of the third text
                        // argument for each header text.
                        if (CopyName == "Original for Recipient")
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                            OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                            OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                            OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                            OblazoPdf.DrawText(cb, "", "", "255,0,0", 8, 2, CopyName, 810, 518, 0);
                        }
                        else if (CopyName == "Duplicate for Transporter")
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,255", 8, 2, CopyName, 810, 518, 0);
                        }
                        else if (CopyName == "Triplicate for Supplier")
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                            OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                            OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                            OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                            OblazoPdf.DrawText(cb, "", "", "255,255,0", 8, 2, CopyName, 810, 518, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, CopyName, 810, 518, 0);
                        }
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charge", 23, 506, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 105, 506, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 23, 493, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + v.FormatedNumber, 105, 493, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date", 23, 480, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 105, 480, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State", 23, 467, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + ps.voucher.FirstOrDefault().BranchState, 85, 467, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State Code", 220, 467, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + ps.voucher.FirstOrDefault().BranchGSTCode, 280, 467, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Challan No.  :", 180, 506, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Other4 ?? "", 240, 506, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "P.O. No.  :", 180, 493, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Other3 ?? "", 240, 493, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Place of Supply  :", 180, 480, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Narration ?? "", 240, 480, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Vehicle No.  :", 420, 506, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.TransportVehicleNumber ?? "", 490, 506, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "E-Way Bill No.  :", 640, 506, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, v.EwayBill ?? "", 810, 506, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "IRN :", 420, 493, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Irn ?? "", 490, 493, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Ack. No.  :", 420, 480, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.AcknowledgementNumber ?? "", 490, 480, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Ack. Date  :", 420, 467, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.AcknowledgementDate ?? "", 490, 467, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Receiver | Billed to", 163, 454, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 23, 441, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address : ", 23, 428, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 376, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 363, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 350, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Consignee | Shipped to", 550, 454, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 370, 441, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address: ", 370, 428, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 370, 376, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 370, 363, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 370, 350, 0);
                        // Party details are drawn again from the same first item record and
                        // voucher row, so every continuation page shows the same parties.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BillTo ?? "", 80, 441, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ps.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 80, 415, 304, 441, 10, Element.ALIGN_LEFT | Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BAddress2 ?? "", 80, 402, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BCity + " - " + ps.voucher.FirstOrDefault().BPincode, 80, 389, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BMobile ?? "", 80, 376, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BGSTIN ?? "", 80, 363, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (ps.voucher.FirstOrDefault().BState ?? "") + " (" + ps.voucher.FirstOrDefault().BGSTCode + ")", 80, 350, 0);
                        if (!string.IsNullOrEmpty(v.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashCustomerName ?? "", 425, 441, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(v.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 425, 415, 685, 441, 10, Element.ALIGN_LEFT | Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashAddress2 ?? "", 425, 402, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().CashCity + " -  " + v.CashPincode, 425, 389, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashMobile ?? "", 425, 376, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().CashCustGSTIN ?? "", 425, 363, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().CashPartyState ?? "", 425, 350, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().ShipTo ?? "", 425, 441, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ps.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 425, 415, 685, 441, 10, Element.ALIGN_LEFT | Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SAddress2 ?? "", 425, 402, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SCity + " - " + ps.voucher.FirstOrDefault().SPincode, 425, 389, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SMobile ?? "", 425, 376, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SGSTIN ?? "", 425, 363, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SState + " (" + ps.voucher.FirstOrDefault().SGSTCode + ")", 425, 350, 0);
                        }
                        // These are the same dividers and item headings as on the first page; rows
                        // continue below them from y 310.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 410, 515, 410, 463);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360, 463, 360, 345);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 480, 685, 345);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 480, 820, 480);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 332, 750, 332);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "S.No.", 22, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Description", 60, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "HSN", 245, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Code ", 244, 325, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "UOM", 289, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Qty", 337, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Rate", 388, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 433, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Disc.", 477, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%", 488, 325, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Taxable", 517, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 517, 325, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "CGST", 580, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 570, 325, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "SGST", 640, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 635, 325, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IGST", 710, 335, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 700, 325, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Total", 810, 335, 0);
                    }
                }
                // After the last row, a cursor below 160 means the rows reached the totals band.
                // The page is then closed with full-height separators, and the totals and footer
                // go on a new page with no item rows. With single-line rows, 16 items leave y at
                // 310 − 160 = 150 and trigger this, while 15 leave 160 and do not. If the last
                // item already caused a break in the loop, y is back at 310 and this block is
                // skipped.
                if (y < 160)
                {
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 42, 345, 42, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 218, 345, 218, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 268, 345, 268, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 345, 310, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360, 345, 360, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 418, 345, 418, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 475, 345, 475, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 500, 345, 500, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 345, 560, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 332, 580, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 623, 345, 620, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 645, 332, 645, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 345, 685, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 710, 332, 710, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 750, 345, 750, 25);
                    // This third copy of the page header matches the one in the loop, except that
                    // y is left unchanged.
                    doc.NewPage();
                    qrExists = File.Exists("QR\\" + v.AcknowledgementNumber + ".png") ? 1 : 0;
                    if (qrExists == 1)
                    {
                        OblazoPdf.DrawImage(writer, "QR\\" + v.AcknowledgementNumber + ".png", 678, 337, 150, 150);
                    }
                    if (Msc == 1 && Msme == 1)
                    {
                        OblazoPdf.DrawImage(writer, "Icons\\MSC.png", 20, 529, 60, 50);
                        OblazoPdf.DrawImage(writer, "Icons\\MSME.png", 725, 525, 85, 60);
                    }
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 528, 820, 528);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 515, 820, 515);
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 450, 685, 450, 685, 463, 20, 463, 0.5f);
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 320, 820, 320, 820, 345, 20, 345, 0.5f);
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 155, 820, 155, 820, 170, 20, 170, 0.5f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 820, 580);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 25, 820, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 820, 580, 820, 25);
                    if (CopyName == "Original for Recipient")
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                        OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                        OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                        OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                        OblazoPdf.DrawText(cb, "", "", "255,0,0", 8, 2, CopyName, 810, 518, 0);
                    }
                    else if (CopyName == "Duplicate for Transporter")
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,255", 8, 2, CopyName, 810, 518, 0);
                    }
                    else if (CopyName == "Triplicate for Supplier")
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                        OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                        OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                        OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                        OblazoPdf.DrawText(cb, "", "", "255,255,0", 8, 2, CopyName, 810, 518, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Email : " + ps.voucher.FirstOrDefault().BranchEmail, 420, 533, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 1, ps.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, ps.voucher.FirstOrDefault().BranchAdd1 + " " + ps.voucher.FirstOrDefault().BranchCity, 420, 555, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "Phone No : " + ps.voucher.FirstOrDefault().BranchNum + "," + ps.voucher.FirstOrDefault().BranchOther1, 420, 542, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN : " + ps.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, (ps.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, CopyName, 810, 518, 0);
                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charge", 23, 506, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 105, 506, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 23, 493, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + v.FormatedNumber, 105, 493, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date", 23, 480, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 105, 480, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State", 23, 467, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + ps.voucher.FirstOrDefault().BranchState, 85, 467, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State Code", 220, 467, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + ps.voucher.FirstOrDefault().BranchGSTCode, 280, 467, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Challan No.  :", 180, 506, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Other4 ?? "", 240, 506, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "P.O. No.  :", 180, 493, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Other3 ?? "", 240, 493, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Place of Supply  :", 180, 480, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Narration ?? "", 240, 480, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Vehicle No.  :", 420, 506, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.TransportVehicleNumber ?? "", 490, 506, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "E-Way Bill No.  :", 640, 506, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, v.EwayBill ?? "", 810, 506, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "IRN :", 420, 493, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.Irn ?? "", 490, 493, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Ack. No.  :", 420, 480, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.AcknowledgementNumber ?? "", 490, 480, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Ack. Date  :", 420, 467, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, v.AcknowledgementDate ?? "", 490, 467, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Receiver | Billed to", 163, 454, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 23, 441, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address : ", 23, 428, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 376, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 363, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 350, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Consignee | Shipped to", 550, 454, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 370, 441, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address: ", 370, 428, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 370, 376, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 370, 363, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 370, 350, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BillTo ?? "", 80, 441, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ps.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 80, 415, 304, 441, 10, Element.ALIGN_LEFT | Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BAddress2 ?? "", 80, 402, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BCity + " - " + ps.voucher.FirstOrDefault().BPincode, 80, 389, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BMobile ?? "", 80, 376, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().BGSTIN ?? "", 80, 363, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (ps.voucher.FirstOrDefault().BState ?? "") + " (" + ps.voucher.FirstOrDefault().BGSTCode + ")", 80, 350, 0);
                    if (!string.IsNullOrEmpty(v.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashCustomerName ?? "", 425, 441, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(v.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 425, 415, 685, 441, 10, Element.ALIGN_LEFT | Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashAddress2 ?? "", 425, 402, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().CashCity + " -  " + v.CashPincode, 425, 389, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.CashMobile ?? "", 425, 376, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().CashCustGSTIN ?? "", 425, 363, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().CashPartyState ?? "", 425, 350, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().ShipTo ?? "", 425, 441, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ps.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 425, 415, 685, 441, 10, Element.ALIGN_LEFT | Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SAddress2 ?? "", 425, 402, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SCity + " - " + ps.voucher.FirstOrDefault().SPincode, 425, 389, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SMobile ?? "", 425, 376, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SGSTIN ?? "", 425, 363, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ps.voucher.FirstOrDefault().SState + " (" + ps.voucher.FirstOrDefault().SGSTCode + ")", 425, 350, 0);
                    }
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 410, 515, 410, 463);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360, 463, 360, 345);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 480, 685, 345);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 480, 820, 480);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 332, 750, 332);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "S.No.", 22, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Description", 60, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "HSN", 245, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Code ", 244, 325, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "UOM", 289, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Qty", 337, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Rate", 388, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 433, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Disc.", 477, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%", 488, 325, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Taxable", 517, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 517, 325, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "CGST", 580, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 570, 325, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "SGST", 640, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 635, 325, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IGST", 710, 335, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 700, 325, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Total", 810, 335, 0);
                }
                // Separators on the final page stop at 155, the bottom of the totals band, which
                // leaves the area below for the tax column, the summary table and the footer.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 42, 345, 42, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 218, 345, 218, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 268, 345, 268, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 345, 310, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360, 345, 360, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 418, 345, 418, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 475, 345, 475, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 500, 345, 500, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 345, 560, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 332, 580, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 623, 345, 623, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 645, 332, 645, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 345, 685, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 710, 332, 710, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 750, 345, 750, 155);
                // The totals row at y 158 sums all items of the voucher, not only those on the
                // final page. Rate, discount and the tax percentages get no total. The grand total
                // adds taxable and tax amounts without Round(2), as in the rows.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (ps.voucher.Sum(o => o.Quantity)).Round(2).IndianCurrency(), 358, 158, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (ps.voucher.Sum(o => o.Amount)).Round(2).IndianCurrency(), 473, 158, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (ps.voucher.Sum(o => o.TaxableAmount)).Round(2).IndianCurrency(), 557, 158, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (ps.voucher.Sum(o => o.CAmt)).Round(2).IndianCurrency(), 620, 158, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (ps.voucher.Sum(o => o.SAmt)).Round(2).IndianCurrency(), 682, 158, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (ps.voucher.Sum(o => o.IAmt)).Round(2).IndianCurrency(), 748, 158, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (ps.voucher.Sum(o => (o.TaxableAmount + o.CAmt + o.SAmt + o.IAmt))).IndianCurrency(), 810, 158, 0);
                // so now serves as the y cursor of the right-hand totals column. It starts at 144
                // and steps down 9 points per line: ps.BGST entries, Taxable Amt., the tax lines,
                // ps.AGST entries, Round Off, then Total Amount 10 points lower.
                so = 144;
                // Each BGST entry prints its Name at x 605 and its Amount at 815. With two entries
                // they land at 144 and 135, and Taxable Amt. moves down to 126.
                foreach (var obj in ps.BGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, obj.Name, 605, so, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, obj.Amount.Round(2).IndianCurrency(), 815, so, 0);
                    so -= 9;
                }
                // The taxable total here is rounded half away from zero and formatted with "N2".
                // That format uses the current culture's grouping rather than IndianCurrency, so
                // its separators can differ from the row values above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Taxable Amt.", 605, so, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(ps.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, so, 0);
                // GST is used only to compute the round-off. It is the sum over items of
                // Rebate2Amount, Rebate1Amount, TAmt and TaxableAmount, plus the tax amounts
                // chosen below.
                decimal GST = 0;
                // The bill-to GST code is compared with the branch's. Different codes print one
                // IGST line and add IAmt to GST; equal codes print CGST and SGST lines and add
                // CAmt and SAmt. The cursor then moves past the lines just drawn. For example,
                // with no BGST entries and equal codes: Taxable Amt. at 144, CGST at 135, SGST at
                // 126, and so ends at 117. With different codes, IGST prints at 135 and so ends at
                // 126.
                if (ps.voucher.FirstOrDefault().BGSTCode != ps.voucher.FirstOrDefault().BranchGSTCode)
                {
                    GST = ps.voucher.Sum(o => o.Rebate2Amount) + ps.voucher.Sum(o => o.Rebate1Amount) + ps.voucher.Sum(o => o.IAmt) + ps.voucher.Sum(o => o.TAmt) + ps.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "IGST", 605, so - 9, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(ps.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, so - 9, 0);
                    so -= 18;
                }
                else
                {
                    GST = ps.voucher.Sum(o => o.Rebate2Amount) + ps.voucher.Sum(o => o.SAmt) + ps.voucher.Sum(o => o.CAmt) + ps.voucher.Sum(o => o.TAmt) + ps.voucher.Sum(o => o.TaxableAmount) + ps.voucher.Sum(o => o.Rebate1Amount); 
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "CGST", 605, so - 9, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(ps.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, so - 9, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "SGST", 605, so - 18, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(ps.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, so - 18, 0);
                    so -= 27;

                }
                // AGST entries follow the tax lines with the same 9-point step and, like the BGST
                // entries, are formatted with IndianCurrency rather than "N2".
                foreach (var obj in ps.AGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, obj.Name, 605, so, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, obj.Amount.Round(2).IndianCurrency(), 815, so, 0);
                    so -= 9;
                }
                // Round Off is GST rounded to a whole number minus GST rounded to two decimals,
                // both half away from zero. For GST 1234.56 it is 1235 − 1234.56 = 0.44. For
                // 1234.49 it is 1234 − 1234.49 = −0.49. For 1234.50 it is 1235 − 1234.50 = 0.50.
                var otherAmount = Math.Round(GST, MidpointRounding.AwayFromZero) - Math.Round(GST, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Round Off", 605, so, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(otherAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, so, 0);
                // Total Amount is drawn 10 points below Round Off. Continuing the example with no
                // AGST entries, Round Off is at 117 and Total Amount at 107.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 605, so - 10, 0);
                // The printed total and the amount in words both come from v.Amount, not from GST
                // plus the round-off. ConvertAmount turns that value into the words text.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(v.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, so - 10, 0);
                // The amount-in-words line sits at y 143 on the left, just above the rule at 140
                // that opens the tax summary table.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Total Invoice Amount :  In Words : Rs. " + ConvertAmount(v.Amount), 28, 143, 0);

                // The rule at 140 spans x 20 to 595. The vertical at 595 runs from 155 to the
                // frame bottom and separates the left footer area from the totals column.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 140, 595, 140);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 595, 155, 595, 25);
                // Tax summary headings sit on row 131, underlined at 130 from x 20 to 418. Column
                // separators run from 140 down to 80 at 48, 98, 178, 238, 298 and 358.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "GST%", 22, 131, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Quantity", 50, 131, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Taxable Amt.", 100, 131, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "SGST", 208, 131, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "CGST", 268, 131, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "IGST", 328, 131, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Amount", 388, 131, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 130, 418, 130);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 48, 140, 48, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 98, 140, 98, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 178, 140, 178, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 238, 140, 238, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 140, 298, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 358, 140, 358, 80);
                // The summary rows come from a separate query over this voucher's VoucherMetas.
                // Rows are grouped by the tax category's GST percentage and by CPer, SPer and
                // IPer, and tax, taxable amount, quantity and amount are summed per group. Because
                // the join to TaxCategories is a LEFT JOIN, items without a matching category are
                // kept, with a null GST value. The result replaces what GetVoucher put in
                // ps.hsnSummary.
                ps.hsnSummary = db.Query<VoucherPrintHSNSummary>("SELECT TaxCategories.GST AS GSTPer, Sum(VoucherMetas.CAmt) AS CGST, Sum(VoucherMetas.SAmt) AS SGST, Sum(VoucherMetas.IAmt) AS IGST, Sum(VoucherMetas.TaxableAmount) AS TaxableAmount,Sum(VoucherMetas.Quantity) AS Quantity, VoucherMetas.CPer AS CGSTPer, VoucherMetas.SPer AS SGSTPer, VoucherMetas.IPer AS IGSTPer, Sum(VoucherMetas.Amount) as Amount FROM(VoucherMetas LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id) LEFT JOIN TaxCategories ON VoucherMetas.TaxCategoryId = TaxCategories.Id WHERE(((VoucherMetas.VoucherId) = @id)) GROUP BY TaxCategories.GST, VoucherMetas.CPer, VoucherMetas.SPer, VoucherMetas.IPer;", new { id }).ToList();
                // Summary rows start at y 121 and move down 10 points each, in ascending GST
                // percentage: 121, 111, 101, 91 and so on.
                var hsnY = 121;
                foreach(var obj in ps.hsnSummary.OrderBy(o => o.GSTPer))
                {
                    // Summary cells go through IndianCurrency without a Round(2) call. SGST is
                    // drawn before CGST, matching the heading order at 208 and 268.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.GSTPer.IndianCurrency(), 45, hsnY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.Quantity.IndianCurrency(), 94, hsnY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.TaxableAmount.IndianCurrency(), 174, hsnY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.SGST.IndianCurrency(), 235, hsnY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.CGST.IndianCurrency(), 295, hsnY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.IGST.IndianCurrency(), 355, hsnY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, obj.Amount.IndianCurrency(), 415, hsnY, 0);
                    hsnY -= 10;
                }
                    // The vertical at 418 separates the summary table from the bank details and
                    // runs from 140 to the frame bottom at 25.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 418, 140, 418, 25);
                // Bank details come from the first item record's Bank1 fields. Name and branch are
                // joined with a space, and the account number and IFSC print as empty text when
                // null.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details", 422, 115, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Bank Name :", 422, 105, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ps.voucher.FirstOrDefault().Bank1Name + " " + ps.voucher.FirstOrDefault().Bank1Branch, 484, 105, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Account No. :", 422, 95, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ps.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 484, 95, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "IFSC :", 422, 85, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ps.voucher.FirstOrDefault().Bank1IFSC ?? "", 484, 85, 0);
                // The full-width rule at 80 separates the summary and bank details above from the
                // terms, declaration and signature lines below.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 80, 820, 80);
                // The customer signature label sits under the bank column at x 500. The
                // declaration, the "For" business-name line and "Authorised Signatory" are placed
                // at x 815 in the right column.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Customer Signature", 500, 30, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 815, 70, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + ps.voucher.FirstOrDefault().BusinessName, 815, 60, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Authorised Signatory", 815, 30, 0);
                // The terms are fixed text, except that the jurisdiction clause inserts the branch
                // city from the first item record.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 70, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "1. Goods once sold can not be taken back or exchange.", 28, 60, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "2. No Guarantee No Claim.", 28, 50, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "3. All disputes subject to " + ps.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 40, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "4. Interest will be charged @ 18% per annum if payment is not made at the time of Due Date.", 28, 30, 0);
                // The strip below the frame at y 15 stamps the generation date and time from
                // DateTime.Now, so two renders of the same voucher differ in these fields.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Oblazo Software", 25, 15, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Date : " + DateTime.Now.ToString("dd-MMM-yyyy"), 200, 15, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Time : " + DateTime.Now.ToString("HH:mm tt"), 500, 15, 0);

                // CloseStream = false keeps memoryStream open when the document closes.
                // doc.Close() writes out the rest of the PDF, so ToArray has to come after it to
                // return a complete file.
                writer.CloseStream = false;
                doc.Close();
                var list = memoryStream.ToArray();
                return list;
            }
        }
    }
}
