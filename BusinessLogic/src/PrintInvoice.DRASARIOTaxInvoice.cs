/*
 * Builds one sales voucher as an A5 tax-invoice PDF and returns the file as bytes.
 * DRASARIOTaxInvoice reads the voucher row and a PrintFormat from the database over one
 * connection. It then draws labels, values, lines and boxes at fixed point coordinates through a
 * single PdfContentByte. Line items form a table that moves down 10 points per row. When the row
 * cursor drops too low, the page's grid, border and page number are finished, and the whole header
 * block is redrawn on a new page. After the items, a closing block is drawn on the last page:
 * totals, tax breakup, amount in words, bank details, signatory and terms. The finished PDF is
 * then copied out of an in-memory stream.
 */
using System;
using System.Linq;
using BusinessLogic.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Net.Http;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http.Headers;
using Dapper;
using ClosedXML.Excel;
using System.Web;
using System.Security.Cryptography;
using System.Globalization;
using System.Runtime.InteropServices;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {


        /// <summary>
        /// The id selects the voucher row and is also passed to GetVoucher. Request is used here
        /// only to resolve the database connection string. CopyName is printed in bold under the
        /// branch phone number in every page header. The connection is opened inside a using block,
        /// so it is disposed when the PDF bytes are returned.
        /// </summary>
        public static byte[] DRASARIOTaxInvoice(string id, HttpRequestMessage Request, string CopyName)
        {
            // Set Report

            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper binds @Id from the anonymous object and buffers the results. The id must
                // match a row, because FirstOrDefault gives null otherwise and the first use of v
                // in the header throws. From v the method takes the invoice number, date,
                // transport fields, Narration, Other3, Other4 and the grand total Amount.
                Voucher v = con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }, null, true, null, null).FirstOrDefault();
                // PT.voucher holds the line rows. Every header, party, branch and bank field is
                // read from its first element, so this collection must have at least one row.
                // PT.hsnSummary supplies the rows of the tax breakup table on the last page.
                PrintFormat PT = GetVoucher(id, con);
                CultureInfo cInfo = new CultureInfo("hi-IN");
                // In iTextSharp an A5 page is 420 by 595 points, with the origin at the
                // bottom-left. All coordinates below are absolute points, so y 570 is near the top
                // and y 18 near the bottom. The 15-point margins affect only flowed content, not
                // direct-content drawing.
                iTextSharp.text.Document pdfDoc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A5, 15f, 15f, 15f, 15f);
                System.IO.MemoryStream output = new System.IO.MemoryStream();
                // The writer sends all PDF output into the MemoryStream named output. The bytes
                // are read back from that stream at the end.
                iTextSharp.text.pdf.PdfWriter pdfw = global::iTextSharp.text.pdf.PdfWriter.GetInstance(pdfDoc, output);
                // The document must be open before the writer's direct content can be drawn on or
                // NewPage can be called.
                pdfDoc.Open();
                // Every draw call targets cb at absolute positions on the current page. After
                // NewPage, the same cb draws on the newly started page.
                iTextSharp.text.pdf.PdfContentByte cb = pdfw.DirectContent;
                // This is the page header block: the series title, invoice labels and values,
                // transport rows, branch details, CopyName and the party boxes. It is repeated
                // word for word in the page-break branch and in the extra closing-page branch, so
                // any layout change here must be copied to both.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, PT.voucher.FirstOrDefault().VoucherSeries ?? "", 210f, 565f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No. ", 17f, 570f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date ", 17f, 560f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State ", 17f, 550f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Code ", 165f, 550f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charges ", 17f, 540f, 0.0f);

                // Values start at x 95, so the labels drawn at x 17 have that much width before
                // the ": " separator.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + v.FormatedNumber, 95f, 570f, 0.0f);
                // Utility.ToDate converts VoucherDate first. No format provider is passed, so the
                // month abbreviation follows the thread's current culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 95f, 560f, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + PT.voucher.FirstOrDefault().BranchState, 95f, 550f, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + PT.voucher.FirstOrDefault().BranchGSTCode, 190f, 550f, 0.0f);
                // Reverse Charges is printed as the fixed text "No" and is not read from the
                // voucher.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 95f, 540f, 0.0f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Transport Doc. No. ", 17f, 530f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Vehicle Number ", 17f, 520f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Date of Supply ", 17f, 510f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Place of Supply ", 17f, 500f, 0.0f);

                // Transport document and vehicle number come from the voucher row v, not from the
                // PrintFormat rows.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + v.TransportDocNumber, 95f, 530f, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + v.TransportVehicleNumber, 95f, 520f, 0.0f);
                // Date of Supply repeats the voucher date. Place of Supply, on the next row,
                // prints v.Other3.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 95f, 510f, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + v.Other3, 95f, 500f, 0.0f);

                // The branch details stack at x 400, near the right edge of the 420-point page.
                // They all share the same positional argument as the right-hand amount columns, so
                // they line up as one column. Font sizes are 9 points, except 12 points for the
                // business name.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "GSTIN : " + PT.voucher.FirstOrDefault().BranchGSTIN, 400f, 570f, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 2, PT.voucher.FirstOrDefault().BusinessName, 400f, 555f, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, PT.voucher.FirstOrDefault().BranchAdd1, 400f, 540f, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, PT.voucher.FirstOrDefault().BranchAdd2, 400f, 530f, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "MOB : " + PT.voucher.FirstOrDefault().BranchNum, 400f, 520f, 0.0f);
                // CopyName sits at y 510, the same row as the Date of Supply line on the left.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, CopyName, 400f, 510f, 0.0f);

                // Gate Pass prints v.Narration and "9 R No." prints v.Other4. Both sit at x 165,
                // beside the Date of Supply and Place of Supply rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Gate Pass : " + v.Narration, 165f, 510f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "9 R No. " + v.Other4, 165f, 500f, 0.0f);


                // DrawRectangle receives four corner points, (15,480), (405,480), (405,495) and
                // (15,495). They form a shaded 15-point band across the full border width, and the
                // two party headings sit inside it at y 485.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15f, 480, 405f, 480f, 405f, 495, 15, 495, 0.5f);

                // The headings at x 110 and 310 sit near the middle of the left half (15–210) and
                // the right half (210–405) of the bordered area.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 110f, 485f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 310f, 485f, 0.0f);

                // BAddress1 and BAddress2 are joined with spaces, and a null part adds nothing to
                // the string. The leading " : " matches the separator used by the other values.
                // The text is upper-cased only when it is wrapped into a Phrase.
                string BillAddress = " : " + PT.voucher.FirstOrDefault().BAddress1 + " " + PT.voucher.FirstOrDefault().BAddress2 + " ";

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Party Name", 17f, 470, 0.0f);
              
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 17f, 460, 0.0f);
                // The address is wrapped rather than drawn as one line. It becomes a Times 8-point
                // Phrase placed in a column box from x 60 to 210 and y 440 to 470, so a long
                // address can spread over the rows between the Address label and the City row.
                var ph = new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(BillAddress.ToUpper(),iTextSharp.text.FontFactory.GetFont("Times",8,0, iTextSharp.text.BaseColor.Black)));
                OblazoPdf.DrawColumnText(cb, ph, 60.0f, 440f, 210f, 470f, 12, iTextSharp.text.Element.ALIGN_TOP);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "City", 17f, 440, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 17f, 430, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Pincode", 17f, 420, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mobile", 17f, 410, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 17f, 400, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 125f, 400, 0.0f);

                // The billed party's name is drawn at 9 points, while its city, GSTIN, pincode,
                // mobile and state are 8 points. State Code sits further right, at x 165.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, " : " + PT.voucher.FirstOrDefault().BillTo, 60f, 470, 0.0f);
               
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BCity, 60f, 440, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BGSTIN, 60f, 430, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BPincode, 60f, 420, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BMobile, 60f, 410, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BState, 60f, 400, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BGSTCode, 165f, 400, 0.0f);


                // The shipped-to half mirrors the left half. Labels are at x 212 and values at x
                // 255. The exceptions are the mobile value at 260 and State Code at 325 and 365.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Party Name", 212f, 470, 0.0f);
              
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 212f, 460, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "City", 212f, 440, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 212f, 430, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Pincode", 212f, 420, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mobile", 212f, 410, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 212f, 400, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 325f, 400, 0.0f);

                // ShipTo names the consignee. The other consignee values on the following rows use
                // the S-prefixed fields of the first line row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, " : " + PT.voucher.FirstOrDefault().ShipTo, 255f, 470, 0.0f);
               
                // The shipped-to address box spans x 255 to 405 and wraps the same BillAddress
                // text that was built above.
                var phs = new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(BillAddress.ToUpper(), iTextSharp.text.FontFactory.GetFont("Times", 8, 0, iTextSharp.text.BaseColor.Black)));
                OblazoPdf.DrawColumnText(cb, phs, 255.0f, 440f, 405f, 470f, 12, iTextSharp.text.Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SCity, 255f, 440, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SGSTIN, 255f, 430, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SPincode, 255f, 420, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SMobile, 260f, 410, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SState, 255f, 400, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SGSTCode, 365f, 400, 0.0f);

                // The table header band runs from y 375 to 395. Single-line headings sit at y 381,
                // and the two-line headings are split across y 387 and 378.
                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15f, 375, 405f, 375f, 405f, 395, 15, 395, 0.5f);

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "S.No.", 28f, 381, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, "Description", 50f, 381, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Qty", 190f, 381, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Weight", 230f, 381, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Mandi", 270f, 387, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Shulk", 270f, 378, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Vikas", 310f, 387, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Cess", 310f, 378, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Rate", 353f, 381, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Amount", 395f, 381, 0f);

                
                // l is the baseline y of the next item row. It starts at 365, just below the
                // header band's bottom edge at 375.
                int l = 365;
                // s is the printed S.No. It keeps counting across pages and does not restart when
                // a new page begins.
                int s = 1;
                // PageNo is the number printed at the foot of each page as that page is closed.
                int PageNo = 1;
                // Rows are sorted by Serial, and OrderBy is stable, so rows with equal Serial keep
                // their source order. The printed S.No. is the row's position in this order,
                // starting at 1, not the Serial value itself.
                foreach (var item in PT.voucher.OrderBy(o => o.Serial))
                {


                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 1, s.ToString(), 28f, l, 0f);
                    // A non-empty Remark2 replaces the description entirely. Otherwise the item
                    // name and Remark are joined with a space.
                    if (!string.IsNullOrEmpty(item.Remark2))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, item.Remark2 ?? "", 43f, l, 0f);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, item.ItemName + " " + item.Remark, 43f, l, 0f);
                    }

                    // Quantity, Weight and Rebate1 are rounded to two places and printed with
                    // plain ToString. Rebate2, Rate and GridAmount are formatted with
                    // IndianCurrency. Rebate1 appears under Mandi Shulk at 7 points, and Rebate2
                    // under Vikas Cess.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 1, item.Quantity.Round(2).ToString(), 190f, l, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 1, item.Weight.Round(2).ToString(), 235f, l, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, item.Rebate1.Round(2).ToString(), 275f, l, 0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, item.Rebate2.Round(2).IndianCurrency(), 310f, l, 0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, item.Rate.Round(2).IndianCurrency(), 353f, l, 0f);
                    // GridAmount is drawn at x 400, while its heading is at x 395. Both pass the
                    // same positional argument used by the other right-hand columns.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, item.GridAmount.Round(2).IndianCurrency(), 400f, l, 0f);
                    // Each row advances 10 points down the page.
                    l = l - 10;
                    s++;
                    
                    // The break is checked after a row is drawn. Rows land at 365, 355, … 35;
                    // after the row at 35, l becomes 25 and the page is closed. That gives 34 rows
                    // per page, and even the last item can trigger a fresh page that receives no
                    // rows.
                    if (l < 30)
                    {


                        // These column separators sit at x 40, 175, 210, 250, 285, 315 and 355.
                        // They run from the table header band down to the bottom border at y 18,
                        // because rows fill the whole page down to that border.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 395f, 40f, 18f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 175f, 395f, 175f, 18f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 210f, 495f, 210f, 18f);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 250f, 395f, 250f, 18f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 285f, 395f, 285f, 18f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315f, 395f, 315f, 18f);

                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355f, 395f, 355f, 18f);

                        // Four lines form the page border, spanning x 15 to 405 and y 18 to 580.
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 580f, 405f, 580f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 18f, 405f, 18f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 18f, 15f, 580f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405f,18f, 405f, 580f);

                        // The page number is drawn before NewPage, so it lands on the page being
                        // closed.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 1, "Page No. " + PageNo.ToString(),200, 17f, 0f);
                        // NewPage ends the current page. From here on, cb draws on the new page.
                        pdfDoc.NewPage();



                        // The row cursor returns to just under the table header that is about to
                        // be redrawn.
                        l = 365;
                        PageNo = PageNo + 1;


                        // The full header and table heading are redrawn on the new page, identical
                        // to the first page.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, PT.voucher.FirstOrDefault().VoucherSeries ?? "", 210f, 565f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No. ", 17f, 570f, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date ", 17f, 560f, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State ", 17f, 550f, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Code ", 165f, 550f, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charges ", 17f, 540f, 0.0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + v.FormatedNumber, 95f, 570f, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 95f, 560f, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + PT.voucher.FirstOrDefault().BranchState, 95f, 550f, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + PT.voucher.FirstOrDefault().BranchGSTCode, 190f, 550f, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 95f, 540f, 0.0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Transport Doc. No. ", 17f, 530f, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Vehicle Number ", 17f, 520f, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Date of Supply ", 17f, 510f, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Place of Supply ", 17f, 500f, 0.0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + v.TransportDocNumber, 95f, 530f, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + v.TransportVehicleNumber, 95f, 520f, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 95f, 510f, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + v.Other3, 95f, 500f, 0.0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "GSTIN : " + PT.voucher.FirstOrDefault().BranchGSTIN, 400f, 570f, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 2, PT.voucher.FirstOrDefault().BusinessName, 400f, 555f, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, PT.voucher.FirstOrDefault().BranchAdd1, 400f, 540f, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, PT.voucher.FirstOrDefault().BranchAdd2, 400f, 530f, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "MOB : " + PT.voucher.FirstOrDefault().BranchNum, 400f, 520f, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, CopyName, 400f, 510f, 0.0f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Gate Pass : " + v.Narration, 165f, 510f, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "9 R No. " + v.Other4, 165f, 500f, 0.0f);


                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15f, 480, 405f, 480f, 405f, 495, 15, 495, 0.5f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 110f, 485f, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 310f, 485f, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Party Name", 17f, 470, 0.0f);
                       
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 17f, 460, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "City", 17f, 440, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 17f, 430, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Pincode", 17f, 420, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mobile", 17f, 410, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 17f, 400, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 125f, 400, 0.0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, " : " + PT.voucher.FirstOrDefault().BillTo, 60f, 470, 0.0f);
                       
                        // Each page builds its own Phrase for the billed-to address box, using the
                        // same BillAddress text.
                        var phk = new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(BillAddress.ToUpper(), iTextSharp.text.FontFactory.GetFont("Times", 8, 0, iTextSharp.text.BaseColor.Black)));
                        OblazoPdf.DrawColumnText(cb, phk, 60.0f, 440f, 210f, 470f, 12, iTextSharp.text.Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BCity, 60f, 440, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BGSTIN, 60f, 430, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BPincode, 60f, 420, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BMobile, 60f, 410, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BState, 60f, 400, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BGSTCode, 165f, 400, 0.0f);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Party Name", 212f, 470, 0.0f);
                      
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 212f, 460, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "City", 212f, 440, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 212f, 430, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Pincode", 212f, 420, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mobile", 212f, 410, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 212f, 400, 0.0f);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 325f, 400, 0.0f);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, " : " + PT.voucher.FirstOrDefault().ShipTo, 255f, 470, 0.0f);
                       
                        var phj = new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(BillAddress.ToUpper(), iTextSharp.text.FontFactory.GetFont("Times", 8, 0, iTextSharp.text.BaseColor.Black)));
                        OblazoPdf.DrawColumnText(cb, phj, 255.0f, 440f, 405f, 470f, 12, iTextSharp.text.Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SCity, 255f, 440, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SGSTIN, 255f, 430, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SPincode, 255f, 420, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SMobile, 260f, 410, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SState, 255f, 400, 0.0f);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SGSTCode, 365f, 400, 0.0f);

                        OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15f, 375, 405f, 375f, 405f, 395, 15, 395, 0.5f);

                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "S.No.", 28f, 381, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, "Description", 50f, 381, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Qty", 190f, 381, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Weight", 230f, 381, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Mandi", 270f, 387, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Shulk", 270f, 378, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Vikas", 310f, 387, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Cess", 310f, 378, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Rate", 353f, 381, 0f);
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Amount", 395f, 381, 0f);


                    }
                }

                // The closing block uses y 175 and below: the totals band at 160–175, then the
                // breakup, words, bank and terms. A last row drawn at 175 or lower would collide
                // with it. With 19 rows on a page, the last lands at 185 and l ends at 175, so the
                // totals stay on that page. With 20 rows, the last lands at 175 and l ends at 165,
                // so a new page is started. If the loop has just broken a page, l is 365 and no
                // extra page is added.
                if (l < 170)
                {
                    // The current page is finished exactly as in the loop's page break:
                    // full-height column separators, border and page number.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 395f, 40f, 18f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 175f, 395f, 175f, 18f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 210f, 495f, 210f, 18f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 250f, 395f, 250f, 18f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 285f, 395f, 285f, 18f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315f, 395f, 315f, 18f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355f, 395f, 355f, 18f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 580f, 405f, 580f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 18f, 405f, 18f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 18f, 15f, 580f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405f, 18f, 405f, 580f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 1, "Page No. " + PageNo.ToString(), 200, 17f, 0f);
                    // l is not read after this point, so it is not reset. The new page gets the
                    // header and an empty table heading, then the closing block.
                    pdfDoc.NewPage();
                    PageNo = PageNo + 1;


                    // This is the same header block as on the first page, repeated so the closing
                    // page is self-contained.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, PT.voucher.FirstOrDefault().VoucherSeries ?? "", 210f, 565f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No. ", 17f, 570f, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice Date ", 17f, 560f, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "State ", 17f, 550f, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Code ", 165f, 550f, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reverse Charges ", 17f, 540f, 0.0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + v.FormatedNumber, 95f, 570f, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 95f, 560f, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + PT.voucher.FirstOrDefault().BranchState, 95f, 550f, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": " + PT.voucher.FirstOrDefault().BranchGSTCode, 190f, 550f, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, ": No", 95f, 540f, 0.0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Transport Doc. No. ", 17f, 530f, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Vehicle Number ", 17f, 520f, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Date of Supply ", 17f, 510f, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Place of Supply ", 17f, 500f, 0.0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + v.TransportDocNumber, 95f, 530f, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + v.TransportVehicleNumber, 95f, 520f, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 95f, 510f, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, ": " + v.Other3, 95f, 500f, 0.0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "GSTIN : " + PT.voucher.FirstOrDefault().BranchGSTIN, 400f, 570f, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 12, 2, PT.voucher.FirstOrDefault().BusinessName, 400f, 555f, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, PT.voucher.FirstOrDefault().BranchAdd1, 400f, 540f, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, PT.voucher.FirstOrDefault().BranchAdd2, 400f, 530f, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "MOB : " + PT.voucher.FirstOrDefault().BranchNum, 400f, 520f, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, CopyName, 400f, 510f, 0.0f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Gate Pass : " + v.Narration, 165f, 510f, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "9 R No. " + v.Other4, 165f, 500f, 0.0f);


                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15f, 480, 405f, 480f, 405f, 495, 15, 495, 0.5f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 110f, 485f, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 310f, 485f, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Party Name", 17f, 470, 0.0f);
                   
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 17f, 460, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "City", 17f, 440, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 17f, 430, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Pincode", 17f, 420, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mobile", 17f, 410, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 17f, 400, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 125f, 400, 0.0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, " : " + PT.voucher.FirstOrDefault().BillTo, 60f, 470, 0.0f);
                   
                    var phn = new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(BillAddress.ToUpper(), iTextSharp.text.FontFactory.GetFont("Times", 8, 0, iTextSharp.text.BaseColor.Black)));
                    OblazoPdf.DrawColumnText(cb, phn, 60.0f, 440f, 210f, 470f, 12, iTextSharp.text.Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BCity, 60f, 440, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BGSTIN, 60f, 430, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BPincode, 60f, 420, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BMobile, 60f, 410, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BState, 60f, 400, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().BGSTCode, 165f, 400, 0.0f);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Party Name", 212f, 470, 0.0f);
                   
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Address", 212f, 460, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "City", 212f, 440, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "GSTIN", 212f, 430, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Pincode", 212f, 420, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Mobile", 212f, 410, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State", 212f, 400, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "State Code", 325f, 400, 0.0f);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, " : " + PT.voucher.FirstOrDefault().ShipTo, 255f, 470, 0.0f);
                
                    var phl = new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(BillAddress.ToUpper(), iTextSharp.text.FontFactory.GetFont("Times", 8, 0, iTextSharp.text.BaseColor.Black)));
                    OblazoPdf.DrawColumnText(cb, phl, 255.0f, 440f, 405f, 470f, 12, iTextSharp.text.Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SCity, 255f, 440, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SGSTIN, 255f, 430, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SPincode, 255f, 420, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SMobile, 260f, 410, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SState, 255f, 400, 0.0f);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, " : " + PT.voucher.FirstOrDefault().SGSTCode, 365f, 400, 0.0f);

                    OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15f, 375, 405f, 375f, 405f, 395, 15, 395, 0.5f);

                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "S.No.", 28f, 381, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, "Description", 50f, 381, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Qty", 190f, 381, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Weight", 230f, 381, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Mandi", 270f, 387, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 1, "Shulk", 270f, 378, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Vikas", 310f, 387, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Cess", 310f, 378, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Rate", 353f, 381, 0f);
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Amount", 395f, 381, 0f);
                }



                //------------------------------ Last Page Template --------------

                //Box


                OblazoPdf.DrawRectangle(cb, "211,211,211", "0,0,0", 15f, 160, 405f, 160f, 405f, 175, 15, 175, 0.5f);
                // On the last page the column separators stop at y 175, the top of the totals
                // band, instead of running down to the border.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 40f, 395f, 40f, 175f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 175f, 395f, 175f, 175f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 210f, 495f, 210f, 175f);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 250f, 395f, 250f, 175f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 285f, 395f, 285f, 175f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315f, 395f, 315f, 175f);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 355f, 395f, 355f, 175f);

                // This is the same border as on the other pages, spanning x 15–405 and y 18–580.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 580f, 405f, 580f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 18f, 405f, 18f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 18f, 15f, 580f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 405f, 18f, 405f, 580f);
                // On the last page the page number is placed at y 12, lower than the y 17 used on
                // the pages closed earlier.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 1, "Page No. " + PageNo.ToString(), 200, 12f, 0f);

                //Data

                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, PT.voucher.Sum(o => o.Quantity).Round(2).IndianCurrency(), 190f, 164f, 0f);
                // The totals row at y 164 sums Weight over every line row on all pages, not just
                // the last page. The Quantity and GridAmount totals beside it work the same way.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 1, PT.voucher.Sum(o => o.Weight).Round(2).IndianCurrency(), 235f, 164f, 0f);
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 7, 2, PT.voucher.Sum(o => o.GridAmount).Round(2).IndianCurrency(), 400f, 164f, 0f);





                //Breakup



                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Taxable", 17f, 153, 0.0f);
                // The tax breakup grid has its headings at y 153. Taxable is left-set at x 17, and
                // the tax columns are drawn against the separators that follow.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "CGST", 88f, 153, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "SGST", 135f, 153, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 1, "IGST", 188f, 153, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Total Tax", 265f, 153, 0.0f);

                // A rule at y 150 runs from x 15 to 270 under the headings. The vertical lines at
                // x 60, 110, 170, 220 and 270 frame the columns between y 110 and 160.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 150f, 270f, 150f);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 60f, 110f, 60f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 110f, 110f, 110f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 170f, 110f, 170f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 220f, 110f, 220f, 160f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 270f, 110f, 270f, 160f);
                // k is the baseline of the next breakup row. It starts at 140 and steps down 8, so
                // the rows fall at 140, 132, 124, 116 and so on, one per hsnSummary entry.
                int k = 140;
                foreach (var item in PT.hsnSummary)
                {

                    // Taxable is drawn at x 19. CGST, SGST, IGST and the row total sit at x 107,
                    // 167, 217 and 267, each just left of a separator at 110, 170, 220 and 270.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, item.TaxableAmount.Round(2).IndianCurrency(), 19f, k, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, item.CGST.Round(2).IndianCurrency(), 107f, k, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, item.SGST.Round(2).IndianCurrency(), 167f, k, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, item.IGST.Round(2).IndianCurrency(), 217f, k, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 2, item.Amount.Round(2).IndianCurrency(), 267f, k, 0.0f);

                    k = k - 8;
                }
                // The right-hand summary puts labels at x 272 and values at x 403, stepping down
                // 10 points per line from y 150.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 272f, 150, 0.0f);
                // Taxable Amount is the sum of TaxableAmount over all line rows, rounded to two
                // places.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, PT.voucher.Sum(o => o.TaxableAmount).Round(2).IndianCurrency(), 403f, 150, 0.0f);

                // The billed party's GST code is compared with the branch's GST code. If they
                // differ, only an IGST line is shown at y 140. If they match, CGST at y 140 and
                // SGST at y 130 are shown. Each is summed over all line rows.
                if (PT.voucher.FirstOrDefault().BGSTCode != PT.voucher.FirstOrDefault().BranchGSTCode)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "IGST", 272f, 140, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, PT.voucher.Sum(o => o.IAmt).Round(2).IndianCurrency(), 403f, 140, 0.0f);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "CGST", 272f, 140, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, PT.voucher.Sum(o => o.CAmt).Round(2).IndianCurrency(), 403f, 140, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "SGST", 272f, 130, 0.0f);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, PT.voucher.Sum(o => o.SAmt).Round(2).IndianCurrency(), 403f, 130, 0.0f);
                }


                // Total Amount is taken from the voucher row's Amount, not recomputed from the
                // item or tax sums shown above it. The amount in words uses the same rounded
                // value.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Total Amount", 272f, 120, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, v.Amount.Round(2).IndianCurrency(), 403f, 120, 0.0f);

                //Total Amoun In Word

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "In Words:-Rs. " + ConvertAmount(v.Amount.Round(2)), 18f, 98, 0.0f);
                // These rules at y 110, 95 and 83 frame two rows. The amount in words sits at y
                // 98, between 110 and 95, and the bank details sit at y 85, between 95 and 83.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 110f, 405f, 110f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 95f, 405f, 95f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 83f, 405f, 83f);

                //Bank

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "Bank A/c No. : ", 17f, 85f, 0.0f);
                // The bank labels are at x 17, 130 and 310, and their values follow at x 70, 175
                // and 355 on the same baseline.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "Bank Name : ", 130f, 85f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "IFSC Code : ", 310f, 85f, 0.0f);

                // The bank details come from the Bank1 fields of the first line row, like the
                // other header data.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, PT.voucher.FirstOrDefault().Bank1AccountNumber, 70f, 85f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, PT.voucher.FirstOrDefault().Bank1Name, 175f, 85f, 0.0f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, PT.voucher.FirstOrDefault().Bank1IFSC, 355f, 85f, 0.0f);


                //Signatory

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + PT.voucher.FirstOrDefault().BusinessName, 403f, 72, 0.0f);
                // The signatory block is set against x 403. "For" plus the business name is at y
                // 72 and "Authorised Signatory" at y 46, leaving space between them.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 10, 2, "Authorised Signatory", 403f, 46, 0.0f);

                // The heading at y 75 is underlined by the short rule from x 18 to 100 at y 73.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 0, "Terms and Conditions :", 18f, 75, 0.0f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 18f, 73, 100f, 73);

                // The jurisdiction city is filled from BranchCity. The three terms sit at y 64, 55
                // and 46, above the rule at y 44.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "1. All disputes subject to " + PT.voucher.FirstOrDefault().BranchCity + " Jurisdiction Only.", 18f, 64, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "2. Products once sold can not be taken back.", 18f, 55, 0.0f);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "3. Interest will becharged @18% p.a. if payment is not made.", 18f, 46, 0.0f);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 15f, 44, 405f, 44);

                // The relative path is resolved against the process's current directory. If the
                // file is absent, the image is skipped without any error.
                int h = File.Exists("Icons\\hindi.png") ? 1 : 0;
                if (h == 1)
                {
                    // The image is placed at (15, 17), in the strip between the bottom border and
                    // the rule at y 44.
                    OblazoPdf.DrawImage(pdfw, "Icons\\hindi.png", 15f, 17f, 380f, 25);
                }
                               
                // Setting CloseStream to false keeps output open after the document closes. It
                // must be set before Close to take effect.
                pdfw.CloseStream = false;
                // Close finishes the last page and writes the rest of the PDF into output. The
                // bytes are therefore complete only after this call.
                pdfDoc.Close();

                // ToArray copies everything written to output into a new array, which is the
                // result returned to the caller.
                byte[] result = output.ToArray();

                return result;

            }
        }

       
    }
}
