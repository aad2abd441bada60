/*
 * Renders one GST invoice as PDF bytes for a voucher id. It reads the voucher header row and a
 * print model from SQL Server, using a connection string taken from the incoming request; the
 * model holds item rows and an HSN summary. Everything is then drawn at fixed coordinates on an A4
 * page. Drawing runs in a set order: frame, bands and headings first, then item rows, which may
 * start new pages, then totals, the tax breakdown, the HSN summary and the footer. The document
 * must be closed before the memory stream is read. Branch, party and transport fields are read
 * from the first item row of the print model.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Dapper;
using BusinessLogic.Models;
using iTextSharp.text;
using System.IO;
using iTextSharp.text.pdf;
using System.Globalization;
using System.Net.Http;
using static BusinessLogic.Extensions;
using static BusinessLogic.Utility;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Takes the voucher id, the request used to pick the database, and a caller-supplied copy
        /// label printed at the top right. Returns the finished PDF as a byte array.
        /// </summary>
        public static byte[] DranoLin(string id, HttpRequestMessage Request, string CopyName)
        {
            // The using block disposes the connection once the PDF bytes have been copied out, so
            // both queries and all drawing happen inside it.
            using (IDbConnection Connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Parameterised Dapper query for the header row. FirstOrDefault yields null when
                // no voucher has this id, and the invoice number, vehicle, cash-customer,
                // round-off and amount fields below are read from it.
                Voucher invoice = Connection.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // The print model carries one row per line item, each repeating the branch, party
                // and transport fields, plus an HSN summary list used further down.
                PrintFormat printFormat = GetVoucher(id, Connection);
                // This culture is used only to format the HSN summary figures in Indian currency
                // style.
                CultureInfo india = new CultureInfo("hi-IN");

                // All coordinates below are PDF points from the bottom-left corner. A4 is about
                // 595 by 842 points, so the frame drawn at x 20 to 585 and y 25 to 815 sits inside
                // the page.
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                MemoryStream memoryStream = new MemoryStream();
                // The writer streams into memory rather than a file, and DirectContent lets every
                // element be placed at absolute positions instead of flowing with the margins.
                PdfWriter pw = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                PdfContentByte cb = pw.DirectContent;

                // Four full-width bands, each spanning x 20 to 585, sit behind later text. They
                // are at y 730–750 for the series title, 664–679 for the party headings, 551–570
                // for the item column headings, and 189–210 for the item totals.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20f, 730f, 585f, 730f, 585f, 750f, 20f, 750f, 0.5f);
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20f, 664f, 585f, 664f, 585f, 679f, 20f, 679f, 0.5f);
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20f, 551f, 585f, 551f, 585f, 570f, 20f, 570f, 0.5f);
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20f, 189f, 585f, 189f, 585f, 210f, 20f, 210f, 0.5f);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, 815f, 585f, 815f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, 815f, 20f, 25f); //left
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, 25f, 585f, 25f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585f, 815f, 585f, 25f); //right
                // This divider at x 305 splits the block from y 730 to 570. Invoice and receiver
                // details go on the left and transport and consignee details on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 305f, 730f, 305f, 570f); //middle

                // Contact lines are anchored at x 584, just inside the right frame line, while the
                // business name and address start at x 30 on the left.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Mobile No : " + printFormat.voucher.FirstOrDefault().BranchNum, 584f, 800f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, "Email : " + printFormat.voucher.FirstOrDefault().BranchEmail, 584f, 788f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18f, 0, $"{printFormat.voucher.FirstOrDefault().BusinessName}" ?? "", 30f, 795f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, $"{printFormat.voucher.FirstOrDefault().BranchAdd1} {printFormat.voucher.FirstOrDefault().BranchAdd2}", 30f, 780f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, printFormat.voucher.FirstOrDefault().BranchCity, 30f, 768f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "GSTIN : " + printFormat.voucher.FirstOrDefault().BranchGSTIN, 30f, 756f, 0f);
                // A null voucher series prints as empty text. The series is drawn at x 305, the
                // same x as the middle divider.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 1, printFormat.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305f, 736f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, CopyName, 584f, 736f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Reverse Charge", 23f, 718f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": No", 105f, 718f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice No.", 23f, 706f, 0f);
                // Labels sit at x 23 and their values at x 105 on the same baseline, stepping down
                // 12 points per line from 718.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + invoice.FormatedNumber, 105f, 706f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice Date", 23f, 694f, 0f);
                // Invoice Date and Date of Supply both come from the voucher date, printed as a
                // two-digit day, abbreviated month and four-digit year.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + Utility.ToDate(invoice.VoucherDate).ToString("dd-MMM-yyyy"), 105f, 694f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State", 23f, 682f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + printFormat.voucher.FirstOrDefault().BranchState, 85f, 682f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code", 220f, 682f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + printFormat.voucher.FirstOrDefault().BranchGSTCode, 280f, 682f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Transport", 308f, 718f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + printFormat.voucher.FirstOrDefault().TransporterName, 380f, 718f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Vehicle No", 308f, 706f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + invoice.TransportVehicleNumber, 380f, 706f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Date of Supply", 308f, 694f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + Utility.ToDate(invoice.VoucherDate).ToString("dd-MMM-yyyy"), 380f, 694f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Place of Supply", 308f, 682f, 0f);
                // Place of Supply shows the first dispatch-from address line, not the receiver's
                // state.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + printFormat.voucher.FirstOrDefault().DispatchFromAddress1, 380f, 682f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "Details of Receiver | Billed to", 163f, 667f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Name : ", 23f, 655f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Address : ", 23f, 643f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23f, 600f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23f, 588f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 23f, 576f, 0f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "Details of Consignee | Shipped to", 445f, 667f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Name : ", 308f, 655f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Address : ", 308f, 643f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308f, 600f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308f, 588f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 308f, 576f, 0f);
                // The receiver's values start at x 80, to the right of the bold labels drawn at x
                // 23.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().BillTo ?? "", 80f, 650f, 0f);
                // Address line one is set in a column box from x 80 to 304 and y 650 down to 636,
                // so long text wraps inside the left half. A null address prints as a comma and
                // space.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(printFormat.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 11f, Font.NORMAL))), 80f, 650f, 304f, 636f, 11f, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().BAddress2 ?? "", 80f, 624f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().BCity + " - " + printFormat.voucher.FirstOrDefault().BPincode, 80f, 612f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().BMobile ?? "", 80f, 600f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().BGSTIN ?? "", 80f, 588f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, (printFormat.voucher.FirstOrDefault().BState ?? "") + " (" + printFormat.voucher.FirstOrDefault().BGSTCode + ")", 80f, 576f, 0f);
                // When the receiver's group hierarchy id contains this marker, the consignee block
                // is filled from the voucher's cash-customer fields instead of the ship-to fields.
                // In that case the GSTIN line is left blank and only the state still comes from
                // the ship-to data.
                if (!printFormat.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16"))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().ShipTo ?? "", 365f, 650f, 0f);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(printFormat.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 11f, Font.NORMAL))), 365f, 650f, 575f, 636f, 11f, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().SAddress2 ?? "", 365f, 624f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().SCity + " - " + printFormat.voucher.FirstOrDefault().SPincode, 365f, 612f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().SMobile ?? "", 365f, 600f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().SGSTIN ?? "", 365f, 588f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().SState + " (" + printFormat.voucher.FirstOrDefault().SGSTCode + ")", 365f, 576f, 0f);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, invoice.CashCustomerName ?? "", 365f, 650f, 0f);
                    // The cash address uses a 10-point font and leading, one point smaller than
                    // the ship-to address drawn in the other branch.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(invoice.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 365f, 650f, 575f, 636f, 10f, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, invoice.CashAddress2 ?? "", 365f, 624f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, "" + printFormat.voucher.FirstOrDefault().CashCity ?? "", 365f, 612f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, invoice.CashMobile ?? "", 365f, 600f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, "", 365f, 588f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, printFormat.voucher.FirstOrDefault().SState + " (" + printFormat.voucher.FirstOrDefault().SGSTCode + ")", 365f, 576f, 0f);
                }
                // These vertical rules run from y 570 down to 189 and form the item columns. The
                // columns are serial 20–42, description 42–240, HSN 240–285, UOM 285–330, qty
                // 330–360, rate 360–405, amount 405–465, taxable 465–525 and total 525–585.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 42f, 570f, 42f, 189f); // sno
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 240f, 570f, 240f, 189f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 285f, 570f, 285f, 189f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 330f, 570f, 330f, 189f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360f, 570f, 360f, 189f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405f, 570f, 405f, 189f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 465f, 570f, 465f, 189f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 525f, 570f, 525f, 189f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7f, 0, "S.No.", 22f, 558f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Description", 45f, 558f, 0f);
                // Headings are placed at about the middle of their columns. For example, HSN is at
                // 263 between the rules at 240 and 285, and Qty is at 345 between 330 and 360.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 1, "HSN", 263f, 562f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 1, " Code ", 263f, 553f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "UOM", 307f, 558f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "Qty", 345f, 558f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "Rate", 385f, 558f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 1, "Amount", 436f, 558f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 1, "Taxable", 492f, 562f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 1, "Amount", 492f, 553f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, "Total", 575f, 558f, 0f);

                int lineStart = 540;
                int serialNo = 1;
                // Rows are ordered by Serial. Each row starts 40 points below the previous one at
                // 540, 500, 460 and so on, and uses four text lines 10 points apart: name, IMEI,
                // Remark2 and Remark3. The eighth row starts at 260 and its last line sits at 230,
                // above the totals band at 189–210. A row that would reach that band starts a new
                // page at 540, and the totals follow on that last page.
                foreach (var item in printFormat.voucher.OrderBy(o => o.Serial))
                {
                    // Worked case: after eight rows lineStart has fallen to 220. The ninth row
                    // tests 220 − 30 = 190, which is below 210, so it moves to a new page.
                    if (lineStart - 30 < 210)
                    {
                        doc.NewPage();
                        lineStart = 540;
                    }
                    // Numbers are placed just left of each column's right rule. The serial is at
                    // 38 before the rule at 42, quantity at 358 before 360, and taxable amount at
                    // 523 before 525.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, serialNo.ToString(), 38f, lineStart, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, item.ItemName, 45f, lineStart, 0f); // ItemName = Description
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, $"IMEI- {item.Remark}", 45f, lineStart - 10, 0f); // Remark = IMEI 1
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, item.Remark2 ?? "", 45f, lineStart - 20, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, item.Remark3 ?? "", 45f, lineStart - 30, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, item.MetaHSNCode ?? "", 263f, lineStart, 0f);
                    // The item's Variant value is printed under the UOM heading.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, item.Variant ?? "", 307f, lineStart, 0f);
                    // Each figure is rounded to two decimals through Extensions.Round and then
                    // formatted with the IndianCurrency extension.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Extensions.Round(item.Quantity, 2).IndianCurrency(), 358f, lineStart, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Extensions.Round(item.Rate, 2).IndianCurrency(), 403f, lineStart, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Extensions.Round(item.Amount, 2).IndianCurrency(), 463f, lineStart, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Extensions.Round(item.TaxableAmount, 2).IndianCurrency(), 523f, lineStart, 0f);
                    // The row total is the taxable amount plus the SGST, CGST and IGST amounts.
                    // For example, taxable 1000 with CAmt 90, SAmt 90 and IAmt 0 gives 1180.00.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Extensions.Round(item.TaxableAmount + item.SAmt + item.CAmt + item.IAmt, 2).IndianCurrency(), 580f, lineStart, 0f);
                    lineStart -= 40;
                    serialNo++;
                }
                // Column totals are summed over every item row and printed at y 194 inside the
                // totals band. They use the same right-edge x positions as the row values above
                // them.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Extensions.Round(printFormat.voucher.Sum(o => o.Quantity), 2).IndianCurrency(), 358f, 194f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Extensions.Round(printFormat.voucher.Sum(o => o.Amount), 2).IndianCurrency(), 463f, 194f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Extensions.Round(printFormat.voucher.Sum(o => o.TaxableAmount), 2).IndianCurrency(), 523f, 194f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Extensions.Round(printFormat.voucher.Sum(o => o.TaxableAmount + o.SAmt + o.CAmt + o.IAmt), 2).IndianCurrency(), 580f, 194f, 0f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 0, "Taxable Amt.", 385f, 160f, 0f);
                // Rounding away from zero turns 2.345 into 2.35, where default banker's rounding
                // would give 2.34. N2 formats with the current culture's grouping, unlike the
                // IndianCurrency format used in the item table.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Math.Round(printFormat.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 160f, 0f);
                decimal totalTax = 0;
                // The receiver's GST state code is compared with the branch's. If they differ, a
                // single IGST line is printed. If they match, separate CGST and SGST lines are
                // printed at y 145 and 130.
                if (printFormat.voucher.FirstOrDefault().BGSTCode != printFormat.voucher.FirstOrDefault().BranchGSTCode)
                {
                    totalTax = printFormat.voucher.Sum(o => o.Rebate2Amount) + printFormat.voucher.Sum(o => o.Rebate1Amount) + printFormat.voucher.Sum(o => o.IAmt) + printFormat.voucher.Sum(o => o.TAmt) + printFormat.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 0, "IGST", 385f, 145f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Math.Round(printFormat.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 145f, 0f);
                }
                else
                {
                    totalTax = printFormat.voucher.Sum(o => o.Rebate2Amount) + printFormat.voucher.Sum(o => o.SAmt) + printFormat.voucher.Sum(o => o.CAmt) + printFormat.voucher.Sum(o => o.TAmt) + printFormat.voucher.Sum(o => o.TaxableAmount) + printFormat.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 0, "CGST", 385f, 145f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Math.Round(printFormat.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 145f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 0, "SGST", 385f, 130f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Math.Round(printFormat.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 130f, 0f);
                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 0, "Round Off", 385f, 115f, 0f);
                // Round Off comes straight from the voucher header and uses default ToString
                // formatting rather than N2.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Extensions.Round(invoice.RoundOff, 2).ToString(), 580f, 115f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 0, "Total Amount", 385f, 100f, 0f);
                // The printed total is the voucher's stored Amount, not a sum of the item rows.
                // The amount in words below is built from the same value.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 2, Math.Round(invoice.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 100f, 0f);

                // These vertical rules run from y 189 down to 93 and split the HSN summary grid
                // between x 20 and 370. The right-hand area from 385 to 580 is left for the tax
                // totals above.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 70f, 189f, 70f, 93f); //hsn
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 105f, 189f, 105f, 93f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 165f, 189f, 165f, 93f); // Tax Amt
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 212f, 189f, 212f, 93f); // CGST
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 259f, 189f, 259f, 93f); // SGST
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 306f, 189f, 306f, 93f); // IGST
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 189f, 370f, 93f); // Total

                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "HSN Code", 22f, 179f, 0f);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "GST%", 72f, 179f, 0f);
                // Summary headings and values are right-aligned 3 points inside their column
                // rules. For example, Taxable Amt. is at 162 against the rule at 165, and Amount
                // at 367 against 370.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 2, "Taxable Amt.", 162f, 179f, 0f);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 2, "CGST", 209f, 179f, 0f);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 2, "SGST", 256f, 179f, 0f);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 2, "IGST", 303f, 179f, 0f);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 2, "Amount", 367f, 179f, 0f);

                // This rule at y 175 separates the summary headings at 179 from the first data row
                // at 165.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, 175f, 370f, 175f);
                //start
                int lineStart2 = 165;
                // Each HSN summary row drops 10 points, starting at 165, and gets its own
                // underline 2 points below its baseline. So the first rows sit at 165, 155 and
                // 145, with rules at 163, 153 and 143.
                foreach (VoucherPrintHSNSummary item in printFormat.hsnSummary)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, item.HSNCode, 23f, lineStart2, 0f);
                    // The C format under hi-IN adds the rupee symbol and Indian digit grouping,
                    // for example 1,23,456.00, to every numeric column in this summary.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, string.Format(india, "{0:C}", item.GSTPer), 102f, lineStart2, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, string.Format(india, "{0:C}", item.TaxableAmount), 162f, lineStart2, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, string.Format(india, "{0:C}", item.CGST), 209f, lineStart2, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, string.Format(india, "{0:C}", item.SGST), 256f, lineStart2, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, string.Format(india, "{0:C}", item.IGST), 303f, lineStart2, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 2, string.Format(india, "{0:C}", item.Amount), 367f, lineStart2, 0f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, (float)(lineStart2 - 2), 370f, (float)(lineStart2 - 2));
                    lineStart2 -= 10;
                }
                //end
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, 93f, 585f, 93f);
                // The amount in words is produced by ConvertAmount from the voucher's Amount and
                // placed in the strip between the rules at y 93 and 80.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Total Invoice Amount :  In Words : Rs. " + ConvertAmount(invoice.Amount), 28f, 83f, 0f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, 80f, 585f, 80f);
                // The certification, the business name after "For" and the signatory line are
                // right-aligned at x 580. They sit on the right of the footer, opposite the terms
                // on the left.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, "Certified that the particulars given above are true and correct", 580f, 70f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "For " + printFormat.voucher.FirstOrDefault().BusinessName, 580f, 60f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 2, "Authorised Signatory", 580f, 30f, 0f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Terms and Condition:", 35f, 70f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "1. Goods once sold can not be taken back or exchange.", 28f, 60f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "2. No Guarantee No Claim", 28f, 50f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, "3. Interest will be charged @ 18% per annum if payment is not made at the time of Due Date.", 28f, 40f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9f, 0, "Oblazo Software", 25f, 15f, 0f);

                // This keeps the writer from closing the memory stream. doc.Close must still run
                // before ToArray, because closing finishes writing the PDF into the stream.
                pw.CloseStream = false;
                doc.Close();

                // The bytes are copied out while still inside the using block, so the connection
                // is disposed only after the PDF is complete.
                return memoryStream.ToArray();

            }
        }
    }
}
