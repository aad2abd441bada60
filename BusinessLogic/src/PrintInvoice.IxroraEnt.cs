/*
 * Builds an A4 GST invoice PDF for one sales voucher and returns its bytes. IxroraEnt reads the
 * voucher row and a PrintFormat from GetVoucher over one SQL connection. It then draws everything
 * at absolute coordinates on the writer's direct content through OblazoPdf, with y counting up
 * from the page bottom. Item rows run down from y 525. When the cursor falls below 30, the page is
 * closed off and a new one gets the frame and header again. If the rows end below 225, a fresh
 * page is opened, and the totals, tax lines, HSN summary and signature text go on whichever page
 * is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using BusinessLogic.Models;
using System.Data.SqlClient;
using Dapper;
using System.Net.Http.Headers;
using System.Data;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF as a byte array. Request is used only to choose the connection
        /// string. id selects both the Vouchers row and the GetVoucher data. CopyName is printed
        /// near the top-right corner (x 582, y 805) of every page that gets a header.
        /// </summary>
        public static byte[] IxroraEnt(string id, HttpRequestMessage Request, string CopyName)
        {
                // The connection is disposed when this using block ends, after the whole PDF has
                // been rendered. Both queries below share it; Dapper opens and closes a closed
                // connection around each query.
                using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
                {
                    
                    // The id is sent as the @Id parameter. FirstOrDefault returns null when no
                    // Vouchers row has this Id, and the later reads of col (number, date,
                    // transport fields, Amount) need a row. col supplies the stored voucher
                    // fields, while find supplies the line and party data.
                    Voucher col = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();

                    // find.voucher holds the printable line rows. The letterhead, party, bank,
                    // transport-name and narration fields are all read from its first row through
                    // FirstOrDefault. BGST, AGST and hsnSummary feed the footer.
                    PrintFormat find = GetVoucher(id, db);
                    // This culture is used only to format the HSN summary amounts as currency.
                    // Every other number uses "N2" or "N3", which follow the current thread
                    // culture.
                    CultureInfo hindi = new CultureInfo("hi-IN");

                    // A4 is 595 by 842 points. The 15-point margins do not limit anything here,
                    // because all content is placed by absolute coordinates on the direct content
                    // rather than added to the document flow.
                    Document doc = new Document(PageSize.A4, 15f, 15f, 15f, 15f);
                    MemoryStream memoryStream = new MemoryStream();
                    // The writer streams the PDF into memoryStream. Its bytes are read back only
                    // after doc.Close has finished the file.
                    PdfWriter write = PdfWriter.GetInstance(doc, memoryStream);
                    // The document must be open before the direct content is drawn on or NewPage
                    // is called.
                    doc.Open();

                    // The same cb object is used for every page. After doc.NewPage, drawing
                    // through it lands on the new page, so the order of NewPage calls decides
                    // which page each line or text goes to.
                    PdfContentByte cb = write.DirectContent;

                    // The relative path resolves against the process's current directory. When the
                    // file is missing, the logo is silently left out and nothing else moves.
                    if (File.Exists(@"Icons\printer.png"))
                    {
                        OblazoPdf.DrawImage(write, @"Icons\printer.png", 20f, 750f, 40f, 50f);
                    }

                    // These four lines form the border, from x 20 to 585 and y 25 to 815. The
                    // horizontals that follow close the letterhead (740), the invoice, transport
                    // and bank block (657), the Bill To / Ship To block (560) and the column-title
                    // band (540).
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 585f, 815f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 20f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 815f, 585f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 740f, 585f, 740f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 657f, 585f, 657f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 560f, 585f, 560f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 540f, 585f, 540f);

                    // This vertical line at x 304 splits Bill To from Ship To between y 657 and
                    // 560. The Bill To address box stops at the same x.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 657f, 304f, 560f);

                    // The voucher series is uppercased, and becomes an empty string when it is
                    // null, because of the ?. and ?? chain.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 1, find.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305f, 802f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "A Complete Printer, Photostate Service Provider, Large Scale Photostat Printouts", 305f, 790f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, CopyName, 582f, 805f, 0);
                    // On this first page, the branch GSTIN and a fixed state label are printed at
                    // 8 pt in the top-left corner.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "GSTIN : " + find.voucher.FirstOrDefault().BranchGSTIN, 23f, 805f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8f, 0, "State : U.P. (Code : 09)", 23f, 795f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18f, 1, find.voucher.FirstOrDefault().BusinessName ?? "", 305f, 770f, 0);
                    // String concatenation treats null parts as empty, so the separators always
                    // print. With every address field null, the line reads ", -".
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 1, find.voucher.FirstOrDefault().BranchAdd1 + ", " + find.voucher.FirstOrDefault().BranchAdd2 + " " + find.voucher.FirstOrDefault().BranchCity + "-" + find.voucher.FirstOrDefault().BranchPincode, 305f, 757f, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 1, "Tel. : " + find.voucher.FirstOrDefault().BranchNum, 305f, 745f, 0);

                    // The invoice block uses labels at x 23 with values at x 105, and a second
                    // pair of columns at x 193 and 265. The rows are 15 points apart, from y 725
                    // down to 680. Reverse Charge is fixed at "No", Other3 is printed as Station
                    // and Other4 as the Eway Bill number.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice No.         ", 23f, 725, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.FormatedNumber, 105f, 725, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Date of Invoice   ", 23f, 710, 0);
                    // Utility.ToDate converts the stored VoucherDate. The "MMM" part is a month
                    // abbreviation, taken from the current culture.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + Utility.ToDate(col.VoucherDate).ToString("dd-MMM-yyyy"), 105f, 710, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Reverse Charge   ", 23f, 695, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": No", 105f, 695, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GR/RR No.          ", 23f, 680, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.TransportDocNumber, 105f, 680, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Transport        ", 193f, 725, 0);
                    // TransporterName comes from the first line row of find, not from col.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + find.voucher.FirstOrDefault().TransporterName, 265f, 725, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Vehicle No       ", 193f, 710, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.TransportVehicleNumber, 265f, 710, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Station           ", 193f, 695, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.Other3, 265f, 695, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No.   ", 193f, 680, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.Other4, 265f, 680, 0);

                    // The bank block sits at x 403, with label and value pairs 10 points apart
                    // from y 730 down to 660. A null field prints as an empty string.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Name :", 403f, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1Name ?? "", 403f, 720, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Account Number :", 403f, 710, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 403f, 700, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Branch :", 403f, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1Branch ?? "", 403f, 680, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank IFSC :", 403f, 670, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1IFSC ?? "", 403f, 660, 0);

                    // The party labels are placed at x 23 for Bill To and x 308 for Ship To. The
                    // Mobile, GSTIN and State values follow at x 75 and x 360.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bill To :", 23f, 645f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23f, 585f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23f, 575f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 23f, 565f, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Ship To : ", 308f, 645f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308f, 585f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308f, 575f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 308f, 565f, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BillTo ?? "", 23f, 635f, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(find.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 23f, 615f, 304f, 635f, 10f, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 605f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BCity + " - " + find.voucher.FirstOrDefault().BPincode, 23f, 595f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BMobile ?? "", 75f, 585f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 575f, 0);
                    // A null state becomes empty, but the brackets still print. With both the
                    // state and the code null, the line shows " ()".
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, (find.voucher.FirstOrDefault().BState ?? "") + " (" + find.voucher.FirstOrDefault().BGSTCode + ")", 75f, 565f, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().ShipTo ?? "", 308f, 635f, 0);
                    // Ship To repeats the Bill To layout in the right half. Its address box runs
                    // from x 308 to 575.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(find.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 308f, 615f, 575f, 635f, 10f, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 605f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SCity + " - " + find.voucher.FirstOrDefault().SPincode, 308f, 595f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SMobile ?? "", 360f, 585f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SGSTIN ?? "", 360f, 575f, 0);
                    // SState has no ?? here, but concatenating a null string gives the same
                    // result, so this line behaves like the Bill To state line.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SState + " (" + find.voucher.FirstOrDefault().SGSTCode + ")", 360f, 565f, 0);



                    // The column titles sit at y 545, inside the 560–540 band. The row values
                    // below are placed at x 35, 58, 320, 446, 509 and 580. The column dividers at
                    // x 55, 285, 350, 450 and 512 are drawn only when a page is closed off or by
                    // the final grid.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "S.No.", 40f, 545f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Description", 60f, 545f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "HSN Code ", 295f, 545f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Quantity", 380f, 545f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "Rate", 482f, 545f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "Amount", 553f, 545f, 0);

                    // value is the baseline y of the next row, moving down the page. It starts 15
                    // points below the 540 line and is reset to 525 on each continuation page.
                    int value = 525;
                    // sno is the running serial number. It keeps counting across pages.
                    int sno = 1;

                    // The narration comes from the first line row. When present, it is printed in
                    // bold at x 58, above the first item row, and pushes the items down.
                    var st = find.voucher.FirstOrDefault().Narration;
                    if (!string.IsNullOrEmpty(st))
                    {
                        // Up to 40 characters fit on one line and use 10 points of height.
                        if (st.Length <= 40)
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Narration, 58f, value, 0);
                            value -= 10;
                        }
                        else
                        {
                            // This line count assumes 40 characters per line. For example, a
                            // 95-character narration gives 95 / 40 + 1 = 3 lines: the box runs
                            // from y 535 to 495 and value drops from 525 to 495.
                            int count = st.Length / 40 + 1;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(st, FontFactory.GetFont("Helvetica-Bold", 10, 0))), 58f, value + 10, 285f, value - 10 * count, 10f, 4);
                            value -= 10 * count;
                        }
                    }

                    // Every line row is printed, the first one included. After each row, the
                    // cursor is checked against the bottom of the page.
                    foreach (var item in find.voucher)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, sno.ToString(), 35, value, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, item.HSNCode ?? "", 320, value, 0);
                        // The quantity is rounded to 3 places and then shown with 2, followed by
                        // the Variant text. For example, 2.5 with Variant "Kg" prints "2.50 Kg".
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Math.Round(item.Quantity, 3, MidpointRounding.AwayFromZero).ToString("N2") + " " + item.Variant, 446, value, 0);
                        // The rate is rounded to 2 places, away from zero, and then shown with 3.
                        // For example, 12.345 becomes 12.35 and prints as "12.350".
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Math.Round(item.Rate, 2, MidpointRounding.AwayFromZero).ToString("N3"), 509, value, 0);
                        // The row amount is the line's TaxableAmount, rounded to 2 places. The
                        // same field is summed for the totals row.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, Math.Round(item.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, value, 0);

                        // A null Remark still leaves the joining space, and that space counts
                        // toward the 40-character limit below. For example, a 30-character name
                        // with a 12-character remark gives 43 characters and takes the two-line
                        // path.
                        var iname = item.ItemName + " " + item.Remark;
                        if (iname.Length <= 40)
                        {
                            // A short description takes one 12-point line at the same baseline as
                            // the row's numbers.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, iname, 58f, value, 0);
                            value -= 12;
                        }
                        else
                        {
                            // A long description gets a 12-point-leading box, from 12 points above
                            // the baseline to 12 points below it, between x 58 and 300. The cursor
                            // then moves down 24 points, reserving two lines.
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(iname, FontFactory.GetFont("Helvetica", 10, 0))), 58f, value + 12, 300f, value - 12, 12f, 4);
                            value -= 24;
                        }

                        // The check runs after a row is drawn, so a row is never split. Without
                        // narration, 42 one-line rows take value from 525 to 21, and the 42nd row
                        // triggers the break.
                        if (value < 30)
                        {
                            // Before leaving a full page, its column dividers are drawn from the
                            // title band down to the bottom border at 25, because this page holds
                            // rows all the way down.
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 560f, 55f, 25f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 285f, 560f, 285f, 25f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 350f, 560f, 350f, 25f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 450f, 560f, 450f, 25f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 512f, 560f, 512f, 25f);

                            // value is reset to 525 so the next row starts under the repeated
                            // column titles on the new page.
                            doc.NewPage();
                            value = 525;
                            if (File.Exists(@"Icons\printer.png"))
                            {
                                OblazoPdf.DrawImage(write, @"Icons\printer.png", 20f, 750f, 40f, 50f);
                            }

                            // The continuation page repeats the full frame and header block. The
                            // footer grid is drawn later, once the page that ends up last is known.
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 585f, 815f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 20f, 25f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 815f, 585f, 25f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 740f, 585f, 740f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 657f, 585f, 657f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 560f, 585f, 560f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 540f, 585f, 540f);

                            // On the continuation page, the dividers stop at footer heights (225,
                            // 195, 180) so the footer grid fits if this page turns out to be the
                            // last. If this page fills up too, the close-off step above extends
                            // the item dividers down to 25 before the next page starts.
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 560f, 55f, 225f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 190f, 740f, 190f, 657f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400f, 740f, 400f, 657f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 657f, 304f, 560f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 560f, 55f, 195f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 285f, 560f, 285f, 195f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 350f, 560f, 350f, 195f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 450f, 560f, 450f, 180f);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1f, 512f, 560f, 512f, 180f);

                            // This copy of the letterhead prints the GSTIN at 10 pt and has no
                            // state line, unlike the first page.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 1, find.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305f, 802f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "A Complete Printer, Photostate Service Provider, Large Scale Photostat Printouts", 305f, 790f, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, CopyName, 582f, 805f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : " + find.voucher.FirstOrDefault().BranchGSTIN, 23f, 805f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18f, 1, find.voucher.FirstOrDefault().BusinessName ?? "", 305f, 770f, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 1, find.voucher.FirstOrDefault().BranchAdd1 + ", " + find.voucher.FirstOrDefault().BranchAdd2 + " " + find.voucher.FirstOrDefault().BranchCity + "-" + find.voucher.FirstOrDefault().BranchPincode, 305f, 757f, 0);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 1, "Tel. : " + find.voucher.FirstOrDefault().BranchNum, 305f, 745f, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice No.         ", 23f, 725, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.FormatedNumber, 105f, 725, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Date of Invoice   ", 23f, 710, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + Utility.ToDate(col.VoucherDate).ToString("dd-MMM-yyyy"), 105f, 710, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Reverse Charge   ", 23f, 695, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": No", 105f, 695, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GR/RR No.          ", 23f, 680, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.TransportDocNumber, 105f, 680, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Transport        ", 193f, 725, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + find.voucher.FirstOrDefault().TransporterName, 265f, 725, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Vehicle No       ", 193f, 710, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.TransportVehicleNumber, 265f, 710, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Station           ", 193f, 695, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.Other3, 265f, 695, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No.   ", 193f, 680, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.Other4, 265f, 680, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Name :", 403f, 730, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1Name ?? "", 403f, 720, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Account Number :", 403f, 710, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 403f, 700, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Branch :", 403f, 690, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1Branch ?? "", 403f, 680, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank IFSC :", 403f, 670, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1IFSC ?? "", 403f, 660, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bill To :", 23f, 645f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23f, 585f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23f, 575f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 23f, 565f, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Ship To : ", 308f, 645f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308f, 585f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308f, 575f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 308f, 565f, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BillTo ?? "", 23f, 635f, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(find.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 23f, 615f, 304f, 635f, 10f, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 605f, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BCity + " - " + find.voucher.FirstOrDefault().BPincode, 23f, 595f, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BMobile ?? "", 75f, 585f, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 575f, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, (find.voucher.FirstOrDefault().BState ?? "") + " (" + find.voucher.FirstOrDefault().BGSTCode + ")", 75f, 565f, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().ShipTo ?? "", 308f, 635f, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(find.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 308f, 615f, 575f, 635f, 10f, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 605f, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SCity + " - " + find.voucher.FirstOrDefault().SPincode, 308f, 595f, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SMobile ?? "", 360f, 585f, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SGSTIN ?? "", 360f, 575f, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SState + " (" + find.voucher.FirstOrDefault().SGSTCode + ")", 360f, 565f, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "S.No.", 40f, 545f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Description", 60f, 545f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "HSN Code ", 295f, 545f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Quantity", 380f, 545f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "Rate", 482f, 545f, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "Amount", 553f, 545f, 0);
                        }

                        // The serial number is incremented after any page break, so the next page
                        // continues the numbering.
                        sno++;
                    }

                    // The footer needs the area from y 225 down to the border. If the last row
                    // left the cursor below that, the footer moves to a fresh page. For example,
                    // value 219 moves it and value 225 keeps it.
                    if (value < 225)
                    {
                        // The page holding the last rows gets its item dividers down to 25,
                        // because no footer is drawn on it.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 560f, 55f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 285f, 560f, 285f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 350f, 560f, 350f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 450f, 560f, 450f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 512f, 560f, 512f, 25f);

                        // value is not reset here, because no more item rows are drawn after this
                        // point. Only the footer follows, and it goes on this new page.
                        doc.NewPage();
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 585f, 815f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 20f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 815f, 585f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 740f, 585f, 740f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 657f, 585f, 657f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 560f, 585f, 560f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 540f, 585f, 540f);

                        // This page holds only the header and the footer. The unconditional grid
                        // drawn next targets this same page and draws over most of these lines
                        // again.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 195f, 585f, 195f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 180f, 585f, 180f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 560f, 55f, 225f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 190f, 740f, 190f, 657f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400f, 740f, 400f, 657f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 657f, 304f, 560f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 285f, 560f, 285f, 225f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 350f, 560f, 350f, 225f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400f, 560f, 400f, 225f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 460f, 560f, 460f, 210f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 512f, 560f, 512f, 210f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 90f, 585f, 90f);

                        // The letterhead and party blocks repeat so the footer page can stand on
                        // its own. Like the continuation pages, it has no state line under the
                        // GSTIN.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 1, find.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305f, 802f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "A Complete Printer, Photostate Service Provider, Large Scale Photostat Printouts", 305f, 790f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, CopyName, 582f, 805f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : " + find.voucher.FirstOrDefault().BranchGSTIN, 23f, 805f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18f, 1, find.voucher.FirstOrDefault().BusinessName ?? "", 305f, 770f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 1, find.voucher.FirstOrDefault().BranchAdd1 + ", " + find.voucher.FirstOrDefault().BranchAdd2 + " " + find.voucher.FirstOrDefault().BranchCity + "-" + find.voucher.FirstOrDefault().BranchPincode, 305f, 757f, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 1, "Tel. : " + find.voucher.FirstOrDefault().BranchNum, 305f, 745f, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice No.         ", 23f, 725, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.FormatedNumber, 105f, 725, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Date of Invoice   ", 23f, 710, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + Utility.ToDate(col.VoucherDate).ToString("dd-MMM-yyyy"), 105f, 710, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Reverse Charge   ", 23f, 695, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": No", 105f, 695, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GR/RR No.          ", 23f, 680, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.TransportDocNumber, 105f, 680, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Transport        ", 193f, 725, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + find.voucher.FirstOrDefault().TransporterName, 265f, 725, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Vehicle No       ", 193f, 710, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.TransportVehicleNumber, 265f, 710, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Station           ", 193f, 695, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.Other3, 265f, 695, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No.   ", 193f, 680, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, ": " + col.Other4, 265f, 680, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Name :", 403f, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1Name ?? "", 403f, 720, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Account Number :", 403f, 710, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 403f, 700, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Branch :", 403f, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1Branch ?? "", 403f, 680, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank IFSC :", 403f, 670, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().Bank1IFSC ?? "", 403f, 660, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bill To :", 23f, 645f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23f, 585f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23f, 575f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 23f, 565f, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Ship To : ", 308f, 645f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308f, 585f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308f, 575f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 308f, 565f, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BillTo ?? "", 23f, 635f, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(find.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 23f, 615f, 304f, 635f, 10f, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 605f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BCity + " - " + find.voucher.FirstOrDefault().BPincode, 23f, 595f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BMobile ?? "", 75f, 585f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 575f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, (find.voucher.FirstOrDefault().BState ?? "") + " (" + find.voucher.FirstOrDefault().BGSTCode + ")", 75f, 565f, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().ShipTo ?? "", 308f, 635f, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(find.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 308f, 615f, 575f, 635f, 10f, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 605f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SCity + " - " + find.voucher.FirstOrDefault().SPincode, 308f, 595f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SMobile ?? "", 360f, 585f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SGSTIN ?? "", 360f, 575f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, find.voucher.FirstOrDefault().SState + " (" + find.voucher.FirstOrDefault().SGSTCode + ")", 360f, 565f, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "S.No.", 40f, 545f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Description", 60f, 545f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "HSN Code ", 295f, 545f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Quantity", 380f, 545f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "Rate", 482f, 545f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, "Amount", 553f, 545f, 0);
                    }

                    // This grid is always drawn on the current page, which is the last page. On a
                    // single-page invoice, that is the first page, and the frame lines match those
                    // already drawn there.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 585f, 815f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 20f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 815f, 585f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 740f, 585f, 740f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 657f, 585f, 657f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 560f, 585f, 560f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 540f, 585f, 540f);

                    // The line at y 195 is the top of the footer. The line at y 180, from x 370
                    // right, sits under the totals row at 185, so the quantity and amount dividers
                    // (x 450 and 512) run down to 180 and enclose those totals.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 195f, 585f, 195f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 180f, 585f, 180f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 560f, 55f, 225f);
                    // The dividers at x 190 and 400 split the invoice, transport and bank block
                    // between y 740 and 657.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 190f, 740f, 190f, 657f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400f, 740f, 400f, 657f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 657f, 304f, 560f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 560f, 55f, 195f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 285f, 560f, 285f, 195f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 350f, 560f, 350f, 195f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 450f, 560f, 450f, 180f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 512f, 560f, 512f, 180f);
                    // The lines at y 105 and 82 enclose the amount-in-words lines printed at y 95
                    // and 85.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 105f, 585f, 105f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 82f, 585f, 82f);

                    // The totals row sums every line row. The quantity sum is rounded to 3 places
                    // and shown with 2. The taxable sum is placed under the Amount column.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(find.voucher.Sum(o => o.Quantity), 3, MidpointRounding.AwayFromZero).ToString("N2"), 436, 185, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(find.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 185, 0);

                    // The footer entries go from y 170 down, 10 points each, so every entry after the
                    // first moves the lines from Taxable Amount to Total Amount 10 points lower.
                    int taxOffset = 10 * Math.Max(0, find.BGST.Count() + find.AGST.Count() - 1);
                    // For example, with two BGST entries and one AGST entry, taxOffset is 20. The
                    // entries print at 170, 160 and 150, then Taxable Amount at 140, tax at 130,
                    // Round Off at 110 and Total at 100. With no entries, taxOffset is 0 and
                    // Taxable Amount sits at 160.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Taxable Amount", 375f, 160 - taxOffset, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(find.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 160 - taxOffset, 0);

                    decimal tax = 0;
                    // A buyer GST code that differs from the branch code selects the single IGST
                    // line. Equal codes select the CGST and SGST lines. Both paths leave Round Off
                    // and Total Amount at the same offsets.
                    if (find.voucher.FirstOrDefault().BGSTCode != find.voucher.FirstOrDefault().BranchGSTCode)
                    {
                        // tax adds the taxable amount, IGST, TAmt and both rebate amounts across
                        // all rows. It is used only to work out the round-off, not for the printed
                        // total.
                        tax = find.voucher.Sum(o => o.Rebate2Amount) + find.voucher.Sum(o => o.Rebate1Amount) + find.voucher.Sum(o => o.IAmt) + find.voucher.Sum(o => o.TAmt) + find.voucher.Sum(o => o.TaxableAmount);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "IGST", 375f, 150 - taxOffset, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(find.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 150 - taxOffset, 0);
                    }
                    else
                    {
                        // The intra-state sum uses CGST and SGST where the other path uses IGST.
                        // The TAmt and rebate terms are the same in both.
                        tax = find.voucher.Sum(o => o.Rebate2Amount) + find.voucher.Sum(o => o.SAmt) + find.voucher.Sum(o => o.CAmt) + find.voucher.Sum(o => o.TAmt) + find.voucher.Sum(o => o.TaxableAmount) + find.voucher.Sum(o => o.Rebate1Amount);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "CGST", 375f, 150 - taxOffset, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(find.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 150 - taxOffset, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "SGST", 375f, 140 - taxOffset, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(find.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 140 - taxOffset, 0);
                    }

                    // Round Off is the whole-rupee rounding of tax minus tax rounded to paise. For
                    // example, 1234.56 gives 1235 − 1234.56 = 0.44, 1234.49 gives −0.49, and
                    // 1234.50 gives 0.50 because midpoints round away from zero.
                    var round = Math.Round(tax, MidpointRounding.AwayFromZero) - Math.Round(tax, 2, MidpointRounding.AwayFromZero);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Round Off", 375f, 130 - taxOffset, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(round, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 130 - taxOffset, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Total Amount", 375f, 120 - taxOffset, 0);
                    // The printed total comes from the stored voucher Amount, not from tax plus
                    // the round-off above.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(col.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 120 - taxOffset, 0);

                    // The spaces in this header string line the titles up over the HSN columns.
                    // Those columns are split by the verticals at x 80, 115, 190, 240, 304 and
                    // 370, from y 195 down to 105.
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "HSN Code   GST%     Taxable Amt.        CGST             SGST             IGST", 25f, 185f, 0);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 80f, 195f, 80f, 105f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 115f, 195f, 115f, 105f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 190f, 195f, 190f, 105f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 240f, 195f, 240f, 105f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 195f, 304f, 105f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 195f, 370f, 105f);
                    // These horizontal lines make five row bands between y 181 and 105. Each band
                    // holds one summary row, at 170, 155, 140, 125 and 110.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 181f, 370f, 181f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 165f, 370f, 165f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 150f, 370f, 150f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 135f, 370f, 135f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 120f, 370f, 120f);

                    // HSN rows go 15 points apart, from y 170 down. A sixth row would land at 95,
                    // in the amount-in-words band below the 105 line.
                    int hsnvalue = 170;
                    foreach (var item1 in find.hsnSummary)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, item1.HSNCode, 23, hsnvalue, 0);
                        // Each numeric column, including GSTPer, is formatted with "{0:C}" under
                        // hi-IN. That gives the rupee currency format with Indian digit grouping,
                        // for example 1,23,456.70.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, string.Format(hindi, "{0:C}", item1.GSTPer), 110, hsnvalue, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, string.Format(hindi, "{0:C}", item1.TaxableAmount), 180, hsnvalue, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, string.Format(hindi, "{0:C}", item1.CGST), 235, hsnvalue, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, string.Format(hindi, "{0:C}", item1.SGST), 295, hsnvalue, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, string.Format(hindi, "{0:C}", item1.IGST), 355, hsnvalue, 0);
                        hsnvalue -= 15;
                    }

                    // BGST entries are listed before AGST entries, and they print in that order.
                    // Their total count also sets taxOffset above.
                    List<VoucherPrintFooter> list = new List<VoucherPrintFooter>();
                    list.AddRange(find.BGST);
                    list.AddRange(find.AGST);
                    // The entries start at y 170 and step 10 points each, matching the 10-point
                    // spacing used to compute taxOffset.
                    int footerY = 170;
                    foreach (var grp in list)
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, grp.Name, 375f, footerY, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, grp.Amount.ToString("N2"), 580f, footerY, 0);
                        footerY -= 10;
                    }

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Amount In Words : ", 30f, 95f, 0);
                    // ConvertAmount turns the stored voucher Amount into words, printed after "Rs.
                    // ".
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Rs. " + ConvertAmount(col.Amount), 30f, 85f, 0);
                    // This text sits at y 15, below the bottom border at 25.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Oblazo Software", 25f, 15f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "Authorised Signatory", 580f, 35f, 0);

                    // The certification, the "For" business line and the signature label are
                    // placed at x 580 at the bottom right, from y 70 down to 35.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, "Certified that the particulars given above are true and correct", 580f, 70f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "For " + find.voucher.FirstOrDefault().BusinessName, 580f, 60f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "Authorised Signatory", 580f, 35f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Terms and Condition:", 35f, 50f, 0);
                    // The jurisdiction sentence uses the branch city. A null city leaves a double
                    // space before "Jurisdiction".
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "1. All disputes subject to " + find.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28f, 40f, 0);

                    // With CloseStream set to false, doc.Close leaves memoryStream open, so its
                    // contents can still be read afterwards.
                    write.CloseStream = false;
                    // Closing the document finishes the PDF structure in the stream. Reading the
                    // bytes before this would give an incomplete file.
                    doc.Close();
                    // ToArray copies the whole buffer, whatever the stream's current position is.
                    byte[] fileBytes = memoryStream.ToArray();

                    return fileBytes;
                }
        }
    }
}
