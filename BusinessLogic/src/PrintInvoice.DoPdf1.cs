/*
 * Builds a delivery order PDF on A4 pages for one voucher and returns the finished file as a byte
 * array. It reads the voucher row directly with Dapper and the printable rows through GetVoucher
 * on the same open connection. It then draws everything at absolute coordinates on the writer's
 * direct content through OblazoPdf helpers. A fixed header is drawn on the first page and drawn
 * again on every new page. Rows are grouped into one block per bill-to/ship-to ledger pair, each
 * with its items, four charge lines and a total, while a running y coordinate moves down the page.
 * A fixed footer with remarks, signature and total weight goes on the last page before the
 * document is closed into a memory stream.
 */
using Dapper;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Web;
using BusinessLogic.Models;
using iTextSharp.text.pdf.draw;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Globalization;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Rectangle = iTextSharp.text.Rectangle;
using System.Net.Http.Headers;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// The id selects both the voucher row and the printable rows; Request is used only to
        /// resolve the connection string.
        /// </summary>
        public static byte[] DoPdf1(string id, HttpRequestMessage Request, string CopyName)
        {
            // Both queries run before any drawing starts, and the connection is disposed when the
            // using block ends, after the bytes are produced.
            using (var db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A row must exist for this id, because voucher fields such as ReferenceNumber are
                // read later with no null check; print.voucher must likewise be non-empty, since
                // the header reads members straight off FirstOrDefault().
                Voucher voucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // Header fields come from the first row of print.voucher, so all rows are expected to
                // carry the same business and branch details.
                var print = GetVoucher(id, db);
                // This culture is used only for the "{0:C}" amounts, giving the rupee sign and
                // Indian digit grouping, so 123456.5 prints as 1,23,456.50 with the rupee sign;
                // weights and dates do not use it.
                CultureInfo cul = new CultureInfo("hi-IN");//Indian
                // A4 is 595 by 842 points, measured from the bottom-left corner, so a larger y is
                // higher on the page; every element is placed by absolute coordinates, so the
                // margins do not move anything.
                iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 25, 25, 25, 15);
                MemoryStream ms = new MemoryStream();
                // The writer has to be bound to the document before Open, and cb is taken after
                // Open; the same cb is reused after each NewPage, and drawing then lands on the
                // new page.
                iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(document, ms);
                document.Open();
                iTextSharp.text.pdf.PdfContentByte cb = writer.DirectContent;

                // This header block, from the images down to the column headings, is repeated word
                // for word on each new page and before the footer page, so any change must be made
                // in all three places.
                OblazoPdf.DrawImage(writer, "Icons/shriganesh.png", 250f, 814f, 130, 16);
                OblazoPdf.DrawImage(writer, "Icons/shriram.png", 280f, 798f, 75, 16);

                // A short rule under the two images, spanning x 230 to 410 at y 790.
                OblazoPdf.DrawLine(cb, "0, 0, 139", 3f, 230f, 790f, 410f, 790f);

                // These two rules at 615 and 583 bracket the column headings, whose baselines are
                // at 600 and 588.
                OblazoPdf.DrawLine(cb, "0,0,139", 3f, 0f, 615, 600f, 615);
                OblazoPdf.DrawLine(cb, "0,0,139", 3f, 0f, 583, 600f, 583);
                // Orange-outlined white boxes: the first frames the "DELIVERY ORDER" title (x 0 to
                // 290, y 720 to 760), and the second frames the D.O. number, date and vehicle
                // fields (x 420 to 595, y 640 to 700).
                OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 0, 720, 290, 720, 290, 760, 0, 760, 0);
                OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 420, 640, 595, 640, 595, 700, 420, 700, 0);

                // Business and branch header values come from the first row returned by
                // GetVoucher.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "PAN: " + print.voucher.FirstOrDefault().BusinessPAN, 570, 810);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.JUSTIFY, "GSTIN: " + print.voucher.FirstOrDefault().BranchGSTIN, 30, 810);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 28, TEXT_ALIGN.JUSTIFY, "DELIVERY ORDER", 20, 730);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 18, TEXT_ALIGN.RIGHT, print.voucher.FirstOrDefault().BusinessName ?? "", 580, 762);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "Sugar Agent", 580, 746);
                // The two address lines are joined with no separator, and a null part adds nothing
                // to the string.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, print.voucher.FirstOrDefault().BranchAdd1 + print.voucher.FirstOrDefault().BranchAdd2, 580, 733);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, print.voucher.FirstOrDefault().BranchCity ?? "", 580, 721);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "Ph: " + print.voucher.FirstOrDefault().BranchNum, 580, 708);
                OblazoPdf.DrawText(cb, "", "", "0,0,139", 14, TEXT_ALIGN.JUSTIFY, "To,", 20, 700);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 16, TEXT_ALIGN.JUSTIFY, print.voucher.FirstOrDefault().BillTo ?? "", 20, 680);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 16, TEXT_ALIGN.JUSTIFY, print.voucher.FirstOrDefault().BCity ?? "", 20, 660);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, TEXT_ALIGN.JUSTIFY, "Dear Sir,", 25, 640);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, TEXT_ALIGN.JUSTIFY, "Please deliver by truck at party's risk against full payment with entire satisfaction of instruments.", 25, 625);

                // Labels are right-aligned at 495 and values at 580, so both columns end at fixed
                // edges whatever the text length.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, "D.O.No. :", 495, 680);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, voucher.ReferenceNumber ?? "", 580, 680);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, "Date:", 495, 664);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, " " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 580, 664);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, "Vehicle No.:", 495, 648);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, voucher.TransportVehicleNumber ?? "", 580, 648);

                // Column headings line up with the item rows: weight right-aligned at 340,
                // ItemName centred near 408 under GRADE, rate right-aligned at 515 and amount
                // right-aligned at 580; the party details sit under DESCRIPTION.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "DESCRIPTION", 45, 600);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "WEIGHT", 340, 600);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "In Quintal", 340, 588);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "GRADE", 415, 600);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "RATE", 485, 600);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "Per Quintal", 485, 588);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "AMOUNT", 555, 600);

                // y is the baseline cursor for the current block, starting just below the heading
                // rule at 583; each block uses 15 points per item row plus 91 for its charges,
                // total and rule.
                int y = 560;
                // Adds up Quantity across every item row drawn in any block, for the footer's
                // total weight.
                decimal sum_weight = 0;
                // These hold the ledger pair of the row just visited and are updated after every
                // row, including rows that draw nothing.
                string previousLedgerId = "";
                string previousLedgerId2 = "";
                // Tracks ledger pairs that already have a block; HashSet.Add returns false for a
                // repeat, so each pair gets at most one block.
                var printed = new HashSet<System.Tuple<string, string>>();
                // The second OrderBy replaces the first as the primary key, and LINQ ordering is
                // stable, so rows sort by Serial with ties kept in M1Alias order; serials 2, 1, 1
                // with aliases C, B, A come out as (1, A), (1, B), (2, C).
                foreach (var meta in print.voucher.OrderBy(o => o.M1Alias).OrderBy(o => o.Serial))
                {
                    // A party block is drawn only when the bill-to/ship-to ledger pair differs
                    // from the row before. Later rows with the same pair draw nothing, because the
                    // block below has already printed every row that matches the pair. If the same
                    // pair appears again after a different pair, it gets no second block.
                    if ((previousLedgerId != meta.MLedgerId || previousLedgerId2 != meta.MLedgerId2) && printed.Add(System.Tuple.Create(meta.MLedgerId, meta.MLedgerId2)))
                    {
                        // The party column is laid out from the entry y: headings at y+5, alias
                        // box from y down to y-20, address down to y-40, state at y-50, GSTIN at
                        // y-60 and sale advice and remark at y-70, a fixed 70 points whatever the
                        // item count.
                        OblazoPdf.DrawText(cb, "", "", "0,0,139", 11, TEXT_ALIGN.LEFT, "Bill To:", 10, y + 5);
                        OblazoPdf.DrawText(cb, "", "", "0,0,139", 11, TEXT_ALIGN.LEFT, "Ship To:", 170, y + 5);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.LEFT, "Sale Advice No.:", 10, y - 70);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.LEFT, "Remark:", 170, y - 70);

                        // The GSTIN value sits at x 55, to the right of the "GSTIN: " label that
                        // is drawn at x 10 further down.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.LEFT, meta.M1GSTIN ?? "", 55, y - 60);
                        // Only an M1IsTDS value of exactly 1 prints Yes; every other value prints
                        // No. The alias wraps inside a box 158 points wide with 10-point leading.
                        if (meta.M1IsTDS == 1)
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): Yes )", FontFactory.GetFont("Helvetica-Bold", 10, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))), 10, y - 20, 168, y, 10, Element.ALIGN_TOP);
                        else
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): No )", FontFactory.GetFont("Helvetica-Bold", 10, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))), 10, y - 20, 168, y, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.LEFT, meta.Remark ?? "", 214, y - 70);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.LEFT, meta.M1State ?? "", 10, y - 50);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.LEFT, "GSTIN: ", 10, y - 60);
                        // The sale advice number comes from the voucher row, so every block shows
                        // the same Other3 value.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.LEFT, voucher.Other3 ?? "", 90, y - 70);
                        // Address2 and City are joined with no space between them.
                        var addr = meta.M1Address1 + " " + meta.M1Address2 + meta.M1City;
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(addr, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL, new BaseColor(Color.DarkBlue)))), 10, y - 40, 168, y - 20, 10, Element.ALIGN_TOP);
                        // When bill-to and ship-to are the same ledger, the ship-to column shows
                        // only "Same" under its heading instead of a second set of details.
                        if (meta.MLedgerId == meta.MLedgerId2)
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.LEFT, "Same", 170, y - 10);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.LEFT, meta.M2GSTIN ?? "", 215, y - 60);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M2Alias, FontFactory.GetFont("Helvetica-Bold", 10, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))), 170, y - 20, 328, y, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.LEFT, meta.M2State ?? "", 170, y - 50);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.LEFT, "GSTIN: ", 170, y - 60);
                            addr = meta.M2Address1 + " " + meta.M2Address2 + meta.M2City;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(addr, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL, new BaseColor(Color.DarkBlue)))), 170, y - 40, 328, y - 20, 10, Element.ALIGN_TOP);
                        }
                        // Rows are matched by ledger id, the same key that triggers the block at
                        // the header check.
                        var sales = print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2);
                        // This query is lazy and scans all of print.voucher, so items appear in
                        // the order GetVoucher returned them, not in the sorted Serial order, and
                        // they include rows of this pair from anywhere in the list.
                        foreach (var x in sales)
                        {
                            // The first item shares its baseline, y+5, with the "Bill To:"
                            // heading; each later item sits 15 points lower.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.RIGHT, x.Quantity.Round(2).ToString(), 340, y + 5);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, x.ItemName, 408, y + 5);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.RIGHT, string.Format(cul, "{0:C}", x.Rate), 515, y + 5);
                            // The amount is Quantity times Rate before any rounding, formatted as
                            // currency with two decimals.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.RIGHT, string.Format(cul, "{0:C}", x.Quantity * x.Rate), 580, y + 5);
                            sum_weight += x.Quantity;
                            // Fixed row pitch of 15 points per item, which the page-break
                            // look-ahead below also assumes.
                            y = y - 15;
                        }

                        // By now y is past the item rows, so with two items starting at 560, y is
                        // 530 and the four labels fall at 525, 515, 505 and 495.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "Penalty:", 515, y - 5);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "Insurence:", 515, y - 15);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "GST:", 515, y - 25);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "TCS:", 515, y - 35);

                        // Penalty shows the sum of Rebate2Amount, Insurence shows Rebate1Amount,
                        // GST shows IAmt and TCS shows TAmt, each summed over this pair's rows.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, string.Format(cul, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Select(o => o.Rebate2Amount).Sum()), 580, y - 5);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, string.Format(cul, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Select(o => o.Rebate1Amount).Sum()), 580, y - 15);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, string.Format(cul, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Select(o => o.IAmt).Sum()), 580, y - 25);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, string.Format(cul, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Select(o => o.TAmt).Sum()), 580, y - 35);

                        // The block total is goods plus all four charges, added as stored. For
                        // example, rows of 10 at 4000 and 5 at 4100 give 60500; adding penalty 0,
                        // insurance 200, GST 3035 and TCS 60 gives 63795.
                        decimal amt = print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Select(o => o.Quantity * o.Rate).Sum() +
                            print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Select(o => o.Rebate2Amount).Sum() +
                            print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Select(o => o.Rebate1Amount).Sum() +
                            print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Select(o => o.IAmt).Sum() +
                            print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Select(o => o.TAmt).Sum();
                        // The total sits at y-60 in dark blue, with its rule 8 points below at
                        // y-68.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 10, TEXT_ALIGN.RIGHT, string.Format(cul, "{0:C}", amt), 580, y - 60);
                        OblazoPdf.DrawLine(cb, "0,0,139", 3f, 0, y - 68, 600, y - 68);
                        // After this step, the next block's headings at the new y+5 land 18 points
                        // below the rule just drawn.
                        y = y - 91;
                        // This test looks ahead by 91 points plus 15 for each item row of the
                        // next block.
                        var next = print.voucher.OrderBy(o => o.M1Alias).OrderBy(o => o.Serial).FirstOrDefault(o => !printed.Contains(System.Tuple.Create(o.MLedgerId, o.MLedgerId2)));
                        // The next pair is found in the same sorted order as the loop; once every
                        // pair has a block, next is null and nextLines is 0.
                        int nextLines = next == null ? 0 : print.voucher.Count(o => o.MLedgerId == next.MLedgerId && o.MLedgerId2 == next.MLedgerId2);
                        // For example, y = 300 with a next pair of 3 rows gives 300-91-45 = 164,
                        // so no break; y = 150 gives 14, so a new page starts. When no pair is
                        // left, a break still happens if y is below 121, and the footer then lands
                        // on that new page.
                        if ((y - 91 - 15 * nextLines) < 30)
                        {
                            // On the new page, the header is drawn again and y goes back to 560,
                            // so the next block starts at the same spot as on page one.
                            document.NewPage();

                            OblazoPdf.DrawImage(writer, "Icons/shriganesh.png", 250f, 814f, 130, 16);
                            OblazoPdf.DrawImage(writer, "Icons/shriram.png", 280f, 798f, 75, 16);

                            OblazoPdf.DrawLine(cb, "0, 0, 139", 3f, 230f, 790f, 410f, 790f);

                            OblazoPdf.DrawLine(cb, "0,0,139", 3f, 0f, 615, 600f, 615);
                            OblazoPdf.DrawLine(cb, "0,0,139", 3f, 0f, 583, 600f, 583);
                            OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 0, 720, 290, 720, 290, 760, 0, 760, 0);
                            OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 420, 640, 595, 640, 595, 700, 420, 700, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "PAN: " + print.voucher.FirstOrDefault().BusinessPAN, 570, 810);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.JUSTIFY, "GSTIN: " + print.voucher.FirstOrDefault().BranchGSTIN, 30, 810);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 28, TEXT_ALIGN.JUSTIFY, "DELIVERY ORDER", 20, 730);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 18, TEXT_ALIGN.RIGHT, print.voucher.FirstOrDefault().BusinessName ?? "", 580, 762);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "Sugar Agent", 580, 746);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, print.voucher.FirstOrDefault().BranchAdd1 + print.voucher.FirstOrDefault().BranchAdd2, 580, 733);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, print.voucher.FirstOrDefault().BranchCity ?? "", 580, 721);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "Ph: " + print.voucher.FirstOrDefault().BranchNum, 580, 708);
                            OblazoPdf.DrawText(cb, "", "", "0,0,139", 14, TEXT_ALIGN.JUSTIFY, "To,", 20, 700);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 16, TEXT_ALIGN.JUSTIFY, print.voucher.FirstOrDefault().BillTo ?? "", 20, 680);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 16, TEXT_ALIGN.JUSTIFY, print.voucher.FirstOrDefault().BCity ?? "", 20, 660);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, TEXT_ALIGN.JUSTIFY, "Dear Sir,", 25, 640);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, TEXT_ALIGN.JUSTIFY, "Please deliver by truck at party's risk against full payment with entire satisfaction of instruments.", 25, 625);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, "D.O.No. :", 495, 680);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, voucher.ReferenceNumber ?? "", 580, 680);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, "Date:", 495, 664);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, " " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 580, 664);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, "Vehicle No.:", 495, 648);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, voucher.TransportVehicleNumber ?? "", 580, 648);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "DESCRIPTION", 45, 600);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "WEIGHT", 340, 600);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "In Quintal", 340, 588);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "GRADE", 415, 600);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "RATE", 485, 600);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "Per Quintal", 485, 588);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "AMOUNT", 555, 600);
                            y = 560;
                        }
                    }
                    previousLedgerId = meta.MLedgerId;
                    previousLedgerId2 = meta.MLedgerId2;
                }

                // The footer owns the band from the rule at 130 down to 65, and the total weight
                // prints at y + 10. Below 150, that total would reach into the remarks, so the
                // footer moves to a fresh page with the full header, and the total weight line
                // prints under the headings.
                if (y < 150)
                {
                    // Moves the footer to a fresh page; the header is drawn again so the page is
                    // not blank above the remarks.
                    document.NewPage();

                    OblazoPdf.DrawImage(writer, "Icons/shriganesh.png", 250f, 814f, 130, 16);
                    OblazoPdf.DrawImage(writer, "Icons/shriram.png", 280f, 798f, 75, 16);

                    OblazoPdf.DrawLine(cb, "0, 0, 139", 3f, 230f, 790f, 410f, 790f);

                    OblazoPdf.DrawLine(cb, "0,0,139", 3f, 0f, 615, 600f, 615);
                    OblazoPdf.DrawLine(cb, "0,0,139", 3f, 0f, 583, 600f, 583);
                    OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 0, 720, 290, 720, 290, 760, 0, 760, 0);
                    OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 420, 640, 595, 640, 595, 700, 420, 700, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "PAN: " + print.voucher.FirstOrDefault().BusinessPAN, 570, 810);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.JUSTIFY, "GSTIN: " + print.voucher.FirstOrDefault().BranchGSTIN, 30, 810);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 28, TEXT_ALIGN.JUSTIFY, "DELIVERY ORDER", 20, 730);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 18, TEXT_ALIGN.RIGHT, print.voucher.FirstOrDefault().BusinessName ?? "", 580, 762);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "Sugar Agent", 580, 746);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, print.voucher.FirstOrDefault().BranchAdd1 + print.voucher.FirstOrDefault().BranchAdd2, 580, 733);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, print.voucher.FirstOrDefault().BranchCity ?? "", 580, 721);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, TEXT_ALIGN.RIGHT, "Ph: " + print.voucher.FirstOrDefault().BranchNum, 580, 708);
                    OblazoPdf.DrawText(cb, "", "", "0,0,139", 14, TEXT_ALIGN.JUSTIFY, "To,", 20, 700);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 16, TEXT_ALIGN.JUSTIFY, print.voucher.FirstOrDefault().BillTo ?? "", 20, 680);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 16, TEXT_ALIGN.JUSTIFY, print.voucher.FirstOrDefault().BCity ?? "", 20, 660);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, TEXT_ALIGN.JUSTIFY, "Dear Sir,", 25, 640);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, TEXT_ALIGN.JUSTIFY, "Please deliver by truck at party's risk against full payment with entire satisfaction of instruments.", 25, 625);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, "D.O.No. :", 495, 680);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, voucher.ReferenceNumber ?? "", 580, 680);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, "Date:", 495, 664);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, " " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 580, 664);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, "Vehicle No.:", 495, 648);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TEXT_ALIGN.RIGHT, voucher.TransportVehicleNumber ?? "", 580, 648);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "DESCRIPTION", 45, 600);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "WEIGHT", 340, 600);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "In Quintal", 340, 588);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "GRADE", 415, 600);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "RATE", 485, 600);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "Per Quintal", 485, 588);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "AMOUNT", 555, 600);
                    // With y reset, the total weight line prints at 570, just below the 583
                    // heading rule.
                    y = 560;
                }

                // The signature image sits between "For <business>" at 116 and "Authorized
                // Signatory" at 80.
                OblazoPdf.DrawImage(writer, "Icons/sign.png", 500f, 85f, 80f, 20);

                // This rule at 130 is the top edge of the footer band, which the y < 150 check
                // above keeps clear.
                OblazoPdf.DrawLine(cb, "0,0,139", 3f, 0, 130, 600, 130);

                // Four small dark-blue outlined circles at x 16 act as bullets, each 3 points
                // above a remark baseline at 110, 100, 90 and 80.
                OblazoPdf.DrawCircle(cb, "255,255,255", "0,0,139", 2, 16, 113, 1);
                OblazoPdf.DrawCircle(cb, "255,255,255", "0,0,139", 2, 16, 103, 1);
                OblazoPdf.DrawCircle(cb, "255,255,255", "0,0,139", 2, 16, 93, 1);
                OblazoPdf.DrawCircle(cb, "255,255,255", "0,0,139", 2, 16, 83, 1);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 8, TEXT_ALIGN.JUSTIFY, "REMARKS:", 20, 120);
                // The business name comes from the first row, matching the header.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 10, TEXT_ALIGN.RIGHT, "For " + print.voucher.FirstOrDefault().BusinessName, 580, 116);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, TEXT_ALIGN.JUSTIFY, "Bring Truck on due date positively.", 20, 110);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, TEXT_ALIGN.JUSTIFY, "Sugar to be Dispatched today otherwise refer us before dispatching.", 20, 100);
                // A null BranchCity adds nothing, leaving a double space before "Jurisdiction."
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, TEXT_ALIGN.JUSTIFY, "All Disputes Subject to " + print.voucher.FirstOrDefault().BranchCity + " Jurisdiction. ", 20, 90);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, TEXT_ALIGN.JUSTIFY, "Party will be responsible for all damages Imposed by the company due to late or non-lifting sugar.", 20, 80);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, TEXT_ALIGN.RIGHT, "Authorized Signatory", 580, 80);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, TEXT_ALIGN.CENTER, "OBLAZO SOFTWARE", 295, 65);
                // The total weight follows the last block's cursor: if the loop ended at y = 200,
                // it prints at 210, right-aligned to the weight column at 340 with its label
                // centred at 275.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.RIGHT, sum_weight.Round(2).ToString(), 340, (y + 10));
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.CENTER, "Total Weight : ", 275, (y + 10));

                // Other4 from the voucher row prints at the left edge on the same baseline as the
                // total weight.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TEXT_ALIGN.LEFT, voucher.Other4 ?? "", 10, (y + 10));

                // Setting CloseStream to false lets document.Close finish writing the PDF into ms
                // without closing it, so the bytes can still be read afterwards.
                writer.CloseStream = false;
                document.Close();

                // ToArray copies the whole buffer whatever the stream's position, giving the
                // complete PDF to return.
                byte[] bytes = ms.ToArray();
                return bytes;
            }
        }
    }
}
