/*
 * Builds a tax invoice PDF in memory for one voucher from two database reads on a shared
 * connection. The Vouchers row supplies the invoice number, date and grand total, and GetVoucher
 * supplies the item rows plus two lists of footer charges. All drawing goes through OblazoPdf
 * calls onto the writer's direct content at fixed coordinates: first the header bands, then item
 * rows flowing down from y 508, then charges, tax lines and totals stacked upward from y 170. The
 * totals area grows with the number of charges, so the item loop reserves that height first and
 * starts a new page when a row would overlap it. The bytes are read from the memory stream after
 * the document is closed.
 */
using BusinessLogic.Models;
using Dapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Renders the stored voucher with this id as an A4 tax invoice and returns the PDF
        /// bytes. Item rows that would reach the totals band continue on a new page from y 508.
        /// CopyName is printed as-is in the title band. The layout uses absolute coordinates
        /// in points, with the origin at the bottom-left of the page, so a larger y is higher up.
        /// </summary>
        public static byte[] Faspiold(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when this block ends, so both queries below must run
            // inside it; Dapper opens a closed connection for each query.
            using (var connection = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var voucher = connection.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // voucherprint.voucher holds the item rows. Its first row is also read throughout
                // for business, branch, buyer and bank fields, so the code expects at least one
                // row.
                var voucherprint = GetVoucher(id, connection);


                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("hi-IN");

                // A4 is 595 by 842 points, so with 15-point margins x 580 is the right margin edge
                // used by the header lines below.
                iTextSharp.text.Document doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 15, 15, 15, 15);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();

                iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                iTextSharp.text.pdf.PdfContentByte cb = writer.DirectContent;

                // The header lines step down 17 points each, from y 805 to 720, and stay above the
                // title band that starts at 715.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 16, 2, voucherprint.voucher.FirstOrDefault().BusinessName, 580, 805, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "Regd. Office: " + voucherprint.voucher.FirstOrDefault().BranchAdd1 + " " + voucherprint.voucher.FirstOrDefault().BranchAdd2 + " " + voucherprint.voucher.FirstOrDefault().BranchCity + " " + voucherprint.voucher.FirstOrDefault().BranchPincode, 580, 788, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "State: " + voucherprint.voucher.FirstOrDefault().BranchState + "(" + voucherprint.voucher.FirstOrDefault().BranchGSTCode + ")", 580, 771, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "CIN: " + voucherprint.voucher.FirstOrDefault().BusinessCIN + ", GSTIN: " + voucherprint.voucher.FirstOrDefault().BranchGSTIN, 580, 754, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "PAN: " + voucherprint.voucher.FirstOrDefault().BusinessPAN + ", TAN: " + voucherprint.voucher.FirstOrDefault().BusinessTAN, 580, 737, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "e-mail Id: " + voucherprint.voucher.FirstOrDefault().BranchEmail + ", Ph.: " + voucherprint.voucher.FirstOrDefault().BranchOther1 + ", Mob.: " + voucherprint.voucher.FirstOrDefault().BranchNum, 580, 720, 0);

                // The grey title band spans the full printable width from y 693 to 715. The
                // voucher series goes near its middle and CopyName near its right end.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 693, 580, 693, 580, 715, 15, 715, 1);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 15, 1, voucherprint.voucher.FirstOrDefault().VoucherSeries ?? "", 295, 698, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, CopyName, 575, 700, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 693, 15, 715);

                OblazoPdf.DrawRectangle(cb, "211,211,211", "255,255,255", 20, 670, 290, 670, 290, 688, 20, 688, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "Details of Receiver", 161, 673, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Name :", 20, 660, 0);
                // The buyer name wraps inside a box from x 70 to 300 with 15-point leading, so a
                // long name can take a second line before the Address label at y 631.
                OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(voucherprint.voucher.FirstOrDefault().BillTo, iTextSharp.text.FontFactory.GetFont("Helvetica", 11, iTextSharp.text.Font.NORMAL))), 70, 636, 300, 672, 15, iTextSharp.text.Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Address :", 20, 631, 0);
                // The address parts are joined with a space and a comma. In C# concatenation a
                // null part adds nothing, so a missing part leaves only its separator.
                OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(voucherprint.voucher.FirstOrDefault().BAddress1 + " " + voucherprint.voucher.FirstOrDefault().BAddress2 + "," + voucherprint.voucher.FirstOrDefault().BCity, iTextSharp.text.FontFactory.GetFont("Helvetica", 11, iTextSharp.text.Font.NORMAL))), 70, 616, 300, 646, 15, iTextSharp.text.Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Mobile :", 20, 599, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, voucherprint.voucher.FirstOrDefault().BMobile ?? "", 70, 599, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "GSTIN :", 20, 582, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, voucherprint.voucher.FirstOrDefault().BGSTIN ?? "", 70, 582, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "State :", 20, 565, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, voucherprint.voucher.FirstOrDefault().BState + " (" + voucherprint.voucher.FirstOrDefault().BGSTCode + ")", 70, 565, 0);

                OblazoPdf.DrawRectangle(cb, "211,211,211", "255,255,255", 305, 670, 575, 670, 575, 688, 305, 688, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "Invoice Details", 441, 673, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Reverse Charges :", 315, 660, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "No", 415, 660, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Invoice No. :", 315, 646, 0);

                // The invoice number and date come from the Vouchers row read first, not from
                // voucherprint.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, voucher.FormatedNumber ?? "", 415, 646, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Invoice Date :", 315, 628, 0);
                // The format prints the day, the abbreviated month name and a four-digit year,
                // with month names taken from the current thread culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 415, 628, 0);

                OblazoPdf.DrawRectangle(cb, "211,211,211", "255,255,255", 305, 603, 575, 603, 575, 621, 305, 621, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "Bank Details", 441, 608, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, voucherprint.voucher.FirstOrDefault().Bank1Name ?? "", 441, 590, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "Branch : " + voucherprint.voucher.FirstOrDefault().Bank1Branch, 441, 578, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "IFSC : " + voucherprint.voucher.FirstOrDefault().Bank1IFSC, 441, 566, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "Account No. : " + voucherprint.voucher.FirstOrDefault().Bank1AccountNumber, 441, 554, 0);

                // The column heading band runs from y 525 to 550. The two-line headings HSN Code
                // and Taxable Value are split across y 539 and 528.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 525, 580, 525, 580, 550, 15, 550, 1);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 525, 15, 550);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "S.No.", 20, 535, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Description", 55, 535, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "HSN", 285, 539, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Code", 285, 528, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Qty", 355, 535, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Rate", 420, 535, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Less", 480, 535, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Taxable", 550, 539, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Value", 550, 528, 0);


                #region Loop For Item Detail

                // Item rows move downward from y 508, and rowY drops by the height of what was drawn.
                // A short name uses 16 points, or 28 with a remark. A wrapped name uses 27, or 39
                // with a remark.
                int rowY = 508;
                // Rows stay above the top of the quantity band, which rises 15 points per charge.
                int itemBottom = 70 + 170 + 15 * (voucherprint.AGST.Count() + voucherprint.BGST.Count());
                int Serial = 1;
                // Rows are drawn in ascending stored Serial, but the printed number comes from the
                // local counter, so the column reads 1, 2, 3 even when stored Serial values skip.
                foreach (VoucherPrint dtDataRow in voucherprint.voucher.OrderBy(o => o.Serial))
                {
                    // The row takes 16, 27, 28 or 39 points as below; its last line sits 13 points
                    // above where the next row starts.
                    int rowHeight = string.IsNullOrEmpty(dtDataRow.Remark2) ? (dtDataRow.ItemName.Length < 38 ? 16 : 27) + (string.IsNullOrWhiteSpace(dtDataRow.Remark) ? 0 : 12) : dtDataRow.Remark2.Length < 38 ? 16 : 27;
                    // With two charges itemBottom is 270. A row at rowY 290 that needs 39 points
                    // gives 290 - 39 + 13 = 264, which is below 270, so the row moves to a new
                    // page before anything of it is drawn.
                    if (rowY - rowHeight + 13 < itemBottom)
                    {
                        // Only item rows continue on the new page, because the header, receiver,
                        // invoice and column heading bands were drawn on the first page.
                        // Everything drawn after the loop lands on whichever page is current when
                        // the loop ends, so the totals appear once, on the last page.
                        doc.NewPage();
                        rowY = 508;
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, Serial.ToString(), 20, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, dtDataRow.HSNCode ?? "", 305, rowY, 0);
                    // Rounding away from zero turns 12.125 into 12.13 instead of 12.12. N2 then
                    // adds group separators from the current thread culture.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(dtDataRow.Quantity, 2, MidpointRounding.AwayFromZero).ToString("N2"), 380, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(dtDataRow.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 448, rowY, 0);
                    // The Less column shows the sum of the row's three rebate amounts.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(dtDataRow.Rebate1Amount + dtDataRow.Rebate2Amount + dtDataRow.Rebate3Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 505, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(dtDataRow.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, rowY, 0);
                    // A non-empty Remark2 replaces the item name in the description column and
                    // Remark is not drawn. This matches the rowHeight branch, which ignores Remark
                    // in that case.
                    if (!string.IsNullOrEmpty(dtDataRow.Remark2))
                    {

                        // This 38-character cut-off must match the one in rowHeight. Otherwise the
                        // page-break check reserves a different height from the one actually
                        // drawn.
                        if (dtDataRow.Remark2.Length < 38)
                        {

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, dtDataRow.Remark2, 54, rowY, 0);
                            rowY -= 16;
                        }
                        else
                        {
                            // A text of 38 or more characters goes into a 216-point-wide box from
                            // rowY - 11 to rowY + 11 with 11-point leading, which leaves room for
                            // two lines. rowY then drops 27.
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(dtDataRow.Remark2, iTextSharp.text.FontFactory.GetFont("Helvetica", 11, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))), 54, rowY - 11, 270, rowY + 11, 11, iTextSharp.text.Element.ALIGN_LEFT);
                            rowY -= 27;

                        }
                    }
                    else
                    {
                        if (dtDataRow.ItemName.Length < 38)
                        {

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, dtDataRow.ItemName, 54, rowY, 0);
                            // The remark line is drawn 13 points below the name even when it is
                            // empty. A whitespace-only remark is drawn but adds no height, because
                            // only a non-blank remark takes the extra 12 points.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, dtDataRow.Remark ?? "", 54, rowY - 13, 0);
                            if (!string.IsNullOrWhiteSpace(dtDataRow.Remark))
                            {
                                rowY -= 28;
                            }
                            else
                            {
                                rowY -= 16;
                            }

                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(dtDataRow.ItemName, iTextSharp.text.FontFactory.GetFont("Helvetica", 11, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))), 54, rowY - 11, 270, rowY + 11, 11, iTextSharp.text.Element.ALIGN_LEFT);
                            // Under a wrapped name the remark sits 24 points below rowY, clear of
                            // the second wrapped line.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, dtDataRow.Remark ?? "", 54, rowY - 24, 0);


                            if (!string.IsNullOrWhiteSpace(dtDataRow.Remark))
                            {
                                rowY -= 39;
                            }
                            else
                            {
                                rowY -= 27;
                            }
                        }
                    }
                    // The counter advances only after a row is drawn, so numbering carries
                    // straight across page breaks.
                    Serial++;
                }
                #endregion
                // The relative path resolves against the process's current directory, so the image
                // is drawn only when the file is found there. The Scan & Pay caption below is
                // drawn either way.
                int QRNumber = System.IO.File.Exists("Icons/QRLorbenex.png") ? 1 : 0;

                if (QRNumber == 1)
                {
                    OblazoPdf.DrawImage(writer, "Icons/QRLorbenex.png", 243f, 150f, 65f, 65f);
                }

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 1, "Scan & Pay", 270, 141, 0);

                // Charge rows are stacked upward from y 170, 15 points apart, and chargeY ends just
                // above the last one. Because they are drawn in descending Serial order, the
                // lowest Serial lands on top. For example, two charges go at 170 and 185 and leave
                // chargeY at 200. The tax lines and the quantity band below are then placed relative to
                // chargeY.
                int chargeY = 170;
                var AllCharge = new List<VoucherPrintFooter>();
                AllCharge.AddRange(voucherprint.AGST);
                AllCharge.AddRange(voucherprint.BGST);
                // AGST charges are added before BGST charges. OrderByDescending is stable, so
                // charges that share a Serial keep that order, which puts the AGST one lower on
                // the page.
                foreach (var dtDataRow in AllCharge.OrderByDescending(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, dtDataRow.Name, 375, chargeY, 0);
                    // Charge amounts use "0.00", which has no group separators, unlike the N2
                    // figures elsewhere.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, dtDataRow.Amount.ToString("0.00"), 575, chargeY, 0);
                    chargeY = chargeY + 15;
                }
                //Quantity
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 50 + chargeY, 580, 50 + chargeY, 580, 70 + chargeY, 15, 70 + chargeY, 1);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 50 + chargeY, 15, 70 + chargeY);
                // Band totals print 4 points above the band's bottom. With two charges chargeY is
                // 200, so the band spans 250 to 270, the same 270 used as itemBottom, and the last
                // item row ends just above it.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucherprint.voucher.Sum(o => o.Quantity), 2, MidpointRounding.AwayFromZero).ToString("N2"), 380, 54 + chargeY, 0);
                // This taxable total under the Taxable Value column is printed again as the
                // subtotal below the band.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucherprint.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, 54 + chargeY, 0);
                // The taxable subtotal sits 20 points below the band, which puts it above the
                // first charge row when chargeY starts at 170.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "Taxable Amt", 375, 30 + chargeY, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucherprint.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, 30 + chargeY, 0);
                var IGST = 0M;
                // A buyer state code that differs from the branch code is treated as inter-state,
                // which prints a single IGST line at chargeY + 15. When the codes match, CGST is printed
                // at chargeY + 15 and SGST at chargeY instead.
                if (voucherprint.voucher.FirstOrDefault().BGSTCode != voucherprint.voucher.FirstOrDefault().BranchGSTCode)
                {
                    IGST = Math.Round(voucherprint.voucher.Sum(o => o.Rebate2Amount) + voucherprint.voucher.Sum(o => o.Rebate1Amount) + voucherprint.voucher.Sum(o => o.Rebate3Amount) + voucherprint.voucher.Sum(o => o.IAmt) + voucherprint.voucher.Sum(o => o.TAmt) + voucherprint.voucher.Sum(o => o.TaxableAmount) + voucherprint.AGST.Sum(o => o.Amount) + voucherprint.BGST.Sum(o => o.Amount), 2);
                    // With two charges, IGST prints at 215, between the subtotal at 230 and the
                    // top charge at 185, and the line at 200 stays empty.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "IGST", 375, chargeY + 15, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucherprint.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, chargeY + 15, 0);

                }
                else
                {
                    IGST = Math.Round(voucherprint.voucher.Sum(o => o.Rebate2Amount) + voucherprint.voucher.Sum(o => o.SAmt) + voucherprint.voucher.Sum(o => o.CAmt) + voucherprint.voucher.Sum(o => o.TAmt) + voucherprint.voucher.Sum(o => o.TaxableAmount) + voucherprint.voucher.Sum(o => o.Rebate1Amount) + voucherprint.voucher.Sum(o => o.Rebate3Amount) + voucherprint.AGST.Sum(o => o.Amount) + voucherprint.BGST.Sum(o => o.Amount), 2);
                    // With two charges, CGST prints at 215 and SGST at 200, directly above the top
                    // charge row at 185.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "CGST", 375, chargeY + 15, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucherprint.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, chargeY + 15, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "SGST", 375, chargeY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucherprint.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, chargeY, 0);
                }
                // The Grand Total box is fixed at y 150 to 165, just below the lowest charge row
                // at 170, whatever the number of charges.
                OblazoPdf.DrawRectangle(cb, "211, 211, 211", "255,255,255", 365, 150, 580, 150, 580, 165, 365, 165, 1);//Grand Total
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Grand Total", 375, 153, 0);
                // The grand total rounds voucher.Amount to a whole number away from zero, so
                // 1234.50 prints as 1235 with two zero decimals.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, Math.Round(voucher.Amount, MidpointRounding.AwayFromZero).ToString("N2"), 575, 153, 0);

                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 115, 580, 115, 580, 138, 15, 138, 1);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 115, 15, 138);
                // The words use the same whole-number rounding as the Grand Total figure, so the
                // two agree.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 0, "Invoice Value In Words:- Rs. " + ConvertAmount(Math.Round(voucher.Amount, MidpointRounding.AwayFromZero)), 20, 122, 0);
                // The signatory lines at x 580 and the terms at x 28 share the bottom area from y
                // 94 down to 30, below the words band at 115 to 138.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "For " + voucherprint.voucher.FirstOrDefault().BusinessName, 580, 94, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "Authorised Signatory", 580, 35, 0);


                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Terms and Condition", 28, 94, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods/Service once sold can not be taken back or exchange.", 28, 78, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 62, 0);
                // The jurisdiction city comes from the branch fields of the first item row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. All disputes subject to " + voucherprint.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 46, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Interest will be charged @18% p.a. if payment is not made at the time of Due Date.", 28, 30, 0);
                // With CloseStream false, doc.Close() leaves memoryStream open. Close writes the
                // end of the PDF, so the bytes are read only after it.
                writer.CloseStream = false;
                doc.Close();

                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
