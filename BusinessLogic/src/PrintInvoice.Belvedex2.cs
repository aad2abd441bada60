/*
 * Builds a landscape A4 GST tax invoice for one voucher and returns it as PDF bytes. It loads the
 * Vouchers row with Dapper and the printable line rows through GetVoucher, then draws every label,
 * value and rule at fixed point coordinates on the writer's direct content. Header fields come
 * from either the Vouchers row or the first line row. Item rows run down the page 10 points apart,
 * and a new page with a redrawn header starts when a page fills. The column rules of each page are
 * drawn only after its rows. The totals band, tax summary, round-off, amount in words, bank
 * details and signature area are drawn once on the last page, and the document is then closed into
 * a MemoryStream whose contents are returned.
 */
using System;
using System.IO;

using BusinessLogic.Models;

using System.Data;
using System.Data.SqlClient;
using System.Linq;

using System.Net.Http.Headers;
using System.Net.Http;
using Dapper;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BusinessLogic;
using BusinessLogic.Models;
using System.IO;
using System.Drawing;
using System.Web.Http.ModelBinding;
using System.Dynamic;
using System.Drawing.Imaging;
using System.Collections.Concurrent;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
    public static byte[] Belvedex2(string id, HttpRequestMessage Request, string CopyName)
    {
        // voucher is the Vouchers table row. It supplies the formatted number, date, transport and
        // PO fields, the cash-customer fields and the final Amount. printInvoice.voucher is the
        // sequence of line rows; its first row also supplies the branch, billed-to, shipped-to and
        // bank fields used in the header and footer.
        Voucher voucher;
        PrintFormat printInvoice;
        // Both reads share this one connection, which is disposed when the block ends. Every later
        // use of printInvoice.voucher, including the many FirstOrDefault() and Sum calls, happens
        // after the connection is gone.
        using (IDbConnection dbConnection = new SqlConnection(Utility.GetDbConnectionString(Request)))
        {
            // Dapper binds the anonymous object's Id to @Id. FirstOrDefault gives null when no row
            // matches. The first dereference, which prints the invoice number, would then throw a
            // NullReferenceException.
            voucher = dbConnection.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
            printInvoice = GetVoucher(id, dbConnection);
        }

        System.Globalization.CultureInfo hindiFormat = new System.Globalization.CultureInfo("hi-IN");

        // A4 rotated gives a landscape page of 842 by 595 points. Every coordinate below is in
        // points, measured from the bottom-left corner, and the drawn frame spans x 20 to 820 and
        // y 25 to 580.
        Document document = new Document(iTextSharp.text.PageSize.A4.Rotate());
        document.SetPageSize(iTextSharp.text.PageSize.A4.Rotate());
        MemoryStream memoryStream = new MemoryStream();
        // GetInstance binds the writer to both the document and memoryStream, and Open must come
        // before any drawing. cb stays tied to the writer across NewPage calls, so later drawing
        // lands on whichever page is current.
        PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
        document.Open();
        PdfContentByte cb = writer.DirectContent;

        // Three header bands are drawn, each from its four corner points. The band at y 515 to 528
        // holds the series and copy label, the band at 450 to 463 holds the Billed to and Shipped
        // to titles, and this one at 320 to 345 holds the two-line column headings.
        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 515, 820, 515, 820, 528, 20, 528, 0.5f);

        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 450, 820, 450, 820, 463, 20, 463, 0.5f);

        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 320, 820, 320, 820, 345, 20, 345, 0.5f);

        // The totals band at y 155..170 shares the page with the item rows only when there are 15
        // lines or fewer. Rows start at y 310 and step down 10, so 15 rows end with rowY at 160,
        // just above the band. With more rows the band is drawn on the page built at 432 instead.
        if (printInvoice.voucher.Count() <= 15 )
        {
        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 155, 820, 155, 820, 170, 20, 170, 0.5f);
        }

        // The outer frame is four separate lines from (20,25) to (820,580). Each page repeats
        // them, because NewPage starts with an empty canvas.
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 820, 580);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 20, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 25, 820, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 820, 580, 820, 25);

        // The branch contact lines come from the first line row. Each of these texts builds its
        // label by concatenation, so a null field prints the label alone, for example "Phone : ".
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Mobile No : " + printInvoice.voucher.FirstOrDefault().BranchNum, 810, 561, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Phone : " + printInvoice.voucher.FirstOrDefault().BranchOther1, 810, 548, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Email : " + printInvoice.voucher.FirstOrDefault().BranchEmail, 810, 535, 0);

        // x 420 is the midpoint of the 20 to 820 frame. The business name, branch address, branch
        // city and series all share that x, so they line up on the page's centre line.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 1, printInvoice.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, printInvoice.voucher.FirstOrDefault().BranchAdd1 ?? "", 420, 555, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, printInvoice.voucher.FirstOrDefault().BranchCity, 420, 542, 0);
        // The label and the BranchGSTIN value share the anchor point (380, 530) and differ only in
        // the mode argument. Moving one without the other separates them.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : ", 380, 530, 0);
        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, printInvoice.voucher.FirstOrDefault().BranchGSTIN ?? "", 380, 530, 0);

        // A null VoucherSeries is turned into an empty string before ToUpper, so a missing series
        // prints nothing instead of throwing.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, (printInvoice.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);

        // CopyName is compared by exact, case-sensitive equality. Each of the three recognised
        // labels gets its own colour string, and any other text is drawn in "0,0,0". Only this
        // first page uses these colours; the header redraws on later pages pass "0,0,0" whatever
        // the label.
        if (CopyName == "Original for Recipient")
        {
            OblazoPdf.DrawText(cb, "", "", "255,0,0", 8, 2, CopyName, 810, 518, 0);
        }
        else if (CopyName == "Duplicate for Transporter")
        {
            OblazoPdf.DrawText(cb, "", "", "0,0,255", 8, 2, CopyName, 810, 518, 0);
        }
        else if (CopyName == "Triplicate for Supplier")
        {
            OblazoPdf.DrawText(cb, "", "", "255, 255, 0", 8, 2, CopyName, 810, 518, 0);
        }
        else
        {
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, CopyName, 810, 518, 0);
        }

        // The Reverse Charge value is fixed text; no voucher field feeds it.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charge", 23, 506, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 105, 506, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 23, 493, 0);
        // The invoice number and date come from the Vouchers row, not the line rows. They are the
        // first reads of voucher after the query.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + voucher.FormatedNumber, 105, 493, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date", 23, 480, 0);
        // Utility.ToDate converts VoucherDate. The "dd-MMM-yyyy" pattern prints a two-digit day,
        // an abbreviated month name from the current culture and a four-digit year.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105, 480, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State", 23, 467, 0);
        // The State value sits at x 85 while the other left-block values sit at x 105. The State
        // Code pair at x 220 and 280 shares this row.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + printInvoice.voucher.FirstOrDefault().BranchState, 85, 467, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State Code", 220, 467, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + printInvoice.voucher.FirstOrDefault().BranchGSTCode, 280, 467, 0);

        // The right-hand detail block starts at x 420, on the right of the divider at x 410.
        // Generic Vouchers fields feed it: Other4 prints as Challan No., Other3 as P.O. No. and
        // Narration as Place of Supply.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Challan No.  :", 420, 506, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other4 ?? "", 490, 506, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "E-Way Bill No.  :", 640, 506, 0);
        // The E-Way Bill value is anchored at x 810, the same x as the other values along the
        // right edge of the top bands.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, voucher.EwayBill ?? "", 810, 506, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Vehicle No.  :", 420, 493, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.TransportVehicleNumber ?? "", 490, 493, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "P.O. No.  :", 420, 480, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other3 ?? "", 490, 480, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Place of Supply  :", 420, 467, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Narration ?? "", 500, 467, 0);

        // The two block titles sit in the band at y 450 to 463. Their x positions, 163 and 625,
        // place them over the left and right halves divided at x 410.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Receiver | Billed to", 163, 454, 0);
        // The party labels use fixed rows: Name at 441 and Address at 428, then a gap down to
        // Mobile at 376, GSTIN at 363 and State at 350. The gap is filled by the address box, the
        // second address line and the city line.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 23, 441, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address : ", 23, 428, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 376, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 363, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 350, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Consignee | Shipped to", 625, 454, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 420, 441, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address: ", 420, 428, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 420, 376, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 420, 363, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 420, 350, 0);

        // The billed-to values start at x 80, to the right of the labels, and all come from the
        // first line row.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BillTo ?? "", 80, 441, 0);
        // The first address line goes through a Phrase with a 10-point Helvetica font and a
        // coordinate box from (80, 415) to (304, 441), rather than a single DrawText point. A null
        // BAddress1 prints ", ".
        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(
                           printInvoice.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10,
                           iTextSharp.text.Font.NORMAL))),
                       80, 415, 304, 441, 10, PdfWriter.RUN_DIRECTION_DEFAULT);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BAddress2 ?? "", 80, 402, 0);
        // C# concatenation treats null as empty. With both city and pincode missing this prints "
        // - ", and with pincode "400001" and no city it prints " - 400001".
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BCity + " - " + printInvoice.voucher.FirstOrDefault().BPincode, 80, 389, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BMobile ?? "", 80, 376, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BGSTIN ?? "", 80, 363, 0);

        // The state and its GST code are printed together. With BState "X" and BGSTCode "27" this
        // prints "X (27)". A null BState becomes empty, giving " (27)".
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (printInvoice.voucher.FirstOrDefault().BState ?? "")  +" ("+ printInvoice.voucher.FirstOrDefault().BGSTCode+")", 80, 350, 0);

        // A non-empty CashCustomerName switches the consignee block to the cash-customer fields.
        // Most of them come from the Vouchers row, but CashCity and CashCustGSTIN come from the
        // first line row. Otherwise the ShipTo and S-prefixed fields of the first line row are
        // used.
        if (!string.IsNullOrEmpty(voucher.CashCustomerName))
        {

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName  ?? "", 475, 441, 0);
        // This is the same wrapped-address call as the billed-to side, with a box from x 475 to
        // 810 over the same y range 415 to 441.
        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(
                           voucher.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10,
                           iTextSharp.text.Font.NORMAL))),
                       475, 415, 810, 441, 10, PdfWriter.RUN_DIRECTION_DEFAULT);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "" , 475, 402, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().CashCity + " -  " + voucher.CashPincode, 475, 389, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 475, 376, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().CashCustGSTIN ?? "", 475, 363, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashState ?? "", 475, 350, 0);
        }
        else
        {
        // The shipped-to branch mirrors the billed-to layout at x 475 instead of 80, reading every
        // field from the first line row.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().ShipTo ?? "", 475, 441, 0);
        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(
                           printInvoice.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10,
                           iTextSharp.text.Font.NORMAL))),
                       475, 415, 810, 441, 10, PdfWriter.RUN_DIRECTION_DEFAULT);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SAddress2 ?? "" , 475, 402, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SCity + " - " + printInvoice.voucher.FirstOrDefault().SPincode, 475, 389, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SMobile ?? "", 475, 376, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SGSTIN ?? "", 475, 363, 0);
        // SState has no ?? guard, but concatenation already treats null as empty. The output
        // matches the billed-to form, for example " (27)" when only the code is present.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SState  +" ("+ printInvoice.voucher.FirstOrDefault().SGSTCode+")", 475, 350, 0);
        }

        // The vertical rule at x 410 runs from y 515 down to 345, the top of the column heading
        // band. It splits the detail and party blocks into their left and right halves.
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 410, 515, 410, 345);

        // This short rule at y 332 runs from x 570 to 750 and divides the CGST, SGST and IGST
        // heading cells. The tax name sits above it and "%      Amt" below it. The separators at x
        // 595, 655 and 715 start at y 332, so they split only that lower part.
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 570, 332, 750, 332);

        // Each heading's x must stay between the separators drawn after the rows. S.No. is left of
        // 42, Description 42 to 248, HSN 248 to 298, UOM 298 to 338, Qty 338 to 380 and Rate 380
        // to 433. Amount is 433 to 488, Disc. 488 to 518, Taxable 518 to 570, CGST 570 to 630,
        // SGST 630 to 690, IGST 690 to 750 and Total 750 to 820.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "S.No.", 22, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Description", 60, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "HSN", 273, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Code ", 273, 325, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "UOM", 316, 335, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Qty", 358, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Rate", 408, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 448, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Disc.", 493, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%", 498, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Taxable", 527, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 527, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "CGST", 580, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 580, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "SGST", 645, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 640, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IGST", 710, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 705, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Total", 810, 335, 0);

        // rowY is the baseline y of the next item row and iSerial is the printed serial number.
        // iSerial keeps counting across pages.
        int rowY = 310, iSerial = 1;
        // Rows are printed in the order GetVoucher returned them. The page-break test at the end
        // of each pass decides whether the next row starts on a new page.
        foreach (var result in printInvoice.voucher)
        {
            // The serial number is anchored at x 40, just left of the separator at x 42.
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, iSerial.ToString(), 40, rowY, 0);
            // A non-empty Remark2 replaces ItemName in the Description column. Only one of the two
            // is ever printed for a row.
            if (!string.IsNullOrEmpty(result.Remark2)) {
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, result.Remark2, 45, rowY, 0);    
            }
            else{
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, result.ItemName, 45, rowY, 0);
            }
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, result.HSNCode ?? "", 273, rowY, 0);
            // Variant is printed in the UOM column, between the separators at 298 and 338.
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, result.Variant ?? "" , 320, rowY, 0);

            // Each money or quantity figure is rounded to 2 places with Extensions.Round and
            // formatted with IndianCurrency. Its x sits just left of its column's right separator:
            // Qty at 375 before 380, Rate at 431 before 433, Amount at 486 before 488.
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (Extensions.Round(result.Quantity, 2)).IndianCurrency(), 375, rowY, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (Extensions.Round(result.Rate, 2)).IndianCurrency(), 431, rowY, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (Extensions.Round(result.Amount, 2)).IndianCurrency(), 486, rowY, 0);
            // Rebate2 fills the Disc. % column, whose right edge is 518.
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (Extensions.Round(result.Rebate2, 2)).IndianCurrency(), 515, rowY, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (Extensions.Round(result.TaxableAmount, 2)).IndianCurrency(), 568, rowY, 0);

            // The three tax percentages are rounded and then printed with plain ToString, so they
            // use the current culture's number format rather than IndianCurrency. They are drawn
            // at 8 points to fit the narrow % sub-columns.
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Extensions.Round(result.CPer, 2).ToString(), 593, rowY, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (Extensions.Round(result.CAmt, 2)).IndianCurrency(), 628, rowY, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Extensions.Round(result.SPer, 2).ToString(), 653, rowY, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (Extensions.Round(result.SAmt, 2)).IndianCurrency(), 688, rowY, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Extensions.Round(result.IPer, 2).ToString(), 712, rowY, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (Extensions.Round(result.IAmt, 2)).IndianCurrency(), 748, rowY, 0);

            // The row total is the unrounded sum of taxable amount and all three tax amounts. For
            // example, 1000 + 90 + 90 + 0 gives 1180. Only one of the IGST or CGST/SGST pairs is
            // normally non-zero, and the sum does not depend on which.
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (result.TaxableAmount + result.CAmt + result.SAmt + result.IAmt).IndianCurrency(), 810, rowY, 0);

            rowY = rowY - 10;

            iSerial = iSerial + 1;

        // Page break after the row that brings rowY below 30. rowY = 310 - 10n after n rows, so a
        // full page holds 29 rows (310 - 290 = 20). The next row starts at 310 again, under a
        // redrawn header.
        if (rowY < 30)
        {

        // On a page that is full and continues, the column separators run down to y 25, the bottom
        // border. No totals area is drawn on such a page.
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 42, 345, 42, 25);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 248, 345, 248, 25);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 345, 298, 25);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 338, 345, 338, 25);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 380, 345, 380, 25);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 433, 345, 433, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 488, 345, 488, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 518, 345, 518, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 570, 345, 570, 25);
        // The separators at x 595, 655 and 715 start at y 332, below the tax-name row. They split
        // only the % and Amt sub-columns.
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 595, 332, 595, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 630, 345, 630, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 655, 332, 655, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 690, 345, 690, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 715, 332, 715, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 750, 345, 750, 25);

        // After NewPage, cb draws on the fresh page. The header, party blocks and column headings
        // are drawn again before the loop continues with the next row.
        document.NewPage();
        // The next row begins at y 310 again, directly under the redrawn column heading band.
        rowY = 310;
        // This redraw matches the first page's header except for two things: the totals band at
        // 155 to 170 is not drawn here, and CopyName is printed in "0,0,0".
        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 515, 820, 515, 820, 528, 20, 528, 0.5f);
        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 450, 820, 450, 820, 463, 20, 463, 0.5f);
        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 320, 820, 320, 820, 345, 20, 345, 0.5f);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 820, 580);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 20, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 25, 820, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 820, 580, 820, 25);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Mobile No : " + printInvoice.voucher.FirstOrDefault().BranchNum, 810, 561, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Phone : " + printInvoice.voucher.FirstOrDefault().BranchOther1, 810, 548, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Email : " + printInvoice.voucher.FirstOrDefault().BranchEmail, 810, 535, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 1, printInvoice.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, printInvoice.voucher.FirstOrDefault().BranchAdd1 ?? "", 420, 555, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, printInvoice.voucher.FirstOrDefault().BranchCity, 420, 542, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : ", 380, 530, 0);
        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, printInvoice.voucher.FirstOrDefault().BranchGSTIN ?? "", 380, 530, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, (printInvoice.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
        // The label is printed in "0,0,0" whatever CopyName is, unlike the first page's colour
        // choice.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, CopyName, 810, 518, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charge", 23, 506, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 105, 506, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 23, 493, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + voucher.FormatedNumber, 105, 493, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date", 23, 480, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105, 480, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State", 23, 467, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + printInvoice.voucher.FirstOrDefault().BranchState, 85, 467, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State Code", 220, 467, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + printInvoice.voucher.FirstOrDefault().BranchGSTCode, 280, 467, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Challan No.  :", 420, 506, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other4 ?? "", 490, 506, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "E-Way Bill No.  :", 640, 506, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, voucher.EwayBill ?? "", 810, 506, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Vehicle No.  :", 420, 493, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.TransportVehicleNumber ?? "", 490, 493, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "P.O. No.  :", 420, 480, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other3 ?? "", 490, 480, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Place of Supply  :", 420, 467, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Narration ?? "", 500, 467, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Receiver | Billed to", 163, 454, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 23, 441, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address : ", 23, 428, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 376, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 363, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 350, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Consignee | Shipped to", 625, 454, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 420, 441, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address: ", 420, 428, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 420, 376, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 420, 363, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 420, 350, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BillTo ?? "", 80, 441, 0);
        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(
                           printInvoice.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10,
                           iTextSharp.text.Font.NORMAL))),
                       80, 415, 304, 441, 10, PdfWriter.RUN_DIRECTION_DEFAULT);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BAddress2 ?? "", 80, 402, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BCity + " - " + printInvoice.voucher.FirstOrDefault().BPincode, 80, 389, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BMobile ?? "", 80, 376, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BGSTIN ?? "", 80, 363, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (printInvoice.voucher.FirstOrDefault().BState ?? "")  +" ("+ printInvoice.voucher.FirstOrDefault().BGSTCode+")", 80, 350, 0);

        if (!string.IsNullOrEmpty(voucher.CashCustomerName))
        {

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName  ?? "", 475, 441, 0);
        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(
                           voucher.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10,
                           iTextSharp.text.Font.NORMAL))),
                       475, 415, 810, 441, 10, PdfWriter.RUN_DIRECTION_DEFAULT);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "" , 475, 402, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().CashCity + " -  " + voucher.CashPincode, 475, 389, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 475, 376, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().CashCustGSTIN ?? "", 475, 363, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashState ?? "", 475, 350, 0);
        }
        else
        {
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().ShipTo ?? "", 475, 441, 0);
        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(
                           printInvoice.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10,
                           iTextSharp.text.Font.NORMAL))),
                       475, 415, 810, 441, 10, PdfWriter.RUN_DIRECTION_DEFAULT);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SAddress2 ?? "" , 475, 402, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SCity + " - " + printInvoice.voucher.FirstOrDefault().SPincode, 475, 389, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SMobile ?? "", 475, 376, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SGSTIN ?? "", 475, 363, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SState  +" ("+ printInvoice.voucher.FirstOrDefault().SGSTCode+")", 475, 350, 0);
        }

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 410, 515, 410, 345);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 570, 332, 750, 332);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "S.No.", 22, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Description", 60, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "HSN", 273, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Code ", 273, 325, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "UOM", 316, 335, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Qty", 358, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Rate", 408, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 448, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Disc.", 493, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%", 498, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Taxable", 527, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 527, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "CGST", 580, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 580, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "SGST", 645, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 640, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IGST", 710, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 705, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Total", 810, 335, 0);

        }
        }
        // If the last page's rows went below y 160, they overlap the totals band at 155..170. rowY
        // is below 160 once 16 or more rows are on the page (310 - 160 = 150). This block closes
        // that page's columns and opens a fresh page with only the header, where the totals are
        // drawn.
        if (rowY < 160 )
        {

        // These separators close the rows already on the current page, running down to y 25,
        // before the totals are moved to a new page.
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 42, 345, 42, 25);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 248, 345, 248, 25);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 345, 298, 25);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 338, 345, 338, 25);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 380, 345, 380, 25);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 433, 345, 433, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 488, 345, 488, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 518, 345, 518, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 570, 345, 570, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 595, 332, 595, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 630, 345, 630, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 655, 332, 655, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 690, 345, 690, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 715, 332, 715, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 750, 345, 750, 25);

        // The new page gets only the header and headings; no rows follow, so rowY is not reset.
        // The totals and summary drawn next land on this page.
        document.NewPage();

        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 515, 820, 515, 820, 528, 20, 528, 0.5f);

        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 450, 820, 450, 820, 463, 20, 463, 0.5f);

        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 320, 820, 320, 820, 345, 20, 345, 0.5f);

        // This page draws the totals band, because the code after this block prints the totals at
        // y 158 inside it.
        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 155, 820, 155, 820, 170, 20, 170, 0.5f);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 820, 580);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 20, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 25, 820, 25);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 820, 580, 820, 25);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Mobile No : " + printInvoice.voucher.FirstOrDefault().BranchNum, 810, 561, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Phone : " + printInvoice.voucher.FirstOrDefault().BranchOther1, 810, 548, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Email : " + printInvoice.voucher.FirstOrDefault().BranchEmail, 810, 535, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 1, printInvoice.voucher.FirstOrDefault().BusinessName ?? "", 420, 564, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, printInvoice.voucher.FirstOrDefault().BranchAdd1 ?? "", 420, 555, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, printInvoice.voucher.FirstOrDefault().BranchCity, 420, 542, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : ", 380, 530, 0);
        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, printInvoice.voucher.FirstOrDefault().BranchGSTIN ?? "", 380, 530, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, (printInvoice.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 420, 518, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, CopyName, 810, 518, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charge", 23, 506, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 105, 506, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 23, 493, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + voucher.FormatedNumber, 105, 493, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date", 23, 480, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105, 480, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State", 23, 467, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + printInvoice.voucher.FirstOrDefault().BranchState, 85, 467, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State Code", 220, 467, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + printInvoice.voucher.FirstOrDefault().BranchGSTCode, 280, 467, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Challan No.  :", 420, 506, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other4 ?? "", 490, 506, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "E-Way Bill No.  :", 640, 506, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, voucher.EwayBill ?? "", 810, 506, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Vehicle No.  :", 420, 493, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.TransportVehicleNumber ?? "", 490, 493, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "P.O. No.  :", 420, 480, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other3 ?? "", 490, 480, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Place of Supply  :", 420, 467, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Narration ?? "", 500, 467, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Receiver | Billed to", 163, 454, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 23, 441, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address : ", 23, 428, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 376, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 363, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 350, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Consignee | Shipped to", 625, 454, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 420, 441, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address: ", 420, 428, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 420, 376, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 420, 363, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 420, 350, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BillTo ?? "", 80, 441, 0);
        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(
                           printInvoice.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10,
                           iTextSharp.text.Font.NORMAL))),
                       80, 415, 304, 441, 10, PdfWriter.RUN_DIRECTION_DEFAULT);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BAddress2 ?? "", 80, 402, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BCity + " - " + printInvoice.voucher.FirstOrDefault().BPincode, 80, 389, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BMobile ?? "", 80, 376, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().BGSTIN ?? "", 80, 363, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (printInvoice.voucher.FirstOrDefault().BState ?? "")  +" ("+ printInvoice.voucher.FirstOrDefault().BGSTCode+")", 80, 350, 0);

        if (!string.IsNullOrEmpty(voucher.CashCustomerName))
        {

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName  ?? "", 475, 441, 0);
        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(
                           voucher.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10,
                           iTextSharp.text.Font.NORMAL))),
                       475, 415, 810, 441, 10, PdfWriter.RUN_DIRECTION_DEFAULT);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "" , 475, 402, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().CashCity + " -  " + voucher.CashPincode, 475, 389, 0);

        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 475, 376, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().CashCustGSTIN ?? "", 475, 363, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashState ?? "", 475, 350, 0);
        }
        else
        {
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().ShipTo ?? "", 475, 441, 0);
        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(
                           printInvoice.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10,
                           iTextSharp.text.Font.NORMAL))),
                       475, 415, 810, 441, 10, PdfWriter.RUN_DIRECTION_DEFAULT);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SAddress2 ?? "" , 475, 402, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SCity + " - " + printInvoice.voucher.FirstOrDefault().SPincode, 475, 389, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SMobile ?? "", 475, 376, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SGSTIN ?? "", 475, 363, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printInvoice.voucher.FirstOrDefault().SState  +" ("+ printInvoice.voucher.FirstOrDefault().SGSTCode+")", 475, 350, 0);
        }

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 410, 515, 410, 345);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 570, 332, 750, 332);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "S.No.", 22, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Description", 60, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "HSN", 273, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Code ", 273, 325, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "UOM", 316, 335, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Qty", 358, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Rate", 408, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 448, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Disc.", 493, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%", 498, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Taxable", 527, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 527, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "CGST", 580, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 580, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "SGST", 645, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 640, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IGST", 710, 335, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 705, 325, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Total", 810, 335, 0);

        }


        // On the page that takes the totals, the separators stop at y 155, the bottom of the
        // totals band. Below that line the summary, bank and signature layout uses its own rules.
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 42, 345, 42, 155);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 248, 345, 248, 155);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 345, 298, 155);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 338, 345, 338, 155);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 380, 345, 380, 155);

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 433, 345, 433, 155);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 488, 345, 488, 155);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 518, 345, 518, 155);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 570, 345, 570, 155);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 595, 332, 595, 155);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 630, 345, 630, 155);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 655, 332, 655, 155);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 690, 345, 690, 155);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 715, 332, 715, 155);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 750, 345, 750, 155);

        // The totals are summed over every line row, not just those on the last page. They are
        // printed at the same x as the row columns, at y 158 inside the band.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Extensions.IndianCurrency(Extensions.Round(printInvoice.voucher.Sum(o => o.Quantity), 2)), 375, 158, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Extensions.IndianCurrency(Extensions.Round(printInvoice.voucher.Sum(o => o.Amount), 2)), 486, 158, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Extensions.IndianCurrency(Extensions.Round(printInvoice.voucher.Sum(o => o.TaxableAmount), 2)), 568, 158, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Extensions.IndianCurrency(Extensions.Round(printInvoice.voucher.Sum(o => o.CAmt), 2)), 628, 158, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Extensions.IndianCurrency(Extensions.Round(printInvoice.voucher.Sum(o => o.SAmt), 2)), 688, 158, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Extensions.IndianCurrency(Extensions.Round(printInvoice.voucher.Sum(o => o.IAmt), 2)), 748, 158, 0);
        // The grand total sums each line's taxable and tax amounts without Extensions.Round and
        // passes the result straight to IndianCurrency. Every other total is rounded first.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Extensions.IndianCurrency(printInvoice.voucher.Sum(o => o.TaxableAmount + o.CAmt + o.SAmt + o.IAmt)), 810, 158, 0);

        // The summary labels sit at x 605, inside the column bounded by x 595 and the frame. The
        // values are anchored at x 815 and rounded AwayFromZero to 2 places. N2 applies the
        // current culture's grouping, so 1234567.891 becomes 1,234,567.89 in a culture that groups
        // with commas.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amt.", 605, 140, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printInvoice.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, 140, 0);
        

        decimal billAmount = 0;
        // The tax layout is chosen by comparing the billed-to GST code with the branch's GST code.
        // With BGSTCode "27" and BranchGSTCode "24" only an IGST line is printed; with equal codes
        // CGST and SGST lines are printed instead.
        if (printInvoice.voucher.FirstOrDefault().BGSTCode != printInvoice.voucher.FirstOrDefault().BranchGSTCode)
        {
        // billAmount adds both rebate amounts, TAmt, the taxable amount and the tax that applies
        // to this layout. In this branch CAmt and SAmt are left out. billAmount is used only to
        // work out the round-off figure.
        billAmount = printInvoice.voucher.Sum(o => o.Rebate2Amount) + printInvoice.voucher.Sum(o => o.Rebate1Amount) + printInvoice.voucher.Sum(o => o.IAmt) + printInvoice.voucher.Sum(o => o.TAmt) + printInvoice.voucher.Sum(o => o.TaxableAmount);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 605, 130, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printInvoice.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, 130, 0);
        }
        else
        {
        // The same sum as the IGST branch, with CAmt and SAmt in place of IAmt.
        billAmount = printInvoice.voucher.Sum(o => o.Rebate2Amount) + printInvoice.voucher.Sum(o => o.SAmt) + printInvoice.voucher.Sum(o => o.CAmt) + printInvoice.voucher.Sum(o => o.TAmt) + printInvoice.voucher.Sum(o => o.TaxableAmount) + printInvoice.voucher.Sum(o => o.Rebate1Amount);

        // CGST and SGST take summary rows 130 and 120. In the IGST layout row 120 stays empty, and
        // Round Off stays at 110 either way.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 605, 130, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printInvoice.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, 130, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 605, 120, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printInvoice.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, 120, 0);

        }
        // The round-off is the whole-rupee rounding minus the 2-place rounding of billAmount, both
        // AwayFromZero. For 1234.567 it is 1235 minus 1234.57, which is 0.43. For 1180.40 it is
        // 1180 minus 1180.40, which is -0.40. For 99.5 the whole-number rounding goes up to 100.
        var correctedAmount = Math.Round(billAmount, MidpointRounding.AwayFromZero) - Math.Round(billAmount, 2, MidpointRounding.AwayFromZero);


        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 605, 110, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(correctedAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, 110, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 605, 100, 0);
        // Total Amount comes from the Vouchers row's Amount. It is not computed from billAmount
        // plus the round-off, so the two figures are independent.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 815, 100, 0);


        // The amount in words uses the same voucher.Amount as the Total Amount line. It sits at y
        // 128, above the rule at 125 that opens the bank details area.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Total Invoice Amount :  In Words : Rs. " + ConvertAmount(voucher.Amount), 28, 128, 0);


        // The footer grid is made of these rules. y 125 runs from x 20 to 595, under the amount in
        // words. x 595 runs down from 155 to 25 and continues the CGST separator as the summary
        // column's left edge. x 470 runs from 125 to 25 and bounds the signature cell. y 80 is
        // drawn in two pieces, x 20 to 470 and x 595 to 820.
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 125, 595, 125);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 595, 155, 595, 25); 

        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 470, 125, 470, 25);
        // The bank details sit in the cell from x 20 to 470 between y 125 and 80, with labels at x
        // 28 and values at x 90.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details", 28, 115, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Bank Name :", 28, 105, 0);
        // The bank name and branch are joined with a space; nulls print as empty, leaving at most
        // a single space.
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, printInvoice.voucher.FirstOrDefault().Bank1Name + " " + printInvoice.voucher.FirstOrDefault().Bank1Branch, 90, 105, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Account No. :", 28, 95, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, printInvoice.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 90, 95, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "IFSC :", 28, 85, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, printInvoice.voucher.FirstOrDefault().Bank1IFSC ?? "", 90, 85, 0);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 80, 470, 80);
        // The signature caption at x 530 falls near the middle of the cell bounded by x 470 and
        // 595.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Customer Signature", 530, 30, 0);
        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 595, 80, 820, 80);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 815, 70, 0);
        // The certification and signatory lines fill the right cell below the rule at y 80,
        // anchored at x 815 like the summary values.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + printInvoice.voucher.FirstOrDefault().BusinessName, 815, 60, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Authorised Signatory", 815, 30, 0);


        // The terms sit below the rule at y 80 in the left cell. Only the jurisdiction line takes
        // data, the branch city of the first line row.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 70, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "1. Goods once sold can not be taken back or exchange.", 28, 60, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "2. No Guarantee No Claim.", 28, 50, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "3. All disputes subject to " + printInvoice.voucher.FirstOrDefault().BranchCity +  " Jurisdiction only.", 28, 40, 0);
        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "4. Interest will be charged @ 18% per annum if payment is not made at the time of Due Date.", 28, 30, 0);

        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Oblazo Software", 25, 15, 0);
        // The date and time are read from the local clock when the PDF is generated; they are not
        // the voucher's date.
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Date : " + DateTime.Now.ToString("dd-MMM-yyyy"), 200, 15, 0);
        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Time : " + DateTime.Now.ToString("HH:mm tt"), 500, 15, 0);

        // With CloseStream false, document.Close finishes writing the PDF without closing
        // memoryStream.
        writer.CloseStream = false;

        // Closing the document completes the PDF in memoryStream. The bytes read before this point
        // would not form a full file.
        document.Close();

        // ToArray copies the whole stream buffer into a new array, which the method returns.
        var byteInfo = memoryStream.ToArray();

        return byteInfo;
    }
    }
}
