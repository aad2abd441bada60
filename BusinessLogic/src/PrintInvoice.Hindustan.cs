/*
 * Builds a one-page A4 PDF invoice for one voucher id and returns it as a byte array. It reads the
 * voucher row with Dapper and the printable detail through GetVoucher on the same open connection.
 * It then draws everything at fixed coordinates on the writer's direct content: the ruled frame,
 * header, party blocks, item table, totals, HSN summary, tax footer entries and closing text. Most
 * header and party values are read from the first row of printFormat.voucher. The PDF is finished
 * by closing the document before its bytes are copied out of the memory stream.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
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
        /// Request is used only to pick the connection string, and CopyName is printed in the
        /// top-right corner. The returned bytes are a complete PDF document.
        /// </summary>
        public static byte[] Hindustan(string id, HttpRequestMessage Request,string CopyName)
        {
            // The connection stays open for both queries and is disposed only after the PDF bytes
            // are taken, so every database read happens inside this block.
            using (var db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // This row supplies the invoice number, date, transport numbers, Other3 and Other4
                // and the final Amount. The item-level and party data come from GetVoucher
                // instead.
                Voucher voucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // printFormat carries four sequences used below: voucher (one row per item, also
                // holding header and party fields), hsnSummary, BGST and AGST.
                PrintFormat printFormat = GetVoucher(id, db);
                // This culture is used only for the {0:C} formatting in the HSN summary, so those
                // cells follow its currency symbol and grouping rules. The N2 and N3 amounts
                // elsewhere use the thread's current culture.
                CultureInfo MyCultureInfo = new CultureInfo("hi-IN");


                // A4 is 595 by 842 points. The margins affect only flowing content, and nothing
                // here flows: every element is placed by absolute coordinates, with the origin at
                // the bottom-left and y increasing upward.
                iTextSharp.text.Document document = new Document(PageSize.A4, 15, 15, 15, 15);
                MemoryStream stream = new MemoryStream();
                // The writer must be attached to the document before Open. Drawing on
                // DirectContent is possible only after the document is open.
                PdfWriter writer = PdfWriter.GetInstance(document, stream);
                document.Open();
                PdfContentByte cb = writer.DirectContent;
                // These four lines are the outer frame, from (20,25) to (585,815). The calls after
                // them split it into horizontal bands.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 585f, 815f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 20f, 25f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 815f, 585f, 25f);
                // Horizontal dividers run from top to bottom. 740 closes the header, and 657
                // closes the transport and bank band. 560 and 540 enclose the item column
                // headings, and 225 ends the item rows. The short 210 rule sits under the totals
                // row on the right only. 135 ends the tax and HSN area, and 90 starts the
                // declaration and terms area.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 740f, 585f, 740f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 657f, 585f, 657f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 560f, 585f, 560f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 540f, 585f, 540f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 225f, 585f, 225f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 210f, 585f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 135f, 585f, 135f);
                // Vertical dividers: 55 separates S.No. from Description. 190 and 400 split the
                // 740–657 band into invoice, transport and bank columns. 304 divides Bill To from
                // Ship To and continues down to 135. 370, 420, 470 and 520 separate the numeric
                // columns. The last three stop at 210, so the tax lines below that point have one
                // wide column.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 560f, 55f, 225f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 190f, 740f, 190f, 657f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400f, 740f, 400f, 657f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 240f, 560f, 240f, 225f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 657f, 304f, 135f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 560f, 370f, 135f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 420f, 560f, 420f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 470f, 560f, 470f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 520f, 560f, 520f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 90f, 585f, 90f);

                // The integer after the font size is used as the alignment: 0 for left, 1 for
                // centre on x, 2 for right ending at x.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 1, printFormat.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305f, 790f, 0f);
                // This is right-aligned to end at x 582, just inside the frame's right edge at
                // 585.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, CopyName, 582f, 805f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : " + printFormat.voucher.FirstOrDefault().BranchGSTIN, 23f, 805f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18f, 1, printFormat.voucher.FirstOrDefault().BusinessName ?? "", 305f, 770f, 0f);
                // String concatenation turns null parts into empty text, so the comma, space and
                // hyphen separators are printed even when a part is missing.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 1, printFormat.voucher.FirstOrDefault().BranchAdd1 + ", " + printFormat.voucher.FirstOrDefault().BranchAdd2 + " " + printFormat.voucher.FirstOrDefault().BranchCity + "-" + printFormat.voucher.FirstOrDefault().BranchPincode, 305f, 757f, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 1, "Tel. : " + printFormat.voucher.FirstOrDefault().BranchNum, 305f, 745f, 0f);

                // Labels sit at x 23 and values at x 105, prefixed with ": ". The rows are 15
                // points apart, from 725 down to 680, inside the 740–657 band. Trailing spaces in
                // left-aligned labels do not move anything.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice No.         ", 23f, 725f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + voucher.FormatedNumber, 105f, 725f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Date of Invoice   ", 23f, 710f, 0f);
                // The month abbreviation in "dd-MMM-yyyy" comes from the current culture, not from
                // hi-IN.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105f, 710f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Reverse Charge   ", 23f, 695f, 0f);
                // Reverse charge is fixed text here and is not read from the voucher.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": No", 105f, 695f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GR/RR No.          ", 23f, 680f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + voucher.TransportDocNumber, 105f, 680f, 0f);

                // This is the middle column: labels at x 193 and values at x 265, on the same
                // baselines as the first column. Other3 is shown as Station and Other4 as the
                // e-way bill number.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Transport        ", 193f, 725f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + printFormat.voucher.FirstOrDefault().TransporterName, 265f, 725f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Vehicle No       ", 193f, 710f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + voucher.TransportVehicleNumber, 265f, 710f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Station           ", 193f, 695f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + voucher.Other3, 265f, 695f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No.   ", 193f, 680f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + voucher.Other4, 265f, 680f, 0f);

                // The bank column starts at x 403, just right of the 400 divider. Labels and
                // values alternate every 10 points, from 730 down to 660, using only the Bank1
                // fields.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Name :", 403f, 730f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().Bank1Name ?? "", 403f, 720f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Account Number :", 403f, 710f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 403f, 700f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Branch :", 403f, 690f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().Bank1Branch ?? "", 403f, 680f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank IFSC :", 403f, 670f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().Bank1IFSC ?? "", 403f, 660f, 0f);

                // The Bill To labels start at x 23 and the Ship To labels at x 308, just right of
                // the 304 divider. The Mobile, GSTIN and State rows at 585, 575 and 565 sit just
                // above the 560 rule.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bill To :", 23f, 645f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23f, 585f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23f, 575f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 23f, 565f, 0f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Ship To : ", 308f, 645f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308f, 585f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308f, 575f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 308f, 565f, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().BillTo ?? "", 23f, 635f, 0f);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(printFormat.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 23f, 615f, 304f, 635f, 10f, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 605f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().BCity + " - " + printFormat.voucher.FirstOrDefault().BPincode, 23f, 595f, 0f);
                // Values for the labelled rows start at x 75, which clears the "Mobile No : "
                // label that begins at 23.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().BMobile ?? "", 75f, 585f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 575f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, (printFormat.voucher.FirstOrDefault().BState ?? "") + " (" + printFormat.voucher.FirstOrDefault().BGSTCode + ")", 75f, 565f, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().ShipTo ?? "", 308f, 635f, 0f);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(printFormat.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 308f, 615f, 575f, 635f, 10f, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 605f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().SCity + " - " + printFormat.voucher.FirstOrDefault().SPincode, 308f, 595f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().SMobile ?? "", 360f, 585f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().SGSTIN ?? "", 360f, 575f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().SState + " (" + printFormat.voucher.FirstOrDefault().SGSTCode + ")", 360f, 565f, 0f);

                // Headings sit at y 545, between the 560 and 540 rules. Centred headings use the
                // midpoint of their column: S.No. at 40 between 20 and 55, Rate at 445 between 420
                // and 470, Dis.% at 495 between 470 and 520.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "S.No.", 40f, 545f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Description", 60f, 545f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "HSN Code ", 248f, 545f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "UOM", 320f, 545f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Qty", 385f, 545f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "Rate", 445f, 545f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "Dis.%", 495f, 545f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "Amount", 553f, 545f, 0f);

                // The first item row is 15 points below the 540 rule, and serial numbers start at
                // 1.
                int rowY = 525;
                int Sno = 1;
                // Each item's fixed columns are drawn at the current rowY. How far rowY then drops
                // depends only on the length of the description.
                foreach (VoucherPrint d in printFormat.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, Sno.ToString(), 40f, rowY, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, d.HSNCode ?? "", 272f, rowY, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, d.Variant ?? "", 340f, rowY, 0f);
                    // Numbers are right-aligned to end just left of the next divider: quantity at
                    // 415 (rule 420), rate at 464 (470), discount at 515 (520) and amount at 580
                    // (frame 585). AwayFromZero makes a value such as 2.0005 round to 2.001, not
                    // to 2.000.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Math.Round(d.Quantity, 3, MidpointRounding.AwayFromZero).ToString("N3"), 415f, rowY, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Math.Round(d.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 464f, rowY, 0f);
                    // Rebate1 is the value shown under the Dis.% heading.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Math.Round(d.Rebate1, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515f, rowY, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Math.Round(d.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, rowY, 0f);
                    // The height of the description picks the step. Up to 30 characters uses one
                    // text line and a 10-point step. 31 to 70 uses a two-line box from rowY-10 to
                    // rowY+10 and a 20-point step. Longer text uses a three-line box from rowY-20
                    // to rowY+10 and a 30-point step. Every box spans x 58 to 240.
                    if (d.ItemName.Length <= 30)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, d.ItemName, 58f, rowY, 0f);
                        rowY = rowY - 10;
                    }
                    else
                    {
                        if (d.ItemName.Length <= 70)
                        {
                            // For example, a 50-character name at rowY 525 gets the box 515–535,
                            // and the next item starts at 505.
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(d.ItemName, FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 58f, rowY - 10, 240f, rowY + 10, 10f, Element.ALIGN_TOP);
                            rowY = rowY - 20;
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(d.ItemName, FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 58f, rowY - 20, 240f, rowY + 10, 10f, Element.ALIGN_TOP);
                            rowY = rowY - 30;
                        }
                    }
                    Sno = Sno + 1;
                }
                // The totals row sits at y 215, between the 225 and 210 rules. It sums the
                // unrounded line values and rounds once, so it can differ from the sum of the
                // rounded figures shown per row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(printFormat.voucher.Sum(o => o.Quantity), 3, MidpointRounding.AwayFromZero).ToString("N3"), 416f, 215f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(printFormat.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 215f, 0f);

                // The first BGST or AGST entry takes the free line at y 200; Taxable Amount and the
                // lines under it move down 10 for each entry after it.
                var Dy = -10 * Math.Max(0, printFormat.BGST.Count() + printFormat.AGST.Count() - 1);
                // Example: one BGST entry and one AGST entry give Dy = -10 × (2 - 1) = -10, so
                // Taxable Amount drops from 190 to 180. With no entries, Max keeps Dy at 0 instead
                // of +10.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Taxable Amount", 375f, 190f + Dy, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(printFormat.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 190f + Dy, 0f);

                // RoundOff collects the unrounded grand total. It is used only to work out the
                // Round Off line, not the Total Amount shown.
                decimal RoundOff=0;
                // Different GST codes for the bill-to party and the branch lead to the IGST
                // branch, which draws one tax line. Equal codes lead to the CGST and SGST branch,
                // which draws two. Both grand totals include both rebate amounts, TCS and the
                // taxable amount.
                if (printFormat.voucher.FirstOrDefault().BGSTCode != printFormat.voucher.FirstOrDefault().BranchGSTCode)
                {
                    RoundOff = printFormat.voucher.Sum(o => o.Rebate2Amount) + printFormat.voucher.Sum(o => o.Rebate1Amount) + printFormat.voucher.Sum(o => o.IAmt) + printFormat.voucher.Sum(o => o.TAmt) + printFormat.voucher.Sum(o => o.TaxableAmount);
                    // In this branch the 170 + Dy slot, used by SGST in the other branch, stays
                    // empty.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "IGST", 375f, 180f + Dy, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(printFormat.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 180f + Dy, 0f);
                }
                else
                {
                    RoundOff = printFormat.voucher.Sum(o => o.Rebate2Amount) + printFormat.voucher.Sum(o => o.SAmt) + printFormat.voucher.Sum(o => o.CAmt) + printFormat.voucher.Sum(o => o.TAmt) + printFormat.voucher.Sum(o => o.TaxableAmount) + printFormat.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "CGST", 375f, 180f + Dy, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(printFormat.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 180f + Dy, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "SGST", 375f, 170f + Dy, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(printFormat.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 170f + Dy, 0f);
                }
                // TCS is drawn in both branches, from the summed TAmt.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "TCS", 375f, 160f + Dy, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(printFormat.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 160f + Dy, 0f);

                // This is the gap between the whole-rupee rounding and the two-decimal rounding.
                // For example, 1234.56 gives 1235 - 1234.56 = 0.44, and 1234.40 gives 1234 -
                // 1234.40 = -0.40. An exact .50 rounds away from zero, giving +0.50.
                decimal RoundValue = Math.Round(RoundOff, MidpointRounding.AwayFromZero) - Math.Round(RoundOff, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Round Off", 375f, 150f + Dy, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(RoundValue, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 150f + Dy, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Total Amount", 375f, 140f + Dy, 0f);
                // This figure comes from the voucher row, not from RoundOff plus RoundValue.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 140f + Dy, 0f);
                // The HSN summary heading is one string spaced to line up with the rules drawn
                // next. It shares the y 215 baseline with the item totals row.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "HSN Code   GST%     Taxable Amt.        CGST             SGST             IGST", 25f, 215f, 0f);

                // The vertical rules at 80, 115, 190 and 240 form the HSN summary columns, with
                // 304 and 370 from the frame. The cells below end just left of them: GST% at 110,
                // taxable at 180, CGST at 235, SGST at 295 and IGST at 355.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 80f, 225f, 80f, 135f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 115f, 225f, 115f, 135f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 190f, 225f, 190f, 135f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 240f, 225f, 240f, 135f);
                // Horizontal rules are placed every 15 points from 211 to 150, which matches the
                // `hsnRowY` step. This leaves room for four summary rows, at y 200, 185, 170 and 155.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 211f, 370f, 211f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 195f, 370f, 195f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 180f, 370f, 180f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 165f, 370f, 165f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 150f, 370f, 150f);

                // The first HSN row is at y 200, and each following row is 15 points lower.
                int hsnRowY = 200;
                foreach (VoucherPrintHSNSummary d in printFormat.hsnSummary)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, d.HSNCode, 23f, hsnRowY, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(MyCultureInfo, "{0:C}", d.GSTPer), 110f, hsnRowY, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(MyCultureInfo, "{0:C}", d.TaxableAmount), 180f, hsnRowY, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(MyCultureInfo, "{0:C}", d.CGST), 235f, hsnRowY, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(MyCultureInfo, "{0:C}", d.SGST), 295f, hsnRowY, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(MyCultureInfo, "{0:C}", d.IGST), 355f, hsnRowY, 0f);
                    hsnRowY = hsnRowY - 15;
                }

                // BGST entries are placed before AGST entries, and this order fixes their vertical
                // order on the page.
                List<VoucherPrintFooter> vpfs = new List<VoucherPrintFooter>();
                vpfs.AddRange(printFormat.BGST);
                vpfs.AddRange(printFormat.AGST);
                // `footerY` starts at y 200 and moves down one 10-point line for each entry.
                var footerY = 200;
                // Example: two entries are drawn at 200 and 190. The matching Dy of -10 puts
                // Taxable Amount at 180, directly under the last entry.
                foreach (VoucherPrintFooter d in vpfs)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, d.Name, 375f, footerY, 0f);
                    // N2 only formats the amount for display. Unlike the other amounts, it is not
                    // passed through Math.Round first.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, d.Amount.ToString("N2"), 580f, footerY, 0f);
                    footerY = footerY - 10;
                }

                // The words come from the voucher's Amount, which is the same source as the Total
                // Amount figure. They sit between the 135 and 90 rules.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Amount In Words : ", 30f, 115f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Rs. " + ConvertAmount(voucher.Amount), 30f, 105f, 0f);

                // This line at y 15 lies below the frame's bottom edge at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Oblazo Software", 25f, 15f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "Authorised Signatory", 580f, 35f, 0f);

                // The declaration, "For" business name and signatory are right-aligned to 580, and
                // the terms are on the left. All of them sit below the 90 rule.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, "Certified that the particulars given above are true and correct", 580f, 80f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "For " + printFormat.voucher.FirstOrDefault().BusinessName, 580f, 70f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "Authorised Signatory", 580f, 35f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Terms and Condition:", 35f, 80f, 0f);
                // The jurisdiction city is taken from the branch, not from either party.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "1. All disputes subject to " + printFormat.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28f, 65f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "2. No Guarantee No Claim.", 28f, 55f, 0f);

                // This leaves the MemoryStream open when Close shuts the writer. Close must run
                // before ToArray because it finishes writing the PDF into the stream.
                writer.CloseStream = false;
                document.Close();
                byte[] upload = stream.ToArray();
                return upload;
            }
        }
    }
}
