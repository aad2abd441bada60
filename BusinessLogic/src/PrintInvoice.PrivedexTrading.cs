/*
 * Builds one A4 invoice PDF in memory for a single voucher id and returns its bytes. Two sources
 * feed it. The voucher's own row in the Vouchers table supplies the e-invoice, transport,
 * cash-customer and final amount fields. The rows from GetVoucher supply business, party, bank and
 * item data: the first row gives every header value, and each row becomes one item line.
 * Everything is painted through OblazoPdf onto the writer's direct content at fixed coordinates,
 * so the layout is a set of numbers and does not flow. Item lines run down the page and force new
 * pages, each new page repeats the whole header, and totals, bank details and signature lines
 * appear only on the last page.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Linq;
using System.Net.Http;
using Dapper;
using System.Data.SqlClient;
using System.Data;

using System.Data.OleDb;

using BusinessLogic.Models;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Drawing;
using System.Globalization;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF as a byte array. The database comes from
        /// Utility.GetDbConnectionString(Request). CopyName is only printed at the top right of
        /// every page and changes nothing else. The id is passed to both lookups as a query
        /// parameter, not spliced into SQL text.
        /// </summary>
        public static byte[] PrivedexTrading(string id, HttpRequestMessage Request, String CopyName)
        {
            
            // The connection covers both lookups for the whole method. Dapper opens a closed
            // connection for its Query call and closes it again. The Vouchers row read first
            // (IRNNumber) must exist, because its fields are read directly later on; an unknown id
            // throws instead of producing a PDF.
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                //IRN
                var IRNNumber = connection.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();

                // GetVoucher's rows drive the rest of the method: Datas.voucher.FirstOrDefault()
                // supplies the header values and the item loop prints one line per row. The list
                // must hold at least one row, because the first row is dereferenced as soon as the
                // voucher series is drawn.
                PrintFormat Datas = GetVoucher(id, connection);

                CultureInfo culture = new CultureInfo("hi-IN");

                // A4 is 595 by 842 points with the origin at the bottom left, so larger y values
                // sit higher on the page; every coordinate below relies on this. The 15-point
                // margins do not limit direct-content drawing, which goes to absolute positions.
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                MemoryStream memory;

                
                    // The whole PDF is written into this stream and read back with ToArray after
                    // the document is closed.
                    memory = new MemoryStream();
                    // GetInstance ties the writer to both the document and the stream. It has to
                    // come before doc.Open so that opening starts writing the PDF into memory.
                    PdfWriter wri = PdfWriter.GetInstance(doc, memory);
                    doc.Open();
                    // Every DrawLine, DrawText and DrawColumnText call below paints on this direct
                    // content. The same object keeps serving each later page after doc.NewPage.
                    PdfContentByte cb = wri.DirectContent;
                    //QR Code Image For IRN
                    if (File.Exists("QR\\" + IRNNumber.AcknowledgementNumber + ".png"))
                    {
                        // The image is looked up by acknowledgement number under a relative QR
                        // folder, which resolves against the process's working directory. If the
                        // file is missing, the page is drawn without it and nothing fails. Its
                        // position and size are the four fixed numbers passed here.
                        OblazoPdf.DrawImage(wri, "QR\\" + IRNNumber.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                    }
                    // These four lines form the outer frame from x 20 to 585 and y 25 to 818. The
                    // same frame is redrawn on each new page.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                    // Horizontal rules split the header into bands. At 665 the business block ends
                    // and the IRN row starts. At 635 the IRN row ends. At 575 the voucher and
                    // transport rows end. At 560 the line sits under the Billed to and Shipped to
                    // captions.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);

                    // The rule at 470 closes the two party blocks and the rule at 440 closes the
                    // item grid's title row, so item lines start just below it at y 430.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 470, 585, 470);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 440, 585, 440);




                    // The voucher series and the copy name sit above the frame at y 824, outside
                    // the 818 border. A null series prints as empty.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Datas.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                    //IRN ROW
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);
                    // IRN and acknowledgement values come from the Vouchers row, not from
                    // GetVoucher. A voucher without e-invoice data shows the labels with blank
                    // values.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, IRNNumber.Irn ?? "", 50, 655, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, IRNNumber.AcknowledgementNumber ?? "", 70, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, IRNNumber.AcknowledgementDate ?? "", 370, 640, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, Datas.voucher.FirstOrDefault().BusinessName, 23, 790, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760, 0);
                    // BranchState and BranchPincode are joined with plain concatenation, so a null
                    // part becomes empty instead of throwing and only the space remains.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchState + " " + Datas.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchNum ?? "", 90, 715, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchOther1 ?? "", 90, 700, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);



                    // The left half of the voucher band holds reverse charge, number, date and the
                    // seller's state. The right half, from x 307, holds transport details. Labels
                    // and values are drawn separately, so moving a label means moving its value
                    // too: values sit at x 107 and 245 on the left and at x 430 on the right.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);

                    // Labels for the buyer's contact rows at y 500, 487 and 475. The buyer's
                    // values are drawn later at x 75 and 260.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 475, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 475, 0);

                    // The same labels for the consignee half, shifted to x 308 and 440. The
                    // consignee values go at x 360 and 500.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 475, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 475, 0);






                    // Reverse charge is always printed as "No"; no field feeds it.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625, 0);
                    // The voucher number and date come from the Vouchers row. Utility.ToDate
                    // converts VoucherDate. The "dd-MMM-yyyy" pattern takes its month abbreviation
                    // from the current thread culture, because no culture is passed to ToString
                    // here.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.FormatedNumber ?? "", 107, 610, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(IRNNumber.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);

                    // The transporter name comes from the GetVoucher row. Vehicle, G/R
                    // (TransportDocNumber) and e-way bill numbers come from the Vouchers row, so
                    // both sources must describe the same voucher.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().TransporterName ?? "", 430, 625, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.TransportVehicleNumber ?? "", 430, 610, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.TransportDocNumber ?? "", 430, 595, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.EwayBill ?? "", 430, 580, 0);





                    // Buyer block: the name on its own line at y 550, then the address, contact
                    // and state lines below it down to y 475.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                    // BAddress1 is the only buyer field drawn through DrawColumnText, inside the
                    // box from x 23 to 304 and y 530 to 550 with 10-point leading. A long first
                    // address line can wrap within the left half instead of running into the
                    // consignee side. A null value falls back to ", ".
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Datas.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, iTextSharp.text.Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                    // BCity and BPincode are concatenated, so missing values still leave the " - "
                    // separator on the line.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BCity + " - " + Datas.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BMobile ?? "", 75, 500, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475, 0);





                    // The consignee block has two sources. If the first row's
                    // BillToGroupHierarchyId contains "MHO16", the name, address and mobile come
                    // from the Vouchers row's cash-customer fields and the city from CashCity.
                    // Otherwise every field comes from the ship-to columns. BillToGroupHierarchyId
                    // must not be null, because Contains is called on it directly.
                    if (!Datas.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16"))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                        // Falls back to ", " when SAddress1 is null, like the buyer block. The
                        // cash branch below falls back to an empty string.
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Datas.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, iTextSharp.text.Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                        // SCity and SPincode are joined like the buyer's city line, so the " - "
                        // shows even when both are missing.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SCity + " - " + Datas.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SMobile ?? "", 360, 500, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);
                    }
                    else
                    {
                        // The cash-customer name, address lines and mobile are read from the
                        // Vouchers row, not from GetVoucher's rows.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.CashCustomerName ?? "", 308, 550, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(IRNNumber.CashAddress1 ?? "", FontFactory.GetFont(FontFactory.HELVETICA, 10, iTextSharp.text.Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.CashAddress2 ?? "", 308, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().CashCity ?? "", 308, 510, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.CashMobile ?? "",   360, 500, 0);
                        // In both branches, GSTIN, state and state code stay on the ship-to
                        // fields. Only the name, address, city and mobile switch to cash-customer
                        // values.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);
                    }





                    // Captions for the two party blocks sit at y 565, between the rules at 575 and
                    // 560, over the left and right halves that the separator at x 304 divides.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);


                    // Invoice Grid Title

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 453, 0);
                    // Grid headings sit at y 453, between the 470 and 440 rules. Their x positions
                    // match the item cells in the loop. The column separators drawn later fall
                    // between them at x 55, 247, 304, 370, 420, 470 and 520.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 453, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 453, 0);




                    //**************Print Items******//
                    float rowY = 430;
                    // x is the printed serial number. It counts items across all pages, so
                    // numbering carries on after a page break instead of restarting.
                    int x = 1;
                    // page starts at 1 and goes up by one each time a page is finished, so the
                    // footer label on the last page shows that page's number.
                    int page = 1;
                    // Each row of Datas.voucher is one printed line, 12 points below the one
                    // before it, starting at y 430. After n rows, rowY is 430 − 12n. After 33 rows
                    // it is 34, still above 30. The 34th row brings it to 22 and forces a break.
                    // So each full page holds 34 lines, the last one drawn at y 34, just above the
                    // frame.
                    foreach (var o in Datas.voucher)
                    {
                        // Cells reuse the heading x positions, with small shifts for the
                        // description (58), UOM (320) and weight (450). The description prints
                        // ItemName as stored, and the UOM column prints the Variant field.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, x.ToString(), 40, rowY, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, o.ItemName, 58, rowY, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, o.HSNCode ?? "", 276, rowY, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, o.Variant ?? "", 320, rowY, 0);
                        // Quantity goes through Extensions.Round with 0 places. Weight, rate and
                        // taxable amount use Math.Round to 2 places, away from zero, and the "N2"
                        // format with current-culture digit grouping. For example, 1234.567
                        // becomes 1234.57 and prints as 1,234.57 under a culture that groups with
                        // commas.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Extensions.Round(o.Quantity, 0).ToString(), 390, rowY, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Math.Round(o.Weight, 2, MidpointRounding.AwayFromZero).ToString("N2"), 450, rowY, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(o.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515, rowY, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(o.TaxableAmount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, rowY, 0);
                        // The step down happens after every row and before the page check, so rowY
                        // always holds the position where the next row would go.
                        rowY = rowY - 12;
                        // Once rowY reaches 30 or less, the page is full and the next row would
                        // meet the bottom border at 25. The order of steps matters: column lines
                        // and the page label go on the old page first, then NewPage, then rowY is
                        // reset and the header is redrawn on the new page.
                        if (rowY <= 30)
                        {
                            // On a page that holds only items, the column separators run the full
                            // grid height down to the frame at 25. The last page uses shorter ones
                            // that stop at the totals rule at 235.
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 470, 55, 25); // 1st)
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 470, 247, 25); // 2nd)
                            // This separator at x 304 starts at 635, not 470, so it also divides
                            // the voucher and transport band and the two party blocks.
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25); // 3rd)
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 470, 370, 25); // 4th)
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 470, 420, 25); // 5th)
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 470, 470, 25); // 6th)
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 470, 520, 25); // 7th)
                            // The page number goes below the frame at y 18, in 8-point type.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + page.ToString() ?? "", 580, 18, 0);
                            page = page + 1;
                            // After NewPage, the same cb keeps drawing, now onto the new page.
                            doc.NewPage();
                            // Back to the first item line below the grid heading on the fresh
                            // page.
                            rowY = 430;
                            // From here down to the grid headings, the entire first-page header is
                            // repeated. There are three copies of it: the first page, this loop
                            // break and the break after the loop. Any layout change must be made
                            // in all three or the pages will differ.
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);

                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 470, 585, 470);
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 440, 585, 440);




                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Datas.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                            //IRN ROW
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, IRNNumber.Irn ?? "", 50, 655, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, IRNNumber.AcknowledgementNumber ?? "", 70, 640, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, IRNNumber.AcknowledgementDate ?? "", 370, 640, 0);


                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, Datas.voucher.FirstOrDefault().BusinessName, 23, 790, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchState + " " + Datas.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchNum ?? "", 90, 715, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchOther1 ?? "", 90, 700, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);



                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 475, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 475, 0);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 475, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 475, 0);






                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.FormatedNumber ?? "", 107, 610, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(IRNNumber.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().TransporterName ?? "", 430, 625, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.TransportVehicleNumber ?? "", 430, 610, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.TransportDocNumber ?? "", 430, 595, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.EwayBill ?? "", 430, 580, 0);





                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Datas.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, iTextSharp.text.Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BCity + " - " + Datas.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BMobile ?? "", 75, 500, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475, 0);





                            // Same "MHO16" test as on the first page, so the consignee source
                            // stays the same on every page.
                            if (!Datas.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16"))
                            {
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Datas.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, iTextSharp.text.Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SCity + " - " + Datas.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SMobile ?? "", 360, 500, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);
                            }
                            else
                            {
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.CashCustomerName ?? "", 308, 550, 0);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(IRNNumber.CashAddress1 ?? "", FontFactory.GetFont(FontFactory.HELVETICA, 10, iTextSharp.text.Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.CashAddress2 ?? "", 308, 520, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().CashCity ?? "", 308, 510, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.CashMobile ?? "", 360, 500, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);
                            }





                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);


                            // Invoice Grid Title

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 453, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 453, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 453, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 453, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 453, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 453, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 453, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 453, 0);

                        }
                        // The serial number goes up after any page break, so the next item on a
                        // new page gets the next number in sequence.
                        x = x + 1;
                    }
                    // The totals band sits between the 235 rule and the frame, so an item line
                    // below 220 would overlap it. In that case, a new page with only the header is
                    // started for the totals. For example, 17 rows on the last page leave rowY at
                    // 226, with the last line at 238, and the totals stay on that page. With 18
                    // rows, rowY is 214 and the totals move to a new page. If the loop's own break
                    // has just fired, rowY is 430 and the totals go on that fresh page, which has
                    // no items.
                    if (rowY < 220)
                    {
                        // The items page is closed with full-height separators and its page label,
                        // as in the loop's break, before the new page starts.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 470, 55, 25); // 1st)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 470, 247, 25); // 2nd)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25); // 3rd)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 470, 370, 25); // 4th)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 470, 420, 25); // 5th)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 470, 470, 25); // 6th)
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 470, 520, 25); // 7th)
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + page.ToString() ?? "", 580, 18, 0);
                        page = page + 1;
                        // rowY is not reset here because no more item rows are drawn after this
                        // point.
                        doc.NewPage();
                        // The header is repeated once more for the page that will carry only the
                        // totals, keeping the same frame and bands as every other page.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 470, 585, 470);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 440, 585, 440);




                        // The voucher series, copy name and IRN rows repeat here from the same
                        // sources as on the first page.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Datas.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);

                        //IRN ROW
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IRN :", 23, 655, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack No. :", 23, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ack Date. :", 317, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, IRNNumber.Irn ?? "", 50, 655, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, IRNNumber.AcknowledgementNumber ?? "", 70, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, IRNNumber.AcknowledgementDate ?? "", 370, 640, 0);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, Datas.voucher.FirstOrDefault().BusinessName, 23, 790, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchState + " " + Datas.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 715, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Phone : ", 23, 700, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchNum ?? "", 90, 715, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchOther1 ?? "", 90, 700, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, Datas.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);



                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 23, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23, 610, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 595, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180, 580, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307, 610, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 307, 595, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 307, 580, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 500, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 487, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 475, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 475, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 500, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 487, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 475, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 475, 0);







                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 110, 625, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.FormatedNumber ?? "", 107, 610, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(IRNNumber.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BranchState, 107, 580, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BranchGSTCode, 245, 580, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().TransporterName ?? "", 430, 625, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.TransportVehicleNumber ?? "", 430, 610, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.TransportDocNumber ?? "", 430, 595, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.EwayBill ?? "", 430, 580, 0);





                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Datas.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, iTextSharp.text.Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BCity + " - " + Datas.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BMobile ?? "", 75, 500, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475, 0);





                        if (!Datas.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16"))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Datas.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, iTextSharp.text.Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SCity + " - " + Datas.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SMobile ?? "", 360, 500, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.CashCustomerName ?? "", 308, 550, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(IRNNumber.CashAddress1 ?? "", FontFactory.GetFont(FontFactory.HELVETICA, 10, iTextSharp.text.Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.CashAddress2 ?? "", 308, 520, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().CashCity ?? "", 308, 510, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, IRNNumber.CashMobile ?? "", 360, 500, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);
                        }





                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 565, 0);


                        // Invoice Grid Title

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 276, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "UOM", 330, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 453, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 453, 0);
                    }

                    // Page label for the last page, which also holds the totals, signature and
                    // footer.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + page.ToString() ?? "", 580, 18, 0);

                    // Column totals at y 220, just under the 235 rule. The quantity sum goes
                    // through Extensions.Round with 0 places, and the weight and taxable sums are
                    // rounded to 2 places. All three sums cover every row, not only the rows on
                    // the last page.
                    OblazoPdf.DrawText(cb, "Bold","", "0,0,0", 10, 2, Extensions.Round(Datas.voucher.Sum(o => o.Quantity), 0).ToString(), 420, 220, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Math.Round(Datas.voucher.Sum(o => o.Weight), 2, MidpointRounding.AwayFromZero).ToString("N2"), 450, 220, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Datas.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 220, 0);


                    // Summary column on the right: labels at x 375 and values ending near x 580,
                    // every 10 points from 200 down to 150.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 200, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Datas.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 200, 0);

                    decimal total = 0;
                    // The tax lines depend on whether the buyer's GST code matches the branch's.
                    // If the codes differ, a single IGST line prints at y 190. If they are equal,
                    // CGST prints at 190 and SGST at 180. For example, codes 27 and 29 take the
                    // IGST path, while 27 and 27 take the CGST and SGST path. Only the first row's
                    // codes are compared, so one tax layout covers the whole invoice.
                    if (Datas.voucher.FirstOrDefault().BGSTCode != Datas.voucher.FirstOrDefault().BranchGSTCode)
                    {
                        total = Datas.voucher.Sum(o => o.Rebate2Amount) + Datas.voucher.Sum(o => o.Rebate1Amount) + Datas.voucher.Sum(o => o.IAmt) + Datas.voucher.Sum(o => o.TAmt) + Datas.voucher.Sum(o => o.TaxableAmount);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 190, 0);
                        // The IGST figure is the sum of IAmt over all rows, rounded to 2 places
                        // away from zero.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Datas.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190, 0);
                    }
                    else
                    {
                        total = Datas.voucher.Sum(o => o.Rebate2Amount) + Datas.voucher.Sum(o => o.SAmt) + Datas.voucher.Sum(o => o.CAmt) + Datas.voucher.Sum(o => o.TAmt) + Datas.voucher.Sum(o => o.TaxableAmount) + Datas.voucher.Sum(o => o.Rebate1Amount);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 190, 0);
                        // CGST and SGST are the sums of CAmt and SAmt over all rows, each rounded
                        // to 2 places.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Datas.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 180, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Datas.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 180, 0);
                    }

                    // TCS always prints, even when zero, as the sum of TAmt across all rows.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 170, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Datas.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 170, 0);

                    decimal round = Math.Round(total, MidpointRounding.AwayFromZero) - Math.Round(total, 2, MidpointRounding.AwayFromZero);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 160, 0);
                    // Round Off and Total Amount are printed from the Vouchers row's stored
                    // RoundOff and Amount, not worked out from the summed lines shown above them.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(IRNNumber.RoundOff,2,MidpointRounding.AwayFromZero).ToString("N2"), 580, 160, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 150, 0);
                    // Total Amount at y 150 sits just above the 145 rule that closes the summary
                    // column.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(IRNNumber.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 150, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 120, 0);
                    // ConvertAmount gets the same Amount as the Total Amount line, so the words
                    // always match the printed total.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(IRNNumber.Amount), 30, 110, 0);


                    // The left half of the totals band holds the dispatch-from name and address,
                    // the date of supply (the voucher date again) and the first bank account's
                    // details, all from the first row.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From :", 30, 225, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Supply :", 30, 195, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 180, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 170, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 160, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 30, 150, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().DispatchFrom ?? "", 110, 225, 0);
                    // The dispatch address parts are concatenated, so missing values still print
                    // the ", " and "-" separators.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().DispatchFromAddress1 + ", " + Datas.voucher.FirstOrDefault().DispatchFromCity + "-" + Datas.voucher.FirstOrDefault().DispatchFromPincode, 30, 210, 0);
                    // Date of supply repeats the invoice date with the same conversion and format
                    // as in the header.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(IRNNumber.VoucherDate).ToString("dd-MMM-yyyy"), 140, 195, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().Bank1Name ?? "", 150, 170, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 160, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Datas.voucher.FirstOrDefault().Bank1IFSC ?? "", 150, 150, 0);



                    // The footer band sits below the 90 rule. Terms are on the left; the
                    // certification, "For" line and signatory are on the right, ending near x 580.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 80, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 80, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + Datas.voucher.FirstOrDefault().BusinessName, 580, 70, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15, 0);

                    // The jurisdiction line names the first row's BranchCity. A null city leaves a
                    // gap in the sentence instead of throwing.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to " + Datas.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 65, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 55, 0);


                    //**********Invoice Courts Line************
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 470, 55, 235); // 1st)
                    // On the last page, the item column separators stop at the 235 totals rule
                    // instead of running to the frame.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 470, 247, 235); // 2nd)
                    // The x 304 separator again starts at 635, dividing the header bands as well
                    // as the grid on this page.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 235); // 3rd)


                    // The x 370 line runs down to 145, keeping the summary labels and values apart
                    // from the dispatch and bank block. The lines at 420, 470 and 520 stop at 210,
                    // so the column totals at y 220 stay in their columns.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 470, 370, 145); // 4th)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 470, 420, 210); // 5th)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 470, 470, 210); // 6th)
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 470, 520, 210); // 7th)




                    // Rules closing the lower bands: 235 opens the totals band across the full
                    // width. 190, on the left half only, separates the dispatch and date lines
                    // from the bank details. 210, on the right half, sits under the column totals.
                    // 145 closes the bank and summary blocks, and 90 sits above the footer.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 235, 585, 235);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 190, 370, 190);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 210, 585, 210);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 145, 585, 145);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 90, 585, 90);

                    // CloseStream must be false before doc.Close, so that closing the writer
                    // leaves the MemoryStream open.
                    wri.CloseStream = false;
                    // Close writes the remaining PDF structure, so the bytes are complete only
                    // after this call.
                    doc.Close();
                    // ToArray copies the whole buffer no matter where the stream's position is.
                    byte[] byteInfo = memory.ToArray();

                    return byteInfo;
                }
            
            }

        }
    }
