/*
 * Renders one sales voucher as an A4 PDF invoice and returns the PDF as bytes. The voucher header
 * row comes from the Vouchers table. The print data comes from GetVoucher on the same connection:
 * line rows whose first element also carries branch, party, transport and bank fields, plus two
 * name/amount lists, BGST and AGST. Every element is placed at fixed page coordinates on the
 * writer's direct content through OblazoPdf.DrawText, DrawColumnText and DrawLine, so the layout
 * depends only on the numbers passed. Item rows flow down from a cursor, and a new page with the
 * header repeated starts when the cursor nears the bottom. The totals, tax, bank and signature
 * footer is drawn last, on whichever page is current.
 */
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        #region LT
        /// <summary>
        /// Builds the invoice for voucher id and returns the finished PDF as a byte array. Request
        /// is used only to obtain the database connection string, and CopyName is printed as given
        /// at the top-right corner of every page. Two preconditions apply. id must match a Vouchers
        /// row, and GetVoucher must return at least one line row, because both the voucher and
        /// A.voucher.FirstOrDefault() are dereferenced without null checks. If either is missing, a
        /// NullReferenceException escapes instead of a result.
        /// </summary>
        public static byte[] LT(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when the using block ends, after the PDF bytes have been
            // taken. The Dapper query below opens the closed connection for the duration of its
            // call, so no explicit Open is needed for it.
            using (IDbConnection Conn = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Invoice number, date, transport document, vehicle, e-way bill, PO and
                // payment-mode values, the cash-customer block, round-off and grand total come
                // from this row. Most party, branch and bank fields come from the first element of
                // A.voucher instead. FirstOrDefault yields null when no row has this id, and the
                // later member reads on Voucher then throw.
                var Voucher = Conn.Query<Models.Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();

                // A.voucher is iterated as the item rows and summed for the totals row and the GST
                // lines. A.BGST and A.AGST supply the name/amount lines printed before Taxable
                // Amount and after the GST lines respectively.
                Models.PrintFormat A = GetVoucher(id, Conn);

                // A4 in iTextSharp is 595 by 842 points with the origin at the bottom-left, so
                // every y used below counts up from the bottom edge. The 15-point margins do not
                // constrain absolute drawing, which is why the frame is drawn by hand at x 20–585
                // and y 22–815.
                iTextSharp.text.Document doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 15, 15, 15, 15);

                // Holds the whole PDF in memory. Its contents are read back only after doc.Close()
                // has written the final structure.
                MemoryStream msOutput = new MemoryStream();

                // GetInstance binds the writer to doc, so the pages that doc opens and finishes
                // are written into msOutput.
                iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, msOutput);

                // Open creates the first page that the direct content below draws on. Each later
                // doc.NewPage() finishes that page and starts the next.
                doc.Open();

                // cb is the single direct-content object of the writer and always targets the
                // current page, so the header blocks repeated after each page break reuse it.
                iTextSharp.text.pdf.PdfContentByte cb = writer.DirectContent;

                // Top title is the voucher series from the first line row in upper case, or an
                // empty string when it is null because of the ?. and ?? pair. x 305 is near the
                // middle of the 595-point width, and the business name, address, GSTIN, e-mail and
                // phone lines below share it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, A.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);

                // CopyName sits at y 805 with its x of 582 just inside the right border at 585,
                // above the title line.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "GSTIN : " + A.voucher.FirstOrDefault().BranchGSTIN, 305, 745, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "E-mail : " + A.voucher.FirstOrDefault().BranchEmail, 305, 735, 0);

                // The business name uses 23-point text with the timesbd font argument and lands at
                // y 770, between the title at 800 and the branch address at 757. It is drawn after
                // the GSTIN and e-mail lines, because only the coordinates decide placement, not
                // the call order.
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, A.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                // Branch address is one concatenated, unwrapped line: add1, add2, city-pincode,
                // state, then the state GST code in parentheses. A null part concatenates as an
                // empty string and leaves its separators behind, for example a leading ', ' when
                // add1 is null.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, A.voucher.FirstOrDefault().BranchAdd1 + ", " + A.voucher.FirstOrDefault().BranchAdd2 + " " + A.voucher.FirstOrDefault().BranchCity + "-" + A.voucher.FirstOrDefault().BranchPincode + ", " + A.voucher.FirstOrDefault().BranchState + "(" + A.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + A.voucher.FirstOrDefault().BranchNum, 305, 725, 0);

                // Left information block places bold labels at x 23 and values at x 105, one pair
                // every 15 points from y 705 down to 645. The trailing spaces inside the labels do
                // not position anything, because each value has its own x.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         " , 23, 705, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.FormatedNumber, 105, 705, 0);
                
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23, 690, 0);
                // Utility.ToDate converts the stored VoucherDate. The format then prints a
                // two-digit day, the current culture's abbreviated month name and a four-digit
                // year, joined by hyphens.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105, 690, 0);
                
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 675, 0);
                // Reverse charge is printed as a fixed 'No'. No voucher field is read for it.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 675, 0);
                
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 660, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.TransportDocNumber, 105, 660, 0);
                
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 645, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.Other4, 105, 645, 0);

                // Right information block mirrors the left one, with labels at x 303, values at x
                // 375 and the same y rows. Only the transporter name comes from the first line
                // row; vehicle, e-way bill and payment mode come from the Vouchers row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 303, 705, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + A.voucher.FirstOrDefault().TransporterName, 375, 705, 0);
                
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 303, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.TransportVehicleNumber, 375, 690, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 303, 675, 0);
                // Station gets its label and colon only. No value is filled in.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 375, 675, 0);
                
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 303, 660, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.EwayBill, 375, 660, 0);
                
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 303, 645, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.Other3, 375, 645, 0);





                // Bill To occupies the left half from x 23 and Ship To the right half from x 303.
                // They are separated by the vertical line at x 300 drawn later between y 637 and
                // 540. Mobile, GSTIN and state labels sit at 565, 555 and 545, with their values
                // offset to x 80 on the left and x 360 on the right.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 555, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 545, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 303, 625, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 303, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 303, 555, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 303, 545, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BillTo ?? "", 23, 615, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(A.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 595, 253, 615, 10, Element.ALIGN_JUSTIFIED);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BAddress2 ?? "", 23, 585, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BCity + " - " + A.voucher.FirstOrDefault().BPincode, 23, 575, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BMobile ?? "", 80, 565, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BGSTIN ?? "", 80, 555, 0);
                // The state name is null-guarded but the GST code is not, so a null code leaves an
                // empty ' ()' after the state.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (A.voucher.FirstOrDefault().BState ?? "") + " (" + A.voucher.FirstOrDefault().BGSTCode + ")", 80, 545, 0);

                // A non-empty CashCustomerName switches the Ship To half to the cash customer.
                // Name, address lines and mobile come from the Vouchers row; city, pincode, GSTIN
                // and state come from the first line row. Otherwise the regular ship-to party from
                // the first line row is shown. The same test is repeated wherever the header is
                // redrawn, so every page shows the same ship-to block.
                if (!string.IsNullOrEmpty(Voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 303, 615, 0);
                    // Uses the same wrapping approach as the bill-to address, but in the box x
                    // 303–580 on the right half.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk( Voucher.CashAddress1 ?? ", " , FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_JUSTIFIED);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 303, 585, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().CashCity + " - " + A.voucher.FirstOrDefault().CashPincode, 303, 575, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 360, 565, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().CashCustGSTIN ?? "", 360, 555, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().CashPartyState + " (" + A.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 360, 545, 0);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().ShipTo ?? "", 303, 615, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(A.voucher.FirstOrDefault().SAddress1 ?? ", " , FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_JUSTIFIED);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SAddress2 ?? "", 303, 585, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SCity + " - " + A.voucher.FirstOrDefault().SPincode, 303, 575, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SMobile ?? "", 360, 565, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SGSTIN ?? "", 360, 555, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SState + " (" + A.voucher.FirstOrDefault().SGSTCode + ")", 360, 545, 0);
                }


                // Table captions are two-line headings, with the first line at 525 and the second
                // at 515, just above the divider at y 510. The item values below reuse these x
                // positions, with offsets for HSN, weight, rate and amount. The vertical rules
                // drawn later at x 55, 233, 280, 320, 365, 420, 460 and 520 separate the columns.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "DESCRIPTION", 100, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 255, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "CODE", 255, 515, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PACK", 301, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "QTY", 301, 515, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PACK", 342, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UNIT", 342, 515, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "SALE", 390, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Quantity", 390, 515, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "SALE", 440, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UNIT", 440, 515, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "RATE", 490, 525, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PER UNIT", 490, 515, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 525, 0);

                // rowY is the baseline of the next item row, starting at 495 just under the
                // caption divider at 510. It only moves down, by 33 or 43 per item, and is reset
                // when a page break happens inside the loop.
                int rowY = 495;
                // Serial number for the S.No. column. It is not reset on a page break, so
                // numbering continues on later pages.
                int i = 1;
                // Each element of A.voucher becomes one item row. An empty list would draw no
                // rows, but the header code above already reads from its first element.
                foreach (var Details in A.voucher)
                {
                    // The serial number goes at x 40, inside the first column bounded by the
                    // border at 20 and the rule at 55.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, i.ToString(), 40, rowY - 0, 0);

                    // HSN code at x 257, between the rules at 233 and 280. A null code prints
                    // nothing.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Details.HSNCode ?? "", 257, rowY - 0, 0);

                    // Quantity is rounded to three places with halves moving away from zero, then
                    // formatted with N3. N3 adds the current culture's group separators, so 1234.5
                    // becomes 1,234.500 under an English culture.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Math.Round(Details.Quantity, 3, MidpointRounding.AwayFromZero).ToString("N3"), 301, rowY - 0, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Details.Variant ?? "", 342, rowY - 0, 0);

                    // Weight is rounded and formatted like the quantity. It is anchored at x 415,
                    // under the SALE Quantity caption at 390 and left of the rule at 420.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(Details.Weight, 3, MidpointRounding.AwayFromZero).ToString("N3"), 415, rowY - 0, 0);
                    // UOM is cut to its first three characters to fit the narrow column between
                    // the rules at 420 and 460, so 'BOXES' prints 'BOX'. A null UOM makes the ?.
                    // comparison false, and the else branch then prints an empty string.
                    if (Details.UOM?.Length > 3)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Details.UOM.Substring(0, 3) ?? "", 440, rowY - 0, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Details.UOM ?? "", 440, rowY - 0, 0);
                    }
                    // Rate is rounded to two places away from zero, so 0.125 shows as 0.13 rather
                    // than the banker's 0.12. It is anchored at x 515, just left of the rule at
                    // 520.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(Details.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515, rowY - 0, 0);
                    // Amount goes through the shared Extensions helpers rather than Math.Round and
                    // N2. It is rounded to two places, formatted by IndianCurrency and anchored at
                    // x 580 near the right border.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Extensions.IndianCurrency(Extensions.Round(Details.Amount, 2)), 580, rowY, 0);

                    // Names of up to 30 characters fit on one line within the description column
                    // and advance the row by 33 points. Longer names are wrapped in a box from x
                    // 58 to 230, spanning rowY+10 to rowY−10, and advance the row by 43 points. In
                    // both cases the meta weight text goes 13 points below the row.
                    if (Details.ItemName.Length <= 30)
                    {
                        // ItemName must not be null here, since its Length is read in the test
                        // that chooses this branch.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Details.ItemName, 58, rowY - 0, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Details.MetaMultiWeight ?? "", 58, rowY - 13, 0);
                        rowY = rowY - 33;
                    }
                    else
                    {
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Details.ItemName, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 58, rowY + 10, 230, rowY - 10, 10, Element.ALIGN_JUSTIFIED);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Details.MetaMultiWeight ?? "", 58, rowY - 13, 0);
                        rowY = rowY - 43;
                    }
                    i++;

                    // A page break happens once the cursor drops below 25, just above the bottom
                    // border at 22. The check runs after a row is drawn, so the row that crosses
                    // the threshold stays on this page. With only short names the first page holds
                    // 15 rows: 495 − 15×33 = 0 is the first value under 25, while 14 rows leave
                    // 33. With only long names it holds 11 rows, since 495 − 11×43 = 22.
                    if (rowY < 25)
                    {
                        // This page gets no footer, so the column rules run the full table height
                        // from 540 down to the bottom border at 22. On the final page they stop at
                        // 195 instead.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 540, 55, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 233, 540, 233, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 280, 540, 280, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 320, 540, 320, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 365, 540, 365, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 540, 420, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 540, 460, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 540, 520, 22);

                        // The x 300 split divides Bill To from Ship To. The lines at 720, 637, 540
                        // and 510 box the information block, the party block and the caption row,
                        // and 815 is the top edge of the frame.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 720, 300, 637);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 637, 300, 540);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 720, 585, 720);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 637, 585, 637);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 540, 585, 540);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 510, 585, 510);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 585, 815);
                        

                        // These are the left, bottom and right edges of the frame. With the line
                        // at 815 they enclose x 20–585, y 22–815.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 20, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 22, 585, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 815, 585, 22);
                        // NewPage finishes the current page and starts a blank one. Everything
                        // drawn on cb afterwards lands on the new page, so the whole header has to
                        // be drawn again.
                        doc.NewPage();

                        // Rows on continuation pages start at 505, ten points higher than on the
                        // first page, and still below the caption divider at 510. With short names
                        // a continuation page holds 15 rows, leaving rowY at 10.
                        rowY = 505;

                        // From here to the end of this block, the title, branch lines, information
                        // blocks, party blocks and captions repeat the first-page coordinates. A
                        // change to the first-page header needs the same change here and in the
                        // footer-page block after the loop.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, A.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "GSTIN : " + A.voucher.FirstOrDefault().BranchGSTIN, 305, 745, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "E-mail : " + A.voucher.FirstOrDefault().BranchEmail, 305, 735, 0);

                        OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, A.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, A.voucher.FirstOrDefault().BranchAdd1 + ", " + A.voucher.FirstOrDefault().BranchAdd2 + " " + A.voucher.FirstOrDefault().BranchCity + "-" + A.voucher.FirstOrDefault().BranchPincode + ", " + A.voucher.FirstOrDefault().BranchState + "(" + A.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                        
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + A.voucher.FirstOrDefault().BranchNum, 305, 725, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         " , 23, 705, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.FormatedNumber, 105, 705, 0);
                        
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105, 690, 0);
                        
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 675, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 675, 0);
                        
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 660, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.TransportDocNumber, 105, 660, 0);
                        
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 645, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.Other4, 105, 645, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 303, 705, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + A.voucher.FirstOrDefault().TransporterName, 375, 705, 0);
                        
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 303, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.TransportVehicleNumber, 375, 690, 0);
                        
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 303, 675, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 375, 675, 0);
                        
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 303, 660, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.EwayBill, 375, 660, 0);
                        
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 303, 645, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.Other3, 375, 645, 0);
                        
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23, 625, 0);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 555, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 545, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 303, 625, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 303, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 303, 555, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 303, 545, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BillTo ?? "", 23, 615, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk((A.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 595, 253, 615, 10, Element.ALIGN_JUSTIFIED);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BAddress2 ?? "", 23, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BCity + " - " + A.voucher.FirstOrDefault().BPincode, 23, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BMobile ?? "", 80, 565, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BGSTIN ?? "", 80, 555, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (A.voucher.FirstOrDefault().BState ?? "") + " (" + A.voucher.FirstOrDefault().BGSTCode + ")", 80, 545, 0);


                        // Makes the same cash-customer choice as on the first page, so both pages
                        // show the same ship-to party.
                        if (!string.IsNullOrEmpty(Voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 303, 615, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_JUSTIFIED);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 303, 585, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().CashCity + " - " + A.voucher.FirstOrDefault().CashPincode, 303, 575, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 360, 565, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().CashCustGSTIN ?? "", 360, 555, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().CashPartyState + " (" + A.voucher.FirstOrDefault().CashPartyStateGSTCode + "" + ")", 360, 545, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().ShipTo ?? "", 303, 615, 0);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(A.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_JUSTIFIED);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SAddress2 ?? "", 303, 585, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SCity + " - " + A.voucher.FirstOrDefault().SPincode, 303, 575, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SMobile ?? "", 360, 565, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SGSTIN ?? "", 360, 555, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SState + " (" + A.voucher.FirstOrDefault().SGSTCode + ")", 360, 545, 0);
                        }

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "DESCRIPTION", 100, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 255, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "CODE", 255, 515, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PACK", 301, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "QTY", 301, 515, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PACK", 342, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UNIT", 342, 515, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "SALE", 390, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Quantity", 390, 515, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "SALE", 440, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UNIT", 440, 515, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "RATE", 490, 525, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PER UNIT", 490, 515, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 525, 0);
                    }
                }

                // The footer occupies y 195 downwards, so the last item row must sit at 200 or
                // higher. If the cursor is lower, this page is finished with full-height column
                // rules. The footer then goes on a fresh page with the header repeated and an
                // empty item table. Example: 9 short rows on the first page leave rowY at 495 −
                // 297 = 198, which takes this path, while 8 rows leave 231 and the footer shares
                // the page.
                if (rowY < 200)
                {
                    // Captions are drawn again at the same spots on the page being finished,
                    // before its rules and frame are closed off.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "DESCRIPTION", 100, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 255, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "CODE", 255, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PACK", 301, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "QTY", 301, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PACK", 342, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UNIT", 342, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "SALE", 390, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Quantity", 390, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "SALE", 440, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UNIT", 440, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "RATE", 490, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PER UNIT", 490, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 525, 0);

                    // As inside the loop, the column rules reach down to 22 because this page gets
                    // no footer.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 540, 55, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 233, 540, 233, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 280, 540, 280, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 320, 540, 320, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 365, 540, 365, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 540, 420, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 540, 460, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 540, 520, 22);
                    
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 720, 300, 637);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 637, 300, 540);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 720, 585, 720);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 637, 585, 637);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 540, 585, 540);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 510, 585, 510);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 585, 815);
                    

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 20, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 22, 585, 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 815, 585, 22);
                    // rowY is not reset here because no item rows follow; only the footer is drawn
                    // on the new page.
                    doc.NewPage();

                    // Repeats the header for the footer page, with the same coordinates as the
                    // first-page header.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, A.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 305, 800, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "GSTIN : " + A.voucher.FirstOrDefault().BranchGSTIN, 305, 745, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "E-mail : " + A.voucher.FirstOrDefault().BranchEmail, 305, 735, 0);

                    OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23, 1, A.voucher.FirstOrDefault().BusinessName ?? "", 305, 770, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, A.voucher.FirstOrDefault().BranchAdd1 + ", " + A.voucher.FirstOrDefault().BranchAdd2 + " " + A.voucher.FirstOrDefault().BranchCity + "-" + A.voucher.FirstOrDefault().BranchPincode + ", " + A.voucher.FirstOrDefault().BranchState + "(" + A.voucher.FirstOrDefault().BranchGSTCode + ")", 305, 757, 0);
                        
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + A.voucher.FirstOrDefault().BranchNum, 305, 725, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         ", 23, 705, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.FormatedNumber, 105, 705, 0);
                        
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Utility.ToDate(Voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105, 690, 0);
                        
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23, 675, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105, 675, 0);
                        
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23, 660, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.TransportDocNumber, 105, 660, 0);
                        
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23, 645, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.Other4, 105, 645, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 303, 705, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + A.voucher.FirstOrDefault().TransporterName, 375, 705, 0);
                        
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 303, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.TransportVehicleNumber, 375, 690, 0);
                        
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 303, 675, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 375, 675, 0);
                        
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 303, 660, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.EwayBill, 375, 660, 0);
                        
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 303, 645, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Voucher.Other3, 375, 645, 0);
                        
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23, 625, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 555, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 545, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 303, 625, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 303, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 303, 555, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 303, 545, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BillTo ?? "", 23, 615, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(A.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 595, 253, 615, 10, Element.ALIGN_JUSTIFIED);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BAddress2 ?? "", 23, 585, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BCity + " - " + A.voucher.FirstOrDefault().BPincode, 23, 575, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BMobile ?? "", 80, 565, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().BGSTIN ?? "", 80, 555, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (A.voucher.FirstOrDefault().BState ?? "") + " (" + A.voucher.FirstOrDefault().BGSTCode + ")", 80, 545, 0);


                    if (!string.IsNullOrEmpty(Voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashCustomerName ?? "", 303, 615, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Voucher.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_JUSTIFIED);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashAddress2 ?? "", 303, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().CashCity + " - " + A.voucher.FirstOrDefault().CashPincode, 303, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Voucher.CashMobile ?? "", 360, 565, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().CashCustGSTIN ?? "", 360, 555, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().CashPartyState + " (" + A.voucher.FirstOrDefault().CashPartyStateGSTCode + "" + ")", 360, 545, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().ShipTo ?? "", 303, 615, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(A.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 303, 595, 580, 615, 10, Element.ALIGN_JUSTIFIED);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SAddress2 ?? "", 303, 585, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SCity + " - " + A.voucher.FirstOrDefault().SPincode, 303, 575, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SMobile ?? "", 360, 565, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SGSTIN ?? "", 360, 555, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().SState + " (" + A.voucher.FirstOrDefault().SGSTCode + ")", 360, 545, 0);
                    }

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "DESCRIPTION", 100, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN", 255, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "CODE", 255, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PACK", 301, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "QTY", 301, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PACK", 342, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UNIT", 342, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "SALE", 390, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Quantity", 390, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "SALE", 440, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UNIT", 440, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "RATE", 490, 525, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "PER UNIT", 490, 515, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 525, 0);
                }

                // Footer grid is drawn on whichever page is current. The full-width lines at 195
                // and 105 bound the totals and bank area. The shorter line at 180, from x 365 to
                // 585, closes the totals row on the right.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 195, 585, 195);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 365, 180, 585, 180);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 105, 585, 105);

                // On the final page the column rules stop at 195, leaving the footer area below
                // open. The rule at 365 continues to 105 and separates the bank details on the
                // left from the tax summary on the right. The three rightmost rules stop at 180
                // and enclose only the totals row.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 540, 55, 195);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 233, 540, 233, 195);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 280, 540, 280, 195);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 320, 540, 320, 195);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 365, 540, 365, 105);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 540, 420, 180);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 540, 460, 180);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 540, 520, 180);

                // These are the same information-block and party-block lines as on every other
                // page.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 720, 300, 637);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 300, 637, 300, 540);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 720, 585, 720);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 637, 585, 637);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 540, 585, 540);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 510, 585, 510);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 585, 815);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 815, 20, 22);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 22, 585, 22);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 815, 585, 22);

                // Totals row at y 185 shows the sum of Quantity over all line rows, rounded to
                // three places and anchored at x 416.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(A.voucher.Sum(o => o.Quantity), 3, MidpointRounding.AwayFromZero).ToString("N3"), 416, 185, 0);
                // The row total is recomputed from the line rows instead of summing each Amount:
                // rate times quantity less the three rebate amounts, summed and rounded once at
                // the end. Example: rate 100, quantity 3 and rebates of 10, 5 and 0 give 300 − 15
                // = 285.00.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(A.voucher.Sum(o => (o.Rate * o.Quantity) - (o.Rebate1Amount + o.Rebate2Amount + o.Rebate3Amount)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 185, 0);

                // y is the cursor for the right-hand tax summary. It starts at 170, just below the
                // line at 180, and moves down 10 points per printed line.
                int y = 170;
                // Each BGST entry prints its Name and an Amount formatted directly with N2, above
                // Taxable Amount. After the loop y points at the next free line.
                foreach (var details in A.BGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, details.Name, 375, y, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, details.Amount.ToString("N2"), 580, y, 0);
                    y = y - 10;
                }
                // Taxable Amount is the rounded sum of TaxableAmount over the line rows. It is
                // separate from the rate-times-quantity figure in the totals row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, y, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(A.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y, 0);

                // Compares the bill-to party's state GST code with the branch's. When they differ,
                // a single IGST line is printed; when they are equal, CGST and SGST lines are
                // printed. Each amount is the rounded sum of the matching per-row field.
                if (A.voucher.FirstOrDefault().BGSTCode != A.voucher.FirstOrDefault().BranchGSTCode)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, y - 10, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(A.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y - 10, 0);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, y - 10, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(A.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y - 10, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, y - 20, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(A.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y - 20, 0);
                }
                // y moves down only one line here, although the CGST/SGST case uses two, so the
                // AGST entries below are placed at y − 20. Example with no BGST entries: Taxable
                // at 170, CGST at 160, SGST at 150, y becomes 160, and the first AGST line lands
                // at 140. In the IGST case the line at 150 stays empty.
                y = y - 10;

                // Each AGST entry prints its Name and Amount below the GST lines and moves the
                // cursor down 10.
                foreach (var details in A.AGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, details.Name, 375, y - 20, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, details.Amount.ToString("N2"), 580, y - 20, 0);
                    y = y - 10;
                }

                // Round Off and Total Amount follow the last AGST line, 10 points apart. With no
                // BGST or AGST entries, Total lands at 130. Each entry pushes it 10 lower, and two
                // entries in all put it at 110, the last position above the line at 105.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, y - 20, 0);
                // RoundOff is rounded by the Round(2) extension rather than by Math.Round with
                // AwayFromZero, so its midpoint handling is whatever that helper applies.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Voucher.RoundOff.Round(2).ToString("N2"), 580, y - 20, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, y - 30, 0);
                // Total Amount is the voucher's stored Amount rounded to two places. It is not a
                // sum of the figures printed above it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, y - 30, 0);

                // The first bank's name, account number, branch and IFSC appear as label/value
                // pairs from y 185 down to 115, 10 points apart, inside the area bounded by the
                // lines at 195 and 105.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 23, 185, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().Bank1Name ?? "", 23, 175, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 23, 165, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 23, 155, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 23, 145, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().Bank1Branch ?? "", 23, 135, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 23, 125, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().Bank1IFSC ?? "", 23, 115, 0);


                // The second bank's details use the same rows at x 195, to the right of the
                // divider at x 190. Null values print as empty.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 195, 185, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().Bank2Name ?? "", 195, 175, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 195, 165, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().Bank2AccountNumber ?? "", 195, 155, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 195, 145, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().Bank2Branch ?? "", 195, 135, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 195, 125, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, A.voucher.FirstOrDefault().Bank2IFSC ?? "", 195, 115, 0);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 190, 195, 190, 105);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 95, 0);
                // The words form comes from ConvertAmount on the same Voucher.Amount used for
                // Total Amount, prefixed with 'Rs. '.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(Voucher.Amount), 30, 85, 0);

                // This line closes the amount-in-words band. The declaration, signature block and
                // terms sit between it and the bottom border at 22.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 80, 585, 80);

                // An 8-point credit line at y 10, below the bottom border at 22 and therefore
                // outside the frame.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Oblazo Software", 25, 10, 0);

                // The right-hand signature block places the declaration at 70, 'For' plus the
                // business name at 60, and the signatory caption at 25. All three share the x 580
                // anchor used by the amounts.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 70, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + A.voucher.FirstOrDefault().BusinessName, 580, 60, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Karta/Authorised Signatory", 580, 25, 0);

                // Terms sit on the left. The first term names the branch city from the first line
                // row as the jurisdiction.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 70, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to " + A.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 55, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 45, 0);

                // Keeps msOutput open when doc.Close() closes the writer. It has to be set before
                // Close to take effect.
                writer.CloseStream = false;

                // Close finishes the last page and writes the closing PDF structure into msOutput.
                // Bytes read before this would not form a complete file.
                doc.Close();

                // ToArray copies the complete buffer, and the bytes are returned before the using
                // block disposes the connection.
                byte[] bytes = msOutput.ToArray();
                return bytes;
            }
        }
        #endregion
    }
}
