/*
 * Builds an A4 landscape delivery order PDF for one voucher and returns it as a byte array. The
 * header row comes from the Vouchers table and the detail rows from GetVoucher. A fixed grid, the
 * header text and the column headings are drawn at absolute points through OblazoPdf's line and
 * text helpers. The detail rows are then grouped by bill-to and ship-to ledger pair, one block per
 * pair, and a shared vertical cursor moves down the page as each block is drawn. Quantity and
 * amount totals go in the footer row, an HTML sentence is parsed into the document flow, and the
 * document is closed with its stream left open so the bytes can be read.
 */
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.html.simpleparser;
using System;
using System.Data;
using System.Linq;
using System.Text;
using BusinessLogic.Models;
using System.Data.SqlClient;
using System.IO;
using System.Net.Http;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// id selects both the Vouchers row and the GetVoucher detail rows, and Request only
        /// supplies the connection string through Utility.GetDbConnectionString.
        /// </summary>
        public static byte[] DoPdf8(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection stays open through all drawing because GetVoucher's rows are read
            // inside the using block.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Retrieve record from database
                var result = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();

                // Many lines below read meta.voucher.FirstOrDefault() without a null check, so
                // there must be at least one detail row or a NullReferenceException follows.
                var meta = GetVoucher(id, db);

                // The hi-IN culture drives every {0:C} format below: rupee sign and Indian digit
                // grouping, so 123456.5 prints as ₹1,23,456.50.
                CultureInfo cul = new CultureInfo("hi-IN");

                // Single A4 landscape printing
                Document doc = new Document(PageSize.A4.Rotate());
                doc.SetPageSize(PageSize.A4.Rotate());

                MemoryStream memoryStream = new MemoryStream();
                // The writer sends the PDF output into memoryStream, which is read once the
                // document is closed.
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);

                // Open the Document for writing
                doc.Open();
                // Direct content uses absolute points from the bottom-left corner, so larger y is
                // higher on the page, which is about 842 by 595 points in A4 landscape.
                PdfContentByte cb = writer.DirectContent;

                // The four lines from here form the outer frame, spanning x 30 to 815 and y 80 to
                // 570.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 570, 815, 570);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 570, 30, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 80, 815, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 815, 570, 815, 80);
                // These verticals run from y 430 down to 80 and mark the columns: advice number
                // 30–90, bill-to 90–270, ship-to 270–460, weight 460–515, grade 515–615, rate
                // 615–675, amount 675–815.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 90, 430, 90, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 270, 430, 270, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 430, 460, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 515, 430, 515, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 615, 430, 615, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 675, 430, 675, 80);
                // The lines at 430 and 395 bound the column-heading band, and the line at 100 sets
                // off the footer totals row between 100 and 80.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 430, 815, 430);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 395, 815, 395);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 100, 815, 100);

                // This 2-point rule from x 380 to 480 is centred on x 430, under the "Delivery
                // Order" title.
                OblazoPdf.DrawLine(cb, "0,38,50", 2, 380, 548, 480, 548);

                // The contact lines and the GSTIN below are fixed literals, not values from the
                // database.
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 8, TextAlign.JUSTIFIED, "Office : 0100-1000001", 35, 555);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 8, TextAlign.JUSTIFIED, "Resi :   0100-1000002", 35, 545);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 8, TextAlign.JUSTIFIED, "Mob. :     9000000001", 35, 535);

                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 14, TextAlign.CENTER, "Delivery Order", 430, 550);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 13, TextAlign.LEFT, "GSTIN : 00AAAAA0000A0Z0", 190, 543);

                // The business name comes from the first detail row and is upper-cased.
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 22, TextAlign.JUSTIFIED, meta.voucher.FirstOrDefault().BusinessName.ToUpper(), 35, 513);

                OblazoPdf.DrawText(cb, "", "", "165,42,42", 13, TextAlign.JUSTIFIED, "To,", 495, 520);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, TextAlign.JUSTIFIED, meta.voucher.FirstOrDefault().BillTo ?? "", 515, 505);

                OblazoPdf.DrawText(cb, "", "", "0,38,50", 10, TextAlign.LEFT, "SUGAR SELLING AGENT", 35, 498);
                // Each null address part is left out, so with Add1 "main rd", Add2 null and
                // pincode 123456 the line reads "MAIN RD - 123456".
                OblazoPdf.DrawText(cb, "", "", "0,38,50", 10, TextAlign.LEFT, (meta.voucher.FirstOrDefault().BranchAdd1 != null ? meta.voucher.FirstOrDefault().BranchAdd1.ToUpper() : "") + (meta.voucher.FirstOrDefault().BranchAdd2 != null ? "," + meta.voucher.FirstOrDefault().BranchAdd2.ToUpper() : "") + " - " + meta.voucher.FirstOrDefault().BranchPincode, 35, 486);

                OblazoPdf.DrawText(cb, "", "", "0,38,50", 10, TextAlign.LEFT, "No.", 35, 468);
                OblazoPdf.DrawText(cb, "", "", "0,38,50", 10, TextAlign.LEFT, "Dated : ", 130, 468);
                OblazoPdf.DrawText(cb, "", "", "0,38,50", 10, TextAlign.LEFT, "Dear Sir, ", 35, 456);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 10, TextAlign.LEFT, "Truck No.", 570, 456);

                // result comes from FirstOrDefault, so a voucher id with no Vouchers row fails
                // here with a NullReferenceException.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TextAlign.LEFT, result.ReferenceNumber.ToString(), 60, 468);
                // No culture is passed to ToString, so the month abbreviation follows the thread's
                // current culture, not hi-IN.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TextAlign.LEFT, Utility.ToDate(result.VoucherDate).ToString("dd-MMM-yyyy"), 170, 468);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TextAlign.LEFT, result.TransportVehicleNumber ?? "", 630, 456);
                // The signature line is right-aligned to the frame's right edge at 815, just below
                // the frame.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, TextAlign.RIGHT, "For " + meta.voucher.FirstOrDefault().BusinessName, 815, 65);

                // Two-line headings sit at y 415 and 400 and single-line headings at 410, all
                // within the 395–430 band.
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.CENTER, "Advice", 56, 415);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.CENTER, "No", 56, 400);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.JUSTIFIED, "Bill To Party", 100, 410);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.JUSTIFIED, "Ship To Party", 280, 410);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.CENTER, "Weight", 485, 415);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.CENTER, "(Qtl)", 485, 400);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.CENTER, "Grade", 565, 410);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.CENTER, "Rate", 645, 415);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.CENTER, "Per Qtls", 645, 400);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.CENTER, "Amount", 780, 410);

                // The cursor starts at 385, 10 points below the heading band. remarkPrinted, tqty
                // and tamt carry over from one block to the next.
                int curr = 385;
                int remarkPrinted = 0;
                Decimal tqty = 0;
                Decimal tamt = 0;
                string address = "";
                string previousLedgerId = "";
                string previousLedgerId2 = "";


                // Rows are visited in M1Alias order so that rows sharing a bill-to alias sit
                // together. The previous ledger ids hold the ledger pair of the last block drawn, which lets
                // only the first row of each pair open a block. Ordering next by the ledger ids
                // keeps all rows of one pair next to each other.
                foreach (var vl in meta.voucher.OrderBy(o => o.M1Alias).ThenBy(o => o.MLedgerId).ThenBy(o => o.MLedgerId2))
                {
                    // The block, the rows inside it and its sums are all keyed on the ledger ids.
                    if (previousLedgerId != vl.MLedgerId || previousLedgerId2 != vl.MLedgerId2)
                    {
                        // The same result.Other3 value is printed in the advice-number column at
                        // the top of every block.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.LEFT, result.Other3 ?? "", 32, curr);
                        // The bill-to alias goes in a 170-point-wide column box from curr-10 to
                        // curr+10, so a long alias wraps instead of running into the ship-to
                        // column.
                        if (vl.M1IsTDS == 1)
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(vl.M1Alias + "( Under 194(Q): Yes )", FontFactory.GetFont("Helvetica", 9, Font.NORMAL, iTextSharp.text.BaseColor.Black))), 95, curr - 10, 265, curr + 10, 10, Element.ALIGN_TOP);
                        else
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(vl.M1Alias + "( Under 194(Q): No )", FontFactory.GetFont("Helvetica", 9, Font.NORMAL, iTextSharp.text.BaseColor.Black))), 95, curr - 10, 265, curr + 10, 10, Element.ALIGN_TOP);
                        // Address1 and Address2 are joined by a space and M1City is appended
                        // directly; the box sits just below the alias box.
                        address = vl.M1Address1 + " " + vl.M1Address2 + vl.M1City;
                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(address, FontFactory.GetFont("Helvetica", 9, Font.NORMAL, iTextSharp.text.BaseColor.Black))), 95, curr - 30, 265, curr - 10, 10, Element.ALIGN_TOP);
                        // M1State is used with no null check and has any "UnClassified" text
                        // removed.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.JUSTIFIED, vl.M1State.Replace("UnClassified", ""), 95, curr - 40);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.JUSTIFIED, vl.M1GSTIN ?? "", 95, curr - 50);

                        // When both ledger ids match, the ship-to column shows "Same" instead of
                        // repeating the party details.
                        if (vl.MLedgerId == vl.MLedgerId2)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.JUSTIFIED, "  Same", 275, curr);
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(vl.M2Alias, FontFactory.GetFont("Helvetica", 9, Font.NORMAL, iTextSharp.text.BaseColor.Black))), 275, curr - 10, 445, curr + 10, 10, Element.ALIGN_TOP);
                            address = vl.M2Address1 + " " + vl.M2Address2 + vl.M2City;
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(address, FontFactory.GetFont("Helvetica", 9, Font.NORMAL, iTextSharp.text.BaseColor.Black))), 275, curr - 30, 445, curr - 10, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.JUSTIFIED, vl.M2State.Replace("UnClassified", ""), 275, curr - 40);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.JUSTIFIED, vl.M2GSTIN ?? "", 275, curr - 50);
                        }

                        // Every row of the ledger pair prints its own weight, grade, rate and
                        // amount, and curr drops 10 after each one. With three rows the penalty
                        // label lands 40 points below the block's first line rather than 10.
                        foreach (var src in meta.voucher.Where(x => x.MLedgerId == vl.MLedgerId && x.MLedgerId2 == vl.MLedgerId2))
                        {
                            // The weight is right-aligned at x 505, 10 points inside the weight
                            // column's right border at 515.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, src.Quantity.Round(2).ToString(), 505, curr);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.CENTER, src.ItemName, 565, curr);
                            // Remark is trimmed with no null check, so every row must carry a
                            // non-null Remark. Once any remark has printed, remarkPrinted stays at 1 for
                            // all later blocks, because nothing resets it.
                            if (src.Remark.Trim() != "")
                            {
                                // Each remark is drawn 60 points below its own row. Because curr
                                // has already dropped for earlier rows, it can fall among the
                                // charge labels of a multi-row block.
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.LEFT, src.Remark, 95, curr - 60);
                                remarkPrinted = 1;
                            }
                            // The line amount is Quantity × Rate, computed here and again in the
                            // block totals, so all three stay in step.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, string.Format(cul, "{0:C}", src.Rate), 665, curr);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, string.Format(cul, "{0:C}", (src.Quantity * src.Rate)), 814, curr);
                            tqty += src.Quantity;
                            // tqty is summed over every row of every block and later feeds both
                            // the footer weight and the delivery sentence.
                            curr -= 10;
                        }
                        // These labels sit 10 to 50 points below the cursor after the rows. With
                        // one row starting at 385, curr is 375, so Penalty is at 365 and Total at
                        // 325.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, "Penalty", 750, curr - 10);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, "Insurance", 750, curr - 20);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, "GST", 750, curr - 30);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, "TCS", 750, curr - 40);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, "Total", 750, curr - 50);

                        // Penalty shows the block's Rebate2Amount sum and Insurance its
                        // Rebate1Amount sum.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, string.Format(cul, "{0:C}", meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.Rebate2Amount)), 814, curr - 10);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, string.Format(cul, "{0:C}", meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.Rebate1Amount)), 814, curr - 20);
                        // The GST choice compares the first detail row's BranchGSTCode and
                        // BGSTCode, so every block takes the same branch: IAmt when they differ,
                        // CAmt plus SAmt when equal.
                        if (meta.voucher.FirstOrDefault().BranchGSTCode != meta.voucher.FirstOrDefault().BGSTCode)
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, string.Format(cul, "{0:C}", meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.IAmt)), 814, curr - 30);
                        else
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, string.Format(cul, "{0:C}", meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.CAmt) + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.SAmt)), 814, curr - 30);

                        // TCS is the block's TAmt sum.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, string.Format(cul, "{0:C}", meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.TAmt)), 814, curr - 40);
                        // The block total adds Quantity × Rate, both rebates, TAmt, IAmt, SAmt and
                        // CAmt. Example: 10 × 4000 = 40000, plus Rebate1 100, TAmt 40 and IAmt
                        // 2000, with the rest zero, gives 42140.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, string.Format(cul, "{0:C}", (meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.Quantity * o.Rate) + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.Rebate2Amount) + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.Rebate1Amount) + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.TAmt) + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.IAmt) + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.SAmt) + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.CAmt))), 814, curr - 50);
                        
                        // The same block total is added to tamt, so the footer amount equals the
                        // sum of the printed block totals.
                        tamt += meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.Quantity * o.Rate)
                              + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.Rebate2Amount)
                              + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.Rebate1Amount)
                              + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.TAmt) 
                              + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.IAmt) 
                              + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.SAmt) 
                              + meta.voucher.Where(o => o.MLedgerId == vl.MLedgerId && o.MLedgerId2 == vl.MLedgerId2).Sum(o => o.CAmt);
                        // With a remark printed, the separator goes 66 points below the cursor
                        // instead of 56 to clear the remark line, and the next block starts 10
                        // points under it.
                        if (remarkPrinted == 1)
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, curr - 66, 815, curr - 66);
                            // Example: after one row curr is 375, so with a remark the separator
                            // is at 309 and the next block starts at 299.
                            curr = curr - 76;
                        }
                        else
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, curr - 56, 815, curr - 56);
                            // Example without a remark: curr 375 puts the separator at 319 and the
                            // next block at 309.
                            curr = curr - 66;
                        }
                        // Remembering the pair makes later rows of the same pair skip the block,
                        // since the inner loop has already drawn them.
                        previousLedgerId = vl.MLedgerId;
                        previousLedgerId2 = vl.MLedgerId2;
                    }
                }

                // Both footer totals sit at y 90, midway between the lines at 100 and 80, with
                // tqty rounded to 2 places before formatting.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.CENTER, string.Format(cul,"{0:C}", tqty.Round(2)), 490, 90);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, TextAlign.RIGHT, string.Format(cul, "{0:C}", tamt), 814, 90);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TextAlign.CENTER, "Total", 435, 90);
                // result.Other4 is printed bold below the frame at the left edge.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, TextAlign.LEFT, result.Other4 ?? "", 35, 65);

                StringBuilder strAttachment = new StringBuilder();
                // The text ConvertAmount returns for tqty, with every "Only" removed, becomes the
                // quantity in the sentence.
                var secondWords = ConvertAmount(tqty).Replace("Only", "");
                // The six line breaks push the paragraph down from the document's top margin, and
                // the non-breaking spaces indent its first line.
                strAttachment.Append("<br/><br/><br/><br/><br/><br/>" +
                    "<p style=font-size:11px;color:rgb(0, 38, 50);>" +
                    "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" +
                    "Please arrange to deliver at factory gate <b style=font-size:12px;color:black>" + secondWords + "</b>Quintal Sugar Dry & Fresh under advice to us as Under:</p>");

                StringReader reader = new StringReader(strAttachment.ToString());

                // HtmlWorker adds its elements to doc's own flow, not to cb, so their position
                // comes from the margins rather than absolute coordinates.
                HtmlWorker worker = new HtmlWorker(doc);
                worker.Parse(reader);

                // The jurisdiction city comes from the first detail row, and these two lines sit
                // below the frame at y 50 and 40.
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.LEFT, "All Disputes Subject to " + meta.voucher.FirstOrDefault().BranchCity + " Jurisdiction only", 35, 50);
                OblazoPdf.DrawText(cb, "Bold", "", "0,38,50", 9, TextAlign.LEFT, "Transport to be arranged by buyer.", 35, 40);

                // This must be set before doc.Close(), or closing the document would also close
                // memoryStream.
                writer.CloseStream = false;
                // Closing the document finishes writing the PDF into memoryStream, so ToArray must
                // come after it.
                doc.Close();

                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }

    }
}
