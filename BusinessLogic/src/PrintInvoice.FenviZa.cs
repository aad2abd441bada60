/*
 * Builds a GST tax invoice for one voucher as an A4 PDF and returns the PDF bytes. FenviZa reads
 * the voucher header with Dapper and the printable rows through GetVoucher over one SQL
 * connection. It then paints every label, value and rule at fixed point coordinates on the
 * writer's direct content through the OblazoPdf helpers. The page header (logo, QR image, seller
 * block, invoice and transport block, billed-to and shipped-to blocks, item column titles) is
 * painted on the first page, again after every item-overflow page break, and once more on an extra
 * page when too little room is left for the totals. Item rows run down the page, and only the last
 * page gets the totals box, tax breakdown, amount in words, dispatch and bank details, terms and
 * signature block. The document is closed before the memory stream is read, because iTextSharp
 * writes the closing PDF structures on Close.
 */
using iTextSharp.text.pdf;
using iTextSharp.text;
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dapper;
using BusinessLogic.Models;
using System.IO;
using System.Net.Mail;
using MimeKit;
using System.Globalization;
using RestSharp;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {

        /// <summary>
        /// id picks the voucher. Request is used only to look up the connection string through
        /// Utility.GetDbConnectionString. CopyName is printed at the top right of every page, so
        /// each call renders one copy. The result is the finished PDF as a byte array built in
        /// memory. Nothing is written to disk, though the logo and QR images are read from disk
        /// when they exist.
        /// </summary>
        public static byte[] FenviZa(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection stays open for the whole method, but both queries run before any
            // drawing. The using block disposes the connection only after the PDF bytes are copied
            // out at the end.
            using (IDbConnection db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper binds the anonymous object's id property to @id. FirstOrDefault yields
                // null when no voucher has this Id. voucher is then dereferenced with no check,
                // starting with the QR file test, so an unknown id ends in a
                // NullReferenceException rather than an empty PDF.
                var voucher = db.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                // printdata carries three collections used below: voucher (the printable rows),
                // BGST and AGST (name/amount pairs printed in the totals box). Header fields are
                // read from printdata.voucher.FirstOrDefault() throughout, so at least one row is
                // required. The item table and every sum iterate over all rows.
                var printdata = GetVoucher(id, db);

                CultureInfo hindi = new CultureInfo("hi-IN");
                // Page size is A4 in PDF points (595 × 842), with the origin at the bottom-left
                // corner, so larger y values sit higher on the page. Everything is drawn on the
                // direct content at absolute coordinates, so the 15-point margins do not move any
                // of the drawn content.
                Document _document = new Document(PageSize.A4, 15f, 15f, 15f, 15f);
                // The PDF is written into this in-memory stream. Because CloseStream is set to
                // false before closing, the stream is still usable when its bytes are copied out
                // at the end.
                MemoryStream ms = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(_document, ms);
                // The document is opened before anything is drawn, so the first page exists when
                // the first DrawImage and DrawText calls run.
                _document.Open();
                // A single canvas serves every page. After _document.NewPage() the same cb draws
                // onto the new current page, which is why the page-break blocks keep using cb
                // without fetching it again.
                PdfContentByte cb = writer.DirectContent;


                // Both strings are filled once on the first page and reused unchanged when the
                // header is repainted after page breaks. This is why they are declared outside the
                // item loop and the break blocks. Shipping holds whichever shipped-to address the
                // cash-customer test below selects.
                string Shipping = "";
                string address = "";

                // The path is relative, so it resolves against the process's current directory. If
                // the file is missing, the logo is simply not drawn and the rest of the page is
                // unaffected. The same check and placement (125 × 125 at x 8, y 678) is repeated
                // on every page.
                if (File.Exists("Icons/FenviZa.png"))
                {
                    OblazoPdf.DrawImage(writer, "Icons/FenviZa.png", 8, 678, 125, 125);
                }

                // The QR image file is looked up by the acknowledgement number, under a QR folder
                // written with a Windows-style separator. Like the logo, it is drawn at the top
                // right (x 430, y 662, 150 × 150) only when the file exists.
                if (File.Exists(@"QR\" + voucher.AcknowledgementNumber + ".png"))
                {
                    OblazoPdf.DrawImage(writer, @"QR\" + voucher.AcknowledgementNumber + ".png", 430, 662, 150, 150);
                }

                // The top strip sits at y 824, near the 842-point top edge. VoucherSeries comes
                // from the first printdata row and CopyName is anchored at x 585, the right border
                // used by the frame rules. The IRN and acknowledgement labels and values that
                // follow fill the band between the frame rules at y 665 and 635.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printdata.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Irn ?? "", 50, 655);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementNumber ?? "", 70, 640);
                // AcknowledgementDate is printed exactly as stored. Unlike the invoice date, it is
                // not parsed or reformatted here.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementDate ?? "", 370, 640);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "(Under Rule 7 of Tax Invoice Rules 2017 & sec 31, sub-section 1 of GST Act)", 305, 805);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "|| RADHEY RADHEY ||", 305, 790);
                // The seller block starts at x 123, beside the logo. The business name is drawn at
                // 17 points; the lines below use 9 or 10 points and step down 15 points apiece,
                // from 760 to 670.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, printdata.voucher.FirstOrDefault().BusinessName, 123, 770);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, "Iron & Steel Merchant, Suppliers, Rolling Materials, Scrap & Processor", 123, 760);
                // A null BranchAdd1 concatenates as empty, leaving a lone comma on this line. The
                // next line guards BranchAdd2 with ?? "" instead.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchAdd1 + ",", 123, 745);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchAdd2 ?? "", 123, 730);
                // State and pincode are joined with a single space. Either part being null just
                // drops out of the concatenation.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchState + " " + printdata.voucher.FirstOrDefault().BranchPincode, 123, 715);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123, 700);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 300, 700);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 685);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 670);
                // Seller values sit 62 points right of their labels for GSTIN, mobile and email (x
                // 185), and at x 340 for PAN, whose label starts at x 300.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchGSTIN ?? "", 185, 700);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BusinessPAN ?? "", 340, 700);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchNum ?? "", 185, 685);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchEmail ?? "", 185, 670);
                // Invoice details use two columns between the rules at y 635 and 575. Labels sit
                // at x 23 on the left and x 307 on the right, and values sit at x 112 and x 430,
                // stepping down 15 points per row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 610);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 200, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 475);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 463);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 463);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 463);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 463);
                // The reverse-charge value is the fixed text "No". It is not read from the
                // voucher.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 112, 625);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 112, 610);
                // Utility.ToDate converts the stored VoucherDate. The format gives a two-digit
                // day, an abbreviated month name and a four-digit year, joined by hyphens. The
                // month abbreviation follows the thread's current culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 112, 595);
                // The invoice State and State Code fields show the seller branch's state and GST
                // code, not the buyer's.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BranchState, 112, 580);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BranchGSTCode, 265, 580);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().TransporterName ?? "", 430, 625);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber ?? "", 430, 610);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber ?? "", 430, 595);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill ?? "", 430, 580);

                // This is the billed-to street address, joined once for reuse on later pages. A
                // null part becomes empty, so a missing BAddress2 leaves a trailing comma and
                // space.
                address = printdata.voucher.FirstOrDefault().BAddress1 + ", " + printdata.voucher.FirstOrDefault().BAddress2;
                // The billed-to name is laid out in a box from x 23 to 304 (the centre divider)
                // and from y 540 to 560, so a long name can wrap inside the box. When BillTo is
                // null, the fallback text is a comma and a space.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(printdata.voucher.FirstOrDefault().BillTo ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 23, 540, 304, 560, 10, Element.ALIGN_TOP);
                // The address box sits directly under the name box, from y 520 to 540, over the
                // same width.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 23, 520, 304, 540, 10, Element.ALIGN_TOP);
                // City and pincode are joined with " - ", printed at y 510. The mobile, GSTIN, PAN
                // and state values follow at y 500, 487, 475 and 463, matching the bold labels
                // drawn earlier at x 23.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BCity + " - " + printdata.voucher.FirstOrDefault().BPincode, 23, 510);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BMobile ?? "", 75, 500);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BPAN ?? "", 75, 475);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BState ?? "", 75, 463);
                // BGSTCode is printed beside the left "State Code :" label. The same field is
                // compared with BranchGSTCode further down to choose between IGST and CGST plus
                // SGST.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BGSTCode ?? "", 260, 463);


                // A non-blank CashCustomerName switches the shipped-to block to the cash fields.
                // Name, address and mobile come from the voucher record, and city comes from the
                // first printdata row. No GSTIN or PAN labels or values are drawn in that case.
                // Otherwise the block uses the ShipTo and S-prefixed fields. The same test is
                // repeated on every repainted page, so all pages show the same consignee layout.
                if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                {
                    // Cash address parts are joined with ", ". Nulls become empty, as with the
                    // billed-to address.
                    Shipping = voucher.CashAddress1 + ", " + voucher.CashAddress2;
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashCustomerName ?? "", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 540, 575, 560, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Shipping, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 520, 575, 540, 10, Element.ALIGN_TOP);
                    // The cash city is printed alone at y 510, without the " - pincode" suffix
                    // that the other branch adds.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().CashCity ?? "", 308, 510);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 360, 500);
                }
                else
                {
                    // For a registered consignee, the shipped-to address is built from SAddress1
                    // and SAddress2. The boxes use the right half of the page, from x 308 to 575.
                    Shipping = printdata.voucher.FirstOrDefault().SAddress1 + ", " + printdata.voucher.FirstOrDefault().SAddress2;
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 475);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(printdata.voucher.FirstOrDefault().ShipTo ?? "", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 540, 575, 560, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Shipping, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 520, 575, 540, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SCity + " - " + printdata.voucher.FirstOrDefault().SPincode, 308, 510);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SMobile ?? "", 360, 500);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SPAN ?? "", 360, 475);
                }
                // The consignee's state and state code are always taken from SState and SGSTCode,
                // even in the cash-customer branch, so that branch still prints them from the
                // printdata row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SState ?? "", 360, 463);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SGSTCode ?? "", 500, 463);

                // Both captions sit at y 565, between the rules at 575 and 560. One is drawn over
                // each half of the page, which is split at x 304.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565);

                // Column titles sit at y 441, between the rules at 458 and 428. The matching
                // vertical dividers are at x 55, 304, 370, 410, 460 and 520 (518 on the last
                // page). When a column is moved, its title, its row values and its dividers in
                // every frame block must move together.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 380, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 425, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 480, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 441);


                // y is the baseline of the next item row, starting just under the title rule at
                // 428. sno is not reset on page breaks, so serial numbers keep counting across
                // pages.
                int y = 418; int sno = 1;
                // Rows are printed in Serial order. The header fields elsewhere come from the
                // first row in the order GetVoucher returned, not from this sorted order.
                foreach (var i in printdata.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, sno.ToString(), 40, y);
                    // Item name and remark are joined with a space into one DrawText string.
                    // Unlike the address blocks, it is not placed in a column box.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, i.ItemName + " " + i.Remark, 58, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, i.HSNCode ?? "", 320, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, i.Variant ?? "", 378, y);
                    // Rows flagged with MetaIsService == 1 leave Qty and Rate blank, but their
                    // taxable value is still printed. The total quantity further down leaves out
                    // the same rows.
                    if (i.MetaIsService != 1)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, (i.Quantity).Round(3).ToString(), 440, y);
                        // Amounts are rounded half away from zero to two places, then formatted
                        // with N2, which adds group separators; for example, 1234.565 prints as
                        // 1,234.57. They are anchored at x 515 and 580, inside the right edges of
                        // the Rate and Taxable Value columns.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(i.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515, y);
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(i.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y);
                    // Each row uses 15 points. Rows are drawn at 418, 403, …, 43, which is 26 rows
                    // per page. After the 26th row, y becomes 28, which is below 40, so the page
                    // is finished and a new one is started.
                    y = y - 15; sno = sno + 1;
                    if (y < 40)
                    {
                        // This closes a full item page. The outer border runs from x 20 to 585 and
                        // from y 25 to 818, plus the header rules. The column dividers run down to
                        // the bottom border at 25 because no totals box appears on this page.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 458, 585, 458);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 428, 585, 428);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 458, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 458, 370, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 410, 458, 410, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 458, 460, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 458, 520, 25);
                        // After NewPage, y returns to the first row position and the whole header
                        // is painted again. This block must stay in step with the first-page
                        // header and with the extra-page block after the loop, or the pages will
                        // differ.
                        _document.NewPage();
                        y = 418;

                        if (File.Exists("Icons/FenviZa.png"))
                        {
                            OblazoPdf.DrawImage(writer, "Icons/FenviZa.png", 8, 678, 125, 125);
                        }

                        if (File.Exists(@"QR\" + voucher.AcknowledgementNumber + ".png"))
                        {
                            OblazoPdf.DrawImage(writer, @"QR\" + voucher.AcknowledgementNumber + ".png", 430, 662, 150, 150);
                        }

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printdata.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Irn ?? "", 50, 655);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementNumber ?? "", 70, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementDate ?? "", 370, 640);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "(Under Rule 7 of Tax Invoice Rules 2017 & sec 31, sub-section 1 of GST Act)", 305, 805);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "|| RADHEY RADHEY ||", 305, 790);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, printdata.voucher.FirstOrDefault().BusinessName, 123, 770);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, "Iron & Steel Merchant, Suppliers, Rolling Materials, Scrap & Processor", 123, 760);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchAdd1 + ",", 123, 745);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchAdd2 ?? "", 123, 730);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchState + " " + printdata.voucher.FirstOrDefault().BranchPincode, 123, 715);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123, 700);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 300, 700);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 685);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 670);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchGSTIN ?? "", 185, 700);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BusinessPAN ?? "", 340, 700);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchNum ?? "", 185, 685);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchEmail ?? "", 185, 670);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 610);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 200, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 475);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 463);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 463);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 463);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 463);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 112, 625);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 112, 610);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 112, 595);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BranchState, 112, 580);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BranchGSTCode, 265, 580);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().TransporterName ?? "", 430, 625);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber ?? "", 430, 610);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber ?? "", 430, 595);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill ?? "", 430, 580);

                        // The billed-to address reuses the address string built for the first
                        // page. It is not recomputed from printdata.
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(printdata.voucher.FirstOrDefault().BillTo ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 23, 540, 304, 560, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 23, 520, 304, 540, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BCity + " - " + printdata.voucher.FirstOrDefault().BPincode, 23, 510);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BMobile ?? "", 75, 500);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BPAN ?? "", 75, 475);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BState ?? "", 75, 463);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BGSTCode ?? "", 260, 463);


                        // On repeated pages, the cash-customer branch reuses the Shipping string
                        // built on the first page.
                        if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashCustomerName ?? "", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 540, 575, 560, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Shipping, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 520, 575, 540, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().CashCity ?? "", 308, 510);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 360, 500);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 475);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(printdata.voucher.FirstOrDefault().ShipTo ?? "", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 540, 575, 560, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Shipping, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 520, 575, 540, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SCity + " - " + printdata.voucher.FirstOrDefault().SPincode, 308, 510);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SMobile ?? "", 360, 500);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SPAN ?? "", 360, 475);
                        }
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SState ?? "", 360, 463);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SGSTCode ?? "", 500, 463);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 380, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 425, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 480, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 441);
                    }
                }

                // The totals box occupies the area from y 235 down, so the last page needs y at
                // 235 or more. Up to 12 rows on the last page fit: after 12 rows, y is 238. A 13th
                // row leaves y at 223, which forces this extra page. If the item loop has just
                // broken a page, y is 418 and no extra page is made.
                if (y < 235)
                {
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 458, 585, 458);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 428, 585, 428);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 458, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 458, 370, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 410, 458, 410, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 458, 460, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 458, 520, 25);
                    // The extra page gets the full header and column titles but no item rows. y is
                    // not reset here because nothing below reads it again. The totals and closing
                    // frame that follow are drawn on this page.
                    _document.NewPage();
                    if (File.Exists("Icons/FenviZa.png"))
                    {
                        OblazoPdf.DrawImage(writer, "Icons/FenviZa.png", 8, 678, 125, 125);
                    }

                    if (File.Exists(@"QR\" + voucher.AcknowledgementNumber + ".png"))
                    {
                        OblazoPdf.DrawImage(writer, @"QR\" + voucher.AcknowledgementNumber + ".png", 430, 662, 150, 150);
                    }

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printdata.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Irn ?? "", 50, 655);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementNumber ?? "", 70, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementDate ?? "", 370, 640);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "(Under Rule 7 of Tax Invoice Rules 2017 & sec 31, sub-section 1 of GST Act)", 305, 805);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "|| RADHEY RADHEY ||", 305, 790);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, printdata.voucher.FirstOrDefault().BusinessName, 123, 770);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, "Iron & Steel Merchant, Suppliers, Rolling Materials, Scrap & Processor", 123, 760);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchAdd1 + ",", 123, 745);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchAdd2 ?? "", 123, 730);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchState + " " + printdata.voucher.FirstOrDefault().BranchPincode, 123, 715);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123, 700);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 300, 700);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 685);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 670);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchGSTIN ?? "", 185, 700);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BusinessPAN ?? "", 340, 700);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchNum ?? "", 185, 685);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printdata.voucher.FirstOrDefault().BranchEmail ?? "", 185, 670);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 610);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 200, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 475);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 463);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 463);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 463);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 463);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 112, 625);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 112, 610);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 112, 595);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BranchState, 112, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BranchGSTCode, 265, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().TransporterName ?? "", 430, 625);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber ?? "", 430, 610);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber ?? "", 430, 595);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill ?? "", 430, 580);

                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(printdata.voucher.FirstOrDefault().BillTo ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 23, 540, 304, 560, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 23, 520, 304, 540, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BCity + " - " + printdata.voucher.FirstOrDefault().BPincode, 23, 510);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BMobile ?? "", 75, 500);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BPAN ?? "", 75, 475);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BState ?? "", 75, 463);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().BGSTCode ?? "", 260, 463);

                    if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashCustomerName ?? "", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 540, 575, 560, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Shipping, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 520, 575, 540, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().CashCity ?? "", 308, 510);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 360, 500);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 475);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(printdata.voucher.FirstOrDefault().ShipTo ?? "", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 540, 575, 560, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Shipping, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 520, 575, 540, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SCity + " - " + printdata.voucher.FirstOrDefault().SPincode, 308, 510);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SMobile ?? "", 360, 500);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SPAN ?? "", 360, 475);
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SState ?? "", 360, 463);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().SGSTCode ?? "", 500, 463);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 380, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 425, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 480, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 441);
                }
                // This frame is drawn once, on the last page only. It repeats the border and
                // header rules, but the column dividers stop higher: at 235, the bottom of the
                // item area, or at 210 for the Qty, Rate and Taxable columns, leaving a sums row
                // at y 220.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 458, 585, 458);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 428, 585, 428);

                // These rules split the closing area. The rule at 235 tops the totals area; rules
                // at 190 and 145 divide the left side into dispatch, bank and remark sections; the
                // rule at 210 sits under the sums row on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 235, 585, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 190, 370, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 210, 585, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 145, 370, 145);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 458, 55, 235);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 235);
                // The divider at x 370 runs down to 145 and separates the left-hand sections from
                // the totals box. The rules drawn after the totals extend it to wherever the
                // totals end.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 458, 370, 145);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 410, 458, 410, 210);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 458, 460, 210);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 518, 458, 518, 210);

                // The rule at y 90 separates the amount-in-words lines (115 to 95) from the terms
                // and signature block below.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 90, 585, 90);


                // Total quantity adds only non-service rows, matching the rows where Qty was
                // printed. The taxable sum next to it includes every row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printdata.voucher.Where(o => o.MetaIsService != 1).Sum(o => o.Quantity).Round(3).ToString(), 440, 220);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printdata.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 220);


                // footerY is the baseline of the next totals line. It starts at 200, just under
                // the sums row, and moves down 10 points per printed line, so every entry added
                // here pushes the ones after it lower.
                int footerY = 200;
                // BGST entries are printed, in the order given, before the taxable amount. Each
                // one takes a single 10-point step.
                foreach (var i in printdata.BGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, i.Name, 375, footerY);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(i.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY);
                    footerY = footerY - 10;
                }

                // The taxable amount repeats the same rounded sum shown in the sums row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, footerY);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printdata.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY);
                footerY = footerY - 10;

                decimal totalTaxcalculation = 0;
                // Tax lines depend on comparing the billed-to GST code with the branch GST code.
                // Different codes print a single IGST line, because supply between states attracts
                // IGST. Equal codes print CGST and SGST lines. Only the first row's codes are
                // compared, and the shipped-to state code plays no part.
                if (printdata.voucher.FirstOrDefault().BGSTCode != printdata.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // The inter-state total adds both rebate amounts, IGST, TCS and the taxable
                    // value over all rows. It feeds only the Round Off figure below. The
                    // percentage in the label is the first row's IPer.
                    totalTaxcalculation = printdata.voucher.Sum(o => o.Rebate2Amount) + printdata.voucher.Sum(o => o.Rebate1Amount) + printdata.voucher.Sum(o => o.IAmt) + printdata.voucher.Sum(o => o.TAmt) + printdata.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST @ " + printdata.voucher.FirstOrDefault().IPer.Round(2).ToString() + " %", 375, footerY);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printdata.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY);
                    footerY = footerY - 10;
                }
                else
                {
                    // The intra-state total uses SGST plus CGST in place of IGST. The other terms
                    // are the same as in the inter-state branch.
                    totalTaxcalculation = printdata.voucher.Sum(o => o.Rebate2Amount) + printdata.voucher.Sum(o => o.Rebate1Amount) + printdata.voucher.Sum(o => o.SAmt) + printdata.voucher.Sum(o => o.CAmt) + printdata.voucher.Sum(o => o.TAmt) + printdata.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST @ " + printdata.voucher.FirstOrDefault().CPer.Round(2).ToString() + " %", 375, footerY);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printdata.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY);
                    // SGST is drawn 10 points under CGST. footerY then drops by 20 to pass both
                    // lines.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST @ " + printdata.voucher.FirstOrDefault().SPer.Round(2).ToString() + " %", 375, footerY - 10);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printdata.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY - 10);
                    footerY = footerY - 20;
                }

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GST Total", 375, footerY);
                // The GST total adds IAmt, SAmt and CAmt for every row, whichever branch printed
                // the detail lines above. The same sum is spelled out in words further down.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printdata.voucher.Sum(o => o.IAmt + o.SAmt + o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY);
                footerY = footerY - 10;

                // AGST entries follow the GST total. Each one takes a 10-point step.
                foreach (var hsn in printdata.AGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, hsn.Name, 375, footerY);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(hsn.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY);
                    footerY = footerY - 10;
                }

                // The TCS rate comes from the first row and the amount is summed over all rows.
                // footerY is not lowered after this line; Round Off, Total Amount and the closing
                // rule use fixed offsets of 10, 20 and 25 from it instead.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS @ " + printdata.voucher.FirstOrDefault().TPer.Round(2).ToString() + " %", 375, footerY);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printdata.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY);

                // Round off is the total rounded to whole units minus the total rounded to two
                // places, both half away from zero. For example, 1234.567 gives 1235 − 1234.57 =
                // 0.43, and 1234.40 gives 1234 − 1234.40 = −0.40.
                decimal discount = Math.Round(totalTaxcalculation, MidpointRounding.AwayFromZero) - Math.Round(totalTaxcalculation, 2, MidpointRounding.AwayFromZero);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, footerY - 10);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(discount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY - 10);


                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, footerY - 20);
                // The printed total is the stored voucher.Amount, rounded to two places. It is not
                // derived from totalTaxcalculation or the round-off figure.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY - 20);

                // This rule and the vertical rule below close the totals box at footerY - 25, so the
                // box grows with the number of BGST and AGST rows. Too many rows would run into
                // the footer rules at y = 90.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, footerY - 25, 585, footerY - 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 145, 370, footerY - 25);

                // The invoice amount and the GST sum are turned into words by ConvertAmount, using
                // the same inputs as the Total Amount and GST Total lines.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 115);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice : Rs. " + ConvertAmount(voucher.Amount), 30, 105);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GST : Rs. " + ConvertAmount(printdata.voucher.Sum(o => o.IAmt + o.SAmt + o.CAmt)), 30, 95);

                // The left-hand section labels use fixed positions. Dispatch is at 225, bank
                // details run from 180 to 150 in 10-point steps, and the remark is at 130. They do
                // not move with the number of item or tax rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 30, 225);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Remark :", 30, 130);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 180);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 170);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch : ", 30, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 30, 150);

                // An empty or null DispatchFrom prints "Not Applicable". The dispatch city, state,
                // pincode and GSTIN lines below are printed either way.
                if (string.IsNullOrEmpty(printdata.voucher.FirstOrDefault().DispatchFrom))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Not Applicable", 110, 225);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().DispatchFrom ?? "", 110, 225);
                }

                // The remark shows the first row's Narration, or nothing when it is null.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().Narration ?? "", 80, 130);


                // Null parts drop out of the concatenation, so an empty dispatch address still
                // prints its ", " and " - " separators.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().DispatchFromCity + ", " + printdata.voucher.FirstOrDefault().DispatchFromState + " - " + printdata.voucher.FirstOrDefault().DispatchFromPincode, 30, 210);
                // The state code shown is the first two characters of the dispatch GSTIN; in the
                // GSTIN format these two digits are the state code. The null and length check
                // leaves it blank for a missing or one-character GSTIN, so Substring never throws.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN : " + printdata.voucher.FirstOrDefault().DispatchFromGSTIN + "            State Code : " + (printdata.voucher.FirstOrDefault().DispatchFromGSTIN != null && printdata.voucher.FirstOrDefault().DispatchFromGSTIN.Length >= 2 ? printdata.voucher.FirstOrDefault().DispatchFromGSTIN.Substring(0, 2) : ""), 30, 195);
                // Bank values are printed bold at x 150, level with their labels. Null fields
                // print as empty.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().Bank1Name ?? "", 150, 180);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 170);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().Bank1Branch ?? "", 150, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printdata.voucher.FirstOrDefault().Bank1IFSC ?? "", 150, 150);

                // Terms start at y 80 on the left. The certification text, "For" the business name
                // and the signatory caption are anchored at x 580 on the right, and the lowest
                // lines sit at y 35, just above the bottom border at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 80);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 80);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + printdata.voucher.FirstOrDefault().BusinessName, 580, 70);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 28, 65);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 55);
                // The jurisdiction clause names the first row's BranchCity. A null city leaves the
                // gap empty.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. All disputes subject to " + printdata.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 45);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Interest will be changed @ 18% p.a. if payment is not made at the time of Due Date.", 28, 35);
                // With CloseStream set to false, closing the document does not close ms as well.
                writer.CloseStream = false;
                // Close writes the PDF's closing structures. Reading ms before this point would
                // give an incomplete file.
                _document.Close();

                // ToArray copies the finished PDF out of the memory stream. The byte array is
                // returned before the using block disposes the connection.
                byte[] bytes = ms.ToArray();
                return bytes;
            }
        }

    }
}
