/*
 * Builds a one-page A4 PDF for a single voucher, which can be an ordinary tax invoice, a debit
 * note or a credit note, and returns the file as a byte array. ZallaNor reads the Vouchers row
 * with Dapper, then reads the printable item rows through GetVoucher on the same open connection.
 * Everything is then drawn at fixed coordinates onto the writer's direct content: a ruled frame,
 * an optional QR image, the seller, buyer and consignee blocks, an item table, tax totals, bank
 * details and fixed terms. Header values come from the first print row. IRN, acknowledgement,
 * transport, reference and narration values come from the Vouchers row. The document must be
 * closed before its memory stream is copied out.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using IContainer = System.ComponentModel.IContainer;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// id selects the voucher, and Request is used only to choose the connection string.
        /// CopyName is printed as given at the top right of the page.
        /// </summary>
        public static byte[] ZallaNor(string id, HttpRequestMessage Request, string CopyName)
        {
            // Both queries share this connection, and it is disposed only after the PDF bytes have
            // been produced.
            using (var _con = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper binds id to the @Id parameter. A Vouchers row must exist, because voucher
                // is dereferenced below without a null check, and a missing row would throw a
                // NullReferenceException.
                Voucher voucher = _con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // print.voucher is both the item list and the source of header fields. Its first
                // element is read everywhere without a null check, so it must hold at least one
                // row.
                var print = GetVoucher(id, _con);
                System.Globalization.CultureInfo e = new System.Globalization.CultureInfo("hi-IN");
                // An A4 page is 595 by 842 points, with the origin at the bottom left, so a larger
                // y is higher on the page. The 15-point margins only affect flowed content, and
                // this method adds none.
                Document doc = new Document(PageSize.A4, 15f, 15f, 15f, 15f);
                MemoryStream Mem = new MemoryStream();
                // Binding the writer to Mem makes the finished PDF land in memory. doc.Open must
                // run before DirectContent is drawn on.
                PdfWriter writer = PdfWriter.GetInstance(doc, Mem);
                doc.Open();
                // Every drawing call below receives b. Its positions are absolute page
                // coordinates, so nothing reflows when a text is long.
                PdfContentByte b = writer.DirectContent;
                // The relative QR folder is resolved against the process working directory. The
                // file name is the acknowledgement number, so a null number gives "QR\\.png",
                // which normally does not exist.
                int qrExists = File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png") == true ? 1 : 0;
                if (qrExists == 1)
                {
                    // The image is drawn only when the file exists, which leaves the top-right
                    // area above the 665 rule empty for vouchers without a QR file.
                    OblazoPdf.DrawImage(
                                        writer,
                                         "QR\\" + voucher.AcknowledgementNumber + ".png",
                                         430f,
                                         665f,
                                         150f,
                                         150f);
                }
                // In each call the last four numbers act as start and end points. These first four
                // calls form the outer border from (20,25) to (585,808).
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 808f, 585f, 808f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 808f, 20f, 25f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 585f, 808f, 585f, 25f);
                // Full-width rules split the page into bands: 665 sits under the seller block, 635
                // under IRN and Ack, 575 under the voucher details, 560 under the party headings,
                // 470 under the party details, 440 under the table header and 235 at the table
                // foot.
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 665f, 585f, 665f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 635f, 585f, 635f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 575f, 585f, 575f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 560f, 585f, 560f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 470f, 585f, 470f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 440f, 585f, 440f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 235f, 585f, 235f);
                // The 190 rule spans only the left part (20–370) and separates the tax-in-words
                // lines from the bank details. The 210 rule spans only the right part and sits
                // under the totals row at y 220. The 145 and 100 rules frame the amount-in-words
                // band.
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 190f, 370f, 190f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 370f, 210f, 585f, 210f);
                OblazoPdf.DrawLine(b, "0,0,0", 1, 20f, 145f, 585f, 145f);
                // The verticals make the table columns: S.No. 20–55, Description 55–304, HSN
                // 304–370, UOM 370–420, Qty 420–470, Rate 470–520 and Amount 520–585. The 304 line
                // starts at 635, so it also halves the details and party blocks. The 370 line runs
                // down to 145 and bounds the totals column.
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 55f, 470f, 55f, 235f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 304f, 635f, 304f, 235f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 370f, 470f, 370f, 145f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 420f, 470f, 420f, 210f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 470f, 470f, 470f, 210f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 520f, 470f, 520f, 210f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 775f, 470f, 775f, 210f);
                OblazoPdf.DrawLine(b, "0,0,0", 1f, 20f, 100f, 585f, 100f);
                // The voucher series text is the page title. An x of 305 sits near the middle of
                // the 20–585 frame.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 1, print.voucher.FirstOrDefault().VoucherSeries ?? "", 305f, 820f, 0f);
                // The comparison is exact and case-sensitive. Every other series, including a null
                // one, gets the statutory subtitle.
                if (print.voucher.FirstOrDefault().VoucherSeries != "Debit Note" && print.voucher.FirstOrDefault().VoucherSeries != "Credit Note")
                {
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 1, "(Under Section 31 of CGST Act, 2017 R/W R-1 of TIR, 2017)", 305f, 811f, 0f);
                }
                OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 2, CopyName, 585f, 811f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "IRN :", 23f, 655f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Ack No. :", 23f, 640f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Ack Date. :", 317f, 640f, 0f);
                // These values come from the Vouchers row, and a null value prints as an empty
                // string.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, voucher.Irn ?? "", 50f, 655f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, voucher.AcknowledgementNumber ?? "", 70f, 640f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, voucher.AcknowledgementDate ?? "", 370f, 640f, 0f);
                // In the seller block, labels sit at x 23 and their values at x 90, one line every
                // 15 points from 775 down to 670.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 18f, 3, print.voucher.FirstOrDefault().BusinessName ?? "", 23f, 775f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchAdd1 + " " + print.voucher.FirstOrDefault().BranchAdd2 + " " + print.voucher.FirstOrDefault().BranchCity, 23f, 760f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchState + " " + print.voucher.FirstOrDefault().BranchPincode, 23f, 745f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, "GSTIN : ", 23f, 730f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, "Mobile No. : ", 23f, 715f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, "Email : ", 23f, 700f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, "CIN : ", 23f, 685f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, "PAN : ", 23f, 670f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchGSTIN ?? "", 90f, 730f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchNum ?? "", 90f, 715f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BranchEmail ?? "", 90f, 700f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BusinessCIN ?? "", 90f, 685f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 3, print.voucher.FirstOrDefault().BusinessPAN ?? "", 90f, 670f, 0f);
                // The value for this label is the fixed "No" drawn later at x 110.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Reverse Charges : ", 23f, 625f, 0f);
                // Notes and invoices share the same slots. Notes show the original invoice number
                // from Other4 and its date from Other3. Ordinary invoices show the transport
                // document number and e-way bill number there instead. The note or invoice number
                // and date values are drawn later, for every series alike.
                if (print.voucher.FirstOrDefault().VoucherSeries == "Debit Note")
                {
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Debit Note No. : ", 23f, 610f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Debit Note Date : ", 23f, 595f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Against Invoice No. : ", 307f, 595f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Date of Invoice : ", 307f, 580f, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, voucher.Other4 ?? "", 410f, 595f, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, voucher.Other3 ?? "", 400f, 580f, 0f);
                }
                else if (print.voucher.FirstOrDefault().VoucherSeries == "Credit Note")
                {
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Credit Note No. : ", 23f, 610f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Credit Note Date : ", 23f, 595f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Against Invoice No. : ", 307f, 595f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Date of Invoice : ", 307f, 580f, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, voucher.Other4 ?? "", 410f, 595f, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, voucher.Other3 ?? "", 400f, 580f, 0f);
                }
                else
                {
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Invoice No. : ", 23f, 610f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Invoice Date : ", 23f, 595f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "G/R No : ", 307f, 595f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No. : ", 307f, 580f, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, voucher.TransportDocNumber ?? "", 400f, 595f, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, voucher.EwayBill ?? "", 400f, 580f, 0f);
                }
                // These labels are filled later at x 107 to 400 by the values on the lines that
                // print FormatedNumber, the date, the branch state and code, the transporter and
                // the vehicle number.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "State : ", 23f, 580f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 180f, 580f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Transporter : ", 307f, 625f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Vehicle No : ", 307f, 610f, 0f);
                // The left half (x 23) holds the billed-to party and the right half (x 308) holds
                // the shipped-to party, on matching rows at y 500, 487 and 475.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23f, 500f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23f, 487f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "State : ", 23f, 475f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 155f, 475f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308f, 500f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308f, 487f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "State : ", 308f, 475f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 440f, 475f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, "No", 110f, 625f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, voucher.FormatedNumber ?? "", 107f, 610f, 0f);
                // The date prints as a two-digit day, an abbreviated month name and a four-digit
                // year. The month name follows the current thread culture.
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107f, 595f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BranchState, 107f, 580f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BranchGSTCode, 245f, 580f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().TransporterName ?? "", 400f, 625f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, voucher.TransportVehicleNumber ?? "", 400f, 610f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BillTo ?? "", 23f, 550f, 0f);
                OblazoPdf.DrawColumnText(b, new Phrase(new Chunk(print.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10f, 0))), 23f, 530f, 304f, 550f, 10f, 4);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 520f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BCity + " - " + print.voucher.FirstOrDefault().BPincode, 23f, 510f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BMobile ?? "", 75f, 500f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 487f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BState ?? "", 70f, 475f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().BGSTCode ?? "", 225f, 475f, 0f);
                // The shipped-to block mirrors the billed-to block, shifted to x 308 and using the
                // S-prefixed fields.
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().ShipTo ?? "", 308f, 550f, 0f);
                OblazoPdf.DrawColumnText(b, new Phrase(new Chunk(print.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10f, 0))), 308f, 530f, 575f, 550f, 10f, 4);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 520f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SCity + " - " + print.voucher.FirstOrDefault().SPincode, 308f, 510f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SMobile ?? "", 360f, 500f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SGSTIN ?? "", 360f, 487f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SState ?? "", 355f, 475f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().SGSTCode ?? "", 500f, 475f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 1, "Details of Receiver | Billed to", 150f, 565f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 1, "Details of Consignee | Shipped to", 430f, 565f, 0f);
                // The column headings sit at y 453, between the 470 and 440 rules.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 1, "S.No.", 40f, 453f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Description", 60f, 453f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "HSN Code ", 318f, 453f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "UOM", 385f, 453f, 0f);

                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Qty", 435f, 453f, 0f);

                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 1, "Rate", 495f, 453f, 0f);

                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 1, "Amount", 553f, 453f, 0f);
                // Item rows start at 430 and step down 20 each. Row 10 lands at 250, and row 11
                // would land at 230, which is below the 235 table-foot rule.
                int rowY = 430;
                int num = 1;
                // Each print row becomes one table line, and num supplies the 1-based serial
                // number.
                foreach (VoucherPrint p in print.voucher)
                {
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 1, num.ToString(), 40f, rowY, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, p.ItemName, 58f, rowY, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 1, p.HSNCode ?? "", 340f, rowY, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 0, p.Variant ?? "", 390f, rowY, 0f);
                    // Rows flagged as a service (MetaIsService == 1) leave Qty and Rate blank, but
                    // still print their taxable amount.
                    if (p.MetaIsService != 1)
                    {
                        // Quantity is rounded to 3 places and money to 2 places, with midpoints
                        // rounded away from zero. For example, a rate of 12.345 prints as 12.35,
                        // not 12.34.
                        OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 2, Math.Round(p.Quantity, 3, MidpointRounding.AwayFromZero).ToString(), 462f, rowY, 0f);
                        OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 2, Math.Round(p.Rate, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 515f, rowY, 0f);
                    }
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 10f, 2, Math.Round(p.TaxableAmount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580f, rowY, 0f);
                    rowY -= 20;
                    num++;
                }
                // The narration comes from the Vouchers row and is placed in the area from x 58 to
                // 304 and y 240 to 280, just above the table-foot rule.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 9f, 1, "Narr:", 40f, 270f, 0f);
                OblazoPdf.DrawColumnText(b, new Phrase(new Chunk(voucher.Narration ?? "", FontFactory.GetFont(FontFactory.HELVETICA, 10f, 0))), 58f, 240f, 304f, 280f, 10f, 4);
                // The quantity total is shown only when the first row is not a service. When
                // shown, it sums the quantity of every row.
                if (print.voucher.FirstOrDefault().MetaIsService != 1)
                {
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum((VoucherPrint o) => o.Quantity), 3, MidpointRounding.AwayFromZero).IndianCurrency(), 462f, 220f, 0f);
                }
                // The taxable total appears twice: in the table's total row at y 220, and again as
                // "Taxable Amount" at y 200.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum((VoucherPrint o) => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580f, 220f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Taxable Amount", 375f, 200f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum((VoucherPrint o) => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580f, 200f, 0f);
                // Total is used only to derive the round-off. The printed grand total comes from
                // voucher.Amount.
                decimal Total = 0;
                // A buyer GST state code that differs from the branch's code is treated as
                // inter-state, which prints IGST. Matching codes print CGST and SGST. The
                // displayed tax rates are taken from the first row only.
                if (print.voucher.FirstOrDefault().BGSTCode != print.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // For example, taxable 1000 plus IGST 180 plus TCS 0 plus both rebates at 0
                    // gives a Total of 1180.
                    Total = print.voucher.Sum((VoucherPrint o) => o.Rebate2Amount) + print.voucher.Sum((VoucherPrint o) => o.Rebate1Amount) + print.voucher.Sum((VoucherPrint o) => o.IAmt) + print.voucher.Sum((VoucherPrint o) => o.TAmt) + print.voucher.Sum((VoucherPrint o) => o.TaxableAmount);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "IGST @ " + Extensions.Round(print.voucher.FirstOrDefault().IPer, 0).ToString() + " %", 375f, 190f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum((VoucherPrint o) => o.IAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580f, 190f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 8f, 0, "IGST in Words:", 30f, 225f, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, ConvertAmount(print.voucher.Sum((VoucherPrint o) => o.IAmt)), 30f, 215f, 0f);
                }
                else
                {
                    // This is the same sum with CGST and SGST in place of IGST. For example, 1000
                    // + 90 + 90 gives 1180.
                    Total = print.voucher.Sum((VoucherPrint o) => o.Rebate2Amount) + print.voucher.Sum((VoucherPrint o) => o.SAmt) + print.voucher.Sum((VoucherPrint o) => o.CAmt) + print.voucher.Sum((VoucherPrint o) => o.TAmt) + print.voucher.Sum((VoucherPrint o) => o.TaxableAmount) + print.voucher.Sum((VoucherPrint o) => o.Rebate1Amount);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "CGST @ " + Extensions.Round(print.voucher.FirstOrDefault().CPer, 0).ToString() + " %", 375f, 190f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum((VoucherPrint o) => o.CAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580f, 190f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "SGST @ " + Extensions.Round(print.voucher.FirstOrDefault().SPer, 0).ToString() + " %", 375f, 180f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum((VoucherPrint o) => o.SAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580f, 180f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 8f, 0, "CGST in Words:", 22f, 225f, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, ConvertAmount(print.voucher.Sum((VoucherPrint o) => o.CAmt)), 22f, 215f, 0f);
                    OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 8f, 0, "SGST in Words:", 22f, 205f, 0f);
                    OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, ConvertAmount(print.voucher.Sum((VoucherPrint o) => o.SAmt)), 22f, 195f, 0f);
                }

                // The TCS line prints in both tax cases, with its rate shown to 2 decimal places.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "TCS @ " + Extensions.Round(print.voucher.FirstOrDefault().TPer, 2).ToString() + " %", 375f, 170f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 2, Math.Round(print.voucher.Sum((VoucherPrint o) => o.TAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580f, 170f, 0f);
                // Math.Round without a mode rounds to even. A Total of 1180.37 gives 1180 −
                // 1180.37 = −0.37, and 1180.50 gives 1180 − 1180.50 = −0.50, while 1181.50 gives
                // 1182 − 1181.50 = +0.50.
                decimal roundoff = Math.Round(Total) - Math.Round(Total, 2);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Round Off", 375f, 160f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 2, Math.Round(roundoff, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580f, 160f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Total Amount", 375f, 150f, 0f);
                // The grand total and its words line both use the stored voucher.Amount, not the
                // Total computed above. The round-off only reconciles with it when Amount equals
                // the rounded Total.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580f, 150f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Amount In Words : ", 30f, 130f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Rs. " + ConvertAmount(voucher.Amount), 30f, 120f, 0f);
                // The bank details are drawn in the left band below the 190 rule, using the first
                // row's Bank1 fields.
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Bank Details - ", 30f, 180f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Bank Name & Branch : ", 30f, 170f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Bank Account Number : ", 30f, 160f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Bank IFSC : ", 30f, 150f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().Bank1Name + " , " + print.voucher.FirstOrDefault().Bank1Branch, 150f, 170f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150f, 160f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, print.voucher.FirstOrDefault().Bank1IFSC ?? "", 150f, 150f, 0f);
                // BranchCity is upper-cased without a null guard, so it must be present. It is
                // also used in the jurisdiction clause further down.
                OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 2, "Place : " + print.voucher.FirstOrDefault().BranchCity.ToUpper(), 580f, 90f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 2, "For " + print.voucher.FirstOrDefault().BusinessName, 580f, 80f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 2, "Authorised Signatory", 580f, 35f, 0f);
                OblazoPdf.DrawText(b, "Bold", "", "0,0,0", 10f, 0, "Oblazo Software", 25f, 15f, 0f);
                // The declaration and the numbered terms are fixed 8-point text, stepping down 8
                // points per line from 91 to 27.
                OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, "Certified that the particulars given above are true and correct and the amount indicated", 28f, 91f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, "represents price actually charged and that there is no flow of additional consideration", 28f, 83f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, "directly or indirectly for the buyer.", 28f, 75f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, "Terms &  Condition", 28f, 67f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, "1. Goods once sold will not be taken back or replaced.", 28f, 59f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, "2. No complaint will be entertained unless made on the date of delivery of material.", 28f, 51f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, "3. Our responsibility ceases on dispatch of goods.", 28f, 43f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, "4. Disputes if any will be Subjected to " + print.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28f, 35f, 0f);
                OblazoPdf.DrawText(b, "", "", "0,0,0", 8f, 0, "5. Payment to be made by RTGS/NEFT/CHEQUE", 28f, 27f, 0f);
                // Setting CloseStream to false keeps Mem open when doc.Close completes the PDF.
                writer.CloseStream = false;
                // doc.Close must run before ToArray, otherwise the returned bytes would lack the
                // closing parts of the PDF.
                doc.Close();
                byte[] output = Mem.ToArray();
                return output;
            }
        }
    }
}
