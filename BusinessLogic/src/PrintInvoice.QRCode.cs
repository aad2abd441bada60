/*
 * Builds a one-page PDF for a voucher and returns its bytes. It reads the voucher by id over a
 * connection chosen from the request, then draws a Code128 barcode and a UPI payment QR code that
 * carries the voucher amount.
 */
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Zen.Barcode;
using ClosedXML.Excel;
using BusinessLogic.Models;
using System.Drawing.Imaging;
using System.Globalization;
using Newtonsoft.Json;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        public static byte[] QRCode(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection Con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // If no row matches, Voucher is null and the QR step throws when it reads Amount.
                var Voucher = Con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                var BvrData = GetVoucher(id, Con);
                CultureInfo _cultures = new CultureInfo("hi-IN");
                // The page is 250 by 600 points with no margins, so only the coordinates passed to
                // DrawImage place each image.
                Document pdfDoc = new Document(new iTextSharp.text.Rectangle(250, 600), 0, 0, 0, 0);
                MemoryStream chunk = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(pdfDoc, chunk);
                pdfDoc.Open();
                PdfContentByte cb = writer.DirectContent;
                Code128BarcodeDraw code128BarcodeDraw = BarcodeDrawFactory.Code128WithChecksum;
                System.Drawing.Image imgs5 = code128BarcodeDraw.Draw("jane doe", 50);
                OblazoPdf.DrawImage(writer, imgs5, ImageFormat.Png, 20, 450, 100, 15);
                CodeQrBarcodeDraw codeQrBarcodeDraw = BarcodeDrawFactory.CodeQr;
                // The amount is formatted with hi-IN, so the UPI link always gets a dot decimal
                // separator.
                System.Drawing.Image imgs7 = codeQrBarcodeDraw.Draw("upi://pay?pa=merchant@examplebank&pn=OblazoSoftware&tr=REF0000000001&am=" + Voucher.Amount.ToString(_cultures) + "&cu=INR", 50);
                OblazoPdf.DrawImage(writer, imgs7, ImageFormat.Png, 20, 100, 100, 100);
                // Set before Close so that closing the document leaves chunk open; Close writes
                // out the finished PDF, so ToArray must come after it.
                writer.CloseStream = false;
                pdfDoc.Close();
                byte[] bytes = chunk.ToArray();
                return bytes;
            }
        }
    }
}
