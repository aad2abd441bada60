/*
 * Builds a one-copy tax invoice as an A4 PDF and returns its bytes. It reads one voucher row plus
 * the per-item print rows from GetVoucher, then draws every value at fixed page coordinates
 * through OblazoPdf, often over a pre-printed layout. The first print row supplies the header,
 * party, tax-rate and e-invoice fields. Each row supplies one item line. Totals and taxes are
 * summed over all rows. Item rows may spill onto extra pages, while the totals and footer are
 * drawn only on the page that is current when the loop ends.
 */
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dapper;
using System.Data.SqlClient;
using System.Data;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.html.simpleparser;
using System.IO;
using BusinessLogic.Models;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {

        /// <summary>
        /// Returns the finished PDF as a byte array. When isIamge is exactly "Y", a full-page
        /// background picture is drawn first, so all later text sits on top of it.
        /// </summary>
        public static byte[] CreateTaxInvoicePaper(string id, HttpRequestMessage Request,string CopyName,string isIamge="N")
        {
            // The connection string comes from the incoming request, and the connection is
            // disposed when the method returns.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The raw voucher row is used only for VoucherDate and TransportFreightType.
                // FirstOrDefault gives null when no voucher has this id.
                var _Voucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // Every header field below reads the first element of this list, so the list must
                // hold at least one row.
                PrintFormat _VoucherNew = GetVoucher(id, db);
                // The prefix is printed as the invoice title at the top of the page.
                string Invoicetype = _VoucherNew.voucher.FirstOrDefault().Prefix;

                // Amounts are formatted with "{0:C}" in the hi-IN culture, which gives the rupee
                // sign and Indian digit grouping, e.g. 123456.5 becomes ₹1,23,456.50.
                CultureInfo hindi = new CultureInfo("hi-IN");
                // The margins affect only flowing content. Everything here is placed by absolute
                // coordinates in points from the bottom-left corner.
                Document document = new Document(PageSize.A4, 25, 25, 25, 15);
                MemoryStream memoryStream = new MemoryStream();
                // The writer sends the PDF into memoryStream, which is read back at the end.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                if (isIamge == "Y")
                {

                    // The relative path is resolved against the process's current working
                    // directory.
                    bool logoExists = System.IO.File.Exists("Icons\\" + "Fendetor.jpg");
                    if (logoExists == true)
                    {
                        // The 600 by 820 image covers nearly the whole A4 page, which is about 595
                        // by 842 points.
                        OblazoPdf.DrawImage(writer, "Icons\\" + "Fendetor.jpg", 0, 10, 600, 820);

                    }
                }
                // The QR image file is named after the acknowledgement number. When no such file
                // exists, the QR code is simply left out.
                bool qrExists = System.IO.File.Exists("QR\\" + _VoucherNew.voucher.FirstOrDefault().AcknowledgementNumber + ".png");
                if (qrExists == true)
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + _VoucherNew.voucher.FirstOrDefault().AcknowledgementNumber + ".png", 265, 125, 180, 180);

                }

                // All text is drawn on this direct content layer, and writing continues on it
                // after document.NewPage().
                PdfContentByte cb = writer.DirectContent;


                //Header
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "MSME: UDYAM-XX-00-0000000", 0, 690, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 0, Invoicetype, 100, 650, 0);
                // The blank text drawn on the next line shares the spot at 100,605 where the net
                // amount is printed later.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Utility.ToDate(_Voucher.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 100, 627, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "", 100, 605, 0);


                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, _VoucherNew.voucher.FirstOrDefault().VehicleNumber ?? "", 400, 650, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, _VoucherNew.voucher.FirstOrDefault().TransporterName ?? "", 400, 627, 0);
                // This combines the document number, the voucher date and the freight type, e.g.
                // "D12 & 05-Jan-2024/Paid".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, _VoucherNew.voucher.FirstOrDefault().DocNumber + " & " + Utility.ToDate(_Voucher.VoucherDate).ToString("dd-MMM-yyyy") + "/" + _Voucher.TransportFreightType, 400, 605, 0);


                // The bill-to block starts at x 40 and steps down 15 points per line. The ship-to
                // block below mirrors it at x 320.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, _VoucherNew.voucher.FirstOrDefault().BillTo, 40, 560, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, _VoucherNew.voucher.FirstOrDefault().BAddress1 ?? "", 40, 545, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, _VoucherNew.voucher.FirstOrDefault().BAddress2 ?? "", 40, 530, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, _VoucherNew.voucher.FirstOrDefault().BCity + " " + _VoucherNew.voucher.FirstOrDefault().BPincode, 40, 515, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "GSTIN     " + _VoucherNew.voucher.FirstOrDefault().BGSTIN + " , PAN     " + _VoucherNew.voucher.FirstOrDefault().BPAN, 40, 500, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "State     " + _VoucherNew.voucher.FirstOrDefault().BState + "-" + _VoucherNew.voucher.FirstOrDefault().BGSTCode, 40, 485, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, _VoucherNew.voucher.FirstOrDefault().ShipTo, 320, 560, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, _VoucherNew.voucher.FirstOrDefault().SAddress1 ?? "", 320, 545, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, _VoucherNew.voucher.FirstOrDefault().SAddress2 ?? "", 320, 530, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, _VoucherNew.voucher.FirstOrDefault().SCity + " " + _VoucherNew.voucher.FirstOrDefault().SPincode, 320, 515, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "GSTIN     " + _VoucherNew.voucher.FirstOrDefault().SGSTIN + " , PAN     " + _VoucherNew.voucher.FirstOrDefault().SPAN, 320, 500, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "State     " + _VoucherNew.voucher.FirstOrDefault().SState + "-" + _VoucherNew.voucher.FirstOrDefault().SGSTCode, 320, 485, 0);


                //Details
                int Y_Axis = 420;
                // This counter is the serial number shown in the first column and keeps counting
                // across pages.
                int line = 1;
                decimal NetAmt = 0;
                // Each row sits 15 points below the one before, starting at 420. The ninth row
                // would land at 300 and the tenth at 285, which is the y of the totals line. Rows
                // that would reach that line continue on a new page from 420, and the totals
                // print on the last page.
                foreach (var item in _VoucherNew.voucher)
                {
                    // The check runs before a row is drawn, so a new page starts only when another
                    // row actually needs space.
                    if (Y_Axis <= 285)
                    {
                        document.NewPage();
                        Y_Axis = 420;
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, line.ToString(), 0, Y_Axis, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.ItemName, 40, Y_Axis, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.HSNCode ?? "", 245, Y_Axis, 0);
                    // Quantity and weight are shown rounded to whole numbers.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.Quantity.Round(0).ToString(), 305, Y_Axis, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.Weight.Round(0).ToString(), 345, Y_Axis, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, " Kgs", 395, Y_Axis, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, string.Format(hindi, "{0:C}", item.Rate), 440, Y_Axis, 0);
                    // The amount column is drawn with mode 2 at x 590, the same as every other
                    // amount figure on the page.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(hindi, "{0:C}", item.Amount), 590, Y_Axis, 0);
                    Y_Axis = Y_Axis - 15;
                    line++;
                }


                // The totals line sits at y 285, the limit the row loop stops at, and it is drawn
                // on the current, last page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, _VoucherNew.voucher.Sum(o => o.Quantity).Round(0).ToString(), 310, 285, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, _VoucherNew.voucher.Sum(o => o.Weight).Round(0).ToString() + " Kgs", 340, 285, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", _VoucherNew.voucher.Sum(o => o.Amount)), 590, 285, 0);




                //Total Addition
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", _VoucherNew.voucher.Sum(o => o.Rebate1Amount)), 590, 245, 0);
                // Rebate1 is printed beside the "Insurance" label at y 245, and Rebate2 beside
                // "Freight" at y 230.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", _VoucherNew.voucher.Sum(o => o.Rebate2Amount)), 590, 230, 0);
                // The taxable amount is the item total plus both rebates, e.g. 10000 + 50 + 200 =
                // 10250.
                NetAmt = _VoucherNew.voucher.Sum(o => o.Amount) + _VoucherNew.voucher.Sum(o => o.Rebate1Amount) + _VoucherNew.voucher.Sum(o => o.Rebate2Amount);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", NetAmt), 590, 215, 0);
                // When the buyer's GST state code differs from the branch's code, a single IGST
                // line is printed. Otherwise separate CGST and SGST lines are printed. The rates
                // come from the first row only.
                if (_VoucherNew.voucher.FirstOrDefault().BGSTCode != _VoucherNew.voucher.FirstOrDefault().BranchGSTCode)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "IGST @ " + _VoucherNew.voucher.FirstOrDefault().IPer.Round(0) + " %", 430, 200, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", _VoucherNew.voucher.Sum(o => o.IAmt)), 590, 200, 0);
                    // Both branches add TCS to the net amount, e.g. 10250 + 1845 IGST + 10 TCS =
                    // 12105.
                    NetAmt = NetAmt + _VoucherNew.voucher.Sum(o => o.IAmt)+ _VoucherNew.voucher.Sum(o => o.TAmt);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "CGST @ " + _VoucherNew.voucher.FirstOrDefault().CPer.Round(0) + " %", 430, 200, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "SGST @ " + _VoucherNew.voucher.FirstOrDefault().SPer.Round(0) + " %", 430, 185, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", _VoucherNew.voucher.Sum(o => o.CAmt)), 590, 200, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", _VoucherNew.voucher.Sum(o => o.SAmt)), 590, 185, 0);
                    NetAmt = NetAmt + _VoucherNew.voucher.Sum(o => o.CAmt) + _VoucherNew.voucher.Sum(o => o.SAmt)+ _VoucherNew.voucher.Sum(o => o.TAmt);
                }
                // The TCS label on the same line takes its rate from the ControlRooms setting.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", _VoucherNew.voucher.Sum(o => o.TAmt)), 590, 170, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "0000000000P000000000", 170, 75, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Insurance", 430, 245, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Freight", 430, 230, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Taxable Amt", 430, 215, 0);
                // If the setting query returns null, the concatenation shows "TCS @ %".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "TCS @ " + db.ExecuteScalar<string>("select SelectedValue from ControlRooms where Feature='TCS Value'") + "%", 430, 170, 0);

                // The net amount is repeated in the header at 100,605, the slot left blank
                // earlier.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, string.Format(hindi, "{0:C}", NetAmt), 100, 605, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", NetAmt), 590, 155, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Net Amount", 430, 155, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "NO", 270, 165, 0);
                // The amount is printed as the text returned by ConvertAmount, prefixed with
                // "Rs.".
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Rs. " + ConvertAmount(NetAmt), 30, 115, 0);

                // IRN etc

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "IRN : " + _VoucherNew.voucher.FirstOrDefault().Irn, 45, 137, 0);
                // These e-invoice fields come from the first print row and are printed as they
                // are, even when empty.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "e-Way Bill No. : " + _VoucherNew.voucher.FirstOrDefault().EwayBill, 300, 100, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, "Ack. No. : " + _VoucherNew.voucher.FirstOrDefault().AcknowledgementNumber, 30, 100, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, "Ack. Dt. : " + _VoucherNew.voucher.FirstOrDefault().AcknowledgementDate, 160, 100, 0);

                // This setting keeps memoryStream open when the document closes. document.Close
                // writes the final page, so ToArray has to run after it.
                writer.CloseStream = false;
                document.Close();
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
