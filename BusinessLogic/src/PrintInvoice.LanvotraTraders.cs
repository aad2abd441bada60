/*
 * Builds a one-invoice PDF for a single voucher id and returns its bytes. Data comes from a Dapper
 * query on the Vouchers table and from GetVoucher, whose line-item list also supplies the seller,
 * party and bank fields through its first element. Every item is drawn with absolute coordinates
 * on the writer's direct content: header, bill-to block, item table, then a totals and tax block
 * on the last page. Pages are broken by hand through a shared y cursor, and each page is closed by
 * drawing its own ruling before doc.NewPage. The document must be closed before the stream is
 * read, or the bytes are incomplete.
 */
using ClosedXML.Excel;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF as a byte array. CopyName is printed in the top-right info box
        /// on every page. Request is used only to choose the database connection string.
        /// </summary>
        public static byte[] LanvotraTraders(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed at the end of the using block, after the PDF has been
            // fully written, so both queries run on it while it is still open.
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Header row of the voucher, used for the invoice number, date, cash-customer
                // fields and grand total. Later lines read its members with no null check, so the
                // id is expected to match a row.
                var voucher = connection.Query<Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // The result carries the line items (x.voucher) and the lists BGST, AGST and
                // hsnSummary. The first line item is read throughout for seller, party and bank
                // details, so at least one item is expected.
                var x = GetVoucher(id, connection);
                // Culture used only for the {0:C} formats in the HSN summary. With hi-IN this
                // gives the rupee sign and Indian digit grouping, for example 150000 printed as
                // ₹1,50,000.00.
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("hi-IN");
                // A4 in iTextSharp is 595 by 842 points. The fixed coordinates below keep inside a
                // border from x 20 to 585 and y 25 to 818.
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                // The stream receives the whole PDF and is read only after doc.Close.
                var memoryStream = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);

                // The document must be open before DirectContent is drawn on.
                doc.Open();
                // DirectContent places text and lines at absolute points, measured from the
                // bottom-left corner of the page. Because of this, no iTextSharp layout or
                // automatic page flow applies, and all paging is handled by the y checks below.
                PdfContentByte content = writer.DirectContent;
                // The relative path resolves against the process working directory. The result is
                // stored once and reused for the logo on every later page.
                var fileExists = File.Exists(@"Icons/lanvotraTraders.png");
                if (fileExists == true)
                {
                    // Logo box in the top-left corner, above the separator line at y 729.
                    OblazoPdf.DrawImage(writer, "Icons/lanvotraTraders.png", 30, 730, 130, 90);
                }
                // Seller block, right-aligned toward x 570. BusinessName and the Branch fields
                // come from the first line item, not from the Vouchers row.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, x.voucher.FirstOrDefault().VoucherSeries ?? "", 250, 800, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 17, 2, x.voucher.FirstOrDefault().BusinessName, 570, 800, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, x.voucher.FirstOrDefault().BranchAdd1 ?? "", 570, 785, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, x.voucher.FirstOrDefault().BranchAdd2 ?? "", 570, 772, 0);
                // Plain concatenation, so a null BranchState or BranchPincode prints as empty text
                // around the single space.
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, x.voucher.FirstOrDefault().BranchState + " " + x.voucher.FirstOrDefault().BranchPincode, 570, 759, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "GSTIN : " + x.voucher.FirstOrDefault().BranchGSTIN, 570, 746, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Mobile No. : " + x.voucher.FirstOrDefault().BranchNum, 570, 733, 0);
                // Fixed dealer line, centred in the band between the separators at 729 and 705.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Auth. Dealer : Asian Paints, Nerolac Paints, Birla White Putty, Shalimar Paints etc.", 304, 715, 0);
                // Left labels of the bill-to block. Their values are drawn at x 90 on the same
                // baselines, from 678 down to 599.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Bill To", 23, 690, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Party Name", 23, 678, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Address", 23, 665, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "City", 23, 652, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Pin Code", 23, 639, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Mobile", 23, 626, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "GSTIN", 23, 613, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "State", 23, 599, 0);

                // A non-empty cash customer name on the Vouchers row switches the block to
                // cash-sale fields. Otherwise the billed party fields from the first line item are
                // used.
                if (!string.IsNullOrEmpty(voucher.CashCustomerName))
                {
                    // Name, address, pincode and mobile come from the Vouchers row. City, GSTIN
                    // and state come from the first line item, so both sources must describe the
                    // same customer.
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 90, 678, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashAddress1 ?? "", 90, 665, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().CashCity ?? "", 90, 652, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashPincode ?? "", 90, 639, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 90, 626, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().CashCustGSTIN ?? "", 90, 613, 0);
                    // Prints the state followed by its code in brackets. With both values null,
                    // only the spaces and "()" appear.
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().CashPartyState + "  (" + x.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 90, 599, 0);
                }
                else
                {
                    // Party fields are printed without the bold style used for the cash-customer
                    // branch.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BillTo ?? "", 90, 678, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BAddress1 ?? "", 90, 665, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BCity ?? "", 90, 652, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BPincode ?? "", 90, 639, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BMobile ?? "", 90, 626, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BGSTIN ?? "", 90, 613, 0);
                    // Falls back to the party GST code when the state name is null, and to empty
                    // text when both are null.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BState ?? x.voucher.FirstOrDefault().BGSTCode ?? "", 90, 599, 0);
                }

                // Right-hand info box, to the right of the vertical line at x 380. Labels sit at x
                // 390 and values at x 485.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, CopyName, 487, 690, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Reverse Charge ", 390, 675, 0);
                // The reverse-charge value is always the literal "No" and is not read from any
                // data.
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "No", 485, 675, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Invoice No ", 390, 662, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, voucher.FormatedNumber, 485, 662, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Invoice Date ", 390, 649, 0);
                // The voucher date is converted by Utility.ToDate, then printed day-first, for
                // example 05-03-2024 for the fifth of March.
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, (Utility.ToDate(voucher.VoucherDate)).ToString("dd-MM-yyyy"), 485, 649, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Bank Name ", 390, 634, 0);
                // Bank rows are spaced 10 points apart, tighter than the 13-point spacing of the
                // rows above.
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1Name ?? "", 485, 634, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Account No ", 390, 624, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 485, 624, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "IFSC Code ", 390, 614, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1IFSC ?? "", 485, 614, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Branch Name", 390, 604, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1Branch ?? "", 485, 604, 0);

                // Column headings sit between the rules at 595 and 570. The vertical separators at
                // 57, 280, 340, 400, 450 and 510 split the table into its columns.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Sr. No.", 40, 580, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Description", 135, 580, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Remark", 295, 580, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "HSN", 370, 580, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Qty.", 420, 580, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Rate", 470, 580, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Amount", 550, 580, 0);

                // y is the baseline of the next item row. It starts 15 points below the heading
                // rule at 570 and is shared with the page-break checks and, later, the totals
                // layout.
                int y = 555;
                // Serial number printed in the first column. It keeps counting across pages and is
                // never reset.
                int count = 1;
                // Each line item takes one 20-point row, and any text wider than its column is not
                // wrapped or clipped.
                foreach (var item in x.voucher)
                {
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 1, count.ToString(), 40, y, 0);
                    // The item name starts at x 62, just right of the serial-number separator at
                    // 57, and runs left-aligned toward the Remark column.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, item.ItemName, 62, y, 0);
                    // Concatenating with "" already turns a null Remark or HSNCode into an empty
                    // string, so the ?? that follows has nothing left to replace.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "" + item.Remark ?? "", 295, y, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 1, "" + item.HSNCode ?? "", 370, y, 0);
                    // Quantity uses the project's Round extension without N2 formatting, so it
                    // prints without group separators.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "" + (item.Quantity).Round(2), 420, y, 0);
                    // Rate and amount are rounded half away from zero, then printed by N2 with two
                    // decimals and the current culture's separators. For example, 1234.5 becomes
                    // 1,234.50 under an English culture.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "" + Math.Round(item.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 500, y, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "" + Math.Round(item.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y, 0);
                    // Moves the cursor down one row and advances the serial number for the next
                    // item.
                    y -= 20;
                    count++;

                    // The check runs after the decrement, so rows print at 555, 535, down to 35.
                    // With 27 rows y reaches 15, which ends the page. That gives 27 item rows per
                    // page before the break.
                    if (y < 30)
                    {
                        // Closes the current page with its full ruling: column separators running
                        // down to the bottom border at 25, the outer border, header separators,
                        // and the info-box lines. Lines are drawn only when a page is finished,
                        // because the final page instead stops its columns at 220.
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 57, 595, 57, 25);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 280, 595, 280, 25);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 340, 595, 340, 25);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 400, 595, 400, 25);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 450, 595, 450, 25);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 510, 595, 510, 25);
                        // Outer border, drawn in four segments, at x 20 and 585 and y 25 and 818.
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 585, 818, 585, 25);
                        // Horizontal rules under the seller block (729), under the dealer line
                        // (705), and above and below the column headings (595 and 570).
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 729, 585, 729);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 705, 585, 705);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 595, 585, 595);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 570, 585, 570);
                        // Vertical divider and two horizontal rules that frame the right-hand info
                        // box and separate the copy name from the invoice details.
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 380, 705, 380, 595);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 380, 685, 585, 685);
                        OblazoPdf.DrawLine(content, "0,0,0", 1, 380, 645, 585, 645);
                        // From here on, all drawing goes to the new page. Every header element
                        // must therefore be drawn again, because nothing carries over between
                        // pages.
                        doc.NewPage();
                        // Resets the cursor to the first item row under the repeated headings.
                        y = 555;
                        // Continuation pages repeat the header, bill-to block, info box and column
                        // headings at the same coordinates as the first page.
                        if (fileExists == true)
                        {
                            OblazoPdf.DrawImage(writer, "Icons/lanvotraTraders.png", 30, 730, 130, 90);
                        }
                        OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, x.voucher.FirstOrDefault().VoucherSeries ?? "", 250, 800, 0);
                        OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 17, 2, x.voucher.FirstOrDefault().BusinessName, 570, 800, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, x.voucher.FirstOrDefault().BranchAdd1 ?? "", 570, 785, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, x.voucher.FirstOrDefault().BranchAdd2 ?? "", 570, 772, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, x.voucher.FirstOrDefault().BranchState + " " + x.voucher.FirstOrDefault().BranchPincode, 570, 759, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "GSTIN : " + x.voucher.FirstOrDefault().BranchGSTIN, 570, 746, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Mobile No. : " + x.voucher.FirstOrDefault().BranchNum, 570, 733, 0);
                        OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Auth. Dealer : Asian Paints, Nerolac Paints, Birla White Putty, Shalimar Paints etc.", 304, 715, 0);
                        // On continuation pages the "Bill To" label uses the regular style rather
                        // than bold.
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Bill To", 23, 690, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Party Name", 23, 678, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Address", 23, 665, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "City", 23, 652, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Pin Code", 23, 639, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Mobile", 23, 626, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "GSTIN", 23, 613, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "State", 23, 599, 0);
                        // Same cash-versus-party choice as on the first page, so every page shows
                        // the same customer.
                        if (!string.IsNullOrEmpty(voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 90, 678, 0);
                            OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashAddress1 ?? "", 90, 665, 0);
                            OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().CashCity ?? "", 90, 652, 0);
                            OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashPincode ?? "", 90, 639, 0);
                            OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 90, 626, 0);
                            OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().CashCustGSTIN ?? "", 90, 613, 0);
                            OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().CashPartyState + "  (" + x.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 90, 599, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BillTo ?? "", 90, 678, 0);
                            OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BAddress1 ?? "", 90, 665, 0);
                            OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BCity ?? "", 90, 652, 0);
                            OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BPincode ?? "", 90, 639, 0);
                            OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BMobile ?? "", 90, 626, 0);
                            OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BGSTIN ?? "", 90, 613, 0);
                            OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BState ?? x.voucher.FirstOrDefault().BGSTCode ?? "", 90, 599, 0);
                        }
                        // The copy name and invoice details are repeated so each page can be
                        // identified on its own.
                        OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, CopyName, 487, 690, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Reverse Charge ", 390, 675, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "No", 485, 675, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Invoice No ", 390, 662, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, voucher.FormatedNumber, 485, 662, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Invoice Date ", 390, 649, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, (Utility.ToDate(voucher.VoucherDate)).ToString("dd-MM-yyyy"), 485, 649, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Bank Name ", 390, 634, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1Name ?? "", 485, 634, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Account No ", 390, 624, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 485, 624, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "IFSC Code ", 390, 614, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1IFSC ?? "", 485, 614, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Branch Name", 390, 604, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1Branch ?? "", 485, 604, 0);

                        // Column headings are redrawn so the next item row at 555 sits under them.
                        OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Sr. No.", 40, 580, 0);
                        OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Description", 135, 580, 0);
                        OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Remark", 295, 580, 0);
                        OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "HSN", 370, 580, 0);
                        OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Qty.", 420, 580, 0);
                        OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Rate", 470, 580, 0);
                        OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Amount", 550, 580, 0);
                    }
                }
                // The totals block occupies the page from 220 down to the bottom border. The last
                // item row sits at y + 20, so it clears 220 only when y is 210 or more. For
                // example, 17 items leave y at 215, with the last row at 235, and fit. 18 items
                // leave y at 195 and force a new page that has headings but no items.
                if (y < 210)
                {
                    // The full-height ruling is drawn again here, because this page is finished
                    // without the totals block.
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 57, 595, 57, 25);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 280, 595, 280, 25);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 340, 595, 340, 25);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 400, 595, 400, 25);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 450, 595, 450, 25);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 510, 595, 510, 25);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 585, 818, 585, 25);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 729, 585, 729);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 705, 585, 705);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 595, 585, 595);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 570, 585, 570);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 380, 705, 380, 595);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 380, 685, 585, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 1, 380, 645, 585, 645);
                    // y is not reset after this break, because the totals code below sets its own
                    // positions.
                    doc.NewPage();
                    // The fresh page gets the complete header so the totals page looks like the
                    // other pages.
                    if (fileExists == true)
                    {
                        OblazoPdf.DrawImage(writer, "Icons/lanvotraTraders.png", 30, 730, 130, 90);
                    }
                    // Same seller block as on every other page.
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, x.voucher.FirstOrDefault().VoucherSeries ?? "", 250, 800, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 17, 2, x.voucher.FirstOrDefault().BusinessName, 570, 800, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, x.voucher.FirstOrDefault().BranchAdd1 ?? "", 570, 785, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, x.voucher.FirstOrDefault().BranchAdd2 ?? "", 570, 772, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, x.voucher.FirstOrDefault().BranchState + " " + x.voucher.FirstOrDefault().BranchPincode, 570, 759, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "GSTIN : " + x.voucher.FirstOrDefault().BranchGSTIN, 570, 746, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Mobile No. : " + x.voucher.FirstOrDefault().BranchNum, 570, 733, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Auth. Dealer : Asian Paints, Nerolac Paints, Birla White Putty, Shalimar Paints etc.", 304, 715, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Bill To", 23, 690, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Party Name", 23, 678, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Address", 23, 665, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "City", 23, 652, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Pin Code", 23, 639, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Mobile", 23, 626, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "GSTIN", 23, 613, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "State", 23, 599, 0);
                    if (!string.IsNullOrEmpty(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 90, 678, 0);
                        OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashAddress1 ?? "", 90, 665, 0);
                        OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().CashCity ?? "", 90, 652, 0);
                        OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashPincode ?? "", 90, 639, 0);
                        OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 90, 626, 0);
                        OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().CashCustGSTIN ?? "", 90, 613, 0);
                        OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().CashPartyState + "  (" + x.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 90, 599, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BillTo ?? "", 90, 678, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BAddress1 ?? "", 90, 665, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BCity ?? "", 90, 652, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BPincode ?? "", 90, 639, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BMobile ?? "", 90, 626, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BGSTIN ?? "", 90, 613, 0);
                        OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().BState ?? x.voucher.FirstOrDefault().BGSTCode ?? "", 90, 599, 0);
                    }
                    // The info box is repeated for the totals-only page.
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, CopyName, 487, 690, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Reverse Charge ", 390, 675, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "No", 485, 675, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Invoice No ", 390, 662, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, voucher.FormatedNumber, 485, 662, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Invoice Date ", 390, 649, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, (Utility.ToDate(voucher.VoucherDate)).ToString("dd-MM-yyyy"), 485, 649, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Bank Name ", 390, 634, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1Name ?? "", 485, 634, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Account No ", 390, 624, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 485, 624, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "IFSC Code ", 390, 614, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1IFSC ?? "", 485, 614, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Branch Name", 390, 604, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, x.voucher.FirstOrDefault().Bank1Branch ?? "", 485, 604, 0);

                    // Headings are drawn even though no item rows follow on this page.
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Sr. No.", 40, 580, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Description", 135, 580, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Remark", 295, 580, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "HSN", 370, 580, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Qty.", 420, 580, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Rate", 470, 580, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "Amount", 550, 580, 0);
                }




                // Final-page ruling. The item columns stop at 220, where the totals block begins.
                OblazoPdf.DrawLine(content, "0,0,0", 1, 57, 595, 57, 220);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 280, 595, 280, 220);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 340, 595, 340, 220);
                // The separator at 400 runs on down to 140. This divides the HSN summary on the
                // left from the totals list on the right.
                OblazoPdf.DrawLine(content, "0,0,0", 1, 400, 595, 400, 140);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 450, 595, 450, 220);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 510, 595, 510, 220);
                // Same border and header rules as the other pages.
                OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 585, 818, 585, 25);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 729, 585, 729);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 705, 585, 705);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 595, 585, 595);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 570, 585, 570);
                // Rules at 220 and 204 frame the totals row. The rule at 204 spans only the
                // right-hand totals side, and the HSN side gets its own rule at 205 further down.
                OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 220, 585, 220);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 400, 204, 585, 204);
                // The rule at 140 closes the summary and totals area. The rule at 110 separates
                // the amount in words from the footer.
                OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 140, 585, 140);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 110, 585, 110);
                // Info-box lines again, since they are drawn once per page.
                OblazoPdf.DrawLine(content, "0,0,0", 1, 380, 705, 380, 595);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 380, 685, 585, 685);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 380, 645, 585, 645);

                // Totals row at 208, directly under the item columns. The quantity total is
                // rounded to a whole number, unlike the two decimals shown on each item row.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, (x.voucher.Sum(o => o.Quantity)).Round(0).ToString(), 420, 208, 0);
                // The item Amount total is shown under the Amount column. It is independent of the
                // grand total printed further down.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 2, Math.Round(x.voucher.Sum(o => o.Amount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 208, 0);

                // The totals list on the right starts at 194 and moves down 10 points per entry.
                y = 194;
                // Each BGST entry is printed as a name and amount row before the Taxable Amount
                // line. It uses the IndianCurrency extension rather than N2.
                foreach (var item in x.BGST)
                {
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, item.Name, 410, y, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 2, item.Amount.Round(2).IndianCurrency(), 580, y, 0);
                    y -= 10;
                }
                // Taxable Amount is summed from the line items and printed at the cursor position
                // left after the BGST entries.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 410, y, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 2, Math.Round(x.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y, 0);
                // When the party GST code differs from the branch GST code, a single IGST row is
                // printed. When the codes are equal, separate CGST and SGST rows are printed.
                if (x.voucher.FirstOrDefault().BGSTCode != x.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // IGST uses only the first row below the taxable amount. The second row stays
                    // blank because the cursor still moves by 30 below.
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "IGST", 410, y - 10, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 2, Math.Round(x.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y - 10, 0);
                }
                else
                {
                    // CGST and SGST take the two rows below the taxable amount.
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "CGST", 410, y - 10, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 2, Math.Round(x.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y - 10, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "SGST", 410, y - 20, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 2, Math.Round(x.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y - 20, 0);
                }
                // The cursor skips three rows in both branches: Taxable Amount plus two tax rows.
                // For example, with no BGST entries, Taxable Amount sits at 194 and the next line
                // at 164.
                y -= 30;
                // AGST entries follow the tax rows, one per 10 points, before the grand total.
                foreach (var item in x.AGST)
                {
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, item.Name, 410, y, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 2, item.Amount.Round(2).IndianCurrency(), 580, y, 0);
                    y -= 10;
                }
                // The grand total lands below all listed rows. A long BGST or AGST list can push
                // it below the rules at 140 and 110.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Total Amount", 410, y, 0);
                // The grand total comes from the Vouchers row, not from a sum of the items. The
                // amount in words uses the same value.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y, 0);

                // Headings for the HSN-wise tax summary, in the left part of the totals band.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "HSN", 40, 208, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Tax. Amt", 100, 208, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "GST %", 165, 208, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "CGST", 230, 208, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "SGST", 290, 208, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "IGST", 350, 208, 0);


                // Vertical separators for the HSN summary, running between 220 and 140 and aligned
                // with its heading positions.
                OblazoPdf.DrawLine(content, "0,0,0", 1, 80, 220, 80, 140);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 150, 220, 150, 140);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 220, 220, 220, 140);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 280, 220, 280, 140);
                OblazoPdf.DrawLine(content, "0,0,0", 1, 340, 220, 340, 140);
                // The underline below the summary headings sits one point above the rule at 204 on
                // the right side.
                OblazoPdf.DrawLine(content, "0,0,0", 1, 20, 205, 400, 205);

                // Summary rows start at 193 and step 10 each, so five HSN rows fit above 140 and
                // further HSN codes are not printed. Each row draws its own half-point underline 2
                // points below its baseline.
                y = 193;
                foreach (var item in x.hsnSummary)
                {
                    if (y < 153)
                        break;
                    // HSN rows use a 9-point font. Each value is right-aligned just inside the
                    // separator to its right.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 9, 0, item.HSNCode, 37, y, 0);
                    // The amounts use the hi-IN culture's currency format, so a null-free value
                    // prints as, for example, ₹1,234.50.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 9, 2, String.Format(provider, "{0:C}", item.TaxableAmount), 145, y, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 9, 2, String.Format(provider, "{0:C}", item.GSTPer), 215, y, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 9, 2, String.Format(provider, "{0:C}", item.CGST), 275, y, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 9, 2, String.Format(provider, "{0:C}", item.SGST), 335, y, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 9, 2, String.Format(provider, "{0:C}", item.IGST), 390, y, 0);
                    // Half-point underline for this row, spanning the summary width to x 400.
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 20, y - 2, 400, y - 2);
                    y -= 10;
                }

                // Amount-in-words band, between the rules at 140 and 110.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 128, 0);
                // ConvertAmount receives the same Vouchers total printed in figures above, so the
                // words and figures match.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(voucher.Amount), 30, 115, 0);
                // The footer terms are listed on the left from 85 down to 32. The signature block
                // is on the right.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 100, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 100, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 2, "For " + x.voucher.FirstOrDefault().BusinessName + "", 580, 85, 0);
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);
                // Sits at y 15, below the border at 25, inside the 15-point page margin.
                OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "1. All disputes subject to Nagina Jurisdiction only.", 28, 85, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "2. Products once sold can not be taken back.", 28, 72, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "3. Used or Damaged Product cannot be considered in warranty.", 28, 59, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "4. Interest will be charged @ 18% per annum if payment is not made.", 28, 46, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "E. & O.E.", 28, 32, 0);
                // Keeps memoryStream open when doc.Close finishes the PDF, so it can still be read
                // afterwards.
                writer.CloseStream = false;
                // Closing the document writes the final page and the PDF trailer. Reading the
                // stream before this point would return an incomplete file.
                doc.Close();
                // Copies the complete PDF out of the stream as the return value.
                var content1 = memoryStream.ToArray();
                return content1;
            }
        }
    }
}
