/*
 * Renders a contra voucher as a one-page A5 PDF and returns its bytes. It takes two views of the
 * same voucher id over one SQL connection: the Vouchers header row, which gives the date and grand
 * total, and the GetVoucher print lines, which give the series, formatted number, business name
 * and one row per account. Both methods draw text at fixed coordinates on the page's direct
 * content, then close the document and copy the in-memory stream. They match step for step and
 * differ only in the header captions, "Voucher" or "Document".
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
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
        /// Draws the page with "Voucher Number" and "Voucher Date" captions. The connection is
        /// opened and disposed within the call, and the finished PDF comes back as a new byte
        /// array.
        /// </summary>
        public static byte[] DContra(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper binds the anonymous object's id to @id. Only the first matching header
                // row is used, and it supplies the printed date and the total.
                Voucher voucher1 = cn.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                // Per-account lines for the same id. Series, number and business name are all read
                // from the first line, so each line is expected to carry the same header values.
                PrintFormat Invoice = GetVoucher(id, cn);
                CultureInfo hindi = new CultureInfo("hi-IN");
                // A5 is 420 by 595 points with 15-point margins. Direct-content drawing uses
                // absolute coordinates measured from the bottom-left corner, so y = 558 sits near
                // the top of the page.
                Document document = new Document(PageSize.A5, 15f, 15f, 15f, 15f);
                MemoryStream output = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(document, output);
                document.Open();
                PdfContentByte objDirectContent = writer.DirectContent;
                OblazoPdf.DrawText(objDirectContent, "bold", "", "0,0,0", 10f, 1, Invoice.voucher.FirstOrDefault().VoucherSeries ?? "", 200f, 558f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 0, "Voucher Number", 200f, 525f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 0, "Voucher Date", 200f, 510f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 0, Invoice.voucher.FirstOrDefault().FormatedNumber ?? "", 300f, 525f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 0, (Utility.ToDate(voucher1.VoucherDate).ToString("dd-MMM-yyyy") ?? ""), 300f, 510f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "Bold", "", "0,0,0", 9f, 0, "S.No.", 15f, 495f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "Bold", "", "0,0,0", 9f, 0, "Account Name", 45f, 495f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "Bold", "", "0,0,0", 9f, 0, "Amount", 365f, 495f, 0.0f);
                // The first row is drawn at y = 480, just below the column captions at 495, and
                // each row moves down 12 points. Row n lands at 492 - 12n, so the third row is at
                // 456. The page never breaks, so rows past the 32nd reach the in-words band that
                // begins at y = 100.
                int y = 480;
                int Sno1 = 1;
                byte[] numArray;
                // Rows are sorted by Serial, but the printed S.No. is a running count from 1, so
                // gaps in Serial never show.
                foreach (VoucherPrint voucherPrint in Invoice.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 2, Sno1.ToString(), 27f, y, 0.0f);
                    OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 0, voucherPrint.M1Name ?? "", 43f, y, 0.0f);
                    OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(voucherPrint.Amount), 400f, y, 0.0f);
                    y -= 12;
                    ++Sno1;
                }
                // The amount in words is wrapped inside the box from (20, 70) to (290, 100) with a
                // 10-point leading, which keeps a long phrase out of the Total column.
                OblazoPdf.DrawColumnText(objDirectContent, new Phrase(new Chunk("IN WORDS:-Rs." + ConvertAmount(voucher1.Amount), FontFactory.GetFont("Helvetica", 8f, Font.NORMAL, BaseColor.Black))), 20f, 70f, 290f, 100f, 10f, 0);
                OblazoPdf.DrawText(objDirectContent, "Bold", "", "0,0,0", 11f, 0, "Total", 300f, 70f, 0.0f);
                // The total is the header's Amount, not a sum of the drawn rows. It is anchored at
                // x = 400 with the same code as the row amounts so the two line up.
                OblazoPdf.DrawText(objDirectContent, "Bold", "", "0,0,0", 11f, 2, Extensions.IndianCurrency(voucher1.Amount), 400f, 70f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 10f, 2, "For " + Invoice.voucher.FirstOrDefault().BusinessName, 400f, 55f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 10f, 2, "Authorized Signatory", 400f, 15f, 0.0f);
                // Stops Close from disposing the MemoryStream, so the stream stays usable after
                // the document ends.
                writer.CloseStream = false;
                document.Close();
                // Close must run first, because it writes out the rest of the PDF, including the
                // trailer, into the stream.
                numArray = output.ToArray();
                return numArray;
            }
        }


        /// <summary>
        /// Same layout and data as DContra, except the captions read "Document Number" and
        /// "Document Date". Any layout change must be made in both methods to keep them alike.
        /// </summary>
        public static byte[] Contra(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Voucher voucher1 = cn.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                PrintFormat Invoice = GetVoucher(id, cn);
                CultureInfo hindi = new CultureInfo("hi-IN");
                Document document = new Document(PageSize.A5, 15f, 15f, 15f, 15f);
                MemoryStream output = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(document, output);
                document.Open();
                PdfContentByte objDirectContent = writer.DirectContent;
                OblazoPdf.DrawText(objDirectContent, "bold", "", "0,0,0", 10f, 1, Invoice.voucher.FirstOrDefault().VoucherSeries ?? "", 200f, 558f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 0, "Document Number", 200f, 525f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 0, "Document Date", 200f, 510f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 0, Invoice.voucher.FirstOrDefault().FormatedNumber ?? "", 300f, 525f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 0, (Utility.ToDate(voucher1.VoucherDate).ToString("dd-MMM-yyyy") ?? ""), 300f, 510f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "Bold", "", "0,0,0", 9f, 0, "S.No.", 15f, 495f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "Bold", "", "0,0,0", 9f, 0, "Account Name", 45f, 495f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "Bold", "", "0,0,0", 9f, 0, "Amount", 365f, 495f, 0.0f);
                int y = 480;
                int Sno1 = 1;
                byte[] numArray;
                foreach (VoucherPrint voucherPrint in Invoice.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 2, Sno1.ToString(), 27f, y, 0.0f);
                    OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 0, voucherPrint.M1Name ?? "", 43f, y, 0.0f);
                    OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(voucherPrint.Amount), 400f, y, 0.0f);
                    y -= 12;
                    ++Sno1;
                }
                OblazoPdf.DrawColumnText(objDirectContent, new Phrase(new Chunk("IN WORDS:-Rs." + ConvertAmount(voucher1.Amount), FontFactory.GetFont("Helvetica", 8f, Font.NORMAL, BaseColor.Black))), 20f, 70f, 290f, 100f, 10f, 0);
                OblazoPdf.DrawText(objDirectContent, "Bold", "", "0,0,0", 11f, 0, "Total", 300f, 70f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "Bold", "", "0,0,0", 11f, 2, Extensions.IndianCurrency(voucher1.Amount), 400f, 70f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 10f, 2, "For " + Invoice.voucher.FirstOrDefault().BusinessName, 400f, 55f, 0.0f);
                OblazoPdf.DrawText(objDirectContent, "", "", "0,0,0", 10f, 2, "Authorized Signatory", 400f, 15f, 0.0f);
                // As above, the stream stays open and the document is closed before its bytes are
                // copied.
                writer.CloseStream = false;
                document.Close();
                numArray = output.ToArray();
                return numArray;
            }
        }
    }
}
