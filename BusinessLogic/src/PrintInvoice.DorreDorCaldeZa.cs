/*
 * Builds narrow receipt-style PDF documents, 150 points wide, for one voucher and returns the
 * finished file as a byte array. Each method opens a SQL connection for the request and loads the
 * Vouchers row and the print data from GetVoucher. It then draws text and rules at absolute
 * coordinates on the writer's direct content through the OblazoPdf helpers, and closes the
 * document before reading the bytes. DorreDor prints an invoice on a fixed 600-point page with tax
 * lines and a card balance. CaldeZaDispatch prints the item table twice, priced first with Rate2
 * and then with Rate, and CaldeZaPurchase sizes its page from the item and footer counts.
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
        /// Renders the invoice from the top down, moving a running y position towards the page
        /// bottom. PDF y grows upwards, so lower numbers are further down the 150 by 600 page.
        /// </summary>
        public static byte[] DorreDor(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection _db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault yields null when no voucher has this Id, and the reads of invoice
                // below need the row to exist.
                var invoice = _db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                // Header fields such as business name, address, PAN and receiver are taken from
                // the first voucher row. This needs at least one row.
                PrintFormat printFormat = GetVoucher(id, _db);
                // The hi-IN culture drives every {0:C} format below, so figures come out as Indian
                // currency with Indian digit grouping.
                CultureInfo india = new CultureInfo("hi-IN");

                // The zero margins leave positioning entirely to the explicit coordinates passed
                // to the drawing helpers.
                Document document = new Document(new Rectangle(150, 600), 0, 0, 0, 0);
                MemoryStream memoryStream = new MemoryStream();
                // The writer must be attached before Open so the content written on the page
                // reaches memoryStream.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                PdfContentByte canvas = writer.DirectContent;
                // Adds up every AccountsBooks amount for the voucher's ledger where A is 1. The
                // result is printed negated as the card balance near the end.
                decimal pending = _db.ExecuteScalar<decimal>("Select Sum(Amount) as Amount from AccountsBooks where Ledger_Id = @LedgerId and A = 1", new { LedgerId = invoice.Ledger_Id });
                // Calls with alignment 1 sit at x 70 to 75, the middle of the page. Calls with 2
                // use x 140, the right end of the rules drawn from 5 to 140, and calls with 0
                // start at the left.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 1, "Invoice", 70, 580);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 12, 1, printFormat.voucher.FirstOrDefault().BusinessName ?? "", 73, 565);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 1, printFormat.voucher.FirstOrDefault().BranchAdd1 ?? "", 70, 555);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 1, printFormat.voucher.FirstOrDefault().BranchAdd2 ?? "", 70, 545);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 0, "PAN :", 30, 535);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().BusinessPAN ?? "", 55, 535);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, 530, 140, 530);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 0, "Bill No.", 5, 520);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 0, invoice.FormatedNumber ?? "", 5, 510);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 2, "Date", 140, 520);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 2, Utility.ToDate(invoice.VoucherDate).ToString("dd-MMM-yyyy"), 140, 510);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, 507, 140, 507);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 1, "Details of Receiver", 70, 498);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 1, printFormat.voucher.FirstOrDefault().BillTo ?? "", 70, 489);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 1, printFormat.voucher.FirstOrDefault().BContactPerson ?? "", 70, 479);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 1, printFormat.voucher.FirstOrDefault().BMobile ?? "", 70, 469);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, 465, 140, 465);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 1, "Description of Goods", 70, 455);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, 450, 140, 450);

                // gap is the baseline of the current item row, and each item uses 20 points. With
                // three items the rows sit at 440, 420 and 400, and gap ends at 380 for the
                // footer.
                int gap = 440; decimal sum = 0;
                foreach (VoucherPrint o in printFormat.voucher)
                {
                    // The name goes into a column box from x 5 to 75 and 10 points above and below
                    // the row. A long name therefore wraps inside that box instead of running into
                    // the quantity at x 80.
                    OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(o.ItemName ?? "", FontFactory.GetFont("Helvetica-Bold", 8f, Font.NORMAL, BaseColor.Black))), 5, gap - 10, 75, gap + 10, 8, 0);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 0, string.Format(india, "{0:C}", o.Quantity), 80, gap);
                    // The line amount is worked out here as Quantity times Rate rather than read
                    // from a stored total.
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, string.Format(india, "{0:C}", o.Quantity * o.Rate), 140, gap);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap - 10, 140, gap - 10);
                    gap = gap - 20;
                    sum = sum + ((o.Rate) * (o.Quantity));
                }

                // Tax is the sum of SAmt, CAmt and IAmt over all rows. The footer lines and the
                // GST total print only when this is above zero.
                decimal tax = printFormat.voucher.Sum(o => o.SAmt + o.CAmt + o.IAmt);
                List<VoucherPrintFooter> list = new List<VoucherPrintFooter>();
                // The footers are drawn in list order, BGST entries first and then AGST, with no
                // sorting.
                list.AddRange(printFormat.BGST); list.AddRange(printFormat.AGST);
                if (tax > 0)
                {
                    foreach (var p in list)
                    {
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 0, p.Name, 5, gap);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, string.Format(india, "{0:C}", p.Amount), 140, gap);
                        // Each footer line takes 15 points, and the GST total after them takes 10.
                        gap = gap - 15;
                    }
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 0, "GST", 5, gap);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, string.Format(india, "{0:C}", tax), 140, gap);
                    gap = gap - 10;
                }
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 0, "Inv. Amount", 5, gap);
                // The invoice amount is the stored Amount from the Vouchers row, not the sum of
                // the lines printed above.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, string.Format(india, "{0:C}", invoice.Amount), 140, gap);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap - 5, 140, gap - 5);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Authorised Signatory", 140, gap - 40);
                // The card balance is left off only when the first row's BGroupId is exactly
                // "MHO16".
                if (printFormat.voucher.FirstOrDefault().BGroupId != "MHO16")
                {
                    // pending is negated before printing. N2 uses the thread's current culture,
                    // not india, so under en-US a pending of -1250.5 prints as 1,250.50.
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "Card Balance : " + ((-1 * pending)).ToString("N2"), 5, gap - 60);
                }
                // Keeps memoryStream open when the document closes. Close has to run before
                // ToArray so the complete PDF has been written.
                writer.CloseStream = false;
                document.Close();
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Draws two copies of the same item list on one page. The first is headed by M1Name,
        /// priced with Rate2 and ends with BillTo. The second is headed by BillTo, priced with Rate
        /// and ends with M1Name.
        /// </summary>
        public static byte[] CaldeZaDispatch(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection _db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var invoice = _db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                PrintFormat printFormat = GetVoucher(id, _db);
                CultureInfo india = new CultureInfo("hi-IN");

                // Both copies take 50 points per item; the page grows past 600 when they would run off the bottom.
                int itemCount = printFormat.voucher.Count();
                // 340 is the room left below the first table on a 600-point page. Five items give
                // 600 + 250 - 340 = 510, so Max keeps 600. Seven items give 610, and ten items
                // give 760.
                float len = Math.Max(600, 600 + (50 * itemCount) - 340);
                Document document = new Document(new Rectangle(150, len), 0, 0, 0, 0);
                MemoryStream memoryStream = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                PdfContentByte canvas = writer.DirectContent;
                // The layout below is written for a 600-point page, so it is shifted up to stay top-aligned.
                canvas.ConcatCtm(1, 0, 0, 1, 0, len - 600);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "Date", 10, 580);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, Utility.ToDate(invoice.VoucherDate).ToString("dd-MMM-yyyy"), 80, 580);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().M1Name ?? "", 10, 560);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, 550, 140, 550);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Qty", 25, 540);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Bharti", 60, 540);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Rate", 95, 540);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Amount", 140, 540);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, 530, 140, 530);

                // Each item takes 25 points: the name at gap, the figures 10 below it and a rule
                // 15 below it.
                int gap = 520; decimal sum = 0;
                foreach (VoucherPrint o in printFormat.voucher)
                {
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 0, o.ItemName ?? "", 5, gap);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.Quantity), 30, gap - 10);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.TransportWeight), 60, gap - 10);
                    // The first copy prices each line with Rate2, and sum collects Quantity times
                    // Rate2.
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.Rate2), 95, gap - 10);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.Quantity * o.Rate2), 140, gap - 10);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap - 15, 140, gap - 15);
                    gap = gap - 25;
                    sum = sum + ((o.Rate2) * (o.Quantity));
                }
                // Gross Total and Net Total both print the same sum, since nothing is added
                // between them.
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 0, "Gross Total", 5, gap);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 2, string.Format(india, "{0:C}", sum), 140, gap);
                gap = gap - 20;
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 0, "Net Total", 5, gap);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 2, string.Format(india, "{0:C}", sum), 140, gap);
                gap = gap - 5;
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap, 140, gap);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().BillTo ?? "", 5, gap - 10);
                // A 50-point space separates the end of the first copy from the second copy's Date
                // line.
                gap = gap - 50;
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "Date", 10, gap);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, Utility.ToDate(invoice.VoucherDate).ToString("dd-MMM-yyyy"), 80, gap);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().BillTo ?? "", 10, gap - 20);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap - 30, 140, gap - 30);
                gap = gap - 40;
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Qty", 25, gap);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Bharti", 60, gap);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Rate", 95, gap);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Amount", 140, gap);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap - 10, 140, gap - 10);
                // sum is reset so the second copy's totals cover only the Rate-based amounts.
                gap = gap - 20; sum = 0;
                foreach (VoucherPrint o in printFormat.voucher)
                {
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 0, o.ItemName ?? "", 5, gap);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.Quantity), 30, gap - 10);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.TransportWeight), 60, gap - 10);
                    // The second copy uses Rate where the first used Rate2, so the two copies can
                    // show different prices for the same quantities.
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.Rate), 95, gap - 10);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.Quantity * o.Rate), 140, gap - 10);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap - 15, 140, gap - 15);
                    gap = gap - 25;
                    sum = sum + ((o.Rate) * (o.Quantity));
                }
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 0, "Gross Total", 5, gap);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 2, string.Format(india, "{0:C}", sum), 140, gap);
                gap = gap - 20;
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 0, "Net Total", 5, gap);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 2, string.Format(india, "{0:C}", sum), 140, gap);
                gap = gap - 5;
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap, 140, gap);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 0, printFormat.voucher.FirstOrDefault().M1Name ?? "", 5, gap - 10);

                writer.CloseStream = false;
                document.Close();
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Every y is measured down from len, so the content fills a page whose height is computed
        /// up front rather than fixed at 600.
        /// </summary>
        public static byte[] CaldeZaPurchase(string id, HttpRequestMessage Request, string CopyName)
        {
            using (IDbConnection _db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var invoice = _db.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                PrintFormat printFormat = GetVoucher(id, _db);
                CultureInfo india = new CultureInfo("hi-IN");

                int itemCount = printFormat.voucher.Count();
                List<VoucherPrintFooter> PFooters = new List<VoucherPrintFooter>();
                PFooters.AddRange(printFormat.BGST); PFooters.AddRange(printFormat.AGST);
                int footerCount = PFooters.Count();
                // 65 points cover the header, 25 each item, 10 each footer and 70 the totals and
                // spacing. For 3 items and 2 footers len is 230: items start at 135, Gross Total
                // lands at 60, footers at 50 and 40, TCS at 30 and Net Total at 10, with the last
                // rule at 5.
                float len = 65 + (25 * itemCount) + (10 * footerCount) + 70;

                Document document = new Document(new Rectangle(150, len), 0, 0, 0, 0);
                MemoryStream memoryStream = new MemoryStream();
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                PdfContentByte canvas = writer.DirectContent;
                // The voucher series is centred 20 points below the top whatever height len gives.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 1, printFormat.voucher.FirstOrDefault().VoucherSeries ?? "", 75, len - 20);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 10, 0, "Date", 10, len - 35);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 10, 0, Utility.ToDate(invoice.VoucherDate).ToString("dd-MMM-yyyy"), 80, len - 35);


                // gap starts 65 below the top. BillTo is placed in a column box 130 points wide
                // and 20 high above it, so a long party name wraps.
                int gap = (int)(len - 65);
                OblazoPdf.DrawColumnText(canvas, new Phrase(new Chunk(printFormat.voucher.FirstOrDefault().BillTo ?? "", FontFactory.GetFont("Helvetica-Bold", 8, Font.NORMAL, BaseColor.Black))), 10, gap, 140, gap + 20, 8, 0);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap - 5, 140, gap - 5);
                gap = gap - 15;
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Qty", 25, gap);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Bharti", 60, gap);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Rate", 95, gap);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 2, "Amount", 140, gap);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap - 5, 140, gap - 5);
                decimal sum = 0;
                gap = gap - 15;
                foreach (VoucherPrint o in printFormat.voucher)
                {
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 8, 0, o.ItemName ?? "", 5, gap);
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.Quantity), 30, gap - 10);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.TransportWeight), 60, gap - 10);
                    OblazoPdf.DrawText(canvas, "", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.Rate), 95, gap - 10);
                    // The line amount is the stored GridAmount, not Quantity times Rate. sum
                    // therefore matches what each line shows.
                    OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 7, 2, string.Format(india, "{0:C}", o.GridAmount), 140, gap - 10);
                    OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap - 15, 140, gap - 15);
                    gap = gap - 25;
                    sum = sum + o.GridAmount;
                }
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 0, "Gross Total", 5, gap);
                OblazoPdf.DrawText(canvas, "", "", "0,0,0", 8, 2, string.Format(india, "{0:C}", sum), 140, gap);
                gap = gap - 10;
                // Footers are sorted by Serial here, unlike the unsorted BGST-then-AGST order in
                // DorreDor.
                if (PFooters.Count > 0)
                {
                    foreach (var p in (PFooters.OrderBy(o => o.Serial)))
                    {
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 0, p.Name, 5, gap);
                        OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 2, string.Format(india, "{0:C}", p.Amount), 140, gap);
                        sum += p.Amount;
                        gap = gap - 10;
                    }
                }
                // TCS is the sum of TAmt over all rows and prints on the line just below the last
                // footer. When there are no footers, it prints right under Gross Total.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 0, "TCS", 5, gap);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 2, string.Format(india, "{0:C}", printFormat.voucher.Sum(o => o.TAmt)), 140, gap);
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 0, "Net Total", 5, gap - 20);
                // Net Total is the stored voucher Amount, not the running sum built from lines and
                // footers.
                OblazoPdf.DrawText(canvas, "Bold", "", "0,0,0", 9, 2, string.Format(india, "{0:C}", invoice.Amount), 140, gap - 20);
                OblazoPdf.DrawLine(canvas, "0,0,0", 0.5f, 5, gap - 25, 140, gap - 25);
                writer.CloseStream = false;
                document.Close();
                return memoryStream.ToArray();
            }
        }
    }
}
