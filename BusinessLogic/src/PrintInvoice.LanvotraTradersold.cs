/*
 * Builds a one-invoice PDF on A4 from the voucher with the given id and returns its bytes. The
 * method first loads the voucher header row and the print data from the database, then draws every
 * label, value and ruling line at fixed coordinates on iTextSharp's direct content. Item rows flow
 * down the page, and when the space runs out the page is closed with a full-height grid and the
 * header block is drawn again on a fresh page. Only the last page gets the totals, tax lines, HSN
 * summary, amount in words and terms. Header fields are all read from the first item row, so the
 * print data must hold at least one row.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF as a byte array. The voucher row matching id supplies the
        /// invoice number, date and total. CopyName is printed unchanged at the top of the
        /// right-hand panel on every page.
        /// </summary>
        public static byte[] LanvotraTradersold(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is opened from the request's connection string and is only needed for
            // the two reads below. The using block disposes it once the PDF bytes are built.
            using (var db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper maps the matching Vouchers row. FirstOrDefault yields null when no row
                // matches, so the later uses of FormatedNumber, VoucherDate and Amount need an
                // existing id.
                var invoice = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // printData carries the item rows in voucher, the BGST and AGST name/amount lists
                // for the totals panel, and hsnSummary for the tax table. Every page header also
                // reads its business, branch, bank and buyer fields from voucher.FirstOrDefault().
                var printData = GetVoucher(id, db);
                // Only the HSN summary cells use this culture. With the "C" format it prints a
                // rupee symbol and Indian digit grouping, so 123456.5 shows as ₹1,23,456.50.
                var culture = new System.Globalization.CultureInfo("hi-IN");

                // A4 is 595 by 842 points with 15pt margins. The margins do not limit the drawing
                // below, because everything is placed at absolute coordinates.
                Document pdfDoc = new Document(PageSize.A4, 15f, 15f, 15f, 15f);
                MemoryStream ms = new MemoryStream();
                // The writer streams PDF output into ms, and the bytes are read back once the
                // document is closed.
                var writer = PdfWriter.GetInstance(pdfDoc, ms);
                pdfDoc.Open();

                // The direct content places text and lines at absolute points measured from the
                // bottom-left corner. A larger y is higher on the page, which is why rowY and
                // footerY count down as rows are added.
                var cb = writer.DirectContent;

                // The relative path resolves against the process's current directory. When the
                // file is missing, every page is drawn without the logo and the rest of the layout
                // is unchanged.
                var hasImage = File.Exists("Icons/lanvotraTraders.png");
                if (hasImage == true)
                {
                    OblazoPdf.DrawImage(writer, "Icons/lanvotraTraders.png", 30, 730, 130, 90);
                }

                //Heading
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printData.voucher.FirstOrDefault().VoucherSeries ?? "", 250, 800);
                // The right-hand heading lines sit 13pt apart from 785 down to 733. That keeps
                // them above the 729 rule that closes the business block.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 2, printData.voucher.FirstOrDefault().BusinessName, 570, 800);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, printData.voucher.FirstOrDefault().BranchAdd1 ?? "", 570, 785);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, printData.voucher.FirstOrDefault().BranchAdd2 ?? "", 570, 772);
                // Plain concatenation turns a null state or pincode into an empty string, so no ??
                // guard is needed here.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, printData.voucher.FirstOrDefault().BranchState + " " + printData.voucher.FirstOrDefault().BranchPincode, 570, 759);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : " + printData.voucher.FirstOrDefault().BranchGSTIN, 570, 746);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Mobile No. : " + printData.voucher.FirstOrDefault().BranchNum, 570, 733);
                // This single line sits in the band between the 729 and 705 rules.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Auth. Dealer : Asian Paints, Nerolac Paints, Birla White Putty, Shalimar Paints etc.", 304, 715);

                // The buyer labels occupy the left panel, from 690 down to 599, and the values
                // line up at x 90 on the same baselines.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bill To", 23, 690);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Party Name", 23, 678);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Address", 23, 665);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "City", 23, 652);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Pin Code", 23, 639);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Mobile", 23, 626);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN", 23, 613);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State", 23, 599);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BillTo ?? "", 90, 678);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BAddress1 ?? "", 90, 665);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BCity ?? "", 90, 652);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BPincode ?? "", 90, 639);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BMobile ?? "", 90, 626);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BGSTIN ?? "", 90, 613);
                // The state name is printed when present. Otherwise the buyer's GST code is
                // printed, and otherwise nothing.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (printData.voucher.FirstOrDefault().BState ?? (printData.voucher.FirstOrDefault().BGSTCode ?? "")), 90, 599);

                // The copy label is the first line of the right panel, above the 685 rule drawn at
                // x 380 and beyond.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, CopyName, 487, 690);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Reverse Charge ", 390, 675);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 485, 675);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice No ", 390, 662);
                // The invoice number and date come from the Vouchers row, not from the print data.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, invoice.FormatedNumber, 485, 662);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice Date ", 390, 649);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(invoice.VoucherDate).ToString("dd-MM-yyyy"), 485, 649);

                // The bank details sit below the 645 rule and fill the panel down to the 595 rule
                // that starts the item table.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bank Name ", 390, 634);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1Name ?? "", 485, 634);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Account No ", 390, 624);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 485, 624);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "IFSC Code ", 390, 614);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1IFSC ?? "", 485, 614);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Branch Name", 390, 604);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1Branch ?? "", 485, 604);

                // These column headings sit in the band between the 595 and 570 rules. The
                // vertical rules at 57, 280, 340, 400, 450 and 510 split the columns.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Sr. No.", 40, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Description", 135, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Remark", 295, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 370, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty.", 420, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rate", 470, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 550, 580);

                // The first item row is drawn at 555, just under the 570 heading rule. Each later
                // row goes 20pt lower, and serial numbers the rows across all pages.
                int rowY = 555, serial = 1;

                foreach (var o in printData.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, serial.ToString(), 40, rowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, o.ItemName, 62, rowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, o.Remark ?? "", 295, rowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, o.HSNCode ?? "", 370, rowY);
                    // Quantity keeps two decimals through Extensions.Round. Rate and Amount below
                    // round half away from zero, so 12.345 prints as 12.35. N2 then adds the
                    // current culture's grouping, for example 1234.5 becomes 1,234.50.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Extensions.Round(o.Quantity, 2).ToString(), 420, rowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(o.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 500, rowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(o.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, rowY);

                    rowY = rowY - 20;
                    serial = serial + 1;

                    // Worked through: after k rows rowY is 555 − 20k, which first drops below 30
                    // at k = 27 (555 − 540 = 15). The 27th row lands at 35, just above the 25
                    // bottom rule, so a full page holds 27 rows.
                    if (rowY < 30)
                    {
                        // A continuation page has no footer, so the column rules run from the
                        // table top at 595 all the way to the 25 bottom rule.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 57, 595, 57, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 280, 595, 280, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 340, 595, 340, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400, 595, 400, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 450, 595, 450, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 510, 595, 510, 25);

                        // These four lines are the page frame: top 818, bottom 25, left 20, right
                        // 585.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585, 818, 585, 25);

                        // These are the horizontal rules below the business block (729), the
                        // dealer line (705), and above (595) and below (570) the column headings.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 729, 585, 729);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 705, 585, 705);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 595, 585, 595);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 570, 585, 570);

                        // The 380 vertical splits the buyer panel from the invoice and bank panel.
                        // 685 and 645 separate the copy label, invoice details and bank details.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 380, 705, 380, 595);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 380, 685, 585, 685);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 380, 645, 585, 645);

                        // cb stays valid after this call because it is the writer's direct
                        // content, which draws on whichever page is current.
                        pdfDoc.NewPage();

                        // The next item row starts at the top of the new page's table. Nothing
                        // else is carried over except serial.
                        rowY = 555;

                        if (hasImage == true)
                        {
                            OblazoPdf.DrawImage(writer, "Icons/lanvotraTraders.png", 30, 730, 130, 90);
                        }

                        // This block repeats the first-page header exactly, and the block after
                        // the loop repeats it a third time. A layout change must be made in all
                        // three places or the pages will differ.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printData.voucher.FirstOrDefault().VoucherSeries ?? "", 250, 800);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 2, printData.voucher.FirstOrDefault().BusinessName, 570, 800);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, printData.voucher.FirstOrDefault().BranchAdd1 ?? "", 570, 785);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, printData.voucher.FirstOrDefault().BranchAdd2 ?? "", 570, 772);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, printData.voucher.FirstOrDefault().BranchState + " " + printData.voucher.FirstOrDefault().BranchPincode, 570, 759);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : " + printData.voucher.FirstOrDefault().BranchGSTIN, 570, 746);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Mobile No. : " + printData.voucher.FirstOrDefault().BranchNum, 570, 733);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Auth. Dealer : Asian Paints, Nerolac Paints, Birla White Putty, Shalimar Paints etc.", 304, 715);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bill To", 23, 690);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Party Name", 23, 678);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Address", 23, 665);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "City", 23, 652);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Pin Code", 23, 639);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Mobile", 23, 626);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN", 23, 613);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State", 23, 599);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BillTo ?? "", 90, 678);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BAddress1 ?? "", 90, 665);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BCity ?? "", 90, 652);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BPincode ?? "", 90, 639);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BMobile ?? "", 90, 626);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BGSTIN ?? "", 90, 613);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (printData.voucher.FirstOrDefault().BState ?? (printData.voucher.FirstOrDefault().BGSTCode ?? "")), 90, 599);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, CopyName, 487, 690);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Reverse Charge ", 390, 675);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 485, 675);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice No ", 390, 662);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, invoice.FormatedNumber, 485, 662);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice Date ", 390, 649);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(invoice.VoucherDate).ToString("dd-MM-yyyy"), 485, 649);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bank Name ", 390, 634);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1Name ?? "", 485, 634);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Account No ", 390, 624);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 485, 624);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "IFSC Code ", 390, 614);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1IFSC ?? "", 485, 614);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Branch Name", 390, 604);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1Branch ?? "", 485, 604);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Sr. No.", 40, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Description", 135, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Remark", 295, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 370, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty.", 420, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rate", 470, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 550, 580);
                    }
                }

                // The footer needs the area from 220 down. After k rows on the last page rowY is
                // 555 − 20k. Seventeen rows end at 235, leaving rowY at 215, and the footer stays
                // on that page. An eighteenth row moves rowY to 195, so the page is closed and the
                // footer goes onto a fresh page with an empty table.
                if (rowY < 210)
                {
                    // The page being closed gets the same full-height grid as in the loop, since
                    // the footer will not be drawn on it.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 57, 595, 57, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 280, 595, 280, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 340, 595, 340, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400, 595, 400, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 450, 595, 450, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 510, 595, 510, 25);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585, 818, 585, 25);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 729, 585, 729);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 705, 585, 705);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 595, 585, 595);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 570, 585, 570);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 380, 705, 380, 595);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 380, 685, 585, 685);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 380, 645, 585, 645);

                    // The new page receives only the header and column headings below. The grid
                    // and footer that follow are drawn on it.
                    pdfDoc.NewPage();

                    if (hasImage == true)
                    {
                        OblazoPdf.DrawImage(writer, "Icons/lanvotraTraders.png", 30, 730, 130, 90);
                    }

                    // This is the third copy of the header, drawn for the page that will hold only
                    // the footer.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printData.voucher.FirstOrDefault().VoucherSeries ?? "", 250, 800);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 2, printData.voucher.FirstOrDefault().BusinessName, 570, 800);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, printData.voucher.FirstOrDefault().BranchAdd1 ?? "", 570, 785);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, printData.voucher.FirstOrDefault().BranchAdd2 ?? "", 570, 772);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, printData.voucher.FirstOrDefault().BranchState + " " + printData.voucher.FirstOrDefault().BranchPincode, 570, 759);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : " + printData.voucher.FirstOrDefault().BranchGSTIN, 570, 746);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Mobile No. : " + printData.voucher.FirstOrDefault().BranchNum, 570, 733);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Auth. Dealer : Asian Paints, Nerolac Paints, Birla White Putty, Shalimar Paints etc.", 304, 715);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bill To", 23, 690);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Party Name", 23, 678);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Address", 23, 665);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "City", 23, 652);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Pin Code", 23, 639);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Mobile", 23, 626);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN", 23, 613);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State", 23, 599);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BillTo ?? "", 90, 678);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BAddress1 ?? "", 90, 665);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BCity ?? "", 90, 652);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BPincode ?? "", 90, 639);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BMobile ?? "", 90, 626);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().BGSTIN ?? "", 90, 613);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (printData.voucher.FirstOrDefault().BState ?? (printData.voucher.FirstOrDefault().BGSTCode ?? "")), 90, 599);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, CopyName, 487, 690);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Reverse Charge ", 390, 675);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 485, 675);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice No ", 390, 662);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, invoice.FormatedNumber, 485, 662);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice Date ", 390, 649);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(invoice.VoucherDate).ToString("dd-MM-yyyy"), 485, 649);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Bank Name ", 390, 634);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1Name ?? "", 485, 634);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Account No ", 390, 624);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 485, 624);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "IFSC Code ", 390, 614);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1IFSC ?? "", 485, 614);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Branch Name", 390, 604);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printData.voucher.FirstOrDefault().Bank1Branch ?? "", 485, 604);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Sr. No.", 40, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Description", 135, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Remark", 295, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 370, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty.", 420, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rate", 470, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 550, 580);
                }

                // On the final page the item columns stop at the 220 footer rule. The 400 line
                // runs on to 140 and divides the HSN summary on the left from the totals panel on
                // the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 57, 595, 57, 220);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 280, 595, 280, 220);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 340, 595, 340, 220);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400, 595, 400, 140);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 450, 595, 450, 220);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 510, 595, 510, 220);

                // The frame and header rules repeat those of full pages. Only the column rules
                // above are shortened.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585, 818, 585, 25);

                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 729, 585, 729);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 705, 585, 705);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 595, 585, 595);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 570, 585, 570);

                // The 220 rule closes the item table, and the 204 rule spans only the totals panel
                // under the quantity and amount totals row.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 220, 585, 220);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400, 204, 585, 204);

                // The 140 and 110 rules frame the band that holds the amount in words at 128 and
                // 115.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 140, 585, 140);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 110, 585, 110);

                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 380, 705, 380, 595);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 380, 685, 585, 685);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 380, 645, 585, 645);

                // The quantity total is rounded to whole units, unlike the per-row quantities
                // shown with two decimals. Both totals sit on the 208 baseline between the 220 and
                // 204 rules.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Extensions.Round(printData.voucher.Sum(o => o.Quantity), 0).ToString(), 420, 208);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printData.voucher.Sum(o => o.Amount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 208);

                // footerY moves down 10pt for each line in the totals panel. Each BGST entry takes
                // one line before the taxable amount.
                int footerY = 194;
                foreach (var bgst in printData.BGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, bgst.Name, 410, footerY);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, bgst.Amount.Round(2).IndianCurrency(), 580, footerY);
                    footerY = footerY - 10;
                }

                // The taxable amount is the sum of the rows' TaxableAmount, printed on the line
                // after the last BGST entry.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 410, footerY);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printData.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY);

                decimal grandTotal = 0;

                // The choice depends on whether the buyer's GST code equals the branch's. A
                // different code gives one IGST line, and a matching code gives CGST and SGST
                // lines. Each line totals the matching per-row amount.
                if (printData.voucher.FirstOrDefault().BGSTCode != printData.voucher.FirstOrDefault().BranchGSTCode)
                {
                    grandTotal = printData.voucher.Sum(o => o.Rebate2Amount) + printData.voucher.Sum(o => o.Rebate1Amount) + printData.voucher.Sum(o => o.IAmt) + printData.voucher.Sum(o => o.TAmt) + printData.voucher.Sum(o => o.TaxableAmount);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 410, footerY - 10);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printData.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY - 10);
                }
                else
                {
                    grandTotal = printData.voucher.Sum(o => o.Rebate2Amount) + printData.voucher.Sum(o => o.SAmt) + printData.voucher.Sum(o => o.CAmt) + printData.voucher.Sum(o => o.TAmt) + printData.voucher.Sum(o => o.TaxableAmount) + printData.voucher.Sum(o => o.Rebate1Amount);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 410, footerY - 10);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printData.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY - 10);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 410, footerY - 20);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printData.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY - 20);
                }

                // The step of 30 leaves room for two tax lines either way, so in the IGST case one
                // line stays blank. For example, with one BGST entry the taxable amount is at 184,
                // CGST at 174, SGST at 164, and the next line starts at 154.
                footerY = footerY - 30;

                // AGST entries are listed after the tax lines, each 10pt lower than the last.
                foreach (var agst in printData.AGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, agst.Name, 410, footerY);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, agst.Amount.Round(2).IndianCurrency(), 580, footerY);
                    footerY = footerY - 10;
                }

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 410, footerY);
                // The total is the stored voucher amount, not a sum of the lines printed above it.
                // The amount in words below uses the same value.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(invoice.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY);

                // These headings form the HSN summary table at the left of the footer. They share
                // the 208 baseline with the quantity and amount totals.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN", 40, 208);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Tax. Amt", 100, 208);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GST %", 165, 208);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 230, 208);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 290, 208);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 350, 208);

                // These vertical rules split the summary's six columns between the 220 and 140
                // rules. They stop at x 340, and the 400 rule drawn earlier closes the table.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 80, 220, 80, 140);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 150, 220, 150, 140);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 220, 220, 220, 140);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 280, 220, 280, 140);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 340, 220, 340, 140);

                // This rule under the summary headings runs only as far as the 400 divider.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20, 205, 400, 205);

                // Summary rows start at 193, just under the 205 rule, and step down 10pt. Only
                // five rows (193 to 153) fit before the 140 rule, so further HSN codes are not
                // printed in the summary.
                int hsnY = 193;

                // Each summary row is followed by a thin 0.5pt rule 2pt below its baseline, which
                // separates it from the next row 10pt lower.
                foreach (var hsn in printData.hsnSummary)
                {
                    if (hsnY < 153)
                        break;
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, hsn.HSNCode, 37, hsnY);
                    // The amount cells are formatted with the hi-IN culture, so they show the
                    // rupee symbol and Indian grouping regardless of the server's culture.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(culture, "{0:C}", hsn.TaxableAmount), 145, hsnY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(culture, "{0:C}", hsn.GSTPer), 215, hsnY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(culture, "{0:C}", hsn.CGST), 275, hsnY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(culture, "{0:C}", hsn.SGST), 335, hsnY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(culture, "{0:C}", hsn.IGST), 390, hsnY);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, hsnY - 2, 400, hsnY - 2);
                    hsnY = hsnY - 10;
                }

                // The amount in words sits between the 140 and 110 rules. ConvertAmount spells out
                // invoice.Amount, the same figure printed as the Total Amount.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 128);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(invoice.Amount), 30, 115);

                // The terms heading starts the block below the 110 rule. The numbered terms follow
                // at 13pt steps from 85 down to 32.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 100);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 100);

                // The signature block is placed at x 580 like the amount column, from 85 down to
                // 35, opposite the terms.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + printData.voucher.FirstOrDefault().BusinessName, 580, 85);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35);

                // This line sits at 15, below the 25 bottom rule of the frame.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to Nagina Jurisdiction only.", 28, 85);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. Products once sold can not be taken back.", 28, 72);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. Used or Damaged Product cannot be considered in warranty.", 28, 59);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Interest will be charged @ 18% per annum if payment is not made.", 28, 46);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "E. & O.E.", 28, 32);

                // Closing the document writes the rest of the PDF into ms. With CloseStream false
                // the writer leaves ms open, and ToArray then copies the finished bytes.
                writer.CloseStream = false;
                pdfDoc.Close();

                // The array is the whole PDF. A new MemoryStream and Document are created on every
                // call, so no drawing state is shared between calls.
                byte[] bytes = ms.ToArray();

                return bytes;
            }
        }
    }
}
