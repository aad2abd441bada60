/*
 * Builds a one-voucher estimate as an A5 PDF and returns the finished file as a byte array. The
 * voucher row comes from the Vouchers table and the item and tax lines from GetVoucher. Everything
 * is drawn at fixed coordinates on the writer's direct content: header, two address columns, an
 * item table, a totals block, a footer and a page frame. A downward row cursor (i) triggers page
 * breaks, and each new page repeats the header and address block. A second cursor (l) stacks the
 * tax rows upward above the fixed Round Off and Net Total lines. The document must be opened
 * before any drawing and closed before its bytes are read.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Xml.XPath;
using System.Xml.Xsl;
using BusinessLogic.Models;
using Dapper;
using Zen.Barcode;
using System.Data;
using System.Data.Odbc;
using Microsoft.SqlServer.Server;

namespace BusinessLogic {
    public static partial class PrintInvoice {
    
    
    /// <summary>
    /// Both lookups use id, and Request is used only to resolve the connection string. The PDF is
    /// built entirely in memory and no file is written. The voucher row and the first detail row of
    /// p must exist, and BillToGroupHierarchyId must be non-null, because their properties are read
    /// without null checks.
    /// </summary>
    public static byte[] CPSEstimate(string id, HttpRequestMessage Request, string CopyName) {
                // The connection lives only for this call, and both queries share it. The byte
                // array is produced inside the using block, so the connection is disposed after
                // the PDF is complete.
                using (IDbConnection cn = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request))) {
                    // This is a parameterised Dapper query on the header row. FirstOrDefault
                    // yields null when no voucher has this id, and the later reads of
                    // v.VoucherDate and v.Amount would then throw.
                    Voucher v = @cn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                    // p supplies the item rows (p.voucher) and the two tax lists (p.BGST, p.AGST)
                    // used further down. Header fields such as the series, the addresses, the
                    // hierarchy id and the salesman are always read from the first item row.
                    PrintFormat p = GetVoucher(id, cn); 
                    var numberFormatInfo = new CultureInfo("hi-IN");
                    // A5 is 420 by 595 points. All content is placed through absolute coordinates
                    // on the direct content, so the 15-point margins given here have no effect on
                    // layout. The hand-drawn frame reproduces them at x 15–405 and y 35–590.
                    Document document = new Document(PageSize.A5, 15, 15, 15, 15);

                    // The PDF accumulates in this stream, which is read back with ToArray after
                    // the document is closed.
                    MemoryStream memoryStream = new MemoryStream();
                    PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                    document.Open();
                    PdfContentByte cb = writer.DirectContent;

                    // The series title is drawn with alignment code 1 at x 210, which is the
                    // horizontal middle of the 420-point page. It uses the first detail row's
                    // VoucherSeries, uppercased, or an empty string when that is null.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, p.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210, 575, 0);
                    // The date is converted by Utility.ToDate and anchored at x 400. The month
                    // abbreviation in dd-MMM-yyyy follows the thread's current culture.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 400, 555, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Voucher No. :", 17, 555, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0,  v.FormatedNumber ?? "", 95, 555, 0);

                    // This grey band spans the full frame width (15 to 405) between y 530 and 540
                    // and heads the billed-to and shipped-to columns. The billed-to column runs
                    // from x 15 to 200 and the shipped-to column from 212 onward. The HSN rule at
                    // x 200 is drawn up to 540 so that it also separates these two columns.
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 530, 405, 530, 405, 540, 15, 540, 0.5f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Details of Receiver | Billed to", 45, 532, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Details of Consignee | Shipped to", 240, 532, 0);

                    // address feeds the billed-to box and address1 feeds the shipped-to box. Both
                    // are rebuilt from the same fields on every continuation page.
                    string address = "";
                    string address1 = "";
                    // The fixed labels sit 12 points apart from y 518 down to 458. The values
                    // drawn further down use the same y values, so a label and its value stay on
                    // one line.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "From,", 17, 518, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Address :", 17, 506, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Mob No. :", 17, 482, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Code :", 17, 470, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State :", 17, 458, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State Code :", 127, 458, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "From,", 212, 518, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Address :", 212, 506, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Mob No. :", 212, 482, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Balance :", 212, 470, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "DueDate :", 212, 458, 0);

                        // Three cases are distinguished by the hierarchy id and the cash customer
                        // name. If the id lacks "MHO16", the stored billing and shipping parties
                        // are printed. If it contains "MHO16" and a cash customer name is present,
                        // that customer fills both columns. Otherwise the code falls back to the
                        // stored parties again. The same three-way choice is repeated for every
                        // page and must be kept in sync.
                        if (!p.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16")) {
                            // Address parts are joined with single spaces. A null part becomes an
                            // empty string in concatenation, so a missing line leaves a double
                            // space but does not throw.
                            address = p.voucher.FirstOrDefault().BAddress1 + " " + p.voucher.FirstOrDefault().BAddress2 + " " + p.voucher.FirstOrDefault().BCity;
                            address1 = p.voucher.FirstOrDefault().SAddress1 + " " + p.voucher.FirstOrDefault().SAddress2 + " " + p.voucher.FirstOrDefault().SCity;

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BillTo ?? "", 55, 518, 0);
                            // The uppercased address is wrapped into the area between x 55 and 210
                            // and y 494 to 518, which with 12-point leading gives room for two
                            // lines. It uses Helvetica 8, matching the size of the single-line
                            // values.
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 55, 518, 210, 494, 12, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BMobile ?? "", 55, 482, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BCode ?? "", 55, 470, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BState ?? "", 55, 458, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BGSTCode ?? "", 175, 458, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().ShipTo ?? "", 250, 518, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address1.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 250, 518, 405, 494, 12, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().SMobile ?? "", 250, 482, 0);
                            // The shipped-to column's code and state slots are drawn with empty
                            // text.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 470, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 458, 0);

                        } else if (!string.IsNullOrWhiteSpace(v.CashCustomerName)) {
                            // The cash address combines CashAddress1 and CashAddress2 from the
                            // voucher row with CashCity from the first detail row. In this branch
                            // address1 is not set, because both columns print the same cash
                            // address.
                            address = v.CashAddress1 + " " + v.CashAddress2 + " " + p.voucher.FirstOrDefault().CashCity;

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashCustomerName ?? "", 55, 518, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 55, 518, 210, 494, 12, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashMobile ?? "", 55, 482, 0);
                        // Customer code, state and state GST code are printed only when the cash
                        // customer is linked to a party through CashPartyId. Otherwise those three
                        // label slots stay blank.
                        if (v.CashPartyId != null) {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().CashCustomerCode ?? "", 55, 470, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().CashPartyState ?? "", 55, 458, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 175, 458, 0);
                        }

                        // The shipped-to column repeats the cash customer's name, address and
                        // mobile.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashCustomerName ?? "", 250, 518, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 250, 518, 405, 494, 12, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashMobile ?? "", 250, 482, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 470, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 458, 0);
                        } else {
                            // This fallback matches the first branch exactly. A hierarchy id
                            // containing "MHO16" with no cash customer name still prints the
                            // stored bill-to and ship-to parties.
                            address = p.voucher.FirstOrDefault().BAddress1 + " " + p.voucher.FirstOrDefault().BAddress2 + " " + p.voucher.FirstOrDefault().BCity;
                            address1 = p.voucher.FirstOrDefault().SAddress1 + " " + p.voucher.FirstOrDefault().SAddress2 + " " + p.voucher.FirstOrDefault().SCity;

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BillTo ?? "", 55, 518, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 55, 518, 210, 494, 12, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BMobile ?? "", 55, 482, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BCode ?? "", 55, 470, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BState ?? "", 55, 458, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BGSTCode ?? "", 175, 458, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().ShipTo ?? "", 250, 518, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address1.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 250, 518, 405, 494, 12, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().SMobile ?? "", 250, 482, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 470, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 458, 0);
                        }

                    // The Total column (x 355–405) is shaded down to the frame bottom at 35 when
                    // more than 29 rows exist. Otherwise it stops at 130, where the totals block
                    // begins. As a worked number, 29 single-line rows starting at y 432 and
                    // stepping 10 leave the cursor at 432 − 290 = 142, just above that block.
                    if (p.voucher.Count > 29) {
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 35, 405, 35, 405, 440, 355, 440, 0.5f);
                    } else {
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 130, 405, 130, 405, 440, 355, 440, 0.5f);
                    }
                    // This is the grey table-header band from y 440 to 455. Item rows start below
                    // it at 432.
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 440, 405, 440, 405, 455, 15, 455, 0.5f);
                    // "S.No." is drawn with rotation 90 so that it fits the 12-point-wide column
                    // between the frame at x 15 and the rule at x 27.
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 6f, 0, "S.No.", 20f, 441, 90);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 0, "Description", 30f, 444, 0);
                    // HSN and Code are stacked at y 448 and 441 and centred on x 183, the middle
                    // of the 167–200 column.
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 1, "HSN", 183, 448, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 1, "Code", 183, 441, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "UOM", 220, 444, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Qty", 255, 444, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Rate", 295, 444, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "MRP", 340, 444, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Total", 385, 444, 0);

                    // i is the baseline of the next row and moves down the page. j is the printed
                    // serial number and also counts the rows drawn so far plus one. k is the page
                    // number. Discount accumulates the MRP saving over all rows.
                    int i = 432;
                    int j = 1;
                    int k = 1;
                    decimal Discount = 0;
                    // Rows are printed in Serial order. The printed serial number is the position
                    // j, not the stored Serial value.
                    foreach (var r in p.voucher.OrderBy(o => o.Serial).ToList()) {

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, j.ToString(), 25, i, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 1, r.HSNCode ?? "", 183, i, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, r.Variant ?? "", 228, i, 0);
                        // Quantity, rate and amount are anchored at the right-hand side of their
                        // columns (260, 305 and 400).
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, (Extensions.Round(r.Quantity, 2)).IndianCurrency(), 260, i, 0);
                        // The printed rate is the net rate: Rate minus Rebate3, each rounded to
                        // two places first. For example, a rate of 50.00 with a Rebate3 of 2.50
                        // prints 47.50.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, (Extensions.Round(r.Rate, 2) - Extensions.Round(r.Rebate3, 2)).Round(2).ToString(), 305, i, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, (r.MRP).Round(2).ToString(), 350, i, 0);
                        // The row amount is the net rate times quantity, rounded to two places.
                        // With 47.50 × 3 it prints 142.50. The summary band recomputes the same
                        // product for every row and rounds the sum once, rather than adding these
                        // row-rounded values.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, (Extensions.Round((Extensions.Round(r.Rate, 2) - Extensions.Round(r.Rebate3, 2)) * r.Quantity, 2)).IndianCurrency(), 400, i, 0);
                        // A non-empty Remark2 replaces the item name and remark as the
                        // description. A row whose description is under 30 characters takes one
                        // 10-point line; a longer description is wrapped and takes 20 points.
                        if (!string.IsNullOrEmpty(r.Remark2)) {
                            if ((r.Remark2).Length < 30) {
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, r.Remark2 ?? "", 30, i, 0);
                                i = i - 10;
                            } else {
                                // The long description is wrapped with 10-point leading inside x
                                // 30–165. The box runs from 10 above the current baseline to 20
                                // below it, and the cursor then advances 20.
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(r.Remark2 ?? "", FontFactory.GetFont("Helvetica", 7, 0, BaseColor.Black))), 30, i + 10, 165, i - 20, 10, 4);
                                i = i - 20;
                            }
                        } else {
                            // The length test measures ItemName and Remark without the space that
                            // is drawn between them. A 29-character pair therefore prints as 30
                            // characters on a single line.
                            if ((r.ItemName + r.Remark).Length < 30) {
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, r.ItemName + " " + r.Remark, 30, i, 0);
                                i = i - 10;
                            } else {
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(r.ItemName + " " + r.Remark, FontFactory.GetFont("Helvetica", 7, 0, BaseColor.Black))), 30, i + 10, 165, i - 20, 10, 4);
                                i = i - 20;
                            }
                        }
                        
                        // Only rows with a positive MRP count toward the saving. The saving is
                        // (MRP − (Rate − Rebate3)) × Quantity on unrounded values. For example,
                        // MRP 100, Rate 90, Rebate3 5 and quantity 2 give 200 − 170 = 30.
                        if(r.MRP > 0)
                        {
                            Discount = Discount + ((r.MRP * r.Quantity) - ((r.Rate-r.Rebate3) * r.Quantity));
                        }
                        j++;
                        // The page is closed once the cursor drops below 40, just above the frame
                        // bottom at 35. With single-line rows, the 40th row is drawn at y 42 and
                        // leaves the cursor at 32, so 40 such rows fit on a page.
                        if (i < 40) {
                            // The column rules and frame are drawn only when a page is finished,
                            // because only then is it known that the rows fill the page down to y
                            // 35. Rows are spaced by fixed offsets alone, so these rules must
                            // match the column x values used for the text.
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 27, 455, 27, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 167, 455, 167, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 540, 200, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 455, 230, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, 455, 265, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 455, 310, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355, 455, 355, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 590, 405, 590);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 35, 405, 35);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 35, 15, 590);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 35, 405, 590);
                            // The page number is written before NewPage so that it lands on the
                            // page being closed.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, "Page " + k.ToString(), 405, 13, 0);
                            // After NewPage the same direct-content object draws on the new page,
                            // so everything below rebuilds the header there.
                            document.NewPage();
                            // After the increment, p.voucher.Count − j is one less than the number
                            // of rows still to print. This decides whether the next page's Total
                            // column is shaded to the frame bottom or stops at the totals block.
                            if ((p.voucher.Count - j) > 29) {
                                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 35, 405, 35, 405, 440, 355, 440, 0.5f);
                            } else {
                                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 130, 405, 130, 405, 440, 355, 440, 0.5f);
                            }

                            // The cursor returns to the first row position below the table header.
                            i = 432;k++;

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, p.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210, 575, 0);
                            // Continuation pages take the date and voucher number from the first
                            // detail row of p. The first page takes them from the voucher row v.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, Utility.ToDate(p.voucher.FirstOrDefault().VoucherDate).ToString("dd-MMM-yyyy") ?? "", 400, 555, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Voucher No. :", 17, 555, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().FormatedNumber ?? "", 95, 555, 0);

                            OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 530, 405, 530, 405, 540, 15, 540, 0.5f);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Details of Receiver | Billed to", 45, 532, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Details of Consignee | Shipped to", 240, 532, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "From,", 17, 518, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Address :", 17, 506, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Mob No. :", 17, 482, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Code :", 17, 470, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State :", 17, 458, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State Code :", 127, 458, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "From,", 212, 518, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Address :", 212, 506, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Mob No. :", 212, 482, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Balance :", 212, 470, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "DueDate :", 212, 458, 0);

                                // This repeats the three-way address choice from the first page.
                                // Any change there must be made here and in the totals-overflow
                                // page as well.
                                if (!p.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16")) {
                                    address = p.voucher.FirstOrDefault().BAddress1 + " " + p.voucher.FirstOrDefault().BAddress2 + " " + p.voucher.FirstOrDefault().BCity;
                                    address1 = p.voucher.FirstOrDefault().SAddress1 + " " + p.voucher.FirstOrDefault().SAddress2 + " " + p.voucher.FirstOrDefault().SCity;

                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BillTo ?? "", 55, 518, 0);
                                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 55, 518, 210, 494, 12, 4);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BMobile ?? "", 55, 482, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BCode ?? "", 55, 470, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BState ?? "", 55, 458, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BGSTCode ?? "", 175, 458, 0);

                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().ShipTo ?? "", 250, 518, 0);
                                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address1.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 250, 518, 405, 494, 12, 4);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().SMobile ?? "", 250, 482, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 470, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 458, 0);

                                } else if (!string.IsNullOrWhiteSpace(v.CashCustomerName)) {
                                    address = v.CashAddress1 + " " + v.CashAddress2 + " " + p.voucher.FirstOrDefault().CashCity;

                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashCustomerName ?? "", 55, 518, 0);
                                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 55, 518, 210, 494, 12, 4);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashMobile ?? "", 55, 482, 0);
                                if (v.CashPartyId != null) {
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().CashCustomerCode ?? "", 55, 470, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().CashPartyState ?? "", 55, 458, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 175, 458, 0);
                                }

                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashCustomerName ?? "", 250, 518, 0);
                                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 250, 518, 405, 494, 12, 4);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashMobile ?? "", 250, 482, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 470, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 458, 0);
                                } else {
                                    address = p.voucher.FirstOrDefault().BAddress1 + " " + p.voucher.FirstOrDefault().BAddress2 + " " + p.voucher.FirstOrDefault().BCity;
                                    address1 = p.voucher.FirstOrDefault().SAddress1 + " " + p.voucher.FirstOrDefault().SAddress2 + " " + p.voucher.FirstOrDefault().SCity;

                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BillTo ?? "", 55, 518, 0);
                                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 55, 518, 210, 494, 12, 4);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BMobile ?? "", 55, 482, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BCode ?? "", 55, 470, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BState ?? "", 55, 458, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BGSTCode ?? "", 175, 458, 0);

                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().ShipTo ?? "", 250, 518, 0);
                                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address1.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 250, 518, 405, 494, 12, 4);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().SMobile ?? "", 250, 482, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 470, 0);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 458, 0);
                                }

                            OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 130, 405, 130, 405, 440, 355, 440, 0.5f);
                            // Redraws the table header band and column titles, so rows continue
                            // under a header on the new page.
                            OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 440, 405, 440, 405, 455, 15, 455, 0.5f);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 6f, 0, "S.No.", 20f, 441, 90);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 0, "Description", 30f, 444, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 1, "HSN", 183, 448, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 1, "Code", 183, 441, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "UOM", 220, 444, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Qty", 255, 444, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Rate", 295, 444, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "MRP", 340, 444, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Total", 385, 444, 0);
                        }
                    }

                    // The tax, round-off and net-total block takes the space from 105 up to about
                    // 145, plus 10 points for each tax row and the Q.D. row. If the last row ended
                    // below the top of that block it would overlap it, so the totals move to a
                    // fresh page that carries only headers.
                    if (i < 142 + 10 * (p.BGST.Count() + p.AGST.Count() + (p.voucher.Sum(o => o.Rebate2Amount) != 0 ? 1 : 0))) {
                        // As a worked threshold, two BGST rows, one AGST row and a non-zero Q.D.
                        // give 142 + 10 × 4 = 182. A last row leaving the cursor at 172 therefore
                        // sends the totals to a new page. The rules closing the current page run
                        // to the frame bottom because the rows ended there.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 27, 455, 27, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 167, 455, 167, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 540, 200, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 455, 230, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, 455, 265, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 455, 310, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355, 455, 355, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 590, 405, 590);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 35, 405, 35);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 35, 15, 590);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 35, 405, 590);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, "Page " + k.ToString(), 405, 13, 0);
                        // The new page gets only the header, the address block and the table
                        // header. The totals block and footer below are then drawn on it.
                        document.NewPage();
                        if ((p.voucher.Count - j) > 29) {
                            OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 35, 405, 35, 405, 440, 355, 440, 0.5f);
                        } else {
                            OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 130, 405, 130, 405, 440, 355, 440, 0.5f);
                        }
                        // Only the page number advances here. The row cursor i is not reset,
                        // because no more rows are drawn after this point.
                        k++;

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, p.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 210, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, Utility.ToDate(p.voucher.FirstOrDefault().VoucherDate).ToString("dd-MMM-yyyy") ?? "", 400, 555, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Voucher No. :", 17, 555, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().FormatedNumber ?? "", 95, 555, 0);

                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 530, 405, 530, 405, 540, 15, 540, 0.5f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Details of Receiver | Billed to", 45, 532, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Details of Consignee | Shipped to", 240, 532, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "From,", 17, 518, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Address :", 17, 506, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Mob No. :", 17, 482, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Code :", 17, 470, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State :", 17, 458, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State Code :", 127, 458, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "From,", 212, 518, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Address :", 212, 506, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Mob No. :", 212, 482, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "Balance :", 212, 470, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "DueDate :", 212, 458, 0);

                            // This is the same three-way address choice again, for the page that
                            // carries only the totals.
                            if (!p.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16")) {
                                address = p.voucher.FirstOrDefault().BAddress1 + " " + p.voucher.FirstOrDefault().BAddress2 + " " + p.voucher.FirstOrDefault().BCity;
                                address1 = p.voucher.FirstOrDefault().SAddress1 + " " + p.voucher.FirstOrDefault().SAddress2 + " " + p.voucher.FirstOrDefault().SCity;

                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BillTo ?? "", 55, 518, 0);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 55, 518, 210, 494, 12, 4);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BMobile ?? "", 55, 482, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BCode ?? "", 55, 470, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BState ?? "", 55, 458, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BGSTCode ?? "", 175, 458, 0);

                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().ShipTo ?? "", 250, 518, 0);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address1.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 250, 518, 405, 494, 12, 4);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().SMobile ?? "", 250, 482, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 470, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 458, 0);

                            } else if (!string.IsNullOrWhiteSpace(v.CashCustomerName)) {
                                address = v.CashAddress1 + " " + v.CashAddress2 + " " + p.voucher.FirstOrDefault().CashCity;

                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashCustomerName ?? "", 55, 518, 0);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 55, 518, 210, 494, 12, 4);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashMobile ?? "", 55, 482, 0);
                            if (v.CashPartyId != null) {
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().CashCustomerCode ?? "", 55, 470, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().CashPartyState ?? "", 55, 458, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 175, 458, 0);
                            }

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashCustomerName ?? "", 250, 518, 0);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 250, 518, 405, 494, 12, 4);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, v.CashMobile ?? "", 250, 482, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 470, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 458, 0);
                            } else {
                                address = p.voucher.FirstOrDefault().BAddress1 + " " + p.voucher.FirstOrDefault().BAddress2 + " " + p.voucher.FirstOrDefault().BCity;
                                address1 = p.voucher.FirstOrDefault().SAddress1 + " " + p.voucher.FirstOrDefault().SAddress2 + " " + p.voucher.FirstOrDefault().SCity;

                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BillTo ?? "", 55, 518, 0);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 55, 518, 210, 494, 12, 4);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BMobile ?? "", 55, 482, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BCode ?? "", 55, 470, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BState ?? "", 55, 458, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().BGSTCode ?? "", 175, 458, 0);

                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().ShipTo ?? "", 250, 518, 0);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address1.ToUpper(), FontFactory.GetFont("Helvetica", 8, 0, BaseColor.Black))), 250, 518, 405, 494, 12, 4);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, p.voucher.FirstOrDefault().SMobile ?? "", 250, 482, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 470, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "", 250, 458, 0);
                            }

                        // This page has no item rows, so the shaded Total column stops at 145,
                        // above the totals block.
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 355, 145, 405, 145, 405, 440, 355, 440, 0.5f);
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, 440, 405, 440, 405, 455, 15, 455, 0.5f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 6f, 0, "S.No.", 20f, 441, 90);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 0, "Description", 30f, 444, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 1, "HSN", 183, 448, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 1, "Code", 183, 441, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "UOM", 220, 444, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Qty", 255, 444, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Rate", 295, 444, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "MRP", 340, 444, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, "Total", 385, 444, 0);
                    }

                    int l = 118;
                    // The Q.D. line is printed only when the rows' Rebate2Amount values do not sum
                    // to zero. Its row occupies y 131, so the tax rows start 10 points higher at
                    // 141.
                    if (p.voucher.Sum(o => o.Rebate2Amount) != 0) {
                        l = 141;
                        // Tax rows stack upward from l in steps of 10. Sorting by Serial in
                        // descending order therefore puts the highest Serial lowest and the lowest
                        // Serial at the top of the BGST group.
                        foreach (var w in p.BGST.OrderByDescending(o => o.Serial).ToList()) {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6f, 0, w.Name, 272, l, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, w.Amount.ToString("0.00"), 403, l, 0);
                            // Each tax row gets a separator 3 points below its baseline, spanning
                            // the totals area from x 265 to 405.
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, l - 3, 405, l - 3);
                            l = l + 10;
                        }

                        // AGST rows continue upward from where the BGST rows stopped, so they
                        // appear above them.
                        foreach (var w in p.AGST.OrderByDescending(o => o.Serial).ToList()) {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6f, 0, w.Name, 272, l, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, w.Amount.ToString("0.00"), 403, l, 0);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, l - 3, 405, l - 3);
                            l = l + 10;
                        }

                        // The grey summary band sits directly on top of the stacked tax rows, from
                        // l to l + 15. Its height, and so where the item area ends, depends on how
                        // many tax rows were drawn.
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, l, 405, l, 405, l + 15, 15, l + 15, 0.5f);
                        // Total quantity is aligned under the Qty column at x 260. Total amount is
                        // aligned under the row amounts at x 400.
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, (Extensions.Round(p.voucher.Sum(o => o.Quantity), 2)).IndianCurrency(), 260, l + 4, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, (Extensions.Round(p.voucher.Sum(o => (Extensions.Round(o.Rate, 2) - Extensions.Round(o.Rebate3, 2))  * o.Quantity), 2)).IndianCurrency(), 400, l + 4, 0);

                        // The Q.D. label and amount use fixed positions (131 and 130), beneath the
                        // tax rows that started at 141.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6f, 0, "Q.D.", 272, 131, 0);
                        // The Q.D. amount uses Math.Round with MidpointRounding.AwayFromZero, so a
                        // sum of 12.345 prints as 12.35.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, (Math.Round(p.voucher.Sum(o => o.Rebate2Amount), 2, MidpointRounding.AwayFromZero)).IndianCurrency(), 403, 130, 0);

                        decimal GST = (Extensions.Round(p.BGST.Sum(o => o.Amount), 2) + Extensions.Round(p.AGST.Sum(o => o.Amount), 2) + Extensions.Round(p.voucher.FirstOrDefault().RoundOff, 2) + Extensions.Round(p.voucher.Sum(o => (Extensions.Round(o.Rate, 2) - Extensions.Round(o.Rebate3, 2)) * o.Quantity), 2) + (p.voucher.Sum(o => o.Rebate2Amount * o.Rebate2Nature)));

                        // Column rules now run from the table header down to the summary band at
                        // l, not to the frame bottom.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 27, 455, 27, l);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 167, 455, 167, l);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 540, 200, l);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 455, 230, l);
                        // The rule at x 265 continues down to 105 and forms the left edge of the
                        // totals block.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, 455, 265, 105);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 455, 310, l);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355, 455, 355, l);
                        // The rule at x 332 divides tax labels from amounts, from the summary band
                        // down to the Net Total line at 105.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 332, l, 332, 105);

                        // This line separates the Q.D. row from the Round Off row beneath it.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, 128, 405, 128);
                    } else {
                        // Without Q.D., the tax rows start directly above Round Off at 131. For
                        // example, two BGST rows and one AGST row land at 131, 141 and 151, and
                        // the summary band then occupies 161–176.
                        l = 131;
                        foreach (var w in p.BGST.OrderByDescending(o => o.Serial).ToList()) {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6f, 0, w.Name, 272, l, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, w.Amount.ToString("0.00"), 403, l, 0);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, l - 3, 405, l - 3);
                            l = l + 10;
                        }

                        foreach (var w in p.AGST.OrderByDescending(o => o.Serial).ToList()) {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6f, 0, w.Name, 272, l, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, w.Amount.ToString("0.00"), 403, l, 0);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, l - 3, 405, l - 3);
                            l = l + 10;
                        }

                        // The summary band is placed the same way as in the Q.D. branch: directly
                        // above the last tax row.
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15, l, 405, l, 405, l + 15, 15, l + 15, 0.5f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, (Extensions.Round(p.voucher.Sum(o => o.Quantity), 2)).IndianCurrency(), 260, l + 4, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7f, 2, (Extensions.Round(p.voucher.Sum(o => (Extensions.Round(o.Rate, 2) - Extensions.Round(o.Rebate3, 2)) * o.Quantity), 2)).IndianCurrency(), 400, l + 4, 0);

                        decimal GST = (Extensions.Round(p.BGST.Sum(o => o.Amount), 2) + Extensions.Round(p.AGST.Sum(o => o.Amount), 2) + Extensions.Round(p.voucher.FirstOrDefault().RoundOff, 2) + Extensions.Round(p.voucher.Sum(o => (Extensions.Round(o.Rate, 2) - Extensions.Round(o.Rebate3, 2)) * o.Quantity), 2));

                        // These rules are the same as in the Q.D. branch, ending at the summary
                        // band, with the 265 and 332 rules closing the totals block down to 105.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 27, 455, 27, l);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 167, 455, 167, l);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 540, 200, l);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 230, 455, 230, l);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, 455, 265, 105);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 310, 455, 310, l);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355, 455, 355, l);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 332, l, 332, 105);
                    }

                    // Round Off and Net Total have fixed positions at the bottom of the totals
                    // block, whatever the number of tax rows. Their amounts come from the voucher
                    // row v, not from the item rows.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6f, 0, "Round Off", 272, 121, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, (v.RoundOff).Round(2).ToString(), 403, 120, 0);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 265, 118, 405, 118);

                    // The net total printed is the Amount stored on the voucher row. It is not
                    // recomputed from rows, taxes and round-off.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 0, "Net Total", 272, 109, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 2, v.Amount.IndianCurrency(), 403, 109, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6f, 0, "Total Invoice Amount", 18,97,0);
                    // The amount in words comes from ConvertAmount applied to the same stored
                    // voucher amount.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "In Words:-Rs. " + ConvertAmount(v.Amount), 86, 96, 0);

                    // These two lines bracket the amount-in-words strip between y 93 and 105,
                    // below the totals block.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 105, 405, 105);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 93, 405, 93);


                    // The footer labels are placed at 11-point steps from y 84 down to 40, inside
                    // the frame bottom at 35.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "Transport : ", 18, 84, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "Vehicle Number : ", 18, 73, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "Mode of Payment : ", 18, 62, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "Narration : ", 18, 51, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, "Salesman : ", 18, 40, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, p.voucher.FirstOrDefault().VehicleNumber ?? "", 80, 73, 0);
                    // The payment mode label comes from the same "MHO16" test on the hierarchy id
                    // that chose the address layout: "Cash" when the id contains it, otherwise
                    // "Credit".
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, p.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16") ? "Cash" : "Credit", 80, 61, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, p.voucher.FirstOrDefault().Narration ?? "", 80, 51, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 0, p.voucher.FirstOrDefault().SalesManName ?? "", 80, 40, 0);

                    // The saving accumulated over all rows is printed once, on the last page,
                    // below the frame at y 22.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Your Total Saving on this Bill is Rs. " + Extensions.Round(Discount, 2).IndianCurrency(), 18,22,0);
                    // The entry time is shown only when EntryTime is positive. Otherwise the Time
                    // slot is left empty.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 0, "Sotware:www.vendor.example                       Generated By: " + p.voucher.FirstOrDefault().EnteredBy + "            Time: " + (p.voucher.FirstOrDefault().EntryTime > 0 ? Utility.ToTime(p.voucher.FirstOrDefault().EntryTime).ToString("HH:mm:ss") : ""), 18, 13, 0);
                    // Closes the last page with its page number. Earlier pages received theirs
                    // before each NewPage.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, "Page " + k.ToString(), 405,13,0);

                    // This frame is drawn for the last page only. Earlier pages drew their own
                    // frame before the page break.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 590, 405, 590);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 35, 405, 35);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15, 35, 15, 590);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405, 35, 405, 590);

                    // Stops the writer from closing the memory stream when the document is closed.
                    writer.CloseStream = false;
                    // Closing the document writes the remaining PDF structure. The bytes are
                    // complete only after this call.
                    document.Close();
                    var bytes = memoryStream.ToArray();
                    return bytes;
                }
            } 
        }    
}
