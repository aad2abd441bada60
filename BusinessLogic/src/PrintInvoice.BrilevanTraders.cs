/*
 * Builds a one-voucher A4 PDF tax invoice and returns its bytes. It reads the voucher header row
 * with Dapper and the line rows through GetVoucher over one connection, then draws every label,
 * value, image and ruling line at fixed coordinates on the writer's direct content. The header
 * block holds the logo, QR image, seller details, invoice and transport details, billed-to and
 * shipped-to parties and the item table headings. It is drawn on the first page and again after
 * each page break, so its three copies must be kept in step whenever the layout changes. Item rows
 * go 15 points apart, and a page break fires when the cursor drops below 40. The summary needs the
 * cursor at or above 235 or it moves to a further page; it holds totals, the tax split, round-off,
 * amount in words, bank details and terms, after which the document is closed and returned as a
 * byte array.
 */
using BusinessLogic.Models;
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        #region 474 - Brilevan

        /// <summary>
        /// Returns the finished PDF as a byte array. id is used both as the Vouchers query
        /// parameter and as the argument to GetVoucher. Request is only used to resolve the
        /// connection string. CopyName is printed at the top right of every page, because each copy
        /// of the header block draws it.
        /// </summary>
        public static byte[] BrilevanTraders(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when the using block ends. Both database reads happen at
            // the start, before any drawing, so everything after them works on the data already
            // loaded.
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
               // Dapper binds id to @Id as a parameter rather than splicing it into the SQL.
               // FirstOrDefault yields null when no row matches. voucherDetail is then
               // dereferenced without a check, first at the QR path, so a missing voucher ends in
               // a NullReferenceException.
               var voucherDetail = con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // Data.voucher holds the line rows, and the loop below iterates all of them.
                // Header fields such as business, branch, party, bank and dispatch details are
                // read from the first row through FirstOrDefault() throughout, so the code expects
                // at least one row.
                var Data = GetVoucher(id, con);
                //For Indian System like 1,50,000
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("hi-IN");
                // The page is A4, 595 by 842 points, with 15-point margins. The margins only bound
                // flowing content, and none is added here, so they have no effect on the absolute
                // positions used below.
                iTextSharp.text.Document doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 15, 15, 15, 15);
                // Receives the PDF bytes as the writer produces them; its contents are what the
                // method returns at the end.
                MemoryStream mem = new MemoryStream();
                // The writer must be bound to doc and mem before doc.Open(), or nothing is written
                // to the stream.
                iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, mem);
                // Open Document
                doc.Open();
                // Drawing goes straight onto the page content in points from the bottom-left
                // corner, so a larger y is higher up. For example, 824 sits near the top edge and
                // 15 near the bottom edge of the 842-point page.
                iTextSharp.text.pdf.PdfContentByte writeText = writer.DirectContent;
                // The logo path is relative to the process's current directory. When the file is
                // absent the image is skipped and the rest of the page still renders.
                if (File.Exists("Icons/BrilevanTraders.png")) { OblazoPdf.DrawImage(writer, "Icons/BrilevanTraders.png", 20f, 655f, 100f, 150f); }
                // The QR image is looked up by the voucher's acknowledgement number in the QR
                // folder, using a backslash separator. As with the logo, a missing file just
                // leaves that corner blank.
                if (File.Exists("QR\\" + voucherDetail.AcknowledgementNumber + ".png")) { OblazoPdf.DrawImage(writer, "QR\\" + voucherDetail.AcknowledgementNumber + ".png", 430, 665f, 150f, 150f); }
                // The voucher series is printed above the frame's top line at 818, as is CopyName
                // on the next line at the frame's right edge x 585.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, Data.voucher.FirstOrDefault().VoucherSeries ?? "", 305f, 824f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, CopyName, 585f, 824f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "IRN :", 23f, 655f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23f, 640f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317f, 640f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, voucherDetail.Irn ?? "", 50, 655f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, voucherDetail.AcknowledgementNumber ?? "", 70, 640f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, voucherDetail.AcknowledgementDate ?? "", 370, 640f);
                // The business name is drawn at 17 points, the only size other than 10 and 8 used
                // on the page. It and the branch lines below start at x 123, to the right of the
                // logo drawn from x 20.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 17, 3, Data.voucher.FirstOrDefault().BusinessName, 123f, 790f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchAdd1 + ", " + Data.voucher.FirstOrDefault().BranchAdd2, 123f, 775f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchState + " " + Data.voucher.FirstOrDefault().BranchPincode, 123f, 760f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "GSTIN : ", 123f, 745f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "PAN : ", 123f, 730f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123f, 715f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "TAN : ", 123f, 700f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "Email : ", 123f, 685f);
                // When LicenceNumber is null, concatenating it adds nothing, so the label is
                // printed on its own.
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "FSSAI License No. : " + Data.voucher.FirstOrDefault().LicenceNumber, 123f, 670f);
                // Seller values sit at x 190, in line with the labels drawn at x 123 on the same
                // y, from 745 down to 685.
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchGSTIN ?? "", 190f, 745f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BusinessPAN ?? "", 190f, 730f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchNum ?? "", 190f, 715f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BusinessTAN ?? "", 190f, 700f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchEmail ?? "", 190f, 685f);
                // Invoice details form two label columns, x 23 on the left and x 307 on the right,
                // in rows 15 points apart from 625 down to 580. They sit between the ruling lines
                // at 635 and 575.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23f, 625f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23f, 610f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23f, 595f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 580f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180f, 580f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307f, 625f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307f, 610f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307f, 595f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307f, 580f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 500f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 487f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23f, 475f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 463f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155f, 463f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State : ", 308f, 463f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440f, 463f);
                // Reverse charge is a fixed value here, not read from the voucher.
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, "No", 110f, 625f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.FormatedNumber ?? "", 107f, 610f);
                // The date is printed as a two-digit day, abbreviated month name and four-digit
                // year, separated by hyphens. The same format is used again for Date of Supply in
                // the summary.
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Utility.ToDate(voucherDetail.VoucherDate).ToString("dd-MMM-yyyy"), 107f, 595f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BranchState, 107f, 580f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BranchGSTCode, 245f, 580f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().TransporterName ?? "", 430f, 625f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.TransportVehicleNumber ?? "", 430f, 610f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.TransportDocNumber ?? "", 430f, 595f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.EwayBill ?? "", 430f, 580f);
                // The billed-to party fills the left half, from x 23 up to the divider at 304, in
                // rows from 550 down to 463.
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BillTo ?? "", 23f, 550f);
                // The first address line is given a box from x 23 to 304 and y 530 to 550 rather
                // than a single point, unlike the neighbouring DrawText calls. A null BAddress1
                // falls back to a comma and space.
                OblazoPdf.DrawColumnText(writeText, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(Data.voucher.FirstOrDefault().BAddress1 ?? ", ", iTextSharp.text.FontFactory.GetFont("Helvetica", 10))), 23f, 530f, 304f, 550f, 10, 4);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 520f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BCity + " - " + Data.voucher.FirstOrDefault().BPincode, 23f, 510f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BMobile ?? "", 75f, 500f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 487f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BPAN ?? "", 75f, 475f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BState ?? "", 75f, 463f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTCode ?? "", 260f, 463f);
                // A non-blank cash customer name replaces the ship-to party in the right half with
                // the cash customer's name, address and mobile. In that case no GSTIN or PAN
                // labels or values are drawn there.
                if (!string.IsNullOrWhiteSpace(voucherDetail.CashCustomerName))
                {
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.CashCustomerName ?? "", 308f, 550f);
                    OblazoPdf.DrawColumnText(writeText, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(voucherDetail.CashAddress1 ?? ", ", iTextSharp.text.FontFactory.GetFont("Helvetica", 10))), 308f, 530f, 575f, 550f, 10, 4);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.CashAddress2 ?? "", 308f, 520f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().CashCity ?? "", 308f, 510f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.CashMobile ?? "", 360f, 500f);
                }
                else
                {
                    // For a registered consignee, the ship-to name, address, mobile, GSTIN and PAN
                    // come from the first line row's S-prefixed fields. Their labels are drawn in
                    // this branch only.
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308f, 487f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308f, 475f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().ShipTo ?? "", 308f, 550f);
                    OblazoPdf.DrawColumnText(writeText, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(Data.voucher.FirstOrDefault().SAddress1 ?? ", ", iTextSharp.text.FontFactory.GetFont("Helvetica", 10))), 308f, 530f, 575f, 550f, 10, 4);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 520f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SCity + " - " + Data.voucher.FirstOrDefault().SPincode, 308f, 510f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SMobile ?? "", 360f, 500f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTIN ?? "", 360f, 487f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SPAN ?? "", 360f, 475f);
                }
                // The right-hand state and state code are drawn in both branches from the ship-to
                // fields, even when a cash customer is shown above them.
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SState ?? "", 360f, 463f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTCode ?? "", 500f, 463f);

                // These section headings sit in the band between the ruling lines at 575 and 560.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150f, 565f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430f, 565f);

                // Column headings go at y 441, inside the band ruled at 458 and 428. The vertical
                // dividers at x 55, 304, 370, 420, 470 and 520 separate S.No., Description, HSN,
                // UOM, Qty, Rate and Taxable Value.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "S.No.", 40f, 441f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Description", 60f, 441f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315f, 441f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "UOM", 390f, 441f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Qty", 430f, 441f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Rate", 490f, 441f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553f, 441f);

                // Top is the baseline of the next item row. It starts at 418, just below the
                // heading band's lower line at 428, and falls by 15 per row.
                int Top = 418;
                // The serial number runs across pages. A page break resets only Top, so numbering
                // continues, for example from 26 to 27, on the next page.
                int No = 1;
                // Rows print in ascending Serial order. OrderBy keeps the fetched order for equal
                // Serial values.
                foreach (var li in Data.voucher.OrderBy(o => o.Serial))
                {
                    // S.No. is printed at x 40, inside the first column between the frame at 20
                    // and the divider at 55.
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 1, No.ToString(), 40f, Top);
                    // The description joins item name and remark with a space. A null remark adds
                    // nothing after that space.
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, li.ItemName + " " + li.Remark, 58f, Top);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, li.HSNCode ?? "", 320f, Top);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, li.Variant ?? "", 378f, Top);
                    // Quantity goes through the Round(2) extension before printing, and the rate
                    // and taxable value below are formatted as two-decimal N2 strings.
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 1, li.Quantity.Round(2).ToString(), 450f, Top);
                    // AwayFromZero makes halves round up in size, for example 12.345 gives 12.35,
                    // whereas the default banker's rounding would give 12.34.
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 2, Math.Round(li.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515f, Top);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 2, Math.Round(li.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, Top);
                    // Each row takes 15 points. Rows print at 418, 403, 388 and so on down the
                    // page.
                    Top = Top - 15;
                    No = No + 1;
                    // Trace: after k rows Top is 418 - 15k. The 26th row is drawn at 43, which
                    // leaves Top at 28, below 40, so each full page holds 26 rows and the break
                    // fires right after the 26th.
                    if (Top < 40)
                    {
                        // This page is full of rows and has no summary band, so the outer frame
                        // and the column dividers run all the way down to the bottom line at 25.
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20f, 818f, 585f, 818f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20f, 818f, 20f, 25f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20f, 25f, 585f, 25f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 585f, 818f, 585f, 25f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20f, 665f, 585f, 665f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20f, 635f, 585f, 635f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20f, 575f, 585f, 575f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20f, 560f, 585f, 560f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20f, 458f, 585f, 458f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20f, 428f, 585f, 428f);
                        // Column dividers start at the heading band's top line at 458. The divider
                        // at x 304 starts higher, at 635, so it also splits the invoice details
                        // and party blocks.
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 55f, 458f, 55f, 25f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 304f, 635f, 304f, 25f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 370f, 458f, 370f, 25f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 420f, 458f, 420f, 25f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 470f, 458f, 470f, 25f);
                        OblazoPdf.DrawLine(writeText, "0,0,0", 1, 520f, 458f, 520f, 25f);
                        // Starts the next page. The header block below is drawn again so that
                        // every continuation page carries the same heading and party details as
                        // the first.
                        doc.NewPage();
                        // Reset so that the next item row starts just under the redrawn table
                        // headings at 418.
                        Top = 418;
                        // This block from here to the table headings duplicates the first page's
                        // header. Any change to the header layout has to be made here, in the
                        // first page's copy and in the copy before the summary page.
                        if (File.Exists("Icons/BrilevanTraders.png")) { OblazoPdf.DrawImage(writer, "Icons/BrilevanTraders.png", 20f, 655f, 100f, 150f); }
                        if (File.Exists("QR\\" + voucherDetail.AcknowledgementNumber + ".png")) { OblazoPdf.DrawImage(writer, "QR\\" + voucherDetail.AcknowledgementNumber + ".png", 430, 665f, 150f, 150f); }
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, Data.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, CopyName, 585f, 824f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "IRN :", 23f, 655f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23f, 640f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317f, 640f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, voucherDetail.Irn ?? "", 50, 655f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, voucherDetail.AcknowledgementNumber ?? "", 70, 640f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, voucherDetail.AcknowledgementDate ?? "", 370, 640f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 17, 3, Data.voucher.FirstOrDefault().BusinessName, 123f, 790f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchAdd1 + ", " + Data.voucher.FirstOrDefault().BranchAdd2, 123f, 775f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchState + " " + Data.voucher.FirstOrDefault().BranchPincode, 123f, 760f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "GSTIN : ", 123f, 745f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "PAN : ", 123f, 730f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123f, 715f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "TAN : ", 123f, 700f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "Email : ", 123f, 685f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "FSSAI License No. : " + Data.voucher.FirstOrDefault().LicenceNumber, 123f, 670f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchGSTIN ?? "", 190f, 745f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BusinessPAN ?? "", 190f, 730f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchNum ?? "", 190f, 715f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BusinessTAN ?? "", 190f, 700f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchEmail ?? "", 190f, 685f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23f, 625f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23f, 610f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23f, 595f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 580f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180f, 580f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307f, 625f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307f, 610f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307f, 595f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307f, 580f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 500f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 487f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23f, 475f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 463f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155f, 463f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State : ", 308f, 463f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440f, 463f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, "No", 110f, 625f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.FormatedNumber ?? "", 107f, 610f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Utility.ToDate(voucherDetail.VoucherDate).ToString("dd-MMM-yyyy"), 107f, 595f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BranchState, 107f, 580f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BranchGSTCode, 245f, 580f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().TransporterName ?? "", 430f, 625f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.TransportVehicleNumber ?? "", 430f, 610f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.TransportDocNumber ?? "", 430f, 595f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.EwayBill ?? "", 430f, 580f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BillTo ?? "", 23f, 550f);
                        OblazoPdf.DrawColumnText(writeText, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(Data.voucher.FirstOrDefault().BAddress1 ?? ", ", iTextSharp.text.FontFactory.GetFont("Helvetica", 10))), 23f, 530f, 304f, 550f, 10, 4);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 520f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BCity + " - " + Data.voucher.FirstOrDefault().BPincode, 23f, 510f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BMobile ?? "", 75f, 500f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 487f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BPAN ?? "", 75f, 475f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BState ?? "", 75f, 463f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTCode ?? "", 260f, 463f);
                        // Same cash customer versus ship-to choice as on the first page, repeated
                        // so continuation pages show the same right-hand party.
                        if (!string.IsNullOrWhiteSpace(voucherDetail.CashCustomerName))
                        {
                            OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f);
                            OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.CashCustomerName ?? "", 308f, 550f);
                            OblazoPdf.DrawColumnText(writeText, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(voucherDetail.CashAddress1 ?? ", ", iTextSharp.text.FontFactory.GetFont("Helvetica", 10))), 308f, 530f, 575f, 550f, 10, 4);
                            OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.CashAddress2 ?? "", 308f, 520f);
                            OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().CashCity ?? "", 308f, 510f);
                            OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.CashMobile ?? "", 360f, 500f);
                        }
                        else
                        {
                            OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f);
                            OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308f, 487f);
                            OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308f, 475f);
                            OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().ShipTo ?? "", 308f, 550f);
                            OblazoPdf.DrawColumnText(writeText, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(Data.voucher.FirstOrDefault().SAddress1 ?? ", ", iTextSharp.text.FontFactory.GetFont("Helvetica", 10))), 308f, 530f, 575f, 550f, 10, 4);
                            OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 520f);
                            OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SCity + " - " + Data.voucher.FirstOrDefault().SPincode, 308f, 510f);
                            OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SMobile ?? "", 360f, 500f);
                            OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTIN ?? "", 360f, 487f);
                            OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SPAN ?? "", 360f, 475f);
                        }
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SState ?? "", 360f, 463f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTCode ?? "", 500f, 463f);

                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150f, 565f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430f, 565f);

                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "S.No.", 40f, 441f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Description", 60f, 441f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315f, 441f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "UOM", 390f, 441f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Qty", 430f, 441f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Rate", 490f, 441f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553f, 441f);
                    }
                }
                // The summary band begins at 235, so rows whose baseline fell below it would
                // overlap the totals. Trace: 13 rows leave Top at 223, which forces a further
                // page, while 12 rows leave it at 238, so the summary fits. When the loop has just
                // broken the page, Top is 418 and no extra page is added.
                if (Top < 235)
                {
                    // This page's rows may reach down toward 235, so it is ruled to the bottom
                    // like a full page, without the summary band lines.
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 818, 585f, 818f);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 818, 20f, 25f);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 585, 818, 585f, 25f);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 665, 585, 665);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 635, 585, 635);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 575, 585, 575);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 560, 585, 560);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 458, 585, 458);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 428, 585, 428);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 55, 458, 55, 25);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 304, 635, 304, 25);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 370, 458, 370, 25);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 420, 458, 420, 25);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 470, 458, 470, 25);
                    OblazoPdf.DrawLine(writeText, "0,0,0", 1, 520, 458, 520, 25);
                    // This page receives only the header and the summary block. Top is not reset
                    // because no item rows follow.
                    doc.NewPage();
                    // Third copy of the header block, so the summary page matches the others.
                    if (File.Exists("Icons/BrilevanTraders.png")) { OblazoPdf.DrawImage(writer, "Icons/BrilevanTraders.png", 20f, 655f, 100f, 150f); }
                    if (File.Exists("QR\\" + voucherDetail.AcknowledgementNumber + ".png")) { OblazoPdf.DrawImage(writer, "QR\\" + voucherDetail.AcknowledgementNumber + ".png", 430, 665f, 150f, 150f); }
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, Data.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, CopyName, 585f, 824f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "IRN :", 23f, 655f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23f, 640f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317f, 640f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, voucherDetail.Irn ?? "", 50, 655f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, voucherDetail.AcknowledgementNumber ?? "", 70, 640f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, voucherDetail.AcknowledgementDate ?? "", 370, 640f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 17, 3, Data.voucher.FirstOrDefault().BusinessName, 123f, 790f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchAdd1 + ", " + Data.voucher.FirstOrDefault().BranchAdd2, 123f, 775f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchState + " " + Data.voucher.FirstOrDefault().BranchPincode, 123f, 760f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "GSTIN : ", 123f, 745f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "PAN : ", 123f, 730f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123f, 715f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "TAN : ", 123f, 700f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "Email : ", 123f, 685f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, "FSSAI License No. : " + Data.voucher.FirstOrDefault().LicenceNumber, 123f, 670f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchGSTIN ?? "", 190f, 745f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BusinessPAN ?? "", 190f, 730f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchNum ?? "", 190f, 715f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BusinessTAN ?? "", 190f, 700f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 3, Data.voucher.FirstOrDefault().BranchEmail ?? "", 190f, 685f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23f, 625f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23f, 610f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23f, 595f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 580f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180f, 580f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307f, 625f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307f, 610f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307f, 595f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307f, 580f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 500f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 487f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23f, 475f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 463f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155f, 463f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State : ", 308f, 463f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440f, 463f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, "No", 110f, 625f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.FormatedNumber ?? "", 107f, 610f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Utility.ToDate(voucherDetail.VoucherDate).ToString("dd-MMM-yyyy"), 107f, 595f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BranchState, 107f, 580f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BranchGSTCode, 245f, 580f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().TransporterName ?? "", 430f, 625f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.TransportVehicleNumber ?? "", 430f, 610f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.TransportDocNumber ?? "", 430f, 595f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.EwayBill ?? "", 430f, 580f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BillTo ?? "", 23f, 550f);
                    OblazoPdf.DrawColumnText(writeText, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(Data.voucher.FirstOrDefault().BAddress1 ?? ", ", iTextSharp.text.FontFactory.GetFont("Helvetica", 10))), 23f, 530f, 304f, 550f, 10, 4);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 520f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BCity + " - " + Data.voucher.FirstOrDefault().BPincode, 23f, 510f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BMobile ?? "", 75f, 500f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 487f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BPAN ?? "", 75f, 475f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BState ?? "", 75f, 463f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTCode ?? "", 260f, 463f);
                    if (!string.IsNullOrWhiteSpace(voucherDetail.CashCustomerName))
                    {
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.CashCustomerName ?? "", 308f, 550f);
                        OblazoPdf.DrawColumnText(writeText, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(voucherDetail.CashAddress1 ?? ", ", iTextSharp.text.FontFactory.GetFont("Helvetica", 10))), 308f, 530f, 575f, 550f, 10, 4);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.CashAddress2 ?? "", 308f, 520f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().CashCity ?? "", 308f, 510f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, voucherDetail.CashMobile ?? "", 360f, 500f);
                    }
                    else
                    {
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308f, 487f);
                        OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308f, 475f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().ShipTo ?? "", 308f, 550f);
                        OblazoPdf.DrawColumnText(writeText, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(Data.voucher.FirstOrDefault().SAddress1 ?? ", ", iTextSharp.text.FontFactory.GetFont("Helvetica", 10))), 308f, 530f, 575f, 550f, 10, 4);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 520f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SCity + " - " + Data.voucher.FirstOrDefault().SPincode, 308f, 510f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SMobile ?? "", 360f, 500f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTIN ?? "", 360f, 487f);
                        OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SPAN ?? "", 360f, 475f);
                    }
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SState ?? "", 360f, 463f);
                    OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTCode ?? "", 500f, 463f);

                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150f, 565f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430f, 565f);

                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "S.No.", 40f, 441f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Description", 60f, 441f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315f, 441f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "UOM", 390f, 441f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Qty", 430f, 441f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Rate", 490f, 441f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553f, 441f);
                }
                // Ruling for the last page, which holds the summary. The column dividers stop at
                // the summary band's top line at 235, or at 210 and 145, instead of running to the
                // bottom as on full pages.
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 818, 585f, 818f);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 818, 20f, 25f);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 585, 818, 585f, 25f);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 665, 585, 665);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 635, 585, 635);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 575, 585, 575);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 560, 585, 560);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 458, 585, 458);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 428, 585, 428);
                // The summary band starts at 235. The line at 190 closes the left dispatch box up
                // to x 370, the line at 210 sits under the column totals on the right, and the
                // line at 145 sits under the tax and total rows.
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 235, 585, 235);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 190, 370, 190);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 370, 210, 585, 210);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 145, 585, 145);
                // The description divider stops at 235 and the x 304 divider at 235, while the x
                // 370 divider continues to 145 to split the summary into a left info block and a
                // right tax block.
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 55, 458, 55, 235);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 304, 635, 304, 235);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 370, 458, 370, 145);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 420, 458, 420, 210);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 470, 458, 470, 210);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 520, 458, 520, 210);
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 775, 458, 775, 210);
                // Separates the summary from the terms and signature area drawn below 90.
                OblazoPdf.DrawLine(writeText, "0,0,0", 1, 20, 90, 585, 90);


                // The column totals row sits between the lines at 235 and 210. Quantity is summed
                // over all line rows, not just those on the last page, and rounded with the same
                // Round(2) extension as each row.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 1, Data.voucher.Sum(o => o.Quantity).Round(2).ToString(), 450, 220);
                // The taxable value sum is rounded only after summing, so it can differ by a paisa
                // from the sum of the rounded row values printed above.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, Math.Round(Data.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 220);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375f, 200f);
                // The same taxable sum is repeated as the first row of the tax block on the right,
                // at y 200.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, Math.Round(Data.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 200f);
                // Total gathers unrounded sums and is used only to work out the Round Off figure
                // below.
                decimal Total = 0;
                // The tax split depends on whether the billed-to GST code differs from the branch
                // GST code. Differing codes print one IGST row; equal codes print separate CGST
                // and SGST rows.
                if (Data.voucher.FirstOrDefault().BGSTCode != Data.voucher.FirstOrDefault().BranchGSTCode) //IGST
                {
                    // Example: taxable 1000.00, IGST 180.00, TCS 1.00 and both rebate amounts 0
                    // give a Total of 1181.00.
                    Total = Data.voucher.Sum(o => o.Rebate2Amount) + Data.voucher.Sum(o => o.Rebate1Amount) + Data.voucher.Sum(o => o.IAmt) + Data.voucher.Sum(o => o.TAmt) + Data.voucher.Sum(o => o.TaxableAmount); //IGST
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "IGST", 375f, 190f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, Math.Round(Data.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190);
                }
                else
                {
                    // The same components as the IGST branch, except that CAmt and SAmt take the
                    // place of IAmt. IAmt is not included here.
                    Total = Data.voucher.Sum(o => o.Rebate2Amount) + Data.voucher.Sum(o => o.SAmt) + Data.voucher.Sum(o => o.CAmt) + Data.voucher.Sum(o => o.TAmt) + Data.voucher.Sum(o => o.TaxableAmount) + Data.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "CGST", 375f, 190f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, Math.Round(Data.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "SGST", 375f, 180f);
                    OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, Math.Round(Data.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 180);
                }
                // TCS is drawn in both cases at y 170. In the IGST case the row at 180 stays empty
                // because only one tax row was printed.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "TCS", 375f, 170f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, Math.Round(Data.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 170);

                // Round Off is the gap between Total rounded to whole rupees and Total rounded to
                // paise. Example: a Total of 1234.567 gives 1235 - 1234.57 = 0.43, and a Total of
                // 1234.40 gives 1234 - 1234.40 = -0.40.
                var RoundOff = Math.Round(Total, MidpointRounding.AwayFromZero) - Math.Round(Total, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Round Off", 375f, 160f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, Math.Round(RoundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 160);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375f, 150f);
                // The printed Total Amount and the amount in words both come from the stored
                // voucher Amount, not from Total. Total feeds only the Round Off row.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, Math.Round(voucherDetail.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 150);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30f, 120f);
                // The amount in words is produced by ConvertAmount from the same voucher Amount
                // and is prefixed with the currency label.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(voucherDetail.Amount), 30f, 110f);
                // The left summary block holds dispatch, supply date and bank labels, placed
                // between x 30 and the divider at 370.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 30f, 225f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Date of Supply :", 30f, 195f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30f, 180f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30f, 170f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30f, 160f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Bank Branch IFSC : ", 30f, 150f);
                // Dispatch values come from the first line row. The dispatch name is drawn beside
                // its label, and the second address line and city-pincode go on the row below at
                // 210.
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().DispatchFrom ?? "", 110f, 225f);
                // Null address, city or pincode parts concatenate as nothing, leaving only the
                // separators between them.
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().DispatchFromAddress2 + ", " + Data.voucher.FirstOrDefault().DispatchFromCity + "-" + Data.voucher.FirstOrDefault().DispatchFromPincode, 30f, 210f);
                // Date of Supply reuses the voucher date with the same day-month-year format as
                // the invoice date.
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, Utility.ToDate(voucherDetail.VoucherDate).ToString("dd-MMM-yyyy"), 140f, 195f);
                // Bank details use the Bank1 fields of the first line row, drawn in bold at x 150,
                // in line with the labels at 170, 160 and 150.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().Bank1Name ?? "", 150f, 170f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150f, 160f);
                // Branch and IFSC share one line, joined with an ampersand.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().Bank1Branch + " & " + Data.voucher.FirstOrDefault().Bank1IFSC, 150f, 150f);
                // The terms occupy the left side below the line at 90. Certification and signatory
                // text are placed at x 580 on the right, with the signatory name at y 70 and the
                // signature caption at 35.
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35f, 80f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580f, 80f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, "For " + Data.voucher.FirstOrDefault().BusinessName, 580, 70);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580f, 35f);
                OblazoPdf.DrawText(writeText, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25f, 15f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 28f, 65f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28f, 55f);
                // The jurisdiction clause inserts the branch city from the first line row.
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, "3. All disputes subject to " + Data.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28f, 45f);
                OblazoPdf.DrawText(writeText, "", "", "0,0,0", 10, 0, "4. Interest will be changed @ 18% p.a. if payment is not made at the time of Due Date.", 28f, 35f);
                // Without this, doc.Close() would also close mem; keeping it open lets the bytes
                // be read back after closing.
                writer.CloseStream = false;
                // Closing the document finishes the PDF and writes its remaining structure into
                // mem. The bytes are complete only after this call.
                doc.Close();
                // Copies the stream's full contents into a new array, which the caller receives as
                // the finished PDF.
                var data = mem.ToArray();
                return data;
            }
        }
        #endregion
    }
}
