/*
 * Builds a one-page A4 e-Way Bill PDF from the e-invoice response stored on a voucher row and
 * returns the PDF as bytes. The voucher's EInvoiceJson is deserialized in two stages: an outer
 * wrapper, then its Data string, which holds the e-Way Bill number, IRN, dates and the signed
 * invoice details. Every mark on the page is placed at a fixed coordinate through the OblazoPdf
 * helpers. These draw onto one PdfContentByte, with PDF points measured from the bottom-left
 * corner. State names are looked up in memory from the States table using two-digit GST codes. The
 * document has to be closed before the stream's bytes are read.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.html;
using iTextSharp.text.html.simpleparser;

using BusinessLogic.Models;
using Newtonsoft.Json;
using BusinessLogic.ViewModels;
using BusinessLogic;
using System.Web.UI;
using System.Data.SqlClient;
using System.Globalization;


namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Opens its own connection from the request and renders the bill for voucher id. If no
        /// voucher matches, v is null and reading v.EInvoiceJson throws a NullReferenceException
        /// before any PDF work starts.
        /// </summary>
        public static byte[] CreateEWayBillIRN(string id, HttpRequestMessage Request, string CopyName)
        {
            // Dapper opens a closed connection for each Query and closes it again. The using block
            // disposes the connection once the bytes are taken.
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The id is passed as a parameter, and only the first matching row is kept.
                Voucher v = con.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                PrintFormat p = GetVoucher(id, con);
                // All states are loaded once, so every later name lookup is an in-memory LINQ
                // search against this list.
                List<State> States = con.Query<State>("Select * from States").ToList();

                // EInvoiceJson holds a wrapper whose Data property is itself a JSON string. That
                // string is deserialized on the next line, while InfoDtls is read from the
                // wrapper.
                MyEinvoiceJSON jSON = JsonConvert.DeserializeObject<MyEinvoiceJSON>(v.EInvoiceJson);
                MyJSON json = JsonConvert.DeserializeObject<MyJSON>(jSON.Data);
                Infodtl[] InfoDtls = jSON.InfoDtls;
                CultureInfo India = new CultureInfo("hi-IN");

                // A4 page with left, right and top margins of 25 points and a bottom margin of 15.
                Document document1 = new Document(PageSize.A4, 25, 25, 25, 15);
                MemoryStream memoryStream1 = new MemoryStream();
                // The writer must be bound to the document before Open, and direct-content drawing
                // is only possible after Open.
                PdfWriter pw1 = PdfWriter.GetInstance(document1, memoryStream1);
                document1.Open();

                var barcode = Zen.Barcode.BarcodeDrawFactory.Code128WithChecksum;
                // Code128 barcode of the e-Way Bill number, placed low on the page. The same
                // number is printed as text at y 280 just above it.
                var img2 = barcode.Draw(json.EwbNo, 1);
                OblazoPdf.DrawImage(pw1, img2, System.Drawing.Imaging.ImageFormat.Png, 270f, 290f, 80f, 25f);
                var barcode3 = Zen.Barcode.BarcodeDrawFactory.CodeQr;
                // The QR payload is EwbNo/GSTIN/date. Slashes in EwbDt become hyphens so the
                // payload keeps only two slash separators, and AM/PM is stripped. For example
                // "dd/MM/yyyy hh:mm:ss AM" becomes "dd-MM-yyyy hh:mm:ss ".
                var img3 = barcode3.Draw(json.EwbNo + "/" + json.ExtractedSignedInvoiceData.SellerDtls.Gstin + "/" + json.EwbDt.Replace("/", "-").Replace("AM","").Replace("PM", ""), 1);
                OblazoPdf.DrawImage(pw1, img3, System.Drawing.Imaging.ImageFormat.Png, 470f, 735f, 70f, 70f);
                // Direct content allows absolute positioning, and all lines and text below are
                // drawn onto cb1 rather than added as flowing elements.
                PdfContentByte cb1 = pw1.DirectContent;
                // Full-width rules run from x 40 to 580. The rule at 730 sits under the title, and
                // the one at 625 separates section 1 from the address section.
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, 275f, 580f, 275f);
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, 730f, 580f, 730f);
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, 625f, 580f, 625f);
                // These lines form two boxes between y 505 and 595: "From" spans x 40 to 305 and
                // "To" spans x 315 to 580.
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, 595f, 305f, 595f);
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, 505f, 305f, 505f);
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, 595f, 40f, 505f);


                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 305f, 595f, 305f, 505f);
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 315f, 595f, 580f, 595f);
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 315f, 505f, 580f, 505f);
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 315f, 595f, 315f, 505f);
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 580f, 595f, 580f, 505f);
                // This rule at y 495 sits just above the "3. Goods Details" heading.
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, 495f, 580f, 495f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 22f, 1, "e-Way Bill", 295f, 760f, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 8f, 0, "1. E-WAY BILL Details", 40f, 720f, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 8f, 0, "2. Address Details", 40f, 615f, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 8f, 0, "3. Goods Details", 40f, 485f, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 1, json.EwbNo, 310f, 280f, 0f); 

                // Both start empty. Only TransMode "1" sets a Mode text, so any other code prints
                // a blank mode here and in the vehicle table.
                string TransportMode = "";
                string SupplyTypeNew = "";


                if (json.ExtractedSignedInvoiceData.EwbDtls.TransMode == "1")
                {
                    TransportMode = "Road";
                }
                // Whether ShipDtls is present decides the transaction type: with it the type is
                // "Bill To-Ship To", otherwise "Regular".
                if (json.ExtractedSignedInvoiceData.ShipDtls == null)
                {
                    SupplyTypeNew = "Regular";
                }

                else
                {
                    SupplyTypeNew = "Bill To-Ship To";
                }
                

                   // The ?? "" turns a missing value into an empty string instead of passing null
                   // to DrawText.
                   OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 11f, 0, json.EwbNo??"", 90f, 700f, 0f);
                
                
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, TransportMode, 60f, 680f, 0f);
                // Type is a fixed text and does not depend on the invoice data.
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "Outward-Supply", 60f, 660f, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, json.Irn, 60f, 640f, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, json.EwbDt??"", 245f, 700f, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.SellerDtls.Gstin, 400f, 700f, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, json.EwbValidTill??"", 515f, 700f, 0f);
                // Only the braceless next statement is guarded. The first entry whose Desc contains
                // "KM" is used; without one, the distance is left blank.
                // The distance prefix is removed so that only the figure is left.
                if(InfoDtls!=null)
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, InfoDtls.Where(o => o.Desc != null && o.Desc.Contains("KM")).FirstOrDefault()?.Desc.Replace("Pin-Pin calc distance:", "") ?? "", 245f, 680f, 0f);
                // Joins document type, number and date with " - ", for example "INV - 12 -
                // dd/MM/yyyy".
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.DocDtls.Typ + " - " + json.ExtractedSignedInvoiceData.DocDtls.No + " - " + json.ExtractedSignedInvoiceData.DocDtls.Dt, 255f, 660f, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, SupplyTypeNew, 475, 660f, 0f);
                // Goods are not itemised on this page; only this pointer text is printed under
                // section 3.
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "Please Refer IRN Print to view Goods Details", 50f, 470f, 0f);

                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "From", 40f, 600f, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "To", 315f, 600f, 0f);

                // Labels are drawn in the regular face at the same y values as the bold values
                // above, so each label and value pair must share a y when either is moved.
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "e-Way Bill No.: ", 40f, 700f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "Mode: ", 40f, 680f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "Type: ", 40f, 660f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "IRN: ", 40f, 640f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "Generated Date: ", 190f, 700f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "Generated By: ",  350f, 700f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "Valid Upto: ",  480f, 700f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "Approx Distance: ",  190f, 680f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "Document Details: ",  190f, 660f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "Transaction Type: ", 420f, 660f, 0f);

                string stateCode, stateName;
                // Stcd is numeric, but GSTCode is compared as a string, so codes below 10 get a
                // leading zero: 7 becomes "07", while 27 stays "27". If no state matches,
                // FirstOrDefault returns null and reading .Name throws.
                if (json.ExtractedSignedInvoiceData.SellerDtls.Stcd < 10)
                    stateCode = "0" + json.ExtractedSignedInvoiceData.SellerDtls.Stcd.ToString();
                else stateCode = json.ExtractedSignedInvoiceData.SellerDtls.Stcd.ToString();
                stateName = States.Where(o => o.GSTCode == stateCode).FirstOrDefault().Name;

                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "GSTIN : " + json.ExtractedSignedInvoiceData.SellerDtls.Gstin, 45f, 585f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.SellerDtls.TrdNm, 45f, 575f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, stateName, 45f, 565f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "", 45f, 555f, 0f);
                // The address lines after this header come from DispDtls when it is present,
                // otherwise from the seller's own address.
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "::Dispatch From", 45f, 545f, 0f);


                if (json.ExtractedSignedInvoiceData.DispDtls == null)
                {
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.SellerDtls.Addr1, 45f, 535f, 0f);
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.SellerDtls.Addr2, 45f, 525f, 0f);
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.SellerDtls.Loc + " " + stateName + " " + json.ExtractedSignedInvoiceData.SellerDtls.Pin.ToString(), 45f, 515f, 0f);
                }
                else
                {
                    // The dispatch state code is compared to GSTCode as stored, without the zero
                    // padding applied to the seller and buyer codes.
                    var stateCode1 = json.ExtractedSignedInvoiceData.DispDtls.Stcd;
                    var stateName1 = States.Where(o => o.GSTCode == stateCode1).FirstOrDefault().Name;
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.DispDtls.Addr1, 45f, 535f, 0f);
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.DispDtls.Addr2, 45f, 525f, 0f);
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.DispDtls.Loc + " " + stateName1 + " " + json.ExtractedSignedInvoiceData.DispDtls.Pin.ToString(), 45f, 515f, 0f);
                }
                // The buyer's state is resolved the same way as the seller's and overwrites
                // stateName, which the "To" box then prints.
                if (json.ExtractedSignedInvoiceData.BuyerDtls.Stcd < 10)
                    stateCode = "0" + json.ExtractedSignedInvoiceData.BuyerDtls.Stcd.ToString();
                else stateCode = json.ExtractedSignedInvoiceData.BuyerDtls.Stcd.ToString();
                stateName = States.Where(o => o.GSTCode == stateCode).FirstOrDefault().Name;

                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "GSTIN : " + json.ExtractedSignedInvoiceData.BuyerDtls.Gstin, 320f, 585f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.BuyerDtls.TrdNm, 320f, 575f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, stateName, 320f, 565f, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "", 320f, 555f, 0f);

                // If ShipDtls exists, its address fills the Ship To lines and its Stcd is matched
                // unpadded. Otherwise the buyer's address is repeated under "::Ship To::".
                if (json.ExtractedSignedInvoiceData.ShipDtls != null)
                {
                    stateName = States.Where(o => o.GSTCode == json.ExtractedSignedInvoiceData.ShipDtls.Stcd).FirstOrDefault().Name;
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "::Ship To::", 320f, 545f, 0f);
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.ShipDtls.Addr1, 320f, 535f, 0f);
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.ShipDtls.Addr2, 320f, 525f, 0f);
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.ShipDtls.Loc + " " + stateName + " " + json.ExtractedSignedInvoiceData.ShipDtls.Pin.ToString(), 320f, 515f, 0f);
                }
                else
                {
                    // This recomputes the same padded buyer code as above, so stateName here
                    // equals the buyer state name.
                    if (json.ExtractedSignedInvoiceData.BuyerDtls.Stcd < 10)
                        stateCode = "0" + json.ExtractedSignedInvoiceData.BuyerDtls.Stcd.ToString();
                    else stateCode = json.ExtractedSignedInvoiceData.BuyerDtls.Stcd.ToString();
                    stateName = States.Where(o => o.GSTCode == stateCode).FirstOrDefault().Name;
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, "::Ship To::", 320f, 545f, 0f);
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.BuyerDtls.Addr1, 320f, 535f, 0f);
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.BuyerDtls.Addr2, 320f, 525f, 0f);
                    OblazoPdf.DrawText(cb1, "", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.BuyerDtls.Loc + " " + stateName + " " + json.ExtractedSignedInvoiceData.BuyerDtls.Pin.ToString(), 320f, 515f, 0f);
                }

                // j anchors the totals, transport and vehicle blocks, and every y below is an
                // offset from it. For example, j - 15 = 440 is the second totals row and j - 50 =
                // 405 is the transporter row, so changing j moves the whole block.
                int j = 455;
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "Tot. Taxable Amt. ", 40f, j, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "CGST Amt. ", 150f, j, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "SGST Amt. ", 220f, j, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "IGST Amt. ", 305f, j, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "CESS Amt. ", 390f, j, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "CESS Non.Advol Amt. ", 470f, j, 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "Other Amt. ", 40f, (j - 15), 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "Total Inv. Amt.", 140f, (j - 15), 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "Transporter ID & Name : ", 40f, (j - 50), 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "Transporter Doc. No. & Date : ", 315f, (j - 50), 0f);

                // N2 formats with two decimals under the current thread culture, and the commas
                // are then stripped. For example, 123456.7 becomes "123,456.70" and then
                // "123456.70".
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 6f, 0, json.ExtractedSignedInvoiceData.ValDtls.AssVal.ToString("N2").Replace(",", ""), 90f, j, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 6f, 0, json.ExtractedSignedInvoiceData.ValDtls.CgstVal.ToString("N2").Replace(",", ""), 180f, j, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 6f, 0, json.ExtractedSignedInvoiceData.ValDtls.SgstVal.ToString("N2").Replace(",", ""), 250f, j, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 6f, 0, json.ExtractedSignedInvoiceData.ValDtls.IgstVal.ToString("N2").Replace(",", ""), 335f, j, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 6f, 0, json.ExtractedSignedInvoiceData.ValDtls.CesVal.ToString("N2").Replace(",", ""), 425f, j, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 6f, 0, json.ExtractedSignedInvoiceData.ValDtls.StCesVal.ToString("N2").Replace(",", ""), 535f, j, 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 6f, 0, json.ExtractedSignedInvoiceData.ValDtls.OthChrg.ToString("N2").Replace(",", ""), 70f, (j - 15), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 6f, 0, json.ExtractedSignedInvoiceData.ValDtls.TotInvVal.ToString("N2").Replace(",", ""), 180f, (j - 15), 0f);
                // With ?. and string concatenation, a null part becomes an empty string, so
                // missing transporter values leave just the separating space.
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.EwbDtls.TransId?.ToString() + " " + json.ExtractedSignedInvoiceData.EwbDtls.TransName?.ToString(), 120f, (j - 50), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, json.ExtractedSignedInvoiceData.EwbDtls.TransDocNo?.ToString() + " " + json.ExtractedSignedInvoiceData.EwbDtls.TransDocDt?.ToString(), 400f, (j - 50), 0f);
               
                // Section headings 4 and 5 are placed between the rules drawn at j - 25, j - 60
                // and j - 80.
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "4. Transportation Details", 40f, (j - 35), 0f); 
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "5. Vehicle Details", 40f, (j - 75), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "Mode", 45f, (j - 95), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "Vehicle/Trans ", 85f, (j - 90), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "Doc. No. & Dt.", 85f, (j - 100), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "From", 195f, (j - 95), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "Entered Date", 280f, (j - 95), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "Entered By", 360f, (j - 95), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "CEWB No.", 450f, (j - 90), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "(If Any)", 450f, (j - 100), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "Multi Veh.Info", 515f, (j - 90), 0f);
                OblazoPdf.DrawText(cb1, "Bold", "", "0,0,0", 7f, 0, "(If Any)", 515f, (j - 100), 0f);

                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, TransportMode, 45f, (j - 115), 0f);
                // The vehicle cell is VehNo followed by " & doc no" and " & doc date". Both
                // suffixes depend only on TransDocNo being non-null, so "V1", "D9" and "dt" give
                // "V1 & D9 & dt", and a null TransDocNo gives just "V1".
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, json.ExtractedSignedInvoiceData.EwbDtls.VehNo + (json.ExtractedSignedInvoiceData.EwbDtls.TransDocNo!=null? " & " + json.ExtractedSignedInvoiceData.EwbDtls.TransDocNo?.ToString():"") + (json.ExtractedSignedInvoiceData.EwbDtls.TransDocNo != null ? " & " + json.ExtractedSignedInvoiceData.EwbDtls.TransDocDt?.ToString():""), 85f, (j - 115), 0f);
                // "From" shows the dispatch location when DispDtls exists, otherwise the seller's
                // location, matching the choice made for the dispatch address.
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, json.ExtractedSignedInvoiceData.DispDtls != null ? json.ExtractedSignedInvoiceData.DispDtls.Loc : json.ExtractedSignedInvoiceData.SellerDtls.Loc, 195f, (j - 115), 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, json.EwbDt??"", 280f, (j - 115), 0f);
                // Under "Entered By" the seller's GSTIN is printed.
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, json.ExtractedSignedInvoiceData.SellerDtls.Gstin, 360f, (j - 115), 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "-", 455f, (j - 115), 0f);
                OblazoPdf.DrawText(cb1, "", "", "0,0,0", 6f, 0, "-", 520f, (j - 115), 0f);
                // Rules at 430, 395, 375, 350 and 335, together with the short side lines, box the
                // vehicle table. The header row lies between 375 and 350, and the single data row
                // between 350 and 335.
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, (j - 25), 580f, (j - 25));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, (j - 60), 580f, (j - 60));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, (j - 80), 580f, (j - 80));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, (j - 105), 580f, (j - 105));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, (j - 80), 40f, (j - 105));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 580f, (j - 80), 580f, (j - 105));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, (j - 105), 40f, (j - 120));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 580f, (j - 105), 580f, (j - 120));
                OblazoPdf.DrawLine(cb1, "0,0,0", 1f, 40f, (j - 120), 580f, (j - 120));
                // This keeps memoryStream1 open when the writer closes. Close then writes out the
                // remaining PDF content, so ToArray has to come after it to return a complete
                // file.
                pw1.CloseStream = false;
                document1.Close();
                byte[] bytes1 = memoryStream1.ToArray();
                return bytes1;

            }
        }
    }
}
