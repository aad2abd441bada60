/*
 * Turns one voucher into an A4 tax-invoice PDF and returns its bytes. SBSC reads the voucher row
 * and the item rows for the id over one connection. It then paints every label, value, image and
 * rule at fixed coordinates on the writer's direct content, so only the address boxes can wrap.
 * Header fields come from the first item row. Items are drawn 15 points apart and start a new
 * page, with the header repeated, when the space runs out. A totals, tax, bank and terms block
 * goes at the foot of the last page, and the document must be closed before the stream is read.
 */
using System;
using System.Linq;
using System.Web;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.IO;
using System.Data.SqlClient;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Globalization;
using System.Data;
using Newtonsoft.Json.Converters;
using System.Data.SqlTypes;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Builds the invoice for voucher id and returns the finished PDF. Request is used only to
        /// pick the connection string, and CopyName is printed at the top right of every page. If
        /// no voucher row matches, Voucher is null and the first QR-file check throws. If there are
        /// no item rows, the first FirstOrDefault() dereference throws.
        /// </summary>
        public static byte[] SBSC(string id, HttpRequestMessage Request, string CopyName)
        {
            // Dapper opens the connection on demand for each query. The same connection is passed
            // to GetVoucher, so both reads share it, and it is disposed only after the PDF bytes
            // have been taken at the end of the using block.
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The id is sent as the @Id parameter value, not spliced into the SQL text. Only
                // the first matching row is kept, and with none Voucher is null. This row supplies
                // the IRN and acknowledgement fields, the transport, cash-customer and e-way bill
                // values, and the stored Amount.
                var Voucher = con.Query<BusinessLogic.Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // header.voucher holds one row per line item, and each row also carries the
                // business, branch, party, bank and dispatch columns. Those shared columns are
                // always read from the first row through FirstOrDefault(); all rows are walked
                // only for the item table and the sums.
                var header = BusinessLogic.PrintInvoice.GetVoucher(id, con);
                CultureInfo ci = new CultureInfo("hi-IN");
                // A4 in PDF points is 595 by 842 with the origin at the bottom left, so y 824 is
                // near the top edge and y 25 near the bottom. The 15-point margins only affect
                // flowing content, and everything here is placed by absolute coordinates.
                Document document = new Document(iTextSharp.text.PageSize.A4, 15, 15, 15, 15);
                MemoryStream memoryStream = new MemoryStream();
                // The writer streams the PDF into memoryStream. It has to be attached before
                // document.Open(), so the first page has somewhere to be written.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                // Open must come before any drawing on writer.DirectContent, because until then
                // there is no current page.
                document.Open();
                // Direct content always draws on the current page. Calls made before
                // document.NewPage() land on the page being left, and calls made after it land on
                // the new page.
                PdfContentByte cb = writer.DirectContent;


                // Each image is drawn only when its file exists, with relative paths resolved
                // against the process working directory. A missing icon leaves a blank area
                // instead of failing the whole invoice.
                if (File.Exists("Icons/shri ram.png")) { OblazoPdf.DrawImage(writer, "Icons/shri ram.png", 20, 690, 100, 70); }
                // The QR image is looked up by acknowledgement number, and a null number gives the
                // path QR\.png. This is also the first place a missing voucher row throws.
                if (File.Exists("QR\\" + Voucher.AcknowledgementNumber + ".png")) { OblazoPdf.DrawImage(writer, "QR\\" + Voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150); }
                // This is the first dereference of the first item row, so it throws when there are
                // no item rows. The series and CopyName share the top line at y 824.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, header.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);
                // Null values become empty strings, so the label still prints with a blank value
                // beside it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.Irn ?? "", 50, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementNumber ?? "", 70, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementDate ?? "", 370, 640, 0);
                // The first page prints the business name at 23 points at y 770. Continuation
                // pages use 18 points at y 790, so the two page headers are not identical.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 23, 3, header.voucher.FirstOrDefault().BusinessName, 23, 770, 0);
                // String concatenation treats null parts as empty text, so a branch with no
                // address still prints a lone comma rather than throwing.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchAdd1 + ", " + header.voucher.FirstOrDefault().BranchAdd2, 123, 745, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchState + " " + header.voucher.FirstOrDefault().BranchPincode, 123, 730, 0);
                // Labels sit at x 123 and their values at x 190 on the same y. Moving a label
                // means moving its value to the same row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123, 715, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 123, 700, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 670, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchGSTIN ?? "", 190, 715, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BusinessPAN ?? "", 190, 700, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchNum ?? "", 190, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchEmail ?? "", 190, 670, 0);

                // Static labels for the invoice and transport rows between the rules at y 635 and
                // 575. The left half ends at the vertical rule at x 304, and the transport labels
                // start just right of it at x 307.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 610, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);
                // The labels at y 500 to 463 on the left belong to the billed-to block. The second
                // State and State Code pair, at x 308 and 440, belongs to the shipped-to block,
                // whose values are drawn after the cash-customer check.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 475, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 463, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 463, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 463, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 463, 0);


                // Reverse charge is printed as a fixed No on every invoice, whatever the data
                // says.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber ?? "", 107, 610, 0);
                // The dd-MMM-yyyy pattern is applied under the current culture. It gives a
                // two-digit day, the culture's abbreviated month name and a four-digit year.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, BusinessLogic.Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595, 0);
                // The state and state code on the invoice row are taken from the branch fields,
                // not from either party.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().TransporterName ?? "", 430, 625, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportVehicleNumber ?? "", 430, 610, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportDocNumber ?? "", 430, 595, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.EwayBill ?? "", 430, 580, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                // BAddress1 is the only billed-to line placed in a column box (x 23 to 304, y 530
                // to 550, leading 10), so it is the one that can wrap. A null address falls back
                // to a comma, so the Chunk never gets null text. The lines below stay fixed at y
                // 520 and 510 whether or not it wraps.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(header.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                // City and pincode are joined with a dash, and the dash still prints when both are
                // null.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BCity + " - " + header.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BMobile ?? "", 75, 500, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BPAN ?? "", 75, 475, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BState ?? "", 75, 463, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BGSTCode ?? "", 260, 463, 0);
                // When a cash customer name is set, the shipped-to block shows the cash customer's
                // name, address and mobile instead of the ship-to party. No GSTIN or PAN label or
                // value is drawn in that case. A whitespace-only name counts as absent.
                if (!string.IsNullOrWhiteSpace(Voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 308, 550, 0);
                    // The cash address uses the same wrapping box as the party address, shifted to
                    // x 308 to 575.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 308, 520, 0);
                    // CashCity comes from the first item row, while the other cash fields come
                    // from the voucher row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().CashCity ?? "", 308, 510, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 360, 500, 0);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 475, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                    // The ship-to first address line wraps in the same right-hand box as the cash
                    // address, with a comma fallback for null.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(header.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SCity + " - " + header.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SMobile ?? "", 360, 500, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SPAN ?? "", 360, 475, 0);
                }
                // The shipped-to state and code are drawn in both branches from the ship-to
                // fields, so a cash customer still shows the ship-to party's state.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SState ?? "", 360, 463, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SGSTCode ?? "", 500, 463, 0);


                // Section and table captions. The column captions at y 441 sit between the rules
                // at 458 and 428. Their x positions must stay in step with the vertical rules at
                // 55, 304, 370, 420, 470 and 520.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 441, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 441, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 441, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390, 441, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 441, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 441, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 441, 0);

                // initialY is the baseline of the next item row and starts 10 points under the
                // table-header rule at 428. SNO is the printed serial and keeps counting across
                // pages instead of restarting on each one.
                int initialY = 418;
                int SNO = 1;
                // Rows are printed in ascending Serial order. OrderBy is stable, so rows with
                // equal Serial keep the order GetVoucher returned them in.
                foreach (var items in header.voucher.OrderBy(o => o.Serial))
                {
                    // The serial uses the same flag and x as the S.No. caption, so the numbers
                    // line up under it.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, SNO.ToString(), 40, initialY, 0);
                    // Item name and remark share the description column with one space between
                    // them, so a null remark leaves a trailing space.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, items.ItemName + " " + items.Remark, 58, initialY, 0);
                    // HSN code and UOM (taken from Variant) start just right of the vertical rules
                    // at 304 and 370.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, items.HSNCode ?? "", 320, initialY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, items.Variant ?? "", 378, initialY, 0);
                    // Quantity goes through a Round(2) extension and plain ToString. It therefore
                    // shows no thousands separators, unlike Rate and Taxable Value.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, items.Quantity.Round(2).ToString(), 450, initialY, 0);
                    // Rounding to 2 places away from zero before N2 formatting fixes the midpoint
                    // rule: a rate of 2.345 prints as 2.35, where the default to-even rounding
                    // would give 2.34. N2 adds group separators from the current culture.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(items.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515, initialY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(items.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, initialY, 0);
                    // Each row takes 15 points. Both counters advance before the page-full check,
                    // so the next row already uses the new values.
                    initialY -= 15; SNO += 1;


                    // The page-full check runs after a row is drawn. Starting at 418, the 26th row
                    // lands at y 43 and leaves initialY at 28, so at most 26 rows fit on a page.
                    // When the last item exactly fills a page, a new page carrying only the header
                    // still follows.
                    if (initialY < 40)
                    {
                        // Before a full page is left, its frame and table rules are drawn on it.
                        // The column rules here run down to the bottom rule at y 25, because this
                        // page carries no totals block.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);	  //Top
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);	  //Left
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);	  //Bottom
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);  //Right
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 458, 585, 458);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 428, 585, 428);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 458, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 458, 370, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 458, 420, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 458, 470, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 458, 520, 25);
                        // NewPage moves the direct content to a fresh page. initialY is reset, so
                        // rows continue under the repeated header with the same 26-row capacity.
                        document.NewPage();
                        initialY = 418;

                        // Continuation pages draw a watermark and a different logo from the first
                        // page. Their header matches the one drawn after the loop, not the first
                        // page: an 18-point business name at y 790, extra Phone and licence lines,
                        // and BranchOther1 as the phone value. Any layout change must be repeated
                        // in all three header copies.
                        if (File.Exists("Icons/RenretorWatermark.png")) { OblazoPdf.DrawImage(writer, "Icons/RenretorWatermark.png", 150, 200, 350, 300); }
                        if (File.Exists("Icons/RenretorLogo.png")) { OblazoPdf.DrawImage(writer, "Icons/RenretorLogo.png", 20, 655, 100, 150); }
                        if (File.Exists("QR\\" + Voucher.AcknowledgementNumber + ".png")) { OblazoPdf.DrawImage(writer, "QR\\" + Voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150); }
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, header.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.Irn ?? "", 50, 655, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementNumber ?? "", 70, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementDate ?? "", 370, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, header.voucher.FirstOrDefault().BusinessName, 123, 790, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchAdd1 + ", " + header.voucher.FirstOrDefault().BranchAdd2, 123, 775, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchState + " " + header.voucher.FirstOrDefault().BranchPincode, 123, 760, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123, 745, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 123, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 715, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 123, 700, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 685, 0);
                        // The licence line is fixed text and is not read from the data.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI License No. : 10000000000000", 123, 670, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchGSTIN ?? "", 190, 745, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BusinessPAN ?? "", 190, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchNum ?? "", 190, 715, 0);
                        // BranchOther1 fills the Phone line, which the first page does not print
                        // at all.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchOther1 ?? "", 190, 700, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchEmail ?? "", 190, 685, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 610, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 475, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 463, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 463, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 463, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 463, 0);


                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber ?? "", 107, 610, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, BusinessLogic.Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().TransporterName ?? "", 430, 625, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportVehicleNumber ?? "", 430, 610, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportDocNumber ?? "", 430, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.EwayBill ?? "", 430, 580, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(header.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BCity + " - " + header.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BMobile ?? "", 75, 500, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BPAN ?? "", 75, 475, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BState ?? "", 75, 463, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BGSTCode ?? "", 260, 463, 0);
                        // The same cash-customer switch as on the first page; the three copies
                        // must change together.
                        if (!string.IsNullOrWhiteSpace(Voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 308, 550, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 308, 520, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().CashCity ?? "", 308, 510, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 360, 500, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 475, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(header.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SCity + " - " + header.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SMobile ?? "", 360, 500, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SPAN ?? "", 360, 475, 0);
                        }
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SState ?? "", 360, 463, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SGSTCode ?? "", 500, 463, 0);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 441, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 441, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 441, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390, 441, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 441, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 441, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 441, 0);
                    }

                }

                // After the last row, the totals block needs the space below y 235. Twelve rows on
                // a page leave initialY at 238 and stay put. A 13th row leaves 223, so the filled
                // page is closed with full-height rules and the totals move to a new page that has
                // the header and column captions but no item rows.
                if (initialY < 235)
                {
                    // The same full-height frame as inside the loop, drawn on the page being left.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);	  //Top
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);	  //Left
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);	  //Bottom
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);  //Right
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 458, 585, 458);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 428, 585, 428);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 458, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 458, 370, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 458, 420, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 458, 470, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 458, 520, 25);
                    // initialY is not reset here, because nothing after this point reads it.
                    document.NewPage();

                    if (File.Exists("Icons/RenretorWatermark.png")) { OblazoPdf.DrawImage(writer, "Icons/RenretorWatermark.png", 150, 200, 350, 300); }
                    if (File.Exists("Icons/RenretorLogo.png")) { OblazoPdf.DrawImage(writer, "Icons/RenretorLogo.png", 20, 655, 100, 150); }
                    // The QR image appears on every page, while the watermark and this logo are
                    // drawn only on continuation pages.
                    if (File.Exists("QR\\" + Voucher.AcknowledgementNumber + ".png")) { OblazoPdf.DrawImage(writer, "QR\\" + Voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150); }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, header.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.Irn ?? "", 50, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementNumber ?? "", 70, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementDate ?? "", 370, 640, 0);
                    // The header block below repeats the continuation-page layout from inside the
                    // loop.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, header.voucher.FirstOrDefault().BusinessName, 123, 790, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchAdd1 + ", " + header.voucher.FirstOrDefault().BranchAdd2, 123, 775, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchState + " " + header.voucher.FirstOrDefault().BranchPincode, 123, 760, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123, 745, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 123, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 715, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 123, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 685, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI License No. : 10000000000000", 123, 670, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchGSTIN ?? "", 190, 745, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BusinessPAN ?? "", 190, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchNum ?? "", 190, 715, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchOther1 ?? "", 190, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, header.voucher.FirstOrDefault().BranchEmail ?? "", 190, 685, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 610, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 475, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 463, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 463, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 463, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 463, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber ?? "", 107, 610, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, BusinessLogic.Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().TransporterName ?? "", 430, 625, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportVehicleNumber ?? "", 430, 610, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportDocNumber ?? "", 430, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.EwayBill ?? "", 430, 580, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(header.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BCity + " - " + header.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BMobile ?? "", 75, 500, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BPAN ?? "", 75, 475, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BState ?? "", 75, 463, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().BGSTCode ?? "", 260, 463, 0);
                    // The same cash-customer switch again; it must stay in step with the two
                    // earlier copies.
                    if (!string.IsNullOrWhiteSpace(Voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 308, 550, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 308, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().CashCity ?? "", 308, 510, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 360, 500, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 475, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(header.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SCity + " - " + header.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SMobile ?? "", 360, 500, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SPAN ?? "", 360, 475, 0);
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SState ?? "", 360, 463, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().SGSTCode ?? "", 500, 463, 0);


                    // The captions are redrawn so the totals page still shows the table head even
                    // when it holds no rows.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 441, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 441, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 441, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390, 441, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 441, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 441, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 441, 0);
                }

                // Frame and rules for the last page, which holds the totals. The outer box and
                // header rules are the same as on other pages, but the column rules now stop at y
                // 235, 210 or 145 to open the footer area.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);	  //Top
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);	  //Left
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);	  //Bottom
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);  //Right
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 458, 585, 458);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 428, 585, 428);

                // Footer grid: 235 tops the totals row, 210 closes the right tax panel's first
                // row, 190 splits the left dispatch and bank panels, 145 ends the tax and bank
                // area, and 90 opens the terms and signature strip.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 235, 585, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 190, 370, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 210, 585, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 145, 585, 145);

                // The S.No. and Description rules stop at 235, while the Qty and Rate rules run on
                // to 210, so the totals row at y 220 keeps its columns. The rule at 370 runs to
                // 145 and separates the left panels from the tax panel.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 458, 55, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 458, 370, 145);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 458, 420, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 458, 470, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 458, 520, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 775, 458, 775, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 90, 585, 90);




                // Grand quantity and taxable value sit in the Qty and Taxable Value columns at y
                // 220. They use the same rounding and formatting as the item rows, so they line up
                // under them.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, header.voucher.Sum(o => o.Quantity).Round(2).ToString(), 450, 220, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(header.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 220, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 200, 0);
                // Taxable Amount repeats the same rounded sum as the first line of the tax panel.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(header.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 200, 0);
                // Total rebuilds the payable amount from the item rows and only feeds the Round
                // Off line. The Total Amount line prints the stored voucher Amount instead.
                decimal Total = 0;
                // A billed-to GST state code that differs from the branch's selects IGST, and
                // equal codes select CGST plus SGST. The codes are compared as stored, so a null
                // on one side and a value on the other counts as different and takes the IGST
                // path.
                if (header.voucher.FirstOrDefault().BGSTCode != header.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // Example: taxable 1000.00, IGST 180.00, TCS 1.18 and rebates 0 give a Total
                    // of 1181.18. Rebate amounts are added, so their sign in the rows decides
                    // whether they raise or lower the total.
                    Total = header.voucher.Sum(o => o.Rebate2Amount) + header.voucher.Sum(o => o.Rebate1Amount) + header.voucher.Sum(o => o.IAmt) + header.voucher.Sum(o => o.TAmt) + header.voucher.Sum(o => o.TaxableAmount);
                    // Only the IGST line is printed on this path, at y 190, which leaves y 180
                    // empty.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 190, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(header.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190, 0);
                }
                else
                {
                    // The same-state total uses SAmt and CAmt in place of IAmt, so any IAmt in the
                    // rows is left out here.
                    Total = header.voucher.Sum(o => o.Rebate2Amount) + header.voucher.Sum(o => o.SAmt) + header.voucher.Sum(o => o.CAmt) + header.voucher.Sum(o => o.TAmt) + header.voucher.Sum(o => o.TaxableAmount) + header.voucher.Sum(o => o.Rebate1Amount);
                    // CGST and SGST take the lines at 190 and 180. That is why TCS sits at 170 in
                    // both cases.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 190, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(header.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 180, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(header.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 180, 0);
                }

                // TCS is printed on both paths from the summed TAmt.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(header.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 170, 0);
                // Round Off is the total rounded to whole units minus the total rounded to two
                // decimals, both away from zero. For example, 1181.18 gives 1181 - 1181.18 =
                // -0.18, 1234.56 gives 0.44, and 1234.50 rounds up to 1235 for 0.50.
                decimal difference = Math.Round(Total, MidpointRounding.AwayFromZero) - Math.Round(Total, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(difference, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 150, 0);
                // This line prints Voucher.Amount, not Total plus Round Off, so it agrees with the
                // lines above only when the stored Amount matches the row sums.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 150, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 120, 0);
                // ConvertAmount also receives the stored Amount, so the words and the printed
                // figure come from the same value.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(Voucher.Amount), 30, 110, 0);

                // The dispatch panel fills the left footer between y 235 and 190, and Date of
                // Supply reuses the voucher date.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 30, 225, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Supply :", 30, 195, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().DispatchFrom ?? "", 110, 225, 0);
                // The address line joins Address2, city and pincode, and the separators still
                // print when the parts are null.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().DispatchFromAddress2 + ", " + header.voucher.FirstOrDefault().DispatchFromCity + "-" + header.voucher.FirstOrDefault().DispatchFromPincode, 30, 210, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, BusinessLogic.Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 140, 195, 0);
                // The bank panel, between 190 and 145, uses the first bank's fields from the first
                // item row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 180, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch IFSC : ", 30, 150, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().Bank1Name ?? "", 150, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 160, 0);
                // Branch and IFSC share one line joined by an ampersand, which prints even when
                // both are null.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, header.voucher.FirstOrDefault().Bank1Branch + " & " + header.voucher.FirstOrDefault().Bank1IFSC, 150, 150, 0);

                // Terms on the left and the signature block on the right share the strip between y
                // 90 and the bottom rule at 25. The certification line is set at 8 points.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 80, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 80, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + header.voucher.FirstOrDefault().BusinessName, 580, 70, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);
                // This credit line is printed below the frame at y 15, on the last page only.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 28, 65, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 55, 0);
                // The jurisdiction clause takes the branch city from the first item row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. All disputes subject to " + header.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 45, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Interest will be changed @ 18% p.a. if payment is not made at the time of Due Date.", 28, 35, 0);


                // Keeps memoryStream open when document.Close() closes the writer.
                writer.CloseStream = false;
                // Closing writes the last page and the PDF trailer into the stream. Bytes read
                // before this point would form an incomplete file.
                document.Close();
                // ToArray copies the whole buffer whatever the stream position. The connection is
                // disposed only as this return leaves the using block.
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
