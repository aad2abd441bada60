/*
 * Builds an A4 PDF statement of the entries booked in one ledger against a second ledger over a
 * date range, and returns it as a byte array. It loads ledger names and queries an opening-balance
 * row plus grouped voucher rows for the chosen book mode. It then swaps ledger ids for names,
 * sorts by date and computes a running balance. Finally it draws headers, rows, separators and
 * column rules page by page with the OblazoPdf helpers. The connection serves both the report rows
 * and the branch header details, so it must stay open until the method returns.
 */
using BusinessLogic.Models;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.IO;
using Dapper;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : System.Web.Http.ApiController
    {
        public byte[] CrisCrossLedgerPdf(IDbConnection conn, string LedgerId, int FromDate, int ToDate, string Ledger_Id2, string Mode)
        {
            // All ledger ids and names are loaded once, so the later lookups for row particulars
            // and the two-ledger title run in memory.
            var Ledgers = conn.Query<Ledger>("Select Id,Name from Ledgers", System.Data.IsolationLevel.ReadUncommitted, buffered: true).ToList();
            // Maps the caller's mode word to a flag column on AccountsBooks; for example "Mix"
            // becomes "AB". The check below rejects anything else, and the result is spliced into
            // the SQL as the column that must equal 1.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            if (Mode != "A" && Mode != "B" && Mode != "AB")
            {
                throw new ArgumentException("Invalid mode.", nameof(Mode));
            }
            // The query unions two parts. The first sums every matching entry dated before
            // FromDate into one row labelled Opening Balance, dated FromDate, with SerialNo -1.
            // The second groups entries from FromDate to ToDate per voucher, date and reference.
            // Its Ledger is the voucher's credit ledger when the summed amount is positive and its
            // debit ledger otherwise. Both parts keep entries with no voucher, or whose voucher
            // Status is above 0.
            List<ModReportAccount> ReportData = conn.Query<ModReportAccount>(@"SELECT Led.VoucherId, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration, Led.Type, Led.Amount, Led.Ledger, Led.SerialNo, Led.ReferenceNumber FROM(SELECT    '' as LedgerId, " + FromDate.ToString() + " as dated, 'Opening Balance' as FormatedNumber, '' as VoucherId, '' as Narration, '' as ReferenceNumber, '' as Type, " +
      "'' as DebitLedgerId, '' as CreditLedgerId, '' as Ledger, sum(AccountsBooks.Amount) AS Amount, -1 as SerialNo  FROM(AccountsBooks " +
      "LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id " +
      "WHERE  AccountsBooks.Ledger_Id = @LedgerId AND AccountsBooks.OppositeLedger_Id = @Ledger_Id2 AND AccountsBooks.Dated < " + FromDate.ToString() + " AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) " +
      "AND AccountsBooks." + Mode + " = 1 Union all SELECT AccountsBooks.Ledger_Id AS LedgerId, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, " +
      "IIf(AccountsBooks.Narration Is Null, '', AccountsBooks.Narration) AS Narration, FIRST_VALUE(AccountsBooks.ReferenceNumber) OVER (PARTITION BY AccountsBooks.VoucherId ORDER BY AccountsBooks.ReferenceNumber DESC) as ReferenceNumber, " +
      "VoucherGroups.Alias AS Type, Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, IIf(Sum(AccountsBooks.Amount) > 0, Vouchers.CreditLedgerId, Vouchers.DebitLedgerId) AS Ledger, Sum(AccountsBooks.Amount) AS Amount, " +
      "0 AS SerialNo FROM(((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) " +
      "LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id " +
      "GROUP BY AccountsBooks.ReferenceNumber, AccountsBooks.Ledger_Id,AccountsBooks.OppositeLedger_Id, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, VoucherGroups.Alias, " +
      "Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, AccountsBooks.Ledger_Id, AccountsBooks." + Mode +
      ", Vouchers.Status, AccountsBooks.Narration " +
      "HAVING  AccountsBooks.Ledger_Id = @LedgerId AND AccountsBooks.OppositeLedger_Id = @Ledger_Id2 AND (AccountsBooks.Dated >= " + FromDate.ToString() + "  And AccountsBooks.Dated <= " + ToDate.ToString() + ")  AND" +
      "(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + " = 1 )  AS Led", new { LedgerId, Ledger_Id2 }, buffered: true).ToList();

            // Replaces each row's ledger id with that ledger's name; the opening row has an empty
            // id and ends up with an empty string.
            foreach (var drcr in ReportData)
            {
                if (!string.IsNullOrEmpty(drcr.Ledger))
                {
                    drcr.Ledger = Ledgers.Where(o => o.Id == drcr.Ledger).FirstOrDefault().Name;
                }
                else { drcr.Ledger = ""; }
            }
            // Sorting by date and then SerialNo puts the opening row (-1) ahead of the vouchers
            // (0) that share its FromDate date.
            ReportData = ReportData.OrderBy(s => s.Dated).ThenBy(s => s.SerialNo).ToList();

            CultureInfo hindi = new CultureInfo("hi-IN");
            // Margins are left, right, top and bottom in points. All drawing below uses absolute
            // coordinates on an A4 page of about 595 by 842 points, so the margins only affect
            // iText's own page flow.
            Document doc = new Document(PageSize.A4, 25f, 25f, 25f, 15f);
            MemoryStream ms = new MemoryStream();
            PdfWriter oPdfWriter = PdfWriter.GetInstance(doc, ms);

            doc.Open();
            PdfContentByte cb = oPdfWriter.DirectContent;
            // These two horizontal rules at y 730 and 715 frame the column header band, whose
            // labels sit at y 719.
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20f, 730, 585, 730);
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20f, 715, 585, 715);
            // The address lines and the city come from the first Branches row; the city id is then
            // resolved to its name through Cities.
            var address = conn.ExecuteScalar<string>("Select top 1 Address1 from Branches") + " " + conn.ExecuteScalar<string>("Select top 1 Address2 from Branches") + " ";
            var City = conn.ExecuteScalar<string>("Select top 1 City from Branches");
            var Cname = conn.ExecuteScalar<string>("Select top 1 Name from Cities where Id = @City", new { City });
            // Business name, GST number and address are printed on the first page only in Business
            // mode.
            if (Mode == "A")
            {
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id"), 295, 810, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, address + Cname, 295, 780, 0);
            }
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Ledger", 295, 765, 0);
            // The title reads "<ledger> and <second ledger>", using the names loaded at the start.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, Ledgers.Where(o => o.Id == LedgerId).FirstOrDefault().Name + " and " + Ledgers.Where(o => o.Id == Ledger_Id2).FirstOrDefault().Name, 295, 750, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 295, 738, 0);


            // These x positions match the row text positions below. Debit, Credit and the balance
            // label use alignment 2, so they are anchored at their right edges.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Date", 22, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Type", 85, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reff.", 135, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Particular", 205, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Narration", 310, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Debit", 447, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Credit", 511, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Run. Bal.", 572, 719, 0);

            // y is the baseline of the current row, starting just under the header band; count is
            // the number of page breaks so far.
            int y = 705;
            int count = 0;
            int dlen = 0, clen = 0;

            // The running balance is filled in a separate pass over the sorted rows, before any
            // drawing. Positive totals are shown as Dr and negative ones as Cr, with the absolute
            // value. For example, amounts 500, -200 and -400 give 500 Dr, 300 Dr, then 100 Cr. A
            // zero total gets no suffix.
            decimal total = 0;
            foreach (var item in ReportData)
            {
                total += item.Amount;
                item.RunningBalance = Math.Abs(total);
                item.DrCr = (total > 0 ? "Dr" : total < 0 ? "Cr" : "");
            }
            foreach (var item in ReportData)
            {
                // dlen and clen hold the lengths of the particular and the narration. They decide
                // whether each text is drawn on one line or wrapped, and how far y moves.
                dlen = 0;
                if (!string.IsNullOrWhiteSpace(item.Ledger))
                {
                    dlen = item.Ledger.Length;
                }
                clen = item.Narration != null ? item.Narration.Length : 0;
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.Dated != null ? Utility.ToDate(item.Dated.Value).ToString("dd-MMM-yyyy") : "", 22, y, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.Type ?? "", 83, y, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.FormatedNumber ?? "", 130, y, 0);

                // Texts of up to 15 characters go on one line. Longer ones are wrapped by
                // DrawColumnText in a box 20 points high centred on y, running from the column's
                // left edge to just before the next column rule.
                if (dlen <= 15)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.Ledger ?? "", 205, y, 0);
                }
                else
                {
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item.Ledger, FontFactory.GetFont("Helvetica", 9, Font.NORMAL, BaseColor.Black))), 205, (y + 10), 299, (y - 10), 10, 4);
                }

                if (clen <= 15)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, item.Narration ?? "", 310, y, 0);
                }
                else
                {
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item.Narration, FontFactory.GetFont("Helvetica", 9, Font.NORMAL, BaseColor.Black))), 310, (y + 10), 388, (y - 10), 10, 4);
                }
                // Positive amounts fill Debit and negative ones fill Credit as absolute values; a
                // zero amount leaves both blank.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, item.Amount > 0 ? (item.Amount.Round(2)).IndianCurrency() : "", 447, y, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, item.Amount < 0 ? (Math.Abs(item.Amount).Round(2)).IndianCurrency() : "", 511, y, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (item.RunningBalance.Round(2)).IndianCurrency() + " " + item.DrCr, 584, y, 0);

                // The three branches reduce to one rule decided by the longer of dlen and clen. A
                // row with any text over 15 characters takes 25 points, with its separator 15
                // below the baseline; otherwise it takes 15 points, with the separator 5 below.
                // For example, dlen 20 and clen 8 moves y from 705 to 680.
                if (dlen > clen)
                {
                    if (dlen > 15)
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, y - 15, 585, y - 15);
                        y -= 25;
                    }
                    else
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, y - 5, 585, y - 5);
                        y -= 15;
                    }

                }
                else if (clen > dlen)
                {
                    if (clen > 15)
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, y - 15, 585, y - 15);
                        y -= 25;
                    }
                    else
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, y - 5, 585, y - 5);
                        y -= 15;
                    }

                }
                else
                {
                    if (clen > 15 || dlen > 15)
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, y - 15, 585, y - 15);
                        y -= 25;
                    }
                    else
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20f, y - 5, 585, y - 5);
                        y -= 15;
                    }
                }

                // Once y falls to 45 or below, the vertical column rules are drawn from 730 down
                // to the bottom limit, then the page is broken and the headers are redrawn. The
                // first page's rules stop at 45 and later pages' at 50.
                if (y <= 45)
                {
                    if (count == 0)
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 80, 730, 80, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 203, 730, 203, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 304, 730, 304, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 387, 730, 387, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 449, 730, 449, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 513, 730, 513, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, 45);
                    }
                    else
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 80, 730, 80, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 203, 730, 203, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 304, 730, 304, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 387, 730, 387, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 449, 730, 449, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 513, 730, 513, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, 50);

                    }
                    // After NewPage, cb is still the writer's direct content, which now draws onto
                    // the new page.
                    doc.NewPage();
                    count++;
                    OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20f, 730, 585, 730);
                    OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20f, 715, 585, 715);
                    // Continuation pages always show the business name, GST number and address,
                    // whatever the mode. Here the name is size 11 and the address has no city
                    // name.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id"), 295, 810, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, address, 295, 780, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Ledger", 295, 765, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, Ledgers.Where(o => o.Id == LedgerId).FirstOrDefault().Name + " and " + Ledgers.Where(o => o.Id == Ledger_Id2).FirstOrDefault().Name, 295, 750, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 295, 738, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Date", 22, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Type", 85, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reff.", 135, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Particular", 205, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Narration", 310, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Debit", 447, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Credit", 511, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Run. Bal.", 572, 719, 0);
                    // Drawing restarts just under the new page's header band.
                    y = 705;

                }
            }

            // On the final page the column rules run down to y + 10, which is exactly where the
            // last separator was drawn in either row height. If a page break has just happened, y
            // is 705 and they stop at the header rule at 715.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 80, 730, 80, y + 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, y + 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 203, 730, 203, y + 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 304, 730, 304, y + 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 387, 730, 387, y + 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 449, 730, 449, y + 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 513, 730, 513, y + 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, y + 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, y + 10);
            // With CloseStream set to false, closing the document leaves the MemoryStream open.
            // doc.Close writes out the rest of the PDF, so ToArray must come after it.
            oPdfWriter.CloseStream = false;
            doc.Close();
            byte[] bytes = ms.ToArray();
            return bytes;
        }
    }
}
