/*
 * Builds one voucher's GST tax invoice as an A4 PDF and returns its bytes. It reads three things
 * over one SQL connection: the voucher header row, the item rows from GetVoucher and the Auto
 * Round Off setting. It then draws everything at fixed coordinates on the writer's direct content,
 * in this order: frame and grid lines, labels and header values, one row per item, then tax
 * totals, amount in words and terms. Business, party, bank, dispatch and tax-rate values are all
 * read from the first item row. The document must be closed before its bytes are copied out of the
 * memory stream.
 */
using BusinessLogic.Models;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using Dapper;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        #region Print for GST Invoice for Iron
        /// <summary>
        /// CopyName is printed verbatim at the top right. The method throws if no voucher has this
        /// id, if GetVoucher yields no rows, or if the Auto Round Off row is missing, because each
        /// result is dereferenced without a null check.
        /// </summary>
        public static byte[] CreateTaxInvoiceIron(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection string is chosen from the request. The using block keeps the
            // connection open until the bytes are returned, although every query runs before any
            // drawing.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper binds id as the @Id parameter. FirstOrDefault gives null when nothing
                // matches, and the first use of voucher below then throws.
                Voucher voucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // The per-item rows are in vouchers.voucher; at least one row is needed because
                // FirstOrDefault() is dereferenced directly throughout.
                PrintFormat vouchers = GetVoucher(id, db);
                // SelectedValue of this setting row decides, near the end, whether a round-off
                // amount is printed and added to the grand total.
                ControlRoom controlRoom = db.Query<ControlRoom>("Select * from ControlRooms where Feature='Auto Round Off'").FirstOrDefault();
                // With hi-IN, "{0:C}" formats amounts with the rupee sign and Indian digit
                // grouping, so 123456.5 appears as 1,23,456.50 after the sign.
                var culture = new CultureInfo("hi-IN");
                // Margins are zero and nothing goes through the document flow; every element is
                // placed by absolute coordinates, with the origin at the bottom-left and y growing
                // upward on a 595 by 842 point page.
                Document doc = new Document(PageSize.A4, 0f, 0f, 0f, 0f);
                var workStream = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(doc, workStream);
                // The document must be open before anything is drawn on the direct content.
                doc.Open();
                // Everything drawn through cb lands on whichever page is current, so after NewPage
                // further drawing goes to the new page.
                PdfContentByte cb = writer.DirectContent;
                //Draw Qr Code and Image
                if (System.IO.File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png") == true)
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + voucher.AcknowledgementNumber + ".png", 435, 561, 150, 150);
                }
                // The logo at the top left is drawn unconditionally from a fixed relative path.
                OblazoPdf.DrawImage(writer, "QR/Capture.png", 30, 730, 110, 90);

                // DrawLine takes colour, width, then x1, y1, x2, y2; these four lines form the
                // outer frame from x 30 to 580 and y 40 to 820.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 820, 580, 820);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 40, 580, 40);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 40, 30, 820);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 580, 40, 580, 820);

                // Rules at y 715 and 702 enclose the strip where the IRN is printed at y 705; the
                // vertical at x 140 closes the 110-point-wide logo area.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 715, 580, 715);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 702, 580, 702);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 140, 820, 140, 715);

                // Verticals at x 210 and 440 split the band from y 702 to 570 into invoice
                // details, acknowledgement and transport details, and the QR area drawn at x 435.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 440, 702, 440, 570);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 210, 702, 210, 570);

                // The x 303 divider separates billed-to from shipped-to. The horizontal pairs
                // 570/555, 430/415 and 275/260 frame the party headings, the item table heading
                // and the table total row.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 303, 570, 303, 260);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 570, 580, 570);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 555, 580, 555);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 430, 580, 430);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 415, 580, 415);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 275, 580, 275);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 260, 580, 260);

                // These are the item table dividers; those at x 360 and 480 continue down to y 155
                // and bound the label and value columns of the tax summary.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 60, 430, 60, 260);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 235, 430, 235, 260);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 360, 430, 360, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 430, 420, 260);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 480, 430, 480, 155);

                // These rules at y 155 and 115 enclose the amount-in-words band.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 155, 580, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 115, 580, 115);

                // These rules 15 points apart separate the summary rows, from Freight at y 250
                // down to the total after tax near y 158.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 360, 245, 580, 245);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 360, 230, 580, 230);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 360, 215, 580, 215);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 360, 200, 580, 200);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 360, 185, 580, 185);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 360, 170, 580, 170);

                // This vertical splits the bottom band into the terms on the left and the
                // signatory block on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 345, 115, 345, 40);
                // Address parts are joined with single spaces; a null part concatenates as empty
                // text, leaving only its spaces.
                string tobillingAdd = vouchers.voucher.FirstOrDefault().BAddress1 + " " + vouchers.voucher.FirstOrDefault().BAddress2 + " " + vouchers.voucher.FirstOrDefault().BCity;
                string toshippingAdd = vouchers.voucher.FirstOrDefault().SAddress1 + " " + vouchers.voucher.FirstOrDefault().SAddress2 + " " + vouchers.voucher.FirstOrDefault().SCity;

                // Business name, branch address, PAN line and phone line are centred on x 360,
                // stacked down from y 770.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 20, 1, vouchers.voucher.FirstOrDefault().BusinessName, 360, 770, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, vouchers.voucher.FirstOrDefault().Bank3Name != null ? vouchers.voucher.FirstOrDefault().Bank3Name : "", 360, 718, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, vouchers.voucher.FirstOrDefault().VoucherSeries ?? "", 360, 807, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 3, "GSTIN: " + vouchers.voucher.FirstOrDefault().BranchGSTIN, 143, 810, 0);
                // CopyName is written at the top-right corner of the frame.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, CopyName, 575, 810, 0);

                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Details of Receiver | Billed To", 80, 560, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Details of Consignee | Shipped To", 350, 560, 0);

                // The IRN comes from the Vouchers row, not from the item rows.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 1, "IRN " + voucher.Irn, 305, 705, 0);
                // These are labels of the invoice-detail column; their values are drawn later at x
                // 113.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Reverse Charge", 32, 685, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice No.", 32, 665, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Invoice Date", 32, 645, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State", 32, 625, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State Code", 32, 605, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "E-WayBill ", 32, 585, 0);

                // Labels of the acknowledgement and transport column; their values are drawn later
                // at x 290.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Ack No ", 215, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Ack Dt ", 215, 670, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Vehicle No. ", 215, 650, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Transporter ", 215, 630, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Freight ", 215, 600, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GR No. & Date ", 215, 580, 0);

                // Field labels of both party blocks; their values are drawn later starting at x 80
                // and x 353.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Name", 35, 540, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Address", 35, 510, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Mobile", 35, 465, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State", 190, 465, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN", 35, 450, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "PAN", 35, 435, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State Code", 190, 435, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Name", 308, 540, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Address", 308, 510, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Mobile", 308, 465, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State", 460, 465, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "GSTIN", 308, 450, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "PAN", 308, 435, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "State Code", 460, 435, 0);

                // Bank labels; their values come from the Bank1 fields and are drawn at x 130.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Bank Details ", 40, 250, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Bank Name", 35, 238, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Branch Name", 35, 226, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Bank Branch IFSC", 35, 214, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Bank Account No.", 35, 202, 0);

                // This full-width rule sits just under the account number row at y 202.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 200, 580, 200);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "(U/S 31 R/W Rule 46 Of Tax Invoice Rules 2017 of GST ACT)", 360, 794, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, vouchers.voucher.FirstOrDefault().BranchAdd1 + " " + vouchers.voucher.FirstOrDefault().BranchAdd2 + "," + vouchers.voucher.FirstOrDefault().BranchCity + "," + vouchers.voucher.FirstOrDefault().BranchPincode, 360, 753, 0);
                // The CIN part is appended only when IEC is non-null, and the MSME part only when
                // LUTNumber is non-null.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "PAN : " + vouchers.voucher.FirstOrDefault().BusinessPAN + (vouchers.voucher.FirstOrDefault().IEC != null ? " , CIN: " + vouchers.voucher.FirstOrDefault().BusinessCIN : "") + (vouchers.voucher.FirstOrDefault().LUTNumber != null ? " , MSME: " + vouchers.voucher.FirstOrDefault().LUTNumber : ""), 360, 741, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "Ph.: " + vouchers.voucher.FirstOrDefault().BranchNum + " e-mail: " + vouchers.voucher.FirstOrDefault().BranchEmail, 360, 729, 0);

                // These are header values from the Vouchers row, each placed beside its label.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 12, 3, voucher.EwayBill ?? "", 113, 582, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 12, 0, voucher.TransportVehicleNumber ?? "", 290, 647, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 12, 0, vouchers.voucher.FirstOrDefault().BGSTIN ?? "", 80, 448, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 12, 0, vouchers.voucher.FirstOrDefault().SGSTIN ?? "", 353, 448, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 12, 0, voucher.FormatedNumber ?? "", 113, 665, 0);
                // Reverse charge is always printed as "No".
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "No", 113, 685, 0);
                // ToDate's result is formatted with the dd-MMM-yyyy pattern under the current
                // thread culture.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 113, 645, 0);//date
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, vouchers.voucher.FirstOrDefault().BranchState, 113, 625, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, vouchers.voucher.FirstOrDefault().BranchGSTCode, 113, 605, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 3, voucher.AcknowledgementNumber ?? "", 290, 690, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 3, voucher.AcknowledgementDate ?? "", 290, 670, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(vouchers.voucher.FirstOrDefault().TransporterName ?? "", FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 290, 615, 435, 645, 15, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, voucher.TransportFreightType ?? "", 290, 600, 0);
                // The GR line pairs the transport document number with the voucher date.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, voucher.TransportDocNumber + " & " + voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 290, 580, 0);

                // The billed-to name wraps in the box from y 525 to 555, and the address in the
                // box below it from 480 to 525, both between x 80 and 302.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(vouchers.voucher.FirstOrDefault().BillTo, FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 80, 525, 302, 555, 15, Element.ALIGN_TOP);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(tobillingAdd, FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 80, 480, 302, 525, 15, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, vouchers.voucher.FirstOrDefault().BMobile ?? "", 80, 465, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, vouchers.voucher.FirstOrDefault().BState, 220, 465, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, vouchers.voucher.FirstOrDefault().BPAN ?? "", 80, 435, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, vouchers.voucher.FirstOrDefault().BGSTCode, 250, 435, 0);

                // The shipped-to block mirrors the billed-to block between x 353 and 575.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(vouchers.voucher.FirstOrDefault().ShipTo, FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 353, 525, 575, 555, 15, Element.ALIGN_TOP);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(toshippingAdd, FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 353, 480, 575, 525, 15, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, vouchers.voucher.FirstOrDefault().SMobile ?? "", 353, 465, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, vouchers.voucher.FirstOrDefault().SState, 490, 465, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, vouchers.voucher.FirstOrDefault().SPAN ?? "", 353, 435, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, vouchers.voucher.FirstOrDefault().SGSTCode, 520, 435, 0);

                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 3, vouchers.voucher.FirstOrDefault().Bank1Name ?? "", 130, 238, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 3, vouchers.voucher.FirstOrDefault().Bank1Branch ?? "", 130, 226, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 3, vouchers.voucher.FirstOrDefault().Bank1IFSC ?? "", 130, 214, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 3, vouchers.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 130, 202, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Dispatch From :", 35, 190, 0);
                // A null or empty DispatchFrom prints "Not Applicable"; the city, state, pincode
                // and GSTIN lines below are drawn in both cases.
                if (string.IsNullOrEmpty(vouchers.voucher.FirstOrDefault().DispatchFrom))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Not Applicable", 115, 190, 0);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, vouchers.voucher.FirstOrDefault().DispatchFrom ?? "", 115, 190, 0);
                }
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, vouchers.voucher.FirstOrDefault().DispatchFromCity + ", " + vouchers.voucher.FirstOrDefault().DispatchFromState + " - " + vouchers.voucher.FirstOrDefault().DispatchFromPincode, 35, 175, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "GSTIN : " + vouchers.voucher.FirstOrDefault().DispatchFromGSTIN + "            State Code : " + vouchers.voucher.FirstOrDefault().DispatchFromStateCode, 35, 160, 0);

                // The narration wraps inside the box from x 35 to 355 and y 159 to 184, with a
                // leading of 12.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.Narration ?? "", FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 35, 159, 355, 184, 12, Element.ALIGN_TOP);

                // The table headings sit between the rules at y 430 and 415.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "S.No.", 34, 420, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Description", 130, 420, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "HSN Code", 248, 420, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Quantity", 315, 420, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "UOM", 375, 420, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Rate", 438, 420, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Amount", 520, 420, 0);
                // This footer text is drawn at y 30, below the frame.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Oblazo Software", 35, 30, 0);
                // Item rows start at y 400 and move down 15 points per short name or 30 per
                // wrapped name. A row that would reach the totals line at y 275 starts a new page
                // at y 400, and the totals follow on that last page.
                int line = 400;
                // Rows are numbered from 1 in the order GetVoucher returned them.
                int sn = 1;
                foreach (var item in vouchers.voucher)
                {
                    if (line - ((item.ItemName ?? "").Length > 25 ? 30 : 15) < 275)
                    {
                        // After NewPage, cb draws on the new page, so the rows and the totals that
                        // follow land there.
                        doc.NewPage();
                        line = 400;
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, sn.ToString(), 37, line, 0);//SN
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.HSNCode ?? "", 250, line, 0);//HSN
                    // Quantity is rounded to three decimals and printed with exactly three, so 2.5
                    // shows as 2.500; rate and amount use the hi-IN currency format.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Quantity, 3).ToString("0.000"), 355, line, 0);//Qty
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.Variant ?? "", 370, line, 0);//UOM Variant
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(culture, "{0:C}", item.Rate), 476, line, 0);//Rate
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(culture, "{0:C}", item.TaxableAmount), 575, line, 0);//Amount
                    if ((item.ItemName ?? "").Length > 25)
                    {
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item.ItemName ?? "", FontFactory.GetFont("Helvetica-Bold", 9, Font.NORMAL))), 65, line + 15, 210, line - 30, 10, Element.ALIGN_TOP);//Item Name
                        line = line - 30;
                    }
                    else
                    {
                        // A name of 25 characters or fewer fits on one line and uses 15 points.
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, item.ItemName ?? "", 65, line, 0);//Item Name
                        line = line - 15;
                    }
                    sn = sn + 1;
                }
                //draw footer
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, "Certified that the particulars given above are true and correct.", 578, 105, 0);
                // Holds taxable amount plus both rebate sums and is printed as Taxable Amt; it is
                // later reassigned to the grand total.
                dynamic totalAmount = vouchers.voucher.Sum(o => o.TaxableAmount) + vouchers.voucher.Sum(o => o.Rebate1Amount) + vouchers.voucher.Sum(o => o.Rebate2Amount);//For Total
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(culture, "{0:C}", totalAmount), 575, 235, 0);//Total Taxable Amount
                // The TAmt sum is printed on the TCS row at y 190.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(culture, "{0:C}", vouchers.voucher.Sum(o => o.TAmt)), 575, 190, 0);
                // Equal branch and billing state codes take the CGST plus SGST branch; otherwise
                // only the IGST row at y 220 is filled and the y 205 row stays empty.
                if (vouchers.voucher.FirstOrDefault().BranchGSTCode == vouchers.voucher.FirstOrDefault().BGSTCode)
                {
                    // Rebate2Amount is the figure shown on the Freight row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(culture, "{0:C}", vouchers.voucher.Sum(o => o.Rebate2Amount)), 575, 250, 0);//Total Freight Amount
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(culture, "{0:C}", vouchers.voucher.Sum(o => o.CAmt)), 575, 220, 0);//Total CGST Amount
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(culture, "{0:C}", vouchers.voucher.Sum(o => o.SAmt)), 575, 205, 0);//Total SGST Amount
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(culture, "{0:C}", vouchers.voucher.Sum(o => o.Rebate2Amount)), 575, 250, 0);//Total Freight Amount
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, String.Format(culture, "{0:C}", vouchers.voucher.Sum(o => o.IAmt)), 575, 220, 0);//Total IGST Amount
                }
                // This bold figure on the table total row is the taxable sum alone, without either
                // rebate.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, String.Format(culture, "{0:C}", vouchers.voucher.Sum(o => o.TaxableAmount)), 575, 265, 0);


                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Taxable Amt", 362, 235, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "TCS", 362, 190, 0);
                if (vouchers.voucher.FirstOrDefault().BranchGSTCode == vouchers.voucher.FirstOrDefault().BGSTCode)
                {
                    // The intra-state grand total is freight, SGST, CGST, TCS, taxable amount and
                    // Rebate1Amount.
                    totalAmount = vouchers.voucher.Sum(o => o.Rebate2Amount) + vouchers.voucher.Sum(o => o.SAmt) + vouchers.voucher.Sum(o => o.CAmt) + vouchers.voucher.Sum(o => o.TAmt) + vouchers.voucher.Sum(o => o.TaxableAmount) + vouchers.voucher.Sum(o => o.Rebate1Amount);//For Total

                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Freight", 362, 250, 0);
                    // The rate label shows the first row's percentage, whatever rates the other
                    // rows carry.
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "CGST @ " + vouchers.voucher.FirstOrDefault().CPer.Round().ToString() + " %", 362, 220, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "SGST @ " + vouchers.voucher.FirstOrDefault().SPer.Round().ToString() + " %", 362, 205, 0);
                }
                else
                {
                    // The inter-state grand total uses IGST in place of CGST and SGST, with the
                    // same other parts.
                    totalAmount = vouchers.voucher.Sum(o => o.Rebate2Amount) + vouchers.voucher.Sum(o => o.Rebate1Amount) + vouchers.voucher.Sum(o => o.IAmt) + vouchers.voucher.Sum(o => o.TAmt) + vouchers.voucher.Sum(o => o.TaxableAmount);//For Total
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Freight", 362, 250, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "IGST @ " + vouchers.voucher.FirstOrDefault().IPer.Round().ToString() + " %", 362, 220, 0);
                }
                // The whole-rupee total minus the total at two decimals: 1234.56 gives 1235 -
                // 1234.56 = 0.44, so 1235.00 is printed. Math.Round sends midpoints to even, so
                // 1234.50 gives -0.50 and 1234.00.
                dynamic decimalValue = Math.Round(totalAmount) - Math.Round(totalAmount, 2); ;
                // Only the exact text "Yes" enables round-off; any other value prints the
                // unrounded total with no Round Off row.
                if (controlRoom.SelectedValue == "Yes")
                {
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Round Off", 362, 175, 0);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, String.Format(culture, "{0:C}", decimalValue), 575, 175, 0);

                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 12, 2, String.Format(culture, "{0:C}", totalAmount + decimalValue), 575, 158, 0);//Total Amount After Tax
                    // The rounded total is spelled out by ConvertAmount and shown after "Rs.".
                    string rupeese = ConvertAmount(totalAmount + decimalValue);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Rs. " + rupeese, 40, 130, 0);//Amount in Words
                }
                else
                {
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 12, 2, String.Format(culture, "{0:C}", totalAmount), 575, 158, 0);//Total Amount After Tax
                    // The dynamic total is turned into a decimal through its string form before
                    // ConvertAmount receives it.
                    string rupeese = ConvertAmount(decimal.Parse(totalAmount.ToString()));
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Rs. " + rupeese, 40, 130, 0);//Amount in Words
                }
                // Labels are drawn after their values; the order does not matter because every
                // position is absolute.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Total Amount After Tax", 362, 160, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 2, "Authorised Signatory", 575, 45, 0);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10, 0, "Terms and Condition", 32, 100, 0);
                // The total quantity sits on the table total row, right of the per-row quantities
                // at x 355, rounded to three decimals.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 12, 2, Math.Round(vouchers.voucher.Sum(o => o.Quantity), 3).ToString("0.000"), 355, 263, 0);//Quantity
                // The four terms are fixed text, 15 points apart, from y 90 down to 45.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 7, 0, "1. Goods once sold can not be taken back or exchange.", 32, 90, 0);//1st Terms and Condition
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 7, 0, "2. No Guarantee No Claim.", 32, 75, 0);//2nd Terms and Condition
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 7, 0, "3. All disputes subject to Muzaffarnagar Jurisdiction only.", 32, 60, 0);//3rd Terms and Condition
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 7, 0, "4. Interest will be charged @ 18% per annum if payment is not made at the time of Due Date.", 32, 45, 0);//4th Terms and Condition
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 7, 0, "Amount in Words ", 40, 145, 0);
                // "For" plus the business name sits above the Authorised Signatory line at y 45.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 11, 2, "For " + vouchers.voucher.FirstOrDefault().BusinessName, 575, 80, 0);

                // With CloseStream false, doc.Close finishes the PDF but leaves workStream open.
                // Close must run before ToArray, or the copied bytes lack the end of the document.
                writer.CloseStream = false;
                doc.Close();
                byte[] bytes = workStream.ToArray();
                return bytes;
            }
        }
        #endregion

    }
}
