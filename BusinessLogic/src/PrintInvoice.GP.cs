/*
 * Renders one voucher as an A5 PDF invoice and returns the file as bytes. GP opens a database
 * connection chosen from the request, loads the voucher row and the print data from GetVoucher,
 * then places every label, value, line and shaded box at fixed page coordinates through the
 * OblazoPdf drawing helpers. Header, party and bank or reference fields come from the first
 * element of the print data's voucher list. The item table walks all elements in Serial order and
 * starts a new page, repeating the header block, whenever the row cursor runs low. Totals, the HSN
 * tax summary, the tax breakdown, round-off, the amount in words and the terms are drawn once, on
 * the last page.
 */
using BusinessLogic.Models;
using ClosedXML.Excel;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF for voucher id; CopyName is drawn above the invoice details on
        /// every page. Utility.GetDbConnectionString picks the connection string from Request, so
        /// which database is read depends on the calling request.
        /// </summary>
        public static byte[] GP(string id, HttpRequestMessage Request, string CopyName)
        {

            // Both queries below run on this connection, which is disposed when the using block
            // ends, after the PDF bytes have been copied out.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                // Dapper maps the Vouchers row with this Id to Voucher. FirstOrDefault yields null
                // when no row matches, and the later reads of FormatedNumber, VoucherDate and
                // Amount on listData then throw a NullReferenceException. The invoice number, date
                // and net total all come from this row, not from the print data.
                var listData = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // GetVoucher supplies the collections drawn below: voucher, whose elements carry
                // both item values and the header, party and bank fields, plus hsnSummary, BGST
                // and AGST. Header fields are read from voucher.FirstOrDefault(), so an empty
                // voucher list makes the first such read throw.
                var GetPrintFormatData = GetVoucher(id, db);
                var Hnd = new CultureInfo("hi-IN");
                // PageSize.A5 is 420 by 595 points, and the 15-point margins match the outer frame
                // drawn later from x 15 to 405. Everything below is drawn at absolute positions on
                // the direct content, so the margins do not shift any of it.
                Document doc = new Document(PageSize.A5, 15f, 15f, 15f, 15f);
                // The PDF is written into this in-memory stream and copied out at the end.
                MemoryStream ms = new MemoryStream();


                // The writer binds doc to ms and must exist before doc.Open(), so that page
                // content has somewhere to go.
                PdfWriter writer = PdfWriter.GetInstance(doc, ms);


                // Opening the document creates the first page. After each later doc.NewPage() the
                // same cb draws on the new page.
                doc.Open();

                // Direct content uses PDF coordinates, where y grows upward from the bottom edge.
                // That is why each table row moves down the page by subtracting from y.
                PdfContentByte cb = writer.DirectContent;


                //Line Header start
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "GSTIN : ", 13, 580);
                // The header block puts the branch GSTIN and state code at the top left and the
                // mobile number at the top right, then the series title, business name, branch
                // address and a fixed text line, all at x 210, half the 420-point page width. The
                // same block is drawn again on every continuation page.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchGSTIN ?? "", 43, 580);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "State Code : ", 13, 570);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchGSTCode, 53, 570);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, "Mobile : ", 310, 577);

                // A null BranchNum prints as an empty string, so the "Mobile :" label still
                // appears on its own.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchNum ?? "", 340, 577);

                // The title is the voucher series name at size 13 on the first page; the
                // continuation-page copies use size 10.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 1, GetPrintFormatData.voucher.FirstOrDefault().VoucherSeries ?? "", 210, 575);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15, 1, GetPrintFormatData.voucher.FirstOrDefault().BusinessName ?? "", 210, 555);
                // The two branch address lines are joined by a space, and a null part contributes
                // nothing.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, GetPrintFormatData.voucher.FirstOrDefault().BranchAdd1 + " " + GetPrintFormatData.voucher.FirstOrDefault().BranchAdd2, 210, 535);
                // This line is drawn exactly as written and is not read from the voucher data.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, "XX-SAMPLECITY-000000", 210, 515);
                // CopyName sits at x 404, against the right edge of the frame, just above its top
                // line at y 502.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, CopyName, 404, 506);

                // The invoice detail labels form a column at x 17, 12 points apart from y 491 down
                // to 455. Their values sit at x 95, and "Reverse Charges" always shows the fixed
                // value "No".
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Reverse Charges :", 17, 491);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Invoice No. :", 17, 479);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Invoice Date :", 17, 467);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State :", 17, 455);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code :", 140, 455);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "No", 95, 491);
                // The invoice number shown is FormatedNumber from the Vouchers row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, listData.FormatedNumber ?? "", 95, 479);
                // The date goes through Utility.ToDate and is printed as a two-digit day, an
                // abbreviated month name and a four-digit year, with month names taken from the
                // current thread culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, Utility.ToDate(listData.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 95, 467);
                // The state name and code on this line belong to the branch, not to either party.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchState ?? "", 50, 455);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchGSTCode ?? "", 190, 455);

                // The right-hand column depends on an exact, case-sensitive match of VoucherSeries
                // with "Debit Note". A debit note shows its reference number and the date it
                // refers to; any other series shows the first bank account's number, IFSC, name
                // and branch.
                if (GetPrintFormatData.voucher.FirstOrDefault().VoucherSeries == "Debit Note")
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Reff No. :", 215, 479);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Dated :", 215, 467);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().VRef ?? "", 270, 479);
                    // VDated goes through Utility.ToDate and uses the same date pattern as the
                    // invoice date.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, Utility.ToDate(GetPrintFormatData.voucher.FirstOrDefault().VDated).ToString("dd-MMM-yyyy") ?? "", 270, 467);
                }
                else
                {
                    // Bank labels sit at x 215 and their values at x 270, using the same 12-point
                    // row spacing as the left column.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Bank Detail :", 215, 491);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Account :", 215, 479);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IFSC :", 215, 467);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Bank Name :", 215, 455);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 270, 479);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().Bank1IFSC ?? "", 270, 467);
                    // Name and branch are joined with ", ", so the comma appears even when both
                    // values are empty.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().Bank1Name + ", " + GetPrintFormatData.voucher.FirstOrDefault().Bank1Branch, 270, 455);
                }

                // A box with the colour strings 211,211,211 and 0,0,0 spans x 15–405 and y
                // 440–450, behind the two party-block titles. Its four coordinate pairs are the
                // corners, listed in order around the box.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 440, 405, 440, 405, 450, 15, 450, 0.5f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Details of Receiver | Billed to", 45, 442);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Details of Consignee | Shipped to", 240, 442);

                // Each party address is built from two address lines and the city, joined by
                // single spaces; a null part adds nothing, but its separating space stays. These
                // strings are reused unchanged on the extra totals page.
                string BAdd = GetPrintFormatData.voucher.FirstOrDefault().BAddress1 + " " + GetPrintFormatData.voucher.FirstOrDefault().BAddress2 + " " + GetPrintFormatData.voucher.FirstOrDefault().BCity;
                string SAdd = GetPrintFormatData.voucher.FirstOrDefault().SAddress1 + " " + GetPrintFormatData.voucher.FirstOrDefault().SAddress2 + " " + GetPrintFormatData.voucher.FirstOrDefault().SCity;

                // The billed-to labels sit at x 17 with their values at x 55. The shipped-to block
                // repeats this layout at x 212 and 250, and the vertical line at x 210 separates
                // the two blocks.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Name", 17, 428);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 17, 416);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mob No.", 17, 392);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 17, 380);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 17, 368);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 127, 368);

                // BillTo is the party name printed on the Name row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BillTo ?? "", 55, 428);

                // The billed-to address is upper-cased and wrapped inside the region from x 55 to
                // 210 between y 404 and 428. That region lies between the Address label row and
                // the Mob No. row at y 392.
                OblazoPdf.DrawColumnText(cb, new Phrase(new iTextSharp.text.Chunk(BAdd.ToUpper(), FontFactory.GetFont("Helvetica", 8, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 55, 428, 210, 404, 12, Element.ALIGN_TOP);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BMobile ?? "", 55, 392);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BGSTIN ?? "", 55, 380);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BState ?? "", 55, 368);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BGSTCode ?? "", 175, 368);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Name", 212, 428);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 212, 416);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mob No.", 212, 392);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 212, 380);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 212, 368);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 322, 368);

                // ShipTo is the consignee name, placed at the same height as BillTo.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().ShipTo ?? "", 250, 428);

                // The shipped-to address is wrapped the same way, in the region from x 250 to 405.
                OblazoPdf.DrawColumnText(cb, new Phrase(new iTextSharp.text.Chunk(SAdd.ToUpper(), FontFactory.GetFont("Helvetica", 8, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 250, 428, 405, 404, 12, Element.ALIGN_TOP);


                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SMobile ?? "", 250, 392);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SGSTIN ?? "", 250, 380);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SState ?? "", 250, 368);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SGSTCode ?? "", 370, 368);

                // StarCount starts as the number of item lines and sets the height of the shaded
                // Amount column. With more than 8 lines the column runs to the frame bottom at y
                // 25; otherwise it stops at y 160, where the totals band begins. The threshold
                // matches the row pitch: 8 rows from y 342 leave the cursor at 166, below the 180
                // limit checked after the loop, so the totals move to another page and this page's
                // rows need the full height.
                int StarCount = GetPrintFormatData.voucher.Count();
                if (StarCount > 8)
                {

                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 25, 405, 25, 405, 365, 355, 365, 0.5f);
                }
                else
                {
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 160, 405, 160, 405, 365, 355, 365, 0.5f);
                }

                //Second Rectangle
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 350, 405, 350, 405, 365, 15, 365, 0.5f);

                // The column headings sit on the grey band from y 350 to 365. S.No. gets font 6
                // and an extra 90 argument, and "HSN Code" is split over two lines, because these
                // columns are narrow: S.No. spans only x 15 to 27.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 6, 0, "S.No.", 20, 351, 90);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, "Description", 30, 354);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "HSN", 225, 358);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "Code", 225, 351);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "UOM", 265, 354);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Qty", 305, 354);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Rate", 335, 354);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Amount", 385, 354);

                // This is the row cursor. The first item baseline is at y 342, just under the
                // heading band, and each row moves it down by 22 points.
                int y = 342;


                //Row
                int rowCount = 1;
                // Items are drawn in Serial order. rowCount gives the printed serial number and is
                // only ever incremented, so numbering continues across pages.
                foreach (var item in GetPrintFormatData.voucher.OrderBy(o => o.Serial))
                {

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, rowCount.ToString(), 25, y);
                    // The description uses Remark2 when it is non-empty; otherwise it uses
                    // ItemName and Remark joined by a space. The text wraps inside a box from x 30
                    // to 157 that reaches 12 points above and below the row baseline.
                    if (!string.IsNullOrEmpty(item.Remark2))
                    {
                        OblazoPdf.DrawColumnText(cb, new Phrase(new iTextSharp.text.Chunk(item.Remark2 ?? "", FontFactory.GetFont("Helvetica", 8, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 30, y - 12, 157, y + 12, 12, Element.ALIGN_TOP);
                    }
                    else
                    {
                        OblazoPdf.DrawColumnText(cb, new Phrase(new iTextSharp.text.Chunk(item.ItemName + " " + item.Remark, FontFactory.GetFont("Helvetica", 8, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 30, y - 12, 157, y + 12, 12, Element.ALIGN_TOP);
                    }
                    // HSN code and Variant sit under the HSN and UOM headings. Quantity, rate and
                    // amount are each rounded to 2 decimals and formatted with IndianCurrency
                    // before drawing.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 1, item.HSNCode ?? "", 230, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 1, item.Variant ?? "", 265, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.Round(item.Quantity, 2).IndianCurrency(), 310, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.Round(item.Rate, 2).IndianCurrency(), 352, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, Extensions.Round(item.Amount, 2).IndianCurrency(), 400, y);

                    // The cursor advances before the page check, so y already holds the slot the
                    // next item would use.
                    y -= 22;
                    rowCount++;

                    // A page break happens when the next slot would fall below y 30. After n rows
                    // y is 342 − 22n, which first drops below 30 at n = 15 (y = 12). Each page
                    // therefore holds 15 item rows, and the 16th item starts the new page at y
                    // 342.
                    if (y < 30)
                    {
                        // Before leaving the page, the column dividers and outer frame are drawn
                        // down to y 25, because this page gets no totals band. The line at x 210
                        // starts at y 502, so it also splits the billed-to and shipped-to blocks.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 27, 365, 27, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 210, 502, 210, 25); //1St Bracket
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 247, 365, 247, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 283, 365, 283, 25); //2Nd Bracket
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 312, 365, 312, 25); //3Rd Bracket
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355, 365, 355, 25); //4Th Bracket

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 502, 405, 502);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 502);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 502);


                        // NewPage moves cb to a fresh page. The rest of this block redraws the
                        // header, invoice details, party blocks and table headings, so the
                        // continuing rows keep their context.
                        doc.NewPage();
                        y = 342;
                        // StarCount is reduced by rowCount to choose the height of the shaded
                        // Amount column on this page. For example, with 20 items the first break
                        // happens when rowCount is 16, leaving StarCount at 4, so the shaded
                        // column stops at y 160.
                        StarCount = StarCount - rowCount;
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "GSTIN : ", 13, 580);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchGSTIN ?? "", 43, 580);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "State Code : ", 13, 570);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchGSTCode, 53, 570);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, "Mobile : ", 310, 577);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchNum ?? "", 340, 577);

                        // The continuation-page title uses size 10 instead of the first page's 13.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, GetPrintFormatData.voucher.FirstOrDefault().VoucherSeries ?? "", 210, 575);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15, 1, GetPrintFormatData.voucher.FirstOrDefault().BusinessName ?? "", 210, 555);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, GetPrintFormatData.voucher.FirstOrDefault().BranchAdd1 + " " + GetPrintFormatData.voucher.FirstOrDefault().BranchAdd2, 210, 535);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, "XX-SAMPLECITY-000000", 210, 515);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, CopyName, 404, 506);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Reverse Charges :", 17, 491);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Invoice No. :", 17, 479);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Invoice Date :", 17, 467);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State :", 17, 455);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code :", 140, 455);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "No", 95, 491);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, listData.FormatedNumber ?? "", 95, 479);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, Utility.ToDate(listData.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 95, 467);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchState ?? "", 50, 455);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchGSTCode ?? "", 190, 455);

                        // The same debit-note or bank-detail choice is made as on the first page.
                        if (GetPrintFormatData.voucher.FirstOrDefault().VoucherSeries == "Debit Note")
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Reff No. :", 215, 479);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Dated :", 215, 467);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().VRef ?? "", 270, 479);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, Utility.ToDate(GetPrintFormatData.voucher.FirstOrDefault().VDated).ToString("dd-MMM-yyyy") ?? "", 270, 467);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Bank Detail :", 215, 491);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Account :", 215, 479);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IFSC :", 215, 467);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Bank Name :", 215, 455);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 270, 479);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().Bank1IFSC ?? "", 270, 467);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().Bank1Name + ", " + GetPrintFormatData.voucher.FirstOrDefault().Bank1Branch, 270, 455);
                        }

                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 440, 405, 440, 405, 450, 15, 450, 0.5f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Details of Receiver | Billed to", 45, 442);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Details of Consignee | Shipped to", 240, 442);

                        // The addresses are rebuilt from the same first voucher element, so the
                        // text matches the first page.
                        BAdd = GetPrintFormatData.voucher.FirstOrDefault().BAddress1 + " " + GetPrintFormatData.voucher.FirstOrDefault().BAddress2 + " " + GetPrintFormatData.voucher.FirstOrDefault().BCity;
                        SAdd = GetPrintFormatData.voucher.FirstOrDefault().SAddress1 + " " + GetPrintFormatData.voucher.FirstOrDefault().SAddress2 + " " + GetPrintFormatData.voucher.FirstOrDefault().SCity;

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Name", 17, 428);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 17, 416);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mob No.", 17, 392);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 17, 380);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 17, 368);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 127, 368);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BillTo ?? "", 55, 428);

                        OblazoPdf.DrawColumnText(cb, new Phrase(new iTextSharp.text.Chunk(BAdd.ToUpper(), FontFactory.GetFont("Helvetica", 8, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 55, 428, 210, 404, 12, Element.ALIGN_TOP);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BMobile ?? "", 55, 392);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BGSTIN ?? "", 55, 380);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BState ?? "", 55, 368);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BGSTCode ?? "", 175, 368);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Name", 212, 428);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 212, 416);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mob No.", 212, 392);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 212, 380);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 212, 368);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 322, 368);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().ShipTo ?? "", 250, 428);

                        OblazoPdf.DrawColumnText(cb, new Phrase(new iTextSharp.text.Chunk(SAdd.ToUpper(), FontFactory.GetFont("Helvetica", 8, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 250, 428, 405, 404, 12, Element.ALIGN_TOP);


                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SMobile ?? "", 250, 392);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SGSTIN ?? "", 250, 380);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SState ?? "", 250, 368);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SGSTCode ?? "", 370, 368);

                        // The same height rule as on the first page is applied, using the reduced
                        // StarCount.
                        if (StarCount > 8)
                        {

                            OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 25, 405, 25, 405, 365, 355, 365, 0.5f);
                        }
                        else
                        {
                            OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 160, 405, 160, 405, 365, 355, 365, 0.5f);
                        }

                        //Second Rectangle
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 350, 405, 350, 405, 365, 15, 365, 0.5f);

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 6, 0, "S.No.", 20, 351, 90);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, "Description", 30, 354);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "HSN", 225, 358);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "Code", 225, 351);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "UOM", 265, 354);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Qty", 305, 354);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Rate", 335, 354);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Amount", 385, 354);

                    }
                }

                // The totals block needs the space from y 175 down to 25. If the cursor is below
                // 180 after the last row, the current page is closed with full-height column lines
                // and a frame, and the totals go on an extra page that repeats the header and
                // party blocks but has no item rows. For example, 7 rows leave y at 188 and the
                // totals stay; 8 rows leave 166 and force the extra page.
                if (y < 180)
                {
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 27, 365, 27, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 210, 502, 210, 25); //1St Bracket
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 247, 365, 247, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 283, 365, 283, 25); //2Nd Bracket
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 312, 365, 312, 25); //3Rd Bracket
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355, 365, 355, 25); //4Th Bracket

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 502, 405, 502);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 502);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 502);


                    doc.NewPage();
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "GSTIN : ", 13, 580);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchGSTIN ?? "", 43, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "State Code : ", 13, 570);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchGSTCode, 53, 570);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, "Mobile : ", 310, 577);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchNum ?? "", 340, 577);

                    // Size 10, as on the continuation pages.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, GetPrintFormatData.voucher.FirstOrDefault().VoucherSeries ?? "", 210, 575);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15, 1, GetPrintFormatData.voucher.FirstOrDefault().BusinessName ?? "", 210, 555);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, GetPrintFormatData.voucher.FirstOrDefault().BranchAdd1 + " " + GetPrintFormatData.voucher.FirstOrDefault().BranchAdd2, 210, 535);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, "XX-SAMPLECITY-000000", 210, 515);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, CopyName, 404, 506);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Reverse Charges :", 17, 491);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Invoice No. :", 17, 479);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Invoice Date :", 17, 467);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State :", 17, 455);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code :", 140, 455);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "No", 95, 491);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, listData.FormatedNumber ?? "", 95, 479);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, Utility.ToDate(listData.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 95, 467);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchState ?? "", 50, 455);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BranchGSTCode ?? "", 190, 455);

                    if (GetPrintFormatData.voucher.FirstOrDefault().VoucherSeries == "Debit Note")
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Reff No. :", 215, 479);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Dated :", 215, 467);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().VRef ?? "", 270, 479);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, Utility.ToDate(GetPrintFormatData.voucher.FirstOrDefault().VDated).ToString("dd-MMM-yyyy") ?? "", 270, 467);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Bank Detail :", 215, 491);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Account :", 215, 479);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IFSC :", 215, 467);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Bank Name :", 215, 455);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 270, 479);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().Bank1IFSC ?? "", 270, 467);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().Bank1Name + ", " + GetPrintFormatData.voucher.FirstOrDefault().Bank1Branch, 270, 455);
                    }

                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 440, 405, 440, 405, 450, 15, 450, 0.5f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Details of Receiver | Billed to", 45, 442);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Details of Consignee | Shipped to", 240, 442);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Name", 17, 428);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 17, 416);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mob No.", 17, 392);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 17, 380);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 17, 368);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 127, 368);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BillTo ?? "", 55, 428);

                    // BAdd and SAdd from earlier are reused here without being rebuilt.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new iTextSharp.text.Chunk(BAdd.ToUpper(), FontFactory.GetFont("Helvetica", 8, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 55, 428, 210, 404, 12, Element.ALIGN_TOP);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BMobile ?? "", 55, 392);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BGSTIN ?? "", 55, 380);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BState ?? "", 55, 368);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().BGSTCode ?? "", 175, 368);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Name", 212, 428);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 212, 416);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mob No.", 212, 392);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 212, 380);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 212, 368);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 322, 368);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().ShipTo ?? "", 250, 428);

                    OblazoPdf.DrawColumnText(cb, new Phrase(new iTextSharp.text.Chunk(SAdd.ToUpper(), FontFactory.GetFont("Helvetica", 8, iTextSharp.text.Font.NORMAL, BaseColor.Black))), 250, 428, 405, 404, 12, Element.ALIGN_TOP);


                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SMobile ?? "", 250, 392);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SGSTIN ?? "", 250, 380);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SState ?? "", 250, 368);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, GetPrintFormatData.voucher.FirstOrDefault().SGSTCode ?? "", 370, 368);

                    // On this extra page the shaded Amount column always stops at y 160, above the
                    // totals band.
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 160, 405, 160, 405, 365, 355, 365, 0.5f);

                    //Second Rectangle
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 350, 405, 350, 405, 365, 15, 365, 0.5f);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 6, 0, "S.No.", 20, 351, 90);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 0, "Description", 30, 354);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "HSN", 225, 358);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "Code", 225, 351);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, "UOM", 265, 354);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Qty", 305, 354);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Rate", 335, 354);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Amount", 385, 354);

                }
                //Scecond Rectangle end

                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 160, 405, 160, 405, 175, 15, 175, 0.5f);
                // The totals band runs from y 160 to 175. The dividers at x 27, 210, 247, 283, 312
                // and 355 separate S.No., Description, HSN, UOM, Qty, Rate and Amount, and on the
                // last page they end at the band's bottom edge.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 27, 365, 27, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 210, 502, 210, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 247, 365, 247, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 283, 365, 283, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 312, 365, 312, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355, 365, 355, 160);

                // The quantity and amount totals sum every item line of the voucher, not only the
                // rows on the last page, and are rounded to 2 decimals.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, Extensions.Round(GetPrintFormatData.voucher.Sum(o => o.Quantity), 2).IndianCurrency(), 310, 164);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, Extensions.Round(GetPrintFormatData.voucher.Sum(o => o.Amount), 2).IndianCurrency(), 400, 164);



                //Second Table start
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 1, "HSN", 25, 154);
                // The HSN summary table sits at the left, from x 15 to 270, under the totals band.
                // Its vertical lines run from y 160 down to 95, and a rule at y 144 separates the
                // headings from the rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 1, "Code", 25, 146);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "GST%", 81, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "Taxable", 126, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "CGST", 161, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "SGST", 196, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "IGST", 231, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "Amount", 266, 150);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 144, 270, 144);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 50, 95, 50, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 85, 95, 85, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 130, 95, 130, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 165, 95, 165, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 95, 200, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 235, 95, 235, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 270, 95, 270, 160);

                //DrawLine for second table end

                //Row
                int y2 = 137;
                // There is one row per hsnSummary entry, starting at y 137 and moving down 7
                // points each time. The seventh entry lands at y 95, where the column lines end.
                foreach (var item in GetPrintFormatData.hsnSummary)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, item.HSNCode, 17, y2);
                    // The GST rate and the tax amounts are rounded to 2 decimals and formatted
                    // with IndianCurrency, like the item values.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, Extensions.Round(item.GSTPer, 2).IndianCurrency(), 81, y2);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, Extensions.Round(item.TaxableAmount, 2).IndianCurrency(), 126, y2);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, Extensions.Round(item.CGST, 2).IndianCurrency(), 161, y2);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, Extensions.Round(item.SGST, 2).IndianCurrency(), 196, y2);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, Extensions.Round(item.IGST, 2).IndianCurrency(), 231, y2);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, Extensions.Round(item.Amount, 2).IndianCurrency(), 268, y2);

                    y2 -= 7;
                }
                //Second Table end

                decimal RoundNetAmount = 0.0M;

                //Third TAble start

                int y3 = 152;

                // The tax breakdown column sits at the right, with labels at x 272 and amounts at
                // x 403, stepping down 9 points from y 152. It shows each BGST entry, then the
                // taxable total, the GST lines, the AGST entries, round-off and net total.
                foreach (var item in GetPrintFormatData.BGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, item.Name, 272, y3);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, Extensions.Round(item.Amount, 2).IndianCurrency(), 403, y3);

                    y3 -= 9;
                }
                // Taxable Amount is drawn at the slot just below the last BGST entry and sums
                // TaxableAmount over all voucher lines.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, "Taxable Amount", 272, y3);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, Extensions.Round(GetPrintFormatData.voucher.Sum(o => o.TaxableAmount), 2).IndianCurrency(), 403, y3);
                // When the billed party's GST state code differs from the branch's, one IGST line
                // is printed; when they match, SGST and CGST lines are printed. Two null codes
                // count as a match, because C# string inequality treats two nulls as equal.
                if (GetPrintFormatData.voucher.FirstOrDefault().BGSTCode != GetPrintFormatData.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // RoundNetAmount adds both rebate amounts, IAmt, TAmt and TaxableAmount over
                    // all lines. It feeds only the round-off figure; the Net Total printed below
                    // comes from listData.Amount.
                    RoundNetAmount = GetPrintFormatData.voucher.Sum(o => o.Rebate2Amount) + GetPrintFormatData.voucher.Sum(o => o.Rebate1Amount) + GetPrintFormatData.voucher.Sum(o => o.IAmt) + GetPrintFormatData.voucher.Sum(o => o.TAmt) + GetPrintFormatData.voucher.Sum(o => o.TaxableAmount);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, "IGST", 272, y3 - 9);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, Extensions.Round(GetPrintFormatData.voucher.Sum(o => o.IAmt), 2).IndianCurrency(), 403, y3 - 9);
                }
                else
                {
                    // The same sum as in the IGST case, with SAmt and CAmt in place of IAmt.
                    RoundNetAmount = GetPrintFormatData.voucher.Sum(o => o.Rebate2Amount) + GetPrintFormatData.voucher.Sum(o => o.SAmt) + GetPrintFormatData.voucher.Sum(o => o.CAmt) + GetPrintFormatData.voucher.Sum(o => o.TAmt) + GetPrintFormatData.voucher.Sum(o => o.TaxableAmount) + GetPrintFormatData.voucher.Sum(o => o.Rebate1Amount);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, "SGST", 272, y3 - 9);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, Extensions.Round(GetPrintFormatData.voucher.Sum(o => o.SAmt), 2).IndianCurrency(), 403, y3 - 9);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, "CGST", 272, y3 - 18);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, Extensions.Round(GetPrintFormatData.voucher.Sum(o => o.CAmt), 2).IndianCurrency(), 403, y3 - 18);
                }


                // y3 moves down by 27 points, three 9-point slots after Taxable Amount, in both
                // branches. In the IGST case the middle of those three slots stays empty.
                y3 -= 27;
                // The AGST entries follow the GST lines, 9 points apart.
                foreach (var item in GetPrintFormatData.AGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, item.Name, 272, y3);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, Extensions.Round(item.Amount, 2).IndianCurrency(), 403, y3);

                    y3 -= 9;
                }

                // Round-off is RoundNetAmount rounded to a whole number minus RoundNetAmount
                // rounded to 2 decimals, both away from zero. For example, 1234.567 gives 1235 −
                // 1234.57 = 0.43; 1234.40 gives 1234 − 1234.40 = −0.40; and 1234.50 gives 1235 −
                // 1234.50 = 0.50.
                decimal RoundOff = (Math.Round(RoundNetAmount, MidpointRounding.AwayFromZero) - Math.Round(RoundNetAmount, 2, MidpointRounding.AwayFromZero));
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, "Round Off", 272, y3);
                // The round-off is formatted with "N2" in the current culture, unlike the other
                // amounts, which go through IndianCurrency.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, Math.Round(RoundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 403, y3);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, "Net Total", 272, y3 - 9);
                // Net Total is listData.Amount from the Vouchers row, rounded to 2 decimals; it is
                // not recomputed from the line sums.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, Extensions.Round(listData.Amount, 2).IndianCurrency(), 403, y3 - 9);

                //Third Table end





                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, "Total Invoice Amount", 18, 87);
                // ConvertAmount receives the same rounded amount as Net Total, so the words and
                // the figure come from one value.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "In Words:-Rs. " + ConvertAmount(Extensions.Round(listData.Amount, 2)), 86, 86);

                // The rules at y 95 and 83 bound the amount-in-words strip between the tax tables
                // and the footer.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 95, 405, 95);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 83, 405, 83);

                // The right side of the footer has the certification text, "For" plus the business
                // name, and the signatory label at y 29, leaving space above it for a signature.
                // All three sit at x 403.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, "Certified that the particulars given above true and correct", 403, 75);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "For " + GetPrintFormatData.voucher.FirstOrDefault().BusinessName, 403, 65);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, "Authorised Signatory", 403, 29);


                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, "Terms and Conditions", 18, 75);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "1. Goods once sold can not be taken back or exchange.", 18, 65);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "2. No Guarantee No Claim.", 18, 56);
                // The third term names BranchCity from the first voucher element.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "3. All disputes subject to " + GetPrintFormatData.voucher.FirstOrDefault().BranchCity + " Jurisdiction Only.", 18, 47);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "4. Interest will becharged @18% p.a. if payment is not made at the time of", 18, 38);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 0, "Due Date.", 18, 29);



                // This is the last page's outer frame, from x 15 to 405 and y 25 to 502; earlier
                // pages got theirs before each NewPage.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 502, 405, 502);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 405, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 25, 15, 502);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 25, 405, 502);

                // Setting CloseStream to false stops doc.Close() from also closing ms. Close must
                // run before ToArray, because closing the document writes the rest of the PDF
                // structure into the stream.
                writer.CloseStream = false;
                doc.Close();

                // ToArray copies the whole buffer regardless of the stream's current position.
                byte[] bytes = ms.ToArray();

                return bytes;
            }
        }
    }
}
