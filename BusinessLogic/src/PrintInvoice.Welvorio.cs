/*
 * Renders one sales voucher as a single-page A4 GST tax invoice PDF and returns its bytes.
 * Welvorio reads the voucher header row with Dapper and a fuller print model from GetVoucher on
 * the same connection. It then paints everything at fixed coordinates on the writer's direct
 * content: the ruled grid, company and party blocks, line items, tax totals, an HSN-wise summary
 * and the footer. Header fields come partly from the Vouchers row and partly from the first item
 * row of the print model. The document must be closed before the stream is read, because closing
 * writes the PDF's final structure.
 */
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
using BusinessLogic.Models;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// CopyName is printed unchanged in the top-right corner, and id selects both the Vouchers
        /// row and the print model. The id must match an existing voucher, because mainVoucher is
        /// dereferenced below without a null check and a missing row ends in a
        /// NullReferenceException instead of a PDF.
        /// </summary>
        public static byte[] Welvorio(string id, HttpRequestMessage Request, string CopyName)
        {
            // Request is used only here, to build the connection string.
            string ConString = Utility.GetDbConnectionString(Request);
            // The using block disposes the connection when the method returns. Both queries run
            // before any drawing, and Dapper opens and closes a closed connection itself around
            // each query.
            using (IDbConnection Con = new SqlConnection(ConString))
            {
                // The id is bound as the @Id parameter. FirstOrDefault yields null when no row
                // matches, and with several rows the first one is taken.
                var mainVoucher = Con.Query<Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // GetVoucher returns a voucher list and an hsnSummary list. The voucher list holds
                // one VoucherPrint per item line, and those rows also carry business, branch, bank
                // and party fields. Header fields below read voucher.voucher.FirstOrDefault(), so
                // with no item lines they fall back to empty text through ?. and ??.
                var voucher = GetVoucher(id, Con);

                // hi-IN is used only for the HSN summary amounts. The item table's N2 and N3
                // strings use the thread's current culture.
                CultureInfo hindi = new CultureInfo("hi-IN");
                // A4 in iText is 595 by 842 points. The 15-point margins only affect flowing
                // content, and everything here is placed at absolute coordinates measured from the
                // bottom-left corner.
                Document document = new Document(PageSize.A4, 15, 15, 15, 15);
                MemoryStream memoryStream = new MemoryStream();
                // GetInstance must run before Open so the writer is attached when the document
                // starts. The PDF bytes accumulate in memoryStream.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();

                PdfContentByte cb = writer.DirectContent;
                // In the line calls the last four numbers are x1, y1, x2, y2. These four form the
                // outer border from (20,25) to (585,815). The horizontal rules that follow split
                // the page into bands at y 740 (company header), 657 (invoice, transport and bank
                // cells), 560 (bill and ship blocks), 540 (item column headings), 235 (end of item
                // body), 145 (end of tax block) and 90 (footer).
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 585f, 815f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25, 585f, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 815f, 585f, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 740, 585f, 740);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 657, 585f, 657);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 560, 585f, 560);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 540, 585f, 540);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 235, 585f, 235);
                // This rule starts at x 370, so it crosses only the right-hand totals area and
                // leaves the HSN summary on the left uncut.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 210, 585f, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 145, 585f, 145);
                // Vertical rules: x 55 closes the S.No. column through the item body, and 190 and
                // 400 split the top box into three cells. 304 divides Bill To from Ship To and
                // runs down through the HSN area. 370, 420, 470 and 520 frame the HSN, UOM, Qty,
                // Rate and Amount columns.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 560, 55f, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 190f, 740, 190f, 657);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400f, 740, 400f, 657);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 657, 304f, 145);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 560, 370f, 145);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 420f, 560, 420f, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 470f, 560, 470f, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 520f, 560, 520f, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 90f, 585f, 90);
                // The sixth argument of the text calls is an alignment code. 0 is used for text
                // starting at x, 1 for text centred on x (305 sits near the middle of the border),
                // and 2 for values ending at x, such as CopyName at 582 just inside the border at
                // 585.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, voucher.voucher.FirstOrDefault()?.VoucherSeries?.ToUpper() ?? "", 305, 790);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, (585 - 3), 805);
                // Concatenating a null gives an empty string, so a missing first item or GSTIN
                // prints just the label.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : " + voucher.voucher.FirstOrDefault()?.BranchGSTIN, 23, 805);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 1, voucher.voucher.FirstOrDefault()?.BusinessName ?? "", 305, 770);
                // With empty address parts the separators still print, leaving something like ",
                // -".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, (voucher.voucher.FirstOrDefault()?.BranchAdd1 + ", " + voucher.voucher.FirstOrDefault()?.BranchAdd2 + " " + voucher.voucher.FirstOrDefault()?.BranchCity + "-" + voucher.voucher.FirstOrDefault()?.BranchPincode), 305, 757);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + voucher.voucher.FirstOrDefault()?.BranchNum, 305, 745);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         ", 23, 725);
                // Invoice number, date, transport document, vehicle, Other3 (shown as Station),
                // Other4 (shown as Eway Bill No.) and the total come from the Vouchers row rather
                // than the print model.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + mainVoucher.FormatedNumber, 105, 725);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23, 710);
                // dd-MMM-yyyy gives a two-digit day, the month abbreviation of the current culture
                // and a four-digit year.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Utility.ToDate(mainVoucher.VoucherDate).ToString("dd-MMM-yyyy"), 105, 710);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 695);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 695);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 680);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + mainVoucher.TransportDocNumber, 105, 680);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 193, 725);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.voucher.FirstOrDefault()?.TransporterName, 265, 725);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 193, 710);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + mainVoucher.TransportVehicleNumber, 265, 710);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 193, 695);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + mainVoucher.Other3, 265, 695);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 193, 680);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + mainVoucher.Other4, 265, 680);

                // Bank details come from the first item row's Bank1 fields. Each value sits 10
                // points under its label inside the right-hand cell that starts at x 400.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 403, 730);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.Bank1Name ?? "", 403, 720);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 403, 710);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.Bank1AccountNumber ?? "", 403, 700);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 403, 690);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.Bank1Branch ?? "", 403, 680);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 403, 670);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.Bank1IFSC ?? "", 403, 660);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23, 645);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.BillTo ?? "", 23, 635);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault()?.BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 615, 304, 635, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.BAddress2 ?? "", 23, 605);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (voucher.voucher.FirstOrDefault()?.BCity ?? "") + " - " + (voucher.voucher.FirstOrDefault()?.BPincode ?? ""), 23, 595);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 585);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.BMobile ?? "", 75, 585);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 575);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.BGSTIN ?? "", 75, 575);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 565);
                // A missing state and code prints " ()".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.BState + " (" + voucher.voucher.FirstOrDefault()?.BGSTCode + ")", 75, 565);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 308, 645);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.ShipTo ?? "", 308, 635);
                // Same wrapping box as the billing address, shifted to the ship-to half between x
                // 308 and 575.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault()?.SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 615, 575, 635, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.SAddress2 ?? "", 308, 605);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (voucher.voucher.FirstOrDefault()?.SCity ?? "") + " - " + (voucher.voucher.FirstOrDefault()?.SPincode ?? ""), 308, 595);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 585);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.SMobile ?? "", 360, 585);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 575);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.SGSTIN ?? "", 360, 575);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 565);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault()?.SState + " (" + voucher.voucher.FirstOrDefault()?.SGSTCode + ")", 360, 565);
                // Sno numbers the item rows from 1 in list order.
                int Sno = 1;
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", (40), 545);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 545);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code ", 318, 545);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 385, 545);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", (435), 545);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", (495), 545);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", (553), 545);
                // Rows start at 525 and step down 10 points, landing at 525, 515, … 245, so 29
                // items fit above the rule at 235. No page break is added, so further rows are
                // drawn over the totals and HSN summary.
                int rowY = (525);
                foreach (VoucherPrint Items in voucher.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Sno.ToString(), (40), rowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Items.ItemName, 58, rowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Items.HSNCode ?? "", 340, rowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Items.Variant ?? "", (415), rowY);
                    // Values round half away from zero before formatting. A decimal quantity of
                    // 2.0005 becomes 2.001, where banker's rounding would give 2.000. Rate and
                    // amount round to 2 places the same way.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(Items.Quantity, 3, MidpointRounding.AwayFromZero).ToString("N3"), (462), rowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(Items.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), (515), rowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(Items.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), (580), rowY);
                    rowY = rowY - 10;
                    Sno++;
                }

                // Column totals sit at y 220, between the last item slot and the rule at 210. The
                // Taxable Amount line below repeats the same sum.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.Quantity), 3, MidpointRounding.AwayFromZero).ToString("N3"), (462), (220));
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), (580), (220));
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 200);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), (580), 200);
                decimal tax = 0;
                // Equal buyer and branch GST state codes print CGST plus SGST, and different codes
                // print IGST. With no item rows both sides are null and compare equal, so the
                // CGST/SGST branch is taken.
                if (voucher.voucher.FirstOrDefault()?.BGSTCode != voucher.voucher.FirstOrDefault()?.BranchGSTCode)
                {
                    // Despite its name, tax holds the unrounded grand total. It adds the taxable
                    // amount, both rebate amounts, TCS (TAmt) and IGST here, or CGST and SGST in
                    // the other branch. It feeds only the Round Off line.
                    tax = voucher.voucher.Sum(o => o.Rebate2Amount) + voucher.voucher.Sum(o => o.Rebate1Amount) + voucher.voucher.Sum(o => o.IAmt) + voucher.voucher.Sum(o => o.TAmt) + voucher.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 190);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), (580), 190);
                }
                else
                {
                    tax = voucher.voucher.Sum(o => o.Rebate2Amount) + voucher.voucher.Sum(o => o.SAmt) + voucher.voucher.Sum(o => o.CAmt) + voucher.voucher.Sum(o => o.TAmt) + voucher.voucher.Sum(o => o.TaxableAmount) + voucher.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 190);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), (580), 190);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 180);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), (580), 180);
                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 170);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), (580), 170);
                // Round Off is the distance from the 2-place total to the nearest whole number. A
                // tax of 1234.567 gives 1235 − 1234.57 = 0.43, and 1234.30 gives 1234 − 1234.30 =
                // −0.30.
                var LessDecimal = Math.Round(tax, MidpointRounding.AwayFromZero) - Math.Round(tax, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(LessDecimal, 2, MidpointRounding.AwayFromZero).ToString("N2"), (580), 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 150);
                // The printed total is the stored voucher Amount, not tax plus LessDecimal, so the
                // Round Off line and the total are computed independently.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(mainVoucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), (580), 150);
                // The HSN summary header is a single string padded with spaces to sit over the
                // columns ruled at x 80, 115, 190, 240 and 304. Changing a column width means
                // moving both the lines and the spacing.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "HSN Code   GST%     Taxable Amt.        CGST             SGST             IGST", 25, 225);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 80, 235, 80, 145);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 115, 235, 115, 145);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 190, 235, 190, 145);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 240, 235, 240, 145);
                // These rules, 15 points apart from 221 down to 160, separate the summary rows.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 221, 370f, 221);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 205, 370f, 205);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 190, 370f, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 175, 370f, 175);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 160, 370f, 160);
                // Rows start at 210 and step down 15 points, matching the rules. Rows at 210, 195,
                // 180, 165 and 150 stay above 145, so five HSN codes fit; further rows run into
                // the amount-in-words area.
                int hsnRowY = (210);
                foreach (VoucherPrintHSNSummary HN in voucher.hsnSummary)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, HN.HSNCode, 23, hsnRowY);
                    // Each value is right-aligned about 5 points inside its column's right rule
                    // and formatted as hi-IN currency. That adds the rupee sign and Indian
                    // grouping, so 123456.5 prints as ₹1,23,456.50.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", HN.GSTPer), 110, hsnRowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", HN.TaxableAmount), 180, hsnRowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", HN.CGST), 235, hsnRowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", HN.SGST), 295, hsnRowY);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", HN.IGST), 355, hsnRowY);
                    hsnRowY = hsnRowY - 15;
                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 120);
                // ConvertAmount receives the stored voucher Amount, the same value printed as
                // Total Amount.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(mainVoucher.Amount), 30, 110);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, (35));
                // The certification line, the "For" business name and the signature label are
                // right-aligned at 580 and stack down the right side of the footer band below 90.
                // The terms sit on the left at similar heights.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 80);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + voucher.voucher.FirstOrDefault()?.BusinessName, 580, (70));
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, (35));

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 80);
                // The jurisdiction city is the branch city from the first item row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to " + voucher.voucher.FirstOrDefault()?.BranchCity + " Jurisdiction only.", 28, 65);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 55);
                // CloseStream = false keeps memoryStream open when the document closes. Close must
                // still come before ToArray, because it writes the remaining content and the PDF
                // trailer; reading earlier would give an incomplete file.
                writer.CloseStream = false;
                document.Close();
                return memoryStream.ToArray();
            }
        }
    }
}
