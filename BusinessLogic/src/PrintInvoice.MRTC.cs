/*
 * Builds an A4 invoice PDF in memory and returns its bytes. It reads the voucher row and the print
 * data for the given id over one database connection, then paints every element at fixed
 * coordinates on the writer's direct canvas. Item rows flow down a table from a fixed start
 * height. When a page fills, the column rules and page number are finished, a new page is opened
 * and the whole header block is redrawn before rows continue. After the last row the code checks
 * whether the totals footer fits below it and, if not, starts one more header-only page. The
 * footer then draws totals, tax lines, dispatch and bank details, terms and signature, and the
 * document is closed so the stream's bytes can be returned.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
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
        /// id selects both the Vouchers row and the print rows, Request is used only to resolve the
        /// connection string, and CopyName is printed at the top right of every page. A matching
        /// voucher and at least one print row are preconditions, because header fields are read
        /// straight from V and from the first print row.
        /// </summary>
        public static byte[] MRTC(string id, HttpRequestMessage Request, string CopyName)
        {
            // One connection serves both lookups and is disposed when the method returns. Dapper
            // opens a closed connection for the query and closes it again afterwards.
            using (IDbConnection L = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault yields null when no row has this Id, and the first member access
                // on V then throws, so an existing voucher Id is required. V supplies the IRN,
                // acknowledgement, transport, party, round-off and total values.
                Voucher V = L.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // pf.voucher holds the item rows, and header-level fields are read from its first
                // row. pf.BGST and pf.AGST are the extra footer lines that decide how tall the tax
                // area is.
                PrintFormat pf = GetVoucher(id, L);
                var culture = new CultureInfo("hi-IN");

                // A4 in PDF points is about 595 by 842, with the origin at the bottom left, so
                // larger y values are higher on the page. The 15-point margins affect only flowing
                // content. Everything here is drawn at absolute positions on the direct canvas.
                Document writer = new Document(PageSize.A4, 15, 15, 15, 15);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                // GetInstance binds the document to the memory stream before Open, so everything
                // drawn through instance.DirectContent ends up in ms.
                PdfWriter instance = PdfWriter.GetInstance(writer, ms);
                writer.Open();
                // The same canvas object is used for every page. After each NewPage, further
                // drawing on it lands on the new current page.
                PdfContentByte Canvas = instance.DirectContent;
                #region Print layout
                // The QR image is looked up by acknowledgement number in a QR folder relative to
                // the process's current directory. When the file is absent the page has no QR and
                // nothing else moves.
                if (File.Exists("QR\\" + V.AcknowledgementNumber + ".png") == true)
                {
                    OblazoPdf.DrawImage(instance, "QR\\" + V.AcknowledgementNumber + ".png", 430, 665, 150, 150);
                }

                // The outer border runs from x 20 to 585 and from y 25 to 818. The horizontal
                // rules below split the page into bands: the company block above 665, IRN and
                // acknowledgement from 665 to 635, invoice and transport details from 635 to 575,
                // party headings from 575 to 560, the billed-to and shipped-to addresses from 560
                // to 470, and the item column headings from 470 to 440.
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 818, 585, 818);   //1
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 818, 20, 25);     //2
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 25, 585, 25);     //3
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 585, 818, 585, 25);   //4
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 665, 585, 665);   //irn line
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 635, 585, 635);   // under irn line
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 575, 585, 575);   // under irn line
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 560, 585, 560);   // under irn line
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 470, 585, 470);   //5 under irn line
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 440, 585, 440);   //6
                // Voucher series and copy name sit above the top border at y 824. Both are redrawn
                // on each later page, so every page of every copy carries its label.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, pf.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, CopyName, 585, 824, 0);

                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "IRN :", 23, 655, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Ack No. :", 23, 640, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Ack Date. :", 317, 640, 0);

                // Null IRN and acknowledgement values are replaced with empty strings, so an
                // invoice without them prints the labels with blank values.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, V.Irn ?? "", 50, 655, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, V.AcknowledgementNumber ?? "", 70, 640, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, V.AcknowledgementDate ?? "", 370, 640, 0);

                // Seller details come from the first print row. Where two fields are joined with
                // +, C# treats a null operand as empty, so a missing state or pincode still prints
                // the other value and the separator.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 18, 3, pf.voucher.FirstOrDefault().BusinessName, 23, 790, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchState + " " + pf.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "PAN/IEC : ", 23, 715, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 700, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, "State : ", 23, 670, 0);

                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BusinessPAN ?? "", 90, 715, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchNum ?? "", 90, 700, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BranchState + " (" + pf.voucher.FirstOrDefault().BranchGSTCode + ")", 90, 670, 0);

                // The left half of the transport band holds reverse charge, invoice number, date
                // and transporter. Their values are drawn at x 107 to 110 with a " : " prefix,
                // leaving room after the labels.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Reverse Charges  ", 23, 625, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Invoice No ", 23, 610, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Invoice Date  ", 23, 595, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Transporter ", 23, 580, 0);

                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No.  ", 307, 625, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Vehicle No  ", 307, 610, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "G/R No  :", 480, 610, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Party Name  ", 307, 595, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Party Bill No.  ", 307, 580, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Party Bill Date  ", 445, 580, 0);

                // The party labels are laid out twice on the same rows, at x 23 for the buyer and
                // x 308 for the consignee. Each side has its State Code label further right on the
                // state row.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23, 500, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23, 487, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 475, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 155, 475, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308, 500, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308, 487, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 308, 475, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 440, 475, 0);

                // Reverse charge is always printed as a fixed No; no voucher field feeds it.
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, ": No", 110, 625, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.FormatedNumber, 107, 610, 0);
                // The voucher date is converted by Utility.ToDate and formatted as day,
                // abbreviated month and four-digit year. No format provider is passed, so the
                // month name follows the current thread culture.
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + Utility.ToDate(V.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + pf.voucher.FirstOrDefault().TransporterName, 107, 580, 0);

                // Values are matched to labels only by position. Narration fills the Party Name
                // slot at y 595, while Other4 and Other3 fill the Party Bill No. and Party Bill
                // Date slots at y 580. A null value prints as just the colon prefix.
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.EwayBill, 370, 625, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.TransportVehicleNumber, 370, 610, 0);
                // The transport document number is the G/R No value. It is drawn at x 580 with
                // mode 2, the same setting the amount cells use, while its label starts at 480.
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 2, V.TransportDocNumber ?? "", 580, 610, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.Narration, 370, 595, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.Other4, 370, 580, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.Other3, 520, 580, 0);

                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                // The first address line is passed as a phrase together with a box from x 23 to
                // 304 and y 530 to 550, rather than a single point, so a long line stays within
                // the left half. A null address falls back to a comma and a space. The second
                // address line at y 520 sits just below that box.
                OblazoPdf.DrawColumnText(Canvas, new Phrase(new Chunk(pf.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BCity + " - " + pf.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                // Buyer values follow their labels at y 500, 487 and 475. The mobile number shown
                // is the BMobile2 field, and the state code goes at x 260 beside its label.
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BMobile2 ?? "", 75, 500, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475, 0);

                // The consignee side mirrors the buyer side, shifted to x 308, with its address
                // box spanning x 308 to 575.
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                OblazoPdf.DrawColumnText(Canvas, new Phrase(new Chunk(pf.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SCity + " - " + pf.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SMobile2 ?? "", 360, 500, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);

                // The two section headings are placed near the middle of each half, on either side
                // of the x 304 rule, inside the 575–560 band.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Receiver | Billed to", 150, 565, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Consignee | Shipped to", 430, 565, 0);

                // Column headings at y 453 sit inside the 470–440 band. The item cells below reuse
                // nearby x positions, for example 276 for HSN and 580 for Amount.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "S.No.", 40, 453, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Description", 60, 453, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "HSN Code", 276, 453, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "UOM", 330, 453, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Qty", 390, 453, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Weight", 430, 453, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Rate", 490, 453, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Amount", 553, 453, 0);

                int i = 430; // Detail position
                int j = 1; // SNO
                int pageNo = 1; // PageNo
                // Each row of pf.voucher becomes one table line. j counts across pages, so serial
                // numbers continue after a page break instead of restarting.
                foreach (var D in pf.voucher)
                {
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 1, j.ToString(), 40, i, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, D.ItemName, 58, i, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 1, D.HSNCode ?? "", 276, i, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, D.Variant ?? "", 320, i, 0);
                    // Quantity goes through Extensions.Round with zero places. Weight, rate and
                    // amount use Math.Round to two places with AwayFromZero, so 7.125 prints as
                    // 7.13 rather than the banker's-rounding 7.12. The rounded values are then
                    // formatted by Extensions.IndianCurrency.
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, Extensions.Round(D.Quantity, 0).ToString(), 390, i, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 1, Extensions.IndianCurrency(Math.Round(D.Weight, 2, MidpointRounding.AwayFromZero)), 450, i, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Math.Round(D.Rate, 2, MidpointRounding.AwayFromZero)), 515, i, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Math.Round(D.Amount, 2, MidpointRounding.AwayFromZero)), 580, i, 0);
                    // Rows are 12 points apart, so after row k, i is 430 minus 12k. The test first
                    // holds at k = 34, where i reaches 22. Each full page therefore carries 34
                    // rows, the last at baseline 34, just above the border at 25.
                    i = i - 12;
                    if (i <= 30)
                    {
                        // Before leaving a full page, the vertical column rules are drawn from the
                        // heading band down to the bottom border at 25. The rule at x 304 starts
                        // higher, at 635, because it also splits the transport and address bands
                        // into left and right halves.
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 55, 470, 55, 25);
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 247, 470, 247, 25);
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 304, 635, 304, 25);
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 370, 470, 370, 25);
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 420, 470, 420, 25);
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 470, 470, 470, 25);
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 520, 470, 520, 25);
                        // The page number goes below the border at y 18. pageNo is advanced before
                        // NewPage, so the next page prints the next number.
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 8f, 2, "Page : " + pageNo.ToString(), 580, 18, 0);
                        pageNo++;
                        // NewPage moves drawing to a blank page, and i returns to the first row
                        // position so the remaining rows start under the redrawn headings.
                        writer.NewPage();
                        i = 430;

                        // This block repeats the first-page header drawing, and another identical
                        // copy follows the loop. A change to the header layout has to be made in
                        // all three places, or later pages will differ from the first.
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 818, 585, 818);   //1
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 818, 20, 25);     //2
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 25, 585, 25);     //3
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 585, 818, 585, 25);   //4
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 665, 585, 665);   //irn line
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 635, 585, 635);   // under irn line
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 575, 585, 575);   // under irn line
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 560, 585, 560);   // under irn line
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 470, 585, 470);   //5 under irn line
                        OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 440, 585, 440);   //6
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, pf.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, CopyName, 585, 824, 0);

                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "IRN :", 23, 655, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Ack No. :", 23, 640, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Ack Date. :", 317, 640, 0);

                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, V.Irn ?? "", 50, 655, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, V.AcknowledgementNumber ?? "", 70, 640, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, V.AcknowledgementDate ?? "", 370, 640, 0);

                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 18, 3, pf.voucher.FirstOrDefault().BusinessName, 23, 790, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchState + " " + pf.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "PAN/IEC : ", 23, 715, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 700, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, "State : ", 23, 670, 0);

                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BusinessPAN ?? "", 90, 715, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchNum ?? "", 90, 700, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BranchState + " (" + pf.voucher.FirstOrDefault().BranchGSTCode + ")", 90, 670, 0);

                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Reverse Charges  ", 23, 625, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Invoice No ", 23, 610, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Invoice Date  ", 23, 595, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Transporter ", 23, 580, 0);

                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No.  ", 307, 625, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Vehicle No  ", 307, 610, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "G/R No  :", 480, 610, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Party Name  ", 307, 595, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Party Bill No.  ", 307, 580, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Party Bill Date  ", 445, 580, 0);

                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23, 500, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23, 487, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 475, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 155, 475, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308, 500, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308, 487, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 308, 475, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 440, 475, 0);

                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, ": No", 110, 625, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.FormatedNumber, 107, 610, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + Utility.ToDate(V.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + pf.voucher.FirstOrDefault().TransporterName, 107, 580, 0);

                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.EwayBill, 370, 625, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.TransportVehicleNumber, 370, 610, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 2, V.TransportDocNumber ?? "", 580, 610, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.Narration, 370, 595, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.Other4, 370, 580, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.Other3, 520, 580, 0);

                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                        OblazoPdf.DrawColumnText(Canvas, new Phrase(new Chunk(pf.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BCity + " - " + pf.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BMobile2 ?? "", 75, 500, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475, 0);

                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                        OblazoPdf.DrawColumnText(Canvas, new Phrase(new Chunk(pf.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SCity + " - " + pf.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SMobile2 ?? "", 360, 500, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                        OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);

                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Receiver | Billed to", 150, 565, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Consignee | Shipped to", 430, 565, 0);

                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "S.No.", 40, 453, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Description", 60, 453, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "HSN Code", 276, 453, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "UOM", 330, 453, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Qty", 390, 453, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Weight", 430, 453, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Rate", 490, 453, 0);
                        OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Amount", 553, 453, 0);

                    }
                    // j advances after the page-break check, so the next row gets the following
                    // number on whichever page it lands.
                    j++;
                }
                // The footer needs the space from about 225 plus the tax-line offset down to 25.
                // If the last row baseline has fallen below 220 plus that offset, the items would
                // collide with the totals, so the footer is pushed onto a fresh page that carries
                // only the header.
                if (i < 220 + (pf.BGST.Count() + pf.AGST.Count()) * 10)
                {
                    // With no BGST or AGST entries the threshold is 220, so 17 rows (i = 226) keep
                    // the footer on the same page while 18 rows (i = 214) push it. With two
                    // entries the threshold is 240, and only 15 rows (i = 250) still fit. If the
                    // last row filled a page, the loop has already reset i to 430 and the footer
                    // lands on that fresh page. These full-height rules close off the page where
                    // the items end.
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 55, 470, 55, 25);
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 247, 470, 247, 25);
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 304, 635, 304, 25);
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 370, 470, 370, 25);
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 420, 470, 420, 25);
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 470, 470, 470, 25);
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 520, 470, 520, 25);
                    // This number belongs to the page holding the last rows; the header-only page
                    // that follows gets the next number at the end.
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 8f, 2, "Page : " + pageNo.ToString(), 580, 18, 0);
                    pageNo++;
                    // The new page receives the header and column headings but no rows. i is not
                    // reset here because nothing below reads it again.
                    writer.NewPage();

                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 818, 585, 818);   //1
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 818, 20, 25);     //2
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 25, 585, 25);     //3
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 585, 818, 585, 25);   //4
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 665, 585, 665);   //irn line
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 635, 585, 635);   // under irn line
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 575, 585, 575);   // under irn line
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 560, 585, 560);   // under irn line
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 470, 585, 470);   //5 under irn line
                    OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 440, 585, 440);   //6
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, pf.voucher.FirstOrDefault().VoucherSeries ?? "", 305, 824, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, CopyName, 585, 824, 0);

                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "IRN :", 23, 655, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Ack No. :", 23, 640, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Ack Date. :", 317, 640, 0);

                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, V.Irn ?? "", 50, 655, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, V.AcknowledgementNumber ?? "", 70, 640, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, V.AcknowledgementDate ?? "", 370, 640, 0);

                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 18, 3, pf.voucher.FirstOrDefault().BusinessName, 23, 790, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchAdd1 ?? "", 23, 775, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchAdd2 ?? "", 23, 760, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchState + " " + pf.voucher.FirstOrDefault().BranchPincode, 23, 745, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "GSTIN : ", 23, 730, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "PAN/IEC : ", 23, 715, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "Mobile No. : ", 23, 700, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, "Email : ", 23, 685, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, "State : ", 23, 670, 0);

                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchGSTIN ?? "", 90, 730, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BusinessPAN ?? "", 90, 715, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchNum ?? "", 90, 700, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 3, pf.voucher.FirstOrDefault().BranchEmail ?? "", 90, 685, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BranchState + " (" + pf.voucher.FirstOrDefault().BranchGSTCode + ")", 90, 670, 0);

                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Reverse Charges  ", 23, 625, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Invoice No ", 23, 610, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Invoice Date  ", 23, 595, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Transporter ", 23, 580, 0);

                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Eway Bill No.  ", 307, 625, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Vehicle No  ", 307, 610, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "G/R No  :", 480, 610, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Party Name  ", 307, 595, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Party Bill No.  ", 307, 580, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Party Bill Date  ", 445, 580, 0);

                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 23, 500, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 23, 487, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 23, 475, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 155, 475, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Mobile No : ", 308, 500, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "GSTIN : ", 308, 487, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State : ", 308, 475, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "State Code : ", 440, 475, 0);

                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, ": No", 110, 625, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.FormatedNumber, 107, 610, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + Utility.ToDate(V.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + pf.voucher.FirstOrDefault().TransporterName, 107, 580, 0);

                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.EwayBill, 370, 625, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.TransportVehicleNumber, 370, 610, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 2, V.TransportDocNumber ?? "", 580, 610, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.Narration, 370, 595, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.Other4, 370, 580, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, " : " + V.Other3, 520, 580, 0);

                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().BillTo ?? "", 23, 550, 0);
                    OblazoPdf.DrawColumnText(Canvas, new Phrase(new Chunk(pf.voucher.FirstOrDefault().BAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 23, 530, 304, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BAddress2 ?? "", 23, 520, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BCity + " - " + pf.voucher.FirstOrDefault().BPincode, 23, 510, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BMobile2 ?? "", 75, 500, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BGSTIN ?? "", 75, 487, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BState ?? "", 75, 475, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().BGSTCode ?? "", 260, 475, 0);

                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().ShipTo ?? "", 308, 550, 0);
                    OblazoPdf.DrawColumnText(Canvas, new Phrase(new Chunk(pf.voucher.FirstOrDefault().SAddress1 ?? ", ", FontFactory.GetFont("Helvetica", 10, Font.NORMAL))), 308, 530, 575, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SAddress2 ?? "", 308, 520, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SCity + " - " + pf.voucher.FirstOrDefault().SPincode, 308, 510, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SMobile2 ?? "", 360, 500, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SGSTIN ?? "", 360, 487, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SState ?? "", 360, 475, 0);
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10, 0, pf.voucher.FirstOrDefault().SGSTCode ?? "", 500, 475, 0);

                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Receiver | Billed to", 150, 565, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Details of Consignee | Shipped to", 430, 565, 0);

                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "S.No.", 40, 453, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Description", 60, 453, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "HSN Code", 276, 453, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "UOM", 330, 453, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Qty", 390, 453, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Weight", 430, 453, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Rate", 490, 453, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Amount", 553, 453, 0);

                }
                // The final page's number is drawn here, since the other page numbers are printed
                // only in the break paths just before each NewPage.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 8f, 2, "Page : " + pageNo.ToString(), 580, 18, 0);

                #endregion

                #region Footer
                // ExtraPosition raises the top of the footer by 10 points per extra tax line. BGST
                // entries are added before AGST entries, and that order is the top-to-bottom order
                // in which they print.
                var ExtraPosition = 0;
                var CGST = new List<VoucherPrintFooter>();
                CGST.AddRange(pf.BGST);
                CGST.AddRange(pf.AGST);
                ExtraPosition = CGST.Count() * 10;

                // On the last page the column rules stop at the footer instead of the border. The
                // description and HSN rules end at 225 plus the offset, and the Qty, Weight and
                // Rate rules at 200 plus the offset, so the totals row keeps those columns. The x
                // 370 rule runs on to 135 to split the left information area from the right totals
                // column.
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 55, 470, 55, 225 + ExtraPosition);
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 247, 470, 247, 225 + ExtraPosition);
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 304, 635, 304, 225 + ExtraPosition);
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 370, 470, 370, 135);
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 420, 470, 420, 200 + ExtraPosition);
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 470, 470, 470, 200 + ExtraPosition);
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 520, 470, 520, 200 + ExtraPosition);

                // The totals row sits between the rules at 225 and 200 plus the offset. With two
                // extra lines, the top rule is at 245, totals print at baseline 230 and the lower
                // rule is at 220.
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 225 + ExtraPosition, 585, 225 + ExtraPosition);
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 370, 200 + ExtraPosition, 585, 200 + ExtraPosition);
                // The rules at 180 and 169 frame the Bank Details heading on the left, and the
                // short rule at x 210 separates the two bank accounts. The rules at 135 and 105
                // bound the amount-in-words band above the terms area.
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 180, 370, 180);
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 169, 370, 169);
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 210, 169, 210, 135);
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 135, 585, 135);     //stamp signature
                OblazoPdf.DrawLine(Canvas, "0,0,0", 1, 20, 105, 585, 105);     //Tearms and condition


                // Totals are summed over every print row, whichever page it appeared on, and
                // rounded the same way as the item cells.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, Extensions.Round(pf.voucher.Sum(o => o.Quantity), 0).ToString(), 410, 210 + ExtraPosition, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, Extensions.IndianCurrency(Math.Round(pf.voucher.Sum(o => o.Weight), 2, MidpointRounding.AwayFromZero)), 450, 210 + ExtraPosition, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Math.Round(pf.voucher.Sum(o => o.Amount), 2, MidpointRounding.AwayFromZero)), 580, 210 + ExtraPosition, 0);

                // Each extra line is drawn at 190 plus the remaining offset and then moves 10
                // points down. With two entries they land at 210 and 200, directly above Taxable
                // Amount at 190. The loop leaves ExtraPosition at zero, and everything after it
                // uses fixed heights.
                foreach (var F in CGST)
                {
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, F.Name, 375, 190 + ExtraPosition, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(F.Amount), 580, 190 + ExtraPosition, 0);
                    ExtraPosition = ExtraPosition - 10;
                }

                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Taxable Amount", 375, 190, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Math.Round(pf.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero)), 580, 190, 0);

                decimal Tax = 0;
                // When the buyer's GST code differs from the branch's, a single IGST line is
                // printed at 180. Equal codes print CGST at 180 and SGST at 170. The rows below
                // keep their fixed heights either way, so in the IGST case the 170 slot stays
                // empty.
                if (pf.voucher.FirstOrDefault().BGSTCode != pf.voucher.FirstOrDefault().BranchGSTCode)
                {
                    Tax = pf.voucher.Sum(o => o.Rebate2Amount) + pf.voucher.Sum(o => o.Rebate1Amount) + pf.voucher.Sum(o => o.IAmt) + pf.voucher.Sum(o => o.TAmt) + pf.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "IGST", 375, 180, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Math.Round(pf.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero)), 580, 180, 0);
                }
                else
                {
                    Tax = pf.voucher.Sum(o => o.Rebate2Amount) + pf.voucher.Sum(o => o.SAmt) + pf.voucher.Sum(o => o.CAmt) + pf.voucher.Sum(o => o.TAmt) + pf.voucher.Sum(o => o.TaxableAmount) + pf.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "CGST", 375, 180, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Math.Round(pf.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero)), 580, 180, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "SGST", 375, 170, 0);
                    OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Math.Round(pf.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero)), 580, 170, 0);
                }
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Total GST", 375, 160, 0);
                // Total GST adds the CGST, SGST and IGST sums whichever branch ran, so it includes
                // every tax amount the rows carry.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Math.Round(pf.voucher.Sum(o => o.CAmt) + pf.voucher.Sum(o => o.SAmt) + pf.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero)), 580, 160, 0);

                var roundOfValue = Math.Round(Tax, MidpointRounding.AwayFromZero) - Math.Round(Tax, 2, MidpointRounding.AwayFromZero);

                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Round Off", 375, 150, 0);
                // Round Off and Total Amount come from the stored voucher row, not from the item
                // sums, so the printed total follows V.Amount even if the rows add up differently.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Math.Round(V.RoundOff, 2, MidpointRounding.AwayFromZero)), 580, 150, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Total Amount", 375, 140, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, Extensions.IndianCurrency(Math.Round(V.Amount, 2, MidpointRounding.AwayFromZero)), 580, 140, 0);

                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Amount In Words : ", 30, 125, 0);
                // The amount in words is built by passing V.Amount to ConvertAmount, the same
                // stored total printed just above.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Rs. " + ConvertAmount(V.Amount), 30f, 115f, 0);

                // Dispatch details fill the left footer area from y 215 down to 185, between the
                // footer's top rule and the bank section.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "Dispatch From :", 30, 215, 0);
                // IsNullOrEmpty treats both null and empty as absent and prints Not Applicable.
                // The city, state, pincode and GSTIN lines below are still drawn and show only
                // their separators when those fields are null.
                if (string.IsNullOrEmpty(pf.voucher.FirstOrDefault().DispatchFrom))
                {
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, "Not Applicable", 30f, 205, 0);
                }
                else
                {
                    OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().DispatchFrom ?? "", 30f, 205, 0);
                }
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().DispatchFromCity + ", " + pf.voucher.FirstOrDefault().DispatchFromState + " - " + pf.voucher.FirstOrDefault().DispatchFromPincode, 30f, 195, 0);
                // The state code is taken as the first two characters of the dispatch GSTIN, which
                // is where a GSTIN keeps its state code. A null GSTIN prints nothing after the
                // label, while a non-null value needs at least two characters for Substring to
                // succeed.
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, "GSTIN : " + pf.voucher.FirstOrDefault().DispatchFromGSTIN + "            State Code : " + (pf.voucher.FirstOrDefault().DispatchFromGSTIN != null ? pf.voucher.FirstOrDefault().DispatchFromGSTIN.Substring(0, 2) : ""), 30f, 185, 0);

                // Two bank accounts are printed side by side under one set of labels: the labels
                // at x 30, the first account at 80 and the second at 215, just right of the x 210
                // rule.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 1, "Bank Details", 210, 170, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10, 0, "Name : ", 30, 160, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "A/c No : ", 30, 150, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, "IFSC : ", 30, 140, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().Bank1Name ?? "", 80, 160, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 80, 150, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().Bank1IFSC ?? "", 80, 140, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().Bank2Name ?? "", 215, 160, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().Bank2AccountNumber ?? "", 215, 150, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 0, pf.voucher.FirstOrDefault().Bank2IFSC ?? "", 215, 140, 0);

                // Terms, the certification line, the signatory text and the signature image share
                // the band below the 105 rule, with the terms on the left and signing on the
                // right.
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 11f, 0, "Terms and Condition:", 35, 90, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 8f, 2, "Certified that the particulars given above are true and correct", 580, 95, 0);
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, "For " + pf.voucher.FirstOrDefault().BusinessName, 580, 85, 0);
                // The signature image is resolved relative to the current directory. When it is
                // absent, only the "For" line and "Authorised Signatory" are printed, with a blank
                // gap between them.
                if (File.Exists("Icons\\sign.png") == true)
                {
                    OblazoPdf.DrawImage(instance, "Icons\\sign.png", 480, 45, 85, 35);
                }
                OblazoPdf.DrawText(Canvas, "Bold", "", "0,0,0", 10f, 2, "Authorised Signatory", 580, 35, 0);

                // The three terms lines are fixed text spaced 15 points apart, ending at y 40,
                // above the bottom border.
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, "1. All disputes subject to Muzaffarnagar Jurisdiction only.", 28, 70, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, "2. Goods once sold will not be taken back or replaced.", 28, 55, 0);
                OblazoPdf.DrawText(Canvas, "", "", "0,0,0", 10f, 0, "3. E. & O.E.", 28, 40, 0);

                #endregion

                // Setting CloseStream to false keeps ms open when the writer closes. Close
                // finishes the PDF and writes its remaining content into ms, so ToArray has to
                // come after it; reading earlier would give an incomplete file.
                instance.CloseStream = false;
                writer.Close();
                byte[] bytes = ms.ToArray();
                return bytes;
            }
        }

    }
}
