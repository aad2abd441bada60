/*
 * Renders one sales voucher as an A4 PDF and returns the file's bytes. The voucher row is read
 * with Dapper, and the item rows plus the branch, party, dispatch, bank and HSN summary data come
 * from GetVoucher on the same connection. Almost every header field is taken from the first row of
 * PF.voucher, so that list must not be empty. Everything is drawn through the OblazoPdf helpers at
 * absolute positions, in points from the bottom-left corner of the page. Item rows flow down from
 * y 555; when they run low, the page is closed off with column lines and a new page repeats the
 * full header, and the totals, tax, HSN, bank, transport and signature blocks are drawn once, on
 * the last page, below y 258.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using Zen.Barcode;
using static BusinessLogic.Utility;

namespace BusinessLogic
{
 public static partial class PrintInvoice
    {
        /// <summary>
        /// Builds the PDF for voucher id. Request only supplies the database connection string, and
        /// CopyName is printed in the top-right corner of every page. The voucher row must exist:
        /// its fields are read directly, so an unknown id ends in an exception rather than an empty
        /// document.
        /// </summary>
        public static byte[] CymeRenA4(string id, HttpRequestMessage Request, string CopyName)
        {
            // All working objects are declared here and assigned inside the using block; only bt
            // is read after it, as the return value.
            Voucher invoice;
            PrintFormat PF;
            System.Globalization.CultureInfo cul;
            Document doc;
            MemoryStream workStream;
            PdfWriter writer;
            PdfContentByte pdfContent;
            // y is the baseline of the current item row. It starts at 555, just under the column
            // headings band (567 to 580), and falls by 10 or 20 per item.
            int y;
            // add is the serial printed in the S.N. column. It counts from 1 in print order,
            // whatever the items' Serial values are.
            int add;
            byte[] bt;
            // Everything from the queries to the final byte copy runs while this connection is
            // open.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                string Query = "Select * from Vouchers where Id = @Id";
                // The Id is passed as a Dapper parameter. FirstOrDefault yields null when no
                // voucher has this Id, and the later invoice.FormatedNumber read then throws.
                invoice = db.Query<Voucher>(Query, new { Id = id }).FirstOrDefault();
                // GetVoucher uses the same connection. Its voucher list supplies the item rows
                // and, through its first element, every branch, party, dispatch and bank field;
                // its hsnSummary feeds the HSN table.
                PF = GetVoucher(id, db);
                // hi-IN is used only to format the HSN summary cells as currency, giving the rupee
                // sign and Indian digit grouping such as 1,23,456.00. Other amounts go through
                // IndianCurrency or N2 in the current culture.
                cul = new System.Globalization.CultureInfo("hi-IN");
                // A4 is 595 by 842 points. The 15-point margins only govern flowing content, and
                // everything here is placed on direct content at fixed coordinates, so they do not
                // shape the layout.
                doc = new Document(PageSize.A4, 15, 15, 15, 15);
                workStream = new MemoryStream();
                // GetInstance binds the writer to both the document and the memory stream, and it
                // must come before doc.Open() for the pages to be written to workStream.
                writer = PdfWriter.GetInstance(doc, workStream);
                doc.Open();

                // The same pdfContent is used after each doc.NewPage(). iTextSharp carries the
                // writer's direct content on to the new page, so later drawing lands there.
                pdfContent = writer.DirectContent;

                // The logo path is relative, so File.Exists resolves it against the process's
                // current directory. countLogo keeps the result, so the page break after the item
                // loop redraws the logo only when the file was found.
                int countLogo = File.Exists("Icons\\logoZALVORA.png") ? 1 : 0;
                if (countLogo == 1)
                    OblazoPdf.DrawImage(writer, "Icons\\logoZALVORA.png", 40, 740, 100, 70);

                //// header 
                OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 20, 671, 585, 671, 585, 684, 20, 684, 0.5f);
                // This band and the one above are the light-gray strips for the party heading (y
                // 671 to 684) and the item column headings (567 to 580). Each DrawRectangle call
                // takes a gray and a black RGB string, four corner points and a line width.
                OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 20, 567, 585, 567, 585, 580, 20, 580, 0.5f);

                // The outer frame spans x 20 to 585 and y 25 to 815. The item column dividers stop
                // at y 25 to meet its bottom edge.
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 815, 585, 815);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 815, 20, 25);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 25, 585, 25);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 585, 815, 585, 25);

                //rectagle
                OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 305, 760, 585, 760, 585, 747, 305, 747, 0.5f);
                // The white box at x 158 to 305, y 740 to 760, holds the voucher series drawn at
                // 235,747. The vertical line at x 305 splits the sheet into a left half (receiver)
                // and a right half (dispatch and consignee), running down to the headings band at
                // 580.
                OblazoPdf.DrawRectangle(pdfContent, "255,255,255", "0,0,0", 158, 760, 305, 760, 305, 740, 158, 740, 0.5f);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 158, 760, 305, 760);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 740, 305, 740);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 158, 815, 158, 740);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 305, 760, 305, 580);

                // The number after the font size is 0, 1 or 2, matching iTextSharp's left, centre
                // and right alignment values and the anchors used. Right-aligned text ends near x
                // 584, just inside the frame, and centred text is placed at the middle of its box.
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, "Mobile No : " + PF.voucher.FirstOrDefault().BranchNum, 584, 788, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, "Email : " + PF.voucher.FirstOrDefault().BranchEmail, 584, 776, 0f);
              
                // The business name is centred on x 305, close to the middle of the frame, with
                // the branch address and city centred below it.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 18, 1, PF.voucher.FirstOrDefault().BusinessName ?? "", 305, 795, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 1, PF.voucher.FirstOrDefault().BranchAdd1 ?? "", 305, 780, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 1, PF.voucher.FirstOrDefault().BranchCity, 305, 768, 0f);
                
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, "GSTIN : " + PF.voucher.FirstOrDefault().BranchGSTIN, 584, 800, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, PF.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 235, 747, 0f);



                // CopyName sits at y 820, above the frame's top edge at 815. Both page-break
                // blocks print it again at the same place.
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, CopyName, 584, 820, 0f);


                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1,"Dispatch From", 442, 750, 0f);
                // Reverse Charge is always printed as No. The labels stand at x 23 and their bold
                // values at x 105, one row every 12 points from 723 down to 687.
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "Reverse Charge", 23, 723, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": No", 105, 723, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "Invoice No.", 23, 711, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + invoice.FormatedNumber, 105, 711, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "Invoice Date", 23, 699, 0f);
                // ToDate converts the stored VoucherDate, and dd-MMM-yyyy prints the month as a
                // three-letter abbreviation in the current culture.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + Utility.ToDate(invoice.VoucherDate).ToString("dd-MMM-yyyy"), 105, 699, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "State", 23, 687, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + PF.voucher.FirstOrDefault().BranchState, 105, 687, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "State Code", 220, 687, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + PF.voucher.FirstOrDefault().BranchGSTCode, 280, 687, 0f);

                // When the first row has a DispatchFrom name, the box under the "Dispatch From"
                // heading lists that location. A null or empty name prints "Same as Above Address"
                // instead.
                if (!string.IsNullOrEmpty(PF.voucher.FirstOrDefault().DispatchFrom))
                {
                   
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().DispatchFrom, 308, 735, 0f);

                    // The two address parts are joined with no separator, and ", " is added before
                    // wrapping. The column box at x 308 to 575, y 700 to 735, wraps the text with
                    // 10-point leading. The city line below stays fixed at y 700 however many
                    // lines the address takes.
                    string dispatchFromAddress = PF.voucher.FirstOrDefault().DispatchFromAddress1 + PF.voucher.FirstOrDefault().DispatchFromAddress2;
                    OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(dispatchFromAddress + ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 308, 735, 575, 700, 10, PdfContentByte.ALIGN_LEFT);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().DispatchFromCity + " " + PF.voucher.FirstOrDefault().DispatchFromPincode,
                    308, 700, 0f);
                    // The dispatch GSTIN shares the y 687 row with the branch state code on the
                    // left half.
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "GSTIN : " + PF.voucher.FirstOrDefault().DispatchFromGSTIN, 308, 687, 0f);
                }
                else
                {
                    // The fallback text is centred under the heading at x 442 and is one point
                    // larger than the surrounding text.
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 11, 1, "Same as Above Address", 442, 715, 0f);
                }


                // The receiver and consignee blocks share row positions: the name at 655, a
                // wrapped first address line between 655 and 635, the second address line at 625,
                // city and pincode at 615, then mobile, GSTIN and state at 605, 595 and 585.
                // Values for those last three start at x 80 on the left and x 365 on the right.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 163, 674, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 605, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 595, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 585, 0f);

                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 445, 674, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 605, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 595, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 585, 0f);

                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BillTo ?? "", 23, 655, 0f);
                // When BAddress1 is null, the fallback ", " is what appears in the address box, a
                // lone comma.
                OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(PF.voucher.FirstOrDefault().BAddress1 ?? ", ",
                   FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 23, 635, 304, 655, 10, PdfContentByte.ALIGN_LEFT);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BAddress2 ?? "", 23, 625, 0f);
                // City and pincode are joined with " - ". Null parts concatenate as empty strings,
                // so a missing city leaves the line starting with the dash.
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BCity + " - " + PF.voucher.FirstOrDefault().BPincode, 23, 615, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BMobile ?? "", 80, 605, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BGSTIN ?? "", 80, 595, 0f);
                // The state name is followed by its GST code in brackets.
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BState + " (" + PF.voucher.FirstOrDefault().BGSTCode + ")",
                    80, 585, 0f);
                // A non-blank CashCustomerName replaces the ship-to party with the cash customer.
                // Name, address and mobile come from the voucher row, while city, pincode, GSTIN
                // and state come from the Cash fields of the first PF row. A name of only
                // whitespace counts as blank.
                if (!string.IsNullOrWhiteSpace(invoice.CashCustomerName))
                {
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, invoice.CashCustomerName, 308, 655, 0f);
                    OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(invoice.CashAddress1 + ", ",
                   FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 308, 635, 575, 655, 10, PdfContentByte.ALIGN_LEFT);
                    // Unlike the first address line, the second one has a null fallback.
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, invoice.CashAddress2 ?? "", 308, 625, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().CashCity + " - " + PF.voucher.FirstOrDefault().CashPincode,
                    308, 615, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, invoice.CashMobile ?? "", 365, 605, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().CashCustGSTIN ?? "", 365, 595, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().CashPartyState + " (" + PF.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 365, 585, 0f);
                }
                else
                {
                    // Without a cash customer, the consignee is the ShipTo party of the first PF
                    // row.
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().ShipTo ?? "", 308, 655, 0f);
                    OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(PF.voucher.FirstOrDefault().SAddress1 ?? ", ",
                    FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 308, 635, 575, 655, 10, PdfContentByte.ALIGN_LEFT);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SAddress2 ?? "", 308, 625, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SCity + " - " + PF.voucher.FirstOrDefault().SPincode, 308, 615, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SMobile ?? "", 365, 605, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SGSTIN ?? "", 365, 595, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SState + " (" + PF.voucher.FirstOrDefault().SGSTCode + ")", 365, 585, 0f);
                }
                // Each heading is centred between the divider lines drawn later; for example, Qty
                // sits at 290, between 270 and 310. Row values are right-aligned just inside the
                // right divider, as Qty at 307. Moving a column means changing the heading, the
                // row text, the divider x in all three divider sets, and the heading copies in
                // both page-break blocks.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "S.N.", 22, 570, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Description", 45, 570, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "HSN ", 203, 570, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "UOM", 248, 570, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Qty", 290, 570, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Rate", 335, 570, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Q.D.", 378, 570, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "C.D.", 413, 570, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Flat", 448, 570, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, "Amount", 520, 570, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, "Taxable", 580, 570, 0f);

                // 555 is the first row's baseline, 12 points under the lower edge of the headings
                // band at 567.
                y = 555;
                add = 1;

                // Rows print in ascending Serial order. The sort does not change PF.voucher, so
                // FirstOrDefault elsewhere still returns the list's own first row.
                foreach (var item in PF.voucher.OrderBy(o => o.Serial))
                {
                    // The serial is right-aligned at x 40, just left of the divider at 42.
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, add.ToString(), 40, y, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 1, item.HSNCode ?? "", 203, y, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, item.Variant ?? "", 268, y, 0f);
                    // Numeric cells are rounded to two places, formatted by IndianCurrency, and
                    // right-aligned two to five points left of the next divider.
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, item.Quantity.Round(2).IndianCurrency(), 307, y, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, item.Rate.Round(2).IndianCurrency(), 357, y, 0f);
                    // Rebate1, Rebate2 and Rebate3 amounts fill the Q.D., C.D. and Flat columns,
                    // in that order.
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, item.Rebate1Amount.Round(2).IndianCurrency(), 393, y, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, item.Rebate2Amount.Round(2).IndianCurrency(), 428, y, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, item.Rebate3Amount.Round(2).IndianCurrency(), 463, y, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, item.Amount.Round(2).IndianCurrency(), 520, y, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, item.TaxableAmount.Round(2).IndianCurrency(), 580, y, 0f);


                    // A non-empty Remark2 replaces the item name as the printed description.
                    string description = String.IsNullOrEmpty(item.Remark2) ? item.ItemName : item.Remark2;
                    // Descriptions under 20 characters take one 10-point row. Longer ones are
                    // wrapped in a box at x 45 to 180, from y+10 down to y-10; with 10-point
                    // leading, the first line falls on the row's baseline and the second on y-10,
                    // so the row takes 20 points. Example: at y 555, a 25-character description
                    // leaves y at 535 for the next row.
                    if(description.Length < 20)
                    {
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, description, 45, y, 0f);
                        y = y - 10;
                    }
                    else
                    {
                        OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(description ?? "",
                       FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 45, y - 10, 180, y + 10, 10, PdfContentByte.ALIGN_LEFT);
                        y = y - 20;
                    }

                    // When y drops below 30, just above the frame bottom at 25, the page is
                    // finished. The ten column dividers run from the headings band down to 25, a
                    // new page starts, and y goes back to 555. With only short descriptions, 53
                    // rows fit on a page before this happens (555 - 53 × 10 = 25).
                    if (y < 30)
                    {
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 42, 580, 42, 25);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 180, 580, 180, 25);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 225, 580, 225, 25);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 270, 580, 270, 25);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 310, 580, 310, 25);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 360, 580, 360, 25);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 395, 580, 395, 25);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 430, 580, 430, 25);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 465, 580, 465, 25);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 525, 580, 525, 25);
                        // Everything from here to the end of this block repeats the first-page
                        // header by hand, and it has to be kept in step with that header and with
                        // the block after the loop.
                        doc.NewPage();
                        y = 555;

                        //// header 
                        OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 20, 671, 585, 671, 585, 684, 20, 684, 0.5f);
                        OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 20, 567, 585, 567, 585, 580, 20, 580, 0.5f);
                        // Continuation pages also get the gray totals band at y 244 to 258, drawn
                        // at once.
                        OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 20, 244, 585, 244, 585, 258, 20, 258, 0.5f);

                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 815, 585, 815);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 815, 20, 25);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 585, 815, 585, 25);

                        //rectagle
                        OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 305, 760, 585, 760, 585, 747, 305, 747, 0.5f);
                        OblazoPdf.DrawRectangle(pdfContent, "255,255,255", "0,0,0", 158, 760, 305, 760, 305, 740, 158, 740, 0.5f);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 158, 760, 305, 760);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 740, 305, 740);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 158, 815, 158, 740);
                        OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 305, 760, 305, 580);

                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, "Mobile No : " + PF.voucher.FirstOrDefault().BranchNum, 584, 788, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, "Email : " + PF.voucher.FirstOrDefault().BranchEmail, 584, 776, 0f);
                        
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 18, 1, PF.voucher.FirstOrDefault().BusinessName ?? "", 305, 795, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 1, PF.voucher.FirstOrDefault().BranchAdd1 ?? "", 305, 780, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 1, PF.voucher.FirstOrDefault().BranchCity, 305, 768, 0f);

                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, "GSTIN : " + PF.voucher.FirstOrDefault().BranchGSTIN, 584, 800, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, PF.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 235, 747, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, CopyName, 584, 820, 0f);

                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Dispatch From", 442, 750, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "Reverse Charge", 23, 723, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": No", 105, 723, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "Invoice No.", 23, 711, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + invoice.FormatedNumber, 105, 711, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "Invoice Date", 23, 699, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + Utility.ToDate(invoice.VoucherDate).ToString("dd-MMM-yyyy"), 105, 699, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "State", 23, 687, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + PF.voucher.FirstOrDefault().BranchState, 105, 687, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "State Code", 220, 687, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + PF.voucher.FirstOrDefault().BranchGSTCode, 280, 687, 0f);

                        // The dispatch and consignee choices are made again from the same first
                        // row, so every continuation page shows the same header as the first.
                        if (!string.IsNullOrEmpty(PF.voucher.FirstOrDefault().DispatchFrom))
                        {
                            OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().DispatchFrom, 308, 735, 0f);

                            string dispatchFromAddress = PF.voucher.FirstOrDefault().DispatchFromAddress1 + PF.voucher.FirstOrDefault().DispatchFromAddress2;
                            OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(dispatchFromAddress + ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 308, 735, 575, 700, 10, PdfContentByte.ALIGN_LEFT);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().DispatchFromCity + " " + PF.voucher.FirstOrDefault().DispatchFromPincode,
                            308, 700, 0f);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "GSTIN : " + PF.voucher.FirstOrDefault().DispatchFromGSTIN, 308, 687, 0f);
                        }
                        else
                        {
                            OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 11, 1, "Same as Above Address", 442, 715, 0f);
                        }

                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 163, 674, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 605, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 595, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 585, 0f);

                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 445, 674, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 605, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 595, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 585, 0f);

                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BillTo ?? "", 23, 655, 0f);
                        OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(PF.voucher.FirstOrDefault().BAddress1 ?? ", ",
                           FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 23, 635, 304, 655, 10, PdfContentByte.ALIGN_LEFT);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BAddress2 ?? "", 23, 625, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BCity + " - " + PF.voucher.FirstOrDefault().BPincode, 23, 615, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BMobile ?? "", 80, 605, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BGSTIN ?? "", 80, 595, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BState + " (" + PF.voucher.FirstOrDefault().BGSTCode + ")",
                            80, 585, 0f);
                        if (!string.IsNullOrWhiteSpace(invoice.CashCustomerName))
                        {
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, invoice.CashCustomerName, 308, 655, 0f);
                            OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(invoice.CashAddress1 + ", ",
                           FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 308, 635, 575, 655, 10, PdfContentByte.ALIGN_LEFT);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, invoice.CashAddress2 ?? "", 308, 625, 0f);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().CashCity + " - " + PF.voucher.FirstOrDefault().CashPincode,
                            308, 615, 0f);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, invoice.CashMobile ?? "", 365, 605, 0f);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().CashCustGSTIN ?? "", 365, 595, 0f);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().CashPartyState + " (" + PF.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 365, 585, 0f);
                        }
                        else
                        {
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().ShipTo ?? "", 308, 655, 0f);
                            OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(PF.voucher.FirstOrDefault().SAddress1 ?? ", ",
                            FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 308, 635, 575, 655, 10, PdfContentByte.ALIGN_LEFT);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SAddress2 ?? "", 308, 625, 0f);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SCity + " - " + PF.voucher.FirstOrDefault().SPincode, 308, 615, 0f);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SMobile ?? "", 365, 605, 0f);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SGSTIN ?? "", 365, 595, 0f);
                            OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SState + " (" + PF.voucher.FirstOrDefault().SGSTCode + ")", 365, 585, 0f);
                        }
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "S.N.", 22, 570, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Description", 45, 570, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "HSN ", 203, 570, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "UOM", 248, 570, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Qty", 290, 570, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Rate", 335, 570, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Q.D.", 378, 570, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "C.D.", 413, 570, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Flat", 448, 570, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, "Amount", 520, 570, 0f);
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, "Taxable", 580, 570, 0f);
                    }
                    // add is raised after any page break, so the serials continue across pages.
                    add++;
                }

                // After the last row, a y below 250 means the rows have reached the space that the
                // totals band (244 to 258) and the summary blocks need. The page is closed with
                // full-height dividers, and the summary goes to a new page that has a fresh header
                // and no item rows. Example: 31 short rows leave y at 555 - 310 = 245 and force
                // the new page, while 30 rows leave 255 and the summary shares the page.
                if (y < 250)
                {
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 42, 580, 42, 25);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 180, 580, 180, 25);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 225, 580, 225, 25);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 270, 580, 270, 25);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 310, 580, 310, 25);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 360, 580, 360, 25);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 395, 580, 395, 25);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 430, 580, 430, 25);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 465, 580, 465, 25);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 525, 580, 525, 25);
                    doc.NewPage();
                    // This break also redraws the logo when the file was found at the start.
                    if (countLogo == 1)
                        OblazoPdf.DrawImage(writer, "Icons\\logoZALVORA.png", 40, 740, 100, 70);

                    //// header 
                    OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 20, 671, 585, 671, 585, 684, 20, 684, 0.5f);
                    // Like the continuation pages, this page carries the totals band, which the
                    // code after this block draws again at the same place.
                    OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 20, 567, 585, 567, 585, 580, 20, 580, 0.5f);
                    OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 20, 244, 585, 244, 585, 258, 20, 258, 0.5f);

                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 815, 585, 815);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 815, 20, 25);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 585, 815, 585, 25);

                    //rectagle
                    OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 305, 760, 585, 760, 585, 747, 305, 747, 0.5f);
                    OblazoPdf.DrawRectangle(pdfContent, "255,255,255", "0,0,0", 158, 760, 305, 760, 305, 740, 158, 740, 0.5f);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 158, 760, 305, 760);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 740, 305, 740);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 158, 815, 158, 740);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 305, 760, 305, 580);

                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, "Mobile No : " + PF.voucher.FirstOrDefault().BranchNum, 584, 788, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, "Email : " + PF.voucher.FirstOrDefault().BranchEmail, 584, 776, 0f);

                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 18, 1, PF.voucher.FirstOrDefault().BusinessName ?? "", 305, 795, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 1, PF.voucher.FirstOrDefault().BranchAdd1 ?? "", 305, 780, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 1, PF.voucher.FirstOrDefault().BranchCity, 305, 768, 0f);

                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, "GSTIN : " + PF.voucher.FirstOrDefault().BranchGSTIN, 584, 800, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, PF.voucher.FirstOrDefault().VoucherSeries?.ToUpper() ?? "", 235, 747, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 2, CopyName, 584, 820, 0f);

                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Dispatch From", 442, 750, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "Reverse Charge", 23, 723, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": No", 105, 723, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "Invoice No.", 23, 711, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + invoice.FormatedNumber, 105, 711, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "Invoice Date", 23, 699, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + Utility.ToDate(invoice.VoucherDate).ToString("dd-MMM-yyyy"), 105, 699, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "State", 23, 687, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + PF.voucher.FirstOrDefault().BranchState, 105, 687, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "State Code", 220, 687, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, ": " + PF.voucher.FirstOrDefault().BranchGSTCode, 280, 687, 0f);

                    if (!string.IsNullOrEmpty(PF.voucher.FirstOrDefault().DispatchFrom))
                    {
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().DispatchFrom, 308, 735, 0f);

                        string dispatchFromAddress = PF.voucher.FirstOrDefault().DispatchFromAddress1 + PF.voucher.FirstOrDefault().DispatchFromAddress2;
                        OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(dispatchFromAddress + ", ", FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 308, 735, 575, 700, 10, PdfContentByte.ALIGN_LEFT);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().DispatchFromCity + " " + PF.voucher.FirstOrDefault().DispatchFromPincode,
                        308, 700, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, "GSTIN : " + PF.voucher.FirstOrDefault().DispatchFromGSTIN, 308, 687, 0f);
                    }
                    else
                    {
                        OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 11, 1, "Same as Above Address", 442, 715, 0f);
                    }

                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 163, 674, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 605, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 595, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 585, 0f);

                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 445, 674, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308, 605, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308, 595, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "State : ", 308, 585, 0f);

                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BillTo ?? "", 23, 655, 0f);
                    OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(PF.voucher.FirstOrDefault().BAddress1 ?? ", ",
                       FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 23, 635, 304, 655, 10, PdfContentByte.ALIGN_LEFT);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BAddress2 ?? "", 23, 625, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BCity + " - " + PF.voucher.FirstOrDefault().BPincode, 23, 615, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BMobile ?? "", 80, 605, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BGSTIN ?? "", 80, 595, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().BState + " (" + PF.voucher.FirstOrDefault().BGSTCode + ")",
                        80, 585, 0f);
                    if (!string.IsNullOrWhiteSpace(invoice.CashCustomerName))
                    {
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, invoice.CashCustomerName, 308, 655, 0f);
                        OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(invoice.CashAddress1 + ", ",
                       FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 308, 635, 575, 655, 10, PdfContentByte.ALIGN_LEFT);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, invoice.CashAddress2 ?? "", 308, 625, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().CashCity + " - " + PF.voucher.FirstOrDefault().CashPincode,
                        308, 615, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, invoice.CashMobile ?? "", 365, 605, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().CashCustGSTIN ?? "", 365, 595, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().CashPartyState + " (" + PF.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 365, 585, 0f);
                    }
                    else
                    {
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().ShipTo ?? "", 308, 655, 0f);
                        OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(PF.voucher.FirstOrDefault().SAddress1 ?? ", ",
                        FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL))), 308, 635, 575, 655, 10, PdfContentByte.ALIGN_LEFT);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SAddress2 ?? "", 308, 625, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SCity + " - " + PF.voucher.FirstOrDefault().SPincode, 308, 615, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SMobile ?? "", 365, 605, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SGSTIN ?? "", 365, 595, 0f);
                        OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, PF.voucher.FirstOrDefault().SState + " (" + PF.voucher.FirstOrDefault().SGSTCode + ")", 365, 585, 0f);
                    }
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "S.N.", 22, 570, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Description", 45, 570, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "HSN ", 203, 570, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "UOM", 248, 570, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Qty", 290, 570, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Rate", 335, 570, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Q.D.", 378, 570, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "C.D.", 413, 570, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 1, "Flat", 448, 570, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, "Amount", 520, 570, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, "Taxable", 580, 570, 0f);
                }

                // These dividers stop at the totals band (y 244) on whichever page comes last: the
                // page with the final rows, or the fresh page from the break above. y is not read
                // again after this point.
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 42, 580, 42, 244);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 180, 580, 180, 244);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 225, 580, 225, 244);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 270, 580, 270, 244);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 310, 580, 310, 244);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 360, 580, 360, 244);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 395, 580, 395, 244);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 430, 580, 430, 244);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 465, 580, 465, 244);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 525, 580, 525, 244);
                // This band is drawn after the dividers, so its gray fill lies over their lowest
                // 14 points, behind the totals row.
                OblazoPdf.DrawRectangle(pdfContent, "211,211,211", "0,0,0", 20, 244, 585, 244, 585, 258, 20, 258, 0.5f);


                ////total taxable amount
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, PF.voucher.Sum(o => o.Quantity).Round(2).IndianCurrency(), 307, 247, 0f);
                // Column totals sit at y 247 inside the band. Each is right-aligned at the same x
                // as its item cells: 307 for the quantity total just above, then 520 and 580.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, PF.voucher.Sum(o => o.Amount).Round(2).IndianCurrency(), 520, 247, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, PF.voucher.Sum(o => o.TaxableAmount).Round(2).IndianCurrency(), 580, 247, 0f);

                // The tax summary on the right steps down 15 points at a time from 205: taxable
                // amount, then one IGST row or CGST and SGST rows, then round-off at 160 and the
                // total at 145.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Taxable Amt.", 385, 205, 0f);

                // Summary figures are rounded half away from zero to two places and printed with
                // N2 in the thread's current culture, unlike the IndianCurrency cells in the
                // table.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, Math.Round(PF.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 205, 0f);

                decimal tamt = 0;

                // Comparing the buyer's GST state code with the branch's chooses the tax layout,
                // both read from the first row. Different codes print a single IGST line; equal
                // codes print CGST and SGST lines.
                if (PF.voucher.FirstOrDefault().BGSTCode != PF.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // tamt adds the sums of Rebate2Amount, Rebate1Amount, IAmt, TAmt and
                    // TaxableAmount over all rows. Only the round-off line uses it.
                    tamt = PF.voucher.Sum(o => o.Rebate2Amount) + PF.voucher.Sum(o => o.Rebate1Amount) + PF.voucher.Sum(o => o.IAmt) +
                         PF.voucher.Sum(o => o.TAmt) + PF.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "IGST", 385, 190, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, Math.Round(PF.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190, 0f);
                }
                else
                {
                    // This is the same sum as in the IGST branch, with SAmt and CAmt in place of
                    // IAmt.
                    tamt = PF.voucher.Sum(o => o.Rebate2Amount) + PF.voucher.Sum(o => o.SAmt) + PF.voucher.Sum(o => o.CAmt) +
                        PF.voucher.Sum(o => o.TAmt) + PF.voucher.Sum(o => o.TaxableAmount) + PF.voucher.Sum(o => o.Rebate1Amount);

                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "CGST", 385, 190, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, Math.Round(PF.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 190, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "SGST", 385, 175, 0f);
                    OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, Math.Round(PF.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 175, 0f);
                }


                // roundOff is the gap between tamt rounded to a whole number and tamt rounded to
                // two places, both half away from zero. Example: tamt 1234.567 gives 1235 -
                // 1234.57 = 0.43; tamt 1234.40 gives 1234 - 1234.40 = -0.40; a whole tamt gives
                // 0.00.
                decimal roundOff = Math.Round(tamt, MidpointRounding.AwayFromZero) - Math.Round(tamt, 2, MidpointRounding.AwayFromZero);


                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Round Off", 385, 160, 0f);
                // roundOff already has at most two decimals, so rounding it again leaves it unchanged.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, Math.Round(roundOff, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 160, 0f);

                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Total Amount", 385, 145, 0f);
                // The printed total is the voucher row's stored Amount, not tamt. It agrees with
                // the round-off line above only when the stored Amount equals tamt rounded to a
                // whole number.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, Math.Round(invoice.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 145, 0f);


                // These seven verticals and the frame's left edge split the HSN summary table (x
                // 20 to 370, y 244 down to 138) into HSN, GST%, taxable, CGST, SGST, IGST and
                // amount columns. The tax summary labels start to the right of it, at x 385.
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 70, 244, 70, 138);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 105, 244, 105, 138);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 165, 244, 165, 138);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 212, 244, 212, 138);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 259, 244, 259, 138);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 306, 244, 306, 138);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 370, 244, 370, 138);


                //for hsn summary
                OblazoPdf.DrawText(pdfContent, "BOLD", "", "0,0,0", 9, 0, "HSN Code", 22, 235, 0f);
                OblazoPdf.DrawText(pdfContent, "BOLD", "", "0,0,0", 9, 0, "GST%", 72, 235, 0f);
                OblazoPdf.DrawText(pdfContent, "BOLD", "", "0,0,0", 9, 2, "Taxable Amt.", 162, 235, 0f);
                OblazoPdf.DrawText(pdfContent, "BOLD", "", "0,0,0", 9, 2, "CGST", 209, 235, 0f);
                OblazoPdf.DrawText(pdfContent, "BOLD", "", "0,0,0", 9, 2, "SGST", 256, 235, 0f);
                OblazoPdf.DrawText(pdfContent, "BOLD", "", "0,0,0", 9, 2, "IGST", 303, 235, 0f);
                OblazoPdf.DrawText(pdfContent, "BOLD", "", "0,0,0", 9, 2, "Amount", 367, 235, 0f);

                // This rule separates the table headings at y 235 from the first entry at 222.
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 232, 370, 232);

                // yy is the baseline of the next HSN row. Entries are 10 points apart from 222,
                // each underlined 2 points below its baseline, and a totals row follows the last
                // one. With n entries, the totals row lands at 222 - 10n: three entries put it at
                // 192, and eight put it at 142, the lowest position above the line at 138.
                int yy = 222;
                foreach (var item in PF.hsnSummary)
                {
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 0, item.HSNCode, 23, yy, 0f);
                    // All six value cells in the row, GSTPer included, use the {0:C} currency
                    // pattern with the hi-IN culture.
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, string.Format(cul, "{0:C}", item.GSTPer), 102, yy, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, string.Format(cul, "{0:C}", item.TaxableAmount), 162, yy, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, string.Format(cul, "{0:C}", item.CGST), 209, yy, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, string.Format(cul, "{0:C}", item.SGST), 256, yy, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, string.Format(cul, "{0:C}", item.IGST), 303, yy, 0f);
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, string.Format(cul, "{0:C}", item.Amount), 367, yy, 0f);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, yy - 2, 370, yy - 2);
                    yy -= 10;
                }


                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 0, "", 23, yy, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, "", 102, yy, 0f);
                // The totals row sums the hsnSummary entries, not the item rows.
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, string.Format(cul, "{0:C}", PF.hsnSummary.Sum(o => o.TaxableAmount)), 162, yy, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, string.Format(cul, "{0:C}", PF.hsnSummary.Sum(o => o.CGST)), 209, yy, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, string.Format(cul, "{0:C}", PF.hsnSummary.Sum(o => o.SGST)), 256, yy, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, string.Format(cul, "{0:C}", PF.hsnSummary.Sum(o => o.IGST)), 303, yy, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 2, string.Format(cul, "{0:C}", PF.hsnSummary.Sum(o => o.Amount)), 367, yy, 0f);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, yy - 2, 370, yy - 2);
                yy -= 10;


                // The amount-in-words row sits between the full-width rules at 138 and 125.
                // ConvertAmount receives the stored invoice Amount, the same value printed as
                // Total Amount.
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 138, 585, 138);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 9, 0, "Total Invoice Amount (In Words): Rs. " + ConvertAmount(invoice.Amount), 28, 128, 0f);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 125, 585, 125);


                //////bank details 
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Bank Details", 28, 115, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 9, 0, "Bank Name :", 28, 105, 0f);
                // Bank details use the Bank1 fields of the first row, with the bank name and
                // branch joined by a space.
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 0, PF.voucher.FirstOrDefault().Bank1Name + " " + PF.voucher.FirstOrDefault().Bank1Branch, 90, 105, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 9, 0, "Account No. :", 28, 95, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 0, PF.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 90, 95, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 9, 0, "IFSC :", 28, 85, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 0, PF.voucher.FirstOrDefault().Bank1IFSC ?? "", 90, 85, 0f);

                // The vertical at x 305, from y 125 down to 80, separates the bank details on the
                // left from the transport details on the right, and the rule at 80 closes both.
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 305, 125, 305, 80);

                //////transport details 
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Transport", 308, 115, 0f);
                // TransporterName comes from the first PF row, while the vehicle number and e-way
                // bill come from the voucher row. A null value prints only the ": " prefix.
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, ": " + PF.voucher.FirstOrDefault().TransporterName, 380, 115, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Vehicle No", 308, 105, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, ": " + invoice.TransportVehicleNumber, 380, 105, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Eway Bill No", 308, 95, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 10, 0, ": " + invoice.EwayBill, 380, 95, 0f);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 20, 80, 585, 80);


                // The "For" line at y 70 and "Authorised Signatory" at 30, both right-aligned at
                // 580, leave a 40-point space between them.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 2, "For " + PF.voucher.FirstOrDefault().BusinessName, 580, 70, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 9, 2, "Authorised Signatory", 580, 30, 0f);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35, 70, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 0, "1. Goods once sold can not be taken back or exchange.", 28, 60, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 0, "2. No Guarantee No Claim.", 28, 50, 0f);
                // The jurisdiction clause takes its city from BranchCity of the first row.
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 0, "3. All disputes subject to " + PF.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 40, 0f);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 9, 0, "4. Interest will be charged @ 18% per annum if payment is not made at the time of Due Date.", 28, 30, 0f);

                // This footer sits at y 15, below the frame's bottom edge at 25.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 9, 0, "Oblazo Software", 25, 15, 0f);

                // Setting CloseStream to false leaves workStream open when doc.Close() runs. Close
                // writes out the last page and finishes the PDF, so ToArray has to come after it
                // to get the complete file.
                writer.CloseStream = false;
                doc.Close();
                bt = workStream.ToArray();

            }
            // bt holds the finished PDF; the connection was disposed when the using block ended.
            return bt;
        }
    }
}
