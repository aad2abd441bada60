/*
 * Builds a one-page A4 delivery-order PDF for one voucher and returns it as bytes. The voucher
 * header row is read with Dapper, and the printable line rows come from GetVoucher on the same
 * open connection. Everything is drawn at fixed point coordinates on the writer's direct content
 * through the OblazoPdf helpers. Line rows are sorted and split into groups by ledger pair. Each
 * group gets a bill-to/ship-to block, its item lines, charge lines and a total, and the groups
 * share one vertical cursor moving down the page. A running weight across all groups is printed
 * after the last group.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using ClosedXML.Excel;
using RestSharp;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;


namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// The id is bound as the Id of the Vouchers query, and Request is passed to
        /// Utility.GetDbConnectionString to pick the database. The result is the complete PDF file
        /// content.
        /// </summary>
        public static byte[] DoPdfAS(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault yields null when no Vouchers row matches this Id, and the Meta
                // fields read below assume a row was found.
                var Meta = conn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                PrintFormat PrintData = GetVoucher(id, conn);
                // The hi-IN culture drives every {0:C} below, giving the rupee symbol and Indian
                // digit grouping, so 366825 prints as ₹3,66,825.00.
                CultureInfo ci = new CultureInfo("hi-IN");

                // This total adds up Quantity over every row of every group, and is printed as
                // Total Weight after the loop.
                decimal Weight = 0;
                // PageSize.A4 is 595 by 842 points. All later drawing uses absolute positions
                // measured up from the bottom-left corner, so the margins here do not move it.
                Document doc = new Document(PageSize.A4, 25, 25, 25, 15);
                MemoryStream memoryStream = new MemoryStream();
                // The writer ties the document to the in-memory stream, and the document must be
                // opened before anything is drawn through the writer.
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                OblazoPdf.DrawImage(writer, "Icons/ss.png", 230, 805, 180, 20);
                OblazoPdf.DrawImage(writer, "Icons/sign.png", 500, 75, 80, 25);
                PdfContentByte cb = writer.DirectContent;

                // These fixed horizontal rules split the page into bands. The pair at 615 and 583
                // brackets the column headings drawn at 600 and 588, and the one at 130 separates
                // the footer.
                OblazoPdf.DrawLine(cb, "88,109,155", 10, 0, 839, 600, 839);
                OblazoPdf.DrawLine(cb, "88,109,155", 10, 0, 5, 600, 5);
                OblazoPdf.DrawLine(cb, "128,128,128", 3 , 230, 775, 410, 775);
                OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, 615, 600, 615);
                OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, 583, 600, 583);
                OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, 130, 600, 130);

                OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 8, 3, "OUR A/C:", 20, 120, 0);
                // Business and branch details in the header and footer come from the first line
                // row, so an empty row list leaves FirstOrDefault null here.
                OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 10, 2, "For " + PrintData.voucher.FirstOrDefault().BusinessName, 580, 116, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10, 2, Meta.Other5 ?? "", 580, 780, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 3, "Agent Code : S124", 20, 790, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 11, 3, "Mob. No. : " + PrintData.voucher.FirstOrDefault().BranchNum, 20, 775, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 11, 3, "GSTIN: " + PrintData.voucher.FirstOrDefault().BranchGSTIN, 20, 760, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10, 1, "OBLAZO SOFTWARE", 295, 65, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 21, 1, "DELIVERY ORDER", 320, 780, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 27, 3, PrintData.voucher.FirstOrDefault().BusinessName.ToUpper(), 20, 720, 0);
                OblazoPdf.DrawText(cb, "", "", "128,128,128", 13, 3, "Sugar Selling Agent", 20, 700, 0);
                OblazoPdf.DrawText(cb, "", "", "128,128,128", 13, 3, PrintData.voucher.FirstOrDefault().BranchAdd1 + PrintData.voucher.FirstOrDefault().BranchAdd2, 20, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "128,128,128", 13, 3, PrintData.voucher.FirstOrDefault().BranchCity, 20, 670, 0);
                OblazoPdf.DrawText(cb, "", "", "128,128,128", 15, 3, "To,", 340, 760, 0);
                // Drawn as column text in the box from x 345 to 590 and y 720 to 760, so a long
                // bill-to name wraps inside that box instead of running off the page.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(PrintData.voucher.FirstOrDefault().BillTo, FontFactory.GetFont("Helvetica", 17, Font.NORMAL, BaseColor.Black))), 345, 720, 590, 760, 20, 4);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, PrintData.voucher.FirstOrDefault().BCity ?? "", 345, 700, 0);


                OblazoPdf.DrawText(cb, "", "", "129,129,129", 11, 3, "Dear Sir,", 25, 640, 0);
                OblazoPdf.DrawText(cb, "", "", "129,129,129", 11, 3, "Please deliver by truck at party's risk against full payment with entire satisfaction of instruments.", 25, 625, 0);
                OblazoPdf.DrawText(cb, "", "", "128,128,128", 14, 3, "D.O.No. :", 20, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14, 3, Meta.ReferenceNumber ?? "", 80, 655, 0);
                OblazoPdf.DrawText(cb, "", "", "128,128,128", 14, 3, "Date:", 235, 655, 0);
                // Utility.ToDate turns the stored VoucherDate into a date, which prints as
                // two-digit day, abbreviated month and four-digit year.
                OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14, 3, " " + Utility.ToDate(Meta.VoucherDate).ToString("dd-MMM-yyyy"), 265, 655, 0);
                OblazoPdf.DrawText(cb, "", "", "128,128,128", 14, 3, "Vehicle No.:", 410, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14, 3, Meta.TransportVehicleNumber ?? "", 485, 655, 0);


                // The heading x positions line up with the per-item values drawn in the loop:
                // quantity near 370 to 380, item name at 440, rate near 500 to 517, and amount at
                // 560 to 580.
                OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "DESCRIPTION", 55, 600, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "WEIGHT", 370, 600, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "In Quintal", 370, 588, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "GRADE", 440, 600, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "RATE", 500, 600, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "Per Quintal", 500, 588, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, 1, "AMOUNT", 560, 600, 0);
                // This is the vertical cursor for the group area. It starts just below the heading
                // rule at 583, and each group and item row moves it down.
                int top = 560;

                // These hold the ledger pair of the previously visited row, so the loop can tell
                // when a new pair starts.
                string previousLedgerId = "";
                string previousLedgerId2 = "";

                foreach (var meta in PrintData.voucher.OrderBy(o => o.M1Alias).ThenBy(o => o.MLedgerId).ThenBy(o => o.MLedgerId2))
                {
                    // Grouping relies on consecutive rows sharing the same MLedgerId/MLedgerId2
                    // pair; rows are ordered by M1Alias and then by the ledger pair, so each
                    // pair's rows are consecutive.
                    if (previousLedgerId != meta.MLedgerId || previousLedgerId2 != meta.MLedgerId2)
                    {

                        // The group header fills roughly from top + 5 down to top - 70: labels,
                        // the bill-to name box, address, state, GSTIN, and the sale advice and
                        // remark line.
                        OblazoPdf.DrawText(cb, "", "", "128,128,128", 11, 0, "Bill To:", 20, top + 5, 0);
                        OblazoPdf.DrawText(cb, "", "", "128,128,128", 11, 0, "Ship To:", 185, top + 5, 0);

                        // An M1IsTDS value of 1 appends the Yes label for 194(Q) to the bill-to
                        // alias, and any other value appends No.
                        if (meta.M1IsTDS == 1)
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): Yes )", FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL, BaseColor.Black))), 20, top - 20, 180, top, 10, 4);
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): No )", FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL, BaseColor.Black))), 20, top - 20, 180, top, 10, 4);
                        }
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Sale Advice No.:", 20, top - 70, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Remark:", 180, top - 70, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, meta.M1GSTIN ?? "", 65, top - 60, 0);
                        var Add = meta.M1Address1;
                        Add = Add + " " + meta.M1Address2;
                        Add = Add + " " + meta.M1City;
                        // The address is joined from two lines and the city, then wrapped in the
                        // 20 to 180 x box, one row below the alias box.
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Add, FontFactory.GetFont("Helvetica", 10, Font.NORMAL, BaseColor.Black))), 20, top - 40, 180, top - 20, 10, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, meta.M1State, 20, top - 50, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN: ", 20, top - 60, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Meta.Other3 ?? "", 100, top - 70, 0);


                        // When bill-to and ship-to are the same ledger, only the word Same goes in
                        // the ship-to column. Otherwise the second ledger's alias, address, state
                        // and GSTIN are drawn at x 185.
                        if (meta.MLedgerId == meta.MLedgerId2)
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Same", 185, top - 10, 0);
                            cb.ShowTextAligned(Element.ALIGN_LEFT, "Same", 185, top - 10, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M2Alias ?? "", FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL, BaseColor.Black))), 185, top - 20, 345, top, 10, 4);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, meta.M2GSTIN ?? "", 230, top - 60, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, meta.M2State, 185, top - 50, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN: ", 185, top - 60, 0);

                            var Add1 = meta.M2Address1;
                            Add1 = Add1 + " " + meta.M2Address2;
                            Add1 = Add1 + " " + meta.M2City;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Add1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL, BaseColor.Black))), 185, top - 40, 345, top - 20, 10, 4);
                        }
                        // Item rows are matched by ledger pair, so two ledgers sharing both
                        // aliases keep their rows under their own headers.
                        foreach (var meta1 in PrintData.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2))
                        {

                            // One line per matching row. The amount is Quantity times Rate,
                            // rounded to 2 places. For example, 100.5 quintal at 3650 gives
                            // 366825, which prints as ₹3,66,825.00.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Extensions.Round(meta1.Quantity, 2).ToString(), 380, top + 5, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, meta1.ItemName, 440, top + 5, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, String.Format(ci, "{0:C}", Extensions.Round(meta1.Rate, 2)), 517, top + 5, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, String.Format(ci, "{0:C}", Extensions.Round(meta1.Quantity * meta1.Rate, 2)), 580, top + 5, 0);


                            // Raw quantities are summed, and rounding happens only when the total
                            // weight is printed.
                            Weight = Weight + meta1.Quantity;

                            // Each item line takes 15 points, so the charge block below starts
                            // under the last item.
                            top = top - 15;
                        }
                        // The labels are right-aligned at 517 with their values at 580. Penalty
                        // shows the sum of Rebate2Amount, Insurance the sum of Rebate1Amount, GST
                        // the sum of IAmt, SAmt and CAmt, and TCS the sum of TAmt, all over the
                        // group's rows.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Penalty:", 517, top - 5, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Insurance:", 517, top - 15, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "GST:", 517, top - 25, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "TCS:", 517, top - 35, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(ci, "{0:C}", PrintData.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount)), 580, top - 5, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(ci, "{0:C}", PrintData.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount)), 580, top - 15, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(ci, "{0:C}", PrintData.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt + o.SAmt + o.CAmt)), 580, top - 25, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(ci, "{0:C}", PrintData.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt)), 580, top - 35, 0);
                        // The group total is goods plus the four charge sums, each filtered again
                        // to this ledger pair. For example, 366825 + 0 + 500 + 18341.25 + 367
                        // gives 386033.25.
                        decimal TotalAmt = PrintData.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Quantity * o.Rate) + PrintData.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount) + PrintData.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount)
                            + PrintData.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt + o.SAmt + o.CAmt) + PrintData.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt);
                        // The total sits below the TCS line, and the rule at top - 68 closes the
                        // group.
                        OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 11, 2, String.Format(ci, "{0:C}", TotalAmt), 580, top - 60, 0);
                        OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, top - 68, 600, top - 68);
                        // Dropping 91 points places the next group's header (drawn at top + 5) 18
                        // points below this group's closing rule.
                        top = top - 91;
                    }

                    // These are updated for every row, not only when a group starts, so
                    // consecutive rows with the same pair skip the header block.
                    previousLedgerId = meta.MLedgerId;
                    previousLedgerId2 = meta.MLedgerId2;

                }

                // The footer lines sit below the rule at 130 and do not depend on the cursor.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 3, "All Disputes Subject to " + PrintData.voucher.FirstOrDefault().BranchCity + " Jurisdiction only", 20, 110, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 3, "Transport to be arranged by buyer.", 20, 100, 0);

                // The weight and the Other4, Other7 and Other6 lines are placed relative to the
                // final cursor. That is 13 points under the last group's rule, or just below 560
                // when there are no rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, Extensions.Round(Weight, 2).ToString(), 365, top + 10, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Total Weight : ", 310, top + 10, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, Meta.Other4 ?? "", 20, top + 10, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, Meta.Other7 ?? "", 20, top, 0);
                // String concatenation treats a null Other6 as empty, so only the label prints in
                // that case.
                OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10, 0, "Lift Upto : " + Meta.Other6, 20, top - 10, 0);

                // With CloseStream false, closing the document finishes the PDF without closing
                // memoryStream.
                writer.CloseStream = false;
                doc.Close();
                // ToArray copies all bytes written so far into a new array, which becomes the
                // return value.
                var data = memoryStream.ToArray();
                return data;
            }
        }
    }
}
