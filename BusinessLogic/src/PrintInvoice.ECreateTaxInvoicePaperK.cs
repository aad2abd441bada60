/*
 * Builds a PDF tax invoice for one voucher and returns it as a byte array. ECreateTaxInvoicePaperK
 * reads the voucher's header row from the Vouchers table and its per-line rows through GetVoucher.
 * It then draws every value at fixed page coordinates with OblazoPdf, over an optional full-page
 * background image. Item rows run down the page and continue on new pages when they run out of
 * room. Totals, taxes and the net amount are drawn after the item loop, on whichever page is
 * current. All of this happens inside one open database connection, which is also used for a
 * settings lookup partway through drawing.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.IO;
using System.Net.Http;
using System.Data.SqlClient;
using Dapper;
using Newtonsoft.Json;
using Excel = ClosedXML.Excel;
using BusinessLogic.Models;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF bytes; id selects both the Vouchers row and the GetVoucher
        /// data, and Request supplies the connection string through Utility.GetDbConnectionString.
        /// </summary>
        public static byte[] ECreateTaxInvoicePaperK(string id, HttpRequestMessage Request, string CopyName)
        {
            using (var db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // cdata supplies the header fields (reference number, dates, transport, IRN and
                // acknowledgement data), while rootObjs.voucher supplies the item rows; party and
                // branch details are read from its first entry only.
                Voucher cdata = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();

                PrintFormat rootObjs = GetVoucher(id, db);
                var Prefix = rootObjs.voucher.FirstOrDefault().Prefix;
                // The hi-IN culture makes every {0:C} amount below print with the rupee symbol and
                // Indian digit grouping, e.g. 1234567.5 as ₹12,34,567.50.
                CultureInfo cul = new CultureInfo("hi-IN");

                // A4 page with 25-point left, right and top margins and a 15-point bottom margin;
                // the absolute drawing below ignores these margins and measures in points from the
                // bottom-left corner.
                Document doc = new Document(PageSize.A4, 25, 25, 25, 15);
                MemoryStream memoryStream = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                // cb belongs to the writer rather than to one page, so after doc.NewPage later
                // draw calls land on the new current page.
                PdfContentByte cb = writer.DirectContent;
                // The background is drawn first so that later text sits on top of it; if the file
                // is missing from the working directory, the invoice is produced without it.
                if (File.Exists("Icons\\Fendetor.jpg"))
                {
                    OblazoPdf.DrawImage(writer, "Icons\\Fendetor.jpg", 0, 0, 600, 845);
                }
                // The QR image is looked up by acknowledgement number and drawn as a 180-point
                // square at (270,200); a missing file leaves that area blank.
                if (File.Exists("QR\\" + cdata.AcknowledgementNumber + ".png"))
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + cdata.AcknowledgementNumber + ".png", 270, 200, 180, 180);
                }
                //FirstPage
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 0, Prefix + cdata.ReferenceNumber, 100, 660);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Utility.ToDate(cdata.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 100, 637);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, cdata.TransportVehicleNumber ?? "", 400, 660);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, rootObjs.voucher.FirstOrDefault().TransporterName ?? "", 400, 637);
                // Transport document number, voucher date and freight type are joined into one
                // string; C# concatenation turns a null part into empty text rather than failing.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, cdata.TransportDocNumber + " & " + Utility.ToDate(cdata.VoucherDate).ToString("dd-MMM-yyyy") + "/" + cdata.TransportFreightType, 400, 614);

                // The bill-to block sits at x=40 and steps down 15 points from y=570 to 495; the
                // ship-to block repeats this layout at x=320 using the S-prefixed fields.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, rootObjs.voucher.FirstOrDefault().BillTo, 40, 570);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, rootObjs.voucher.FirstOrDefault().BAddress1 ?? "", 40, 555);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, rootObjs.voucher.FirstOrDefault().BAddress2 ?? "", 40, 540);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, rootObjs.voucher.FirstOrDefault().BCity + " " + rootObjs.voucher.FirstOrDefault().BPincode, 40, 525);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "GSTIN     " + rootObjs.voucher.FirstOrDefault().BGSTIN + " , PAN     " + rootObjs.voucher.FirstOrDefault().BPAN, 40, 510);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "State     " + rootObjs.voucher.FirstOrDefault().BState + "-" + rootObjs.voucher.FirstOrDefault().BGSTCode, 40, 495);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, rootObjs.voucher.FirstOrDefault().ShipTo, 320, 570);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, rootObjs.voucher.FirstOrDefault().SAddress1 ?? "", 320, 555);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, rootObjs.voucher.FirstOrDefault().SAddress2 ?? "", 320, 540);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, rootObjs.voucher.FirstOrDefault().SCity + " " + rootObjs.voucher.FirstOrDefault().SPincode, 320, 525);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "GSTIN     " + rootObjs.voucher.FirstOrDefault().SGSTIN + " , PAN     " + rootObjs.voucher.FirstOrDefault().SPAN, 320, 510);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "State     " + rootObjs.voucher.FirstOrDefault().SState + "-" + rootObjs.voucher.FirstOrDefault().SGSTCode, 320, 495);

                //Branch Name
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 2, rootObjs.voucher.FirstOrDefault().BranchName ?? "", 585, 760);

                // Item rows start at y=440 and step down 15 points each; the totals sit at y=370,
                // so five rows fit above them and further rows continue on a new page from y=440.
                int lineno = 440;
                // srno keeps counting across page breaks, so the first row on a second page is
                // numbered 6.
                int srno = 1;
                foreach (var line in rootObjs.voucher)
                {
                    if (lineno < 380)
                    {
                        // Only the background image is redrawn on a new page; the header and party
                        // blocks are not repeated, so continuation rows appear without them.
                        doc.NewPage();
                        if (File.Exists("Icons\\Fendetor.jpg"))
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\Fendetor.jpg", 0, 0, 600, 845);
                        }
                        lineno = 440;
                    }
                    //Item Particular...
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, srno.ToString(), 20, lineno);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, line.ItemName, 45, lineno);

                    //HSNCode...
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, line.HSNCode ?? "", 254, lineno);

                    //Quantity
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, line.Quantity.Round(0).ToString(), 314, lineno);

                    //Weight
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, line.Weight.Round(0).ToString(), 354, lineno);

                    // A fixed unit label placed just right of the weight column.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, " Kgs", 399, lineno);

                    //Rate
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, String.Format(cul, "{0:C}", line.Rate), 446, lineno);

                    //Amount
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(cul, "{0:C}", line.Amount), 590, lineno);

                    lineno = lineno - 15;
                    srno++;
                }


                //Total
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, rootObjs.voucher.Sum(o => o.Quantity).Round(0).ToString(), 314, 370);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, rootObjs.voucher.Sum(o => o.Weight).Round(0).ToString() + " Kgs", 354, 370);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, String.Format(cul, "{0:C}", rootObjs.voucher.Sum(o => o.Amount)), 590, 370);

                //Insurance
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Insurance", 430, 335);
                // Rebate1Amount is printed as Insurance and Rebate2Amount as Freight, and both are
                // added into the taxable amount below.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(cul, "{0:C}", rootObjs.voucher.Sum(o => o.Rebate1Amount)), 590, 335);

                //Freight
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Freight", 430, 320);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(cul, "{0:C}", rootObjs.voucher.Sum(o => o.Rebate2Amount)), 590, 320);

                //Taxable Amount
                decimal taxable;
                taxable = 0;
                // taxable = item amounts + insurance + freight, e.g. 10000 + 50 + 200 = 10250;
                // from here on the variable is reused as a running total that ends as the net
                // amount.
                taxable = rootObjs.voucher.Sum(o => o.Amount) + rootObjs.voucher.Sum(o => o.Rebate1Amount) + rootObjs.voucher.Sum(o => o.Rebate2Amount);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Taxable Amt", 430, 305);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(cul, "{0:C}", taxable), 590, 305);

                // Comparing the bill-to GST code with the branch GST code picks the tax split: if
                // they differ, one IGST line is printed; if they match, CGST and SGST lines are
                // printed. The rate labels come from the first line only.
                if (rootObjs.voucher.FirstOrDefault().BGSTCode != rootObjs.voucher.FirstOrDefault().BranchGSTCode)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "IGST @ " + rootObjs.voucher.FirstOrDefault().IPer.Round(0).ToString() + " %", 430, 290);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(cul, "{0:C}", rootObjs.voucher.Sum(o => o.IAmt)), 590, 290);
                    // TAmt is added in both branches, so here net = taxable + IGST + TAmt, e.g.
                    // 10250 + 1845 + 12.10 = 12107.10.
                    taxable = taxable + rootObjs.voucher.Sum(o => o.IAmt) + rootObjs.voucher.Sum(o => o.TAmt);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "CGST @ " + rootObjs.voucher.FirstOrDefault().CPer.Round(0).ToString() + " %", 430, 290);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "SGST @ " + rootObjs.voucher.FirstOrDefault().SPer.Round(0).ToString() + " %", 430, 275);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(cul, "{0:C}", rootObjs.voucher.Sum(o => o.CAmt)), 590, 290);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(cul, "{0:C}", rootObjs.voucher.Sum(o => o.SAmt)), 590, 275);
                    // Same running total with CGST and SGST in place of IGST, e.g. 10250 + 922.50
                    // + 922.50 + 0 = 12095.
                    taxable = taxable + rootObjs.voucher.Sum(o => o.CAmt) + rootObjs.voucher.Sum(o => o.SAmt) + rootObjs.voucher.Sum(o => o.TAmt);
                }

                // Fixed text, drawn on the last page whatever the voucher contains.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "ICICI Lombard General Insurance Company Ltd.", 165, 139);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1000/100000000/00/000", 180, 127);


                // The TCS percentage is read from ControlRooms at render time, so it shows the
                // current setting rather than a value stored with the voucher.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "TCS @ " + db.ExecuteScalar<string>("select SelectedValue from ControlRooms where Feature='TCS Value'") + "%", 430, 260);
                // Drawn after the tax sums, so the figure at (100,614) near the header fields is
                // the full net amount; on a multi-page invoice it appears on the last page.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, String.Format(cul, "{0:C}", taxable), 100, 614);

                //Net Amount
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Net Amount", 430, 245);
                // Same value as the header figure, by now including tax and TAmt.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, String.Format(cul, "{0:C}", taxable), 590, 245);

                //NO
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "NO", 275, 257);

                //Net Amount Rs.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Rs. " + ConvertAmount(taxable), 157, 153);

                //Irn No separait line
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "IRN        : " + cdata.Irn, 30, 207);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, "Ack. No. : " + cdata.AcknowledgementNumber, 30, 195);
                // The acknowledgement date is joined as it is stored, without the dd-MMM-yyyy
                // formatting applied to the voucher date.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, "Ack. Dt. : " + cdata.AcknowledgementDate, 160, 195);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "e-Way Bill No. : " + cdata.EwayBill, 300, 195);

                // Keeps memoryStream open after doc.Close, so the finished PDF can still be read
                // from it.
                writer.CloseStream = false;
                // Close writes the remaining PDF structure into the stream, so it must run before
                // ToArray; reading earlier would return an incomplete file.
                doc.Close();
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }

    }
}
