/*
 * Builds an A5 estimate PDF for one voucher and returns its bytes. It reads the voucher's own row
 * and its lines through one database connection, then draws everything at fixed coordinates on the
 * writer's direct content through the OblazoPdf helpers. Lines are printed in Serial order while a
 * Height cursor moves down the page. When the cursor drops below 40, the page gets its grid, frame
 * and page label, a new page starts, and the header, party block and column headings are drawn
 * again. After the lines, one more page break is taken if too little room is left for the footer.
 * The footer prints totals, cash discount, round-off, the net amount in figures and words, and the
 * terms.
 */
using BusinessLogic.Models;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Data.SqlClient;
using Dapper;
using System.Web.Http.Results;
using Newtonsoft.Json;
using ClosedXML.Excel;
using System.Drawing;
using RestSharp;
using System.Web.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF as a byte array. CopyName is printed under the voucher number
        /// on every page, so each call produces one labelled copy. The connection string comes from
        /// the request through Utility.GetDbConnectionString.
        /// </summary>
        public static byte[] VallaraPaintsEstimate(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection serves both queries and is disposed when the using block ends, after
            // the PDF bytes are already built.
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // vdata is the voucher's own row and supplies the number, date, vehicle,
                // cash-customer fields, round-off and net amount. It is dereferenced below without
                // a null check, so id must match a row in Vouchers.
                var vdata = con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // data.voucher holds the voucher's lines. Its first element also supplies the
                // series, addresses and bill-to name, so the header needs at least one line.
                var data = BusinessLogic.PrintInvoice.GetVoucher(id, con);
                CultureInfo inr = new CultureInfo("hi-IN");

                // PageSize.A5 is 420 by 595 points with the origin at the bottom-left, which is
                // the space all coordinates below refer to. The 15-point margins line up with the
                // frame edges at x 15 and 405.
                Document document = new Document(PageSize.A5, 15, 15, 15, 15);
                MemoryStream memoryStream = new MemoryStream();
                // The writer renders into memoryStream, which is read back at the end instead of
                // being written to disk.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);

                document.Open();

                PdfContentByte canvas = writer.DirectContent;
                // Checked once, relative to the process working directory; a missing file only
                // drops the logo from the pages.
                var logoExists = File.Exists("Icons\\VallaraPaintsEstimate.png");
                if (logoExists == true)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\VallaraPaintsEstimate.png", 18, 538, 65, 49);
                }

                // Header block: the upper-cased series at x 210, then the number, date, vehicle
                // number and copy label stacked at x 400 from y 576 down to 540.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 1, data.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210f, 575.000f, 0);
                OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 11, 2, vdata.FormatedNumber ?? "", 400.000f, 576f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 2, vdata.VoucherDate.ToDate().ToString("dd-MMM-yyyy") ?? "", 400.000f, 565f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 2, vdata.TransportVehicleNumber ?? "", 400.000f, 554f, 0);
                OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 11, 2, CopyName, 400.000f, 540f, 0);
                // Grey band across the full width from y 520 to 535, titled Details of Party.
                OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 15, 520, 405, 520, 405, 535, 15, 535, 0.5f);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 1, "Details of Party", 200.000f, 523f, 0);
                var city = "";
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "To,", 17, 510, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "Address :", 17, 498, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "Mob No. :", 17, 486, 0);
                // A non-blank cash customer name switches the party block to the cash fields;
                // otherwise the billed party's name and address from the first line are used. In
                // both cases the address is the two address lines and the city joined by spaces,
                // then upper-cased.
                if (!string.IsNullOrWhiteSpace(vdata.CashCustomerName))
                {
                    city = data.voucher.FirstOrDefault().CashAddress1 + " " + data.voucher.FirstOrDefault().CashAddress2 + " " + data.voucher.FirstOrDefault().CashCity;
                    OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 10, 0, vdata.CashCustomerName ?? "", 65, 510, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, city.ToUpper() ?? "", 65, 498, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, vdata.CashMobile ?? "", 65, 486, 0);
                }
                else
                {
                    city = data.voucher.FirstOrDefault().BAddress1 + " " + data.voucher.FirstOrDefault().BAddress2 + " " + data.voucher.FirstOrDefault().BCity;
                    OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BillTo ?? "", 65, 510, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, city.ToUpper() ?? "", 65, 498, 0);
                    // The mobile prefers vdata.CashMobile even in the billed-party branch and
                    // falls back to BMobile only when CashMobile is null, so an empty CashMobile
                    // still wins.
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, vdata.CashMobile ?? data.voucher.FirstOrDefault().BMobile ?? "", 65, 486, 0);
                }
                // Grey background for the Amount column, running from the heading at 470 down to
                // 35 when there are more than 27 lines, or only down to 90 otherwise. With short
                // descriptions each line takes 11 points from 440, so 27 lines leave the cursor at
                // 143 and the footer stays on the page. Twenty-eight lines leave it at 132, below
                // the 142 check, so the footer moves to a new page.
                if (data.voucher.Count > 27)
                {
                    OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 345, 35, 405, 35, 405, 470, 345, 470, 0.5f);
                }
                else
                {
                    OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 345, 90, 405, 90, 405, 470, 345, 470, 0.5f);
                }
                // Column heading band from 455 to 470. The heading x positions match the data
                // columns in the loop and the divider lines at 45, 190, 230, 265, 310 and 345.
                OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 15, 455, 405, 455, 405, 470, 15, 470, 0.5f);
                OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 458, 0);
                OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 0, "Description", 50, 458, 0);
                OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 1, "UOM", 210, 458, 0);
                OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Qty", 255, 458, 0);
                OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Rate", 295, 458, 0);
                OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Dis", 340, 458, 0);
                OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Amount", 385, 458, 0);

                // Height is the baseline of the next row, counting down from 440 just under the
                // heading band. SNo numbers rows continuously across pages, and pageNumber feeds
                // the Page labels.
                int Height = 440;
                int SNo = 1;
                int pageNumber = 1;
                var rName = "";
                // Lines are printed in Serial order, not in the order the query returned them.
                foreach (var item in data.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 2, SNo.ToString(), 35, Height, 0);
                    // The Variant value is what appears under the UOM heading.
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 1, item.Variant, 210, Height, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 2, item.Quantity.Round(2).IndianCurrency(), 260, Height, 0);
                    // The Rate column shows the rate the amount takes, Rate with Rebate1 by its
                    // nature, so rate times quantity gives the amount.
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 2, (item.Rate.Round(2) + item.Rebate1.Round(2) * item.Rebate1Nature).Round(2).ToString(), 305, Height, 0);
                    // The Dis column shows Rebate2 as stored, while the footer's C.D. figure sums
                    // Rebate2Amount instead.
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 2, item.Rebate2.Round(2).ToString(), 340, Height, 0);
                    // The amount is the adjusted rate times quantity, rounded to 2 places. For
                    // example, Rate 100, Rebate1 5, Rebate1Nature -1 and Quantity 2 give (100 - 5)
                    // × 2 = 190. Rebate2 is not subtracted here.
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 2, ((item.Rate.Round(2) + item.Rebate1.Round(2) * item.Rebate1Nature) * item.Quantity).Round(2).IndianCurrency(), 400, Height, 0);

                    // Remark2 replaces the item name as the description whenever it is not null,
                    // so an empty Remark2 prints a blank description.
                    rName = item.Remark2 ?? item.ItemName ?? "";
                    // Names under 22 characters fit the 50-to-190 column on one line. Longer ones
                    // are wrapped into a two-line box, and the cursor then moves down 22 instead
                    // of 11.
                    if (rName.Length < 22)
                    {
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, rName, 50, Height, 0);
                        Height -= 11;
                    }
                    else
                    {
                        // The box spans x 50 to 190 and runs from one line below to one line above
                        // the current baseline, with 11-point leading; text beyond two lines gets
                        // no extra room.
                        OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(rName, FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 50, Height - 11, 190, Height + 11, 11, Element.ALIGN_TOP);
                        Height -= 22;
                    }
                    SNo++;
                    // The check runs after the row is drawn. Before the next row, the current page
                    // receives its column dividers from 470 to 35, its outer frame from 35 to 590
                    // and its page label.
                    if (Height < 40)
                    {
                        OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 45, 470, 45, 35);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 190, 470, 190, 35);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 230, 470, 230, 35);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 265, 470, 265, 35);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 310, 470, 310, 35);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 345, 470, 345, 35);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 15, 590, 405, 590);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 15, 35, 405, 35);

                        OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 15, 35, 15, 590);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 405, 35, 405, 590);

                        // The label sits below the frame at y 13 and uses the page number from
                        // before the increment further down.
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 2, "Page " + pageNumber, 405, 13, 0);
                        document.NewPage();

                        if (data.voucher.Count > 27)
                        {
                            OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 345, 35, 405, 35, 405, 470, 345, 470, 0.5f);
                        }
                        else
                        {
                            OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 345, 90, 405, 90, 405, 470, 345, 470, 0.5f);
                        }
                        // Rows on each continuation page start again at 440, and pageNumber now
                        // counts the new page.
                        Height = 440;
                        pageNumber++;
                        if (logoExists == true)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\VallaraPaintsEstimate.png", 42, 750, 50, 45);
                        }

                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 1, data.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210f, 575.000f, 0);
                        OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 11, 2, vdata.FormatedNumber ?? "", 400.000f, 576f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 2, vdata.VoucherDate.ToDate().ToString("dd-MMM-yyyy") ?? "", 400.000f, 565f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 2, vdata.TransportVehicleNumber ?? "", 400.000f, 554f, 0);
                        OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 11, 2, CopyName, 400.000f, 540f, 0);

                        OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 15, 520, 405, 520, 405, 535, 15, 535, 0.5f);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 1, "Details of Party", 200.000f, 523f, 0);

                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "To,", 17, 510, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "Address :", 17, 498, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "Mob No. :", 17, 486, 0);
                        // Same party selection as on the first page, so every page shows the same
                        // party block.
                        if (!string.IsNullOrWhiteSpace(vdata.CashCustomerName))
                        {
                            city = data.voucher.FirstOrDefault().CashAddress1 + " " + data.voucher.FirstOrDefault().CashAddress2 + " " + data.voucher.FirstOrDefault().CashCity;
                            OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 10, 0, vdata.CashCustomerName ?? "", 65, 510, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, city.ToUpper() ?? "", 65, 498, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, vdata.CashMobile ?? "", 65, 486, 0);
                        }
                        else
                        {
                            city = data.voucher.FirstOrDefault().BAddress1 + " " + data.voucher.FirstOrDefault().BAddress2 + " " + data.voucher.FirstOrDefault().BCity;
                            OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BillTo ?? "", 65, 510, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, city.ToUpper() ?? "", 65, 498, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, vdata.CashMobile ?? data.voucher.FirstOrDefault().BMobile ?? "", 65, 486, 0);
                        }

                        OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 15, 455, 405, 455, 405, 470, 15, 470, 0.5f);
                        OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 458, 0);
                        OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 0, "Description", 50, 458, 0);
                        OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 1, "UOM", 210, 458, 0);
                        OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Qty", 255, 458, 0);
                        OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Rate", 295, 458, 0);
                        OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Dis", 340, 458, 0);
                        OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Amount", 385, 458, 0);
                    }
                }

                // The footer needs the space from y 118 (the totals band at 103 plus 15)
                // downwards. If the last row left the cursor below 142, the current page is closed
                // as at a page break, and the footer goes on a fresh page with the header repeated
                // but no rows. Height is not reset here because nothing reads it afterwards.
                if (Height < (142))
                {
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 45, 470, 45, 35);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 190, 470, 190, 35);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 230, 470, 230, 35);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 265, 470, 265, 35);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 310, 470, 310, 35);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 345, 470, 345, 35);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 15, 590, 405, 590);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 15, 35, 405, 35);

                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 15, 35, 15, 590);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 405, 35, 405, 590);

                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 2, "Page " + pageNumber, 405, 13, 0);
                    document.NewPage();

                    if (data.voucher.Count > 27)
                    {
                        OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 345, 35, 405, 35, 405, 470, 345, 470, 0.5f);
                    }
                    else
                    {
                        OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 345, 90, 405, 90, 405, 470, 345, 470, 0.5f);
                    }
                    pageNumber++;
                    if (logoExists == true)
                    {
                        OblazoPdf.DrawImage(writer, "Icons\\VallaraPaintsEstimate.png", 42, 750, 50, 45);
                    }

                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 1, data.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210f, 575.000f, 0);
                    OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 11, 2, vdata.FormatedNumber ?? "", 400.000f, 576f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 2, vdata.VoucherDate.ToDate().ToString("dd-MMM-yyyy") ?? "", 400.000f, 565f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 2, vdata.TransportVehicleNumber ?? "", 400.000f, 554f, 0);
                    OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 11, 2, CopyName, 400.000f, 540f, 0);

                    OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 15, 520, 405, 520, 405, 535, 15, 535, 0.5f);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 1, "Details of Party", 200.000f, 523f, 0);

                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "To,", 17, 510, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "Address :", 17, 498, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "Mob No. :", 17, 486, 0);
                    if (!string.IsNullOrWhiteSpace(vdata.CashCustomerName))
                    {
                        city = data.voucher.FirstOrDefault().CashAddress1 + " " + data.voucher.FirstOrDefault().CashAddress2 + " " + data.voucher.FirstOrDefault().CashCity;
                        OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 10, 0, vdata.CashCustomerName ?? "", 65, 510, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, city.ToUpper() ?? "", 65, 498, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, vdata.CashMobile ?? "", 65, 486, 0);
                    }
                    else
                    {
                        city = data.voucher.FirstOrDefault().BAddress1 + " " + data.voucher.FirstOrDefault().BAddress2 + " " + data.voucher.FirstOrDefault().BCity;
                        OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BillTo ?? "", 65, 510, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, city.ToUpper() ?? "", 65, 498, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, vdata.CashMobile ?? data.voucher.FirstOrDefault().BMobile ?? "", 65, 486, 0);
                    }

                    OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 15, 455, 405, 455, 405, 470, 15, 470, 0.5f);
                    OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 0, "S.No.", 20, 458, 0);
                    OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 0, "Description", 50, 458, 0);
                    OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 1, "UOM", 210, 458, 0);
                    OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Qty", 255, 458, 0);
                    OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Rate", 295, 458, 0);
                    OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Dis", 340, 458, 0);
                    OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, "Amount", 385, 458, 0);
                }
                #region Footer
                // The footer is drawn at fixed positions at the bottom of whichever page is
                // current. It holds the totals band at 103 to 118, the summary box from 103 down
                // to 67 on the right, and the terms below 67.
                var FooterHeight = 103;
                OblazoPdf.DrawRectangle(canvas, "211,211,211", "0,0,0", 15, FooterHeight, 405, FooterHeight, 405, FooterHeight + 15, 15, FooterHeight + 15, 0.5f);
                // Total quantity sums the raw quantities before rounding, so it can differ in the
                // last digit from adding up the printed row values.
                OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, data.voucher.Sum(o => o.Quantity).Round(2).IndianCurrency(), 260, FooterHeight + 4, 0);
                // Same formula as the row amounts, summed before the final rounding. This is the
                // gross total before cash discount and round-off.
                OblazoPdf.DrawText(canvas, "bold", "", "0,0,0", 9, 2, data.voucher.Sum(o => (o.Rate.Round(2) + o.Rebate1.Round(2) * o.Rebate1Nature) * o.Quantity).Round(2).IndianCurrency(), 400, FooterHeight + 4, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 0, "C.D.", 272, 93, 0);
                // C.D. sums Rebate2Amount over all lines and rounds half away from zero, so 2.125
                // becomes 2.13 rather than the 2.12 of the default to-even rule.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 9, 2, Math.Round(data.voucher.Sum(o => o.Rebate2Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 403, 92, 0);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 45, 470, 45, FooterHeight);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 190, 470, 190, FooterHeight);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 230, 470, 230, FooterHeight);
                // The 265 divider continues past the totals band down to 67 to form the left edge
                // of the summary box. The 332 line splits its labels from its values.
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 265, 470, 265, 67);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 310, 470, 310, FooterHeight);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 345, 470, 345, FooterHeight);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 332, FooterHeight, 332, 67);
                // The horizontal lines at 90 and 80 separate the C.D., Round Off and Net Total
                // rows inside the summary box.
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 265, 90, 405, 90);

                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 0, "Round Off", 272, 82, 0);
                // Round-off is read from the voucher row, not computed from the totals above.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 9, 2, vdata.RoundOff.Round(2).ToString(), 403, 82, 0);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 265, 80, 405, 80);

                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 0, "Net Total", 272, 71, 0);
                // Net Total is vdata.Amount as stored; it is not recomputed from the gross total,
                // C.D. and round-off, so the footer figures come from different sources.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 2, vdata.Amount.IndianCurrency(), 403, 71, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 1, "Total Invoice Amount", 137, 93, 0);
                // The amount in words from ConvertAmount wraps inside x 18 to 260 between y 93 and
                // 63 with 10-point leading, to the left of the summary box.
                OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk("Rs. " + ConvertAmount(vdata.Amount), FontFactory.GetFont("Helvetica-Bold", 9, iTextSharp.text.Font.NORMAL))), 18, 93, 260, 63, 10, Element.ALIGN_TOP);

                // The rule at 67 closes the summary box and separates the totals from the terms
                // text.
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 15, 67, 405, 67);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 9, 0, "1. Interest will be charged @ 18% per annum if payment is not made after due date.", 18, 55, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 9, 0, "2. E&OE", 18, 40, 0);

                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 2, "Authorized Signatory", 400, 28, 0);

                // Final page label; its number counts every page break taken above.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 2, "Page " + pageNumber, 405, 13, 0);

                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 15, 590, 405, 590);
                // The last page's frame runs down to 25, lower than the 35 used on break pages, so
                // it encloses the terms and the signatory line.
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 15, 25, 405, 25);

                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 15, 25, 15, 590);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 405, 25, 405, 590);
                #endregion


                // Keeps memoryStream open when document.Close finishes the PDF, so its contents
                // can still be read afterwards.
                writer.CloseStream = false;
                document.Close();

                // Copies out the complete PDF bytes; the MemoryStream itself is not disposed here.
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
