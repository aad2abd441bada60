/*
 * Renders one sales voucher as an A4 PDF invoice and returns its bytes. The voucher row and a
 * PrintFormat whose voucher list holds one record per line item are loaded over a connection built
 * from the HTTP request. Header, party, tax, dispatch and bank fields are read from the first
 * record, while the item table walks all of them. Drawing goes straight onto the writer's direct
 * content in absolute point coordinates, moving down from a running y position. When that position
 * crosses fixed thresholds, the page grid is closed off, a new page begins and the whole header is
 * drawn again; the summary with totals, tax split, round-off, bank details and terms is drawn
 * once, on the last page, before the document is closed into a byte array.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BusinessLogic.Models;
using System.Globalization;
using System.IO;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        #region

        /// <summary>
        /// Builds the invoice for voucher id and returns the finished PDF. CopyName is printed at
        /// the top right of every page, and Request is used only to get the connection string. The
        /// id must match a Vouchers row, and the print model must hold at least one detail record,
        /// because both results are dereferenced with no null checks; header fields are read
        /// through FirstOrDefault() on every use.
        /// </summary>
        public static byte[] MeltelorSugar(string id,System.Net.Http.HttpRequestMessage Request, string CopyName)
        {

            // The connection stays alive for the whole rendering and is disposed when the method
            // returns, so all queries and the byte copy happen inside this using block. Dapper
            // opens the connection itself for the query if it is still closed.
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Parameterized lookup of the header row. FirstOrDefault yields null when no row
                // has this Id, and the later member accesses on voucher rely on a match. This row
                // supplies the IRN, acknowledgement, transport, cash-customer and stored total
                // amount fields.
                var voucher = con.Query<Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // GetVoucher gets the same connection and returns the print model. Its voucher
                // list is the item table, and business, branch, party, dispatch and bank values
                // are taken from its first element throughout the method.
                PrintFormat salesPrintFormat = PrintInvoice.GetVoucher(id, con);
                CultureInfo culture = new CultureInfo("hi-IN");

                // A4 is 595 by 842 points with the origin at the bottom left, so larger y values
                // sit higher on the page. The 15-point margins do not constrain the direct-content
                // drawing below, which places everything by absolute coordinates.
                Document document = new Document(PageSize.A4, 15, 15, 15, 15);
                // Holds the whole PDF in memory; nothing is written to disk.
                MemoryStream ms = new MemoryStream();
                // Binds the writer to the MemoryStream. The document has to be opened before its
                // direct content can be drawn on.
                PdfWriter writer = PdfWriter.GetInstance(document, ms);
                document.Open();
                // Every text, line and column-text call below writes into this content layer of
                // the current page. After document.NewPage, the same cb writes onto the new page,
                // so anything meant for a page must be drawn before its NewPage call.
                PdfContentByte cb = writer.DirectContent;
                // Each image is drawn only if its file exists, checked relative to the process's
                // current working directory, so a missing watermark, logo or QR file leaves that
                // area blank without an error. The watermark goes first so the text drawn later
                // lands over it.
                if (File.Exists("Icons/RenretorWatermark.png"))
                {
                    OblazoPdf.DrawImage(writer, "Icons/RenretorWatermark.png", 150, 200, 350, 300);
                }

             
                if (File.Exists("Icons/RenretorLogo.png"))
                {
                    OblazoPdf.DrawImage(writer, "Icons/RenretorLogo.png", 20, 655, 100, 150);
                }
                // The QR image is looked up by acknowledgement number under the QR folder; with a
                // null number the path is just the folder name plus .png.
                if (File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png"))
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                }

                // Top strip at y 824: the voucher series near the page centre and the copy name
                // against the right edge at x 585. The IRN and acknowledgement values that follow
                // fill the band between the rules at 665 and 635.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, salesPrintFormat.voucher.FirstOrDefault().VoucherSeries??"", 305, 824);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Irn??"", 50, 655);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementNumber??"", 70, 640);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementDate??"", 370, 640);


                // First-page company block: a 28-point business name at y 770, with address and
                // contact lines stepping down 15 points to the email at 670. Continuation pages
                // use a 17-point name at 790 and add Phone and a fixed FSSAI line, so a layout
                // change here has to be repeated in both redraw blocks below to keep the pages
                // consistent.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 28, 3, salesPrintFormat.voucher.FirstOrDefault().BusinessName, 123, 770);
                // String concatenation treats null parts as empty, so a missing second address
                // line still prints the first one followed by a comma and a space.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, salesPrintFormat.voucher.FirstOrDefault().BranchAdd1 + ", " + salesPrintFormat.voucher.FirstOrDefault().BranchAdd2, 123, 745);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, salesPrintFormat.voucher.FirstOrDefault().BranchState + " " + salesPrintFormat.voucher.FirstOrDefault().BranchPincode, 123, 730);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123, 715);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 123, 700);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 685);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 670);
                // Values start at x 190, to the right of the labels at 123, each on the same y as
                // its label.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BranchGSTIN??"", 190, 715);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BusinessPAN??"", 190, 700);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BranchNum??"", 190, 685);
    
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BranchEmail??"", 190, 670);

                // Voucher and transport block between the rules at 635 and 575, split into halves.
                // Labels are at x 23 and 307, values at 107 and 430, and rows are 15 points apart.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580);

                // Billed-to detail labels. The matching consignee labels are drawn inside the
                // cash-customer choice below, because the cash branch leaves out GSTIN and PAN.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 475);

                // Both state lines are drawn whatever the customer type.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 463);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 463);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 463);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 463);

                // Reverse charge is always printed as No.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber??"", 107, 610);
                // ToDate converts the stored voucher date, which is then formatted with the
                // dd-MMM-yyyy pattern: a two-digit day, an abbreviated month name and a four-digit
                // year.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 595);
                // The state row shows the branch state and the branch GST code, the same code the
                // tax split in the summary compares against.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BranchState, 107, 580);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BranchGSTCode, 245, 580);

                // The transporter name comes from the print model; the vehicle, G/R and e-way bill
                // numbers come from the voucher row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().TransporterName??"", 430, 625);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber??"", 430, 610);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber??"", 430, 595);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill??"", 430, 580);

                // The billed-to block runs from y 550 down to the state line at 463. Both halves
                // use the same row positions, so bill-to and consignee lines line up across the
                // 304 divider.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BillTo??"", 23, 550);

                // The first address line is set as column text inside the box from x 23 to 304 and
                // y 530 to 550 with 10-point leading, rather than as a single DrawText line. A
                // null line falls back to a comma and a space.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(salesPrintFormat.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10.0f, 0))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BAddress2??"" , 23, 520);
                // City and pincode are joined with a dash; if both are null, only the dash and its
                // spaces appear.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BCity + " - " + salesPrintFormat.voucher.FirstOrDefault().BPincode, 23, 510);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BMobile??"", 75, 500);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BGSTIN??"", 75, 487);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BPAN??"", 75, 475);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BState??"", 75, 463);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BGSTCode??"", 260, 463);


                // A non-blank cash customer name switches the consignee half to the cash customer.
                // Name, address and mobile then come from the voucher row and the city from the
                // print model, and no GSTIN or PAN labels or values are drawn. Otherwise the
                // ship-to party's details from the print model fill the same positions.
                if (!String.IsNullOrWhiteSpace(voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName??"", 308, 550);
                    // The same box as the billed-to address, shifted to the right half, from x 308
                    // to 575.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10.0f, 0))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2??"", 308, 520);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().CashCity??"", 308, 510);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile??"", 360, 500);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 475);

                    // Ship-to name and address start at x 308; mobile, GSTIN and PAN values sit at
                    // x 360 beside their labels.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().ShipTo??"", 308, 550);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(salesPrintFormat.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10.0f, 0))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SAddress2??"", 308, 520);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SCity + " - " + salesPrintFormat.voucher.FirstOrDefault().SPincode, 308, 510);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SMobile??"", 360, 500);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SGSTIN??"", 360, 487);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SPAN??"", 360, 475);
                }

                // Consignee state and code are printed in both cases and always come from the
                // ship-to fields, even when a cash customer is shown.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SState??"", 360, 463);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SGSTCode??"", 500, 463);

                // Section headings sit between the rules at 575 and 560, and the item table header
                // sits between 458 and 428. The column headings fall between the vertical rules at
                // 55, 304, 370, 420, 470 and 520, which are drawn when each page is closed.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 441);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 441);

                // Running baseline for item rows: the first row is at 418, just under the table
                // header rule at 428, and each row moves 15 points down. sNo is never reset, so
                // numbering continues across pages.
                int Yaxis = 418;
                int sNo = 1;

                // Items are printed in Serial order, while the header values come from the first
                // element in the list's own order.
                foreach (var item in salesPrintFormat.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, sNo.ToString(), 40, Yaxis);
                    // Item name and remark are joined with a space; a null remark leaves only a
                    // trailing space.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.ItemName + " " + item.Remark, 58, Yaxis,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.HSNCode??"", 320, Yaxis);
                    // The UOM column shows the item's Variant field.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.Variant??"", 378, Yaxis);
                    // Quantity goes through the Round(3) extension and plain ToString, so it is
                    // not padded to fixed decimals the way the amounts are.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, item.Quantity.Round(3).ToString(), 450, Yaxis);
                    // Amounts are rounded to two places, with midpoints going away from zero, and
                    // formatted with N2, so two decimals and group separators always appear. For
                    // example, 1234.565 becomes 1234.57 and prints as 1,234.57 in a culture that
                    // groups with commas.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515, Yaxis);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, Yaxis);
                    // The baseline moves down before the overflow test, so the test sees where the
                    // next row would go.
                    Yaxis = Yaxis - 15;
                    sNo++;

                    // Page overflow test. After n rows on a page the baseline is 418 minus 15n,
                    // which first drops below 40 at n = 26 (418 − 390 = 28). So a full page holds
                    // 26 rows, the last at y 43, just above the bottom frame line at 25.
                    if (Yaxis < 40)
                    {
                        // Before leaving the page, its grid is drawn: the outer frame from 20 to
                        // 585 across and 25 to 818 up, the header and table-header rules, and
                        // column rules running down to the bottom frame because this page carries
                        // no summary. This must happen before NewPage, since cb always writes to
                        // the current page.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 458, 585, 458);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 428, 585, 428);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 458, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 458, 370, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 458, 420, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 458, 470, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 458, 520, 25);

                        // The new page starts with the baseline back at 418 and a full header
                        // redraw; the watermark is again drawn first so it sits beneath the text.
                        document.NewPage();
                        Yaxis = 418;
                        if (File.Exists("Icons/RenretorWatermark.png"))
                        {
                            OblazoPdf.DrawImage(writer, "Icons/RenretorWatermark.png", 150, 200, 350, 300);
                        }

                        if (File.Exists("Icons/RenretorLogo.png"))
                        {
                            OblazoPdf.DrawImage(writer, "Icons/RenretorLogo.png", 20, 655, 100, 150);
                        }
                        if (File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png"))
                        {
                            OblazoPdf.DrawImage(writer, "QR\\" + voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                        }

                        // The top strip is repeated with the same copy name, so every page carries
                        // it.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, salesPrintFormat.voucher.FirstOrDefault().VoucherSeries??"", 305, 824);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Irn??"", 50, 655);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementNumber??"", 70, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementDate??"", 370, 640);

                        // Continuation header layout: the business name at 17 points and y 790,
                        // and address and contact lines stepping 15 points down from 775. Below
                        // the 665 rule, everything repeats the first page's positions.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, salesPrintFormat.voucher.FirstOrDefault().BusinessName, 123, 790);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, salesPrintFormat.voucher.FirstOrDefault().BranchAdd1 + ", " + salesPrintFormat.voucher.FirstOrDefault().BranchAdd2, 123, 775);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, salesPrintFormat.voucher.FirstOrDefault().BranchState + " " + salesPrintFormat.voucher.FirstOrDefault().BranchPincode, 123, 760);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123, 745);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 123, 730);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 715);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 123, 700);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 685);
                        // This FSSAI line is fixed text and appears only on continuation pages.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,"FSSAI License No. : 12345678901234", 123, 670);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BranchGSTIN??"", 190, 745);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BusinessPAN??"", 190, 730);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BranchNum??"", 190, 715);
                        // The phone value comes from BranchOther1; the first page has no phone
                        // line.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BranchOther1??"", 190, 700);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BranchEmail??"", 190, 685);

                        // From the reverse-charge label onward, the redraw repeats the first
                        // page's voucher, transport, party and table-header blocks at identical
                        // coordinates.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 475);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 463);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 463);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 463);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 463);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber??"", 107, 610);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 595);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BranchState, 107, 580);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BranchGSTCode, 245, 580);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().TransporterName??"" , 430, 625);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber??"", 430, 610);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber??"", 430, 595);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill??"", 430, 580);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0,salesPrintFormat.voucher.FirstOrDefault().BillTo??"", 23, 550);

                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(salesPrintFormat.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10.0f, 0))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BAddress2??"", 23, 520);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BCity + " - " + salesPrintFormat.voucher.FirstOrDefault().BPincode, 23, 510);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BMobile??"", 75, 500);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BGSTIN??"", 75, 487);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BPAN??"", 75, 475);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BState??"", 75, 463);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BGSTCode??"", 260, 463);

                        // The same cash-customer choice as on the first page, so every page shows
                        // the same consignee.
                        if (!String.IsNullOrWhiteSpace(voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName??"", 308, 550);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10.0f, 0))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2??"", 308, 520);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().CashCity??"", 308, 510);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile??"", 360, 500);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 475);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().ShipTo??"", 308, 550);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(salesPrintFormat.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10.0f, 0))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SAddress2??"", 308, 520);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SCity + " - " + salesPrintFormat.voucher.FirstOrDefault().SPincode, 308, 510);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SMobile??"", 360, 500);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SGSTIN??"", 360, 487);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SPAN??"", 360, 475);
                        }
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SState??"", 360, 463);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SGSTCode??"", 500, 463);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565);
                        // The table header is redrawn so the rows on the new page start under
                        // column headings.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 441);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 441);
                    }
                }

                // The summary occupies y 235 down to the frame, so the last page can take it only
                // if its rows stay above that line. With k rows on the final page the baseline is
                // 418 − 15k: k = 12 leaves 238 and the summary fits, while k = 13 leaves 223 and
                // forces one more page. A page the loop has just started, with no rows, has
                // baseline 418 and passes.
                if (Yaxis < 235)
                {
                    // Grid for the page being left, with column rules reaching the bottom frame,
                    // as in the loop's page break.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 458, 585, 458);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 428, 585, 428);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 458, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 458, 370, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 458, 420, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 458, 470, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 458, 520, 25);

                    // The extra page gets the continuation header and the table header but no item
                    // rows; its grid and summary come from the final section below.
                    document.NewPage();
                    if (File.Exists("Icons/RenretorWatermark.png"))
                    {
                        OblazoPdf.DrawImage(writer, "Icons/RenretorWatermark.png", 150, 200, 350, 300);
                    }

                    if (File.Exists("Icons/RenretorLogo.png"))
                    {
                        OblazoPdf.DrawImage(writer, "Icons/RenretorLogo.png", 20, 655, 100, 150);
                    }

                    if (File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png"))
                    {
                        OblazoPdf.DrawImage(writer, "QR\\" + voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                    }

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, salesPrintFormat.voucher.FirstOrDefault().VoucherSeries??"", 305, 824);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Irn??"", 50, 655);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementNumber??"", 70, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementDate??"", 370, 640);

                    // Same continuation header as in the loop's page break, so an edit there has
                    // to be mirrored here.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, salesPrintFormat.voucher.FirstOrDefault().BusinessName, 123, 790);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, salesPrintFormat.voucher.FirstOrDefault().BranchAdd1 + ", " + salesPrintFormat.voucher.FirstOrDefault().BranchAdd2, 123, 775);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, salesPrintFormat.voucher.FirstOrDefault().BranchState + " " + salesPrintFormat.voucher.FirstOrDefault().BranchPincode, 123, 760);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123, 745);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 123, 730);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123, 715);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 123, 700);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123, 685);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI License No. : 12345678901234", 123, 670);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BranchGSTIN??"", 190, 745);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BusinessPAN??"", 190, 730);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BranchNum??"", 190, 715);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BranchOther1??"", 190, 700);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,salesPrintFormat.voucher.FirstOrDefault().BranchEmail??"", 190, 685);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 475);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 463);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 463);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 463);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 463);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber??"", 107, 610);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 595);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BranchState, 107, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BranchGSTCode, 245, 580);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().TransporterName??"", 430, 625);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber??"", 430, 610);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber??"", 430, 595);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill??"", 430, 580);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BillTo??"", 23, 550);

                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(salesPrintFormat.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10.0f, 0))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BAddress2??"", 23, 520);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BCity + " - " + salesPrintFormat.voucher.FirstOrDefault().BPincode, 23, 510);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BMobile??"", 75, 500);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BGSTIN??"", 75, 487);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BPAN??"", 75, 475);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BState??"", 75, 463);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().BGSTCode??"", 260, 463);

                    // Same consignee choice as on the earlier pages.
                    if (!String.IsNullOrWhiteSpace(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName??"", 308, 550);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10.0f, 0))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2??"", 308, 520);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().CashCity??"", 308, 510);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile??"", 360, 500);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 475);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().ShipTo??"", 308, 550);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(salesPrintFormat.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10.0f, 0))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SAddress2??"", 308, 520);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SCity + " - " + salesPrintFormat.voucher.FirstOrDefault().SPincode, 308, 510);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SMobile??"", 360, 500);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SGSTIN??"", 360, 487);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SPAN??"", 360, 475);
                    }

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SState??"", 360, 463);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().SGSTCode??"", 500, 463);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565);
                    // The table header is drawn even on this row-less page, so the column rules of
                    // the final grid have headings above them.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 441);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 441);
                }


                #region

                // Final-page grid. The outer frame and header rules repeat; then 235 tops the
                // summary, 210 closes the totals row on the right, 190 separates dispatch from
                // bank details on the left, 145 closes the tax block, and 90 sits above the terms.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 458, 585, 458);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 428, 585, 428);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 235, 585, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 190, 370, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 210, 585, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 145, 585, 145);
                // Item-column rules now stop at the summary top 235 or the totals rule 210 instead
                // of the frame. The 370 rule runs down to 145, splitting the summary into its left
                // and right halves.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 458, 55, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 458, 370, 145);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 458, 420, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 458, 470, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 458, 520, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 775, 458, 775, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 90, 585, 90);
                // Totals row at y 220, under the quantity and taxable value columns, summing every
                // item across all pages.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, salesPrintFormat.voucher.Sum(o => o.Quantity).Round(3).ToString(), 450, 220);
                // The taxable total is rounded only after the unrounded item amounts are summed,
                // so it can differ from adding the printed row figures. For example, two rows of
                // 0.005 each print 0.01, but the total prints 0.01, not 0.02.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(salesPrintFormat.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 220);

                // The tax block on the right half starts with the taxable total, repeating the
                // figure from the totals row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 200);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(salesPrintFormat.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 200);

                // This becomes the invoice grand total (taxable amount plus taxes, TCS and both
                // rebate amounts) and is used only to derive the round-off.
                decimal TotalTaxAmount = 0;

                // Interstate test. When the bill-to GST code differs from the branch's, IGST is
                // printed and summed; when they match, CGST and SGST are. Because this is string
                // inequality, a null code against a non-null one counts as different, while two
                // nulls count as equal.
                if (salesPrintFormat.voucher.FirstOrDefault().BGSTCode != salesPrintFormat.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // Interstate grand total. Example: taxable 1000, IGST 50 and nothing else
                    // gives 1050.
                    TotalTaxAmount = salesPrintFormat.voucher.Sum(o => o.Rebate2Amount) + salesPrintFormat.voucher.Sum(o => o.Rebate1Amount) + salesPrintFormat.voucher.Sum(o => o.IAmt) + salesPrintFormat.voucher.Sum(o => o.TAmt) + salesPrintFormat.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 190);
                    // IGST takes the 190 slot that CGST uses in the other branch; the 180 row
                    // stays blank in this case.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(salesPrintFormat.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190);
                }
                else
                {
                    // Intrastate grand total: the same terms as the interstate one, with CGST and
                    // SGST in place of IGST. Example: taxable 1000, CGST 25, SGST 25 and TCS 1.05
                    // give 1051.05.
                    TotalTaxAmount = salesPrintFormat.voucher.Sum(o => o.Rebate2Amount) + salesPrintFormat.voucher.Sum(o => o.SAmt) + salesPrintFormat.voucher.Sum(o => o.CAmt) + salesPrintFormat.voucher.Sum(o => o.TAmt) + salesPrintFormat.voucher.Sum(o => o.TaxableAmount) + salesPrintFormat.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 190);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(salesPrintFormat.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 180);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(salesPrintFormat.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 180);
                }

                // TCS is printed in both cases, at y 170 below the tax lines.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 170);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(salesPrintFormat.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 170);
                // The round-off is the whole-unit total minus the two-decimal total, with both
                // roundings sending midpoints away from zero. Examples: 1051.05 gives 1051 −
                // 1051.05 = −0.05, and 1050.50 gives 1051 − 1050.50 = 0.50.
                decimal RoundOff = Math.Round(TotalTaxAmount, MidpointRounding.AwayFromZero) - Math.Round(TotalTaxAmount, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(RoundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 160);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 150);
                // Total Amount is the stored voucher Amount, not the grand total computed above,
                // so the round-off and the total printed here come from separate sources.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 150);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 120);
                // The amount in words uses the same stored Amount, converted by ConvertAmount and
                // prefixed with Rs.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(voucher.Amount), 30, 110);

                // Left half of the summary: dispatch-from details above the 190 rule and bank
                // details below it, with labels at x 30 and values at 110 or 150.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 30, 225);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 180);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 170);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch IFSC : ", 30, 150);

                // An empty or null DispatchFrom prints Not Applicable; the city, state and pincode
                // line below is printed either way.
                if (String.IsNullOrEmpty(salesPrintFormat.voucher.FirstOrDefault().DispatchFrom))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Not Applicable", 110, 225);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().DispatchFrom??"", 110, 225);
                }

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().DispatchFromCity + ", " + salesPrintFormat.voucher.FirstOrDefault().DispatchFromState + " - " + salesPrintFormat.voucher.FirstOrDefault().DispatchFromPincode, 30, 210);
                // The state code is the first two characters of the dispatch GSTIN. A null GSTIN,
                // or one shorter than two characters, prints an empty code instead of reaching
                // Substring.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN : " + salesPrintFormat.voucher.FirstOrDefault().DispatchFromGSTIN + "            State Code : " + (salesPrintFormat.voucher.FirstOrDefault().DispatchFromGSTIN!=null && salesPrintFormat.voucher.FirstOrDefault().DispatchFromGSTIN.Length >= 2?salesPrintFormat.voucher.FirstOrDefault().DispatchFromGSTIN.Substring(0,2):""), 30, 195);
    
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().Bank1Name??"", 150, 170);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().Bank1AccountNumber??"", 150, 160);
     
                // Branch and IFSC share one line, joined by an ampersand.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, salesPrintFormat.voucher.FirstOrDefault().Bank1Branch + " & " + salesPrintFormat.voucher.FirstOrDefault().Bank1IFSC, 150, 150);

                // Footer box between the 90 rule and the frame bottom: terms on the left, stepping
                // down from y 65 in 10-point rows, and the certification and signatory text
                // against the right edge at x 580.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 80);

               
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 80);
                // The signature block names the business from the first detail record.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + salesPrintFormat.voucher.FirstOrDefault().BusinessName, 580, 70);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35);

                // Drawn at y 15, below the frame bottom at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 28, 65);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 55);
                // The jurisdiction clause names the branch city from the first detail record.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. All disputes subject to " + salesPrintFormat.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 45);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Interest will be changed @ 18% p.a. if payment is not made at the time of Due Date.", 28, 35);
               
                #endregion

                // Closing the document also closes the writer, which would otherwise close the
                // MemoryStream too. Turning CloseStream off keeps the stream open, and ToArray has
                // to come after Close, because Close writes the final PDF structures into the
                // stream; copying earlier would give an incomplete file.
                writer.CloseStream = false;
                document.Close();
                byte[] data = ms.ToArray();
                return data;
            }
        }
        #endregion
    }
}
