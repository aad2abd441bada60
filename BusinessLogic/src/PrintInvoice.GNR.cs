/*
 * Renders one voucher as an A4 PDF tax invoice and returns its bytes. GNR loads the voucher row
 * and the printable line rows for the same id over one connection. It then draws every line, label
 * and value at fixed coordinates on iTextSharp's direct content through the OblazoPdf helpers.
 * Line rows print in Serial order, and the header block is redrawn on each new page. A final check
 * may start one more page so the totals, bank and signature block at the bottom of the last page
 * stays clear of the rows. The first line row supplies all business, branch, bill-to and bank
 * fields, so at least one row must exist.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net.Http.Headers;
using System.Net.Http;
using Dapper;
using BusinessLogic.Models;
using Newtonsoft.Json;
using System.Net.Http.Formatting;
using MimeKit;
using System.IO.Compression;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Builds the whole invoice in memory and returns the finished PDF. id selects both the
        /// Vouchers row and the rows GetVoucher returns, and Request is only passed to
        /// Utility.GetDbConnectionString. CopyName is printed in the top-right corner of every
        /// page, so calling this once per copy name gives separate labelled copies of the same
        /// invoice.
        /// </summary>
        public static Byte[] GNR(string id, System.Net.Http.HttpRequestMessage Request, string CopyName)
        {
            // The Dapper query and GetVoucher share this connection. It is disposed when the using
            // block ends, after the PDF bytes have been taken.
            using (IDbConnection cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                // The Vouchers row supplies the number, date, vehicle number, narration fields and
                // the printed total. Callers must pass an id that exists in Vouchers, since its
                // fields are read directly below without a check.
                Voucher voucher = cnn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // GetVoucher returns the print model whose voucher list holds one entry per
                // invoice line. Header fields are read from print.voucher.FirstOrDefault()
                // throughout, so they come from the first entry in list order, not from the lowest
                // Serial.
                PrintFormat print = GetVoucher(id, cnn);

                CultureInfo culture = new CultureInfo("hi-IN");

                // An iTextSharp A4 page is 595 by 842 points with the origin at bottom-left, so
                // larger y values are higher on the page. Every coordinate below is absolute and
                // ignores these 15-point margins, because drawing goes to the direct content
                // rather than through document.Add.
                Document document = new Document(PageSize.A4, 15, 15, 15, 15);
                MemoryStream ms = new MemoryStream();
                // The writer sends PDF output into ms. It must be attached before document.Open so
                // that page content is captured.
                PdfWriter writer = PdfWriter.GetInstance(document, ms);
                document.Open();

                // DirectContent is the writer's canvas for the current page and keeps serving each
                // new page after NewPage, which is why the same cb is reused across page breaks
                // below.
                PdfContentByte cb = writer.DirectContent;

                // The QR image is looked up by acknowledgement number in a QR folder relative to
                // the process working directory. When the file is absent the invoice is still
                // produced, with the image area at the top right left empty.
                if (File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png"))
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                }
                // Outer border: four lines join (20,25), (585,25), (585,818) and (20,818), giving
                // a 565-point wide frame inside the sheet.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                // Header grid: the vertical line at x 304 splits invoice details on the left from
                // the bill-to block on the right between y 750 and 645. The horizontal rules at
                // 750, 735, 645 and 615 bound the receiver caption, the detail rows and the
                // item-table heading band.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 750, 304, 645);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 750, 585, 750);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 735, 585, 735);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 645, 585, 645);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 615, 585, 615);

                // The voucher series and CopyName sit at y 824, above the 818 frame line.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, print.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                // Business name and branch address lines. String concatenation turns a null part
                // into an empty string, so a missing BranchAdd2 prints as a trailing comma and a
                // missing pincode as a trailing space.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, print.voucher.FirstOrDefault().BusinessName ?? "", 23, 790, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchAdd1 + "," + print.voucher.FirstOrDefault().BranchAdd2, 23, 775, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchState + " " + print.voucher.FirstOrDefault().BranchPincode, 23, 760, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 420, 800, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 420, 785, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 420, 770, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 420, 755, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchGSTIN ?? "", 485, 800, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchNum ?? "", 485, 785, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchOther1 ?? "", 485, 770, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchEmail ?? "", 485, 755, 0);

                // Left column of the details block. The labels here share the y rows 725, 710, 695
                // and 680 with the values drawn further down at x 107 and 245, so each label lines
                // up with its value.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 725, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 710, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 695, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 680, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 680, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 675, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 662, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 650, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 650, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 725, 0);
                // Voucher number and date come from the Vouchers row rather than the print rows.
                // The date is converted by Utility.ToDate and shown as day, abbreviated month name
                // in the current thread culture, and four-digit year.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107, 710, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 695, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BranchState, 107, 680, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BranchGSTCode, 245, 680, 0);

                // Bill-to block in the right half. The name sits at 725, the first address line
                // wraps inside a column box from x 308 to 575 between y 705 and 725, and the
                // remaining lines follow at fixed y values down to 650.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BillTo ?? "", 308, 725, 0);
                // When BAddress1 is null the box prints a lone comma and space instead of nothing.
                Phrase billToAddress = new Phrase(new Chunk(print.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL)));
                OblazoPdf.DrawColumnText(cb, billToAddress, 308, 705, 575, 725, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BAddress2 ?? "", 308, 695, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BCity + " - " + print.voucher.FirstOrDefault().BPincode, 308, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BMobile ?? "", 370, 675, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BGSTIN ?? "", 360, 663, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BState ?? "", 360, 650, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BGSTCode ?? "", 500, 650, 0);

                // Column headings of the item table. Two-word headings are split across y 633 and
                // 622 so they fit the 61 to 62 point wide columns created by the separators at x
                // 145, 207, 268 and 330.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 430, 740, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "S.No.", 21, 628, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 50, 628, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Challan", 176, 633, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Date", 176, 622, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Challan", 238, 633, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "No.", 238, 622, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Vehicle", 299, 633, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "No.", 299, 622, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "HSN Code", 383, 628, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 400, 628, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Unit", 445, 628, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 628, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 628, 0);
                // y is the baseline of the next item row. 605 is the first baseline under the
                // heading band that ends at 615.
                int y = 605;
                // i is the printed serial number. It is never reset, so numbering continues on
                // later pages instead of restarting at 1.
                int i = 1;
                // page feeds the footer label. It is printed before each NewPage and once more at
                // the end.
                int page = 1;

                // Rows print in ascending Serial order whatever order GetVoucher returned them in.
                // The totals below sum all rows regardless of order.
                foreach (var d in print.voucher.OrderBy(o => o.Serial))
                {
                    // Every cell of the row shares baseline y. The vehicle number is the
                    // voucher-level TransportVehicleNumber, so the same value repeats on each row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, i.ToString(), 33, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, d.Remark3 ?? "", 176, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, d.Remark ?? "", 238, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, voucher.TransportVehicleNumber ?? "", 299, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, d.HSNCode ?? "", 358, y, 0);
                    // Quantity always shows three decimals, so 2.5 prints as 2.500. Rate and
                    // TaxableAmount use Math.Round without a mode, which sends halves to the even
                    // digit (2.345 becomes 2.34), then N2 adds the current thread culture's group
                    // separators.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, d.Quantity.ToString("0.000"), 410, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, d.Variant ?? "", 453, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(d.Rate, 2).ToString("N2"), 515, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(d.TaxableAmount, 2).ToString("N2"), 580, y, 0);

                    // Names longer than 16 characters wrap in a column box between x 45 and 145
                    // with 12-point leading and use two row heights. Shorter names are drawn as
                    // one line at x 95, halfway across that column.
                    if (d.ItemName.Length > 16)
                    {
                        // The box spans from y+10 down to y-20. For y 605 that is 615 to 585, and
                        // the next row then goes to 581.
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(d.ItemName, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 45, y + 10, 145, y - 20, 12, PdfContentByte.ALIGN_CENTER);
                        y = y - 24;
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, d.ItemName, 95, y, 0);
                        y = y - 12;
                    }

                    // Page-break check after each row. With only short names the rows land at 605,
                    // 593 and so on down to 29, so 49 rows fit; after the 49th, y becomes 17 and a
                    // new page begins. Each long name uses 24 points and lowers that count.
                    if (y <= 25)
                    {
                        // Before a full page is left, the column separators are drawn from the
                        // heading band at 645 down to the bottom frame at 25, because a continued
                        // page carries no totals block.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 45, 645, 45, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 145, 645, 145, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 207, 645, 207, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 268, 645, 268, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 330, 645, 330, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 385, 645, 385, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 435, 645, 435, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 645, 470, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 645, 520, 25);

                        // The number of the page being closed goes in the bottom-right corner,
                        // below the frame at y 15.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Page : " + page.ToString(), 580, 15, 0);

                        page++;

                        // NewPage ends the current page, and all later drawing on cb lands on the
                        // fresh page. y is then reset to the first row baseline.
                        document.NewPage();
                        y = 605;

                        // The full header is redrawn here. This block copies the first-page header
                        // and the one after the loop, so a layout change must be made in all three
                        // places to keep pages consistent.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 750, 304, 645);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 750, 585, 750);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 735, 585, 735);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 645, 585, 645);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 615, 585, 615);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, print.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, print.voucher.FirstOrDefault().BusinessName ?? "", 23, 790, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchAdd1 + "," + print.voucher.FirstOrDefault().BranchAdd2, 23, 775, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchState + " " + print.voucher.FirstOrDefault().BranchPincode, 23, 760, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 420, 800, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 420, 785, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 420, 770, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 420, 755, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchGSTIN ?? "", 485, 800, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchNum ?? "", 485, 785, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchOther1 ?? "", 485, 770, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchEmail ?? "", 485, 755, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 725, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 710, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 695, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 680, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 680, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 675, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 662, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 650, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 650, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 725, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107, 710, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 695, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BranchState, 107, 680, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BranchGSTCode, 245, 680, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BillTo ?? "", 308, 725, 0);
                        Phrase pageBillToAddress = new Phrase(new Chunk(print.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL)));
                        OblazoPdf.DrawColumnText(cb, pageBillToAddress, 308, 705, 575, 725, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BAddress2 ?? "", 308, 695, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BCity + " - " + print.voucher.FirstOrDefault().BPincode, 308, 685, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BMobile ?? "", 370, 675, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BGSTIN ?? "", 360, 663, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BState ?? "", 360, 650, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BGSTCode ?? "", 500, 650, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 430, 740, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "S.No.", 21, 628, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 50, 628, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Challan", 176, 633, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Date", 176, 622, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Challan", 238, 633, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "No.", 238, 622, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Vehicle", 299, 633, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "No.", 299, 622, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "HSN Code", 383, 628, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 400, 628, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Unit", 445, 628, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 628, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 628, 0);
                    }
                    // i advances once per row after any page break, so serial numbers run unbroken
                    // across pages.
                    i++;
                }

                // The totals block fills y 235 down to 25 on the last page. If the last row left y
                // below 233, the rows already reach into that area. The page is then closed with
                // full-height separators, and a new page holding only the header takes the totals.
                // For example, 31 short rows end at y 233 and the totals stay on that page; 32
                // rows end at 221 and the totals move to a new page.
                if (y < (235 - 2))
                {
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 45, 645, 45, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 145, 645, 145, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 207, 645, 207, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 268, 645, 268, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 330, 645, 330, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 385, 645, 385, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 435, 645, 435, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 645, 470, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 645, 520, 25);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Page : " + page.ToString(), 580, 15, 0);

                    page++;
                    // y is not reset here because no more rows follow; this page gets only the
                    // header and the totals.
                    document.NewPage();

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 750, 304, 645);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 750, 585, 750);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 735, 585, 735);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 645, 585, 645);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 615, 585, 615);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, print.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, print.voucher.FirstOrDefault().BusinessName ?? "", 23, 790, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchAdd1 + "," + print.voucher.FirstOrDefault().BranchAdd2, 23, 775, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchState + " " + print.voucher.FirstOrDefault().BranchPincode, 23, 760, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 420, 800, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 420, 785, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 420, 770, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 420, 755, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchGSTIN ?? "", 485, 800, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchNum ?? "", 485, 785, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchOther1 ?? "", 485, 770, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, print.voucher.FirstOrDefault().BranchEmail ?? "", 485, 755, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 725, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 710, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 695, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 680, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 680, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 675, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 662, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 650, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 650, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 725, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107, 710, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 695, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BranchState, 107, 680, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BranchGSTCode, 245, 680, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BillTo ?? "", 308, 725, 0);
                    Phrase pageBillToAddress = new Phrase(new Chunk(print.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL)));
                    OblazoPdf.DrawColumnText(cb, pageBillToAddress, 308, 705, 575, 725, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BAddress2 ?? "", 308, 695, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BCity + " - " + print.voucher.FirstOrDefault().BPincode, 308, 685, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BMobile ?? "", 370, 675, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BGSTIN ?? "", 360, 663, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BState ?? "", 360, 650, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().BGSTCode ?? "", 500, 650, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 430, 740, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "S.No.", 21, 628, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 50, 628, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Challan", 176, 633, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Date", 176, 622, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Challan", 238, 633, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "No.", 238, 622, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Vehicle", 299, 633, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "No.", 299, 622, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "HSN Code", 383, 628, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 400, 628, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Unit", 445, 628, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 628, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 628, 0);
                }

                // Footer number for whichever page received the totals.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Page : " + page.ToString(), 580, 15, 0);

                // On the last page the item separators stop at 235, where the totals start. The
                // separator at 385 runs on to 145 to frame the tax summary column, and those at
                // 435, 470 and 520 stop at 210 to frame the total row.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 45, 645, 45, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 145, 645, 145, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 207, 645, 207, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 268, 645, 268, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 330, 645, 330, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 385, 645, 385, 145);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 435, 645, 435, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 645, 470, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 645, 520, 210);

                // Footer rules: 235 tops the block and 210 closes the right-hand total row. 190
                // separates narration and P.O. from the bank details on the left, 145 ends the
                // summary, and 90 sits above the terms and signature area.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 235, 585, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 385, 210, 585, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 190, 385, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 145, 585, 145);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 90, 585, 90);

                // Total row at y 220. The quantity sum is printed with a plain ToString, unlike
                // the N2 amounts, and the taxable total goes under the last column.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, print.voucher.Sum(o => o.Quantity).Round(3).ToString(), 434, 220, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(print.voucher.Sum(o => o.TaxableAmount), 2).ToString("N2"), 580, 220, 0);

                // The taxable sum is repeated as the first line of the tax summary.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 387, 200, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(print.voucher.Sum(o => o.TaxableAmount), 2).ToString("N2"), 580, 200, 0);

                // Amount is the recomputed invoice total and is used only to derive the round-off.
                // The Total Amount line prints voucher.Amount from the Vouchers row instead.
                decimal Amount = 0;

                // Comparing the bill-to and branch GST codes of the first row picks the tax
                // layout. Different codes print one IGST line, and equal codes print CGST and SGST
                // lines. Either way, Amount adds both rebate sums, TAmt and TaxableAmount.
                if (print.voucher.FirstOrDefault().BGSTCode != print.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // Only IAmt counts as tax here; SAmt and CAmt stay out of Amount. Example:
                    // taxable 1000.00, IAmt 180.00, TAmt 1.18 and no rebates give Amount 1181.18.
                    Amount = print.voucher.Sum(o => o.Rebate2Amount) + print.voucher.Sum(o => o.Rebate1Amount) + print.voucher.Sum(o => o.IAmt) + print.voucher.Sum(o => o.TAmt) + print.voucher.Sum(o => o.TaxableAmount);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 387, 190, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(print.voucher.Sum(o => o.IAmt), 2).ToString("N2"), 580, 190, 0);
                }
                else
                {
                    // SAmt and CAmt take the place of IAmt here. Example: taxable 1000.00, CAmt
                    // 90.00, SAmt 90.00 and TAmt 1.18 give 1181.18, the same total as the IGST
                    // example.
                    Amount = print.voucher.Sum(o => o.Rebate2Amount) + print.voucher.Sum(o => o.SAmt) + print.voucher.Sum(o => o.CAmt) + print.voucher.Sum(o => o.TAmt) + print.voucher.Sum(o => o.TaxableAmount) + print.voucher.Sum(o => o.Rebate1Amount);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 387, 190, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(print.voucher.Sum(o => o.CAmt), 2).ToString("N2"), 580, 190, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 387, 180, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(print.voucher.Sum(o => o.SAmt), 2).ToString("N2"), 580, 180, 0);
                }

                // TCS is printed in both layouts as the TAmt sum, which is already part of Amount.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 387, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(print.voucher.Sum(o => o.TAmt), 2).ToString("N2"), 580, 170, 0);

                // Round off is the gap between Amount rounded to a whole number and Amount rounded
                // to two places, with halves going away from zero in both. Examples: 1181.18 gives
                // 1181 - 1181.18 = -0.18; 1234.567 gives 1235 - 1234.57 = 0.43; 1234.50 gives 1235
                // - 1234.50 = 0.50.
                decimal Ramount = Math.Round(Amount, MidpointRounding.AwayFromZero) - Math.Round(Amount, 2, MidpointRounding.AwayFromZero);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 387, 160, 0);
                // Ramount already has at most two decimals, so this rounding leaves its value
                // unchanged before N2 formatting.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Ramount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 160, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 387, 150, 0);
                // The printed total and the amount in words both use voucher.Amount, so these two
                // lines follow the stored total, not the sums computed above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.Amount, 2).ToString("N2"), 580, 150, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 120, 0);
                // ConvertAmount renders the stored total in words, after the "Rs. " prefix.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(voucher.Amount), 30, 110, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Narration :", 30, 220, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "P.O. No. :", 30, 195, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 180, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 30, 150, 0);

                // The narration from Other4 wraps in a box from x 90 to 385 between y 195 and 230,
                // beside the Narration label at 220.
                Phrase narrationText = new Phrase(new Chunk(voucher.Other4 ?? "", FontFactory.GetFont("Helvetica", 10, Font.NORMAL)));
                OblazoPdf.DrawColumnText(cb, narrationText, 90, 195, 385, 230, 10, Element.ALIGN_TOP);

                // Other3 is printed on the P.O. No. label's baseline, 195, which is also the
                // bottom edge of the narration box.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.Other3 ?? "", 90, 195, 0);

                // Bank name, account number and IFSC come from the first print row. They line up
                // with their labels at y 170, 160 and 150.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().Bank1Name ?? "", 150, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, print.voucher.FirstOrDefault().Bank1IFSC ?? "", 150, 150, 0);

                // The terms heading on the left and the certification line on the right share y
                // 80, just under the 90 rule.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 80, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 80, 0);

                // This line names the business from the first row again. Unlike the header, it has
                // no null fallback, so a null name prints just "For ".
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + print.voucher.FirstOrDefault().BusinessName, 580, 70, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 28, 65, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 55, 0);
                // The jurisdiction clause embeds BranchCity. A null city leaves a double space in
                // the sentence.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. All disputes subject to " + print.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 45, 0);

                // With CloseStream false, ms stays open when the document closes.
                writer.CloseStream = false;
                // Closing the document writes the last page and the PDF trailer into ms. The bytes
                // must be taken after this call, or the output would be incomplete.
                document.Close();
                // ToArray copies the whole stream contents whatever its position, giving the
                // caller the complete PDF.
                Byte[] Bytes = ms.ToArray();
                return Bytes;
            }
        }
    }
}
