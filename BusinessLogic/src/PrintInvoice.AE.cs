/*
 * Builds an A4 PDF invoice for one voucher and returns it as a byte array. The voucher row is read
 * with Dapper, and the print model comes from GetVoucher over the same connection. The first entry
 * of the model's voucher list supplies the branch, party, transport and bank fields, and every
 * entry supplies one item row. All text and rules are drawn at absolute coordinates on the
 * writer's direct content. The full header, address blocks and table heading are repeated on each
 * page that is started, while the totals, tax lines, bank details and terms appear only on the
 * last page.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.UI;
using System.IO;
using System.Web;
using iTextSharp.text;
using iTextSharp.text.pdf;

using Newtonsoft.Json;
using BusinessLogic.Models;
using Dapper;
using ClosedXML.Excel;
using System.Net.Http.Headers;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF bytes for the voucher whose key is id. Request supplies the
        /// connection string, and CopyName is printed in the top-right corner of every page. The
        /// voucher row must exist and the print model's voucher list must have at least one entry.
        /// Both are dereferenced without a null check, through voucher.Field and
        /// FirstOrDefault().Field, so a missing row or an empty list throws NullReferenceException
        /// before any bytes are returned.
        /// </summary>
        public static byte[] AE(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when the using block ends, which is after the PDF bytes
            // have been taken. Dapper opens a closed connection for each query and closes it
            // again, so no explicit Open call is needed.
            using (IDbConnection Db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The @Id parameter is bound from the anonymous object, so id is never spliced
                // into the SQL text. FirstOrDefault yields null when no row matches. This row
                // supplies the invoice number, date, transport document, vehicle, e-way bill,
                // Other3 and Other4, the cash-customer fields, RoundOff and Amount.
                Voucher voucher = Db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // As used below, the model's voucher list holds one entry per item line. Each
                // entry carries line values such as Quantity, Rate and the tax amounts, and
                // repeats the header fields. BGST and AGST are lists of name and amount pairs
                // printed in the totals area.
                PrintFormat pritFormat = GetVoucher(id, Db);

                var culture = new System.Globalization.CultureInfo("hi-IN");

                // A4 in iTextSharp is 595 by 842 points, with the origin at the bottom-left corner
                // and y growing upward. The 15-point margins only affect content added through
                // Document.Add. Everything here is drawn at absolute positions, so the margins
                // move nothing.
                Document PdfDoc = new Document(PageSize.A4, 15, 15, 15, 15);
                var output = new MemoryStream();
                // GetInstance binds the writer to both the document and the memory stream. It has
                // to run before PdfDoc.Open, or the document has nowhere to write its pages.
                PdfWriter writer = PdfWriter.GetInstance(PdfDoc, output);
                // The document must be open before DirectContent is used. Every drawing call below
                // writes to whatever page is current, and that page changes at each NewPage.
                PdfDoc.Open();
                // The same content object keeps working across NewPage calls, and drawing after a
                // page break lands on the new page. This is why the header can be redrawn with cb
                // after each break.
                PdfContentByte cb = writer.DirectContent;

                // The header starts here. The series name is upper-cased and centred at x 305,
                // near the middle of the 595-point page. ?. and ?? turn a missing series into an
                // empty string instead of throwing.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, pritFormat.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);
                // CopyName is anchored at x 582, just inside the right frame edge at 585, on the
                // same row as the GSTIN at the left.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);
                // Branch GSTIN and e-mail sit top-left at y 805 and 793, under the frame's top
                // edge at 815.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : " + pritFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 805, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "E-mail : " + pritFormat.voucher.FirstOrDefault().BranchEmail, 23, 793, 0);
                // The business name is the largest text on the page at 23 points and uses the font
                // name "timesbd". It is centred on the same x as the series title.
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, pritFormat.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                // The pieces are joined with plain concatenation, and C# treats null parts as
                // empty strings. Values Add1, Add2, City, Pincode, State and Code print as "Add1,
                // Add2 City-Pincode, State(Code)". The separators still print when parts are
                // missing.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, pritFormat.voucher.FirstOrDefault().BranchAdd1 + ", " + pritFormat.voucher.FirstOrDefault().BranchAdd2 + " " + pritFormat.voucher.FirstOrDefault().BranchCity + "-" + pritFormat.voucher.FirstOrDefault().BranchPincode + ", " + pritFormat.voucher.FirstOrDefault().BranchState + "(" + pritFormat.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + pritFormat.voucher.FirstOrDefault().BranchNum, 305, 745, 0);
                // Fixed text, centred at y 727 between the horizontal rules at 740 and 720 that
                // are drawn when each page is closed.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "Deals In : All Grades of Stainless Steel Pipes, Sheets, Angle, Rods, Strips, Fastners, Valves, Pipe Fitings And Machinery Parts", 301, 727, 0);
                // Label and value pairs start here. Labels sit at x 23 for the left column and x
                // 303 for the right one. Values sit at x 105 and x 375 and begin with ": ", so the
                // colons line up. Rows step down 15 points from 705 to 645, all above the rule at
                // 637.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         ", 23, 705, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.FormatedNumber, 105, 705, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23, 690, 0);
                // ToDate is an extension defined elsewhere. The pattern gives a two-digit day, an
                // abbreviated month name and a four-digit year, with day, month and year separated
                // by hyphens. No culture is passed, so the month name comes from the current
                // thread culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 105, 690, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 675, 0);
                // Reverse charge is always printed as "No"; no field of the voucher is read for
                // it.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 675, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 660, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportDocNumber, 105, 660, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 645, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other4, 105, 645, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 303, 705, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + pritFormat.voucher.FirstOrDefault().TransporterName, 375, 705, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 303, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportVehicleNumber, 375, 690, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 303, 675, 0);
                // The Station row prints only the colon with no value after it.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 375, 675, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 303, 660, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.EwayBill, 375, 660, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 303, 645, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other3, 375, 645, 0);
                // The address blocks begin here. Bill To runs from x 23 and Ship To from x 303.
                // Their Mobile, GSTIN and State labels sit at y 565, 555 and 545, above the rule
                // at 540.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 555, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 545, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 303, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 303, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 303, 555, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 303, 545, 0);
                // Bill-to name, address, mobile, GSTIN and state all come from the first
                // print-model entry, never from the Vouchers row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BillTo ?? "", 23, 615, 0);
                // The first address line goes into a box from x 23 to 253 and from y 595 to 615. A
                // long line wraps inside the 20-point height instead of running into the ship-to
                // column at x 303. A null address prints ", ".
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((pritFormat.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 595, 253, 615, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BAddress2 ?? "", 23, 585, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BCity + " - " + pritFormat.voucher.FirstOrDefault().BPincode, 23, 575, 0);
                // Values for Mobile, GSTIN and State start at x 75, just after their labels at x
                // 23.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BMobile ?? "", 75, 565, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BGSTIN ?? "", 75, 555, 0);
                // Prints as "State (Code)". When both are null the result is " ()".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (pritFormat.voucher.FirstOrDefault().BState ?? "") + " (" + pritFormat.voucher.FirstOrDefault().BGSTCode + ")", 75, 545, 0);

                // A non-empty CashCustomerName on the Vouchers row replaces the ship-to party. In
                // that case the name, both address lines and the mobile come from the Vouchers
                // row, while the city, pincode, GSTIN and state come from the print model's Cash
                // fields. The same choice is repeated at each page break.
                if(!string.IsNullOrEmpty(voucher.CashCustomerName))
                {
                    // The ?? here can never apply, because the branch is entered only when the
                    // name is non-empty.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 303, 615, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 303, 585, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().CashCity + " - " + pritFormat.voucher.FirstOrDefault().CashPincode, 303, 575, 0);
                    // Values for the right-hand block start at x 355, the same 52-point offset
                    // from their labels at x 303 as the bill-to values have from x 23.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 355, 565, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().CashCustGSTIN ?? "", 355, 555, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().CashPartyState + " (" + pritFormat.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 355, 545, 0);
                }
                else
                {
                    // With no cash customer, every ship-to field comes from the first print-model
                    // entry, using its S-prefixed fields.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().ShipTo ?? "", 303, 615, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((pritFormat.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SAddress2 ?? "", 303, 585, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SCity + " - " + pritFormat.voucher.FirstOrDefault().SPincode, 303, 575, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SMobile ?? "", 355, 565, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SGSTIN ?? "", 355, 555, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SState + " (" + pritFormat.voucher.FirstOrDefault().SGSTCode + ")", 355, 545, 0);
                }

                // The table heading sits at y 525, between the rules at 540 and 520. Centred
                // titles sit near the middle of their columns, whose vertical rules are drawn
                // later. S.No. at 40 lies between 20 and 55, and Tax % at 275 between 255 and 290.
                // HSN at 321 lies between 290 and 355, UOM at 387 between 355 and 420, and Qty at
                // 445 between 420 and 470. Rate at 495 lies between 470 and 520, and Amount at 553
                // between 520 and 585.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Tax %", 275, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code ", 321, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 387, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 445, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 495, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 525, 0);

                // y is the baseline of the next item row and starts 20 points below the heading. i
                // is the printed serial number, which counts from 1 on its own and ignores the
                // Serial values.
                int y = 505;
                int i = 1;

                // Entries are printed in ascending Serial order. OrderBy is stable, so entries
                // with equal Serial keep the order in which the model returned them.
                foreach (var itm in pritFormat.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, i.ToString(), 40, y, 0);
                    // The tax rate is rounded by a Round extension defined elsewhere and centred
                    // in the Tax % column.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, (itm.MetaTaxCategoryGST.Round(0).ToString() ?? ""), 275, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, itm.HSNCode ?? "", 321, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, itm.Variant ?? "", 387, y, 0);
                    // Quantity is rounded half away from zero to 3 places, and "N3" then adds
                    // group separators and always shows three decimals. For example, 1234.5 prints
                    // as "1,234.500" and 2.0005 prints as "2.001". It is anchored at x 465, just
                    // left of the Qty column's rule at 470.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(itm.Quantity, 3, MidpointRounding.AwayFromZero).ToString("N3"), 465, y, 0);
                    // Rate follows the same pattern with 2 places and is anchored at x 515, inside
                    // the Rate column that ends at 520.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(itm.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515, y, 0);
                    // The line amount is formatted by the IndianCurrency extension and anchored at
                    // x 580, matching the right-edge position used for every money value on the
                    // page.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, itm.Amount.Round(2).IndianCurrency(), 580, y, 0);

                    // Names up to 45 characters are assumed to fit in one line of the description
                    // column, from x 58 to the rule at 255, and use one 10-point row. Longer names
                    // are laid out in a box from x 58 to 253 and from y+10 down to y-10, and the
                    // row takes 20 points. Example:
                    // with y at 505, a short item moves y to 495 and a long one moves it to 485.
                    if (itm.ItemName.Length <= 45)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, itm.ItemName, 58, y, 0);
                        y -= 10;
                    }
                    else
                    {
                        
                        // The box spans 20 points, from y+10 to y-10. The 20-point step below
                        // moves the cursor past the whole box, so the next row starts under it.
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(itm.ItemName, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 58, y + 10, 253, y - 10, 10, Element.ALIGN_TOP);
                        y -= 20;
                    }
                    // i advances once per item, whether the row took 10 or 20 points.
                    i++;
                    

                    // The break test runs after a row has been drawn, so the row that pushes y
                    // under 25 stays on the current page. With short names only, the first page
                    // holds 49 rows. The 49th is drawn at y 25, and y then becomes 15, which
                    // starts a new page.
                    if (y < 25)
                    {
                        // Before the page is left, its grid is drawn. The item column rules run
                        // from 540 all the way down to the frame bottom at 22, because a continued
                        // page has no footer area. The same rules are drawn again after the loop
                        // and on the last page, so all three copies must stay in step.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 540, 55, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 255, 540, 255, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 290, 540, 290, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 355, 540, 355, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 540, 420, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 540, 470, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 540, 520, 22);

                        // The vertical divider at x 300 is drawn as two segments meeting at 637.
                        // Together they separate the left and right label columns and the bill-to
                        // and ship-to blocks.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 720, 300, 637);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 637, 300, 540);

                        // The horizontal rules are 740 and 720 around the deals-in line, 637 under
                        // the label rows, 540 under the address blocks and 520 under the table
                        // heading.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 740, 585, 740);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 720, 585, 720);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 637, 585, 637);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 540, 585, 540);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 520, 585, 520);


                        // The outer frame runs from x 20 to 585 and from y 22 to 815.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 585, 815);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 20, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 22, 585, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 815, 585, 22);

                        // Closes the current page. Everything drawn through cb after this goes
                        // onto the next page.
                        PdfDoc.NewPage();

                        // The cursor returns to the first row under the repeated heading. i is
                        // left alone, so numbering continues across pages.
                        y = 505;

                        // From here to the table heading, the first-page header, label rows,
                        // address blocks and column titles are redrawn with the same coordinates.
                        // Any layout change made at the top of the method has to be made here and
                        // in the block after the loop as well.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, pritFormat.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : " + pritFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 805, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "E-mail : " + pritFormat.voucher.FirstOrDefault().BranchEmail, 23, 793, 0);
                        OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, pritFormat.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, pritFormat.voucher.FirstOrDefault().BranchAdd1 + ", " + pritFormat.voucher.FirstOrDefault().BranchAdd2 + " " + pritFormat.voucher.FirstOrDefault().BranchCity + "-" + pritFormat.voucher.FirstOrDefault().BranchPincode + ", " + pritFormat.voucher.FirstOrDefault().BranchState + "(" + pritFormat.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + pritFormat.voucher.FirstOrDefault().BranchNum, 305, 745, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "Deals In : All Grades of Stainless Steel Pipes, Sheets, Angle, Rods, Strips, Fastners, Valves, Pipe Fitings And Machinery Parts", 301, 727, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         ", 23, 705, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.FormatedNumber, 105, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 105, 690, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 675, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 675, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 660, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportDocNumber, 105, 660, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 645, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other4, 105, 645, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 303, 705, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + pritFormat.voucher.FirstOrDefault().TransporterName, 375, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 303, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportVehicleNumber, 375, 690, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 303, 675, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 375, 675, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 303, 660, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.EwayBill, 375, 660, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 303, 645, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other3, 375, 645, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 555, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 545, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 303, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 303, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 303, 555, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 303, 545, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BillTo ?? "", 23, 615, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((pritFormat.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 595, 253, 615, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BAddress2 ?? "", 23, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BCity + " - " + pritFormat.voucher.FirstOrDefault().BPincode, 23, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BMobile ?? "", 75, 565, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BGSTIN ?? "", 75, 555, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (pritFormat.voucher.FirstOrDefault().BState ?? "") + " (" + pritFormat.voucher.FirstOrDefault().BGSTCode + ")", 75, 545, 0);

                        // Makes the same cash-customer or ship-to choice as on the first page.
                        if (!string.IsNullOrEmpty(voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 303, 615, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 303, 585, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().CashCity + " - " + pritFormat.voucher.FirstOrDefault().CashPincode, 303, 575, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 355, 565, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().CashCustGSTIN ?? "", 355, 555, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().CashPartyState + " (" + pritFormat.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 355, 545, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().ShipTo ?? "", 303, 615, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((pritFormat.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SAddress2 ?? "", 303, 585, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SCity + " - " + pritFormat.voucher.FirstOrDefault().SPincode, 303, 575, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SMobile ?? "", 355, 565, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SGSTIN ?? "", 355, 555, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SState + " (" + pritFormat.voucher.FirstOrDefault().SGSTCode + ")", 355, 545, 0);
                        }

                        // The column titles are repeated so the next item row at y 505 sits under
                        // a heading.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Tax %", 275, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code ", 321, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 387, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 445, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 495, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 525, 0);

                    }
                }

                // The footer needs the area from y 195 down to the frame. If the last row left y
                // under 200, the rows reach into that area. In that case the page is closed with a
                // full-height grid, and a new page gets the header and heading but no items, and
                // the footer is drawn there. With short names only, 30 rows end at y 205 and keep
                // the footer on the same page. A 31st row ends at 195 and forces the extra page. y
                // is not read again after this block.
                if (y < 200)
                {
                    // Closes the page with the same full-height grid used at page breaks inside
                    // the loop.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 540, 55, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 255, 540, 255, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 290, 540, 290, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 355, 540, 355, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 540, 420, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 540, 470, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 540, 520, 22);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 720, 300, 637);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 637, 300, 540);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 740, 585, 740);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 720, 585, 720);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 637, 585, 637);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 540, 585, 540);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 520, 585, 520);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 585, 815);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 20, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 22, 585, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 815, 585, 22);

                    // Starts the page that will carry the footer and the final grid.
                    PdfDoc.NewPage();

                    // Redraws the header, address blocks and column titles, the third copy of this
                    // layout.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, pritFormat.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : " + pritFormat.voucher.FirstOrDefault().BranchGSTIN, 23, 805, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "E-mail : " + pritFormat.voucher.FirstOrDefault().BranchEmail, 23, 793, 0);
                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, pritFormat.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, pritFormat.voucher.FirstOrDefault().BranchAdd1 + ", " + pritFormat.voucher.FirstOrDefault().BranchAdd2 + " " + pritFormat.voucher.FirstOrDefault().BranchCity + "-" + pritFormat.voucher.FirstOrDefault().BranchPincode + ", " + pritFormat.voucher.FirstOrDefault().BranchState + "(" + pritFormat.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + pritFormat.voucher.FirstOrDefault().BranchNum, 305, 745, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "Deals In : All Grades of Stainless Steel Pipes, Sheets, Angle, Rods, Strips, Fastners, Valves, Pipe Fitings And Machinery Parts", 301, 727, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         ", 23, 705, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.FormatedNumber, 105, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 105, 690, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 675, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 675, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 660, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportDocNumber, 105, 660, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 645, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other4, 105, 645, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 303, 705, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + pritFormat.voucher.FirstOrDefault().TransporterName, 375, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 303, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.TransportVehicleNumber, 375, 690, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 303, 675, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 375, 675, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 303, 660, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.EwayBill, 375, 660, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 303, 645, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + voucher.Other3, 375, 645, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 555, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 545, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 303, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 303, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 303, 555, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 303, 545, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BillTo ?? "", 23, 615, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((pritFormat.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 595, 253, 615, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BAddress2 ?? "", 23, 585, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BCity + " - " + pritFormat.voucher.FirstOrDefault().BPincode, 23, 575, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BMobile ?? "", 75, 565, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().BGSTIN ?? "", 75, 555, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (pritFormat.voucher.FirstOrDefault().BState ?? "") + " (" + pritFormat.voucher.FirstOrDefault().BGSTCode + ")", 75, 545, 0);

                    if (!string.IsNullOrEmpty(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 303, 615, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 303, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().CashCity + " - " + pritFormat.voucher.FirstOrDefault().CashPincode, 303, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 355, 565, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().CashCustGSTIN ?? "", 355, 555, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().CashPartyState + " (" + pritFormat.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 355, 545, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().ShipTo ?? "", 303, 615, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((pritFormat.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SAddress2 ?? "", 303, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SCity + " - " + pritFormat.voucher.FirstOrDefault().SPincode, 303, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SMobile ?? "", 355, 565, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SGSTIN ?? "", 355, 555, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().SState + " (" + pritFormat.voucher.FirstOrDefault().SGSTCode + ")", 355, 545, 0);
                    }

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Tax %", 275, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code ", 321, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 387, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 445, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 495, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 525, 0);


                }



                // The grid of the last page begins here. The rule at 195 tops the totals area and
                // the one at 105 closes it. The short rule at 180, from x 355 rightward,
                // underlines the total-quantity and subtotal row at 185.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 195, 585, 195);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 355, 180, 585, 180);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 105, 585, 105);
                // The S.No., description and tax columns stop at 195. The rule at 355 runs on to
                // 105 to split the bank details from the totals. The rules at 420, 470 and 520
                // stop at 180, so the total row sits inside the Qty and Amount columns.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 540, 55, 195);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 255, 540, 255, 195);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 290, 540, 290, 195);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 355, 540, 355, 105);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 540, 420, 180);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 540, 470, 180);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 540, 520, 180);

                // The vertical divider, horizontal rules and outer frame are the same as on
                // continued pages.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 720, 300, 637);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 637, 300, 540);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 740, 585, 740);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 720, 585, 720);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 637, 585, 637);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 540, 585, 540);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 520, 585, 520);


                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 585, 815);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 20, 22);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 22, 585, 22);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 815, 585, 22);

                // Total quantity across all lines, rounded half away from zero to 3 places, on the
                // row at y 185.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(pritFormat.voucher.Sum(o => o.Quantity), 3, MidpointRounding.AwayFromZero).ToString("N3"), 416, 185, 0);
                // The subtotal is the sum over all lines of rate times quantity less the three
                // rebates, rounded to 2 places. For example, lines of 100 × 2 with rebates 5, 0
                // and 0, and 50 × 1 with no rebates, give 195 + 50 = 245.00.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(pritFormat.voucher.Sum(o => (o.Rate * o.Quantity) - (o.Rebate1Amount + o.Rebate2Amount + o.Rebate3Amount)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 185, 0);
                // CountY is the baseline of the next row in the totals column at x 375. It starts
                // at 170, just under the rule at 180, and moves down 10 per BGST entry. With two
                // BGST entries they sit at 170 and 160, and the loop leaves CountY at 150.
                int CountY = 170;
                foreach (VoucherPrintFooter itm in pritFormat.BGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, itm.Name, 375, CountY, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, itm.Amount.ToString("N2"), 580, CountY, 0);
                    CountY -= 10;
                }
                // Taxable Amount is drawn at the CountY left by the BGST loop, and CountY is not
                // lowered after it. The tax lines below therefore use fixed offsets of -10 and -20
                // from the same value.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, CountY, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round((pritFormat.voucher.Sum(o => o.TaxableAmount)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, CountY, 0);

                decimal c = 0;

                // The buyer's GST state code from the bill-to side is compared with the branch's
                // code. When they differ, a single IGST line is printed. When they are equal, CGST
                // and SGST lines are printed. A null code on one side and a value on the other
                // counts as different and selects IGST. A cash customer's state code does not
                // affect this test.
                if (pritFormat.voucher.FirstOrDefault().BGSTCode != pritFormat.voucher.FirstOrDefault().BranchGSTCode)
                {
                    c = pritFormat.voucher.Sum(o => o.Rebate3Amount) + pritFormat.voucher.Sum(o => o.Rebate2Amount) + pritFormat.voucher.Sum(o => o.Rebate1Amount) +
                        pritFormat.voucher.Sum(o => o.IAmt) + pritFormat.voucher.Sum(o => o.TAmt)
                        + pritFormat.voucher.Sum(o => o.TaxableAmount);
                    // IGST is the sum of IAmt over all lines, rounded to 2 places, one row under
                    // Taxable Amount.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, CountY - 10, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(pritFormat.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, CountY - 10, 0);
                }
                else
                {
                    c = pritFormat.voucher.Sum(o => o.Rebate3Amount) + pritFormat.voucher.Sum(o => o.Rebate2Amount) + pritFormat.voucher.Sum(o => o.SAmt) + pritFormat.voucher.Sum(o => o.CAmt) +
                        pritFormat.voucher.Sum(o => o.TAmt) + pritFormat.voucher.Sum(o => o.TaxableAmount) + pritFormat.voucher.Sum(o => o.Rebate1Amount);
                    // CGST and SGST are the sums of CAmt and SAmt over all lines, placed one and
                    // two rows under Taxable Amount.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, CountY - 10, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(pritFormat.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, CountY - 10, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, CountY - 20, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(pritFormat.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, CountY - 20, 0);

                }

                // Each AGST entry first lowers CountY by 10 and is then drawn at the new value.
                foreach (VoucherPrintFooter itmy in pritFormat.AGST)
                {
                    CountY -= 10;
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, itmy.Name, 375, CountY, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, itmy.Amount.ToString("N2"), 580, CountY, 0);
                }

                // This extra step sets the base for Round Off and Total Amount, which are placed
                // 20 and 30 points under the lowered CountY.
                CountY -= 10;

                decimal RoundOff = Math.Round(c, MidpointRounding.AwayFromZero) - Math.Round(c, 2, MidpointRounding.AwayFromZero);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, CountY - 20, 0);
                // The rounding shown is the RoundOff stored on the Vouchers row, formatted to 2
                // places.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, voucher.RoundOff.Round(2).ToString("N2"), 580, CountY - 20, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, CountY - 30, 0);
                // The grand total is the Vouchers row's Amount, not a sum of the printed lines.
                // The amount in words further down uses the same value, so the two always agree.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.Amount , 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, CountY - 30, 0);


                // Two bank columns fill the footer's left side. Bank 1 sits at x 23 and bank 2 at
                // x 195, separated by the vertical rule at x 190. Labels and values alternate
                // every 10 points from 185 down to 115, above the rule at 105. All of them come
                // from the first print-model entry, and null values print as empty.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 23, 185, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().Bank1Name ?? "", 23, 175, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 23, 165, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 23, 155, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 23, 145, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().Bank1Branch ?? "", 23, 135, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 23, 125, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().Bank1IFSC ?? "", 23, 115, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 195, 185, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().Bank2Name ?? "", 195, 175, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 195, 165, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().Bank2AccountNumber ?? "", 195, 155, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 195, 145, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().Bank2Branch ?? "", 195, 135, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 195, 125, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pritFormat.voucher.FirstOrDefault().Bank2IFSC ?? "", 195, 115, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 190, 195, 190, 105);
                // The amount in words goes under the rule at 105. ConvertAmount, defined elsewhere
                // in this partial class, turns voucher.Amount into the text after "Rs. ".
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 95, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(voucher.Amount), 30, 85, 0);

                // This 8-point line at y 10 sits below the frame's bottom edge at 22, outside the
                // box.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Oblazo Software", 25, 10, 0);
                // The signature area is anchored at x 580. "For" and the business name sit at 95,
                // the certification at 35 and the signatory caption at 25, leaving space between
                // them for a signature.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 35, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + pritFormat.voucher.FirstOrDefault().BusinessName, 580, 95, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Karta/Authorised Signatory", 580, 25, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 70, 0);
                // The jurisdiction named in the first term is the branch city from the first
                // print-model entry.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to " + pritFormat.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 55, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 45, 0);



                // With CloseStream false, closing the document leaves the MemoryStream open. It
                // must be set before Close to have any effect.
                writer.CloseStream = false;
                // Close writes the last page and the file's closing structures. The stream's bytes
                // form a complete PDF only after this call, so ToArray has to come after it.
                PdfDoc.Close();
                // ToArray copies the whole buffer, regardless of the stream's current position,
                // into a new array that the caller owns.
                var theContent = output.ToArray();
                return theContent;
            }
        }
    }
}
