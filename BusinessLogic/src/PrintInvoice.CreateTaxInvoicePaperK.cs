/*
 * Builds one tax-invoice PDF from a voucher and returns it as a byte array. The voucher row comes
 * from the Vouchers table, and the line items and party details come from GetVoucher on the same
 * connection. Every value is drawn with OblazoPdf.DrawText at fixed page coordinates, so the
 * output is laid out to match a pre-printed form. Header fields, bill-to and ship-to blocks come
 * from the first item row. Then item rows are drawn, and after them totals, tax lines and
 * e-invoice details. The whole document is built in memory, and nothing is written to disk.
 */
using BusinessLogic.Models;
using System.Net.Http;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using Dapper;
using System.Linq;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF bytes. The Request is only used to resolve the connection
        /// string. CopyName and the prefix read below are not drawn anywhere on the page.
        /// </summary>
        public static byte[] CreateTaxInvoicePaperK(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                // FirstOrDefault yields null when no voucher has this id. Its fields are read
                // directly further down.
                Voucher Vouchers = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // PrintFormats.voucher holds one entry per invoice line. Header, party and
                // tax-rate fields are taken from its first entry, and amounts are summed over all
                // entries.
                PrintFormat PrintFormats = GetVoucher(id, db);
                string prefix = PrintFormats.voucher.FirstOrDefault().Prefix;
                // With the hi-IN culture, the {0:C} formats below produce a rupee symbol and
                // Indian digit grouping, for example 123456.5 becomes ₹1,23,456.50.
                CultureInfo ci = new CultureInfo("hi-IN");
                // A4 page with margins of 25 points on the left, right and top, and 15 points at
                // the bottom.
                Document document = new Document(PageSize.A4, 25, 25, 25, 15);
                MemoryStream memoryStream = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                // DirectContent draws at absolute coordinates measured in points from the
                // bottom-left corner. That is why the y values drop as the text moves down the
                // page.
                PdfContentByte cb = writer.DirectContent;
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 0, "" + Vouchers.FormatedNumber + "", 100, 650);

                // The QR path is relative, so it resolves against the process's current directory.
                // The image is skipped silently when no file exists for this acknowledgement
                // number.
                bool imagexists = System.IO.File.Exists("QR\\" + Vouchers.AcknowledgementNumber + ".png");
                if (imagexists == true)
                {
                    OblazoPdf.DrawImage(writer, @"QR\" + Vouchers.AcknowledgementNumber + ".png", 265, 165, 180, 180);
                }
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + Utility.ToDate(Vouchers.VoucherDate).ToString("dd-MMM-yyyy") + "", 100, 624);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "", 100, 600);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + Vouchers.TransportVehicleNumber + "", 400, 647);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + PrintFormats.voucher.FirstOrDefault().TransporterName + "", 400, 622);
                // Combines the transport document number, the voucher date and the freight type
                // into one field, for example "TD12 & 05-Jan-2024/Paid".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + Vouchers.TransportDocNumber + " & " + Utility.ToDate(Vouchers.VoucherDate).ToString("dd-MMM-yyyy") + "/" + Vouchers.TransportFreightType + "", 400, 600);

                // Bill-to block in the left column at x 40, one line every 15 points from y 550
                // down to 475. The ship-to block below mirrors it at x 320.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + PrintFormats.voucher.FirstOrDefault().BillTo + "", 40, 550);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + PrintFormats.voucher.FirstOrDefault().BAddress1 + "", 40, 535);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + PrintFormats.voucher.FirstOrDefault().BAddress2 + "", 40, 520);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + PrintFormats.voucher.FirstOrDefault().BCity + " " + PrintFormats.voucher.FirstOrDefault().BPincode + "", 40, 505);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "GSTIN     " + PrintFormats.voucher.FirstOrDefault().BGSTIN + " , PAN     " + PrintFormats.voucher.FirstOrDefault().BPAN + "", 40, 490);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "State     " + PrintFormats.voucher.FirstOrDefault().BState + "-" + PrintFormats.voucher.FirstOrDefault().BGSTCode + "", 40, 475);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + PrintFormats.voucher.FirstOrDefault().ShipTo + "", 320, 550);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + PrintFormats.voucher.FirstOrDefault().SAddress1 + "", 320, 535);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + PrintFormats.voucher.FirstOrDefault().SAddress2 + "", 320, 520);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + PrintFormats.voucher.FirstOrDefault().SCity + " " + PrintFormats.voucher.FirstOrDefault().SPincode + "", 320, 505);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "GSTIN     " + PrintFormats.voucher.FirstOrDefault().SGSTIN + " , PAN     " + PrintFormats.voucher.FirstOrDefault().SPAN + "", 320, 490);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "State     " + PrintFormats.voucher.FirstOrDefault().SState + "-" + PrintFormats.voucher.FirstOrDefault().SGSTCode + "", 320, 475);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 2, "" + PrintFormats.voucher.FirstOrDefault().BranchName + "", 590, 765);

                // Item rows start at y 410 and step down 15 points each. Six rows reach y 335. A
                // seventh row starts a new page at y 410, so rows stay above the totals line at 325.
                int startY = 410;
                int sno = 1;
                foreach (var u in PrintFormats.voucher)
                {
                    if (startY < 335)
                    {
                        document.NewPage();
                        startY = 410;
                    }
                    // Each row draws the serial number, item, HSN, quantity, weight with a fixed "
                    // Kgs" label, rate and amount in fixed columns.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, sno.ToString(), 0, startY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + u.ItemName + "", 40, startY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + u.HSNCode + "", 249, startY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + u.Quantity.Round().ToString() + "", 308, startY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + u.Weight.Round().ToString() + "", 349, startY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, " Kgs", 399, startY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "" + string.Format(ci, "{0:C}", u.Rate) + "", 446, startY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "" + string.Format(ci, "{0:C}", u.Amount) + "", 590, startY);
                    startY = startY - 15; sno += 1;
                }
                // The totals and everything after them are drawn after the loop, so they land on
                // whichever page the last item row was placed on.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "" + PrintFormats.voucher.Sum(o => o.Quantity).Round().ToString() + "", 310, 325);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "" + PrintFormats.voucher.Sum(o => o.Weight).Round().ToString() + " Kgs", 340, 325);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "" + string.Format(ci, "{0:C}", PrintFormats.voucher.Sum(o => o.Amount)) + "", 590, 325);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Insurance", 430, 285);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "" + string.Format(ci, "{0:C}", PrintFormats.voucher.Sum(o => o.Rebate1Amount)) + "", 590, 285);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Freight", 430, 270);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "" + string.Format(ci, "{0:C}", PrintFormats.voucher.Sum(o => o.Rebate2Amount)) + "", 590, 270);

                decimal TotalAmount = 0;
                // Taxable amount is the item amounts plus both rebate columns, which are labelled
                // Insurance and Freight. For example, 1000 + 20 + 30 = 1050.
                TotalAmount = PrintFormats.voucher.Sum(o => o.Amount) + PrintFormats.voucher.Sum(o => o.Rebate1Amount) + PrintFormats.voucher.Sum(o => o.Rebate2Amount);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Taxable Amt", 430, 255);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "" + string.Format(ci, "{0:C}", TotalAmount) + "", 590, 255);
                // A buyer GST state code that differs from the branch's code takes the IGST
                // branch. Matching codes split the tax into CGST and SGST. Only the first row's
                // codes are compared.
                if (PrintFormats.voucher.FirstOrDefault().BGSTCode != PrintFormats.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // The percentage label uses the first row's rate, while the amount beside it
                    // is summed over all rows.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "IGST @ " + PrintFormats.voucher.FirstOrDefault().IPer.Round().ToString() + " %", 430, 240);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "" + string.Format(ci, "{0:C}", PrintFormats.voucher.Sum(o => o.IAmt)) + "", 590, 240);
                    // TAmt is added to the total in both branches, even though no amount line for
                    // it is drawn.
                    TotalAmount = TotalAmount + PrintFormats.voucher.Sum(o => o.IAmt) + PrintFormats.voucher.Sum(o => o.TAmt);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "CGST @ " + PrintFormats.voucher.FirstOrDefault().CPer.Round().ToString() + " %", 430, 240);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "SGST @ " + PrintFormats.voucher.FirstOrDefault().SPer.Round().ToString() + " %", 430, 225);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "" + string.Format(ci, "{0:C}", PrintFormats.voucher.Sum(o => o.CAmt)) + "", 590, 240);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "" + string.Format(ci, "{0:C}", PrintFormats.voucher.Sum(o => o.SAmt)) + "", 590, 225);
                    // For example, 1050 + CGST 94.50 + SGST 94.50 + TAmt 0 = 1239.
                    TotalAmount = TotalAmount + PrintFormats.voucher.Sum(o => o.CAmt) + PrintFormats.voucher.Sum(o => o.SAmt) + PrintFormats.voucher.Sum(o => o.TAmt);
                }

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "ICICI Lombard General Insurance Company Ltd.", 155, 80);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "0000/000000000/00/000", 170, 68);
                // The TCS rate is read as text from the ControlRooms setting named 'TCS Value' and
                // shown only as a label. No TCS amount is computed here.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "TCS @ " + db.ExecuteScalar<string>("select SelectedValue from ControlRooms where Feature='TCS Value'") + "%", 430, 210);
                // The same net total is also printed in the upper header area at y 605.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "" + string.Format(ci, "{0:C}", TotalAmount) + "", 100, 605);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Net Amount", 430, 195);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "" + string.Format(ci, "{0:C}", TotalAmount) + "", 590, 195);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "NO", 270, 207);
                // The net total is passed through ConvertAmount and prefixed with "Rs.".
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Rs. " + ConvertAmount(TotalAmount) + "", 157, 100);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "IRN        : " + Vouchers.Irn + "", 30, 157);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, "Ack. No. : " + Vouchers.AcknowledgementNumber + "", 30, 145);
                // AcknowledgementDate is concatenated as-is, without the dd-MMM-yyyy formatting
                // used for VoucherDate.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, "Ack. Dt. : " + Vouchers.AcknowledgementDate + "", 160, 145);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "e-Way Bill No. : " + Vouchers.EwayBill + "", 300, 145);
                // Setting CloseStream to false means closing the document does not close
                // memoryStream as well.
                writer.CloseStream = false;
                // Close writes the remaining PDF structure into the stream, so the bytes must be
                // read only after this call.
                document.Close();
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    } 
}
