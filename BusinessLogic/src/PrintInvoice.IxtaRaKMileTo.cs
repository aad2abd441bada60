/*
 * Builds invoice PDFs as byte arrays in two layouts for the voucher with the given id, drawing
 * every element at fixed coordinates on iTextSharp's direct content. Each method opens a SQL
 * connection from the request, reads the voucher row and the PrintFormat from GetVoucher, then
 * draws the header, item rows in Serial order and totals. It then closes the document and returns
 * the memory stream's bytes. IxtaRaK lays out a bordered A5 page and repeats its header on
 * continuation pages, while MileTo fills a narrow 230 by 1000 point strip. Only IxtaRaK prints
 * CopyName.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Renders the A5 layout. CopyName is printed under the dates, so callers can produce
        /// labelled copies of the same voucher by calling this once per copy.
        /// </summary>
        public static byte[] IxtaRaK(string id, HttpRequestMessage Request, string CopyName)
        {
            // Dapper opens the connection itself for the query and GetVoucher, so no explicit Open
            // is needed before disposal at the end of the using block.
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Voucher oData = conn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                PrintFormat PrnData = GetVoucher(id, conn);
                System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("hi-IN");
                Document doc;

                // A5 is 420 by 595 points, and iTextSharp places the origin at the bottom left.
                // All drawing is absolute, so the 15 point margins do not move content; the frame
                // drawn later spans x 15 to 405 and y 25 to 585.
                doc = new Document(PageSize.A5, 15.0f, 15.0f, 15.0f, 15.0f);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                // Everything below writes to this content byte, which always targets the current
                // page, so after doc.NewPage the same cb draws on the new page.
                PdfContentByte cb = writer.DirectContent;
                // The header and item table, drawn on the first page here and again on each continuation page.
                void DrawPageHeader()
                {
                    // The right column stacks the formatted number, the voucher date twice and
                    // CopyName at 12 point steps, from y 570 down to 534.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, PrnData.voucher.FirstOrDefault().VoucherSeries ?? "", 210, 565, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, oData.FormatedNumber ?? "", 400, 570, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Utility.ToDate(oData.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 400, 558, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Utility.ToDate(oData.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 400, 546, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, CopyName, 404, 534, 0);


                    // Shaded band from y 505 to 522 across the full frame width, holding the party
                    // heading.
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 505, 405, 505, 405, 522, 15, 522, 0.5f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Details of Party", 210, 510, 0);


                    // Billing address parts are joined with single spaces. An empty part still
                    // leaves its separating space.
                    String Address = PrnData.voucher.FirstOrDefault().BAddress1 + " " + PrnData.voucher.FirstOrDefault().BAddress2 + " " + PrnData.voucher.FirstOrDefault().BCity;

                    String sAddress = PrnData.voucher.FirstOrDefault().SAddress1 + " " + PrnData.voucher.FirstOrDefault().SAddress2 + " " + PrnData.voucher.FirstOrDefault().SCity;
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mob No.", 17, 450, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "G.P.:", 400, 490, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, PrnData.voucher.FirstOrDefault().BillTo ?? "", 17, 490, 0);

                    Chunk cDeAddress = new Chunk(Address.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 8, Font.NORMAL, BaseColor.Black));
                    // The upper-cased address wraps inside x 17 to 400, y 458 to 488 at a leading
                    // of 9, which leaves room for about three lines between the bill-to name and
                    // the mobile line.
                    OblazoPdf.DrawColumnText(cb, new Phrase(cDeAddress), 17, 458, 400, 488, 9, Element.ALIGN_TOP);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, PrnData.voucher.FirstOrDefault().BMobile ?? "", 55, 450, 0);

                    // Shaded Amount column from x 345 to 405, running from the header row down to
                    // the totals band.
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 345, 116, 405, 116, 405, 430, 345, 430, 0.5f);
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 445, 405, 445, 405, 430, 15, 430, 0.5f);

                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 96, 405, 96, 405, 116, 15, 116, 0.5f);


                    // Column dividers run from the header row's top at 445 to the totals band's
                    // bottom at 96. The line at 250 continues to 62, so it also splits the Total
                    // Amount area from the amount-in-words box.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 445, 40, 96);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 205, 445, 205, 96);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 345, 445, 345, 96);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 445, 300, 96);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 250, 445, 250, 62);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, "S.No.", 20, 435, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, "Description", 50, 435, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, "Qty", 220, 435, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Rate", 285, 435, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Dis", 325, 435, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Amount", 385, 435, 0);
                }
                DrawPageHeader();



                int YAxisDetails = 420;
                // Srno is never reset, so serial numbers continue across pages.
                int Srno = 1;

                // Rows are drawn in Serial order, starting at y 420 and moving down 10 points
                // each. The total band occupies 96 to 116, so 31 rows fit above it, the last at
                // 120. A 32nd row starts a new page, on which the header and item table are drawn
                // again; the totals and footer follow on the last page.
                foreach (var item in PrnData.voucher.OrderBy(o => o.Serial))
                {
                    if (YAxisDetails < 120)
                    {
                        // The frame is drawn before NewPage because only the page being finished
                        // can receive it; the last page gets its frame after the footer.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 585, 405, 585);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 585);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 585);
                        doc.NewPage();
                        DrawPageHeader();
                        YAxisDetails = 420;
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Srno.ToString(), 25, YAxisDetails, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, item.ItemName ?? "", 50, YAxisDetails, 0);
                    // Quantity, rate, Rebate1 and TaxableAmount are rounded to 2 places before
                    // formatting. The Amount column shows TaxableAmount, not Amount.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.IndianCurrency(Extensions.Round(item.Quantity,2)), 235, YAxisDetails, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.IndianCurrency(Extensions.Round(item.Rate, 2)), 295, YAxisDetails, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.IndianCurrency(Extensions.Round(item.Rebate1, 2)), 335, YAxisDetails, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.IndianCurrency(Extensions.Round(item.TaxableAmount, 2)), 400, YAxisDetails, 0);

                    YAxisDetails = YAxisDetails - 10;
                    Srno++;
                }

                // These totals, on the last page, add up every voucher row.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, Extensions.IndianCurrency(Extensions.Round(PrnData.voucher.Sum(o => o.Quantity),2)), 220, 102, 0);

                // The summed Amount is printed at x 275, inside the Rate column between the 250
                // and 300 dividers. The TaxableAmount sum sits under the Amount column.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, Extensions.IndianCurrency(Extensions.Round(PrnData.voucher.Sum(o => o.Amount), 2)), 275, 102, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, Extensions.IndianCurrency(Extensions.Round(PrnData.voucher.Sum(o => o.TaxableAmount), 2)), 400, 102, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Total Amount", 272, 82, 0);
                // Total Amount comes from the voucher row's own Amount, not from the line sums, so
                // it can differ from the TaxableAmount total above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, Extensions.IndianCurrency(Extensions.Round(oData.Amount, 2)), 403, 82, 0);



                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Total Invoice Amount", 18, 85, 0);

                Chunk amountInWords = new Chunk("In Words:-Rs. " + ConvertAmount(Extensions.Round(oData.Amount, 2)), FontFactory.GetFont(FontFactory.HELVETICA, 8, Font.NORMAL, BaseColor.Black));

                // The words box spans x 17 to 230 and y 62 to 82, left of the divider at 250.
                OblazoPdf.DrawColumnText(cb, new Phrase(amountInWords), 17, 62, 230, 82, 9, Element.ALIGN_TOP);

                // This line closes the bottom of the total area at 62; the terms and signature sit
                // below it.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 62, 405, 62);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Authorised Signatory", 403, 28, 0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, "Terms and Conditions", 18, 52, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "1. Interest will be charged @18% p.a. if payment is not made within 4 Days", 18, 40, 0);
                
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "2. E&OE.", 18, 28, 0);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 585, 405, 585);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 585);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 585);

                // Keeps memoryStream open through doc.Close. Close must run before ToArray so the
                // PDF's closing structures are written into the stream.
                writer.CloseStream = false;
                doc.Close();

                byte[] result = memoryStream.ToArray();
                return result;
            }
        }

        /// <summary>
        /// Renders the narrow strip layout. Its header is drawn once, on the first page only;
        /// continuation pages carry only rows and totals.
        /// </summary>
        public static byte[] MileTo(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Voucher oData = conn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                PrintFormat PrnData = GetVoucher(id, conn);
                System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("hi-IN");
                Document doc;

                // A page 230 points wide and 1000 high with zero margins. Content uses x 0 to 220,
                // and right-aligned values end at 220.
                doc = new Document(new Rectangle(230, 1000), 0f, 0f, 0f, 0f);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                PdfContentByte cb = writer.DirectContent;

                // The relative path resolves against the process's current directory. If the file
                // is absent, the header is drawn without the image.
                if (System.IO.File.Exists("Icons\\raldafen.png"))
                {
                    OblazoPdf.DrawImage(writer, "Icons\\raldafen.png", 70, 970, 90, 25);
                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Invoice", 110, 960, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15, 1, PrnData.voucher.FirstOrDefault().BusinessName ?? "", 110, 945, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, PrnData.voucher.FirstOrDefault().BranchAdd1 + " " + PrnData.voucher.FirstOrDefault().BranchAdd2, 110, 935, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN :", 60, 925, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, PrnData.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 925, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 0, 920, 220, 920);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 0, 910, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, oData.FormatedNumber ?? "", 0, 900, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Invoice Date", 220, 910, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Utility.ToDate(oData.VoucherDate).ToString("dd-MMM-yyyy"), 220, 900, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 0, 895, 220, 895);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Bill To", 0, 885, 0);
                Chunk cDeAddress = new Chunk(PrnData.voucher.FirstOrDefault().BillTo ?? "", FontFactory.GetFont(FontFactory.HELVETICA, 9, Font.NORMAL, BaseColor.Black));
                // Bill To text wraps in x 30 to 220 between y 875 and 895 at a leading of 10,
                // beside the label at x 0.
                OblazoPdf.DrawColumnText(cb, new Phrase(cDeAddress), 30, 875, 220, 895, 10, Element.ALIGN_LEFT);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 0, 865, 220, 865);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "S.No.", 0, 855, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Item Name", 30, 855, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Qty.", 150, 855, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Rate", 190, 855, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Amt.", 220, 855, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 0, 850, 220, 850);

                int YAxisDetails = 840;
                int Srno = 1;
                // TotRow is the total row count. Compared with Srno, the 1-based index of the row
                // just drawn, it gives the number of rows still to draw.
                int TotRow = PrnData.voucher.Count();
                foreach (var item in PrnData.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, Srno.ToString(), 15, YAxisDetails, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, item.ItemName, 20, YAxisDetails, 0);
                    // Row numbers use N2 under the thread's current culture, whereas the footer
                    // amounts below use the hi-IN currency format.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, item.Quantity.ToString("N2"), 150, YAxisDetails, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, item.Rate.ToString("N2"), 185, YAxisDetails, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, item.Amount.ToString("N2"), 220, YAxisDetails, 0);

                    YAxisDetails = YAxisDetails - 13;
                    // Rows start at 840 and step down 13. After row n, YAxisDetails is 840 minus
                    // 13n, so it first drops below 112 after row 57, at 99.
                    if (YAxisDetails < 112)
                    {
                        // With rows still pending, drawing continues below 112 until YAxisDetails
                        // falls under 5. After row 65 it is -5, so row 66 starts a new page at
                        // 980; rows 58 to 65 sit between 99 and 8.
                        if (TotRow - Srno > 0)
                        {
                            if (YAxisDetails < 5)
                            {
                                // The new page has no table header; rows simply continue from y
                                // 980.
                                doc.NewPage();
                                YAxisDetails = 980;
                            }
                        }
                        else
                        {
                            // The last row has gone below 112, which leaves too little room for
                            // totals. The totals therefore move to the top of a new page.
                            doc.NewPage();
                            YAxisDetails = 980;
                        }
                    }
                    Srno++;
                }
                if (YAxisDetails < 20)
                {
                    doc.NewPage();
                    YAxisDetails = 980;
                }

                // Totals are positioned relative to the running YAxisDetails, so they follow
                // directly after the last row wherever it fell.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 0, YAxisDetails, 220, YAxisDetails);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "TOTAL", 20, YAxisDetails - 10, 0);
                // The quantity total is right-aligned at x 160, while row quantities end at 150.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, PrnData.voucher.Sum(o => o.Quantity).ToString("N2"), 160, YAxisDetails - 10, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, PrnData.voucher.Sum(o => o.Amount).ToString("N2"), 220, YAxisDetails - 10, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 0, YAxisDetails - 15, 220, YAxisDetails - 15);
                // Moves the cursor to the rule under the totals; every footer line is placed 10
                // points below the cursor at that moment.
                YAxisDetails = YAxisDetails - 15;
                // BGST entries are printed before AGST entries, in list order.
                List<VoucherPrintFooter> AllAmount = new List<VoucherPrintFooter>();
                AllAmount.AddRange(PrnData.BGST);
                AllAmount.AddRange(PrnData.AGST);
                // Both branches draw the same invoice amount, rule, signatory and bottom line.
                // Only the non-empty branch first prints one line per footer entry, moving the
                // cursor down 10 each time.
                if (AllAmount.Count() > 0)
                {
                    foreach (var item in AllAmount)
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, item.Name, 0, YAxisDetails - 10, 0);
                        // With hi-IN, {0:C} gives the rupee symbol and Indian grouping, so
                        // 123456.5 becomes 1,23,456.50 with the symbol.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, string.Format(cultureInfo, "{0:C}", item.Amount), 220, YAxisDetails - 10, 0);
                        YAxisDetails = YAxisDetails - 10;
                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Inv. Amount", 0, YAxisDetails - 10, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, string.Format(cultureInfo, "{0:C}", oData.Amount), 220, YAxisDetails - 10, 0);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 0, YAxisDetails - 15, 220, YAxisDetails - 15);
                    // The signatory text sits 85 points below the cursor, leaving space above it
                    // for a signature.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Authorised Signatory", 220, YAxisDetails - 85, 0);

                    // This line, 160 points below the cursor, is the lowest mark drawn. It uses
                    // colour 255,255,255 rather than the black of the other rules.
                    OblazoPdf.DrawLine(cb, "255,255,255", 0.5f, 0, YAxisDetails - 160, 220, YAxisDetails - 160);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Inv. Amount", 0, YAxisDetails - 10, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, string.Format(cultureInfo, "{0:C}", oData.Amount), 220, YAxisDetails - 10, 0);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 0, YAxisDetails - 15, 220, YAxisDetails - 15);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Authorised Signatory", 220, YAxisDetails - 85, 0);

                    OblazoPdf.DrawLine(cb, "255,255,255", 0.5f, 0, YAxisDetails - 160, 220, YAxisDetails - 160);
                }


                // As in IxtaRaK, the stream stays open after Close so the finished PDF bytes can
                // be copied out.
                writer.CloseStream = false;
                doc.Close();

                byte[] result = memoryStream.ToArray();
                return result;
            }
        }
    }
}
