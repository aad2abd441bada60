/*
 * Renders one sales voucher as an A4 PDF invoice and returns the file as bytes. The voucher row is
 * read straight from the Vouchers table. The item lines, HSN tax summary and extra charge rows
 * come from PrintInvoice.GetVoucher. Every rule and text item is drawn through OblazoPdf helpers
 * onto the writer's direct content, at fixed coordinates measured from the bottom-left corner.
 * Item rows run down from y 555, and once they pass below 30 the columns are closed, a new page
 * starts and the whole header is drawn again. The tax and total footer goes on the last page,
 * after a fresh page if the rows reach into the footer band.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Takes the voucher id, the request that Utility turns into a connection string, and
        /// CopyName, which heads the invoice box on every page. Returns the finished PDF as a byte
        /// array built in memory.
        /// </summary>
        public static byte[] VallaraElectric(string id, System.Net.Http.HttpRequestMessage Request, string CopyName)
        {
            // The connection is opened only for this call and shared by the raw query and
            // GetVoucher. It is disposed when the using block ends, after the PDF bytes have been
            // taken.
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // This raw row supplies the cash-customer fields, the invoice number, the date and
                // the grand total. Dapper binds id from the anonymous object as the @id parameter
                // rather than pasting it into the SQL text.
                Voucher Voucher = con.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                // GetVoucher yields the printable model. Its voucher list supplies one printed row
                // group per entry, and every header value is read from its first entry. hsnSummary
                // and AGST feed only the footer.
                PrintFormat modelPrint = PrintInvoice.GetVoucher(id, con);
                var Statelist = con.Query<State>($"Select * from States").ToList();
                // Used only by the HSN summary. Formatting with {0:C} under hi-IN adds the rupee
                // symbol and groups digits the Indian way, so 123456.5 is grouped as 1,23,456.50.
                System.Globalization.CultureInfo nfi = new System.Globalization.CultureInfo("hi-IN");
                // A4 measures 595 by 842 points and y grows upward from the bottom edge. The
                // 15-point margins only affect flowing content, and nothing here is added that
                // way, since all drawing uses absolute positions.
                iTextSharp.text.Document doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 15, 15, 15, 15);
                MemoryStream memoryStream = new MemoryStream();
                // The writer streams the document into memoryStream, which is read back with
                // ToArray only after the document is closed.
                iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, memoryStream);
                // The document must be opened before anything is drawn on DirectContent, because
                // the first page exists only after Open.
                doc.Open();
                // cb is the one drawing layer used throughout. After each doc.NewPage it draws on
                // the new page, which is why the same variable serves every page.
                PdfContentByte cb = writer.DirectContent;
                // The relative path is resolved against the process's current directory. If the
                // file is absent, img stays 0 and every page is drawn without a logo instead of
                // failing.
                int img = File.Exists("Icons\\VallaraElectricLogo.png") == true ? 1 : 0;
                //Draw logo
                if (img == 1)
                { OblazoPdf.DrawImage(writer, "Icons\\VallaraElectricLogo.png", 30, 730, 130, 90); }
                //Draw Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818); //Top Line(h)
                // Together with the rule above, these four lines frame the page from x 20 to 585
                // and y 25 to 818. Every page repeats this frame.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25); //Left Line(v)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25); //Bottom Line(h)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25); //Right Line(v)
                //
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 729, 585, 729); //Upper Line(h)
                // Fixed bands: 729 closes the letterhead and 705 closes the dealer line. 595 and
                // 570 bracket the item table headings. The vertical rule at x 380 splits the party
                // block on the left from the invoice and bank box on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 705, 585, 705); //Upper Line(h)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 570, 585, 570); //Upper Line(h)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 595, 585, 595); //Upper Line(h)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 705, 380, 595); // mid line(j)

                //Upper Heading
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, modelPrint.voucher.FirstOrDefault().VoucherSeries ?? "", 250, 800, 0);
                // The sixth DrawText argument takes only 0, 1 and 2 in this file, matching
                // iTextSharp's left, center and right alignment constants. With 2 at x 570, the
                // letterhead lines share an edge just inside the right border.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 2, modelPrint.voucher.FirstOrDefault().BusinessName, 570, 800, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, modelPrint.voucher.FirstOrDefault().BranchAdd1 ?? "", 570, 785, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, modelPrint.voucher.FirstOrDefault().BranchAdd2 ?? "", 570, 772, 0);
                // A null state or pincode concatenates as empty text, so a missing part leaves
                // only the separating space.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, modelPrint.voucher.FirstOrDefault().BranchState + " " + modelPrint.voucher.FirstOrDefault().BranchPincode, 570, 759, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : " + modelPrint.voucher.FirstOrDefault().BranchGSTIN + ", Mobile No. : " + modelPrint.voucher.FirstOrDefault().BranchNum, 570, 746, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "(A class Government Contractor and Supplier )", 570, 733, 0);
                // Centred at x 304, roughly mid-page, in the band between the 729 and 705 rules.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Auth. Dealer : Havells, Bajaj, Arkaylite, Luminous, Usha, Microtek, Vihan, Standard, Polar, Surya", 304, 715, 0);
                //Middle Heading
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To", 150, 690, 0);
                // Labels sit at x 23 and their values at x 90, stepping 13 points down from 678 to
                // 613, then 14 to 599.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Party Name", 23, 678, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Address", 23, 665, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "City", 23, 652, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Pin Code", 23, 639, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Mobile", 23, 626, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN", 23, 613, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State", 23, 599, 0);
                // A non-empty CashCustomerName on the voucher row switches the party block to
                // cash-customer data. Name, address, pincode and mobile then come from the raw
                // row, while city, GSTIN and state still come from the first GetVoucher entry.
                // Otherwise all billing fields come from that first entry.
                if (!String.IsNullOrEmpty(Voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 90, 678, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashAddress1 ?? "", 90, 665, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().CashCity ?? "", 90, 652, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashPincode ?? "", 90, 639, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 90, 626, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().CashCustGSTIN ?? "", 90, 613, 0);
                    // Cash parties show the state name, two spaces, then the state GST code in
                    // parentheses. The billed branch below prints name and code separated by one
                    // space without parentheses.
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().CashPartyState + "  (" + modelPrint.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 90, 599, 0);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BillTo ?? "", 90, 678, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BAddress1 ?? "", 90, 665, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BCity ?? "", 90, 652, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BPincode ?? "", 90, 639, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BMobile ?? "", 90, 626, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BGSTIN ?? "", 90, 613, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BState + " " + modelPrint.voucher.FirstOrDefault().BGSTCode, 90, 599, 0);
                }
                // These two rules split the right box into three parts: the CopyName heading above
                // 685, the invoice details down to 645, and the bank details below.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 685, 585, 685); // mid line (Horizontal)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 645, 585, 645); // mid line (Horizontal)
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, CopyName, 487, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Reverse Charge ", 390, 671, 0);
                // Reverse charge is printed as the constant No and is not read from the voucher.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 485, 671, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice No ", 390, 662, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber, 485, 662, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice Date ", 390, 653, 0);
                // Utility.ToDate converts the stored VoucherDate. The dd-MM-yyyy pattern prints a
                // two-digit day and month and a four-digit year, joined by hyphens.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(Voucher.VoucherDate).ToString("dd-MM-yyyy"), 485, 653, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bank Name ", 390, 634, 0);
                // Bank details always come from the Bank1 fields of the first voucher entry.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1Name ?? "", 485, 634, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Account No ", 390, 624, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 485, 624, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "IFSC Code ", 390, 614, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1IFSC ?? "", 485, 614, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Branch Name", 390, 604, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1Branch ?? "", 485, 604, 0);
                //// Middle Table Heading

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Sr. No.", 40, 580, 0);
                // Headings are centred over column bands. Those bands are bounded by the vertical
                // rules at x 57, 250, 310, 350, 400, 455 and 510, which are drawn only when a page
                // is finished. The two-line Rate and Taxable Rate headings use y 585 and 575.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Description", 135, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Packing", 260, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 330, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty.", 375, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 426, 585, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 1, "(Incl. of Tax)", 426, 575, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable", 483, 585, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 483, 575, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 550, 580, 0);

                // DrawHeight is the baseline for the next row, starting 15 points under the 570
                // heading rule. It only decreases until a page break resets it, and the checks
                // after each row depend on its value.
                int DrawHeight = 555;
                // The serial number is never reset, so numbering continues across pages.
                int cnt = 1;
                // For each entry, the numeric columns are drawn first at the current baseline. The
                // description branch below then decides whether the row uses 10 or 20 points.
                foreach (var line in modelPrint.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, cnt.ToString(), 40, DrawHeight, 0);
                    // Variant is printed left-aligned in the Packing column at x 255.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, line.Variant ?? "", 255, DrawHeight, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, line.HSNCode ?? "", 330, DrawHeight, 0);
                    // The unit is cut to at most its first three characters and lowercased, so
                    // Pieces prints as pie and KG as kg. A null unit prints nothing after the
                    // quantity.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Extensions.Round(line.Quantity, 2).ToString() + " " + (line.UOM == null ? "" : line.UOM.Substring(0, Math.Min(3, line.UOM.Length)).ToLower()), 375, DrawHeight, 0);
                    // Rate is right-aligned at x 450 inside the 400 to 455 column. N2 uses the
                    // current thread culture for grouping and decimal separators.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(line.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 450, DrawHeight, 0);
                    // Taxable rate removes the per-unit tax from the tax-inclusive rate. For
                    // example, Rate 118 with CAmt 9, SAmt 9, IAmt 0 and Quantity 1 gives 118 -
                    // 18/1 = 100.00. With Quantity 2 and the same tax amounts, it gives 118 - 9 =
                    // 109.00.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(line.Rate - ((line.CAmt + line.SAmt + line.IAmt)) / line.Quantity, 2, MidpointRounding.AwayFromZero).ToString("N2"), 505, DrawHeight, 0);
                    // Amount shows the line's TaxableAmount, right-aligned at x 580 near the right
                    // border.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(line.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, DrawHeight, 0);

                    // A non-empty Remark2 replaces the item name entirely. Remark is only
                    // consulted when Remark2 is empty.
                    if (!String.IsNullOrEmpty(line.Remark2))
                    {
                        // Under 42 characters, Remark2 is drawn as one line and the row takes 10
                        // points.
                        if (line.Remark2.Length < 42)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, line.Remark2, 62, DrawHeight, 0);
                            DrawHeight = DrawHeight - 10;
                        }
                        else
                        {
                            // Longer Remark2 text goes to DrawColumnText with a box from x 62 to
                            // 278 and from y DrawHeight-20 to DrawHeight+10, with a 10-point
                            // leading. The row then advances 20 points whatever the text length.
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(line.Remark2, iTextSharp.text.FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 62, DrawHeight - 20, 278, DrawHeight + 10, 10, Element.ALIGN_LEFT);
                            DrawHeight = DrawHeight - 20;
                        }
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(line.Remark))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, line.ItemName, 62, DrawHeight, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, line.Remark ?? "", 62, DrawHeight - 10, 0);
                            DrawHeight = DrawHeight - 20;
                        }
                        else
                        {
                            // Item name alone takes one 10-point line.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, line.ItemName, 62, DrawHeight, 0);
                            DrawHeight = DrawHeight - 10;
                        }
                    }
                    // The check comes after the row is drawn: once DrawHeight is below 30, the
                    // next row would cross the bottom border at 25. With single-line rows, the
                    // 53rd row is drawn at 35 and leaves DrawHeight at 25, which triggers the
                    // break.
                    if (DrawHeight < 30)
                    {
                        // Closes the full page's table. The rule at x 57 runs to the bottom border
                        // at 25, while the other column rules stop at y 220.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 57, 595, 57, 25); // column line (Vertical)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 250, 595, 250, 220); // column line (Vertical)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 310, 595, 310, 220); // column line (Vertical)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 350, 595, 350, 220); // column line (Vertical)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 595, 400, 220); // column line (Vertical)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 455, 595, 455, 220); // column line (Vertical)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 510, 595, 510, 220); // column line (Vertical)

                        // The following rows continue on a new page, and cb now draws there.
                        doc.NewPage();
                        // Rows on the new page restart just under the repeated table headings.
                        DrawHeight = 555;
                        // From here to the table headings, the first page's header is repeated,
                        // with Bill To in regular instead of bold weight. A header layout change
                        // must be made in this copy, in the copy after the loop, and in the
                        // original.
                        if (img == 1)
                        { OblazoPdf.DrawImage(writer, "Icons\\VallaraElectricLogo.png", 30, 730, 130, 90); }
                        //Draw Border
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818); //Top Line(h)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25); //Left Line(v)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25); //Bottom Line(h)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25); //Right Line(v)
                        //
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 729, 585, 729); //Upper Line(h)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 705, 585, 705); //Upper Line(h)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 595, 585, 595); //Upper Line(h)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 570, 585, 570); //Upper Line(h)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 705, 380, 595); // mid line(j)

                        //Upper Heading
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, modelPrint.voucher.FirstOrDefault().VoucherSeries ?? "", 250, 800, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 2, modelPrint.voucher.FirstOrDefault().BusinessName, 570, 800, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, modelPrint.voucher.FirstOrDefault().BranchAdd1 ?? "", 570, 785, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, modelPrint.voucher.FirstOrDefault().BranchAdd2 ?? "", 570, 772, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, modelPrint.voucher.FirstOrDefault().BranchState + " " + modelPrint.voucher.FirstOrDefault().BranchPincode, 570, 759, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : " + modelPrint.voucher.FirstOrDefault().BranchGSTIN + ", Mobile No. : " + modelPrint.voucher.FirstOrDefault().BranchNum, 570, 746, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "(A class Government Contractor and Supplier )", 570, 733, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Auth. Dealer : Havells, Bajaj, Arkaylite, Luminous, Usha, Microtek, Vihan, Standard, Polar, Surya", 304, 715, 0);
                        //Middle Heading
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bill To", 150, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Party Name", 23, 678, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Address", 23, 665, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "City", 23, 652, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Pin Code", 23, 639, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Mobile", 23, 626, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN", 23, 613, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State", 23, 599, 0);
                        // Same cash-customer versus billed-party choice as on the first page. Here
                        // CashCustGSTIN is passed without the empty-string fallback.
                        if (!String.IsNullOrEmpty(Voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 90, 678, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashAddress1 ?? "", 90, 665, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().CashCity ?? "", 90, 652, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashPincode ?? "", 90, 639, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 90, 626, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().CashCustGSTIN, 90, 613, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().CashPartyState + "  (" + modelPrint.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 90, 599, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BillTo ?? "", 90, 678, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BAddress1 ?? "", 90, 665, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BCity ?? "", 90, 652, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BPincode ?? "", 90, 639, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BMobile ?? "", 90, 626, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BGSTIN ?? "", 90, 613, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BState + " " + modelPrint.voucher.FirstOrDefault().BGSTCode, 90, 599, 0);
                        }
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 685, 585, 685); // mid line (Horizontal)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 645, 585, 645); // mid line (Horizontal)
                        // CopyName repeats on every page, so each continuation page still shows
                        // which copy it belongs to.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, CopyName, 487, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Reverse Charge ", 390, 671, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 485, 671, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice No ", 390, 662, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber, 485, 662, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice Date ", 390, 653, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(Voucher.VoucherDate).ToString("dd-MM-yyyy"), 485, 653, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bank Name ", 390, 634, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1Name ?? "", 485, 634, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Account No ", 390, 624, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 485, 624, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "IFSC Code ", 390, 614, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1IFSC ?? "", 485, 614, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Branch Name", 390, 604, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1Branch ?? "", 485, 604, 0);
                        //// Middle Table Heading
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Sr. No.", 40, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Description", 135, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Packing", 260, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 330, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty.", 375, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 426, 585, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 1, "(Incl. of Tax)", 426, 575, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable", 483, 585, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 483, 575, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 550, 580, 0);

                    }
                    // The counter advances after any page break, so the next row on a new page
                    // keeps the running number.
                    cnt++;
                }
                // The footer fills the band from y 220 down. Below 225, rows already reach into
                // that band, so the footer moves to a fresh page that gets the header but no rows.
                // With single-line rows, 34 rows leave DrawHeight at 215 and force this page,
                // while 33 rows leave it at 225 and keep the footer on the same page.
                if (DrawHeight < 225)
                {
                    // On the page being left, all seven column rules run to the bottom border at
                    // 25, because no footer is drawn there.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 57, 595, 57, 25); // column line (Vertical)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 250, 595, 250, 25); // column line (Vertical)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 310, 595, 310, 25); // column line (Vertical)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 350, 595, 350, 25); // column line (Vertical)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 595, 400, 25); // column line (Vertical)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 455, 595, 455, 25); // column line (Vertical)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 510, 595, 510, 25); // column line (Vertical)

                    // This page only carries the header, the empty table frame and the footer.
                    // DrawHeight is not consulted after this point.
                    doc.NewPage();
                    if (img == 1)
                    { OblazoPdf.DrawImage(writer, "Icons\\VallaraElectricLogo.png", 30, 730, 130, 90); }
                    //Draw Border
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818); //Top Line(h)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25); //Left Line(v)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25); //Bottom Line(h)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25); //Right Line(v)
                    //
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 729, 585, 729); //Upper Line(h)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 705, 585, 705); //Upper Line(h)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 595, 585, 595); //Upper Line(h)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 570, 585, 570); //Upper Line(h)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 705, 380, 595); // mid line(j)

                    //Upper Heading
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, modelPrint.voucher.FirstOrDefault().VoucherSeries ?? "", 250, 800, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 2, modelPrint.voucher.FirstOrDefault().BusinessName, 570, 800, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, modelPrint.voucher.FirstOrDefault().BranchAdd1 ?? "", 570, 785, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, modelPrint.voucher.FirstOrDefault().BranchAdd2 ?? "", 570, 772, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, modelPrint.voucher.FirstOrDefault().BranchState + " " + modelPrint.voucher.FirstOrDefault().BranchPincode, 570, 759, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : " + modelPrint.voucher.FirstOrDefault().BranchGSTIN + ", Mobile No. : " + modelPrint.voucher.FirstOrDefault().BranchNum, 570, 746, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "(A class Government Contractor and Supplier )", 570, 733, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Auth. Dealer : Havells, Bajaj, Arkaylite, Luminous, Usha, Microtek, Vihan, Standard, Polar, Surya", 304, 715, 0);
                    //Middle Heading
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bill To", 150, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Party Name", 23, 678, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Address", 23, 665, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "City", 23, 652, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Pin Code", 23, 639, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Mobile", 23, 626, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN", 23, 613, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State", 23, 599, 0);
                    if (!String.IsNullOrEmpty(Voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 90, 678, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashAddress1 ?? "", 90, 665, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().CashCity ?? "", 90, 652, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashPincode ?? "", 90, 639, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 90, 626, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().CashCustGSTIN, 90, 613, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().CashPartyState + "  (" + modelPrint.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 90, 599, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BillTo ?? "", 90, 678, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BAddress1 ?? "", 90, 665, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BCity ?? "", 90, 652, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BPincode ?? "", 90, 639, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BMobile ?? "", 90, 626, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BGSTIN ?? "", 90, 613, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().BState + " " + modelPrint.voucher.FirstOrDefault().BGSTCode, 90, 599, 0);
                    }
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 685, 585, 685); // mid line (Horizontal)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 645, 585, 645); // mid line (Horizontal)
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, CopyName, 487, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Reverse Charge ", 390, 671, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 485, 671, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice No ", 390, 662, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber, 485, 662, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice Date ", 390, 653, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(Voucher.VoucherDate).ToString("dd-MM-yyyy"), 485, 653, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bank Name ", 390, 634, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1Name ?? "", 485, 634, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Account No ", 390, 624, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 485, 624, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "IFSC Code ", 390, 614, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1IFSC ?? "", 485, 614, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Branch Name", 390, 604, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, modelPrint.voucher.FirstOrDefault().Bank1Branch ?? "", 485, 604, 0);
                    //// Middle Table Heading

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Sr. No.", 40, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Description", 135, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Packing", 260, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 330, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty.", 375, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 426, 585, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 1, "(Incl. of Tax)", 426, 575, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable", 483, 585, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 483, 575, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 550, 580, 0);
                }
                // These column rules always go on the page holding the footer, from the heading
                // band down to the footer's top rule at 220.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 57, 595, 57, 220); // column line (Vertical)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 250, 595, 250, 220); // column line (Vertical)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 310, 595, 310, 220); // column line (Vertical)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 350, 595, 350, 220); // column line (Vertical)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 595, 400, 220); // column line (Vertical)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 455, 595, 455, 220); // column line (Vertical)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 510, 595, 510, 220); // column line (Vertical)

                // Footer grid: x 400 splits the HSN summary on the left from the totals on the
                // right. The horizontal rules at 220, 205, 125 and 110 bound the heading row, the
                // body, the total row and the amount-in-words line.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 220, 400, 125); // taxation mid line  (j) (Taxation heading line)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 220, 585, 220); //taxation upper line (Taxation heading line) //Horizontal
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 205, 585, 205); //( Taxable amount heading line ) //Horizontal
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 125, 585, 125); //( Taxable amount bottom line ) //Horizontal
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 110, 585, 110); //(Grand total Line Line) //Horizontal

                /////////Accounting Footer Summary////////////////////////
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Qty: " + Extensions.Round(modelPrint.voucher.Sum(o => o.Quantity), 0).ToString(), 420, 210, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(modelPrint.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 210, 0);
                //
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 410, 194, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(modelPrint.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 194, 0);
                //
                decimal tax = 0;
                // Differing buyer and branch GST codes are treated as an inter-state sale and
                // print one IGST line. Equal codes print CGST and SGST on separate lines. The
                // codes are compared from the first voucher entry only.
                if (modelPrint.voucher.FirstOrDefault().BGSTCode != modelPrint.voucher.FirstOrDefault().BranchGSTCode)
                {
                    tax = modelPrint.voucher.Sum(o => o.Rebate2Amount) + modelPrint.voucher.Sum(o => o.Rebate1Amount) + modelPrint.voucher.Sum(o => o.IAmt) + modelPrint.voucher.Sum(o => o.TAmt) + modelPrint.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 410, 182, 0);
                    // The IGST total is the sum of IAmt over all lines, rounded to 2 places with
                    // midpoint values away from zero.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(modelPrint.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 182, 0);
                }
                else
                {
                    tax = modelPrint.voucher.Sum(o => o.Rebate2Amount) + modelPrint.voucher.Sum(o => o.SAmt) + modelPrint.voucher.Sum(o => o.CAmt) + modelPrint.voucher.Sum(o => o.TAmt) + modelPrint.voucher.Sum(o => o.TaxableAmount) + modelPrint.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 410, 182, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(modelPrint.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 182, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 410, 169, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(modelPrint.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 169, 0);
                }
                // HSN summary headings are left-aligned. Their columns are bounded by the vertical
                // rules at x 80, 150, 220, 280 and 340 drawn below, plus the 400 rule drawn above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN", 40, 208, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Tax. Amt", 100, 208, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GST %", 165, 208, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 230, 208, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 290, 208, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 350, 208, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 80, 220, 80, 125); // taxation mid line  (1) (Taxation heading line 1)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 150, 220, 150, 125); // taxation mid line (2) (Taxation heading line 1)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 220, 220, 220, 125); // taxation mid line  (3) (Taxation heading line 1)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 280, 220, 280, 125); // taxation mid line  (4) (Taxation heading line 1)
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 340, 220, 340, 125); // taxation mid line  (5) (Taxation heading line 1)

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 205, 400, 205); //Taxation heading (6)  //Horizontal

                // Summary rows start at 193 and step down 10 points each, with no page break.
                // Seven rows fit above the 125 rule, the seventh at 133.
                int DrawHeight2 = 193;
                foreach (var line in modelPrint.hsnSummary)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, line.HSNCode, 37, DrawHeight2, 0);
                    // Each value is right-aligned 5 points left of its column's right rule, for
                    // example 145 inside the 80 to 150 column, and formatted with the hi-IN
                    // currency pattern.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(nfi, "{0:C}", line.TaxableAmount), 145, DrawHeight2, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(nfi, "{0:C}", line.GSTPer), 215, DrawHeight2, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(nfi, "{0:C}", line.CGST), 275, DrawHeight2, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(nfi, "{0:C}", line.SGST), 335, DrawHeight2, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(nfi, "{0:C}", line.IGST), 390, DrawHeight2, 0);
                    // A thin 0.5-point rule 2 points under each baseline separates the summary
                    // rows.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, DrawHeight2 - 2, 400, DrawHeight2 - 2); //HSN row line  //Horizontal
                    DrawHeight2 = DrawHeight2 - 10;
                }
                DrawHeight2 = 142;
                // Extra amount rows are sorted by Serial and placed upward from y 142 in 12-point
                // steps. The lowest serial sits just above the Total Amount line at 130, the next
                // at 154, then 166.
                foreach (var line in modelPrint.AGST.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, line.Name, 410, DrawHeight2, 0);
                    // The fixed "0.00" pattern prints two decimals without group separators,
                    // unlike the N2 figures elsewhere.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, line.Amount.ToString("0.00"), 580, DrawHeight2, 0);
                    DrawHeight2 = DrawHeight2 + 12;
                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 410, 130, 0);
                // The grand total is the raw voucher row's Amount, not a sum of the printed lines,
                // rounded to 2 places with midpoints away from zero.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 130, 0);
                // ConvertAmount receives the unrounded Voucher.Amount, while the figure above is
                // rounded to 2 places first.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : Rs. " + ConvertAmount(Voucher.Amount), 30, 115, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 100, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 100, 0);
                // The signatory block is right-aligned at x 580, with 50 points of space between
                // the business name and Authorised Signatory for a signature.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + modelPrint.voucher.FirstOrDefault().BusinessName, 580, 85, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);
                // Drawn at y 15, below the bottom border at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15, 0);
                // The terms lines step 13 points down from 85 to 32, all above the bottom border.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to Northvale Jurisdiction only.", 28, 85, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. Products once sold can not be taken back.", 28, 72, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. Used or Damaged Product cannot be considered in warranty.", 28, 59, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Warranty on goods where be provided by company service center", 28, 46, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "E. & O.E.", 28, 32, 0);
                // Setting CloseStream to false keeps memoryStream open when doc.Close finishes the
                // PDF, so its contents can still be read.
                writer.CloseStream = false;
                doc.Close();
                // ToArray copies the whole buffer whatever the stream position, so the returned
                // bytes are the complete PDF file.
                var byteInfo = memoryStream.ToArray();
                return byteInfo;
            }
        }
    }
}
