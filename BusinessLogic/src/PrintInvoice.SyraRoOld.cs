/*
 * Builds a one-voucher A4 invoice as a PDF and returns its bytes. It reads the voucher header row
 * with Dapper and gets the line rows, HSN summary and additional GST entries through GetVoucher,
 * then draws everything at fixed coordinates on the writer's direct content with OblazoPdf
 * helpers. Item rows move down from a running vertical position and start a new page when they run
 * out of room. After the rows come the totals area, HSN summary, charges, amount in words and
 * terms. The local functions DrawPageHeader, DrawTotalsFrame and DrawHsnHeading capture the
 * writer, voucher data and CopyName, so each continuation page can redraw the same frame.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// The id is only ever passed as a Dapper parameter, Request only selects the connection
        /// string, and CopyName is printed in the top right box of every page. The result is the
        /// complete PDF file as a byte array.
        /// </summary>
        public static byte[] SyraRoOld(string id, HttpRequestMessage Request, string CopyName)
        {
            // All database reads happen before any drawing starts. The connection stays open until
            // the bytes are produced and is disposed when the using block ends.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // This header row supplies the cash-customer fields, invoice number, invoice date
                // and the printed grand total. FirstOrDefault gives null when no voucher has this
                // id.
                var v = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();

                // p.voucher holds the line rows, and p.hsnSummary and p.AGST are read further
                // down. Branch, bank and billing-party fields are read from the first line row
                // throughout, so p.voucher is expected to hold at least one row.
                var p = GetVoucher(id, db);
                var st = db.Query<State>("Select * from States").ToList();

                // This culture is used only for the currency formatting of the HSN summary
                // amounts, which gives the rupee symbol and Indian digit grouping, for example
                // 123456.5 as ₹1,23,456.50.
                System.Globalization.CultureInfo myCultureInfo = new System.Globalization.CultureInfo("hi-IN");

                // A4 is 595 by 842 points, and every coordinate below is measured from the
                // bottom-left corner. The drawn border runs from 20 to 585 across and from 25 to
                // 818 up, inside the 15-point margins.
                var document = new Document(PageSize.A4, 15, 15, 15, 15);
                var output = new MemoryStream();
                // The writer streams PDF content into output as the document is built. The bytes
                // are complete only after document.Close.
                var writer = PdfWriter.GetInstance(document, output);
                document.Open();

                // Direct content places text and lines at absolute positions and skips
                // iTextSharp's flowing layout. The same object keeps being used after NewPage, and
                // its drawing then goes to the new current page.
                var cb = writer.DirectContent;

                // The relative path resolves against the process working directory. If the file is
                // missing the logo is simply left out, and isLogo is captured so continuation
                // pages skip it the same way without checking the file again.
                var isLogo = File.Exists("Icons\\SyraRoLogo.png");
                if (isLogo)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\SyraRoLogo.png", 30, 730, 130, 90);
                }

                // These four lines form the outer page border.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                // The band between 729 and 705 holds the dealer line drawn at 715.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 729, 585, 729);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 705, 585, 705);

                // The band between 595 and 570 holds the column titles drawn at 580. The vertical
                // at 380 splits the area between 705 and 595 into the buyer block on the left and
                // the invoice and bank block on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 595, 585, 595);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 570, 585, 570);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 705, 380, 595);

                // The business block hangs off the right edge at x 570, one line every 13 points
                // from 785 down to 733. The business name sits at 17 points, larger than the rest.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, p.voucher.FirstOrDefault().VoucherSeries ?? "", 250, 800, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 2, p.voucher.FirstOrDefault().BusinessName, 570, 800, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, p.voucher.FirstOrDefault().BranchAdd1 ?? "", 570, 785, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, p.voucher.FirstOrDefault().BranchAdd2 ?? "", 570, 772, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, p.voucher.FirstOrDefault().BranchState + " " + p.voucher.FirstOrDefault().BranchPincode, 570, 759, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : " + p.voucher.FirstOrDefault().BranchGSTIN + ", Mobile No. : " + p.voucher.FirstOrDefault().BranchNum, 570, 746, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "(A class Government Contractor and Supplier )", 570, 733, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Auth. Dealer : Havells, Bajaj, Arkaylite, Luminous, Usha, Microtek, Vihan, Standard, Polar, Surya", 304, 715, 0);

                // Labels sit at x 23 and their values at x 90, on rows 13 points apart from 678
                // down to 599. That leaves the 595 line just below the State row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To", 150, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Party Name", 23, 678, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Address", 23, 665, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "City", 23, 652, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Pin Code", 23, 639, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Mobile", 23, 626, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN", 23, 613, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State", 23, 599, 0);

                // A non-empty cash customer name on the header row switches the whole buyer block
                // to the cash-customer fields. Otherwise the billing party fields from the first
                // line row are shown.
                if (!string.IsNullOrEmpty(v.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, v.CashCustomerName ?? "", 90, 678, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, v.CashAddress1 ?? "", 90, 665, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().CashCity ?? "", 90, 652, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, v.CashPincode ?? "", 90, 639, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, v.CashMobile ?? "", 90, 626, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().CashCustGSTIN ?? "", 90, 613, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().CashPartyState + "  (" + p.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 90, 599, 0);
                }
                else
                {
                    // This branch is taken when the cash customer name is null or empty. Each
                    // value falls back to an empty string, except the State line, which joins
                    // state and GST code with a space.
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BillTo ?? "", 90, 678, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BAddress1 ?? "", 90, 665, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BCity ?? "", 90, 652, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BPincode ?? "", 90, 639, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BMobile ?? "", 90, 626, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BGSTIN ?? "", 90, 613, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BState + " " + p.voucher.FirstOrDefault().BGSTCode, 90, 599, 0);
                }

                // These two rules split the right box into three parts: CopyName above 685, the
                // invoice details between 685 and 645, and the bank details below 645.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 685, 585, 685);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 645, 585, 645);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, CopyName, 487, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Reverse Charge ", 390, 671, 0);
                // Reverse charge is always printed as No, whatever the voucher holds.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 485, 671, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice No ", 390, 662, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.FormatedNumber, 485, 662, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice Date ", 390, 653, 0);
                // The date is always printed day first, for example 07-03-2024, whatever the
                // culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(v.VoucherDate).ToString("dd-MM-yyyy"), 485, 653, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bank Name ", 390, 634, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().Bank1Name ?? "", 485, 634, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Account No ", 390, 624, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 485, 624, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "IFSC Code ", 390, 614, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().Bank1IFSC ?? "", 485, 614, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Branch Name", 390, 604, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().Bank1Branch ?? "", 485, 604, 0);

                // The title x positions match the x positions the row loop uses for the same
                // columns. Moving one means moving the other.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Sr. No.", 40, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Description", 135, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Packing", 295, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 370, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty.", 420, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rate", 470, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 550, 580, 0);

                // The header, bill-to and bank blocks and column titles drawn again at the top of each continuation page.
                void DrawPageHeader()
                {
                    // This uses the isLogo value captured from the first page, so the file is not
                    // checked again for each page.
                    if (isLogo == true)
                    {
                        OblazoPdf.DrawImage(writer, "Icons\\SyraRoLogo.png", 30, 730, 130, 90);
                    }
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 729, 585, 729);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 705, 585, 705);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 595, 585, 595);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 570, 585, 570);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 705, 380, 595);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, p.voucher.FirstOrDefault().VoucherSeries ?? "", 250, 800, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 2, p.voucher.FirstOrDefault().BusinessName, 570, 800, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, p.voucher.FirstOrDefault().BranchAdd1 ?? "", 570, 785, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, p.voucher.FirstOrDefault().BranchAdd2 ?? "", 570, 772, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, p.voucher.FirstOrDefault().BranchState + " " + p.voucher.FirstOrDefault().BranchPincode, 570, 759, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : " + p.voucher.FirstOrDefault().BranchGSTIN + ", Mobile No. : " + p.voucher.FirstOrDefault().BranchNum, 570, 746, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "(A class Government Contractor and Supplier )", 570, 733, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Auth. Dealer : Havells, Bajaj, Arkaylite, Luminous, Usha, Microtek, Vihan, Standard, Polar, Surya", 304, 715, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bill To", 150, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Party Name", 23, 678, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Address", 23, 665, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "City", 23, 652, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Pin Code", 23, 639, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Mobile", 23, 626, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN", 23, 613, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State", 23, 599, 0);

                    // The same cash-customer choice as on the first page, so every page shows the
                    // same buyer.
                    if (!string.IsNullOrEmpty(v.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, v.CashCustomerName ?? "", 90, 678, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, v.CashAddress1 ?? "", 90, 665, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().CashCity ?? "", 90, 652, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, v.CashPincode ?? "", 90, 639, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, v.CashMobile ?? "", 90, 626, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().CashCustGSTIN, 90, 613, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().CashPartyState + "  (" + p.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 90, 599, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BillTo ?? "", 90, 678, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BAddress1 ?? "", 90, 665, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BCity ?? "", 90, 652, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BPincode ?? "", 90, 639, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BMobile ?? "", 90, 626, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BGSTIN ?? "", 90, 613, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().BState + " " + p.voucher.FirstOrDefault().BGSTCode, 90, 599, 0);
                    }

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 685, 585, 685);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 380, 645, 585, 645);

                    // CopyName is repeated on every page, so each continuation page carries the
                    // same copy label.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, CopyName, 487, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Reverse Charge ", 390, 671, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 485, 671, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice No ", 390, 662, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, v.FormatedNumber, 485, 662, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice Date ", 390, 653, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(v.VoucherDate).ToString("dd-MM-yyyy"), 485, 653, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bank Name ", 390, 634, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().Bank1Name ?? "", 485, 634, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Account No ", 390, 624, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 485, 624, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "IFSC Code ", 390, 614, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().Bank1IFSC ?? "", 485, 614, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Branch Name", 390, 604, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.voucher.FirstOrDefault().Bank1Branch ?? "", 485, 604, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Sr. No.", 40, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Description", 135, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Packing", 295, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 370, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty.", 420, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rate", 470, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 550, 580, 0);
                }

                // Despite its name, x is the vertical baseline of the current row. It starts 15
                // points below the column titles, while y is the serial number printed in the
                // first column.
                var x = 555;
                var y = 1;
                // Each line row becomes one printed row. Its height is 10 or 20 points, depending
                // on the description branch below.
                foreach (var s in p.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, y.ToString(), 40, x, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, s.Variant ?? "", 295, x, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, s.HSNCode ?? "", 370, x, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, s.Quantity.Round(0).ToString(), 420, x, 0);
                    // Rate and amount are rounded half away from zero to two places, so 2.125
                    // prints as 2.13. N2 then adds group separators under the current thread
                    // culture, not hi-IN.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(s.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 500, x, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(s.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, x, 0);

                    // When Remark2 is present it takes the place of the item name in the
                    // Description column, and the item name is not printed.
                    if (!string.IsNullOrEmpty(s.Remark2))
                    {
                        // Text under 42 characters is drawn as a single line starting at x 62 and
                        // takes one 10-point step.
                        if (s.Remark2.Length < 42)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, s.Remark2, 62, x, 0);
                            x = x - 10;
                        }
                        else
                        {
                            // Longer text is wrapped in a column box from 62 to 278 across and
                            // from x-20 to x+10 up, with 10-point leading. The cursor then moves
                            // 20 points, enough for two lines.
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(s.Remark2, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 62, x - 20, 278, x + 10, 10, Element.ALIGN_TOP);
                            x = x - 20;
                        }
                    }
                    else
                    {
                        // With a plain Remark, the item name is printed and the remark goes 10
                        // points below it, so the row takes 20 points.
                        if (!string.IsNullOrEmpty(s.Remark))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, s.ItemName, 62, x, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, s.Remark ?? "", 62, x - 10, 0);
                            x = x - 20;
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, s.ItemName, 62, x, 0);
                            x = x - 10;
                        }
                    }

                    // Each row is checked after it is drawn. With single-line rows, rows land at
                    // 555, 545 and so on down to 35, and after the 53rd row x is 25, which forces
                    // a new page. The border is at 25.
                    if (x < 30)
                    {
                        // On pages that end inside the item list, the column dividers run the full
                        // height from the 595 line down to the bottom border. They separate Sr.
                        // No., Description, Packing, HSN, Qty., Rate and Amount.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 57, 595, 57, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 280, 595, 280, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 340, 595, 340, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 595, 400, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 450, 595, 450, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 510, 595, 510, 25);

                        // NewPage gives a blank page, so the full header, buyer block, bank block
                        // and column titles are redrawn. Every continuation page looks like
                        // the first one apart from the totals.
                        document.NewPage();

                        // The reset has to come before the next row is drawn, so the continuation
                        // page starts directly below its redrawn column titles.
                        x = 555;
                        DrawPageHeader();
                    }
                    y++;
                }

                // The totals area starts at the 220 line, so the last row must sit at 235 or
                // higher. With 33 single-line rows x ends at exactly 225 and the totals stay on
                // this page. A 34th row leaves x at 215 and pushes them onto a fresh page.
                if (x < 225)
                {
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 57, 595, 57, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 280, 595, 280, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 340, 595, 340, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 595, 400, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 450, 595, 450, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 510, 595, 510, 25);

                    // x is not reset here, because everything drawn after this point uses fixed
                    // coordinates and never reads x again.
                    document.NewPage();

                    DrawPageHeader();
                }

                // The lines of the totals area, drawn here and again on each page the HSN summary continues on.
                void DrawTotalsFrame()
                {
                    // In this frame the column dividers stop at the 220 line. Only the one at 400
                    // continues to 125, which separates the HSN summary on the left from the tax
                    // totals on the right.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 57, 595, 57, 220);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 280, 595, 280, 220);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 340, 595, 340, 220);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 595, 400, 125);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 450, 595, 450, 220);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 510, 595, 510, 220);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 220, 585, 220);
                    // The short rule at 205 closes the totals row on the right half. The
                    // full-width rules at 125 and 110 bound the amount-in-words band.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 205, 585, 205);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 125, 585, 125);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 110, 585, 110);
                }
                DrawTotalsFrame();

                // The totals row at 210 sits under the Qty. and Amount columns. It sums every line
                // row, not only those on the current page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, p.voucher.Sum(o => o.Quantity).Round(0).ToString(), 420, 210, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(p.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 210, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 410, 194, 0);
                // The Taxable Amount line repeats the same rounded sum as the Amount total above
                // it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(p.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 194, 0);

                decimal igst = 0;
                // The first row's BGSTCode is compared with BranchGSTCode. Different codes print
                // one IGST line from the summed IAmt. Equal codes print CGST at 182 and SGST at
                // 169 from the summed CAmt and SAmt.
                if (p.voucher.FirstOrDefault().BGSTCode != p.voucher.FirstOrDefault().BranchGSTCode)
                {
                    igst = p.voucher.Sum(o => o.Rebate2Amount)  + p.voucher.Sum(o => o.Rebate1Amount) + p.voucher.Sum(o => o.IAmt) + p.voucher.Sum(o => o.TAmt) + p.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 410, 182, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(p.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 182, 0);
                }
                else
                {
                    igst = p.voucher.Sum(o => o.Rebate2Amount)  + p.voucher.Sum(o => o.SAmt) + p.voucher.Sum(o => o.CAmt) + p.voucher.Sum(o => o.TAmt) + p.voucher.Sum(o => o.TaxableAmount) + p.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 410, 182, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(p.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 182, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 410, 169, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(p.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 169, 0);
                }

                // The HSN summary heading, drawn here and again on each page the summary continues on.
                void DrawHsnHeading()
                {
                    // The headings sit at 208, inside the band between the 220 and 205 lines, to
                    // the left of the 400 divider.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN", 40, 208, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Tax. Amt", 100, 208, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GST %", 165, 208, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 230, 208, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 290, 208, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 350, 208, 0);

                    // These dividers run down to 125 to mark the summary columns. The ones at 280
                    // and 340 continue frame lines that stop at 220, and the rule at 205 covers
                    // only the left part up to 400.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 80, 220, 80, 125);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 150, 220, 150, 125);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 220, 220, 220, 125);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 280, 220, 280, 125);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 340, 220, 340, 125);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 205, 400, 205);
                }
                DrawHsnHeading();
                // Summary rows are 10 points apart. Rows at 193, 183 and so on down to 133 fit
                // above the 125 line, which is seven rows. An eighth goes on a new page, with the
                // header and the totals area drawn again, where the charges, total amount, amount
                // in words and terms that follow are drawn too.
                int hsnY = 193;
                foreach (var f in p.hsnSummary)
                {
                    if (hsnY < 133)
                    {
                        document.NewPage();
                        DrawPageHeader();
                        DrawTotalsFrame();
                        DrawHsnHeading();
                        hsnY = 193;
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, f.HSNCode, 37, hsnY, 0);
                    // All five values, the GST percentage included, are formatted as hi-IN
                    // currency with the rupee symbol and two decimals.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(myCultureInfo, "{0:C}", f.TaxableAmount), 145, hsnY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(myCultureInfo, "{0:C}", f.GSTPer), 215, hsnY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(myCultureInfo, "{0:C}", f.CGST), 275, hsnY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(myCultureInfo, "{0:C}", f.SGST), 335, hsnY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(myCultureInfo, "{0:C}", f.IGST), 390, hsnY, 0);

                    // A thin 0.5-point rule 2 points below each baseline separates the summary
                    // rows across the left half up to 400.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, hsnY - 2, 400, hsnY - 2);

                    hsnY = hsnY - 10;
                }

                // Additional GST entries are placed from 156 downward in steps of 12, in Serial
                // order, with their amounts right-aligned at 580.
                int footerY = 156;
                // Entries are printed in Serial order whatever order GetVoucher returned them in,
                // so the list order on the invoice is fixed.
                foreach (var f in p.AGST.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, f.Name, 410, footerY, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, f.Amount.ToString("0.00"), 580, footerY, 0);

                    footerY = footerY - 12;
                }

                // The total line sits at 143 or at the next free slot, whichever is lower. With no
                // entries footerY stays 156 and the total goes to 143. One entry leaves 144, which
                // also gives 143, and two entries leave 132, which puts the total at 132.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 410, Math.Min(143, footerY), 0);
                // The grand total comes from the header row v and is not summed from the line rows
                // like the other totals. It is rounded half away from zero to two places.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(v.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, Math.Min(143, footerY), 0);

                // The amount in words fills the band between the 125 and 110 rules, using the same
                // v.Amount as the printed total.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : Rs. " + ConvertAmount(v.Amount), 30, 115, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 100, 0);

                // The certification, the business name and the signatory caption right-align to
                // 580 in the lower right. This leaves the signature space between 85 and 35.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 100, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + p.voucher.FirstOrDefault().BusinessName, 580, 85, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to Lakeview Jurisdiction only.", 28, 85, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. Products once sold can not be taken back.", 28, 72, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. Used or Damaged Product cannot be considered in warranty.", 28, 59, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Interest will be charged @ 18% per annum if payment is not made.", 28, 46, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "E. & O.E.", 28, 32, 0);

                // Without this, closing the document would also close output. The writer then
                // leaves the MemoryStream open for ToArray below.
                writer.CloseStream = false;

                // Close writes the last page and the PDF trailer into output. Reading the bytes
                // any earlier would give an incomplete file.
                document.Close();
                // ToArray copies the finished PDF out of the stream into the array the method
                // returns.
                byte[] bytes = output.ToArray();

                return bytes;

            }
        }
    }
}
