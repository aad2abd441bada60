/*
 * Builds a landscape A4 delivery-order PDF for one voucher and returns its bytes. It reads the raw
 * voucher row and the detailed row set from the database, then draws a fixed frame, header text
 * and column headings straight onto the page. Rows are grouped by their bill-to/ship-to ledger
 * pair, and each group gets a party block, item lines and five summary lines, with a y cursor
 * moving down the page. After the loop it prints grand totals, adds an HTML instruction paragraph
 * through the document flow, and closes the document into a memory stream.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Net.Http;
using System.Linq.Dynamic;
using Dapper;
using BusinessLogic.Models;
using System.Data;
using System.Data.SqlClient;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Globalization;
using System.Web.Hosting;
using iTextSharp.text.html.simpleparser;
namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Opens its own connection from the request, builds the whole PDF inside that connection's
        /// using block, and returns the finished file as a byte array.
        /// </summary>
        public static Byte[] DoPdf7(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper maps the Vouchers row with the given id to v. v supplies the reference
                // number, date, vehicle number and the Other3/Other4 texts; every other field
                // comes from print below.
                Models.Voucher v = db.Query<Models.Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();

                // print.voucher is the row collection the rest of the method works from. Header
                // fields such as branch, business name and GSTIN are always taken from its first
                // row.
                var print = GetVoucher(id, db);



                // Currency values below are formatted with "{0:C}" under this culture, so they get
                // its currency symbol and digit grouping rather than the server's.
                CultureInfo culture = new CultureInfo("hi-IN");
                // A4 rotated gives a landscape page of about 842 by 595 points. All DrawLine and
                // DrawText coordinates count from the bottom-left corner.
                iTextSharp.text.Document document = new iTextSharp.text.Document(PageSize.A4.Rotate());
                document.SetPageSize(PageSize.A4.Rotate());
                // The PDF is written into memory only. mem is read back with ToArray after the
                // document is closed.
                MemoryStream mem = new MemoryStream();
                PdfWriter pw = PdfWriter.GetInstance(document, mem);

                document.Open();
                PdfContentByte cb1 = pw.DirectContent;
                // The first four lines draw the outer frame from x 30 to 825 and y 70 to 570. The
                // six vertical lines from 435 down to 70 split the table into seven columns:
                // 30-90, 90-270, 270-460, 460-515, 515-645, 645-705 and 705-825. Horizontal lines
                // at 435 and 405 enclose the heading band, and the line at 90 separates the
                // grand-total strip at the bottom.
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 30f, (float)(570), (float)(825), (float)(570));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 30f, (float)(570), (float)(30), (float)(70));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 30f, (float)(70), (float)(825), (float)(70));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 825f, (float)(570), (float)(825), (float)(70));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 90f, (float)(435), (float)(90), (float)(70));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 270f, (float)(435), (float)(270), (float)(70));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 460f, (float)(435), (float)(460), (float)(70));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 515f, (float)(435), (float)(515), (float)(70));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 645f, (float)(435), (float)(645), (float)(70));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 705f, (float)(435), (float)(705), (float)(70));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 30f, (float)(435), (float)(825), (float)(435));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 30f, (float)(405), (float)(825), (float)(405));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 30f, (float)(90), (float)(825), (float)(90));


                // Short rule from x 380 to 480 just under the centred "Delivery Order" title at y
                // 550.
                OblazoPdf.DrawLine(cb1, "0,97,131", 1, 380, 548, 480, 548);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 8, (int)Element.ALIGN_JUSTIFIED, "PH.: 0100-5550101, 5550102", 35, 555, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 8, (int)Element.ALIGN_JUSTIFIED, "5550103, 5550104, 5550105", 35, 545, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 8, (int)Element.ALIGN_JUSTIFIED, "5550106, 5550107, 5550108", 35, 535, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 14, (int)Element.ALIGN_CENTER, "Delivery Order", 430, 550, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 13, (int)Element.ALIGN_LEFT, "GSTIN : " + print.voucher.FirstOrDefault().BranchGSTIN, 190, 543, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 13, (int)Element.ALIGN_RIGHT, v.Other4 ?? "", 810, 550, (float)(0));

                // Business name in 25-point upper case, with the recipient ("To," and BillTo)
                // placed to its right.
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 25, (int)Element.ALIGN_JUSTIFIED, print.voucher.FirstOrDefault().BusinessName.ToUpper(), 35, 510, (float)(0));
                OblazoPdf.DrawText(cb1, "", "", "0,97,131", 13, (int)Element.ALIGN_JUSTIFIED, "To,", 400, 520, (float)(0));
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 13, (int)Element.ALIGN_JUSTIFIED, print.voucher.FirstOrDefault().BillTo ?? "", 420, 503, (float)(0));

                OblazoPdf.DrawText(cb1, "", "", "0,97,131", 10, (int)Element.ALIGN_LEFT, "SUGAR AGENT", 35, 496, (float)(0));
                // Builds the branch address as upper-case Add1, then a comma and upper-case Add2
                // when Add2 is not null, then " - " and the pincode. For example, Add1 "a", Add2
                // null and pincode "p" give "A - p".
                OblazoPdf.DrawText(cb1, "", "", "0,97,131", 10, (int)Element.ALIGN_LEFT, ((print.voucher.FirstOrDefault().BranchAdd1 != null ? print.voucher.FirstOrDefault().BranchAdd1.ToUpper() : "") + (print.voucher.FirstOrDefault().BranchAdd2 != null ? "," + print.voucher.FirstOrDefault().BranchAdd2.ToUpper() : "")) + " - " + print.voucher.FirstOrDefault().BranchPincode, 35, 484, (float)(0));
                OblazoPdf.DrawText(cb1, "", "", "0,97,131", 10, (int)Element.ALIGN_LEFT, "No.", 35, 468, (float)(0));
                OblazoPdf.DrawText(cb1, "", "", "0,97,131", 10, (int)Element.ALIGN_LEFT, "Dated : ", 130, 468, (float)(0));
                OblazoPdf.DrawText(cb1, "", "", "0,97,131", 10, (int)Element.ALIGN_LEFT, "Dear Sir, ", 35, 456, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_LEFT, "Truck No.", 570, 460, (float)(0));

                // Values for the labels drawn just above them: the reference number after "No.",
                // the date as dd-MMM-yyyy after "Dated :", and the vehicle number after "Truck
                // No.".
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 14, (int)Element.ALIGN_LEFT, v.ReferenceNumber.ToString(), 60, 468, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 14, (int)Element.ALIGN_LEFT, Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 170, 468, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 14, (int)Element.ALIGN_LEFT, v.TransportVehicleNumber ?? "", 630, 460, (float)(0));

                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 12, (int)Element.ALIGN_RIGHT, "For " + print.voucher.FirstOrDefault().BusinessName, 815, 55, (float)(0));


                // Column headings are drawn inside the band between y 435 and 405, each placed
                // between the vertical lines of its column. Two-line headings use y 425 and 410.
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_CENTER, "Advice", 56, 425, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_CENTER, "No", 56, 410, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_JUSTIFIED, "Bill To Party", 100, 420, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_JUSTIFIED, "Ship To Party", 280, 420, (float)(0));

                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_CENTER, "Weight", 485, 425, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_CENTER, "(Qtl)", 485, 410, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_CENTER, "Grade", 580, 420, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_CENTER, "Rate", 675, 425, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_CENTER, "Per Qtls", 675, 410, (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_CENTER, "Amount", 780, 420, (float)(0));

                // start is the y position of the current line, counting down from just under the
                // column header line at 405. remarkPrinted records whether a remark line was printed.
                int start = 395;
                int remarkPrinted = 0;
                // Running totals over all blocks. They are printed once, in the strip at y 80,
                // after the loop.
                decimal TotalAmount1 = 0;
                decimal TotalQty = 0;
                // ledgerAddress holds the address text being drawn. previousLedgerId and previousLedgerId2 hold the ledger pair of the
                // last block drawn, and start empty so the first row always opens a block.
                string ledgerAddress = "";
                string previousLedgerId = "";
                string previousLedgerId2 = "";
                // Rows are sorted by M1Alias, then by ledger pair, so rows for one bill-to and
                // ship-to party pair come together. The if below draws a party block only when
                // the MLedgerId/MLedgerId2 pair differs from the previous row's pair.
                foreach (var meta in print.voucher.OrderBy(o => o.M1Alias).ThenBy(o => o.MLedgerId).ThenBy(o => o.MLedgerId2))
                {
                    if (previousLedgerId != meta.MLedgerId || previousLedgerId2 != meta.MLedgerId2)
                    {
                        // Prints v.Other3 in the first column on the block's top line, so it
                        // repeats once per ledger pair.
                        OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_LEFT, v.Other3 ?? "", 32, start, (float)(0));
                        // The bill-to alias gets a "Yes" or "No" suffix depending on whether
                        // M1IsTDS equals 1. The text is wrapped in a 20-point-high column box from
                        // x 95 to 265, centred on start.
                        if (meta.M1IsTDS == 1)
                        {
                            OblazoPdf.DrawColumnText(cb1, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): Yes )", FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL, BaseColor.Black))), 95, start - 10, 265, start + 10, 10, (int)Element.ALIGN_TOP);
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb1, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): No )", FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL, BaseColor.Black))), 95, start - 10, 265, start + 10, 10, (int)Element.ALIGN_TOP);
                        }

                        // Address2 and City are joined with no separator between them. The address
                        // box sits 10 to 30 points below start, and the state, GSTIN and PAN
                        // follow at start-40, start-50 and start-60.
                        ledgerAddress = meta.M1Address1 + " " + meta.M1Address2 + meta.M1City;
                        OblazoPdf.DrawColumnText(cb1, new Phrase(new Chunk(ledgerAddress, FontFactory.GetFont("Helvetica", 9, Font.NORMAL, BaseColor.Black))), 95, start - 10 - 20, 265, start - 10, 10, (int)Element.ALIGN_TOP);
                        // Removes the text "UnClassified" from the state so that placeholder
                        // prints as blank.
                        OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_JUSTIFIED, meta.M1State.Replace("UnClassified", ""), 95, start - 40, (float)(0));
                        OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 10, (int)Element.ALIGN_JUSTIFIED, meta.M1GSTIN ?? "", 95, start - 50, (float)(0));
                        OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 10, (int)Element.ALIGN_JUSTIFIED, "PAN : " + meta.M1PAN, 95, start - 60, (float)(0));

                        // When both ledgers are the same, the ship-to column shows "Same" instead
                        // of repeating the party details. Otherwise it uses the same layout as the
                        // bill-to block, offset to x 275-445.
                        if (meta.MLedgerId == meta.MLedgerId2)
                        {
                            OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_JUSTIFIED, "  Same", 275, start, (float)(0));
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb1, new Phrase(new Chunk(meta.M2Alias, FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL, BaseColor.Black))), 275, start - 10, 445, start + 10, 10, (int)Element.ALIGN_TOP);
                            ledgerAddress = meta.M2Address1 + " " + meta.M2Address2 + meta.M2City;
                            OblazoPdf.DrawColumnText(cb1, new Phrase(new Chunk(ledgerAddress, FontFactory.GetFont("Helvetica", 9, Font.NORMAL, BaseColor.Black))), 275, start - 10 - 20, 445, start - 10, 10, (int)Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_JUSTIFIED, meta.M2State.Replace("UnClassified", ""), 275, start - 40, (float)(0));
                            OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 10, (int)Element.ALIGN_JUSTIFIED, meta.M2GSTIN ?? "", 275, start - 50, (float)(0));
                            OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 10, (int)Element.ALIGN_JUSTIFIED, meta.M2PAN ?? "", 275, start - 60, (float)(0));
                        }
                        // Every row whose ledgers match the current block is printed here, one
                        // line per item, moving down 10 points each time. The outer loop still
                        // visits these rows, but the pair check stops it from printing them twice.
                        foreach (var vp in print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2))
                        {
                            // Each item line shows the quantity and rate rounded to 2 places, the
                            // item name centred in the grade column, and the row amount Quantity ×
                            // Rate in the amount column.
                            OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 10, (int)Element.ALIGN_RIGHT, (vp.Quantity).Round(2).ToString(), 505, start, (float)(0));
                            OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 10, (int)Element.ALIGN_CENTER, vp.ItemName, 580, start, (float)(0));
                            OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 10, (int)Element.ALIGN_RIGHT, (vp.Rate).Round(2).ToString(), 695, start, (float)(0));
                            // A non-blank remark is drawn 70 points below its item line, under the
                            // PAN line. Setting remarkPrinted makes the block spacing below
                            // taller.
                            if (vp.Remark.Trim() != "")
                            {
                                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_LEFT, vp.Remark, 95, start - 70, (float)(0));
                                remarkPrinted = 1;
                            }
                            OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, string.Format(culture, "{0:C}", (vp.Quantity * vp.Rate).Round(2)), 814, start, (float)(0));
                            TotalQty = TotalQty + vp.Quantity;
                            // Steps 10 points per item. For example, with start 395 and two items,
                            // the lines sit at 395 and 385 and start ends at 375.
                            start = start - 10;
                        }

                        // The penalty label shows Rebate2 from the first row of this pair. That
                        // row always exists because the current row matches its own filter.
                        OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, "Penalty (" + ((print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2)).FirstOrDefault().Rebate2).Round(2).ToString() + ")", 760, start - 10, (float)(0));
                        OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, "Insurance", 750, start - 10 - 10, (float)(0));
                        OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, "GST", 750, start - 10 - 10 - 10, (float)(0));
                        OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, "TCS", 750, start - 10 - 10 - 10 - 10, (float)(0));
                        OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, "Total", 750, start - 10 - 10 - 10 - 10 - 10, (float)(0));
                        // The summary values line up with the labels above: Rebate2Amount against
                        // Penalty, Rebate1Amount against Insurance, then GST, TAmt against TCS,
                        // and Total. Each is summed over all rows of the current ledger pair.
                        OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, string.Format(culture, "{0:C}", print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount)), 814, start - 10, (float)(0));
                        OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, string.Format(culture, "{0:C}", print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount)), 814, start - 10 - 10, (float)(0));
                        // GST shows IAmt alone when the first row's BranchGSTCode differs from its
                        // BGSTCode, and CAmt plus SAmt otherwise. The choice is made from the
                        // first row, not from the block's own rows.
                        if ((print.voucher.FirstOrDefault().BranchGSTCode) != (print.voucher.FirstOrDefault().BGSTCode))
                            OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, string.Format(culture, "{0:C}", print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt)), 814, start - 10 - 10 - 10, (float)(0));
                        else
                            OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, string.Format(culture, "{0:C}", print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt)+ print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt)), 814, start - 10 - 10 - 10, (float)(0));
                        OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, string.Format(culture, "{0:C}", print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt)), 814, start - 10 - 10 - 10 - 10, (float)(0));
                        // Block total = Σ(Quantity × Rate) + Rebate2Amount + Rebate1Amount + TAmt
                        // + IAmt + SAmt + CAmt. All three GST amounts are added whichever one the
                        // GST line displayed.
                        OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, string.Format(culture, "{0:C}", print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Quantity * o.Rate) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt)), 814, start - 10 - 10 - 10 - 10 - 10, (float)(0));
                        // Adds the same block total to the grand total, so the figure at the
                        // bottom equals the sum of every block's Total line.
                        TotalAmount1 = TotalAmount1 + (print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Quantity * o.Rate) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt) + print.voucher.Where(o1 => o1.MLedgerId == meta.MLedgerId && o1.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt));


                        // Moves start below the five summary lines and draws the separator. A
                        // remark adds 10 extra points. remarkPrinted is never reset, so once any remark
                        // appears, every later block also gets the taller spacing.
                        if (remarkPrinted == 1)
                        {
                            // Continuing the example, start 375 with a remark puts the separator
                            // at 309 and the next block at 299. Without a remark the separator is
                            // at 319 and the next block starts at 309.
                            OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 30f, (float)(start - 66), (float)(825), (float)(start - 66));
                            start = start - 76;
                        }
                        else
                        {
                            OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 30f, (float)(start - 56), (float)(825), (float)(start - 56));
                            start = start - 66;
                        }


                        // Only the immediately previous pair is remembered. Later rows are skipped
                        // only while they share this pair in sorted order.
                        previousLedgerId = meta.MLedgerId;
                        previousLedgerId2 = meta.MLedgerId2;

                    }


                }
                // Grand quantity and amount go in the strip between the lines at y 90 and 70, with
                // "Total" centred at x 435.
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_CENTER, (TotalQty).Round(2).ToString(), 490, (80), (float)(0));
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 9, (int)Element.ALIGN_RIGHT, string.Format(culture, "{0:C}", (TotalAmount1)), 814, (80), (float)(0));
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 11, (int)Element.ALIGN_CENTER, "Total", 435, 80, (float)(0));

                StringBuilder sb = new StringBuilder();
                // The total quantity is written out in words by ConvertAmount, with "Only" removed
                // so the word "Quintal" can follow it.
                string quantityInWords = ConvertAmount(TotalQty).Replace("Only", "");
                // The six line breaks and the non-breaking spaces push this paragraph down and to
                // the right. This matters because HtmlWorker places it through the document flow
                // starting at the top margin, not at fixed coordinates like the direct drawing.
                sb.Append("<br/><br/><br/><br/><br/><br/><p style=font-size:11px;color:rgb(0,97,131);>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Please arrange to deliver at factory gate <b style=font-size:12px;color:black>" + (quantityInWords) + "</b>Quintal Sugar Dry & Fresh under advice to us as Under:</p>");
                StringReader sr1 = new StringReader(sb.ToString());
                HtmlWorker hw = new HtmlWorker(document);
                // Parsing adds the paragraph to the open document, so this must happen before
                // document.Close.
                hw.Parse(sr1);

                // Footer at y 40, below the frame's bottom edge at 70, naming the first row's
                // branch city.
                OblazoPdf.DrawText(cb1, "Bold", "", "0,97,131", 10, (int)Element.ALIGN_LEFT, "All Disputes Subject to " + print.voucher.FirstOrDefault().BranchCity + " Jurisdiction only", 35, 40, (float)(0));

                // Stops the writer from closing mem when the document closes, which leaves the
                // memory stream open.
                pw.CloseStream = false;



                // Closing finishes writing the PDF into mem. Only after this does ToArray return a
                // complete file.
                document.Close();
                var content = mem.ToArray();
                return content;
            }
        }

    }
}
