/*
 * Renders one sales voucher as an A4 tax-invoice PDF in memory and returns its bytes. The voucher
 * header row is read with Dapper and the line rows come from GetVoucher. Fields such as supplier,
 * bill-to, ship-to, dispatch and bank details are read from the first line row, while IRN,
 * acknowledgement, transport, cash-customer and amount fields come from the header row. Everything
 * is drawn at absolute coordinates on the writer's direct content through OblazoPdf helpers, and
 * the page header block is drawn again on every page the item table or the totals check starts, so
 * a layout change has to be made in each copy. The totals, tax split, round-off, amount in words,
 * bank details and terms are drawn once, on the last page, before the document is closed and the
 * stream copied out.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Builds the invoice for the voucher whose Id equals id and returns the finished PDF as a
        /// byte array. Request is used only to pick the database connection string. CopyName is
        /// printed unchanged at the top right of every page, so the caller can make several copies
        /// that differ only in that label.
        /// </summary>
        public static byte[] RenretorTraders(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when the using block ends, and the whole PDF is built
            // inside it, so both queries run before any drawing starts.
            using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The id is passed as a Dapper parameter rather than spliced into the SQL text.
                // FirstOrDefault yields null when no voucher has that Id, and every later read of
                // voucher assumes a row was found.
                Voucher voucher = conn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // Header values such as BusinessName, BillTo and Bank1Name are read from
                // prints.voucher.FirstOrDefault() throughout, so the list must hold at least one
                // row. The same rows are then looped over as invoice items and summed for the
                // totals.
                PrintFormat prints = GetVoucher(id, conn);
                CultureInfo india = new CultureInfo("hi-IN");
                // A4 is 595 by 842 points, and PDF coordinates start at the bottom-left corner
                // with y growing upward. That is why the top strip sits at y 824 and the footer
                // near y 15. The 15-point margins do not constrain direct-content drawing, which
                // places every item by its own coordinates.
                Document doc = new Document(PageSize.A4, 15f, 15f, 15f, 15f);
                MemoryStream ms = new MemoryStream();
                // The writer sends its output into ms. Nothing reaches the caller until doc.Close
                // finishes the file and ms.ToArray copies it out.
                PdfWriter writer = PdfWriter.GetInstance(doc, ms);
                // The document has to be opened before its direct content is drawn on, because
                // iText does not accept page content on an unopened document.
                doc.Open();
                // cb is the single drawing surface used for all text and lines. After each
                // doc.NewPage call it draws on the newly started page.
                PdfContentByte cb = writer.DirectContent;

                // Each image is drawn only when its file exists, so a missing file simply leaves
                // that spot blank. The relative paths resolve against the process's current
                // directory. The watermark goes first so that text drawn later is painted over it.
                if (System.IO.File.Exists("Icons/RenretorWatermark.png"))
                {
                    OblazoPdf.DrawImage(writer, "Icons/RenretorWatermark.png", 150f, 200f, 350f, 300f);
                }

                if (System.IO.File.Exists("Icons/RenretorLogo.png"))
                {
                    // The logo occupies roughly x 20 to 120 at the top left. That is why the
                    // business name and address block starts at x 123.
                    OblazoPdf.DrawImage(writer, "Icons/RenretorLogo.png", 20f, 655f, 100f, 150f);
                }

                // The QR image is looked up by the acknowledgement number. If
                // AcknowledgementNumber is null, the concatenation yields the path "QR\\.png".
                if (File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png"))
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + voucher.AcknowledgementNumber + ".png", 430f, 665f, 150f, 150f);
                }

                // The top strip at y 824 carries the voucher series and, at the right edge x 585,
                // the CopyName label.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, prints.voucher.FirstOrDefault().VoucherSeries ?? "", 305f, 824f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585f, 824f, 0f);
                // IRN and acknowledgement labels sit in the band between the 665 and 635 rules
                // drawn at the end. Their values are drawn further along the same baselines, and a
                // null is printed as an empty string.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23f, 655f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23f, 640f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317f, 640f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Irn ?? "", 50f, 655f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementNumber ?? "", 70f, 640f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementDate ?? "", 370f, 640f, 0f);

                // The business name is drawn at 17 points and the branch lines below it at 10
                // points, stepping down 15 points per line from y 790.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, prints.voucher.FirstOrDefault().BusinessName, 123f, 790f, 0f);
                // String concatenation treats a null part as empty. So a missing BranchAdd2 leaves
                // a trailing comma and space, and a missing pincode leaves a trailing space on the
                // next line.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchAdd1 + ", " + prints.voucher.FirstOrDefault().BranchAdd2, 123f, 775f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchState + " " + prints.voucher.FirstOrDefault().BranchPincode, 123f, 760f, 0f);
                // Labels in this block are drawn at x 123 and their values at x 190 further down.
                // Moving one column means moving the matching lines too.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123f, 745f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 123f, 730f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123f, 715f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 123f, 700f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123f, 685f, 0f);
                // This license line is a fixed literal, not a value from the voucher data.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI License No. : 10000000000001", 123f, 670f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchGSTIN ?? "", 190f, 745f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BusinessPAN ?? "", 190f, 730f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchNum ?? "", 190f, 715f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchOther1 ?? "", 190f, 700f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchEmail ?? "", 190f, 685f, 0f);


                // The voucher block uses two label columns: x 23 on the left with values at x 107,
                // and x 307 on the right with values at x 430. Rows are 15 points apart from y 625
                // to 580.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23f, 625f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23f, 610f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23f, 595f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 580f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180f, 580f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307f, 625f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307f, 610f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307f, 595f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307f, 580f, 0f);
                // Bill-to contact labels are at x 23 with values at x 75. The matching ship-to
                // state labels at x 308 and 440 line up with values at x 360 and 500.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 500f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 487f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23f, 475f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 463f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155f, 463f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308f, 463f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440f, 463f, 0f);


                // Reverse charge is printed as the literal "No" rather than read from the voucher.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110f, 625f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107f, 610f, 0f);
                // Utility.ToDate converts VoucherDate, and "dd-MMM-yyyy" gives a two-digit day, an
                // abbreviated month name from the current culture and a four-digit year.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107f, 595f, 0f);
                // The supplier's state and GST code come from the branch fields. BranchGSTCode is
                // also compared later against BGSTCode to choose between IGST and a CGST/SGST
                // split.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BranchState, 107f, 580f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BranchGSTCode, 245f, 580f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().TransporterName ?? "", 430f, 625f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber ?? "", 430f, 610f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber ?? "", 430f, 595f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill ?? "", 430f, 580f, 0f);

                // The bill-to party's name, address and identifiers fill the left panel, which
                // ends at the vertical rule at x 304.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BillTo ?? "", 23f, 550f, 0f);
                // The first address line goes through DrawColumnText with a box from x 23 to 304
                // and y 530 to 550. This keeps it inside the left panel. When BAddress1 is null,
                // the text ", " is drawn instead.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(prints.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23f, 530f, 304f, 550f, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 520f, 0f);
                // Both parts go through plain concatenation. A null city with a present pincode
                // prints as " - " followed by the pincode, and two nulls print just " - ".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BCity + " - " + prints.voucher.FirstOrDefault().BPincode, 23f, 510f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BMobile ?? "", 75f, 500f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 487f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BPAN ?? "", 75f, 475f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BState ?? "", 75f, 463f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BGSTCode ?? "", 260f, 463f, 0f);


                // A non-blank CashCustomerName switches the right panel from ship-to details to
                // the cash customer's name, address and mobile. In that case the GSTIN and PAN
                // labels are not drawn on the right.
                if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 308f, 550f, 0f);
                    // The cash customer's first address line uses the same column-box technique as
                    // the left panel, with a box from x 308 to 575.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308f, 530f, 575f, 550f, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 308f, 520f, 0f);
                    // Only the cash customer's city is read from the first line row; the other
                    // cash fields come from the voucher header row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().CashCity ?? "", 308f, 510f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 360f, 500f, 0f);
                }
                else
                {
                    // For a regular sale, the right panel shows ship-to fields with Mobile, GSTIN
                    // and PAN labels at x 308 and values at x 360.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308f, 487f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308f, 475f, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().ShipTo ?? "", 308f, 550f, 0f);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(prints.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308f, 530f, 575f, 550f, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 520f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SCity + " - " + prints.voucher.FirstOrDefault().SPincode, 308f, 510f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SMobile ?? "", 360f, 500f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SGSTIN ?? "", 360f, 487f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SPAN ?? "", 360f, 475f, 0f);
                }

                // The ship-to state and GST code are drawn after either branch. A cash sale
                // therefore still shows the ship-to state on the right.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SState ?? "", 360f, 463f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SGSTCode ?? "", 500f, 463f, 0f);

                // The two panel titles sit between the 575 and 560 rules, centred around x 150 and
                // x 430.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150f, 565f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430f, 565f, 0f);

                #region Table 1
                // The item table's column headings sit between the 458 and 428 rules. Their x
                // positions match the vertical column rules at 55, 370, 420, 470 and 520.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40f, 441f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60f, 441f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315f, 441f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390f, 441f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430f, 441f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490f, 441f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553f, 441f, 0f);
                #endregion
                // i is the baseline of the next item row, starting 10 points below the 428 rule. s
                // is the printed serial number.
                int i = 418, s = 1;
                // Rows are ordered by Serial, but s numbers them 1, 2, 3 … on its own. It keeps
                // counting across pages, so the first row on page two continues from the last row
                // on page one.
                foreach (var p in prints.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, s.ToString(), 40f, i, 0f);
                    // The description joins ItemName and Remark with a space; a null Remark leaves
                    // a trailing space.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.ItemName + " " + p.Remark, 58f, i, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.HSNCode ?? "", 320f, i, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, p.Variant ?? "", 378f, i, 0f);
                    // Quantity is formatted through the Round(2) extension and default ToString.
                    // Rate and taxable value use Math.Round with MidpointRounding.AwayFromZero and
                    // "N2", so a decimal 12.345 prints as 12.35 with group separators, where the
                    // default to-even rounding would give 12.34.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, p.Quantity.Round(2).ToString(), 450f, i, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(p.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515f, i, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(p.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, i, 0f);
                    // Each row takes 15 points. After k rows on a page, i equals 418 minus 15k.
                    i = i - 15;
                    s = s + 1;

                    // The break fires once i drops below 40. 418 − 15·26 = 28 is the first value
                    // under 40, so each page holds 26 rows, the last one at y 43, just above the
                    // bottom frame at y 25.
                    if(i < 40)
                    {
                        // A page that ends mid-table gets its full frame, and the column rules run
                        // all the way down to y 25. The totals area with its 235 rule and shorter
                        // columns is drawn only on the final page.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f, 585f, 818f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f, 20f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 818f, 585f, 25f);

                        // These horizontal rules repeat the header grid, the same positions used
                        // on the final page: 665, 635, 575, 560, 458 and 428.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 665f, 585f, 665f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 635f, 585f, 635f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 575f, 585f, 575f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 560f, 585f, 560f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 458f, 585f, 458f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 428f, 585f, 428f);

                        // The vertical rule at x 304 starts at 635 so it also splits the voucher
                        // and party panels. The other column rules start at the table top, 458.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 458f, 55f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 635f, 304f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 458f, 370f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 420f, 458f, 420f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 470f, 458f, 470f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 520f, 458f, 520f, 25f);
                        // NewPage ends the finished page. Everything drawn afterwards on cb lands
                        // on the new page.
                        doc.NewPage();

                        // Rows on the new page start again at the first row position under the
                        // table heading.
                        i = 418;
                        if (System.IO.File.Exists("Icons/RenretorWatermark.png"))
                        {
                            OblazoPdf.DrawImage(writer, "Icons/RenretorWatermark.png", 150f, 200f, 350f, 300f);
                        }

                        if (System.IO.File.Exists("Icons/RenretorLogo.png"))
                        {
                            OblazoPdf.DrawImage(writer, "Icons/RenretorLogo.png", 20f, 655f, 100f, 150f);
                        }

                        if (File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png"))
                        {
                            OblazoPdf.DrawImage(writer, "QR\\" + voucher.AcknowledgementNumber + ".png", 430f, 665f, 150f, 150f);
                        }


                        // From here the loop repeats the first page's header block exactly, so the
                        // new page shows the same series, copy label, supplier, voucher, party and
                        // table-heading text.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, prints.voucher.FirstOrDefault().VoucherSeries ?? "", 305f, 824f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585f, 824f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23f, 655f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23f, 640f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317f, 640f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Irn ?? "", 50f, 655f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementNumber ?? "", 70f, 640f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementDate ?? "", 370f, 640f, 0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, prints.voucher.FirstOrDefault().BusinessName, 123f, 790f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchAdd1 + ", " + prints.voucher.FirstOrDefault().BranchAdd2, 123f, 775f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchState + " " + prints.voucher.FirstOrDefault().BranchPincode, 123f, 760f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123f, 745f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 123f, 730f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123f, 715f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 123f, 700f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123f, 685f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI License No. : 10000000000001", 123f, 670f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchGSTIN ?? "", 190f, 745f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BusinessPAN ?? "", 190f, 730f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchNum ?? "", 190f, 715f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchOther1 ?? "", 190f, 700f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchEmail ?? "", 190f, 685f, 0f);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23f, 625f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23f, 610f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23f, 595f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 580f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180f, 580f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307f, 625f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307f, 610f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307f, 595f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307f, 580f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 500f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 487f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23f, 475f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 463f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155f, 463f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308f, 463f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440f, 463f, 0f);


                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110f, 625f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107f, 610f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107f, 595f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BranchState, 107f, 580f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BranchGSTCode, 245f, 580f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().TransporterName ?? "", 430f, 625f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber ?? "", 430f, 610f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber ?? "", 430f, 595f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill ?? "", 430f, 580f, 0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BillTo ?? "", 23f, 550f, 0f);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(prints.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23f, 530f, 304f, 550f, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 520f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BCity + " - " + prints.voucher.FirstOrDefault().BPincode, 23f, 510f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BMobile ?? "", 75f, 500f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 487f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BPAN ?? "", 75f, 475f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BState ?? "", 75f, 463f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BGSTCode ?? "", 260f, 463f, 0f);


                        // The cash-customer choice is re-evaluated for the new page and gives the
                        // same result, since the header row does not change inside the loop.
                        if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 308f, 550f, 0f);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308f, 530f, 575f, 550f, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucher.CashAddress2 ?? "", 308f, 520f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().CashCity ?? "", 308f, 510f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 360f, 500f, 0f);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308f, 487f, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308f, 475f, 0f);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().ShipTo ?? "", 308f, 550f, 0f);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(prints.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308f, 530f, 575f, 550f, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 520f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SCity + " - " + prints.voucher.FirstOrDefault().SPincode, 308f, 510f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SMobile ?? "", 360f, 500f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SGSTIN ?? "", 360f, 487f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SPAN ?? "", 360f, 475f, 0f);
                        }

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SState ?? "", 360f, 463f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SGSTCode ?? "", 500f, 463f, 0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150f, 565f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430f, 565f, 0f);

                        #region Table 1
                        // The column headings are redrawn so that rows continuing on this page sit
                        // under a labelled table.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40f, 441f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60f, 441f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315f, 441f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390f, 441f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430f, 441f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490f, 441f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553f, 441f, 0f);
                        #endregion

                    }
                }

                // The totals block needs the space below y 235, so the remaining rows must end
                // above it. With k rows on the page, 12 rows leave i at 238 and keep the totals
                // here, while 13 rows leave i at 223 and move them to a fresh page. If the loop's
                // last row triggered a page break, i is back at 418 and this check does not fire.
                if(i < 235)
                {
                    // The current page is closed the same way as a mid-table break, with the frame
                    // and column rules running to y 25.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f, 585f, 818f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f, 20f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 818f, 585f, 25f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 665f, 585f, 665f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 635f, 585f, 635f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 575f, 585f, 575f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 560f, 585f, 560f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 458f, 585f, 458f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 428f, 585f, 428f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 458f, 55f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 635f, 304f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 458f, 370f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 420f, 458f, 420f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 470f, 458f, 470f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 520f, 458f, 520f, 25f);

                    // The page started here carries only the header and an empty table before the
                    // totals are drawn below it.
                    doc.NewPage();

                    if (System.IO.File.Exists("Icons/RenretorWatermark.png"))
                    {
                        OblazoPdf.DrawImage(writer, "Icons/RenretorWatermark.png", 150f, 200f, 350f, 300f);
                    }

                    if (System.IO.File.Exists("Icons/RenretorLogo.png"))
                    {
                        OblazoPdf.DrawImage(writer, "Icons/RenretorLogo.png", 20f, 655f, 100f, 150f);
                    }

                    if (File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png"))
                    {
                        OblazoPdf.DrawImage(writer, "QR\\" + voucher.AcknowledgementNumber + ".png", 430f, 665f, 150f, 150f);
                    }


                    // This is the third copy of the page header block, identical to the first page
                    // and the in-loop copy.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, prints.voucher.FirstOrDefault().VoucherSeries ?? "", 305f, 824f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585f, 824f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23f, 655f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23f, 640f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317f, 640f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.Irn ?? "", 50f, 655f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementNumber ?? "", 70f, 640f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.AcknowledgementDate ?? "", 370f, 640f, 0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, prints.voucher.FirstOrDefault().BusinessName, 123f, 790f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchAdd1 + ", " + prints.voucher.FirstOrDefault().BranchAdd2, 123f, 775f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchState + " " + prints.voucher.FirstOrDefault().BranchPincode, 123f, 760f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 123f, 745f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN : ", 123f, 730f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 123f, 715f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 123f, 700f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 123f, 685f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI License No. : 10000000000001", 123f, 670f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchGSTIN ?? "", 190f, 745f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BusinessPAN ?? "", 190f, 730f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchNum ?? "", 190f, 715f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchOther1 ?? "", 190f, 700f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, prints.voucher.FirstOrDefault().BranchEmail ?? "", 190f, 685f, 0f);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23f, 625f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23f, 610f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23f, 595f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 580f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180f, 580f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307f, 625f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307f, 610f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307f, 595f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307f, 580f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 500f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 487f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 23f, 475f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 463f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155f, 463f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308f, 463f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440f, 463f, 0f);


                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110f, 625f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107f, 610f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107f, 595f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BranchState, 107f, 580f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BranchGSTCode, 245f, 580f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().TransporterName ?? "", 430f, 625f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber ?? "", 430f, 610f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber ?? "", 430f, 595f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill ?? "", 430f, 580f, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BillTo ?? "", 23f, 550f, 0f);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(prints.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23f, 530f, 304f, 550f, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 520f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BCity + " - " + prints.voucher.FirstOrDefault().BPincode, 23f, 510f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BMobile ?? "", 75f, 500f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 487f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BPAN ?? "", 75f, 475f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BState ?? "", 75f, 463f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().BGSTCode ?? "", 260f, 463f, 0f);


                    // As on the other pages, the right panel shows the cash customer when
                    // CashCustomerName is not blank and the ship-to party otherwise.
                    if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 308f, 550f, 0f);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308f, 530f, 575f, 550f, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucher.CashAddress2 ?? "", 308f, 520f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().CashCity ?? "", 308f, 510f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 360f, 500f, 0f);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 500f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308f, 487f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PAN : ", 308f, 475f, 0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().ShipTo ?? "", 308f, 550f, 0f);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(prints.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308f, 530f, 575f, 550f, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 520f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SCity + " - " + prints.voucher.FirstOrDefault().SPincode, 308f, 510f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SMobile ?? "", 360f, 500f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SGSTIN ?? "", 360f, 487f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SPAN ?? "", 360f, 475f, 0f);
                    }

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SState ?? "", 360f, 463f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().SGSTCode ?? "", 500f, 463f, 0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150f, 565f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430f, 565f, 0f);

                    #region Table 1
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40f, 441f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60f, 441f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "HSN Code", 315f, 441f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 390f, 441f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 430f, 441f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490f, 441f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553f, 441f, 0f);
                    #endregion
                }


                // From here on, drawing always lands on the last page. Its frame is closed here,
                // and the lower part of the grid is shaped for the totals, bank and terms areas
                // instead of running the columns to y 25.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f, 585f, 818f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f, 20f, 25f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 818f, 585f, 25f);

                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 665f, 585f, 665f);//Acknowledgement Box
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 635f, 585f, 635f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 575f, 585f, 575f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 560f, 585f, 560f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 458f, 585f, 458f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 428f, 585f, 428f);//Table
                // The 235 rule closes the item table. Everything below it is the summary area.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 235f, 585f, 235f);
                // The left half is divided at 190, below the dispatch and supply-date lines. The
                // right half is divided at 210, just under the quantity and taxable totals row
                // printed at 220.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 190f, 370f, 190f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 210f, 585f, 210f);//Total
                // The 145 rule closes the tax summary and separates it from the amount-in-words
                // line above the 90 rule.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 145f, 585f, 145f);

                // On the last page, the serial and x 304 rules stop at 235. The x 370 rule runs to
                // 145 to separate the left information block from the tax summary. The Qty, Rate
                // and value column rules stop at 210, so those columns also frame the totals row.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 458f, 55f, 235f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 635f, 304f, 235f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 458f, 370f, 145f);

                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 420f, 458f, 420f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 470f, 458f, 470f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 520f, 458f, 520f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 775f, 458f, 775f, 210f);

                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 90f, 585f, 90f);//Bank Details/Terms and Condition Box

                // The totals row under the table adds Quantity and TaxableAmount over every line
                // row, not just those on the last page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, prints.voucher.Sum(o => o.Quantity).Round(2).ToString(), 450f, 220f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(prints.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 220f, 0f);

                // The summed taxable amount is printed a second time, as the first line of the tax
                // summary.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375f, 200f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(prints.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 200f, 0f);

                // gst starts at zero and becomes a grand total, not a tax-only figure. One of the
                // two branches always assigns it, and it is used only for the round-off.
                decimal gst = 0;
                // When the bill-to GST code differs from the branch's code, the supply is treated
                // as interstate and only IGST is shown. When they are equal, including when both
                // are null, CGST and SGST are shown on two lines.
                if (prints.voucher.FirstOrDefault().BGSTCode != prints.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // The interstate total is the sum of both rebate amounts, IGST, TCS and the
                    // taxable amount over all rows.
                    gst = prints.voucher.Sum(o => o.Rebate2Amount) + prints.voucher.Sum(o => o.Rebate1Amount) + prints.voucher.Sum(o => o.IAmt) + prints.voucher.Sum(o => o.TAmt) + prints.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375f, 190f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(prints.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 190f, 0f);
                }
                else
                {
                    // The intrastate total uses the same terms as the interstate one, with SGST
                    // and CGST in place of IGST.
                    gst = prints.voucher.Sum(o => o.Rebate2Amount) + prints.voucher.Sum(o => o.SAmt) + prints.voucher.Sum(o => o.CAmt) + prints.voucher.Sum(o => o.TAmt) + prints.voucher.Sum(o => o.TaxableAmount) + prints.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375f, 190f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(prints.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 190f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375f, 180f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(prints.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 180f, 0f);
                }

                // TCS is printed in both cases, below the tax lines.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375f, 170f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(prints.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 170f, 0f);

                // The round-off is the whole-number rounding of gst minus its two-decimal
                // rounding. For gst 1234.56 it is 1235 − 1234.56 = 0.44. For 1234.49 it is −0.49,
                // and for 1234.50 it is 0.50, because midpoints round away from zero.
                decimal amt = Math.Round(gst, MidpointRounding.AwayFromZero) - Math.Round(gst, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375f, 160f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(amt, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 160f, 0f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375f, 150f, 0f);
                // The printed total is voucher.Amount from the header row, not a sum computed
                // here. The tax, TCS and round-off lines above it are computed separately and
                // shown alongside it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 150f, 0f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30f, 120f, 0f);
                // The amount in words is produced by ConvertAmount from the same voucher.Amount
                // and prefixed with "Rs. ".
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(voucher.Amount), 30f, 110f, 0f);
                // The left information block uses labels at x 30. Dispatch is at y 225 and supply
                // date at 195, above and below the 210 address line, and the bank lines step down
                // 10 points from 180.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 30f, 225f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Supply :", 30f, 195f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30f, 180f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30f, 170f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30f, 160f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch IFSC : ", 30f, 150f, 0f);


                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().DispatchFrom ?? "", 110f, 225f, 0f);
                // The dispatch address joins Address2, city and pincode by concatenation. Null
                // parts become empty strings, leaving only the separators.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().DispatchFromAddress2 + ", " + prints.voucher.FirstOrDefault().DispatchFromCity + "-" + prints.voucher.FirstOrDefault().DispatchFromPincode, 30f, 210f, 0f);
                // The date of supply is the voucher date again, in the same format as the header.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 140f, 195f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().Bank1Name ?? "", 150f, 170f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150f, 160f, 0f);
                // The bank branch and IFSC share one line joined by " & ".
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, prints.voucher.FirstOrDefault().Bank1Branch + " & " + prints.voucher.FirstOrDefault().Bank1IFSC, 150f, 150f, 0f);

                // Terms are drawn on the left below the 90 rule. The certification line, the
                // business-name signature line and the signatory label are drawn at the right
                // edge.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35f, 80f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580f, 80f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + prints.voucher.FirstOrDefault().BusinessName, 580f, 70f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580f, 35f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25f, 15f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 28f, 65f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28f, 55f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. All disputes subject to Kandhla Jurisdiction only.", 28f, 45f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "4. Interest will be changed @ 18% p.a. if payment is not made at the time of Due Date.", 28f, 35f, 0f);

                // With CloseStream set to false, doc.Close finishes the PDF without closing ms,
                // which is still read on the next lines.
                writer.CloseStream = false;
                // Close writes the rest of the PDF into ms, so the bytes have to be copied out
                // only after this call.
                doc.Close();

                // ToArray copies the stream's full contents, giving the complete PDF that the
                // method returns.
                byte[] bytes = ms.ToArray();
                return bytes;
            }
        }
    }
}
