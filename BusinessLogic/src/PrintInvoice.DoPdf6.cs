/*
 * Builds a landscape A4 delivery-order PDF for one voucher and returns the finished file as a byte
 * array. It reads the voucher header row with Dapper and the printable rows with GetVoucher, then
 * draws a fixed frame, heading band and labels at absolute positions on the direct content. Rows
 * are grouped into blocks, one per bill-to/ship-to ledger pair, and each block draws party
 * details, item lines and tax lines. A shared rowY baseline moves down the page, and the totalwt
 * and totalamount accumulators feed the bottom total row and an HTML sentence. The document must
 * stay open while drawing and parsing, and must be closed before the stream is read.
 */
using System;
using System.Linq;
using System.Text;
using Dapper;
using System.IO;
using System.Web;
using System.Data.SqlClient;
using BusinessLogic;
using BusinessLogic.Models;
using iTextSharp.text.pdf;
using iTextSharp.text.html.simpleparser;
using System.Net.Http;
using System.Web.Http;
using System.Data;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        public static byte[] DoPdf6(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection string is resolved from the incoming request, and the using block
            // disposes the connection only after the bytes are produced.
            using (IDbConnection cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The id is passed as the Dapper parameter @Id rather than spliced into the SQL.
                // FirstOrDefault yields null when no voucher matches, and data is dereferenced
                // below without a check, so the id must exist.
                var data = cnn.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // The first row of print.voucher supplies every branch and business header field,
                // so the list must hold at least one row.
                PrintFormat print = GetVoucher(id, cnn);

                // Every "{0:C}" amount below is formatted with this culture, giving Indian digit
                // grouping: 365050 prints as 3,65,050.00 with the rupee sign.
                CultureInfo hindi = new CultureInfo("hi-IN");

                // A4 rotated is 842 by 595 points, so the frame coordinates up to x 825 and y 570
                // fit with margins to spare.
                iTextSharp.text.Document pdfDoc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4.Rotate());
                pdfDoc.SetPageSize(iTextSharp.text.PageSize.A4.Rotate());
                MemoryStream memoryStream = new MemoryStream();
                // The writer is bound to the in-memory stream before Open, so all output goes to
                // memoryStream and not to disk.
                PdfWriter pdfWriter = PdfWriter.GetInstance(pdfDoc, memoryStream);
                pdfDoc.Open();

                // Direct content is used for absolute placement, so the drawing calls below bypass
                // the document's flowing layout.
                PdfContentByte cb = pdfWriter.DirectContent;

                //Border
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 570, 825, 570);
                // The four border strokes form a closed rectangle between x 30 and 825 and between
                // y 40 and 570.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 570, 30, 40);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 40, 825, 40);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 825, 570, 825, 40);

                //Lines
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 90, 435, 90, 405);
                // These x values of 90, 280, 470, 515, 653 and 705 are reused by the per-block and
                // closing separators, so moving a column means changing every set together.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 280, 435, 280, 405);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, 435, 470, 405);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 515, 435, 515, 405);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 653, 435, 653, 405);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 705, 435, 705, 405);

                // Together with the next line this bounds the heading band between y 435 and 405,
                // and the labels further down sit inside that band.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 435, 825, 435);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 405, 825, 405);

                // This rule at y 60 separates the grand-total row, which is drawn at y 47, from
                // the item area.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 60, 825, 60);

                // The short stroke sits just under the "Delivery Order" title, which is drawn at y
                // 550.
                OblazoPdf.DrawLine(cb, "165,42,42", 2, 380, 548, 480, 548);

                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 3, "PH.: " + print.voucher.FirstOrDefault().BranchNum, 35, 555, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 14, 1, "Delivery Order", 430, 550, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 13, 0, "GSTIN : " + print.voucher.FirstOrDefault().BranchGSTIN, 35, 537, 0);
                // Other4 prints at the top right, and ?? turns a null value into an empty string.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 2, data.Other4 ?? "", 810, 550, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 25, 3, print.voucher.FirstOrDefault().BusinessName.ToUpper(), 35, 510, 0);
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 13, 3, "To,", 400, 520, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 16, 3, print.voucher.FirstOrDefault().BillTo ?? "", 420, 503, 0);
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "SUGAR AGENT", 35, 496, 0);
                // BranchAdd2 gets its leading comma only when it is present. The pincode always
                // follows " - ", even when both address parts are null.
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, (print.voucher.FirstOrDefault().BranchAdd1 != null ? print.voucher.FirstOrDefault().BranchAdd1.ToUpper() : "") + (print.voucher.FirstOrDefault().BranchAdd2 != null ? "," + print.voucher.FirstOrDefault().BranchAdd2.ToUpper() : "") + " - " + print.voucher.FirstOrDefault().BranchPincode, 35, 484, 0);
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "No.", 35, 468, 0);
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "Dated : ", 320, 468, 0);
                OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "Dear Sir, ", 35, 456, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 0, "Truck No.", 570, 460, 0);

                // The reference number fills the space after the "No." label, and the date is
                // placed after "Dated : " on the same baseline, y 468.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 0, data.ReferenceNumber.ToString(), 60, 468, 0);
                // ToString with "dd-MMM-yyyy" and no provider takes its month abbreviations from
                // the current culture, not from the hindi culture.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 0, Utility.ToDate(data.VoucherDate).ToString("dd-MMM-yyyy"), 360, 468, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 0, data.TransportVehicleNumber ?? "", 630, 460, 0);

                // The signature caption sits below the bottom border at y 25.
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 12, 2, "For " + print.voucher.FirstOrDefault().BusinessName, 815, 25, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 1, "Advice", 56, 425, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 1, "No", 56, 410, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 3, "Bill To Party", 100, 420, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 3, "Ship To Party", 287, 420, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 1, "Weight", 490, 425, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 1, "(Qtl)", 490, 410, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 1, "Grade", 580, 420, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 1, "Rate", 675, 425, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 1, "Per Qtls", 675, 410, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 1, "Amount", 780, 420, 0);
                // rowY is the running baseline for the next item row. It starts just under the
                // heading band and only decreases.
                int rowY = 395;

                // totalwt grows with every item row printed. totalamount only grows by whole-block
                // sums at the end of each block.
                decimal totalwt = 0;
                decimal totalamount = 0;

                // Both previous ledger ids start empty so the first voucher row always starts a block.
                string MAdd = "";
                // MAdd is scratch text that is reused for both the bill-to and ship-to addresses.
                string previousLedgerId = "";
                string previousLedgerId2 = "";

                // The outer loop visits every row, but only the first row of each ledger pair
                // draws anything. The inner query then pulls in all rows of that pair.
                foreach (var meta in print.voucher.OrderBy(o => o.M1Alias).ThenBy(o => o.MLedgerId).ThenBy(o => o.MLedgerId2))
                {
                    // Rows are sorted by bill-to alias and then by ledger ids, so each distinct
                    // bill-to/ship-to ledger pair prints one block. The block prints when the pair
                    // differs from the one just drawn.
                    if (previousLedgerId != meta.MLedgerId || previousLedgerId2 != meta.MLedgerId2)
                    {
                        string tds = "";
                        // Other3 comes from the voucher header, so each block repeats the same
                        // value under the Advice No column.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, data.Other3 ?? "", 56, rowY, 0);

                        // The tds text feeds the remark line. The same M1IsTDS flag later chooses
                        // which tax lines appear.
                        if (meta.M1IsTDS == 1)
                        {
                            tds = "Yes";
                        }
                        else
                        {
                            tds = "No";
                        }

                        // The alias is boxed between x 95 and 265, inside the separators at 90 and
                        // 280, and the address box sits 20 points lower.
                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(meta.M1Alias, iTextSharp.text.FontFactory.GetFont("Helvetica-Bold", 10, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))), 95, rowY - 10, 265, rowY + 10, 10, iTextSharp.text.Rectangle.LEFT_BORDER);
                        // In C# concatenation a null part becomes empty. There is no separator
                        // between Address2 and City, so those two run together.
                        MAdd = meta.M1Address1 + " " + meta.M1Address2 + meta.M1City;
                        OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(MAdd, iTextSharp.text.FontFactory.GetFont("Helvetica", 9, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))), 95, rowY - 30, 265, rowY - 10, 10, iTextSharp.text.Rectangle.LEFT_BORDER);

                        // Replace strips the literal "UnClassified" so that state prints blank.
                        // M1State must be non-null, because Replace is called on it directly.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, meta.M1State.Replace("UnClassified", ""), 95, rowY - 40, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, meta.M1GSTIN ?? "", 95, rowY - 50, 0);
                        // Null PAN or TAN values print as empty, for example "PAN:/TAN:" when both
                        // are missing.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, "PAN:" + meta.M1PAN + "/TAN:" + meta.M1TAN, 95, rowY - 60, 0);

                        // When bill-to and ship-to are the same ledger, only "Same" is printed and
                        // the ship-to details are not repeated.
                        if (meta.MLedgerId == meta.MLedgerId2)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, "  Same", 283, rowY, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(meta.M2Alias, iTextSharp.text.FontFactory.GetFont("Helvetica-Bold", 10, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))), 283, rowY - 10, 445, rowY + 10, 10, iTextSharp.text.Rectangle.LEFT_BORDER);
                            MAdd = meta.M2Address1 + " " + meta.M2Address2 + meta.M2City;
                            OblazoPdf.DrawColumnText(cb, new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(MAdd, iTextSharp.text.FontFactory.GetFont("Helvetica", 9, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))), 283, rowY - 30, 445, rowY - 10, 10, iTextSharp.text.Rectangle.LEFT_BORDER);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 3, meta.M2State.Replace("UnClassified", ""), 283, rowY - 40, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, meta.M2GSTIN ?? "", 283, rowY - 50, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 3, meta.M2PAN ?? "", 283, rowY - 60, 0);
                        }


                        // i counts the item rows in this block so the separators can later be
                        // traced back to the block's first row.
                        int i = 0;
                        // The pair's item rows are matched by bill-to and ship-to ledger id, so
                        // ledgers that share an alias keep their rows in separate blocks.
                        foreach (var E in print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2))
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, E.Quantity.Round(0).ToString(), 505, rowY, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, E.ItemName, 580, rowY, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, E.Rate.Round(0).ToString(), 695, rowY, 0);


                            // The line amount is Quantity times Rate taken unrounded. For example,
                            // 100 times 3650.5 is 365050, which prints as 3,65,050.00.
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(hindi, "{0:C}", E.Quantity * E.Rate), 814, rowY, 0);

                            totalwt = totalwt + E.Quantity;
                            // Each item row lowers the baseline by 10 points, so the tax lines
                            // below start under the last item.
                            rowY = rowY - 10;

                            i++;
                        }
                        // FirstOrDefault here always finds a row, because meta itself matches the
                        // pair filter. The remark text at rowY-62 falls between the rules at
                        // rowY-52 and rowY-66.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "REMARK : Status Under Sec. 194(Q) - " + tds + (!string.IsNullOrWhiteSpace(print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).FirstOrDefault().Remark) ? " ( " + print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).FirstOrDefault().Remark + " )" : ""), 50, rowY - 62, 0);
                        // The label shows Rebate2 from the pair's first row. The amount beside it,
                        // drawn two lines down in the code, is the sum of Rebate2Amount over all
                        // rows of the pair.
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Penalty (" + print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).FirstOrDefault().Rebate2.Round(0).ToString() + ")", 760, rowY - 10, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "Insurance", 750, rowY - 20, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Total", 750, rowY - 50, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(hindi, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount)), 814, rowY - 10, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(hindi, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount)), 814, rowY - 20, 0);

                        // Either branch fills rowY-30 and rowY-40, so every block has four charge
                        // lines above Total at rowY-50. A TDS pair shows TDS then GST, and any
                        // other pair shows GST then TCS.
                        if (meta.M1IsTDS == 1)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "TDS", 750, rowY - 30, 0);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(hindi, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TDSAmt)), 814, rowY - 30, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "GST", 750, rowY - 40, 0);

                            // The GST choice compares codes from the first row of the whole
                            // voucher, not from this pair. Differing codes show the IAmt sum, and
                            // equal codes show CAmt plus SAmt.
                            if (print.voucher.FirstOrDefault().BranchGSTCode != print.voucher.FirstOrDefault().BGSTCode)
                            {
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(hindi, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt)), 814, rowY - 40, 0);
                            }
                            else
                            {
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(hindi, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt) + print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt)), 814, rowY - 40, 0);
                            }
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "GST", 750, rowY - 30, 0);
                            if (print.voucher.FirstOrDefault().BranchGSTCode != print.voucher.FirstOrDefault().BGSTCode)
                            {
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(hindi, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt)), 814, rowY - 30, 0);
                            }
                            else
                            {
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(hindi, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt) + print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt)), 814, rowY - 30, 0);
                            }
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "TCS", 750, rowY - 40, 0);

                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(hindi, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt)), 814, rowY - 40, 0);
                        }

                        // The block sum adds TAmt, SAmt, CAmt and IAmt whatever lines were shown,
                        // and subtracts TDSAmt. For example, 360000 + 500 + 200 + 9000 + 9000 -
                        // 360 gives 378340.
                        totalamount += print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => (o.Quantity * o.Rate) + o.Rebate2Amount + o.Rebate1Amount + o.TAmt + o.SAmt + o.CAmt + o.IAmt - o.TDSAmt);
                        // The same expression is evaluated again here for display on the Total
                        // line, so any change must be made in both places.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, string.Format(hindi, "{0:C}", print.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => (o.Quantity * o.Rate) + o.Rebate2Amount + o.Rebate1Amount + o.TAmt + o.SAmt + o.CAmt + o.IAmt - o.TDSAmt)), 814, rowY - 50, 0);
                        // These two rules frame the remark line. After the 76-point step, the
                        // lower one, at rowY-66, becomes the next block's starting region.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, rowY - 52, 825, rowY - 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, rowY - 66, 825, rowY - 66);

                        // Separators run from the block's first item row down to the subtotal
                        // rule. rowY has already dropped 10 per item, so adding 10*i restores the
                        // start. With 3 items and rowY now 365, the lines run from 405 down to 313.
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 90, rowY + 10 + (10 * i), 90, rowY - 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 280, rowY + 10 + (10 * i), 280, rowY - 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, rowY + 10 + (10 * i), 470, rowY - 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 515, rowY + 10 + (10 * i), 515, rowY - 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 653, rowY + 10 + (10 * i), 653, rowY - 52);
                        OblazoPdf.DrawLine(cb, "0,0,0", 1, 705, rowY + 10 + (10 * i), 705, rowY - 52);

                        // Each block uses 10 points per item row plus 76 points for the tax lines,
                        // remark and rules. Nothing checks rowY against the bottom border at 40, so
                        // many pairs would draw over the footer.
                        rowY = rowY - 76;
                        // The pair is recorded only after its block is drawn, so later rows of the
                        // same pair are skipped by the outer test.
                        previousLedgerId = meta.MLedgerId;
                        previousLedgerId2 = meta.MLedgerId2;
                    }
                }
                // After the last block, rowY+10 equals that block's lower rule. For example, 3
                // items starting at 395 leave rowY at 289, so these lines run from 299 down to the
                // border at 40. With no rows they start at 405, the bottom of the heading band.
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 90, rowY + 10, 90, 40);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 280, rowY + 10, 280, 40);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 470, rowY + 10, 470, 40);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 515, rowY + 10, 515, 40);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 653, rowY + 10, 653, 40);
                OblazoPdf.DrawLine(cb, "0,0,0", 1, 705, rowY + 10, 705, 40);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 25, 1, data.Other5 ?? "", 520, 17, 0);
                // A null Other6 prints as "Lifting Upto: " with nothing after it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 0, "Lifting Upto: " + data.Other6, 35, 25, 0);

                // The total weight uses the same x and alignment value as the Weight heading, so
                // it lines up under that column between the border and the rule at 60.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, totalwt.Round(0).ToString(), 490, 47, 0);
                // Math.Round with AwayFromZero rounds to a whole number first, so 378340.5 becomes
                // 378341 before it is formatted as currency.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, string.Format(hindi, "{0:C}", Math.Round(totalamount, MidpointRounding.AwayFromZero).Round(2)), 814, 47, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Total", 435, 47, 0);

                StringBuilder my = new StringBuilder();
                // Replace removes every "Only" from the text returned by ConvertAmount so the word
                // "Quintal" can follow it in the sentence.
                string weightInWords = ConvertAmount(totalwt).Replace("Only", "");
                // This paragraph flows from the top margin rather than being placed at
                // coordinates, so the leading line breaks are what push it down toward the "Dear
                // Sir" area.
                my.Append("<br/><br/><br/><br/><br/><br/><p style=font-size:11px;color:brown;>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Please arrange to deliver at factory gate <b style=font-size:12px;color:black>" + weightInWords + "</b>Quintal Sugar Dry & Fresh under advice to us as Under:</p>");
                StringReader strr1 = new StringReader(my.ToString());

                // HtmlWorker adds the parsed elements to pdfDoc, so it must run while the document
                // is still open.
                HtmlWorker htmlparser1 = new HtmlWorker(pdfDoc);
                htmlparser1.Parse(strr1);

                // The jurisdiction line sits at y 10, below the bottom border and the footer
                // captions.
                OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 0, "All Disputes Subject to " + print.voucher.FirstOrDefault().BranchCity + " Jurisdiction only", 35, 10, 0);

                // With CloseStream false, closing the document leaves memoryStream open for the
                // read that follows.
                pdfWriter.CloseStream = false;

                // Closing flushes the remaining PDF structure into memoryStream, so ToArray must
                // come after this call to get a complete file.
                pdfDoc.Close();

                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
