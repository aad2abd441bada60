/*
 * Builds a packing-slip PDF for one voucher and returns it as a byte array. It reads the voucher
 * row and its printable lines from SQL Server. Each element is then drawn at absolute coordinates
 * on the page's direct content through the shared drawing helpers: first a boxed header with
 * branch, party, consignee and slip details, then a table of reels grouped by GSM and size. Rows
 * run downward from y 635 in 12-point steps. Every fiftieth row ends the page with a footer and
 * column rules, and the header is repeated on a new page. A closing block with the overall reel
 * count, total weight and signature text goes under the last row, and the document is then closed
 * into an in-memory stream.
 */
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web.Http;
using BusinessLogic.Models;
using Newtonsoft.Json.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.IO.Compression;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Expects a Vouchers row for id and at least one line from GetVoucher. Header fields are
        /// read directly from the first line, and slip fields from the voucher row. Request only
        /// supplies the connection string.
        /// </summary>
        public static byte[] CreatePackingSlipPdf(string id, System.Net.Http.HttpRequestMessage Request, string CopyName)
        {
            // The using block disposes the connection when the method returns, and also when
            // drawing throws.
            using (var connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper binds id to @Id and maps the row to Voucher, and FirstOrDefault yields
                // null when no row matches. This row supplies the slip number, date and vehicle
                // number.
                var oVocher = connection.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // These lines feed both the header, which reads the first line, and the table. By
                // the column each value is drawn under, Remark is the GSM, Remark2 plus Remark3
                // the size, and Weight the reel weight.
                var oPrintFormat = GetVoucher(id, connection);
                // A4 is 595 by 842 points. Everything below is placed at absolute positions on the
                // direct content, so these margins do not move any of it.
                var document = new Document(PageSize.A4, 25, 25, 25, 15);
                MemoryStream memoryStream = new MemoryStream();
                // The writer has to be attached before Open so that the pages it produces are
                // written into memoryStream.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                // DirectContent uses PDF coordinates with the origin at the bottom left, so a
                // larger y is higher on the page. The same object keeps drawing on whichever page
                // is current after NewPage.
                PdfContentByte under = writer.DirectContent;
                // Header frame: full-width rules at 800, 750 and 675 box the business block. The
                // verticals at x 205 and 410 split the 750–675 band into party, consignee and slip
                // cells. The rules at 660 and 645 enclose the column headings drawn at 650.
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, 800f, 560f, 800f);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, 750f, 560f, 750f);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, 675f, 560f, 675f);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 205f, 750f, 205f, 675f);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 410f, 750f, 410f, 675f);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, 660f, 560f, 660f);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, 645f, 560f, 645f);
                // The top strip between 800 and 750 holds the branch GSTIN at the left, the title
                // at x 295 (the midpoint of the 30–560 frame) and the phone near the right border.
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "GSTIN: " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 35f, 790, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 1, "PACKING SLIP", 295f, 790, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 2, "PH: 5550100", 555f, 790, 0);
                // The branch address at 758 sits under the business name at 773, and both are
                // anchored at x 295.
                OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + ", " + oPrintFormat.voucher.FirstOrDefault().BranchCity + ", " + oPrintFormat.voucher.FirstOrDefault().BranchState, 295f, 758, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 14, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName, 295f, 773, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 8, 3, "Party:", 35f, 740, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 8, 3, "Consignee:", 210f, 740, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().BillTo, 35f, 730, 0);
                // Optional address parts fall back to an empty string, so a missing part leaves a
                // blank line. The party column steps down 10 points per line, from 730 to 680.
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().BAddress1 ?? "", 35f, 720, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().BAddress2 ?? "", 35f, 710, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().BCity ?? "", 35f, 700, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "GSTIN  " + oPrintFormat.voucher.FirstOrDefault().BGSTIN, 35f, 690, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "State  " + oPrintFormat.voucher.FirstOrDefault().BState + '-' + oPrintFormat.voucher.FirstOrDefault().BGSTCode, 35f, 680, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().ShipTo, 210f, 730, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().SAddress1 ?? "", 210f, 720, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().SAddress2 ?? "", 210f, 710, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().SCity ?? "", 210f, 700, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "GSTIN  " + oPrintFormat.voucher.FirstOrDefault().SGSTIN, 210f, 690, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "State  " + oPrintFormat.voucher.FirstOrDefault().SState + '-' + oPrintFormat.voucher.FirstOrDefault().SGSTCode, 210f, 680, 0);
                // Slip details fill the right cell from x 420 in 15-point steps: 735, 720 and 705,
                // with 690 left for the invoice number.
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Pck.Slip No.: " + oVocher.ReferenceNumber, 420f, 735, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Pck.Slip Dt.: " + oVocher.VoucherDate.ToString(), 420f, 720, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Truck No.: " + oVocher.TransportVehicleNumber, 420f, 705, 0);
                // The first line's Prefix picks the invoice-number prefix. The three checks are
                // independent and case-sensitive, so a Prefix matching none of them leaves the 690
                // slot empty.
                if (oPrintFormat.voucher.FirstOrDefault().Prefix == "WHITE")
                {
                    OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Invoice No.: W2020-21/" + oVocher.ReferenceNumber, 420f, 690, 0);
                }
                if (oPrintFormat.voucher.FirstOrDefault().Prefix == "KRAFT")
                {
                    OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Invoice No.: 2020-21/" + oVocher.ReferenceNumber, 420f, 690, 0);
                }
                if (oPrintFormat.voucher.FirstOrDefault().Prefix == "STEEL")
                {
                    OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Invoice No.: S2020-21/" + oVocher.ReferenceNumber, 420f, 690, 0);
                }
                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Please Find below the details of reels sent to you.", 35f, 665f, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "S.No.", 50f, 650, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "GSM", 100f, 650, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "Size", 165f, 650, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "Weight", 235f, 650, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "Item", 313f, 650, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "Total Reels", 403f, 650, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "Total Weight", 500f, 650, 0);
                // count is the y of the current group's first row, starting 10 points under the
                // heading rule at 645. total is the height used so far inside that group, and i is
                // the running serial across all pages.
                int count = 635;
                int i = 1;
                int total = 0;
                int pendingReq = 0;
                // groupStart begins at 1, so the first line always opens a group.
                int groupStart = 1;
                int pageNo = 1;
                // size and gsm hold the previous line's keys.
                string size = "", gsm = "";
                // Sorting by GSM and then by size makes the lines of each group contiguous. That
                // is what allows a whole group to be printed once, when its first line comes up.
                foreach (var item in oPrintFormat.voucher.OrderBy(o => o.Remark).ThenBy(o => o.Remark2))
                {
                    // A change in either key starts a new group.
                    if (size != item.Remark2 || gsm != item.Remark) groupStart = 1;
                    size = item.Remark2;
                    // The GSM label is drawn only when the GSM changes. It therefore appears
                    // beside the first row of that GSM's first size group, and later sizes under
                    // the same GSM leave the column blank.
                    if (gsm != item.Remark)
                    {
                        OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 1, item.Remark, 100f, count, 0);
                        gsm = item.Remark;
                    }
                    // total is reset for every line, so a line that does not start a group adds no
                    // height.
                    total = 0;
                    // size was just copied from item.Remark2, so this branch depends only on
                    // groupStart. The whole group is drawn at its first line and skipped for the
                    // group's other lines.
                    if (size == item.Remark2 && groupStart == 1)
                    {
                        if (groupStart == 1)
                        {
                            // Group figures are computed over the full list by matching both keys.
                            // They cover every reel of the group, including rows that a page break
                            // moves to the next page, and are drawn level with the group's first
                            // row.
                            OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 1, oPrintFormat.voucher.Count(o => o.Remark2 == size && o.Remark == gsm) + " Reels", 403f, count - total, 0);
                            OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 1, oPrintFormat.voucher.Where(o => o.Remark2 == size && o.Remark == gsm).Sum(o => o.Weight).Round().ToString(), 500f, count - total, 0);
                            OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 1, item.Remark2 + " " + item.Remark3, 165f, count - total, 0);
                        }
                        // Draws one row per reel of the group, each 12 points below the last, at y
                        // count - total.
                        foreach (var item2 in oPrintFormat.voucher.Where(o => o.Remark2 == item.Remark2 && o.Remark == item.Remark))
                        {
                            OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 1, i.ToString(), 50f, count - total, 0);
                            // The name comes from the group's first line (item), not from item2,
                            // so every row in the group shows that same name.
                            OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 1, item.ItemName, 313f, count - total, 0);
                            OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 1, item2.Weight.Round().ToString() + " Kgs", 235f, count - total, 0);
                            pendingReq++;
                            // Example: a group of three starting at 635 prints rows at 635, 623
                            // and 611 and finishes with total 36.
                            total += 12;
                            // This is checked after row i is drawn, so each page holds 50 rows.
                            // The 50th row sits at 635 - 49 × 12 = 47, just above the border at 40
                            // and the footer at 30. If the 50th row is the last one, the break
                            // still happens, and the closing block lands on a page that holds only
                            // the header.
                            if (i % 50 == 0)
                            {
                                // Before leaving the page, draws the footer at y 30, the column
                                // dividers from 660 down to 40, and the left, bottom and right
                                // borders.
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 0, "Oblazo Software", 30, 30, 0);
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 2, "Page " + pageNo.ToString(), 560, 30, 0);
                                pageNo++;
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 70, 660, 70, 40);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 130, 660, 130, 40);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 200, 660, 200, 40);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 270, 660, 270, 40);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 356, 660, 356, 40);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 450, 660, 450, 40);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30, 800, 30, 40);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30, 40, 560, 40);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 560, 800, 560, 40);
                                // Moves drawing to a fresh page. The lines that follow repeat the
                                // page-one header so that the new page stands on its own.
                                document.NewPage();
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, 800f, 560f, 800f);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, 750f, 560f, 750f);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, 675f, 560f, 675f);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 205f, 750f, 205f, 675f);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 410f, 750f, 410f, 675f);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, 660f, 560f, 660f);
                                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, 645f, 560f, 645f);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "GSTIN: " + oPrintFormat.voucher.FirstOrDefault().BranchGSTIN, 35f, 790, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 1, "PACKING SLIP", 295f, 790, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 2, "PH: " + oPrintFormat.voucher.FirstOrDefault().BranchNum, 555f, 790, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 1, oPrintFormat.voucher.FirstOrDefault().BranchAdd1 + ", " + oPrintFormat.voucher.FirstOrDefault().BranchCity + ", " + oPrintFormat.voucher.FirstOrDefault().BranchState, 295f, 758, 0);
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 14, 1, oPrintFormat.voucher.FirstOrDefault().BusinessName, 295f, 773, 0);
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 8, 3, "Party:", 35f, 740, 0);
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 8, 3, "Consignee:", 210f, 740, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().BillTo, 35f, 730, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().BAddress1 ?? "", 35f, 720, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().BAddress2 ?? "", 35f, 710, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().BCity, 35f, 700, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "GSTIN  " + oPrintFormat.voucher.FirstOrDefault().BGSTIN, 35f, 690, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "State  " + oPrintFormat.voucher.FirstOrDefault().BState + '-' + oPrintFormat.voucher.FirstOrDefault().BGSTCode, 35f, 680, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().ShipTo, 210f, 730, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().SAddress1 ?? "", 210f, 720, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().SAddress2 ?? "", 210f, 710, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, oPrintFormat.voucher.FirstOrDefault().SCity, 210f, 700, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "GSTIN  " + oPrintFormat.voucher.FirstOrDefault().SGSTIN, 210f, 690, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "State  " + oPrintFormat.voucher.FirstOrDefault().SState + '-' + oPrintFormat.voucher.FirstOrDefault().SGSTCode, 210f, 680, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Pck.Slip No.: " + oVocher.ReferenceNumber, 420f, 735, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Pck.Slip Dt.: " + oVocher.VoucherDate.ToString(), 420f, 720, 0);
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Truck No.: " + oVocher.TransportVehicleNumber, 420f, 705, 0);
                                if (oPrintFormat.voucher.FirstOrDefault().Prefix == "WHITE")
                                {
                                    OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Invoice No.: W2020-21/" + oVocher.ReferenceNumber, 420f, 690, 0);
                                }
                                if (oPrintFormat.voucher.FirstOrDefault().Prefix == "KRAFT")
                                {
                                    OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Invoice No.: 2020-21/" + oVocher.ReferenceNumber, 420f, 690, 0);
                                }
                                if (oPrintFormat.voucher.FirstOrDefault().Prefix == "STEEL")
                                {
                                    OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Invoice No.: S2020-21/" + oVocher.ReferenceNumber, 420f, 690, 0);
                                }
                                OblazoPdf.DrawText(under, "", "", "0,0,0", 8, 3, "Please Find below the details of reels sent to you.", 35f, 665f, 0);
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "S.No.", 50f, 650, 0);
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "GSM", 100f, 650, 0);
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "Size", 165f, 650, 0);
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "Weight", 235f, 650, 0);
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "Item", 313f, 650, 0);
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "Total Reels", 403f, 650, 0);
                                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 1, "Total Weight", 500f, 650, 0);
                                // Rows resume at the top of the table, and the next row of the
                                // current group lands at 635. That group's GSM, size and total
                                // labels stay on the previous page, so its continuing rows carry
                                // no group labels.
                                count = 635;
                                total = 0;
                            }

                            // The serial keeps counting across pages, and the 50-row check relies
                            // on it.
                            i++;
                        }
                        // Marks the group as printed, so its remaining lines in the outer loop
                        // draw only the separator.
                        groupStart = 0;
                    }
                    // Separator 2 points below the last row's baseline. With count 635 and total
                    // 36 it falls at 609. For lines that do not start a group, total is 0, so this
                    // line is drawn again at the same y (count + 10).
                    OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, count - total + 10, 560f, count - total + 10);
                    pendingReq = 0;
                    // count now marks where the next group's first row goes, 12 points below the
                    // last row (599 in the example).
                    count -= total;
                }
                // Adding 10 puts count back on the last separator's y (609 in the example). That y
                // becomes the top edge of the closing block.
                count += 10;
                // The closing block hangs 10 to 32 points below that edge: signature text at the
                // right, overall reel count and total weight at the left.
                OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 2, "For " + oPrintFormat.voucher.FirstOrDefault().BusinessName, 555f, count - 10, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 2, "Authorized Signatory", 555f, count - 32, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 0, "TOTAL REELS: ", 35f, count - 10, 0);
                OblazoPdf.DrawText(under, "", "", "0,0,0", 9, 0, "TOTAL WT: ", 35f, count - 30, 0);
                // These totals cover every line in the list, not only the rows on the current
                // page.
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 0, oPrintFormat.voucher.Count().ToString(), 100f, count - 10, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 0, oPrintFormat.voucher.Sum(o => o.Weight).Round().ToString(), 85f, count - 30, 0);

                // The final footer sits 45 points below the edge, which is 10 points under the
                // frame bottom at count - 35.
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 0, "Oblazo Software", 30f, count - 45, 0);
                OblazoPdf.DrawText(under, "Bold", "", "0,0,0", 9, 2, "Page " + pageNo.ToString(), 560f, count - 45, 0);
                // Closes the frame with a rule at the edge, side borders from 800 down to count -
                // 35 and a bottom rule there. The column dividers stop at the edge, so the closing
                // block is not split into columns.
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, count, 560f, count);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, 800f, 30f, count - 35);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 560f, 800f, 560f, count - 35);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 30f, count - 35, 560f, count - 35);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 70, 660, 70, count);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 130, 660, 130, count);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 200, 660, 200, count);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 270, 660, 270, count);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 356, 660, 356, count);
                OblazoPdf.DrawLine(under, "0,0,0", 1f, 450, 660, 450, count);
                // Without this, closing the document would also close memoryStream through the
                // writer.
                writer.CloseStream = false;
                // Close has to come before ToArray because it finishes the last page and writes
                // the PDF trailer. Bytes read earlier would form an incomplete file.
                document.Close();
                // ToArray returns a copy of everything written to the stream.
                return memoryStream.ToArray();
            }
        }
    }
}
