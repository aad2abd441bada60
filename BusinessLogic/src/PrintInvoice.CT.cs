/*
 * Builds an A4 tax invoice PDF for one voucher and returns it as a byte array. It loads the
 * voucher row and a print model over one SQL connection. It then draws a bordered header with
 * business, transport, billing and shipping details and prints the item rows 12 points apart,
 * starting a new page with a repeated header when the rows reach the bottom. After the rows it
 * checks whether the totals, tax lines, bank details and signature block fit below the last row,
 * moving them to a fresh page if not, and places that block by the number of tax lines. All
 * drawing uses static helpers that write onto the writer's direct content at absolute points
 * measured from the bottom-left corner.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Globalization;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Net.Http;
using Dapper;
using BusinessLogic.Models;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {

        /// <summary>
        /// Returns the finished PDF bytes for the voucher whose Id equals id. Request is used only
        /// to build the connection string, and CopyName is printed at the top right of every page.
        /// </summary>
        public static byte[] CT(string id, HttpRequestMessage Request, string CopyName)
        {

            // The using block disposes the connection once the bytes are built. Dapper opens a
            // closed connection for each query and closes it again afterwards.
            using (IDbConnection _db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper maps the Vouchers row by column name, and FirstOrDefault yields null when
                // no row has this Id. The number, date, transport, round-off and amount fields
                // read below all need a matching row.
                Voucher voucher = _db.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                // GetVoucher supplies the item rows in voucher and the tax lines in BGST and AGST.
                // Every header field is read from the first item row, so the list must hold at
                // least one row or the first header line throws.
                PrintFormat VoucherData = GetVoucher(id, _db);
                CultureInfo cultureInfo = new CultureInfo("hi-IN");


                // A4 is 595 by 842 points. The 15-point margins do not limit the direct-content
                // drawing below, which places every element at fixed coordinates.
                iTextSharp.text.Document document = new iTextSharp.text.Document(PageSize.A4, 15f, 15f, 15f, 15f);
                var memoryStream = new MemoryStream();
                // The document must be open before DirectContent is drawn on. After each NewPage
                // call, the same content byte object writes onto the new page.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);

                document.Open();
                PdfContentByte cb = writer.DirectContent;
                // The relative path resolves against the process's current directory, and the
                // image is drawn only when that file exists.
                if (File.Exists("Icons/shriganesh.png"))
                {
                    OblazoPdf.DrawImage(writer, "Icons/shriganesh.png", 250.0f, 817f, 100f, 15f);
                }

                // Outer border: top at 815, sides at 20 and 585, bottom at 25. The strip below 25
                // is left for the page number at 18.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 585f, 815f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 815f, 20f, 25f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 815f, 585f, 25f);

                // These rules split the page into bands: 695 closes the business block, 650 the
                // voucher and transport block, 635 the caption row, 545 the address block and 515
                // the column headings. The first item row at 505 therefore sits just under 515.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 695f, 585f, 695f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 650f, 585f, 650f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 635f, 585f, 635f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 545f, 585f, 545f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 515f, 585f, 515f);

                // The series and the copy label share the top line. The series is read from the
                // first print row and becomes empty when null.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, VoucherData.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 803f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585f, 820f, 0);


                // The business name is drawn at 18 points, and the address and contact lines below
                // it step down 15 points from 775 to 700.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, VoucherData.voucher.FirstOrDefault().BusinessName, 23f, 790f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchAdd1 ?? "", 23f, 775f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchAdd2 ?? "", 23f, 760f, 0);
                // String concatenation treats null as empty, so a missing state or pincode leaves
                // only the other part plus a space.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchState + " " + VoucherData.voucher.FirstOrDefault().BranchPincode, 23f, 745f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23f, 730f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23f, 715f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23f, 700f, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchNum ?? "", 90f, 730f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchEmail ?? "", 90f, 715f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().LicenceNumber ?? "", 90f, 700f, 0);

                // Left labels at x 23 pair with values drawn later at x 107. Transport labels at x
                // 307 pair with values at 385 to 390, and the G/R value is drawn at 580 near the
                // right border.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23f, 685f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23f, 670f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 655f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180f, 655f, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307f, 685f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307f, 670f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 480f, 670f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 307f, 655f, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150f, 640f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430f, 640f, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 575f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 562f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 550f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155f, 550f, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 575f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308f, 562f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308f, 550f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440f, 550f, 0);




                // Number, date, vehicle, G/R number and the mobile at 655 come from the Vouchers
                // row. The other values in this band come from the first print row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107f, 685f, 0);
                // The format gives a two-digit day, an abbreviated month name and a four-digit
                // year joined by hyphens, using the thread's current culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107f, 670f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BranchState, 107f, 655f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BranchGSTCode, 245f, 655f, 0);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().TransporterName ?? "", 390f, 685f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber ?? "", 385f, 670f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, voucher.TransportDocNumber ?? "", 580f, 670f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.Other4 ?? "", 390f, 655f, 0);

                // The BillTo and ShipTo names head each half at 625, just under the caption rule
                // at 635.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BillTo ?? "", 23f, 625f, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VoucherData.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 23, 605, 304, 625f, 10, 4);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 595f, 0);
                // A missing city or pincode still leaves the separator, so when both are null the
                // line prints " - ".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BCity + " - " + VoucherData.voucher.FirstOrDefault().BPincode, 23f, 585f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BMobile2 ?? "", 75f, 575f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 562f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BState ?? "", 75f, 550f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BGSTCode ?? "", 260f, 550f, 0);

                // The consignee half mirrors the receiver half, moved from x 23 to x 308. Its
                // values sit at 360 and 500 instead of 75 and 260.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().ShipTo ?? "", 308f, 625f, 0);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VoucherData.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 605, 575, 625f, 10, 4);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 595f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SCity + " - " + VoucherData.voucher.FirstOrDefault().SPincode, 308f, 585f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SMobile2 ?? "", 360f, 575f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SGSTIN ?? "", 360, 562f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SState ?? "", 360f, 550f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SGSTCode ?? "", 500f, 550f, 0);

                // Column headings sit at y 528 inside the band between 545 and 515. Their x
                // positions line up with the row values and with the separators at 55, 304, 370,
                // 420, 470 and 520 drawn when a page is closed.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 528, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60f, 528, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 335, 528, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390f, 528, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430f, 528, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490f, 528, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553f, 528, 0);

                // Tempsum is the y of the next item row, i is the serial number printed in the
                // first column, and pageno is the number stamped on the page being closed.
                int Tempsum = 505;
                var i = 1;
                var pageno = 1;
                // Each print row becomes one line, 12 points below the one before it.
                foreach (var data in VoucherData.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, i.ToString(), 40, Tempsum, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.ItemName, 58f, Tempsum, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, data.HSNCode ?? "", 335, Tempsum, 0);
                    // Quantity is rounded to a whole number. Weight, rate and amount are rounded
                    // to two places with midpoints away from zero (12.345 becomes 12.35) before
                    // IndianCurrency formats them.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, data.Quantity.Round(0).ToString(), 390f, Tempsum, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Math.Round(data.Weight, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 450f, Tempsum, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(data.Rate, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 515, Tempsum, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, Math.Round(data.Amount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, Tempsum, 0);
                    // After n rows on a page Tempsum is 505 - 12n, which first falls to 30 or
                    // below at n = 40 (505 - 480 = 25). Each page therefore holds 40 rows, the
                    // last one at y 37.
                    Tempsum = Tempsum - 12;
                    if (Tempsum > 30)
                    {

                    }
                    else
                    {
                        // A full page gets no footer, so its column separators run down to the
                        // bottom border at 25.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 545f, 55f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 695f, 304f, 25f);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 545f, 370f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 420f, 545f, 420f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 470f, 545f, 470f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 520f, 545f, 520f, 25f);
                        // The page number is stamped before NewPage, because anything drawn
                        // afterwards lands on the next page.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + pageno.ToString(), 580f, 18f, 0);
                        pageno = pageno + 1;
                        document.NewPage();

                        // After the reset, the full header is redrawn so every page carries it.
                        // This copy puts the top border at 818 and the series line at 824, and
                        // draws the transporter, vehicle and mobile values at 415 to 430, so
                        // header edits have to be made here, on the first page and in the
                        // footer-page copy.
                        Tempsum = 505;
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f, 585f, 818f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f, 20f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 818f, 585f, 25f);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 695f, 585f, 695f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 650f, 585f, 650f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 635f, 585f, 635f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 545f, 585f, 545f);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 515f, 585f, 515f);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, VoucherData.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585f, 824f, 0);


                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, VoucherData.voucher.FirstOrDefault().BusinessName, 23f, 790f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchAdd1 ?? "", 23f, 775f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchAdd2 ?? "", 23f, 760f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchState + " " + VoucherData.voucher.FirstOrDefault().BranchPincode, 23f, 745f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23f, 730f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23f, 715f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23f, 700f, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchNum ?? "", 90f, 730f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchEmail ?? "", 90f, 715f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().LicenceNumber ?? "", 90f, 700f, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23f, 685f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23f, 670f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 655f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180f, 655f, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307f, 685f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307f, 670f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 480f, 670f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 307f, 655f, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150f, 640f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430f, 640f, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 575f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 562f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 550f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155f, 550f, 0);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 575f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308f, 562f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308f, 550f, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440f, 550f, 0);




                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107f, 685f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107f, 670f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BranchState, 107f, 655f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BranchGSTCode, 245f, 655f, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().TransporterName ?? "", 430f, 685f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber ?? "", 415f, 670f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, voucher.TransportDocNumber ?? "", 580f, 670f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.Other4 ?? "", 430f, 655f, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BillTo ?? "", 23f, 625f, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VoucherData.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 23, 605, 304, 625f, 10, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 595f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BCity + " - " + VoucherData.voucher.FirstOrDefault().BPincode, 23f, 585f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BMobile2 ?? "", 75f, 575f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 562f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BState ?? "", 75f, 550f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BGSTCode ?? "", 260f, 550f, 0);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().ShipTo ?? "", 308f, 625f, 0);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VoucherData.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 605, 575, 625f, 10, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 595f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SCity + " - " + VoucherData.voucher.FirstOrDefault().SPincode, 308f, 585f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SMobile2 ?? "", 360f, 575f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SGSTIN ?? "", 360, 562f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SState ?? "", 360f, 550f, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SGSTCode ?? "", 500f, 550f, 0);





                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 528, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60f, 528, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 335, 528, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390f, 528, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430f, 528, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490f, 528, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553f, 528, 0);
                    }

                    // The serial number keeps counting across pages, so the first row on page 2 is
                    // numbered 41.
                    i = i + 1;

                }

                // The totals, tax, bank and signature block needs the space above y 205 + Total
                // plus the rows over it. If the last row has already passed below 220 + Total, the
                // footer moves to a fresh page that shows only the header.
                if (Tempsum < 220 + 10 * (VoucherData.BGST.Count() + VoucherData.AGST.Count()))
                {
                    // Worked example with three tax lines: the threshold is 220 + 30 = 250. Since
                    // 505 - 12n < 250 once n reaches 22, a last page with 22 or more rows sends
                    // the footer on, while with 21 rows Tempsum is 253 and the footer stays.
                    // Tempsum is not reset on this path because nothing after it reads the value.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 545f, 55f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 695f, 304f, 25f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 545f, 370f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 420f, 545f, 420f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 470f, 545f, 470f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 520f, 545f, 520f, 25f);
                    // This closes the page the same way as inside the loop: separators down to 25,
                    // the page number, then NewPage.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + pageno.ToString(), 580f, 18f, 0);
                    pageno = pageno + 1;
                    document.NewPage();


                    // The header is redrawn with the same 818 border, 824 series line and shifted
                    // transport values as the copy used on row page breaks.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f, 585f, 818f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f, 20f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 25f, 585f, 25f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585f, 818f, 585f, 25f);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 695f, 585f, 695f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 650f, 585f, 650f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 635f, 585f, 635f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 545f, 585f, 545f);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 515f, 585f, 515f);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, VoucherData.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, CopyName, 585f, 824f, 0);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, 3, VoucherData.voucher.FirstOrDefault().BusinessName, 23f, 790f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchAdd1 ?? "", 23f, 775f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchAdd2 ?? "", 23f, 760f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchState + " " + VoucherData.voucher.FirstOrDefault().BranchPincode, 23f, 745f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23f, 730f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "Email : ", 23f, 715f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, "FSSAI : ", 23f, 700f, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchNum ?? "", 90f, 730f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().BranchEmail ?? "", 90f, 715f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 3, VoucherData.voucher.FirstOrDefault().LicenceNumber ?? "", 90f, 700f, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Voucher No : ", 23f, 685f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Invoice Date : ", 23f, 670f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 655f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 180f, 655f, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Transporter : ", 307f, 685f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Vehicle No : ", 307f, 670f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "G/R No : ", 480f, 670f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 307f, 655f, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Receiver | Billed to", 150f, 640f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Details of Consignee | Shipped to", 430f, 640f, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 23f, 575f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 23f, 562f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 23f, 550f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 155f, 550f, 0);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Mobile No : ", 308f, 575f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "GSTIN : ", 308f, 562f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State : ", 308f, 550f, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "State Code : ", 440f, 550f, 0);




                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.FormatedNumber ?? "", 107f, 685f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107f, 670f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BranchState, 107f, 655f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BranchGSTCode, 245f, 655f, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().TransporterName ?? "", 430f, 685f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.TransportVehicleNumber ?? "", 415f, 670f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 2, voucher.TransportDocNumber ?? "", 580f, 670f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, voucher.Other4 ?? "", 430f, 655f, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BillTo ?? "", 23f, 625f, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VoucherData.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 23, 605, 304, 625f, 10, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BAddress2 ?? "", 23f, 595f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BCity + " - " + VoucherData.voucher.FirstOrDefault().BPincode, 23f, 585f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BMobile2 ?? "", 75f, 575f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BGSTIN ?? "", 75f, 562f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BState ?? "", 75f, 550f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().BGSTCode ?? "", 260f, 550f, 0);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().ShipTo ?? "", 308f, 625f, 0);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(VoucherData.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.NORMAL))), 308, 605, 575, 625f, 10, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SAddress2 ?? "", 308f, 595f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SCity + " - " + VoucherData.voucher.FirstOrDefault().SPincode, 308f, 585f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SMobile2 ?? "", 360f, 575f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SGSTIN ?? "", 360, 562f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SState ?? "", 360f, 550f, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().SGSTCode ?? "", 500f, 550f, 0);





                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "S.No.", 40, 528, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Description", 60f, 528, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "HSN Code", 335, 528, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Qty", 390f, 528, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Weight", 430f, 528, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Rate", 490f, 528, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Amount", 553f, 528, 0);
                }

                // Numbers the page that receives the footer, which is always the last page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, "Page : " + pageno.ToString(), 580f, 18f, 0);


                // The footer tax lines are listed as BGST entries followed by AGST entries.
                List<VoucherPrintFooter> footerLines = new List<VoucherPrintFooter>();
                footerLines.AddRange(VoucherData.BGST);
                footerLines.AddRange(VoucherData.AGST);
                var Total = 0;
                // Total raises the footer by 10 points per tax line, so three lines give Total =
                // 30.
                Total = 10 * footerLines.Count();

                // Separators on the last page stop where the footer begins. The lines at 55 and
                // 304 end at 205 + Total, the one at 370 runs on to 135 to frame the left edge of
                // the tax panel, and those at 420, 470 and 520 end at 180 + Total just under the
                // totals row.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 55f, 545f, 55f, 205f + Total);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 304f, 695f, 304f, 205f + Total);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 545f, 370f, 815f - 680);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 420f, 545f, 420f, 815f - 635 + Total);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 470f, 545f, 470f, 815f - 635 + Total);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 520f, 545f, 520f, 815f - 635 + Total);


                // The rule at 205 + Total closes the item area across the full width, and 180 +
                // Total underlines the totals row on the right panel only. The full-width rules at
                // 135 and 105 are fixed and enclose the amount-in-words lines.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f - 3 - 610 + Total, 585f, 818f - 3 - 610 + Total);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 370f, 818f - 638 + Total, 585f, 818f - 638 + Total);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f - 683, 585f, 818f - 683);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 20f, 818f - 713, 585f, 818f - 713);

                // The totals row at 190 + Total sums quantity, weight and amount over all print
                // rows, not just the rows on this page.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, VoucherData.voucher.Sum(o => o.Quantity).Round(0).ToString(), 390, 818f - 628 + Total, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Math.Round(VoucherData.voucher.Sum(o => o.Weight), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 450, 818f - 628 + Total, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VoucherData.voucher.Sum(o => o.Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 818f - 628 + Total, 0);


                // Tax lines start at 170 + Total and step down 10 points each. Because Total drops
                // by 10 per line, it is exactly 0 when the loop ends, so everything drawn
                // afterwards sits at fixed positions however many tax lines there were.
                foreach (var data in footerLines)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, data.Name, 375, 818f - 648 + Total, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, data.Amount.IndianCurrency(), 580, 818f - 648 + Total, 0);
                    Total = Total - 10;
                }

                // With Total now 0, the taxable amount is at 170, TCS at 160, round-off at 150 and
                // the total at 140. With two tax lines, for example, the totals row is at 210, the
                // taxes at 190 and 180, and the taxable amount follows at 170.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Taxable Amount", 375, 818f - 648 + Total, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VoucherData.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 818f - 648 + Total, 0);
                // The TCS line is printed only when the summed TAmt is positive. Otherwise its
                // slot at 160 stays blank and the round-off and total lines do not move up.
                if (VoucherData.voucher.Sum(o => o.TAmt) > 0)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "TCS", 375, 818f - 658 + Total, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(VoucherData.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 818f - 658 + Total, 0);
                }
                // Round-off and the grand total come from the Vouchers row rather than from sums
                // over the print rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Round Off", 375, 818f - 668 + Total, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.RoundOff, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 818f - 668 + Total, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Total Amount", 375, 818f - 678 + Total, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero).IndianCurrency(), 580, 818f - 678 + Total, 0);



                // With Total at 0, the bank block on the left sits at fixed heights of 190, 175,
                // 160 and 145. Its values come from the first print row and are drawn at x 150.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Details - ", 30, 818f - 628 + Total, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Name : ", 30, 818f - 643 + Total, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank Account Number : ", 30, 818f - 658 + Total, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Bank IFSC : ", 30, 818f - 673 + Total, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().Bank1Name ?? "", 150, 818f - 643 + Total, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 150, 818f - 658 + Total, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, VoucherData.voucher.FirstOrDefault().Bank1IFSC ?? "", 150, 818f - 673 + Total, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Amount In Words : ", 30, 818f - 693 + Total, 0);
                // ConvertAmount receives the unrounded voucher amount, and its text is prefixed
                // with "Rs.". The line sits at 115, between the rules at 135 and 105.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Rs. " + ConvertAmount(voucher.Amount), 30, 818f - 703 + Total, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Terms and Condition:", 35, 818f - 728 + Total, 0);

                // The declaration and signature text on the right is anchored at x 580 and runs
                // from 95 down to 35.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, "Certified that the particulars given above are true and correct", 580, 818f - 723 + Total, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "For " + VoucherData.voucher.FirstOrDefault().BusinessName, 580, 818f - 733 + Total, 0);
                // The image is 85 by 35 points at x 480 and y 45, in the gap between the
                // business-name line at 85 and the signatory caption at 35.
                OblazoPdf.DrawImage(writer, @"Icons\stc.png", 480, 818f - 773 + Total, 85f, 35f);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, "Authorised Signatory", 580, 818f - 783 + Total, 0);

                // This fixed credit line is drawn at y 15, below the bottom border at 25.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, "Oblazo Software", 25, 818f - 803 + Total, 0);
                // The terms lines at 70 and 55 sit under the heading at 90. The first one inserts
                // the branch city from the first print row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "1. All disputes subject to " + VoucherData.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28f, 818f - 748 + Total, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 0, "2. No Guarantee No Claim.", 28, 818f - 763 + Total, 0);

                // With CloseStream set to false, document.Close finishes the PDF without closing
                // memoryStream. ToArray then copies out the complete file.
                writer.CloseStream = false;
                document.Close();
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
