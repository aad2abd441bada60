/*
 * Builds an A5 weighing slip for one voucher and returns the finished PDF as bytes. The voucher is
 * loaded through GetVoucher on a connection opened from the request, and header fields come from
 * its first line. Every mark is drawn with OblazoPdf at fixed coordinates on the writer's direct
 * content, so nothing passes through iText's document layout. Lines print sorted by Serial, the
 * totals sum every line, and the totals band and footer are drawn once, after the last row.
 */
using BusinessLogic.Models;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Weighing slip (kanta parchi) for a voucher on an A5 page: slip number, date, vehicle and
        /// party, then one row per line with its quantity and weight, and the total weight. The
        /// copy name is printed at the top right.
        /// </summary>
        public static byte[] KantaParchi(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                PrintFormat Invoice = GetVoucher(id, cn);
                VoucherPrint first = Invoice.voucher.FirstOrDefault();
                // A5 is 420 by 595 points. The 15-point margins leave x 15 to 405, which is where
                // every rule runs, and 210 is the page centre used for the centred heading lines.
                Document document = new Document(PageSize.A5, 15f, 15f, 15f, 15f);
                MemoryStream output = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(document, output);
                document.Open();
                PdfContentByte cb = writer.DirectContent;
                // Right-aligned at 405, so the copy name ends on the right margin, 20 points below
                // the top edge at 595.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, CopyName ?? "", 405, 575);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, first.BusinessName ?? "", 210, 560);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, (first.BranchAdd1 + " " + first.BranchAdd2 + " " + first.BranchCity).Trim(), 210, 546);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, string.IsNullOrEmpty(first.BranchGSTIN) ? "" : "GSTIN : " + first.BranchGSTIN, 210, 534);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 526, 405, 526);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "KANTA PARCHI", 210, 512);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 505, 405, 505);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Slip No.", 20, 490);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, first.FormatedNumber ?? "", 90, 490);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Date", 250, 490);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, first.VoucherDateV, 310, 490);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Vehicle No.", 20, 475);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, first.VehicleNumber ?? "", 90, 475);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Transporter", 250, 475);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, first.TName ?? "", 310, 475);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Party", 20, 460);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, first.BillTo ?? "", 90, 460);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 450, 405, 450);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "S.No.", 20, 438);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Item", 55, 438);
                // Headings and figures share the right-aligned x of 310 and 400, so each column
                // lines up on its last digit.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Quantity", 310, 438);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Weight", 400, 438);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 432, 405, 432);
                // Rows drop 14 points each from y 418; a slip carries a few lines, so rows past
                // the totals band at 110 go on a new page.
                float y = 418;
                int Sno = 1;
                // Sno counts in print order from 1, so gaps in Serial do not show in the
                // numbering.
                foreach (VoucherPrint line in Invoice.voucher.OrderBy(o => o.Serial))
                {
                    // With a 14-point step, rows sit at 418, 404 and so on down to 110, so 23 rows
                    // fit on the first page. The 24th would fall at 96, so it starts a new page at
                    // 560, and that page gets rows only, with no header repeated.
                    if (y < 110)
                    {
                        document.NewPage();
                        y = 560;
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Sno.ToString(), 20, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, line.ItemName ?? "", 55, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, line.Quantity.ToString("0.00") + " " + (line.UOM ?? ""), 310, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, line.Weight.ToString("0.000"), 400, y);
                    y -= 14;
                    ++Sno;
                }
                // Drawn after the loop, so after a page break the totals land on the last page,
                // below that page's rows.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 100, 405, 100);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total", 55, 86);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Invoice.voucher.Sum(o => o.Quantity).ToString("0.00"), 310, 86);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Invoice.voucher.Sum(o => o.Weight).ToString("0.000"), 400, 86);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 78, 405, 78);
                // The narration box spans x 20 to 250 and y 30 to 72 with 10-point leading, so
                // baselines fall at 62, 52, 42 and 32. That allows four lines at most, and the
                // rest is not shown.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(first.Narration ?? "", FontFactory.GetFont("Helvetica", 8f, Font.NORMAL, BaseColor.Black))), 20, 30, 250, 72, 10f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Weighed By : " + (first.EnteredBy ?? ""), 20, 20);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Authorised Signatory", 400, 20);
                // Close writes the PDF trailer into output, and CloseStream false leaves that
                // MemoryStream open for the ToArray that follows.
                writer.CloseStream = false;
                document.Close();
                return output.ToArray();
            }
        }
    }
}
