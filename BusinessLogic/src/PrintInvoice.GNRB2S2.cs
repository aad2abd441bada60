/*
 * Builds a one-copy GST tax invoice as an A4 PDF and returns its bytes. It loads the voucher
 * header row through Dapper and the printable line rows through GetVoucher, then paints every
 * border, label and value at fixed coordinates on the writer's direct content. Line items run down
 * a table from y = 575. Whenever the running y position reaches the bottom border, the page is
 * closed and a fresh one is started with the full header redrawn. A totals, tax, bank and
 * signature block then fills the lower part of the last page, and a new page is forced first if
 * the rows have reached that block.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using System;
using System.Net.Http;
using System.Net.Http.Formatting;
using Dapper;
using System.Web.Http;
using System.Linq;
using System.Data.SqlClient;
using System.IO;
using System.Security.Cryptography;
using System.Data;
using iTextSharp.text.pdf.events;
using System.Globalization;
using BusinessLogic.Models;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF as a byte array for voucher id. Request is only used to resolve
        /// the connection string, and CopyName is printed as-is at the top right of every page.
        /// Header fields (business, branch, parties, bank) come from the first printable row, line
        /// fields come from every row, and amounts that are voucher-level (number, date, vehicle,
        /// cash customer, grand total, narration fields) come from the Vouchers row.
        /// </summary>
        public static byte[] GNRB2S2(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when the using block ends, after the PDF bytes have been
            // produced. Both queries below therefore run on the same connection, and Dapper opens
            // and closes it as needed when it is passed in closed.
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Parameterised lookup of the voucher header. FirstOrDefault yields null when no
                // row matches the id, and nearly every section below reads from this object.
                var voucher = cn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // Supplies the line rows in printable.voucher. The code reads shared header
                // columns from the first element and per-line columns from each element, so every
                // row is expected to carry the same header values.
                var printable = GetVoucher(id, cn);
                CultureInfo Info = new CultureInfo("hi-IN");
                // A4 is 595 x 842 points with the origin at the bottom-left corner, so higher y
                // values are nearer the top. All coordinates in this method are absolute points on
                // that page, and the 15-point margins do not affect direct-content drawing.
                Document document = new Document(PageSize.A4, 15, 15, 15, 15);
                // Receives the whole PDF in memory. It is read back with ToArray at the end, so it
                // must stay usable after the document is closed (see CloseStream below).
                MemoryStream memoryStream = new MemoryStream();
                // Binding the writer to the document must happen before Open. Once the document is
                // open, DirectContent can be drawn on.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                // Every line and text call below draws on this same content layer. After
                // document.NewPage the same object keeps drawing on the new current page, which is
                // why it is not fetched again after a page break.
                PdfContentByte contentByte = writer.DirectContent;
                // The QR image is looked up by acknowledgement number under a QR folder relative
                // to the process working directory. When no file exists, nothing is drawn and the
                // layout is otherwise unchanged.
                int qr = File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png") ? 1 : 0;
                if (qr == 1)
                {
                    // Drawn only on the first page. The page-break branches below redraw the
                    // header text but not this image.
                    OblazoPdf.DrawImage(writer, "QR\\" + voucher.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                }
                // Outer border of the page: top at y 818, left at x 20, bottom at y 25, right at x
                // 585. The same four lines are repeated after every page break.
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 585, 818, 585, 25);
                // Vertical divider at x 304 splits the billed-to and shipped-to blocks, from y 750
                // down to the invoice info row at 615.
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 304, 750, 304, 615);
                // Horizontal rules at 750, 735, 645, 615 and 585 frame the party caption row, the
                // party blocks, the invoice number and date row, and the table header row. Table
                // rows start below 585.
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 750, 585, 750);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 735, 585, 735);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 645, 585, 645);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 615, 585, 615);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 585, 585, 585);
                // Series and copy name sit above the top border at y 824. Their values come from
                // the first printable row and from the CopyName argument respectively.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, printable.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                // Business name is the only 18-point text. Branch address lines follow 15 points
                // apart below it at 775 and 760.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 18, 3, printable.voucher.FirstOrDefault().BusinessName ?? "", 23, 790, 0);
                // The two address parts are joined with a comma even when either part is null,
                // because string concatenation treats null as empty.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchAdd1 + "," + printable.voucher.FirstOrDefault().BranchAdd2, 23, 775, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchState + " " + printable.voucher.FirstOrDefault().BranchPincode, 23, 760, 0);
                // Branch contact labels stand at x 420 and their values at x 485, on matching y
                // values 800, 785, 770 and 755. Label and value must be moved together to stay
                // aligned.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "GSTIN : ", 420, 800, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "Mobile No. : ", 420, 785, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "Phone : ", 420, 770, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "Email : ", 420, 755, 0);
                // Pairs with the labels in order. BranchGSTIN goes with GSTIN, BranchNum with
                // Mobile No., BranchOther1 with Phone and BranchEmail with Email.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchGSTIN ?? "", 485, 800, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchNum ?? "", 485, 785, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchOther1 ?? "", 485, 770, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchEmail ?? "", 485, 755, 0);
                // Invoice info row between the rules at 645 and 615. It holds invoice number and
                // date on the left, and the reverse-charge flag plus the branch state and state
                // code on the right.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 632, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 619, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 308, 632, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 619, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State Code : ", 468, 619, 0);
                // Voucher number and date come from the Vouchers row, not from the printable rows,
                // and are placed at x 107 beside their labels.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107, 632, 0);
                // Converted with the ToDate extension, then printed as a two-digit day,
                // abbreviated month name and four-digit year. The month name follows the current
                // thread culture.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 619, 0);
                // The reverse-charge value is the fixed text "No" for every invoice produced here.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, "No", 408, 632, 0);
                // These two values have no null fallback, unlike most fields nearby, and show the
                // branch's own state and state code.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BranchState, 360, 619, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BranchGSTCode, 540, 619, 0);
                // Labels for the billed-to party's mobile, GSTIN, state and state code sit at x 23
                // (and x 155 for state code), between y 675 and 650.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 675, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 662, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 650, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 650, 0);
                // Billed-to party name at the top of the left party block, just below the caption
                // row.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BillTo ?? "", 23, 725, 0);
                // First address line wraps inside a column box from x 23 to 300 and from y 705 to
                // 725, so long text breaks onto a second line instead of crossing the centre
                // divider. A null address prints ", ".
                OblazoPdf.DrawColumnText(contentByte, new Phrase(new Chunk((printable.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 705, 300, 725, 10, 4);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BAddress2 ?? "", 23, 695, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BCity + " - " + printable.voucher.FirstOrDefault().BPincode, 23, 685, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BMobile ?? "", 85, 675, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BGSTIN ?? "", 75, 663, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BState ?? "", 75, 650, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BGSTCode ?? "", 215, 650, 0);
                // Same four labels for the consignee block, shifted to x 308 and x 440.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 675, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 662, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 650, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 650, 0);
                // A non-empty cash customer name on the voucher replaces the ship-to party in the
                // consignee block. A null or empty name falls to the ship-to fields of the first
                // printable row.
                if (!String.IsNullOrEmpty(voucher.CashCustomerName))
                {
                    // In this branch the name, address lines, pincode and mobile come from the
                    // Vouchers row. City, GSTIN, state and state code still come from the first
                    // printable row.
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 308, 725, 0);
                    // Wraps the cash address inside the right-hand column box from x 308 to 575,
                    // mirroring the billed-to box.
                    OblazoPdf.DrawColumnText(contentByte, new Phrase(new Chunk((voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 705, 575, 725, 10, 4);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 308, 695, 0);
                    // City and pincode are joined with " - ", so a missing pair still prints the
                    // separator alone.
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashCity + " - " + voucher.CashPincode, 308, 685, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 370, 675, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashCustGSTIN ?? "", 360, 663, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashPartyState ?? "", 360, 650, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 500, 650, 0);
                }
                else
                {
                    // Ship-to path: every consignee field, including the name, is read from the
                    // first printable row.
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().ShipTo ?? "", 308, 725, 0);
                    // Same right-hand wrapping box as the cash branch, with the same ", " fallback
                    // when the first address line is null.
                    OblazoPdf.DrawColumnText(contentByte, new Phrase(new Chunk((printable.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 705, 575, 725, 10, 4);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SAddress2 ?? "", 308, 695, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SCity + " - " + printable.voucher.FirstOrDefault().SPincode, 308, 685, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SMobile ?? "", 370, 675, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SGSTIN ?? "", 360, 663, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SState ?? "", 360, 650, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SGSTCode ?? "", 500, 650, 0);
                }
                // Captions for the two party blocks, drawn in the 735 to 750 band above them.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 163, 740, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 740, 0);
                // Table header row, drawn between the rules at 615 and 585. The two-line captions
                // use y 603 and 592.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "S.No.", 21, 598, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Description", 50, 598, 0);
                // Header caption x positions are the intended centres of the columns formed by the
                // divider lines drawn later. For example, 176 sits between the lines at 145 and
                // 207.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Challan", 176, 603, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Date", 176, 592, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Challan", 238, 603, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "No.", 238, 592, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Vehicle", 299, 603, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "No.", 299, 592, 0);
                // Header text positions must stay matched with the row value positions in the loop
                // and the vertical divider x values. Changing one column means editing all three
                // places, in every repeated header copy.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, "HSN Code", 383, 598, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Qty", 400, 598, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Unit", 445, 598, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 598, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 598, 0);
                // Running baseline for the next table row. It starts 10 points below the header
                // rule at 585 and decreases as rows are drawn.
                int items = 575;
                // Serial number printed in the first column. It keeps counting across page breaks
                // rather than restarting on each page.
                int Number = 1;
                // Current page number. It is printed at the foot of a page just before that page
                // is closed.
                int page = 1;
                // Rows are printed in ascending Serial order, whatever order GetVoucher returned
                // them in.
                foreach (var item in printable.voucher.OrderBy(o => o.Serial))
                {
                    // All values in a row share the same baseline items. The description may
                    // extend 10 points above it and 20 points below it when it wraps.
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 1, Number.ToString(), 33, items, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 1, item.Remark3 ?? "", 176, items, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 1, item.Remark ?? "", 238, items, 0);
                    // The vehicle number is a voucher-level field, so the same value repeats on
                    // every row.
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 1, voucher.TransportVehicleNumber ?? "", 299, items, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 1, item.HSNCode ?? "", 358, items, 0);
                    // Quantity is printed with exactly three decimals. For example, 2.5 becomes
                    // 2.500.
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 1, item.Quantity.ToString("0.000"), 410, items, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 1, item.Variant ?? "", 453, items, 0);
                    // Math.Round on a decimal uses banker's rounding. For example, 2.345 becomes
                    // 2.34, not 2.35. N2 then adds group separators from the current thread
                    // culture.
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 2, Math.Round(item.Rate, 2).ToString("N2"), 515, items, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 2, Math.Round(item.TaxableAmount, 2).ToString("N2"), 580, items, 0);
                    // Names longer than 16 characters get a wrapping box two lines tall. Shorter
                    // names are drawn on a single line. The rest of the row's layout depends on
                    // which branch runs.
                    if (item.ItemName.Length > 16)
                    {
                        // The box spans x 45 to 145, the description column, and runs from 10
                        // above to 20 below the baseline with 12-point leading, so it fits two
                        // lines.
                        OblazoPdf.DrawColumnText(contentByte, new Phrase(new Chunk((item.ItemName), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 45, items+10, 145, items-20, 12, 1);
                        // Moves down 24 points for the two-line description, twice the single-line
                        // step.
                        items-=24;
                    }
                    else
                    {
                        // A short name is drawn as a single line at x 95, the middle of the 45 to
                        // 145 column.
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 1, item.ItemName, 95, items, 0);
                        // A single-line row takes 12 points. Starting at 575, a page of only short
                        // rows breaks after row 46, because 575 - 46*12 = 23 is at or below 25.
                        items-=12;
                    }
                    // Checked after each row's step, so the break happens once the next baseline
                    // would reach the bottom border at 25. If the last item triggers it, the
                    // totals still go on the fresh page, since items is reset to 575 there.
                    if (items <= 25)
                    {
                        // Before leaving a full page, the column dividers are drawn from the
                        // header rule at 615 down to the bottom border at 25. Rows on this page
                        // fill the whole height, so no totals block is left on it.
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 45, 615, 45, 25);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 145, 615, 145, 25);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 207, 615, 207, 25);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 268, 615, 268, 25);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 330, 615, 330, 25);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 385, 615, 385, 25);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 435, 615, 435, 25);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 470, 615, 470, 25);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 520, 615, 520, 25);
                        // The page number goes below the bottom border at y 15, at the right edge.
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 9, 2, "Page : " + page.ToString(), 580, 15, 0);
                        // Incremented before NewPage so the next page prints the following number.
                        page++;
                        // Finalises the current page and makes a new one current. Content drawn
                        // after this point lands on the new page.
                        document.NewPage();
                        // Resets the row baseline to the top of the table on the new page.
                        items = 575;
                        // From here to the end of the branch, the whole page frame and header are
                        // redrawn exactly as on the first page, except for the QR image. Any
                        // change to the first-page header must be repeated here and in the copy
                        // after the loop.
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 585, 818, 585, 25);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 304, 750, 304, 615);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 750, 585, 750);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 735, 585, 735);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 645, 585, 645);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 615, 585, 615);
                        OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 585, 585, 585);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, printable.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 18, 3, printable.voucher.FirstOrDefault().BusinessName ?? "", 23, 790, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchAdd1 + "," + printable.voucher.FirstOrDefault().BranchAdd2, 23, 775, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchState + " " + printable.voucher.FirstOrDefault().BranchPincode, 23, 760, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "GSTIN : ", 420, 800, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "Mobile No. : ", 420, 785, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "Phone : ", 420, 770, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "Email : ", 420, 755, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchGSTIN ?? "", 485, 800, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchNum ?? "", 485, 785, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchOther1 ?? "", 485, 770, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchEmail ?? "", 485, 755, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 632, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 619, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 308, 632, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 619, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State Code : ", 468, 619, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107, 632, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 619, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, "No", 408, 632, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BranchState, 360, 619, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BranchGSTCode, 540, 619, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 675, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 662, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 650, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 650, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BillTo ?? "", 23, 725, 0);
                        OblazoPdf.DrawColumnText(contentByte, new Phrase(new Chunk((printable.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 705, 300, 725, 10, 4);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BAddress2 ?? "", 23, 695, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BCity + " - " + printable.voucher.FirstOrDefault().BPincode, 23, 685, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BMobile ?? "", 85, 675, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BGSTIN ?? "", 75, 663, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BState ?? "", 75, 650, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BGSTCode ?? "", 215, 650, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 675, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 662, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 650, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 650, 0);
                        // Same choice between the cash customer and the ship-to party as on the
                        // first page, so every page shows the same consignee.
                        if (!String.IsNullOrEmpty(voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 308, 725, 0);
                            OblazoPdf.DrawColumnText(contentByte, new Phrase(new Chunk((voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 705, 575, 725, 10, 4);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 308, 695, 0);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashCity + " - " + voucher.CashPincode, 308, 685, 0);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 370, 675, 0);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashCustGSTIN ?? "", 360, 663, 0);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashPartyState ?? "", 360, 650, 0);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 500, 650, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().ShipTo ?? "", 308, 725, 0);
                            OblazoPdf.DrawColumnText(contentByte, new Phrase(new Chunk((printable.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 705, 575, 725, 10, 4);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SAddress2 ?? "", 308, 695, 0);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SCity + " - " + printable.voucher.FirstOrDefault().SPincode, 308, 685, 0);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SMobile ?? "", 370, 675, 0);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SGSTIN ?? "", 360, 663, 0);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SState ?? "", 360, 650, 0);
                            OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SGSTCode ?? "", 500, 650, 0);
                        }
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 163, 740, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 740, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "S.No.", 21, 598, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Description", 50, 598, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Challan", 176, 603, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Date", 176, 592, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Challan", 238, 603, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "No.", 238, 592, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Vehicle", 299, 603, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "No.", 299, 592, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, "HSN Code", 383, 598, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Qty", 400, 598, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Unit", 445, 598, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 598, 0);
                        OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 598, 0);
                    }
                    // Advances the serial after the row is drawn and after any page break, so
                    // numbering continues across pages.
                    Number++;
                }
                // The totals block starts at the rule at 235, with text from y 220 down. If the
                // last row left items below 233, the rows have reached that area, so a new page is
                // started first. With 30 short rows, items = 575 - 360 = 215, which forces a new
                // page. With 28 short rows, items = 239, so the totals stay on the same page.
                if (items < 233)
                {
                    // Full-height dividers close off the page being left, because its rows may run
                    // into the space the totals would otherwise have used.
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 45, 615, 45, 25);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 145, 615, 145, 25);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 207, 615, 207, 25);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 268, 615, 268, 25);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 330, 615, 330, 25);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 385, 615, 385, 25);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 435, 615, 435, 25);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 470, 615, 470, 25);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 520, 615, 520, 25);
                    // Prints the number of the page being closed. The final page's number is drawn
                    // after this block.
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 9, 2, "Page : " + page.ToString(), 580, 15, 0);
                    page++;
                    // After this break items is not reset. The fresh page holds only the header
                    // and the totals block, with no table rows.
                    document.NewPage();
                    // Identical header redraw to the first page and to the in-loop break, so the
                    // totals page carries the same frame and party details.
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 585, 818, 585, 25);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 304, 750, 304, 615);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 750, 585, 750);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 735, 585, 735);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 645, 585, 645);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 615, 585, 615);
                    OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 585, 585, 585);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, printable.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 18, 3, printable.voucher.FirstOrDefault().BusinessName ?? "", 23, 790, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchAdd1 + "," + printable.voucher.FirstOrDefault().BranchAdd2, 23, 775, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchState + " " + printable.voucher.FirstOrDefault().BranchPincode, 23, 760, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "GSTIN : ", 420, 800, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "Mobile No. : ", 420, 785, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "Phone : ", 420, 770, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, "Email : ", 420, 755, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchGSTIN ?? "", 485, 800, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchNum ?? "", 485, 785, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchOther1 ?? "", 485, 770, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 3, printable.voucher.FirstOrDefault().BranchEmail ?? "", 485, 755, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 23, 632, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23, 619, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 308, 632, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 619, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State Code : ", 468, 619, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107, 632, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 107, 619, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, "No", 408, 632, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BranchState, 360, 619, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BranchGSTCode, 540, 619, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 675, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 662, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 650, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 650, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BillTo ?? "", 23, 725, 0);
                    OblazoPdf.DrawColumnText(contentByte, new Phrase(new Chunk((printable.voucher.FirstOrDefault().BAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 705, 300, 725, 10, 4);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BAddress2 ?? "", 23, 695, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BCity + " - " + printable.voucher.FirstOrDefault().BPincode, 23, 685, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BMobile ?? "", 85, 675, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BGSTIN ?? "", 75, 663, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BState ?? "", 75, 650, 0);
                    OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().BGSTCode ?? "", 215, 650, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 675, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 662, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 650, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 650, 0);
                    if (!String.IsNullOrEmpty(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 308, 725, 0);
                        OblazoPdf.DrawColumnText(contentByte, new Phrase(new Chunk((voucher.CashAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 705, 575, 725, 10, 4);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 308, 695, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashCity + " - " + voucher.CashPincode, 308, 685, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 370, 675, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashCustGSTIN ?? "", 360, 663, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashPartyState ?? "", 360, 650, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 500, 650, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().ShipTo ?? "", 308, 725, 0);
                        OblazoPdf.DrawColumnText(contentByte, new Phrase(new Chunk((printable.voucher.FirstOrDefault().SAddress1 ?? ", "), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 705, 575, 725, 10, 4);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SAddress2 ?? "", 308, 695, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SCity + " - " + printable.voucher.FirstOrDefault().SPincode, 308, 685, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SMobile ?? "", 370, 675, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SGSTIN ?? "", 360, 663, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SState ?? "", 360, 650, 0);
                        OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().SGSTCode ?? "", 500, 650, 0);
                    }
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 163, 740, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430, 740, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "S.No.", 21, 598, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Description", 50, 598, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Challan", 176, 603, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Date", 176, 592, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Challan", 238, 603, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "No.", 238, 592, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Vehicle", 299, 603, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "No.", 299, 592, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, "HSN Code", 383, 598, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Qty", 400, 598, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Unit", 445, 598, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Rate", 490, 598, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 1, "Taxable Value", 553, 598, 0);
                }
                // Page number for the last page, which is the one holding the totals.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 9, 2, "Page : " + page.ToString(), 580, 15, 0);
                // Column dividers on the last page stop at the totals rule at 235 instead of the
                // bottom border. The Qty line at 385 continues to 145 to separate the left panel
                // from the tax lines. The lines at 435, 470 and 520 stop at 210, under the totals
                // row.
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 45, 615, 45, 235);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 145, 615, 145, 235);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 207, 615, 207, 235);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 268, 615, 268, 235);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 330, 615, 330, 235);
                // The 385 divider runs down to 145, splitting the narration and bank details on
                // the left from the tax summary on the right.
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 385, 615, 385, 145);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 435, 615, 435, 210);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 470, 615, 470, 210);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 520, 615, 520, 210);
                // Horizontal rules for the totals area. They mark the block top at 235, the totals
                // row bottom on the right at 210, the left narration box at 190, the end of the
                // summary at 145 and the start of the terms area at 90.
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 235, 585, 235);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 385, 210, 585, 210);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 190, 385, 190);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 145, 585, 145);
                OblazoPdf.DrawLine(contentByte, "0,0,0", 1, 20, 90, 585, 90);
                // Total quantity across all rows goes under the Qty column at y 220. It uses the
                // Round extension with 3 and the default ToString, so no fixed number of decimals
                // is forced.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 9, 2, printable.voucher.Sum(o => o.Quantity).Round(3).ToString(), 434, 220, 0);
                // Sum of taxable amounts under the Taxable Value column. The same figure is
                // repeated as the first line of the tax summary below.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 9, 2, Math.Round(printable.voucher.Sum(o => o.TaxableAmount), 2).ToString("N2"), 580, 220, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 387, 200, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, Math.Round(printable.voucher.Sum(o => o.TaxableAmount), 2).ToString("N2"), 580, 200, 0);
                // Gross amount built from the line totals. It is used only to compute the printed
                // round-off.
                decimal amount = 0;
                // Compares the billed-to party's state code with the branch's. Different codes
                // select the IGST layout, and equal codes select CGST plus SGST. Two null codes
                // compare equal with != on strings, which also selects CGST and SGST.
                if(printable.voucher.FirstOrDefault().BGSTCode != printable.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // Interstate gross = rebate 2 + rebate 1 + IGST + TCS + taxable, each summed
                    // over all rows. CGST and SGST columns are left out of this branch.
                    amount = printable.voucher.Sum(o=>o.Rebate2Amount) + printable.voucher.Sum(o=>o.Rebate1Amount) + printable.voucher.Sum(o => o.IAmt) + printable.voucher.Sum(o => o.TAmt) + printable.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "IGST", 387, 190, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, Math.Round(printable.voucher.Sum(o => o.IAmt), 2).ToString("N2"), 580, 190, 0);
                }
                else
                {
                    // Intrastate gross = rebate 2 + SGST + CGST + TCS + taxable + rebate 1, with
                    // IGST left out. The SGST line is placed 10 points below CGST, at 180.
                    amount = printable.voucher.Sum(o => o.Rebate2Amount) + printable.voucher.Sum(o => o.SAmt) + printable.voucher.Sum(o => o.CAmt) + printable.voucher.Sum(o => o.TAmt) + printable.voucher.Sum(o => o.TaxableAmount) + printable.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "CGST", 387, 190, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, Math.Round(printable.voucher.Sum(o => o.CAmt), 2).ToString("N2"), 580, 190, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "SGST", 387, 180, 0);
                    OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, Math.Round(printable.voucher.Sum(o => o.SAmt), 2).ToString("N2"), 580, 180, 0);
                }
                // TCS is printed in both layouts, at y 170 below the tax lines.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "TCS", 387, 170, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, Math.Round(printable.voucher.Sum(o => o.TAmt), 2).ToString("N2"), 580, 170, 0);
                // Difference between the gross rounded to whole units and rounded to two places,
                // both rounding halves away from zero. Gross 1234.56 gives 1235 - 1234.56 = 0.44.
                // Gross 1234.495 gives 1234 - 1234.50 = -0.50.
                decimal roundOff = (Math.Round(amount, MidpointRounding.AwayFromZero) - Math.Round(amount, 2, MidpointRounding.AwayFromZero));
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Round Off", 387, 160, 0);
                // The round-off is already a two-place value. This rounding only fixes its format
                // before N2 prints it.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, Math.Round(roundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 160, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Total Amount", 387, 150, 0);
                // The printed total is the stored voucher Amount, not the gross computed above.
                // The summary lines and the total are not forced to add up by this code.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.Amount, 2).ToString("N2"), 580, 150, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 120, 0);
                // The grand total in words comes from ConvertAmount on the same voucher Amount,
                // prefixed with "Rs. ".
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(voucher.Amount), 30, 110, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Narration :", 30, 220, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "P.O. No. :", 30, 195, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 180, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 170, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 160, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 30, 150, 0);
                // Other4 wraps in a box from x 90 to 385 and y 195 to 230, which puts it beside
                // the Narration label.
                OblazoPdf.DrawColumnText(contentByte, new Phrase(new Chunk((voucher.Other4 ?? ""), FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 90, 195, 385, 230, 10, 4);
                // Other3 is drawn as a single line at x 90 on the P.O. No. label's baseline.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, voucher.Other3 ?? "", 90, 195, 0);
                // Bank name, account number and IFSC from the first printable row, aligned at x
                // 150 beside their labels at y 170, 160 and 150.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().Bank1Name ?? "", 150, 170, 0f);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 160, 0f);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, printable.voucher.FirstOrDefault().Bank1IFSC ?? "", 150, 150, 0f);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 80, 0);
                // Certification line and signatory block sit at the right edge, in the band
                // between the rule at 90 and the bottom border.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 80, 0);
                // If BusinessName is null, the concatenation prints just "For " with nothing after
                // it.
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, "For " + printable.voucher.FirstOrDefault().BusinessName, 580, 70, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);
                OblazoPdf.DrawText(contentByte, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 15, 0);
                // Fixed terms text, printed the same way on every invoice.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 28, 65, 0);
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 55, 0);
                // The jurisdiction line takes the branch city from the first printable row. A null
                // city leaves a double space in the sentence.
                OblazoPdf.DrawText(contentByte, "", "", "0,0,0", 10, 0, "3. All disputes subject to " + printable.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 45, 0);
                // Must be set before document.Close. Otherwise closing the document also closes
                // memoryStream, which the return below still reads.
                writer.CloseStream = false;

                // Closing the document flushes the remaining page and the PDF trailer into
                // memoryStream. Reading the bytes before this point would give an incomplete file.
                document.Close();
                // Copies the complete PDF out of the memory stream. The connection is disposed
                // after this value is returned.
                return memoryStream.ToArray();
            }
        }
    }
    
}
