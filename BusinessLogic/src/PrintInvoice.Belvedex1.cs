/*
 * Renders one sales voucher as a landscape A4 GST tax invoice PDF and returns the file's bytes.
 * Dapper loads the voucher header row, and GetVoucher loads a list of line rows; every line row
 * also carries seller branch, bill-to, ship-to and bank fields, and the layout reads those from
 * the first row. All drawing goes straight onto the writer's direct content at fixed point
 * coordinates through a shared drawing helper. The order on the page is a heading block, a
 * line-item table whose rows step down 10 points each, then a totals row, tax summary, amount in
 * words, bank details, terms and signatures. When rows run past the bottom of a page, the whole
 * heading block is redrawn on a new page, and one more page is added if the last rows leave no
 * room for the totals.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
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
        /// Builds one printed copy of the invoice for the voucher whose Id equals id. Request is
        /// used only to look up the connection string. CopyName is printed in the heading band and
        /// is also matched against three fixed labels to choose the heading colour. The returned
        /// array is the complete PDF file, built in memory.
        /// </summary>
        public static byte[] Belvedex1(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection stays open for the whole method, so both queries and the PDF build
            // run inside it; it is disposed when the using block ends, after the bytes have been
            // taken.
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Header row of the voucher: the invoice number, date, transport fields,
                // cash-customer fields and the final Amount come from here. FirstOrDefault gives
                // null when no row has this Id, and the code below reads voucher fields without a
                // null check, so the id must match an existing row.
                Voucher voucher = cn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // Line rows for the invoice. Besides the per-item figures, each row exposes
                // seller, buyer, consignee and bank fields, and the layout takes all of those from
                // the first row. The list must therefore hold at least one row, or every
                // FirstOrDefault() access below dereferences null.
                PrintFormat model = GetVoucher(id, cn);
                CultureInfo indianCurrency = new System.Globalization.CultureInfo("hi-IN");

                // Landscape A4 is 842 by 595 points. Every coordinate below assumes that size,
                // with the origin at the bottom-left corner and y growing upwards, so the frame at
                // 20..820 by 25..580 leaves a margin of about 20 points on every side.
                Document document = new Document(PageSize.A4.Rotate());
                // SetPageSize sets the size iTextSharp uses for each page it opens, including the
                // pages started later by NewPage, so continuation pages stay landscape as well.
                document.SetPageSize(PageSize.A4.Rotate());

                MemoryStream memoryStream = new MemoryStream();
                // The writer streams the PDF output into memoryStream. document.Open must follow
                // GetInstance and come before any drawing, or the direct content has no page to
                // write to.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();

                // All drawing goes through this one direct-content layer. It always targets the
                // current page, so after each document.NewPage the same cb writes on the new page.
                // That is why the heading block is simply drawn again after each break.
                PdfContentByte cb = writer.DirectContent;

                // Grey bands with black edges. The band at 515..528 holds the series and copy
                // label, 450..463 holds the receiver and consignee headings, and 320..345 holds
                // the two-line table header. These three bands are repeated on every page.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 515, 820, 515, 820, 528, 20, 528, 0.5f);
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 450, 820, 450, 820, 463, 20, 463, 0.5f);
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 320, 820, 320, 820, 345, 20, 345, 0.5f);

                // The totals band at 155..170 is drawn here only when every row fits on the first
                // page above it. Rows start at y 310 and step down 10, so rows 1 to 15 occupy 310
                // down to 170. A sixteenth row would sit at 160, inside the band; that case is
                // handled by the y < 160 page break after the loop.
                if (model.voucher.Count() <= 15)
                {
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 155, 820, 155, 820, 170, 20, 170, 0.5f);

                }

                // Outer frame of the page, with its left edge at 20, right edge at 820, bottom at
                // 25 and top at 580. Right-anchored text is placed at 810 or 815 so it stays
                // inside this frame.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 820, 580);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 25, 820, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 820, 580, 820, 25);

                // The four branches draw the same seller block with the same fonts and positions,
                // and only the colour string differs: red for the original, blue for the
                // transporter copy, yellow for the supplier copy, and black for any other
                // CopyName. The match is exact and case-sensitive, so any other spelling falls
                // through to black.
                if (CopyName == "Original for Recipient")
                {
                    // The seller contact lines come from the first line row. Concatenating a null
                    // field yields just the label, for example "Mobile No : " with nothing after
                    // it.
                    OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                    // The business name is the largest text, anchored at x 420 near the middle of
                    // the 20..820 frame. The address and city lines are stacked under it in
                    // 13-point steps.
                    OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                    // The GSTIN label and its value share the anchor x 380 and differ only in
                    // their alignment codes, so keep both coordinates in step when moving this
                    // pair.
                    OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "255,0,0", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);


                    // The voucher series is printed in upper case inside the top grey band. The
                    // null-conditional operator returns null for a missing series and ?? turns
                    // that into an empty string, so nothing is drawn instead of an exception being
                    // thrown. ToUpper follows the casing rules of the current culture.
                    OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                    // The copy label is printed at the right end of the same band, so whatever
                    // string the caller passes appears on the page word for word.
                    OblazoPdf.DrawText(cb, "", "", "255,0,0", 8, 2, CopyName, 810f, 518f, 0f);

                }
                else if (CopyName == "Duplicate for Transporter")
                {
                    // Transporter copy: the same layout as the original branch, drawn in blue.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,255", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,255", 8, 2, CopyName, 810f, 518f, 0f);

                }
                else if (CopyName == "Triplicate for Supplier")
                {
                    // Supplier copy: the same layout again, drawn in yellow.
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "255,255,0", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "255, 255, 0", 8, 2, CopyName, 810f, 518f, 0f);

                }
                else
                {
                    // Fallback for any other CopyName value: the same block drawn in black.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, CopyName, 810f, 518f, 0f);

                }

                // Left half of the invoice-details block, between the frame and the divider at x
                // 410. Labels sit at x 23 and values at x 105, one row every 13 points from 506
                // down to 467. The reverse charge entry is fixed text and is not read from the
                // voucher.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charge", 23f, 506f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 105f, 506f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 23f, 493f, 0f);
                // The invoice number comes from the header row's formatted number, not from the
                // line rows.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + voucher.FormatedNumber, 105f, 493f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date", 23f, 480f, 0f);
                // Utility.ToDate turns the stored VoucherDate into a DateTime. The dd-MMM-yyyy
                // pattern gives a two-digit day, the month abbreviation of the current thread
                // culture, and a four-digit year.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105f, 480f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State", 23f, 467f, 0f);
                // The branch state and its GST code come from the first line row. This branch code
                // is the same value that is later compared with the buyer's code to choose between
                // one IGST line and separate CGST and SGST lines.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + model.voucher.FirstOrDefault().BranchState, 85f, 467f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State Code", 220f, 467f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + model.voucher.FirstOrDefault().BranchGSTCode, 280f, 467f, 0f);

                // Right half of the details block, with labels at 420 and values at 490 or 500.
                // The header row's generic fields map here: Other4 prints as the challan number,
                // Other3 as the P.O. number and Narration as the place of supply. Each prints
                // blank when null.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Challan No.  :", 420f, 506f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other4 ?? "", 490f, 506f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "E-Way Bill No.  :", 810f, 506f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, voucher.EwayBill ?? "", 810f, 506f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Vehicle No.  :", 420f, 493f, 0f);
                // The vehicle number comes from the header row's transport field and prints blank
                // when null.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.TransportVehicleNumber ?? "", 490f, 493f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "P.O. No.  :", 420f, 480f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other3 ?? "", 490f, 480f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Place of Supply  :", 420f, 467f, 0f);
                // The place-of-supply value starts at 500 instead of 490 because its label is
                // longer than the three labels above it.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Narration ?? "", 500f, 467f, 0f);



                // The section headings sit in the grey band at 450..463. Their anchors at 163 and
                // 625 fall in the left and right halves split by the divider at 410.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Receiver | Billed to", 163f, 454f, 0f);
                // Labels for the billed-to column at x 23. The address uses the rows from 428 down
                // to 389, which is why Mobile No drops to 376.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 23f, 441f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address : ", 23f, 428f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 376f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 363f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 350f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Consignee | Shipped to", 625f, 454f, 0f);
                // The same labels for the shipped-to column at x 420, matching the left column row
                // for row so the two blocks line up.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 420f, 441f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address: ", 420f, 428f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 420f, 376f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 420f, 363f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 420f, 350f, 0f);



                // Bill-to values start at x 80, to the right of the labels, and all come from the
                // first line row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BillTo ?? "", 80f, 441f, 0f);
                // The first address line is wrapped as a column instead of being drawn as one
                // string. It is bounded by the corners 80,415 and 304,441 with a 10-point spacing
                // value, so a long address folds onto a second line before the second address
                // field at 402. A null address becomes ", ".
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(model.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 80f, 415f, 304f, 441f, 10f, Element.ALIGN_TOP);


                // The second address line sits at 402, just below the lower edge of the wrapped
                // box at 415.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BAddress2 ?? "", 80f, 402f, 0f);
                // City and pincode are joined with " - ". A null part concatenates as empty text,
                // so when both are missing only the dash prints.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BCity + " - " + model.voucher.FirstOrDefault().BPincode, 80f, 389f, 0f);
                // The mobile, GSTIN and state values at 376, 363 and 350 line up with the labels
                // drawn earlier at the same heights.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BMobile ?? "", 80f, 376f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BGSTIN ?? "", 80f, 363f, 0f);
                // The state is followed by its GST code in brackets; for example, code 27 prints
                // as the state name followed by " (27)". A null name leaves an empty start, and a
                // null code leaves " ()".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (model.voucher.FirstOrDefault().BState ?? "") + " (" + model.voucher.FirstOrDefault().BGSTCode + ")", 80f, 350f, 0f);

                // The shipped-to column uses the cash-customer details when the header row names a
                // cash customer; otherwise it uses the consignee fields of the first line row. An
                // empty name counts as absent, the same as null.
                if (!string.IsNullOrEmpty(voucher.CashCustomerName))
                {
                    // Cash-customer values start at x 475. Name, address, mobile and state come
                    // from the header row, while city and GSTIN are read from the first line row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 475f, 441f, 0f);
                    // The same wrapped first-address box as on the billed-to side, spanning 475 to
                    // 810 across the right half.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 475f, 415f, 810f, 441f, 10f, Element.ALIGN_TOP);


                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 475f, 402f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().CashCity + " -  " + voucher.CashPincode, 475f, 389f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 475f, 376f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().CashCustGSTIN ?? "", 475f, 363f, 0f);
                    // The cash state is printed on its own, without the bracketed GST code that
                    // the other state lines carry.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashState ?? "", 475f, 350f, 0f);

                }
                else
                {
                    // Consignee case: the ship-to name and address fields of the first line row,
                    // laid out exactly like the cash-customer case.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().ShipTo ?? "", 475f, 441f, 0f);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(model.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 475f, 415f, 810f, 441f, 10f, Element.ALIGN_TOP);


                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SAddress2 ?? "", 475f, 402f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SCity + " - " + model.voucher.FirstOrDefault().SPincode, 475f, 389f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SMobile ?? "", 475f, 376f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SGSTIN ?? "", 475f, 363f, 0f);
                    // SState has no ?? fallback here, but concatenation still prints a null state
                    // as empty text, leaving only the bracketed code.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SState + " (" + model.voucher.FirstOrDefault().SGSTCode + ")", 475f, 350f, 0f);

                }

                // Vertical divider at x 410, from the top band down to the table header, splitting
                // the details and address blocks into two halves.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 410, 515, 410, 345);


                // A short rule across the tax columns at mid-height of the table header band.
                // Together with the column rules at 580, 645 and 710, which start at 332 instead
                // of 345, it splits each of CGST, SGST and IGST into a name cell above and % and
                // Amt cells below.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 332, 750, 332);


                // Table headings. Single words sit at 335, and two-line headings put their second
                // part at 325, both inside the 320..345 band. Their x positions follow the column
                // rules drawn later at 42, 218, 268, 290, 355, 413, 475, 500, 560, 623, 685 and
                // 750.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "S.No.", 22f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Description", 60f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "HSN", 245f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Code ", 244f, 325f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "UOM", 280f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Qty", 335f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Rate", 382f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 433f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Disc.", 477f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%", 488f, 325f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Taxable", 517f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 517f, 325f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "CGST", 580f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 570f, 325f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "SGST", 640f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 635f, 325f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IGST", 710f, 335f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 700f, 325f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Total", 810f, 335f, 0f);


                // y is the text baseline of the next row, starting 10 points below the header
                // band's lower edge at 320. x is the running serial number printed in the first
                // column, and it keeps counting across pages.
                int y = 310;
                int x = 1;

                // One table row per line item, in list order. Every cell of a row is drawn at the
                // same height y, so the cells line up.
                foreach (VoucherPrint item in model.voucher)
                {
                    // The serial number is anchored at 40, just left of the column rule at 42.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, x.ToString(), 40f, y, 0f);

                    // A non-empty Remark2 replaces the item name in the Description column; a null
                    // or empty Remark2 falls back to ItemName.
                    if(!string.IsNullOrEmpty(item.Remark2))
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.Remark2, 45f, y, 0f);
                    else
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.ItemName, 45f, y, 0f);

                    // HSN code and Variant go under the HSN Code and UOM headings, and null values
                    // print as empty.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, item.HSNCode ?? "", 245f, y, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, item.Variant ?? "", 280f, y, 0f);
                    // Each numeric column ends just left of the next column rule: 353 before 355,
                    // 410 before 413, 473 before 475, and so on. Moving a rule therefore means
                    // moving its value anchor too, here and in the totals row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (item.Quantity).Round(2).IndianCurrency(), 353f, y, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (item.Rate).Round(2).IndianCurrency(), 410f, y, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (item.Amount).Round(2).IndianCurrency(), 473f, y, 0f);
                    // Rebate2 is shown under the Disc. % heading.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (item.Rebate2).Round(2).IndianCurrency(), 498f, y, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (item.TaxableAmount).Round(2).IndianCurrency(), 557f, y, 0f);
                    // Tax percentages use plain ToString after Round(2) and skip IndianCurrency.
                    // Like the tax amounts, they are printed in 8-point text because their cells
                    // are narrower.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (item.CPer).Round(2).ToString(), 578f, y, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (item.CAmt).Round(2).IndianCurrency(), 620f, y, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (item.SPer).Round(2).ToString(), 644f, y, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (item.SAmt).Round(2).IndianCurrency(), 684f, y, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (item.IPer).Round(2).ToString(), 708f, y, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (item.IAmt).Round(2).IndianCurrency(), 748f, y, 0f);
                    // The row total is the taxable amount plus CGST, SGST and IGST. For example,
                    // 1000 taxable with 90 CGST, 90 SGST and 0 IGST prints 1180. This sum goes to
                    // IndianCurrency without the Round(2) step the other columns use.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, ((item.TaxableAmount + item.CAmt + item.SAmt + item.IAmt).IndianCurrency()), 810f, y, 0f);

                    // Move down one row and increase the serial number before the page-full check,
                    // so the check tests where the next row would go.
                    y = y - 10;
                    x = x + 1;

                    // Page break when the next row would fall below 30. Starting at 310 and
                    // stepping by 10, 29 rows fit, from 310 down to 30. After the 29th row y is
                    // 20, so the page is closed and a new one started. This also fires when the
                    // 29th row is the last item, which sends the totals to a page with an empty
                    // table.
                    if (y < 30)
                    {
                        // Before leaving a full page, the column rules are drawn down to the frame
                        // bottom at 25, because that page's rows fill the whole table area and no
                        // totals follow on it.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 42, 345, 42, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 218, 345, 218, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 268, 345, 268, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 290, 345, 290, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355, 345, 355, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 413, 345, 413, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 475, 345, 475, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 500, 345, 500, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 345, 560, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 332, 580, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 623, 345, 620, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 645, 332, 645, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 345, 685, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 710, 332, 710, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 750, 345, 750, 25);

                        // Starts the next page; cb now draws onto it.
                        document.NewPage();

                        // The row position resets to the first row under the header. x is not
                        // reset, so numbering continues from the previous page.
                        y = 310;
                        // Only the three heading bands are redrawn here; the totals band is not.
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 515, 820, 515, 820, 528, 20, 528, 0.5f);
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 450, 820, 450, 820, 463, 20, 463, 0.5f);
                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 320, 820, 320, 820, 345, 20, 345, 0.5f);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 820, 580);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 25, 820, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 820, 580, 820, 25);

                        // From here down to the table header, the first-page heading block is
                        // repeated unchanged, including the copy-colour branches. Any change to
                        // the first-page heading must also be copied here and into the block after
                        // the loop, or pages of one invoice will differ.
                        if (CopyName == "Original for Recipient")
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                            OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                            OblazoPdf.DrawText(cb, "bold", "", "255,0,0", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);


                            OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "255,0,0", 8, 2, CopyName, 810f, 518f, 0f);

                        }
                        else if (CopyName == "Duplicate for Transporter")
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,255", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,255", 8, 2, CopyName, 810f, 518f, 0f);

                        }
                        else if (CopyName == "Triplicate for Supplier")
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                            OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                            OblazoPdf.DrawText(cb, "bold", "", "255,255,0", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);

                            OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "255, 255, 0", 8, 2, CopyName, 810f, 518f, 0f);

                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);

                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, CopyName, 810f, 518f, 0f);

                        }

                        // Invoice details repeated at the same positions as on the first page.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charge", 23f, 506f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 105f, 506f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 23f, 493f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + voucher.FormatedNumber, 105f, 493f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date", 23f, 480f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105f, 480f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State", 23f, 467f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + model.voucher.FirstOrDefault().BranchState, 85f, 467f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State Code", 220f, 467f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + model.voucher.FirstOrDefault().BranchGSTCode, 280f, 467f, 0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Challan No.  :", 420f, 506f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other4 ?? "", 490f, 506f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "E-Way Bill No.  :", 810f, 506f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, voucher.EwayBill ?? "", 810f, 506f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Vehicle No.  :", 420f, 493f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.TransportVehicleNumber ?? "", 490f, 493f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "P.O. No.  :", 420f, 480f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other3 ?? "", 490f, 480f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Place of Supply  :", 420f, 467f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Narration ?? "", 500f, 467f, 0f);

                        // Address section headings and labels repeated for the continuation page.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Receiver | Billed to", 163f, 454f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 23f, 441f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address : ", 23f, 428f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 376f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 363f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 350f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Consignee | Shipped to", 625f, 454f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 420f, 441f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address: ", 420f, 428f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 420f, 376f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 420f, 363f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 420f, 350f, 0f);


                        // Billed-to values repeated from the first line row.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BillTo ?? "", 80f, 441f, 0f);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(model.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 80f, 415f, 304f, 441f, 10f, Element.ALIGN_TOP);


                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BAddress2 ?? "", 80f, 402f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BCity + " - " + model.voucher.FirstOrDefault().BPincode, 80f, 389f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BMobile ?? "", 80f, 376f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BGSTIN ?? "", 80f, 363f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (model.voucher.FirstOrDefault().BState ?? "") + " (" + model.voucher.FirstOrDefault().BGSTCode + ")", 80f, 350f, 0f);

                        // The same choice between cash-customer and consignee details as on the
                        // first page.
                        if (!string.IsNullOrEmpty(voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 475f, 441f, 0f);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 475f, 415f, 810f, 441f, 10f, Element.ALIGN_TOP);


                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 475f, 402f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().CashCity + " -  " + voucher.CashPincode, 475f, 389f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 475f, 376f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().CashCustGSTIN ?? "", 475f, 363f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashState ?? "", 475f, 350f, 0f);

                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().ShipTo ?? "", 475f, 441f, 0f);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(model.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 475f, 415f, 810f, 441f, 10f, Element.ALIGN_TOP);


                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SAddress2 ?? "", 475f, 402f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SCity + " - " + model.voucher.FirstOrDefault().SPincode, 475f, 389f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SMobile ?? "", 475f, 376f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SGSTIN ?? "", 475f, 363f, 0f);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SState + " (" + model.voucher.FirstOrDefault().SGSTCode + ")", 475f, 350f, 0f);

                        }

                        // The half divider and the tax-group rule, as on the first page.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 410, 515, 410, 345);


                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 332, 750, 332);


                        // The table header is repeated so that each continuation page starts with
                        // column headings.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "S.No.", 22f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Description", 60f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "HSN", 245f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Code ", 244f, 325f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "UOM", 280f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Qty", 335f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Rate", 382f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 433f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Disc.", 475f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%", 488f, 325f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Taxable", 517f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 517f, 325f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "CGST", 580f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 570f, 325f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "SGST", 640f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 635f, 325f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IGST", 710f, 335f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 700f, 325f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Total", 810f, 335f, 0f);


                    }
                }

                // After the last row, y < 160 means the rows have reached the totals band at
                // 155..170, so the totals cannot go on this page. With 16 items on one page, y
                // ends at 150 and this branch runs; with 15, y ends at 160 and the totals stay on
                // that page.
                if (y < 160)
                {
                    // Closes the current page's table with full-height rules, as the in-loop break
                    // does.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 42, 345, 42, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 218, 345, 218, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 268, 345, 268, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 290, 345, 290, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355, 345, 355, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 413, 345, 413, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 475, 345, 475, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 500, 345, 500, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 345, 560, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 332, 580, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 623, 345, 620, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 645, 332, 645, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 345, 685, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 710, 332, 710, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 750, 345, 750, 25);

                    // An extra page that carries only the heading block, an empty table and the
                    // totals section.
                    document.NewPage();

                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 515, 820, 515, 820, 528, 20, 528, 0.5f);
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 450, 820, 450, 820, 463, 20, 463, 0.5f);
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 320, 820, 320, 820, 345, 20, 345, 0.5f);
                    // Unlike the in-loop break, this branch draws the totals band, because the
                    // totals section follows on this page.
                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 20, 155, 820, 155, 820, 170, 20, 170, 0.5f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 820, 580);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 580, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 25, 820, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 820, 580, 820, 25);

                    // The third copy of the heading block; keep it in step with the first page and
                    // with the in-loop break.
                    if (CopyName == "Original for Recipient")
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "255,0,0", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "255,0,0", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);


                        OblazoPdf.DrawText(cb, "Bold", "", "255,0,0", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "255,0,0", 8, 2, CopyName, 810f, 518f, 0f);

                    }
                    else if (CopyName == "Duplicate for Transporter")
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,255", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,255", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,255", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,255", 8, 2, CopyName, 810f, 518f, 0f);

                    }
                    else if (CopyName == "Triplicate for Supplier")
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "255,255,0", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "255,255,0", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,0", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "255, 255, 0", 8, 2, CopyName, 810f, 518f, 0f);

                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Mobile No : " + model.voucher.FirstOrDefault().BranchNum, 810f, 561f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Phone : " + model.voucher.FirstOrDefault().BranchOther1, 810f, 548f, 0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Email : " + model.voucher.FirstOrDefault().BranchEmail, 810f, 535f, 0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 1, model.voucher.FirstOrDefault().BusinessName ?? "", 420f, 564f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, model.voucher.FirstOrDefault().BranchAdd1 ?? "", 420f, 555f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, model.voucher.FirstOrDefault().BranchCity, 420f, 542f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, "GSTIN : ", 380f, 530f, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 3, model.voucher.FirstOrDefault().BranchGSTIN ?? "", 380f, 530f, 0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, model.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 420f, 518f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, CopyName, 810f, 518f, 0f);

                    }

                    // Invoice details repeated for the totals page.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charge", 23f, 506f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 105f, 506f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 23f, 493f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + voucher.FormatedNumber, 105f, 493f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date", 23f, 480f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105f, 480f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State", 23f, 467f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + model.voucher.FirstOrDefault().BranchState, 85f, 467f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State Code", 220f, 467f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + model.voucher.FirstOrDefault().BranchGSTCode, 280f, 467f, 0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Challan No.  :", 420f, 506f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other4 ?? "", 490f, 506f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "E-Way Bill No.  :", 810f, 506f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, voucher.EwayBill ?? "", 810f, 506f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Vehicle No.  :", 420f, 493f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.TransportVehicleNumber ?? "", 490f, 493f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "P.O. No.  :", 420f, 480f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Other3 ?? "", 490f, 480f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Place of Supply  :", 420f, 467f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, voucher.Narration ?? "", 500f, 467f, 0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Receiver | Billed to", 163f, 454f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 23f, 441f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address : ", 23f, 428f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 376f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 363f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 350f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Details of Consignee | Shipped to", 625f, 454f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Name : ", 420f, 441f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Address: ", 420f, 428f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 420f, 376f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 420f, 363f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 420f, 350f, 0f);


                    // Billed-to and shipped-to values repeated from the same sources as on the
                    // first page.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BillTo ?? "", 80f, 441f, 0f);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(model.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 80f, 415f, 304f, 441f, 10f, Element.ALIGN_TOP);


                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BAddress2 ?? "", 80f, 402f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BCity + " - " + model.voucher.FirstOrDefault().BPincode, 80f, 389f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BMobile ?? "", 80f, 376f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().BGSTIN ?? "", 80f, 363f, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (model.voucher.FirstOrDefault().BState ?? "") + " (" + model.voucher.FirstOrDefault().BGSTCode + ")", 80f, 350f, 0f);

                    if (!string.IsNullOrEmpty(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashCustomerName ?? "", 475f, 441f, 0f);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 475f, 415f, 810f, 441f, 10f, Element.ALIGN_TOP);


                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashAddress2 ?? "", 475f, 402f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().CashCity + " -  " + voucher.CashPincode, 475f, 389f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile ?? "", 475f, 376f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().CashCustGSTIN ?? "", 475f, 363f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashState ?? "", 475f, 350f, 0f);

                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().ShipTo ?? "", 475f, 441f, 0f);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(model.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 475f, 415f, 810f, 441f, 10f, Element.ALIGN_TOP);


                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SAddress2 ?? "", 475f, 402f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SCity + " - " + model.voucher.FirstOrDefault().SPincode, 475f, 389f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SMobile ?? "", 475f, 376f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SGSTIN ?? "", 475f, 363f, 0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, model.voucher.FirstOrDefault().SState + " (" + model.voucher.FirstOrDefault().SGSTCode + ")", 475f, 350f, 0f);

                    }

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 410, 515, 410, 345);


                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 332, 750, 332);


                    // Column headings repeated above the empty table.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "S.No.", 22f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Description", 60f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "HSN", 245f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Code ", 244f, 325f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "UOM", 280f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Qty", 335f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "Rate", 382f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 433f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Disc.", 475f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%", 488f, 325f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Taxable", 517f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Amount", 517f, 325f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "CGST", 580f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 570f, 325f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "SGST", 640f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%       Amt", 635f, 325f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "IGST", 710f, 335f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "%      Amt", 700f, 325f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Total", 810f, 335f, 0f);
                }

                // On the page that carries the totals, the column rules stop at 155, the bottom of
                // the totals band. This leaves the space below for the summary and footer.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 42, 345, 42, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 218, 345, 218, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 268, 345, 268, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 290, 345, 290, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355, 345, 355, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 413, 345, 413, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 475, 345, 475, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 500, 345, 500, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 560, 345, 560, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 580, 332, 580, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 623, 345, 623, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 645, 332, 645, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 685, 345, 685, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 710, 332, 710, 155);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 750, 345, 750, 155);


                // The totals row at 158 sits inside the band, with one figure under each summed
                // column: quantity, amount, taxable amount and the three tax amounts. The sums
                // cover all line rows, including those printed on earlier pages. Rate, Disc. % and
                // the tax percentages are not totalled.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (model.voucher.Sum(o => o.Quantity)).Round(2).IndianCurrency(), 353f, 158f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (model.voucher.Sum(o => o.Amount)).Round(2).IndianCurrency(), 473f, 158f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (model.voucher.Sum(o => o.TaxableAmount)).Round(2).IndianCurrency(), 557f, 158f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (model.voucher.Sum(o => o.CAmt)).Round(2).IndianCurrency(), 620f, 158f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (model.voucher.Sum(o => o.SAmt)).Round(2).IndianCurrency(), 682f, 158f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (model.voucher.Sum(o => o.IAmt)).Round(2).IndianCurrency(), 748f, 158f, 0f);
                // The grand total of the per-row totals, computed the same way as the row Total
                // column.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (model.voucher.Sum(o => o.TaxableAmount + o.CAmt + o.SAmt + o.IAmt)).IndianCurrency(), 810f, 158f, 0f);


                // Summary block on the right, with labels at 605 and values anchored at 815, one
                // row every 10 points from 140 down to 100.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amt.", 605f, 140f, 0f);
                // Math.Round with AwayFromZero rounds a midpoint away from zero, so 1234.565
                // becomes 1234.57. N2 then adds the current culture's group separators and two
                // decimals.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(((model.voucher.Sum(o => o.TaxableAmount))), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815f, 140f, 0f);

                // Total is used only for the round-off line; the printed Total Amount comes from
                // the header row.
                decimal Total = 0;

                // The buyer and branch GST codes decide the tax layout. Different codes show one
                // IGST line, and equal codes show separate CGST and SGST lines. A null buyer code
                // compared with a non-null branch code counts as different.
                if (model.voucher.FirstOrDefault().BGSTCode != model.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // Inter-state total: both rebate amounts, IGST, TAmt and the taxable amount.
                    Total = (model.voucher.Sum(o => o.Rebate2Amount) + model.voucher.Sum(o => o.Rebate1Amount) + model.voucher.Sum(o => o.IAmt) + model.voucher.Sum(o => o.TAmt) + model.voucher.Sum(o => o.TaxableAmount));
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 605f, 130f, 0f);
                    // The IGST value is the sum of per-row IGST amounts, rounded half away from
                    // zero to two places.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(((model.voucher.Sum(o => o.IAmt))), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815f, 130f, 0f);
                }

                else
                {
                    // The same total with CGST and SGST in place of IGST; the other four terms are
                    // identical.
                    Total = (model.voucher.Sum(o => o.Rebate2Amount) + model.voucher.Sum(o => o.SAmt) + model.voucher.Sum(o => o.CAmt) + model.voucher.Sum(o => o.TAmt) + model.voucher.Sum(o => o.TaxableAmount) + model.voucher.Sum(o => o.Rebate1Amount));
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 605f, 130f, 0f);
                    // CGST and SGST take rows 130 and 120. Round off at 110 and Total Amount at
                    // 100 are fixed in both branches, so the IGST layout leaves row 120 empty.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(((model.voucher.Sum(o => o.CAmt))), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815f, 130f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 605f, 120f, 0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(((model.voucher.Sum(o => o.SAmt))), 2, MidpointRounding.AwayFromZero).ToString("N2"), 815f, 120f, 0f);
                }

                // Round off is the total rounded to the whole rupee minus the total at two
                // decimals. For example, a total of 1180.40 gives 1180 minus 1180.40, printed as
                // -0.40, and 1180.50 gives 1181 minus 1180.50, printed as 0.50.
                decimal RoundOff = Math.Round(Total, MidpointRounding.AwayFromZero) - Math.Round(Total, 2, MidpointRounding.AwayFromZero);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 605f, 110f, 0f);
                // Round off is rounded again to two places before N2 formatting. As a difference
                // of two values that each have at most two decimals, it is unchanged by that step.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, (Math.Round(((RoundOff)), 2, MidpointRounding.AwayFromZero)).ToString("N2"), 815f, 110f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 605f, 100f, 0f);
                // Total Amount is the header row's Amount rounded to two places. It is not derived
                // from the line sums or from Total above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, (Math.Round(((voucher.Amount)), 2, MidpointRounding.AwayFromZero)).ToString("N2"), 815f, 100f, 0f);

                // The amount in words is built by ConvertAmount from the same header Amount as the
                // printed figure.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Total Invoice Amount :  In Words : Rs. " + ConvertAmount(voucher.Amount), 28f, 128f, 0f);

                // Footer grid: a rule at 125 under the words line, a vertical at 595 closing off
                // the summary column from 155 down, and a vertical at 470 from 125 down that
                // separates bank details and terms from the customer signature cell.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 125, 595, 125);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 595, 155, 595, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 470, 125, 470, 25);

                // Bank details come from the first line row's Bank1 fields.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details", 28f, 115f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Bank Name :", 28f, 105f, 0f);
                // Bank name and branch are joined with a space; a null part prints as empty text.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, model.voucher.FirstOrDefault().Bank1Name + " " + model.voucher.FirstOrDefault().Bank1Branch, 90f, 105f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Account No. :", 28f, 95f, 0f);
                // Account number and IFSC fall back to empty text when null.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, (model.voucher.FirstOrDefault().Bank1AccountNumber ?? ""), 90f, 95f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "IFSC :", 28f, 85f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, (model.voucher.FirstOrDefault().Bank1IFSC ?? ""), 90f, 85f, 0f);

                // Rule at 80, between bank details and terms, across the left part up to 470.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 80, 470, 80);

                // The customer signature label is anchored at 530, between the verticals at 470
                // and 595.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Customer Signature", 530f, 30f, 0f);

                // Matching rule at 80 in the right column, above the certification text.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 595, 80, 820, 80);

                // The certification and signatory lines are anchored at 815, inside the right
                // column.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 815f, 70f, 0f);
                // The signing business name comes from the first line row; a null name leaves just
                // "For ".
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + model.voucher.FirstOrDefault().BusinessName, 815f, 60f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Authorised Signatory", 815f, 30f, 0f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35f, 70f, 0f);

                // The terms are fixed text, except for the jurisdiction city in term 3, which is
                // the seller branch city.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ("1. Goods once sold can not be taken back or exchange."), 28f, 60f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ("2. No Guarantee No Claim."), 28f, 50f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ("3. All disputes subject to " + model.voucher.FirstOrDefault().BranchCity + " Jurisdiction only."), 28f, 40f, 0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ("4. Interest will be charged @ 18% per annum if payment is not made at the time of Due Date."), 28f, 30f, 0f);

                // The footer line sits at 15, below the frame bottom at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Oblazo Software", 25f, 15f, 0f);
                // Print date and time use DateTime.Now, the local clock when the PDF is built, not
                // the voucher date. HH gives a 24-hour hour, and tt adds the culture's AM/PM
                // designator.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Date : " + DateTime.Now.ToString("dd-MMM-yyyy"), 200f, 15f, 0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Time : " + DateTime.Now.ToString("HH:mm tt"), 500f, 15f, 0f);
                // CloseStream set to false keeps memoryStream open when document.Close flushes the
                // finished PDF. Close must run before ToArray so that the file is complete.
                writer.CloseStream = false;
                document.Close();

                // ToArray copies the whole stream buffer into the returned array.
                return memoryStream.ToArray();
            }


        }

    }
}
