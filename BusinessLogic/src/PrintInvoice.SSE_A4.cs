/*
 * Renders one sales voucher as a single-page A4 GST invoice PDF and returns its bytes. SSE_A4
 * opens a SQL connection chosen from the request, reads the voucher header row by Id and the print
 * data from GetVoucher, then draws everything at fixed page coordinates with the PDF helper's
 * DrawLine, DrawText and DrawColumnText calls on the writer's direct content. Header, party and
 * bank fields come from the first row of the print data, while the item table and HSN summary loop
 * over rows and step their y position downward. The tax layout switches between an integrated-tax
 * form and a central/state split by comparing the buyer's GST code with the branch's. The document
 * must be opened before drawing and closed before the stream is read.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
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
        /// Builds the invoice for voucher id and returns the finished PDF as a byte array. Request
        /// is used only to pick the connection string, and CopyName is printed verbatim in the
        /// top-right corner, so the same voucher can be rendered once per copy label.
        /// </summary>
        public static byte[] SSE_A4(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when the using block ends, after the bytes have been
            // produced, so both queries below share it.
            using (IDbConnection currentDBCon = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Reads the voucher row by Id. FirstOrDefault yields null when no row matches.
                // This row supplies the invoice number, date, transport fields, narration and the
                // printed grand total.
                Voucher voucherDetail = currentDBCon.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();

                // GetVoucher supplies two sets: voucher, whose rows are the line items and also
                // carry the business, branch, party and bank fields read through FirstOrDefault,
                // and hsnSummary, which feeds the tax table near the bottom.
                PrintFormat voucherR = GetVoucher(id, currentDBCon);

                // Used only for the {0:C} currency formatting in the HSN summary table. The item
                // table uses N2 or IndianCurrency instead.
                CultureInfo inr = new CultureInfo("hi-IN");

                // Zero margins, because every element is placed at absolute coordinates on the
                // direct content rather than flowed into the document. PDF coordinates start at
                // the bottom-left corner, so a larger y is higher on the page.
                Document doc = new Document(PageSize.A4, 0f, 0f, 0f, 0f);
                MemoryStream memoryStream = new MemoryStream();
                // Binds the document to the in-memory stream. Nothing is written to disk, and the
                // caller receives only the byte array.
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);


                // The document has to be open before the direct content can be drawn on.
                doc.Open();
                PdfContentByte cb = writer.DirectContent;

                // Image paths are relative to the process's working directory. A missing file
                // skips that image without failing the invoice.
                if (File.Exists("Icons\\sseWaterMark.png"))
                {
                    OblazoPdf.DrawImage(writer, "Icons\\sseWaterMark.png", 100f, 170f, 410f, 420f);
                }
                if (File.Exists("Icons\\sse.PNG"))
                {
                    OblazoPdf.DrawImage(writer, "Icons\\sse.PNG", 38f, 710f, 62f, 80f);
                }

                // These four lines form the outer border, with x from 40 to 580 and y from 20 to
                // 798. Every other line and text position sits inside this box.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 798f, 580f, 798f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 20f, 580f, 20f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 798f, 40f, 20f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580f, 798f, 580f, 20f);

                // Top and bottom rules of the item table's header band, between y 480 and 503. The
                // column labels are drawn at y 492 and 482 inside it.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 503f, 580f, 503f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 480f, 580f, 480f);

                // Horizontal rules for the right-hand block, spaced 30 units apart from 768 down
                // to 618 and closing at 594. They separate the invoice number and date,
                // transporter, dispatch, destination, vehicle, LR and e-way bill cells.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 768f, 580f, 768f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 738f, 580f, 738f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 708f, 580f, 708f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 678f, 580f, 678f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 648f, 580f, 648f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 618f, 580f, 618f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 594f, 580f, 594f);

                // These two rules split the left half into the seller block, the consignee block
                // and the buyer block.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 698f, 370f, 698f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 600f, 370f, 600f);

                // Vertical divider between the Invoice No and Dated cells, spanning only the top
                // row of the right-hand block.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 480f, 798f, 480f, 768f);

                // Title line: the voucher series is upper-cased, and a null series prints as empty
                // text. BusinessName on the next lines has no null guard.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 1, voucherR.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 315, 807, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 2, CopyName, 575, 807, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15f, 3, voucherR.voucher.FirstOrDefault().BusinessName.ToUpper(), 103, 782, 0);
                // Each branch address part is upper-cased only when non-empty, and the two parts
                // are joined with a space.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, (!string.IsNullOrEmpty(voucherR.voucher.FirstOrDefault().BranchAdd1) ? voucherR.voucher.FirstOrDefault().BranchAdd1.ToUpper() : "") + " " + (!string.IsNullOrEmpty(voucherR.voucher.FirstOrDefault().BranchAdd2) ? voucherR.voucher.FirstOrDefault().BranchAdd2.ToUpper() : ""), 103, 768, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().BranchCity + " (U.P.) " + voucherR.voucher.FirstOrDefault().BranchPincode, 103, 755, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "GSTIN- " + voucherR.voucher.FirstOrDefault().BranchGSTIN, 103, 742, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "PAN- " + voucherR.voucher.FirstOrDefault().BusinessPAN, 103, 729, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "Phone- " + voucherR.voucher.FirstOrDefault().BranchNum, 103, 716, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "Email- " + voucherR.voucher.FirstOrDefault().BranchEmail, 103, 703, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "Invoice No- ", 375, 785, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "Dated", 485, 785, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, voucherDetail.FormatedNumber ?? "", 375, 770, 0);
                // The voucher date is converted through Utility.ToDate and printed in
                // day-month-year form, for example 05-Mar-2024.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, Utility.ToDate(voucherDetail.VoucherDate).ToString("dd-MMM-yyyy"), 485, 770, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "Transporter Name", 375, 755, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().TransporterName ?? "", 375, 740, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "Dispatched through", 375, 725, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, "By Road", 375, 710, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "Destination", 375, 695, 0);
                // Other4 is printed under the Destination label.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, voucherDetail.Other4 ?? "", 375, 680, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "Vehicle No", 375, 665, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, voucherDetail.TransportVehicleNumber ?? "", 375, 650, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "Bill of Landing/LR-RR No.", 375, 635, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, voucherDetail.TransportDocNumber ?? "", 375, 620, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "E way Bill No", 375, 608, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, voucherDetail.EwayBill ?? "", 375, 596, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, "Terms of Delivery", 375, 582, 0);
                // Multi-line delivery text: Remark (a single space when null), Remark2, Remark3,
                // Other3 and Narration are joined with newlines. In C# concatenation any of the
                // later nulls becomes empty, which leaves a blank line in the output.
                var remarks = (voucherR.voucher.FirstOrDefault().Remark ?? " ") + Environment.NewLine + voucherR.voucher.FirstOrDefault().Remark2 + Environment.NewLine + voucherR.voucher.FirstOrDefault().Remark3 + Environment.NewLine + voucherDetail.Other3 + Environment.NewLine + voucherDetail.Narration;
                // Wrapped into the box from x 375 to 575 and y 552 to 582 with 10-unit leading, so
                // only a few lines fit beneath the label.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(remarks, FontFactory.GetFont("Helvetica", 10f, 0))), 375, 552, 575, 582, 10f, 4);

                // Address strings for the bill-to (B) and ship-to (S) parties. Null parts
                // concatenate as empty, so a fully empty address still prints as a lone "-"
                // between spaces.
                var BAdd = voucherR.voucher.FirstOrDefault().BAddress1 + " " + voucherR.voucher.FirstOrDefault().BAddress2 + " " + voucherR.voucher.FirstOrDefault().BCity + "-" + voucherR.voucher.FirstOrDefault().BPincode;
                var SAdd = voucherR.voucher.FirstOrDefault().SAddress1 + " " + voucherR.voucher.FirstOrDefault().SAddress2 + " " + voucherR.voucher.FirstOrDefault().SCity + "-" + voucherR.voucher.FirstOrDefault().SPincode;

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 3, "Consignee (Ship to)", 42, 685, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().ShipTo ?? "", 42, 670, 0);
                // The ship-to address wraps in the box from x 42 to 300 and y 640 to 670. The
                // state, GSTIN, phone and email lines follow at fixed y positions below it.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(SAdd, FontFactory.GetFont("Helvetica", 10f, 0))), 42, 640, 300, 670, 12f, 4);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State- ", 42, 628, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().SState ?? "", 90, 628, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code- ", 200, 628, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().SGSTCode ?? "", 270, 628, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN- ", 42, 616, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().SGSTIN ?? "", 90, 616, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Phone- ", 200, 604, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().SMobile ?? "", 270, 604, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Email- ", 42, 604, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().SEmail ?? "", 90, 604, 0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 3, "Buyer (Bill to)", 42, 590, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().BillTo ?? "", 42, 578, 0);
                // The bill-to address wraps in the box from x 42 to 300 and y 554 to 578,
                // mirroring the consignee block 86 units lower.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BAdd, FontFactory.GetFont("Helvetica", 10f, 0))), 42, 554, 300, 578, 12f, 4);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State- ", 42, 542, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().BState ?? "", 90, 542, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code- ", 200, 542, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().BGSTCode ?? "", 270, 542, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN- ", 42, 530, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().BGSTIN ?? "", 90, 530, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Phone- ", 200, 518, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().BMobile ?? "", 270, 518, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Email- ", 42, 518, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, voucherR.voucher.FirstOrDefault().BEmail ?? "", 90, 518, 0);

                // Column headings of the item table. Their x positions line up with the vertical
                // rules drawn after the loop, at 60, 310, 369, 430, 488 and 518.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Sl", 41, 492, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "No.", 41, 482, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Description of Goods", 75, 492, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, "HSN/SAC", 358, 492, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, "Quantity", 405, 492, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, "Rate", 470, 492, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, "Per", 509, 492, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, "Amount", 575, 492, 0);

                // Baseline of the first item row, just below the header band. Each row moves 16
                // units down the page.
                int temY = 470;
                int i = 1;
                foreach (var voucher in voucherR.voucher)
                {
                    // The serial number i starts at 1 and increments once per row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, i.ToString(), 54, temY, 0);

                    var x = voucher.ItemName.Length;
                    // Names longer than 50 characters are cut to their first 45. A 48-character
                    // name prints whole, while a 60-character name prints only 45 characters.
                    if (x > 50)
                    { OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucher.ItemName.Substring(0,45), 65, temY, 0); }
                    else
                    { OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucher.ItemName, 65, temY, 0); }
                    // HSN codes are cut to 8 characters and units to 3. A null UOM prints as
                    // empty, because ?? binds tighter than the conditional.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, voucher.HSNCode.Length > 8 ? voucher.HSNCode.Substring(0, 8) : voucher.HSNCode, 340, temY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, Extensions.Round(voucher.Quantity, 3).ToString(), 405, temY, 0);
                    decimal rate = 0;
                    // Unit rate is derived rather than read: taxable amount divided by quantity,
                    // each rounded to 2 places. For example, 1000.00 over 4 gives 250.00. The
                    // quantity column itself is shown to 3 places.
                    rate = (Extensions.Round(voucher.TaxableAmount, 2) / Extensions.Round(voucher.Quantity, 2));
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Extensions.Round(rate, 2)), 485, temY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, voucher.UOM != null && voucher.UOM.Length > 3 ? voucher.UOM.Substring(0, 3) : voucher.UOM ?? "", 505, temY, 0);
                    // The row amount is the pre-tax taxable amount. Tax appears only in the
                    // summary lines below the items.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(voucher.TaxableAmount, 2).ToString("N2"), 575, temY, 0);
                    temY = temY - 16;
                    i++;
                }

                // Grand total including tax, used here only to derive the round-off figure. The
                // printed total further down comes from voucherDetail.Amount.
                decimal total = 0;

                // A buyer GST code different from the branch's selects integrated tax. Matching
                // codes select the central plus state split.
                if (voucherR.voucher.FirstOrDefault().BGSTCode != voucherR.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // Integrated-tax total is IAmt plus TAmt plus taxable amount, summed over all
                    // rows. Only the IGST line is printed, 33 units below the last item baseline.
                    total = voucherR.voucher.Sum(o => o.IAmt) + voucherR.voucher.Sum(o => o.TAmt) + voucherR.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, "IGST Output", 220, temY - 33, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Extensions.IndianCurrency(Extensions.Round(voucherR.voucher.Sum(o => o.IAmt), 2)), 575, temY - 33, 0);

                }
                else
                {
                    // Central/state total adds SAmt, CAmt, TAmt and the taxable amount. CGST
                    // prints 22 units and SGST 33 units below the last item baseline. With three
                    // items, temY is 422, which places CGST at y 400 and SGST at y 389.
                    total = voucherR.voucher.Sum(o => o.SAmt) + voucherR.voucher.Sum(o => o.CAmt) + voucherR.voucher.Sum(o => o.TAmt) + voucherR.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, "CGST Output", 220, temY - 22, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Math.Round(voucherR.voucher.Sum(o => o.CAmt), 2).ToString("N2"), 575, temY - 22, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, "SGST Output", 220, temY - 33, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Math.Round(voucherR.voucher.Sum(o => o.SAmt), 2).ToString("N2"), 575, temY - 33, 0);

                }
                // Round-off is the difference between the total rounded to whole units and the
                // total at 2 places. Math.Round on decimal rounds halves to even, so 1234.56 gives
                // 0.44, 1234.40 gives -0.40, and 1234.50 gives -0.50.
                var rounOff = Math.Round(total) - (Math.Round(total, 2));
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, "Round Off", 220, temY - 55, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Math.Round(rounOff, 2).ToString("N2"), 575, temY - 55, 0);

                // Vertical column rules run from the header band down to y 210. Lines at 223 and
                // 210 frame the Total row, so the items and tax lines all sit above y 223.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 60f, 503f, 60f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310f, 503f, 310f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 369f, 798f, 369f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 430f, 503f, 430f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 488f, 503f, 488f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 518f, 503f, 518f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 223f, 580f, 223f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 210f, 580f, 210f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Total", 80, 213, 0);
                // The quantity total is the sum of all rows rounded to 3 places. The amount shown
                // is voucherDetail.Amount, not the locally computed total.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, Extensions.Round(voucherR.voucher.Sum(o => o.Quantity), 3).ToString(), 405, 213, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, Extensions.IndianCurrency(voucherDetail.Amount), 575, 213, 0);


                List<VoucherPrintFooter> pft = new List<VoucherPrintFooter>();
                int tempY = 200;
                foreach (var item in pft)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 0, item.Name ?? "", 410, tempY, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, item.Amount.ToString("N2"), 575, tempY, 0);
                    tempY = tempY - 11;
                }

                // Headings of the HSN-wise tax summary. The tax columns that follow depend on the
                // same GST code comparison used for the item totals.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 1, "HSN/SAC", 160, 175, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Taxable", 345, 175, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Value", 340, 163, 0);

                if (voucherR.voucher.FirstOrDefault().BGSTCode != voucherR.voucher.FirstOrDefault().BranchGSTCode)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Integrated Tax", 460, 175, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Rate", 410, 163, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Amount", 483, 163, 0);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Central Tax", 420, 175, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Rate", 388, 163, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Amount", 433, 163, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "State Tax", 490, 175, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Rate", 468, 163, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Amount", 510, 163, 0);
                }

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 1, "Total", 545, 175, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 1, "Tax Amount", 545, 163, 0);
                // First HSN summary row baseline. Each summary row moves 10 units down the page.
                var hsnY = 150;
                foreach (var item in voucherR.hsnSummary)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 1, item.HSNCode, 160, hsnY, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, string.Format(inr, "{0:C}", item.TaxableAmount), 357, hsnY, 0);
                    // The per-row layout repeats the interstate check, so every row matches the
                    // headings chosen above.
                    if (voucherR.voucher.FirstOrDefault().BGSTCode != voucherR.voucher.FirstOrDefault().BranchGSTCode)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, (Extensions.Round(item.GSTPer, 2)).ToString(), 410, hsnY, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, string.Format(inr, "{0:C}", item.IGST), 509, hsnY, 0);
                        // Short vertical separators from the heading area down to just under the
                        // current row. They are redrawn on every iteration, so they grow as rows
                        // are added.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 430f, 173, 430f, hsnY - 2);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 515f, 183, 515f, hsnY - 2);
                    }
                    else
                    {
                        // The rate shown for each of the central and state columns is half the
                        // combined GST percentage. For example, 18 shows as 9 under both.
                        var cgstP = (Extensions.Round(item.GSTPer, 2) / 2);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, cgstP.ToString(), 390, hsnY, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, string.Format(inr, "{0:C}", item.CGST), 435, hsnY, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, cgstP.ToString(), 470, hsnY, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, string.Format(inr, "{0:C}", item.SGST), 509, hsnY, 0);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 396f, 173f, 396f, hsnY - 2);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 440f, 183f, 440f, hsnY - 2);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 474f, 173f, 474f, hsnY - 2);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 515f, 183f, 515f, hsnY - 2);
                    }
                    // The row's total tax sums all three amounts whichever layout is active. The
                    // amounts not used in that layout add whatever values they carry.
                    var totalTax = item.IGST + item.CGST + item.SGST;
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, string.Format(inr, "{0:C}", totalTax), 570, hsnY, 0);
                    // A horizontal rule under each summary row, 2 units below its baseline.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, hsnY - 2, 580f, hsnY - 2);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 305f, 183f, 305f, hsnY - 2);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360f, 183f, 360f, hsnY - 2);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 1, "HSN/SAC", 160, 175, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Taxable", 345, 175, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Value", 340, 163, 0);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 183, 580f, 183f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 160, 580f, 160f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360f, 173, 515f, 173f);
                    hsnY = hsnY - 10;
                }

                // The grand total in words is produced by ConvertAmount from voucherDetail.Amount.
                // It wraps in the box from x 42 to 400 and y 180 to 200.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "Amount Chargeable (in words)", 42, 200, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ConvertAmount(voucherDetail.Amount), FontFactory.GetFont("Helvetica-Bold", 9f, 0))), 42, 180, 400, 200, 10f, 4);
                // The signature block names the business and sits at the right margin, above the
                // Authorised Signatory label at y 27.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, "For " + voucherR.voucher.FirstOrDefault().BusinessName, 577, 90, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Company's Bank Details", 42, 125, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "Bank Name", 42, 115, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "A/c No.", 42, 105, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "IFSC Code", 42, 95, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "Branch ", 42, 85, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ":", 156, 115, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ":", 156, 105, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ":", 156, 95, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ":", 156, 85, 0);
                // Bank details come from the first print row. The IFSC cell concatenates the
                // Bank1, Bank2 and Bank3 IFSC fields, in that order, into one string.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, voucherR.voucher.FirstOrDefault().Bank1Name ?? "", 166, 115, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, voucherR.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 166, 105, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, voucherR.voucher.FirstOrDefault().Bank1IFSC + voucherR.voucher.FirstOrDefault().Bank2IFSC + voucherR.voucher.FirstOrDefault().Bank3IFSC, 166, 95, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 3, voucherR.voucher.FirstOrDefault().Bank1Branch ?? "", 166, 85, 0);

                // Fixed terms text printed on every invoice, at 10-unit steps from y 75 down to
                // 25, inside the bottom of the outer border.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Terms and Conditions:", 42, 75, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "1. Goods once sold will not be taken back.", 42, 65, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "2. All disputes will be subject to Muzaffarnagar jurisdictions only.", 42, 55, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "3. Int.12% PA will be charged if not paid within 15 days.", 42, 45, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "4. E.&.O.E.", 42, 35, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "Certified that the particulars given above are correct & true", 42, 25, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Authorised Signatory", 577, 27, 0);


                // The footer sits at y 10, below the outer border's bottom edge at 20.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Oblazo Software", 42, 10, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 1, "This is a Computer Generated Invoice", 304, 10, 0);

                // Keeps memoryStream open when the document is closed. Close writes the remaining
                // PDF structure, so the bytes are read only afterwards.
                writer.CloseStream = false;
                doc.Close();

                // Copies the finished PDF out of the stream; this array is the method's result.
                var bytes = memoryStream.ToArray();

                return bytes;

            }
        }
    }
}
