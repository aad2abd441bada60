/*
 * Builds a one-page A4 invoice PDF for one voucher and returns its bytes, printing the CopyName
 * label in the header. The Vouchers row (vou) supplies the number, date, vehicle, e-way bill,
 * remarks and final amount. GetVoucher supplies the line rows in page.voucher and the per-HSN tax
 * rows in page.hsnSummary. Everything is drawn on writer.DirectContent at fixed coordinates in
 * points from the bottom-left corner: first the grid lines, then header text, item rows, totals,
 * tax summary and footer. The document must be closed before memoryStream is read.
 */
using System;
using System.Net.Http;
using System.Linq;
using System.Web;
using System.Data;
using Dapper;
using System.IO;
using System.Data.SqlClient;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Globalization;
using System.Net.Http.Headers;
namespace BusinessLogic
{
	public static partial class PrintInvoice
	{
        public static byte[] Mivirex(string id, HttpRequestMessage Request,string CopyName)
        {
            // The connection string is taken from the request through Utility, and the using block
            // disposes the connection once the bytes are built.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A parameterized query on Id. FirstOrDefault yields null when no row matches, and
                // the later vou.FormatedNumber read then throws, so id must name an existing
                // voucher.
                var vou = db.Query<Models.Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                // Header fields come from page.voucher.FirstOrDefault() and the discount percent
                // from Last(), so page.voucher needs at least one row or those reads throw.
                var page = GetVoucher(id, db);

                // Used only for the HSN summary amounts, which get the rupee symbol and Indian
                // digit grouping such as 1,23,456.50. All other amounts use "N2" in the current
                // culture.
                CultureInfo hindi = new CultureInfo("hi-IN");


                // Margins are zero because nothing is laid out by the document flow; every element
                // is placed by absolute coordinates on the 595 by 842 point A4 page.
                Document document = new Document(PageSize.A4, 0, 0, 0 , 0);
                MemoryStream memoryStream = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();



                // Direct content draws with y rising from the page bottom, so larger y values sit
                // higher on the sheet.
                PdfContentByte cb = writer.DirectContent;
                {
                    OblazoPdf.DrawImage(writer, "Icons/MivirexLogo.png", 7, 775, 30, 55);
                    // These four lines form the outer border, a rectangle from (5,25) to
                    // (590,832).
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 832, 590, 832);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 25, 590, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 832, 5, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 590, 832,590,25);//Right Line

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 770, 590, 770);//Bottom line
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 759, 590, 759);//Serial No line
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 717, 590, 717);//HSN

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 680, 590, 680);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 658, 590, 658);


                    // This vertical divider splits the company block from the phone/GSTIN block
                    // between y 832 and 770.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 832, 298, 770);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 759, 298, 717);//Serial No
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 193, 590, 193);//Subtotal Line
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 180, 590, 180);//Total Line
                    // The vertical rules from here down mark the item table columns between the
                    // header rule at 680 and the total rule at 180. The 495 rule stops at 658 and
                    // 193, so it splits only the body rows.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 50, 680, 50, 180);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 260, 680, 260, 180);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 680, 300, 180);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 322, 680, 322, 180);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 362, 680, 362, 180);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 420, 680, 420, 180);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 465, 680, 465, 180);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 495, 658, 495, 193);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 530, 680, 530, 180);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 775, 735, 775, 210);



                    ////-----------------------------Starting HSN Levels---------------------------------------///

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 169, 435, 169);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 156, 435, 156);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 143, 435, 143);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 133, 435, 133);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 123, 435, 123);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 113, 435, 113);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 103, 435, 103);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 93, 435, 93);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, 72, 590, 72);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 436, 180, 436, 25);


                    // Header values are all read from the first line row, which carries the branch
                    // and customer fields for the whole voucher.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, page.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 761, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15f, 3, page.voucher.FirstOrDefault().BusinessName, 40, 816, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, "(An ISO 9001:2015 Company)", 40, 805, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 3, "Works & Regd. Office:", 40, 795, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, page.voucher.FirstOrDefault().BranchAdd1 + " " + page.voucher.FirstOrDefault().BranchAdd2, 40, 785, 0);
                    // The literal "-08" is appended to the city exactly as written.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, page.voucher.FirstOrDefault().BranchCity + "-08", 40, 775, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, "Phone: ", 300, 823, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, "CIN No.: ", 300, 813, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, "GSTIN: ", 300, 803, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, "State(Code): ", 300, 793, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, "Email: ", 300, 783, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, "Place of Supply: ", 300, 773, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, page.voucher.FirstOrDefault().BranchNum ?? "", 355, 823, 0);
                    // CopyName prints top-right, so one call per copy label produces otherwise
                    // identical pages.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, CopyName, 500, 823, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, page.voucher.FirstOrDefault().BusinessCIN ?? "", 355, 813, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 3, page.voucher.FirstOrDefault().BranchGSTIN ?? "", 355, 803, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, page.voucher.FirstOrDefault().BranchState + " (" + page.voucher.FirstOrDefault().BranchGSTCode + ")", 355, 793, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, page.voucher.FirstOrDefault().BranchEmail ?? "", 355, 783, 0);
                    // An empty string is drawn here, so the Place of Supply value stays blank.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, "", 395, 773, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Reverse Charges : ", 10, 761, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Serial No.: ", 10, 750, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Order No.: ", 10, 740, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Invoice Date: ", 10, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Transport: ", 300, 750, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Vehicle Number: ", 300, 740, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Date of Dispatch: ", 300, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Eway Bill No.: ", 300, 720, 0);
                    // These customer fields are concatenated without ?? guards; C# concatenation
                    // treats a null as empty, so a missing value prints nothing after its label.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Customer Details: Name & Code: " + page.voucher.FirstOrDefault().BillTo + " " + page.voucher.FirstOrDefault().BCode, 10, 705, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Address: " + page.voucher.FirstOrDefault().BAddress1 + " " + page.voucher.FirstOrDefault().BCity, 10, 695, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Contact No.: " + page.voucher.FirstOrDefault().BMobile, 10, 685, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Email: " + page.voucher.FirstOrDefault().BEmail, 160, 685, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "GSTIN: " + page.voucher.FirstOrDefault().BGSTIN, 450, 685, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "No", 100, 761, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, vou.FormatedNumber ?? "", 75, 750, 0);
                    // ToString without a culture uses the current thread culture for the month
                    // abbreviation in dd-MMM-yyyy.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, Utility.ToDate(vou.VoucherDate).ToString("dd-MMM-yyyy"), 75, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, page.voucher.FirstOrDefault().TransporterName ?? "", 390, 750, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, vou.TransportVehicleNumber ?? "", 390, 740, 0);
                    // An empty string is drawn, leaving Date of Dispatch blank.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "", 390, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, vou.EwayBill ?? "", 390, 720, 0);



                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "HSN", 20, 671, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "Code", 20, 661, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Description", 55, 668, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "UOM", 279, 668, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "TIN", 313, 668, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "Rate", 343, 668, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "Amount", 390, 668, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "QTY", 440, 671, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "LTR/KG", 440, 661, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "Rebate Per", 496, 671, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "Unit | Amt", 496, 661, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "Gross", 552, 671, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "Value", 552, 661, 0);



                    // Item rows start at y=645, just under the header rule at 658, and step down 9
                    // points each. The 51st row lands at y=195, just above the subtotal rule at
                    // 193.
                    int index = 645;
                    int Number = 1;
                    foreach (var list in page.voucher)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, list.HSNCode ?? "", 5, index, 0);
                        // ItemName must be non-null here because its Length is read.
                        int len = list.ItemName.Length;
                        // Names over 50 characters are cut to their first 49. A 60-character name
                        // prints 49 characters, while a name of exactly 50 prints whole.
                        if (len > 50)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, list.ItemName.Substring(0, 49), 53, index, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, list.ItemName + "", 53, index, 0);
                        }
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, list.Variant??"", 299, index, 0);
                        // Round(0) is an extension method on the quantity type; its result is
                        // printed with plain ToString.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, list.Quantity.Round(0).ToString(), 313, index, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, Math.Round(list.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 360, index, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, Math.Round(list.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 410, index, 0);
                        // Quantity times VariantValue gives the litre/kilogram figure; for
                        // example, 4 units with VariantValue 20 print 80.00.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, Math.Round(list.Quantity * list.VariantValue, 2, MidpointRounding.AwayFromZero).ToString("N2"), 463, index, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, list.Rebate1.Round(0).ToString(), 480, index, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, Math.Round(list.Rebate1Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 527, index, 0);
                        // Gross value is Amount minus Rebate1Amount; for example, 1000 minus 50
                        // prints 950.00. The same expression summed over all rows fills the total
                        // row and the Gross Value line.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, Math.Round(list.Amount - list.Rebate1Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, index, 0);
                        index = index - 9;
                        Number = Number + 1;

                    }

                    // The total row sits at y=183, between the subtotal rule at 193 and the total
                    // rule at 180. Each figure sums the same expression used for its column in the
                    // loop.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Total", 60, 183, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, page.voucher.Sum(o => o.Quantity).Round(0).ToString(), 313, 183, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, Math.Round(page.voucher.Sum(o => o.Amount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 418, 183, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, Math.Round(page.voucher.Sum(o => o.Quantity * o.VariantValue), 2, MidpointRounding.AwayFromZero).ToString("N2"), 463, 183, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, Math.Round(page.voucher.Sum(o => o.Rebate1Amount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 527, 183, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, Math.Round(page.voucher.Sum(o => o.Amount - o.Rebate1Amount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, 183, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Gross Value", 436, 165, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(page.voucher.Sum(o => o.Amount - o.Rebate1Amount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 585, 165, 0);

                   
                    // The discount percent is read from the last line row only, while the discount
                    // amount on the next line sums Rebate2Amount over every row.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Dis. " + Math.Round(page.voucher.Last().Rebate2, 2, MidpointRounding.AwayFromZero).ToString("N2") + " %", 436, 155, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(page.voucher.Sum(o => o.Rebate2Amount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 585, 155, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Freight", 436, 145, 0);
                    // Freight is always printed as a fixed "0.00" and is not part of any sum.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "0.00", 585, 145, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Taxable Value", 436, 135, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(page.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 585, 135, 0);

                    decimal AmtWithGST = 0;
                    // When the customer's GST code differs from the branch's, IGST is shown. When
                    // they match, CGST and SGST are shown on two lines. Both codes come from the
                    // first line row.
                    if (page.voucher.FirstOrDefault().BGSTCode != page.voucher.FirstOrDefault().BranchGSTCode)
                    {
                        // TAmt is added into AmtWithGST in both branches but has no printed line
                        // of its own.
                        AmtWithGST = page.voucher.Sum(o => o.IAmt) + page.voucher.Sum(o => o.TAmt) + page.voucher.Sum(o => o.TaxableAmount);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "IGST", 436, 125, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(page.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 585, 125, 0);
                    }
                    else
                    {
                        AmtWithGST = page.voucher.Sum(o => o.SAmt) + page.voucher.Sum(o => o.CAmt) + page.voucher.Sum(o => o.TAmt) + page.voucher.Sum(o => o.TaxableAmount);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "CGST", 436, 125, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(page.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 585, 125, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "SGST", 436, 115, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(page.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 585, 115, 0);
                    }
                    // The round-off is the whole-rupee value minus the two-decimal value. For
                    // AmtWithGST 1234.567 that is 1235 minus 1234.57, giving 0.43. For 1234.40 it
                    // is 1234 minus 1234.40, giving -0.40.
                    decimal Round = Math.Round(AmtWithGST, MidpointRounding.AwayFromZero) - Math.Round(AmtWithGST, 2, MidpointRounding.AwayFromZero);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Round Off", 436, 105, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(Round, 2, MidpointRounding.AwayFromZero).ToString("N2"), 585, 105, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Total Amount", 436, 95, 0);
                    // Total Amount prints the stored vou.Amount, not AmtWithGST plus the round-off
                    // computed above.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(vou.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 585, 95, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Total Invoice Amount: " + Math.Round(vou.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 10, 170, 0);
                    // ConvertAmount's text has every "Only" removed before it follows the "Rs."
                    // prefix.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "In Words : Rs. " + ConvertAmount(vou.Amount).Replace("Only",""), 10, 159, 0);
                    // This single string supplies all the HSN summary headings; its spaces set the
                    // column positions by eye.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "HSN Code      Taxable Amount                  CGST                  SGST                  IGST            Gr.Amount", 10, 146, 0);
                
                    // These rules split the HSN summary columns from y 156 to 93. Each amount
                    // below is drawn with x two points left of the next rule: 148, 218, 288 and
                    // 358.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 60, 156, 60, 93);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 150, 156, 150, 93);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 220, 156, 220, 93);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 290, 156, 290, 93);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360, 156, 360, 93);

                    // Summary rows start at y=135 inside the band between the 143 and 133 rules
                    // and step down 10 points. Rows at 135, 125, 115, 105 and 95 fall above the 93
                    // rule.
                    index = 135;
                  
                    foreach (var item in page.hsnSummary)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, item.HSNCode, 7, index, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", item.TaxableAmount), 148, index, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", item.CGST), 218, index, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", item.SGST), 288, index, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", item.IGST), 358, index, 0);
                        // The last column adds taxable, CGST, SGST and IGST for that HSN row.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, String.Format(hindi, "{0:C}", item.TaxableAmount + item.CGST + item.SGST + item.IGST), 433, index, 0);
                        index = index - 10;
                    }

                    // Only rows whose BoxType is exactly "Drum" count, by ordinal case-sensitive
                    // equality. Container fractions are summed before flooring, so lines of 50/20
                    // (2.5) and 30/20 (1.5) give 4 drums. A BoxQuantity of zero on a counted row
                    // makes the decimal division throw DivideByZeroException.
                    decimal Drums = page.voucher.Where(o=> o.BoxType == "Drum").Sum(o=> o.Quantity / o.BoxQuantity);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Drums: " + Math.Floor(Drums), 10, 83, 0);
                    // Cartons are counted the same way for BoxType "Box", summed first and then
                    // floored.
                    decimal Cartons = page.voucher.Where(o => o.BoxType == "Box").Sum(o => o.Quantity / o.BoxQuantity);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Cartons: " + Math.Floor(Cartons), 120, 83, 0);
                    // Loose is printed as a fixed 0.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Loose:  0", 210, 83, 0);
                    // Weight is Quantity times TransportWeight summed over all rows, printed with
                    // plain ToString and no rounding.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Weight(Approx.): " + page.voucher.Sum(o => o.Quantity * o.TransportWeight).ToString(), 285, 83, 0);
                


                    // Other4 is printed as the remarks, and a null value prints nothing after the
                    // label.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Remarks: " + vou.Other4, 10, 73, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, "Authorised Signatory", 585, 30, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Oblazo Software", 10, 15, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Checked By", 535, 15, 0);

                    // The terms and footer labels are fixed text, placed between the 72 rule and
                    // the bottom border at 25, with the last two labels below the border.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Terms & Conditions:", 10, 63, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Prepared By :", 310, 63, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "1. Receive the Above goods in good condition.", 10, 54, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "2. Invoice subject to Jurisdiction of Lucknow courts only.", 10, 45, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "3. Interest 18% p.a. will be charged if invoice remains unpaid on due date.", 10, 36, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "4. Only company's prescribed official receipt will be recognized.", 10, 27, 0);

                }
                // This stops the writer from closing memoryStream when the document closes, so the
                // stream stays open after Close.
                writer.CloseStream = false;
                // Close writes the rest of the PDF structure. Reading memoryStream before this
                // call would yield an incomplete file.
                document.Close();

                // ToArray copies the whole buffer from position zero, regardless of the stream's
                // current position.
                byte[] file = memoryStream.ToArray();

                return file;
            }
        }
    }
}
