/*
 * Builds two kinds of voucher printout as single-page PDFs in memory and returns the bytes. Each
 * method opens a SQL connection from the request and reads the voucher's own row from Vouchers by
 * id. It then calls GetVoucher for the line rows and draws borders and text at fixed point
 * coordinates on the writer's direct content through the OblazoPdf helpers. Header fields such as
 * business, branch and party come from the first line row, while the number, date and total come
 * from the Vouchers row. JMCNote lays out an A4 ledger note, and EstimatePurchase an A5 item sheet
 * that carries a copy label.
 */
using System;
using System.Linq;

using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.IO;

using Dapper;
using System.Globalization;
using BusinessLogic.Models;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Renders an A4 note with a business header, the credit ledger party, and numbered debit
        /// ledger lines with amounts, followed by the total in figures and words.
        /// </summary>
        public static Byte[] JMCNote(string id, System.Net.Http.HttpRequestMessage Request, string CopyName)
        {
            // Both queries run on this connection, which is disposed when the method returns the
            // bytes.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Supplies the formatted number, date and total amount; FirstOrDefault yields null
                // when no row has this id.
                var voucherInfo = db.Query<BusinessLogic.Models.Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                // Each element of Values.voucher is one line row that also repeats the business,
                // branch and party fields, which the header reads from the first element.
                var Values = GetVoucher(id, db);
                CultureInfo hindi = new CultureInfo("hi-IN");

                //Set up Your Page
                Document MyDoc = new Document(PageSize.A4, 15f, 15f, 15f, 15f); // All Margin Set 15 points
                // The PDF is written into this stream and copied out with ToArray once the
                // document is closed.
                MemoryStream memoryFile = new MemoryStream();

                //Creating instace of the PDF Writer Class which is in iTextSharp.text.pdf.PdfWriter NameSpace
                PdfWriter writer = PdfWriter.GetInstance(MyDoc, memoryFile);
                // The document must be open before anything is drawn on the direct content.
                MyDoc.Open(); //Open Document to write

                //Create object of the Direct Content Class Which inside the iTextSharp.text.pdf.PdfContentByte
                PdfContentByte cb = writer.DirectContent;

                // Coordinates are in points from the bottom-left corner; A4 is about 595 by 842,
                // so this frame from x 25 to 570 and y 30 to 815 sits inside the page.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 25, 815, 570, 815);//Top Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 25, 30, 25, 815);//Left Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 570, 30, 570, 815);//Right Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 25, 30, 570, 30);//Bottom Border

                // These verticals at x 60 and 490 run from the column header rule at 590 down to
                // 120, separating serial, ledger name and amount columns.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 60, 590, 60, 120);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 490, 590, 490, 120);
                // Across this layout, left-placed text passes 0 before the string, centred titles
                // pass 1, and right-edge figures such as the amounts at x 560 pass 2.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 18, 0, Values.voucher.FirstOrDefault().BusinessName ?? "", 30, 785, 0); // 18 Font Size
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, ((Values.voucher.FirstOrDefault().BranchAdd1) + " " + (Values.voucher.FirstOrDefault().BranchAdd2)), 30, 770, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, Values.voucher.FirstOrDefault().BranchCity, 30, 755, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "GSTIN : " + Values.voucher.FirstOrDefault().BranchGSTIN, 30, 740, 0);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 25, 730, 570, 730);//-- Second Border
                // The voucher series is used as the centred page title at x 300, the middle of the
                // frame.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 13, 1, Values.voucher.FirstOrDefault().VoucherSeries ?? "", 300, 714, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 25, 710, 570, 710);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, "Credit Ledger : ", 30, 695, 0);
                // Column text wraps a long party name inside the box from x 30 to 300 and y 657 to
                // 690, keeping it clear of the number panel that starts at x 320.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Values.voucher.FirstOrDefault().BillTo ?? "", FontFactory.GetFont("Helvetica-Bold", 11, 0, BaseColor.Black))), 30, 657, 300, 690, 15, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Values.voucher.FirstOrDefault().BAddress1 + " " + Values.voucher.FirstOrDefault().BAddress2, 30, 645, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Values.voucher.FirstOrDefault().BCity ?? "", 30, 630, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Values.voucher.FirstOrDefault().BState ?? "", 30, 615, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Values.voucher.FirstOrDefault().BGSTIN ?? "", 30, 600, 0);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 25, 590, 570, 590);//-- Third Border
                // Splits the party block on the left from the number and date block on the right,
                // between the rules at 710 and 590.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 320, 710, 320, 590);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, Values.voucher.FirstOrDefault().VoucherSeries + " No. :", 325, 680, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, voucherInfo.FormatedNumber ?? "", 325, 665, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, Values.voucher.FirstOrDefault().VoucherSeries + " Date :", 325, 650, 0);
                // Prints the date as a two-digit day, an abbreviated month name and a four-digit
                // year, separated by hyphens.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 11, 0, Utility.ToDate(voucherInfo.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 325, 635, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "S.No.", 30, 575, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Debit Ledger", 70, 575, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Amount", 560, 575, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 25, 570, 570, 570);
                // j is the baseline of the first row, 18 points under the rule at 570, and drops
                // 12 per row. Row n sits at 552 - 12(n-1), so row 35 lands at 144 and row 36 at
                // 132, below the total rule at 140.
                int j = 552;
                int i = 1;
                // Rows are ordered by Serial, but the printed number is the running counter i,
                // starting at 1 whatever the Serial values are.
                foreach (var item in Values.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, i.ToString(), 45, j, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, item.M1Name ?? "", 70, j, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, item.Amount.IndianCurrency(), 560, j, 0);
                    j = j - 12;
                    i++;
                }
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 25, 140, 570, 140);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Total :", 75, 125, 0);
                // The total comes from the Vouchers row, not from summing the printed line
                // amounts.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, voucherInfo.Amount.IndianCurrency(), 560, 125, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 25, 120, 570, 120);
                // ConvertAmount supplies the amount in words, which follows the fixed "Rs."
                // prefix.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IN WORDS:-Rs." + ConvertAmount(voucherInfo.Amount), 30, 105, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 25, 100, 570, 100);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, "For " + Values.voucher.FirstOrDefault().BusinessName, 560, 85, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, "Authorized Signatory", 560, 40, 0);

                //Close an instance of Document
                writer.CloseStream = false;
                // With CloseStream false, closing the document completes the PDF without closing
                // memoryFile, which is then read with ToArray.
                MyDoc.Close();
                //Close your Document

                Byte[] File = memoryFile.ToArray();
                return File;
            }
        }

        /// <summary>
        /// Renders an A5 estimate with the party, reference number and date, an item grid of
        /// quantity, MRP, net rate and amount, and the total; CopyName labels the copy in the top
        /// right corner.
        /// </summary>
        public static Byte[] EstimatePurchase(string id, System.Net.Http.HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Gives the reference number, the date and the total amount used below.
                var voucherInfo = db.Query<BusinessLogic.Models.Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                var Values = GetVoucher(id, db);
                CultureInfo hindi = new CultureInfo("hi-IN");

                //Set up Your Page
                Document MyDoc = new Document(PageSize.A5, 15f, 15f, 15f, 15f); // All Margin Set 15 points
                MemoryStream memoryFile = new MemoryStream();

                //Creating instace of the PDF Writer Class which is in iTextSharp.text.pdf.PdfWriter NameSpace
                PdfWriter writer = PdfWriter.GetInstance(MyDoc, memoryFile);
                MyDoc.Open(); //Open Document to write

                //Create object of the Direct Content Class Which inside the iTextSharp.text.pdf.PdfContentByte
                PdfContentByte cb = writer.DirectContent;

                //Print Title
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, Values.voucher.FirstOrDefault().VoucherSeries ?? "", 200, 570, 0);
                // The copy label is right-aligned at x 405, just inside the right border at 410.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 2, CopyName, 405, 570, 0);
                // Concatenation turns null parts into empty text, so this address string is never
                // null.
                string BillToAddress = (Values.voucher.FirstOrDefault().BAddress1 + " " + Values.voucher.FirstOrDefault().BAddress2 + Values.voucher.FirstOrDefault().BCity);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "From,", 20, 515, 0);
                // The party name from BillTo is printed under "From," as the sender of the
                // estimate.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, Values.voucher.FirstOrDefault().BillTo, 30, 505, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, BillToAddress ?? "", 30, 490, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Phone : " + Values.voucher.FirstOrDefault().BMobile, 30, 475, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "T.I.N : " + Values.voucher.FirstOrDefault().BGSTIN, 30, 460, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Voucher No. ", 280, 490, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Voucher Date ", 280, 475, 0);

                // This layout shows ReferenceNumber as the voucher number, where JMCNote shows
                // FormatedNumber.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucherInfo.ReferenceNumber ?? "", 360, 490, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Utility.ToDate(voucherInfo.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 360, 475, 0);

                // A5 is about 420 by 595 points; the frame runs from x 15 to 410 and from y 25 to
                // 450.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 450, 410, 450);//Top Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 450, 15, 25);//Left Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 25, 410, 25);//Bottom Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 410, 450, 410, 25);//Right Border

                // The header band between 450 and 425 holds the column labels at y 435, with the
                // two-word saving label split over y 440 and 430.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 425, 410, 425);//--- Second Border

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "S.No.", 15, 435, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Particulars", 50, 435, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Qty", 220, 435, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "M.R.P", 255, 435, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Net Rate", 295, 435, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Your", 335, 440, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Saving", 335, 430, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Amount", 405, 435, 0);


                // The item grid ends at this rule; the verticals below split it into serial,
                // particulars, qty, MRP, net rate, saving and amount columns.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 15, 200, 410, 200);//--- Third Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 45, 450, 45, 200);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 200, 450, 200, 200);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 240, 450, 240, 200);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 275, 450, 275, 200);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 315, 450, 315, 200);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 355, 450, 355, 200);

                // Row n sits at 405 - 12(n-1), so row 17 lands at 213 and row 18 at 201, right
                // above the grid's bottom rule at 200.
                int j = 405;
                int i = 1;
                foreach (var item in Values.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 1, i.ToString(), 27, j, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, item.ItemName ?? "", 53, j, 0);
                    // N2 gives two decimals with group separators in the current culture, for
                    // example 1234.5 as "1,234.50" under en-US.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 1, item.Quantity.ToString("N2") ?? "", 220, j, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 1, item.MRP.ToString("N2") ?? "", 255, j, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 1, item.Rate.ToString("N2") ?? "", 295, j, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, item.Amount.IndianCurrency(), 405, j, 0);
                    j = j - 12;
                    i++;
                }

                // The amount in words wraps inside the box from x 20 to 290 and y 70 to 100 with
                // 10-point leading, left of the Total label at x 300.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("IN WORDS:-Rs." + ConvertAmount(voucherInfo.Amount), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 20, 70, 290, 100, 10, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Total", 300, 70, 0);
                // The total again comes from the Vouchers row and is right-aligned at x 400.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, voucherInfo.Amount.IndianCurrency(), 400, 70, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "For " + Values.voucher.FirstOrDefault().BusinessName, 400, 55, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Authorized Signatory", 400, 15, 0);

                //Close an instance of Document
                writer.CloseStream = false;
                // As in JMCNote, the stream stays open after Close so ToArray can read the
                // finished PDF.
                MyDoc.Close();
                //Close your Document

                Byte[] File = memoryFile.ToArray();
                return File;
            }
        }
    }
}
