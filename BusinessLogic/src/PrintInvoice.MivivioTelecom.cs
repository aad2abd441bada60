/*
 * Builds a GST tax invoice as an A4 PDF and returns its bytes. It reads the voucher row by id and
 * a print model from GetVoucher, both over one SQL connection. Everything is drawn at fixed point
 * coordinates on iTextSharp's direct content: a header block, one 16-point row per item, then a
 * footer with totals, an HSN tax summary, tax lines and the amount in words. Header fields come
 * from the first item row of the print model, so that model needs at least one row. When item rows
 * pass the bottom border, or leave too little room for the footer, the page is closed with column
 * rules and the whole header is redrawn on a new page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using Dapper;
using BusinessLogic.Models;
using Microsoft.Win32;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Security.Policy;
using System.Net.Mail;
using System.Data.Common;
using Zen.Barcode;
using System.Drawing.Printing;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Dynamic;
using System.Net.Http.Formatting;
using Newtonsoft.Json;


namespace BusinessLogic
{
    static public partial class PrintInvoice
    {
        /// <summary>
        /// id selects the voucher in both queries. Request is used only to resolve the connection
        /// string. CopyName is printed in the top-right corner of every page, including pages added
        /// by page breaks. The result is the complete PDF as a byte array.
        /// </summary>
        public static byte[] MivivioTelecom(string id, HttpRequestMessage Request,string CopyName)
        {
            
            // The connection string is taken from the incoming request. Both queries share this
            // connection, which is disposed only after the PDF bytes have been copied out.
            using (IDbConnection dbConnection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                // Dapper sends id as the @Id parameter instead of splicing it into the SQL. This
                // row supplies the invoice number, date, transport fields and the stored grand
                // total. If no row matches, voucher is null and the first read of it,
                // FormatedNumber in the header, throws NullReferenceException.
                Voucher voucher = dbConnection.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();

                // GetVoucher supplies the rest of the page. Its voucher list gives the item rows,
                // and its first entry also gives the seller, branch, consignee, buyer and bank
                // fields that the header reads through FirstOrDefault. hsnSummary feeds the HSN
                // table, and BGST and AGST feed the extra tax lines in the footer.
                PrintFormat mf = GetVoucher(id, dbConnection);

                // hi-IN is used only by the "{0:C}" formats in the HSN summary. These print with
                // the rupee sign and Indian digit grouping, three digits and then pairs, so
                // 123456.5 shows as 1,23,456.50.
                var culture = new CultureInfo("hi-IN");

                // A4 with all margins at zero. Every drawing call below works in raw PDF points
                // from the bottom-left corner of the 595 by 842 page, and the border spans x 25 to
                // 580 and y 25 to 801.
                Document document = new Document(PageSize.A4, 0, 0, 0, 0);
                MemoryStream memoryStream = new MemoryStream();
                // GetInstance ties the document to memoryStream, so the whole PDF is built in
                // memory and never written to disk.
                var write = iTextSharp.text.pdf.PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                // Content is placed on DirectContent at fixed coordinates, not through document
                // flow. After NewPage, the same object draws onto whichever page is current, so cb
                // is reused across every page.
                PdfContentByte cb = write.DirectContent;

                   
                    // The logo path is relative, so it resolves against the process's current
                    // directory. When the file is missing, the header prints without a logo and
                    // nothing fails.
                    if (File.Exists("Icons\\logo.png") == true)
                    {
                        OblazoPdf.DrawImage(write, "Icons\\logo.png", 32, 745, 70f, 45f);
                    }
                
                
                // Outer page border, drawn as four lines: top, bottom, left and right.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 801, 580, 801);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 25, 580, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 801, 25, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 801, 580, 25);

                // The rules at 575 and 550 bound the column-title band of the item table. The
                // first item row sits 10 points below the 550 rule.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 575, 580, 575);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 550, 580, 550);

                // Header dividers. The rule at 765 splits the invoice-number and date box from the
                // challan and vehicle box on the right. The rule at 725 closes the seller block,
                // and 647 separates the consignee block from the buyer and bank area. The vertical
                // at x 450 splits the right-hand boxes from 801 down to 647.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 340, 765, 580, 765);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 725, 580, 725);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 647, 580, 647);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 450, 801, 450, 647);

                // This rectangle covers the same 550 to 575 band as the two rules above. It is
                // drawn before the column titles, so the titles land on top of it.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 25, 550, 580, 550, 580, 575, 25, 575, 0.5f);

                // The voucher series is printed upper-cased as the page title, with an empty
                // string when it is null.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, (mf.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 315, 810, 0);
               // CopyName is the only caller-supplied text on the page. It is redrawn at the same
               // spot after each page break.
               OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 585, 803, 0);

                // Seller block beside the logo, starting at x 103. In the label-and-value pairs
                // below, the label sits at x 103 and the value at x 143.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 3, mf.voucher.FirstOrDefault().BusinessName.ToUpper(), 103, 784, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (mf.voucher.FirstOrDefault().BranchAdd1 ?? "").ToUpper(), 103, 771, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BranchCity, 103, 760, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "GSTIN- ", 103, 749, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (mf.voucher.FirstOrDefault().BranchGSTIN ?? ""), 143, 749, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Email- "+mf.voucher.FirstOrDefault().BranchEmail, 103, 738, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BranchEmail ?? "", 143, 738, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Phone- "+mf.voucher.FirstOrDefault().BranchNum, 103, 727, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (mf.voucher.FirstOrDefault().BranchNum ?? ""), 143, 727, 0);

                // Right-hand header. Labels sit at y 785 and 750, with their bold values 15 points
                // lower. Invoice number and date sit above the 765 rule, and challan and vehicle
                // numbers sit below it.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Invoice No - ", 350, 785, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, (voucher.FormatedNumber ?? ""), 354, 770, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Dated- ", 455, 785, 0);
                // ToDate is an extension defined elsewhere. Its result is formatted as
                // dd-MMM-yyyy, so the month abbreviation follows the current thread culture.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 459, 770, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Challan Number -", 350, 750, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.TransportDocNumber ?? "", 354, 735, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Vehicle Number - ", 455, 750, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.TransportVehicleNumber ?? "", 460, 735, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PO No. - ", 350, 705, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, "", 354, 695, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Delivery Note - ", 455, 705, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "", 459, 695, 0);

               

                // The two street lines are joined with spaces, and C# concatenation treats a null
                // part as empty. For example, BAddress1 "A" with a null BAddress2 gives "A  ".
                // City and pincode are appended when the address is drawn, in both the first
                // header and every redrawn one.
                string BAddress = mf.voucher.FirstOrDefault().BAddress1 + " " + mf.voucher.FirstOrDefault().BAddress2 + " ";

                string SAddress = mf.voucher.FirstOrDefault().SAddress1 + " " + mf.voucher.FirstOrDefault().SAddress2 + " ";

                // Consignee (ship-to) block, between the 725 and 647 rules.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Consignee", 27, 715, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().ShipTo ?? "", 27, 700, 0);
                // The ship-to address, city and pincode go into a column box from x 27 to 300 and
                // y 670 to 700. Long addresses therefore wrap within the left half instead of
                // running into the right-hand boxes. The GSTIN and state lines follow at 660 and
                // 650.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(SAddress + mf.voucher.FirstOrDefault().SCity + " " + mf.voucher.FirstOrDefault().SPincode, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL))), 27, 670, 300, 700, 12f, 4);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 27, 660, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().SGSTIN ?? "", 90, 660, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 27, 650, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().SState ?? "", 90, 650, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 650, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().SGSTCode ?? "", 270, 650, 0);
                
                
                // Buyer (bill-to) block, laid out like the consignee block but below the 647 rule.
                // Its address box spans y 592 to 622, and the GSTIN and state lines follow at 592
                // and 582.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Buyer", 27, 637, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BillTo ?? "", 27, 622, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BAddress + mf.voucher.FirstOrDefault().BCity + " " + mf.voucher.FirstOrDefault().BPincode, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL))), 27, 592, 300, 622, 12f, 4);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 27, 592, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BGSTIN ?? "", 90, 592, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 27, 582, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BState ?? "", 90, 582, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 582, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BGSTCode ?? "", 270, 582, 0);

                // Bank details fill the right-hand column beside the buyer block. Labels sit at x
                // 345 and values at x 407, stepping down 15 points from y 625 to 580.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 1, "Bank Details", 450, 637, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Bank", 345, 625, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1Name ?? "", 407, 625, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Branch", 345, 610, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1Branch ?? "", 407, 610, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "A/c No.", 345, 595, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 407, 595, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "IFSC Code", 345, 580, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1IFSC ?? "", 407, 580, 0);

               
                // Column titles of the item table. Their x positions must match the values printed
                // in the item loop and the vertical rules drawn when a page closes. For example,
                // the HSN title at x 280 sits between the rules at 260 and 300.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "S.No.", 26, 563, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Description", 57, 563, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "HSN", 280, 567, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "Code", 280, 555, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "GST", 318, 567, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "RATE", 318, 555, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Qty", 370, 563, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Rate", 425, 563, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "UOM", 465, 563, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Disc.", 500, 563, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Amount", 575, 563, 0);


                //Items

                int linecount = 540;

                // linecount is the baseline of the next item row: 540 on the first page, moving
                // down 16 points per row. l is the printed serial number; it is never reset, so
                // numbering carries on across pages.
                int l = 1;
                // Items print in the order GetVoucher returned them, one line each, with no
                // wrapping of long text.
                foreach (var item in mf.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, l.ToString(), 50, linecount, 0);
                    // Names longer than 50 characters are cut to their first 45. A 60-character
                    // name prints 45 characters, while a 50-character name prints in full.
                    var len = item.ItemName.Length;
                    if (len > 50)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.ItemName.Substring(0, 45), 57, linecount, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.ItemName, 57, linecount, 0);
                    }



                    // HSN codes longer than 7 characters are cut to 7, so "12345678" prints as
                    // "1234567", inside the column between the rules at 260 and 300.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, (item.HSNCode.Length>7)?item.HSNCode.Substring(0,7):item.HSNCode , 277, linecount, 0);
                    // The row's GST rate, rounded to two places by the Round extension defined
                    // elsewhere.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, item.MetaTaxCategoryGST.Round(2).ToString(), 318, linecount, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, item.Quantity.Round(2).ToString(), 375, linecount, 0);
                    // UOM is cut to its first 3 characters, so "Pieces" prints as "Pie".
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, ((item.UOM.Length > 3) ? item.UOM.Substring(0,3) : item.UOM), 465, linecount, 0);
                    // The discount is rounded to whole units before N2 formatting.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(item.Rate, 2).ToString("N2"), 430, linecount, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round( item.Rebate1).ToString("N2"), 500, linecount, 0);
                    // The line Amount is rounded to two places and printed with N2 in the current
                    // culture. The footer's Total row sums these same Amount values.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(item.Amount,2).ToString("N2"), 575, linecount, 0);


                    // Fixed row pitch of 16 points.
                    linecount = linecount - 16;


                    // A page breaks once the next baseline would fall below the bottom border at
                    // 25. On the first page, rows run from 540 down to 28, so the 33rd row
                    // triggers the break (540 - 33×16 = 12). Continuation pages start at 517 and
                    // break after 31 rows (517 - 31×16 = 21).
                    if (linecount < 25)
                    {
                        // Before the page is left, the table's vertical rules are drawn from the
                        // title band down to the border. On the last item page they are drawn in
                        // the footer section instead, stopping at 210. The x 340 rule starts at
                        // 801 and also separates the seller block from the right-hand header
                        // boxes.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 55, 575, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 260, 575, 260, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 575, 300, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 340, 801, 340, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 380, 575, 380, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 435, 575, 435, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 470, 575, 470, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 510, 575, 510, 25);

                        // NewPage finishes the current page. The calls that follow redraw the full
                        // header with the first page's coordinates. A change to the header layout
                        // must therefore be made in all three copies: at the top of the method,
                        // here, and in the footer page break below.
                        document.NewPage();

                        // The first row on each continuation page prints at 517.
                        linecount = 517;


                        if (File.Exists("Icons\\logo.png") == true)
                        {
                            // On added pages the logo is placed at y 740, 5 points lower than the
                            // 745 used on the first page.
                            OblazoPdf.DrawImage(write, "Icons\\logo.png", 32, 740, 70f, 45f);
                        }
                        
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 801, 580, 801);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 25, 580, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 801, 25, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 801, 580, 25);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 575, 580, 575);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 550, 580, 550);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 340, 765, 580, 765);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 725, 580, 725);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 647, 580, 647);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 450, 801, 450, 647);

                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 25, 550, 580, 550, 580, 575, 25, 575, 0.5f);
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 25, 550, 580, 550, 580, 575, 25, 575, 0.5f);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, (mf.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 315, 810, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 585, 803, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 3, mf.voucher.FirstOrDefault().BusinessName.ToUpper(), 103, 784, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (mf.voucher.FirstOrDefault().BranchAdd1 ?? "").ToUpper(), 103, 771, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BranchCity, 103, 760, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "GSTIN- ", 103, 749, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (mf.voucher.FirstOrDefault().BranchGSTIN ?? ""), 143, 749, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Email- " + mf.voucher.FirstOrDefault().BranchEmail, 103, 738, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BranchEmail ?? "", 143, 738, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Phone- " + mf.voucher.FirstOrDefault().BranchNum, 103, 727, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (mf.voucher.FirstOrDefault().BranchNum ?? ""), 143, 727, 0);



                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Invoice No - ", 350, 785, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, (voucher.FormatedNumber ?? ""), 354, 770, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Dated- ", 455, 785, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 459, 770, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Challan Number -", 350, 750, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.TransportDocNumber ?? "", 354, 735, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Vehicle Number - ", 455, 750, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.TransportVehicleNumber ?? "", 460, 735, 0);


                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PO No. - ", 350, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, "", 354, 695, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Delivery Note - ", 455, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "", 459, 695, 0);

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Consignee", 27, 715, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().ShipTo ?? "", 27, 700, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(SAddress + mf.voucher.FirstOrDefault().SCity + " " + mf.voucher.FirstOrDefault().SPincode, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL))), 27, 670, 300, 700, 12f, 4);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 27, 660, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().SGSTIN ?? "", 90, 660, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 27, 650, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().SState ?? "", 90, 650, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 650, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().SGSTCode ?? "", 270, 650, 0);

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Buyer", 27, 637, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BillTo ?? "", 27, 622, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BAddress + mf.voucher.FirstOrDefault().BCity + " " + mf.voucher.FirstOrDefault().BPincode, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL))), 27, 592, 300, 622, 12f, 4);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 27, 592, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BGSTIN ?? "", 90, 592, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 27, 582, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BState ?? "", 90, 582, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 582, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BGSTCode ?? "", 270, 582, 0);

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 1, "Bank Details", 450, 637, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Bank", 345, 625, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1Name ?? "", 407, 625, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Branch", 345, 610, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1Branch ?? "", 407, 610, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "A/c No.", 345, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 407, 595, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "IFSC Code", 345, 580, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1IFSC ?? "", 407, 580, 0);

                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "S.No.", 26, 563, 0);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Description", 57, 563, 0);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "HSN", 280, 567, 0);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "Code", 280, 555, 0);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "GST", 318, 567, 0);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "RATE", 318, 555, 0);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Qty", 370, 563, 0);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Rate", 425, 563, 0);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "UOM", 465, 563, 0);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Disc.", 500, 563, 0);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Amount", 575, 563, 0);

                    }

                    // The serial number moves on once per item, whether or not a page break
                    // happened for that row.
                    l++;
                }


                // The footer needs the space from y=223 down to the bottom border. If the last
                // item row has gone below 226 (linecount below 210), the footer moves to a fresh
                // page with its own header. This keeps the totals from overlapping item rows.
                if (linecount < 210)
                {
                    // These are the same closing vertical rules as in the in-loop page break,
                    // drawn on the page where the items ended. The footer then starts on a fresh
                    // page.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 55, 575, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 260, 575, 260, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 575, 300, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 340, 801, 340, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 380, 575, 380, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 435, 575, 435, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 470, 575, 470, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 510, 575, 510, 25);

                    // The footer page gets the complete header again. linecount is not read after
                    // this point, so it is not reset.
                    document.NewPage();

                    if (File.Exists("Icons\\logo.png") == true)
                    {
                        OblazoPdf.DrawImage(write, "Icons\\logo.png", 32, 740, 70f, 45f);
                    }
                    
                    
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 801, 580, 801);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 25, 580, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 801, 25, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 801, 580, 25);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 575, 580, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 550, 580, 550);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 340, 765, 580, 765);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 725, 580, 725);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 647, 580, 647);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 450, 801, 450, 647);

                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 25, 550, 580, 550, 580, 575, 25, 575, 0.5f);

                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 25, 550, 580, 550, 580, 575, 25, 575, 0.5f);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, (mf.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 315, 810, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 585, 803, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 3, mf.voucher.FirstOrDefault().BusinessName.ToUpper(), 103, 784, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (mf.voucher.FirstOrDefault().BranchAdd1 ?? "").ToUpper(), 103, 771, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BranchCity, 103, 760, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "GSTIN- ", 103, 749, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (mf.voucher.FirstOrDefault().BranchGSTIN ?? ""), 143, 749, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Email- " + mf.voucher.FirstOrDefault().BranchEmail, 103, 738, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BranchEmail ?? "", 143, 738, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Phone- " + mf.voucher.FirstOrDefault().BranchNum, 103, 727, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (mf.voucher.FirstOrDefault().BranchNum ?? ""), 143, 727, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Invoice No - ", 350, 785, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, (voucher.FormatedNumber ?? ""), 354, 770, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Dated- ", 455, 785, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 459, 770, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Challan Number -", 350, 750, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.TransportDocNumber ?? "", 354, 735, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Vehicle Number - ", 455, 750, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.TransportVehicleNumber ?? "", 460, 735, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PO No. - ", 350, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, "", 354, 695, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Delivery Note - ", 455, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "", 459, 695, 0);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Consignee", 27, 715, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().ShipTo ?? "", 27, 700, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(SAddress + mf.voucher.FirstOrDefault().SCity + " " + mf.voucher.FirstOrDefault().SPincode, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL))), 27, 670, 300, 700, 12f, 4);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 27, 660, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().SGSTIN ?? "", 90, 660, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 27, 650, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().SState ?? "", 90, 650, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 650, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().SGSTCode ?? "", 270, 650, 0);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Buyer", 27, 637, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BillTo ?? "", 27, 622, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BAddress + mf.voucher.FirstOrDefault().BCity + " " + mf.voucher.FirstOrDefault().BPincode, FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL))), 27, 592, 300, 622, 12f, 4);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 27, 592, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BGSTIN ?? "", 90, 592, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 27, 582, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BState ?? "", 90, 582, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 582, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, mf.voucher.FirstOrDefault().BGSTCode ?? "", 270, 582, 0);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 1, "Bank Details", 450, 637, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Bank", 345, 625, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1Name ?? "", 407, 625, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Branch", 345, 610, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1Branch ?? "", 407, 610, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "A/c No.", 345, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 407, 595, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "IFSC Code", 345, 580, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, mf.voucher.FirstOrDefault().Bank1IFSC ?? "", 407, 580, 0);

                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "S.No.", 26, 563, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Description", 57, 563, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "HSN", 280, 567, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "Code", 280, 555, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "GST", 318, 567, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "RATE", 318, 555, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Qty", 370, 563, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Rate", 425, 563, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "UOM", 465, 563, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Disc.", 500, 563, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Amount", 575, 563, 0);

                }

                // On the page that holds the footer, the item-table rules stop at the Total row's
                // lower edge, y 210. The x 340 rule runs on down to 112 and closes the IGST column
                // of the HSN summary.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 55, 575, 55, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 260, 575, 260, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 300, 575, 300, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 340, 801, 340, 112);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 380, 575, 380, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 435, 575, 435, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 470, 575, 470, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 510, 575, 510, 210);


                //box for total row

                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 25, 210, 580, 210, 580, 223, 25, 223, 0.5f);
                // Top and bottom edges of the Total row band between y 210 and 223.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 223, 580, 223);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 210, 580, 210);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Total", 80, 213, 0);
                // Total is the plain sum of every item's Amount, rounded to two places. For
                // example, amounts 100.25 and 50.10 print as 150.35.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(mf.voucher.Sum(o => o.Amount), 2).ToString("N2"), 575, 213, 0);
                // HSN summary header: HSN code and taxable amount, then CGST, SGST and IGST, each
                // split into a % and Amt sub-column under the rule at 195, then the row Amount.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 45, 200, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Code", 45, 190, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Tax. Amt", 85, 195, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "CGST", 168, 200, 0);//tax amount heading 
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "%", 151, 185, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Amt", 183, 185, 0);


                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "SGST", 235, 200, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "%", 218, 185, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Amt", 253, 185, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "IGST", 305, 200, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "%", 288, 185, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Amt", 323, 185, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Amount", 395, 195, 0);


                // Grid for the HSN summary, drawn 1 point thick from the Total row down to the 112
                // rule. The rules at 160, 230 and 300 start at 195, so they divide only the % and
                // Amt sub-columns, not the tax names above them.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 75, 210, 75, 112);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 130, 210, 130, 112);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 160, 195, 160, 112);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 200, 210, 200, 112);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 230, 195, 230, 112);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 270, 210, 270, 112);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 195, 300, 112);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 210, 400, 112);

                // Horizontal rule at 195 across the three tax columns, between each tax name and
                // its %/Amt sub-titles.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 130, 195, 340, 195);


                // Bottom of the summary header. Summary rows start 9 points below it, at 173.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 182, 400, 182);
                var line_p = 173;

                // Each HSN row sits 10 points below the previous one, starting at 173. Six codes
                // therefore occupy 173 through 123, above the frame's bottom rule at 112.
                foreach (var v in mf.hsnSummary)
                {

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 1, v.HSNCode, 45, line_p, 0);

                    // Every value in the row, the rates included, is formatted with {0:C} under
                    // hi-IN.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, String.Format(culture, "{0:C}", v.TaxableAmount), 125, line_p, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, String.Format(culture, "{0:C}", v.CGSTPer), 155, line_p, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, String.Format(culture, "{0:C}", v.CGST), 195, line_p, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, String.Format(culture, "{0:C}", v.SGSTPer), 225, line_p, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, String.Format(culture, "{0:C}", v.SGST), 265, line_p, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, String.Format(culture, "{0:C}", v.IGSTPer), 295, line_p, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, String.Format(culture, "{0:C}", v.IGST), 335, line_p, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, String.Format(culture, "{0:C}", v.Amount), 395, line_p, 0);



                    line_p = line_p - 10;

                }
                // Extra footer tax lines: all BGST entries first, then all AGST entries. Each
                // prints its name at x 410 and its N2 amount at x 575, starting at y 200 and
                // moving down 11 points per entry.
                var AllTax = new List<VoucherPrintFooter>();

                AllTax.AddRange(mf.BGST);
                AllTax.AddRange(mf.AGST);

                var tax_p = 200;
                foreach (var st in AllTax)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, st.Name ?? "", 410, tax_p, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, st.Amount.ToString("N2"), 575, tax_p, 0);

                    tax_p = tax_p - 11;
                }


                // Gross Value takes the first line after the extra tax lines, so its position
                // depends on how many there were: y 200 with none, 178 with two. Its value is the
                // sum of Amount minus Rebate1Amount over all items.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Gross Value", 410, tax_p, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(mf.voucher.Sum(o => o.Amount - o.Rebate1Amount), 2).ToString("N2"), 575, tax_p, 0);

                decimal GTotal = 0;
                // The GST lines appear only when the items' GST rates add up to more than zero.
                // Otherwise, only TCS, Round Off and Total Amount follow Gross Value.
                if (mf.voucher.Sum(o => o.MetaTaxCategoryGST) > 0)
                {
                    // Each line here moves down 11 points from Gross Value: Taxable Value at -11,
                    // the tax lines at -22 and -33, TCS at -44, Round Off at -55 and Total Amount
                    // at -66. In the IGST case the -33 slot stays empty.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Taxable Value", 410, tax_p-11, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(mf.voucher.Sum(o => o.TaxableAmount), 2).ToString("N2"), 575, tax_p-11, 0);

                    // The first item row's buyer GST state code is compared with the branch's. If
                    // they differ, IGST is shown and added to GTotal. If they match, CGST and SGST
                    // are shown and added instead. TCS and the taxable value go into GTotal on
                    // both paths.
                    if (mf.voucher.FirstOrDefault().BGSTCode != mf.voucher.FirstOrDefault().BranchGSTCode) {
                        GTotal = mf.voucher.Sum(o => o.IAmt) + mf.voucher.Sum(o => o.TAmt) + mf.voucher.Sum(o => o.TaxableAmount);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "IGST", 410, tax_p-22, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(mf.voucher.Sum(o => o.IAmt), 2).ToString("N2"), 575, tax_p-22, 0);

                    }
                    else {
                        GTotal = mf.voucher.Sum(o => o.SAmt) + mf.voucher.Sum(o => o.CAmt) + mf.voucher.Sum(o => o.TAmt) + mf.voucher.Sum(o => o.TaxableAmount);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "CGST", 410, tax_p-22, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(mf.voucher.Sum(o => o.CAmt), 2).ToString("N2"), 575, tax_p-22, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "SGST", 410, tax_p-33, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(mf.voucher.Sum(o => o.SAmt), 2).ToString("N2"), 575, tax_p-33, 0);
                    }

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "TCS", 410, tax_p - 44, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(mf.voucher.Sum(o => o.TAmt), 2).ToString("N2"), 575, tax_p - 44, 0);


                    // Round Off is the gap between GTotal rounded to a whole number and GTotal
                    // rounded to two places. Math.Round on decimal rounds halves to even: 1234.56
                    // gives 0.44, 1234.50 gives -0.50 and 1235.50 gives +0.50.
                    var roundOff = Math.Round(GTotal) - Math.Round(GTotal, 2);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Round Off", 410, tax_p-55, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(roundOff, 2).ToString("N2"), 575, tax_p - 55, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Total Amount", 410, tax_p - 66, 0);
                    // Total Amount prints the stored voucher.Amount from the Vouchers row, not
                    // GTotal. The figure is not recomputed from the lines above it.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(voucher.Amount, 2).ToString("N2"), 575, tax_p - 66, 0);
                }
                else
                {
                    

                    // Without GST, the lines below Gross Value are TCS at -11, Round Off at -22
                    // and Total Amount at -33.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "TCS", 410, tax_p - 11, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(mf.voucher.Sum(o => o.TAmt), 2).ToString("N2"), 575, tax_p - 11, 0);

                    // GTotal is still 0 on this path, so Round Off prints 0.00 here.
                    var roundOff = Math.Round(GTotal) - Math.Round(GTotal, 2);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Round Off", 410, tax_p - 22, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(roundOff, 2).ToString("N2"), 575, tax_p-22, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Total Amount", 410, tax_p -33, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(voucher.Amount, 2).ToString("N2"), 575, tax_p-33, 0);
                }

                // The rules at 112 and 97 frame the amount-in-words line at y 100.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 112, 580, 112);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, 97, 580, 97);

              
                // ConvertAmount is defined elsewhere. Every occurrence of "Only" is removed from
                // its text before printing, and it is given the stored voucher.Amount, the same
                // figure as Total Amount.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Amount Chargeable In Words : Rs. " + ConvertAmount(voucher.Amount).Replace("Only", "").ToString(), 27, 100, 0);

                // The signature block on the right and the declaration on the left fill the space
                // between the 97 rule and the bottom border.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "For " + mf.voucher.FirstOrDefault().BusinessName, 575, 78, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Authorised Signatory", 575, 30, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Oblazo Software", 42, 15, 0);
                // The PAN comes from the first item row, like the other seller fields.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Comapany's PAN : " + mf.voucher.FirstOrDefault().BusinessPAN, 27, 85, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Declaration : ", 27, 68, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "We declare that this invoice shows the actual price of the goods described and that", 27, 57, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "all particulars are true and correct.", 27, 46, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Tax is payable on reverse charges : No", 27, 35, 0);

                // CloseStream = false stops document.Close from also closing memoryStream. The
                // finished PDF stays in the stream for the copy below.
                write.CloseStream = false;
                document.Close();

                // ToArray copies the whole buffer whatever the stream position, so no rewind is
                // needed before returning the bytes.
                byte[] result= memoryStream.ToArray();
                return result;
            }
        }
    }
}
