/*
 * Builds a GST tax invoice for one voucher as an A4 PDF and returns it as a byte array. Every
 * line, box and string is placed at fixed coordinates on iTextSharp's direct content, not through
 * document flow. Data comes from two reads on one connection: the Vouchers row, and the detail
 * object from GetVoucher. The detail object's line list supplies the item rows and, through its
 * first element, all branch, party, dispatch and bank fields; its HSN list feeds the tax summary.
 * Item rows run top-down and force a new page when they run low, and the header, party blocks and
 * empty item grid are redrawn by copied code each time. Totals, the GST split, round-off, HSN
 * summary, bank, transport and terms are drawn once, on whichever page is current after the item
 * loop.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Net.Http;
using Dapper;
using BusinessLogic.Models;
using iTextSharp.text.pdf;
using iTextSharp.text;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Looks up voucher id and returns the complete PDF. Request is used only to choose the
        /// connection string through Utility.GetDbConnectionString. CopyName is printed verbatim at
        /// the top right, at y 820, on each page whose header gets drawn. The header block exists
        /// in three copies: first page, page breaks inside the loop, and the page opened for the
        /// totals. A layout change to the header or party area has to be made in all three to keep
        /// pages consistent.
        /// </summary>
        public static byte[] VallaraPaintsA4Test(string id, HttpRequestMessage Request, string CopyName)
        {
            
            using IDbConnection _db2 = new SqlConnection(Utility.GetDbConnectionString(Request));
            // Dapper binds @Id from the anonymous object and maps the row onto Voucher.
            // FirstOrDefault gives null when nothing matches, and later lines read voucher
            // (number, date, cash customer, amount, transport) with no check, so id must name an
            // existing row. The connection opened by the using declaration above is disposed when
            // the method returns.
            var voucher = _db2.Query<Voucher>("Select * From Vouchers Where Id = @Id", new { Id = id }).FirstOrDefault();
            // GetVoucher, from the same partial class, returns an object with a voucher line list
            // and an hsnSummary list. All header, party, dispatch and bank values below are read
            // from voucher.FirstOrDefault(), so the list must not be empty. Only the first line's
            // copy of those fields is printed.
            var VoucherDetails = GetVoucher(id, _db2);
            // This Indian culture is used only by the {0:C} formats in the HSN summary. Item
            // amounts go through the IndianCurrency extension. The summary figures on the right
            // use ToString("N2"), which follows the thread's current culture.
            CultureInfo INRupee = new CultureInfo("hi-IN");
            // A4 is 595 by 842 points with the origin at the bottom-left, so a larger y is higher
            // on the page. The 15-point margins do not affect anything below, because all drawing
            // uses absolute positions on the direct content.
            iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 15f, 15f, 15f, 15f);
            MemoryStream memoryStream = new MemoryStream();
            // The writer is bound to memoryStream before the document is opened, so every page,
            // including the first, is written into that stream.
            PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
            document.Open();
            // The same content object is used throughout. After each document.NewPage call it
            // draws on the new page, which is how the repeated blocks further down land on later
            // pages.
            PdfContentByte pdfContentByte = writer.DirectContent;

            // The relative path is resolved against the process's current working directory. The
            // flag is computed once and checked again before the totals page. Pages opened inside
            // the item loop do not draw the logo.
            var logoExists = File.Exists("Icons\\logoZALVORA.png") ? 1 : 0;

            if(logoExists == 1)
            {
                // The image goes into the top-left header cell, which the vertical line at x 158
                // and the horizontal line at y 740 close off.
                OblazoPdf.DrawImage(writer, "Icons\\logoZALVORA.png", 40f, 740f, 100f, 70f);
            }
            // Colour strings are "R,G,B": 211,211,211 is light grey and 255,255,255 is white; the
            // eight numbers are the four corners in order. This band, from y 671 to 684, sits
            // behind the two party headings at y 674. The next band, from 567 to 580, sits behind
            // the item column headings at y 570.
            OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 671f, 585f, 671f, 585f, 684f, 20f, 684f, 0.5f);
            OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 567f, 585f, 567f, 585f, 580f, 20f, 580f, 0.5f);
            // These four lines are the page border: top at 815, bottom at 25, left at 20 and right
            // at 585. A4 is 595 wide, so this leaves 10 points on the right.
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 815f, 585f, 815f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 815f, 20f, 25f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 25f, 585f, 25f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 585f, 815f, 585f, 25f);
            // The grey strip from x 305 to 585 and y 747 to 760 holds the "Dispatch From" heading
            // at y 750. The white box from x 158 to 305 holds the voucher series drawn at y 747.
            OblazoPdf.DrawRectangle(pdfContentByte,"211,211,211", "0,0,0", 305f, 760f, 585f, 760f, 585f, 747f, 305f, 747f, 0.5f);
            OblazoPdf.DrawRectangle(pdfContentByte,"255,255,255", "0,0,0", 158f, 760f, 305f, 760f, 305f, 740f, 158f, 740f, 0.5f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 158f, 760f, 305f, 760f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 740f, 305f, 740f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 158f, 815f, 158f, 740f);
            // This vertical line at x 305 runs from 760 down to 580 and splits the upper area into
            // two halves. The left half holds invoice facts and the billed-to party; the right
            // half holds the dispatch address and the shipped-to party.
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 305f, 760f, 305f, 580f);
            // Branch contact lines use alignment 2 anchored at x 584, just inside the right
            // border, stacked at y 800 (GSTIN), 788 (mobile) and 776 (email). The business name
            // and address use alignment 1 at x 305, at y 795, 780 and 768.
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, "Mobile No : " + VoucherDetails.voucher.FirstOrDefault().BranchNum, 584f, 788f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, "Email : " + VoucherDetails.voucher.FirstOrDefault().BranchEmail, 584f, 776f, 0f);
                // BusinessName and BranchAdd1 fall back to an empty string when null. BranchCity
                // below is passed as it stands.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 18f, 1, VoucherDetails.voucher.FirstOrDefault().BusinessName ?? "", 305f, 795f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, VoucherDetails.voucher.FirstOrDefault().BranchAdd1 ?? "", 305f, 780f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, VoucherDetails.voucher.FirstOrDefault().BranchCity, 305f, 768f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, "GSTIN : "+ VoucherDetails.voucher.FirstOrDefault().BranchGSTIN, 584f, 800f, 0f);
                // A null VoucherSeries prints as empty text; any other value is upper-cased before
                // drawing in the white box.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, VoucherDetails.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 235f, 747f, 0f);
            // CopyName sits at y 820, above the top border line at 815, so it prints outside the
            // framed area.
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, CopyName, 584f, 820f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Dispatch From", 442f, 750f, 0f);
            // Labels on the left use x 23 and their values use x 105, each value prefixed with ":
            // ". "Reverse Charge" always prints the fixed text ": No".
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "Reverse Charge", 23f, 723f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": No", 105f, 723f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "Invoice No.", 23f, 711f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": "+voucher.FormatedNumber, 105f, 711f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "Invoice Date", 23f, 699f, 0f);
            // Utility.ToDate converts VoucherDate. The "dd-MMM-yyyy" pattern has no culture
            // argument, so the abbreviated month name comes from the current culture.
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105f, 699f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "State", 23f, 687f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": " + VoucherDetails.voucher.FirstOrDefault().BranchState, 105f, 687f, 0f);
                // The branch state code shares the y 687 row with the state name, with its label
                // at x 220 and its value at x 280.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "State Code", 220f, 687f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": " + VoucherDetails.voucher.FirstOrDefault().BranchGSTCode, 280f, 687f, 0f);

     


            // The test is IsNullOrEmpty, so a DispatchFrom made only of spaces still counts as
            // present and selects the address branch. The cash-customer test further down uses
            // IsNullOrWhiteSpace instead.
            if (!String.IsNullOrEmpty(VoucherDetails.voucher.FirstOrDefault().DispatchFrom))
            {
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().DispatchFrom ?? "", 308f, 735f, 0f);
                // The two address lines are joined with no separator. Null parts add nothing to
                // the string.
                string add = VoucherDetails.voucher.FirstOrDefault().DispatchFromAddress1 + VoucherDetails.voucher.FirstOrDefault().DispatchFromAddress2;
                // The combined address, with ", " appended, is wrapped by the column-text helper
                // inside the box from x 308 to 575 and y 700 to 735, with 10-point leading. The
                // city and pincode line is drawn at y 700 and the GSTIN at 687.
                OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(add + ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 308f, 735f, 575f, 700f, 10f, 4);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().DispatchFromCity +" "+ VoucherDetails.voucher.FirstOrDefault().DispatchFromPincode, 308f, 700f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "GSTIN : " + VoucherDetails.voucher.FirstOrDefault().DispatchFromGSTIN, 308f, 687f, 0f);
            }
            else
            {
                // With no dispatch name, this single centred note fills the right half in place of
                // the dispatch address.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 11f, 1, "Same as Above Address", 442f, 715f, 0f);
            }

                // The two party headings are centred at x 163 and 445 inside the grey band from
                // 671 to 684. The bold labels at y 605, 595 and 585 are repeated for both halves.
                // Their values are drawn at x 80 on the left and x 365 on the right.
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Details of Receiver | Billed to", 163f, 674f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23f, 605f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23f, 595f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 23f, 585f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Details of Consignee | Shipped to", 445f, 674f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308f, 605f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308f, 595f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 308f, 585f, 0f);

                // The billed-to block stacks name at 655, a wrapped first address line in the box
                // from x 23 to 304 and y 635 to 655, the second address line at 625, and city and
                // pincode at 615.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BillTo ?? "", 23f, 655f, 0f);
            // When BAddress1 is null the chunk text becomes ", ", so a lone comma appears instead
            // of an empty box.
            OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(VoucherDetails.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 23f, 635f, 304f, 655f, 10f, 4);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 625f, 0f);
                // City and pincode are joined by " - ". If both are null, only " - " is printed.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BCity + " - " +VoucherDetails.voucher.FirstOrDefault().BPincode, 23f, 615f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BMobile ?? "", 80f, 605f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BGSTIN ?? "", 80f, 595f, 0f);
                // The state is printed with its GST code in parentheses, for example "StateName
                // (07)" when BState is StateName and BGSTCode is 07.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BState +" ("+ VoucherDetails.voucher.FirstOrDefault().BGSTCode+")", 80f, 585f, 0f);
            // A cash customer name with any non-whitespace character replaces the ship-to block.
            // In that case the name, address lines and mobile come from the Vouchers row. City,
            // pincode, GSTIN and state still come from the first detail line.
            if (!String.IsNullOrWhiteSpace(voucher.CashCustomerName))
            {
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, voucher.CashCustomerName ?? "", 308f, 655f, 0f);
                    // CashAddress1 is concatenated with ", ", so a null first line again prints
                    // just the comma.
                    OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(voucher.CashAddress1 + ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 308f, 635f, 575f, 655f, 10f, 4);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, voucher.CashAddress2 ?? "", 308f, 625f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().CashCity + " - " + VoucherDetails.voucher.FirstOrDefault().CashPincode, 308f, 615f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, voucher.CashMobile ?? "", 365f, 605f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().CashCustGSTIN ?? "", 365f, 595f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().CashPartyState + " (" + VoucherDetails.voucher.FirstOrDefault().CashPartyStateGSTCode+")", 365f, 585f, 0f);
            }
            else
            {
                    // The ship-to block mirrors the billed-to layout at x 308 and 365. It draws
                    // the S-prefixed fields of the first detail line.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().ShipTo ?? "", 308f, 655f, 0f);
                    OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(VoucherDetails.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 308f, 635f, 575f, 655f, 10f, 4);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 625f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SCity + " - " + VoucherDetails.voucher.FirstOrDefault().SPincode, 308f, 615f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SMobile ?? "", 365f, 605f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SGSTIN ?? "", 365f, 595f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SState + " (" + VoucherDetails.voucher.FirstOrDefault().SGSTCode + ")", 365f, 585f, 0f);
            }
            // These nine vertical dividers run from y 580, the top of the header band, to 244, the
            // top of the totals band. They split the table into ten columns: S.N., Description,
            // HSN, UOM, Qty, Rate, Q.D., C.D., Flat and Amount.
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 42f, 580f, 42f, 244f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 240f, 580f, 240f, 244f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 285f, 580f, 285f, 244f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 330f, 580f, 330f, 244f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 370f, 580f, 370f, 244f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 420f, 580f, 420f, 244f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 455f, 580f, 455f, 244f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 490f, 580f, 490f, 244f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 525f, 580f, 525f, 244f);
            // Centred headings sit at column midpoints. HSN at 263 is about halfway between the
            // dividers at 240 and 285, and Qty at 350 is halfway between 330 and 370. Amount uses
            // alignment 2 at x 580.
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "S.N.", 22f, 570f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Description", 45f, 570f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "HSN ", 263f, 570f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "UOM", 307f, 570f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Qty", 350f, 570f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Rate", 395f, 570f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Q.D.", 436f, 570f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "C.D.", 471f, 570f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Flat", 508f, 570f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, "Amount", 580f, 570f, 0f);
            // rowY is the baseline of the next item row. It starts at 555, just below the header
            // band's lower edge at 567, and moves down 10 points per row, so row k on a page sits
            // at 555 - 10(k-1).
            int rowY = 555;
            // serialNo is a separate counter, so printed numbers run 1, 2, 3 and so on even when
            // Serial values have gaps.
            int serialNo = 1;
            // Rows are drawn in ascending Serial order. The totals further down sum the list
            // without regard to this order.
            foreach (VoucherPrint item in VoucherDetails.voucher.OrderBy((VoucherPrint o) => o.Serial))
            {
                // The serial number uses alignment 2 at x 40, just left of the divider at 42.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, serialNo.ToString(), 40f, (float)rowY, 0f);

                // A non-null Remark2 replaces the item name, even when it is empty. ItemName is
                // shown only when Remark2 is null.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, item.Remark2 ?? item.ItemName, 45f, (float)rowY, 0f);

                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, item.HSNCode ?? "", 263f, (float)rowY, 0f);
                    // The UOM column shows item.Variant, drawn with alignment 2 at x 328 against
                    // the divider at 330.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, item.Variant ?? "", 328f, (float)rowY, 0f);
                    // Each numeric cell is rounded to two places by the Round extension and
                    // formatted by IndianCurrency. The anchors sit 2 to 3 points left of the next
                    // divider: 367, 417, 453, 488, 523 and 580. Q.D., C.D. and Flat show
                    // Rebate1Amount, Rebate2Amount and Rebate3Amount.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(item.Quantity.Round(2)), 367f, (float)rowY, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(item.Rate.Round(2)), 417f, (float)rowY, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(item.Rebate1Amount.Round(2)), 453f, (float)rowY, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(item.Rebate2Amount.Round(2)), 488f, (float)rowY, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(item.Rebate3Amount.Round(2)), 523f, (float)rowY, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(item.TaxableAmount.Round(2)), 580f, (float)rowY, 0f);
                    // The step comes before the overflow test, so the test sees the position the
                    // next row would use.
                    rowY -= 10;
                // The 53rd row on a page is drawn at y 35. The step then takes rowY to 25, which
                // is below 30, so a page break happens before the 54th row. If that row was the
                // last item, rowY is 555 after the break and the totals check below keeps the new
                // page.
                if (rowY < 30)
                {
                    // The dividers are drawn again from 580 to 244 on the page being left, just
                    // before it is closed.
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 42f, 580f, 42f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 240f, 580f, 240f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 285f, 580f, 285f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 330f, 580f, 330f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 370f, 580f, 370f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 420f, 580f, 420f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 455f, 580f, 455f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 490f, 580f, 490f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 525f, 580f, 525f, 244f);
                    // After NewPage the content object targets the fresh page. rowY goes back to
                    // 555 so the next item lands under the new column headings.
                    document.NewPage();
                    rowY = 555;
                    // Unlike the first page at this stage, the continuation page also gets the
                    // grey totals band from 244 to 258. It gets no logo.
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 671f, 585f, 671f, 585f, 684f, 20f, 684f, 0.5f);
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 567f, 585f, 567f, 585f, 580f, 20f, 580f, 0.5f);
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 244f, 585f, 244f, 585f, 258f, 20f, 258f, 0.5f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 815f, 585f, 815f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 815f, 20f, 25f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 25f, 585f, 25f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 585f, 815f, 585f, 25f);
                    OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 305f, 760f, 585f, 760f, 585f, 747f, 305f, 747f, 0.5f);
                    OblazoPdf.DrawRectangle(pdfContentByte, "255,255,255", "0,0,0", 158f, 760f, 305f, 760f, 305f, 740f, 158f, 740f, 0.5f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 158f, 760f, 305f, 760f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 740f, 305f, 740f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 158f, 815f, 158f, 740f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 305f, 760f, 305f, 580f);
                    // This header text repeats the first-page header exactly, including the copy
                    // label and the invoice number and date, so each continuation page identifies
                    // the same invoice.
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, "Mobile No : " + VoucherDetails.voucher.FirstOrDefault().BranchNum, 584f, 788f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, "Email : " + VoucherDetails.voucher.FirstOrDefault().BranchEmail, 584f, 776f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 18f, 1, VoucherDetails.voucher.FirstOrDefault().BusinessName ?? "", 305f, 795f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, VoucherDetails.voucher.FirstOrDefault().BranchAdd1 ?? "", 305f, 780f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, VoucherDetails.voucher.FirstOrDefault().BranchCity, 305f, 768f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, "GSTIN : " + VoucherDetails.voucher.FirstOrDefault().BranchGSTIN, 584f, 800f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, VoucherDetails.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 235f, 747f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, CopyName, 584f, 820f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Dispatch From", 442f, 750f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "Reverse Charge", 23f, 723f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": No", 105f, 723f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "Invoice No.", 23f, 711f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": " + voucher.FormatedNumber, 105f, 711f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "Invoice Date", 23f, 699f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105f, 699f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "State", 23f, 687f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": " + VoucherDetails.voucher.FirstOrDefault().BranchState, 105f, 687f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "State Code", 220f, 687f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": " + VoucherDetails.voucher.FirstOrDefault().BranchGSTCode, 280f, 687f, 0f);
                    // This repeats the dispatch choice from the first page, with the same
                    // IsNullOrEmpty test and layout.
                    if (!String.IsNullOrEmpty(VoucherDetails.voucher.FirstOrDefault().DispatchFrom))
                    {
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().DispatchFrom ?? "", 308f, 735f, 0f);
                        string add1 = VoucherDetails.voucher.FirstOrDefault().DispatchFromAddress1 + VoucherDetails.voucher.FirstOrDefault().DispatchFromAddress2;
                        OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(add1 + ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 308f, 735f, 575f, 700f, 10f, 4);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().DispatchFromCity + " " + VoucherDetails.voucher.FirstOrDefault().DispatchFromPincode, 308f, 700f, 0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "GSTIN : " + VoucherDetails.voucher.FirstOrDefault().DispatchFromGSTIN, 308f, 687f, 0f);
                    }
                    else
                    {
                        OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 11f, 1, "Same as Above Address", 442f, 715f, 0f);
                    }
                    // This repeats the party headings, labels and billed-to values from the first
                    // page.
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Details of Receiver | Billed to", 163f, 674f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23f, 605f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23f, 595f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 23f, 585f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Details of Consignee | Shipped to", 445f, 674f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308f, 605f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308f, 595f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 308f, 585f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BillTo ?? "", 23f, 655f, 0f);
                    OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(VoucherDetails.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 23f, 635f, 304f, 655f, 10f, 4);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 625f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BCity + " - " + VoucherDetails.voucher.FirstOrDefault().BPincode, 23f, 615f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BMobile ?? "", 80f, 605f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BGSTIN ?? "", 80f, 595f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BState + " (" + VoucherDetails.voucher.FirstOrDefault().BGSTCode + ")", 80f, 585f, 0f);
                    // This repeats the cash-customer versus ship-to choice from the first page.
                    if (!String.IsNullOrWhiteSpace(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, voucher.CashCustomerName ?? "", 308f, 655f, 0f);
                        OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(voucher.CashAddress1 + ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 308f, 635f, 575f, 655f, 10f, 4);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, voucher.CashAddress2 ?? "", 308f, 625f, 0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().CashCity + " - " + VoucherDetails.voucher.FirstOrDefault().CashPincode, 308f, 615f, 0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, voucher.CashMobile ?? "", 365f, 605f, 0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().CashCustGSTIN ?? "", 365f, 595f, 0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().CashPartyState + " (" + VoucherDetails.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 365f, 585f, 0f);
                    }
                    else
                    {
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().ShipTo ?? "", 308f, 655f, 0f);
                        OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(VoucherDetails.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 308f, 635f, 575f, 655f, 10f, 4);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 625f, 0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SCity + " - " + VoucherDetails.voucher.FirstOrDefault().SPincode, 308f, 615f, 0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SMobile ?? "", 365f, 605f, 0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SGSTIN ?? "", 365f, 595f, 0f);
                        OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SState + " (" + VoucherDetails.voucher.FirstOrDefault().SGSTCode + ")", 365f, 585f, 0f);
                    }
                    // These dividers from 580 to 244 form the empty grid on the new page that the
                    // following item rows fill.
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 42f, 580f, 42f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 240f, 580f, 240f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 285f, 580f, 285f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 330f, 580f, 330f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 370f, 580f, 370f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 420f, 580f, 420f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 455f, 580f, 455f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 490f, 580f, 490f, 244f);
                    OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 525f, 580f, 525f, 244f);
                    // The column headings are redrawn at y 570 so every page of items carries its
                    // own header row.
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "S.N.", 22f, 570f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Description", 45f, 570f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "HSN ", 263f, 570f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "UOM", 307f, 570f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Qty", 350f, 570f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Rate", 395f, 570f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Q.D.", 436f, 570f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "C.D.", 471f, 570f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Flat", 508f, 570f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, "Amount", 580f, 570f, 0f);
                }
                // The counter advances after any page break, so numbering continues across pages
                // instead of restarting.
                serialNo++;
            }
            // The totals band starts at y 258. If the last row on the current page ended below
            // 250, the footer goes to a fresh page. With 30 rows on the page, rowY ends at 255 and
            // the footer stays. With 31 rows, rowY is 245 and a new page is opened.
            if (rowY < 250)
            {
                // This page will carry only item rows, so its dividers run all the way down to the
                // bottom border at 25 instead of stopping at 244.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 42f, 580f, 42f, 25f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 240f, 580f, 240f, 25f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 285f, 580f, 285f, 25f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 330f, 580f, 330f, 25f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 370f, 580f, 370f, 25f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 420f, 580f, 420f, 25f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 455f, 580f, 455f, 25f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 490f, 580f, 490f, 25f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 525f, 580f, 525f, 25f);
                // The new page holds the header, an empty item grid and, after this block, all
                // totals and the footer. The logo is drawn here as on the first page.
                document.NewPage();
                if(logoExists == 1)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\logoZALVORA.png", 40f, 740f, 100f, 70f);
                }
                // This copy draws the grey totals band at 244 to 258 together with the other frame
                // pieces. The band is drawn again unconditionally at the next step.
                OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 671f, 585f, 671f, 585f, 684f, 20f, 684f, 0.5f);
                OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 567f, 585f, 567f, 585f, 580f, 20f, 580f, 0.5f);
                OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 244f, 585f, 244f, 585f, 258f, 20f, 258f, 0.5f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 815f, 585f, 815f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 815f, 20f, 25f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 25f, 585f, 25f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 585f, 815f, 585f, 25f);
                OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 305f, 760f, 585f, 760f, 585f, 747f, 305f, 747f, 0.5f);
                OblazoPdf.DrawRectangle(pdfContentByte, "255,255,255", "0,0,0", 158f, 760f, 305f, 760f, 305f, 740f, 158f, 740f, 0.5f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 158f, 760f, 305f, 760f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 740f, 305f, 740f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 158f, 815f, 158f, 740f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 305f, 760f, 305f, 580f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, "Mobile No : " + VoucherDetails.voucher.FirstOrDefault().BranchNum, 584f, 788f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, "Email : " + VoucherDetails.voucher.FirstOrDefault().BranchEmail, 584f, 776f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 18f, 1, VoucherDetails.voucher.FirstOrDefault().BusinessName ?? "", 305f, 795f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, VoucherDetails.voucher.FirstOrDefault().BranchAdd1 ?? "", 305f, 780f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 1, VoucherDetails.voucher.FirstOrDefault().BranchCity, 305f, 768f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, "GSTIN : " + VoucherDetails.voucher.FirstOrDefault().BranchGSTIN, 584f, 800f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, VoucherDetails.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 235f, 747f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 2, CopyName, 584f, 820f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Dispatch From", 442f, 750f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "Reverse Charge", 23f, 723f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": No", 105f, 723f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "Invoice No.", 23f, 711f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": " + voucher.FormatedNumber, 105f, 711f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "Invoice Date", 23f, 699f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": " + Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 105f, 699f, 0f);

                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "State", 23f, 687f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": " + VoucherDetails.voucher.FirstOrDefault().BranchState, 105f, 687f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "State Code", 220f, 687f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, ": " + VoucherDetails.voucher.FirstOrDefault().BranchGSTCode, 280f, 687f, 0f);
                // This is the dispatch block from the first page, repeated for the totals page.
                if (!String.IsNullOrEmpty(VoucherDetails.voucher.FirstOrDefault().DispatchFrom))
                {
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().DispatchFrom ?? "", 308f, 735f, 0f);
                    string add = VoucherDetails.voucher.FirstOrDefault().DispatchFromAddress1 + VoucherDetails.voucher.FirstOrDefault().DispatchFromAddress2;
                    OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(add + ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 308f, 735f, 575f, 700f, 10f, 4);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().DispatchFromCity + " " + VoucherDetails.voucher.FirstOrDefault().DispatchFromPincode, 308f, 700f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, "GSTIN : " + VoucherDetails.voucher.FirstOrDefault().DispatchFromGSTIN, 308f, 687f, 0f);
                }
                else
                {
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 11f, 1, "Same as Above Address", 442f, 715f, 0f);
                }
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Details of Receiver | Billed to", 163f, 674f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23f, 605f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23f, 595f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 23f, 585f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Details of Consignee | Shipped to", 445f, 674f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308f, 605f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308f, 595f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "State : ", 308f, 585f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BillTo ?? "", 23f, 655f, 0f);
                OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(VoucherDetails.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 23f, 635f, 304f, 655f, 10f, 4);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 625f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BCity + " - " + VoucherDetails.voucher.FirstOrDefault().BPincode, 23f, 615f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BMobile ?? "", 80f, 605f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BGSTIN ?? "", 80f, 595f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().BState + " (" + VoucherDetails.voucher.FirstOrDefault().BGSTCode + ")", 80f, 585f, 0f);
                // This is the cash-customer versus ship-to choice, repeated for the totals page.
                if (!String.IsNullOrWhiteSpace(voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, voucher.CashCustomerName ?? "", 308f, 655f, 0f);
                    OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(voucher.CashAddress1 + ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 308f, 635f, 575f, 655f, 10f, 4);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, voucher.CashAddress2 ?? "", 308f, 625f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().CashCity + " - " + VoucherDetails.voucher.FirstOrDefault().CashPincode, 308f, 615f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, voucher.CashMobile ?? "", 365f, 605f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().CashCustGSTIN ?? "", 365f, 595f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().CashPartyState + " (" + VoucherDetails.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 365f, 585f, 0f);
                }
                else
                {
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().ShipTo ?? "", 308f, 655f, 0f);
                    OblazoPdf.DrawColumnText(pdfContentByte, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(VoucherDetails.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10f, 0))), 308f, 635f, 575f, 655f, 10f, 4);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 625f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SCity + " - " + VoucherDetails.voucher.FirstOrDefault().SPincode, 308f, 615f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SMobile ?? "", 365f, 605f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SGSTIN ?? "", 365f, 595f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, VoucherDetails.voucher.FirstOrDefault().SState + " (" + VoucherDetails.voucher.FirstOrDefault().SGSTCode + ")", 365f, 585f, 0f);
                }
                // These dividers stop at 244 so the totals band and summary below stay clear of
                // the item grid.
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 42f, 580f, 42f, 244f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 240f, 580f, 240f, 244f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 285f, 580f, 285f, 244f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 330f, 580f, 330f, 244f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 370f, 580f, 370f, 244f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 420f, 580f, 420f, 244f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 455f, 580f, 455f, 244f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 490f, 580f, 490f, 244f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 525f, 580f, 525f, 244f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "S.N.", 22f, 570f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Description", 45f, 570f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "HSN ", 263f, 570f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "UOM", 307f, 570f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Qty", 350f, 570f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Rate", 395f, 570f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Q.D.", 436f, 570f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "C.D.", 471f, 570f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 1, "Flat", 508f, 570f, 0f);
                OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, "Amount", 580f, 570f, 0f);
            }
            // The totals band is drawn on whichever page is current. At y 247 it shows total
            // quantity under Qty at x 367 and total taxable amount under Amount at x 580. Both are
            // summed over every item line, not per page.
            OblazoPdf.DrawRectangle(pdfContentByte, "211,211,211", "0,0,0", 20f, 244f, 585f, 244f, 585f, 258f, 20f, 258f, 0.5f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, VoucherDetails.voucher.Sum((VoucherPrint o) => o.Quantity).Round(2).IndianCurrency(), 367f, 247f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, VoucherDetails.voucher.Sum((VoucherPrint o) => o.TaxableAmount).Round(2).IndianCurrency(), 580f, 247f, 0f);
            // The summary column puts labels at x 385 and right-aligned values at x 580, 15 points
            // apart: 205, 190, 175, 160 and 145. AwayFromZero rounds a decimal midpoint upward in
            // magnitude, so 2.345 becomes 2.35.
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Taxable Amt.", 385f, 205f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, Math.Round(VoucherDetails.voucher.Sum((VoucherPrint o) => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 205f, 0f);
                // grandTotal is used only to derive the round-off figure below.
                decimal grandTotal = 0m;
                // The billed-to GST code is compared with the branch GST code. If they differ,
                // IGST is shown; if they match, CGST and SGST are shown. The billed-to code
                // decides this even when a cash customer fills the shipped-to block.
                if (VoucherDetails.voucher.FirstOrDefault().BGSTCode != VoucherDetails.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // Sums Rebate2Amount, Rebate1Amount, IAmt, TAmt and TaxableAmount over all
                    // lines. For example, taxable 1000.00, IAmt 180.00, TAmt 0.55 and zero rebates
                    // give 1180.55. Rebate3Amount is not part of either total.
                    grandTotal = VoucherDetails.voucher.Sum((VoucherPrint o) => o.Rebate2Amount) + VoucherDetails.voucher.Sum((VoucherPrint o) => o.Rebate1Amount) + VoucherDetails.voucher.Sum((VoucherPrint o) => o.IAmt) + VoucherDetails.voucher.Sum((VoucherPrint o) => o.TAmt) + VoucherDetails.voucher.Sum((VoucherPrint o) => o.TaxableAmount);
                    // Only one tax line is printed in this case, at y 190, and the SGST row at 175
                    // stays empty.
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "IGST", 385f, 190f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, Math.Round(VoucherDetails.voucher.Sum((VoucherPrint o) => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 190f, 0f);
                }
                else
                {
                    // This is the same sum with SAmt plus CAmt in place of IAmt.
                    grandTotal = VoucherDetails.voucher.Sum((VoucherPrint o) => o.Rebate2Amount) + VoucherDetails.voucher.Sum((VoucherPrint o) => o.SAmt) + VoucherDetails.voucher.Sum((VoucherPrint o) => o.CAmt) + VoucherDetails.voucher.Sum((VoucherPrint o) => o.TAmt) + VoucherDetails.voucher.Sum((VoucherPrint o) => o.TaxableAmount) + VoucherDetails.voucher.Sum((VoucherPrint o) => o.Rebate1Amount);
                    // CGST goes at y 190 and SGST at 175, each summed over all item lines.
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "CGST", 385f, 190f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, Math.Round(VoucherDetails.voucher.Sum((VoucherPrint o) => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 190f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "SGST", 385f, 175f, 0f);
                    OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, Math.Round(VoucherDetails.voucher.Sum((VoucherPrint o) => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 175f, 0f);
                }
            // Rounds to the nearest whole number and subtracts the two-place value. 1180.55 gives
            // 1181 - 1180.55 = 0.45. 1234.40 gives 1234 - 1234.40 = -0.40. A midpoint such as
            // 1234.50 goes up, giving 0.50.
            decimal roundOff = Math.Round(grandTotal, MidpointRounding.AwayFromZero) - Math.Round(grandTotal, 2, MidpointRounding.AwayFromZero);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Round Off", 385f, 160f, 0f);
            // The difference already has at most two decimals. The extra rounding and the "N2"
            // format make it print with exactly two places.
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, Math.Round(roundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 160f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Total Amount", 385f, 145f, 0f);
            // This prints the stored voucher.Amount, not grandTotal plus roundOff. The round-off
            // line and the total are computed from different sources.
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580f, 145f, 0f);
            // These seven dividers split the HSN summary, from y 244 down to 138, into HSN Code,
            // GST%, Taxable Amt., CGST, SGST, IGST and Amount.
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 70f, 244f, 70f, 138f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 105f, 244f, 105f, 138f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 165f, 244f, 165f, 138f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 212f, 244f, 212f, 138f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 259f, 244f, 259f, 138f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 306f, 244f, 306f, 138f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 370f, 244f, 370f, 138f);
            // The headings sit at y 235. The right-aligned ones are anchored 3 points left of
            // their divider, for example 162 against 165.
            OblazoPdf.DrawText(pdfContentByte, "BOLD", "", "0,0,0", 9f, 0, "HSN Code", 22f, 235f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "BOLD", "", "0,0,0", 9f, 0, "GST%", 72f, 235f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "BOLD", "", "0,0,0", 9f, 2, "Taxable Amt.", 162f, 235f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "BOLD", "", "0,0,0", 9f, 2, "CGST", 209f, 235f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "BOLD", "", "0,0,0", 9f, 2, "SGST", 256f, 235f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "BOLD", "", "0,0,0", 9f, 2, "IGST", 303f, 235f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "BOLD", "", "0,0,0", 9f, 2, "Amount", 367f, 235f, 0f);
            // This line at y 232 separates the summary headings from the first data row.
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 232f, 370f, 232f);
            // Summary rows start at 222 and move down 10 points each. With eight HSN codes, the
            // totals row lands at 142 and its separator at 140, just above the closing line at
            // 138. These rows are not paged.
            int hsnRowY = 222;
            CultureInfo currencyFormat = INRupee;
            foreach (VoucherPrintHSNSummary item2 in VoucherDetails.hsnSummary)
            {
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, item2.HSNCode, 23f, (float)hsnRowY, 0f);
                // The GST percentage also goes through the currency format with the Indian
                // culture, so it is printed the same way as the money columns.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, string.Format(currencyFormat, "{0:C}", item2.GSTPer), 102f, (float)hsnRowY, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, string.Format(currencyFormat, "{0:C}", item2.TaxableAmount), 162f, (float)hsnRowY, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, string.Format(currencyFormat, "{0:C}", item2.CGST), 209f, (float)hsnRowY, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, string.Format(currencyFormat, "{0:C}", item2.SGST), 256f, (float)hsnRowY, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, string.Format(currencyFormat, "{0:C}", item2.IGST), 303f, (float)hsnRowY, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, string.Format(currencyFormat, "{0:C}", item2.Amount), 367f, (float)hsnRowY, 0f);
                OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, (float)(hsnRowY - 2), 370f, (float)(hsnRowY - 2));
                hsnRowY -= 10;
            }
            // The first two cells of the totals row are left blank by drawing empty strings.
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, "", 23f, (float)hsnRowY, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, "", 102f, (float)hsnRowY, 0f);
                // These totals are summed from the HSN summary entries, not from the item lines.
                // They stand apart from the item totals in the band above.
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, string.Format(INRupee, "{0:C}", VoucherDetails.hsnSummary.Sum((VoucherPrintHSNSummary o) => o.TaxableAmount)), 162f, (float)hsnRowY, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, string.Format(INRupee, "{0:C}", VoucherDetails.hsnSummary.Sum((VoucherPrintHSNSummary o) => o.CGST)), 209f, (float)hsnRowY, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, string.Format(INRupee, "{0:C}", VoucherDetails.hsnSummary.Sum((VoucherPrintHSNSummary o) => o.SGST)), 256f, (float)hsnRowY, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, string.Format(INRupee, "{0:C}", VoucherDetails.hsnSummary.Sum((VoucherPrintHSNSummary o) => o.IGST)), 303f, (float)hsnRowY, 0f);
                OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 2, string.Format(INRupee, "{0:C}", VoucherDetails.hsnSummary.Sum((VoucherPrintHSNSummary o) => o.Amount)), 367f, (float)hsnRowY, 0f);
            // This separator closes the summary totals row.
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, (float)(hsnRowY - 2), 370f, (float)(hsnRowY - 2));
            hsnRowY -= 10;
            // The line at 138 closes the summary area across the full width. The amount-in-words
            // line sits between it and the line at 125.
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 138f, 585f, 138f);
            // ConvertAmount, from the same partial class, turns voucher.Amount into words. This is
            // the same stored amount printed as Total Amount, not the computed grandTotal.
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Total Invoice Amount (In Words): Rs. " +ConvertAmount(voucher.Amount), 28f, 128f, 0f);
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 125f, 585f, 125f);
            // The bank block fills the left half, from y 125 down to 80. Labels are at x 28 and
            // values at x 90, all from the first detail line. The bank name and branch are joined
            // by a single space.
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Bank Details", 28f, 115f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Bank Name :", 28f, 105f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, VoucherDetails.voucher.FirstOrDefault().Bank1Name+" "+ VoucherDetails.voucher.FirstOrDefault().Bank1Branch, 90f, 105f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Account No. :", 28f, 95f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, VoucherDetails.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 90f, 95f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "IFSC :", 28f, 85f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, VoucherDetails.voucher.FirstOrDefault().Bank1IFSC ?? "", 90f, 85f, 0f);
            // This vertical line at x 305 separates the bank details from the transport details.
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 305f, 125f, 305f, 80f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Transport", 308f, 115f, 0f);
            // The transporter name comes from the first detail line, while the vehicle and e-way
            // bill numbers come from the Vouchers row. Each is appended to ": ", so a null value
            // prints just the colon.
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, ": " + VoucherDetails.voucher.FirstOrDefault().TransporterName, 380f, 115f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Vehicle No", 308f, 105f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, ": " + voucher.TransportVehicleNumber, 380f, 105f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No", 308f, 95f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 10f, 0, ": " + voucher.EwayBill, 380f, 95f, 0f);
            // This line at 80 separates the bank and transport row from the terms and signature
            // area below.
            OblazoPdf.DrawLine(pdfContentByte, "0,0,0", 0.5f, 20f, 80f, 585f, 80f);
            // The signature block is right-aligned at x 580. "For" and the business name sit at y
            // 60 and the signatory label at 30, leaving space between them for a signature.
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 2, "For " + VoucherDetails.voucher.FirstOrDefault().BusinessName, 580f, 60f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 2, "Authorised Signatory", 580f, 30f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 10f, 0, "Terms and Condition:", 35f, 70f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, "1. Goods once sold can not be taken back or exchange.", 28f, 60f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, "2. No Guarantee No Claim.", 28f, 50f, 0f);
            // The third term inserts the branch city from the first detail line into otherwise
            // fixed text.
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, "3. All disputes subject to " + VoucherDetails.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28f, 40f, 0f);
            OblazoPdf.DrawText(pdfContentByte, "", "", "0,0,0", 9f, 0, "4. Interest will be charged @ 18% per annum if payment is not made at the time of Due Date.", 28f, 30f, 0f);
            // This fixed credit line is drawn at y 15, below the bottom border at 25.
            OblazoPdf.DrawText(pdfContentByte, "Bold", "", "0,0,0", 9f, 0, "Oblazo Software", 25f, 15f, 0f);
            // This keeps memoryStream open when the writer is closed, so its contents stay
            // available after the document is finished.
            writer.CloseStream = false;
            // Closing the document finishes the current page and writes the rest of the PDF into
            // memoryStream. It must run before the bytes are read, or the array would not hold a
            // complete file.
            document.Close();
            // ToArray copies the whole stream contents, whatever the current position.
            byte[] pdfBytes = memoryStream.ToArray();
            return pdfBytes;
        }
    }
}
