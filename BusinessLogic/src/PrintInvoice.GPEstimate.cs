/*
 * Builds a one-page A5 PDF quotation for a single voucher and returns the file as a byte array. It
 * loads the voucher row by Id with Dapper and gets the printable item and tax lists from
 * GetVoucher on the same open connection. It then draws the header, item table, tax rows, net
 * total and footer straight onto the page content at fixed coordinates.
 */
using Dapper;
using System.Linq;
using System.Web;
using BusinessLogic.Models;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Drawing;
using System.Net.Http;
using ClosedXML.Excel;
using System.Security.Policy;
using System.Dynamic;
using System.Linq.Dynamic;
using Color = System.Drawing.Color;
using Line = iTextSharp.text.pdf.draw.LineSeparator;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        
        /// <summary>
        /// Request is used only to pick the connection string, and id keys both the Vouchers query
        /// and GetVoucher.
        /// </summary>
        public static byte[] GPEstimate(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault gives null when no row matches, so the voucher number, date and
                // amount reads further down assume the Id exists.
                var stockVoucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // The result carries item rows in voucher and the tax lines in BGST and AGST,
                // which are drawn in the totals block.
                PrintFormat printVoucher = GetVoucher(id, db);

                var culture = new System.Globalization.CultureInfo("hi-IN");
                // Portrait A5 is 420 by 595 points, so the 15-point margins put the right edge at
                // 405, the end point of every rule drawn below.
                Document pdfDoc = new Document(PageSize.A5, 15, 15, 15, 15);
                MemoryStream stream = new MemoryStream();
                PdfWriter pdfWriter = PdfWriter.GetInstance(pdfDoc, stream);
                pdfDoc.Open();

                // Direct content draws at absolute positions measured from the bottom-left corner,
                // so larger y is higher on the page and margins don't move the text.
                PdfContentByte cb = pdfWriter.DirectContent;

                //Header start
          
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Quotation", 210, 565);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 16, 1, "HOME INTERIOR", 210,545);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, printVoucher.voucher.FirstOrDefault().BillTo ?? "", 20,525);

                //Invoice no/date
                OblazoPdf.DrawText(cb, "bold", "timesbd", "0,0,0", 8, 0, "Voucher No.", 290, 525);
                OblazoPdf.DrawText(cb, "bold", "timesbd", "0,0,0", 8, 0, "Invoice Date :",  290, 510);
                OblazoPdf.DrawText(cb, "bold", "timesbd", "0,0,0", 8, 0, stockVoucher.FormatedNumber ?? "", 340, 525);
                OblazoPdf.DrawText(cb, "bold", "timesbd", "0,0,0", 8, 0, Utility.ToDate(stockVoucher.VoucherDate).ToString("dd/MM/yyyy") ?? "", 340, 510);
                //Line
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 502.0f, 405, 502.0f);
                // These two rules at 502 and 490 enclose the column headings drawn at baseline
                // 492.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 490.0f, 405, 490.0f);
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "S.No.", 15, 492);
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Particulars", 45, 492);
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 1, "UOM", 240, 492);
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Qty/No.", 275, 492);
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Rate",325, 492);
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Amount",370, 492);


                //Table items
                int y = 480; int slNo = 1;
                // Sorting by Serial sets the print order, while slNo counts 1, 2, 3 no matter what
                // Serial values are stored.
                foreach (var item in printVoucher.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, slNo.ToString(), 27, y);
                    // A non-empty Remark2 replaces the item name and remark as the Particulars
                    // text.
                    if (!string.IsNullOrEmpty(item.Remark2))
                    {
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, item.Remark2 ?? "", 43, y);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, item.ItemName + " " + item.Remark, 43, y);
                    }

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, item.Variant ?? "", 240, y);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, Extensions.Round(item.Quantity,0).ToString(), 295, y);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, Extensions.IndianCurrency(Extensions.Round(item.Rate,2)), 345, y);
                    // The amount uses the unrounded quantity and rate, so it can differ from the
                    // displayed Qty times the displayed Rate.
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, Extensions.IndianCurrency(item.Quantity * item.Rate), 400, y);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, y - 3, 405, y - 3);
                    // Row n sits at 480 minus 12(n-1) and no page is added, so row 32 lands at
                    // 108, inside the area where the totals are drawn.
                    y -= 12;
                    slNo +=1;
                }

                //Table items End
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("Amount in Words:-Rs." + ConvertAmount(stockVoucher.Amount), FontFactory.GetFont("Times-Bold", 8, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 20, 65, 290, 95, 9, 0);
                //  Total/NetAmount
                int Ypoint = 111;
                // Ypoint grows by 10, so tax lines stack upward from 111, with BGST lines first
                // and AGST lines continuing above them.
                foreach (var item in printVoucher.BGST)
                {
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, item.Name, 300, Ypoint);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, item.Amount.ToString("0.00"), 400, Ypoint);
                    Ypoint += 10;
                }
                foreach (var item in printVoucher.AGST)
                {
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, item.Name, 300, Ypoint);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, item.Amount.ToString("0.00"), 400, Ypoint);
                    Ypoint += 10;
                }
                // Net Total has a fixed baseline at 98, below the first tax line at 111.
                OblazoPdf.DrawText(cb, "", "timesbd", "0,0,0", 12, 2, "Net Total", 300, 98);
                OblazoPdf.DrawText(cb, "", "timesbd", "0,0,0", 12, 2, stockVoucher.Amount.ToString("0.00"), 400, 98);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 70.0f, 405, 70.0f);

                OblazoPdf.DrawText(cb, "", "timesbd", "0,0,0", 8, 2, "Authorised Signatory", 400, 30);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25.0f, 405, 25.0f);

                // Close finishes writing the PDF, and with CloseStream false the MemoryStream
                // stays open, so ToArray copies the complete file.
                pdfWriter.CloseStream = false;
                pdfDoc.Close();
                byte[] result = stream.ToArray();
                return result;
            }
        }





    }



}
