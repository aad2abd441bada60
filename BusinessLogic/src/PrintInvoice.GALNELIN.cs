/*
 * Builds an invoice PDF for one voucher and returns it as a byte array. Every piece of text, image
 * and rule is drawn at a fixed coordinate on an A4 page. The Vouchers header row is read with
 * Dapper, and GetVoucher supplies the item rows, an HSN tax summary and two tax-footer lists;
 * branch, bank and party fields come from the first item row. The page header, party blocks and
 * table heading are drawn before the item loop, again whenever a page is closed inside the loop,
 * and once more if the totals must move to a new page, so all three copies must be kept in step.
 * Items are written downward from a running baseline, and the totals, HSN summary, amount in words
 * and signature area appear only on the last page.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using Dapper;
using BusinessLogic.Models;
using System.Drawing.Imaging;
using Zen.Barcode;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        #region GALNELIN
        /// <summary>
        /// Opens a connection chosen from the request, loads the voucher, lays out one or more
        /// pages into an in-memory PDF and returns its bytes. CopyName is printed verbatim in the
        /// top-right corner of every page, so the same voucher can be rendered several times with
        /// different labels. Request is used only to pick the connection string, and id goes both
        /// to the Vouchers query and to GetVoucher.
        /// </summary>
        public static byte[] GALNELIN(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection stays open for the whole layout. It is disposed when the using block
            // ends, after the byte array has been built and returned.
            using (var db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper maps the Vouchers row for this id and FirstOrDefault takes the first
                // match. This row supplies the number, date, transport fields, several
                // cash-customer fields and the Amount. That Amount is used for the QR code, the
                // Total Amount line and the amount in words.
                var voucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // GetVoucher returns an object with four lists. The voucher list holds one row per
                // item, and hsnSummary, BGST and AGST feed the tax summary and tax footer. Every
                // header field read below through vPrint.voucher.FirstOrDefault() comes from the
                // first item row, so those columns are expected to carry the same values on each
                // row.
                var vPrint = GetVoucher(id, db);
                // hi-IN is used only for the {0:C} formatting in the HSN summary. That format adds
                // the rupee symbol and Indian digit grouping, so 123456.5 prints with groups
                // 1,23,456 and two decimals.
                CultureInfo hinIndia = new CultureInfo("hi-IN");

                // A4 is 595 by 842 points with the origin at the bottom-left, so larger y values
                // sit higher on the page. The margins only affect flowing content; everything here
                // goes to the direct-content layer at absolute coordinates. The outer border runs
                // from x 20 to 585 and from y 52 to 815.
                Document doc = new Document(PageSize.A4, 15f, 15f, 15f, 15f);
                // The PDF is written into this memory stream and read back with ToArray after the
                // document is closed.
                MemoryStream ms = new MemoryStream();
                // The writer ties the document to the stream, and its DirectContent is the layer
                // that every drawing helper call writes to.
                PdfWriter writer = PdfWriter.GetInstance(doc, ms);
                // Opening the document creates the first page, which receives all drawing until
                // the first NewPage call.
                doc.Open();
                // cb is the direct-content layer that every text, line and column call writes to
                // at absolute coordinates. The same object is used after each NewPage, so the
                // drawing lands on whichever page is current.
                PdfContentByte cb = writer.DirectContent;
                // Each background file is checked once, relative to the process working directory,
                // and the 1/0 flags are reused for every page. A missing file leaves the page
                // without that background and does not stop the rendering.
                int GALNELINWaterImg = File.Exists("Icons\\GALNELINWaterMark.png") ? 1 : 0;
                int QuotationImg = File.Exists("Icons\\Quotation.png") ? 1 : 0;

                // The SeriesId of the first item row picks the background. Any series other than
                // MHO11 and MHO1 gets the watermark image, and those two get the quotation image.
                // Either image is stretched to 590 by 830 points from the page origin and drawn
                // before any text, and the same test is repeated on every new page.
                if (vPrint.voucher.FirstOrDefault().SeriesId != "MHO11" && vPrint.voucher.FirstOrDefault().SeriesId != "MHO1")
                {
                    if(GALNELINWaterImg == 1)
                    OblazoPdf.DrawImage(writer, "Icons\\GALNELINWaterMark.png", 0, 0, 590f, 830);
                }
                else
                {
                    if(QuotationImg==1)
                    OblazoPdf.DrawImage(writer, "Icons\\Quotation.png", 0, 0, 590f, 830);
                }

                // The QR code encodes a UPI payment URI with the voucher's formatted number as
                // both the pn and tr parameters, voucher.Amount as text for am, and INR as the
                // currency. The image is generated once here and reused on every page, so each
                // page carries identical payment details.
                var QrCode = BarcodeDrawFactory.CodeQr.Draw(
                    "upi://pay?pa=" + "storefront@kotak" + "&pn=" + voucher.FormatedNumber + "&tr=" + voucher.FormatedNumber + "&am=" + voucher.Amount.ToString() + "&cu=" + "INR", 40);
                // The code sits at the right of the Ship To area, 80 points square with its
                // lower-left corner at 495,573. The caption below it is centred at x 535, which is
                // 495 plus half of 80, the middle of that square.
                OblazoPdf.DrawImage(writer, QrCode, ImageFormat.Png, 495F, 573F, 80F, 80F);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Scan & Pay", 535, 563, 0);

                // The series title is centred at x = 305. A null VoucherSeries prints as "".
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, vPrint.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);

                // CopyName is drawn at x 582, just inside the right border at 585. It uses
                // alignment code 2, the same code used for every right-hand amount column.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);
                // Branch GSTIN and e-mail are left-aligned at x 23, 12 points apart, on the same
                // top band as CopyName.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : " + vPrint.voucher.FirstOrDefault().BranchGSTIN, 23, 805, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "E-mail : " + vPrint.voucher.FirstOrDefault().BranchEmail, 23, 793, 0);
                // The business name is the largest text on the page: 23 points in the timesbd
                // font, centred on x 305 like the title. A null name prints nothing.
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, vPrint.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                // The branch address is joined into one line as Add1, Add2 City-Pincode,
                // State(GSTCode). Null parts become empty strings in the concatenation, so only
                // their separators remain.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, vPrint.voucher.FirstOrDefault().BranchAdd1 + ", "
                    + vPrint.voucher.FirstOrDefault().BranchAdd2 + " "
                    + vPrint.voucher.FirstOrDefault().BranchCity + "-"
                    + vPrint.voucher.FirstOrDefault().BranchPincode + ", "
                    + vPrint.voucher.FirstOrDefault().BranchState + "("
                    + vPrint.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                // The telephone numbers are literal text rather than branch data, so every branch
                // prints the same line.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : 9000000001 , 9000000002", 305, 745, 0);
                // Invoice details form two columns of label/value pairs stepping down 15 points
                // from y 725 to 665. Labels sit at x 23 with values at 105, and labels at 193 with
                // values at 265. The colon lives in each value string, so it lines up at the
                // value's x rather than after the padded label.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         ", 23, 725, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.FormatedNumber, 105, 725, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23, 710, 0);
                // ToDate converts the stored VoucherDate. The pattern prints day, abbreviated
                // month name and four-digit year joined by hyphens, with the month name taken from
                // the current thread culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 105, 710, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 695, 0);
                // Reverse Charge is always printed as No, and Station below prints only the colon;
                // neither reads voucher data.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 695, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 680, 0);
                // GR/RR No. shows TransportDocNumber, PO No. shows Other4 and Payment Mode shows
                // Other3. These are the only places those voucher columns appear.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportDocNumber, 105, 680, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 665, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other4, 105, 665, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 193, 725, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + vPrint.voucher.FirstOrDefault().TransporterName, 265, 725, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 193, 710, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportVehicleNumber, 265, 710, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 193, 695, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 265, 695, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 193, 680, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.EwayBill, 265, 680, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 193, 665, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other3, 265, 665, 0);
                // The bank block on the right alternates bold labels and values every 10 points
                // from y 730 down to 660. All values come from the first item row, and a null
                // value prints as an empty string.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 403, 730, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1Name ?? "", 403, 720, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 403, 710, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 403, 700, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 403, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1Branch ?? "", 403, 680, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 403, 670, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1IFSC ?? "", 403, 660, 0);

                // Bill To and Ship To share one layout: name at 635, first address line in a
                // wrapping box, second line at 605 and city-pincode at 595. Mobile, GSTIN and
                // state labels sit at 585, 575 and 565, with values 52 points to their right (23
                // to 75 on the left, 257 to 309 on the right).
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23, 645, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 585, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 575, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 257, 645, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 257, 585, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 257, 575, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 257, 565, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BillTo ?? "", 23, 635, 0);
                // The first billing address line is laid out in a box from x 23 to 253, between y
                // 615 and 635, with 10-point leading. A long line therefore wraps onto a second
                // row that still ends above Address2 at 605. A null value prints a comma and a
                // space.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(
                    vPrint.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 615, 253, 635, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BAddress2 ?? "", 23, 605, 0);
                // City and pincode are joined with " - ", so a null in either leaves just the
                // separator beside the other part.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BCity + " - " + vPrint.voucher.FirstOrDefault().BPincode, 23, 595, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BMobile ?? "", 75, 585, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BGSTIN ?? "", 75, 575, 0);
                // The state is followed by its GST state code in parentheses. The same BGSTCode is
                // compared with the branch code further down to choose between the IGST line and
                // the CGST and SGST lines.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BState + " (" + vPrint.voucher.FirstOrDefault().BGSTCode + ")", 75, 565, 0);

                // A non-empty CashCustomerName replaces the shipping party in the Ship To block.
                // Name, address lines and mobile then come from the Vouchers row, and city,
                // pincode, GSTIN and state from the first item row. Otherwise the S-prefixed
                // shipping fields of the first item row are used.
                if (!string.IsNullOrEmpty(voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 257, 635, 0);
                    // The cash address box spans x 257 to 488 on the same rows as the billing box,
                    // so it ends before the QR code at x 495.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(
                    voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 257, 605, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().CashCity + " - " + vPrint.voucher.FirstOrDefault().CashPincode, 257, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 309, 585, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().CashCustGSTIN ?? "", 309, 575, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().CashPartyState + " (" + vPrint.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 309, 565, 0);
                }
                else
                {
                    // Same positions as the cash-customer branch; only the data source differs
                    // between the two cases.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().ShipTo ?? "", 257, 635, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(
                vPrint.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SAddress2 ?? "", 257, 605, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SCity + " - " + vPrint.voucher.FirstOrDefault().SPincode, 257, 595, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SMobile ?? "", 309, 585, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SGSTIN ?? "", 309, 575, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SState + " (" + vPrint.voucher.FirstOrDefault().SGSTCode + ")", 309, 565, 0);
                }

                //Table
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 545, 0);
                // The item table heading sits at y 545, between the rules at 560 and 540 drawn
                // when a page is finished. Text headings start just right of the dividers at 55,
                // 240, 304 and 370, while S.No., Rate, Dis. and Amount are centred over their
                // columns.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code ", 248, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 320, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 385, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 445, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Dis.", 495, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 545, 0);

                //Items
                var x = 525;
                // x is the baseline of the next item row, a vertical coordinate that starts at 525
                // under the heading rule and falls as rows are written. y is the serial number in
                // the S.No. column; it starts at 1 and continues across pages.
                var y = 1;
                // Items are printed in the order GetVoucher returned them. Each row draws its
                // fixed cells at baseline x first, then the description, whose length decides
                // whether the row uses 10 or 20 points.
                foreach (var item in vPrint.voucher)
                {
                    // Serial, HSN code and the Variant field under the UOM heading are centred in
                    // their columns. Quantity, rate, discount and amount use alignment code 2 at x
                    // positions a few points left of the next divider.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, y.ToString(), 40, x, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, item.HSNCode ?? "", 272, x, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, item.Variant ?? "", 340, x, 0);
                    // Quantity is rounded to three decimals with halves away from zero before N3
                    // formatting, so 2.0005 prints as 2.001; rate gets the same treatment at two
                    // decimals. The N formats use the current culture's separators, not the hi-IN
                    // culture used in the summary.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Quantity, 3, MidpointRounding.AwayFromZero).ToString("N3"), 415, x, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 464, x, 0);
                    // The discount cell is the sum of the three rebate amounts, rounded to two
                    // places and passed through the IndianCurrency helper.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Extensions.IndianCurrency(Extensions.Round(item.Rebate1Amount + item.Rebate2Amount + item.Rebate3Amount, 2)), 515, x, 0);
                    // The amount cell is gross minus discount: for quantity 2.5, rate 100 and
                    // rebates 10, 5 and 0 it shows 250 - 15 = 235. It does not use TaxableAmount,
                    // which appears only as a total further down.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Extensions.IndianCurrency(Extensions.Round(item.Rate * item.Quantity - (item.Rebate1Amount + item.Rebate2Amount + item.Rebate3Amount), 2)), 580, x, 0);
                    // Descriptions over 30 characters go into a box from x 58 to 240, spanning 10
                    // points above and below the baseline, which allows two wrapped lines. Such a
                    // row takes 20 points; a shorter name is drawn on the baseline and the row
                    // takes 10 points.
                    if (item.ItemName.Length > 30)
                    {
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item.ItemName, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 58, x + 10, 240, x - 10, 10, Element.ALIGN_TOP);
                        x -= 20;
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.ItemName, 58, x, 0);
                        x -= 10;
                    }
                    y++;
                    // The page is finished once the next baseline would fall below 55, near the
                    // bottom border at 52. Starting at 525 with only short rows, rows land at 525,
                    // 515 and so on down to 55. That is 48 rows; the 48th leaves x at 45, which
                    // triggers the break.
                    if (x < 55)
                    {
                        // Before leaving the page its grid is drawn. The item-column dividers run
                        // the full height from the heading rule at 560 to the bottom border, since
                        // intermediate pages carry no totals block.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55F, 560F, 55F, 52F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 240F, 560F, 240F, 52F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304F, 560F, 304F, 52F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370F, 560F, 370F, 52F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420F, 560F, 420F, 52F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470F, 560F, 470F, 52F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520F, 560F, 520F, 52F);

                        // Dividers between the invoice-details, transport and bank columns,
                        // bounded by the rules at 740 and 657.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 190F, 740F, 190F, 657F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 400F, 740F, 400F, 657F);

                        // Dividers between the Bill To, Ship To and QR areas, bounded by the rules
                        // at 657 and 560.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 254F, 657F, 254F, 560F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 486F, 657F, 486F, 560F);

                        // Horizontal rules at 740, 657, 560 and 540 separate the header, details,
                        // party blocks, table heading and items.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 740F, 585F, 740F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 657F, 585F, 657F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 560F, 585F, 560F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 540F, 585F, 540F);

                        // The outer border: top at 815, sides at 20 and 585, bottom at 52.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 815F, 585F, 815F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 815F, 20F, 52F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 52F, 585F, 52F);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585F, 815F, 585F, 52F);
                        // NewPage starts a fresh page, and cb now draws on it; everything the
                        // first page showed above the items is redrawn below.
                        doc.NewPage();

                        // The baseline returns to the first item row. y is not reset, so numbering
                        // carries on from the previous page.
                        x = 525;
                        // From here to the table heading the first page's header is repeated line
                        // for line. Any layout change above the loop must be mirrored here and in
                        // the block after the loop.
                        if (vPrint.voucher.FirstOrDefault().SeriesId != "MHO11" && vPrint.voucher.FirstOrDefault().SeriesId != "MHO1")
                        {
                            if(GALNELINWaterImg==1)
                            OblazoPdf.DrawImage(writer, "Icons\\GALNELINWaterMark.png", 0, 0, 590f, 830);
                        }
                        else
                        {
                            if(QuotationImg==1)
                            OblazoPdf.DrawImage(writer, "Icons\\Quotation.png", 0, 0, 590f, 830);
                        }

                        // The QR image built before the loop is drawn again without being
                        // regenerated.
                        OblazoPdf.DrawImage(writer, QrCode, ImageFormat.Png, 495F, 573F, 80F, 80F);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Scan & Pay", 535, 563, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, vPrint.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : " + vPrint.voucher.FirstOrDefault().BranchGSTIN, 23, 805, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "E-mail : " + vPrint.voucher.FirstOrDefault().BranchEmail, 23, 793, 0);
                        OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, vPrint.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, vPrint.voucher.FirstOrDefault().BranchAdd1 + ", "
                            + vPrint.voucher.FirstOrDefault().BranchAdd2 + " "
                            + vPrint.voucher.FirstOrDefault().BranchCity + "-"
                            + vPrint.voucher.FirstOrDefault().BranchPincode + ", "
                            + vPrint.voucher.FirstOrDefault().BranchState + "("
                            + vPrint.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : 9000000001 , 9000000002", 305, 745, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         ", 23, 725, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.FormatedNumber, 105, 725, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23, 710, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 105, 710, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 695, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 695, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 680, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportDocNumber, 105, 680, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 665, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other4, 105, 665, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 193, 725, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + vPrint.voucher.FirstOrDefault().TransporterName, 265, 725, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 193, 710, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportVehicleNumber, 265, 710, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 193, 695, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 265, 695, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 193, 680, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.EwayBill, 265, 680, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 193, 665, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other3, 265, 665, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 403, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1Name ?? "", 403, 720, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 403, 710, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 403, 700, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 403, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1Branch ?? "", 403, 680, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 403, 670, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1IFSC ?? "", 403, 660, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23, 645, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 585, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 575, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 257, 645, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 257, 585, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 257, 575, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 257, 565, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BillTo ?? "", 23, 635, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(
                            vPrint.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 615, 253, 635, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BAddress2 ?? "", 23, 605, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BCity + " - " + vPrint.voucher.FirstOrDefault().BPincode, 23, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BMobile ?? "", 75, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BGSTIN ?? "", 75, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BState + " (" + vPrint.voucher.FirstOrDefault().BGSTCode + ")", 75, 565, 0);

                        // The cash-customer test is evaluated again with the same fields, so every
                        // page shows the same Ship To party.
                        if (!string.IsNullOrEmpty(voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 257, 635, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(
                            voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 257, 605, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().CashCity + " - " + vPrint.voucher.FirstOrDefault().CashPincode, 257, 595, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 309, 585, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().CashCustGSTIN ?? "", 309, 575, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().CashPartyState + " (" + vPrint.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 309, 565, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().ShipTo ?? "", 257, 635, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(
                            vPrint.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SAddress2 ?? "", 257, 605, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SCity + " - " + vPrint.voucher.FirstOrDefault().SPincode, 257, 595, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SMobile ?? "", 309, 585, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SGSTIN ?? "", 309, 575, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SState + " (" + vPrint.voucher.FirstOrDefault().SGSTCode + ")", 309, 565, 0);
                        }

                        //Table
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 545, 0);
                        // The table heading is repeated at y 545 for the rows that continue on
                        // this page.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code ", 248, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 320, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 385, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 445, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Dis.", 495, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 545, 0);
                    }
                }

                // After the last item, a baseline below 230 means the rows have reached the totals
                // block, whose top rule is at 225. The page is then closed with full-height
                // dividers, and the totals go on a new page with a fresh header and an empty item
                // table. Thirty short rows leave x at 225 and force the move; 29 leave it at 235,
                // and the totals share the page.
                if (x < 230)
                {
                    // Same closing grid as inside the loop, with dividers down to the bottom
                    // border because this page holds no totals.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55F, 560F, 55F, 52F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 240F, 560F, 240F, 52F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304F, 560F, 304F, 52F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370F, 560F, 370F, 52F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420F, 560F, 420F, 52F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470F, 560F, 470F, 52F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520F, 560F, 520F, 52F);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 190F, 740F, 190F, 657F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 400F, 740F, 400F, 657F);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 254F, 657F, 254F, 560F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 486F, 657F, 486F, 560F);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 740F, 585F, 740F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 657F, 585F, 657F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 560F, 585F, 560F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 540F, 585F, 540F);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 815F, 585F, 815F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 815F, 20F, 52F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 52F, 585F, 52F);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585F, 815F, 585F, 52F);
                    // x is not reset after this NewPage because nothing below reads it.
                    doc.NewPage();

                    // This header copy must match the one before the loop and the one inside it.
                    if (vPrint.voucher.FirstOrDefault().SeriesId != "MHO11" && vPrint.voucher.FirstOrDefault().SeriesId != "MHO1")
                    {
                        if(GALNELINWaterImg==1)
                        OblazoPdf.DrawImage(writer, "Icons\\GALNELINWaterMark.png", 0, 0, 590f, 830);
                    }
                    else
                    {
                        if(QuotationImg==1)
                        OblazoPdf.DrawImage(writer, "Icons\\Quotation.png", 0, 0, 590f, 830);
                    }

                    OblazoPdf.DrawImage(writer, QrCode, ImageFormat.Png, 495F, 573F, 80F, 80F);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Scan & Pay", 535, 563, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, vPrint.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : " + vPrint.voucher.FirstOrDefault().BranchGSTIN, 23, 805, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "E-mail : " + vPrint.voucher.FirstOrDefault().BranchEmail, 23, 793, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, vPrint.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, vPrint.voucher.FirstOrDefault().BranchAdd1 + ", "
                        + vPrint.voucher.FirstOrDefault().BranchAdd2 + " "
                        + vPrint.voucher.FirstOrDefault().BranchCity + "-"
                        + vPrint.voucher.FirstOrDefault().BranchPincode + ", "
                        + vPrint.voucher.FirstOrDefault().BranchState + "("
                        + vPrint.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : 9000000001 , 9000000002", 305, 745, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         ", 23, 725, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.FormatedNumber, 105, 725, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23, 710, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 105, 710, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 695, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 695, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 680, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportDocNumber, 105, 680, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 665, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other4, 105, 665, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 193, 725, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + vPrint.voucher.FirstOrDefault().TransporterName, 265, 725, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 193, 710, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportVehicleNumber, 265, 710, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 193, 695, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 265, 695, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 193, 680, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.EwayBill, 265, 680, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 193, 665, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other3, 265, 665, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 403, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1Name ?? "", 403, 720, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 403, 710, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 403, 700, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 403, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1Branch ?? "", 403, 680, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 403, 670, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().Bank1IFSC ?? "", 403, 660, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23, 645, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 585, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 575, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 257, 645, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 257, 585, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 257, 575, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 257, 565, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BillTo ?? "", 23, 635, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(
                        vPrint.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 615, 253, 635, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BAddress2 ?? "", 23, 605, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BCity + " - " + vPrint.voucher.FirstOrDefault().BPincode, 23, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BMobile ?? "", 75, 585, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BGSTIN ?? "", 75, 575, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().BState + " (" + vPrint.voucher.FirstOrDefault().BGSTCode + ")", 75, 565, 0);

                    if (!string.IsNullOrEmpty(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 257, 635, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(
                        voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 257, 605, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().CashCity + " - " + vPrint.voucher.FirstOrDefault().CashPincode, 257, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 309, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().CashCustGSTIN ?? "", 309, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().CashPartyState + " (" + vPrint.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 309, 565, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().ShipTo ?? "", 257, 635, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(
                        vPrint.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SAddress2 ?? "", 257, 605, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SCity + " - " + vPrint.voucher.FirstOrDefault().SPincode, 257, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SMobile ?? "", 309, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SGSTIN ?? "", 309, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vPrint.voucher.FirstOrDefault().SState + " (" + vPrint.voucher.FirstOrDefault().SGSTCode + ")", 309, 565, 0);
                    }

                    //Table
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 545, 0);
                    // Heading for the empty item table that sits above the totals on this page.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code ", 248, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 320, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 385, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 445, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Dis.", 495, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 545, 0);
                }


                // The totals block is drawn on whichever page is now current. Rule 225 closes the
                // item rows, and rule 210 (right half only) sets off the quantity and amount total
                // row at 215. Rule 135 closes both the HSN summary on the left and the money lines
                // on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 225F, 585F, 225F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370F, 210F, 585F, 210F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 135F, 585F, 135F);
                // On the last page the item dividers stop at the totals: 55, 240 and 304 end at
                // 225. The divider at 370 continues to 135 to split the HSN summary from the
                // totals, and 420, 470 and 520 end at 210, so the total row is boxed in the same
                // columns as the items.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55F, 560F, 55F, 225F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 240F, 560F, 240F, 225F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304F, 560F, 304F, 225F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370F, 560F, 370F, 135F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420F, 560F, 420F, 210F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470F, 560F, 470F, 210F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520F, 560F, 520F, 210F);

                // Header dividers and rules are the same as on earlier pages.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 190F, 740F, 190F, 657F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 400F, 740F, 400F, 657F);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 254F, 657F, 254F, 560F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 486F, 657F, 486F, 560F);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 740F, 585F, 740F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 657F, 585F, 657F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 560F, 585F, 560F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 540F, 585F, 540F);


                // The outer border again, completing the last page.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 815F, 585F, 815F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 815F, 20F, 52F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 52F, 585F, 52F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585F, 815F, 585F, 52F);

                // Total quantity is the sum of all item quantities rounded to three places and
                // printed under the Qty column. The amount total sums rate times quantity less
                // rebates over all rows, then rounds once.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(vPrint.voucher.Sum(o => o.Quantity), 3, MidpointRounding.AwayFromZero).ToString("N3"), 416, 215, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(vPrint.voucher.Sum(o => (o.Rate * o.Quantity) - (o.Rebate1Amount + o.Rebate2Amount + o.Rebate3Amount)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 215, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 180, 0);
                // Taxable Amount is the sum of each row's TaxableAmount. It is computed separately
                // from the amount total on the row above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(vPrint.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 180, 0);

                // TotalTax is filled from whole-list sums in whichever branch runs below. It is
                // used only to compute the round-off line.
                decimal TotalTax = 0;
                // When the buyer's GST state code differs from the branch's, one IGST line is
                // shown at 170. When they are equal, CGST at 170 and SGST at 160 are shown
                // instead.
                if (vPrint.voucher.FirstOrDefault().BGSTCode != vPrint.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // In this branch TotalTax adds, over all rows, the three rebate totals, IAmt,
                    // TAmt and TaxableAmount.
                    TotalTax = vPrint.voucher.Sum(o=>o.Rebate3Amount) + vPrint.voucher.Sum(o=>o.Rebate2Amount) + vPrint.voucher.Sum(o=>o.Rebate1Amount) + vPrint.voucher.Sum(o => o.IAmt) + vPrint.voucher.Sum(o => o.TAmt) + vPrint.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 170, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(vPrint.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 170, 0);
                }
                else
                {
                    // Here SAmt and CAmt take the place of IAmt; the rebate, TAmt and
                    // TaxableAmount terms are the same as in the other branch.
                    TotalTax = vPrint.voucher.Sum(o=>o.Rebate3Amount) + vPrint.voucher.Sum(o=>o.Rebate2Amount) + vPrint.voucher.Sum(o => o.Rebate1Amount) + vPrint.voucher.Sum(o=>o.SAmt) + vPrint.voucher.Sum(o => o.CAmt) + vPrint.voucher.Sum(o => o.TAmt) + vPrint.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 170, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(vPrint.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 170, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 160, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(vPrint.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 160, 0);
                }

                // RoundOff is the gap between TotalTax rounded to a whole number and TotalTax
                // rounded to two places, both with halves away from zero. For 1234.567 it is 1235
                // - 1234.57 = 0.43; for 1234.456 it is 1234 - 1234.46 = -0.46.
                var RoundOff = Math.Round(TotalTax, MidpointRounding.AwayFromZero) - Math.Round(TotalTax, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 150, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(RoundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 150, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 140, 0);
                // Total Amount prints the Amount from the Vouchers row as stored, rounded to two
                // places. It is not recomputed from TotalTax and RoundOff, and the same Amount
                // drives the QR code and the amount in words.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 140, 0);

                // HSN summary heading at y 215 in the left half of the 225-to-135 box; the money
                // lines on the right share the same vertical band.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "HSN Code", 23, 215, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "GST%", 76, 215, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Taxable Amt.", 106, 215, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "CGST", 198, 215, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "SGST", 241, 215, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "IGST", 284, 215, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "Amount", 340, 215, 0);

                // Vertical dividers for the seven summary columns, from the 225 rule down to 135.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 75F, 225F, 75F, 135F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 105F, 225F, 105F, 135F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 176F, 225F, 176F, 135F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 219F, 225F, 219F, 135F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 262F, 225F, 262F, 135F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 305F, 225F, 305F, 135F);
                // Horizontal rules at 211, 195, 180, 165 and 150 give five 15-point bands under
                // the heading. Summary rows start at 200 and step down 15, landing at 200, 185,
                // 170, 155 and 140, one in each band above the bottom rule at 135.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 211F, 370F, 211F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 195F, 370F, 195F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 180F, 370F, 180F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 165F, 370F, 165F);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 150F, 370F, 150F);

                //Summary
                var i = 200;
                // Each HSN summary entry fills one band. Every numeric cell, GST% included, goes
                // through hi-IN currency formatting and so carries the rupee symbol and Indian
                // grouping.
                foreach (var item in vPrint.hsnSummary)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.HSNCode, 23, i, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hinIndia, "{0:C}", item.GSTPer), 100, i, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hinIndia, "{0:C}", item.TaxableAmount), 174, i, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hinIndia, "{0:C}", item.CGST), 217, i, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hinIndia, "{0:C}", item.SGST), 260, i, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hinIndia, "{0:C}", item.IGST), 303, i, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, string.Format(hinIndia, "{0:C}", item.Amount), 365, i, 0);
                    // The next summary row is 15 points lower; only five rows fit above the
                    // block's bottom rule at 135.
                    i -= 15;
                }


                // The footer list holds the BGST entries followed by the AGST entries, and each is
                // drawn as a Name and Amount pair in the right half.
                List<VoucherPrintFooter> tax = new List<VoucherPrintFooter>();
                tax.AddRange(vPrint.BGST);
                tax.AddRange(vPrint.AGST);

                // Footer lines start at y 190 and move up 10 points per entry: the first at 190,
                // the second at 200, the third at 210.
                int k = 190;
                foreach (var tBGST in tax)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, tBGST.Name, 375, k, 0);
                    // These amounts get no explicit Math.Round; N2 formatting alone limits them to
                    // two decimal places.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, tBGST.Amount.ToString("N2"), 580, k, 0);
                    k += 10;
                }


                // The amount in words sits below the totals box, between the 135 rule and the
                // full-width rule at 110.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 125, 0);
                // ConvertAmount turns voucher.Amount into words, prefixed with Rs.; it is the same
                // value as the Total Amount line.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(voucher.Amount), 30, 115, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20F, 110F, 585F, 110F);

                // This small credit line is drawn at y 10, below the bottom border at 52.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Oblazo Software", 25, 10, 0);
                // The declaration, the For line with the business name and Authorised Signatory
                // use alignment code 2 at x 580. They are stacked on the right between y 100 and
                // 55, leaving a gap for a signature.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 100, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + vPrint.voucher.FirstOrDefault().BusinessName, 580, 90, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 55, 0);
                // The terms are on the left; the first names the branch city from the first item
                // row as the jurisdiction.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 100, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to " + vPrint.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 85, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 75, 0);

                // Setting CloseStream to false keeps ms open when the document closes, so it can
                // still be read afterward.
                writer.CloseStream = false;
                // Closing the document finishes the last page and writes the PDF trailer, so the
                // bytes form a complete PDF only after this call.
                doc.Close();
                // ToArray copies the whole buffer regardless of the stream position, and that copy
                // is the finished file returned to the caller.
                byte[] bytes = ms.ToArray();
                return bytes;

            }
        }
        #endregion
    }
}
