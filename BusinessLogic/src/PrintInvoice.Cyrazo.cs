/*
 * Builds an A5 estimate PDF for one voucher and returns its bytes. Cyrazo reads the voucher header
 * row and its item lines from SQL Server, then draws everything at absolute coordinates on the
 * PdfWriter's direct content through OblazoPdf.DrawLine and OblazoPdf.DrawText. Item rows move
 * down the page 8 points at a time; when a page fills, its column rules are closed off, a new page
 * is started and the header grid and labels are drawn again. The totals, amount in words,
 * declaration, signature block and the "Estimate" title are drawn once, after the loop, so they
 * appear only on the final page.
 */
using BusinessLogic.Models;
using Dapper;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;

using System.Net.Mail;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using MimeKit;
using mime = MimeKit;
using System.IO;
using System.Web;
using System.Net.Http;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        ///   <summary>
        ///     Creates the estimate PDF file.
        ///   </summary>
        /// <param name="id">The Voucher Id</param>
        /// <param name="Request">HTTP Request</param>
        /// <param name="CopyName">CopyName can be :: Original For Buyer, Duplicate For Buyer, Triplicate For Buyer </param>
        public static byte[] Cyrazo(string id, HttpRequestMessage Request, string CopyName)
        {
           
            // The connection string is chosen from the incoming request, and the connection is
            // disposed when the using block ends, after the PDF bytes have been produced.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The voucher header row is read directly here, while GetVoucher supplies the item
                // lines in model.voucher. The serial number, date, G.R. number and vehicle number
                // come from voucher, so voucher must not be null for the id given.
                var voucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // model.voucher must hold at least one line, because the business name and buyer
                // are read from its first entry with FirstOrDefault() and then dereferenced.
                var model = GetVoucher(id, db);

                // The hi-IN culture makes the "{0:C}" formats below print rupee amounts with
                // Indian digit grouping, e.g. 123456.5 becomes ₹1,23,456.50.
                CultureInfo CInfo = new CultureInfo("hi-IN");

                // A5 is 420 by 595 points; the 15-point margins do not affect placement, since
                // every item is drawn at absolute coordinates on the direct content, with the
                // origin at the bottom-left corner.
                Document document = new Document(PageSize.A5, 15, 15, 15, 15);

                MemoryStream MS = new MemoryStream();

                // The writer streams the PDF into MS, and MS is not read until the document is
                // closed at the end.
                PdfWriter writer = PdfWriter.GetInstance(document, MS);
                document.Open();
                // All drawing goes through this one content byte; after document.NewPage() the
                // same cb draws on the new page.
                PdfContentByte cb = writer.DirectContent;

                // Outer border from (20,20) to (400,575), then two horizontal rules at 450 and 430
                // that enclose the column heading band.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 575, 400, 575);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 400, 575, 400, 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 20, 400, 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 575, 20, 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 450, 400, 450);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 430, 400, 430);

                // Left block: the rule at 525 separates the business name above from the buyer
                // below; the vertical at 200 splits the header into left and right halves down to
                // 450.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 525, 200, 525);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 575, 200, 450);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 550, 400, 550);

                // Right block rows at 550, 525, 500 and 475 hold the serial/date, G.R./vehicle,
                // transporter and remark pairs; the vertical at 300 splits only the top two rows.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 525, 400, 525);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 500, 400, 500);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 475, 400, 475);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 575, 300, 525);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 0, model.voucher.FirstOrDefault().BusinessName ?? "", 23, 565, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Serial No.", 201, 564, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.ReferenceNumber ?? "", 201, 552, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Date", 302, 564, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 302, 552, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "G.R. No.", 201, 539, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Other1 ?? "", 201, 527, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Vehicle No.", 302, 539, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Other2 ?? "", 302, 527, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Transporter", 201, 514, 0);
                // Transporter and Remark values are always drawn as empty strings, leaving those
                // boxes blank.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "", 201, 502, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Remark", 201, 489, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "", 201, 477, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Buyer", 23, 515, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BillTo ?? "", 23, 500, 0);

                // Column headings sit between the rules at 450 and 430; their x positions match
                // the column separators at 35, 230, 270, 310 and 350 drawn later.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Sr.", 21, 442, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "No.", 21, 432, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Description of Goods", 100, 436, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Packing", 236, 436, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Quantity", 275, 436, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Rate", 320, 436, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Amount", 370, 436, 0);

                // X is the y-coordinate of the current item row, starting just below the heading
                // band at 430, and Y is the running serial number printed in the first column.
                int X = 420;
                int Y = 1;
                decimal TotalAmount = 0;
                // Each line is drawn in one row; Rate, Amount, Quantity and Variant use the sixth
                // argument 2 with an x just left of the column's right rule, e.g. 397 against the
                // border at 400.
                foreach (var producttype in model.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, Y.ToString(), 22, X, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, producttype.ItemName ?? "", 36, X, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, producttype.Variant ?? "", 269, X, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, producttype.Quantity.ToString() ?? "", 309, X, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, string.Format(CInfo, "{0:C}", producttype.Rate), 350, X, 0);
                    // The row amount is Quantity times Rate, and the same product is added to
                    // TotalAmount below, so the footer total matches the sum of the printed
                    // amounts.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, string.Format(CInfo, "{0:C}", producttype.Quantity * producttype.Rate), 397, X, 0);

                    X = X - 8;
                    Y = Y + 1;
                    TotalAmount = TotalAmount + (producttype.Rate * producttype.Quantity);

                    // A page holds 50 rows: rows go at y = 420, 412, ... down to 28, and after the
                    // 50th row X becomes 420 - 50*8 = 20, which is below 25 and starts a new page.
                    if (X < 25)
                    {
                        // The column separators are drawn down to the bottom border at 20 because
                        // this page has no footer; the final page stops them at 100 instead.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 35, 450, 35, 20);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 450, 230, 20);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 270, 450, 270, 20);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 450, 310, 20);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 350, 450, 350, 20);

                        // After the break, the border, header grid, header values and column
                        // headings are drawn again so every page carries the same header.
                        document.NewPage();
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 575, 400, 575);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 400, 575, 400, 20);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 20, 400, 20);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 575, 20, 20);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 450, 400, 450);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 430, 400, 430);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 525, 200, 525);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 575, 200, 450);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 550, 400, 550);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 525, 400, 525);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 500, 400, 500);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 475, 400, 475);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 575, 300, 525);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 0, model.voucher.FirstOrDefault().BusinessName ?? "", 23, 565, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Serial No.", 201, 564, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.ReferenceNumber ?? "", 201, 552, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Date", 302, 564, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 302, 552, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "G.R. No.", 201, 539, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Other1 ?? "", 201, 527, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Vehicle No.", 302, 539, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Other2 ?? "", 302, 527, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Transporter", 201, 514, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "", 201, 502, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Remark", 201, 489, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "", 201, 477, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Buyer", 23, 515, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BillTo ?? "", 23, 500, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Sr.", 21, 442, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "No.", 21, 432, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Description of Goods", 100, 436, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Packing", 236, 436, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Quantity", 275, 436, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Rate", 320, 436, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Amount", 370, 436, 0);

                        // Reset so the next item starts at the top row of the new page; Y is not
                        // reset, so serial numbers continue across pages.
                        X = 420;
                    }
                }

                // The footer needs the space from y=20 up to 110, so if the last row went lower
                // than 116 another page is started. With 39 items X ends at 108 and the footer
                // shares the page; with 40 items X ends at 100 and the footer moves to a new page
                // with only the header.
                if (X < 108)
                {
                    // The current page's column separators go down to 20, because its footer is
                    // moved to the next page.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 35, 450, 35, 20);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 450, 230, 20);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 270, 450, 270, 20);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 450, 310, 20);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 350, 450, 350, 20);

                    // X is not reset here; the footer below is drawn at fixed coordinates
                    // regardless of X.
                    document.NewPage();
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 575, 400, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 400, 575, 400, 20);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 20, 400, 20);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 575, 20, 20);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 450, 400, 450);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 430, 400, 430);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 525, 200, 525);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 575, 200, 450);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 550, 400, 550);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 525, 400, 525);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 500, 400, 500);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 475, 400, 475);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 575, 300, 525);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 0, model.voucher.FirstOrDefault().BusinessName ?? "", 23, 565, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Serial No.", 201, 564, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.ReferenceNumber ?? "", 201, 552, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Date", 302, 564, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 302, 552, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "G.R. No.", 201, 539, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Other1 ?? "", 201, 527, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Vehicle No.", 302, 539, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Other2 ?? "", 302, 527, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Transporter", 201, 514, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "", 201, 502, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Remark", 201, 489, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "", 201, 477, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Buyer", 23, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BillTo ?? "", 23, 500, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Sr.", 21, 442, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "No.", 21, 432, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Description of Goods", 100, 436, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Packing", 236, 436, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Quantity", 275, 436, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Rate", 320, 436, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Amount", 370, 436, 0);
                }
                // On the final page the column separators stop at 100, the bottom of the totals
                // row bounded by the rules at 110 and 100.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 35, 450, 35, 100);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 450, 230, 100);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 270, 450, 270, 100);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 450, 310, 100);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 350, 450, 350, 100);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 110, 400, 110);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 100, 400, 100);
                // A box from x 200 to 400 and y 20 to 55 at the bottom right encloses the "For
                // ..." line and "Authorised Signatory".
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 55, 400, 55);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 55, 200, 20);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Total", 225, 102, 0);
                // Total quantity is summed again from all lines rather than kept in the loop; the
                // amount uses TotalAmount from the loop.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, model.voucher.Sum(o => o.Quantity).ToString(), 309, 102, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, string.Format(CInfo, "{0:C}", TotalAmount), 397, 102, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "E. & O.E.", 399, 91, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Amount Chargeable (In Words)", 22, 91, 0);
                // The words line comes from ConvertAmount applied to the same TotalAmount printed
                // in the totals row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "INR " + ConvertAmount(TotalAmount), 22, 81, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "Declaration", 22, 48, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "We declare that this invoice shows the actual", 22, 39, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "price of the goods described and that all", 22, 31, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "particulars are true and correct.", 22, 23, 0);

                // The title is drawn last, so it appears only on the final page, centred at x 210,
                // halfway between the borders at 20 and 400, just above the top rule at 575.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, "Estimate", 210, 577, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "For " + model.voucher.FirstOrDefault().BusinessName, 399, 47, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Authorised Signatory", 395, 23, 0);


                // document.Close() finishes the PDF and writes it into MS; CloseStream = false
                // leaves MS open after that, and ToArray then copies out the completed file.
                writer.CloseStream = false;
                document.Close();
                byte[] pdf = MS.ToArray();
                return pdf;
            }
        }
    }
}
