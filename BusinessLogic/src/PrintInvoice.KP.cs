/*
 * Renders a sales invoice as an A4 PDF with iTextSharp and returns the file as bytes, placing
 * every line, band and text item at fixed coordinates on the page's direct content through
 * OblazoPdf helpers. KP reads the voucher row with Dapper and a PrintFormat from GetVoucher on the
 * same connection. It then draws a page header (business, bank, buyer and consignee details and
 * the item table frame), the item rows, the tax totals, an HSN summary and a footer. Two local
 * functions redraw the header and the HSN heading whenever either list spills onto a new page. The
 * tax lines show either IGST or CGST and SGST, chosen by comparing the buyer's and the branch's
 * GST codes.
 */
using iTextSharp.text.pdf;
using iTextSharp.text;
using System;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.UI;
using System.IO;
using System.Security.Cryptography;
using Dapper;
using BusinessLogic.Models;
using Newtonsoft.Json.Serialization;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Builds the invoice for voucher id and returns the finished PDF bytes. Request is used
        /// only to resolve the database connection string, and CopyName is printed in the top-right
        /// corner of every page header.
        /// </summary>
        public static byte[] KP(string id, HttpRequestMessage Request, string CopyName)
        {
            // Drawing goes through absolute points measured from the lower-left corner of the A4
            // page, not through document.Add, so these margins do not limit any of the coordinates
            // below.
            Document document = new Document(PageSize.A4, 15, 15, 15, 15);
            MemoryStream memoryStream = new MemoryStream();
            
            // All drawing happens inside this using block, so the connection stays open for both
            // queries and is disposed only after the bytes are taken.
            using (System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // If no row matches id, MainVoucher is null, and the first access to one of its
                // members inside DrawPageHeader throws.
                var MainVoucher = conn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();

                // GetVoucher supplies voucher, the per-line collection that is iterated for item
                // rows and whose first element also supplies every header field, and hsnSummary,
                // which is iterated for the summary table.
                PrintFormat Voucher = PrintInvoice.GetVoucher(id, conn);

                // This culture is used only for the currency formatting in the HSN summary rows.
                CultureInfo cInfo = new CultureInfo("hi-IN");

                // The writer must be bound to the stream and the document opened before
                // DirectContent is used to draw anything.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                PdfContentByte cb = writer.DirectContent;

                //HEADER
                // Drawn on the first page here, and again on each continuation page.
                void DrawPageHeader()
                {
                    // The light gray (211,211,211) bands are the receiver/consignee title strip
                    // (681–694), the item column header strip (545–560) and, further down, the
                    // column totals strip (185–200).
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 681, 585, 681, 585, 694, 20, 694, 0.5f);
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 545, 585, 545, 585, 560, 20, 560, 0.5f);

                    // BOTTOM
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 185, 585, 185, 585, 200, 20, 200, 0.5f);

                    // GENERAL RECTANGLE
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 815, 585, 815);
                    // These four lines frame the page from x 20 to 585 and y 25 to 815, and the
                    // line at 750 below them separates the business name block from the rest.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 815, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 815, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 750, 585, 750);
                    // The vertical at x 305 splits the area between 750 and 560 into the left
                    // details and bill-to side and the right bank and ship-to side.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 305, 750, 305, 560);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 305, 737, 585, 737);
                    // These verticals divide the bank table so that labels start at 308, bank 1
                    // values at 369 and bank 2 values at 487.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 366, 737, 366, 694);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 482, 737, 482, 694);

                    // TOP BANK DETAILS TEXT
                    OblazoPdf.DrawText(cb, "Bold", "Arialbd", "0,0,0", 9, 0, "Bank Details", 308, 739, 0);
                    OblazoPdf.DrawText(cb, "Bold", "Arialbd", "0,0,0", 9, 0, "Bank Name:", 308, 725, 0);
                    // Values on the left of each bank row come from the Bank1 fields and those on
                    // the right from the Bank2 fields, with an empty string drawn when a field is
                    // null.
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 9, 0, Voucher.voucher.FirstOrDefault().Bank1Name ?? "", 369, 725, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 9, 0, Voucher.voucher.FirstOrDefault().Bank2Name ?? "", 487, 725, 0);

                    OblazoPdf.DrawText(cb, "Bold", "Arialbd", "0,0,0", 9, 0, "Account No.:", 308, 713, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 9, 0, Voucher.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 369, 713, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 9, 0, Voucher.voucher.FirstOrDefault().Bank2AccountNumber ?? "", 487, 713, 0);

                    OblazoPdf.DrawText(cb, "Bold", "Arialbd", "0,0,0", 9, 0, "IFSC Code:", 308, 702, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 9, 0, Voucher.voucher.FirstOrDefault().Bank1IFSC ?? "", 369, 702, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 9, 0, Voucher.voucher.FirstOrDefault().Bank2IFSC ?? "", 487, 702, 0);

                    // The series is centred over x 305 with alignment argument 1, and ?. together
                    // with ?? "" prints nothing when it is null.
                    OblazoPdf.DrawText(cb, "Bold", "Timesbd", "0,0,0", 11, 1, Voucher.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 795, 0);
                    // Each label is drawn at x 485 with alignment 2, and its value at the same x
                    // with alignment 0 in the next group, so label and value meet at that point.
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 8, 2, "GSTIN : ", 485, 800, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 8, 2, "Mobile No : ", 485, 788, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 8, 2, "Email : ", 485, 764, 0);

                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BranchGSTIN ?? "", 485, 800, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BranchNum ?? "", 485, 788, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BranchOther1 ?? "", 485, 776, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BranchEmail ?? "", 485, 764, 0);

                    // FORMAT COPY TEXT
                    OblazoPdf.DrawText(cb, "bold", "Arialbd", "0,0,0", 8, 2, CopyName, 582, 752, 0);
                    OblazoPdf.DrawText(cb, "Bold", "Timesbd", "0,0,0", 20, 0, Voucher.voucher.FirstOrDefault().BusinessName?.ToUpper() ?? "", 23, 790, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 11, 0, Voucher.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 11, 0, Voucher.voucher.FirstOrDefault().BranchCity, 23, 760, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Reverse Charge : ", 23, 740, 0);
                    OblazoPdf.DrawText(cb, "", "Times", "0,0,0", 8, 0, "No", 105, 740, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Invoice No. : ", 23, 728, 0);
                    OblazoPdf.DrawText(cb, "", "Times", "0,0,0", 8, 0, MainVoucher.FormatedNumber ?? "", 105, 728, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Invoice Date : ", 23, 716, 0);
                    // The date is formatted as a two-digit day, an abbreviated month name and a
                    // four-digit year, separated by hyphens.
                    OblazoPdf.DrawText(cb, "", "Times", "0,0,0", 8, 0, MainVoucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 105, 716, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "State : ", 23, 704, 0);
                    OblazoPdf.DrawText(cb, "", "Times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BranchState, 85, 704, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "State Code : ", 210, 704, 0);
                    OblazoPdf.DrawText(cb, "", "Times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BranchGSTCode, 270, 704, 0);

                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 9, 1, "Details of Receiver | Billed to", 163, 684, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Name : ", 23, 665, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Address : ", 23, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Mobile No : ", 23, 605, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "GSTIN : ", 23, 595, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "State : ", 23, 585, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Vehicle No : ", 23, 575, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Delivery At : ", 23, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Transport Name : ", 175, 565, 0);

                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 9, 1, "Details of Consignee | Shipped to", 445, 684, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Name : ", 308, 665, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Address : ", 308, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Mobile No : ", 308, 605, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "GSTIN : ", 308, 595, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "State : ", 308, 585, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Vehicle No : ", 308, 575, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Delivery At : ", 308, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Transport Name : ", 450, 565, 0);
                    OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BillTo ?? "", 70, 665, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Voucher.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Times", 8, 0))), 70, 645, 304, 665, 10, 4);
                    OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BAddress2 ?? "", 70, 625, 0);
                    // String concatenation treats null as empty, so a missing city and pincode
                    // still print " - ".
                    OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BCity + " - " + Voucher.voucher.FirstOrDefault().BPincode, 70, 615, 0);
                    OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BMobile ?? "", 80, 605, 0);
                    OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BGSTIN ?? "", 80, 595, 0);
                    // With a null state and GST code this prints " ()".
                    OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().BState + " (" + Voucher.voucher.FirstOrDefault().BGSTCode + ")", 80, 585, 0);
                    OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, MainVoucher.TransportVehicleNumber ?? "", 80, 575, 0);

                    // A non-empty cash customer name switches the consignee block to the cash
                    // party. Its name, address, mobile and vehicle come from the voucher row,
                    // while its city, GSTIN and state come from the first voucher line.
                    if (!string.IsNullOrEmpty(MainVoucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, MainVoucher.CashCustomerName ?? "", 355, 665, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(MainVoucher.CashAddress1 ?? ", ", FontFactory.GetFont("Times", 8, 0))), 355, 645, 575, 665, 10, 4);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, MainVoucher.CashAddress2 ?? "", 355, 625, 0);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().CashCity ?? "", 355, 615, 0);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, MainVoucher.CashMobile ?? "", 365, 605, 0);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().CashCustGSTIN ?? "", 365, 595, 0);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, (Voucher.voucher.FirstOrDefault().CashPartyState ?? "") + " (" + (Voucher.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "") + ")", 365, 585, 0);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, MainVoucher.TransportVehicleNumber ?? "", 365, 575, 0);
                    }
                    else
                    {
                        // Without a cash customer, the consignee block is filled from the ShipTo
                        // fields of the first voucher line.
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().ShipTo ?? "", 355, 665, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Voucher.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Times", 8, 0))), 355, 645, 575, 665, 10, 4);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().SAddress2 ?? "", 355, 625, 0);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().SCity + " - " + Voucher.voucher.FirstOrDefault().SPincode, 355, 615, 0);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().SMobile ?? "", 365, 605, 0);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().SGSTIN ?? "", 365, 595, 0);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, Voucher.voucher.FirstOrDefault().SState + " (" + Voucher.voucher.FirstOrDefault().SGSTCode + ")", 365, 585, 0);
                        OblazoPdf.DrawText(cb, "", "times", "0,0,0", 8, 0, MainVoucher.TransportVehicleNumber ?? "", 365, 575, 0);
                    }

                    // These verticals run from the column header strip at 560 down to the totals
                    // strip at 185 and form the item table's columns. The headings below are
                    // placed within them.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 42, 560, 42, 185);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 87, 560, 87, 185);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 285, 560, 285, 185);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 330, 560, 330, 185);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 362, 560, 362, 185);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 412, 560, 412, 185);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 445, 560, 445, 185);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 488, 560, 488, 185);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 530, 560, 530, 185);

                    // Headings sit at y 549 inside the gray strip. The last one is split over two
                    // lines, at 553 and 546.
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 7, 0, "S.No.", 22, 549, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 1, "HSN Code ", 65, 549, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 0, "Description", 90, 549, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 1, "Packing", 307, 549, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 1, "Qty", 347, 549, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 1, "Rate", 387, 549, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 1, "Rebate", 427, 549, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 1, "Cost", 470, 549, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 8, 1, "Amount", 512, 549, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 7, 2, "Taxable", 580, 553, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 7, 2, "Amount", 580, 546, 0);
                }
                DrawPageHeader();

                // Rows start at y 533 and move down 13 points each. The last row that stays above
                // the totals band is 533 − 25×13 = 208, which allows 26 rows. A 27th row starts a
                // new page, on which the header and the item table are drawn again; the totals,
                // HSN summary and footer follow on the last page.
                int TempYvalue = 533;
                int DataCount = 1;
                foreach (var item in Voucher.voucher)
                {
                    // The check comes before a row is drawn, so a new page is started only when
                    // another row actually exists. Exactly 26 items therefore never produce an
                    // empty extra page.
                    if (TempYvalue < 208)
                    {
                        document.NewPage();
                        DrawPageHeader();
                        TempYvalue = 533;
                    }
                    // The serial number is right-aligned at x 40, inside the first column (20–42).
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 7, 2, DataCount.ToString(), 40, (float)TempYvalue, 0);
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 7, 1, item.HSNCode ?? "", 65, (float)TempYvalue, 0);

                    // A non-empty Remark2 replaces the description entirely. Otherwise the item
                    // name and Remark are joined by a space, which leaves a trailing space when
                    // Remark is null.
                    if (!string.IsNullOrEmpty(item.Remark2))
                    {

                        OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 7, 0, item.Remark2, 90, (float)TempYvalue, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 7, 0, item.ItemName + " " + item.Remark, 90, (float)TempYvalue, 0);
                    }
                    OblazoPdf.DrawText(cb, "", "Arial", "0,0,0", 7, 1, item.Variant ?? "", 307, (float)TempYvalue, 0);
                    // Numeric cells are rounded to 2 places, formatted by IndianCurrency and
                    // right-aligned just inside each column's right divider.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.IndianCurrency(Extensions.Round(item.Quantity, 2)), 360, (float)TempYvalue, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.IndianCurrency(Extensions.Round(item.Rate, 2)), 410, (float)TempYvalue, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.IndianCurrency(Extensions.Round(item.Rebate1Amount, 2)), 443, (float)TempYvalue, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.IndianCurrency(Extensions.Round(item.Rate, 2)), 486, (float)TempYvalue, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.IndianCurrency(Extensions.Round(item.Amount, 2)), 528, (float)TempYvalue, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.IndianCurrency(Extensions.Round(item.TaxableAmount, 2)), 580, (float)TempYvalue, 0);
                    // Each row is underlined 3 points below its baseline with a 1-point line,
                    // heavier than the 0.5-point grid.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, TempYvalue - 3, 585, TempYvalue - 3);


                    TempYvalue = TempYvalue - 13;
                    DataCount = DataCount + 1;
                }

                // The quantity and taxable totals go into the bottom gray strip at y 189, on
                // whatever page the last item row landed.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Voucher.voucher.Sum(o => o.Quantity).Round(2).IndianCurrency(), 360, 189, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Voucher.voucher.Sum(o => o.TaxableAmount).Round(2).IndianCurrency(), 580, 189, 0);

                OblazoPdf.DrawText(cb, "Bold", "Timesbd", "0,0,0", 10, 0, "Taxable Amt.", 385, 148, 0);
                // The summary figures below use Math.Round away from zero and the N2 format of the
                // current culture, unlike the IndianCurrency and hi-IN formatting used elsewhere.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Voucher.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 148, 0);


                decimal sum = 0;
                // When the buyer's GST code differs from the branch's, one IGST line is shown at y
                // 136. When the codes are equal, CGST and SGST are shown at 136 and 124. Either
                // branch also sets sum, the base for the round-off.
                if (Voucher.voucher.FirstOrDefault().BGSTCode != Voucher.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // sum here adds both rebate amounts, IAmt, TAmt and the taxable amount across
                    // all lines.
                    sum = Voucher.voucher.Sum(o => o.Rebate2Amount) + Voucher.voucher.Sum(o => o.Rebate1Amount) + Voucher.voucher.Sum(o => o.IAmt) + Voucher.voucher.Sum(o => o.TAmt) + Voucher.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "Timesbd", "0,0,0", 10, 0, "IGST", 385, 136, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Voucher.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 136, 0);

                }
                else
                {
                    // sum here adds both rebate amounts, SAmt, CAmt, TAmt and the taxable amount
                    // across all lines.
                    sum = Voucher.voucher.Sum(o => o.Rebate2Amount) + Voucher.voucher.Sum(o => o.SAmt) + Voucher.voucher.Sum(o => o.CAmt) + Voucher.voucher.Sum(o => o.TAmt) + Voucher.voucher.Sum(o => o.TaxableAmount) + Voucher.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "Timesbd", "0,0,0", 10, 0, "CGST", 385, 136, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Voucher.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 136, 0);
                    OblazoPdf.DrawText(cb, "Bold", "Timesbd", "0,0,0", 10, 0, "SGST", 385, 124, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Voucher.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 124, 0);
                }

                // Round-off is the gap between sum rounded to a whole number and sum rounded to 2
                // places. For example, 1234.567 gives 1235 − 1234.57 = 0.43, and 1234.40 gives
                // 1234 − 1234.40 = −0.40.
                var RoundOffAmt = Math.Round(sum, MidpointRounding.AwayFromZero) - Math.Round(sum, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "Timesbd", "0,0,0", 10, 0, "Round Off", 385, 112, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(RoundOffAmt, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 112, 0);
                OblazoPdf.DrawText(cb, "Bold", "Timesbd", "0,0,0", 10, 0, "Total Amount", 385, 100, 0);
                // The total shown is the voucher row's stored Amount, not the sum computed above.
                // The same value is spelled out in words further down.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(MainVoucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 100, 0);

                // Dividers for the HSN summary, which takes the left part of the band between 185
                // and 95. The totals block to the right starts at x 385.
                // The HSN summary heading, drawn here and again on each page the summary continues on.
                void DrawHsnHeading()
                {
                    // Seven verticals from 185 to 95 form the summary columns, ending at x 370.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 70, 185, 70, 95);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 105, 185, 105, 95);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 165, 185, 165, 95);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 212, 185, 212, 95);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 259, 185, 259, 95);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 306, 185, 306, 95);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370, 185, 370, 95);

                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 8, 0, "HSN Code", 22, 177, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 8, 0, "GST%", 72, 177, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 8, 2, "Taxable Amt.", 162, 177, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 8, 2, "CGST", 209, 177, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 8, 2, "SGST", 256, 177, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 8, 2, "IGST", 303, 177, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 8, 2, "Amount", 367, 177, 0);
                    // The rule at 175 closes the heading row; data rows begin 8 points below it.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 175, 370, 175);
                }
                DrawHsnHeading();

                // HSN rows start at 167 and step down 10 points each. The last row that stays
                // above the line at 95 is 167 − 7×10 = 97, which allows 8 rows. A ninth row starts
                // a new page, on which the header, item table and summary heading are drawn again,
                // and the amount in words and footer that follow are drawn there too.
                var hsnYvalue = 167;
                // The summary starts on the page where the totals were drawn, which may be a
                // continuation page of the item table.
                foreach (var item in Voucher.hsnSummary)
                {
                    if (hsnYvalue < 97)
                    {
                        // The closing rule at 95 is drawn here before the break because the one
                        // after the loop is drawn only on the final page.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 95, 585, 95);
                        document.NewPage();
                        DrawPageHeader();
                        DrawHsnHeading();
                        hsnYvalue = 167;
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, item.HSNCode, 23, (float)hsnYvalue, 0);
                    // Each value is formatted as hi-IN currency, the GST percentage included.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, string.Format(cInfo, "{0:C}", item.GSTPer), 102, (float)hsnYvalue, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, string.Format(cInfo, "{0:C}", item.TaxableAmount), 162, (float)hsnYvalue, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, string.Format(cInfo, "{0:C}", item.CGST), 209, (float)hsnYvalue, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, string.Format(cInfo, "{0:C}", item.SGST), 256, (float)hsnYvalue, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, string.Format(cInfo, "{0:C}", item.IGST), 303, (float)hsnYvalue, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, string.Format(cInfo, "{0:C}", item.Amount), 367, (float)hsnYvalue, 0);
                    // Each summary row is underlined 2 points below its baseline, across the
                    // summary width only (20–370).
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, hsnYvalue - 2, 370, hsnYvalue - 2);
                    hsnYvalue = hsnYvalue - 10;
                }
                // The lines at 95 and 80 bound the row that holds the amount in words.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 95, 585, 95);
                // The figure spelled out here is MainVoucher.Amount, passed through ConvertAmount.
                OblazoPdf.DrawText(cb, "Bold", "Timesbd", "0,0,0", 8, 0, "Total Invoice Amount :  In Words : Rs. " + ConvertAmount(MainVoucher.Amount), 28, 84, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 80, 585, 80);

                // The certification and signatory lines are right-aligned at x 580. The terms run
                // down the left side, and the fourth line sits at y 30, just above the frame's
                // bottom at 25.
                OblazoPdf.DrawText(cb, "", "Times", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 70, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + Voucher.voucher.FirstOrDefault().BusinessName, 580, 60, 0);
                OblazoPdf.DrawText(cb, "Bold", "Timesbd", "0,0,0", 8, 2, "Authorised Signatory", 580, 30, 0);
                OblazoPdf.DrawText(cb, "Bold", "Timesbd", "0,0,0", 9, 0, "Terms and Condition:", 35, 70, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "1. Goods once sold can not be taken back or exchange.", 28, 60, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "2. No Guarantee No Claim.", 28, 50, 0);
                // The jurisdiction clause names the branch city from the first voucher line.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "3. All disputes subject to " + Voucher.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 40, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "4. Interest will be charged @ 18% per annum if payment is not made at the time of Due Date.", 28, 30, 0);
                // This line sits at y 15, below the page frame.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "Oblazo Software", 25, 15, 0);

                // This keeps memoryStream open when document.Close would otherwise close the
                // writer's underlying stream.
                writer.CloseStream = false;

                // Closing the document makes iTextSharp finish writing the PDF. The bytes must be
                // read only after this step, or the file would be incomplete.
                document.Close();
                var byteArray = memoryStream.ToArray();

                return byteArray;

            }
        }
    }
}
