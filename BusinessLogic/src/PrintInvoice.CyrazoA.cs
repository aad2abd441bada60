/*
 * Builds an A4 PDF invoice for one voucher id and returns it as a byte array. It reads the voucher
 * header row with Dapper, then gets the printable line items and the HSN tax summary through
 * GetVoucher on the same connection. Every label, value and rule is placed at absolute coordinates
 * on the page's direct content, in points measured from the bottom-left corner. Item rows run down
 * a fixed table at 12 points per row. When the table fills, the column rules are closed off, a new
 * page starts and the whole header block is redrawn; another page is added if too little room is
 * left for the totals. The header drawing exists in three identical copies (first page, the break
 * inside the loop, the break before the totals), and the totals, tax, HSN, packing and terms
 * blocks are drawn once, on the last page.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        #region "Cyrazo"
        /// <summary>
        /// Returns the finished PDF bytes. id must match a row in Vouchers, and GetVoucher must
        /// return at least one line item. The header row is used without a null check,
        /// FirstOrDefault() on an empty item list yields null, and Last() throws
        /// InvalidOperationException on an empty list. CopyName is printed as given at the top
        /// right of every page.
        /// </summary>
        public static byte[] CyrazoA(string id, HttpRequestMessage Request, string CopyName)
        {
            Voucher voucher;
            PrintFormat model;
            // Used only for the HSN summary table, whose amounts take this culture's currency
            // pattern with Indian digit grouping (such as 1,23,456.70) whatever the server
            // culture. All other figures use N2 under the current culture.
            CultureInfo ci = new CultureInfo("hi-IN");
            // Both queries share this one connection, so GetVoucher has to be called inside the
            // using block, before the connection is disposed.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // id is bound as the @Id parameter, not concatenated into the SQL. Yields null
                // when no row matches.
                voucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // model supplies the line items (model.voucher) and the per-HSN tax rows
                // (model.hsnSummary). The first line item also carries the seller, buyer and bank
                // fields that are printed on every page.
                model = GetVoucher(id, db);
            }
            // Margins are zero because nothing flows through the document; all content is placed
            // at absolute points. A4 is 595 by 842 points, so the frame drawn at x 40–580 and y
            // 25–818 lies inside the page.
            Document document = new Document(PageSize.A4, 0, 0, 0, 0);
            MemoryStream memoryStream = new MemoryStream();
            // GetInstance binds the writer to both the document and the stream, and it must come
            // before document.Open.
            PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
            document.Open();
            // Target for all text and lines. It follows the writer across document.NewPage, so the
            // same cb always draws on the current page.
            PdfContentByte cb = writer.DirectContent;

            // Checked once, against the process's current directory. The flag is reused at every
            // page break, so all pages agree on whether the image appears.
            var IsCyrazoQR = File.Exists("Icons\\CyrazoQR.png") ? 1 : 0;
            if (IsCyrazoQR == 1)
            {
                // The image fills the top-right box bounded by the rule at x 465 and the header
                // rule at y 665.
                OblazoPdf.DrawImage(writer, "Icons\\CyrazoQR.png", 473, 668, 100, 100);
            }
            // Outer frame (top, bottom, left, right), then the rules that close the seller block,
            // the buyer block and the table header band between y 665 and 643.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 818, 580, 818);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 25, 580, 25);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 818, 40, 25);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 818, 580, 25);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 752, 465, 752);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 665, 580, 665);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 643, 580, 643);

            // Splits the top area into seller and buyer on the left, invoice and bank details in
            // the middle, and the image box on the right.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 818, 298, 665);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 465, 767, 465, 665);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 708, 465, 708);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 767, 580, 767);

            // Header block starts here. Seller details are read from the first line item.
            // BusinessName, BranchAdd1 and BranchAdd2 are upper-cased with no null guard, so those
            // fields must be non-null.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, model.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 823);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 3, model.voucher.FirstOrDefault().BusinessName.ToUpper(), 42, 805);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BranchAdd1.ToUpper() + " " + model.voucher.FirstOrDefault().BranchAdd2.ToUpper(), 42, 793);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BranchCity + " " + model.voucher.FirstOrDefault().BranchPincode, 42, 781);
            // GSTIN and PAN share the line at y 769, with PAN starting at x 180.
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN- " + model.voucher.FirstOrDefault().BranchGSTIN, 42, 769);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN- " + model.voucher.FirstOrDefault().BusinessPAN, 180, 769);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone- " + model.voucher.FirstOrDefault().BranchNum, 42, 757);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Invoice No- ", 300, 805);
            // The invoice number, date and e-way bill come from the Vouchers row, not from the
            // line items.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.FormatedNumber ?? "", 355, 805);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Date- ", 440, 805);
            // The three-letter month name comes from the current culture.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 480, 805);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Dispatch From- ", 300, 793);
            // The origin city is fixed text; only the destination comes from the shipping city of
            // the first line item.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Lucknow to " + model.voucher.FirstOrDefault().SCity, 390, 793);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Transport- ", 300, 781);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().TransporterName ?? "", 370, 781);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Due Date- ", 300, 769);
            // An empty value is drawn beside the Due Date label, so that field always prints
            // blank.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, "", 355, 769);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "E-Way Bill No- ", 300, 756);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.EwayBill ?? "", 370, 756);
            // x 585 lies right of the frame edge at 580, so the copy name sits in the right margin
            // above the frame.
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 585, 823);

            // The buyer address lines are joined here and wrapped by DrawColumnText below, instead
            // of drawn as one text line, so a long address can break inside the buyer box.
            string BillTo = model.voucher.FirstOrDefault().BAddress1 + " " + model.voucher.FirstOrDefault().BAddress2 +" ";
            string ShipTo = model.voucher.FirstOrDefault().SAddress1 + " " + model.voucher.FirstOrDefault().SAddress2 + " ";

            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Bill To", 42, 739);
            // Buyer name and code share one line, directly under the Bill To label.
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BillTo + " " + model.voucher.FirstOrDefault().BCode, 42, 728);
            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillTo, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 42, 716, 300, 728, 12f, 4);
            // Buyer field labels sit at x 42 and their values at x 90, one line every 12 points
            // down to 668.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "City- ", 42, 704);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BCity + " " + model.voucher.FirstOrDefault().BPincode, 90, 704);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Phone- ", 42, 692);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BMobile ?? "", 90, 692);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Email- ", 42, 680);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BEmail ?? "", 90, 680);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 42, 668);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BGSTIN ?? "", 90, 668);

            // Two bank blocks of four lines each, 10 points apart. The first runs from y 741 to
            // 711, above the rule at 708; the second runs from 699 to 669, above the table header.
            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Bank", 300, 741);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1Name ?? "", 360, 741);
            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Branch", 300, 731);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1Branch ?? "", 360, 731);
            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "IFSC", 300, 721);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1IFSC ?? "", 360, 721);
            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "A/c No.", 300, 711);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 360, 711);

            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Bank", 300, 699);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2Name ?? "", 360, 699);
            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Branch", 300, 689);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2Branch ?? "", 360, 689);
            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "IFSC", 300, 679);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2IFSC ?? "", 360, 679);
            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "A/c No.", 300, 669);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2AccountNumber ?? "", 360, 669);

            // Column headings fill the band between y 665 and 643. Two-line headings use y 656 and
            // 646, and single-line ones use 653 so they sit between. Their x positions match the
            // column rules drawn when a page is closed.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7f, 0, "S.No.", 48, 646, 90);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Description", 54, 653);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "HSN", 258, 656);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Code", 258, 646);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "UOM", 295, 653);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "TIN", 324, 653);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Rate", 354, 653);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Amount", 405, 653);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "QTY", 445, 656);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 1, "LTR/KG", 445, 646);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Rebate Per", 493, 656);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Unit | Amt", 493, 646);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Gross", 552, 656);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Value", 552, 646);
            // y is the baseline of the next item row, starting just below the header band. j is
            // the serial number and keeps counting across pages.
            int y = 630, j = 1;

            // Items are drawn in the order GetVoucher returns them, and that order fixes both the
            // serial numbers and which page each row lands on.
            foreach (VoucherPrint data in model.voucher)
            {
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, j.ToString(), 50, y);
                // ItemName must be non-null. Names of 46 to 50 characters print in full, while
                // names over 50 are cut to their first 45.
                var iLen = data.ItemName.Length;
                if (iLen > 50)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.ItemName.Substring(0, 45), 54, y);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.ItemName, 54, y);
                }
                // The HSN code starts at x 242, just right of the column rule at 240.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, data.HSNCode ?? "", 242, y);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, data.Variant ?? "", 313, y);
                // Uses the default ToString, so quantity prints with whatever decimals it holds,
                // not the fixed two of the money columns.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, data.Quantity.ToString(), 333, y);
                // Rate and Amount use the default banker's rounding, while the next columns round
                // AwayFromZero. For 2.345, Round(x, 2) gives 2.34 but AwayFromZero gives 2.35.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(data.Rate, 2).ToString("N2"), 372, y);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(data.Amount, 2).ToString("N2"), 425, y);

                // Litre/kilogram column: quantity times VariantValue. For example, 12 units with a
                // VariantValue of 5.5 print as 66.00.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(data.Quantity * data.VariantValue, 2, MidpointRounding.AwayFromZero).ToString("N2"), 463, y);

                // The per-unit rebate prints unformatted; the next column holds the rebate amount.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, data.Rebate1.ToString(), 485, y);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(data.Rebate1Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 522, y);

                // The gross value per row is Amount minus Rebate1Amount. Rebate2 and Rebate3
                // appear only in the summary block.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Math.Round(data.Amount - data.Rebate1Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, y);
                // Rows step 12 points down. Starting at 630, the 51st row lands at y 30 and y then
                // becomes 18, which fires the page break below, so a full page holds 51 rows.
                y = y - 12;
                // Page break: close the current page's table, open a new page and redraw the full
                // header. The row that triggered the break has already been drawn on the old page.
                if (y < 25)
                {
                    // Column rules run from the header top (665) to the frame bottom (25) because
                    // the table fills the page, and they are drawn once per page after its rows.
                    // The rule at 490 starts at 643, so the rebate heading spans both sub-columns.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 52, 665, 52, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 240, 665, 240, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 275, 665, 275, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 665, 315, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 335, 665, 335, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 375, 665, 375, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 430, 665, 430, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 465, 665, 465, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 490, 643, 490, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 525, 665, 525, 25);

                    // cb now targets the new page; anything drawn before this line stays on the
                    // previous page.
                    document.NewPage();
                    // Reset to the first row position, so the next item starts just below the
                    // redrawn header band.
                    y = 630;
                    // Header redraw, identical to the first-page block. Any layout change there
                    // has to be repeated here and in the copy before the totals.
                    if (IsCyrazoQR == 1)
                    {
                        OblazoPdf.DrawImage(writer, "Icons\\CyrazoQR.png", 473, 668, 100, 100);
                    }
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 818, 580, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 25, 580, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 818, 40, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 818, 580, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 752, 465, 752);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 665, 580, 665);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 643, 580, 643);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 818, 298, 665);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 465, 767, 465, 665);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 708, 465, 708);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 767, 580, 767);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, model.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 823);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 3, model.voucher.FirstOrDefault().BusinessName.ToUpper(), 42, 805);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BranchAdd1.ToUpper() + " " + model.voucher.FirstOrDefault().BranchAdd2.ToUpper(), 42, 793);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BranchCity + " " + model.voucher.FirstOrDefault().BranchPincode, 42, 781);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN- " + model.voucher.FirstOrDefault().BranchGSTIN, 42, 769);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN- " + model.voucher.FirstOrDefault().BusinessPAN, 180, 769);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone- " + model.voucher.FirstOrDefault().BranchNum, 42, 757);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Invoice No- ", 300, 805);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.FormatedNumber ?? "", 355, 805);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Date- ", 440, 805);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 480, 805);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Dispatch From- ", 300, 793);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Lucknow to " + model.voucher.FirstOrDefault().SCity, 390, 793);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Transport- ", 300, 781);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().TransporterName ?? "", 370, 781);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Due Date- ", 300, 769);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, "", 355, 769);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "E-Way Bill No- ", 300, 756);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.EwayBill ?? "", 370, 756);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 585, 823);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Bill To", 42, 739);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BillTo + " " + model.voucher.FirstOrDefault().BCode, 42, 728);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillTo, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 42, 716, 300, 728, 12f, 4);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "City- ", 42, 704);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BCity + " " + model.voucher.FirstOrDefault().BPincode, 90, 704);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Phone- ", 42, 692);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BMobile ?? "", 90, 692);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Email- ", 42, 680);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BEmail ?? "", 90, 680);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 42, 668);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BGSTIN ?? "", 90, 668);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Bank", 300, 741);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1Name ?? "", 360, 741);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Branch", 300, 731);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1Branch ?? "", 360, 731);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "IFSC", 300, 721);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1IFSC ?? "", 360, 721);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "A/c No.", 300, 711);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 360, 711);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Bank", 300, 699);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2Name ?? "", 360, 699);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Branch", 300, 689);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2Branch ?? "", 360, 689);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "IFSC", 300, 679);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2IFSC ?? "", 360, 679);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "A/c No.", 300, 669);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2AccountNumber ?? "", 360, 669);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7f, 0, "S.No.", 48, 646, 90);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Description", 54, 653);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "HSN", 258, 656);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Code", 258, 646);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "UOM", 295, 653);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "TIN", 324, 653);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Rate", 354, 653);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Amount", 405, 653);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "QTY", 445, 656);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 1, "LTR/KG", 445, 646);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Rebate Per", 493, 656);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Unit | Amt", 493, 646);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Gross", 552, 656);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Value", 552, 646);
                }
                // The serial number advances after the page-break check, so numbering runs on
                // unbroken across pages.
                j = j + 1;
            }
            // The totals block uses y 193 down to the frame. Starting at 630, 37 rows leave y at
            // 186 and still fit. A 38th row leaves 174, so this page's table is closed at full
            // height and the totals move to a fresh page under an empty table.
            if (y < 185)
            {
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 52, 665, 52, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 240, 665, 240, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 275, 665, 275, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 665, 315, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 335, 665, 335, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 375, 665, 375, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 430, 665, 430, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 465, 665, 465, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 490, 643, 490, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 525, 665, 525, 25);

                // This page holds only the header and, once the rules below are drawn, an empty
                // table above the totals. y is not reset because no more rows follow.
                document.NewPage();
                if (IsCyrazoQR == 1)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\CyrazoQR.png", 473, 668, 100, 100);
                }
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 818, 580, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 25, 580, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 818, 40, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 818, 580, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 752, 465, 752);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 665, 580, 665);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 643, 580, 643);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 818, 298, 665);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 465, 767, 465, 665);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 708, 465, 708);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 298, 767, 580, 767);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, model.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 823);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 3, model.voucher.FirstOrDefault().BusinessName.ToUpper(), 42, 805);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BranchAdd1.ToUpper() + " " + model.voucher.FirstOrDefault().BranchAdd2.ToUpper(), 42, 793);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BranchCity + " " + model.voucher.FirstOrDefault().BranchPincode, 42, 781);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN- " + model.voucher.FirstOrDefault().BranchGSTIN, 42, 769);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN- " + model.voucher.FirstOrDefault().BusinessPAN, 180, 769);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone- " + model.voucher.FirstOrDefault().BranchNum, 42, 757);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Invoice No- ", 300, 805);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.FormatedNumber ?? "", 355, 805);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Date- ", 440, 805);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 480, 805);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Dispatch From- ", 300, 793);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "Lucknow to " + model.voucher.FirstOrDefault().SCity, 390, 793);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Transport- ", 300, 781);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().TransporterName ?? "", 370, 781);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Due Date- ", 300, 769);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, "", 355, 769);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "E-Way Bill No- ", 300, 756);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.EwayBill ?? "", 370, 756);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 585, 823);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Bill To", 42, 739);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BillTo + " " + model.voucher.FirstOrDefault().BCode, 42, 728);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillTo, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 42, 716, 300, 728, 12f, 4);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "City- ", 42, 704);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BCity + " " + model.voucher.FirstOrDefault().BPincode, 90, 704);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Phone- ", 42, 692);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BMobile ?? "", 90, 692);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Email- ", 42, 680);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BEmail ?? "", 90, 680);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 42, 668);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BGSTIN ?? "", 90, 668);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Bank", 300, 741);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1Name ?? "", 360, 741);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Branch", 300, 731);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1Branch ?? "", 360, 731);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "IFSC", 300, 721);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1IFSC ?? "", 360, 721);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "A/c No.", 300, 711);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 360, 711);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Bank", 300, 699);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2Name ?? "", 360, 699);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "Branch", 300, 689);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2Branch ?? "", 360, 689);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "IFSC", 300, 679);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2IFSC ?? "", 360, 679);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 3, "A/c No.", 300, 669);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, model.voucher.FirstOrDefault().Bank2AccountNumber ?? "", 360, 669);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7f, 0, "S.No.", 48, 646, 90);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Description", 54, 653);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "HSN", 258, 656);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Code", 258, 646);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "UOM", 295, 653);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "TIN", 324, 653);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Rate", 354, 653);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Amount", 405, 653);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "QTY", 445, 656);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 1, "LTR/KG", 445, 646);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Rebate Per", 493, 656);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Unit | Amt", 493, 646);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Gross", 552, 656);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Value", 552, 646);
            }
            // On the last page the column rules stop at 180, the bottom of the totals row, instead
            // of 25. The 490 rule stops at 193 so the Total row spans both rebate sub-columns.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 52, 665, 52, 180);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 240, 665, 240, 180);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 275, 665, 275, 180);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 665, 315, 180);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 335, 665, 335, 180);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 375, 665, 375, 180);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 430, 665, 430, 180);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 465, 665, 465, 180);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 490, 643, 490, 193);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 525, 665, 525, 180);
            // The totals row sits in the band between y 193 and 180.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 193, 580, 193);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 180, 580, 180);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Total", 60, 183);
            // Column totals are recomputed over all line items rather than kept per page, so each
            // total covers the whole invoice.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, model.voucher.Sum(o => o.Quantity).ToString(), 333, 183);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(model.voucher.Sum(o => o.Amount), 2).ToString("N2"), 425, 183);

            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(model.voucher.Sum(o => o.Quantity * o.VariantValue), 2, MidpointRounding.AwayFromZero).ToString("N2"), 463, 183);

            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(model.voucher.Sum(o => o.Rebate1Amount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 522, 183);

            // Same sum as the Gross Value line below, but rounded AwayFromZero here and with
            // banker's rounding there, so at a midpoint the two can differ by 0.01.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(model.voucher.Sum(o => o.Amount - o.Rebate1Amount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 575, 183);

            // Right-hand summary column: labels at x 410 and values at x 575, stepping 10 points
            // down from 165 to 85.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Gross Value", 410, 165);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(model.voucher.Sum(o => o.Amount - o.Rebate1Amount), 2).ToString("N2"), 575, 165);

            // The discount percentage comes from the last line item only, while the amount beside
            // it is summed over all items.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dis. " + Math.Round(model.voucher.Last().Rebate2, 2).ToString("N2") + " %", 410, 155);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(model.voucher.Sum(o => o.Rebate2Amount), 2).ToString("N2"), 575, 155);

            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dis. " + Math.Round(model.voucher.Last().Rebate3, 2).ToString("N2") + " %", 410, 145);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(model.voucher.Sum(o => o.Rebate3Amount), 2).ToString("N2"), 575, 145);

            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Freight", 410, 135);
            // Freight is fixed text and enters no computed figure.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "0.00", 575, 135);

            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Value", 410, 125);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(model.voucher.Sum(o => o.TaxableAmount), 2).ToString("N2"), 575, 125);
            // This sum is used only to derive the round-off; the Total Amount line prints
            // voucher.Amount instead.
            decimal GrossAmount = 0;
            // The tax lines depend on whether the buyer and branch GST codes differ. Different
            // codes print one IGST line; equal codes print CGST and SGST on two lines. In both
            // cases TAmt is added to GrossAmount without a line of its own.
            if (model.voucher.FirstOrDefault().BGSTCode != model.voucher.FirstOrDefault().BranchGSTCode)
            {
                GrossAmount = model.voucher.Sum(o => o.IAmt) + model.voucher.Sum(o => o.TAmt) + model.voucher.Sum(o => o.TaxableAmount);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 410, 115);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(model.voucher.Sum(o => o.IAmt), 2).ToString("N2"), 575, 115);
            }
            else
            {
                GrossAmount = model.voucher.Sum(o => o.SAmt) + model.voucher.Sum(o => o.CAmt) + model.voucher.Sum(o => o.TAmt) + model.voucher.Sum(o => o.TaxableAmount);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 410, 115);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(model.voucher.Sum(o => o.CAmt), 2).ToString("N2"), 575, 115);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 410, 105);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(model.voucher.Sum(o => o.SAmt), 2).ToString("N2"), 575, 105);
            }
            // Math.Round without digits rounds to whole units with banker's rounding. 1234.56
            // gives 1235 − 1234.56 = 0.44, 1234.50 gives 1234 − 1234.50 = −0.50, and 1235.50 gives
            // 1236 − 1235.50 = 0.50.
            var RoundOff = Math.Round(GrossAmount) - Math.Round(GrossAmount, 2);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 410, 95);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(RoundOff, 2).ToString("N2"), 575, 95);

            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 410, 85);
            // The printed total is the stored voucher amount rather than a sum of the summary
            // lines above it.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.Amount, 2).ToString("N2"), 575, 85);
            // Rounded to whole units, then shown with two zero decimals.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Total Invoice Amount: " + Math.Round(voucher.Amount).ToString("N2"), 42, 170);

            // Every occurrence of "Only" is removed from the words that ConvertAmount returns.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "In Words : Rs. " + ConvertAmount(voucher.Amount).Replace("Only", ""), 42, 159);

            // A single string with hand-placed spaces serves as the HSN table heading. Its columns
            // depend on this spacing matching the vertical rules below, so changing one means
            // adjusting the other.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "HSN Code  GST%  Taxable Amt.             CGST          SGST             IGST        Gr.Amt.", 42, 146);

            // Each rule sits just under a text baseline: the total-invoice line at 170, the words
            // at 159, the HSN heading at 146, then HSN rows 10 points apart down to 93.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 169, 408, 169);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 156, 408, 156);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 143, 408, 143);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 133, 408, 133);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 123, 408, 123);

            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 113, 408, 113);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 103, 408, 103);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 93, 408, 93);
            // The vertical rules between HSN columns run from under the words line (156) down to
            // 93.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 88, 156, 88, 93);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 122, 156, 122, 93);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 182, 156, 182, 93);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 242, 156, 242, 93);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 294, 156, 294, 93);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 351, 156, 351, 93);

            // The rule at 72 separates the packing and remarks lines from the terms below. The
            // vertical rule at 408 divides the left tables from the right-hand summary, from the
            // totals row down to the frame.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40, 72, 580, 72);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 408, 180, 408, 25);
            // The first HSN row sits at 135, between the heading rule at 143 and the rule at 133.
            // Rows then step 10 points, so the ruled area holds five rows, at 135 through 95.
            int Y = 135;

            foreach (VoucherPrintHSNSummary t in model.hsnSummary)
            {
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, t.HSNCode, 42, Y);
                // The GST percentage prints with the default ToString.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, t.GSTPer.ToString(), 120, Y);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(ci, "{0:C}", t.TaxableAmount), 180, Y);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(ci, "{0:C}", t.CGST), 240, Y);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(ci, "{0:C}", t.SGST), 292, Y);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(ci, "{0:C}", t.IGST), 349, Y);
                // The gross column is the row's taxable amount plus its CGST, SGST and IGST.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(ci, "{0:C}", t.TaxableAmount + t.CGST + t.SGST + t.IGST), 406, Y);

                Y = Y - 10;
            }
            // Each matching row's quantity is divided by its BoxQuantity, the fractions are
            // summed, and only the total is floored. Rows of 50 and 30 with BoxQuantity 20 give
            // 2.5 + 1.5 = 4, not 2 + 1. A zero BoxQuantity on a matching row throws
            // DivideByZeroException. BoxType must equal "Drum" exactly, including case.
            decimal TotalDrum = model.voucher.Where(o => o.BoxType == "Drum").Sum(o => o.Quantity / o.BoxQuantity);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Drums: " + Math.Floor(TotalDrum).ToString(), 42, 83);

            // Same computation for rows whose BoxType is exactly "Box". Rows with any other box
            // type count toward neither total.
            decimal TotalBox = model.voucher.Where(o => o.BoxType == "Box").Sum(o => o.Quantity / o.BoxQuantity);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Cartons: " + Math.Floor(TotalBox).ToString(), 140, 83);

            // The loose count is fixed text.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Loose:  0", 220, 83);

            // Weight is quantity times TransportWeight, summed over all items and printed without
            // rounding.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Weight(Approx.): " + model.voucher.Sum(o => o.Quantity * o.TransportWeight).ToString(), 295, 83);
            // Other4 from the voucher row is printed as the remarks. A null value leaves only the
            // label, because concatenating null adds nothing.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Remarks: " + voucher.Other4, 42, 73);

            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Authorised Signatory", 575, 30);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Oblazo Software", 42, 15);

            // The terms and sign-off text is fixed and appears only on the last page.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Terms & Conditions:", 42, 63);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Prepared By :", 285, 63);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Checked By :", 285, 53);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "1. Receive the Above goods in good condition.", 42, 54);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "2. Invoice subject to Jurisdiction of Lucknow courts only.", 42, 45);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "3. Interest 18% p.a. will be charged if invoice remains unpaid on due date.", 42, 36);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "4. Only company's prescribed official receipt will be recognized.", 42, 27);

            // Stops document.Close from also closing memoryStream, which is read right after.
            writer.CloseStream = false;
            // Close writes out the final page and the PDF trailer. ToArray has to come after it,
            // or the returned bytes would be an incomplete file.
            document.Close();
            var content = memoryStream.ToArray();
            return content;
        }
        #endregion
    }
}
