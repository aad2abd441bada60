/*
 * Builds a PDF estimate for one voucher and returns it as bytes. The voucher header and its line
 * items are read from the database over a connection the method opens itself. Two identical copies
 * are drawn side by side on an A4 page: the left spans x 15–295 and the right x 300–580, and each
 * has a logo, date, number, bill-to block and a five-column item grid. Rows are drawn from y 715
 * downward, and when the next row could reach the totals band, the page is closed off and a fresh
 * one is started with the same header. Totals and signature captions are drawn after the loop, so
 * they appear only on the last page.
 */
using System.Linq;
using System.Net.Http;
using System.Web;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using System.Data.SqlClient;
using Dapper;
using System.Drawing.Printing;


namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF for the voucher whose Id is id; Request is used here only to
        /// obtain the connection string. A matching voucher and at least one item must exist,
        /// because the header reads the voucher's date and number and the first item's BillTo
        /// directly.
        /// </summary>
        public static byte[] AdventureA5Estimate(string id, HttpRequestMessage Request, string CopyName)
        {
            // Both queries share this connection, and it is disposed when the using block ends,
            // after the PDF bytes have been taken.
            using (var db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper maps the Vouchers row to Models.Voucher, and FirstOrDefault yields null
                // when no row matches. The date and number printed in every header come from this
                // object.
                var voucher = db.Query<Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // GetVoucher supplies the line items in vch.voucher. The bill-to name and first
                // address line come from the first element, while every row and total is built
                // from the whole list.
                var vch = GetVoucher(id, db);
                var hiIN = new System.Globalization.CultureInfo("hi-IN");
                // Everything below is placed at absolute coordinates through cb, with y measured
                // up from the bottom of the page, so these margins don't move any of the positions
                // used here.
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                System.IO.MemoryStream output = new System.IO.MemoryStream();
                // The writer streams into output; nothing is read back until doc.Close() has
                // finished the file.
                PdfWriter writer = PdfWriter.GetInstance(doc, output);
                doc.Open();
                // cb is the direct content layer that every DrawText, DrawLine and DrawColumnText
                // call writes to.
                PdfContentByte cb = writer.DirectContent;
                // The logo path is relative to the process's current directory. image records
                // whether the file exists, so the same test isn't repeated at every redraw.
                var image = File.Exists("Icons\\full.png") ? 1 : 0;
                if (image == 1)
                {
                    // Each copy gets its own logo, 270 wide and 50 high, at the top of its half.
                    OblazoPdf.DrawImage(writer, "Icons\\full.png", 20, 775, 270, 50);
                    OblazoPdf.DrawImage(writer, "Icons\\full.png", 300, 775, 270, 50);
                }
                // The left copy's header. VoucherDate is converted by Utility.ToDate and then
                // formatted as dd-MMM-yyyy.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "Date : " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 270, 785);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "No : " + voucher.FormatedNumber, 260, 772);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "To", 20, 772);
                // The ?? prints nothing in place of a null BillTo or BAddress1.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BillTo ?? "", 20, 759);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BAddress1 ?? "", 20, 749);
                // These are the outer edges of the two grids. They run from the caption rule at
                // 742 down to the totals band, whose rules at 465 and 452 are drawn next.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 452, 15, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 452, 300, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 295, 455, 295, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 455, 580, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 452, 295, 452);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 465, 295, 465);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 452, 580, 452);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 465, 580, 465);
                // Column captions sit at y 729, just above the rule at 727 that closes the caption
                // row.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Sr.", 17, 729);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Particulars", 70, 729);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Packing", 163, 729);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Box/Bag", 200, 729);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "NOS", 280, 729);
                // Dividers at 30, 160, 200 and 240 split the left grid into Sr., Particulars,
                // Packing, Box/Bag and NOS. The right grid repeats these columns at 315, 450, 495
                // and 535.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 30, 452, 30, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 160, 452, 160, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 452, 200, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 240, 452, 240, 742);
                // The right copy's header carries the same data as the left, with its date and
                // number anchored at x 570.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "To", 305, 765);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "No : " + voucher.FormatedNumber, 570, 775);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "Date : " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 570, 785);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BillTo ?? "", 305, 755);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BAddress1 ?? "", 305, 745);
                // Rules at 742 and 727 bound the caption row of both grids.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 727, 295, 727);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 742, 295, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 727, 580, 727);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 742, 580, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 452, 315, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 450, 452, 450, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 495, 452, 495, 742);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 535, 452, 535, 742);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Sr.", 303, 729);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Particulars", 340, 729);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Packing", 458, 729);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Box/Bag", 497, 729);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "NOS", 575, 729);
                // ycount is the baseline of the current row and moves down the page. The value 715
                // places the first row just under the caption rule at 727.
                var ycount = 715;
                // serial numbers the rows 1, 2, 3 in printed order, separately from the Serial
                // values used for sorting, and it keeps counting across pages.
                var serial = 1;
                // Items are printed in ascending Serial order. Each item is written to both copies
                // at the same height before ycount moves down.
                foreach (var c in vch.voucher.OrderBy(o => o.Serial))
                {
                    // Each number is anchored near the right side of its column, e.g. Box/Bag at
                    // 235 before the divider at 240 and NOS at 290 before the edge at 295.
                    // Quantities are rounded to two places and then passed through IndianCurrency.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, serial.ToString(), 25, ycount);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, c.Variant.ToString(), 195, ycount);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, c.BoxQuantity.Round(2).IndianCurrency(), 235, ycount);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, c.Quantity.Round(2).IndianCurrency(), 290, ycount);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, serial.ToString(), 309, ycount);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, c.Variant.ToString(), 490, ycount);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, c.BoxQuantity.Round(2).IndianCurrency(), 530, ycount);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, c.Quantity.Round(2).IndianCurrency(), 575, ycount);
                    // The Particulars text is Remark2 when it has content; otherwise it is
                    // ItemName and Remark joined by a space.
                    if (!string.IsNullOrEmpty(c.Remark2))
                    {
                        // Texts of up to 24 characters go on one line and advance ycount by 12.
                        // Texts of 25 characters or more are wrapped and advance it by 24.
                        if (c.Remark2.Length < 25)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, c.Remark2, 33, ycount);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, c.Remark2, 320, ycount);
                            ycount -= 12;
                        }
                        else
                        {
                            // The left wrap box spans x 33–159, inside the Particulars column
                            // bounded at 30 and 160, and y from ycount - 24 to ycount + 12. At
                            // ycount 715 that is 691 to 727, reaching up to the caption rule.
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(c.Remark2, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 33, ycount - 24, 159, ycount + 12, 10, 4);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(c.Remark2, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 320, ycount - 24, 450, ycount + 12, 10, 4);
                            // The advance is only 24 although the box is 36 high, because the box
                            // starts 12 above the baseline.
                            ycount -= 24;
                        }
                    }
                    else
                    {
                        // A null Remark is treated as empty by C# string concatenation, so the
                        // text becomes ItemName plus a trailing space. That space counts toward
                        // the 25-character limit.
                        var remark = c.ItemName + " " + c.Remark;
                        if (remark.Length < 25)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, remark, 33, ycount);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, remark, 320, ycount);
                            ycount -= 12;
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(remark, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 33, ycount - 24, 159, ycount + 12, 10, 4);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(remark, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 320, ycount - 24, 450, ycount + 12, 10, 4);
                            ycount -= 24;
                        }
                    }
                    // A page break happens once a further row, which may advance by up to 24,
                    // could fall into the totals band, which starts at 455 and is framed at
                    // 452–465. Example: starting at 715 with only short rows, 715 - 12×20 - 24 =
                    // 451, so the 20th row triggers the break. With only wrapped rows,
                    // 715 - 24×10 - 24 = 451, so the 10th row triggers it.
                    if (ycount - 24 < 455)
                    {
                        // Before leaving the page, the logos are drawn on it again.
                        if (image == 1)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\full.png", 20, 775, 270, 50);
                            OblazoPdf.DrawImage(writer, "Icons\\full.png", 300, 775, 270, 50);
                        }
                        // The dividers on the page being left are lengthened down to 440, so they
                        // run through the totals frame on a page that gets no totals.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 30, 440, 30, 743);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 160, 440, 160, 743);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 440, 200, 743);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 240, 440, 240, 743);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 440, 315, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 450, 440, 450, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 495, 440, 495, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 535, 440, 535, 742);
                        // NewPage starts a fresh page, and cb then draws onto it, so everything
                        // after this point rebuilds the header and grid there.
                        doc.NewPage();
                        // The first row on a continuation page starts at 715, as on the first page.
                        ycount = 715;
                        // The continuation page's header repeats the first page's, using the same
                        // voucher and first item.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "Date : " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 270, 785);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "No : " + voucher.FormatedNumber, 260, 772);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "To", 20, 772);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BillTo ?? "", 20, 759);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BAddress1 ?? "", 20, 749);
                        // On continuation pages, the edges at 15 and 300 and all dividers run down
                        // to 440 from the start, while the edges at 295 and 580 still stop at 455.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 440, 15, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 440, 300, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 295, 455, 295, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 455, 580, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 452, 295, 452);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 465, 295, 465);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 452, 580, 452);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 465, 580, 465);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 727, 295, 727);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 742, 295, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 727, 580, 727);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 742, 580, 742);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Sr.", 17, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Particulars", 70, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Packing", 163, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Box/Bag", 200, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "NOS", 280, 729);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 30, 440, 30, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 160, 440, 160, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 440, 200, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 240, 440, 240, 742);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "To", 305, 765);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "No : " + voucher.FormatedNumber, 570, 775);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "Date : " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 570, 785);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BillTo ?? "", 305, 755);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BAddress1 ?? "", 305, 745);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 440, 315, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 450, 440, 450, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 495, 440, 495, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 535, 440, 535, 742);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Sr.", 303, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Particulars", 340, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Packing", 458, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Box/Bag", 499, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "NOS", 575, 729);

                    }
                    // serial is advanced after the page check. A row that triggers a break keeps
                    // its number on the old page, and the next row continues the count on the new
                    // one.
                    serial++;
                    if (ycount < 420)
                    {
                        if (image == 1)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\full.png", 20, 775, 270, 50);
                            OblazoPdf.DrawImage(writer, "Icons\\full.png", 300, 775, 270, 50);
                        }
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "Date : " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 270, 785);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "No : " + voucher.FormatedNumber, 260, 772);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "To", 20, 772);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BillTo ?? "", 20, 759);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BAddress1 ?? "", 20, 749);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 440, 15, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 440, 300, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 295, 455, 295, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 455, 580, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 452, 295, 452);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 465, 295, 465);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 452, 580, 452);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 465, 580, 465);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 727, 295, 727);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 742, 295, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 727, 580, 727);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 742, 580, 742);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Sr.", 17, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Particulars", 70, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Packing", 163, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Box/Bag", 200, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "NOS", 280, 729);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 30, 440, 30, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 160, 440, 160, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 440, 200, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 240, 440, 240, 742);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "To", 305, 765);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "No : " + voucher.FormatedNumber, 570, 775);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "Date : " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 570, 785);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BillTo ?? "", 305, 755);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, vch.voucher.FirstOrDefault().BAddress1 ?? "", 305, 745);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 440, 315, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 450, 440, 450, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 495, 440, 495, 742);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 535, 440, 535, 742);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Sr.", 303, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Particulars", 340, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Packing", 458, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, "Box/Bag", 499, 729);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "NOS", 575, 729);
                        ycount = 747;
                    }
                }

                // The totals sit at y 455, inside the band framed by the rules at 452 and 465.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Total", 70, 455);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Total", 340, 455);
                // These totals are BoxQuantity and Quantity summed over every item, then rounded
                // and formatted the same way as the row cells.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, vch.voucher.Sum(o => o.BoxQuantity).Round(2).IndianCurrency(), 210, 455);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, vch.voucher.Sum(o => o.Quantity).Round(2).IndianCurrency(), 280, 455);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, vch.voucher.Sum(o => o.BoxQuantity).Round(2).IndianCurrency(), 510, 455);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, vch.voucher.Sum(o => o.Quantity).Round(2).IndianCurrency(), 565, 455);
                // Each copy's signature caption sits below the totals band at y 432.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "RECEIVER'S SIGNATURE", 400, 432);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "RECEIVER'S SIGNATURE", 100, 432);
                // With CloseStream set to false, doc.Close() finishes the PDF without closing
                // output, which is read on the next line.
                writer.CloseStream = false;
                doc.Close();
                // ToArray copies the finished PDF out of the stream before the using block
                // disposes the connection.
                var response = output.ToArray();
                return response;


            }
        }
    }
}
