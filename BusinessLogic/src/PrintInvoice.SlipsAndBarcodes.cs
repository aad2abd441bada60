/*
 * Builds printable PDFs in memory for one voucher: two narrow slips (SOLNOTRA, GARRATIA) whose
 * page height grows with the number of voucher rows, and four label layouts that print one small
 * page per unit of each row's Quantity. Each method opens its own SQL connection from the
 * request's connection string. It reads the voucher header from Vouchers and the rows from
 * GetVoucher, then draws with OblazoPdf at absolute coordinates. PDF coordinates start at the
 * bottom-left corner, so offsets are subtracted from the page height to place content near the
 * top. Each method returns the finished document as a byte array.
 */
using System;
using System.Linq;
using BusinessLogic.Models;
using System.Data.SqlClient;
using Dapper;
using System.Data;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.xml;
using System.Data.OleDb;
using System.Globalization;


namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        #region SOLNOTRA
        /// <summary>
        /// Draws a weight slip 150 points wide: a header taken from the first voucher row, the
        /// date, one line per row with the item name and weight, then the voucher narration. The
        /// page is sized to fit every row, so the slip is always a single page.
        /// </summary>
        public static byte[] SOLNOTRA(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection dapper = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The id must match a Vouchers row, because voucherInfo.Ledger_Id and VoucherDate
                // are read below without a null check.
                var voucherInfo = dapper.Query<BusinessLogic.Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                var voucher = GetVoucher(id, dapper);
                // The hi-IN culture controls the digit grouping and decimal format that the
                // "{0:N}" format uses for the weight column.
                var culture = new System.Globalization.CultureInfo("hi-IN");

                var Party_balances = dapper.ExecuteScalar<decimal>("Select Sum(Amount) as Amount from AccountsBooks where Ledger_Id = @Ledger_Id and A = 1", new { Ledger_Id = voucherInfo.Ledger_Id });
                var count = voucher.voucher.Count();
                // The page height is 110 plus 25 per row. For example, 3 rows give 70 + 75 + 40 =
                // 185 points.
                var itemcount = 70 + (25 * count) + 40;

                var document = new Document(new Rectangle(150, itemcount));
                var output = new MemoryStream();
                var writer = PdfWriter.GetInstance(document, output);
                document.Open();
                var pdfContent = writer.DirectContent;

                // The header reads IEC from the first row, so the voucher needs at least one row.
                // Y values such as itemcount - 20 are measured down from the top edge because the
                // page origin is at the bottom.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 14, PdfContentByte.ALIGN_CENTER, voucher.voucher.FirstOrDefault().IEC ?? "", 73, itemcount - 20, 0);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, itemcount - 23, 140, itemcount - 23);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 9, PdfContentByte.ALIGN_RIGHT, "Date", 140, itemcount - 35, 0);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, (Utility.ToDate(voucherInfo.VoucherDate)).ToString("dd-MMM-yyyy"), 140, itemcount - 45, 0);

                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, itemcount - 50, 140, itemcount - 50);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 9, PdfContentByte.ALIGN_CENTER, "Description of Goods", 70, itemcount - 60, 0);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, itemcount - 65, 140, itemcount - 65);

                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, "Item", 5, itemcount - 75, 0);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, "Weight", 140, itemcount - 75, 0);

                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, itemcount - 85, 140, itemcount - 85);


                // The first row's baseline sits 95 points below the top. With 3 rows (itemcount
                // 185), rows print at 90, 70 and 50.
                int height = itemcount - 95;
                foreach (var val in voucher.voucher)
                {
                    // The item name is laid out in a box from x 5 to 75, 8 points above and below
                    // the row baseline, so a long name wraps inside the box instead of running
                    // into the right-aligned weight at x 140.
                    OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(val.ItemName ?? "", FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 8, Font.NORMAL, BaseColor.Black))), 5, height - 8, 75, height + 8, 8, 0);
                    // The weight is rounded to one decimal and then formatted as a number under
                    // hi-IN, with two decimals and no currency sign.
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, String.Format(culture, "{0:N}", val.Weight.Round(1)), 140, height, 0);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, height - 10, 140, height - 10);

                    // Each row uses 20 of the 25 points reserved per row in itemcount, so the rows
                    // never reach the bottom edge.
                    height = height - 20;
                }

                // The narration box starts 20 points below the last row's baseline. In the 3-row
                // example it sits at 22 to 38.
                OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(voucherInfo.Narration ?? "", FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 8, Font.NORMAL, BaseColor.Black))), 5, height - 8, 140, height + 8, 8, 0);

                // With CloseStream false, the writer leaves the MemoryStream open when the
                // document closes, so its bytes can still be copied out afterwards.
                writer.CloseStream = false;
                document.Close();
                return output.ToArray();

            }


        }
        #endregion
        #region BarcodeSOLNOTRA
        /// <summary>
        /// Prints batch labels on 360 by 48 pages, one page per unit of Quantity on each row. Each
        /// label shows the weight and LegalName, a shortened item name, an optional remark, who
        /// entered it and when, and the batch number in the IDAUTOMA font.
        /// </summary>
        public static byte[] BarcodeSOLNOTRA(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection dapper = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var voucherInfo = dapper.Query<BusinessLogic.Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                var voucher = GetVoucher(id, dapper);
                var culture = new System.Globalization.CultureInfo("hi-IN");


                var document = new Document(new Rectangle(360, 48));
                var output = new MemoryStream();
                var writer = PdfWriter.GetInstance(document, output);
                document.Open();
                var pdfContent = writer.DirectContent;
                int height = 45;
                // totalcount is the sum of all row quantities, cast to int. It decides whether
                // another page is needed after each label.
                int totalcount = (int)voucher.voucher.Sum(o => o.Quantity);
                int line = 1;
                foreach (var val in voucher.voucher)
                {
                    // For a whole-number quantity, the loop runs once per unit. A quantity of 2.5
                    // still runs for i = 1 and 2, giving two labels.
                    for (int i = 1; i <= val.Quantity; i++)
                    {
                        string chunk = string.Empty;
                        // Names longer than 13 characters are cut to their first 13 so they fit
                        // the left column of text. ItemName must not be null here, since its
                        // Length is read directly.
                        if (val.ItemName.Length > 13)
                        {
                            chunk = val.ItemName.Substring(0, 13);
                        }
                        else
                        {
                            chunk = val.ItemName;
                        }

                        string remark = string.Empty;

                        // The remark line gets the suffix "[H]" only when the row has a remark.
                        // Otherwise that line prints an empty string.
                        if (!string.IsNullOrEmpty(val.Remark))
                        {
                            remark = val.Remark + "[H]";
                        }

                        // The four text lines start at x 130 and sit 10 points apart, at 35, 25,
                        // 15 and 5 above the bottom of the 48-point page.
                        OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 10, PdfContentByte.ALIGN_LEFT, "Wht: " + val.Weight.Round(3).ToString() + " Gm.  [" + val.LegalName + "] ", 130, height - 10, 0);
                        OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 10, PdfContentByte.ALIGN_LEFT, chunk, 130, height - 20, 0);
                        OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 10, PdfContentByte.ALIGN_LEFT, remark, 130, height - 30, 0);
                        // Unlike the slips, the date is printed with the value's own ToString
                        // rather than a fixed dd-MMM-yyyy format.
                        OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 10, PdfContentByte.ALIGN_LEFT, val.EnteredBy + " [" + val.VoucherDate.ToString() + "]", 130, height - 40, 0);
                        var barcode = Zen.Barcode.BarcodeDrawFactory.Code128WithChecksum;
                        var barcodeImage = barcode.Draw(val.BatchNo ?? "", 1);


                        // The batch number, wrapped in asterisks, is drawn as text with the
                        // IDAUTOMA font key at x 250, to the right of the text lines. A null
                        // BatchNo prints as just "**".
                        OblazoPdf.DrawText(pdfContent, "bold", "IDAUTOMA", "0,0,0", 12, PdfContentByte.ALIGN_LEFT, "*" + val.BatchNo + "*", 250, height - 32, 0);
                        line = line + 1;
                        // line counts the labels already drawn plus one, so a new page opens only
                        // while more labels remain. With totalcount 3, pages open after the first
                        // and second labels but not after the third, which avoids a blank trailing
                        // page. The height is reset because every label is drawn at the same
                        // offsets on its own page.
                        if (line <= totalcount)
                        {
                            document.NewPage();
                            document.Add(new Rectangle(360, 48));
                            height = 45;
                        }

                    }
                }
                writer.CloseStream = false;
                document.Close();
                return output.ToArray();

            }


        }
        #endregion
        /// <summary>
        /// Prints item-code labels on 377 by 94 pages, one per unit of Quantity. Each label shows a
        /// fixed title, the product name and the item code in the IDAUTOMA font. When the name is
        /// too long for one line, it wraps and a quantity line is added.
        /// </summary>
        public static byte[] BarcodeNew(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection dapper = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var voucherInfo = dapper.Query<BusinessLogic.Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                var voucher = GetVoucher(id, dapper);
                var culture = new System.Globalization.CultureInfo("hi-IN");


                var document = new Document(new Rectangle(377, 94));
                var output = new MemoryStream();
                var writer = PdfWriter.GetInstance(document, output);
                document.Open();
                var pdfContent = writer.DirectContent;
                int height = 85;
                int totalcount = (int)voucher.voucher.Sum(o => o.Quantity);
                int line = 1;
                foreach (var val in voucher.voucher)
                {
                    for (int i = 1; i <= val.Quantity; i++)
                    {
                        // The alignment argument 1 is PdfContentByte.ALIGN_CENTER, so these lines
                        // are centred on x 86.
                        OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 12, 1, "GARRATIA", 86, height - 5, 0);
                        // Names shorter than 16 characters take the single-line branch. For
                        // example, a 15-character name gives 15 + 14 = 29 < 30, while a
                        // 16-character name gives 30 and goes to the wrapping branch.
                        if(val.ItemName.Length + 14 < 30)
                        {
                            OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 8, 1, "PRODUCT NAME : " + val.ItemName, 86, height - 17, 0);
                            var barcode = Zen.Barcode.BarcodeDrawFactory.Code128WithChecksum;
                            var barcodeImage = barcode.Draw(val.ItemCode ?? "", 1);


                            OblazoPdf.DrawText(pdfContent, "bold", "IDAUTOMA", "0,0,0", 12, 1, "*" + val.ItemCode + "*", 86, height - 70, 0);
                        }
                        else
                        {
                            // The long name wraps inside a box from x 0 to 170, between 34 and 5
                            // points below the label top, so it can take more than one line.
                            OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk("PRODUCT NAME : " + val.ItemName, FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 8, Font.NORMAL))), 0, height - 34, 170, height - 5, 8, 1);
                            // Only this branch prints the quantity, formatted with Round(2) and
                            // the current culture's ToString.
                            OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 8, 1, "QUANTITY :-" + val.Quantity.Round(2).ToString() + " NO's/PCS/MTR", 86, height - 30, 0);

                            var barcode = Zen.Barcode.BarcodeDrawFactory.Code128WithChecksum;
                            var barcodeImage = barcode.Draw(val.ItemCode ?? "", 1);
                            OblazoPdf.DrawText(pdfContent, "bold", "IDAUTOMA", "0,0,0", 12, 1, "*" + val.ItemCode + "*", 86, height - 70, 0);
                        }
                        // The page counter works as in BarcodeSOLNOTRA: no new page opens after
                        // the last label.
                        line = line + 1;
                        if (line <= totalcount)
                        {
                            document.NewPage();
                            document.Add(new Rectangle(377, 94));
                            height = 85;
                        }

                    }
                }
                writer.CloseStream = false;
                document.Close();
                return output.ToArray();

            }
        }

        /// <summary>
        /// Draws an issue slip 150 points wide with the business name, date, a Bill To block, one
        /// line per row with item and quantity, then "Requirement by" and "Issue to" text and a
        /// signatory line. The page is sized to fit every row on a single page.
        /// </summary>
        public static byte[] GARRATIA(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection dapper = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var voucher = GetVoucher(id, dapper);
                var voucherInfo = dapper.Query<BusinessLogic.Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();

                var culture = new System.Globalization.CultureInfo("hi-IN");

                var count = voucher.voucher.Count();
                // The page height is 230 plus 25 per row. For example, 2 rows give 150 + 50 + 80 =
                // 280 points.
                var itemcount = 150 + (25 * count) + 80;

                var document = new Document(new Rectangle(150, itemcount));
                var output = new MemoryStream();
                var writer = PdfWriter.GetInstance(document, output);
                document.Open();
                var pdfContent = writer.DirectContent;

               
                var Party_balances = dapper.ExecuteScalar<decimal>("Select Sum(Amount) as Amount from AccountsBooks where Ledger_Id = @Ledger_Id and A = 1", new { Ledger_Id = voucherInfo.Ledger_Id });

                // The business name comes from the first row and is laid out in a 20-point-tall
                // box from x 10 to 140, so a long name wraps rather than being cut off.
                OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().BusinessName ?? "", FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 10, Font.NORMAL, BaseColor.Black))), 10, itemcount - 40, 140, itemcount - 20,10,1);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, itemcount - 43, 140, itemcount - 43);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 9, PdfContentByte.ALIGN_RIGHT, "Date", 140, itemcount - 55, 0);
                OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, (Utility.ToDate(voucherInfo.VoucherDate)).ToString("dd-MMM-yyyy"), 140, itemcount - 65, 0);

                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, itemcount - 70, 140, itemcount - 70);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 9, PdfContentByte.ALIGN_CENTER, "Bill To", 70, itemcount - 80, 0);
                // BillTo also comes from the first row. Its box runs from 80 to 100 points below
                // the top, and the rules at 85 and 125 frame the block that holds the address.
                OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(voucher.voucher.FirstOrDefault().BillTo ?? "", FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 10, Font.NORMAL, BaseColor.Black))), 10, itemcount - 100, 140, itemcount - 80,20,1);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, itemcount - 85, 140, itemcount - 85);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, itemcount - 125, 140, itemcount - 125);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 9, PdfContentByte.ALIGN_CENTER, "Description of Goods", 70, itemcount - 135, 0);
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, itemcount - 140, 140, itemcount - 140);

                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, "Item", 5, itemcount - 150, 0 );
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, "Qty", 140, itemcount - 150,0);
                
                OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, itemcount - 153, 140, itemcount - 153);

                // Rows start 165 points below the top. With 2 rows (itemcount 280), rows print at
                // 115 and 95, and height ends at 75.
                int height = itemcount - 165;
                foreach (var val in voucher.voucher)
                {
                    OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk(val.ItemName ?? "", FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 8, Font.NORMAL, BaseColor.Black))), 5, height - 8, 75, height + 8,8,0);
                    // The quantity is formatted as a number under hi-IN, with two decimals and no
                    // currency sign.
                    OblazoPdf.DrawText(pdfContent, "", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, String.Format(culture, "{0:N}", val.Quantity), 140, height, 0);
                    OblazoPdf.DrawLine(pdfContent, "0,0,0", 0.5f, 5, height - 10, 140, height - 10);

                    height = height - 20;
                }

                // The footer uses offsets of 5 to 50 below the final height, which is 65 plus 5
                // per row. For 2 rows that is 75, so "Authorised Signatory" lands at 25. It always
                // stays above the bottom edge.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT,"Requirement by :- ", 10, height - 5, 0);
                // The narration here is read from the first voucher row, not from the Vouchers
                // header as SOLNOTRA does.
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT,voucher.voucher.FirstOrDefault().Narration ?? "", 10, height - 15, 0);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, "Issue to :- ", 10, height - 25, 0);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, voucher.voucher.FirstOrDefault().VRemark2 ?? "", 10, height - 35, 0);
                OblazoPdf.DrawText(pdfContent, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, "Authorised Signatory", 140, height - 50, 0);

                writer.CloseStream = false;
                document.Close();
                return output.ToArray();

            }
        }
        /// <summary>
        /// Prints the same item-code label content as BarcodeNew on a 192 by 96 page with zero
        /// margins. This layout prints the quantity line in both branches.
        /// </summary>
        public static byte[] BarcodeNewOld(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection dapper = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var voucherInfo = dapper.Query<BusinessLogic.Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                var voucher = GetVoucher(id, dapper);
                var culture = new System.Globalization.CultureInfo("hi-IN");


                // The four zeros set the left, right, top and bottom margins to zero.
                var document = new Document(new Rectangle(192, 96), 0, 0, 00, 0);
                var output = new MemoryStream();
                var writer = PdfWriter.GetInstance(document, output);
                document.Open();
                var pdfContent = writer.DirectContent;
                int height =85;
                int totalcount = (int) voucher.voucher.Sum(o => o.Quantity);
                int line = 1;
                foreach (var val in voucher.voucher)
                {
                    for (int i=1; i<= val.Quantity; i++)
                    {
                        // Text is centred (alignment 1) on x 96, the horizontal middle of the
                        // 192-point page.
                        OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 12, 1, "GARRATIA",96, height-5, 0);
                        // Uses the same 16-character cutoff as BarcodeNew: "PRODUCT NAME : " plus
                        // the name must stay under 30 characters.
                        if (val.ItemName.Length + 14 < 30)
                        {
                            OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 8, 1,"PRODUCT NAME : " + val.ItemName, 96, height - 17, 0);
                            OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 8, 1, "QUANTITY :-" + val.Quantity.Round(2).ToString() +" NO's/PCS/MTR", 96, height - 30, 0);
                            var barcode = Zen.Barcode.BarcodeDrawFactory.Code128WithChecksum;
                            var barcodeImage = barcode.Draw(val.ItemCode ?? "", 1);
                            OblazoPdf.DrawText(pdfContent, "bold", "IDAUTOMA", "0,0,0", 12, 1, "*" + val.ItemCode + "*",96, height - 70, 0);
                        }
                        else
                        {
                            // The wrapped name box runs from x 10 to 180, leaving 6 points on the
                            // left and 12 on the right of the page.
                            OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk("PRODUCT NAME : " + val.ItemName, FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 8, Font.NORMAL))), 10, height - 34, 180, height - 5,8,1);
                            OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 8, 1, "QUANTITY :-" + val.Quantity.Round(2).ToString() + " NO's/PCS/MTR", 96, height - 30, 0);
                            
                            var barcode = Zen.Barcode.BarcodeDrawFactory.Code128WithChecksum;
                            var barcodeImage = barcode.Draw(val.ItemCode ?? "", 1);
                            OblazoPdf.DrawText(pdfContent, "bold", "IDAUTOMA", "0,0,0", 12, 1, "*" + val.ItemCode + "*", 96, height - 70, 0);
                        }
                        // A new page opens only while more labels remain, so the last label leaves
                        // no blank page.
                        line = line + 1;
                        if (line <= totalcount)
                        {
                            document.NewPage();
                            document.Add(new Rectangle(192, 96));
                            height = 85;
                        }

                    }
                }
                writer.CloseStream = false;
                document.Close();
                return output.ToArray();

            }
        }
        /// <summary>
        /// Prints price labels on 280 by 190 pages with zero margins, one per unit of Quantity.
        /// Each label shows the business name, item code, item name, the ItemGroup1 value after
        /// "MAKE", the MRP and the item code in the IDAUTOMA font.
        /// </summary>
        public static byte[] Barcode(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection dapper = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var voucherInfo = dapper.Query<BusinessLogic.Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                var voucher = GetVoucher(id, dapper);
                var culture = new System.Globalization.CultureInfo("hi-IN");


                var document = new Document(new Rectangle(280,190), 0,0,00,0);
                var output = new MemoryStream();
                var writer = PdfWriter.GetInstance(document, output);
                document.Open();
                var pdfContent = writer.DirectContent;
                // Content starts 160 points up, leaving 30 points above the business name on each
                // page.
                int height = 160;
                int totalcount = (int)voucher.voucher.Sum(o => o.Quantity);
                int line = 1;
                foreach (var val in voucher.voucher)
                {
                    for (int i = 1; i <= val.Quantity; i++)
                    {
                        // The business name is taken from the first voucher row on every label and
                        // centred (alignment 1) on x 140, the middle of the page.
                        OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 15, 1, voucher.voucher.FirstOrDefault().BusinessName, 140, height - 3, 0);
                        OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 13, 0, "T.CODE : " + val.ItemCode, 10, height - 17, 0);
                        // Names under 30 characters fit on one left-aligned line. Longer names
                        // switch to a wrapped box that pushes the lines below it down.
                        if (val.ItemName.Length < 30)
                        {
                            OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 13, 0, "ITEM : " + val.ItemName, 10, height - 34, 0);
                            OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 13, 0, "MAKE : " + val.ItemGroup1, 10, height - 51, 0);
                            // MRP is rounded to two places and then formatted with IndianCurrency
                            // before "/Nos" is appended.
                            OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 13, 0, "MRP : " + val.MRP.Round(2).IndianCurrency() + "/Nos", 10, height - 68, 0);

                            var barcode = Zen.Barcode.BarcodeDrawFactory.Code128WithChecksum;
                            var barcodeImage = barcode.Draw(val.ItemCode ?? "", 1);
                            OblazoPdf.DrawText(pdfContent, "bold", "IDAUTOMA", "0,0,0", 12, 0, "*" + val.ItemCode + "*", 20, height - 118, 0);
                        }
                        else
                        {
                            // The wrapped name takes the 34 points between offsets 17 and 51
                            // instead of one 17-point line. MAKE, MRP and the code therefore each
                            // move 17 points lower; for example, the code moves from height - 118
                            // to height - 135.
                            OblazoPdf.DrawColumnText(pdfContent, new Phrase(new Chunk("ITEM : " + val.ItemName, FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 13, Font.NORMAL))), 10, height - 51, 180, height - 17,17,4);
                            OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 13, 0, "MAKE : " + val.ItemGroup1, 10, height - 68, 0);
                            OblazoPdf.DrawText(pdfContent, "bold", "", "0,0,0", 13, 0, "MRP : " + val.MRP.Round(2).IndianCurrency() + "/Nos", 10, height - 85, 0);
                            var barcode = Zen.Barcode.BarcodeDrawFactory.Code128WithChecksum;
                            var barcodeImage = barcode.Draw(val.ItemCode ?? "", 1);
                            OblazoPdf.DrawText(pdfContent, "bold", "IDAUTOMA", "0,0,0", 12, 0, "*" + val.ItemCode + "*", 20, height - 135, 0);
                        }
                        // The page logic matches the other labels: a new page opens only while
                        // line has not passed totalcount, and height returns to 160 for the next
                        // label.
                        line = line + 1;
                        if (line <= totalcount)
                        {
                            document.NewPage();
                            document.Add(new Rectangle(280, 190));
                            height = 160;
                        }

                    }
                }
                writer.CloseStream = false;
                document.Close();
                return output.ToArray();

            }
        }
    }
}
