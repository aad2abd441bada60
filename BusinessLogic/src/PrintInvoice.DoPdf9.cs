/*
 * Builds a one-page A4 delivery-order PDF for a voucher id and returns its bytes. The header row
 * is read from the Vouchers table into v, and the detail rows come from GetVoucher. The page
 * frame, headings and terms are drawn first at fixed coordinates on the direct content layer. The
 * rows are then grouped by bill-to/ship-to ledger pair into stacked blocks, each with its items,
 * charges and subtotal. The grand totals go in the fixed bottom band. PDF coordinates start at the
 * bottom-left, so a larger y is higher on the page.
 */
using System;
using System.IO;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Dapper;
using BusinessLogic.Models;
using System.Net.Http;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// The connection string is taken from the incoming request. CopyName is not read anywhere
        /// in this method.
        /// </summary>
        public static byte[] DoPdf9(string id, HttpRequestMessage Request, string CopyName)
        {
            // The using block disposes the connection after the PDF bytes are returned.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // v is the header row. It supplies the D.O. number, date, vehicle number, Other1
                // (appended to each item name), Other3 and Other4.
                Voucher v = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // voucher is the set of detail rows. Its first row supplies the business and
                // branch fields, and every row feeds the per-pair blocks.
                var voucher = GetVoucher(id, db).voucher;
                // Every amount is formatted with "{0:C}" in this culture, which uses Indian digit
                // grouping; for example 350000 prints as ₹3,50,000.00.
                CultureInfo hindi = new CultureInfo("hi-IN");

                // On A4 (595 x 842 points) the frame drawn below runs from x 15 to 585 and from y
                // 80 to 825.
                Document document = new Document(PageSize.A4, 25f, 25f, 25f, 15f);

                MemoryStream memoryStream = new MemoryStream();
                // The writer streams the PDF into memoryStream. Drawing through cb is only
                // possible after document.Open().
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                PdfContentByte cb = writer.DirectContent;
                // This is the short rule under the "Delivery Order" title at y 798. The four lines
                // after it are the outer border.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 240f, 795f, 360f, 795f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15f, 825f, 585f, 825f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15f, 825f, 15f, 80f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 825f, 585f, 80f);
                // Lines at y 95 and y 80 bound the totals band, where the grand totals are printed
                // at y 83.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15f, 95f, 585f, 95f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15f, 80f, 585f, 80f);

                // The line at 730 closes the header. The lines at 655 and 630 bound the
                // column-heading row that starts at pageRow 615.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15f, 730f, 585f, 730f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15f, 655f, 585f, 655f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15f, 630f, 585f, 630f);

                // The x positions 170, 325, 360, 416 and 517 split the table into Bill To, Ship
                // To, weight, grade, rate, amount and remark columns. The line at 416 starts
                // higher, at 730, so it also separates the address area from the D.O. details.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 170f, 655f, 170f, 80f);  // from address to bottom verticle line
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 325f, 655f, 325f, 80f); // from address to bottom verticle line
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 360f, 655f, 360f, 80f); // item table line verticle
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 416f, 730f, 416f, 80f); // from address to bottom verticle line
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 517f, 655f, 517f, 80f); // from address to bottom verticle line

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 12f, 1, "Delivery Order", 300f, 798f, 0f);
                // term&conditions
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 3, "Terms & Conditions:", 20f, 70f, 0f);
                // The business and branch fields here and below all come from the first detail
                // row, so they assume voucher is not empty.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, "For " + voucher.FirstOrDefault().BusinessName, 580f, 70f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 3, "1. Bring Truck on due date positively.", 20f, 60f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 3, "2. Sugar to be Dispatched today otherwise refer us before dispatching.", 20f, 50f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 3, "3. Party will be responsible for all damages Imposed by the company due to late or non-lifting sugar.", 20f, 40f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 3, "4. Kindly collect the entry tax if applicable if not applicable than you may confirm it at your end, another we will not responsible for any tax.", 20f, 30f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 3, "GSTIN: " + voucher.FirstOrDefault().BranchGSTIN, 20f, 810f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 3, "PAN: " + voucher.FirstOrDefault().BusinessPAN, 20f, 800f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "OBLAZO SOFTWARE", 295f, 15f, 0f);

                //header
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 20f, 1, "NORTHFIELD COMMODITIES", 300f, 762f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, "COMMISSION AGENT", 300f, 746f, 0f);
                // The address is assembled as "Add1 Add2 City-Pincode" with a fixed state suffix.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, voucher.FirstOrDefault().BranchAdd1 + " " + voucher.FirstOrDefault().BranchAdd2 + " " + voucher.FirstOrDefault().BranchCity + "-" + voucher.FirstOrDefault().BranchPincode + " (U.P.)", 300f, 733f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, "Ph: " + voucher.FirstOrDefault().BranchNum, 580f, 810f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, "Mob: 9000000001, 9000000002", 580f, 800f, 0f);
                // first bill address
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 3, "To,", 20f, 710f, 0f);
                // BillTo and BCity are joined with no separator.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 3, voucher.FirstOrDefault().BillTo + voucher.FirstOrDefault().BCity, 25f, 690f, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 3, "Dear Sir,", 20f, 670f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 3, "Please deliver by truck at party's risk against full payment with entire satisfaction of instruments.", 20f, 662f, 0f);

                // second column
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 2, "D.O.No. :", 495f, 710f, 0f);
                // Null header fields are printed as an empty string instead of being passed
                // through as null.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, v.ReferenceNumber == null ? "" : v.ReferenceNumber, 580f, 710f, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 2, "Date:", 495f, 695f, 0f);
                // Utility.ToDate converts VoucherDate, which is then printed as, for example,
                // 05-Jan-2024.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, " " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 580f, 695f, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 2, "Sale Advise:", 495f, 680f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, v.Other3 == null ? "" : v.Other3, 580f, 680f, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 2, "Vehicle No.:", 495f, 665f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, v.TransportVehicleNumber == null ? "" : v.TransportVehicleNumber, 580f, 665f, 0f);

                //column
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Bill To", 17f, 640f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Ship To", 177f, 640f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 1, "WEIGHT", 342f, 645f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 1, "In Qtl.", 342f, 633f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "GRADE", 385f, 640f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "RATE", 437f, 645f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "Per Qtl.", 437f, 633f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "AMOUNT", 492f, 640f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "REMARK", 545f, 640f, 0f);


                // pageRow is the running baseline of the current block. It starts just below the
                // heading band at 630, and each item line and each block moves it down.
                var pageRow = 615;
                // tottrip is the total quantity over every printed item line. totAmt is the sum of
                // the block subtotals.
                decimal tottrip = 0;
                decimal totAmt = 0;

                // These hold the last drawn ledger pair. They start empty, so the first row always
                // opens a block.
                string previousLedgerId = "";
                string previousLedgerId2 = "";

                foreach (var meta in voucher.OrderBy(o => o.M1Alias).ThenBy(o => o.M2Alias).ThenBy(o => o.MLedgerId).ThenBy(o => o.MLedgerId2))
                {
                    // A party block is drawn only when the bill-to/ship-to ledger pair differs
                    // from the previous row. Ordering by M1Alias, M2Alias and then the ledger
                    // ids keeps rows of the same pair together, so a repeated pair prints once.
                    if (previousLedgerId != meta.MLedgerId || previousLedgerId2 != meta.MLedgerId2)
                    {
                        // The bill-to alias is printed with "Yes" or "No" depending on whether
                        // M1IsTDS equals 1.
                        if (meta.M1IsTDS == 1)
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): Yes )", FontFactory.GetFont("Helvetica-Bold", 9, Font.NORMAL, BaseColor.Black))), 17, pageRow - 10, 170, pageRow + 10, 10f, Element.ALIGN_TOP);
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): No )", FontFactory.GetFont("Helvetica-Bold", 9, Font.NORMAL, BaseColor.Black))), 17, pageRow - 10, 170, pageRow + 10, 10f, Element.ALIGN_TOP);
                        }
                        // The remark comes from the first row of the pair in sort order. It is
                        // wrapped in the 518–585 column across a 60-point-tall box.
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.Remark == null ? "" : meta.Remark, FontFactory.GetFont("Helvetica", 9, Font.NORMAL, BaseColor.Black))), 518, pageRow - 45, 585, pageRow + 15, 10f, Element.ALIGN_TOP);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, meta.M1State == null ? "" : meta.M1State, 17f, pageRow - 40, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "GSTIN: ", 17f, pageRow - 50, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, meta.M1GSTIN == null ? "" : meta.M1GSTIN, 62f, pageRow - 50, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "PAN:", 17f, pageRow - 60, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, meta.M1PAN == null ? "" : meta.M1PAN, 62f, pageRow - 60, 0f);
                        string text = meta.M1Address1 + ", " + meta.M1Address2;
                        // Both address parts are joined with ", " and the literal "UnClassified"
                        // is removed before the text is wrapped into the bill-to column.
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(text.Replace("UnClassified", ""), FontFactory.GetFont("Helvetica", 9, Font.NORMAL, BaseColor.Black))), 17, pageRow - 30, 170, pageRow - 10, 10f, Element.ALIGN_TOP);
                        // When both ledger ids match, the ship-to column shows just "Same" instead
                        // of repeating the party details.
                        if (meta.MLedgerId == meta.MLedgerId2)
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Same", 177f, pageRow, 0f);
                        }
                        else
                        {
                            // These values sit at x 222, to the right of the "GSTIN:" and "PAN:"
                            // labels at x 177 that are drawn a few lines below.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, meta.M2GSTIN == null ? "" : meta.M2GSTIN, 222f, pageRow - 50, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, meta.M2PAN == null ? "" : meta.M2PAN, 222f, pageRow - 60, 0f);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M2Alias, FontFactory.GetFont("Helvetica-Bold", 9, Font.NORMAL, BaseColor.Black))), 172, pageRow - 10, 325, pageRow + 10, 10f, Element.ALIGN_TOP);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, meta.M2State == null ? "" : meta.M2State, 177f, pageRow - 40, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "GSTIN: ", 177f, pageRow - 50, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "PAN: ", 177f, pageRow - 60, 0f);
                            text = meta.M2Address1 + ", " + meta.M2Address2;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(text.Replace("UnClassified", ""), FontFactory.GetFont("Helvetica", 9, Font.NORMAL, BaseColor.Black))), 172, pageRow - 30, 325, pageRow - 10, 10f, Element.ALIGN_TOP);
                        }
                        // This draws every item line for the current ledger pair. Each line moves
                        // pageRow down 17 points, so the penalty and tax block below starts under
                        // the last item.
                        foreach (var meta1 in voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2))
                        {
                            // Quantity is rounded to whole units for display only. tottrip still
                            // adds the unrounded quantity.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, (meta1.Quantity).Round(0).ToString(), 334f, pageRow + 5, 0f);
                            // The grade column shows the item name followed by the header's
                            // Other1.
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta1.ItemName + " " + v.Other1, FontFactory.GetFont("Helvetica", 9, Font.NORMAL, BaseColor.Black))), 361f, pageRow - 45, 416f, pageRow + 15, 9f, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, (meta1.Rate).Round(0).ToString(), 454f, pageRow + 5, 0f);
                            // The line amount is Quantity × Rate rounded to 2 places, for example
                            // 100 × 3500 = ₹3,50,000.00.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", (meta1.Quantity * meta1.Rate).Round(2)), 515, pageRow + 5, 0f);
                            tottrip = tottrip + meta1.Quantity;
                            pageRow = pageRow - 17;
                        }
                        // The charge labels sit 5, 15, 25 and 35 points below the row after the
                        // last item. For example, with two items from 615, pageRow is 581, so
                        // "Penalty:" lands at 576 and "TCS:" at 546.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, "Penalty:", 452f, pageRow - 5, 0f);
                        // The bracketed figure is Rebate2 of the first row of the pair, rounded to
                        // 2 places. It is shown beside the Penalty label, while the amount column
                        // shows the summed Rebate2Amount.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 3, "(" + voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).FirstOrDefault().Rebate2.Round(2).ToString() + ")", 452f, pageRow - 5, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, "Ins.:", 452f, pageRow - 15, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, "GST:", 452f, pageRow - 25, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, "TCS:", 452f, pageRow - 35, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount)), 515, pageRow - 5, 0f);
                        // The "Ins." row shows the sum of Rebate1Amount over the rows of this
                        // pair.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount)), 515, pageRow - 15, 0f);
                        // The GST figure depends on whether the first row's BranchGSTCode equals
                        // its BGSTCode. If they differ, the pair's IAmt sum is shown; if they
                        // match, CAmt plus SAmt is shown.
                        if (voucher.FirstOrDefault().BranchGSTCode != voucher.FirstOrDefault().BGSTCode)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt)), 515, pageRow - 25, 0f);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt) + voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt)), 515, pageRow - 25, 0f);
                        }
                        // TCS shows the TAmt sum for the pair.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt)), 515, pageRow - 35, 0f);
                        // The subtotal adds the item amounts, Rebate2Amount, Rebate1Amount, TAmt,
                        // IAmt, SAmt and CAmt, summed over the pair's rows. All three of IAmt,
                        // SAmt and CAmt are included whichever one the GST line displays. For
                        // example, 350000 + 0 + 0 + 0 + 17500 + 0 + 0 = 367500.
                        decimal Amt = voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Quantity * o.Rate) + voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount) + voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount) + voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt) + voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt) + voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt) + voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt);
                        // The subtotal is printed 50 points below pageRow, and a separator line is
                        // drawn 5 points below that.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", Amt), 515, pageRow - 50, 0f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15f, pageRow - 55, 585f, pageRow - 55);
                        totAmt = totAmt + Amt;
                        // The next block starts 71 points lower, below the separator. For example,
                        // pageRow 581 becomes 510.
                        pageRow = pageRow - 71;
                        // Storing the pair here means later rows with the same ids are skipped by
                        // the check at the top of the loop.
                        previousLedgerId = meta.MLedgerId;
                        previousLedgerId2 = meta.MLedgerId2;
                    }
                }
                // The grand totals are printed in the bottom band at y 83. Amounts are
                // right-aligned at the amount column, the quantity sits next to a right-aligned
                // "Total" label, and Other4 goes at the left.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, String.Format(hindi, "{0:C}", totAmt), 516f, 83f, 0f);
                // The summed quantity is rounded to 0 places only for display.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 0, (tottrip).Round(0).ToString(), 331f, 83f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, "Total ", 325f, 83f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, v.Other4 == null ? "" : v.Other4, 20f, 83f, 0f);

                // Closing the document
                writer.CloseStream = false;
                // CloseStream = false keeps memoryStream open after the document is closed, so its
                // bytes can be read afterwards. Closing first finishes the PDF output before the
                // bytes are read.
                document.Close();
                // The returned array holds the complete PDF. memoryStream itself is not disposed
                // in this method.
                var content = memoryStream.ToArray();
                return content;
            }
        }
    }
}
