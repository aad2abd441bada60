/*
 * Builds one sales voucher as an A4 GST tax invoice PDF and returns it as a byte array. It reads
 * the voucher's header row with Dapper, then gets the item rows and the two footer tax lists
 * through GetVoucher. Everything is drawn at absolute coordinates through the OblazoPdf helpers on
 * the writer's direct content. Item rows run down the page in Serial order. When a page fills, its
 * grid is boxed off, a new page is started and the full header is drawn again. If the last page
 * has no room left for the footer, one more page carrying only the header is added. The footer
 * stacks totals, the tax summary, round off, amount in words, bank details and terms, and then the
 * document is closed into a memory stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using BusinessLogic.Models;
using System.Data;
using Dapper;
using System.Net.Http;
using Newtonsoft.Json;
using System.Globalization;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.IO.Compression;
using MimeKit;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF bytes for the voucher with the given id. Request is used only
        /// to pick the database connection string. CopyName is printed at the top right of every
        /// page, so the same voucher can be rendered once per copy label. The voucher must exist
        /// and GetVoucher must return at least one item row. Most header, party and bank fields are
        /// read through data.voucher.FirstOrDefault(), and the Vouchers row is dereferenced
        /// directly.
        /// </summary>
        public static byte[] SolmedorTC(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection lives only for this call and is disposed when the using block ends.
            // Dapper opens a closed connection for each query on its own, so no explicit Open is
            // needed.
            using (IDbConnection connection = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // This row supplies the fields kept on the voucher itself: IRN, acknowledgement
                // number and date, formatted number, date, vehicle, e-way bill, cash customer
                // details and the stored Amount used for the printed total and amount in words.
                Voucher Voucher = connection.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // data carries the item rows in data.voucher, with branch, party and bank fields
                // repeated on each row, plus the BGST and AGST footer lists. Header fields are
                // taken from the first row on the assumption that every row holds the same values.
                var data = GetVoucher(id, connection);
                var indCult = new CultureInfo("hi-IN");

                // A4 measures 595 by 842 points with the origin at the bottom left, so a larger y
                // is higher on the page. The 15-point margins do not constrain anything here,
                // because all content is placed at absolute positions on the direct content.
                iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 15, 15, 15, 15);
                MemoryStream memoryStream = new MemoryStream();

                // The writer must be attached before document.Open, and the content byte handle is
                // only valid once the document is open. memoryStream receives the PDF as it is
                // written.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();

                // cb stays the drawing target across document.NewPage calls and always draws on
                // the current page. For that reason a page's grid lines have to be drawn before
                // NewPage is called, never after.
                PdfContentByte cb = writer.DirectContent;

                // The QR image is looked up by acknowledgement number under a QR folder relative
                // to the process's working directory. If the file is not there, the page is
                // printed without it and nothing fails. A null acknowledgement number looks for a
                // file named only by the extension.
                if (File.Exists("QR\\" + Voucher.AcknowledgementNumber + ".png"))
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + Voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                }
                // The copy label sits near the top right corner, just inside the border at x 585,
                // on every page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                // The IRN and acknowledgement labels sit in the band between the horizontal lines
                // at 665 and 635. Their values follow at fixed x offsets on the same baselines.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.Irn ?? "", 50, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementNumber ?? "", 70, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementDate ?? "", 370, 640, 0);

                // The voucher series is uppercased and printed as the page title. A null series
                // prints as an empty string rather than throwing, because of the null-conditional
                // and the coalesce.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, data.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 795, 0);

                // The seller block starts with the business name in 25-point type. Address, state
                // and ID lines then step down 15 points each, from 745 to 670, above the line at
                // 665. String concatenation treats a null part as empty, so a missing pincode or
                // state code leaves only the separators.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 25, 3, data.voucher.FirstOrDefault().BusinessName, 23, 760, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchAdd1 + ",", 23, 745, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchAdd2 + " " + data.voucher.FirstOrDefault().BranchPincode, 23, 730, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchState + " (" + data.voucher.FirstOrDefault().BranchGSTCode + ")", 23, 715, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 700, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 23, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 670, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchGSTIN ?? "", 85, 700, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BusinessPAN ?? "", 85, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchNum ?? "", 85, 670, 0);


                // Invoice number and date labels go on the left half of the band between 635 and
                // 575. Dispatch, vehicle and e-way labels go on the right half, past the vertical
                // divider at 304.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 610, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 307, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 595, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);

                // These labels belong to the bill-to block on the left. The ship-to State and
                // State Code labels just below are drawn whatever the consignee type, but the
                // ship-to GSTIN and PAN labels are drawn only in the non-cash branch further down.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 500, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 487, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 475, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 475, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 475, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 475, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber ?? "", 107, 625, 0);
                // The date is formatted with the current thread culture, because no culture is
                // passed to ToString. The month abbreviation therefore follows the server's
                // culture settings.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy")), 107, 610, 0);

                // The dispatch-from text is laid out in the box spanning x 390 to 585 and y 615 to
                // 635 rather than at a single point, so it can take more room than one baseline.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(data.voucher.FirstOrDefault().DispatchFrom ?? "", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 390, 615, 585, 635, 10, Element.ALIGN_CENTER);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportVehicleNumber ?? "", 430, 595, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.EwayBill ?? "", 430, 580, 0);

                // The bill-to party occupies the left half between the lines at 560 and 470. The
                // first address line goes in a box from x 23 to 304, and a null first line prints
                // as ", ".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((data.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_CENTER);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                // With a null city or pincode this still prints the " - " separator, since null
                // concatenates as empty.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BCity + " - " + data.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BGSTIN ?? "", 75, 500, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BPAN ?? "", 75, 487, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475, 0);

                // A voucher with a non-blank cash customer name prints that customer as consignee,
                // using the voucher's own cash fields. The city is the exception and comes from
                // the first item row. In this case no consignee GSTIN or PAN labels or values are
                // printed. Otherwise the ship-to party from the item rows is printed with its
                // GSTIN and PAN.
                if (!string.IsNullOrWhiteSpace(Voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 308, 550, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_CENTER);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 308, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().CashCity ?? "", 308, 510, 0);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 500, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 487, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((data.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_CENTER);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SCity + " - " + data.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SGSTIN ?? "", 360, 500, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SPAN ?? "", 360, 487, 0);
                }

                // The consignee state and state code come from the ship-to fields in both
                // branches, so a cash customer still shows the ship-to state.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);


                // The two section titles sit at 565, inside the thin band between the lines at 575
                // and 560, one over each half of the page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);

                // Column headings sit between the lines at 470 and 440, each inside its column.
                // S.No. goes in 20 to 55, UOM in 370 to 420, Qty in 420 to 470, Rate in 470 to 520
                // and the taxable value in 520 to 585. Taxable Value is split over two baselines,
                // 456 and 444, to fit that narrow last column.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 453, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable", 553, 456, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Value", 553, 444, 0);

                // rowY is the baseline of the next item row; 430 puts the first row just under the
                // heading line at 440. counter is the printed serial number. It keeps counting
                // across page breaks instead of restarting at 1.
                int rowY = 430;
                int counter = 1;
                // Rows are printed in ascending Serial order, which is independent of the order
                // GetVoucher returned them in. The header fields, by contrast, come from whichever
                // row is first in the unsorted list.
                foreach (var voucher in data.voucher.OrderBy(o => o.Serial))
                {
                    // The description concatenates item name and remark with a space, so a null
                    // remark leaves a trailing space. Every row has the same fixed 15-point
                    // height.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, counter.ToString(), 40, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.ItemName + " " + voucher.Remark, 58, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.HSNCode ?? "", 320, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.Variant ?? "", 378, rowY, 0);
                    // Quantity is rounded to 3 places. Rate and taxable value are rounded to 2
                    // places with halves away from zero, then formatted with N2. N2 adds
                    // current-culture group separators, so a taxable value of 1234.565 prints as
                    // 1,234.57 under a culture that groups by thousands with commas.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Extensions.Round(voucher.Quantity, 3).ToString(), 450, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(voucher.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515, rowY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(voucher.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, rowY, 0);

                    // Both updates happen after the row is drawn, so the page-full check below
                    // always sees the position of the next row.
                    rowY -= 15;
                    counter++;
                    // A page holds rows from y=430 down to y=40 in steps of 15. That is (430 - 40)
                    // / 15 + 1 = 27 rows before rowY drops to 25 and a break is forced. The grid
                    // drawn here runs its column lines to y=25, the full page bottom, because no
                    // footer is drawn on a continuation page.
                    if (rowY < 40)
                    {
                        // This grid matches the final page's grid except that all columns run to
                        // the bottom border at 25. The totals and footer lines at 210, 190, 145
                        // and 90 are left out.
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
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 470, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 470, 370, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 470, 420, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 470, 470, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 470, 520, 25);

                        // The break happens after the row has been drawn and counted. A voucher
                        // with exactly 27 lines therefore still gets a new page even though no
                        // rows remain. That page then takes only the footer through the rowY < 210
                        // check below, since rowY was reset to 430.
                        document.NewPage();
                        // Resetting to 430 puts the next row directly under the redrawn column
                        // headings on the new page.
                        rowY = 430;
                        // This block repeats the first page's header exactly. It appears again in
                        // the footer-overflow branch, so a change to the header layout has to be
                        // made in all three places to keep the pages consistent.
                        if (File.Exists("QR\\" + Voucher.AcknowledgementNumber + ".png"))
                        {
                            OblazoPdf.DrawImage(writer, "QR\\" + Voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                        }
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.Irn ?? "", 50, 655, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementNumber ?? "", 70, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementDate ?? "", 370, 640, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, data.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 795, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 25, 3, data.voucher.FirstOrDefault().BusinessName, 23, 760, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchAdd1 + ",", 23, 745, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchAdd2 + " " + data.voucher.FirstOrDefault().BranchPincode, 23, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchState + " (" + data.voucher.FirstOrDefault().BranchGSTCode + ")", 23, 715, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 700, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 23, 685, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 670, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchGSTIN ?? "", 85, 700, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BusinessPAN ?? "", 85, 685, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchNum ?? "", 85, 670, 0);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 610, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 307, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 595, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 500, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 487, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 475, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 475, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 475, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 475, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber ?? "", 107, 625, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy")), 107, 610, 0);

                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(data.voucher.FirstOrDefault().DispatchFrom ?? "", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 390, 615, 585, 635, 10, Element.ALIGN_CENTER);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportVehicleNumber ?? "", 430, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.EwayBill ?? "", 430, 580, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((data.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_CENTER);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BCity + " - " + data.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BGSTIN ?? "", 75, 500, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BPAN ?? "", 75, 487, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475, 0);

                        if (!string.IsNullOrWhiteSpace(Voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 308, 550, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_CENTER);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 308, 520, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().CashCity ?? "", 308, 510, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 500, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 487, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((data.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_CENTER);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SCity + " - " + data.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SGSTIN ?? "", 360, 500, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SPAN ?? "", 360, 487, 0);
                        }

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable", 553, 456, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Value", 553, 444, 0);
                    }
                }

                // Before the footer, the last page needs the band from y=210 down to 25 free for
                // totals, bank details and terms. Rows stop at rowY 225 or lower, so 210 is the
                // first height where a row collides with the footer. Worked example: after 14 rows
                // on a page, rowY is 430 - 14*15 = 220, which is not below 210, so the footer
                // fits. After 15 rows it is 205, so the current page is boxed off and a fresh
                // header-only page is started for the footer.
                if (rowY < 210)
                {
                    // The page being closed here gets the same full-height grid as a page-full
                    // break, because its rows reach too low to leave room for the footer.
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
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 470, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 470, 370, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 470, 420, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 470, 470, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 470, 520, 25);

                    // This page carries only the header and the footer, with no item rows. rowY is
                    // not reset because nothing reads it after this point.
                    document.NewPage();

                    // The fresh page repeats the full header and column headings, so the footer
                    // always appears under a complete header even though no item rows follow.
                    if (File.Exists("QR\\" + Voucher.AcknowledgementNumber + ".png"))
                    {
                        OblazoPdf.DrawImage(writer, "QR\\" + Voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.Irn ?? "", 50, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementNumber ?? "", 70, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Voucher.AcknowledgementDate ?? "", 370, 640, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, data.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 795, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 25, 3, data.voucher.FirstOrDefault().BusinessName, 23, 760, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchAdd1 + ",", 23, 745, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchAdd2 + " " + data.voucher.FirstOrDefault().BranchPincode, 23, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchState + " (" + data.voucher.FirstOrDefault().BranchGSTCode + ")", 23, 715, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 23, 685, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 670, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchGSTIN ?? "", 85, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BusinessPAN ?? "", 85, 685, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, data.voucher.FirstOrDefault().BranchNum ?? "", 85, 670, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 610, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 307, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 595, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 500, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23, 487, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 475, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 475, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 475, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 475, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.FormatedNumber ?? "", 107, 625, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy")), 107, 610, 0);

                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(data.voucher.FirstOrDefault().DispatchFrom ?? "", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 390, 615, 585, 635, 10, Element.ALIGN_CENTER);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.TransportVehicleNumber ?? "", 430, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.EwayBill ?? "", 430, 580, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((data.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_CENTER);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BCity + " - " + data.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BGSTIN ?? "", 75, 500, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BPAN ?? "", 75, 487, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475, 0);

                    if (!string.IsNullOrWhiteSpace(Voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 308, 550, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((Voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_CENTER);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 308, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().CashCity ?? "", 308, 510, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 500, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308, 487, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((data.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_CENTER);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SCity + " - " + data.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SGSTIN ?? "", 360, 500, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SPAN ?? "", 360, 487, 0);
                    }

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable", 553, 456, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Value", 553, 444, 0);
                }

                // This grid closes the last page and is drawn whether or not an overflow page was
                // added. Here the item columns stop at 190. The column line at 370 continues down
                // to 90, splitting the bank details and amount in words on the left from the tax
                // summary on the right.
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
                // The lines at 210 and 190 frame the totals row. The line at 145 spans only the
                // left part, from 20 to 370, and separates bank details from amount in words. The
                // line at 90 closes off the terms area.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 210, 585, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 190, 585, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 145, 370, 145);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 470, 55, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 470, 370, 90);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 470, 420, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 470, 470, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 470, 520, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 90, 585, 90);

                // The totals row at 195 sums quantity and taxable value over every item row. It
                // rounds the sums, not the rounded row values, so it can differ in the last digit
                // from adding up the printed rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Extensions.Round(data.voucher.Sum(o => o.Quantity), 3).ToString(), 450, 195, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round((data.voucher.Sum(o => o.TaxableAmount)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 195, 0);
                // BGST entries are copied into a local list and printed first in the tax summary,
                // above the taxable amount.
                List<VoucherPrintFooter> WFooter = new List<VoucherPrintFooter>();

                WFooter.AddRange(data.BGST);
                // The tax summary starts at y=180, just under the totals line at 190, and moves
                // down 10 points per row. The BGST entries, the tax lines, the AGST entries, TCS,
                // Round Off and Total Amount all share this cursor. Too many rows would run past
                // the lines at 145 and 90 and into the terms area, because nothing here caps footerY.
                int footerY = 180;
                // Each entry is printed with its own name and its amount rounded to 2 places,
                // moving the cursor down 10 points per entry. An empty list prints nothing and
                // leaves footerY at 180.
                foreach (var footer in WFooter)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, footer.Name, 375, footerY, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(footer.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY, 0);
                    footerY = footerY - 10;
                }

                // The taxable amount is printed below the BGST entries and repeats the taxable
                // total from the totals row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, footerY, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round((data.voucher.Sum(o => o.TaxableAmount)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY, 0);
                footerY = footerY - 10;

                decimal grossAmount = 0;
                if (data.voucher.FirstOrDefault().BGSTCode != data.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // When the buyer's state code differs from the branch's, the sale is treated
                    // as inter-state. Only IGST then enters the total and is printed. grossAmount adds the
                    // taxable value, both rebate amounts, IGST and TCS. It is used only to derive
                    // the round-off figure, not the printed Total Amount.
                    grossAmount = data.voucher.Sum(o => o.Rebate2Amount) + data.voucher.Sum(o => o.Rebate1Amount) + data.voucher.Sum(o =>o.IAmt) + data.voucher.Sum(o => o.TAmt) + data.voucher.Sum(o => o.TaxableAmount);
                    // The IGST rate comes from the first item row alone, so a voucher whose rows
                    // carry different IGST rates shows only that one rate beside the summed
                    // amount.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST @ " + Extensions.Round(data.voucher.FirstOrDefault().IPer, 2).ToString() + " %", 375, footerY, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(data.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY, 0);
                    footerY = footerY - 10;
                }
                else
                {
                    // Same-state sale: CGST and SGST are both added to grossAmount in place of IGST, along
                    // with taxable value, both rebates and TCS. The comparison is a plain string
                    // inequality, so a null or empty code on either side counts as inter-state.
                    grossAmount = data.voucher.Sum(o => o.Rebate2Amount) + data.voucher.Sum(o => o.SAmt) + data.voucher.Sum(o => o.CAmt) + data.voucher.Sum(o => o.TAmt) + data.voucher.Sum(o => o.TaxableAmount) + data.voucher.Sum(o => o.Rebate1Amount);
                    // The CGST and SGST rates also come from the first item row only. The amounts
                    // are summed over all rows.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST @ " + Extensions.Round(data.voucher.FirstOrDefault().CPer, 2).ToString() + " %", 375, footerY, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(data.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST @ " + Extensions.Round(data.voucher.FirstOrDefault().SPer, 2).ToString() + " %", 375, footerY - 10, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(data.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY - 10, 0);
                    // CGST and SGST take two 10-point rows, drawn at footerY and footerY - 10, so footerY drops by
                    // 20 here. The IGST branch drops it by only 10. Everything that follows stacks
                    // below whichever branch ran.
                    footerY = footerY - 20;
                }
                // AGST entries are printed after the GST lines and before TCS, with the same
                // 10-point step.
                List<VoucherPrintFooter> AFooter = new List<VoucherPrintFooter>();
                AFooter.AddRange(data.AGST);

                foreach (var afooter in AFooter)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, afooter.Name, 375, footerY, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(afooter.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY, 0);
                    footerY = footerY - 10;
                }
                // The TCS line is always printed, even when the summed TCS is zero. The rate is
                // shown rounded to whole numbers, while the amount keeps 2 decimals.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS @ "+Extensions.Round(data.voucher.FirstOrDefault().TPer, 0).ToString()+" %", 375, footerY, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round((data.voucher.Sum(o => o.TAmt)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY, 0);
                // Round Off is the gap between the grand total rounded to whole rupees and to
                // paise. Example: grossAmount = 1234.56 gives 1235 - 1234.56 = 0.44, and grossAmount = 1234.40 gives
                // 1234 - 1234.40 = -0.40. AwayFromZero makes an exact .50 round up, so 1234.50
                // yields +0.50.
                decimal roundOff = Math.Round(grossAmount, MidpointRounding.AwayFromZero) - Math.Round(grossAmount, 2, MidpointRounding.AwayFromZero);
                // Round Off goes one row below TCS and Total Amount one row below that, so the
                // summary ends 20 points under the TCS line.
                footerY = footerY - 10;
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, footerY, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(roundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY, 0);
                footerY = footerY - 10;
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, footerY, 0);
                // The printed total is the stored voucher amount, not grossAmount. Round Off above is
                // derived from grossAmount, so the two only agree if the stored amount already equals grossAmount
                // rounded to whole rupees.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerY, 0);

                // The amount in words is built from the stored voucher Amount, the same value as
                // the printed Total Amount, and not from grossAmount. It is laid out in the box
                // from x 30 to 370 and y 95 to 125, between the lines at 145 and 90.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 125, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("Rs. " + ConvertAmount(Voucher.Amount), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 30, 95, 370, 125, 10, Element.ALIGN_CENTER);

                // Bank labels and values fill the left area from 180 down to 150, between the
                // totals line at 190 and the partial line at 145. All four values come from the
                // first item row's first bank fields, and a null value prints as empty.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 180, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch : ", 30, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 30, 150, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().Bank1Name ?? "", 150, 180, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 170, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().Bank1Branch ?? "", 150, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, data.voucher.FirstOrDefault().Bank1IFSC ?? "", 150, 150, 0);

                // The terms and signature area lies below the line at 90 and above the bottom
                // border at 25. The jurisdiction line names the branch city from the first item
                // row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 80, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 80, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + data.voucher.FirstOrDefault().BusinessName, 580, 70, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to " + data.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 55, 0);

                // With CloseStream false, closing the document writes the rest of the PDF into
                // memoryStream but leaves the stream open. document.Close must run before ToArray,
                // or the returned bytes would lack the end of the file and would not form a
                // complete PDF.
                writer.CloseStream = false;
                document.Close();
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
