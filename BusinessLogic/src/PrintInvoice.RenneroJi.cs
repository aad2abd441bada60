/*
 * Builds a one-page A4 invoice PDF for a single voucher and returns the file as a byte array. It
 * opens a database connection chosen from the request and reads the voucher header row by id. It
 * then reads the itemised data through GetVoucher on the same connection. Everything is drawn at
 * fixed coordinates onto the writer's direct content with the OblazoPdf helpers: a ruled grid, the
 * seller block, e-invoice fields, billing and shipping panels, one line per item, the tax summary,
 * bank details and terms. The document is opened before any drawing and closed before the memory
 * stream is read, so the bytes returned hold the finished file.
 */
using System;
using System.IO;
using System.Linq;
using BusinessLogic.Models;
using System.Data.SqlClient;
using System.Data;
using Dapper;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Net.Http;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// id selects the voucher in both lookups. Header values are read from FormatedNumber and
        /// from the first row of voucher.voucher, and item lines are read from every row of
        /// voucher.voucher.
        /// </summary>
        public static byte[] RenneroJi(string id, HttpRequestMessage Request, string CopyName)
        {
            // The using block disposes the connection when the method returns. All queries and the
            // PDF bytes are produced inside it.
            using (IDbConnection Db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper binds the anonymous object's id to @id. FirstOrDefault keeps only the
                // first row. This row supplies the IRN, acknowledgement, e-way bill, vehicle,
                // cash-customer fields, voucher date and the printed total Amount.
                var FormatedNumber = Db.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();

                #region RenneroJi

                // Seller, buyer, consignee, bank and dispatch fields are taken from the first
                // element of voucher.voucher. The item table and every sum below run over all of
                // its elements.
                var voucher = GetVoucher(id, Db);

                var Indian = new CultureInfo("hi-IN");


                // A4 is 595 by 842 points. Coordinates below are absolute from the bottom-left
                // corner, so "842 - n" places an item n points down from the top edge. The
                // 15-point margins do not limit direct-content drawing.
                Document document = new Document(PageSize.A4, 15, 15, 15, 15);
                MemoryStream ms = new MemoryStream();
                // The writer is bound to the document and to ms before Open. That order lets the
                // opened document write its output into the memory stream.
                PdfWriter writer = PdfWriter.GetInstance(document, ms);


                document.Open();
                // Every later element is drawn on this absolute-position layer rather than added
                // to the document flow. Each position is therefore fixed and nothing reflows or
                // breaks onto a new page.
                PdfContentByte cb = writer.DirectContent;

                #region H-Header ======================================================================================================================

                #region DrawImage

                // Each image is drawn only when its file exists, so a missing file leaves the
                // space blank instead of failing. The relative paths resolve against the process
                // working directory.
                if (File.Exists("Icons/shriganesh.png")) OblazoPdf.DrawImage(writer, "Icons/shriganesh.png", 250, 782 + 18, 130, 16);

                // The QR image is looked up by the acknowledgement number from the header row and
                // placed at the top right, at x 430, y 665.
                if (File.Exists($@"QR\{FormatedNumber.AcknowledgementNumber}.png")) OblazoPdf.DrawImage(writer, $@"QR\{FormatedNumber.AcknowledgementNumber}.png", 430, 782 - 117, 150, 150);
                #endregion
                #region BackBorder
                // Together these four lines form the page frame, running from x 20 to 585 and from
                // y 818 down to 25.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 842 - 024, 585 - 000, 842 - 024); // Back Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 842 - 024, 020, 842 - 817); // Back Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 842 - 817, 585 - 000, 842 - 817); // Back Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585 - 000, 842 - 024, 585 - 000, 842 - 817); // Back Border
                #endregion

                // These full-width rules sit at y 665, 635, 575, 560, 470, 440 and 235. They
                // divide the page into the seller block, the IRN row, the invoice details, the
                // panel headings, the party panels, the item header row and the item area.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 842 - 177, 585 - 000, 842 - 177); // Main RECTANGLE 1
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 842 - 207, 585 - 000, 842 - 207); // Main RECTANGLE 2
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 842 - 267, 585 - 000, 842 - 267); // Main RECTANGLE 3
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 842 - 282, 585 - 000, 842 - 282); // Main RECTANGLE 4
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 842 - 372, 585 - 000, 842 - 372); // Main RECTANGLE 5
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 842 - 402, 585 - 000, 842 - 402); // Main RECTANGLE 6
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 842 - 607, 585 - 000, 842 - 607); // Main RECTANGLE 7

                // Below the item area, the rule at y 190 spans the part left of x 370 and the rule
                // at y 210 spans the part right of it. The rule at y 145 spans the full width and
                // closes the summary block.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 190, 370, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 210, 585 - 000, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 145, 585 - 000, 145);

                // The column lines at x 55, 247, 304, 370, 420, 470 and 520 bound S.No,
                // Description, HSN, UOM, Qty, Weight, Rate and Taxable Value. The line at x 304
                // starts at y 635, so it also splits the header into left and right halves. The
                // line at x 370 runs down to 145 and edges the tax summary.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 055, 470, 055, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 470, 247, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 470, 370, 145);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 470, 420, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 470, 470, 210);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 470, 520, 210);

                // The rule at y 90 sits just below the "Terms and Condition" heading, which is
                // drawn at y 80.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 020, 090, 585 - 000, 090);
                #endregion



                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, voucher.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 842 - 18, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0); ////legal info
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0); ////legal info
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0); ////legal info
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, FormatedNumber.Irn ?? "", 50, 655, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, FormatedNumber.AcknowledgementNumber ?? "", 70, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, FormatedNumber.AcknowledgementDate ?? "", 370, 640, 0);

                // The seller lines are spaced 14 points apart, from y 781 down to 669, just above
                // the rule at 665. Values at x 90 line up beside the labels at x 23.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 17, 3, voucher.voucher.FirstOrDefault().BusinessName, 023, 842 - 61, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchAdd1 ?? "", 023, 842 - 75, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchAdd2 ?? "", 023, 842 - 089, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchState + " " + voucher.voucher.FirstOrDefault().BranchPincode, 023, 842 - 103, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 023, 842 - 117, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 023, 842 - 131, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 023, 842 - 145, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 023, 842 - 159, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 023, 842 - 173, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchGSTIN ?? "", 090, 842 - 117, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchNum ?? "", 090, 842 - 131, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchOther1 ?? "", 090, 842 - 145, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().BranchEmail ?? "", 090, 842 - 159, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucher.voucher.FirstOrDefault().LicenceNumber ?? "", 090, 842 - 173, 0);

                // These labels fill the band between the rules at 635 and 575, at y 625, 610, 595
                // and 580.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 842 - 217, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 842 - 232, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 842 - 247, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 023, 842 - 262, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 842 - 262, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 842 - 232, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 842 - 217, 0);

                // Contact labels for the billed-to panel start at x 23 and those for the
                // shipped-to panel start at x 308. Both sets sit at y 500, 487 and 475, so their
                // values share rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 023, 842 - 342, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 023, 842 - 355, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 023, 842 - 367, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 842 - 367, 0);


                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 842 - 342, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 842 - 355, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 842 - 367, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 842 - 367, 0);

                // The reverse-charge value is always the fixed text "No". It is not read from the
                // voucher.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 842 - 217, 0); //Real Parameter
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, FormatedNumber.FormatedNumber ?? "", 107, 842 - 232, 0); //Real Parameter
                // Utility.ToDate converts the stored VoucherDate. The "dd-MMM-yyyy" pattern takes
                // its month abbreviation from the current culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(FormatedNumber.VoucherDate).ToString("dd-MMM-yyyy"), 107, 842 - 247, 0); //Real Parameter Date
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BranchState ?? "", 107, 842 - 262, 0);//Real parameter states name
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BranchGSTCode ?? "", 245, 842 - 262, 0);//Real parameter state code

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, FormatedNumber.TransportVehicleNumber ?? "", 430, 842 - 232, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, FormatedNumber.EwayBill ?? "", 430, 842 - 217, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BillTo ?? "", 023, 842 - 292, 0); //Real Parameter

                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().BAddress1 ?? "" + ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 023, 842 - 312, 304, 842 - 292, 10, Element.ALIGN_TOP);  //Address where data
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BAddress2 ?? "", 023, 842 - 322, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BCity + " - " + voucher.voucher.FirstOrDefault().BPincode, 023, 842 - 332, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BMobile ?? "", 075, 842 - 342, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BGSTIN ?? "", 075, 842 - 355, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BState ?? "", 075, 842 - 367, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().BGSTCode ?? "", 260, 842 - 367, 0);

                // A non-empty CashCustomerName switches the right-hand panel to the cash
                // customer's details. Otherwise the panel shows the ship-to party. The left-hand
                // billed-to panel is drawn the same way in both cases.
                if (!string.IsNullOrEmpty(FormatedNumber.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, FormatedNumber.CashCustomerName ?? "", 308, 842 - 292, 0); //Real Parameter
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(FormatedNumber.CashAddress1 ?? "" + ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 842 - 312, 575, 842 - 292, 10, Element.ALIGN_TOP);  //Address where data
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, FormatedNumber.CashAddress2 ?? "", 308, 842 - 322, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().CashCity + " - " + voucher.voucher.FirstOrDefault().CashPincode, 308, 842 - 332, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, FormatedNumber.CashMobile ?? "", 360, 842 - 342, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().CashCustGSTIN ?? "", 360, 842 - 355, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().CashPartyState ?? "", 360, 842 - 367, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 500, 842 - 367, 0);

                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().ShipTo ?? "", 308, 842 - 292, 0); //Real Parameter
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().SAddress1 ?? "" + ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 842 - 312, 575, 842 - 292, 10, Element.ALIGN_TOP);  //Address where data
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SAddress2 ?? "", 308, 842 - 322, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SCity + " - " + voucher.voucher.FirstOrDefault().SPincode, 308, 842 - 332, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SMobile ?? "", 360, 842 - 342, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SGSTIN ?? "", 360, 842 - 355, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SState ?? "", 360, 842 - 367, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().SGSTCode ?? "", 500, 842 - 367, 0);
                }

                // These headings sit at y 565, inside the band between the rules at 575 and 560.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 842 - 277, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 842 - 277, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 040, 842 - 389, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 842 - 389, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 842 - 389, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 842 - 389, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 842 - 389, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 842 - 389, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 842 - 389, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Taxable Value", 553, 842 - 389, 0);
                // Item rows start at y 430, below the header row at 453, and each row is 20 points
                // lower than the last. For example, the fourth item lands at 430 - 60 = 370. num
                // is the printed serial. Because rows are ordered by Serial, S.No follows that
                // order.
                int line = 430;
                int num = 1;
                int MetaIsService = 0;
                foreach (var item in voucher.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, num.ToString(), 040, line, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.ItemName, 058, line, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, item.HSNCode ?? "", 276, line, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.Variant ?? "", 320, line, 0);
                    // When a line's MetaIsService is 1, its Qty, Weight and Rate cells stay blank,
                    // but its taxable value is still printed.
                    if (item.MetaIsService!=1)
                    {
                        MetaIsService = 1;
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.Quantity.Round(0).ToString(), 390, line, 0);
                        // Values are rounded to 2 places away from zero before "N2" formatting.
                        // For example, 1234.565 becomes 1234.57 and prints with the current
                        // culture's group separator.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Math.Round(item.Weight, 2, MidpointRounding.AwayFromZero).ToString("N2"), 452-2, line, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 517-2, line, 0);
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, line, 0);
                    line -= 20;
                    num++;
                }
                // The quantity and weight totals are drawn only when the flag has become 1. That
                // means at least one line has MetaIsService other than 1.
                if (MetaIsService==1)
                {
                    // The footer y works out to 842 - 604 + 172 - 120 - 31 - 39 = 220, which is
                    // just below the column lines that end at 235. The quantity and weight sums
                    // cover every row, including rows whose MetaIsService is 1.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.voucher.Sum(o => o.Quantity).Round(0).ToString(), 390, 842 - 604 + 172 - 120 - 31 - 39, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Math.Round(voucher.voucher.Sum(o => o.Weight), 2, MidpointRounding.AwayFromZero).ToString("N2"), 450, 842 - 604 + 172 - 120 - 31 - 39, 0);
                }

                // The total taxable value is printed twice: on the totals row at y 220 and as the
                // first summary line at y 200.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 842 - 604 + 172 - 120 - 31 - 39, 0); //Real parameter TOtal Taxable Amount

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 842 - 604 + 172 - 120 - 31 - 59, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 842 - 604 + 172 - 120 - 31 - 59, 0);//Real parameter TOtal Taxable Amount
                decimal TotalAmountTax = 0;
                // A buyer state code that differs from the branch state code selects a single IGST
                // line. Matching codes select separate CGST and SGST lines. The choice also
                // decides which tax columns go into TotalAmountTax.
                if (voucher.voucher.FirstOrDefault().BGSTCode != voucher.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // TotalAmountTax adds the taxable value, IGST, TCS and both rebate amounts. It
                    // only feeds the round-off line and is not printed as the total.
                    TotalAmountTax = voucher.voucher.Sum(o => o.Rebate2Amount) + voucher.voucher.Sum(o => o.Rebate1Amount) + voucher.voucher.Sum(o => o.IAmt) + voucher.voucher.Sum(o => o.TAmt) + voucher.voucher.Sum(o => o.TaxableAmount);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 842 - 604 + 172 - 120 - 31 - 69, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 842 - 604 + 172 - 120 - 31 - 69, 0);//Real parameter Tax
                }
                else
                {
                    // For a same-state sale, CGST and SGST take the place of IGST in the sum. The
                    // extra SGST line pushes nothing down, because TCS keeps its fixed row at y
                    // 170.
                    TotalAmountTax = voucher.voucher.Sum(o => o.Rebate2Amount) + voucher.voucher.Sum(o => o.SAmt) + voucher.voucher.Sum(o => o.CAmt) + voucher.voucher.Sum(o => o.TAmt) + voucher.voucher.Sum(o => o.TaxableAmount) + voucher.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 842 - 604 + 172 - 120 - 31 - 69, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 842 - 604 + 172 - 120 - 31 - 69, 0);//Real parameter Tax
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 842 - 604 + 172 - 120 - 31 - 79, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 842 - 604 + 172 - 120 - 31 - 79, 0);//Real parameter Tax

                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 842 - 604 + 172 - 120 - 31 - 89, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 842 - 604 + 172 - 120 - 31 - 89, 0);//Real parameter Tax


                // RoundOff is the whole-rupee total minus the two-place total. For example,
                // 1234.56 gives 1235 - 1234.56 = 0.44, and 1234.49 gives 1234 - 1234.49 = -0.49.
                decimal TotalAmount = Math.Round(TotalAmountTax, MidpointRounding.AwayFromZero);
                decimal TotalAmount2 = Math.Round(TotalAmountTax, 2, MidpointRounding.AwayFromZero);
                decimal RoundOff = TotalAmount - TotalAmount2;

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 842 - 604 + 172 - 120 - 31 - 99, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(RoundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 842 - 604 + 172 - 120 - 31 - 99, 0);//Real parameter Round Off

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 842 - 604 + 172 - 120 - 31 - 109, 0);
                // The printed total and the amount in words both come from the header row's
                // Amount, so they always agree with each other. Neither is taken from
                // TotalAmountTax.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(FormatedNumber.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 842 - 604 + 172 - 120 - 31 - 109, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 030, 842 - 604 + 172 - 120 - 31 - 139, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(FormatedNumber.Amount), 030, 842 - 604 + 172 - 120 - 31 - 149, 0);

                // This left-hand block under the item area uses y 225 for Dispatch From, 210 for
                // its address line and 195 for the date of supply. The bank rows sit at 180, 170,
                // 160 and 150, matching the summary rows on the right.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 030, 842 - 604 + 172 - 120 - 31 - 34, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Supply :", 030, 842 - 604 + 172 - 120 - 31 - 64, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 030, 842 - 604 + 172 - 120 - 31 - 79, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 030, 842 - 604 + 172 - 120 - 31 - 89, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 030, 842 - 604 + 172 - 120 - 31 - 99, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch IFSC : ", 030, 842 - 604 + 172 - 120 - 31 - 109, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().DispatchFrom ?? "", 030 + 80, 842 - 604 + 172 - 120 - 31 - 34, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().DispatchFromAddress2 + ", " + voucher.voucher.FirstOrDefault().DispatchFromCity + "-" + voucher.voucher.FirstOrDefault().DispatchFromPincode, 030, 842 - 604 + 172 - 120 - 31 - 49, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(FormatedNumber.VoucherDate).ToString("dd-MMM-yyyy"), 030 + 110, 842 - 604 + 172 - 120 - 31 - 64, 0); //Real parameter user date
                // The bank values start at x 150 so they clear the longest label, "Bank Account
                // Number :".
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().Bank1Name ?? "", 030 + 120, 842 - 604 + 172 - 120 - 31 - 89, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 030 + 120, 842 - 604 + 172 - 120 - 31 - 99, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.voucher.FirstOrDefault().Bank1IFSC ?? "", 030 + 120, 842 - 604 + 172 - 120 - 31 - 109, 0);


                // The terms heading and the certification line share y 80, below the rule at 90.
                // The seller name follows at 70 and the signatory line at 35.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 035, 842 - 604 + 172 - 120 - 31 - 179, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 842 - 604 + 172 - 120 - 31 - 179, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + voucher.voucher.FirstOrDefault().BusinessName, 580, 842 - 604 + 172 - 120 - 31 - 189, 0); //Real parameer CompanyName

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 842 - 604 + 172 - 120 - 31 - 224, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 025, 842 - 604 + 172 - 120 - 31 - 244, 0);

                // The numbered terms fill y 65, 55 and 45, and "E. & O.E." is at 35, level with
                // "Authorised Signatory".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. If any storage deduct from truck freight.", 028, 842 - 604 + 172 - 120 - 31 - 194, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. Statuory Warning : Consumable after Refinery.", 028, 842 - 604 + 172 - 120 - 31 - 204, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. All disputes subject to Muzaffarnagar Jurisdiction only.", 028, 842 - 604 + 172 - 120 - 31 - 214, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "E. & O.E.", 028, 842 - 604 + 172 - 120 - 31 - 224, 0);

                // This keeps the writer from closing ms when the document is closed, so the stream
                // is still open for reading afterwards.
                writer.CloseStream = false;
                document.Close();
                // Closing the document first flushes the complete PDF into ms. ToArray then copies
                // the buffer into the array that is returned.
                byte[] bytes = ms.ToArray();
                #endregion
                return bytes;
            }
        }
    }
}
