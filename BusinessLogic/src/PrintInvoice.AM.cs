/*
 * Builds a one-document PDF invoice for a single voucher and returns it as a byte array. The
 * voucher row is read from the Vouchers table, and GetVoucher supplies item rows plus the footer
 * tax lists. iTextSharp draws the page through OblazoPdf helpers at fixed coordinates: watermark
 * and logos, business header, invoice and transport details, bill-to and ship-to blocks, then the
 * item table. When rows run past the bottom, the grid is closed, a new page starts and the same
 * header is drawn again. The last page gets the totals, tax footer, bank details, amount in words
 * and signature text.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Reads the voucher whose Id is id over the connection that Utility.GetDbConnectionString
        /// builds from Request. CopyName is printed at the top right of every page. The returned
        /// bytes are the whole finished PDF, taken from memory after the document is closed.
        /// </summary>
        public static Byte[] AM(String id, HttpRequestMessage Request, String CopyName)
        {
            // The using block disposes the connection once the PDF bytes are taken. Dapper opens a
            // closed connection for each query and closes it afterwards, so no explicit Open call
            // is needed.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Id is passed as a Dapper parameter rather than pasted into the SQL. result is
                // the voucher header row and supplies the invoice number, date, transport fields,
                // cash customer fields, stored round off and total amount drawn below.
                // FirstOrDefault yields null when no row matches.
                Voucher result = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // pf.voucher holds one row per item and also carries the branch, party,
                // transporter and bank fields read for the header. pf.BGST and pf.AGST are the
                // lists of named amounts printed in the footer above and below the GST lines.
                PrintFormat pf = GetVoucher(id, db);
                var invariantCulture = new System.Globalization.CultureInfo("hi-IN");
                // A4 is about 595 by 842 points. Every drawing call below writes straight to
                // direct content at absolute coordinates measured from the bottom-left corner, so
                // the 15-point margins do not move any of them.
                var document = new iTextSharp.text.Document(PageSize.A4, 15f, 15f, 15f, 15f);
                MemoryStream memoryStream = new MemoryStream();
                // The writer is bound to memoryStream before Open, so every page goes into memory
                // and nothing is written to disk.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);

                // The document has to be open before writer.DirectContent can be drawn on.
                document.Open();
                // Get instance of Direct content to draw borders
                PdfContentByte cb = writer.DirectContent;

                //------------------- Only for Logo ,Watermark and title--------------------------

                int HasWaterMark = File.Exists("Icons\\AMWaterMark.png") ? 1 : 0;
                // Each image's existence is checked once here, and the 0/1 flag is reused on every
                // later page instead of probing the file again. The relative path resolves against
                // the process's current directory.
                if (HasWaterMark == 1)
                {
                    // The watermark is painted first and covers almost the whole page (590 by 830
                    // from the origin), so all text and lines drawn afterwards sit on top of it.
                    OblazoPdf.DrawImage(writer, "Icons\\AMWaterMark.png",0f,0f,590,830);
                }
                int HasSign = File.Exists("Icons\\AM.png") ? 1 : 0;
                if (HasSign == 1)
                {
                    // This image is a 565-point-wide band at y 703 with height 40, so it spans 703
                    // to 743, just above the 700 horizontal rule. Continuation pages place it at
                    // 700.
                    OblazoPdf.DrawImage(writer, "Icons\\AM.png", 20,703, 565,40);
                }

                int HasLogo = File.Exists("Icons\\AMLogo.png") ? 1 : 0;
                if (HasLogo == 1)
                {
                    // First-page logo is 60 by 60 at (40, 730). Continuation pages use a smaller
                    // 50 by 50 logo at (60, 740).
                    OblazoPdf.DrawImage(writer, "Icons\\AMLogo.png",40,730,60,60);
                }
                // The series text is upper-cased after a null check and drawn at x 305 with the
                // argument 1. The same pairing of 1 with mid-column x values recurs throughout,
                // while 2 pairs with x near the right border and 0 with left-hand x values.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, (pf.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 305,800,0);
                // CopyName is anchored at x 582, beside the 585 right border, with the argument 2.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : " + pf.voucher.FirstOrDefault().BranchGSTIN, 23,805,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0,"E-mail : " + pf.voucher.FirstOrDefault().BranchEmail, 23,793,0);

                //------------Business Name-----------------
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23,1,pf.voucher.FirstOrDefault().BusinessName ?? "", 305,770,0);

                // The branch address is built as "Add1, Add2 City-Pincode, State(GSTCode)". Null
                // parts become empty strings in C# concatenation, so missing fields leave bare
                // separators rather than failing.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, pf.voucher.FirstOrDefault().BranchAdd1 + ", " + pf.voucher.FirstOrDefault().BranchAdd2 + " " + pf.voucher.FirstOrDefault().BranchCity + "-" + pf.voucher.FirstOrDefault().BranchPincode + ", " + pf.voucher.FirstOrDefault().BranchState + "(" + pf.voucher.FirstOrDefault().BranchGSTCode +")", 305, 757,0);

                // The style string here is lower-case "bold", while the other calls use "Bold".
                // How OblazoPdf treats the case of this argument is decided inside that helper.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + pf.voucher.FirstOrDefault().BranchNum, 305,745,0);

                // Left detail column: bold labels at x 23 and values at x 105, in rows from 685
                // down to 625 in steps of 15. All of them sit between the 700 and 617 horizontal
                // rules.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         ", 23,685,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.FormatedNumber, 105,685,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23,670,0);
                // Utility.ToDate converts the stored VoucherDate before it is formatted as day,
                // abbreviated month name and four-digit year. The month name follows the current
                // culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Utility.ToDate(result.VoucherDate).ToString("dd-MMM-yyyy"), 105, 670,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23,655,0);
                // The reverse-charge value is the fixed text ": No", whatever the voucher holds.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105,655,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23,640,0);
                // GR/RR and PO values come from the Vouchers row: TransportDocNumber and Other4.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.TransportDocNumber, 105,640,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23,625,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + result.Other4, 105, 625,0);

                // Right detail column mirrors the left: labels at x 303 and values at x 375, on
                // the same five rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 303,685,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + pf.voucher.FirstOrDefault().TransporterName, 375, 685,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 303,670,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.TransportVehicleNumber, 375,670,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 303,655,0);
                // Station is drawn as a label with an empty value.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 375, 655,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 303,640,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.EwayBill, 375,640,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 303,625,0);
                // Payment mode comes from result.Other3.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + result.Other3, 375, 625,0);

                // The bill-to block runs from 605 down to 525 on the left half (x 23), above the
                // 520 rule.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23,605,0);
                

                //// mobile for Bill To party 
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23,545,0);
                // Bill-to labels for mobile, GSTIN and state are drawn here. Their values follow
                // further down at x 80 or 75, so a label can be changed without moving the value.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23,535,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ",  23, 525,0);

                // Ship-to labels use the same y values at x 303, so both party blocks line up row
                // by row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 303,605,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 303,545,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 303,535,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ",  303, 525,0);

                //// Party Mailing Address

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BillTo ?? "", 23,595,0);
                // The first address line goes through a column box (x 23 to 253, y 575 to 595,
                // leading 10) rather than a single line, so a long line can wrap onto a second
                // row. A null value prints ", ".
                OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(pf.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 23,575, 253, 595,10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BAddress2 ?? "", 23,565,0);
                // City and pincode are joined with " - "; a null on either side leaves only the
                // dash.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BCity + " - " + pf.voucher.FirstOrDefault().BPincode, 23,555,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BMobile ?? "", 80,545,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BGSTIN ?? "", 75,535,0);
                // Prints "State (Code)". BState falls back to an empty string, while a null
                // BGSTCode leaves empty brackets.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (pf.voucher.FirstOrDefault().BState ?? "") + " (" + pf.voucher.FirstOrDefault().BGSTCode + ")", 75, 525,0);
                
                // A non-empty CashCustomerName switches the ship-to block to the cash customer.
                // Name, address lines and mobile come from the Vouchers row, while city, pincode,
                // GSTIN and state come from pf's first row.
                if (!String.IsNullOrEmpty(result.CashCustomerName))
                {
                    //// Party Mailing Address

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.CashCustomerName ?? "", 303,595,0);
                    // Same wrapping box as the bill-to address, moved to the right half (x 303 to
                    // 580).
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(result.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 303, 575,580,595,10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.CashAddress2 ?? "", 303,565,0);
                    // Cash city and pincode are read from pf rather than result, unlike the name
                    // and address above them.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().CashCity + " - " + pf.voucher.FirstOrDefault().CashPincode, 303,555,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.CashMobile ?? "", 360,545,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().CashCustGSTIN ?? "", 355, 535,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().CashPartyState + " (" + pf.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 355, 525,0);
                }
                else
                {
                    //// Party Mailing Address

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().ShipTo ?? "", 303,595,0);
                    // Without a cash customer, the ship-to fields all come from pf's first row and
                    // use the same positions as the cash branch.
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(pf.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 303, 575,580,595,10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SAddress2 ?? "", 303,565,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SCity + " - " + pf.voucher.FirstOrDefault().SPincode, 303,555,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SMobile ?? "", 360,545,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SGSTIN ?? "", 355, 535,0);
                    // SState has no null fallback here, unlike BState on the bill-to side. A null
                    // state leaves only " (Code)".
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SState + " (" + pf.voucher.FirstOrDefault().SGSTCode + ")", 355, 525,0);
                }
                //// Values of Item Table Header
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40,505,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60,505,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Tax %", 275,505,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code ", 321,505,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 387,505,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 445,505,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 495,505,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553,505,0);
                // The first item baseline is 485, 15 points under the header rule at 500. It is
                // reset to the same value after each page break.
                int itemyPosition = 485;
                // The serial number shown is this running counter, not the row's Serial field, so
                // it stays 1, 2, 3 with no gaps.
                int itemSno = 1;
                // totalRoundOff starts at zero and is set only after the footer amounts are
                // summed.
                decimal totalRoundOff = 0;

                // Rows are printed in ascending Serial order. The header fields above use
                // FirstOrDefault on the unsorted list, so they come from whichever row GetVoucher
                // returned first.
                foreach (VoucherPrint item in pf.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, itemSno.ToString(), 40,itemyPosition,0);
                    // The tax category is passed to Extensions.Round with 0 decimals before it is
                    // shown in the Tax % column.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Extensions.Round(item.MetaTaxCategoryGST,0).ToString() ?? "", 275, itemyPosition,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, item.HSNCode ?? "", 321,itemyPosition,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, item.Variant ?? "", 387,itemyPosition,0);
                    // Quantity is rounded to 3 places with midpoint away from zero, then formatted
                    // N3. For example 2.0005 becomes 2.001, shown with group separators from the
                    // current culture. The argument 2 with x 465 sets it against the 470 column
                    // line.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Quantity, 3, MidpointRounding.AwayFromZero).ToString("N3"), 465, itemyPosition,0);
                    // Rate is rounded to 2 places the same way. For example 10.125 becomes 10.13.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(item.Rate, 2, MidpointRounding.AwayFromZero).ToString("N2"), 515, itemyPosition,0);
                    // The amount is rounded to 2 places by Extensions.Round and then formatted by
                    // Extensions.IndianCurrency, against the 585 border.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Extensions.IndianCurrency(Extensions.Round(item.Amount, 2)), 580,itemyPosition,0);

                    //--------------- Item Name with Dynamic positioning -------------------
                    if (item.ItemName.Length <= 45)
                    {
                        // Names of up to 45 characters take one 10-point row. The row's other
                        // columns were already drawn at the same y before the step down.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, item.ItemName, 58,itemyPosition,0);
                        itemyPosition -= 10;
                    }
                    else { 
                    
                        // Longer names go into a 197-point-wide column box from itemyPosition+10
                        // down to itemyPosition-10, giving two 10-point lines. The cursor then
                        // drops 20 instead of 10. For example, a long name at 485 sends the next
                        // row to 465.
                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(item.ItemName, FontFactory.GetFont("Helvetica", 10, 0))), 58, itemyPosition+10, 255, itemyPosition-10, 10,Element.ALIGN_TOP);
                        itemyPosition -= 20;
                    }
                    // The counter moves on after the row is fully drawn, so the first row shows 1.
                    itemSno++;
                    // Once the cursor drops below 25, the next row would cross the 22 bottom
                    // border. This page is closed with its grid and the remaining rows continue on
                    // a new page. The check runs after the row is drawn, so the row that crosses
                    // it is already on this page.
                    if (itemyPosition < 25)
                    {
                        // ----------Cell LINE------------------------------
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55,520, 55, 22);
                        // On an overflow page the column separators run the full table height,
                        // from 520 down to the 22 border, because no totals area is reserved.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 255,520, 255, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 290,520, 290, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 355,520, 355, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420,520, 420, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470,520, 470, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520,520, 520, 22);
                        // The vertical rule at x 300 splits the detail and party sections into
                        // left and right halves between 700 and 520.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 300 , 700, 300 , 520);

                        // Horizontal rules: 700 under the heading band, 617 under the
                        // invoice/transport details, 520 under the party blocks and 500 under the
                        // item header.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 700, 585 , 700);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 617, 585 , 617);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 520, 585 , 520);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 500, 585 , 500);

                        // Page Border
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 815, 585 , 815);
                        // The page border is the rectangle x 20 to 585, y 22 to 815, drawn as four
                        // separate lines.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 815, 20 , 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 22, 585 , 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585 , 815, 585 , 22);
                        //--------------------Both borders --------------------
                        document.NewPage();
                        // The cursor is reset before the repeated header is drawn, so the next
                        // item lands at 485 on the new page.
                        itemyPosition = 485;
                        if (HasWaterMark == 1)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\AMWaterMark.png",0f,0f,590,830);
                        }
                        if (HasSign == 1)
                        {
                            // Continuation pages draw the band at y 700 instead of the first
                            // page's 703.
                            OblazoPdf.DrawImage(writer, "Icons\\AM.png", 20,700, 565,40);
                        }

                        if (HasLogo == 1)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\AMLogo.png",60,740,50,50);
                        }
                // The heading, details, party blocks and column header drawn from here on repeat
                // the first-page code exactly. Any layout change has to be made in this copy, the
                // first-page copy and the post-loop copy.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, (pf.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 305,800,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : " + pf.voucher.FirstOrDefault().BranchGSTIN, 23,805,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0,"E-mail : " + pf.voucher.FirstOrDefault().BranchEmail, 23,793,0);

                //------------Business Name-----------------
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23,1,pf.voucher.FirstOrDefault().BusinessName ?? "", 305,770,0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, pf.voucher.FirstOrDefault().BranchAdd1 + ", " + pf.voucher.FirstOrDefault().BranchAdd2 + " " + pf.voucher.FirstOrDefault().BranchCity + "-" + pf.voucher.FirstOrDefault().BranchPincode + ", " + pf.voucher.FirstOrDefault().BranchState + "(" + pf.voucher.FirstOrDefault().BranchGSTCode +")", 305,757,0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + pf.voucher.FirstOrDefault().BranchNum, 305,745,0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         ", 23,685,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.FormatedNumber, 105,685,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23,670,0);
                // Same date conversion and format as the first page.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Utility.ToDate(result.VoucherDate).ToString("dd-MMM-yyyy"), 105, 670,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23,655,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105,655,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23,640,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.TransportDocNumber, 105,640,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23,625,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + result.Other4, 105, 625,0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 303,685,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + pf.voucher.FirstOrDefault().TransporterName, 375, 685,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 303,670,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.TransportVehicleNumber, 375,670,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 303,655,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 375, 655,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 303,640,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.EwayBill, 375,640,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 303,625,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + result.Other3, 375, 625,0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23,605,0);

                //// mobile for Bill To party 
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23,545,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23,535,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ",  23, 525,0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 303,605,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 303,545,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 303,535,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ",  303, 525,0);

                //// Party Mailing Address

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BillTo ?? "", 23,595,0);
                OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(pf.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 23,575, 253, 595,10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BAddress2 ?? "", 23,565,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BCity + " - " + pf.voucher.FirstOrDefault().BPincode, 23,555,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BMobile ?? "", 80,545,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BGSTIN ?? "", 75,535,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (pf.voucher.FirstOrDefault().BState ?? "") + " (" + pf.voucher.FirstOrDefault().BGSTCode + ")", 75, 525,0);
                
                // Same cash-customer switch as the first page, so continuation pages show the same
                // ship-to party.
                if (!String.IsNullOrEmpty(result.CashCustomerName))
                {
                    //// Party Mailing Address

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.CashCustomerName ?? "", 303,595,0);
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(result.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 303, 575,580,595,10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.CashAddress2 ?? "", 303,565,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().CashCity + " - " + pf.voucher.FirstOrDefault().CashPincode, 303,555,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.CashMobile ?? "", 360,545,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().CashCustGSTIN ?? "", 355, 535,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().CashPartyState + " (" + pf.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 355, 525,0);
                }
                else
                {
                    //// Party Mailing Address

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().ShipTo ?? "", 303,595,0);
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(pf.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 303, 575,580,595,10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SAddress2 ?? "", 303,565,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SCity + " - " + pf.voucher.FirstOrDefault().SPincode, 303,555,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SMobile ?? "", 360,545,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SGSTIN ?? "", 355, 535,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SState + " (" + pf.voucher.FirstOrDefault().SGSTCode + ")", 355, 525,0);
                }
                        // The column header is redrawn on each new page so that carried-over rows
                        // sit under labels.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Tax %", 275, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code ", 321, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 387, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 445, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 495, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 505, 0);
                    }
                }

                // The totals and footer occupy roughly 195 down to 22. If the last item row went
                // below 200, this page is closed with a full-height grid and the footer moves to a
                // fresh page whose table area stays empty. Otherwise the footer is drawn on the
                // current page.
                if (itemyPosition < 200)
                    {
                        // ----------Cell LINE------------------------------
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55,520, 55, 22);
                        // These separators reach the bottom border, matching the in-loop overflow
                        // page.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 255,520, 255, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 290,520, 290, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 355,520, 355, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420,520, 420, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470,520, 470, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520,520, 520, 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 300 , 700, 300 , 520);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 700, 585 , 700);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 617, 585 , 617);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 520, 585 , 520);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 500, 585 , 500);

                        // Page Border
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 815, 585 , 815);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 815, 20 , 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 22, 585 , 22);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585 , 815, 585 , 22);
                        //--------------------Both borders --

                        document.NewPage();
                        // The new page gets the same images as the in-loop continuation pages,
                        // using the flags computed at the start.
                        if (HasWaterMark == 1)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\AMWaterMark.png",0f,0f,590,830);
                        }
                        if (HasSign == 1)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\AM.png", 20,700, 565,40);
                        }

                        if (HasLogo == 1)
                        {
                            OblazoPdf.DrawImage(writer, "Icons\\AMLogo.png",60,740,50,50);
                        }
                // Third copy of the page header, drawn on the page that will receive the footer.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, (pf.voucher.FirstOrDefault().VoucherSeries ?? "").ToUpper(), 305,800,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, CopyName, 582, 805,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : " + pf.voucher.FirstOrDefault().BranchGSTIN, 23,805,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0,"E-mail : " + pf.voucher.FirstOrDefault().BranchEmail, 23,793,0);

                //------------Business Name-----------------
                OblazoPdf.DrawText(cb, "Bold", "timesbd", "0,0,0", 23,1,pf.voucher.FirstOrDefault().BusinessName ?? "", 305,770,0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 11, 1, pf.voucher.FirstOrDefault().BranchAdd1 + ", " + pf.voucher.FirstOrDefault().BranchAdd2 + " " + pf.voucher.FirstOrDefault().BranchCity + "-" + pf.voucher.FirstOrDefault().BranchPincode + ", " + pf.voucher.FirstOrDefault().BranchState + "(" + pf.voucher.FirstOrDefault().BranchGSTCode +")", 305,757,0);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 1, "Tel. : " + pf.voucher.FirstOrDefault().BranchNum, 305,745,0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No.         ", 23,685,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.FormatedNumber, 105,685,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Date of Invoice   ", 23,670,0);
                // Date value as on the other pages.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + Utility.ToDate(result.VoucherDate).ToString("dd-MMM-yyyy"), 105, 670,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge   ", 23,655,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": No", 105,655,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GR/RR No.          ", 23,640,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.TransportDocNumber, 105,640,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No.          ", 23,625,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + result.Other4, 105, 625,0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transport        ", 303,685,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + pf.voucher.FirstOrDefault().TransporterName, 375, 685,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No       ", 303,670,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.TransportVehicleNumber, 375,670,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Station           ", 303,655,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": ", 375, 655,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Eway Bill No.   ", 303,640,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": "+result.EwayBill, 375,640,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Payment Mode   ", 303,625,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, ": " + result.Other3, 375, 625,0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bill To :", 23,605,0);

                //// mobile for Bill To party 
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23,545,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23,535,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ",  23, 525,0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Ship To : ", 303,605,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 303,545,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 303,535,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ",  303, 525,0);

                //// Party Mailing Address

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BillTo ?? "", 23,595,0);
                OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(pf.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 23,575, 253, 595,10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BAddress2 ?? "", 23,565,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BCity + " - " + pf.voucher.FirstOrDefault().BPincode, 23,555,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BMobile ?? "", 80,545,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BGSTIN ?? "", 75,535,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, (pf.voucher.FirstOrDefault().BState ?? "") + " (" + pf.voucher.FirstOrDefault().BGSTCode + ")", 75, 525,0);
                
                // Cash-customer switch again, so the footer page keeps the same ship-to details.
                if (!String.IsNullOrEmpty(result.CashCustomerName))
                {
                    //// Party Mailing Address

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.CashCustomerName ?? "", 303,595,0);
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(result.CashAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 303, 575,580,595,10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.CashAddress2 ?? "", 303,565,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().CashCity + " - " + pf.voucher.FirstOrDefault().CashPincode, 303,555,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, result.CashMobile ?? "", 360,545,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().CashCustGSTIN ?? "", 355, 535,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().CashPartyState + " (" + pf.voucher.FirstOrDefault().CashPartyStateGSTCode + ")", 355, 525,0);
                }
                else
                {
                    //// Party Mailing Address

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().ShipTo ?? "", 303,595,0);
                    OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(pf.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, 0))), 303, 575,580,595,10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SAddress2 ?? "", 303,565,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SCity + " - " + pf.voucher.FirstOrDefault().SPincode, 303,555,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SMobile ?? "", 360,545,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SGSTIN ?? "", 355, 535,0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SState + " (" + pf.voucher.FirstOrDefault().SGSTCode + ")", 355, 525,0);
                }
                        // The column header is drawn even though no item rows follow on this page.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Tax %", 275, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code ", 321, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 387, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 445, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 495, 505, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553, 505, 0);
                    }
                    //Master Border
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 195, 585 , 195);
                    // The table ends at 195, and the totals row sits between 195 and 180 on the
                    // right side only (from x 355). The rule at 105 closes the bank-details and
                    // tax-summary box.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 355 , 180, 585 , 180);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 105, 585 , 105);

                    // ----------Cell LINE------------------------------
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55,520, 55, 195);
                    // On the final page the item columns stop at 195, or at 180 for the
                    // quantity/rate/amount columns, leaving room for the totals row.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 255,520, 255, 195);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 290,520, 290, 195);
                    // The 355 separator runs down to 105, splitting the left bank area from the
                    // right tax summary as well as separating table columns.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 355,520, 355, 105);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420,520, 420, 180);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470,520, 470, 180);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520,520, 520, 180);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 300 , 700, 300 , 520);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 700, 585 , 700);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 617, 585 , 617);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 520, 585 , 520);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 500, 585 , 500);

                    // Page Border
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 815, 585 , 815);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 815, 20 , 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20 , 22, 585 , 22);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585 , 815, 585 , 22);

                    // ---------------------- Print  PRINT FOOTER & TOTAL AMOUNT-------------------
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(pf.voucher.Sum(o => o.Quantity), 3, MidpointRounding.AwayFromZero).ToString("N3"), 416,185,0);
                    // Totals row at y 185. Quantity is the rounded sum of all row quantities. The
                    // amount total is the sum of Rate times Quantity minus the three rebate
                    // amounts. For example, rows 2×50 with rebate 5 and 1×30 with no rebate give
                    // 95 + 30 = 125.00.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(pf.voucher.Sum(o => o.Rate * o.Quantity - (o.Rebate1Amount + o.Rebate2Amount+o.Rebate3Amount)), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580,185,0);
                    
                    //------------ Footer ---------------
                int footerheight = 170;
                // The footer list starts at y 170 and moves down 10 per entry. Each pf.BGST name
                // and amount is printed above the taxable amount line, with the amount formatted
                // N2 and not re-rounded.
                foreach(VoucherPrintFooter gst in pf.BGST)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, gst.Name, 375, footerheight, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, gst.Amount.ToString("N2"), 580, footerheight, 0);
                    footerheight -= 10;
                }
                // The taxable amount is printed on the row after the last BGST entry. With an
                // empty BGST list it sits at 170.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, footerheight, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(pf.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerheight, 0);
                // roundOff collects the full voucher total before rounding. It is built from
                // per-row sums and is not read from the stored voucher.
                decimal roundOff = 0;
                // If the party's GST state code differs from the branch's, one IGST line is
                // printed. If they match, separate CGST and SGST lines are printed. Both codes
                // come from pf's first row.
                if(pf.voucher.FirstOrDefault().BGSTCode != pf.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // The inter-state total adds the three rebate sums, IAmt, TAmt and
                    // TaxableAmount. The IGST line goes 10 below the taxable amount.
                    roundOff = pf.voucher.Sum(o => o.Rebate3Amount) + pf.voucher.Sum(o => o.Rebate2Amount) + pf.voucher.Sum(o => o.Rebate1Amount) + pf.voucher.Sum(o => o.IAmt) + pf.voucher.Sum(o => o.TAmt) + pf.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, footerheight - 10, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(pf.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerheight - 10, 0);
                }
                else
                {
                    // The same-state total uses SAmt and CAmt in place of IAmt. CGST and SGST go
                    // 10 and 20 below the taxable amount.
                    roundOff = pf.voucher.Sum(o => o.Rebate3Amount) + pf.voucher.Sum(o => o.Rebate2Amount) + pf.voucher.Sum(o => o.SAmt) + pf.voucher.Sum(o => o.CAmt) + pf.voucher.Sum(o => o.TAmt) + pf.voucher.Sum(o => o.TaxableAmount)+ pf.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, footerheight - 10, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(pf.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerheight - 10, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, footerheight - 20, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(pf.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerheight - 20, 0);
                }

                // Each AGST entry first moves the cursor down 10 and is drawn 20 below it. The
                // first entry therefore lands at the same offset as SGST would if footerheight had
                // not moved, and later entries step down 10 each.
                foreach (VoucherPrintFooter agst in pf.AGST)
                {
                    footerheight -= 10;
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, agst.Name, 375, footerheight - 20, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, agst.Amount.ToString("N2"), 580, footerheight - 20, 0);
                }

                // One more step down positions Round Off and Total Amount. With empty BGST and
                // AGST lists: taxable at 170, CGST 160, SGST 150, footerheight becomes 160, Round
                // Off at 140 and Total at 130.
                footerheight -= 10;
                // Difference between the total rounded to whole units and rounded to 2 decimals,
                // both midpoint away from zero. For example, 1234.567 gives 1235 − 1234.57 = 0.43,
                // and 1234.40 gives 1234 − 1234.40 = −0.40.
                totalRoundOff = Math.Round(roundOff, MidpointRounding.AwayFromZero) - Math.Round(roundOff, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, footerheight - 20, 0);
                // The Round Off figure printed is the voucher's stored RoundOff rounded to 2
                // places through Extensions.Round.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Extensions.Round(result.RoundOff, 2).ToString("N2"), 580, footerheight - 20, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount",375,footerheight-30,0);
                // Total Amount is the stored voucher Amount rounded to 2 places, not the per-row
                // sum computed above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(result.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, footerheight - 30, 0);
                // First bank block on the left of the footer box, labels and values alternating
                // every 10 points from 185 down to 115 at x 23. Null values print as empty
                // strings.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 23,185,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().Bank1Name ?? "", 23,175,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 23,165,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 23,155,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 23,145,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().Bank1Branch ?? "", 23,135,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 23,125,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().Bank1IFSC ?? "", 23,115,0);

                //-------Second Acc-----------
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name :", 195,185,0);
                // Second bank block uses the same rows at x 195, to the right of the divider at
                // 190.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().Bank2Name ?? "", 195,175,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number :", 195,165,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().Bank2AccountNumber ?? "", 195,155,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch :", 195,145,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().Bank2Branch ?? "", 195,135,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC :", 195,125,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().Bank2IFSC ?? "", 195,115,0);

                // Vertical divider between the two bank blocks, spanning the footer box from 195
                // to 105.
                OblazoPdf.DrawLine(cb, "0,0,0", 1,190,195,190,105);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30,95,0);
                // ConvertAmount receives the same stored Amount shown as Total Amount, so the
                // figure and the words are derived from one value.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(result.Amount), 30,85,0);
                
                // Small 8-point texts sit near the page foot: the name at y 10 falls below the 22
                // border, and the certification line at 35 sits inside it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Oblazo Software", 25,10,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 35,0);
                // The signatory block is right-aligned at x 580. "For <BusinessName>" is at 95 and
                // "Authorised Signatory" at 25, leaving space between for a signature.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + pf.voucher.FirstOrDefault().BusinessName, 580,95,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 25,0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Terms and Condition:", 35,70,0);
                // The jurisdiction clause uses the branch city from pf's first row; a null city
                // leaves the sentence with a gap.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to " + pf.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28,55,0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28,45,0);

                // With CloseStream false, closing the document leaves memoryStream open and usable
                // after Close.
                writer.CloseStream = false;
                // Closing writes the remaining page content and the PDF trailer. Bytes taken
                // before this would not form a complete file.
                document.Close();
                // ToArray copies the whole stream contents regardless of the current position,
                // giving the finished PDF.
                Byte[] bytes = memoryStream.ToArray();
                return bytes;
            }

        }
    }
}
