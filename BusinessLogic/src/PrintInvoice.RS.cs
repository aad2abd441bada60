/*
 * Builds one invoice as an A4 PDF and returns it as bytes. It reads the voucher's own row with
 * Dapper and the print rows through GetVoucher. The first print row supplies every header, party,
 * bank and branch field, and each print row becomes one line in the item table. All content is
 * drawn at fixed coordinates. A running y position, top, decides where each item row goes and when
 * to start a new page; every new page gets the full header again. The totals, tax split,
 * round-off, bank details and terms are drawn once, after the loop, on the page where the items
 * end or on a fresh page if they leave too little room.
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
        /// Renders one voucher as an invoice PDF and returns the whole file as a byte array. id
        /// selects both the Vouchers row and the print rows, and Request is used only to resolve
        /// the connection string. CopyName is printed as given at the top right of every page, so
        /// calls with different names produce separate copies of the same invoice.
        /// </summary>
        public static byte[] RS(string id, HttpRequestMessage Request, string CopyName)
        {

            // The connection string is resolved per request through Utility.GetDbConnectionString.
            // The using block disposes the connection when the method returns, after the PDF bytes
            // have been taken, so both queries run inside it.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper passes id as a parameter and maps the matching Vouchers row onto Voucher;
                // FirstOrDefault yields null when no row matches. This object supplies the
                // document number, date, transport numbers, cash-customer fields, Other4 and the
                // final Amount.
                Voucher voucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // GetVoucher returns the print data for the same id. Its voucher sequence is read
                // in two ways: the first element feeds the header, addresses, bank and branch
                // fields, and each element is drawn as one item row. FirstOrDefault is
                // dereferenced on it throughout, so it needs at least one row.
                PrintFormat printFormat = GetVoucher(id, db);
                CultureInfo cultureInfo = new CultureInfo("hi-IN");
                // A4 is 595 by 842 points with the origin at the bottom-left, so y falls as the
                // drawing moves down the page. The 15-point margins do not shape this layout,
                // because everything is placed at absolute coordinates. The frame runs from x 30
                // to 575 and from y 38 to 811.
                Document doc = new Document(PageSize.A4, 15F, 15F, 15F, 15F);
                MemoryStream memoryStream = new MemoryStream();
                // The writer streams the PDF into memoryStream. It has to be created before
                // doc.Open and before DirectContent is requested.
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                // cb is fetched once and drawn to both before and after each doc.NewPage below.
                // Every text, line, rectangle and column-text call goes through it, while
                // DrawImage is given the writer instead.
                PdfContentByte cb = writer.DirectContent;

                // footerTop is the y of the top edge of the totals block, and every footer
                // position is an offset from it. With 250, the Total row lies between 250 and 230,
                // the tax summary box ends at 136, the amount-in-words row ends at 118, and the
                // frame bottom footerTop - 212 is 38. Changing it moves the whole footer, the
                // frame bottom on every page and the threshold for pushing the footer onto a new
                // page.
                int footerTop = 250;



                // The branch address comes from the first print row. BranchAdd1 and BranchAdd2 are
                // joined with no separator, followed by the city, a fixed ", U.P. " and the
                // pincode. A null part adds nothing, since C# concatenation treats null as empty.
                // The string is built once and reused on every page.
                string address = printFormat.voucher.FirstOrDefault().BranchAdd1 + printFormat.voucher.FirstOrDefault().BranchAdd2 + printFormat.voucher.FirstOrDefault().BranchCity + ", U.P. " + printFormat.voucher.FirstOrDefault().BranchPincode+"";

                // The logo and signature are drawn only if their image files exist at these
                // relative paths. The check is made once, and the result is reused for the logo on
                // every new page. The signature appears on the last page only, above the signatory.
                int fileexist = File.Exists(@"Icons\banaraslogo.png")?1:0;
                int fileexistsign = File.Exists(@"Icons\rs-sign.jpeg") ? 1 : 0;

                if (fileexist == 1)
                {
                    OblazoPdf.DrawImage(writer, @"Icons\banaraslogo.png", 38, 735, 80, 80);
                }


                 
               
                // VoucherSeries and CopyName are printed above the frame's top edge at y 811, the
                // series near the middle and the copy name at the right. Both are repeated on each
                // new page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printFormat.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 819, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 575, 817, 0);

                // The business name is the only text given a font name, TELTEVAN, and a 28-point
                // size. The address, GSTIN, mobile and email lines are stacked below it in
                // 15-point steps from y 769 to 724, all starting at x 133.
                OblazoPdf.DrawText(cb, "Bold", "TELTEVAN", "0,0,0", 28, 3, printFormat.voucher.FirstOrDefault().BusinessName, 133, 783, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 3, address, 133, 769, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 3, "GSTIN : ", 133, 754, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 3, "Mobile No. : ", 133, 739, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 3, "Email : ", 133, 724, 0);

                // The branch values start at x 200, to the right of the 12-point labels at x 133.
                // They fall back to an empty string when null.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3,   printFormat.voucher.FirstOrDefault().BranchGSTIN??"", 200, 754, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3,  printFormat.voucher.FirstOrDefault().BranchNum??"", 200, 739, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchEmail??"", 200, 724, 0);



                // Invoice fields fill the band between the rules at y 717 and 655. The left labels
                // start at x 33 and their values at x 117. The transport labels start at x 297,
                // just right of the vertical divider at x 295, and their values at x 375. The rows
                // are 15 points apart, from 705 down to 660.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 33, 705, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 33, 690, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 33, 675, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 33, 660, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 190, 660, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 297, 705, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 297, 690, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 297, 675, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 297, 660, 0);

                // billing address

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 33, 550, 0);
                // The bill-to labels sit below the wrapped address box, which spans y 565 to 595.
                // Their values are drawn later at x 85 to 90 and at x 235.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 33, 535, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 33, 520, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 165, 520, 0);



                // shipping address

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 298, 520, 0);
                // The consignee State and State Code labels are needed for both kinds of ship-to
                // party, so they are drawn outside the branch that chooses the party further down.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 520, 0);


                // Reverse charge is always printed as a fixed "No"; it is not read from any field.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No" , 120, 705, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber??"", 117, 690, 0);
                // Utility.ToDate converts VoucherDate to a date. It is printed as a two-digit day,
                // an abbreviated month name and a four-digit year.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 117, 675, 0);
                // BranchGSTCode printed here is the same value the footer compares with BGSTCode
                // to choose between IGST and CGST/SGST.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchState, 117, 660, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchGSTCode, 255, 660, 0);





                // TransporterName comes from the first print row. The vehicle, G/R and e-way bill
                // numbers come from the Vouchers row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().TransporterName??"", 375, 705, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber??"", 375, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber??"", 375, 675, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill??"", 375, 660, 0);


                // The bill-to parts are joined with ", " and " - " whatever their values, so a
                // null BAddress2 leaves ", , " between BAddress1 and BCity. The string is built
                // once and redrawn on later pages.
                string BAddress = printFormat.voucher.FirstOrDefault().BAddress1 + ", " + printFormat.voucher.FirstOrDefault().BAddress2 + ", " + printFormat.voucher.FirstOrDefault().BCity + " - " + printFormat.voucher.FirstOrDefault().BPincode;
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BillTo??"", 33, 600, 0);
                // The address is wrapped in 10-point Helvetica inside the box from x 33 to 294 and
                // y 565 to 595. That box lies left of the divider at x 295, between the party name
                // at 600 and the mobile line at 550.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BAddress, iTextSharp.text.FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 33, 565f, 294, 595, 10, 4);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BMobile??"", 90, 550, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTIN??"", 85, 535, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BState??"", 85, 520, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTCode??"", 235, 520, 0);
                // SAddress is reassigned in whichever branch runs, here and on each redrawn page.
                // Its text therefore always matches the party type that CashCustomerName selects.
                string SAddress="";
                // A non-blank CashCustomerName switches the consignee side to the walk-in customer
                // on the Vouchers row: name, address lines and mobile come from voucher, and
                // CashCity from the first print row. No GSTIN label or value is drawn in that
                // case. Otherwise the ShipTo party of the print row is shown, with its GSTIN. A
                // name made only of whitespace counts as blank.
                if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 550, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.CashCustomerName??"", 298, 600, 0);
                   
                     // The cash address has no pincode and ends with CashCity, which becomes empty
                     // when null. Null address lines still leave their ", " separators.
                     SAddress = voucher.CashAddress1 + ", " + voucher.CashAddress2 + ", " + (printFormat.voucher.FirstOrDefault().CashCity != null ? printFormat.voucher.FirstOrDefault().CashCity : "");
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(SAddress, iTextSharp.text.FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 298, 565, 575, 595, 10, 4);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile??"", 365, 550, 0);


                }
                else
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 550, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 298, 535, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().ShipTo??"", 298, 600, 0);
                    SAddress = printFormat.voucher.FirstOrDefault().SAddress1 + ", " + printFormat.voucher.FirstOrDefault().SAddress2 + ", " + printFormat.voucher.FirstOrDefault().SCity + " - " + printFormat.voucher.FirstOrDefault().SPincode;
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(SAddress, iTextSharp.text.FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 298, 565, 575, 595, 10, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SMobile??"", 365, 550, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTIN??"", 360, 535, 0);
                }

               
                // SState and SGSTCode come from the first print row in both branches, including
                // when a cash customer is shown above.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SState??"", 360, 520, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTCode??"", 500, 520, 0);
                
                // dispatch
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From : ", 33, 640, 0);

                // Dispatch From shows the first row's DispatchFrom. When that is null, an empty
                // string is drawn at the same spot.
                if (printFormat.voucher.FirstOrDefault().DispatchFrom != null)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().DispatchFrom, 115, 640, 0);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "", 115, 640, 0);
                }


                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Doc.No. : ", 450, 640, 0);

                // The Doc.No. value is the Other4 column of the Vouchers row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.Other4??"", 495, 640, 0);


                // These two headings label the halves split by the divider at x 295, bill-to on
                // the left and ship-to on the right. They sit in the row between the rules at 635
                // and 615.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Details of Receiver | Billed to", 155, 620, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Details of Consignee | Shipped to", 430, 620, 0);
                // The filled rectangle from y 500 to 515, across the full frame width, forms the
                // table's header band. It must be drawn before the white column titles, because
                // later drawing paints over earlier drawing; in the other order the titles would
                // be hidden under the fill.
                OblazoPdf.DrawRectangle(cb, "0,0,0", "0,0,0", 30, 500, 575, 500, 575, 515, 30, 515, 0.5f);
                // The column titles line up with the vertical rules drawn at x 65, 254, 315, 350,
                // 405, 445 and 504. S.No. takes 30–65, Description 65–254, HSN Code 254–315, Tax %
                // 315–350, UOM 350–405, Qty 405–445, Rate 445–504 and Amount 504–575.
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 0, "S.No.", 32, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 0, "Description", 70, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 2, "HSN Code", 309, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "Tax %", 331, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "UOM", 382, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "Qty", 425, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "Rate", 480, 503, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 2, "Amount", 570, 503, 0);

                // top is the baseline of the next item row. It starts 20 points below the band's
                // bottom edge at 500 and only falls, except for the reset to 480 after a page
                // break. It decides both where each row is drawn and when the page is full.
                int top = 480;
                // SerialNo counts rows across all pages; a page break does not reset it.
                int SerialNo = 1;
                foreach (var u in printFormat.voucher)
                {
                    // Each row draws its serial at x 47 and the other values just inside their
                    // columns' right-hand rules: HSN at 310, tax at 346, UOM at 400, Qty at 438,
                    // Rate at 502 and Amount at 570. Tax rate and quantity pass through Round(0);
                    // rate and amount pass through Round(2) and IndianCurrency.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, SerialNo.ToString(), 47, top, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, u.HSNCode != null ? u.HSNCode : "", 310, top, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, u.MetaTaxCategoryGST.Round(0) + " % ", 346, top, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, u.Variant != null ? u.Variant : "", 400, top, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, u.Quantity.Round(0).ToString(), 438, top, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, u.Rate.Round(2).IndianCurrency(), 502, top, 0);
                    // The Amount column shows each row's TaxableAmount, not a tax-inclusive value.
                    // Tax appears only in the footer totals.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 2, u.TaxableAmount.Round(2).IndianCurrency(), 570, top, 0);

                    // item name
                    string item = u.ItemName + " " + u.Remark;

                    // Descriptions shorter than 28 characters fit on one line and move top down by
                    // 12; the count includes the space added before Remark. Longer ones are
                    // wrapped in a box from x 68 to 255 and from y top - 20 to top + 10, and move
                    // top down by 24. With top at 480, a short row leaves 468 and a long one
                    // leaves 456, its box spanning 460 to 490.
                    if (item.Length < 28)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 0, u.ItemName + " " + u.Remark, 68, top, 0);
                        top = top - 12;
                    }
                    else
                    {
                        // The wrap box ends at x 255, just past the Description column's rule at
                        // 254, which keeps wrapped text clear of the HSN column.
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item, iTextSharp.text.FontFactory.GetFont("Helvetica", 11, iTextSharp.text.Font.NORMAL))), 68, top-20, 255, top+10, 11, 4);

                        top = top - 24;
                    }


                    // SerialNo is advanced before the page check, so the first row on a new page
                    // carries the next number. With only short rows, top after n rows is 480 -
                    // 12n. The 38th row takes it to 24, below 30, so a page holds at most 38 short
                    // rows.
                    SerialNo++;


                    // The page is full once the next line would fall below y 30. Before the page
                    // break, the column lines and frame are closed down to y 38 on the current
                    // page. The header, addresses and column band are then redrawn on the new
                    // page, and top restarts at 480.
                    if (top < 30)
                    {

                        //lines dat buttom data
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 65, 500, 65, footerTop - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 254, 500, 254, footerTop - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 315, 500, 315, footerTop - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 350, 500, 350, footerTop - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 405, 500, 405, footerTop - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 445, 500, 445, footerTop - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 504, 500, 504, footerTop - 212);

                        // The outer frame on the page being left has its top edge at 811, its
                        // sides from 811 down to 38 and its bottom edge at 38, which is footerTop
                        // - 212.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 811, 575, 811);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 811, 30, footerTop - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, footerTop-212, 575, footerTop - 212);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 575, 811, 575, footerTop - 212);

                        // These are the header separators: a rule at y 717 under the business
                        // block, and the divider at x 295 in two spans that skip the dispatch row
                        // between 655 and 635. Horizontal rules at 655, 635, 615, 515 and 500
                        // bound the dispatch row, the party headings and the column band.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 717, 555, 717);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 295, 717, 295, 655);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 295, 635, 295, 515);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 655, 575, 655);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 635, 575, 635);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 635, 575, 635);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 615, 575, 615);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 515, 575, 515);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 500, 575, 500);

                        // Everything drawn after NewPage lands on the new page. The page being
                        // left therefore has to be closed off with all its lines before this call.
                        doc.NewPage();
                        // After a page break, items continue from 480, just under the column
                        // header band at 500–515, as on the first page.
                        top = 480;

                        if (fileexist == 1)
                        {
                            OblazoPdf.DrawImage(writer, @"Icons\banaraslogo.png", 38, 735, 80, 80);
                        }
                        // From here to the end of this block, the first-page header is drawn again
                        // with the same calls. A change to the header layout has to be made here,
                        // on the first page, and in the footer-page block below.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printFormat.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 819, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 575, 817, 0);

                        OblazoPdf.DrawText(cb, "Bold", "TELTEVAN", "0,0,0", 28, 3, printFormat.voucher.FirstOrDefault().BusinessName, 133, 783, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 3, address, 133, 769, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 3, "GSTIN : ", 133, 754, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 3, "Mobile No. : ", 133, 739, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 3, "Email : ", 133, 724, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchGSTIN??"", 200, 754, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchNum??"", 200, 739, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchEmail??"", 200, 724, 0);



                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 33, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 33, 690, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 33, 675, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 33, 660, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 190, 660, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 297, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 297, 690, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 297, 675, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 297, 660, 0);

                        // billing address

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 33, 550, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 33, 535, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 33, 520, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 165, 520, 0);

                        // shipping address

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 298, 520, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 520, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 120, 705, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber??"", 117, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 117, 675, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchState, 117, 660, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchGSTCode, 255, 660, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().TransporterName != null ?  printFormat.voucher.FirstOrDefault().TransporterName : "", 375, 705, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber??"", 375, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber??"", 375, 675, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill??"", 375, 660, 0);



                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BillTo??"", 33, 600, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BAddress, iTextSharp.text.FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 33, 565f, 294, 595, 10, 4);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BMobile??"", 90, 550, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTIN??"", 85, 535, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BState??"", 85, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTCode??"", 235, 520, 0);

                        // The same test chooses the consignee side on every new page, so a cash
                        // customer's details are repeated on each page.
                        if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 550, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.CashCustomerName??"", 298, 600, 0);
                            SAddress = voucher.CashAddress1 + ", " + voucher.CashAddress2 + ", " + (printFormat.voucher.FirstOrDefault().CashCity != null ? printFormat.voucher.FirstOrDefault().CashCity : "");
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(SAddress, iTextSharp.text.FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 298, 565, 575, 595, 10, 4);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile??"", 365, 550, 0);


                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 550, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 298, 535, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().ShipTo??"", 298, 600, 0);
                             SAddress = printFormat.voucher.FirstOrDefault().SAddress1 + ", " + printFormat.voucher.FirstOrDefault().SAddress2 + ", " + printFormat.voucher.FirstOrDefault().SCity + " - " + printFormat.voucher.FirstOrDefault().SPincode;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(SAddress, iTextSharp.text.FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 298, 565, 575, 595, 10, 4);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SMobile??"", 365, 550, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTIN??"", 360, 535, 0);
                        }
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SState??"", 360, 520, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTCode??"", 500, 520, 0);
                        // dispatch
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From : ", 33, 640, 0);
                        if (printFormat.voucher.FirstOrDefault().DispatchFrom != null)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().DispatchFrom, 115, 640, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "", 115, 640, 0);
                        }


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Doc.No. : ", 450, 640, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.Other4??"", 495, 640, 0);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Details of Receiver | Billed to", 155, 620, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Details of Consignee | Shipped to", 430, 620, 0);
                        // The band and its white titles are redrawn last, so the next rows start
                        // at 480 under a complete table header.
                        OblazoPdf.DrawRectangle(cb, "0,0,0", "0,0,0", 30, 500, 575, 500, 575, 515, 30, 515, 0.5f);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 0, "S.No.", 32, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 0, "Description", 70, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 2, "HSN Code", 309, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "Tax %", 331, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "UOM", 382, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "Qty", 425, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "Rate", 480, 503, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 2, "Amount", 570, 503, 0);


                    }

                }
                // The footer needs the area from y 250 down to 38. If the last item line has gone
                // below 250, the current page is closed with its frame and a fresh page is started
                // carrying only the header. The totals are then drawn on that new page. Without
                // this check, the totals would print over the items.
                if (top < footerTop)
                {
                    //lines dat buttom data
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 65, 500, 65, footerTop - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 254, 500, 254, footerTop - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 315, 500, 315, footerTop - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 350, 500, 350, footerTop - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 405, 500, 405, footerTop - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 445, 500, 445, footerTop - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 504, 500, 504, footerTop - 212);

                    // The outer frame and header rules close the page being left, just as at the
                    // mid-table page break, with the sides ending at 38.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 811, 575, 811);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 811, 30, footerTop - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, footerTop - 212, 575, footerTop - 212);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 575, 811, 575, footerTop - 212);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 717, 575, 717);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 295, 717, 295, 655);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 295, 635, 295, 515);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 655, 575, 655);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 635, 575, 635);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 635, 575, 635);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 615, 575, 615);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 515, 575, 515);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 500, 575, 500);

                    // The new page gets the full header and column band but no item rows. The
                    // footer below is then drawn on it, so its columns stay empty from 480 down to
                    // 250. With only short rows on the last page, top is 480 - 12n: 19 rows leave
                    // 252 and the footer fits, while 20 leave 240 and push the footer onto a page
                    // of its own.
                    doc.NewPage();
                    
                    if (fileexist == 1)
                    {
                        OblazoPdf.DrawImage(writer, @"Icons\banaraslogo.png", 38, 735, 80, 80);
                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, printFormat.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 819, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 575, 817, 0);

                    OblazoPdf.DrawText(cb, "Bold", "TELTEVAN", "0,0,0", 28, 3, printFormat.voucher.FirstOrDefault().BusinessName, 133, 783, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 3, address, 133, 769, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 3, "GSTIN : ", 133, 754, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 3, "Mobile No. : ", 133, 739, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 3, "Email : ", 133, 724, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchGSTIN??"", 200, 754, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchNum??"", 200, 739, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, printFormat.voucher.FirstOrDefault().BranchEmail??"", 200, 724, 0);



                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charges : ", 33, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No : ", 33, 690, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 33, 675, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 33, 660, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 190, 660, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 297, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 297, 690, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 297, 675, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No. : ", 297, 660, 0);

                    // billing address

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 33, 550, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 33, 535, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 33, 520, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 165, 520, 0);

                    // shipping address

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 298, 520, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 520, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "No", 120, 705, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber??"", 117, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 117, 675, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchState, 117, 660, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BranchGSTCode, 255, 660, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().TransporterName != null ? printFormat.voucher.FirstOrDefault().TransporterName : "", 375, 705, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber??"", 375, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportDocNumber??"", 375, 675, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.EwayBill??"", 375, 660, 0);



                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BillTo??"", 33, 600, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BAddress, iTextSharp.text.FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 33, 565f, 294, 595, 10, 4);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BMobile??"", 90, 550, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTIN??"", 85, 535, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BState??"", 85, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().BGSTCode??"", 235, 520, 0);

                    if (!string.IsNullOrWhiteSpace(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 550, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, voucher.CashCustomerName??"", 298, 600, 0);
                        SAddress = voucher.CashAddress1 + ", " + voucher.CashAddress2 + ", " + (printFormat.voucher.FirstOrDefault().CashCity != null ? printFormat.voucher.FirstOrDefault().CashCity : "");
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(SAddress, iTextSharp.text.FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 298, 565, 575, 595, 10, 4);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.CashMobile??"", 365, 550, 0);


                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 550, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 298, 535, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().ShipTo??"", 298, 600, 0);
                         SAddress = printFormat.voucher.FirstOrDefault().SAddress1 + ", " + printFormat.voucher.FirstOrDefault().SAddress2 + ", " + printFormat.voucher.FirstOrDefault().SCity + " - " + printFormat.voucher.FirstOrDefault().SPincode;
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(SAddress, iTextSharp.text.FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 298, 565, 575, 595, 10, 4);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SMobile??"", 365, 550, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTIN??"", 360, 535, 0);
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SState??"", 360, 520, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().SGSTCode??"", 500, 520, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dispatch From : ", 33, 640, 0);
                    if (printFormat.voucher.FirstOrDefault().DispatchFrom != null)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().DispatchFrom, 115, 640, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "", 115, 640, 0);
                    }


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Doc.No. : ", 450, 640, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.Other4??"", 495, 640, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Details of Receiver | Billed to", 155, 620, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Details of Consignee | Shipped to", 430, 620, 0);
                    OblazoPdf.DrawRectangle(cb, "0,0,0", "0,0,0", 30, 500, 575, 500, 575, 515, 30, 515, 0.5f);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 0, "S.No.", 32, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 0, "Description", 70, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 2, "HSN Code", 309, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "Tax %", 331, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "UOM", 382, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "Qty", 425, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 1, "Rate", 480, 503, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 11, 2, "Amount", 570, 503, 0);


                }

                // On the page that carries the footer, the column rules stop at footerTop - 20 =
                // 230, the bottom of the Total row, so the total quantity and amount sit in their
                // columns. The rule at x 350 runs on to footerTop - 114 = 136, because it is also
                // the left edge of the tax summary block.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 65, 500, 65, footerTop - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 254, 500, 254, footerTop - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 315, 500, 315, footerTop - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 350, 500, 350, footerTop - 114);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 405, 500, 405, footerTop - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 445, 500, 445, footerTop - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 504, 500, 504, footerTop - 20);

                // The frame and header rules for the last page are drawn here, whether that page
                // holds item rows or only the header.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 811, 575, 811);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 811, 30, footerTop - 212);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, footerTop - 212, 575, footerTop - 212);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 575, 811, 575, footerTop - 212);

                OblazoPdf.DrawLine(cb, "0,0,0", 1, 295, 717, 295, 655);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 295, 635, 295, 515);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 717, 575, 717);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 655, 575, 655);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 635, 575, 635);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 635, 575, 635);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 615, 575, 615);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 515, 575, 515);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 500, 575, 500);

                // The footer rows are bounded by these rules: 250 is the top of the Total row, 230
                // its bottom, and 136 the bottom of the Total Amount box. The rule drawn next, at
                // 118, closes the amount-in-words row, whose text sits at 123.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, footerTop, 575, footerTop);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, footerTop - 20, 575, footerTop - 20);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, footerTop - 114, 575, footerTop - 114);



                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, footerTop - 132, 575, footerTop - 132);
                // The Total row sums the quantity into the Qty column and the taxable amount into
                // the Amount column. Both sums cover all print rows, not just those on the last
                // page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total", 70, footerTop - 17, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, printFormat.voucher.Sum(o => o.Quantity).Round(0).ToString() + "", 438, footerTop - 17, 0);


                // N2 gives two decimals with the current culture's group separators, unlike the
                // IndianCurrency formatting used in the rows. MidpointRounding.AwayFromZero makes
                // 0.005 round to 0.01 rather than to the even 0.00.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printFormat.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, footerTop - 17, 0);
                // Summary labels at x 375, with values at x 570, run down in 15-point steps from
                // footerTop - 32 (218) to footerTop - 92 (158). The bank details on the left use
                // the same rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, footerTop - 32, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printFormat.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, footerTop - 32, 0);
                // Sum collects the gross payable from the line sums. Its only use is to derive the
                // round-off shown below.
                decimal Sum = 0;
   
                // Comparing the buyer's state code with the branch's decides the tax split.
                // Different codes give IGST on one row; equal codes give CGST and SGST on two
                // rows. Two null codes also count as equal, since null strings compare equal.
                if (printFormat.voucher.FirstOrDefault().BGSTCode != printFormat.voucher.FirstOrDefault().BranchGSTCode)
                {
                    
                    // In the IGST case the gross is rebates + IGST + TCS + taxable amount. For
                    // example, a taxable 1000.00 with IGST 180.00 and no TCS or rebates gives
                    // 1180.00.
                    Sum = printFormat.voucher.Sum(o => o.Rebate2Amount) + printFormat.voucher.Sum(o => o.Rebate1Amount) + printFormat.voucher.Sum(o => o.IAmt) + printFormat.voucher.Sum(o => o.TAmt) + printFormat.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, footerTop - 47, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printFormat.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, footerTop - 47, 0);
                }
                else
                {
                    // In the CGST/SGST case the gross uses SAmt and CAmt in place of IAmt; the
                    // other terms match the IGST case.
                    Sum = printFormat.voucher.Sum(o => o.Rebate2Amount) + printFormat.voucher.Sum(o => o.SAmt) + printFormat.voucher.Sum(o => o.CAmt) + printFormat.voucher.Sum(o => o.TAmt) + printFormat.voucher.Sum(o => o.TaxableAmount) + printFormat.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, footerTop - 47, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printFormat.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, footerTop - 47, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, footerTop - 62, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(printFormat.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, footerTop - 62, 0);
                }
                // TCS is shown in both cases and is formatted with Round(2) and IndianCurrency
                // rather than N2.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, footerTop - 77, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, printFormat.voucher.Sum(o => o.TAmt).Round(2).IndianCurrency(), 570, footerTop - 77, 0);
                // Round off is Sum rounded to a whole number minus Sum rounded to two decimals,
                // both away from zero. Sum 1180.50 gives 1181 - 1180.50 = 0.50. Sum 1180.49 gives
                // 1180 - 1180.49 = -0.49. Sum 1180.456 gives 1180 - 1180.46 = -0.46.
                decimal round = (Math.Round(Sum, MidpointRounding.AwayFromZero) - Math.Round(Sum, 2, MidpointRounding.AwayFromZero));

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, footerTop - 92, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(round, 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, footerTop - 92, 0);
                // A filled box from y 136 to 155 holds Total Amount in white text at 141. As with
                // the column band, the box has to be drawn before the text.
                OblazoPdf.DrawRectangle(cb, "0,0,0", "0,0,0", 350, footerTop - 95, 575, footerTop - 95, 575, footerTop - 114, 350, footerTop - 114, 0.5f);
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 12, 0, "Total Amount", 375, footerTop - 109, 0);
                // The printed total is voucher.Amount from the Vouchers row, not Sum plus the
                // round-off, so this code does not tie the two together. The amount in words on
                // the next line uses the same Amount.
                OblazoPdf.DrawText(cb, "Bold", "", "255,255,255", 12, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 570, footerTop - 109, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : Rs. " + ConvertAmount(voucher.Amount), 40, footerTop - 127, 0);
                // Bank details fill the left side of the footer on the same rows as the tax
                // summary. The labels sit at x 40, and the values, from the first print row's
                // Bank1 fields, at x 160.
                OblazoPdf.DrawText(cb, "Bold,underline", "", "0,0,0", 10, 0, "Bank Details - ", 40, footerTop - 32, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 40, footerTop - 47, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 40, footerTop - 62, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch : ", 40, footerTop - 77, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 40, footerTop - 92, 0);
                //column 
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().Bank1Name??"", 160, footerTop - 47, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().Bank1AccountNumber??"", 160, footerTop - 62, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().Bank1Branch??"", 160, footerTop - 77, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, printFormat.voucher.FirstOrDefault().Bank1IFSC??"", 160, footerTop - 92, 0);
                // The terms sit below the rule at 118: the heading at 108 and three numbered lines
                // at 93, 78 and 63 on the left. The certification line and "For" business name are
                // on the right.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 45, footerTop - 142, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 570, footerTop - 142, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + printFormat.voucher.FirstOrDefault().BusinessName, 570, footerTop - 157, 0);
                // The signature image is placed at x 480, y 65 (footerTop - 185), with the
                // arguments 80 and 25. That puts it between the business name line at 93 and
                // "Authorised Signatory" at 48.
                if(fileexistsign == 1)
                {
                    OblazoPdf.DrawImage(writer, @"Icons\rs-sign.jpeg", 480, footerTop - 185, 80, 25);
                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 570, footerTop - 202, 0);
                // This credit line is drawn at y 28, below the frame's bottom edge at 38.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 35, footerTop - 222, 0);
                
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. Goods once sold can not be taken back or exchange.", 38, footerTop - 157, 0);
                // The jurisdiction line names the branch city from the first print row; a null
                // city leaves just the surrounding words.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. All disputes subject to " + printFormat.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 38, footerTop - 172, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "3. Interest will be changed @ 18% p.a. if payment is not made at the time of Due Date.", 38, footerTop - 187, 0);



                // Setting CloseStream to false keeps memoryStream open when doc.Close runs.
                // doc.Close writes the rest of the PDF into the stream, so the bytes must be read
                // after it; calling ToArray before Close would return an unfinished file.
                writer.CloseStream = false;
                doc.Close();
                byte[] bytes = memoryStream.ToArray();
                // The returned array is the complete PDF. The connection is released as the using
                // block exits.
                return bytes;
            }
        }
    }
}
