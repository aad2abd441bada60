/*
 * Builds one voucher's PDF invoice in memory and returns its bytes. RSSN reads the voucher row
 * from Vouchers and a print model from GetVoucher on the same connection. It then paints
 * everything at fixed coordinates on the writer's direct content through the drawing helper, with
 * no flowed layout. The full header (business details, e-invoice fields, transport, billed-to and
 * shipped-to blocks, table headings) is drawn on the first page and again after every page break,
 * so the three copies must be kept in step. Item rows fill downward, a separate check moves the
 * totals to a fresh page when they cannot fit, and the footer carries taxes, totals, bank details
 * and the signature area.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using Dapper;
using BusinessLogic.Models;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Data.SqlClient;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF for voucher id. Request is used only to pick the connection
        /// string. CopyName is printed above the top border of every page, so the same voucher can
        /// be rendered several times with different copy labels. Both queries use id, so the
        /// Vouchers row and the print model describe the same voucher.
        /// </summary>
        public static byte[] RSSN(string id, HttpRequestMessage Request, string CopyName)
        {
            // The same connection is passed to GetVoucher. Dapper opens a closed connection for a
            // query and closes it again. The using block disposes the connection after the bytes
            // are produced.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
              
                // The anonymous object binds id to @id, so the value is sent as a parameter rather
                // than spliced into the SQL. FirstOrDefault yields null when no row matches, and
                // the first use of voucher below (building the QR file name) then throws, so
                // callers must pass an existing id.
                var voucher = db.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                // Header, party, transport and bank fields are all read from the first element of
                // print.voucher, while the item table iterates every element. print.BGST and
                // print.AGST supply the extra footer lines. At least one row is required, because
                // every FirstOrDefault() below is dereferenced without a null check.
                var print = GetVoucher(id,db);

                System.Globalization.CultureInfo Inr = new System.Globalization.CultureInfo("hi-IN");

                // A4 is 595 by 842 points with the origin at the bottom-left, so larger y values
                // are higher on the page. The 15pt margins only govern flowed content. Everything
                // here is drawn on direct content at absolute coordinates, so the margins do not
                // shift it.
                Document document = new Document(PageSize.A4, 15, 15, 15, 15);
                MemoryStream workStream = new MemoryStream();
                // The writer streams into workStream, and document.Open must run before any
                // drawing. canvas is the direct content layer every draw call writes to. After
                // document.NewPage the writer reuses the same direct content object for the new
                // page, so canvas never needs to be fetched again.
                PdfWriter writer = PdfWriter.GetInstance(document, workStream);
                document.Open();
                var canvas = writer.DirectContent;

                // The QR image path is relative to the process working directory and is keyed by
                // the acknowledgement number. When no such file exists, the area above the 665
                // rule beside the business block stays empty and nothing else on the page changes.
                var qrcode = System.IO.File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png") ? 1 : 0;
                if (qrcode == 1)
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + voucher.AcknowledgementNumber + ".png", 430f, 665f, 150f, 150f);
                }

                // Outer frame runs from (20,25) to (585,818), followed by full-width rules at
                // y=665, 635, 575, 560, 470 and 440. These form the bands: business details above
                // 665, IRN and acknowledgement between 665 and 635, voucher and transport fields
                // down to 575, section titles between 575 and 560, party addresses down to 470,
                // and column headings down to 440. Item rows start below 440.
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 818f, 585, 818f);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 818f, 20, 25f);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 25f, 585, 25f);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 585, 818f, 585, 25f);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 665f, 585, 665f);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 635f, 585, 635f);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 575f, 585, 575f);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 560f, 585, 560f);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 470f, 585, 470f);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 440f, 585, 440f);
                // Voucher series and copy name sit at y=824, above the top border and outside the
                // frame.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, print.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, CopyName, 585, 824, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "IRN :", 23, 655f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Ack No. :", 23, 640f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Ack Date. :", 317, 640f, 0);
                // The ?? "" guards let vouchers without e-invoice data print blank IRN and
                // acknowledgement values instead of passing null to the drawing helper.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, voucher.Irn ?? "", 50, 655f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, voucher.AcknowledgementNumber ?? "", 70, 640, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, voucher.AcknowledgementDate ?? "", 370, 640f, 0);

                // At 18pt the business name is the largest text on the page. The address lines and
                // the contact labels at x=23 follow at 15pt steps from 775 down to 670, just above
                // the 665 rule.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 18f, 3, print.voucher.FirstOrDefault().BusinessName, 23, 790f, 0);

                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760f, 0);
                // BranchState and BranchPincode are concatenated without guards. String
                // concatenation treats null as empty, so if both are missing only the separating
                // space remains.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchState + " " + print.voucher.FirstOrDefault().BranchPincode, 23, 745f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "GSTIN : ", 23, 730f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "Mobile No. : ", 23, 715, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "Phone : ", 23, 700, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "Email : ", 23, 685f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "FSSAI : ", 23, 670, 0);

                // Values sit at x=90, beside their labels. The Phone slot is filled from
                // BranchOther1 and the FSSAI slot from LicenceNumber.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchNum ?? "", 90, 715, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchOther1 ?? "", 90f, 700f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().LicenceNumber ?? "", 90, 670, 0);

                // The left half of the 635–575 band holds the invoice identity fields. The right
                // half, from x=307, holds transport details. The vertical rule at x=304, drawn
                // when a page is closed, separates the two halves.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Reverse Charges : ", 23, 625f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Voucher No : ", 23, 610f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Invoice Date : ", 23, 595f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 580f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 180, 580f, 0);

                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Transporter : ", 307, 625f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Vehicle No : ", 307, 610f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "G/R No : ", 480, 610f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 307, 595f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No. : ", 307, 580f, 0);


                // Contact labels for both parties sit at y=500, 487 and 475. The set at x=23
                // belongs to the billed-to party and the set at x=308 to the consignee.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23, 500f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23, 487f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 475f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 155, 475f, 0);

                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308, 500f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308, 487f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 308, 475f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 440, 475f, 0);



                // Reverse charge is printed as a fixed "No"; no voucher field feeds it.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, "No", 110, 625f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.FormatedNumber ?? "", 107, 610f, 0);
                // The date is formatted dd-MMM-yyyy with the current thread culture, so the month
                // abbreviation follows the server's culture setting.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);

                // TransporterName comes from the print model. Vehicle, G/R number, mobile and
                // e-way bill come from the Vouchers row, and Other4 is what fills the transport
                // "Mobile No" slot.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().TransporterName ?? "", 430, 625f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.TransportVehicleNumber ?? "", 415, 610f, 0);
                // The G/R number is anchored at x=580, near the right border, rather than just
                // after its label at x=480.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 2, voucher.TransportDocNumber ?? "", 580, 610f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.Other4 ?? "", 430, 595f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.EwayBill ?? "", 430, 580f, 0);


                // Billed-to block: the name at 550, then the first address line passed to
                // DrawColumnText with the box x 23–304, y 530–550, which is bounded by the
                // consignee column at 304. A null address falls back to ", ". The following lines
                // stay at fixed y values of 520 and 510 however the first line is laid out.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BillTo ?? "", 23, 550f, 0);
                OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(print.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530f, 304, 550, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                // City and pincode are joined with " - ". Null on either side prints as empty,
                // leaving a bare dash.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BCity + " - " + print.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BMobile2 ?? "", 75, 500, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475f, 0);

                // A cash customer name that is not blank or whitespace-only replaces the ship-to
                // party in the right block. Name, address lines, pincode and mobile then come from
                // the Vouchers row, while city, GSTIN, state and state code come from the first
                // print row. Otherwise the ship-to fields of the print model are used.
                if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.CashCustomerName ?? "", 308, 550f, 0);
                    OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530f, 575, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.CashAddress2 ?? "", 308, 520, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashCity + " - " + voucher.CashPincode, 308, 510, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.CashMobile ?? "", 360, 500, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashCustGSTIN ?? "", 360, 487, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashCustStateName ?? "", 360f, 475, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 500, 475f, 0);
                }
                else
                {
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().ShipTo ?? "", 308, 550f, 0);
                    OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(print.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530f, 575, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SCity + " - " + print.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SMobile2 ?? "", 360, 500, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475f, 0);
                }
                // Section titles sit in the 575–560 band, one above each party column.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Receiver | Billed to", 150, 565f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Consignee | Shipped to", 430, 565f, 0);


                // Heading x positions must match the row values drawn in the loop and the vertical
                // rules drawn when a page closes. The rules at 55, 247, 304, 370, 420, 470 and 520
                // bound S.No., Description, HSN, UOM, Qty, Weight, Rate and Amount.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "S.No.", 40f, 453, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Description", 60f, 453, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "HSN Code", 276f, 453, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "UOM", 330, 453, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Qty", 390, 453, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Weight", 430f, 453, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Rate", 490, 453, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Amount", 553, 453, 0);

                // height is the baseline of the next row, starting 10pt below the 440 rule. pageno
                // counts pages for the footer label. SNo carries across page breaks, so numbering
                // continues on the next page.
                int height = 430;
                int SNo = 1, pageno = 1;
                foreach (var i in print.voucher)
                {
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 1, SNo.ToString(), 40f, height, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, i.ItemName, 58, height, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 1, i.HSNCode ?? "", 276, height, 0);
                    // The UOM column shows the item's Variant.
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, i.Variant ?? "", 320, height, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, i.Quantity.Round(0).ToString(), 390f, height, 0);
                    // Weight is rounded half away from zero to three places and printed with N3
                    // under the current culture. Rate and Amount use the same rounding at two
                    // places, so 12.345 becomes 12.35, where Math.Round's default banker's
                    // rounding would give 12.34.
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 1, Math.Round(i.Weight, 3, MidpointRounding.AwayFromZero).ToString("N3"), 450f, height, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 2, Math.Round(i.Rate, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 515f, height, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 2, Math.Round(i.Amount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, height, 0);
                    // Each row takes 12pt of height.
                    height = height - 12;

                    // Rows 1 to 34 on a page print at 430, 418, … down to 34. After row 34, height
                    // is 22, the test passes and a new page begins. A full page therefore holds 34
                    // rows, and row 35 prints at 430 on the next page. The check runs after a row
                    // is drawn, so no row lands below the frame bottom at 25.
                    if (height <= 30)
                    {
                        // On a continued page the table fills the whole lower frame, so the column
                        // rules run from the table top at 470 down to 25. The 304 rule starts
                        // higher, at 635, so it also splits the header halves.
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 55f, 470f, 55, 25f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 247f, 470f, 247, 25f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 304f, 635f, 304, 25f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 370, 470f, 370, 25f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 420f, 470f, 420, 25f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 470f, 470f, 470, 25f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 520f, 470f, 520, 25f);
                        // The page label sits below the frame at y=18. It is drawn before NewPage
                        // so it lands on the page being finished.
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Page : " + pageno.ToString(), 580f, 18f, 0);
                        pageno++;

                        // Everything from here to the end of this block repeats the first-page
                        // header. Any change to a header field or coordinate must be made here, in
                        // the first-page section and in the totals-page block below.
                        document.NewPage();
                        height = 430;
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 818f, 585, 818f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 818f, 20, 25f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 25f, 585, 25f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 585, 818f, 585, 25f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 665f, 585, 665f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 635f, 585, 635f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 575f, 585, 575f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 560f, 585, 560f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 470f, 585, 470f);
                        OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 440f, 585, 440f);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, print.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, CopyName, 585, 824, 0);

                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "IRN :", 23, 655f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Ack No. :", 23, 640f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Ack Date. :", 317, 640f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, voucher.Irn ?? "", 50, 655f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, voucher.AcknowledgementNumber ?? "", 70, 640, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, voucher.AcknowledgementDate ?? "", 370, 640f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 18f, 3, print.voucher.FirstOrDefault().BusinessName, 23, 790f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchState + " " + print.voucher.FirstOrDefault().BranchPincode, 23, 745f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "GSTIN : ", 23, 730f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "Mobile No. : ", 23, 715, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "Phone : ", 23, 700, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "Email : ", 23, 685f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "FSSAI : ", 23, 670, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchNum ?? "", 90, 715, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchOther1 ?? "", 90f, 700f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().LicenceNumber ?? "", 90, 670, 0);


                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Reverse Charges : ", 23, 625f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Voucher No : ", 23, 610f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Invoice Date : ", 23, 595f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 580f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 180, 580f, 0);

                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Transporter : ", 307, 625f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Vehicle No : ", 307, 610f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "G/R No : ", 480, 610f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 307, 595f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No. : ", 307, 580f, 0);

                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23, 500f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23, 487f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 475f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 155, 475f, 0);

                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308, 500f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308, 487f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 308, 475f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 440, 475f, 0);



                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, "No", 110, 625f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.FormatedNumber ?? "", 107, 610f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);

                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().TransporterName ?? "", 430, 625f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.TransportVehicleNumber ?? "", 415, 610f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 2, voucher.TransportDocNumber ?? "", 580, 610f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.Other4 ?? "", 430, 595f, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.EwayBill ?? "", 430, 580f, 0);

                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BillTo ?? "", 23, 550f, 0);
                        OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(print.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530f, 304, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BCity + " - " + print.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BMobile2 ?? "", 75, 500, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475f, 0);

                        if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.CashCustomerName ?? "", 308, 550f, 0);
                            OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530f, 575, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.CashAddress2 ?? "", 308, 520, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashCity + " - " + voucher.CashPincode, 308, 510, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.CashMobile ?? "", 360, 500, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashCustGSTIN ?? "", 360, 487, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashCustStateName ?? "", 360f, 475, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 500, 475f, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().ShipTo ?? "", 308, 550f, 0);
                            OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(print.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530f, 575, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SCity + " - " + print.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SMobile2 ?? "", 360, 500, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                            OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475f, 0);
                        }
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Receiver | Billed to", 150, 565f, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Consignee | Shipped to", 430, 565f, 0);

                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "S.No.", 40f, 453, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Description", 60f, 453, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "HSN Code", 276f, 453, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "UOM", 330, 453, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Qty", 390, 453, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Weight", 430f, 453, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Rate", 490, 453, 0);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Amount", 553, 453, 0);

                    }
                    // Incremented after any page break, so the next row continues the numbering.
                    SNo++;
                }
                // The totals block needs the area from y=220, plus 10pt per extra tax line,
                // downward. If the last row ended lower, the totals go on a fresh page that has
                // the header but no rows. With no extra taxes and a 12pt step, up to 17 rows on
                // the last page leave `height` at 226 and keep the totals on that page; an 18th
                // row drops it to 214 and forces the extra page.
                if (height < 220 + 10 * (print.BGST.Count() + print.AGST.Count()))
                {
                    // Closes the page the same way as the row loop: full-height column rules and a
                    // page label, then a fresh page with the full header and column headings but
                    // no rows. The totals below use fixed coordinates and do not read height.
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 55f, 470f, 55, 25f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 247f, 470f, 247, 25f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 304f, 635f, 304, 25f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 370, 470f, 370, 25f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 420f, 470f, 420, 25f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 470f, 470f, 470, 25f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 520f, 470f, 520, 25f);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Page : " + pageno.ToString(), 580f, 18f, 0);
                    pageno++;

                    document.NewPage();
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 818f, 585, 818f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 818f, 20, 25f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 25f, 585, 25f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 585, 818f, 585, 25f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 665f, 585, 665f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 635f, 585, 635f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 575f, 585, 575f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 560f, 585, 560f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 470f, 585, 470f);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 440f, 585, 440f);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, print.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, CopyName, 585, 824, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "IRN :", 23, 655f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Ack No. :", 23, 640f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Ack Date. :", 317, 640f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, voucher.Irn ?? "", 50, 655f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, voucher.AcknowledgementNumber ?? "", 70, 640, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, voucher.AcknowledgementDate ?? "", 370, 640f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 18f, 3, print.voucher.FirstOrDefault().BusinessName, 23, 790f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchState + " " + print.voucher.FirstOrDefault().BranchPincode, 23, 745f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "GSTIN : ", 23, 730f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "Mobile No. : ", 23, 715, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "Phone : ", 23, 700, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "Email : ", 23, 685f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, "FSSAI : ", 23, 670, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchNum ?? "", 90, 715, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchOther1 ?? "", 90f, 700f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().LicenceNumber ?? "", 90, 670, 0);


                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Reverse Charges : ", 23, 625f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Voucher No : ", 23, 610f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Invoice Date : ", 23, 595f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 580f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 180, 580f, 0);

                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Transporter : ", 307, 625f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Vehicle No : ", 307, 610f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "G/R No : ", 480, 610f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 307, 595f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No. : ", 307, 580f, 0);

                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23, 500f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23, 487f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 475f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 155, 475f, 0);

                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308, 500f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308, 487f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 308, 475f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 440, 475f, 0);



                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, "No", 110, 625f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.FormatedNumber ?? "", 107, 610f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);

                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().TransporterName ?? "", 430, 625f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.TransportVehicleNumber ?? "", 415, 610f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 2, voucher.TransportDocNumber ?? "", 580, 610f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.Other4 ?? "", 430, 595f, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.EwayBill ?? "", 430, 580f, 0);


                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BillTo ?? "", 23, 550f, 0);
                    OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(print.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530f, 304, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BCity + " - " + print.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BMobile2 ?? "", 75, 500, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475f, 0);

                    if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.CashCustomerName ?? "", 308, 550f, 0);
                        OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530f, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.CashAddress2 ?? "", 308, 520, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashCity + " - " + voucher.CashPincode, 308, 510, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, voucher.CashMobile ?? "", 360, 500, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashCustGSTIN ?? "", 360, 487, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashCustStateName ?? "", 360f, 475, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 500, 475f, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().ShipTo ?? "", 308, 550f, 0);
                        OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(print.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530f, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SCity + " - " + print.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SMobile2 ?? "", 360, 500, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                        OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475f, 0);
                    }
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Receiver | Billed to", 150, 565f, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Consignee | Shipped to", 430, 565f, 0);


                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "S.No.", 40f, 453, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Description", 60f, 453, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "HSN Code", 276f, 453, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "UOM", 330, 453, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Qty", 390, 453, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Weight", 430f, 453, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Rate", 490, 453, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, "Amount", 553, 453, 0);
                }
                // Labels whichever page is last. pageno already points at it, whether or not the
                // extra totals page was added.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Page : " + pageno.ToString(), 580f, 18f, 0);


                // BGST entries are added before AGST entries, so they print higher. taxOffset
                // raises the totals row by 10pt per entry. With two entries it is 20: the totals
                // row moves from 210 to 230, and the entries print at 210 and 200, above Taxable
                // Amount at 190.
                var taxOffset = 0;
                var taxes = new List<VoucherPrintFooter>();
                taxes.AddRange(print.BGST);
                taxes.AddRange(print.AGST);
                taxOffset = 10 * taxes.Count();
                // Here the column rules stop at the top of the totals row (225 plus offset)
                // instead of the frame bottom. The Qty, Weight and Rate rules stop at 200 plus
                // offset. The 370 rule continues to 135 and splits the footer into a left
                // information panel and a right summary.
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 55f, 470f, 55, 225 + taxOffset);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 247f, 470f, 247, 225 + taxOffset);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 304f, 635f, 304, 225 + taxOffset);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 370f, 470f, 370, 135f);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 420f, 470f, 420, 200 + taxOffset);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 470f, 470f, 470, 200 + taxOffset);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 520f, 470f, 520, 200f + taxOffset);
                // The rule at 225 plus offset closes the item area. The rule at 200 plus offset,
                // right of x=370, sits under the totals row.
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 225 + taxOffset, 585, 225 + taxOffset);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 370f, 200 + taxOffset, 585, 200f + taxOffset);

                // The left-panel rule at 180 separates dispatch and supply date from bank details.
                // The rule at 135 closes both footer panels, and the one at 105 closes the
                // amount-in-words band above the terms.
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 180f, 370, 180);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 135f, 585, 135);
                OblazoPdf.DrawLine(canvas, "0,0,0", 1, 20f, 105f, 585, 105);

                // The totals row prints the quantity sum through Round(0), the weight sum rounded
                // half away from zero to two places, and the amount sum, all at 210 plus offset.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, print.voucher.Sum(o => o.Quantity).Round(0).ToString(), 410f, 210 + taxOffset, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 1, Math.Round(print.voucher.Sum(o => o.Weight), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 450f, 210 + taxOffset, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum(o => o.Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 210 + taxOffset, 0);
                // Each entry prints its Name and Amount and then steps 10pt down. After the loop,
                // taxOffset is back at 0.
                foreach (var item in taxes)
                {
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, item.Name, 375, 190 + taxOffset, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, item.Amount.IndianCurrency(), 580, 190 + taxOffset, 0);
                    taxOffset = taxOffset - 10;
                }

                // Taxable amount and the GST lines below it use fixed y values, so they do not
                // move with taxOffset.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Taxable Amount", 375, 190, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 190, 0);
                decimal Amount = 0;

                // The billed-to party's GST state code is compared with the branch's. Different
                // codes print a single IGST line at 180; equal codes print CGST at 180 and SGST at
                // 170. The billed-to code is used even when a cash customer fills the right-hand
                // block.
                if (print.voucher.FirstOrDefault().BGSTCode != print.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // Amount sums both rebate amounts, IGST, TCS and the taxable amount over all
                    // rows. For example, taxable 1000, IGST 180, TCS 1 and no rebates give 1181.
                    Amount = print.voucher.Sum(o => o.Rebate2Amount) + print.voucher.Sum(o => o.Rebate1Amount) + print.voucher.Sum(o => o.IAmt) + print.voucher.Sum(o => o.TAmt) + print.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "IGST", 375, 180, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 180, 0);
                }
                else
                {
                    // Same sum as the IGST case, with CGST and SGST in place of IGST.
                    Amount = print.voucher.Sum(o => o.Rebate2Amount) + print.voucher.Sum(o => o.SAmt) + print.voucher.Sum(o => o.CAmt) + print.voucher.Sum(o => o.TAmt) + print.voucher.Sum(o => o.TaxableAmount) + print.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "CGST", 375, 180, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580f, 180, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "SGST", 375, 170, 0);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 170, 0);
                }
                // TCS prints at y=160 in both branches, below the lowest GST line.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "TCS", 375, 160, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 160, 0);
                var roundoff = Math.Round(Amount, MidpointRounding.AwayFromZero) - Math.Round(Amount, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Round Off", 375, 150, 0);
                // Round off and total come from the stored Vouchers row, not from the sums
                // computed here, so the printed total matches the saved voucher.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, Math.Round(voucher.RoundOff, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 150, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Total Amount", 375, 140, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 140, 0);



                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Amount In Words : ", 30, 125, 0);
                // The words come from voucher.Amount, the same stored total printed above, with an
                // "Rs. " prefix.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Rs. " + ConvertAmount(voucher.Amount), 30, 115, 0);

                // Left footer panel: the dispatch label at 215 with its address line at 200, the
                // date of supply at 185, then bank details from 170 down to 140.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Dispatch From :", 30, 215f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Date of Supply :", 30, 185f, 0);


                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Bank Details - ", 30, 170, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Bank Name : ", 30, 160, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Bank Account Number : ", 30, 150, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Bank IFSC : ", 30, 140, 0);

                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().DispatchFrom ?? "", 110, 215f, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().DispatchFromAddress2 + ", " + print.voucher.FirstOrDefault().DispatchFromCity + "-" + print.voucher.FirstOrDefault().DispatchFromPincode, 30, 200, 0);
                // The date of supply repeats the voucher date, in the same culture-dependent
                // format used in the header.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 140, 185f, 0);

                // Only the Bank1 fields of the first print row are printed.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().Bank1Name ?? "", 150, 160, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 150, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().Bank1IFSC ?? "", 150, 140, 0);


                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 11f, 0, "Terms and Condition:", 35f, 90, 0);
                // The declaration and the "For" business name sit in the right-hand column, above
                // the stamp and the signatory label.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8f, 2, "Certified that the particulars given above are true and correct", 580f, 95f, 0);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, "For " + print.voucher.FirstOrDefault().BusinessName, 580, 85f, 0);

                // The stamp path is relative to the working directory. If the file is absent, only
                // the signatory text at y=35 is drawn.
                var imgstamp = System.IO.File.Exists("Icons\\stc.png") ? 1 : 0;
                if (imgstamp == 1)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\stc.png", 480, 45f, 85f, 35f);
                }
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 2, "Authorised Signatory", 580f, 35f, 0);


                // Drawn below the frame at y=15 on the last page only, because it is drawn after
                // every page break has happened.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10f, 0, "Oblazo Software", 25, 15f, 0);
                // The jurisdiction city comes from the branch. These terms lines at 70 and 55 sit
                // under the heading at 90.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, "1. All disputes subject to " + print.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28f, 70, 0);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10f, 0, "2. No Guarantee No Claim.", 28f, 55, 0);
                // Set before Close so that closing the document does not also close workStream.
                // The PDF is complete only after document.Close writes its trailer, so ToArray
                // must come after it.
                writer.CloseStream = false;
                document.Close();
                byte[] bytes = workStream.ToArray();
                return bytes;
            }
        }
    }
}
