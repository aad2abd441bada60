/*
 * Builds one sales voucher as an A4 PDF invoice in memory and returns the file's bytes. RSOld
 * reads the voucher row with Dapper and its printable line rows through GetVoucher over the same
 * connection. It then paints every label, value, line and box at fixed page coordinates through
 * the OblazoPdf drawing helpers. Item rows run down a table from a cursor that starts under the
 * column heading. Whenever that cursor passes the bottom margin, the current page's grid is
 * closed, a new page is started and the whole header is painted again. Totals, the tax split, bank
 * details and terms are drawn last, in a fixed band near the foot of the final page.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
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
        /// Produces the complete PDF for the voucher whose key is id; the same id is used for the
        /// direct Vouchers query and for GetVoucher, so both must refer to one record. Request is
        /// used here only to choose the connection string. CopyName is printed at the top right of
        /// every page, so each call yields one labelled copy. The result is the whole finished file
        /// as a byte array, ready to be returned or saved.
        /// </summary>
        public static byte[] RSOld(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is shared by the Dapper query and GetVoucher, and is disposed only
            // after the PDF bytes have been produced, because the using block encloses the whole
            // rendering.
            using (var db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault yields null when no Vouchers row has this Id. Every later
                // voucherData access (number, date, transport fields, cash customer, Amount)
                // assumes a row was found and would throw a NullReferenceException otherwise.
                var voucherData = (db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id })).FirstOrDefault();
                // report.voucher holds one entry per printed item line. Header, party, bank and
                // branch fields are read from its first entry throughout, so they are expected to
                // repeat on every row. An empty list makes the first FirstOrDefault() member
                // access, on the next lines, throw.
                PrintFormat report = GetVoucher(id, db);

                CultureInfo hindi = new CultureInfo("hi-IN");

                // PageSize.A4 is 595 by 842 points, and every drawing below uses absolute
                // coordinates with the origin at the bottom left. For that reason the 15 point
                // margins given here do not move any of the content.
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                MemoryStream memoryStream = new MemoryStream();
                // The writer streams the PDF into memoryStream. doc.Open must come before taking
                // DirectContent or drawing, because the first page only exists once the document
                // is open.
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                // All text, lines, rectangles and column text go through this one content byte, so
                // each element lands on whichever page is current at the time it is drawn.
                PdfContentByte cb = writer.DirectContent;

                // Top edge of the summary band. It is never reassigned, so every "y - n" below is
                // a fixed height. For example, y - 212 = 38 is the bottom edge of the page frame,
                // and y - 20 = 230 is the line under the Total row.
                Int32 y = 250;

                // Branch address line for the header: Add1, Add2 and City are joined with no
                // separator between them, followed by the fixed text ", U.P. " and the pincode. A
                // null part contributes an empty string, because C# string concatenation treats
                // null as empty.
                string unit = report.voucher.FirstOrDefault().BranchAdd1 + report.voucher.FirstOrDefault().BranchAdd2 + report.voucher.FirstOrDefault().BranchCity + ", U.P. " + report.voucher.FirstOrDefault().BranchPincode;

                // Checked once and reused for every page, so the logo is either on all pages or on
                // none. The relative path resolves against the process's current directory, not
                // the assembly's folder.
                bool logoExists = File.Exists("Icons\\banaraslogo.png");

                if (logoExists == true)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\banaraslogo.png", 38, 735, 80, 80);
                }

                // sales
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, report.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 819, 0);
                // CopyName appears at the top right of the first page here and again in each
                // repeated header block below, so every page is labelled with the same copy name.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, CopyName, 575, 817, 0);
                //company Name
                OblazoPdf.DrawText(cb, "Bold", "BASKVILL", "0,0,0", 28f, 3, report.voucher.FirstOrDefault().BusinessName, 133, 783, 0);
                //unit
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 12f, 3, unit, 133, 769, 0);
                // Branch contact labels are placed at x = 133 and their values at x = 200 on the
                // same heights (754, 739, 724). Changing one column means moving the matching
                // entries in all three header copies.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 3, "GSTIN : ", 133, 754, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 12f, 3, "Mobile No. : ", 133, 739, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 12f, 3, "Email : ", 133, 724, 0);
                // These values use a smaller font (10) than their labels (12), while sharing the
                // same baseline heights.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, report.voucher.FirstOrDefault().BranchGSTIN ?? "", 200, 754, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, report.voucher.FirstOrDefault().BranchNum ?? "", 200, 739, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, report.voucher.FirstOrDefault().BranchEmail ?? "", 200, 724, 0);

                //details
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Reverse Charges : ", 33, 705, 0);
                // The left-hand invoice labels start at x = 33, and their values are drawn further
                // down at x = 117 to 120 on matching heights (705, 690, 675, 660).
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice No : ", 33, 690, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice Date : ", 33, 675, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 33, 660, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 190, 660, 0);

                // Transport labels fill the right half starting at x = 297. Their values are drawn
                // at x = 375 on the same four heights as the invoice details.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Transporter : ", 297, 705, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Vehicle No : ", 297, 690, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "G/R No : ", 297, 675, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No. : ", 297, 660, 0);

                // Labels for the billed-to party. The party name at 600 and the wrapped address
                // above these rows are drawn with the values further down.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 33, 550, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 33, 535, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 33, 520, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 165, 520, 0);

                // Shipped-to state labels are drawn outside the cash/non-cash choice below, so
                // they appear on every invoice.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 298, 520, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 440, 520, 0);

                //values
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "No", 120, 705, 0);
                // Invoice number and date come from the Vouchers row (voucherData), while the
                // branch state and code come from the first GetVoucher row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.FormatedNumber ?? "", 117, 690, 0);
                // Formatted as a two-digit day, abbreviated month name and four-digit year.
                // Because ToString is given no culture, the month name follows the current thread
                // culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 117, 675, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BranchState, 117, 660, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BranchGSTCode, 255, 660, 0);
                //transporter
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().TransporterName ?? "", 375, 705, 0);
                // Vehicle, G/R and e-way bill numbers are read from voucherData; the transporter
                // name above is read from the first report row instead.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.TransportVehicleNumber ?? "", 375, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.TransportDocNumber ?? "", 375, 675, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.EwayBill ?? "", 375, 660, 0);
                // details
                string address = report.voucher.FirstOrDefault().BAddress1 + ", " + report.voucher.FirstOrDefault().BAddress2 + ", " + report.voucher.FirstOrDefault().BCity + " - " + report.voucher.FirstOrDefault().BPincode;
                // The billed-to name sits at 600. The address under it joins address 1, address 2,
                // city and pincode with ", " and " - ". Null parts become empty text while their
                // separators remain, for example "A, , City - ".
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BillTo ?? "", 33, 600, 0);
                // The billed-to address is wrapped inside a box spanning x 33 to 294 and heights
                // 565 to 595, so a long address flows onto several lines in the left half instead
                // of running into the shipped-to column.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 33, 565, 294, 595, 10, 4);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BMobile ?? "", 90, 550, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BGSTIN ?? "", 85, 535, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BState ?? "", 85, 520, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BGSTCode ?? "", 235, 520, 0);

                // Declared outside the branch because it is rebuilt on each repeated header and on
                // the summary page below.
                string Saddress = "";
                // A cash-customer name on the voucher replaces the shipped-to party. A name that
                // is null, empty or only whitespace counts as absent, and the ship-to fields from
                // the report row are used instead.
                if (!string.IsNullOrWhiteSpace(voucherData.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 298, 550, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, voucherData.CashCustomerName ?? "", 298, 600, 0);
                    // The cash address takes its two address lines from voucherData but its city
                    // from the first report row. It has no pincode, and a null city leaves a
                    // trailing ", ".
                    Saddress = voucherData.CashAddress1 + ", " + voucherData.CashAddress2 + ", " + (report.voucher.FirstOrDefault().CashCity != null ? report.voucher.FirstOrDefault().CashCity : "");
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Saddress, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 298, 565, 575, 595, 10, 4);
                    // In the cash case no GSTIN label or value is drawn for the shipped-to side;
                    // only the mobile number is printed.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.CashMobile ?? "", 365, 550, 0);

                }
                else
                {
                    // The non-cash branch adds the GSTIN label and value that the cash branch
                    // omits. Both branches use the same name, address box and mobile positions.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 298, 550, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 298, 535, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().ShipTo ?? "", 298, 600, 0);
                    Saddress = report.voucher.FirstOrDefault().SAddress1 + ", " + report.voucher.FirstOrDefault().SAddress2 + ", " + report.voucher.FirstOrDefault().SCity + " - " + report.voucher.FirstOrDefault().SPincode;
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Saddress, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 298, 565, 575, 595, 10, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SMobile ?? "", 365, 550, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SGSTIN ?? "", 360, 535, 0);
                }
                // Drawn after the if/else, so even a cash sale shows the ship-to party's state and
                // code from the report row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SState ?? "", 360, 520, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SGSTCode ?? "", 500, 520, 0);
                // details
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Dispatch From : ", 33, 640, 0);
                // Dispatch-from line sits in the strip between the horizontal rules at 655 and
                // 635, spanning the full width. It is not split by the centre divider.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().DispatchFrom != null ? report.voucher.FirstOrDefault().DispatchFrom : "", 115, 640, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Doc.No. : ", 450, 640, 0);
                // Other4 from the Vouchers row is what prints as the document number.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.Other4 ?? "", 495, 640, 0);

                // Section titles for the two party columns, centred roughly over each half in the
                // strip between the rules at 635 and 615.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 1, "Details of Receiver | Billed to", 155, 620, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 1, "Details of Consignee | Shipped to", 430, 620, 0);

                // Filled band from 500 to 515 across the table width that forms the column heading
                // bar. The heading text that follows is white, so it must be drawn after this
                // rectangle to sit on top of the fill.
                OblazoPdf.DrawRectangle(cb, "0,0,0", "0,0,0", 30, 500, 575, 500, 575, 515, 30, 515, 0.5f);

                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 0, "S.No.", 32, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 0, "Description", 70, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 2, "HSN Code", 309, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "Tax %", 331, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "UOM", 382, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "Qty", 425, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "Rate", 480, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 2, "Amount", 570, 503, 0);

                // Cursor for the current item row, starting 20 points below the heading bar at
                // 500. It only moves down and is reset to 480 on each new page.
                int qty1 = 480;
                // Serial numbers are not reset on a page break, so numbering runs on across pages.
                int sno = 1;
                foreach (VoucherPrint k in report.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 1, sno.ToString(), 47, qty1, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 2, k.HSNCode ?? "", 310, qty1, 0);
                    // Tax rate is rounded to a whole number and printed with a " % " suffix in the
                    // Tax % column.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 2, Extensions.Round(k.MetaTaxCategoryGST, 0).ToString() + " % ", 346, qty1, 0);
                    // Variant is what fills the UOM column.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 2, k.Variant ?? "", 400, qty1, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 2, Extensions.Round(k.Quantity, 0).ToString(), 438, qty1, 0);
                  
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 2, Extensions.IndianCurrency(Extensions.Round(k.Rate, 2)), 502, qty1, 0);
                    // The Amount column shows each line's TaxableAmount, which is the pre-tax
                    // value; tax appears only in the summary.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 2, Extensions.IndianCurrency(Extensions.Round(k.TaxableAmount, 2)), 570, qty1, 0);
                    // Item text is the name plus the remark. A null remark leaves a trailing
                    // space, so "Bolt" with no remark becomes "Bolt " (5 characters).
                    string ItemName = k.ItemName + " " + k.Remark;
                    // Text under 28 characters is printed on one line and the cursor drops 12
                    // points. Longer text is wrapped in a box and the cursor drops 24 points.
                    if (ItemName.Length < 28)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 11f, 0, ItemName, 68, qty1, 0);
                        qty1 -= 12;
                    }
                    else
                    {
                        // Wrapped box spans x 68 to 255 (the Description column) and heights from
                        // qty1 - 20 to qty1 + 10. With qty1 = 480 that is 460 to 490, and the next
                        // row starts at 456.
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ItemName, FontFactory.GetFont("Helvetica", 11f, Font.NORMAL))), 68, qty1 - 20, 255, qty1 + 10, 11, 4);
                        qty1 -= 24;
                    }
                    sno++;
                    // Page break test, run after each row. With only short rows, row 38 leaves
                    // qty1 at 480 - 12 × 38 = 24, which is below 30, so 38 short rows fit per
                    // page. With only long rows, 480 - 24 × 19 = 24, so 19 fit.
                    if (qty1 < 30)
                    {
                        // Closes the full page's table grid before leaving it. Column dividers run
                        // from the heading bar at 500 down to 38 (y - 212), because a page broken
                        // here carries no summary band.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 65, 500, 65, y - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 254, 500, 254, y - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 315, 500, 315, y - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 350, 500, 350, y - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 405, 500, 405, y - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 445, 500, 445, y - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 504, 500, 504, y - 212);
                        // Outer frame: top at 811, sides down to 38, and bottom at 38, followed by
                        // the same section rules that the header layout needs.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 811, 575, 811);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 811, 30, y - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, y - 212, 575, y - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 575, 811, 575, y - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 717, 575, 717);
                        // The centre divider is drawn in two pieces, 717 to 655 and 635 to 515,
                        // leaving the dispatch and section-title strips across the full width.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 295, 717, 295, 655);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 295, 635, 295, 515);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 655, 575, 655);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 635, 575, 635);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 635, 575, 635);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 615, 575, 615);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 515, 575, 515);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 500, 575, 500);

                        // The grid above must be drawn before this call, because cb draws onto the
                        // current page and anything drawn afterwards lands on the new page.
                        doc.NewPage();

                        // The new page restarts rows directly under its heading bar.
                        qty1 = 480;

                        // Complete repeat of the first page's header, party details and column
                        // heading. Any change to the header layout has to be made here as well as
                        // at the top of the method.
                        if (logoExists == true)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\banaraslogo.png", 38, 735, 80, 80);
                        }

                        // sales
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, report.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 819, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, CopyName, 575, 817, 0);
                        //company Name
                        OblazoPdf.DrawText(cb, "Bold", "BASKVILL", "0,0,0", 28f, 3, report.voucher.FirstOrDefault().BusinessName, 133, 783, 0);
                        //unit
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 12f, 3, unit, 133, 769, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 3, "GSTIN : ", 133, 754, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 12f, 3, "Mobile No. : ", 133, 739, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 12f, 3, "Email : ", 133, 724, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, report.voucher.FirstOrDefault().BranchGSTIN ?? "", 200, 754, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, report.voucher.FirstOrDefault().BranchNum ?? "", 200, 739, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, report.voucher.FirstOrDefault().BranchEmail ?? "", 200, 724, 0);

                        //details
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Reverse Charges : ", 33, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice No : ", 33, 690, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice Date : ", 33, 675, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 33, 660, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 190, 660, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Transporter : ", 297, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Vehicle No : ", 297, 690, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "G/R No : ", 297, 675, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No. : ", 297, 660, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 33, 550, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 33, 535, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 33, 520, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 165, 520, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 298, 520, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 440, 520, 0);

                        //values
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "No", 120, 705, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.FormatedNumber ?? "", 117, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 117, 675, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BranchState, 117, 660, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BranchGSTCode, 255, 660, 0);
                        //transporter
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().TransporterName != null ? report.voucher.FirstOrDefault().TransporterName : "", 375, 705, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.TransportVehicleNumber ?? "", 375, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.TransportDocNumber ?? "", 375, 675, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.EwayBill ?? "", 375, 660, 0);
                        // details
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BillTo ?? "", 33, 600, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 33, 565, 294, 595, 10, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BMobile ?? "", 90, 550, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BGSTIN ?? "", 85, 535, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BState ?? "", 85, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BGSTCode ?? "", 235, 520, 0);

                        // Saddress is rebuilt with the same cash/ship-to choice as on the first
                        // page, so every page shows the same consignee.
                        if (!string.IsNullOrWhiteSpace(voucherData.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 298, 550, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, voucherData.CashCustomerName ?? "", 298, 600, 0);
                            Saddress = voucherData.CashAddress1 + ", " + voucherData.CashAddress2 + ", " + (report.voucher.FirstOrDefault().CashCity != null ? report.voucher.FirstOrDefault().CashCity : "");
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Saddress, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 298, 565, 575, 595, 10, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.CashMobile ?? "", 365, 550, 0);

                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 298, 550, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 298, 535, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().ShipTo ?? "", 298, 600, 0);
                            Saddress = report.voucher.FirstOrDefault().SAddress1 + ", " + report.voucher.FirstOrDefault().SAddress2 + ", " + report.voucher.FirstOrDefault().SCity + " - " + report.voucher.FirstOrDefault().SPincode;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Saddress, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 298, 565, 575, 595, 10, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SMobile ?? "", 365, 550, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SGSTIN ?? "", 360, 535, 0);
                        }
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SState ?? "", 360, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SGSTCode ?? "", 500, 520, 0);
                        // details
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Dispatch From : ", 33, 640, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().DispatchFrom != null ? report.voucher.FirstOrDefault().DispatchFrom : "", 115, 640, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Doc.No. : ", 450, 640, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.Other4 ?? "", 495, 640, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 1, "Details of Receiver | Billed to", 155, 620, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 1, "Details of Consignee | Shipped to", 430, 620, 0);

                        OblazoPdf.DrawRectangle(cb, "0,0,0", "0,0,0", 30, 500, 575, 500, 575, 515, 30, 515, 0.5f);

                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 0, "S.No.", 32, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 0, "Description", 70, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 2, "HSN Code", 309, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "Tax %", 331, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "UOM", 382, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "Qty", 425, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "Rate", 480, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 2, "Amount", 570, 503, 0);
                    }
                }

                // After the last item, the summary block occupies the area from y = 250 down to
                // 38. If the last row finished below 250, the summary is moved to a fresh page
                // that carries only the header and an empty table heading. This extra page has its
                // own copy of the header code.
                if (qty1 < y)
                {
                    // Closes the grid of the page holding the last item rows, using the
                    // full-height column dividers down to 38, before the summary moves to a new
                    // page.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 65, 500, 65, y - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 254, 500, 254, y - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 315, 500, 315, y - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 350, 500, 350, y - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 405, 500, 405, y - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 445, 500, 445, y - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 504, 500, 504, y - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 811, 575, 811);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 811, 30, y - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, y - 212, 575, y - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 575, 811, 575, y - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 717, 575, 717);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 295, 717, 295, 655);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 295, 635, 295, 515);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 655, 575, 655);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 635, 575, 635);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 635, 575, 635);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 615, 575, 615);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 515, 575, 515);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 500, 575, 500);

                    // The page opened here receives the header and the summary band drawn after
                    // this block, but no item rows, since the loop has already finished.
                    doc.NewPage();

                    // This summary page repeats the same logo, header and party fields as the item
                    // pages.
                    if (logoExists == true)
                    {
                        OblazoPdf.DrawImage(writer, "Icons\\banaraslogo.png", 38, 735, 80, 80);
                    }

                    // sales
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 1, report.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 819, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, CopyName, 575, 817, 0);
                    //company Name
                    OblazoPdf.DrawText(cb, "Bold", "BASKVILL", "0,0,0", 28f, 3, report.voucher.FirstOrDefault().BusinessName, 133, 783, 0);
                    //unit
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 12f, 3, unit, 133, 769, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, 3, "GSTIN : ", 133, 754, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 12f, 3, "Mobile No. : ", 133, 739, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 12f, 3, "Email : ", 133, 724, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 3, report.voucher.FirstOrDefault().BranchGSTIN ?? "", 200, 754, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, report.voucher.FirstOrDefault().BranchNum ?? "", 200, 739, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 3, report.voucher.FirstOrDefault().BranchEmail ?? "", 200, 724, 0);

                    //details
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Reverse Charges : ", 33, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice No : ", 33, 690, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Invoice Date : ", 33, 675, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 33, 660, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 190, 660, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Transporter : ", 297, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Vehicle No : ", 297, 690, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "G/R No : ", 297, 675, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No. : ", 297, 660, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 33, 550, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 33, 535, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 33, 520, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 165, 520, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State : ", 298, 520, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 440, 520, 0);

                    //values
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "No", 120, 705, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.FormatedNumber ?? "", 117, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 117, 675, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BranchState, 117, 660, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BranchGSTCode, 255, 660, 0);
                    //transporter
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().TransporterName != null ? report.voucher.FirstOrDefault().TransporterName : "", 375, 705, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.TransportVehicleNumber ?? "", 375, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.TransportDocNumber ?? "", 375, 675, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.EwayBill ?? "", 375, 660, 0);
                    // details
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BillTo ?? "", 33, 600, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 33, 565, 294, 595, 10, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BMobile ?? "", 90, 550, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BGSTIN ?? "", 85, 535, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BState ?? "", 85, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().BGSTCode ?? "", 235, 520, 0);

                    // Same cash-customer test as on the item pages, so the consignee block stays
                    // consistent across all pages.
                    if (!string.IsNullOrWhiteSpace(voucherData.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 298, 550, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, voucherData.CashCustomerName ?? "", 298, 600, 0);
                        Saddress = voucherData.CashAddress1 + ", " + voucherData.CashAddress2 + ", " + (report.voucher.FirstOrDefault().CashCity != null ? report.voucher.FirstOrDefault().CashCity : "");
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Saddress, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 298, 565, 575, 595, 10, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.CashMobile ?? "", 365, 550, 0);

                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 298, 550, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 298, 535, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().ShipTo ?? "", 298, 600, 0);
                        Saddress = report.voucher.FirstOrDefault().SAddress1 + ", " + report.voucher.FirstOrDefault().SAddress2 + ", " + report.voucher.FirstOrDefault().SCity + " - " + report.voucher.FirstOrDefault().SPincode;
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Saddress, FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 298, 565, 575, 595, 10, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SMobile ?? "", 365, 550, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SGSTIN ?? "", 360, 535, 0);
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SState ?? "", 360, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().SGSTCode ?? "", 500, 520, 0);
                    // details
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Dispatch From : ", 33, 640, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().DispatchFrom != null ? report.voucher.FirstOrDefault().DispatchFrom : "", 115, 640, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Doc.No. : ", 450, 640, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, voucherData.Other4 ?? "", 495, 640, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 1, "Details of Receiver | Billed to", 155, 620, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11f, 1, "Details of Consignee | Shipped to", 430, 620, 0);

                    // The summary page still gets the dark heading bar and column titles, which
                    // sit above an empty table area.
                    OblazoPdf.DrawRectangle(cb, "0,0,0", "0,0,0", 30, 500, 575, 500, 575, 515, 30, 515, 0.5f);

                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 0, "S.No.", 32, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 0, "Description", 70, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 2, "HSN Code", 309, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "Tax %", 331, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "UOM", 382, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "Qty", 425, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 1, "Rate", 480, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11f, 2, "Amount", 570, 503, 0);
                }
                // Final-page grid: the column dividers stop at y - 20 = 230 under the Total row.
                // The one at x = 350 instead runs to y - 114 = 136, separating the bank details on
                // the left from the tax box on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 65, 500, 65, y - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 254, 500, 254, y - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 315, 500, 315, y - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 350, 500, 350, y - 114);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 405, 500, 405, y - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 445, 500, 445, y - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 504, 500, 504, y - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 811, 575, 811);
                // Outer frame sides and bottom reach 38 (y - 212), the same depth as on full item
                // pages.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 811, 30, y - 212);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, y - 212, 575, y - 212);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 575, 811, 575, y - 212);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 295, 717, 295, 655);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 295, 635, 295, 515);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 717, 575, 717);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 655, 575, 655);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 635, 575, 635);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 635, 575, 635);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 615, 575, 615);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 515, 575, 515);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, 500, 575, 500);
                // Summary band rules at 250 (top of the band), 230 (under Total), 136 (under the
                // Total Amount box) and 118 (under the amount in words).
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, y, 575, y);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, y - 20, 575, y - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, y - 114, 575, y - 114);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 30, y - 132, 575, y - 132);

                // Total row baseline is y - 17 = 233, just above the rule at 230.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Total", 70, y - 17, 0);
                // Sums Quantity over every line regardless of its unit, then rounds to a whole
                // number.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Extensions.Round(report.voucher.Sum(o => o.Quantity), 0).ToString(), 438, y - 17, 0);
                // Math.Round with AwayFromZero rounds a midpoint up in magnitude, for example
                // 10.005 becomes 10.01 where the default banker's rounding would give 10.00. N2
                // then adds the current culture's group separators and two decimals.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(report.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, y - 17, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Taxable Amount", 375, y - 32, 0);
                // Same value as the Total row amount, repeated as the first line of the tax box.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(report.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, y - 32, 0);

                // Gross value built from the line sums. It feeds only the Round Off line, not the
                // printed Total Amount.
                decimal GST_Amt = 0;
                // Compares the buyer's state code with the branch's code. When they differ,
                // including when the buyer's code is null and the branch's is not, the invoice
                // shows IGST; otherwise it shows CGST and SGST on two rows.
                if (report.voucher.FirstOrDefault().BGSTCode != report.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // IGST case: taxable value plus IGST, TCS and both rebate amounts. The CGST
                    // and SGST sums are left out.
                    GST_Amt = report.voucher.Sum(o => o.Rebate2Amount) + report.voucher.Sum(o => o.Rebate1Amount) + report.voucher.Sum(o => o.IAmt) + report.voucher.Sum(o => o.TAmt) + report.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "IGST", 375, y - 47, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(report.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, y - 47, 0);
                }
                else
                {
                    // Same-state case: taxable value plus CGST, SGST, TCS and both rebate amounts.
                    // The IGST sum is left out.
                    GST_Amt = report.voucher.Sum(o => o.Rebate2Amount) + report.voucher.Sum(o => o.SAmt) + report.voucher.Sum(o => o.CAmt) + report.voucher.Sum(o => o.TAmt) + report.voucher.Sum(o => o.TaxableAmount) + report.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "CGST", 375, y - 47, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(report.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, y - 47, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "SGST", 375, y - 62, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(report.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, y - 62, 0);
                }

                // TCS is printed in both cases at y - 77. In the IGST case this leaves the row at
                // y - 62 empty.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "TCS", 375, y - 77, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Extensions.Round(report.voucher.Sum(o => o.TAmt), 2)), 570, y - 77, 0);

                // Round-off is the whole-rupee value minus the value rounded to paise. For
                // 1234.567 that is 1235 - 1234.57 = 0.43, and for 1234.40 it is 1234 - 1234.40 =
                // -0.40.
                var roundOffAmt1 = (Math.Round(GST_Amt, MidpointRounding.AwayFromZero)) - (Math.Round(GST_Amt, 2, MidpointRounding.AwayFromZero));
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Round Off", 375, y - 92, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, Math.Round(roundOffAmt1, 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, y - 92, 0);

                // Filled box from y - 95 to y - 114 (155 to 136) in the right part of the band.
                // The white Total Amount text is drawn after it so it stays visible on the fill.
                OblazoPdf.DrawRectangle(cb, "0,0,0", "0,0,0", 350, y - 95, 575, y - 95, 575, y - 114, 350, y - 114, 0.5f);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 12f, 0, "Total Amount", 375, y - 109, 0);
                // The printed total is the Amount stored on the Vouchers row, not GST_Amt or any
                // sum of the lines.
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 12f, 2, Math.Round(voucherData.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, y - 109, 0);
                // The amount in words is built from the same stored Amount as the figure above it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Amount In Words : Rs. " + ConvertAmount(voucherData.Amount), 40, y - 127, 0);
                // Bank details occupy the left part of the band, their rows at y - 32 to y - 92
                // aligned with the tax rows on the right.
                OblazoPdf.DrawText(cb, "Bold,underline", "", "0,0,0", 10f, 0, "Bank Details - ", 40, y - 32, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Name : ", 40, y - 47, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Account Number : ", 40, y - 62, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank Branch : ", 40, y - 77, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Bank IFSC : ", 40, y - 92, 0);
                // Bank values come from the first report row and are printed at x = 160, beside
                // their labels.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().Bank1Name ?? "", 160, y - 47, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 160, y - 62, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().Bank1Branch ?? "", 160, y - 77, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, report.voucher.FirstOrDefault().Bank1IFSC ?? "", 160, y - 92, 0);
                // Terms start at y - 142 = 108, below the rule at 118.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Terms and Condition:", 45, y - 142, 0);

                // Certification, business name and signatory text are drawn in the right part of
                // the band, level with the terms on the left.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8f, 2, "Certified that the particulars given above are true and correct", 570, y - 142, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "For " + report.voucher.FirstOrDefault().BusinessName, 570, y - 157, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 2, "Authorised Signatory", 570, y - 202, 0);
                // Fixed credit line at y - 222 = 28, below the frame bottom at 38.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10f, 0, "Oblazo Software", 35, y - 222, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "1. Goods once sold can not be taken back or exchange.", 38, y - 157, 0);
                // The jurisdiction term names the branch city from the first report row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "2. All disputes subject to " + report.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 38, y - 172, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "3. Interest will be changed @ 18% p.a. if payment is not made at the time of Due Date.", 38, y - 187, 0);

                // Stops doc.Close from closing memoryStream along with the writer, so the finished
                // PDF can still be read from it afterwards.
                writer.CloseStream = false;
                doc.Close();
                // doc.Close above has already written the final PDF structure into the stream.
                // ToArray copies the complete file into a new array, which is what the caller
                // receives.
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
