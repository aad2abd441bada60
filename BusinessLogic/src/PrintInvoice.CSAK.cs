/*
 * Builds a tax invoice for one voucher as an A4 PDF in memory and returns its bytes. It reads the
 * voucher header row with Dapper and a print model from GetVoucher, then draws everything at
 * absolute coordinates through the writer's direct content. The drawing covers a page frame and
 * header block, billed-to and shipped-to parties, an item table, and on the last page a totals
 * footer with tax lines, bank details and a signature. Item rows fill downward from a fixed start;
 * when a page runs out, column dividers and a page number close it, and a new page begins with the
 * whole header drawn again before rows continue. A check after the loop moves the footer to a page
 * of its own when too little space is left. The document must be closed before the stream's bytes
 * are copied out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Net.Http;
using System.Web;
using System.Net.Http.Headers;
using Dapper;
using System.Globalization;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using BusinessLogic;
using BusinessLogic.Models;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF as a byte array. id is bound as the Id parameter of the
        /// Vouchers query and is also passed to GetVoucher, and Request supplies the connection
        /// string through Utility.GetDbConnectionString. CopyName is printed right-aligned at the
        /// top of every page. The method expects a Vouchers row for id and at least one item row
        /// from GetVoucher; otherwise the voucher dereferences and the many FirstOrDefault() member
        /// reads throw NullReferenceException.
        /// </summary>
        public static byte[] CSAK(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when the using block ends, which happens after the PDF
            // bytes have been copied out on the return path. Dapper's Query opens a closed
            // connection for the call and closes it again, so no explicit Open is needed.
            using (IDbConnection db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Dapper binds the anonymous object's Id to @Id, so id travels as a parameter and
                // is not spliced into the SQL text. FirstOrDefault gives null when no row matches.
                // In that case the later reads of IRN, acknowledgement data, voucher number, date,
                // transport fields, cash customer, round off and total all throw.
                var voucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // voucherPrint supplies three collections used below. voucher holds one row per
                // item, and the code also reads branch, party, bank and dispatch details from the
                // first of those rows. BGST and AGST hold named amounts that are listed in the
                // footer between the totals row and the tax lines.
                var voucherPrint = GetVoucher(id, db);              
                var cInfo = new CultureInfo("hi-IN");
                // A4 is 595 by 842 points with the origin at the bottom-left corner, which is why
                // y values such as 824 sit near the top and 25 near the bottom. The 15-point
                // margins only affect flowing content added with document.Add. Everything here is
                // drawn at absolute positions through direct content, so the margins do not move
                // it.
                Document document = new Document(PageSize.A4, 15f, 15f, 15f, 15f);
                MemoryStream memoryStream = new MemoryStream();
                // GetInstance ties the writer to memoryStream and has to run before document.Open,
                // because the writer starts emitting PDF output when the document opens. All
                // output collects in memory; nothing is written to disk.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                // cb is fetched once and reused on every page. The code relies on the writer's
                // direct content following the current page after each document.NewPage call, so
                // drawing through cb continues on the new page.
                PdfContentByte cb = writer.DirectContent;
                // The QR image is looked up by acknowledgement number in a QR folder, resolved
                // against the process working directory. When the file is missing, nothing is
                // drawn, no error is raised, and the 150 by 150 area at x 430, y 665 stays empty.
                // The image is drawn only here, so it appears on the first page alone.
                int qrExists = (System.IO.File.Exists("QR\\" + voucher.AcknowledgementNumber + ".png")) ? 1 : 0;
                if(qrExists == 1)
                {
                    OblazoPdf.DrawImage(writer, "QR\\" + voucher.AcknowledgementNumber + ".png", 430f, 665f, 150f, 150f);
                }

                // The first four lines form the outer frame from x 20 to 585 and y 25 to 818. The
                // six full-width rules that follow cut the page into bands: company block above
                // 665, IRN and acknowledgement 665 to 635, invoice and transport details 635 to
                // 575, party titles 575 to 560, party details 560 to 446, and item headings 446 to
                // 416. Text y coordinates below are chosen to fall inside these bands.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 446, 585, 446);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 416, 585, 416);
                // The series is centred at x 305 and the copy label right-aligned at x 585, both
                // on y 824, which is above the frame's top edge at 818. Where a ternary is
                // present, a null field is replaced with an empty string before drawing.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, voucherPrint.voucher.FirstOrDefault().VoucherSeries != null ? voucherPrint.voucher.FirstOrDefault().VoucherSeries : "", 305, 824);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, CopyName, 585, 824);
                // Labels and values in the IRN band share baselines: IRN on 655, acknowledgement
                // number and date on 640, all between the 665 and 635 rules. The value x positions
                // 50, 70 and 370 sit just past where each bold label ends.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "IRN :", 23, 655);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Ack No. :", 23, 640);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Ack Date. :", 317, 640);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.Irn != null ? voucher.Irn : "", 50, 655);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.AcknowledgementNumber != null ? voucher.AcknowledgementNumber : "", 70, 640);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.AcknowledgementDate != null ? voucher.AcknowledgementDate : "", 370, 640);
                // Company block: the business name in 18-point bold at y 790, then the address and
                // state lines at 775, 760 and 745, then five labelled contact lines stepping down
                // 15 points from 730 to 670, just above the 665 rule. The contact labels sit at x
                // 23 and their values at x 100.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BusinessName, 23, 790);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchAdd1 != null ? voucherPrint.voucher.FirstOrDefault().BranchAdd1 : "", 23, 775);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchAdd2 != null ? voucherPrint.voucher.FirstOrDefault().BranchAdd2 : "", 23, 760);
                // BranchState and BranchPincode are joined without a null check. C# concatenation
                // treats a null operand as empty, so a missing part leaves only the single-space
                // separator.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchState + " " + voucherPrint.voucher.FirstOrDefault().BranchPincode, 23, 745);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "GSTIN : ", 23, 730);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "Mobile No. : ", 23, 715);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "Mandi License : ", 23, 700);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "Email : ", 23, 685);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "FSSAI : ", 23, 670);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchGSTIN != null ? voucherPrint.voucher.FirstOrDefault().BranchGSTIN : "", 100, 730);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchNum != null ? voucherPrint.voucher.FirstOrDefault().BranchNum : "", 100, 715);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchOther1 != null ? voucherPrint.voucher.FirstOrDefault().BranchOther1 : "", 100, 700);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchEmail != null ? voucherPrint.voucher.FirstOrDefault().BranchEmail : "", 100, 685);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().LicenceNumber != null ? voucherPrint.voucher.FirstOrDefault().LicenceNumber : "", 100, 670);
                // Invoice band between 635 and 575. The left half holds reverse charge, voucher
                // number, invoice date, state and state code. The right half, from x 307, holds
                // transporter, vehicle number, G/R number, mobile and e-way bill number. Rows step
                // 15 points from 625 to 580.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Reverse Charges : ", 23, 625);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Voucher No : ", 23, 610);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Invoice Date : ", 23, 595);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State : ", 23, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State Code : ", 180, 580);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Transporter : ", 307, 625);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Vehicle No : ", 307, 610);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "G/R No : ", 480, 610);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Mobile No : ", 307, 595);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Eway Bill No. : ", 307, 580);

                // Party detail labels for the billed-to side sit at x 23, and those for the
                // shipped-to side, drawn next, at x 308. Both step about 12 points from 500 down
                // to 451, just above the 446 rule. Each state-code label shares its baseline with
                // the state label.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Mobile No : ", 23, 500);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "GSTIN : ", 23, 487);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Aadhar : ", 23, 475);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "PAN : ", 23, 463);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State : ", 23, 451);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State Code : ", 155, 451);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Mobile No : ", 308, 500);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "GSTIN : ", 308, 487);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Aadhar : ", 308, 475);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "PAN : ", 308, 463);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State : ", 308, 451);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State Code : ", 440, 451);

                // Reverse charge always prints the fixed text No; it is not read from the voucher.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, "No", 110, 625);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.FormatedNumber != null ? voucher.FormatedNumber : "", 107, 610);
                // The pattern dd-MMM-yyyy gives a two-digit day, an abbreviated month name and a
                // four-digit year. ToString has no culture argument here, so the month name comes
                // from the current thread culture.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595);
                // The state and state code in this band come from the branch fields of the first
                // item row. The footer compares the same branch code with the buyer code to choose
                // between IGST and CGST/SGST.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BranchState, 107, 580);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BranchGSTCode, 245, 580);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().TransporterName != null ? voucherPrint.voucher.FirstOrDefault().TransporterName : "", 430, 625);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.TransportVehicleNumber != null ? voucher.TransportVehicleNumber : "", 415, 610);
                // The G/R value is right-aligned at x 580, so it ends at that point and grows
                // leftward toward its label. The other values in this band are left-aligned and
                // start at fixed x positions.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_RIGHT, voucher.TransportDocNumber != null ? voucher.TransportDocNumber : "", 580, 610);
                // The value on the transport block's Mobile No row comes from voucher.Other4.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.Other4 != null ? voucher.Other4 : "", 430, 595);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.EwayBill != null ? voucher.EwayBill : "", 430, 580);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BillTo != null ? voucherPrint.voucher.FirstOrDefault().BillTo : "", 23, 550);
                // DrawColumnText gets the box x 23 to 304, y 530 to 550, with 10-point leading, so
                // a long first address line wraps inside the left half rather than running past
                // the centre divider at 304. A null address is replaced with a comma and a space
                // rather than an empty string.
                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucherPrint.voucher.FirstOrDefault().BAddress1 != null ? voucherPrint.voucher.FirstOrDefault().BAddress1 : ", ", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 23f, 530f, 304f, 550, 10, Element.ALIGN_TOP);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BAddress2 != null ? voucherPrint.voucher.FirstOrDefault().BAddress2 : "", 23, 520);
                // City and pincode are joined without null checks, so when both are missing the
                // line still prints the " - " separator on its own.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BCity + " - " + voucherPrint.voucher.FirstOrDefault().BPincode, 23, 510);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BMobile2 != null ? voucherPrint.voucher.FirstOrDefault().BMobile2 : "", 75, 500);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BGSTIN != null ? voucherPrint.voucher.FirstOrDefault().BGSTIN : "", 75, 487);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BAdhaar != null ? voucherPrint.voucher.FirstOrDefault().BAdhaar : "", 75, 475);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BPAN != null ? voucherPrint.voucher.FirstOrDefault().BPAN : "", 75, 463);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BState != null ? voucherPrint.voucher.FirstOrDefault().BState : "", 75, 451);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BGSTCode != null ? voucherPrint.voucher.FirstOrDefault().BGSTCode : "", 260, 451);

                // The shipped-to side depends on the voucher's cash customer name. A null or empty
                // name selects the consignee fields of the first item row (ShipTo and the
                // S-prefixed fields). Any other value prints the cash customer instead, at the
                // same positions, so the right-hand block has the same layout in both cases.
                if (string.IsNullOrEmpty(voucher.CashCustomerName))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().ShipTo != null ? voucherPrint.voucher.FirstOrDefault().ShipTo : "", 308, 550);
                    // Same wrapping box as the billed-to address but in the right half, x 308 to
                    // 575, ending short of the frame edge at 585.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucherPrint.voucher.FirstOrDefault().SAddress1 != null ? voucherPrint.voucher.FirstOrDefault().SAddress1 : ", ", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 308f, 530f, 575f, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SAddress2 != null ? voucherPrint.voucher.FirstOrDefault().SAddress2 : "", 308, 520);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SCity + " - " + voucherPrint.voucher.FirstOrDefault().SPincode, 308, 510);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SMobile2 != null ? voucherPrint.voucher.FirstOrDefault().SMobile2 : "", 360, 500);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SGSTIN != null ? voucherPrint.voucher.FirstOrDefault().SGSTIN : "", 360, 487);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SAdhaar != null ? voucherPrint.voucher.FirstOrDefault().SAdhaar : "", 360, 475);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SPAN != null ? voucherPrint.voucher.FirstOrDefault().SPAN : "", 360, 463);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SState != null ? voucherPrint.voucher.FirstOrDefault().SState : "", 360, 451);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SGSTCode != null ? voucherPrint.voucher.FirstOrDefault().SGSTCode : "", 500, 451);

                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.CashCustomerName != null ? voucher.CashCustomerName : "", 308, 550);
                    // The cash address gets the same right-half wrapping box and the same comma
                    // fallback as the consignee address.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 != null ? voucher.CashAddress1 : ", ", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 308f, 530f, 575f, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.CashAddress2 != null ? voucher.CashAddress2 : "", 308, 520);
                    // Mixed sources are used here: some cash-customer fields come from the voucher
                    // header voucher, the others from the first item row.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCity + " - " + voucherPrint.voucher.FirstOrDefault().CashPincode, 308, 510);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.CashMobile != null ? voucher.CashMobile : "", 360, 500);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCustGSTIN != null ? voucherPrint.voucher.FirstOrDefault().CashCustGSTIN : "", 360, 487);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCustAdhaar != null ? voucherPrint.voucher.FirstOrDefault().CashCustAdhaar : "", 360, 475);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCustPAN != null ? voucherPrint.voucher.FirstOrDefault().CashCustPAN : "", 360, 463);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashPartyState != null ? voucherPrint.voucher.FirstOrDefault().CashPartyState : "", 360, 451);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashPartyStateGSTCode != null ? voucherPrint.voucher.FirstOrDefault().CashPartyStateGSTCode : "", 500, 451);

                }
                
                // Section titles are centred on the midpoints of the two halves, x 150 and 430, at
                // y 565 inside the 575 to 560 band.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Details of Receiver | Billed to", 150, 565);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Details of Consignee | Shipped to", 430, 565);
                // Item headings sit at y 429, between the 446 and 416 rules. Their x positions
                // pair with the row values in the loop. For example, Amount is centred at 553
                // while its values are right-aligned at 580, and UOM starts at 330 while its
                // values start at 320.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "S.No.", 40, 429);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Description", 60, 429);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "HSN Code", 276, 429);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "UOM", 330, 429);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Qty", 390, 429);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Weight", 430, 429);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Rate", 490, 429);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Amount", 553, 429);
                // yAxis is the baseline of the next item row. The value 406 puts the first row 10
                // points below the heading rule at 416. The item loop and the footer-placement
                // check after it both read this variable.
                int yAxis = 406;
                // sno numbers the items and is never reset on a page break, so numbering runs on
                // across pages. pno counts pages and is printed at the bottom of each page as that
                // page is closed, and on the last page just before the footer.
                int sno = 1;
                int pno = 1;
                // Rows are printed in the order GetVoucher returns them, one per element, each 12
                // points below the previous one.
                foreach (var item in voucherPrint.voucher)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_CENTER, sno.ToString(), 40, yAxis);
                    // Item names are left-aligned at x 58 with no wrapping, unlike the address
                    // lines, so a long name runs on toward the HSN column.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, item.ItemName, 58, yAxis);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_CENTER, item.HSNCode != null ? item.HSNCode : "", 276, yAxis);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, item.Variant != null ? item.Variant : "", 320, yAxis);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, Extensions.Round(item.Quantity).ToString(), 390, yAxis);
                    // Weight, rate and amount are rounded to two decimals with
                    // MidpointRounding.AwayFromZero before formatting. So 2.125 prints from 2.13,
                    // not the 2.12 that the default banker's rounding would give. Quantity goes
                    // through Extensions.Round instead.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_CENTER, Extensions.IndianCurrency(Math.Round(item.Weight, 2, MidpointRounding.AwayFromZero)), 450, yAxis);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.IndianCurrency(Math.Round(item.Rate, 2, MidpointRounding.AwayFromZero)), 515, yAxis);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.IndianCurrency(Math.Round(item.Amount, 2, MidpointRounding.AwayFromZero)), 580, yAxis);
                    yAxis -= 12;
                    // A page holds 32 item rows. Rows print at 406, 394 and so on. After the 31st
                    // row yAxis is 34, still above 30; the 32nd row prints at 34 and drops yAxis
                    // to 22, which triggers the break. The break draws the column dividers and
                    // page number, starts a new page and draws the full header again before the
                    // next row.
                    if (yAxis <= 30)
                    {
                        // Column dividers are drawn only once a page is full, because they run
                        // from the heading area to the frame bottom at 25 regardless of how many
                        // rows the page holds. The divider at x 304 starts higher, at 635, because
                        // it also splits the invoice and party bands into left and right halves.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 446, 55, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 470, 247, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 446, 370, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 446, 420, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 446, 470, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 446, 520, 25);
                        // The page number is drawn in 8-point bold at y 18, below the frame's
                        // bottom edge at 25, before the page is closed.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, Element.ALIGN_RIGHT, "Page : " + pno.ToString(), 580, 18);
                        pno++;
                        // After NewPage the direct content targets the new page, so everything
                        // drawn from here on lands there. yAxis then goes back to the first-row
                        // baseline.
                        document.NewPage();
                        yAxis = 406;

                        // The new page gets the frame, band rules, company block, invoice details,
                        // both party blocks and table headings, at the same coordinates as the
                        // first page, so each continuation page reads as a complete invoice page.
                        // The QR image is not repeated. A change to the first-page header has to
                        // be made here and in the footer-page block too, or the pages stop
                        // matching.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 446, 585, 446);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 416, 585, 416);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, voucherPrint.voucher.FirstOrDefault().VoucherSeries != null ? voucherPrint.voucher.FirstOrDefault().VoucherSeries : "", 305, 824);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, CopyName, 585, 824);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "IRN :", 23, 655);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Ack No. :", 23, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Ack Date. :", 317, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.Irn != null ? voucher.Irn : "", 50, 655);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.AcknowledgementNumber != null ? voucher.AcknowledgementNumber : "", 70, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.AcknowledgementDate != null ? voucher.AcknowledgementDate : "", 370, 640);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BusinessName, 23, 790);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchAdd1 != null ? voucherPrint.voucher.FirstOrDefault().BranchAdd1 : "", 23, 775);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchAdd2 != null ? voucherPrint.voucher.FirstOrDefault().BranchAdd2 : "", 23, 760);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchState + " " + voucherPrint.voucher.FirstOrDefault().BranchPincode, 23, 745);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "GSTIN : ", 23, 730);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "Mobile No. : ", 23, 715);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "Mandi License : ", 23, 700);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "Email : ", 23, 685);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "FSSAI : ", 23, 670);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchGSTIN != null ? voucherPrint.voucher.FirstOrDefault().BranchGSTIN : "", 100, 730);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchNum != null ? voucherPrint.voucher.FirstOrDefault().BranchNum : "", 100, 715);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchOther1 != null ? voucherPrint.voucher.FirstOrDefault().BranchOther1 : "", 100, 700);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchEmail != null ? voucherPrint.voucher.FirstOrDefault().BranchEmail : "", 100, 685);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().LicenceNumber != null ? voucherPrint.voucher.FirstOrDefault().LicenceNumber : "", 100, 670);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Reverse Charges : ", 23, 625);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Voucher No : ", 23, 610);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Invoice Date : ", 23, 595);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State : ", 23, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State Code : ", 180, 580);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Transporter : ", 307, 625);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Vehicle No : ", 307, 610);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "G/R No : ", 480, 610);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Mobile No : ", 307, 595);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Eway Bill No. : ", 307, 580);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Mobile No : ", 23, 500);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "GSTIN : ", 23, 487);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Aadhar : ", 23, 475);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "PAN : ", 23, 463);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State : ", 23, 451);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State Code : ", 155, 451);

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Mobile No : ", 308, 500);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "GSTIN : ", 308, 487);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Aadhar : ", 308, 475);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "PAN : ", 308, 463);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State : ", 308, 451);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State Code : ", 440, 451);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, "No", 110, 625);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.FormatedNumber != null ? voucher.FormatedNumber : "", 107, 610);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BranchState, 107, 580);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BranchGSTCode, 245, 580);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().TransporterName != null ? voucherPrint.voucher.FirstOrDefault().TransporterName : "", 430, 625);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.TransportVehicleNumber != null ? voucher.TransportVehicleNumber : "", 415, 610);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_RIGHT, voucher.TransportDocNumber != null ? voucher.TransportDocNumber : "", 580, 610);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.Other4 != null ? voucher.Other4 : "", 430, 595);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.EwayBill != null ? voucher.EwayBill : "", 430, 580);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BillTo != null ? voucherPrint.voucher.FirstOrDefault().BillTo : "", 23, 550);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucherPrint.voucher.FirstOrDefault().BAddress1 != null ? voucherPrint.voucher.FirstOrDefault().BAddress1 : ", ", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 23f, 530f, 304f, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BAddress2 != null ? voucherPrint.voucher.FirstOrDefault().BAddress2 : "", 23, 520);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BCity + " - " + voucherPrint.voucher.FirstOrDefault().BPincode, 23, 510);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BMobile2 != null ? voucherPrint.voucher.FirstOrDefault().BMobile2 : "", 75, 500);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BGSTIN != null ? voucherPrint.voucher.FirstOrDefault().BGSTIN : "", 75, 487);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BAdhaar != null ? voucherPrint.voucher.FirstOrDefault().BAdhaar : "", 75, 475);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BPAN != null ? voucherPrint.voucher.FirstOrDefault().BPAN : "", 75, 463);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BState != null ? voucherPrint.voucher.FirstOrDefault().BState : "", 75, 451);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BGSTCode != null ? voucherPrint.voucher.FirstOrDefault().BGSTCode : "", 260, 451);

                        // The cash-customer choice is evaluated again for this page, with the same
                        // rule and positions as on the first page.
                        if (string.IsNullOrEmpty(voucher.CashCustomerName))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().ShipTo != null ? voucherPrint.voucher.FirstOrDefault().ShipTo : "", 308, 550);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucherPrint.voucher.FirstOrDefault().SAddress1 != null ? voucherPrint.voucher.FirstOrDefault().SAddress1 : ", ", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 308f, 530f, 575f, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SAddress2 != null ? voucherPrint.voucher.FirstOrDefault().SAddress2 : "", 308, 520);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SCity + " - " + voucherPrint.voucher.FirstOrDefault().SPincode, 308, 510);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SMobile2 != null ? voucherPrint.voucher.FirstOrDefault().SMobile2 : "", 360, 500);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SGSTIN != null ? voucherPrint.voucher.FirstOrDefault().SGSTIN : "", 360, 487);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SAdhaar != null ? voucherPrint.voucher.FirstOrDefault().SAdhaar : "", 360, 475);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SPAN != null ? voucherPrint.voucher.FirstOrDefault().SPAN : "", 360, 463);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SState != null ? voucherPrint.voucher.FirstOrDefault().SState : "", 360, 451);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SGSTCode != null ? voucherPrint.voucher.FirstOrDefault().SGSTCode : "", 500, 451);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.CashCustomerName != null ? voucher.CashCustomerName : "", 308, 550);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 != null ? voucher.CashAddress1 : ", ", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 308f, 530f, 575f, 550, 10, Element.ALIGN_TOP);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.CashAddress2 != null ? voucher.CashAddress2 : "", 308, 520);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCity + " - " + voucherPrint.voucher.FirstOrDefault().CashPincode, 308, 510);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.CashMobile != null ? voucher.CashMobile : "", 360, 500);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCustGSTIN != null ? voucherPrint.voucher.FirstOrDefault().CashCustGSTIN : "", 360, 487);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCustAdhaar != null ? voucherPrint.voucher.FirstOrDefault().CashCustAdhaar : "", 360, 475);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCustPAN != null ? voucherPrint.voucher.FirstOrDefault().CashCustPAN : "", 360, 463);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashPartyState != null ? voucherPrint.voucher.FirstOrDefault().CashPartyState : "", 360, 451);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashPartyStateGSTCode != null ? voucherPrint.voucher.FirstOrDefault().CashPartyStateGSTCode : "", 500, 451);

                        }

                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Details of Receiver | Billed to", 150, 565);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Details of Consignee | Shipped to", 430, 565);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "S.No.", 40, 429);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Description", 60, 429);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "HSN Code", 276, 429);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "UOM", 330, 429);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Qty", 390, 429);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Weight", 430, 429);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Rate", 490, 429);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Amount", 553, 429);
                    }
                    // sno is incremented after any page break, so the next row continues the
                    // numbering on whichever page it lands.
                    sno++;
                }

                // The totals footer needs the space from about y 225 plus 10 per footer entry
                // upward. With rows starting at 406 and dropping 12 points each and no entries, up
                // to 15 rows on the last page leave yAxis at 226 and the footer fits. A 16th row
                // brings it to 214, so the footer moves to a fresh page with the header repeated
                // and no item rows.
                if(yAxis < 220 + 10 * (voucherPrint.BGST.Count() + voucherPrint.AGST.Count()))
                {

                    // A case with footer entries: one BGST and one AGST entry make the threshold
                    // 240. Thirteen rows leave yAxis at 250 and the footer fits on the page; a
                    // fourteenth leaves 238 and sends the footer here. This block closes the
                    // current page with its dividers and number, then starts a page that holds
                    // only the header and the footer.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 446, 55, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 446, 247, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 446, 370, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 446, 420, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 446, 470, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 446, 520, 25);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, Element.ALIGN_RIGHT, "Page : " + pno.ToString(), 580, 18);
                    pno++;
                    // yAxis is not reset after this break because nothing later reads it. The
                    // footer uses fixed coordinates, shifted only by the footer entry count.
                    document.NewPage();

                    // The footer page gets the same header as a continuation page, table headings
                    // included but no item rows, so the footer sits under an empty table.
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 585, 818);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 818, 20, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 25, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 585, 818, 585, 25);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 665, 585, 665);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 635, 585, 635);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 575, 585, 575);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 560, 585, 560);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 446, 585, 446);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 416, 585, 416);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, voucherPrint.voucher.FirstOrDefault().VoucherSeries != null ? voucherPrint.voucher.FirstOrDefault().VoucherSeries : "", 305, 824);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, CopyName, 585, 824);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "IRN :", 23, 655);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Ack No. :", 23, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Ack Date. :", 317, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.Irn != null ? voucher.Irn : "", 50, 655);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.AcknowledgementNumber != null ? voucher.AcknowledgementNumber : "", 70, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.AcknowledgementDate != null ? voucher.AcknowledgementDate : "", 370, 640);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 18, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BusinessName, 23, 790);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchAdd1 != null ? voucherPrint.voucher.FirstOrDefault().BranchAdd1 : "", 23, 775);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchAdd2 != null ? voucherPrint.voucher.FirstOrDefault().BranchAdd2 : "", 23, 760);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchState + " " + voucherPrint.voucher.FirstOrDefault().BranchPincode, 23, 745);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "GSTIN : ", 23, 730);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "Mobile No. : ", 23, 715);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "Mandi License : ", 23, 700);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "Email : ", 23, 685);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, "FSSAI : ", 23, 670);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchGSTIN != null ? voucherPrint.voucher.FirstOrDefault().BranchGSTIN : "", 100, 730);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchNum != null ? voucherPrint.voucher.FirstOrDefault().BranchNum : "", 100, 715);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchOther1 != null ? voucherPrint.voucher.FirstOrDefault().BranchOther1 : "", 100, 700);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().BranchEmail != null ? voucherPrint.voucher.FirstOrDefault().BranchEmail : "", 100, 685);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_JUSTIFIED, voucherPrint.voucher.FirstOrDefault().LicenceNumber != null ? voucherPrint.voucher.FirstOrDefault().LicenceNumber : "", 100, 670);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Reverse Charges : ", 23, 625);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Voucher No : ", 23, 610);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Invoice Date : ", 23, 595);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State : ", 23, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State Code : ", 180, 580);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Transporter : ", 307, 625);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Vehicle No : ", 307, 610);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "G/R No : ", 480, 610);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Mobile No : ", 307, 595);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Eway Bill No. : ", 307, 580);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Mobile No : ", 23, 500);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "GSTIN : ", 23, 487);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Aadhar : ", 23, 475);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "PAN : ", 23, 463);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State : ", 23, 451);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State Code : ", 155, 451);

                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Mobile No : ", 308, 500);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "GSTIN : ", 308, 487);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Aadhar : ", 308, 475);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "PAN : ", 308, 463);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State : ", 308, 451);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "State Code : ", 440, 451);

                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, "No", 110, 625);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.FormatedNumber != null ? voucher.FormatedNumber : "", 107, 610);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 107, 595);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BranchState, 107, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BranchGSTCode, 245, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().TransporterName != null ? voucherPrint.voucher.FirstOrDefault().TransporterName : "", 430, 625);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.TransportVehicleNumber != null ? voucher.TransportVehicleNumber : "", 415, 610);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_RIGHT, voucher.TransportDocNumber != null ? voucher.TransportDocNumber : "", 580, 610);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.Other4 != null ? voucher.Other4 : "", 430, 595);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.EwayBill != null ? voucher.EwayBill : "", 430, 580);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BillTo != null ? voucherPrint.voucher.FirstOrDefault().BillTo : "", 23, 550);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucherPrint.voucher.FirstOrDefault().BAddress1 != null ? voucherPrint.voucher.FirstOrDefault().BAddress1 : ", ", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 23f, 530f, 304f, 550, 10, Element.ALIGN_TOP);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BAddress2 != null ? voucherPrint.voucher.FirstOrDefault().BAddress2 : "", 23, 520);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BCity + " - " + voucherPrint.voucher.FirstOrDefault().BPincode, 23, 510);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BMobile2 != null ? voucherPrint.voucher.FirstOrDefault().BMobile2 : "", 75, 500);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BGSTIN != null ? voucherPrint.voucher.FirstOrDefault().BGSTIN : "", 75, 487);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BAdhaar != null ? voucherPrint.voucher.FirstOrDefault().BAdhaar : "", 75, 475);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BPAN != null ? voucherPrint.voucher.FirstOrDefault().BPAN : "", 75, 463);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BState != null ? voucherPrint.voucher.FirstOrDefault().BState : "", 75, 451);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().BGSTCode != null ? voucherPrint.voucher.FirstOrDefault().BGSTCode : "", 260, 451);

                    // The shipped-to choice is made again for the footer page, with the same rule
                    // as before.
                    if (string.IsNullOrEmpty(voucher.CashCustomerName))
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().ShipTo != null ? voucherPrint.voucher.FirstOrDefault().ShipTo : "", 308, 550);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucherPrint.voucher.FirstOrDefault().SAddress1 != null ? voucherPrint.voucher.FirstOrDefault().SAddress1 : ", ", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 308f, 530f, 575f, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SAddress2 != null ? voucherPrint.voucher.FirstOrDefault().SAddress2 : "", 308, 520);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SCity + " - " + voucherPrint.voucher.FirstOrDefault().SPincode, 308, 510);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SMobile2 != null ? voucherPrint.voucher.FirstOrDefault().SMobile2 : "", 360, 500);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SGSTIN != null ? voucherPrint.voucher.FirstOrDefault().SGSTIN : "", 360, 487);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SAdhaar != null ? voucherPrint.voucher.FirstOrDefault().SAdhaar : "", 360, 475);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SPAN != null ? voucherPrint.voucher.FirstOrDefault().SPAN : "", 360, 463);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SState != null ? voucherPrint.voucher.FirstOrDefault().SState : "", 360, 451);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().SGSTCode != null ? voucherPrint.voucher.FirstOrDefault().SGSTCode : "", 500, 451);
                    }
                    else
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.CashCustomerName != null ? voucher.CashCustomerName : "", 308, 550);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(voucher.CashAddress1 != null ? voucher.CashAddress1 : ", ", FontFactory.GetFont("Helvetica", 10f, Font.NORMAL))), 308f, 530f, 575f, 550, 10, Element.ALIGN_TOP);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.CashAddress2 != null ? voucher.CashAddress2 : "", 308, 520);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCity + " - " + voucherPrint.voucher.FirstOrDefault().CashPincode, 308, 510);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucher.CashMobile != null ? voucher.CashMobile : "", 360, 500);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCustGSTIN != null ? voucherPrint.voucher.FirstOrDefault().CashCustGSTIN : "", 360, 487);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCustAdhaar != null ? voucherPrint.voucher.FirstOrDefault().CashCustAdhaar : "", 360, 475);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashCustPAN != null ? voucherPrint.voucher.FirstOrDefault().CashCustPAN : "", 360, 463);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashPartyState != null ? voucherPrint.voucher.FirstOrDefault().CashPartyState : "", 360, 451);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().CashPartyStateGSTCode != null ? voucherPrint.voucher.FirstOrDefault().CashPartyStateGSTCode : "", 500, 451);

                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Details of Receiver | Billed to", 150, 565);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Details of Consignee | Shipped to", 430, 565);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "S.No.", 40, 429);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Description", 60, 429);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "HSN Code", 276, 429);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "UOM", 330, 429);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Qty", 390, 429);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Weight", 430, 429);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Rate", 490, 429);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, "Amount", 553, 429);
                }

                // This prints the number of the final page, whether that page holds the last item
                // rows or only the footer. Earlier pages got their numbers as they were closed.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, Element.ALIGN_RIGHT, "Page : " + pno.ToString(), 580, 18);
                // yAxis2 raises the rules and totals row by 10 points per footer entry, making
                // room for the entries. BGST entries are listed before AGST entries, one line
                // each.
                int yAxis2 = 0;
                var footer = new List<VoucherPrintFooter>();
                footer.AddRange(voucherPrint.BGST);
                footer.AddRange(voucherPrint.AGST);
                // With two entries yAxis2 is 20. The totals rule then moves from 225 to 245, the
                // totals row from 210 to 230, and the rule under it from 200 to 220.
                yAxis2 = 10 * footer.Count();
                // On the last page the item dividers stop at the totals rule, 225 plus yAxis2,
                // instead of running to the frame bottom. The divider at 370 runs down to 135
                // because it separates the left dispatch and bank area from the right-hand tax
                // column. The dividers at 420, 470 and 520 stop at the rule under the totals row,
                // so the tax lines can span the whole right column.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 55, 446, 55, 225 + yAxis2);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 247, 446, 247, 225 + yAxis2);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 304, 635, 304, 225 + yAxis2);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 446, 370, 135);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 420, 446, 420, 200 + yAxis2);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 446, 470, 200 + yAxis2);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 520, 446, 520, 200 + yAxis2);
                // Horizontal footer rules, from top to bottom: a full-width rule above the totals
                // row; a rule under it across the right column only; a left-only rule at 180 under
                // the dispatch and date lines; and full-width rules at 135 and 105 around the
                // amount in words.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 225 + yAxis2, 585, 225 + yAxis2);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 370, 200 + yAxis2, 585, 200 + yAxis2);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 180, 370, 180);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 135, 585, 135);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, 105, 585, 105);

                // The totals row sums the quantity, weight and amount of every item row, across
                // all pages, under the matching columns. It sits at 210 plus yAxis2, midway
                // between the rules above and below it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.Round(voucherPrint.voucher.Sum(o => o.Quantity)).ToString(), 410, 210 + yAxis2);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_CENTER, Extensions.IndianCurrency(Math.Round(voucherPrint.voucher.Sum(o => o.Weight), 2, MidpointRounding.AwayFromZero)), 450, 210 + yAxis2);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.IndianCurrency(Math.Round(voucherPrint.voucher.Sum(o => o.Amount), 2, MidpointRounding.AwayFromZero)), 580, 210 + yAxis2);
                foreach (var item in footer)
                {
                    // Entries print from 190 plus yAxis2 downward, 10 points apart. yAxis2 starts
                    // at 10 per entry and drops by 10 each time, so the last entry lands at 200
                    // and the fixed Taxable Amount line at 190 follows directly below. With two
                    // entries they print at 210 and 200.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, item.Name, 375, 190 + yAxis2);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.IndianCurrency(item.Amount), 580, 190 + yAxis2);
                    yAxis2 -= 10;
                }
                // The tax lines from here down use fixed y positions from 190 to 140, whatever the
                // entry count. Only the rules and the totals row above them move.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Taxable Amount", 375, 190);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.IndianCurrency(Math.Round(voucherPrint.voucher.Sum(o => o.TaxableAmount), 2, MidpointRounding.AwayFromZero)), 580, 190);

                decimal totalGST = 0;
                // The tax split depends on whether the first row's billed-to GST state code
                // differs from the branch's. Different codes print a single IGST line at 180.
                // Equal codes print CGST at 180 and SGST at 170. In the IGST case the 170 position
                // stays blank.
                if (voucherPrint.voucher.FirstOrDefault().BGSTCode != voucherPrint.voucher.FirstOrDefault().BranchGSTCode)
                {
                    totalGST = voucherPrint.voucher.Sum(o => o.Rebate2Amount) + voucherPrint.voucher.Sum(o => o.Rebate1Amount) + voucherPrint.voucher.Sum(o => o.IAmt) + voucherPrint.voucher.Sum(o => o.TAmt) + voucherPrint.voucher.Sum(o => o.TaxableAmount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "IGST", 375, 180);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.IndianCurrency(Math.Round(voucherPrint.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero)), 580, 180);
                }
                else
                {
                    totalGST = voucherPrint.voucher.Sum(o => o.Rebate2Amount) + voucherPrint.voucher.Sum(o => o.SAmt) + voucherPrint.voucher.Sum(o => o.CAmt) + voucherPrint.voucher.Sum(o => o.TAmt) + voucherPrint.voucher.Sum(o => o.TaxableAmount) + voucherPrint.voucher.Sum(o => o.Rebate1Amount);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "CGST", 375, 180);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.IndianCurrency(Math.Round(voucherPrint.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero)), 580, 180);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "SGST", 375, 170);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.IndianCurrency(Math.Round(voucherPrint.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero)), 580, 170);
                }
                // TCS, Round Off and Total Amount follow at 160, 150 and 140. Round off and total
                // are read from the stored voucher header, not recomputed from the item sums.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "TCS", 375, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.IndianCurrency(Math.Round(voucherPrint.voucher.Sum(o => o.TAmt), 2, MidpointRounding.AwayFromZero)), 580, 160);
                decimal roundedof = 0;
                roundedof = Math.Round(totalGST, MidpointRounding.AwayFromZero) - Math.Round(totalGST, 2, MidpointRounding.AwayFromZero);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Round Off", 375, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.IndianCurrency(Math.Round(voucher.RoundOff, 2, MidpointRounding.AwayFromZero)), 580, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Total Amount", 375, 140);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, Extensions.IndianCurrency(Math.Round(voucher.Amount, 2, MidpointRounding.AwayFromZero)), 580, 140);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Amount In Words : ", 30, 125);
                // The amount in words comes from ConvertAmount applied to the same voucher.Amount
                // shown as the total, prefixed with Rs.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Rs. " + ConvertAmount(voucher.Amount), 30, 115);
                // Left footer area: dispatch-from lines at 215 and 200, date of supply at 185
                // above the 180 rule, then the bank block from 170 down to 140. The date of supply
                // reuses the voucher date with the same pattern as the invoice date.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Dispatch From :", 30, 215);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Date of Supply :", 30, 185);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Bank Details - ", 30, 170);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Bank Name : ", 30, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Bank Account Number : ", 30, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Bank IFSC : ", 30, 140);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().DispatchFrom != null ? voucherPrint.voucher.FirstOrDefault().DispatchFrom : "", 110, 215);
                // Address 2, city and pincode are joined without null checks, so missing parts
                // leave their separators behind. When all three are null the line prints just ",
                // -".
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().DispatchFromAddress2 + ", " + voucherPrint.voucher.FirstOrDefault().DispatchFromCity + "-" + voucherPrint.voucher.FirstOrDefault().DispatchFromPincode, 30, 200);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 140, 185);
                // Only the fields of the first bank account are printed.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().Bank1Name != null ? voucherPrint.voucher.FirstOrDefault().Bank1Name : "", 150, 160);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().Bank1AccountNumber != null ? voucherPrint.voucher.FirstOrDefault().Bank1AccountNumber : "", 150, 150);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, voucherPrint.voucher.FirstOrDefault().Bank1IFSC != null ? voucherPrint.voucher.FirstOrDefault().Bank1IFSC : "", 150, 140);
                // Bottom band under the 105 rule: the terms heading on the left; the certification
                // line and the "For" business name right-aligned at 580; the optional signature
                // image; the signatory label at 35; and two fixed terms lines at 70 and 55.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, Element.ALIGN_LEFT, "Terms and Condition:", 35, 90);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, Element.ALIGN_RIGHT, "Certified that the particulars given above are true and correct", 580, 95);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, "For " + voucherPrint.voucher.FirstOrDefault().BusinessName, 580, 85);

                // The signature image is optional and is resolved against the working directory
                // like the QR image. When it is missing, the Authorised Signatory label still
                // prints, with blank space above it.
                int x2 = (System.IO.File.Exists("Icons\\stc.png")) ? 1 : 0;
                if (x2 == 1)
                {
                    OblazoPdf.DrawImage(writer, "Icons\\stc.png", 480f, 45f, 85f, 35f);
                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_RIGHT, "Authorised Signatory", 580, 35);
                // A fixed credit line sits at y 15, below the frame like the page number.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, Element.ALIGN_LEFT, "Oblazo Software", 25, 15);
                // The jurisdiction city is the branch city from the first item row. A null city is
                // concatenated as empty, leaving a double space in the sentence.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, "1. All disputes subject to " + voucherPrint.voucher.FirstOrDefault().BranchCity + " Jurisdiction only.", 28, 70);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, Element.ALIGN_LEFT, "2. No Guarantee No Claim.", 28, 55);

                // With CloseStream set to false, document.Close finishes the PDF without closing
                // memoryStream, so the stream stays open once the document is done.
                writer.CloseStream = false;
                // Close writes the rest of the PDF structure, including the cross-reference table
                // and trailer. The bytes copied by ToArray form a complete file only after this
                // call.
                document.Close();
                // ToArray copies the stream's contents into a new array, which the caller
                // receives.
                return memoryStream.ToArray();

            }
        }
    }
}
