/*
 * Builds a GST tax invoice PDF on A4 pages for one voucher and returns the file as bytes. Over one
 * SQL connection it loads the voucher row, the print data from GetVoucher (item rows plus an HSN
 * summary) and the 'Auto Round Off' setting. It then draws everything at fixed coordinates through
 * the OblazoPdf helpers onto the writer's direct content. The frame, header, party blocks and
 * table headings are drawn on each page. Item rows run down the page 10 points apart, and a full
 * page starts a new one with the same layout redrawn. After the rows, the totals, tax split,
 * round-off, amount in words, bank details and HSN summary go in the lower part of the last page,
 * and a page is added first if the rows reach into that area.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Net.Http;
using System.Drawing.Imaging;
using iTextSharp.text.pdf.crypto;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// id selects the voucher. Request is used here only to choose the connection string.
        /// CopyName is printed at the top right of every page. The return value is the whole PDF as
        /// a byte array, built in memory.
        /// </summary>
        public static byte[] Garvinix(string id, HttpRequestMessage Request, string CopyName)
        {
            // Every query below shares this connection, and it is disposed when the using block
            // ends, after the PDF bytes have been taken.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper binds id to @Id as a parameter. From v the header takes the invoice
                // number, the date, the vehicle number, Other3 (printed as Station) and the e-way
                // bill number.
                Voucher v = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // pf.voucher holds one row per item, and each row also carries the branch, party,
                // transporter and bank fields. Those header fields are read from the first row, so
                // the code expects at least one row. pf.hsnSummary feeds the small HSN table near
                // the bottom.
                PrintFormat pf = GetVoucher(id, db);
                // Only the first matching setting row is read. Round-off is applied further down
                // only when its SelectedValue is exactly "Yes".
                ControlRoom Round_Off = db.Query<ControlRoom>("Select * from ControlRooms where Feature='Auto Round Off'").FirstOrDefault();
                // Used with the {0:C} format on every money figure. It gives Indian digit grouping
                // with the rupee symbol, so 123456 prints as ₹1,23,456.00.
                CultureInfo IndiaCulture = new CultureInfo("hi-IN");

                // A4 is 595 x 842 points. With zero margins, every coordinate below is absolute
                // from the bottom-left corner, so a smaller y is lower on the page.
                Document doc = new Document(iTextSharp.text.PageSize.A4, 0, 0, 0, 0);
                MemoryStream outputMemoryStream = new MemoryStream();
                // The writer streams the PDF into outputMemoryStream. doc.Open must come before
                // any drawing, because DirectContent only writes onto an open document.
                iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, outputMemoryStream);
                doc.Open();
                // The background image is drawn first so that the lines and text that follow sit
                // on top of it.
                OblazoPdf.DrawImage(writer, "Icons/TEST.png", 15, 10, 570, 815);
                // cb stays the same object after doc.NewPage, and what is drawn through it goes
                // onto whichever page is current at that moment.
                PdfContentByte cb = writer.DirectContent;

                // These four white strokes run along the band below y=80, under the black frame.
                OblazoPdf.DrawLine(cb, "255,255,255", 1f, 15, 10, 15, 80);
                OblazoPdf.DrawLine(cb, "255,255,255", 1f, 585, 10, 585, 78);
                OblazoPdf.DrawLine(cb, "255,255,255", 1f, 583, 10, 583, 78);
                OblazoPdf.DrawLine(cb, "255,255,255", 1f, 10, 10, 585, 10);

                // The black frame runs from y=80 to 825. The rules at 716, 660, 645, 545 and 530
                // mark off the header fields, the party heading strip, the billed/shipped block
                // and the column heading strip. Item rows start below 530.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 825, 585, 825);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 80, 15, 825);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585, 80, 585, 825);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 80, 585, 80);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 716, 585, 716);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 660, 585, 660);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 645, 585, 645);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 545, 585, 545);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 530, 585, 530);

                // The frame, labels and values from here down to the footer text are repeated
                // inside the loop and again after it for each new page. Any layout change must be
                // made in all three places.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, CopyName, 575, 813);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Details of Receiver | Billed To", 80, 650);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Details of Consignee | Shipped To", 350, 650);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Reverse Charge ", 25, 705);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Invoice No. ", 25, 693);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Invoice Date ", 25, 681);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State ", 25, 669);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State Code :", 190, 669);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Vehicle No. ", 310, 705);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Transporter ", 310, 693);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Station ", 310, 681);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Eway-Bill No. ", 310, 669);

                // Reverse Charge is always printed as "No". It is not read from the voucher.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": No", 103, 705);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + v.FormatedNumber, 103, 693);
                // The date prints as, for example, 05-Mar-2024. ToString without a culture takes
                // the month abbreviation from the current thread culture, not from IndiaCulture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 103, 681);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + pf.voucher.FirstOrDefault().BranchState, 103, 669);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BranchGSTCode, 260, 669);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0,  ": " + v.TransportVehicleNumber, 390, 705);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + pf.voucher.FirstOrDefault().TransporterName, 390, 693);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + v.Other3, 390, 681);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + v.EwayBill, 390, 669);

                // The address parts are joined with single spaces, and a null part adds nothing
                // but still leaves its space. The pincode is appended after a hyphen only when it
                // is not blank, so Address1, Address2 and City with PIN 123456 give "Address1
                // Address2 City-123456".
                string BillToAdd = pf.voucher.FirstOrDefault().BAddress1 + " " + pf.voucher.FirstOrDefault().BAddress2 + " " + pf.voucher.FirstOrDefault().BCity + (!string.IsNullOrWhiteSpace(pf.voucher.FirstOrDefault().BPincode) ? "-" + pf.voucher.FirstOrDefault().BPincode : "");
                string ShipToAdd = pf.voucher.FirstOrDefault().SAddress1 + " " + pf.voucher.FirstOrDefault().SAddress2 + " " + pf.voucher.FirstOrDefault().SCity + (!string.IsNullOrWhiteSpace(pf.voucher.FirstOrDefault().SPincode) ? "-" + pf.voucher.FirstOrDefault().SPincode : "");

                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Name", 25, 630);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Address", 25, 615);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Aadhaar No.", 25, 585);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "GSTIN", 25, 570);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State", 25, 555);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State Code", 180, 555);

                // The name wraps inside x 90–302, y 630–645, and the address below it inside y
                // 600–630. A long address breaks onto further lines within the left half instead
                // of running across the page.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(pf.voucher.FirstOrDefault().BillTo, FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 90, 630, 302, 645, 15, Element.ALIGN_TOP);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillToAdd, FontFactory.GetFont("Helvetica", 9, Font.NORMAL))), 90, 600, 302, 630, 15, Element.ALIGN_TOP);
                // Aadhaar and GSTIN fall back to an empty string when null. The state and state
                // code are passed as they are.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BAdhaar ?? "", 90, 585);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BGSTIN ?? "", 90, 570);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BState, 90, 555);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BGSTCode, 250, 555);

                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Name", 308, 630);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Address", 308, 615);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Aadhaar No. ", 308, 585);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "GSTIN", 308, 570);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State", 308, 555);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State Code", 460, 555);

                // These are the same name and address boxes for the consignee, placed in the right
                // half at x 367–575.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(pf.voucher.FirstOrDefault().ShipTo, FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 367, 630, 575, 645, 15, Element.ALIGN_TOP);
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ShipToAdd, FontFactory.GetFont("Helvetica", 9, Font.NORMAL))), 367, 600, 575, 630, 15, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SAdhaar ?? "", 367, 585);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SGSTIN ?? "", 367, 570);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SState, 367, 555);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SGSTCode, 520, 555);

                // The headings sit in the 545–530 strip. Their x positions fall between the column
                // dividers drawn later at x 50, 270, 303, 358, 400, 455 and 510.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "S.No.", 18, 535);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Description", 60, 535);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Tax%", 273, 535);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "HSN Code", 305, 535);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Variant", 362, 535);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, "Quantity", 450, 535);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, "Rate", 505, 535);
                // Quantity, Rate and Amount headings use anchor mode 2 at x 450, 505 and 575, the
                // same anchors their row values use below, so each value lines up under its
                // heading.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, "Amount", 575, 535);

                // This footer text at y=70 lies below the frame's bottom rule at 80 and is redrawn
                // on every page.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Oblazo Software", 35, 70);

                // i is the baseline of the next item row and drops by 10 per row. j is the serial
                // number and is never reset, so numbering continues across pages.
                int i = 520;
                int j = 1;
                foreach (VoucherPrint o in pf.voucher)
                {

                    string UOM = o.UOM ?? "";
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, j + ".", 20, i);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, o.ItemName, 60, i);


                    // The tax rate is shown rounded to a whole number.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, o.MetaTaxCategoryGST.Round(0).ToString(), 299, i);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 1, o.HSNCode ?? "", 333, i);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, o.Variant ?? "", 398, i);
                    // Quantity, Rate and TaxableAmount all go through the same IndiaCulture
                    // currency format.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", o.Quantity), 450, i);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", o.Rate), 505, i);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", o.TaxableAmount), 575, i);

                    // Rows print at 520, 510, …, 90. After the row at 90, i becomes 80, so a page
                    // holds 44 rows, (520 − 90) / 10 + 1, before the break below.
                    i = i - 10;
                    j = j + 1;
                    // The check runs after the row is drawn, so the page is filled down to y=90
                    // before any break.
                    if (i < 90)
                    {
                        // The column dividers for a full page run down to the frame bottom at 80.
                        // They must be drawn before NewPage, because cb's content goes to the page
                        // that is current.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 50, 545, 50, 80);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 270, 545, 270, 80);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 303, 716, 303, 80);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 358, 545, 358, 80);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400, 545, 400, 80);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 455, 545, 455, 80);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 510, 545, 510, 80);

                        // From here to the reset of i, the new page receives the same background,
                        // frame, header, party blocks, headings and footer as the first page. Rows
                        // then continue at the top.
                        doc.NewPage();

                        OblazoPdf.DrawImage(writer, "Icons/TEST.png", 15, 10, 570, 815);
                        OblazoPdf.DrawLine(cb, "255,255,255", 1f, 15, 10, 15, 80);
                        OblazoPdf.DrawLine(cb, "255,255,255", 1f, 585, 10, 585, 78);
                        OblazoPdf.DrawLine(cb, "255,255,255", 1f, 583, 10, 583, 78);
                        OblazoPdf.DrawLine(cb, "255,255,255", 1f, 10, 10, 585, 10);

                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 825, 585, 825);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 80, 15, 825);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585, 80, 585, 825);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 80, 585, 80);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 716, 585, 716);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 660, 585, 660);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 645, 585, 645);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 545, 585, 545);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 530, 585, 530);

                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, CopyName, 575, 813);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Details of Receiver | Billed To", 80, 650);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Details of Consignee | Shipped To", 350, 650);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Reverse Charge ", 25, 705);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Invoice No. ", 25, 693);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Invoice Date ", 25, 681);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State ", 25, 669);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State Code :", 190, 669);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Vehicle No. ", 310, 705);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Transporter ", 310, 693);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Station ", 310, 681);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Eway-Bill No. ", 310, 669);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": No", 103, 705);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + v.FormatedNumber, 103, 693);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 103, 681);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + pf.voucher.FirstOrDefault().BranchState, 103, 669);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BranchGSTCode, 260, 669);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + v.TransportVehicleNumber, 390, 705);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + pf.voucher.FirstOrDefault().TransporterName, 390, 693);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + v.Other3, 390, 681);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + v.EwayBill, 390, 669);

                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Name", 25, 630);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Address", 25, 615);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Aadhaar No.", 25, 585);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "GSTIN", 25, 570);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State", 25, 555);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State Code", 180, 555);

                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(pf.voucher.FirstOrDefault().BillTo, FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 90, 630, 302, 645, 15, Element.ALIGN_TOP);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillToAdd, FontFactory.GetFont("Helvetica", 9, Font.NORMAL))), 90, 600, 302, 630, 15, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BAdhaar ?? "", 90, 585);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BGSTIN ?? "", 90, 570);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BState, 90, 555);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BGSTCode, 250, 555);

                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Name", 308, 630);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Address", 308, 615);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Aadhaar No. ", 308, 585);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "GSTIN", 308, 570);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State", 308, 555);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State Code", 460, 555);

                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(pf.voucher.FirstOrDefault().ShipTo, FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 367, 630, 575, 645, 15, Element.ALIGN_TOP);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ShipToAdd, FontFactory.GetFont("Helvetica", 9, Font.NORMAL))), 367, 600, 575, 630, 15, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SAdhaar ?? "", 367, 585);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SGSTIN ?? "", 367, 570);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SState, 367, 555);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SGSTCode, 520, 555);

                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "S.No.", 18, 535);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Description", 60, 535);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Tax%", 273, 535);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "HSN Code", 305, 535);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Variant", 362, 535);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, "Quantity", 450, 535);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, "Rate", 505, 535);
                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, "Amount", 575, 535);

                        OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Oblazo Software", 35, 70);
                        // Only i goes back to the first row position. j keeps counting.
                        i = 520;
                    }
                }
                // The totals block starts at the 295 rule, so the last page needs every row above
                // it. With 22 rows the last row is at 310 and i is 300, so the block fits. With 25
                // rows the last row is at 280 and i is 270, so a new page is added. If the loop
                // has just reset i to 520, no page is added.
                if (i < 295) {
                    // The page added here carries the frame, header and table headings but no item
                    // rows, and the totals block is then drawn on it.
                    doc.NewPage();

                    OblazoPdf.DrawImage(writer, "Icons/TEST.png", 15, 10, 570, 815);
                    OblazoPdf.DrawLine(cb, "255,255,255", 1f, 15, 10, 15, 80);
                    OblazoPdf.DrawLine(cb, "255,255,255", 1f, 585, 10, 585, 78);
                    OblazoPdf.DrawLine(cb, "255,255,255", 1f, 583, 10, 583, 78);
                    OblazoPdf.DrawLine(cb, "255,255,255", 1f, 10, 10, 585, 10);

                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 825, 585, 825);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 80, 15, 825);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 585, 80, 585, 825);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 80, 585, 80);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 716, 585, 716);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 660, 585, 660);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 645, 585, 645);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 545, 585, 545);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 530, 585, 530);

                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, CopyName, 575, 813);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Details of Receiver | Billed To", 80, 650);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Details of Consignee | Shipped To", 350, 650);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Reverse Charge ", 25, 705);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Invoice No. ", 25, 693);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Invoice Date ", 25, 681);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State ", 25, 669);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State Code :", 190, 669);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Vehicle No. ", 310, 705);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Transporter ", 310, 693);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Station ", 310, 681);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Eway-Bill No. ", 310, 669);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": No", 103, 705);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + v.FormatedNumber, 103, 693);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + Utility.ToDate(v.VoucherDate).ToString("dd-MMM-yyyy"), 103, 681);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + pf.voucher.FirstOrDefault().BranchState, 103, 669);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BranchGSTCode, 260, 669);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + v.TransportVehicleNumber, 390, 705);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + pf.voucher.FirstOrDefault().TransporterName, 390, 693);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + v.Other3, 390, 681);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, ": " + v.EwayBill, 390, 669);

                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Name", 25, 630);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Address", 25, 615);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Aadhaar No.", 25, 585);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "GSTIN", 25, 570);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State", 25, 555);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State Code", 180, 555);

                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(pf.voucher.FirstOrDefault().BillTo, FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 90, 630, 302, 645, 15, Element.ALIGN_TOP);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillToAdd, FontFactory.GetFont("Helvetica", 9, Font.NORMAL))), 90, 600, 302, 630, 15, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BAdhaar ?? "", 90, 585);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BGSTIN ?? "", 90, 570);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BState, 90, 555);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().BGSTCode, 250, 555);

                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Name", 308, 630);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Address", 308, 615);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "Aadhaar No. ", 308, 585);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "GSTIN", 308, 570);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State", 308, 555);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 9f, 0, "State Code", 460, 555);

                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(pf.voucher.FirstOrDefault().ShipTo, FontFactory.GetFont("Helvetica-Bold", 10, Font.NORMAL))), 367, 630, 575, 645, 15, Element.ALIGN_TOP);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ShipToAdd, FontFactory.GetFont("Helvetica", 9, Font.NORMAL))), 367, 600, 575, 630, 15, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SAdhaar ?? "", 367, 585);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SGSTIN ?? "", 367, 570);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SState, 367, 555);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9f, 0, pf.voucher.FirstOrDefault().SGSTCode, 520, 555);

                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "S.No.", 18, 535);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Description", 60, 535);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Tax%", 273, 535);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "HSN Code", 305, 535);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Variant", 362, 535);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, "Quantity", 450, 535);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, "Rate", 505, 535);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, "Amount", 575, 535);

                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Oblazo Software", 35, 70);
                }

                // On the final page the dividers stop at 280 or 190 instead of 80. Those stopping
                // at 190 (303, 358, 510) form the columns of the right-hand totals panel down to
                // the grand total row.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 50, 545, 50, 280);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 270, 545, 270, 280);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 303, 716, 303, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 358, 545, 358, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 400, 545, 400, 280);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 455, 545, 455, 280);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 510, 545, 510, 190);

                // The 295–280 band is the column totals row. The rows every 15 points from 280 to
                // 190 hold the tax breakdown and HSN table. The 190–160 band holds the amount in
                // words. The rule at 115 and the divider at 345 split the area under 160 into bank
                // details, terms and the signatory side.
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 295, 585, 295);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 280, 585, 280);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 265, 585, 265);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 250, 585, 250);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 235, 585, 235);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 220, 585, 220);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 205, 585, 205);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 190, 585, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 160, 585, 160);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 15, 115, 345, 115);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 345, 160, 345, 80);

                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Bank Name", 25, 148);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Branch Name", 25, 138);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Bank Branch IFSC", 25, 128);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Bank Account No.", 25, 118);

                // The bank fields come from the first item row, with null printed as empty.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 3, pf.voucher.FirstOrDefault().Bank1Name ?? "", 120, 148);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 3, pf.voucher.FirstOrDefault().Bank1Branch ?? "", 120, 138);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 3, pf.voucher.FirstOrDefault().Bank1IFSC ?? "", 120, 128);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 3, pf.voucher.FirstOrDefault().Bank1AccountNumber ?? "", 120, 118);

                // TaxableAmtTotal first holds only the sum of taxable amounts. That is the value
                // printed as Taxable Amt. Both branches below overwrite it with the grand total,
                // so this print must stay before them.
                decimal TaxableAmtTotal = 0;
                TaxableAmtTotal = pf.voucher.Sum(o => o.TaxableAmount);

                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Taxable Amt", 362, 270);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", TaxableAmtTotal), 575, 270);
                // This is the TCS amount, the sum of TAmt. Its label is drawn further down at the
                // same y=225.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", pf.voucher.Sum(o => o.TAmt)), 575, 225);
                // When the branch GST state code equals the billed-to state code, the tax is split
                // into CGST and SGST. Otherwise it is shown as IGST. Because the comparison is a
                // string value compare, two null codes also count as equal.
                if (pf.voucher.FirstOrDefault().BranchGSTCode == pf.voucher.FirstOrDefault().BGSTCode)
                {
                    // Grand total = SGST + CGST + TCS + taxable amount. For example, 1000 taxable
                    // with 90 CGST, 90 SGST and 0 TCS gives 1180.
                    TaxableAmtTotal = pf.voucher.Sum(o => o.SAmt) + pf.voucher.Sum(o => o.CAmt) + pf.voucher.Sum(o => o.TAmt) + pf.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "CGST", 362, 255);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "SGST", 362, 240);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", pf.voucher.Sum(o => o.CAmt)), 575, 255);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", pf.voucher.Sum(o => o.SAmt)), 575, 240);
                }
                else
                {
                    // Grand total = IGST + TCS + taxable amount. For example, 1000 taxable with
                    // 180 IGST and 0 TCS gives 1180.
                    TaxableAmtTotal = pf.voucher.Sum(o => o.IAmt) + pf.voucher.Sum(o => o.TAmt) + pf.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "IGST", 362, 255);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", pf.voucher.Sum(o => o.IAmt)), 575, 255);
                }
                // The taxable sum is also printed in the column totals row (y=283) under the
                // Amount column, next to the quantity total drawn later at x=450.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", pf.voucher.Sum(o => o.TaxableAmount)), 575, 283);

                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "TCS", 362, 225);

                // roundOff is the step from the two-decimal total to the nearest whole rupee. For
                // 1180.40 it gives 1180 − 1180.40 = −0.40. For 1180.50 it gives 1181 − 1180.50 =
                // 0.50, because midpoints go away from zero. It is computed every time but is used
                // only in the "Yes" branch.
                decimal roundOff = (Math.Round(TaxableAmtTotal, MidpointRounding.AwayFromZero) - (Math.Round(TaxableAmtTotal, 2, MidpointRounding.AwayFromZero)));
                if (Round_Off.SelectedValue == "Yes")
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, "Round Off", 362, 210);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", roundOff), 575, 210);
                    // The rounded grand total goes in the 205–190 row, beside the Total Amount
                    // After Tax label.
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", TaxableAmtTotal + roundOff), 575, 193);

                    // Round-off applies: the in-words line and the boxed total both use
                    // TaxableAmtTotal + roundOff, so they agree with the rounded figure.
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Rs. " + ConvertAmount(TaxableAmtTotal + roundOff), 40, 168);
                }
                else
                {
                    // Round-off is off: the unrounded grand total is shown larger and lower, with
                    // the words at the same y=168.
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 12f, 2, String.Format(IndiaCulture, "{0:C}", TaxableAmtTotal), 575, 178);
                    string amtWord = ConvertAmount(TaxableAmtTotal);
                    OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Rs. " + amtWord, 40, 168);
                }
                // The HSN table headings are one string whose spacing lines each word up with the
                // dividers at x 90, 180 and 240. Changing the font size or the text shifts them
                // out of line.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "HSN Code          Taxable Amt.            CGST              SGST             IGST", 28, 270);

                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 90, 280, 90, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 180, 280, 180, 190);
                OblazoPdf.DrawLine(cb, "0,0,0", 1f, 240, 280, 240, 190);

                // Rows print at y 255, 240, 225, 210 and 195, so five HSN rows fit above the 190
                // rule at 15-point spacing.
                int y = 255;
                foreach (VoucherPrintHSNSummary o in pf.hsnSummary)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 0, o.HSNCode, 25, y);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", o.TaxableAmount), 175, y);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", o.CGST), 235, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", o.SGST), 295, y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10f, 2, String.Format(IndiaCulture, "{0:C}", o.IGST), 355, y);
                    y = y - 15;
                }

                // This label shares the 205–190 row with whichever grand total the round-off
                // branch printed.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Total Amount After Tax", 362, 195);
                // The quantity total is rounded to three places and then formatted to two. For
                // example, 12.3456 becomes 12.346, which prints as "12.35".
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 12f, 2, Math.Round(pf.voucher.Sum(o => o.Quantity), 3).ToString("0.00"), 450, 283);

                // The terms fill the box between the 115 rule and the frame bottom at 80, left of
                // the 345 divider.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 0, "Terms and Condition", 25, 105);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 7f, 0, "1. Goods once sold can not be taken back or exchange.", 25, 95);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 7f, 0, "2. All disputes subject to Meerut Jurisdiction only.", 25, 85);

                // The label sits at y=178, and the words drawn earlier at y=168 fall under it in
                // the 190–160 band.
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 7f, 0, "Amount in Words ", 30, 178);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 7f, 2, "Certified that the particulars given above are true and correct.", 578, 145);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 10f, 2, "Authorised Signatory", 575, 85);
                OblazoPdf.DrawText(cb, "BOLD", "", "0,0,0", 11f, 2, "For Garvinix Paints and Chamicals Pvt. Ltd.", 575, 130);               
                // Without this, closing the document would also close outputMemoryStream.
                // doc.Close writes the rest of the PDF, so the bytes are read only after it.
                writer.CloseStream = false;
                doc.Close();
                // ToArray copies the whole stream content regardless of the current position,
                // giving the finished file.
                byte[] file = outputMemoryStream.ToArray();
                return file;
            }
        }
    }
}
