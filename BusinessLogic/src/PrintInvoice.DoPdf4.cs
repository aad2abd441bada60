/*
 * Builds a landscape A4 delivery order PDF for one voucher and returns its bytes. It loads the
 * voucher row and the rows from GetVoucher over one connection, then draws a fixed frame and
 * header at absolute coordinates. Rows are then walked in blocks, one per bill-to/ship-to ledger
 * pair, each drawing its items and charge lines while a vertical cursor moves down the page.
 * Running quantity and amount totals from the blocks feed the footer. A short HTML paragraph,
 * parsed into the document flow, adds the quantity in words before the PDF is closed into memory.
 */
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;
using BusinessLogic.Models;
using Dapper;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Takes the voucher id and the request, which supplies the connection string through
        /// Utility.GetDbConnectionString, and returns the finished PDF as a byte array.
        /// </summary>
        public static byte[] DoPdf4(string id, HttpRequestMessage Request, string CopyName)
        {
            // Both queries run inside this using block, so the connection is disposed once the PDF
            // bytes are taken.
            using (var db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault gives null for an unknown id, and voucher is then dereferenced without
                // a check.
                var voucher = db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // The first row of VoucherFormat.voucher supplies the business and branch details
                // for the header and footer; every row supplies one item line in the table.
                PrintFormat VoucherFormat = GetVoucher(id, db);
                // Every amount formatted with {0:C} uses this culture's currency symbol and Indian
                // digit grouping, so 1234567 shows as 12,34,567.00.
                var Culture = new CultureInfo("hi-IN");
                // Rotated A4 is 842 by 595 points with the origin at bottom-left, so every
                // coordinate below fits inside x up to 815 and y up to 570.
                Document document = new Document(PageSize.A4.Rotate());
                document.SetPageSize(iTextSharp.text.PageSize.A4.Rotate());
                MemoryStream memoryStream = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                // Direct content draws at absolute positions, independent of the flowing text that
                // the HtmlWorker adds later.
                PdfContentByte cb = writer.DirectContent;

                // These four lines form the outer border from (30,80) to (815,570).
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30f, 570f, 815f, 570f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30f, 570f, 30f, 80f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30f, 80f, 815f, 80f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 815f, 570f, 815f, 80f);

                // Column dividers run from the table header top at y=430 down to the border at
                // y=80. They separate Advice No, Bill To, Ship To, Weight, Grade, Rate and Amount,
                // whose labels sit between them below.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 90, 430f, 90, 80f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 270, 430f, 270, 80f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 430f, 460, 80f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 515, 430f, 515, 80f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 615, 430f, 615, 80f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1,675, 430f, 675, 80f);
                // The lines at 430 and 395 bound the column header row, and the one at 100 marks
                // off the totals row drawn at y=90.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30f, 430f, 815f, 430f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30f, 395f, 815f, 395f);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30f, 100f, 815f, 100f);


                OblazoPdf.DrawLine(cb, "165,42,42", 2, 380f, 548f, 480f, 548f);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 8, 3, "Office : 0100-2000000", 35f, 555f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 8, 3, "Resi :   0100-2000001", 35f, 545f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 8, 3, "Mob. :     9000000000", 35f, 535f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 14, 1, "Delivery Order", 430f, 550, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 13, 0, "GSTIN : 00AAAAA0000A0Z0", 190f, 543, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 22, 3, VoucherFormat.voucher.FirstOrDefault().BusinessName.ToUpper(),35f ,513 );
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 13, 3, "To,", 495, 520);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, 3, VoucherFormat.voucher.FirstOrDefault().BillTo ?? "",515, 505);
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "SUGAR SELLING AGENT", 35f, 498);
                // Add1 is uppercased and Add2 gets a leading comma only when present, then " - "
                // and the pincode follow: "main rd", "ward 4", 123456 gives "MAIN RD,WARD 4 -
                // 123456", and with both null it gives " - 123456".
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, (VoucherFormat.voucher.FirstOrDefault().BranchAdd1 != null ? VoucherFormat.voucher.FirstOrDefault().BranchAdd1.ToUpper() : "") + (VoucherFormat.voucher.FirstOrDefault().BranchAdd2 != null ? "," + VoucherFormat.voucher.FirstOrDefault().BranchAdd2.ToUpper() : "") + " - " + VoucherFormat.voucher.FirstOrDefault().BranchPincode, 35f, 486);
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "No.", 35f, 468);
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "Dated : ", 130f, 468);
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "Dear Sir, ", 35f, 456);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 0, "Truck No.", 570f, 456);
                // Number, date and vehicle come from the Vouchers row, not from the format rows.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 0, voucher.ReferenceNumber.ToString(), 60f, 468);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 0, Utility.ToDate(voucher.VoucherDate).ToString("dd-MMM-yyyy"), 170f, 468);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 0, voucher.TransportVehicleNumber ?? "", 630f, 456);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 12, 2, "For " + VoucherFormat.voucher.FirstOrDefault().BusinessName, 815f, 65);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Advice", 56f, 415);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "No", 56f, 400);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 3, "Bill To Party", 100f, 410);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 3, "Ship To Party", 280f, 410);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Weight", 485f, 415);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "(Qtl)", 485f, 400);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Grade", 565f, 410);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Rate", 645f, 415);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Per Qtls", 645f, 400);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Amount", 780f, 410);

                // y is the cursor for the table body, starting just below the header row at 395. z
                // set to 1 makes a block take 10 extra points for its remark, and it is not reset,
                // so every later block also takes the larger step.
                Int32 y = 385;
                Int32 z = 0;
                // TotalQty sums the quantities of every drawn item, and TamtTotal sums the block
                // totals.
                Decimal TotalQty = 0; Decimal TamtTotal = 0;
                string address = ""; string previousLedgerId = ""; string previousLedgerId2 = "";
                // Rows are grouped by bill-to/ship-to ledger pair. A block is drawn only when the
                // pair differs from the previous row's, and ordering by M1Alias and then by the
                // ledger pair keeps rows of one pair adjacent. The previous ids start empty, so the
                // first row always opens a block.
                foreach (var meta in VoucherFormat.voucher.OrderBy(o => o.M1Alias).ThenBy(o => o.MLedgerId).ThenBy(o => o.MLedgerId2))
                {
                    if (previousLedgerId != meta.MLedgerId || previousLedgerId2 != meta.MLedgerId2)
                    {
                        // Other3 from the voucher is repeated in the Advice No column at the top
                        // of every block.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, voucher.Other3 ?? "", 32f, y);
                        // Only an M1IsTDS value of 1 gives the Yes note; any other value prints
                        // No.
                        if (meta.M1IsTDS == 1)
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): Yes )", iTextSharp.text.FontFactory.GetFont("Helvetica", 9f, Font.NORMAL, iTextSharp.text.BaseColor.Black))), 95f, y - 10, 265f, y + 10, 10f, 4);
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias + "( Under 194(Q): No )", iTextSharp.text.FontFactory.GetFont("Helvetica", 9f, Font.NORMAL, iTextSharp.text.BaseColor.Black))), 95f, y - 10, 265f, y + 10, 10f, 4);
                        }
                        // City is appended straight after Address2 with no separator, so "Plot 5",
                        // "Sector 2", "Pune" gives "Plot 5 Sector 2Pune".
                        address = meta.M1Address1 + " " + meta.M1Address2 + meta.M1City;
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address, iTextSharp.text.FontFactory.GetFont("Helvetica", 9f, Font.NORMAL, iTextSharp.text.BaseColor.Black))), 95f,y - 30, 265f, y-10,10f , 4);
                        // The bill-to party takes four text rows: the name box from y-10 to y+10,
                        // the address box from y-30 to y-10, the state at y-40 and the GSTIN at
                        // y-50. The state has "UnClassified" removed so that value prints blank.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, meta.M1State.Replace("UnClassified",""), 95f, y-40);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, meta.M1GSTIN ?? "", 95f,  y - 50);
                        // Equal ledger ids mean the goods ship to the billed party, so the Ship To
                        // column shows only "Same".
                        if (meta.MLedgerId == meta.MLedgerId2)
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, "  Same", 275f, y);
                        }
                        else
                        {

                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M2Alias, iTextSharp.text.FontFactory.GetFont("Helvetica", 9f, Font.NORMAL, iTextSharp.text.BaseColor.Black))), 275f, y - 10, 445f, y + 10, 10f, 4);
                            address = meta.M2Address1 + " " + meta.M2Address2 + meta.M2City;
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(address, iTextSharp.text.FontFactory.GetFont("Helvetica", 9f, Font.NORMAL, iTextSharp.text.BaseColor.Black))), 275f, y - 30, 445f, y - 10, 10f, 4);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, meta.M2State.Replace("UnClassified", ""), 275f, y - 40);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, meta.M2GSTIN ?? "", 275f, y - 50);
                        }
                        // Items inside a block are selected by ledger pair. Each item moves y down
                        // 10 points.
                        foreach (var item in VoucherFormat.voucher.Where(o=>o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2))
                        {
                            // Quantity goes in the Weight column and the item name in the Grade
                            // column, both on the cursor line.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, item.Quantity.Round(2).ToString(), 505, y);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, item.ItemName, 565, y);
                            // The remark is drawn 60 points below the cursor, under the GSTIN row,
                            // and z reserves room for it when the block is closed.
                            if (item.Remark.Trim() != "")
                            {
                                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, item.Remark, 95, y-60);
                                z = 1;
                            }
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, String.Format(Culture, "{0:C}", item.Rate.Round(2)), 665, y);
                            // The line amount is quantity times rate, not rounded first: 12.5 at
                            // 3850 prints as 48,125.00.
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, String.Format(Culture, "{0:C}", item.Quantity * item.Rate), 814, y);
                            TotalQty = TotalQty + (item.Quantity);
                            y = y - 10;
                        }
                        // The five charge labels sit 10 to 50 points below the last item line,
                        // with their values right at x=814.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Penalty", 750, y - 10);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Insurance", 750, y - 20);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "GST", 750, y - 30);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "TCS", 750, y - 40);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Total", 750, y - 50);
                        // The Penalty line shows the block's summed Rebate2Amount, and Insurance
                        // below it shows Rebate1Amount.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(Culture, "{0:C}", VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount)), 814, y - 10);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(Culture, "{0:C}", VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount)), 814, y - 20);
                        // The choice uses the first row's two GST codes, so every block uses the
                        // same branch. Differing codes show summed IAmt; matching codes show CAmt
                        // plus SAmt.
                        if (VoucherFormat.voucher.FirstOrDefault().BranchGSTCode != VoucherFormat.voucher.FirstOrDefault().BGSTCode)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(Culture, "{0:C}", VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt)), 814, y - 30);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(Culture, "{0:C}", VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt + o.SAmt)), 814, y - 30);
                        }
                        // The TCS line shows the block's summed TAmt.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(Culture, "{0:C}", VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt)), 814, y - 40);
                        // The block total adds line amounts, Rebate2Amount, Rebate1Amount, TAmt,
                        // IAmt, SAmt and CAmt, all three tax fields whichever GST branch was
                        // shown. For example, 10,000 + 50 + 20 + 10 + 0 + 250 + 250 prints
                        // 10,580.00.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, String.Format(Culture, "{0:C}", VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Quantity * o.Rate) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt)), 814, y - 50);
                        // This repeats the sum drawn above, so the Total line and the footer stay
                        // equal only while the two expressions are kept identical.
                        TamtTotal += VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Quantity * o.Rate) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o =>  o.IAmt) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt) + VoucherFormat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt);
                        // Example: a block starting at y=385 with two items leaves y at 365. Its
                        // charge lines reach 315, the divider falls at 309, and the next block
                        // starts at 299, or 289 when z is 1.
                        if (z == 1)
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 30f, y - 66, 815f, y - 66);
                            y = y - 76;
                        }
                        else
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 1, 30f, y - 56, 815f, y - 56);
                            y = y - 66;
                        }
                        // Recording the pair makes later rows of the same pair skip the block,
                        // since their items were already drawn by the inner loop.
                        previousLedgerId = meta.MLedgerId;
                        previousLedgerId2 = meta.MLedgerId2;
                    }
                }


                // Total quantity is printed under the Weight column with the currency format, the
                // same as the amounts.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, String.Format(Culture, "{0:C}", TotalQty),490, 90);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, String.Format(Culture, "{0:C}", TamtTotal),814, 90);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Total", 435, 90);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, voucher.Other4 ?? "",35, 65);
                var stringBuilder = new StringBuilder();
                // The total quantity, not the amount, is converted to words, and "Only" is removed
                // because "Quintal Sugar" follows it in the sentence.
                var AmtTotalInWord = ConvertAmount(TotalQty).Replace("Only","");
                // This text joins the document flow, not the direct content, so its place on the
                // page comes from the leading breaks and non-breaking spaces rather than from
                // coordinates.
                stringBuilder.Append("<br/><br/><br/><br/><br/><br/><p style=font-size:10px;color:brown;>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Please arrange to deliver at factory gate <b style=font-size:11px;color:black>" + AmtTotalInWord + "</b>Quintal Sugar Dry & Fresh under advice to us as Under:</p>");
                var stringReader = new System.IO.StringReader(stringBuilder.ToString());
                var htmlWorker = new HtmlWorker(document);
                htmlWorker.Parse(stringReader);
                // The jurisdiction city is taken from the first format row.
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 0, "All Disputes Subject to " + VoucherFormat.voucher.FirstOrDefault().BranchCity + " Jurisdiction only", 35f, 50);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 0, "Transport to be arranged by buyer.", 35f, 40);


                // This keeps the memory stream open when the document closes, and it has to be set
                // before Close.
                writer.CloseStream = false;
                document.Close();
                // The bytes are read only after document.Close, which writes the rest of the PDF
                // into the stream.
                byte[] Bytes = memoryStream.ToArray();
                return Bytes;
            }
        }
    }
}
