/*
 * Builds a delivery order PDF of one or more A4 pages for one voucher id and returns its bytes. It
 * reads the voucher row with Dapper and the print rows through GetVoucher, both on the same SQL
 * connection, and then draws everything at fixed coordinates on iTextSharp's direct content
 * through static drawing helpers. Rows are grouped into party blocks by their pair of ledger ids,
 * and each block moves the cursor y down the page. When the next block would not fit, a new page
 * starts with the same header drawn again, and the footer and total weight go on the page that is
 * current at the end. The page header is written out three times, so a layout change must be
 * repeated in each copy.
 */
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Web;
using BusinessLogic;
using Zen.Barcode;
using BusinessLogic.Models;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        public static byte[] DoPdf2(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection stays open for both reads and is disposed only after the PDF bytes
            // have been taken, because the return happens inside this using.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The single Vouchers row supplies the reference number, date, vehicle number and
                // the Other fields. The print rows in PF.voucher supply business, branch, party
                // and line data, and both come from the same id through a parameterised @Id.
                Voucher vouch = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // GetVoucher receives the already open connection, so it runs on the same
                // connection as the query above.
                PrintFormat PF = GetVoucher(id, db);
                // With the hi-IN culture, {0:C} formats amounts with the rupee sign and Indian
                // digit grouping. For example, 368393 prints as ₹3,68,393.00.
                CultureInfo ci = new CultureInfo("hi-IN");
                // A4 is 595 by 842 points, with the origin at the bottom left. Every position
                // below is an absolute point on that page. The margins do not constrain
                // direct-content drawing.
                Document document = new Document(PageSize.A4, 25, 25, 25, 15);
                var ms = new System.IO.MemoryStream();

                // GetInstance binds the document to the memory stream, and it must run before Open
                // for the writer to receive the content.
                PdfWriter writer = PdfWriter.GetInstance(document, ms);

                document.Open();
                // All text, lines and shapes go through cb rather than through document.Add, which
                // is why each item carries its own coordinates.
                PdfContentByte cb = writer.DirectContent;
                //Images
                OblazoPdf.DrawImage(writer, "Icons/shriganesh.png", 250, 814, 130, 16);
                OblazoPdf.DrawImage(writer, "Icons/shriram.png", 280, 798, 75, 16);

                //Lines
                OblazoPdf.DrawLine(cb, "0, 0, 139", 3, 230, 790, 410, 790);
                // The rules at 615 and 583 bracket the two heading rows at 600 and 588.
                OblazoPdf.DrawLine(cb, "0,0,139", 3, 0, 615, 600, 615);
                OblazoPdf.DrawLine(cb, "0,0,139", 3, 0, 583, 600, 583);

                // Rectangle
                OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 0, 720, 290, 720, 290, 760, 0, 760, 0);
                // The second box spans x 420 to 595 and y 640 to 700, framing the D.O. number,
                // date and vehicle rows at 680, 664 and 648.
                OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 420, 640, 595, 640, 595, 700, 420, 700, 0);


                //Texxt
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "PAN: " + PF.voucher.FirstOrDefault().BusinessPAN, 570, 810, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "GSTIN: " + PF.voucher.FirstOrDefault().BranchGSTIN, 30, 810, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 28, 3, "DELIVERY ORDER", 20, 730, 0);
                // The business block runs down the right side at x 580, from 762 to 708 in steps
                // of about 13 points.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 18, 2, PF.voucher.FirstOrDefault().BusinessName ?? "", 580, 762, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Sugar Agent", 580, 746, 0);
                // C# string concatenation treats a null part as empty, so a missing second address
                // line adds nothing and does not throw.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, PF.voucher.FirstOrDefault().BranchAdd1 + PF.voucher.FirstOrDefault().BranchAdd2, 580, 733, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, PF.voucher.FirstOrDefault().BranchCity ?? "", 580, 721, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Ph: " + PF.voucher.FirstOrDefault().BranchNum, 580, 708, 0);


                OblazoPdf.DrawText(cb, "", "", "0,0,139", 14, 3, "To,", 20, 700, 0);
                // This addressee comes from the first print row. It is separate from the bill-to
                // and ship-to parties that each block prints further down.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 16, 3, PF.voucher.FirstOrDefault().BillTo ?? "", 20, 680, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 16, 3, PF.voucher.FirstOrDefault().BCity ?? "", 20, 660, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 3, "Dear Sir,", 25, 640, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 3, "Please deliver by truck at party's risk against full payment with entire satisfaction of instruments.", 25, 625, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, 2, "D.O.No. :", 495, 680, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 2, vouch.ReferenceNumber ?? "", 580, 680, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, 2, "Date:", 495, 664, 0);
                // No culture is passed to ToString, so the month abbreviation follows the current
                // thread culture, not ci.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 2, " " + Utility.ToDate(vouch.VoucherDate).ToString("dd-MMM-yyyy"), 580, 664, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, 2, "Vehicle No.:", 495, 648, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 2, vouch.TransportVehicleNumber ?? "", 580, 648, 0);


                // These headings sit at y 600, with the second-line units at 588, between the two
                // rules drawn above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "DESCRIPTION", 45, 600, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "WEIGHT", 340, 600, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "In Quintal", 340, 588, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "GRADE", 415, 600, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "RATE", 485, 600, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Per Quintal", 485, 588, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "AMOUNT", 555, 600, 0);

                // The cursor starts at 560, just under the heading rule at 583, and each block
                // draws relative to it.
                int y = 560;
                // The total weight runs across every block and every page. It is printed once,
                // after the loop.
                decimal totalWeight = 0;

                string previousLedgerId = "", previousLedgerId2 = "";
                // Tuple equality compares both ids by value, so Add returns false for a pair that
                // has already been printed. A pair whose rows are not adjacent is therefore still
                // printed only once.
                var printed = new HashSet<System.Tuple<string, string>>();
                // LINQ OrderBy is stable and the second OrderBy replaces the first as the primary
                // key. The rows are therefore ordered by Serial, with M1Alias breaking ties.
                foreach (var meta in PF.voucher.OrderBy(o => o.M1Alias).OrderBy(o => o.Serial))
                {
                    // The previous ledger ids hold the previous row's ledger pair. A party block is drawn only
                    // when the pair changes, so consecutive rows for the same bill-to and ship-to
                    // produce one block.
                    if ((previousLedgerId != meta.MLedgerId || previousLedgerId2 != meta.MLedgerId2) && printed.Add(System.Tuple.Create(meta.MLedgerId, meta.MLedgerId2)))
                    {
                        // The party labels sit 5 points above y, level with the first sale line,
                        // which is also drawn at y + 5.
                        OblazoPdf.DrawText(cb, "", "", "0,0,139", 11, 0, "Bill To:", 10, y + 5, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,139", 11, 0, "Ship To:", 170, y + 5, 0);
                        // The sale advice and remark labels sit 70 points below the block top,
                        // under the address and GSTIN rows at y − 40 to y − 60.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Sale Advice No.:", 10, y - 70, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Remark:", 170, y - 70, 0);
                        // The GSTIN value at x 55 follows the GSTIN label drawn at x 10 on the
                        // same row, y − 60.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, meta.M1GSTIN ?? "", 55, y - 60, 0);
                        // M1IsTDS equal to 1 selects the Yes suffix, and any other value selects
                        // No. The alias wraps in a box from x 10 to 168, between y − 20 and y,
                        // left of the ship-to column at 170.
                        if (meta.M1IsTDS == 1)
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(meta.M1Alias + "( Under 194(Q): Yes )", FontFactory.GetFont("Helvetica-Bold", 10f, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 10, y - 20, 168, y, 10, Element.ALIGN_TOP);
                        else
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(meta.M1Alias + "( Under 194(Q): No )", FontFactory.GetFont("Helvetica-Bold", 10f, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 10, y - 20, 168, y, 10, Element.ALIGN_TOP);
                        // The remark value starts at x 214, after the Remark label at 170.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, meta.Remark ?? "", 214, y - 70, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, meta.M1State ?? "", 10, y - 50, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN: ", 10, y - 60, 0);
                        // The sale advice number comes from the voucher row, not from the party
                        // row, so every block shows the same value.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vouch.Other3 ?? "", 90, y - 70, 0);
                        // The parts are joined with a space between the two address lines and no
                        // separator before the city. The result wraps in the box from y − 40 to y
                        // − 20.
                        var Address = meta.M1Address1 + " " + meta.M1Address2 + meta.M1City;
                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(Address, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL, new BaseColor(Color.DarkBlue)))), 10, y - 40, 168, y - 20, 10, Element.ALIGN_TOP);

                        // When bill-to and ship-to are the same ledger, Same replaces the whole
                        // ship-to block.
                        if (meta.MLedgerId == meta.MLedgerId2)
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Same", 170, y - 10, 0);
                        else
                        {
                            // The ship-to block mirrors the bill-to layout, shifted right to x
                            // 170, with its GSTIN value at 215.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, meta.M2GSTIN ?? "", 215, y - 60, 0);
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(meta.M2Alias, FontFactory.GetFont("Helvetica-Bold", 10f, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 170, y - 20, 328, y, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, meta.M2State ?? "", 170, y - 50, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN: ", 170, y - 60, 0);
                            Address = meta.M2Address1 + " " + meta.M2Address2 + meta.M2City;
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(Address, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL, new BaseColor(Color.DarkBlue)))), 170, y - 40, 328, y - 20, 10, Element.ALIGN_TOP);

                        }
                        // Lines are selected by ledger pair. Every line of this pair prints here,
                        // wherever it sits in the sorted sequence.
                        foreach (var item in PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2))
                        {
                            // The quantity goes under the WEIGHT column at 340, the item name
                            // under GRADE, and the rate and amount under RATE and AMOUNT.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, item.Quantity.Round(2).ToString(), 340, y + 5, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, item.ItemName, 408, y + 5, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, string.Format(ci, "{0:C}", item.Rate), 515, y + 5, 0);
                            // The line amount is quantity times rate. For example, 100 × 3500
                            // prints as ₹3,50,000.00.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, string.Format(ci, "{0:C}", item.Quantity * item.Rate), 580, y + 5, 0);
                            // totalWeight accumulates the quantity of every printed line and becomes the
                            // Total Weight at the foot.
                            totalWeight += item.Quantity;
                            // Each sale line takes 15 points, so a block with three lines ends its
                            // line list 45 points below its top.
                            y -= 15;
                        }
                        // These labels follow the last sale line at 10-point steps, from y − 5 to
                        // y − 35.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Penalty:", 515, y - 5, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Insurence:", 515, y - 15, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "GST:", 515, y - 25, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "TCS:", 515, y - 35, 0);

                        // The sums are taken over all rows of this ledger pair. Penalty shows
                        // Rebate2Amount, Insurence shows Rebate1Amount, GST shows IAmt and TCS
                        // shows TAmt, each in the matching label row.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(ci, "{0:C}", PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount)), 580, y - 5, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(ci, "{0:C}", PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount)), 580, y - 15, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(ci, "{0:C}", PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt)), 580, y - 25, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(ci, "{0:C}", PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt)), 580, y - 35, 0);

                        // The block total is the sum of quantity times rate, plus penalty,
                        // insurance, GST and TCS for this ledger pair. For example, 100 × 3500 + 0
                        // + 500 + 17525 + 368 gives 368393.
                        decimal Total = PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Quantity * o.Rate) + PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount) + PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount) + PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt) + PF.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt);
                        // The block total prints at y − 60, below the four charge rows.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 10, 2, string.Format(ci, "{0:C}", Total), 580, y - 60, 0);

                        // The closing rule at y − 68 separates this block from the next one.
                        OblazoPdf.DrawLine(cb, "0,0,139", 3, 0, y - 68, 600, y - 68);
                        // The 91-point step leaves a gap below the rule at y − 68 before the next
                        // block's labels at y + 5.
                        y = y - 91;
                        // A break happens when the next block, 91 points plus 15 per sale line,
                        // would end under 30. For example, y at 150 drops to 59, and 59 − 91 < 30
                        // starts a new page.
                        var next = PF.voucher.OrderBy(o => o.M1Alias).OrderBy(o => o.Serial).FirstOrDefault(o => !printed.Contains(System.Tuple.Create(o.MLedgerId, o.MLedgerId2)));
                        // Next is the first unprinted pair in the same sort order, which is the
                        // block the outer loop will draw next. When no pair is left, nextLines is
                        // 0, and the check still starts a page if y − 91 falls under 30.
                        int nextLines = next == null ? 0 : PF.voucher.Count(o => o.MLedgerId == next.MLedgerId && o.MLedgerId2 == next.MLedgerId2);
                        if (y - 91 - 15 * nextLines < 30)
                        {
                            // The header drawing that follows goes through the same cb onto the
                            // new page.
                            document.NewPage();
                            OblazoPdf.DrawImage(writer, "Icons/shriganesh.png", 250, 814, 130, 16);
                            OblazoPdf.DrawImage(writer, "Icons/shriram.png", 280, 798, 75, 16);

                            //Lines
                            OblazoPdf.DrawLine(cb, "0, 0, 139", 3, 230, 790, 410, 790);
                            OblazoPdf.DrawLine(cb, "0,0,139", 3, 0, 615, 600, 615);
                            OblazoPdf.DrawLine(cb, "0,0,139", 3, 0, 583, 600, 583);

                            // Rectangle
                            OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 0, 720, 290, 720, 290, 760, 0, 760, 0);
                            OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 420, 640, 595, 640, 595, 700, 420, 700, 0);


                            //Texxt
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "PAN: " + PF.voucher.FirstOrDefault().BusinessPAN, 570, 810, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "GSTIN: " + PF.voucher.FirstOrDefault().BranchGSTIN, 30, 810, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 28, 3, "DELIVERY ORDER", 20, 730, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 18, 2, PF.voucher.FirstOrDefault().BusinessName ?? "", 580, 762, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Sugar Agent", 580, 746, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, PF.voucher.FirstOrDefault().BranchAdd1 + PF.voucher.FirstOrDefault().BranchAdd2, 580, 733, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, PF.voucher.FirstOrDefault().BranchCity ?? "", 580, 721, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Ph: " + PF.voucher.FirstOrDefault().BranchNum, 580, 708, 0);


                            OblazoPdf.DrawText(cb, "", "", "0,0,139", 14, 3, "To,", 20, 700, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 16, 3, PF.voucher.FirstOrDefault().BillTo ?? "", 20, 680, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 16, 3, PF.voucher.FirstOrDefault().BCity ?? "", 20, 660, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 3, "Dear Sir,", 25, 640, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 3, "Please deliver by truck at party's risk against full payment with entire satisfaction of instruments.", 25, 625, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, 2, "D.O.No. :", 495, 680, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 2, vouch.ReferenceNumber ?? "", 580, 680, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, 2, "Date:", 495, 664, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 2, " " + Utility.ToDate(vouch.VoucherDate).ToString("dd-MMM-yyyy"), 580, 664, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, 2, "Vehicle No.:", 495, 648, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 2, vouch.TransportVehicleNumber ?? "", 580, 648, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "DESCRIPTION", 45, 600, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "WEIGHT", 340, 600, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "In Quintal", 340, 588, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "GRADE", 415, 600, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "RATE", 485, 600, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Per Quintal", 485, 588, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "AMOUNT", 555, 600, 0);

                            // The cursor resets to 560 so the next block starts under the redrawn
                            // headings.
                            y = 560;
                        }
                    }
                    // The previous pair is updated for every row, including rows whose block was
                    // skipped, so the comparison always uses the row just seen.
                    previousLedgerId = meta.MLedgerId;
                    previousLedgerId2 = meta.MLedgerId2;
                }
                // The footer rule sits at 130, and the total weight and payment rows print at y +
                // 10 and y − 5. For example, with y at 140 they would land at 150 and 135, against
                // the rule. A fresh page moves them to 570 and 555.
                if (y < 150)
                {
                    document.NewPage();
                    OblazoPdf.DrawImage(writer, "Icons/shriganesh.png", 250, 814, 130, 16);
                    OblazoPdf.DrawImage(writer, "Icons/shriram.png", 280, 798, 75, 16);

                    //Lines
                    OblazoPdf.DrawLine(cb, "0, 0, 139", 3, 230, 790, 410, 790);
                    OblazoPdf.DrawLine(cb, "0,0,139", 3, 0, 615, 600, 615);
                    OblazoPdf.DrawLine(cb, "0,0,139", 3, 0, 583, 600, 583);

                    // Rectangle
                    OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 0, 720, 290, 720, 290, 760, 0, 760, 0);
                    OblazoPdf.DrawRectangle(cb, "255, 165, 0", "255,255,255", 420, 640, 595, 640, 595, 700, 420, 700, 0);


                    //Texxt
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "PAN: " + PF.voucher.FirstOrDefault().BusinessPAN, 570, 810, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "GSTIN: " + PF.voucher.FirstOrDefault().BranchGSTIN, 30, 810, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 28, 3, "DELIVERY ORDER", 20, 730, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 18, 2, PF.voucher.FirstOrDefault().BusinessName ?? "", 580, 762, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Sugar Agent", 580, 746, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, PF.voucher.FirstOrDefault().BranchAdd1 + PF.voucher.FirstOrDefault().BranchAdd2, 580, 733, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, PF.voucher.FirstOrDefault().BranchCity ?? "", 580, 721, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Ph: " + PF.voucher.FirstOrDefault().BranchNum, 580, 708, 0);


                    OblazoPdf.DrawText(cb, "", "", "0,0,139", 14, 3, "To,", 20, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 16, 3, PF.voucher.FirstOrDefault().BillTo?? "", 20, 680, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 16, 3, PF.voucher.FirstOrDefault().BCity ?? "", 20, 660, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 3, "Dear Sir,", 25, 640, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 3, "Please deliver by truck at party's risk against full payment with entire satisfaction of instruments.", 25, 625, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, 2, "D.O.No. :", 495, 680, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 2, vouch.ReferenceNumber ?? "", 580, 680, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, 2, "Date:", 495, 664, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 2, " " + Utility.ToDate(vouch.VoucherDate).ToString("dd-MMM-yyyy"), 580, 664, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, 2, "Vehicle No.:", 495, 648, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 2, vouch.TransportVehicleNumber ?? "", 580, 648, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "DESCRIPTION", 45, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "WEIGHT", 340, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "In Quintal", 340, 588, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "GRADE", 415, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "RATE", 485, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Per Quintal", 485, 588, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "AMOUNT", 555, 600, 0);
                    y = 560;
                }
                // The footer is drawn once, on whichever page is current after the loop.
                OblazoPdf.DrawImage(writer, "Icons/sign.png", 500, 85, 80, 20);
                OblazoPdf.DrawLine(cb, "0,0,139", 3, 0, 130, 600, 130);
                // The four circles at x 16 and y 113 to 83 act as bullets. Each sits 3 points
                // above the baseline of the remark lines at 110 to 80.
                OblazoPdf.DrawCircle(cb, "255,255,255", "0,0,139", 2, 16, 113, 1);
                OblazoPdf.DrawCircle(cb, "255,255,255", "0,0,139", 2, 16, 103, 1);
                OblazoPdf.DrawCircle(cb, "255,255,255", "0,0,139", 2, 16, 93, 1);
                OblazoPdf.DrawCircle(cb, "255,255,255", "0,0,139", 2, 16, 83, 1);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 8, 3, "REMARKS:", 20, 120, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,139", 10, 2, "For " + PF.voucher.FirstOrDefault().BusinessName, 580, 116, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 3, "Bring Truck on due date positively.", 20, 110, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 3, "Sugar to be Dispatched today otherwise refer us before dispatching.", 20, 100, 0);
                // The branch city comes from the first print row, like the header details.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 3, "All Disputes Subject to " + PF.voucher.FirstOrDefault().BranchCity + " Jurisdiction. ", 20, 90, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 3, "Party will be responsible for all damages Imposed by the company due to late or non-lifting sugar.", 20, 80, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Authorized Signatory", 580, 80, 0);
                OblazoPdf.DrawText(cb,"Bold","", "0,0,0", 10, 1, "OBLAZO SOFTWARE", 295, 65, 0);
                // The weight total sits at x 340, under the WEIGHT column, with its label to the
                // left at 275.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, totalWeight.Round(2).ToString(), 340, y + 10, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Total Weight : ", 275, y + 10, 0);
                // The UTR and amount rows use the voucher row's Other4, Other7 and Other5. Null
                // values concatenate as empty text.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "UTR - " + vouch.Other4, 10, y + 10, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Amount - " + vouch.Other7 + "     " + vouch.Other5, 10, y - 5, 0);
                // With CloseStream set to false, closing the document flushes the PDF without
                // closing the memory stream. It must be set before Close.
                writer.CloseStream = false;
                document.Close();
                // ToArray runs after Close because Close writes the closing structure of the PDF.
                // Bytes read earlier would be incomplete.
                var Print = ms.ToArray();
                return Print;
            }
        }
    }

}
