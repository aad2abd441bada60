/*
 * Builds a one-voucher delivery order as PDF bytes. The voucher row and its print rows are loaded
 * first. A local function draws the fixed page frame and headings onto absolute coordinates. Rows
 * are then grouped by their pair of ledger ids, and one party block of item lines, charges and a
 * total is drawn per pair. The shared y cursor moves down the page and starts a new page when a
 * block will not fit. The last-page totals and closing lines are then placed relative to the final
 * y, and the finished document is read back from the memory stream.
 */
using BusinessLogic.Models;
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Linq;
using System.Net.Http;
using System.Web;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// The id selects both the voucher row and its print rows; Request is used only to pick the
        /// connection string.
        /// </summary>
        public static byte[] DoPdfAS2(String id,HttpRequestMessage Request, string CopyName)
        {
            // The one connection serves both the Dapper query and GetVoucher, and is disposed when
            // the method returns.
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Only the first matching row is kept; its reference number, date, vehicle and
                // Other fields fill the header and the closing lines.
                Voucher v = connection.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // pf.voucher holds one row per item line; business and branch fields are read from
                // its first row, and ledger and amount fields from each row.
                PrintFormat pf = GetVoucher(id, connection);
                // Currency values are formatted with this culture, so amounts use the Indian
                // grouping, e.g. 475000 shows as 4,75,000.00 after the currency sign.
                var cIN = new CultureInfo("hi-IN");
                // The margins do not limit the drawing below, which writes to absolute positions
                // through the direct content.
                var doc = new Document(PageSize.A4, 25, 25, 25, 15);
                var ms = new System.IO.MemoryStream();

                // The writer must be bound to ms before Open so that every page is written into
                // that stream.
                var writer = PdfWriter.GetInstance(doc, ms);
                doc.Open();


                // Positions are in points from the bottom-left corner, so larger y values sit
                // higher on the A4 page, which is about 842 points tall.
                PdfContentByte cb = writer.DirectContent;

                // The page header and footer, drawn on the first page here and again on each new page.
                void DrawPageHeader()
                {
                    OblazoPdf.DrawImage(writer, "Icons/ss.png", 230, 805, 180, 20);
                    OblazoPdf.DrawImage(writer, "Icons/sign.png", 500, 75, 80, 25);

                    // The two thick bands run across the very top and bottom of the page; the thin
                    // rule under the images sits between x 230 and 410.
                    OblazoPdf.DrawLine(cb, "88,109,155", 10, 0, 839, 600, 839);
                    OblazoPdf.DrawLine(cb, "88,109,155", 10, 0, 5, 600, 5);
                    OblazoPdf.DrawLine(cb, "128,128,128", 3, 230, 775, 410, 775);

                    // The rules at 615 and 583 bracket the column headings, and the rule at 130 is
                    // the lowest line party blocks may reach.
                    OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, 615, 600, 615);
                    OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, 583, 600, 583);
                    OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, 130, 600, 130);

                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 8, 3, "OUR A/C:", 20, 120, 0);
                    // Each FirstOrDefault call re-reads the first print row; the header needs
                    // pf.voucher to have at least one row.
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 10, 2, "For " + pf.voucher.FirstOrDefault().BusinessName, 580, 116, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10, 2, v.Other5 ?? "", 580, 780, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 11, 3, "Mob. No. : " + pf.voucher.FirstOrDefault().BranchNum, 20, 775, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 11, 3, "GSTIN: " + pf.voucher.FirstOrDefault().BranchGSTIN, 20, 760, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10, 1, "OBLAZO SOFTWARE", 295, 65, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 21, 1, "DELIVERY ORDER", 320, 780, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 27, 3, pf.voucher.FirstOrDefault().BusinessName.ToUpper(), 20, 720, 0);

                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 13, 3, "Sugar Selling Agent", 20, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 13, 3, pf.voucher.FirstOrDefault().BranchAdd1 + pf.voucher.FirstOrDefault().BranchAdd2, 20, 685, 0);
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 13, 3, pf.voucher.FirstOrDefault().BranchCity, 20, 670, 0);

                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 15, 3, "To,", 340, 760, 0);
                    // The bill-to name is wrapped inside the box from x 345 to 590 and y 720 to
                    // 760 instead of being drawn on one line.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(pf.voucher.FirstOrDefault().BillTo, FontFactory.GetFont("Helvetica", 17f, Font.NORMAL, BaseColor.Black))), 345, 720, 590, 760, 20, 4);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, pf.voucher.FirstOrDefault().BCity ?? "", 345, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "129,129,129", 11, 3, "Dear Sir,", 25, 640, 0);
                    OblazoPdf.DrawText(cb, "", "", "129,129,129", 11, 3, "Please deliver by truck at party's risk against full payment with entire satisfaction of instruments.", 25, 625, 0);
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 14, 3, "D.O.No. :", 20, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14, 3, v.ReferenceNumber ?? "", 80, 655, 0);

                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 14, 3, "Date:", 235, 655, 0);
                    // The voucher date is converted by Utility.ToDate and shown as day, short
                    // month name and four-digit year.
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14, 3, " " + Utility.ToDate( v.VoucherDate).ToString("dd-MMM-yyyy"), 265, 655, 0);
                
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 14, 3, "Vehicle No.:", 410, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14, 3, v.TransportVehicleNumber ?? "", 485, 655, 0);

                    // These headings sit between the rules at 615 and 583, with the second line of
                    // a two-line heading at 588.
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "DESCRIPTION", 55, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "WEIGHT", 370, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "In Quintal", 370, 588, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "GRADE", 440, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "RATE", 500, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "Per Quintal", 500, 588, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "AMOUNT", 560, 600, 0);
                }
                // The first page gets its header here, and each later page gets it right after
                // doc.NewPage.
                DrawPageHeader();

                // y is the baseline of the first item line and falls as parties are drawn, and
                // starts again at 560 on each new page. The lines after the loop use the final y.
                int y = 560;
                // Sums Quantity over every printed item line across all parties.
                decimal totalQty = 0;
                string addTxt;
                // Holds the ledger pair of the previous row; both ids are updated at the end of
                // every iteration, whether or not a block was drawn.
                string previousLedgerId = "";
                string previousLedgerId2 = "";
                // Rows are sorted by M1Alias and then by ledger pair so each pair's rows sit together; a block is
                // drawn only when the (MLedgerId, MLedgerId2) pair differs from the previous row,
                // so repeated rows of one pair add no extra header.
                foreach (VoucherPrint meta in pf.voucher.OrderBy(o => o.M1Alias).ThenBy(o => o.MLedgerId).ThenBy(o => o.MLedgerId2))
                {
                    if (previousLedgerId != meta.MLedgerId || previousLedgerId2 != meta.MLedgerId2)
                    {
                        // A block takes 15 points a line and 68 more down to its separator, and the
                        // weight, Other7 and lift-upto lines after the last block reach 33 below
                        // that. One whose separator would fall under 173, leaving no room for them
                        // above the rule at 130, goes to a new page, on which the page's header
                        // and footer are drawn again.
                        if (y < 560 && y - 15 * pf.voucher.Count(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2) - 68 < 173)
                        {
                            doc.NewPage();
                            DrawPageHeader();
                            y = 560;
                        }
                        // The labels sit 5 points above y, on the same baseline as the block's
                        // first item line.
                        OblazoPdf.DrawText(cb, "", "", "128,128,128", 11, 0, "Bill To:", 20, y + 5, 0);
                        OblazoPdf.DrawText(cb, "", "", "128,128,128", 11, 0, "Ship To:", 185, y + 5, 0);

                        // An M1IsTDS of 1 prints Yes; any other value prints No.
                        if (meta.M1IsTDS == 1)
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): Yes )", FontFactory.GetFont("Helvetica-Bold", 10f, Font.NORMAL, BaseColor.Black))), 20, y - 20, 180, y, 10, 4);
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): No )", FontFactory.GetFont("Helvetica-Bold", 10f, Font.NORMAL, BaseColor.Black))), 20, y - 20, 180, y, 10, 4);
                        }
                        // Below the bill-to name the lines step down 10 points each: address box
                        // to y - 40, state at y - 50, GSTIN at y - 60, and sale advice and remark
                        // at y - 70.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Sale Advice No.:", 20, y - 70, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Remark:", 180, y - 70, 0);
                        // The GSTIN value is placed at x 65, to the right of the label drawn at x
                        // 20 further down.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, meta.M1GSTIN ?? "", 65, y - 60, 0);
                        addTxt = meta.M1Address1 + " " + meta.M1Address2 + " " + meta.M1City;
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(addTxt, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL, BaseColor.Black))), 20, y - 40, 180, y - 20, 10, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, meta.M1State, 20, y - 50, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN: ", 20, y - 60, 0);
                        // Other3 of the voucher is printed after the Sale Advice label for every
                        // party block.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.Other3 ?? "", 100, y - 70, 0);
                        // Equal ledger ids mean the ship-to party is the bill-to party, so "Same"
                        // replaces a repeated name and address.
                        if (meta.MLedgerId == meta.MLedgerId2)
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Same", 185, y - 10, 0);
                            cb.ShowTextAligned(PdfContentByte.ALIGN_LEFT, "Same", 185, y - 10, 0);
                        }
                        else
                        {
                            // The ship-to column mirrors the bill-to column, shifted to x 185 to
                            // 345.
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M2Alias ?? "", FontFactory.GetFont("Helvetica-Bold", 10f, Font.NORMAL, BaseColor.Black))), 185, y - 20, 345, y, 10, 4);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, meta.M2GSTIN ?? "", 230, y - 60, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, meta.M2State, 185, y - 50, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN: ", 185, y - 60, 0);
                            addTxt = meta.M2Address1 + " " + meta.M2Address2 + " " + meta.M2City;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(addTxt, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL, BaseColor.Black))), 185, y - 40, 345, y - 20, 10, 4);
                        }
                        // All rows of this party are printed here, matched by ledger ids. The
                        // outer loop then skips those rows because
                        // their ledger pair is unchanged. Each item line moves y down 15 points.
                        foreach (VoucherPrint meta2 in pf.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2))
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, meta2.Quantity.Round(2).ToString(), 380, y + 5, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, meta2.ItemName, 440, y + 5, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, string.Format(cIN, "{0:C}", meta2.Rate.Round(2)), 517, y + 5, 0);
                            // The line amount is Quantity times Rate rounded to 2 places, e.g.
                            // 12.5 × 3800 = 47500.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, string.Format(cIN, "{0:C}", (meta2.Quantity * meta2.Rate).Round(2)), 580, y + 5, 0);
                            // totalQty grows only here, so it counts the rows of each ledger pair
                            // once. It is printed as Total Weight after the loop.
                            totalQty = totalQty + meta2.Quantity;
                            y = y - 15;
                        }
                        // The four charge labels sit 10 points apart below the last item line, and
                        // their values at x 580 use the same baselines.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Penalty:", 517, y - 5, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Insurance:", 517, y - 15, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "GST:", 517, y - 25, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "TCS:", 517, y - 35, 0);
                        // Penalty shows the sum of Rebate2Amount, Insurance shows Rebate1Amount,
                        // GST shows IAmt + SAmt + CAmt and TCS shows TAmt, each summed over the
                        // pair's rows.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(cIN, "{0:C}", pf.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount)), 580, y - 5, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(cIN, "{0:C}", pf.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount)), 580, y - 15, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(cIN, "{0:C}", pf.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt + o.SAmt + o.CAmt)), 580, y - 25, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(cIN, "{0:C}", pf.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt)), 580, y - 35, 0);
                        // The total adds the unrounded goods value to all four charge sums, e.g.
                        // 47500 + 0 + 200 + 2375 + 50 = 50125.
                        decimal totalAmt = pf.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Quantity * o.Rate) + pf.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount) + pf.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount) + pf.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt + o.SAmt + o.CAmt) + pf.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt);
                        // The total sits at y - 60, just above the separator rule at y - 68.
                        OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 11, 2, string.Format(cIN, "{0:C}", totalAmt), 580, y - 60, 0);
                        OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, y - 68, 600, y - 68);
                        // Each party block takes 91 points below its last item line: four charge
                        // lines, the total at y - 60 and a rule at y - 68.
                        y = y - 91;
                    }
                    // Updating after every row lets the next row be compared with its predecessor
                    // in sorted order.
                    previousLedgerId = meta.MLedgerId;
                    previousLedgerId2 = meta.MLedgerId2;
                }
                
                // These two lines have fixed baselines under the rule at 130 and appear only on
                // the last page.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 3, "All Disputes Subject to " + pf.voucher.FirstOrDefault().BranchCity + " Jurisdiction only", 20, 110, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 3, "Transport to be arranged by buyer.", 20, 100, 0);
                // After the last block y is 91 below its last item line, so y + 10 falls 13 points
                // under its separator. For example, a separator at 232 puts Total Weight at 219,
                // Other7 at 209 and Lift Upto at 199.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, totalQty.Round(2).ToString(), 365, y + 10, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Total Weight : ", 310, y + 10, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, v.Other4 ?? "", 20, y + 10, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, v.Other7 ?? "", 20, y, 0);
                // A null Other6 leaves only the label, since string concatenation treats null as
                // empty.
                OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10, 0, "Lift Upto : " + v.Other6 , 20, y - 10, 0);
                // With CloseStream false, doc.Close finishes the PDF into ms but leaves ms open
                // for reading.
                writer.CloseStream = false;
                doc.Close();

                // ToArray copies the complete document out of the memory stream.
                byte[] bytes = ms.ToArray();
                return bytes;
            }
        }
    }
}
