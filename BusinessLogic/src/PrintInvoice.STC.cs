/*
 * Builds an A4 tax invoice PDF for one voucher and returns the file as a byte array. STC reads the
 * voucher row directly and takes a print model from GetVoucher. The model's voucher list supplies
 * the item rows, and its first element supplies the business, party, transport and bank fields.
 * All drawing goes onto the writer's direct content at fixed point coordinates through shared
 * drawing helpers. The output has a framed header, an item table of 12-point rows that spills onto
 * new pages with the header redrawn, and a totals footer placed only on the last page. The footer
 * grows by 10 points for each entry in BGST and AGST, and the code after the item loop uses that
 * count to keep the table and footer from overlapping.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System;
using System.Net.Http;
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Renders the voucher whose Vouchers Id equals id. CopyName is printed at the top right of
        /// every page and affects nothing else. The database is reached through a connection string
        /// built from Request, and the returned array is the complete PDF file.
        /// </summary>
        public static byte[] STC(string id, HttpRequestMessage Request, string CopyName)
        {
            // Both lookups use this connection. It is disposed when the using block ends, which is
            // after the PDF bytes have already been taken from the stream.
            using (IDbConnection dbConnection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper maps the Vouchers row with this Id. FirstOrDefault yields null when no
                // row matches, and the members of voucherCheck are read below with no null check,
                // so the id must name an existing voucher. This row supplies the IRN and
                // acknowledgement fields, voucher number and date, transport fields, and the
                // printed Round Off and Total Amount.
                BusinessLogic.Models.Voucher voucherCheck = dbConnection.Query<BusinessLogic.Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // The voucher list is iterated as item rows, and its first element is read again
                // and again for header and footer fields, so the list must hold at least one row.
                // BGST and AGST are the extra footer lines that set the footer height.
                BusinessLogic.Models.PrintFormat printFormat = GetVoucher(id, dbConnection);
                System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("hi-IN");
                // A4 is 595 by 842 points. Every coordinate below is in points measured from the
                // bottom-left corner, which is the direct-content origin in iTextSharp. The frame
                // drawn below runs from x 20 to 585 and y 25 to 818, inside these 15-point
                // margins.
                Document pdfDoc = new Document(PageSize.A4, 15f, 15f, 15f, 15f);
                // The writer puts the PDF into this stream, and its bytes are read out only after
                // the document is closed.
                MemoryStream memoryStream = new MemoryStream();
                PdfWriter pdfWriter = PdfWriter.GetInstance(pdfDoc, memoryStream);
                // The document must be open before anything is drawn on its direct content. cb is
                // the writer's direct content, so drawing done after a NewPage call lands on the
                // new page.
                pdfDoc.Open();
                PdfContentByte cb = pdfWriter.DirectContent;

                // The QR image is looked up by acknowledgement number in a QR folder relative to
                // the working directory; when no file exists, the header is drawn without it. A
                // null AcknowledgementNumber produces the path QR\.png. Only the first page gets
                // this image, because the header redraws below do not repeat it.
                if (System.IO.File.Exists("QR\\" + voucherCheck.AcknowledgementNumber + ".png"))
                {
                    OblazoPdf.DrawImage(pdfWriter, "QR\\" + voucherCheck.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                }
                // Outer frame and header rules. Bands from the top: 818 to 665 business details,
                // 665 to 635 IRN and acknowledgement, 635 to 575 voucher and transport, 575 to 560
                // the two party titles, 560 to 470 bill-to and ship-to, 470 to 440 column
                // headings, and item rows below 440.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 470, 585, 470);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 440, 585, 440);

                // The voucher series is centred near the middle of the frame at x 305. CopyName
                // sits at x 585 with code 2, the code every right-edge value in this file uses.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printFormat.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);
                // IRN and acknowledgement values come from the Vouchers row rather than the print
                // model; a null prints as an empty string.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucherCheck.Irn ?? "", 50, 655);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucherCheck.AcknowledgementNumber ?? "", 70, 640);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucherCheck.AcknowledgementDate ?? "", 370, 640);
                

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, printFormat.voucher.FirstOrDefault().BusinessName, 23, 790);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchState + " " + printFormat.voucher.FirstOrDefault().BranchPincode, 23, 745);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23, 670);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchNum ?? "", 90, 715);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchOther1 ?? "", 90, 700);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685);
                // The FSSAI label at y 670 is filled from LicenceNumber, and the Phone label at y
                // 700 from BranchOther1.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().LicenceNumber ?? "", 90, 670);

                // Voucher and transport band: left-half labels start at x 23 and right-half labels
                // at x 307. The x 304 divider between the halves is drawn only when a page's table
                // is closed.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 480, 610);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 307, 595);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 475);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 475);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 475);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 475);

                // Reverse charge is always printed as No; no voucher field selects it.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.FormatedNumber ?? "", 107, 610);
                // Utility.ToDate converts the stored VoucherDate, and the dd-MMM-yyyy pattern
                // gives a two-digit day, an abbreviated month name and a four-digit year, joined
                // by hyphens.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucherCheck.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595);
                // The state and state code shown here belong to the branch, not the buyer. The
                // footer compares this BranchGSTCode with the buyer's BGSTCode to choose between
                // IGST and CGST with SGST.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchState, 107, 580);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchGSTCode, 245, 580);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().TransporterName ?? "", 430, 625);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.TransportVehicleNumber ?? "", 415, 610);
                // TransportDocNumber goes under the G/R No label with code 2 at x 580, ending near
                // the right edge, while the other transport values start at fixed left positions.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, voucherCheck.TransportDocNumber ?? "", 580, 610);
                // Other4 fills the slot beside the Mobile No label of the transport block.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.Other4 ?? "", 430, 595);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.EwayBill ?? "", 430, 580);

                // Bill-to block: the name at 550, then BAddress1 wrapped by DrawColumnText into
                // the box from x 23 to 304 and y 530 to 550 with 10-point leading, so a long first
                // line can take two lines. BAddress2, city with pincode, and the labelled fields
                // follow at fixed heights regardless of how many lines the wrap used.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BillTo ?? "", 23, 550);
                OblazoPdf.DrawColumnText(cb,
                    new Phrase(new Chunk(printFormat.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520);
                // A null city or pincode joins as empty text, so a party with neither prints only
                // the hyphen with its spaces.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BCity + " - " + printFormat.voucher.FirstOrDefault().BPincode, 23, 510);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BMobile2 ?? "", 75, 500);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BState ?? "", 75, 475);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475);

                // The ship-to block mirrors the bill-to block 285 points to the right, with
                // SAddress1 wrapped in the box from x 308 to 575.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().ShipTo ?? "", 308, 550);
                OblazoPdf.DrawColumnText(cb,
                    new Phrase(new Chunk(printFormat.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SCity + " - " + printFormat.voucher.FirstOrDefault().SPincode, 308, 510);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SMobile2 ?? "", 360, 500);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SState ?? "", 360, 475);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475);
                // The section titles sit in the 575 to 560 band, centred over each half of the
                // page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565);


                // Column headings sit between the rules at 470 and 440. The item loop uses the
                // same x positions for its values, and the dividers at 55, 247, 304, 370, 420, 470
                // and 520 separate the columns.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 453);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 453);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 453);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 453);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 453);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 453);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 453);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 453);


                // height is the baseline of the next item row and starts 10 points below the
                // heading rule at 440. counter is the serial number and runs across pages.
                // pageNumber is the number printed at the foot of the page being finished.
                int height = 430;
                int counter = 1;
                int pageNumber = 1;
                // Each element of printFormat.voucher becomes one table row, and rows are 12
                // points apart.
                foreach (var item in printFormat.voucher)
                {

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, counter.ToString(), 40, height);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.ItemName, 58, height);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, item.HSNCode ?? "", 276, height);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.Variant ?? "", 320, height);
                    // Quantity goes through the Round extension with zero decimals. Weight is
                    // rounded to three places with midpoints away from zero, then printed by N3
                    // with group separators and exactly three decimals. Rate and amount are
                    // rounded to two places before IndianCurrency formats them.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (item.Quantity).Round(0).ToString(), 390, height);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Math.Round(item.Weight, 3, MidpointRounding.AwayFromZero).ToString("N3"), 450, height);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Rate, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 515, height);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Amount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, height);
                    // Rows are drawn at 430, 418 and so on down. The 34th row lands at 34 and
                    // leaves height at 22, which meets the test below, so a page holds 34 rows and
                    // the last sits just above the frame bottom at 25. Changing the 12, the 430 or
                    // the 30 changes that count.
                    height -= 12;
                    if (height <= 30)
                    {
                        // Closing a full page: the column dividers run down to the frame bottom
                        // because the footer will not be on this page. The x 304 divider starts at
                        // 635 because it also splits the voucher band and the party band.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 470, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 470, 247, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 470, 370, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 470, 420, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 470, 470, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 470, 520, 25);
                        // The page number is drawn below the frame on the right before NewPage
                        // moves drawing to the next page.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + pageNumber.ToString(), 580, 18);
                        pageNumber++;
                        // After NewPage, the frame, header and column headings are drawn again so
                        // each continuation page matches the first, except for the QR image. This
                        // block repeats the drawing above, and another copy follows the loop, so a
                        // layout change must be made in all three to keep pages alike.
                        pdfDoc.NewPage();
                        // Resetting height makes the next row start at the top of the new page's
                        // table.
                        height = 430;
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 470, 585, 470);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 440, 585, 440);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printFormat.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucherCheck.Irn ?? "", 50, 655);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucherCheck.AcknowledgementNumber ?? "", 70, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucherCheck.AcknowledgementDate ?? "", 370, 640);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, printFormat.voucher.FirstOrDefault().BusinessName, 23, 790);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchState + " " + printFormat.voucher.FirstOrDefault().BranchPincode, 23, 745);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23, 670);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchNum ?? "", 90, 715);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchOther1 ?? "", 90, 700);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().LicenceNumber ?? "", 90, 670);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 480, 610);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 307, 595);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 475);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 475);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 475);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 475);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.FormatedNumber ?? "", 107, 610);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucherCheck.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchState, 107, 580);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchGSTCode, 245, 580);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().TransporterName ?? "", 430, 625);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.TransportVehicleNumber ?? "", 415, 610);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, voucherCheck.TransportDocNumber ?? "", 580, 610);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.Other4 ?? "", 430, 595);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.EwayBill ?? "", 430, 580);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BillTo ?? "", 23, 550);
                        OblazoPdf.DrawColumnText(cb,
                    new Phrase(new Chunk(printFormat.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BCity + " - " + printFormat.voucher.FirstOrDefault().BPincode, 23, 510);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BMobile2 ?? "", 75, 500);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BState ?? "", 75, 475);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().ShipTo ?? "", 308, 550);
                        OblazoPdf.DrawColumnText(cb,
                    new Phrase(new Chunk(printFormat.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SCity + " - " + printFormat.voucher.FirstOrDefault().SPincode, 308, 510);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SMobile2 ?? "", 360, 500);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SState ?? "", 360, 475);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 453);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 453);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 453);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 453);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 453);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 453);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 453);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 453);
                    }
                    // counter rises after any page break, so the next page continues the serial
                    // numbers instead of restarting them.
                    counter++;
                }
                // The footer needs the area from 225 (plus the extra footer lines) down to the
                // bottom frame. When the last item row sits below 220 plus the extra footer lines
                // the footer would overlap the items, so the table is closed on this page and the
                // footer goes on a new page that carries only the header. If the loop has just
                // broken on the last item, height is back at 430 and no extra page is made.
                if (height < 220 + 10 * (printFormat.BGST.Count() + printFormat.AGST.Count()))
                {
                    // The items page is closed like a full page, with full-height dividers and its
                    // number. A new page then gets only the header and column headings, and the
                    // footer below is drawn on it. height is not reset in this branch because
                    // nothing after it reads height.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 470, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 470, 247, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 470, 370, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 470, 420, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 470, 470, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 470, 520, 25);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + pageNumber.ToString(), 580, 18);
                    pageNumber++;
                    pdfDoc.NewPage();
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 470, 585, 470);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 440, 585, 440);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printFormat.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucherCheck.Irn ?? "", 50, 655);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucherCheck.AcknowledgementNumber ?? "", 70, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucherCheck.AcknowledgementDate ?? "", 370, 640);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, printFormat.voucher.FirstOrDefault().BusinessName, 23, 790);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchState + " " + printFormat.voucher.FirstOrDefault().BranchPincode, 23, 745);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23, 670);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchNum ?? "", 90, 715);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchOther1 ?? "", 90, 700);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().LicenceNumber ?? "", 90, 670);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 480, 610);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 307, 595);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 475);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 475);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 475);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 475);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.FormatedNumber ?? "", 107, 610);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucherCheck.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchState, 107, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchGSTCode, 245, 580);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().TransporterName ?? "", 430, 625);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.TransportVehicleNumber ?? "", 415, 610);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, voucherCheck.TransportDocNumber ?? "", 580, 610);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.Other4 ?? "", 430, 595);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucherCheck.EwayBill ?? "", 430, 580);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BillTo ?? "", 23, 550);
                    OblazoPdf.DrawColumnText(cb,
                    new Phrase(new Chunk(printFormat.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BCity + " - " + printFormat.voucher.FirstOrDefault().BPincode, 23, 510);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BMobile2 ?? "", 75, 500);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BState ?? "", 75, 475);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().ShipTo ?? "", 308, 550);
                    OblazoPdf.DrawColumnText(cb,
                    new Phrase(new Chunk(printFormat.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SCity + " - " + printFormat.voucher.FirstOrDefault().SPincode, 308, 510);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SMobile2 ?? "", 360, 500);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SState ?? "", 360, 475);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 453);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 453);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 453);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 453);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 453);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 453);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 453);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 453);

                }
                // This is the number of the last page, the only page that gets the footer.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + pageNumber.ToString(), 580, 18);

                //Voucher Footer
                int extraLinePrint = 0;
                // BGST entries go first and AGST entries after, and the footer prints them
                // top-down in that order. Each entry adds 10 points. With two BGST entries and one
                // AGST entry, extraLinePrint is 30, the rule closing the table moves from 225 up
                // to 255, and the totals row moves from 210 to 240.
                List<VoucherPrintFooter> vpf = new List<VoucherPrintFooter>();
                vpf.AddRange(printFormat.BGST);
                vpf.AddRange(printFormat.AGST);
                extraLinePrint = 10 * vpf.Count();
                // The item column dividers stop at the rule that closes the table. The x 370
                // divider continues to 135 because it also separates the dispatch and bank details
                // on the left from the tax summary on the right. The dividers at 420, 470 and 520
                // go 25 points lower to frame the quantity, weight and amount totals.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 470, 55, 225 + extraLinePrint);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 470, 247, 225 + extraLinePrint);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 225 + extraLinePrint);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 470, 370, 135);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 470, 420, 200 + extraLinePrint);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 470, 470, 200 + extraLinePrint);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 470, 520, 200 + extraLinePrint);

                // Footer rules: one across the page under the items, a short one on the right
                // under the totals row, one on the left at 180 under the dispatch details, one at
                // 135 under Total Amount, and one at 105 under the amount in words.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 225 + extraLinePrint, 585, 225 + extraLinePrint);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 200 + extraLinePrint, 585, 200 + extraLinePrint);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 180, 370, 180);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 135, 585, 135);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 105, 585, 105);

                // These totals cover every item row in the voucher, not only the rows on this
                // page. Weight is summed, rounded to two places and formatted with IndianCurrency,
                // unlike the three places shown on each row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, printFormat.voucher.Sum(o => o.Quantity).Round(0).ToString(), 410, 210 + extraLinePrint);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Math.Round(printFormat.voucher.Sum(o => o.Weight), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 450, 210 + extraLinePrint);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printFormat.voucher.Sum(o => o.Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 210 + extraLinePrint);


                // Each entry's name and amount go 10 points below the previous one, starting at
                // 190 + extraLinePrint. The decrement brings extraLinePrint back to 0 after the
                // last entry, so Taxable Amount at 190 follows directly under them; with two
                // entries they land at 210 and 200.
                foreach (VoucherPrintFooter item in vpf)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, item.Name, 375, 190 + extraLinePrint);
                    // The entry amount is formatted as stored, without the two-place rounding
                    // applied to the other footer values.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, item.Amount.IndianCurrency(), 580, 190 + extraLinePrint);
                    extraLinePrint -= 10;
                }
                // Taxable Amount is the sum of TaxableAmount over all rows, and each tax line
                // below is likewise a fresh sum over the rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 190);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printFormat.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 190);

                decimal total = 0;
                // The buyer's BGSTCode is compared with the branch's BranchGSTCode as strings.
                // Different codes print a single IGST line from IAmt; equal codes print CGST from
                // CAmt and SGST from SAmt on two lines. A null BGSTCode against a non-null branch
                // code counts as different, and two nulls count as equal.
                if (printFormat.voucher.FirstOrDefault().BGSTCode != printFormat.voucher.FirstOrDefault().BranchGSTCode)
                {
                    total = printFormat.voucher.Sum(o => o.Rebate2Amount) + printFormat.voucher.Sum(o => o.Rebate1Amount) + printFormat.voucher.Sum(o => o.IAmt) + printFormat.voucher.Sum(o => o.TAmt) + printFormat.voucher.Sum(o => o.TaxableAmount);
                    // Only one tax line is drawn in this branch, so the slot at 170 stays empty
                    // above TCS.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 180);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printFormat.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 180);
                }
                else
                {
                    total = printFormat.voucher.Sum(o => o.Rebate2Amount) + printFormat.voucher.Sum(o => o.SAmt) + printFormat.voucher.Sum(o => o.CAmt) + printFormat.voucher.Sum(o => o.TAmt) + printFormat.voucher.Sum(o => o.TaxableAmount) + printFormat.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 180);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printFormat.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 180);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 170);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printFormat.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 170);
                }
                // TCS is printed from TAmt in both branches, below the tax lines.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printFormat.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 160);

                decimal roundoff = Math.Round(total, MidpointRounding.AwayFromZero) - Math.Round(total, 2, MidpointRounding.AwayFromZero);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 150);
                // Round Off and Total Amount come from the stored Vouchers row, not from the item
                // sums. The printed figures are therefore whatever was saved for the voucher.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucherCheck.RoundOff, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 150);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 140);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucherCheck.Amount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 140);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 125);
                // The amount in words comes from ConvertAmount applied to the same stored Amount
                // and is prefixed with Rs.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(voucherCheck.Amount), 30, 115);

                // The left footer details sit at fixed heights from 215 down to 140 and do not
                // move with extraLinePrint. Only the table's closing rule and the right-side
                // totals shift upward.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 30, 215);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Supply :", 30, 185);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 170);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 30, 140);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().DispatchFrom ?? "", 110, 215);
                // The dispatch address line joins the second address line, city and pincode. Null
                // parts become empty text, while their comma and hyphen still print.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().DispatchFromAddress2 + ", " + printFormat.voucher.FirstOrDefault().DispatchFromCity + "-" + printFormat.voucher.FirstOrDefault().DispatchFromPincode, 30, 200);
                // Date of supply repeats the voucher date in the same format as the header.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucherCheck.VoucherDate).ToString("dd-MMM-yyyy"), 140, 185);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().Bank1Name ?? "", 150, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().Bank1IFSC ?? "", 150, 140);

                // Terms, certification and signature fill the strip between the rule at 105 and
                // the frame bottom at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Terms and Condition:", 35, 90);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 95);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + printFormat.voucher.FirstOrDefault().BusinessName, 580, 85);
                // The signature image is read from the Icons folder relative to the working
                // directory and left out when the file is missing; the text around it prints
                // either way.
                if (System.IO.File.Exists("Icons\\stc.png"))
                {
                    OblazoPdf.DrawImage(pdfWriter, "Icons\\stc.png", 480, 45, 85, 35);
                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35);


                // This line is drawn below the frame at y 15, and only on the last page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15);

                // The jurisdiction sentence takes BranchCity from the first row; a null city
                // leaves two spaces in a row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to " + printFormat.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 70);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 55);
                // With CloseStream set to false, pdfDoc.Close does not close memoryStream along
                // with the writer.
                pdfWriter.CloseStream = false;
                // Close finishes the last page and writes the remaining PDF structure into the
                // stream, so the bytes must be read after this call.
                pdfDoc.Close();
                // ToArray copies the whole content of the stream, whatever its current position.
                byte[] pdfBytes = memoryStream.ToArray();

                return pdfBytes;

            }
        }
    }
}
