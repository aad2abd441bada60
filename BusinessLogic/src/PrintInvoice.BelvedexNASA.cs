/*
 * Builds an A4 tax invoice PDF for one voucher and returns it as a byte array. It loads the
 * voucher record by id with Dapper and the invoice line rows through GetVoucher. Every label,
 * value and rule is drawn at a fixed page coordinate on the writer's direct content, with header
 * fields taken from the voucher record and from the first line row. Line items are placed top-down
 * from a running Height. When Height drops too low, the current page gets its table grid, a new
 * page is started and the whole header block is redrawn. Totals, the tax split, bank details and
 * the declaration go only on the last page, after which the document is closed and the in-memory
 * stream is copied out.
 */
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using BusinessLogic.Models;
using System.IO;
using Dapper;
using BusinessLogic;
using System.Net.Http;
using System.Data;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// id selects the voucher in both the Vouchers query and GetVoucher. Request is used only
        /// to obtain the connection string. CopyName is printed as given at the top right of every
        /// page, so calling this once per copy label yields PDFs that differ only in that line.
        /// </summary>
        public static byte[] BelvedexNASA(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when the using block ends, and the returned array is
            // built inside it, so every query and every read of Data finishes before the
            // connection closes.
            using (IDbConnection con = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Model is the raw Vouchers row. It supplies the invoice number, date, challan,
                // vehicle, PO and delivery-note values, the cash-customer fields and the final
                // Amount. The id is passed as the @Id parameter rather than spliced into the SQL
                // text, and FirstOrDefault yields null when no row has that id.
                Voucher Model = con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // Data.voucher holds one row per invoice line. Business, branch, party and bank
                // fields are read from its first row wherever they appear, so only that row's copy
                // of them is printed. The line loop and every total sum run over all rows.
                var Data = GetVoucher(id, con);
                var hindi = new CultureInfo("hi-IN");
                // A4 is 595 by 842 points with the origin at the bottom left. Every drawing call
                // below writes to direct content at absolute coordinates, so the 15-point margins
                // do not move or clip anything drawn.
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                MemoryStream memoryStream = new MemoryStream();
                // The writer targets an in-memory stream, so the PDF never touches disk, and the
                // stream is read back only after doc.Close at the end.
                PdfWriter docWriter = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                // cb stays the same object for the whole method; after each doc.NewPage the writer
                // resets it for the new page, so later calls on cb draw onto the page just
                // started.
                var cb = docWriter.DirectContent;
                // The logo path is relative and resolves against the process's current directory;
                // when the file is absent the header is drawn without an image and nothing fails.
                var BannerExist = File.Exists("Icons\\banaraslogo.png"); if (BannerExist) { OblazoPdf.DrawImage(docWriter, "Icons\\banaraslogo.png", 28, 735, 80, 80); }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Data.voucher.FirstOrDefault().VoucherSeries ?? "", 290, 804, 0);
                // CopyName sits at y 824, above the outer border line at y 818, so it prints
                // outside the framed area at the top right.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 2, Data.voucher.FirstOrDefault().BusinessName, 580, 800, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Data.voucher.FirstOrDefault().BranchAdd1 + Data.voucher.FirstOrDefault().BranchAdd2, 580, 788, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Data.voucher.FirstOrDefault().BranchCity + ", " + Data.voucher.FirstOrDefault().BranchState + " " + Data.voucher.FirstOrDefault().BranchPincode, 580, 776, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "GSTIN : " + Data.voucher.FirstOrDefault().BranchGSTIN, 580, 764, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Email : " + Data.voucher.FirstOrDefault().BranchEmail, 580, 752, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Phone : " + Data.voucher.FirstOrDefault().BranchNum + ", " + Data.voucher.FirstOrDefault().BranchOther1, 580, 740, 0);
                // The header grid is three columns of cells between the vertical rules at x 158,
                // 295 and 433 and the horizontal rules at y 733, 701 and 670. Each label is drawn
                // at y 720 or 690 and its value 15 points lower, at y 705 or 675, near the middle
                // of the same cell; for example, the invoice number at x 89 sits midway between
                // the border at 20 and the rule at 158.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No. : ", 23, 720, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.FormatedNumber ?? "", 89, 705, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dated : ", 161, 720, 0);
                // ToString with a format and no provider uses the thread's current culture, so the
                // month abbreviation follows that culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(Model.VoucherDate).ToString("dd-MMM-yyyy"), 224, 705, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Challan No. : ", 23, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.Other4 ?? "", 89, 675, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No. : ", 161, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.TransportVehicleNumber ?? "", 224, 675, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No. : ", 298, 720, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.Other3 ?? "", 361, 705, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Delivery Note : ", 436, 720, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.Narration ?? "", 499, 705, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge : ", 298, 690, 0);
                // Reverse charge is printed as the constant No regardless of the voucher's data.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "No", 361, 675, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Company's PAN : ", 436, 690, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Data.voucher.FirstOrDefault().BusinessPAN ?? "", 499, 675, 0);
                // Billed-to labels for mobile, GSTIN and state stack at y 605, 592 and 580, with
                // the matching values drawn at x 75 to 80 on the same baselines. State and state
                // code share the y 580 line on both the billed-to half (x 23 and 155) and the
                // shipped-to half (x 298 and 440).
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 605, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 592, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 298, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 580, 0);
                // Address1 is built once and reused when later pages redraw the header. C#
                // concatenation turns null parts into empty text, so a missing second address line
                // still leaves its separator, as in "Street, , Town - 123".
                var Address1 = Data.voucher.FirstOrDefault().BAddress1 + ", " + Data.voucher.FirstOrDefault().BAddress2 + ", " + Data.voucher.FirstOrDefault().BCity + " - " + Data.voucher.FirstOrDefault().BPincode;
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BillTo ?? "", 23, 645, 0);
                // The address wraps inside a box from x 23 to 304 and y 610 to 645, just below the
                // party name at y 645 and above the mobile line at 605, so a long address is
                // confined to that band.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Address1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 610, 304, 645, 10, Element.ALIGN_LEFT);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BMobile ?? "", 80, 605, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTIN ?? "", 75, 592, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BState ?? "", 75, 580, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTCode ?? "", 235, 580, 0);


                string Address2 = "";
                // A non-blank cash customer name replaces the party's ship-to details with the
                // cash customer's name, address and mobile. That branch draws no GSTIN label or
                // value, and its mobile label sits at y 595 while the value stays at 605.
                if (!string.IsNullOrWhiteSpace(Model.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 595, 0);
                    // The cash customer name is placed at y 645, in the shipped-to name slot.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Model.CashCustomerName ?? "", 298, 645, 0);
                    // The cash address takes its two lines from Model but its city from the first
                    // line row (CashCity), and, unlike the other addresses, appends no pincode.
                    Address2 = Model.CashAddress1 + ", " + Model.CashAddress2 + ", " + Data.voucher.FirstOrDefault().CashCity;
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Address2, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 298, 610, 575, 645, 10, Element.ALIGN_LEFT);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashMobile ?? "", 365, 605, 0);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 605, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 298, 592, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().ShipTo ?? "", 298, 645, 0);
                    Address2 = Data.voucher.FirstOrDefault().SAddress1 + ", " + Data.voucher.FirstOrDefault().SAddress2 + ", " + Data.voucher.FirstOrDefault().SCity + " - " + Data.voucher.FirstOrDefault().SPincode;
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Address2, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 298, 610, 575, 645, 10, Element.ALIGN_LEFT);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SMobile ?? "", 365, 605, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTIN ?? "", 360, 592, 0);
                }
                // These state and state-code values come from the ship-to fields of the first row
                // in both branches, so a cash customer still shows the party's ship-to state.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SState ?? "", 360, 580, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTCode ?? "", 500, 580, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "BILLED TO,", 23, 658, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SHIPPED TO,", 298, 658, 0);
                // Table headings sit between the rules at y 575 and 555. Each heading is centred
                // over its column between the dividers at x 20, 55, 285, 325, 365, 405, 445, 485,
                // 525 and 585; for example, Qty at x 385 is the midpoint of 365 and 405. Two-word
                // headings are split onto y 565 and 556.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 561, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 561, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "GST", 305, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Rate", 305, 556, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "HSN", 345, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Code", 345, 556, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 385, 561, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 425, 561, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 465, 561, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "DISC.", 505, 561, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Taxable", 555, 565, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Amount", 555, 556, 0);
                // Height is the baseline of the next item row and starts at 542, just under the
                // header rule at 555. Each row lowers it by 11 or 22 points, and it decides both
                // page breaks.
                var Height = 542;
                var SNo = 1;
                foreach (var item in Data.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, SNo + "", 40, Height, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, item.MetaTaxCategoryGST.Round(2).IndianCurrency(), 305, Height, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, item.HSNCode ?? "", 345, Height, 0);
                    // Numeric values are drawn with x two to five points inside their column's
                    // right divider (403 against 405, 483 against 485, 523 against 525, 580
                    // against 585), unlike the text columns, which use the column centre.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, item.Quantity.Round(2).IndianCurrency(), 403, Height, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 1, item.Variant ?? "", 425, Height, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, item.Rate.Round(2).IndianCurrency(), 483, Height, 0);
                    // The DISC. column shows Rebate1 per line, whereas the grand total below adds
                    // Rebate1Amount and Rebate2Amount.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, item.Rebate1.Round(2).IndianCurrency(), 523, Height, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, item.TaxableAmount.Round(2).IndianCurrency(), 580, Height, 0);
                    // A null Remark leaves a trailing space, which counts toward the 28-character
                    // test below.
                    string ItemName = item.ItemName + " " + item.Remark;
                    // Names under 28 characters are drawn on one line and use 11 points. Longer
                    // names wrap in a box from x 58 to 255 that runs from 18 points below the
                    // baseline to 9 above, a band 27 points tall, and the row then uses 22 points.
                    // Rows of single-line names starting at 542 reach 36 after 46 rows.
                    if (ItemName.Length < 28)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ItemName, 58, Height, 0);
                        Height = Height - 11;
                    }
                    else
                    {
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ItemName, FontFactory.GetFont("Helvetica", 9, Font.NORMAL))), 58, Height - 18, 255, Height + 9, 9, Element.ALIGN_LEFT);
                        Height = Height - 22;
                    }
                    SNo++;
                    // After a row, a Height below 30 means the next row would reach the bottom
                    // border at y 25. For example, the 47th single-line row leaves 542 - 517 = 25,
                    // which triggers a new page.
                    if (Height < 30)
                    {
                        // A full page gets its rules before the break. Column dividers run from y
                        // 575 down to the bottom border at 25, since no totals block shares this
                        // page, and the outer frame, header grid and table-header rules match the
                        // final page's.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 575, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 285, 575, 285, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 325, 575, 325, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 365, 575, 365, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 405, 575, 405, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 445, 575, 445, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 485, 575, 485, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 525, 575, 525, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 433, 733, 433, 670);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 295, 733, 295, 575);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 158, 733, 158, 670);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 733, 585, 733);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 701, 585, 701);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 670, 585, 670);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 555, 585, 555);


                        // The header, both address blocks and the table headings are redrawn in
                        // full on the new page, and Height returns to the first row position, so
                        // later rows continue from the top of the table.
                        doc.NewPage();
                        Height = 542;
                        var BannerExist1 = File.Exists("Icons\\banaraslogo.png"); if (BannerExist1) { OblazoPdf.DrawImage(docWriter, "Icons\\banaraslogo.png", 28, 735, 80, 80); }
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Data.voucher.FirstOrDefault().VoucherSeries ?? "", 290, 804, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 2, Data.voucher.FirstOrDefault().BusinessName, 580, 800, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Data.voucher.FirstOrDefault().BranchAdd1 + Data.voucher.FirstOrDefault().BranchAdd2, 580, 788, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Data.voucher.FirstOrDefault().BranchCity + ", " + Data.voucher.FirstOrDefault().BranchState + " " + Data.voucher.FirstOrDefault().BranchPincode, 580, 776, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "GSTIN : " + Data.voucher.FirstOrDefault().BranchGSTIN, 580, 764, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Email : " + Data.voucher.FirstOrDefault().BranchEmail, 580, 752, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Phone : " + Data.voucher.FirstOrDefault().BranchNum + ", " + Data.voucher.FirstOrDefault().BranchOther1, 580, 740, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No. : ", 23, 720, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.FormatedNumber ?? "", 89, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dated : ", 161, 720, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(Model.VoucherDate).ToString("dd-MMM-yyyy"), 224, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Challan No. : ", 23, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.Other4 ?? "", 89, 675, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No. : ", 161, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.TransportVehicleNumber ?? "", 224, 675, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No. : ", 298, 720, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.Other3 ?? "", 361, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Delivery Note : ", 436, 720, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.Narration ?? "", 499, 705, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge : ", 298, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "No", 361, 675, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Company's PAN : ", 436, 690, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Data.voucher.FirstOrDefault().BusinessPAN ?? "", 499, 675, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 605, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 592, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 298, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 580, 0);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BillTo ?? "", 23, 645, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Address1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 610, 304, 645, 10, Element.ALIGN_LEFT);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BMobile ?? "", 80, 605, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTIN ?? "", 75, 592, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BState ?? "", 75, 580, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTCode ?? "", 235, 580, 0);

                        // Address2 is rebuilt here from the same sources as the first page, so
                        // both branches print identical shipped-to text on every page.
                        if (!string.IsNullOrWhiteSpace(Model.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 595, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Model.CashCustomerName ?? "", 298, 645, 0);
                            Address2 = Model.CashAddress1 + ", " + Model.CashAddress2 + ", " + Data.voucher.FirstOrDefault().CashCity;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Address2, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 298, 610, 575, 645, 10, Element.ALIGN_LEFT);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashMobile ?? "", 365, 605, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 605, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 298, 592, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().ShipTo ?? "", 298, 645, 0);
                            Address2 = Data.voucher.FirstOrDefault().SAddress1 + ", " + Data.voucher.FirstOrDefault().SAddress2 + ", " + Data.voucher.FirstOrDefault().SCity + " - " + Data.voucher.FirstOrDefault().SPincode;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Address2, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 298, 610, 575, 645, 10, Element.ALIGN_LEFT);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SMobile ?? "", 365, 605, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTIN ?? "", 360, 592, 0);
                        }
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SState ?? "", 360, 580, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTCode ?? "", 500, 580, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "BILLED TO,", 23, 658, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SHIPPED TO,", 298, 658, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 561, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 561, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "GST", 305, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Rate", 305, 556, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "HSN", 345, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Code", 345, 556, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 385, 561, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 425, 561, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 465, 561, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "DISC.", 505, 561, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Taxable", 555, 565, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Amount", 555, 556, 0);
                    }
                }
                // The totals block is framed by rules from y 185 down, so a last row baseline
                // below 190 would overlap it. For example, 33 single-line rows leave Height at 542
                // - 363 = 179. The current page is then closed with full-height rules, and a fresh
                // page with only the header and table headings receives the totals.
                if (Height < 190)
                {
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 575, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 285, 575, 285, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 325, 575, 325, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 365, 575, 365, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 405, 575, 405, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 445, 575, 445, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 485, 575, 485, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 525, 575, 525, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 433, 733, 433, 670);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 295, 733, 295, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 158, 733, 158, 670);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 733, 585, 733);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 701, 585, 701);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 670, 585, 670);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 555, 585, 555);
                    // Height is not reset in this branch, because nothing after it reads Height
                    // again.
                    doc.NewPage();
                    var BannerExist1 = File.Exists("Icons\\banaraslogo.png"); if (BannerExist1) { OblazoPdf.DrawImage(docWriter, "Icons\\banaraslogo.png", 28, 735, 80, 80); }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Data.voucher.FirstOrDefault().VoucherSeries ?? "", 290, 804, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585, 824, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 2, Data.voucher.FirstOrDefault().BusinessName, 580, 800, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Data.voucher.FirstOrDefault().BranchAdd1 + Data.voucher.FirstOrDefault().BranchAdd2, 580, 788, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Data.voucher.FirstOrDefault().BranchCity + ", " + Data.voucher.FirstOrDefault().BranchState + " " + Data.voucher.FirstOrDefault().BranchPincode, 580, 776, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "GSTIN : " + Data.voucher.FirstOrDefault().BranchGSTIN, 580, 764, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Email : " + Data.voucher.FirstOrDefault().BranchEmail, 580, 752, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Phone : " + Data.voucher.FirstOrDefault().BranchNum + ", " + Data.voucher.FirstOrDefault().BranchOther1, 580, 740, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice No. : ", 23, 720, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.FormatedNumber ?? "", 89, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Dated : ", 161, 720, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(Model.VoucherDate).ToString("dd-MMM-yyyy"), 224, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Challan No. : ", 23, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.Other4 ?? "", 89, 675, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No. : ", 161, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.TransportVehicleNumber ?? "", 224, 675, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "PO No. : ", 298, 720, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.Other3 ?? "", 361, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Delivery Note : ", 436, 720, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Model.Narration ?? "", 499, 705, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Reverse Charge : ", 298, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, "No", 361, 675, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Company's PAN : ", 436, 690, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Data.voucher.FirstOrDefault().BusinessPAN ?? "", 499, 675, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23, 605, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23, 592, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 298, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440, 580, 0);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BillTo ?? "", 23, 645, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Address1, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 610, 304, 645, 10, Element.ALIGN_LEFT);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BMobile ?? "", 80, 605, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTIN ?? "", 75, 592, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BState ?? "", 75, 580, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().BGSTCode ?? "", 235, 580, 0);
                    if (!string.IsNullOrWhiteSpace(Model.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 595, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Model.CashCustomerName ?? "", 298, 645, 0);
                        Address2 = Model.CashAddress1 + ", " + Model.CashAddress2 + ", " + Data.voucher.FirstOrDefault().CashCity;
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Address2, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 298, 610, 575, 645, 10, Element.ALIGN_LEFT);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Model.CashMobile ?? "", 365, 605, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 298, 605, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 298, 592, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().ShipTo ?? "", 298, 645, 0);
                        Address2 = Data.voucher.FirstOrDefault().SAddress1 + ", " + Data.voucher.FirstOrDefault().SAddress2 + ", " + Data.voucher.FirstOrDefault().SCity + " - " + Data.voucher.FirstOrDefault().SPincode;
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Address2, FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 298, 610, 575, 645, 10, Element.ALIGN_LEFT);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SMobile ?? "", 365, 605, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTIN ?? "", 360, 592, 0);
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SState ?? "", 360, 580, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().SGSTCode ?? "", 500, 580, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "BILLED TO,", 23, 658, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SHIPPED TO,", 298, 658, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 561, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60, 561, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "GST", 305, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Rate", 305, 556, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "HSN", 345, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Code", 345, 556, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Qty", 385, 561, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "UOM", 425, 561, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 465, 561, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "DISC.", 505, 561, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Taxable", 555, 565, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, "Amount", 555, 556, 0);
                    
                }
                // On the last page, the table column dividers stop at y 171, the bottom of the
                // total row framed by the rules at 185 and 171. The divider at x 365 runs on to y
                // 100, splitting bank details on the left from the tax summary on the right above
                // the amount-in-words band between 100 and 85.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 575, 55, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 285, 575, 285, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 325, 575, 325, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 365, 575, 365, 100);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 405, 575, 405, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 445, 575, 445, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 485, 575, 485, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 525, 575, 525, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 433, 733, 433, 670);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 295, 733, 295, 575);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 158, 733, 158, 670);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 733, 585, 733);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 701, 585, 701);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 670, 585, 670);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 555, 585, 555);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 185, 585, 185);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 171, 585, 171);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 100, 585, 100);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 85, 585, 85);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Total=>", 280, 174, 0);
                // The same taxable sum is printed twice: here through the Round and IndianCurrency
                // helpers on the total row, and below with Math.Round away from zero and N2
                // formatting in the summary.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Data.voucher.Sum(o => o.TaxableAmount).Round(2).IndianCurrency(), 580, 174, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Data.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 160, 0);
                // TotalTax collects the full payable amount before rounding: taxable value, the
                // tax columns, TCS and both Rebate amounts, not tax alone.
                decimal TotalTax = 0;
                // The buyer's GST state code is compared with the branch's. When they differ, IGST
                // is summed and shown at y 150. When they match, CGST and SGST are shown at y 150
                // and 140. Two null codes compare equal and take the CGST path.
                if (Data.voucher.FirstOrDefault().BGSTCode != Data.voucher.FirstOrDefault().BranchGSTCode)
                {
                    // The IGST path adds IAmt and never SAmt or CAmt, so only the tax columns
                    // matching the chosen split enter the total.
                    TotalTax = Data.voucher.Sum(o => o.Rebate2Amount) + Data.voucher.Sum(o => o.Rebate1Amount) + Data.voucher.Sum(o => o.IAmt) + Data.voucher.Sum(o => o.TAmt) + Data.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 375, 150, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Data.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 150, 0);
                }
                else
                {
                    // The same-state path adds SAmt and CAmt in place of IAmt. Other terms match
                    // the IGST path, so switching the state comparison changes which tax columns
                    // enter the total.
                    TotalTax = Data.voucher.Sum(o => o.Rebate2Amount) + Data.voucher.Sum(o => o.SAmt) + Data.voucher.Sum(o => o.CAmt) + Data.voucher.Sum(o => o.TAmt) + Data.voucher.Sum(o => o.TaxableAmount) + Data.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 375, 150, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Data.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 150, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 375, 140, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Data.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 140, 0);
                }
                // TCS is printed on both paths, below whichever tax lines were drawn.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 130, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Data.voucher.Sum(o => o.TAmt).Round(2).IndianCurrency(), 580, 130, 0);
                // Round Off is the gap between the total rounded to whole units and rounded to two
                // decimals, both away from zero. For example, 1234.56 gives 1235 - 1234.56 = 0.44,
                // 1234.50 gives 0.50, and 1234.49 gives 1234 - 1234.49 = -0.49.
                var Round = Math.Round(TotalTax, MidpointRounding.AwayFromZero) - Math.Round(TotalTax, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 120, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Round, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 120, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 110, 0);
                // The printed Total Amount and the amount in words come from the stored voucher
                // Amount, not from TotalTax, so the summary lines above are not re-added here.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(Model.Amount, 2, MidpointRounding.AwayFromZero).ToString("N2"), 580, 110, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : Rs. " + ConvertAmount(Model.Amount), 30, 90, 0);
                // Bank labels stack at y 160 to 112 on the left of the x 365 divider, each value
                // drawn at x 150 on the same baseline from the first row's Bank1 fields.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 160, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 148, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 136, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Branch : ", 30, 124, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 30, 112, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().Bank1Name ?? "", 150, 148, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 136, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().Bank1Branch ?? "", 150, 124, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Data.voucher.FirstOrDefault().Bank1IFSC ?? "", 150, 112, 0);
                // The declaration text, the certification line, the signatory block and the footer
                // line fill the band below the rule at y 85 down to the bottom border at 25 and
                // just beneath it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Declaration:", 35, 70, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 75, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + Data.voucher.FirstOrDefault().BusinessName, 580, 65, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 35, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Plus", 25, 15, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "We declare that this invoice shows the actual price of the goods described and that", 28, 55, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "all particulars are true and correct.", 28, 45, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, " E. & E.O.", 28, 33, 0);
                // Setting CloseStream to false stops the writer from closing the MemoryStream when
                // the document closes, so the stream stays open for the read that follows.
                docWriter.CloseStream = false;
                // Closing the document finishes the PDF structure; reading the stream before this
                // would return an incomplete file.
                doc.Close();
                // ToArray copies the stream's whole contents regardless of its position, so no
                // rewind is needed before returning the bytes.
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }

    
}
