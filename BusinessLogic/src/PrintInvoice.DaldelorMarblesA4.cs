/*
 * Builds an A4 GST tax invoice PDF for one voucher id and returns it as bytes. Data comes from a
 * Vouchers row and from GetVoucher, read on a connection chosen by the request. Everything is
 * drawn at fixed point positions through OblazoPdf helpers on the writer's direct content. Item
 * rows run down the page, and when a page fills, the frame, header, party blocks and column titles
 * are drawn again on a new one. The last page gets tax lines, totals, GST and HSN breakdowns,
 * amounts in words and bank details, laid out as intrastate or interstate by comparing buyer and
 * branch GST codes.
 */
using BusinessLogic.Models;
using Dapper;
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Web.Http;
using System.Web;
using System.Net.Http;
using System.Web.Http.Results;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Globalization;
using Zen.Barcode;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// The id goes unchanged to both the Vouchers query and GetVoucher, so both reads describe
        /// the same voucher. Request is used only to pick the connection string. The returned bytes
        /// are a complete PDF because they are read only after the document is closed.
        /// </summary>
        public static byte[] DaldelorMarblesA4(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection string comes from Utility.GetDbConnectionString with the incoming
            // request, so which database is read depends on that request. Both reads happen before
            // any drawing. The connection is disposed when the using block ends, after the bytes
            // have been taken.
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // This single Vouchers row supplies the invoice number, date and the amount shown
                // in words. Every per-line value comes from voucherInfo instead. If no row matches,
                // voucher is null.
                Voucher voucher = con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // voucherInfo.voucher holds one entry per item line. The header fields are read from its
                // first entry, so at least one line is expected. BGST, AGST and hsnSummary feed
                // the tax blocks further down.
                var voucherInfo = GetVoucher(id, con);
                
                // This culture is used only for the currency strings in the HSN summary, which
                // group digits the Indian way, such as 1,23,456.70, with the culture's currency
                // symbol. The line amounts formatted with N2 follow the thread's current culture
                // instead.
                CultureInfo myIndianCulture = new CultureInfo("hi-IN");
                // Zero margins leave the whole A4 sheet, about 595 by 842 points, to the absolute
                // coordinates used below. Nothing is added through the document flow, so every
                // element sits exactly where its coordinates put it, measured from the bottom-left
                // corner.
                Document doc = new Document(PageSize.A4, 0f, 0f, 0f, 0f);
                // The writer streams the PDF into this memory stream, and the bytes are read from
                // it only after the document is closed at the end.
                MemoryStream ms = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(doc, ms);
                // The document has to be open before anything can be drawn on the writer's direct
                // content, so this comes before every drawing call.
                doc.Open();
                PdfContentByte cb = writer.DirectContent;

                // The file check runs once, against a path relative to the process's working
                // directory. Its result decides on every page whether the logo is drawn, and
                // without the file the header simply starts without it. The variable holds a bool,
                // not a path.
                bool path = System.IO.File.Exists("Icons\\asian.png");
                if (path == true)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\asian.png", 30f, 710f, 80f, 100f);
                }

                //Box
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 798f, 580f, 798f);
                // With the line above, these four lines form the outer frame from x 40 to 580 and
                // y 25 to 798. The footer text at y 15 is drawn outside this frame.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 25f, 580f, 25f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 798f, 40f, 25f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580f, 798f, 580f, 25f);

                // These two full-width lines bound the column-title band of the item table, from
                // 480 to 503. Item rows start just below it at 470, and the column separators
                // drawn later hang from 503.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 503f, 580f, 503f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 480f, 580f, 480f);

                // The short lines right of x 370 separate the invoice number and date cells from
                // the reference cells under them. The vertical at x 480 below splits both rows
                // into two columns down to y 738.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 768f, 580f, 768f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 738f, 580f, 738f);

                // These lines frame the consignee block on the left half between y 698 and 600.
                // The buyer block below it is closed by the 503 line of the item table.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 698f, 370f, 698f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 600f, 370f, 600f);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 480f, 798f, 480f, 738f);

                // Header Data

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, voucherInfo.voucher.FirstOrDefault().VoucherSeries == null ? "" : voucherInfo.voucher.FirstOrDefault().VoucherSeries.ToUpper(), 315, 807, 0f);
                // The seller details come from the first line entry of voucherInfo, not from the
                // Vouchers row. Each one is placed at x 103, right of the logo area, stepping down
                // about 13 points per line from 782.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15, 3, voucherInfo.voucher.FirstOrDefault().BusinessName.ToUpper(), 103, 782, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (string.IsNullOrEmpty(voucherInfo.voucher.FirstOrDefault().BranchAdd1) ? "" : voucherInfo.voucher.FirstOrDefault().BranchAdd1.ToUpper()) + " " + (string.IsNullOrEmpty(voucherInfo.voucher.FirstOrDefault().BranchAdd2) ? "" : voucherInfo.voucher.FirstOrDefault().BranchAdd2.ToUpper()), 103, 768, 0f);
                // The state text between city and pincode is fixed in the string and is not read
                // from the data, so every branch prints the same state here.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BranchCity + " (U.P.) " + voucherInfo.voucher.FirstOrDefault().BranchPincode, 103, 755, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN- " + voucherInfo.voucher.FirstOrDefault().BranchGSTIN, 103, 742, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN- " + voucherInfo.voucher.FirstOrDefault().BusinessPAN, 103, 729, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone- " + voucherInfo.voucher.FirstOrDefault().BranchNum, 103, 716, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email- " + voucherInfo.voucher.FirstOrDefault().BranchEmail, 103, 703, 0f);
				                
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Invoice No- ", 375, 785, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Dated", 485, 785, 0f);
                // The invoice number and date come from the Vouchers row loaded first. If that row
                // was not found, these member accesses throw a NullReferenceException even though
                // the line entries were found.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.FormatedNumber == null ? "" : voucher.FormatedNumber, 380, 770, 0f);
                // The date prints as a two-digit day, an abbreviated month name and a four-digit
                // year, with month names from the thread's current culture. It is applied to
                // whatever Utility.ToDate returns for the stored VoucherDate.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 490, 770, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Reference No. & Date", 375, 755, 0f);
                // The reference cell shows the fixed text No rather than any voucher field, and
                // the Other Reference value below is an empty string, so that cell stays blank.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "No", 380, 740, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Other Reference", 485, 755, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "", 490, 740, 0f);

                //Sub Header
                string BillToAdrress = voucherInfo.voucher.FirstOrDefault().BAddress1 + " " + voucherInfo.voucher.FirstOrDefault().BAddress2 + " ";

                // Both addresses join the two address lines with spaces and keep a trailing space.
                // A null part adds nothing, since string concatenation treats null as empty. They
                // are built once and reused on every page where the header is redrawn.
                string ShipToAdrress = voucherInfo.voucher.FirstOrDefault().SAddress1 + " " + voucherInfo.voucher.FirstOrDefault().SAddress2 + " ";

                //Sub Header
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Consignee (Ship to)", 42, 685, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().ShipTo == null ? "" : voucherInfo.voucher.FirstOrDefault().ShipTo, 42, 670, 0f);
                // The address wraps inside the box from x 42 to 300 and y 640 to 670, so a long
                // address breaks onto further lines there instead of running into the right-hand
                // cells.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("" + ShipToAdrress + "", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 42, 640, 300, 670, 12, 4);
                // Labels and values sit in two columns: labels at x 42 and 200, values at 90 and
                // 270. Each value falls back to an empty string when its field is null.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 42, 628, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SState == null ? "" : voucherInfo.voucher.FirstOrDefault().SState, 90, 628, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 628, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SGSTCode == null ? "" : voucherInfo.voucher.FirstOrDefault().SGSTCode, 270, 628, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 42, 616, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SGSTIN == null ? "" : voucherInfo.voucher.FirstOrDefault().SGSTIN, 90, 616, 0f);
                // The phone pair uses the right column at x 200 and 270, on the same baseline,
                // 604, as the email pair on the left.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Phone- ", 200, 604, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SMobile == null ? "" : voucherInfo.voucher.FirstOrDefault().SMobile, 270, 604, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Email- ", 42, 604, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SEmail == null ? "" : voucherInfo.voucher.FirstOrDefault().SEmail, 90, 604, 0f);

                //Sub Header
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Buyer (Bill to)", 42, 590, 0f);
                // The buyer block repeats the consignee layout lower down. Its address box runs
                // from y 554 to 578 and its last line of details sits at 518.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BillTo == null ? "" : voucherInfo.voucher.FirstOrDefault().BillTo, 42, 578, 0f);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("" + BillToAdrress + "", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 42, 554, 300, 578, 12, 4);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 42, 542, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BState == null ? "" : voucherInfo.voucher.FirstOrDefault().BState, 90, 542, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 542, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BGSTCode == null ? "" : voucherInfo.voucher.FirstOrDefault().BGSTCode, 270, 542, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 42, 530, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BGSTIN == null ? "" : voucherInfo.voucher.FirstOrDefault().BGSTIN, 90, 530, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Phone- ", 200, 518, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BMobile == null ? "" : voucherInfo.voucher.FirstOrDefault().BMobile, 270, 518, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Email- ", 42, 518, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BEmail == null ? "" : voucherInfo.voucher.FirstOrDefault().BEmail, 90, 518, 0f);
                
                // These are the column titles of the item table. Their x positions line up with
                // the separators drawn at 60, 225, 278, 310, 369, 430, 488 and 518 when a page of
                // rows is closed.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Sl", 41, 492, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No.", 41, 482, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Description of Goods", 75, 492, 0f);
                
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "HSN/SAC", 230, 492, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "GST", 292, 492, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "Rate", 292, 482, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Quantity", 358, 492, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Rate", 410, 492, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "(Incl. of Tax)", 398, 482, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Rate", 470, 492, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "per", 509, 492, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Amount", 575, 492, 0f);
                
                // This is the baseline of the next item row, in points from the bottom. Rows are
                // 16 points apart, so this value also tracks how much of the page is used.
                int RowStartPosition = 470;
                // This is the serial number printed in the first column. It is not reset on a new
                // page, so numbering runs on across pages.
                int RowCount = 1;
                foreach (var item in voucherInfo.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, RowCount.ToString(), 54, RowStartPosition, 0f);
                    // Remark2 only decides how the item name is cut and is never printed here.
                    // When Remark2 is longer than 50 characters, any name over 45 is cut to 45.
                    // When Remark2 is empty, only names over 50 are cut to 45. A 48-character name
                    // therefore prints whole when Remark2 is empty, but cut when Remark2 is long.
                    if (!string.IsNullOrEmpty(item.Remark2))
                    {
                        int l = item.Remark2.Length;
                        if (l > 50)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.ItemName.Length > 45 ? item.ItemName.Substring(0, 45) : item.ItemName, 65, RowStartPosition, 0f);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.ItemName, 65, RowStartPosition, 0f);
                        }
                    }
                    else
                    {
                        int l = item.ItemName.Length;
                        if (l > 50)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.ItemName.Substring(0, 45), 65, RowStartPosition, 0f);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.ItemName, 65, RowStartPosition, 0f);
                        }
                    }
                    
                    // HSN codes longer than 7 characters are cut to their first 7, so 12345678
                    // prints as 1234567. Shorter codes print unchanged.
                    string HSNCode= item.HSNCode.Length > 7 ? item.HSNCode.Substring(0, 7) : item.HSNCode;
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, HSNCode, 245, RowStartPosition, 0f);
                    
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.MetaTaxCategoryGST.Round(2).ToString(), 285, RowStartPosition, 0f);
                    
                    // The quantity goes out through Round(3), followed by the first three letters
                    // of the unit, so a unit of Pieces shows as Pie. An empty or null unit leaves
                    // only the number.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, item.Quantity.Round(3).ToString() + " " + (string.IsNullOrEmpty(item.UOM) ? "" : item.UOM.Substring(0, Math.Min(3, item.UOM.Length))), 365, RowStartPosition, 0f);
                    
                    // This fills the Rate (Incl. of Tax) column. It shows item.Rate as stored,
                    // rounded to two places, with no tax added here.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Rate, 2).ToString("N2"), 427, RowStartPosition, 0f);

                    decimal Value = 0;
                    // The second Rate column is derived, not stored: taxable amount divided by
                    // quantity, each rounded to two places first. For example, 1000.00 over 8
                    // units gives 125.00. A quantity that rounds to 0.00, such as 0.004, makes
                    // this a decimal division by zero, which throws DivideByZeroException.
                    Value = (item.TaxableAmount.Round(2) / item.Quantity.Round(2));
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Value.Round(2).ToString(), 485, RowStartPosition, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, string.IsNullOrEmpty(item.UOM) ? "" : item.UOM.Substring(0, Math.Min(3, item.UOM.Length)), 505, RowStartPosition, 0f);
                    // The Amount column prints the line's taxable amount, so every row shows its
                    // value before tax.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(item.TaxableAmount, 2).ToString("N2"), 575, RowStartPosition, 0f);
                    // Rows sit at 470, 454, 438 and so on. After the 28th row on a page the next
                    // position is 22, which is below the frame bottom at 25, and that triggers the
                    // page break below.
                    RowStartPosition = RowStartPosition - 16;
                  
                    if (RowStartPosition < 25)
                    {
                        // Before leaving a full page, the column separators are drawn from the
                        // title band at 503 right down to the frame bottom at 25, because the rows
                        // filled the whole area. The separator at x 369 starts at 798, so it also
                        // divides the header.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 60f, 503f, 60f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 225f, 503f, 225f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 278f, 503f, 278f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310f, 503f, 310f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 369f, 798f, 369f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 430f, 503f, 430f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 488f, 503f, 488f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 518f, 503f, 518f, 25f);

                        // After the new page opens, the row position goes back to 470 and
                        // everything above the item table is drawn again from the same first line
                        // entry and Vouchers row, so every page has the same header.
                        doc.NewPage();
                        RowStartPosition = 470;

                        if (path == true)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\asian.png", 30f, 710f, 80f, 100f);
                        }

                        //Box
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 798f, 580f, 798f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 25f, 580f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 798f, 40f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580f, 798f, 580f, 25f);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 503f, 580f, 503f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 480f, 580f, 480f);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 768f, 580f, 768f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 738f, 580f, 738f);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 698f, 370f, 698f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 600f, 370f, 600f);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 480f, 798f, 480f, 738f);

                        // Header Data

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, voucherInfo.voucher.FirstOrDefault().VoucherSeries == null ? "" : voucherInfo.voucher.FirstOrDefault().VoucherSeries.ToUpper(), 315, 807, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15, 3, voucherInfo.voucher.FirstOrDefault().BusinessName.ToUpper(), 103, 782, 0f);
                        
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (string.IsNullOrEmpty(voucherInfo.voucher.FirstOrDefault().BranchAdd1) ? "" : voucherInfo.voucher.FirstOrDefault().BranchAdd1.ToUpper()) + " " + (string.IsNullOrEmpty(voucherInfo.voucher.FirstOrDefault().BranchAdd2) ? "" : voucherInfo.voucher.FirstOrDefault().BranchAdd2.ToUpper()), 103, 768, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BranchCity + " (U.P.) " + voucherInfo.voucher.FirstOrDefault().BranchPincode, 103, 755, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN- " + voucherInfo.voucher.FirstOrDefault().BranchGSTIN, 103, 742, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN- " + voucherInfo.voucher.FirstOrDefault().BusinessPAN, 103, 729, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone- " + voucherInfo.voucher.FirstOrDefault().BranchNum, 103, 716, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email- " + voucherInfo.voucher.FirstOrDefault().BranchEmail, 103, 703, 0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Invoice No- ", 375, 785, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Dated", 485, 785, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.FormatedNumber == null ? "" : voucher.FormatedNumber, 380, 770, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 490, 770, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Reference No. & Date", 375, 755, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "No", 380, 740, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Other Reference", 485, 755, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "", 490, 740, 0f);

                        //Sub Header
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Consignee (Ship to)", 42, 685, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().ShipTo == null ? "" : voucherInfo.voucher.FirstOrDefault().ShipTo, 42, 670, 0f);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("" + ShipToAdrress + "", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 42, 640, 300, 670, 12, 4);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 42, 628, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SState == null ? "" : voucherInfo.voucher.FirstOrDefault().SState, 90, 628, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 628, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SGSTCode == null ? "" : voucherInfo.voucher.FirstOrDefault().SGSTCode, 270, 628, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 42, 616, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SGSTIN == null ? "" : voucherInfo.voucher.FirstOrDefault().SGSTIN, 90, 616, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Phone- ", 200, 604, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SMobile == null ? "" : voucherInfo.voucher.FirstOrDefault().SMobile, 270, 604, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Email- ", 42, 604, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SEmail == null ? "" : voucherInfo.voucher.FirstOrDefault().SEmail, 90, 604, 0f);

                        //Sub Header
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Buyer (Bill to)", 42, 590, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BillTo == null ? "" : voucherInfo.voucher.FirstOrDefault().BillTo, 42, 578, 0f);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("" + BillToAdrress + "", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 42, 554, 300, 578, 12, 4);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 42, 542, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BState == null ? "" : voucherInfo.voucher.FirstOrDefault().BState, 90, 542, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 542, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BGSTCode == null ? "" : voucherInfo.voucher.FirstOrDefault().BGSTCode, 270, 542, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 42, 530, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BGSTIN == null ? "" : voucherInfo.voucher.FirstOrDefault().BGSTIN, 90, 530, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Phone- ", 200, 518, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BMobile == null ? "" : voucherInfo.voucher.FirstOrDefault().BMobile, 270, 518, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Email- ", 42, 518, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BEmail == null ? "" : voucherInfo.voucher.FirstOrDefault().BEmail, 90, 518, 0f);
                        
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Sl", 41, 492, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No.", 41, 482, 0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Description of Goods", 75, 492, 0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "HSN/SAC", 230, 492, 0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "GST", 292, 492, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "Rate", 292, 482, 0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Quantity", 358, 492, 0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Rate", 410, 492, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "(Incl. of Tax)", 398, 482, 0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Rate", 470, 492, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "per", 509, 492, 0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Amount", 575, 492, 0f);
                    }
                    RowCount = RowCount + 1;
                }

                // The totals, HSN summary and footer use the area below y 223. When the last row
                // has gone lower than 185, that area is already taken by items. In that case this
                // page is closed with a total band, and a fresh page carrying only the header gets
                // the closing blocks. In that case RowStartPosition is reset to 470, so the tax lines
                // below start at the top of the empty item area.
                if (RowStartPosition < 185)
                {
                    // On the page being left, the separators stop at the total band, and the band
                    // lines at 223 and 210 are drawn. No totals are written into that band; the
                    // Total text and figures go only onto the last page.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 60f, 503f, 60f, 210f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 225f, 503f, 225f, 210f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 278f, 503f, 278f, 210f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310f, 503f, 310f, 210f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 369f, 798f, 369f, 210f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 430f, 503f, 430f, 210f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 488f, 503f, 488f, 210f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 518f, 503f, 518f, 210f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 223f, 580f, 223f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 210f, 580f, 210f);

                    doc.NewPage();
                    RowStartPosition = 470;

                    if (path == true)
                    {
                        OblazoPdf.DrawImage(writer, "Icons\\asian.png", 30f, 710f, 80f, 100f);
                    }

                    //Box
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 798f, 580f, 798f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 25f, 580f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 798f, 40f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580f, 798f, 580f, 25f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 503f, 580f, 503f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 480f, 580f, 480f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 768f, 580f, 768f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 370f, 738f, 580f, 738f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 698f, 370f, 698f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 600f, 370f, 600f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 480f, 798f, 480f, 738f);

                    // Header Data

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, voucherInfo.voucher.FirstOrDefault().VoucherSeries == null ? "" : voucherInfo.voucher.FirstOrDefault().VoucherSeries.ToUpper(), 315, 807, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15, 3, voucherInfo.voucher.FirstOrDefault().BusinessName.ToUpper(), 103, 782, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, (string.IsNullOrEmpty(voucherInfo.voucher.FirstOrDefault().BranchAdd1) ? "" : voucherInfo.voucher.FirstOrDefault().BranchAdd1.ToUpper()) + " " + (string.IsNullOrEmpty(voucherInfo.voucher.FirstOrDefault().BranchAdd2) ? "" : voucherInfo.voucher.FirstOrDefault().BranchAdd2.ToUpper()), 103, 768, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BranchCity + " (U.P.) " + voucherInfo.voucher.FirstOrDefault().BranchPincode, 103, 755, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN- " + voucherInfo.voucher.FirstOrDefault().BranchGSTIN, 103, 742, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "PAN- " + voucherInfo.voucher.FirstOrDefault().BusinessPAN, 103, 729, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone- " + voucherInfo.voucher.FirstOrDefault().BranchNum, 103, 716, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email- " + voucherInfo.voucher.FirstOrDefault().BranchEmail, 103, 703, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Invoice No- ", 375, 785, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Dated", 485, 785, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, voucher.FormatedNumber == null ? "" : voucher.FormatedNumber, 380, 770, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 490, 770, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Reference No. & Date", 375, 755, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "No", 380, 740, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Other Reference", 485, 755, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "", 490, 740, 0f);

                    //Sub Header
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Consignee (Ship to)", 42, 685, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().ShipTo == null ? "" : voucherInfo.voucher.FirstOrDefault().ShipTo, 42, 670, 0f);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("" + ShipToAdrress + "", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 42, 640, 300, 670, 12, 4);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 42, 628, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SState == null ? "" : voucherInfo.voucher.FirstOrDefault().SState, 90, 628, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 628, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SGSTCode == null ? "" : voucherInfo.voucher.FirstOrDefault().SGSTCode, 270, 628, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 42, 616, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SGSTIN == null ? "" : voucherInfo.voucher.FirstOrDefault().SGSTIN, 90, 616, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Phone- ", 200, 604, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SMobile == null ? "" : voucherInfo.voucher.FirstOrDefault().SMobile, 270, 604, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Email- ", 42, 604, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().SEmail == null ? "" : voucherInfo.voucher.FirstOrDefault().SEmail, 90, 604, 0f);

                    //Sub Header
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, "Buyer (Bill to)", 42, 590, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BillTo == null ? "" : voucherInfo.voucher.FirstOrDefault().BillTo, 42, 578, 0f);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("" + BillToAdrress + "", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 42, 554, 300, 578, 12, 4);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State- ", 42, 542, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BState == null ? "" : voucherInfo.voucher.FirstOrDefault().BState, 90, 542, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code- ", 200, 542, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BGSTCode == null ? "" : voucherInfo.voucher.FirstOrDefault().BGSTCode, 270, 542, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN- ", 42, 530, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BGSTIN == null ? "" : voucherInfo.voucher.FirstOrDefault().BGSTIN, 90, 530, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Phone- ", 200, 518, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BMobile == null ? "" : voucherInfo.voucher.FirstOrDefault().BMobile, 270, 518, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Email- ", 42, 518, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, voucherInfo.voucher.FirstOrDefault().BEmail == null ? "" : voucherInfo.voucher.FirstOrDefault().BEmail, 90, 518, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Sl", 41, 492, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No.", 41, 482, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "Description of Goods", 75, 492, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "HSN/SAC", 230, 492, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "GST", 292, 492, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "Rate", 292, 482, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Quantity", 358, 492, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Rate", 410, 492, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "(Incl. of Tax)", 398, 482, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Rate", 470, 492, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "per", 509, 492, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "Amount", 575, 492, 0f);

                }

                decimal GrandTotal = 0;
                // The buyer and branch GST codes decide the tax layout. Different codes print one
                // IGST line, and equal codes print CGST and SGST lines. Both GrandTotal forms also
                // add each line's TAmt and TaxableAmount.
                if (voucherInfo.voucher.FirstOrDefault().BGSTCode != voucherInfo.voucher.FirstOrDefault().BranchGSTCode)
                {
                    GrandTotal = voucherInfo.voucher.Sum(o => o.IAmt) + voucherInfo.voucher.Sum(o => o.TAmt) + voucherInfo.voucher.Sum(o => o.TaxableAmount);
                    // IGST takes the slot 33 points below the next row position, so the 22-point
                    // slot where CGST would go stays empty.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "IGST Output", 220, RowStartPosition - 33, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, Math.Round(voucherInfo.voucher.Sum(o => o.IAmt), 2).ToString("N2"), 575, RowStartPosition - 33, 0f);
                }
                else
                {
                    GrandTotal = voucherInfo.voucher.Sum(o => o.SAmt) + voucherInfo.voucher.Sum(o => o.CAmt) + voucherInfo.voucher.Sum(o => o.TAmt) + voucherInfo.voucher.Sum(o => o.TaxableAmount);
                    // The tax lines hang from the position after the last row: CGST 22 points
                    // below it, SGST 33 points and Round Off 55. After 10 rows on the page
                    // RowStartPosition is 310, which gives 288, 277 and 255.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "CGST Output", 220, RowStartPosition - 22, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, Math.Round(voucherInfo.voucher.Sum(o => o.CAmt), 2).ToString("N2"), 575, RowStartPosition - 22, 0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "SGST Output", 220, RowStartPosition - 33, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, Math.Round(voucherInfo.voucher.Sum(o => o.SAmt), 2).ToString("N2"), 575, RowStartPosition - 33, 0f);
                }
                
                // Round Off is the distance from the two-place total to the nearest whole number.
                // Math.Round on a decimal rounds halves to the even neighbour: 1234.567 gives 1235
                // - 1234.57 = 0.43, while 1234.50 gives -0.50 and 1235.50 gives 0.50. GrandTotal
                // itself is not printed and feeds only this figure.
                decimal RoundOff = Math.Round(GrandTotal) - Math.Round(GrandTotal, 2);


                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "Round Off", 220, RowStartPosition - 55, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, Math.Round(RoundOff, 2).ToString("N2"), 575, RowStartPosition - 55, 0f);
              
                // On the last page the column separators stop at the total band, 223 to 210, so
                // the summary blocks below get the full width.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 60f, 503f, 60f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 225f, 503f, 225f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 278f, 503f, 278f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310f, 503f, 310f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 369f, 798f, 369f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 430f, 503f, 430f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 488f, 503f, 488f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 518f, 503f, 518f, 210f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 223f, 580f, 223f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 210f, 580f, 210f);

                // The total band shows the summed quantity, put through Round(3), under the
                // Quantity column.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Total", 80, 213, 0f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, voucherInfo.voucher.Sum(o => o.Quantity).Round(3).ToString(), 365, 213, 0f);

                // The amount total sums each line's Amount field, while the rows above printed
                // TaxableAmount.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, Math.Round(voucherInfo.voucher.Sum(o => o.Amount), 2).ToString("N2"), 575, 213, 0f);

                // BGST and AGST share one running baseline that starts at 200 and drops 11 points
                // per entry, so AGST entries continue below the last BGST one. With two BGST
                // entries at 200 and 189, the first AGST entry goes to 178. A null name prints as
                // empty text.
                int BGSTRow = 200;
                foreach (var gst in voucherInfo.BGST)
                {
                    
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, gst.Name ?? "", 410, BGSTRow, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, gst.Amount.ToString("N2"), 575, BGSTRow, 0f);
                    BGSTRow = BGSTRow - 11;
                }
                foreach (var agst in voucherInfo.AGST)
                {
                    
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, agst.Name ?? "", 410, BGSTRow, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, agst.Amount.ToString("N2"), 575, BGSTRow, 0f);
                    BGSTRow = BGSTRow - 11;
                }

                // The HSN summary header spans y 183 to 160, with titles at 175 and the Rate and
                // Amount sub-labels at 163 under a divider at 173. Which tax columns appear
                // follows the same GST code comparison as the tax lines.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, "HSN/SAC", 160, 175, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Taxable", 345, 175, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Value", 340, 163, 0f);
                if (voucherInfo.voucher.FirstOrDefault().BGSTCode != voucherInfo.voucher.FirstOrDefault().BranchGSTCode)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Integrated Tax", 460, 175, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Rate", 410, 163, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Amount", 483, 163, 0f);
                    
                }
                else
                {
                    
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Central Tax", 420, 175, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Rate", 388, 163, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Amount", 433, 163, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "State Tax", 490, 175, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Rate", 468, 163, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Amount", 510, 163, 0f);


                   
                }
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, "Total", 545, 175, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, "Tax Amount", 545, 163, 0f);

                // HSN summary rows start at 150 and step down 10 points each.
                int HSNRow = 150;
                
               // Each pass draws one summary row and then redraws the table grid. The vertical
               // separators run from the header down to two points under the current row, so after
               // the last pass they reach under the last row. With no summary entries, no grid
               // line is drawn and only the header labels drawn before the loop remain.
               foreach (var hsn in voucherInfo.hsnSummary)
                {

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, hsn.HSNCode, 50, HSNRow, 0f);
                        // The taxable value and tax amounts in this table use the hi-IN currency
                        // format, unlike the N2 figures elsewhere on the invoice.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(myIndianCulture, "{0:C}", hsn.TaxableAmount), 357, HSNRow, 0f);

                        if (voucherInfo.voucher.FirstOrDefault().BGSTCode != voucherInfo.voucher.FirstOrDefault().BranchGSTCode)
                        {
                        // An interstate row prints the full GST rate beside the IGST amount, with
                        // separators at x 430 and 515.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, hsn.GSTPer.ToString(), 410, HSNRow, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(myIndianCulture, "{0:C}", hsn.IGST), 480, HSNRow, 0f);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 430f, 173f, 430f, HSNRow - 2);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 515f, 183f, 515f, HSNRow - 2);
                    }
                    else
                        {
                        // An intrastate row halves the rate for both the central and state
                        // columns, taking both from one value, so an 18 rate prints 9 in each. The
                        // CGST and SGST amounts, by contrast, come straight from the summary
                        // entry.
                        decimal CGSTPer, SGSTPer = CGSTPer = hsn.GSTPer.Round(2) / 2;
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, CGSTPer.ToString(), 390, HSNRow, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(myIndianCulture, "{0:C}", hsn.CGST), 435, HSNRow, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, SGSTPer.ToString(), 470, HSNRow, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(myIndianCulture, "{0:C}", hsn.SGST), 505, HSNRow, 0f);
                        
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 396f, 173f, 396f, HSNRow - 2);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 440f, 183f, 440f, HSNRow - 2);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 474f, 173f, 474f, HSNRow - 2);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 515f, 183f, 515f, HSNRow - 2);
                    }
                        // The last column shows the entry's Amount, under the Total Tax Amount
                        // heading.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(myIndianCulture, "{0:C}", hsn.Amount), 570, HSNRow, 0f);

               

                        // Every row gets its own underline two points below its baseline, at 148
                        // for the first entry and 138 for the second.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, HSNRow - 2, 580f, HSNRow - 2);
                        
                // These two verticals bound the Taxable Value column at x 305 and 360. The header
                // labels after them are drawn again on every pass, at the same spot.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 305f, 183f, 305f, HSNRow - 2);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360f, 183f, 360f, HSNRow - 2);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, "HSN/SAC", 160, 175, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Taxable", 345, 175, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Value", 340, 163, 0f);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 183f, 580f, 183f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 160f, 580f, 160f);


                
                // This divider runs only across the tax columns, separating their titles from the
                // Rate and Amount sub-labels.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 360f, 173f, 515f, 173f);
                    HSNRow = HSNRow - 10;
                }
                
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Amount Chargeable (in words)", 42, 200, 0f);
                // The amount in words is the Vouchers row's Amount passed through ConvertAmount,
                // with every occurrence of Only removed by Replace. It wraps within x 42 to 400
                // and y 180 to 200.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("" + ConvertAmount(voucher.Amount).Replace("Only", "") + "", FontFactory.GetFont("Helvetica-Bold", 9f, Font.NORMAL))), 42, 180, 400, 200, 10, 4);
              

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Tax Amount (in words) : ", 42, 120, 0f);
                // This converts the tax total (IGST, or CGST plus SGST) in the same way as the
                // line above.
                decimal TaxTotal = voucherInfo.voucher.FirstOrDefault().BGSTCode != voucherInfo.voucher.FirstOrDefault().BranchGSTCode ? voucherInfo.voucher.Sum(o => o.IAmt) : voucherInfo.voucher.Sum(o => o.CAmt) + voucherInfo.voucher.Sum(o => o.SAmt);
                // The tax words box spans x 150 to 570 between y 112 and 130, to the right of its
                // label.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk("" + ConvertAmount(TaxTotal).Replace("Only", "") + "", FontFactory.GetFont("Helvetica-Bold", 9f, Font.NORMAL))), 150, 112, 570, 130, 10, 4);



                // In the signature block, the seller name from the first line entry sits above
                // Authorised Signatory, right of the divider at x 304.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, "For " + voucherInfo.voucher.FirstOrDefault().BusinessName, 577, 66, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Company's Bank Details", 304, 110, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Bank Name", 304, 100, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "A/c No.", 304, 90, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Branch & IFS Code", 304, 80, 0f);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ":", 410, 100, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ":", 410, 90, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ":", 410, 80, 0f);


                // The bank details come from the first line entry, and each falls back to empty
                // text when null.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, voucherInfo.voucher.FirstOrDefault().Bank1Name ?? "", 420, 100, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, voucherInfo.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 420, 90, 0f);
                // Only one value prints on the Branch & IFS Code row: the branch when it is not
                // null, otherwise the IFSC, otherwise empty text.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, voucherInfo.voucher.FirstOrDefault().Bank1Branch ?? voucherInfo.voucher.FirstOrDefault().Bank1IFSC ?? "", 420, 80, 0f);

                // The horizontal at y 78 and the vertical at x 304 down to the frame bottom split
                // the footer into the declaration on the left and the signature area on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 304, 78, 580, 78);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 304, 78, 304, 25);


                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "Declaration", 42, 70, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "We declare that this invoice shows the actual price of the", 42, 60, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "goods described and that all particular are true and correct.", 42, 50, 0f);


                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "E. & O. E..", 575, 200, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Authorised Signatory", 550, 30, 0f);

               
                // These two footer lines sit at y 15, below the frame's bottom edge at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Oblazo Software", 42, 15, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, "This is a Computer Generated Invoice", 304, 15, 0f);
                // Turning this off stops doc.Close from also closing ms through the writer, so the
                // memory stream stays open after the document is finished.
                writer.CloseStream = false;
                // Closing the document completes the PDF in ms. Reading the bytes before this
                // point would give an incomplete file.
                doc.Close();
                byte[] bytes = ms.ToArray();
                return bytes;
            }
        }

    }
}
