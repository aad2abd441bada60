/*
 * Builds a delivery-order PDF for one voucher and returns it as bytes. The voucher's header row is
 * read with Dapper, and its line rows come from GetVoucher on the same connection. The local
 * DrawPageHeader paints the fixed letterhead, column headings and document details at absolute
 * coordinates on the writer's direct content. The rows are then grouped by bill-to and ship-to
 * ledger pair, and each pair becomes one block of party details, item lines, charge sums and a
 * total. Blocks are laid out top to bottom with a running y position that starts a new page when
 * space runs out. Total weight and footer notes are drawn after the last block, and the document
 * is closed before its bytes are read from memory.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        public static byte[] DoPdf5(string id, HttpRequestMessage Request, string CopyName)
        {
            // The using block disposes the connection when the method returns, and both queries
            // run on it.
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper binds id to @Id as a parameter. FirstOrDefault yields null when no
                // voucher has this id, and the header code then reads voucher's fields directly,
                // so the id must exist.
                var voucher = con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();

                // PF.voucher holds the rows drawn below. The header reads several fields from its
                // first row, so it must contain at least one row.
                PrintFormat PF = GetVoucher(id, con);

                // Currency amounts are formatted with this culture, so {0:C} gives the rupee sign
                // and Indian digit grouping: for example, 123456.5 becomes ₹1,23,456.50.
                CultureInfo cul = new CultureInfo("hi-IN");
                // A4 is about 595 by 842 points, with the origin at the bottom left. Every element
                // here is placed at absolute coordinates on cb, so the margins do not position
                // anything drawn.
                Document doc = new Document(PageSize.A4, 25f, 25f, 25f, 15f);
                MemoryStream MemoryStream = new MemoryStream();
                // The writer streams the PDF into MemoryStream, and doc.Open must run before the
                // direct content is used for drawing.
                iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, MemoryStream);
                doc.Open();
                iTextSharp.text.pdf.PdfContentByte cb = writer.DirectContent;


                // The page header and footer, drawn on the first page here and again on each new page.
                void DrawPageHeader()
                {
                    // Thick bands run near the top (839) and bottom (5) of the page. The grey
                    // rules at 615 and 583 frame the column headings, and the one at 130 marks
                    // where item blocks must stop.
                    OblazoPdf.DrawLine(cb, "88,109,155", 10f, 0f, 839f, 600f, 839f);
                    OblazoPdf.DrawLine(cb, "88,109,155", 10f, 0f, 5f, 600f, 5f);
                    OblazoPdf.DrawLine(cb, "128,128,128", 3f, 230f, 800f, 410f, 800f);
                    OblazoPdf.DrawLine(cb, "128,128,128", 3f, 0f, 615f, 600f, 615f);
                    OblazoPdf.DrawLine(cb, "128,128,128", 3f, 0f, 583f, 600f, 583f);
                    OblazoPdf.DrawLine(cb, "128,128,128", 3f, 0f, 130f, 600f, 130f);

                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 8f, 3, "OUR A/C:", 20f, 120f, 0f);
                    // The business name comes from the first line row, not from the voucher header
                    // read above.
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 10f, 2, "For " + PF.voucher.FirstOrDefault().BusinessName, 580f, 116f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10f, 3, "Shop : 0100-0000001", 20f, 780f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10f, 3, "Resi : 0100-0000002", 20f, 765f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10f, 3, "Mob. :   9000000000", 20f, 750f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10f, 2, "GSTIN: 00AAAAA0000A0Z0", 320f, 770f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10f, 1, "OBLAZO SOFTWARE", 295f, 65f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 21f, 1, "DELIVERY ORDER", 320f, 810f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 27f, 3, "SAMPLE TRADING COMPANY", 20f, 720f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 13f, 3, "Sugar Selling Agent", 20f, 700f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 13f, 3, "MARKET ROAD, SAMPLE CITY - 000000", 20f, 680f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 13f, 3, "", 20f, 670f, 0f);

                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 15f, 3, "To,", 340f, 760f, 0f);
                    // The bill-to name and city come from the first line row, while the D.O.
                    // number, date and vehicle number below come from the header voucher.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(PF.voucher.FirstOrDefault().BillTo ,FontFactory.GetFont("Helvetica", 17, Font.NORMAL, BaseColor.Black))), 340, 720, 590, 760, 20, 4);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17f, 3, PF.voucher.FirstOrDefault().BCity ?? "", 340f, 700f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "129,129,129", 11f, 3, "Dear Sir,", 25f, 640f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "129,129,129", 11f, 3, "Please deliver by truck at party's risk against full payment with entire satisfaction of instruments.", 25f, 625f, 0f);

                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 14f, 3, "D.O.No. :", 20f, 655f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14f, 3, voucher.ReferenceNumber ?? "", 80f, 655f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 14f, 3, "Date:", 235f, 655f, 0f);
                    // ToString with a format but no provider uses the current thread's culture for
                    // the month abbreviation.
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14f, 3, " " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 265f, 655f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 14f, 3, "Vehicle No.:", 410f, 655f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14f, 3, voucher.TransportVehicleNumber ?? "", 485f, 655f, 0f);

                    // These headings sit above the values drawn in each block: quantity at 380,
                    // item name under GRADE at 440, rate at 517 and line amount at 580.
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11f, 1, "DESCRIPTION", 55f, 600f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11f, 1, "WEIGHT", 370f, 600f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11f, 1, "In Quintal", 370f, 588f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11f, 1, "GRADE", 440f, 600f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11f, 1, "RATE", 500f, 600f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11f, 1, "Per Quintal", 500f, 588f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11f, 1, "AMOUNT", 560f, 600f, 0f);
                }
                DrawPageHeader();
                // Position is the y coordinate of the current block's top line. It only decreases
                // on a page and is reset to 560 by a page break.
                int position = 560;
                // Weight sums unrounded quantities over every block on every page and is printed
                // once, after the last block.
                decimal Weight = 0;

                string address;
                string prevled1 = "";
                string prevled2 = "";

                // Position starts at 560, just under the column headings, and goes down one block
                // after another. A block that would reach down to the footer rule at 130 starts a
                // new page.
                foreach (var meta in PF.voucher.OrderBy(o => o.M1Alias).ThenBy(o => o.MLedgerId).ThenBy(o => o.MLedgerId2))
                {
                    // A party block is drawn only when the bill-to or ship-to ledger id differs
                    // from the previous row's. That check only compares adjacent rows, so it
                    // relies on the ordering by M1Alias and then by ledger pair keeping each
                    // pair's rows together.
                    if (prevled1 != meta.MLedgerId || prevled2 != meta.MLedgerId2)
                    {
                        // A block takes 15 points a line and 68 more down to its separator. One
                        // whose separator would fall under 150, leaving no room for the total
                        // weight above the rule at 130, goes to a new page, on which the page's
                        // header and footer are drawn again.
                        if (position < 560 && position - 15 * PF.voucher.Count(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2) - 68 < 150)
                        {
                            // For example, after blocks that leave position at 183, a two-row
                            // block would put its separator at 183 - 30 - 68 = 85, so it moves to
                            // a new page. The position < 560 test keeps the first block of a page
                            // from forcing another break.
                            doc.NewPage();
                            DrawPageHeader();
                            position = 560;
                        }
                        // These labels sit 5 points above position, level with the block's first
                        // item line, which is also drawn at position + 5.
                        OblazoPdf.DrawText(cb, "", "", "128,128,128", 11f, 0, "Bill To:", 20f, position + 5, 0f);
                        OblazoPdf.DrawText(cb, "", "", "128,128,128", 11f, 0, "Ship To:", 185f, position + 5, 0f);

                        // An M1IsTDS equal to 1 prints Yes after the bill-to alias, and any other
                        // value prints No.
                        if (meta.M1IsTDS == 1)
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): Yes )", FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL, BaseColor.Black))), 20, position - 20, 180, position, 10, 4);
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): No )", FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL, BaseColor.Black))), 20, position - 20, 180, position, 10, 4);
                        }

                        // The rows at position - 50, - 60 and - 70 hold the state, the GSTIN and
                        // the sale advice line. The GSTIN label at x 20 and its value at 65 share
                        // the - 60 row.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Sale Advice No.:", 20f, position - 70, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Remark:", 180f, position - 70, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, meta.M1GSTIN ?? "", 65f, position - 60, 0f);

                        // C# string concatenation turns null address parts into empty text, so a
                        // missing part leaves only an extra space.
                        address = meta.M1Address1 + " " + meta.M1Address2 + " " + meta.M1City;
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address, FontFactory.GetFont("Helvetica", 10, Font.NORMAL, BaseColor.Black))), 20, position - 40, 180, position - 20, 10, 4);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, meta.M1State, 20f, position - 50, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "GSTIN: ", 20f, position - 60, 0f);
                        // The sale advice value comes from the header voucher's Other3, so every
                        // block shows the same value.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucher.Other3 ?? "", 100f, position - 70, 0f);


                        // When bill-to and ship-to are the same ledger, the ship-to column gets
                        // only "Same" instead of a second party's details.
                        if (meta.MLedgerId == meta.MLedgerId2)
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Same", 185f, position - 10, 0f);
                            cb.ShowTextAligned(Element.ALIGN_LEFT, "Same", 185f, position - 10, 0f);
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M2Alias , FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL, BaseColor.Black))), 185, position - 20, 345, position, 10, 4);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, meta.M2GSTIN ?? "", 230f, position - 60, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, meta.M2State, 185f, position - 50, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "GSTIN: ", 185f, position - 60, 0f);

                            address = meta.M2Address1 + " " + meta.M2Address2 + " " + meta.M2City;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address, FontFactory.GetFont("Helvetica", 10, Font.NORMAL, BaseColor.Black))), 185, position - 40, 345, position - 20, 10, 4);
                        }

                        // All rows with this bill-to and ship-to ledger pair are drawn here, not
                        // only the current row. That is why later rows of the same pair are
                        // skipped by the ledger check.
                        foreach (var item1 in PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2))
                        {
                            // Each item row is written at position + 5, and position drops 15 per
                            // row, so the charges start below the last row.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, item1.Quantity.Round(2).ToString(), 380f, position + 5, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, item1.ItemName, 440f, position + 5, 0f);
                            // Rate and the line amount are rounded to two places before currency
                            // formatting. The line amount is Quantity times Rate: for example,
                            // 12.5 quintals at 3,800 gives ₹47,500.00.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, String.Format(cul, "{0:C}", item1.Rate.Round(2)), 517, position + 5, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, String.Format(cul, "{0:C}", (item1.Quantity * item1.Rate).Round(2)), 580, position + 5, 0f);
                            Weight += item1.Quantity;
                            position -= 15;
                        }
                        // The charge labels map to columns: Penalty to Rebate2Amount, Insurance to
                        // Rebate1Amount, GST to IAmt and TCS to TAmt. Each is summed over the
                        // pair's rows and drawn 10 points apart below the items.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "Penalty:", 517, position - 5, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "Insurance:", 517, position - 15, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "GST:", 517, position - 25, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "TCS:", 517, position - 35, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(cul, "{0:C}", PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount)), 580, position - 5, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(cul, "{0:C}", PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount)), 580, position - 15, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(cul, "{0:C}", PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt)), 580, position - 25, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(cul, "{0:C}", PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt)), 580, position - 35, 0f);
                        // The block total is the unrounded sum of Quantity times Rate over the
                        // pair's rows plus the four charge sums. For rows of 2 × 100 and 3 × 110
                        // with charges of 10, 5, 27 and 1, it is 530 + 43 = 573.
                        var amount = PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Quantity * o.Rate) + PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount) + PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount) + PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt) + PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt);
                        OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 11f, 2, String.Format(cul, "{0:C}", amount), 580, position - 60, 0f);
                        // This separator at position - 68 is the point the page-break test
                        // measures against 150.
                        OblazoPdf.DrawLine(cb, "128,128,128", 3f, 0f, position - 68, 600f, position - 68);
                        // Each block takes 15 points per item line plus 91 points for the charges
                        // and separator.
                        position -= 91;
                    }
                    // These are updated on every row, so a skipped row of the same pair keeps the
                    // comparison right for the next row.
                    prevled1 = meta.MLedgerId;
                    prevled2 = meta.MLedgerId2;
                }
                // These notes and the total weight are drawn once, after the loop, so they appear
                // only on the last page. The notes sit below the rule at 130.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 3, "All Disputes Subject to " + PF.voucher.FirstOrDefault().BranchCity + " Jurisdiction only", 20f, 110, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 3, "Transport to be arranged by buyer.", 20f, 100, 0f);
                // After the last block, position + 10 is 13 points below its separator. A block
                // that passed the break test has its separator at 150 or higher, so the total
                // lands at 137 or higher, above the rule at 130.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 1, (Weight).Round(2).ToString(), 365f, position + 10, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 1, "Total Weight : ", 310f, position + 10, 0f);


                // This keeps the writer from closing MemoryStream when the document closes.
                writer.CloseStream = false;
                // Closing the document finishes writing the PDF into the stream, so the bytes are
                // read only after this.
                doc.Close();

                byte[] bytes = MemoryStream.ToArray();
                return bytes;
            }
        }
    }
}
