/*
 * Renders one sales voucher as a landscape A4 tax invoice PDF and returns its bytes. It loads the
 * voucher header row with Dapper and a print model from GetVoucher over a single SQL connection,
 * then paints every label, rule and value at fixed point coordinates through the static drawing
 * helper onto the writer's direct content. Line items run downward from y 310. When they run out
 * of room, the column dividers are closed off, a new page is started and the whole header is drawn
 * again before rows continue. The last page carries the column totals, the tax and round-off
 * lines, a per-rate GST summary queried separately on the same connection, bank details, terms and
 * signature text.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using Zen.Barcode;
using Camera = iTextSharp.text.Image;
using Rectangle = iTextSharp.text.Rectangle;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Builds the invoice for voucher id. The request is used only to obtain the connection
        /// string. CopyName is both the printed copy label and the key that picks the header color.
        /// The finished PDF comes back as a byte array and nothing is written to disk. The Vouchers
        /// query must find a row and oPrintFormat.voucher must hold at least one line. Header and
        /// party fields are read straight from the first line, so an empty sequence surfaces as a
        /// NullReferenceException.
        /// </summary>
        public static byte[] BelvedexForBackup20220331(string id, HttpRequestMessage Request, string CopyName)
        {
            // oVoucher is the header row from the Vouchers table, supplying the number, date,
            // transport, cash-customer and total fields. oPrintFormat carries the line rows and
            // the footer lists that GetVoucher returns.
            Voucher oVoucher;
            PrintFormat oPrintFormat;
            CultureInfo hi;
            // The connection is disposed when the using block ends, which happens after the byte
            // array has been built. GetVoucher and both Dapper queries share it, so every database
            // read happens inside this block. Dapper opens the connection itself if it is still
            // closed.
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // @id binds from the anonymous object's id property. FirstOrDefault yields null
                // when no voucher matches, and the later oVoucher reads would then throw.
                oVoucher = con.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                // GetVoucher supplies the print model. Its voucher sequence feeds the item table
                // and every branch, buyer and consignee field. Its BGST and AGST lists feed the
                // footer lines printed before and after the tax amounts.
                oPrintFormat = GetVoucher(id, con);
                hi = new CultureInfo("hi-IN");
                // Rotated A4 is landscape, 842 points wide by 595 high. All coordinates below are
                // points measured from the bottom-left corner, and the drawn frame spans x 20 to
                // 820 and y 25 to 580.
                Document doc = new Document(PageSize.A4.Rotate());
                // SetPageSize governs pages added later, so each NewPage call below also produces
                // a landscape page.
                doc.SetPageSize(PageSize.A4.Rotate());
                // The PDF is built entirely in memory, and its bytes are copied out once the
                // document is closed.
                MemoryStream memoryStream = new MemoryStream();
                // The writer has to be attached before doc.Open, because iTextSharp binds a
                // document to its writers when the document is opened.
                PdfWriter instance = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                // All drawing goes through the writer's direct content, which places text and
                // graphics at absolute coordinates on the current page. After each NewPage, the
                // same object draws onto the new page.
                PdfContentByte pdfContentByte = instance.DirectContent;
                // Relative paths resolve against the process's current working directory. The two
                // flags gate the logo pair together, so if either file is missing, neither image
                // is drawn on any page.
                int MSC = System.IO.File.Exists("Icons\\MSC.png") ? 1 : 0;
                int MSME = System.IO.File.Exists("Icons\\MSME.png") ? 1 : 0;
                if ((MSC == 1) && (MSME == 1))
                {
                    // One logo sits at the top-left inside the frame and the other at the
                    // top-right, both above the rule at 528.
                    OblazoPdf.DrawImage(instance, "Icons\\MSC.png", 20, 529, 60, 50);
                    OblazoPdf.DrawImage(instance, "Icons\\MSME.png", 725, 525, 85, 60);
                }
                // The rules at 528 and 515 bound the strip that holds the branch GSTIN, the
                // voucher series and the copy label, all drawn at y 518.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 528, 820, 528);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 515, 820, 515);
                // This grey band runs from y 450 to 463 behind the two party-details headings
                // drawn at 454. The eight numbers are the band's four corners, and the color
                // strings are RGB triples for fill and outline.
                OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 450f, 820f, 450f, 820, 463, 20f, 463f, 0.5f);
                // This grey band runs from 320 to 345 behind the two-line item table headings at
                // 335 and 325.
                OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 320f, 820f, 320f, 820, 345, 20f, 345f, 0.5f);
                // The totals band at 155-170 goes on the first page only when the rows are
                // expected to fit above it. Fifteen single-line rows starting at 310 and stepping
                // 10 leave the cursor at 160, which passes the later y < 160 test. A sixteenth row
                // would push it to 150 and move the totals to a new page, where the band is drawn
                // instead.
                if (oPrintFormat.voucher.Count() <= 15)
                {
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 155f, 820f, 155f, 820, 170, 20f, 170f, 0.5f);
                }
                // These four lines form the outer frame from (20, 25) to (820, 580).
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 580, 820, 580);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 580, 20, 25);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 25, 820, 25);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 820, 580, 820, 25);
                // The copy name is compared exactly and case-sensitively. Each of the three known
                // names gets its own header color: 255,0,0, then 0,0,255, then 255,255,0. Any
                // other string, including an empty one, prints in black, and the label shows the
                // text exactly as passed.
                if (CopyName == "Original for Recipient")
                {
                    // Branch email, business name, address and phone are centered on x 420, the
                    // midpoint of the 20-820 frame, and stacked from 564 down to 533. Every value
                    // comes from the first voucher line.
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,0,0", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,0,0", 18f, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0.0f);
                    // String concatenation turns a null BranchAdd1 or BranchCity into empty text,
                    // so a missing part leaves only the separating space rather than failing.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                    // The GSTIN is left-aligned at x 23 on the 518 strip, while the series is
                    // centered at 420 on the same baseline.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                    // A null VoucherSeries prints as "".
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,0,0", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                    // Alignment code 2 anchors the copy name at its right end on x 810, the same
                    // convention the E-Way Bill value uses.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 8f, 2, CopyName, 810, 518, 0.0f);
                }
                else if (CopyName == "Duplicate for Transporter")
                {
                    // Same seven header items and positions as the branch above; only the RGB
                    // color differs.
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,255", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,255", 18f, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,255", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 8f, 2, CopyName, 810, 518, 0.0f);
                }
                else if (CopyName == "Triplicate for Supplier")
                {
                    // Same seven header items again, in the third copy color.
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,255,0", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,255,0", 18f, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,255,0", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 8f, 2, CopyName, 810, 518, 0.0f);
                }
                else
                {
                    // Fallback for any other copy name: identical placement, printed in black.
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 18f, 1, (oPrintFormat.voucher.FirstOrDefault().BusinessName ?? ""), 420, 564, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, CopyName, 810, 518, 0.0f);
                }
                // Reverse Charge is always printed as a fixed "No"; no voucher field controls it.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Reverse Charge", 23, 506, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": No", 105, 506, 0.0f);
                // The left header column puts bold labels at x 23 and colon-prefixed values at
                // 105. Rows are 13 points apart, from 506 down to 467.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Invoice No.", 23, 493, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + oVoucher.FormatedNumber, 105, 493, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Invoice Date", 23, 480, 0.0f);
                // Utility.ToDate converts the stored VoucherDate. The pattern gives a two-digit
                // day, an abbreviated month name and a four-digit year, joined by hyphens.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + Utility.ToDate(oVoucher.VoucherDate).ToString("dd-MMM-yyyy"), 105, 480, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "State", 23, 467, 0.0f);
                // The State value starts at 85, nearer its short label. This leaves room for State
                // Code and its value at 220 and 280 on the same row.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + oPrintFormat.voucher.FirstOrDefault().BranchState, 85, 467, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "State Code", 220, 467, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + oPrintFormat.voucher.FirstOrDefault().BranchGSTCode, 280, 467, 0.0f);
                // The right header column starts at 420, just right of the divider at 410. Labels
                // carry their own colon and values start at 490.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Challan No.  :", 420, 506, 0.0f);
                // The Challan number is read from Other4 and the P.O. number from Other3. Null
                // fields print as empty text.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.Other4 ?? ""), 490, 506, 0.0f);
                // The label is left-aligned at 640 and the E-Way Bill value is right-aligned at
                // 810, so the value sits to the right of the label.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "E-Way Bill No.  :", 640, 506, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, (oVoucher.EwayBill ?? ""), 810, 506, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Vehicle No.  :", 420, 493, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.TransportVehicleNumber ?? ""), 490, 493, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "P.O. No.  :", 420, 480, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.Other3 ?? ""), 490, 480, 0.0f);
                // Place of Supply takes Narration as its value. The value is placed at 500 because
                // this label is longer than the others in the column.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Place of Supply  :", 420, 467, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.Narration ?? ""), 500, 467, 0.0f);
                // The party headings sit inside the grey 450-463 band. Receiver fields occupy the
                // left half up to the divider at 410, and consignee fields occupy the right half.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 1, "Details of Receiver | Billed to", 163, 454, 0.0f);
                // Label rows run at 441 and 428, then skip to 376, 363 and 350. The gap holds the
                // wrapped first address line and the value lines at 402 and 389.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Name : ", 23, 441, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Address : ", 23, 428, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23, 376, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23, 363, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 350, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 1, "Details of Consignee | Shipped to", 625, 454, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Name : ", 420, 441, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Address: ", 420, 428, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 420, 376, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 420, 363, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 420, 350, 0.0f);
                // Billed-to values come from the first voucher line and start at x 80, beside the
                // labels.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BillTo ?? ""), 80, 441, 0.0f);
                // The first address line is wrapped inside a box from x 80 to 304 and y 415 to
                // 441, with 10-point leading. A long address therefore flows onto further lines
                // instead of running sideways into the right half. A null address is replaced by a
                // comma and a space.
                OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk(oPrintFormat.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 80, 415, 304, 441, 10f, 4);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BAddress2 ?? ""), 80, 402, 0.0f);
                // City and pincode are joined with a dash. Nulls become empty text, so a missing
                // city prints as " - " followed by the pincode.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().BCity + " - " + oPrintFormat.voucher.FirstOrDefault().BPincode, 80, 389, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BMobile ?? ""), 80, 376, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BGSTIN ?? ""), 80, 363, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BState ?? ""), 80, 350, 0.0f);
                // A non-empty cash customer name on the voucher header replaces the ship-to party.
                // Name, address, mobile, pincode and state then come from the header, while city
                // and GSTIN still come from the first voucher line.
                if (!string.IsNullOrEmpty(oVoucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashCustomerName ?? "", 475, 441, 0.0f);
                    OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk(oVoucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 475, 415, 810, 441, 10f, 4);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashAddress2 ?? "", 475, 402, 0.0f);
                    // This branch joins city and pincode with a dash followed by two spaces,
                    // unlike the single space used in the other party blocks.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().CashCity + " -  " + oVoucher.CashPincode, 475, 389, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashMobile ?? "", 475, 376, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().CashCustGSTIN ?? "", 475, 363, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashState ?? "", 475, 350, 0.0f);
                }
                else
                {
                    // Without a cash customer, the consignee block shows the ship-to fields of the
                    // first voucher line in the same positions.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().ShipTo ?? ""), 475, 441, 0.0f);
                    OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk(oPrintFormat.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 475, 415, 810, 441, 10f, 4);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().SAddress2 ?? ""), 475, 402, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().SCity + " - " + oPrintFormat.voucher.FirstOrDefault().SPincode, 475, 389, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().SMobile ?? ""), 475, 376, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().SGSTIN ?? "", 475, 363, 0.0f);
                    // The ship-to state is followed by its code in parentheses. When both are
                    // null, the line reads only " ()".
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().SState + " (" + oPrintFormat.voucher.FirstOrDefault().SGSTCode + ")", 475, 350, 0.0f);
                }
                // This vertical divider at 410 separates the header and party halves, running from
                // the 515 rule down to the top of the item table at 345.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 410, 515, 410, 345);
                // This short rule at 332, from 560 to 750, splits the CGST, SGST and IGST group
                // headings from the "% Amt" subheadings beneath. That is why the sub-column
                // dividers at 580, 645 and 710 start at 332 rather than 345.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 560, 332, 750, 332);
                // Single-line headings sit at 335, and the second halves of two-line headings sit
                // at 325. They are placed to line up with the column dividers that are drawn only
                // when a page is finished.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 7f, 0, "S.No.", 22, 335, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Description", 60, 335, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "HSN", 245, 335, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Code ", 244, 325, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "UOM", 289, 335, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Qty", 337, 335, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Rate", 388, 335, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Amount", 433, 335, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Disc.", 477, 335, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%", 488, 325, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Taxable", 517, 335, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Amount", 517, 325, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "CGST", 580, 335, 0.0f);
                // "%" and "Amt" share one string padded with spaces, so the two subheadings fall
                // on either side of the divider at 580. The SGST and IGST subheadings do the same
                // around 645 and 710.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%       Amt", 570, 325, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "SGST", 640, 335, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%       Amt", 635, 325, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "IGST", 710, 335, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%      Amt", 700, 325, 0.0f);
                // The Total heading ends at 810, the right edge of the last column, matching the
                // right-aligned row totals below it.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 2, "Total", 810, 335, 0.0f);
                // y is the baseline of the next item row and serial is the printed row number.
                // Both carry across page breaks, so numbering continues on later pages.
                int y = 310;
                int serial = 1;
                // Rows are printed in ascending Serial order, but the printed number comes from
                // the counter. Gaps or repeats in Serial still print as 1, 2, 3 and so on.
                foreach (var flower in oPrintFormat.voucher.OrderBy(o => o.Serial))
                {
                    // Numeric cells use alignment 2, with x just left of each column's right
                    // divider. For example, quantity sits at 358 against the divider at 360, and
                    // amount at 473 against 475.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, serial.ToString(), 40, y, 0.0f);
                    // The HSN code is centered at 245, between the dividers at 218 and 268. The
                    // UOM column shows the line's Variant, centered at 289 between 268 and 310.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 1, flower.HSNCode ?? "", 245, y, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 1, flower.Variant ?? "", 289, y, 0.0f);
                    // Quantity, rate, amount, discount and taxable amount are each rounded to two
                    // places by Extensions.Round before IndianCurrency formats them.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(Extensions.Round(flower.Quantity, 2)), 358, y, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(Extensions.Round(flower.Rate, 2)), 415, y, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(Extensions.Round(flower.Amount, 2)), 473, y, 0.0f);
                    // The discount column shows Rebate2 under the "Disc. %" heading.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(Extensions.Round(flower.Rebate2, 2)), 498, y, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(Extensions.Round(flower.TaxableAmount, 2)), 557, y, 0.0f);
                    // Tax percentages are printed with plain ToString after rounding, in 8-point
                    // type so they fit the narrow sub-columns left of 580, 645 and 710.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, (Extensions.Round(flower.CPer, 2)).ToString() ?? "", 578, y, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, Extensions.IndianCurrency(Extensions.Round(flower.CAmt, 2)), 620, y, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, (Extensions.Round(flower.SPer, 2)).ToString() ?? "", 644, y, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, Extensions.IndianCurrency(Extensions.Round(flower.SAmt, 2)), 684, y, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, (Extensions.Round(flower.IPer, 2)).ToString() ?? "", 708, y, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, Extensions.IndianCurrency(Extensions.Round(flower.IAmt, 2)), 748, y, 0.0f);
                    // The row total is the taxable amount plus the CGST, SGST and IGST amounts. It
                    // is summed from the line values and formatted without the Round step used in
                    // the other cells.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(flower.TaxableAmount + flower.CAmt + flower.SAmt + flower.IAmt), 810, y, 0.0f);
                    // The description column shows Remark2 when it has text and the item name
                    // otherwise. The chosen text also decides how far y moves, and all the row's
                    // numbers are drawn at the row's starting y.
                    if (!string.IsNullOrEmpty(flower.Remark2))
                    {
                        // Text under 41 characters goes on one line at x 45, and the row takes 10
                        // points. Text of 41 or more characters is wrapped in a box from x 45 to
                        // 218, reaching 10 points above and 20 below the baseline, and the row
                        // takes 20 points. A 40-character remark at 310 moves y to 300; a
                        // 60-character one moves it to 290.
                        if (flower.Remark2.Length < 41)
                        {
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, flower.Remark2, 45, y, 0.0f);
                            y = y - 10;
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk(flower.Remark2, FontFactory.GetFont("Helvetica", 9f, 0))), 45, y - 20, 218, y + 10, 10f, 4);
                            y = y - 20;
                        }
                    }
                    else
                    {
                        // ItemName is read with no fallback, so it must be non-null whenever
                        // Remark2 is empty; a null name throws here.
                        if (flower.ItemName.Length < 41)
                        {
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, flower.ItemName, 45, y, 0.0f);
                            y = y - 10;
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk(flower.ItemName, FontFactory.GetFont("Helvetica", 9f, 0))), 45, y - 20, 218, y + 10, 10f, 4);
                            y = y - 20;
                        }
                    }
                    serial++;
                    // This is the page-break test, run after each row. From 310 with single-line
                    // rows, the 29th row is drawn at 30 and leaves y at 20, so a full page holds
                    // 29 such rows. Wrapped 20-point rows reach the limit sooner.
                    if (y < 30)
                    {
                        // Before a full page is left, the column dividers are drawn all the way
                        // down to the bottom frame at 25, because this page carries no totals
                        // band.
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 42, 345, 42, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 218, 345, 218, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 268, 345, 268, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 310, 345, 310, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 360, 345, 360, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 418, 345, 418, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 475, 345, 475, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 500, 345, 500, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 560, 345, 560, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 580, 332, 580, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 623, 345, 623, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 645, 332, 645, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 685, 345, 685, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 710, 332, 710, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 750, 345, 750, 25);
                        // NewPage finishes the current page, and the direct content then draws
                        // onto a blank page. That is why the frame, header, party details and
                        // table headings are all repeated below.
                        doc.NewPage();
                        //Page Second
                        y = 310;
                        // Continuation pages repeat the logos under the same rule that both files
                        // must be present.
                        if ((MSC == 1) && (MSME == 1))
                        {
                            OblazoPdf.DrawImage(instance, "Icons\\MSC.png", 20, 529, 60, 50);
                            OblazoPdf.DrawImage(instance, "Icons\\MSME.png", 725, 525, 85, 60);
                        }
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 528, 820, 528);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 515, 820, 515);
                        OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 450f, 820f, 450f, 820, 463, 20f, 463f, 0.5f);
                        OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 320f, 820f, 320f, 820, 345, 20f, 345f, 0.5f);
                        // Continuation pages always get the totals band at 155-170, whether or not
                        // the totals end up on that page.
                        OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 155f, 820f, 155f, 820, 170, 20f, 170f, 0.5f);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 580, 820, 580);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 580, 20, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 25, 820, 25);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 820, 580, 820, 25);

                        // Header color is chosen by copy name exactly as on the first page.
                        if (CopyName == "Original for Recipient")
                        {
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,0,0", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,0,0", 18f, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,0,0", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 8f, 2, CopyName, 810, 518, 0.0f);
                        }
                        else if (CopyName == "Duplicate for Transporter")
                        {
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,255", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,255", 18f, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,255", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 8f, 2, CopyName, 810, 518, 0.0f);
                        }
                        else if (CopyName == "Triplicate for Supplier")
                        {
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,255,0", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,255,0", 18f, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,255,0", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 8f, 2, CopyName, 810, 518, 0.0f);
                        }
                        else
                        {
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 18f, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, CopyName, 810, 518, 0.0f);
                        }
                        // From here to the table headings, the drawing repeats the first page
                        // position for position. A layout change to the header, party blocks or
                        // headings has to be made in all three copies of this block to keep the
                        // pages consistent.
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Reverse Charge", 23, 506, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": No", 105, 506, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Invoice No.", 23, 493, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + oVoucher.FormatedNumber, 105, 493, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Invoice Date", 23, 480, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + Utility.ToDate(oVoucher.VoucherDate).ToString("dd-MMM-yyyy"), 105, 480, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "State", 23, 467, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + oPrintFormat.voucher.FirstOrDefault().BranchState, 85, 467, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "State Code", 220, 467, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + oPrintFormat.voucher.FirstOrDefault().BranchGSTCode, 280, 467, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Challan No.  :", 420, 506, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.Other4 ?? ""), 490, 506, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "E-Way Bill No.  :", 640, 506, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, (oVoucher.EwayBill ?? ""), 810, 506, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Vehicle No.  :", 420, 493, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.TransportVehicleNumber ?? ""), 490, 493, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "P.O. No.  :", 420, 480, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.Other3 ?? ""), 490, 480, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Place of Supply  :", 420, 467, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.Narration ?? ""), 500, 467, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 1, "Details of Receiver | Billed to", 163, 454, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Name : ", 23, 441, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Address : ", 23, 428, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23, 376, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23, 363, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 350, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 1, "Details of Consignee | Shipped to", 625, 454, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Name : ", 420, 441, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Address: ", 420, 428, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 420, 376, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 420, 363, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 420, 350, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BillTo ?? ""), 80, 441, 0.0f);
                        OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk(oPrintFormat.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 80, 415, 304, 441, 10f, 4);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BAddress2 ?? ""), 80, 402, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().BCity + " - " + oPrintFormat.voucher.FirstOrDefault().BPincode, 80, 389, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BMobile ?? ""), 80, 376, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BGSTIN ?? ""), 80, 363, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BState ?? ""), 80, 350, 0.0f);
                        if (!string.IsNullOrEmpty(oVoucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashCustomerName ?? "", 475, 441, 0.0f);
                            OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk(oVoucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 475, 415, 810, 441, 10f, 4);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashAddress2 ?? "", 475, 402, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().CashCity + " -  " + oVoucher.CashPincode, 475, 389, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashMobile ?? "", 475, 376, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().CashCustGSTIN ?? "", 475, 363, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashState ?? "", 475, 350, 0.0f);
                        }
                        else
                        {
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().ShipTo ?? ""), 475, 441, 0.0f);
                            OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk(oPrintFormat.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 475, 415, 810, 441, 10f, 4);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().SAddress2 ?? ""), 475, 402, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().SCity + " - " + oPrintFormat.voucher.FirstOrDefault().SPincode, 475, 389, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().SMobile ?? ""), 475, 376, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().SGSTIN ?? "", 475, 363, 0.0f);
                            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().SState + " (" + oPrintFormat.voucher.FirstOrDefault().SGSTCode + ")", 475, 350, 0.0f);
                        }
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 410, 515, 410, 345);
                        OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 560, 332, 750, 332);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 7f, 0, "S.No.", 22, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Description", 60, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "HSN", 245, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Code ", 244, 325, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "UOM", 289, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Qty", 337, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Rate", 388, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Amount", 433, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Disc.", 477, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%", 488, 325, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Taxable", 517, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Amount", 517, 325, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "CGST", 580, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%       Amt", 570, 325, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "SGST", 640, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%       Amt", 635, 325, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "IGST", 710, 335, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%      Amt", 700, 325, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 2, "Total", 810, 335, 0.0f);
                    }
                }
                // After the last row, a cursor below 160 means the rows have reached the area
                // reserved for the totals row at 158, the tax lines and the footer. The page is
                // closed with full-height dividers, and a fresh page repeats the header and table
                // headings with no rows, so the totals and footer print there. y is not reset,
                // since nothing after this point reads it.
                if (y < 160)
                {
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 42, 345, 42, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 218, 345, 218, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 268, 345, 268, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 310, 345, 310, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 360, 345, 360, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 418, 345, 418, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 475, 345, 475, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 500, 345, 500, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 560, 345, 560, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 580, 332, 580, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 623, 345, 623, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 645, 332, 645, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 685, 345, 685, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 710, 332, 710, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 750, 345, 750, 25);
                    // This NewPage gives the totals and footer a page of their own; serial and y
                    // play no further part.
                    doc.NewPage();
                    if ((MSC == 1) && (MSME == 1))
                    {
                        OblazoPdf.DrawImage(instance, "Icons\\MSC.png", 20, 529, 60, 50);
                        OblazoPdf.DrawImage(instance, "Icons\\MSME.png", 725, 525, 85, 60);
                    }
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 528, 820, 528);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 515, 820, 515);
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 450f, 820f, 450f, 820, 463, 20f, 463f, 0.5f);
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 320f, 820f, 320f, 820, 345, 20f, 345f, 0.5f);
                    // This page prints the totals row at 158, so it needs its own totals band
                    // behind it.
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 155f, 820f, 155f, 820, 170, 20f, 170f, 0.5f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 580, 820, 580);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 580, 20, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 25, 820, 25);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 820, 580, 820, 25);

                    // Header color is chosen by copy name once more, for the totals page.
                    if (CopyName == "Original for Recipient")
                    {
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,0,0", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,0,0", 18f, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,0,0", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "255,0,0", 8f, 2, CopyName, 810, 518, 0.0f);
                    }
                    else if (CopyName == "Duplicate for Transporter")
                    {
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,255", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,255", 18f, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,255", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,255", 8f, 2, CopyName, 810, 518, 0.0f);
                    }
                    else if (CopyName == "Triplicate for Supplier")
                    {
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,255,0", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,255,0", 18f, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "255,255,0", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "255,255,0", 8f, 2, CopyName, 810, 518, 0.0f);
                    }
                    else
                    {
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Email : " + oPrintFormat.voucher.FirstOrDefault().BranchEmail, 420, 533, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 18f, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + " " + oPrintFormat.voucher.FirstOrDefault().BranchCity, 420, 555, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, "Phone No : " + oPrintFormat.voucher.FirstOrDefault().BranchNum + "," + oPrintFormat.voucher.FirstOrDefault().BranchOther1, 420, 542, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "GSTIN : " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 518, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, (oPrintFormat.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, CopyName, 810, 518, 0.0f);
                    }
                    // The rest of this block repeats the header, party details and table headings
                    // exactly as on the first page.
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Reverse Charge", 23, 506, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": No", 105, 506, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Invoice No.", 23, 493, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + oVoucher.FormatedNumber, 105, 493, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Invoice Date", 23, 480, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + Utility.ToDate(oVoucher.VoucherDate).ToString("dd-MMM-yyyy"), 105, 480, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "State", 23, 467, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + oPrintFormat.voucher.FirstOrDefault().BranchState, 85, 467, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "State Code", 220, 467, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, ": " + oPrintFormat.voucher.FirstOrDefault().BranchGSTCode, 280, 467, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Challan No.  :", 420, 506, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.Other4 ?? ""), 490, 506, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "E-Way Bill No.  :", 640, 506, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, (oVoucher.EwayBill ?? ""), 810, 506, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Vehicle No.  :", 420, 493, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.TransportVehicleNumber ?? ""), 490, 493, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "P.O. No.  :", 420, 480, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.Other3 ?? ""), 490, 480, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Place of Supply  :", 420, 467, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, (oVoucher.Narration ?? ""), 500, 467, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 1, "Details of Receiver | Billed to", 163, 454, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Name : ", 23, 441, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Address : ", 23, 428, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23, 376, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23, 363, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 350, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 1, "Details of Consignee | Shipped to", 625, 454, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Name : ", 420, 441, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Address: ", 420, 428, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 420, 376, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 420, 363, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 420, 350, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BillTo ?? ""), 80, 441, 0.0f);
                    OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk(oPrintFormat.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 80, 415, 304, 441, 10f, 4);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BAddress2 ?? ""), 80, 402, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().BCity + " - " + oPrintFormat.voucher.FirstOrDefault().BPincode, 80, 389, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BMobile ?? ""), 80, 376, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BGSTIN ?? ""), 80, 363, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().BState ?? ""), 80, 350, 0.0f);
                    if (!string.IsNullOrEmpty(oVoucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashCustomerName ?? "", 475, 441, 0.0f);
                        OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk(oVoucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 475, 415, 810, 441, 10f, 4);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashAddress2 ?? "", 475, 402, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().CashCity + " -  " + oVoucher.CashPincode, 475, 389, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashMobile ?? "", 475, 376, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().CashCustGSTIN ?? "", 475, 363, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oVoucher.CashState ?? "", 475, 350, 0.0f);
                    }
                    else
                    {
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().ShipTo ?? ""), 475, 441, 0.0f);
                        OblazoPdf.DrawColumnText(pdfContentByte, new Phrase(new Chunk(oPrintFormat.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 475, 415, 810, 441, 10f, 4);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().SAddress2 ?? ""), 475, 402, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().SCity + " - " + oPrintFormat.voucher.FirstOrDefault().SPincode, 475, 389, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, (oPrintFormat.voucher.FirstOrDefault().SMobile ?? ""), 475, 376, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().SGSTIN ?? "", 475, 363, 0.0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, oPrintFormat.voucher.FirstOrDefault().SState + " (" + oPrintFormat.voucher.FirstOrDefault().SGSTCode + ")", 475, 350, 0.0f);
                    }
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 410, 515, 410, 345);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 560, 332, 750, 332);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 7f, 0, "S.No.", 22, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Description", 60, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "HSN", 245, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Code ", 244, 325, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "UOM", 289, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Qty", 337, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 1, "Rate", 388, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Amount", 433, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Disc.", 477, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%", 488, 325, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Taxable", 517, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "Amount", 517, 325, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "CGST", 580, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%       Amt", 570, 325, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "SGST", 640, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%       Amt", 635, 325, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "IGST", 710, 335, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 0, "%      Amt", 700, 325, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 8f, 2, "Total", 810, 335, 0.0f);

                }
                // On the final page, the item column dividers stop at 155, the bottom of the
                // totals band. The area below is left for the words line, the tax summary and the
                // footer.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 42, 345, 42, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 218, 345, 218, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 268, 345, 268, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 310, 345, 310, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 360, 345, 360, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 418, 345, 418, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 475, 345, 475, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 500, 345, 500, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 560, 345, 560, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 580, 332, 580, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 623, 345, 623, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 645, 332, 645, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 685, 345, 685, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 710, 332, 710, 155);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 750, 345, 750, 155);
                // The totals row at y 158 sums every voucher line, not only the lines on this
                // page. It uses the same right-edge positions as the item cells, except that the
                // SGST total sits at 682 where the row cells use 684.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(Extensions.Round(oPrintFormat.voucher.Sum(o => o.Quantity), 2)), 358, 158, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(Extensions.Round(oPrintFormat.voucher.Sum(o => o.Amount), 2)), 473, 158, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(Extensions.Round(oPrintFormat.voucher.Sum(o => o.TaxableAmount), 2)), 557, 158, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, Extensions.IndianCurrency(Extensions.Round(oPrintFormat.voucher.Sum(o => o.CAmt), 2)), 620, 158, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, Extensions.IndianCurrency(Extensions.Round(oPrintFormat.voucher.Sum(o => o.SAmt), 2)), 682, 158, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, Extensions.IndianCurrency(Extensions.Round(oPrintFormat.voucher.Sum(o => o.IAmt), 2)), 748, 158, 0.0f);
                // The grand total adds the taxable amount and all three tax amounts over every
                // line, formatted without Extensions.Round.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(oPrintFormat.voucher.Sum(o => o.TaxableAmount + o.CAmt + o.SAmt + o.IAmt)), 810, 158, 0.0f);
                // x is the baseline of the next line in the right-hand footer column at 605, and
                // it moves down 9 points per line. With no BGST entries, Taxable Amt prints at 144
                // and an intra-state voucher's CGST and SGST print at 135 and 126. x then ends at
                // 117 for the AGST entries and Round Off.
                int x = 144;
                // BGST entries from the print model are listed before the taxable amount, each
                // with its amount right-aligned at 815.
                foreach (VoucherPrintFooter flower in oPrintFormat.BGST)
                {
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, flower.Name, 605, x, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(Extensions.Round(flower.Amount, 2)), 815, x, 0.0f);
                    x -= 9;
                }
                // Taxable Amt. shows the sum of TaxableAmount over all lines, rounded half away
                // from zero. N2 adds group separators and two decimals according to the current
                // culture.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Taxable Amt.", 605, x, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 2, Math.Round(oPrintFormat.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, x, 0.0f);
                // amount is the figure the round-off is computed from. It is built from the
                // per-line sums below, while the printed Total Amount comes from oVoucher.Amount.
                decimal amount = 0;
                // Different GST state codes for buyer and branch mean an inter-state supply, taxed
                // as IGST; equal codes mean CGST plus SGST. The choice sets which tax amounts go
                // into amount and which tax lines are printed.
                if (oPrintFormat.voucher.FirstOrDefault().BGSTCode != oPrintFormat.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // For an inter-state supply, amount is both rebate amounts plus IGST, TAmt and
                    // the taxable amount, each summed over all lines.
                    amount = oPrintFormat.voucher.Sum(o => o.Rebate2Amount) + oPrintFormat.voucher.Sum(o => o.Rebate1Amount) + oPrintFormat.voucher.Sum(o => o.IAmt) + oPrintFormat.voucher.Sum(o => o.TAmt) + oPrintFormat.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "IGST", 605, x - 9, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 2, Math.Round(oPrintFormat.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, x - 9, 0.0f);
                    // IGST prints at x - 9, and subtracting 18 leaves x on the first free line
                    // below it.
                    x -= 18;
                }
                else
                {
                    // For an intra-state supply, amount adds CGST and SGST instead of IGST, with
                    // the same rebate, TAmt and taxable terms.
                    amount = oPrintFormat.voucher.Sum(o => o.Rebate2Amount) + oPrintFormat.voucher.Sum(o => o.SAmt) + oPrintFormat.voucher.Sum(o => o.CAmt) + oPrintFormat.voucher.Sum(o => o.TAmt) + oPrintFormat.voucher.Sum(o => o.TaxableAmount) + oPrintFormat.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "CGST", 605, x - 9, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 2, Math.Round(oPrintFormat.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, x - 9, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "SGST", 605, x - 18, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 2, Math.Round(oPrintFormat.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, x - 18, 0.0f);
                    // Subtracting 27 clears the CGST and SGST lines at x - 9 and x - 18 and leaves
                    // x one line lower for the next entry.
                    x -= 27;
                }
                // AGST entries follow the tax lines and come before Round Off, continuing 9 points
                // apart.
                foreach (VoucherPrintFooter flower in oPrintFormat.AGST)
                {
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, flower.Name, 605, x, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(Extensions.Round(flower.Amount, 2)), 815, x, 0.0f);
                    x -= 9;
                }
                // The round-off is the gap between amount rounded to a whole number and amount
                // rounded to two places, both half away from zero. For 1234.567, that gives 1235 -
                // 1234.57 = 0.43. For 1234.40, it gives 1234 - 1234.40 = -0.40.
                decimal num = Math.Round(amount, MidpointRounding.AwayFromZero) - Math.Round(amount, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Round Off", 605, x, 0.0f);
                // The round-off value is rounded again to two places and formatted with N2, so a
                // negative gap prints with a minus sign.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 2, Math.Round(num, 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, x, 0.0f);
                // Total Amount sits 10 points under Round Off in 10-point type and prints the
                // voucher header's Amount rounded to two places.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Total Amount", 605, x - 10, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, Math.Round(oVoucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, x - 10, 0.0f);
                // The amount in words is written on the left just under the totals band, from
                // ConvertAmount applied to the same oVoucher.Amount.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Total Invoice Amount :  In Words : Rs. " + ConvertAmount(oVoucher.Amount), 28, 143, 0.0f);
                // The rule at 140 closes the words line. The vertical at 595 separates the left
                // summary and terms area from the right-hand footer column, running from 155 down
                // to the frame.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 140, 595, 140);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 595, 155, 595, 25);
                // These are the headings of the per-rate tax summary at 131. A rule at 130 and
                // column dividers from 140 to 80 frame it, and data rows start at 121.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "GST%", 22, 131, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Quantity", 50, 131, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Taxable Amt.", 100, 131, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 1, "SGST", 208, 131, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 1, "CGST", 268, 131, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 1, "IGST", 328, 131, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 1, "Amount", 388, 131, 0.0f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 130, 418, 130);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 48, 140, 48, 80);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 98, 140, 98, 80);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 178, 140, 178, 80);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 238, 140, 238, 80);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 298, 140, 298, 80);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 358, 140, 358, 80);
                // printFormat and con2 are aliases of oPrintFormat and con. The hsnSummary
                // assigned through printFormat is therefore what the loop below reads through
                // oPrintFormat.
                PrintFormat printFormat = oPrintFormat;
                IDbConnection con2 = con;
                // The voucher's lines are grouped by their tax category's GST rate and by their
                // CGST, SGST and IGST percentages. Amount, the three taxes, taxable value and
                // quantity are summed per group. The LEFT JOIN keeps lines with no matching tax
                // category, which group under a null GST value.
                string sQL = "SELECT TaxCategories.GST AS GSTPer, Sum(VoucherMetas.CAmt) AS CGST, Sum(VoucherMetas.SAmt) AS SGST, Sum(VoucherMetas.IAmt) AS IGST, Sum(VoucherMetas.TaxableAmount) AS TaxableAmount,Sum(VoucherMetas.Quantity) AS Quantity, VoucherMetas.CPer AS CGSTPer, VoucherMetas.SPer AS SGSTPer, VoucherMetas.IPer AS IGSTPer, Sum(VoucherMetas.Amount) as Amount FROM(VoucherMetas LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id) LEFT JOIN TaxCategories ON VoucherMetas.TaxCategoryId = TaxCategories.Id WHERE(((VoucherMetas.VoucherId) = @id)) GROUP BY TaxCategories.GST, VoucherMetas.CPer, VoucherMetas.SPer, VoucherMetas.IPer;";
                // These values fill Dapper's positional transaction (none), buffered and
                // commandTimeout parameters. buffered reads all rows before returning, and a null
                // timeout keeps the provider's default.
                bool buffered = true;
                int? commandTimeout = null;
                // The query binds @id from the same id as the header query. ToList materialises
                // the rows before they are drawn.
                printFormat.hsnSummary = con2.Query<VoucherPrintHSNSummary>(sQL, new { id }, null, buffered, commandTimeout).ToList();
                int y2 = 121;
                // Summary rows print in ascending GST rate from y 121, 10 points apart, so five
                // rows (121 to 81) stay above the rule at 80.
                foreach (var flower in oPrintFormat.hsnSummary.OrderBy(o => o.GSTPer))
                {
                    // The GST rate goes through IndianCurrency like the money columns. Each value
                    // is right-aligned just left of its divider, for example 45 against 48 and 94
                    // against 98.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(flower.GSTPer), 45, y2, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(flower.Quantity), 94, y2, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(flower.TaxableAmount), 174, y2, 0.0f);
                    // SGST is printed before CGST here, matching the heading order at 131.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(flower.SGST), 235, y2, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(flower.CGST), 295, y2, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(flower.IGST), 355, y2, 0.0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(flower.Amount), 415, y2, 0.0f);
                    y2 -= 10;
                }
                // The vertical at 418 separates the tax summary from the bank details, running
                // down to the frame.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 418, 140, 418, 25);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Bank Details", 422, 115, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Bank Name :", 422, 105, 0.0f);
                // Bank name and branch are joined with a space and rely on concatenation's
                // handling of nulls. Account number and IFSC fall back to empty text.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, oPrintFormat.voucher.FirstOrDefault().Bank1Name + " " + oPrintFormat.voucher.FirstOrDefault().Bank1Branch, 484, 105, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Account No. :", 422, 95, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, oPrintFormat.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 484, 95, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "IFSC :", 422, 85, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, oPrintFormat.voucher.FirstOrDefault().Bank1IFSC ?? "", 484, 85, 0.0f);
                // The rule at 80 runs across the full width and separates the summary and bank
                // area from the terms and signatures.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20, 80, 820, 80);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 1, "Customer Signature", 500, 30, 0.0f);
                // The certification line, the "For" line with the business name and the signatory
                // caption at 30 are all right-aligned at 815 in the right-hand column.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 8f, 2, "Certified that the particulars given above are true and correct", 815, 70, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, "For " + oPrintFormat.voucher.FirstOrDefault().BusinessName, 815, 60, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 2, "Authorised Signatory", 815, 30, 0.0f);
                // The terms are fixed text except for the jurisdiction city. They run from 70 down
                // to 30 at 10-point spacing.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Terms and Condition:", 35, 70, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, "1. Goods once sold can not be taken back or exchange.", 28, 60, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, "2. No Guarantee No Claim.", 28, 50, 0.0f);
                // The jurisdiction clause names the branch city of the first voucher line.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, "3. All disputes subject to " + oPrintFormat.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 40, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, "4. Interest will be charged @ 18% per annum if payment is not made at the time of Due Date.", 28, 30, 0.0f);
                // This footer line at y 15 sits below the frame's bottom edge at 25, and it is
                // drawn only on the last page.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Oblazo Software", 25, 15, 0.0f);
                // Print date and time come from the server's local clock at generation time, not
                // from the voucher. "HH:mm tt" gives a 24-hour time followed by the AM/PM
                // designator, for example 14:05 PM.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Date : " + DateTime.Now.ToString("dd-MMM-yyyy"), 200, 15, 0.0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Time : " + DateTime.Now.ToString("HH:mm tt"), 500, 15, 0.0f);
                // With CloseStream set to false, doc.Close leaves memoryStream open so its
                // contents can still be read.
                instance.CloseStream = false;
                // Closing the document writes the last page and the PDF's closing structures into
                // the stream. Reading the stream before this step would yield an incomplete file.
                doc.Close();
                // ToArray copies the whole buffer regardless of the stream's current position.
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
