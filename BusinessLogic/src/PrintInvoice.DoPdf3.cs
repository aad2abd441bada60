/*
 * Builds a delivery order as an A4 PDF for one voucher and returns the finished file as a byte
 * array. It reads the voucher row and its line rows from SQL Server, then draws every element at
 * fixed coordinates on the page's direct content. A nested header routine draws the fixed page
 * frame, and a loop prints one block per ledger pair, moving a shared baseline down the page and
 * opening a new page when a block would not fit. After the loop it prints the total weight of all
 * groups, closes the document and copies the bytes out of the memory stream.
 */
using ClosedXML.Excel;
using Dapper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using BusinessLogic.Models;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Request is used only to look up the connection string, and id selects both the Vouchers
        /// row and the line rows from GetVoucher. The connection stays open for the whole body
        /// because both reads and all drawing happen inside the using block.
        /// </summary>
        public static Byte[] DoPdf3(string id, HttpRequestMessage Request, string CopyName)
        {
            string connectionString = Utility.GetDbConnectionString(Request);
            using (IDbConnection con = new SqlConnection(connectionString))
            {
                // The header reads fields of voucher without a null check, so a Vouchers row with
                // this Id must exist.
                var voucher = con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();

                // The shown code uses meta.voucher in two ways. Its first row supplies the
                // business and branch fields for the header, and the full list supplies the
                // grouped lines. The header reads FirstOrDefault() members directly, so the list
                // must not be empty.
                PrintFormat meta = GetVoucher(id, con);

                // Every {0:C} format below goes through this culture, so amounts get the rupee
                // sign and Indian grouping. For example, 1234567.5 prints as ₹12,34,567.50.
                System.Globalization.CultureInfo hindi = new System.Globalization.CultureInfo("hi-IN");

                // All content is drawn at absolute coordinates on writer.DirectContent, so these
                // margins do not move any of it. A4 is 595 by 842 points.
                Document document = new Document(PageSize.A4, 25, 25, 25, 15);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                PdfWriter writer;

                // The writer must be bound to the document before Open, or the open document has
                // nowhere to write its pages.
                writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();



                var cb = writer.DirectContent;

                // The page header and footer, drawn on the first page here and again on each new page.
                void DrawPageHeader()
                {
                    OblazoPdf.DrawImage(writer, "Icons/shriram.png", 280, 795, 75, 16);
                    OblazoPdf.DrawImage(writer, "Icons/shriganesh.png", 250, 810, 130, 16);
                    OblazoPdf.DrawImage(writer, "Icons/yaskisign.png", 500, 85, 80, 20);


                    // The two thick bands at y 839 and y 5 frame the top and bottom edges. The
                    // grey rules at 615 and 583 bracket the column headings, and the rule at 130
                    // sits above the remarks footer.
                    OblazoPdf.DrawLine(cb, "88,109,155", 10, 0, 839, 600, 839);
                    OblazoPdf.DrawLine(cb, "88,109,155", 10, 0, 5, 600, 5);
                    OblazoPdf.DrawLine(cb, "128,128,128", 3, 230, 790, 410, 790);
                    OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, 615, 600, 615);
                    OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, 583, 600, 583);
                    OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, 130, 600, 130);
                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 8, Element.ALIGN_JUSTIFIED, "REMARKS:", 20, 120, 0);
                    // This reads the business name from the first line row, not from the Vouchers
                    // row loaded above.
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 10, (int)PdfContentByte.ALIGN_RIGHT, "For " + meta.voucher.FirstOrDefault().BusinessName, 580, 116, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, Element.ALIGN_JUSTIFIED, "Bring Truck on due date positively.", 20, 110, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, Element.ALIGN_JUSTIFIED, "Sugar to be Dispatched today otherwise refer us before dispatching.", 20, 100, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, Element.ALIGN_JUSTIFIED, "All Disputes Subject to " + meta.voucher.FirstOrDefault().BranchCity + " Jurisdiction. ", 20, 90, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, Element.ALIGN_JUSTIFIED, "Party will be responsible for all damages Imposed by the company due to late or non-lifting sugar.", 20, 80, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, (int)PdfContentByte.ALIGN_RIGHT, "Authorized Signatory", 580, 80, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10, Element.ALIGN_JUSTIFIED, "GSTIN: " + meta.voucher.FirstOrDefault().BranchGSTIN, 30, 810, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10, (int)PdfContentByte.ALIGN_RIGHT, "PAN: " + meta.voucher.FirstOrDefault().BusinessPAN, 570, 810, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 10, (int)PdfContentByte.ALIGN_CENTER, "OBLAZO SOFTWARE", 295, 65, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 21, (int)PdfContentByte.ALIGN_RIGHT, "DELIVERY ORDER", 580, 745, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 27, Element.ALIGN_JUSTIFIED, meta.voucher.FirstOrDefault().BusinessName, 20, 762, 0);
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 13, Element.ALIGN_JUSTIFIED, "Sugar Agent", 20, 746, 0);
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 13, Element.ALIGN_JUSTIFIED, meta.voucher.FirstOrDefault().BranchAdd1 + " " + meta.voucher.FirstOrDefault().BranchAdd2, 20, 731, 0);
                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 13, Element.ALIGN_JUSTIFIED, meta.voucher.FirstOrDefault().BranchCity + " " + meta.voucher.FirstOrDefault().BranchState, 20, 717, 0);

                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 15, Element.ALIGN_JUSTIFIED, "To,", 20, 695, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 17, Element.ALIGN_JUSTIFIED, meta.voucher.FirstOrDefault().BillTo ?? "", 20, 672, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, Element.ALIGN_JUSTIFIED, meta.voucher.FirstOrDefault().BCity ?? "", 20, 655, 0);
                    OblazoPdf.DrawText(cb, "", "", "129,129,129", 11, Element.ALIGN_JUSTIFIED, "Dear Sir,", 25, 640, 0);
                    OblazoPdf.DrawText(cb, "", "", "129,129,129", 11, Element.ALIGN_JUSTIFIED, "Please deliver by truck at party's risk against full payment with entire satisfaction of instruments.", 25, 625, 0);

                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 14, (int)PdfContentByte.ALIGN_RIGHT, "D.O.No. :", 540, 695, 0);
                    // Null text fields are replaced with an empty string so the drawing call
                    // always gets a string.
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14, (int)PdfContentByte.ALIGN_RIGHT, voucher.ReferenceNumber ?? "", 580, 695, 0);

                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 14, (int)PdfContentByte.ALIGN_RIGHT, "Date:", 485, 675, 0);
                    // The format takes a two-digit day, an abbreviated month name and a four-digit
                    // year. The month name comes from the current thread culture, because no
                    // culture is passed here.
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14, (int)PdfContentByte.ALIGN_RIGHT, " " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 580, 675, 0);

                    OblazoPdf.DrawText(cb, "", "", "128,128,128", 14, (int)PdfContentByte.ALIGN_RIGHT, "Vehicle No.:", 485, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "129,129,129", 14, (int)PdfContentByte.ALIGN_RIGHT, voucher.TransportVehicleNumber ?? "", 580, 655, 0);




                    // Headings are centred on these x positions, while the row values below are
                    // right-aligned near them. For example, quantity is right-aligned at 370 under
                    // WEIGHT, which is centred at 370.
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, (int)PdfContentByte.ALIGN_CENTER, "DESCRIPTION", 55, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, (int)PdfContentByte.ALIGN_CENTER, "WEIGHT", 370, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, (int)PdfContentByte.ALIGN_CENTER, "In Quintal", 370, 588, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, (int)PdfContentByte.ALIGN_CENTER, "GRADE", 440, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, (int)PdfContentByte.ALIGN_CENTER, "RATE", 500, 600, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, (int)PdfContentByte.ALIGN_CENTER, "Per Quintal", 500, 588, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "88,109,155", 11, (int)PdfContentByte.ALIGN_CENTER, "AMOUNT", 560, 600, 0);
                }
                // This first call draws page one. Later pages are drawn by the page-break branch
                // inside the loop.
                DrawPageHeader();


                // HeaderY is the running baseline in PDF points from the bottom of the page, with
                // y = 0 at the foot of A4. It starts just under the column heading rule at 583.
                // A group that would reach down to the remarks rule at 130 starts a new page.
                int HeaderY = 560;
                // The sum covers every printed row across all groups and pages, and it is printed
                // once after the loop on whatever page is current.
                decimal TotalWeight;
                TotalWeight = 0;
                // Both ids start empty, so the first row opens a block unless both of its ledger
                // ids are empty as well.
                string PayingAgentId = "", billto = "";

                // Rows are visited in M1Alias order and then by ledger pair, so rows of one pair
                // sit next to each other. A new group block starts only when the pair of ledger ids
                // (MLedgerId, MLedgerId2) differs from the previous row's pair.
                foreach (var item in meta.voucher.OrderBy(o => o.M1Alias).ThenBy(o => o.MLedgerId).ThenBy(o => o.MLedgerId2))
                {

                    // Rows whose pair equals the previous row's pair fall through to the
                    // bookkeeping at the end of the loop, because the inner loop has already
                    // printed them.
                    if (PayingAgentId != item.MLedgerId || billto != item.MLedgerId2)
                    {
                        // A block takes 15 points a line and 68 more down to its separator. One
                        // whose separator would fall under 150, leaving no room for the total
                        // weight above the rule at 130, goes to a new page, on which the page's
                        // header and footer are drawn again.
                        if (HeaderY < 560 && HeaderY - 15 * meta.voucher.Count(o => o.MLedgerId == item.MLedgerId && o.MLedgerId2 == item.MLedgerId2) - 68 < 150)
                        {
                            document.NewPage();
                            DrawPageHeader();
                            HeaderY = 560;
                        }
                        // The labels sit 5 points above HeaderY, at the same height as the first
                        // item row printed by the inner loop.
                        OblazoPdf.DrawText(cb, "", "", "128,128,128", 11, (int)PdfContentByte.ALIGN_LEFT, "Bill To:", 20, HeaderY + 5, 0);
                        OblazoPdf.DrawText(cb, "", "", "128,128,128", 11, (int)PdfContentByte.ALIGN_LEFT, "Ship To:", 185, HeaderY + 5, 0);

                        // Within the block, parties take the upper 70 points. Sale Advice No. and
                        // Remark sit at HeaderY − 70, with the Sale Advice value taken from
                        // voucher.Other3 at x 100.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_LEFT, "Sale Advice No.:", 20, HeaderY - 70, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_LEFT, "Remark:", 180, HeaderY - 70, 0);

                        // The value sits at x 65 beside the "GSTIN: " label drawn at x 20 on the
                        // same line.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_LEFT, item.M1GSTIN ?? "", 65, HeaderY - 60, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_LEFT, item.Remark, 225, HeaderY - 70, 0);


                        // Only the value 1 prints "Yes"; every other value, including 0, prints
                        // "No". The text is laid out in a 160-point-wide box from x 20 to 180,
                        // spanning HeaderY − 20 to HeaderY.
                        if (item.M1IsTDS == 1)
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item.M1Alias + "( Under 194(Q): Yes )", iTextSharp.text.FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 10, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 20, HeaderY - 20, 180, HeaderY, 10, Element.ALIGN_TOP);


                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item.M1Alias + "( Under 194(Q): No )", iTextSharp.text.FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 10, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 20, HeaderY - 20, 180, HeaderY, 10, Element.ALIGN_TOP);

                        }
                        // The state sits below the address box, which spans HeaderY − 40 to
                        // HeaderY − 20.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_LEFT, item.M1State, 20, HeaderY - 50, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_LEFT, "GSTIN: ", 20, HeaderY - 60, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_LEFT, voucher.Other3 ?? "", 100, HeaderY - 70, 0);


                        string add = item.M1Address1 + " " + item.M1Address2 + " " + item.M1City;
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(add, iTextSharp.text.FontFactory.GetFont(FontFactory.HELVETICA, 10, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 20, HeaderY - 40, 180, HeaderY - 20, 10, Element.ALIGN_TOP);

                        // When the bill-to and ship-to ledgers are the same, the ship-to column
                        // shows just "Same". Otherwise it repeats the bill-to layout shifted to x
                        // 185–345, reading the M2 fields.
                        if (item.MLedgerId == item.MLedgerId2)
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_LEFT, "Same", 185, HeaderY - 10, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_LEFT, item.M2GSTIN ?? "", 230, HeaderY - 60, 0);

                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item.M2Alias, iTextSharp.text.FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 10, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 185, HeaderY - 20, 345, HeaderY, 10, Element.ALIGN_TOP);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_LEFT, item.M2State, 185, HeaderY - 50, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_LEFT, "GSTIN: ", 185, HeaderY - 60, 0);

                            // The add variable is reused to hold the ship-to address.
                            add = item.M2Address1 + " " + item.M2Address2 + " " + item.M2City;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(add, iTextSharp.text.FontFactory.GetFont(FontFactory.HELVETICA, 10, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 185, HeaderY - 40, 345, HeaderY - 20, 10, Element.ALIGN_TOP);
                        }


                        // This loop groups by ledger pair. Every row whose MLedgerId and
                        // MLedgerId2 match is printed here, wherever it sits in the sort order.
                        foreach (var item2 in meta.voucher.Where(o => o.MLedgerId == item.MLedgerId && o.MLedgerId2 == item.MLedgerId2))
                        {
                            // Each row prints at HeaderY + 5 and then lowers HeaderY by 15. Amount
                            // is Quantity × Rate, so 12.5 quintals at 3600 prints as ₹45,000.00.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, Extensions.Round(item2.Quantity, 2).ToString(), 370, HeaderY + 5, 0); //qty
                            // The item name is printed under the GRADE heading.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, item2.ItemName, 472, HeaderY + 5, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, string.Format(hindi, "{0:C}", item2.Rate), 517, HeaderY + 5, 0); //Rate
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, string.Format(hindi, "{0:C}", item2.Quantity * item2.Rate), 580, HeaderY + 5, 0);
                            TotalWeight += item2.Quantity;
                            HeaderY = HeaderY - 15;
                        }

                        // The charge lines start 5 points under the last row's slot and are 10
                        // points apart. Each value is summed over all rows of the current ledger
                        // pair.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, "Penalty:", 517, HeaderY - 5, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, "Insurance:", 517, HeaderY - 15, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, "GST:", 517, HeaderY - 25, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, "TCS:", 517, HeaderY - 35, 0);

                        // Penalty shows Rebate2Amount, Insurance shows Rebate1Amount, GST shows
                        // IAmt and TCS shows TAmt.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, string.Format(hindi, "{0:C}", meta.voucher.Where(o => o.MLedgerId == item.MLedgerId && o.MLedgerId2 == item.MLedgerId2).Sum(o => o.Rebate2Amount)), 580, HeaderY - 5, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, string.Format(hindi, "{0:C}", meta.voucher.Where(o => o.MLedgerId == item.MLedgerId && o.MLedgerId2 == item.MLedgerId2).Sum(o => o.Rebate1Amount)), 580, HeaderY - 15, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, string.Format(hindi, "{0:C}", meta.voucher.Where(o => o.MLedgerId == item.MLedgerId && o.MLedgerId2 == item.MLedgerId2).Sum(o => o.IAmt)), 580, HeaderY - 25, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, (int)PdfContentByte.ALIGN_RIGHT, string.Format(hindi, "{0:C}", meta.voucher.Where(o => o.MLedgerId == item.MLedgerId && o.MLedgerId2 == item.MLedgerId2).Sum(o => o.TAmt)), 580, HeaderY - 35, 0);


                        // The block total is the goods amount plus the four charge sums. For
                        // example, rows of 10 and 5 quintals at 3600 give 54000; adding insurance
                        // 100, GST 2700 and TCS 54 gives ₹56,854.00.
                        var totl = (meta.voucher.Where(o => o.MLedgerId == item.MLedgerId && o.MLedgerId2 == item.MLedgerId2).Sum(o => o.Quantity * o.Rate))
                            + (meta.voucher.Where(o => o.MLedgerId == item.MLedgerId && o.MLedgerId2 == item.MLedgerId2).Sum(o => o.Rebate2Amount))
                            + (meta.voucher.Where(o => o.MLedgerId == item.MLedgerId && o.MLedgerId2 == item.MLedgerId2).Sum(o => o.Rebate1Amount))
                            + (meta.voucher.Where(o => o.MLedgerId == item.MLedgerId && o.MLedgerId2 == item.MLedgerId2).Sum(o => o.IAmt))
                            + (meta.voucher.Where(o => o.MLedgerId == item.MLedgerId && o.MLedgerId2 == item.MLedgerId2).Sum(o => o.TAmt));

                        OblazoPdf.DrawText(cb, "Bold", "", "128,128,128", 11, (int)PdfContentByte.ALIGN_RIGHT, string.Format(hindi, "{0:C}", totl), 580, HeaderY - 60, 0);


                        // The separator is drawn 68 points under the rows, which is the height the
                        // page-break test assumes.
                        OblazoPdf.DrawLine(cb, "128,128,128", 3, 0, HeaderY - 68, 600, HeaderY - 68);
                        // Moving 91 points leaves HeaderY 23 points under the separator. The next
                        // block's labels at HeaderY + 5 therefore sit 18 points below it.
                        HeaderY = HeaderY - 91;
                    }

                    // The pair is recorded for every row, including rows that did not open a
                    // block, so the next comparison is always against the row just visited.
                    PayingAgentId = item.MLedgerId;
                    billto = item.MLedgerId2;

                }
                // The last separator sits at HeaderY + 23, so this line is 13 points under it.
                // Because the break test keeps a separator at 150 or higher on any page with
                // earlier blocks, the total lands at 137 or higher, above the remarks rule at 130.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, (int)PdfContentByte.ALIGN_CENTER, Extensions.Round(TotalWeight, 2).ToString(), 360, HeaderY + 10, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, (int)PdfContentByte.ALIGN_CENTER, "Total Weight : ", 305, HeaderY + 10, 0);

                writer.CloseStream = false; // Maintain stream - else gets closed in memory stream
                // Close writes the remaining page content and the PDF trailer. It must come before
                // ToArray, or the returned bytes would not form a complete file.
                document.Close();
                Byte[] bytes = memoryStream.ToArray();

                // Return bytes ;
                return bytes;
            }
        }
    }
}
