/*
 * Renders one stored voucher as a one- or multi-page A4 PDF quotation and returns the file as a
 * byte array. The voucher row is read directly, and its line items and tax footers come through
 * GetVoucher on the same open connection. The first line row supplies all the header fields:
 * business, branch, bank, party and transport. Each page repeats the background image, payment QR
 * code, header blocks and table headings. Line items move a shared y cursor down the page and open
 * a new page when it drops too low. The totals, tax, words and signature block is drawn only on
 * the last page.
 */
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using Zen.Barcode;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Caller passes the voucher id, the request used to choose the database connection string,
        /// and a copy label printed top-right on every page (for example an "original" or
        /// "duplicate" caption). The voucher must exist and have at least one line row, since
        /// header values come from the first row with no null check.
        /// </summary>
        public static byte[] GALNELINSaleOrder(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection lives only for this method, so every query and the whole PDF build
            // happen inside this using block.
            using (IDbConnection Cn = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Parameterised Dapper query for the header record, which supplies the number,
                // date, amount, round-off, transport fields and cash-customer fields. If no row
                // matches, Model is null and the first use of Model below throws.
                var Model = Cn.Query<Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // VM carries the line rows in voucher, plus the BGST and AGST footer lists used
                // for the tax rows near the end.
                var VM = GetVoucher(id, Cn);
                CultureInfo Ci = new CultureInfo("hi-IN");
                // PDF points with the origin at the bottom-left, so A4 is about 595 by 842 and
                // larger y values sit higher on the page. Every hard-coded coordinate below
                // depends on this page size.
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                MemoryStream memoryStream = new MemoryStream();
                // The writer streams pages into memoryStream as they are finished. Its bytes are
                // complete only after doc.Close at the end.
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                // Everything is drawn at absolute positions on this content layer, not through the
                // flowing document layout. That is why page breaks are handled by hand with the k
                // cursor.
                PdfContentByte cb = writer.DirectContent;
                // Checked once against the process's current directory and then reused on every
                // new page. When the file is absent, pages simply have no background.
                int ieFile = File.Exists("Icons\\Quotation.png") ? 1 : 0;
                if (ieFile == 1)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\Quotation.png", 0f, 0f, 590f, 830f);
                }
                BarcodeDraw drawObjectqr = BarcodeDrawFactory.CodeQr;
                // Builds a UPI payment URI from the formatted voucher number (used as both pn and
                // tr) and the voucher amount, then renders it as a QR image. That one image object
                // is drawn again on each later page.
                System.Drawing.Image imagIe = drawObjectqr.Draw("upi://pay?pa=examplestore@upi&pn=" + Model.FormatedNumber + "&tr=" + Model.FormatedNumber + "&am=" + Model.Amount.ToString() + "&cu=INR", 40);
                OblazoPdf.DrawImage(writer, imagIe, System.Drawing.Imaging.ImageFormat.Png, 495, 573, 80, 80);
                // Caption centred under the QR code, which spans x 495 to 575 and y 573 to 653.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Scan & Pay", 535, 563f, 0);

                // Header block, first copy: series title, copy label, email, business name, branch
                // address and phone. The same block is repeated word for word after each page
                // break below, so any change here must be made in all three copies.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, VM.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "E-mail : " + VM.voucher.FirstOrDefault().BranchEmail ?? "", 23, 805, 0);
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, VM.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                // Branch address on one centred line. Null parts concatenate as empty strings, so
                // missing fields leave stray separators such as ", " rather than failing.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, VM.voucher.FirstOrDefault().BranchAdd1 + ", " + VM.voucher.FirstOrDefault().BranchAdd2 + " " + VM.voucher.FirstOrDefault().BranchCity + "-" + VM.voucher.FirstOrDefault().BranchPincode + ", " + VM.voucher.FirstOrDefault().BranchState + "(" + VM.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + VM.voucher.FirstOrDefault().BranchNum ?? "", 305, 745, 0);
                // Left info column: labels at x 23 and values at x 105, 15 points apart from y 725
                // down to 665. Reverse Charge is always printed as No, and Other4 is shown as the
                // PO number.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Quote No.         ", 23, 725, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.FormatedNumber, 105, 725, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Quote   ", 23, 710, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 105, 710, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 695, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 695, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 680, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.TransportDocNumber, 105, 680, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 665, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.Other4, 105, 665, 0);

                // Middle info column, between the vertical rules at x 190 and 400. Station is
                // printed with an empty value, and Other3 is shown as the payment mode.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 193, 725, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + VM.voucher.FirstOrDefault().TransporterName, 265, 725, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 193, 710, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.TransportVehicleNumber, 265, 710, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 193, 695, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 265, 695, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 193, 680, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.EwayBill, 265, 680, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 193, 665, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.Other3, 265, 665, 0);

                // Bank details in the right info column, label and value alternating every 10
                // points from 730 down to 660.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 403, 730, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1Name ?? "", 403, 720, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 403, 710, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 403, 700, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 403, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1Branch ?? "", 403, 680, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 403, 670, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1IFSC ?? "", 403, 660, 0);

                // Labels of the two party boxes: bill-to from x 23, ship-to from x 257. Both share
                // the rows at 585, 575 and 565.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Quotation To :", 23, 645, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 585, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 575, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 565, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 257, 645, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 257, 585, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 257, 575, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 257, 565, 0);
                // Bill-to name at y 635 on the first line of the party box.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BillTo ?? "", 23, 635, 0);

                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VM.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 23, 615, 253, 635, 10, Element.ALIGN_LEFT);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BAddress2 ?? "", 23, 605, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BCity + " - " + VM.voucher.FirstOrDefault().BPincode, 23, 595, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BMobile ?? "", 75, 585, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BGSTIN ?? "", 75, 575, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (VM.voucher.FirstOrDefault().BState ?? "") + " (" + VM.voucher.FirstOrDefault().BGSTCode + ")", 75, 565, 0);

                // A non-empty cash customer name replaces the ship-to party. Name, address and
                // mobile then come from the header record, while city, pincode, GSTIN and state
                // come from the first line row.
                if (!string.IsNullOrEmpty(Model.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashCustomerName ?? "", 257, 635, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Model.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_LEFT);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashAddress2 ?? "", 257, 605, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().CashCity + " - " + VM.voucher.FirstOrDefault().CashPincode, 257, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashMobile ?? "", 309, 585, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().CashCustGSTIN ?? "", 309, 575, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().CashPartyState + " (" + VM.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 309, 565, 0);
                }
                else
                {
                    // Normal case: ship-to party fields taken from the first line row, in the same
                    // positions as the cash branch.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().ShipTo ?? "", 257, 635, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VM.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_LEFT);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SAddress2 ?? "", 257, 605, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SCity + " - " + VM.voucher.FirstOrDefault().SPincode, 257, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SMobile ?? "", 309, 585, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SGSTIN ?? "", 309, 575, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SState + " (" + VM.voucher.FirstOrDefault().SGSTCode + ")", 309, 565, 0);
                }
                // Column headings at y 545, between the horizontal rules at 560 and 540. Their x
                // positions fall inside the vertical column rules drawn later at 55, 240, 304,
                // 370, 420, 470 and 520.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code ", 248, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 320, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 385, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 445, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Dis.(%)", 495, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 545, 0);
                // k is the baseline of the next item row. It starts 20 points below the headings,
                // goes down as rows are drawn, and is reset to 525 on each new page.
                int k = 525;
                // Running serial number, carried across pages, so numbering continues on later
                // pages rather than restarting.
                int SumOfPrintItemNumber = 1;
                // One table row per line row, in the order GetVoucher returns them.
                foreach (var item in VM.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, SumOfPrintItemNumber.ToString(), 40, k, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, item.HSNCode ?? "", 272, k, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, item.Variant ?? "", 340, k, 0);
                    // Quantity is rounded to 3 places with midpoint away from zero before
                    // formatting, so 2.0005 prints as 2.001 rather than banker's 2.000. N3 adds
                    // group separators from the current culture.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Quantity, 3, MidpointRounding.AwayFromZero).ToString("N3"), 415, k, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 464, k, 0);
                    // The Dis.(%) column shows the three rebate percentages added together, not
                    // the discount amount.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, (item.Rebate1 + item.Rebate2 + item.Rebate3).Round(2).IndianCurrency(), 515, k, 0);
                    // Line amount is rate times quantity minus the three rebate amounts. For
                    // example, rate 100, quantity 3 and rebate amounts 15, 0 and 0 give 300 minus
                    // 15 = 285.00.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, (item.Rate * item.Quantity - (item.Rebate1Amount + item.Rebate2Amount + item.Rebate3Amount)).Round(2).IndianCurrency(), 580, k, 0);

                    // Names longer than 30 characters wrap inside the description column (x 58 to
                    // 240) in a box from k+10 down to k-10, and the row uses 20 points. Shorter
                    // names use a single 10-point row.
                    if (item.ItemName.Length > 30)
                    {
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item.ItemName, FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 58, k + 10, 240, k - 10, 10, Element.ALIGN_LEFT);
                        k = k - 20;
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.ItemName, 58, k, 0);
                        k = k - 10;
                    }
                    // Row number for the next item; it is not reset by page breaks.
                    SumOfPrintItemNumber += 1;
                    // Page break test runs after each row. With only short names, row n sits at
                    // 525 - 10(n-1), so row 48 lands at 55 and leaves k at 45. That forces a
                    // break, fitting 48 short rows per page.
                    if (k < 55)
                    {
                        // Closes the full page: column rules run from the table top at 560 all the
                        // way down to the border at 52, because a continued page has no totals
                        // area.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 560, 55, 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 240, 560, 240, 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 560, 304, 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 560, 370, 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 560, 420, 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 560, 470, 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 560, 520, 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 190, 740, 190, 657);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 740, 400, 657);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 254, 657, 254, 560);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 486, 657, 486, 560);
                        // Horizontal rules under the header (740), under the info columns (657),
                        // above and below the table headings (560 and 540), plus the four sides of
                        // the outer border.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 740, 585, 740);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 657, 585, 657);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 540, 585, 540);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 585, 815);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 20, 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 52, 585, 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 815, 585, 52);
                        // New page on the same writer. The content byte cb stays valid and now
                        // draws on the new page.
                        doc.NewPage();
                        // Restart the item cursor below the headings of the new page.
                        k = 525;
                        // Each page gets the same background, QR code and header, drawn before any
                        // new item rows.
                        if (ieFile == 1)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\Quotation.png", 0f, 0f, 590f, 830f);
                        }
                        OblazoPdf.DrawImage(writer, imagIe, System.Drawing.Imaging.ImageFormat.Png, 495, 573, 80, 80);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Scan & Pay", 535, 563f, 0);
                        // Second copy of the header, party and table-heading block. It must stay
                        // identical to the one drawn before the loop.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, VM.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "E-mail : " + VM.voucher.FirstOrDefault().BranchEmail ?? "", 23, 805, 0);
                        OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, VM.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, VM.voucher.FirstOrDefault().BranchAdd1 + ", " + VM.voucher.FirstOrDefault().BranchAdd2 + " " + VM.voucher.FirstOrDefault().BranchCity + "-" + VM.voucher.FirstOrDefault().BranchPincode + ", " + VM.voucher.FirstOrDefault().BranchState + "(" + VM.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + VM.voucher.FirstOrDefault().BranchNum ?? "", 305, 745, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Quote No.         ", 23, 725, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.FormatedNumber, 105, 725, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Quote   ", 23, 710, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 105, 710, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 695, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 695, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 680, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.TransportDocNumber, 105, 680, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 665, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.Other4, 105, 665, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 193, 725, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + VM.voucher.FirstOrDefault().TransporterName, 265, 725, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 193, 710, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.TransportVehicleNumber, 265, 710, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 193, 695, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 265, 695, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 193, 680, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.EwayBill, 265, 680, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 193, 665, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.Other3, 265, 665, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 403, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1Name ?? "", 403, 720, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 403, 710, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 403, 700, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 403, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1Branch ?? "", 403, 680, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 403, 670, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1IFSC ?? "", 403, 660, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Quotation To :", 23, 645, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 585, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 575, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 565, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 257, 645, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 257, 585, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 257, 575, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 257, 565, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BillTo ?? "", 23, 635, 0);

                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VM.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 23, 615, 253, 635, 10, Element.ALIGN_LEFT);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BAddress2 ?? "", 23, 605, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BCity + " - " + VM.voucher.FirstOrDefault().BPincode, 23, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BMobile ?? "", 75, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BGSTIN ?? "", 75, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (VM.voucher.FirstOrDefault().BState ?? "") + " (" + VM.voucher.FirstOrDefault().BGSTCode + ")", 75, 565, 0);

                        if (!string.IsNullOrEmpty(Model.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashCustomerName ?? "", 257, 635, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Model.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_LEFT);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashAddress2 ?? "", 257, 605, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().CashCity + " - " + VM.voucher.FirstOrDefault().CashPincode, 257, 595, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashMobile ?? "", 309, 585, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().CashCustGSTIN ?? "", 309, 575, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().CashPartyState + " (" + VM.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 309, 565, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().ShipTo ?? "", 257, 635, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VM.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_LEFT);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SAddress2 ?? "", 257, 605, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SCity + " - " + VM.voucher.FirstOrDefault().SPincode, 257, 595, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SMobile ?? "", 309, 585, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SGSTIN ?? "", 309, 575, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SState + " (" + VM.voucher.FirstOrDefault().SGSTCode + ")", 309, 565, 0);
                        }
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code ", 248, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 320, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 385, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 445, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Dis.(%)", 495, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 545, 0);
                    }
                }
                // The totals block occupies y 205 and below. If the last row went below 230, the
                // current page is closed with full-height rules and the totals move to a fresh
                // page. For example, 30 short items leave k at 225, which triggers this. If the
                // loop has just broken a page, k is 525 and no extra page is added.
                if (k < 230)
                {
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 560, 55, 52);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 240, 560, 240, 52);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 560, 304, 52);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 560, 370, 52);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 560, 420, 52);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 560, 470, 52);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 560, 520, 52);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 190, 740, 190, 657);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 740, 400, 657);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 254, 657, 254, 560);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 486, 657, 486, 560);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 740, 585, 740);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 657, 585, 657);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 540, 585, 540);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 585, 815);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 20, 52);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 52, 585, 52);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 815, 585, 52);
                    // This page carries only the header, the table headings and, below, the
                    // totals. k is not reset here because it is not used again.
                    doc.NewPage();
                    if (ieFile == 1)
                    {
                        OblazoPdf.DrawImage(writer, "Icons\\Quotation.png", 0f, 0f, 590f, 830f);
                    }
                    OblazoPdf.DrawImage(writer, imagIe, System.Drawing.Imaging.ImageFormat.Png, 495, 573, 80, 80);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Scan & Pay", 535, 563f, 0);
                    // Third copy of the header block, for the totals-only page.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, VM.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "E-mail : " + VM.voucher.FirstOrDefault().BranchEmail ?? "", 23, 805, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, VM.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, VM.voucher.FirstOrDefault().BranchAdd1 + ", " + VM.voucher.FirstOrDefault().BranchAdd2 + " " + VM.voucher.FirstOrDefault().BranchCity + "-" + VM.voucher.FirstOrDefault().BranchPincode + ", " + VM.voucher.FirstOrDefault().BranchState + "(" + VM.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + VM.voucher.FirstOrDefault().BranchNum ?? "", 305, 745, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Quote No.         ", 23, 725, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.FormatedNumber, 105, 725, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Quote   ", 23, 710, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 105, 710, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 695, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 695, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 680, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.TransportDocNumber, 105, 680, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 665, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.Other4, 105, 665, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 193, 725, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + VM.voucher.FirstOrDefault().TransporterName, 265, 725, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 193, 710, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.TransportVehicleNumber, 265, 710, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 193, 695, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 265, 695, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 193, 680, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.EwayBill, 265, 680, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 193, 665, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Model.Other3, 265, 665, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 403, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1Name ?? "", 403, 720, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 403, 710, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 403, 700, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 403, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1Branch ?? "", 403, 680, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 403, 670, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().Bank1IFSC ?? "", 403, 660, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Quotation To :", 23, 645, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 585, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 575, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 565, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 257, 645, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 257, 585, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 257, 575, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 257, 565, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BillTo ?? "", 23, 635, 0);

                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VM.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 23, 615, 253, 635, 10, Element.ALIGN_LEFT);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BAddress2 ?? "", 23, 605, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BCity + " - " + VM.voucher.FirstOrDefault().BPincode, 23, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BMobile ?? "", 75, 585, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().BGSTIN ?? "", 75, 575, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (VM.voucher.FirstOrDefault().BState ?? "") + " (" + VM.voucher.FirstOrDefault().BGSTCode + ")", 75, 565, 0);

                    if (!string.IsNullOrEmpty(Model.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashCustomerName ?? "", 257, 635, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Model.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_LEFT);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashAddress2 ?? "", 257, 605, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().CashCity + " - " + VM.voucher.FirstOrDefault().CashPincode, 257, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashMobile ?? "", 309, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().CashCustGSTIN ?? "", 309, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().CashPartyState + " (" + VM.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 309, 565, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().ShipTo ?? "", 257, 635, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VM.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 257, 615, 488, 635, 10, Element.ALIGN_LEFT);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SAddress2 ?? "", 257, 605, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SCity + " - " + VM.voucher.FirstOrDefault().SPincode, 257, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SMobile ?? "", 309, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SGSTIN ?? "", 309, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VM.voucher.FirstOrDefault().SState + " (" + VM.voucher.FirstOrDefault().SGSTCode + ")", 309, 565, 0);
                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code ", 248, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 320, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 385, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 445, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Dis.(%)", 495, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 545, 0);
                }

                // Last-page grid. The table ends at the rule at 205, and a short rule at 190 from
                // x 370 boxes the total quantity and amount row.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 205, 585, 205);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 190, 585, 190);
                // Column rules stop at 205 here instead of 52, leaving the lower part open for the
                // words, terms and totals block.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 560, 55, 205);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 240, 560, 240, 205);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 560, 304, 205);
                // The rule at x 370 runs down to 110, separating the amount-in-words and terms
                // area on the left from the tax and total figures on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 560, 370, 110);
                // Qty, Rate and Dis columns keep their dividers only down to 190, through the
                // totals row.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 560, 420, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 560, 470, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 560, 520, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 190, 740, 190, 657);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 400, 740, 400, 657);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 254, 657, 254, 560);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 486, 657, 486, 560);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 740, 585, 740);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 657, 585, 657);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 540, 585, 540);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 585, 815);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 20, 52);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 52, 585, 52);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 815, 585, 52);
                // Total quantity across all line rows, not just this page, rounded to 3 places
                // away from zero.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VM.voucher.Sum(o => o.Quantity), 3, MidpointRounding.AwayFromZero).ToString("N3"), 416f, 195, 0);
                // Sum of the unrounded line amounts, rounded once. It can therefore differ by a
                // paisa from adding the rounded amounts printed in the rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VM.voucher.Sum(o => o.Rate * o.Quantity - (o.Rebate1Amount + o.Rebate2Amount + o.Rebate3Amount)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 195, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Basic Amount", 375, 145, 0);
                // Basic Amount repeats the same pre-tax total beside its label at y 145.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VM.voucher.Sum(o => o.Rate * o.Quantity - (o.Rebate1Amount + o.Rebate2Amount + o.Rebate3Amount)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 145, 0);
                // Fixed notice centred in the totals column at y 135.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "GST Extra as Actual", 478, 135, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 125, 0);
                // Round-off and total are read from the stored voucher, not recomputed from the
                // lines, so they reflect whatever was saved with it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Model.RoundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 125, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 115, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Model.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 115, 0);
                // BGST entries are listed first, then AGST, in one combined list for printing.
                List<Models.VoucherPrintFooter> AllGST = new List<Models.VoucherPrintFooter>();
                AllGST.AddRange(VM.BGST);
                AllGST.AddRange(VM.AGST);
                // Tax rows start at 155, just above Basic Amount, and climb 10 points each. Three
                // entries sit at 155, 165 and 175; a fifth would reach 195, the height of the
                // total quantity and amount row.
                int TaxDetailsY = 155;
                foreach (var item in AllGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, item.Name, 375, TaxDetailsY, 0);
                    // The tax amount is printed with N2 formatting only, without the explicit
                    // rounding applied to the other totals.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, item.Amount.ToString("N2"), 580, TaxDetailsY, 0);
                    TaxDetailsY += 10;
                }
                // The left side of the totals area, under the table and left of x 370, holds the
                // amount in words.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 140, 0);
                // The amount in words comes from ConvertAmount applied to the stored voucher
                // amount, the same value as Total Amount.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(Model.Amount), 30, 125, 0);
                // Full-width rule at 110 that divides the totals from the certification, terms and
                // signature area.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 110, 585, 110);
                // Small caption at the very bottom of the last page, below the outer border at y
                // 52.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Oblazo Software", 25, 10, 0);
                // Certification line right-aligned at the same x (580) as the amount column, just
                // inside the right border at 585.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 100, 0);
                // Signature block for the business name from the first line row, with Authorised
                // Signatory 35 points lower to leave room for a signature.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + VM.voucher.FirstOrDefault().BusinessName ?? "", 580, 90, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 55, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 100, 0);
                // The jurisdiction clause takes its city from the branch of the first line row, so
                // a null city leaves a gap in the sentence.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to " + VM.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 85, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 75, 0);

                // Stops the writer from closing memoryStream when the document is closed, so the
                // stream still belongs to this method afterwards.
                writer.CloseStream = false;
                // Closing writes the last page and the PDF trailer, so this must come before the
                // bytes are copied. Bytes taken earlier would be an incomplete file.
                doc.Close();
                // Copies the whole buffer. The connection is disposed when the using block ends,
                // after the byte array has already been built.
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
