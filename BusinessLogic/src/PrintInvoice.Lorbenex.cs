/*
 * Builds one invoice PDF for a voucher id and returns it as a byte array, placing each element at
 * absolute A4 coordinates. It reads the raw voucher row and the structure from GetVoucher over one
 * connection. It then draws the seller header, the receiver and invoice panels, the bank details
 * and the item column headings. Item rows run down the page from y 508 and move to a new page
 * whenever a row would reach the top of the totals band. That band's height grows with the number
 * of AGST and BGST footer entries. The footer charges, tax split, grand total, amount in words,
 * terms and signature are drawn after the loop on whatever page is current. The document is then
 * closed into a memory stream whose bytes are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using Dapper;
using System.Data;
using System.Data.SqlClient;
using BusinessLogic.Models;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using System.Globalization;

namespace BusinessLogic
{
    public  static partial class PrintInvoice
    {
        /// <summary>
        /// CopyName is printed as given in the header's grey band. Request is used only to pick the
        /// connection string.
        /// </summary>
        public static  byte[] Lorbenex(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection stays open for both queries and is disposed only after the PDF bytes
            // have been produced.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // v must be non-null. The invoice number, date and grand total come only from this
                // row, while every other field comes from GetVoucher.
                var v = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id })
                .FirstOrDefault();

                // The header reads business, branch, buyer and bank fields from the first element
                // of voucher.voucher, so the voucher needs at least one line row. AGST and BGST
                // hold the footer charge lines.
                var voucher = GetVoucher(id, db);
                CultureInfo hi = new CultureInfo("hi-IN");

                // A4 is 595 by 842 points with the origin at the bottom left, so y falls as
                // content moves down the page. The 15-point margins put the right edge at x 580,
                // the x used for right-side text.
                Document doc = new Document(iTextSharp.text.PageSize.A4, 15, 15, 15, 15);
                MemoryStream ms = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(doc, ms);
                doc.Open();

                // Everything is written through this content byte, with no flowing layout, so
                // nothing moves if text is longer than the space planned for it.
                PdfContentByte cb = writer.DirectContent;

                //Header
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 16, 2, voucher.voucher.FirstOrDefault().BusinessName, 580, 805, 0);
                // Header lines step down 17 points from y 805. In this file the number after the
                // font size is 0 with left-edge x values, 1 with centre x values and 2 with
                // right-edge x values.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "Regd. Office: " +
                    voucher.voucher.FirstOrDefault().BranchAdd1 + " " +
                    voucher.voucher.FirstOrDefault().BranchAdd2 + " " +
                    voucher.voucher.FirstOrDefault().BranchCity + " " +
                    voucher.voucher.FirstOrDefault().BranchPincode, 580, 788, 0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "State: " +
                    voucher.voucher.FirstOrDefault().BranchState + "(" + voucher.voucher.FirstOrDefault().BranchGSTCode + ")", 580, 771, 0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "CIN: " +
                  voucher.voucher.FirstOrDefault().BusinessCIN + ", GSTIN: " + voucher.voucher.FirstOrDefault().BranchGSTIN, 580, 754, 0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "PAN: " +
                  voucher.voucher.FirstOrDefault().BusinessPAN + ", TAN: " + voucher.voucher.FirstOrDefault().BusinessTAN, 580, 737, 0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, "e-mail Id: " +
                    voucher.voucher.FirstOrDefault().BranchEmail + ", Ph.: " +
                    voucher.voucher.FirstOrDefault().BranchOther1 + ", Mob.: " +
                    voucher.voucher.FirstOrDefault().BranchNum, 580, 720, 0);

                // The grey band spans the full printable width from x 15 to 580, between y 693 and
                // 715.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 693, 580, 693, 580, 715, 15, 715, 1);

                // The series, or an empty string when it is null, is centred at x 295 in the band.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 15, 1,
                    voucher.voucher.FirstOrDefault().VoucherSeries == null ? "" : voucher.voucher.FirstOrDefault().VoucherSeries.ToString(), 295, 698, 0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 2, CopyName
                 , 575, 700, 0);

                //Vertical Lines in Header
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 693, 15, 715);


                // Second Row 

                OblazoPdf.DrawRectangle(cb, "211,211,211", "255,255,255", 20, 670, 290, 670, 290, 688, 20, 688, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "Details of Receiver", 161, 673, 0);


                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Name :", 20, 660, 0);
                // The buyer name is wrapped inside a box from x 70 to 300, so long names break
                // onto further lines instead of running into the right panel.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().BillTo, FontFactory.GetFont("Helvetica", 11, Font.NORMAL))), 70, 636, 300, 672, 15, Element.ALIGN_TOP);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Address :", 20, 631, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().BAddress1 + " " + voucher.voucher.FirstOrDefault().BAddress2
                    + "," + voucher.voucher.FirstOrDefault().BCity
                    , FontFactory.GetFont("Helvetica", 11, Font.NORMAL))), 70, 616, 300, 646, 15, Element.ALIGN_TOP);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Mobile :", 20, 599, 0);
                // BMobile and BGSTIN print blank when null. The state line is concatenated
                // directly, so null state fields print as empty text around the brackets.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, voucher.voucher.FirstOrDefault().BMobile == null ? "" : voucher.voucher.FirstOrDefault().BMobile.ToString(), 70, 599, 0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "GSTIN :", 20, 582, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, voucher.voucher.FirstOrDefault().BGSTIN == null ? "" : voucher.voucher.FirstOrDefault().BGSTIN.ToString(), 70, 582, 0);


                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "State :", 20, 565, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, voucher.voucher.FirstOrDefault().BState + " (" + voucher.voucher.FirstOrDefault().BGSTCode + ")", 70, 565, 0);


                OblazoPdf.DrawRectangle(cb, "211,211,211", "255,255,255", 305, 670, 575, 670, 575, 688, 305, 688, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "Invoice Details", 441, 673, 0);

                // Reverse charge is always printed as No. No field is consulted.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Reverse Charges :", 315, 660, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "No", 415, 660, 0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Invoice No. :", 315, 646, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, v.FormatedNumber == null ? "" : v.FormatedNumber.ToString(), 415, 646, 0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, "Invoice Date :", 315, 628, 0);
                // The date prints as day, abbreviated month and four-digit year, for example
                // 05-Mar-2024. Month names follow the thread's current culture, because the hi-IN
                // culture created above is not passed here.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 415, 628, 0);


                OblazoPdf.DrawRectangle(cb, "211,211,211", "255,255,255", 305, 603, 575, 603, 575, 621, 305, 621, 0);


                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "Bank Details", 441, 608, 0);


                // Only the first bank set, Bank1, is printed, centred in the right panel under the
                // Bank Details band.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, voucher.voucher.FirstOrDefault().Bank1Name == null ? "" : voucher.voucher.FirstOrDefault().Bank1Name.ToString(), 441, 590, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "Branch : " + voucher.voucher.FirstOrDefault().Bank1Branch, 441, 578, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "IFSC : " + voucher.voucher.FirstOrDefault().Bank1IFSC, 441, 566, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 1, "Account No. : " + voucher.voucher.FirstOrDefault().Bank1AccountNumber, 441, 554, 0);


                // Column heading band. The x positions here line up with the right-aligned values
                // drawn per row at 380, 448, 505 and 575.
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

                // Item rows start at y 508 and move down the page. When a row could reach the
                // totals band above the tax block, which begins near y 230, a new page is started
                // and rows continue from y 508.
                int HEIGHT = 508;
                // SerialNo counts printed rows, so it stays 1, 2, 3 regardless of the Serial
                // values used for ordering.
                int SerialNo = 1;
                int FHEIGHT;
                // This equals the top edge of the totals band drawn later at FHEIGHT + 70, where
                // FHEIGHT = 230 + 15 per footer entry. With one AGST and one BGST entry the limit
                // is 330, the same as 230 + 30 + 70.
                int ITEMLIMIT = 300 + 15 * (voucher.AGST.Count() + voucher.BGST.Count());
                foreach (var p in voucher.voucher.OrderBy(o => o.Serial))
                {
                    // The row takes 16, 27, 28 or 39 points as below; its last line sits 13 points
                    // above where the next row starts.
                    int rowHeight = string.IsNullOrEmpty(p.Remark2) ? (p.ItemName.Length < 38 ? 16 : 27) + (string.IsNullOrWhiteSpace(p.Remark) ? 0 : 12) : p.Remark2.Length < 38 ? 16 : 27;
                    // Example with ITEMLIMIT 300: a 16-point row breaks the page when HEIGHT - 3 <
                    // 300, that is, once HEIGHT is 302 or lower. The new page gets no header or
                    // column headings, only the continuing rows.
                    if (HEIGHT - rowHeight + 13 < ITEMLIMIT)
                    {
                        doc.NewPage();
                        HEIGHT = 508;
                    }

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, SerialNo.ToString(), 20, HEIGHT, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, p.HSNCode == null ? "" : p.HSNCode.ToString(), 305, HEIGHT, 0);
                    // The numbers are rounded to 2 places away from zero and formatted with N2 in
                    // the current culture, so 1234.5 prints with group separators and two
                    // decimals.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round((p.Quantity), 2, MidpointRounding.AwayFromZero).ToString("N2"), 380, HEIGHT, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round((p.Rate), 2, MidpointRounding.AwayFromZero).ToString("N2"), 448, HEIGHT, 0);
                    // The Less column is the sum of the three rebate amounts for the row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round((p.Rebate1Amount + p.Rebate2Amount + p.Rebate3Amount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 505, HEIGHT, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(p.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, HEIGHT, 0);               
                                      
                    // A non-empty Remark2 replaces the item name and the remark. Only Remark2 is
                    // printed in the description column.
                    if (!String.IsNullOrEmpty(p.Remark2))
                    {
                        if (p.Remark2.Length < 38)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, p.Remark2, 54, HEIGHT, 0);
                            HEIGHT = HEIGHT - 16;
                        }
                        else
                        { 
                            // Text of 38 characters or more goes into a column box from x 54 to
                            // 270, centred on the row baseline, so it can wrap. The row then takes
                            // 27 points instead of 16.
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(p.Remark2, FontFactory.GetFont("Helvetica", 11, Font.NORMAL, BaseColor.Black))), 54, HEIGHT - 11, 270, HEIGHT + 11, 11, Element.ALIGN_LEFT);                            
                            HEIGHT = HEIGHT - 27;
                        }
                    }
                    else
                    {                       

                        if (p.ItemName.Length < 38)
                        {                            
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, p.ItemName, 54, HEIGHT, 0);
                            // The remark sits 13 points below the name in a smaller font. It is
                            // drawn even when blank, but the extra 12 points are added only when
                            // it holds non-whitespace text.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.Remark == null ? "" : p.Remark.ToString(), 54, HEIGHT - 13, 0);
                            if (!string.IsNullOrWhiteSpace(p.Remark))
                            {
                                HEIGHT = HEIGHT - 28;
                            }
                            else
                            {
                                HEIGHT = HEIGHT - 16;
                            }

                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(p.ItemName, FontFactory.GetFont("Helvetica", 11, Font.NORMAL, BaseColor.Black))), 54, HEIGHT - 11, 270, HEIGHT + 11, 11, Element.ALIGN_LEFT);
                            // For a wrapped name the remark drops to 24 points below the baseline,
                            // clearing the second wrapped line.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.Remark == null ? "" : p.Remark.ToString(), 54, HEIGHT - 24, 0);
                            if (!string.IsNullOrWhiteSpace(p.Remark))
                            {
                                HEIGHT = HEIGHT - 39;
                            }
                            else
                            {
                                HEIGHT = HEIGHT - 27;
                            }
                        }
                    }
                    SerialNo++;
                }


                // The relative path resolves against the process's current directory. Without the
                // file, only the Scan & Pay caption below is drawn.
                var showQR = System.IO.File.Exists("Icons/QRLorbenex.png") ? 1 : 0;
                if (showQR == 1)
                {
                    // The 65-point square sits at x 243 to 308, between the terms area and the tax
                    // block at x 375.
                    OblazoPdf.DrawImage(writer, "Icons/QRLorbenex.png", 243, 200, 65, 65);
                }
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 1, "Scan & Pay", 270, 191, 0);

                // taxes
                FHEIGHT = 230;

                // AGST entries are added first and BGST entries second, but the order drawn
                // depends only on Serial.
                List<VoucherPrintFooter> MPFooter = new List<VoucherPrintFooter>();
                MPFooter.AddRange(voucher.AGST);
                MPFooter.AddRange(voucher.BGST);

                // Entries are drawn from y 230 upward in descending Serial, so the lowest Serial
                // ends up highest on the page. After the loop FHEIGHT is the first free slot above
                // them, for example 260 with two entries.
                foreach (var f in (MPFooter.OrderByDescending(o => o.Serial)))
                {                   
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, f.Name, 375, FHEIGHT, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, f.Amount.ToString("0.00"), 575, FHEIGHT, 0);
                    FHEIGHT = FHEIGHT + 15;
                }
                // The totals band sits 50 to 70 points above FHEIGHT, which keeps it just below
                // the last item row given how ITEMLIMIT is derived.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, FHEIGHT + 50, 580, FHEIGHT + 50, 580, FHEIGHT + 70, 15, FHEIGHT + 70, 1);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, FHEIGHT + 50, 15, FHEIGHT + 70);



                // The band repeats the column totals: quantity under the Qty column and taxable
                // value under the Taxable Value column.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucher.voucher.Sum(o => o.Quantity), 2, MidpointRounding.AwayFromZero).ToString("N2"), 380, FHEIGHT + 54, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucher.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, FHEIGHT + 54, 0);

                // The summary reads upward from FHEIGHT: an SGST slot at FHEIGHT, the IGST or CGST
                // line at +15 and Taxable Amt at +30.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "Taxable Amt", 375, FHEIGHT + 30, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucher.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, FHEIGHT + 30, 0);


                decimal Tax = 0;
                // A buyer GST code different from the branch's is treated as inter-state and shows
                // one IGST line. Equal codes show CGST and SGST, with SGST taking the FHEIGHT slot
                // that stays empty in the IGST case.
                if (voucher.voucher.FirstOrDefault().BGSTCode != voucher.voucher.FirstOrDefault().BranchGSTCode)
                {
                    Tax = Math.Round(voucher.voucher.Sum(o => o.Rebate2Amount) +
                        voucher.voucher.Sum(o => o.Rebate1Amount) + voucher.voucher.Sum(o => o.Rebate3Amount)
                        + voucher.voucher.Sum(o => o.IAmt) + voucher.voucher.Sum(o => o.TAmt) + voucher.voucher.Sum(o => o.TaxableAmount) +
                         voucher.AGST.Sum(o => o.Amount) + voucher.BGST.Sum(o => o.Amount), 2);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "IGST", 375, FHEIGHT + 15, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucher.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, FHEIGHT + 15, 0);
                }
                else
                {
                    Tax = Math.Round(voucher.voucher.Sum(o => o.Rebate2Amount) +
                        voucher.voucher.Sum(o => o.SAmt) + voucher.voucher.Sum(o => o.CAmt) + voucher.voucher.Sum(o => o.TAmt) + voucher.voucher.Sum(o => o.TaxableAmount) +
                        voucher.voucher.Sum(o => o.Rebate1Amount) + voucher.voucher.Sum(o => o.Rebate3Amount) + voucher.AGST.Sum(o => o.Amount) + voucher.BGST.Sum(o => o.Amount), 2);


                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "CGST", 375, FHEIGHT + 15, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucher.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, FHEIGHT + 15, 0);


                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "SGST", 375, FHEIGHT, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, Math.Round(voucher.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, FHEIGHT, 0);
                }

                // The Grand Total box is fixed at y 200 to 215, just below the lowest footer slot
                // at 230, whatever the number of footer entries.
                OblazoPdf.DrawRectangle(cb, "211, 211, 211", "255,255,255", 365, 200, 580, 200, 580, 215, 365, 215, 1);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Grand Total", 375, 203, 0);
                // v.Amount is rounded to a whole number away from zero before printing, so 1234.50
                // shows as 1235 with .00 decimals.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, Math.Round(v.Amount, MidpointRounding.AwayFromZero).ToString("N2"), 575, 203, 0);


                //terms
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 165, 580, 165, 580, 188, 15, 188, 1);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 165, 15, 188);
                // The same rounded value is converted to words, so the words always agree with the
                // printed grand total.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 0, "Invoice Value In Words:- Rs. " + ConvertAmount(Math.Round(v.Amount, MidpointRounding.AwayFromZero)), 20, 172, 0);



                // The signature area is right-aligned at x 580. The 59 points between the two
                // lines leave room for a signature.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "For " + voucher.voucher.FirstOrDefault().BusinessName, 580, 144, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "Authorised Signatory", 580, 85, 0);


                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Terms and Condition", 28, 144, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods/Service once sold can not be taken back or exchange.", 28, 128, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 112, 0);
                // The jurisdiction city is taken from the branch on the first line row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. All disputes subject to " + voucher.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 96, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Interest will be charged @18% p.a. if payment is not made at the time of Due Date.", 28, 80, 0);

                // doc.Close() writes the rest of the PDF into ms. This setting keeps Close from
                // also closing ms, and ToArray must come after Close to get a complete file.
                writer.CloseStream = false;
                doc.Close();
                Byte[] bytes = ms.ToArray();
                return bytes;
            }
        }
    }
}
