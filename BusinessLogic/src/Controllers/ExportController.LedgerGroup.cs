/*
 * Builds a PDF ledger report for every ledger in one ledger group over a date range and returns it
 * from a Web API action. LedgerGroup turns the Mode word into an AccountsBooks flag column and
 * runs one opening-balance-plus-transactions query per ledger in the group. It then resolves
 * ledger ids to names, computes a running balance per ledger and collects the ledgers that have
 * something to show into one list. LedgerGroupPDF sorts that list by ledger name and writes a
 * ten-column iTextSharp table with a heading row and a Dr/Cr subtotal row per ledger, then a grand
 * total row, returning the PDF bytes.
 */
using BusinessLogic.Controllers;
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
using System.Net;
using System.Net.Http;
using System.Web.Http.Cors;
 
namespace BusinessLogic.Controllers
{
    public partial class ExportController : System.Web.Http.ApiController
    {

        /// <summary>
        /// FromDate and ToDate are integer dates that Utility.ToDate turns into DateTime; both ends
        /// are inclusive for transactions, and FromDate also dates the opening balance row.
        /// </summary>
        public HttpResponseMessage LedgerGroup(string GroupID, int FromDate, int ToDate,string Mode="Business")
        {

            //"Personal" => B , "Mix" ; AB
            List<ModReportAccount> models = new List<ModReportAccount>();
            // models is refilled for each ledger, while models1 gathers the kept rows of all
            // ledgers for the PDF.
            List<ModReportAccount> models1 = new List<ModReportAccount>();
            var GroupName = "";
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // All ledgers are loaded once so ids can be turned into names in memory instead of
                // with a query per row.
                List<Ledger> ledgers = cn.Query<BusinessLogic.Models.Ledger>("Select Id,Name from Ledgers").ToList();
                // The word becomes the name of a flag column, for example "Personal" gives "B" and
                // "Mix" gives "AB"; any other text stays as it is and fails the check below.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    // Mode is pasted into the SQL text as a column name, so only the three known
                    // codes get past this point.
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                string sql = "Select Id from Ledgers where GroupId=@GroupID";
                var LedList = cn.Query<string>(sql, new { GroupID }).ToList();
                foreach (var Id in LedList)
                {

                    // The first branch has no GROUP BY, so it gives one row per ledger: the sum of
                    // all entries dated before FromDate, with SerialNo -1. The second branch sums
                    // entries per voucher, date, reference and narration within the range. Its
                    // Ledger column is the voucher's credit ledger when the sum is positive and
                    // its debit ledger otherwise. Both branches keep only entries without a
                    // voucher or with Status above 0, flagged in the Mode column. FIRST_VALUE
                    // takes the highest ReferenceNumber per voucher.
                    sql = "SELECT  Led.LedgerName,Led.VoucherId, Led.LedgerId, " +
                  "Led.dated, Led.FormatedNumber, Led.Narration, Led.Type, Led.Amount, Led.Ledger,Led.SerialNo,Led.ReferenceNumber " +
                  "FROM(SELECT    '' as LedgerId, " +
                  "" + FromDate + " as dated," +
                  " 'Opening Balance' as FormatedNumber, '' as VoucherId, '' as Narration,'' as ReferenceNumber, '' as Type, '' as DebitLedgerId, " +
                  "'' as CreditLedgerId, '' as Ledger, sum(AccountsBooks.Amount) AS Amount,-1 as SerialNo,'' As LedgerName  FROM" +
                  "(AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE " +
                  " AccountsBooks.Ledger_Id = @Id AND AccountsBooks.Dated < " + (FromDate) + " AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + " = 1 Union all " +
                  " SELECT AccountsBooks.Ledger_Id AS LedgerId, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, " +
                  "IIf(AccountsBooks.Narration Is Null, '', AccountsBooks.Narration) AS Narration, FIRST_VALUE(AccountsBooks.ReferenceNumber) OVER (PARTITION BY AccountsBooks.VoucherId ORDER BY AccountsBooks.ReferenceNumber DESC) as ReferenceNumber," +
                  " VoucherGroups.Alias AS Type, Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, IIf(Sum(AccountsBooks.Amount) > 0, Vouchers.CreditLedgerId, Vouchers.DebitLedgerId) AS Ledger, " +
                  "Sum(AccountsBooks.Amount) AS Amount, 0 AS SerialNo, Ledgers.Name as LedgerName FROM(((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN " +
                  "Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN " +
                  "VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id GROUP BY  AccountsBooks.ReferenceNumber,Ledgers.Name , AccountsBooks.Ledger_Id, AccountsBooks.Dated, Vouchers.FormatedNumber," +
                  "AccountsBooks.VoucherId, VoucherGroups.Alias, Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, AccountsBooks.Ledger_Id, AccountsBooks." + Mode + ", Vouchers.Status, AccountsBooks.Narration " +
                  "HAVING  AccountsBooks.Ledger_Id = @Id AND(AccountsBooks.Dated >= " + FromDate + "  And AccountsBooks.Dated <= " + (ToDate) + ")  AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) " +
                  "AND AccountsBooks." + Mode + " = 1 ) " +
                    " AS Led";

                    models = cn.Query<ModReportAccount>(sql, new { Id }).ToList();
                    foreach (var drcr in models)
                    {
                        if (!string.IsNullOrEmpty(drcr.Ledger))
                        {
                            // Ledger holds the other side's ledger id here; it becomes that
                            // ledger's name, or null when the id is not among the loaded ledgers.
                            drcr.Ledger = ledgers.Where(o => o.Id == drcr.Ledger).FirstOrDefault()?.Name;
                        }
                        else
                        {
                            // An empty or null id becomes "" so the PDF cell always gets text.
                            drcr.Ledger = "";
                        }
                        // Every row of this batch gets the name of the group ledger being read;
                        // the PDF groups and subtotals by this name.
                        drcr.LedgerName = ledgers.Where(o => o.Id == Id).FirstOrDefault()?.Name;
                    }
                    decimal runningBalance = 0;
                    // Sorting by SerialNo after date puts the opening row (-1) before same-day
                    // transactions (0) on FromDate, so the balance starts from it.
                    models = models.OrderBy(s => s.Dated).ThenBy(s => s.SerialNo).ToList();
                    foreach (var acc in models)
                    {
                        // Positive amounts count as debit. For example, an opening 500 followed by
                        // -800 gives a running total of -300, stored as 300 with "Cr"; a zero
                        // total gets no side.
                        runningBalance = runningBalance + acc.Amount;
                        acc.RunningBalance = Math.Abs(runningBalance).Round(2);
                        acc.DrCr = runningBalance > 0 ? "Dr" : runningBalance < 0 ? "Cr" : "";
                    }
                  
                    // A ledger whose only row is a zero opening balance had no activity, so it is
                    // left out of the report.
                    if (models.Count == 1 && models[0].FormatedNumber == "Opening Balance" && models[0].Amount==0) { }
                    else
                    {
                        models1.AddRange(models);
                    }

                }
                var sqlb = "SELECT Name FROM LedgerGroups WHERE Id = @GroupID;";
                // The group name heads the PDF; if no LedgerGroups row matches, ExecuteScalar
                // returns null and ToString throws.
                GroupName = cn.ExecuteScalar(sqlb, new { GroupID }).ToString();
            }
           
            // Mode is already the letter code at this point.
            var buffer = LedgerGroupPDF(models1,FromDate,ToDate, GroupName, Mode);
            var result = Request.CreateResponse(HttpStatusCode.OK, buffer);
            return result;
        }
        /// <summary>
        /// Report rows must carry LedgerName and, within each ledger, be in date order; the sort
        /// below keeps that order because LINQ OrderBy is stable.
        /// </summary>
        public byte[] LedgerGroupPDF(List<ModReportAccount> Report,int FromDate, int ToDate, string Name, string Mode)
        {
            CultureInfo culture = new CultureInfo("hi-IN");

            Font NormalSizeNormalFont = FontFactory.GetFont("Arial", 9, Font.NORMAL, BaseColor.Black);
            Font NormalSizeBoldFont = FontFactory.GetFont("Arial", 9, Font.BOLD, BaseColor.Black);
            Font LargeSizeBoldFont = FontFactory.GetFont("Arial", 12, Font.BOLD, BaseColor.Black);
            // The margins are left 20, right 15, top 20 and bottom 20 points.
            Document doc = new Document(PageSize.A4, 20, 15, 20, 20);
            MemoryStream workStream = new MemoryStream();
            // The writer must be bound to the document before Open so that everything added goes
            // into workStream.
            PdfWriter pdfWriter = PdfWriter.GetInstance(doc, workStream);
            doc.Open();
            PdfContentByte canvas = pdfWriter.DirectContent;

            string BusinessName;
            Paragraph p = new Paragraph();

            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The heading uses the name of the business row with Id 1.
                string sql = "SELECT Name FROM Businesses WHERE Id = 1";
                BusinessName = cn.ExecuteScalar(sql).ToString();
            }
            p = new Paragraph(BusinessName);
            p.Alignment = Element.ALIGN_CENTER;
            p.Font = NormalSizeBoldFont;
            doc.Add(p);

            p = new Paragraph("Group Ledger: " + Name);
            p.Alignment = Element.ALIGN_CENTER;
            p.Font = NormalSizeBoldFont;
            doc.Add(p);
            //From To

            p = new Paragraph("From : " + Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " To : " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"));
            p.Alignment = Element.ALIGN_CENTER;
            p.Font = NormalSizeBoldFont;
            doc.Add(p);

            PdfPTable table1 = new PdfPTable(10);
            // Dated gets double width and DrCr half. The locked 560 total equals the A4 width of
            // 595 minus the 35 points of left and right margin.
            float[] widths1 = new float[] { 2f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, .5f };

            table1.SetWidths(widths1);
            table1.SpacingBefore = 20f;
            table1.TotalWidth = 560f;
            table1.LockedWidth = true;
            // The order of these header cells must match the order in which each data row adds its
            // ten cells.
            table1.AddCell("Dated");
            table1.AddCell("Type");
            table1.AddCell("FormatedNumber");
            table1.AddCell("Ledger");
            table1.AddCell("Narr");
            table1.AddCell("ReferenceNumber");
            table1.AddCell("Dr");
            table1.AddCell("Cr");
            table1.AddCell("RunningBalance");
            table1.AddCell("DrCr");
            // GroupLedger holds the ledger name of the previous row; starting empty lets the first
            // row write a heading without a subtotal.
            string GroupLedger = "";

            Report=Report.OrderBy(s => s.LedgerName).ToList();
            decimal Drtotal = 0;
            decimal Crtotal = 0;

            foreach (var meta in Report)
            {
                // A new ledger name closes the previous ledger with its subtotal row, then opens a
                // full-width heading row for the new one.
                if (GroupLedger != meta.LedgerName)
                {
                    if (!string.IsNullOrEmpty(GroupLedger))
                    {
                        // Six blank cells move the subtotals under the Dr and Cr columns, and the
                        // two after them complete the ten-cell row.
                        table1.AddCell("");
                        table1.AddCell("");
                        table1.AddCell("");
                        table1.AddCell("");
                        table1.AddCell("");
                        table1.AddCell("");
                        var subtotalCell = new PdfPCell(new Phrase((Drtotal.Round(2)).IndianCurrency().ToString(),NormalSizeBoldFont));
                        subtotalCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                        table1.AddCell(subtotalCell);
                        subtotalCell = new PdfPCell(new Phrase((Crtotal.Round(2)).IndianCurrency().ToString(),NormalSizeBoldFont));
                        subtotalCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                        table1.AddCell(subtotalCell);
                        table1.AddCell("");
                        table1.AddCell("");

                    }
                    Drtotal = 0;
                    Crtotal = 0;
                    var cell = new PdfPCell(new Phrase(meta.LedgerName, NormalSizeBoldFont));
                    cell.Colspan = 10;
                    cell.HorizontalAlignment =Element.ALIGN_LEFT; //0=Left, 1=Centre, 2=Right
                    table1.AddCell(cell);
                }


                int d1 = meta.Dated.Value;

                string d2 = Utility.ToDate(d1).ToString("dd-MMM-yyyy");
                var cell1 = new PdfPCell(new Phrase(d2, NormalSizeNormalFont));
                cell1.HorizontalAlignment = Element.ALIGN_RIGHT; //0=Left, 1=Centre, 2=Right
                table1.AddCell(cell1);
                var cell3 = new PdfPCell(new Phrase(meta.Type, NormalSizeNormalFont));
                cell3.HorizontalAlignment = Element.ALIGN_LEFT; //0=Left, 1=Centre, 2=Right
                table1.AddCell(cell3);
                var cell4 = new PdfPCell(new Phrase(meta.FormatedNumber, NormalSizeNormalFont));
                cell4.HorizontalAlignment = Element.ALIGN_LEFT; //0=Left, 1=Centre, 2=Right
                table1.AddCell(cell4);
                var cell5 = new PdfPCell(new Phrase(meta.Ledger, NormalSizeNormalFont));
                cell5.HorizontalAlignment = Element.ALIGN_LEFT; //0=Left, 1=Centre, 2=Right
                table1.AddCell(cell5);
                var cell6 = new PdfPCell(new Phrase(meta.Narration?? "", NormalSizeNormalFont));
                cell6.HorizontalAlignment = Element.ALIGN_LEFT; //0=Left, 1=Centre, 2=Right
                table1.AddCell(cell6);
                var cell6A = new PdfPCell(new Phrase(meta.ReferenceNumber ?? "", NormalSizeNormalFont));
                cell6A.HorizontalAlignment = Element.ALIGN_LEFT; //0=Left, 1=Centre, 2=Right
                table1.AddCell(cell6A);
                // Positive amounts fill the Dr column; otherwise it shows "0.00", while the Cr
                // column below shows "0" for non-negative amounts.
                var cell7 = new PdfPCell(new Phrase(meta.Amount > 0 ? meta.Amount.Round(2).IndianCurrency() : "0.00", NormalSizeNormalFont));
                cell7.HorizontalAlignment = Element.ALIGN_RIGHT; //0=Left, 1=Centre, 2=Right
                table1.AddCell(cell7);
                // The total is worked out again over every row of this ledger, so after any one
                // row it already holds the ledger's full debit total. For example, amounts 500,
                // -200 and 300 give Drtotal 800 and Crtotal 200.
                Drtotal = Report.Where(o => o.LedgerName == meta.LedgerName && o.Amount > 0).Sum(o => o.Amount) > 0 ? Report.Where(o => o.LedgerName == meta.LedgerName && o.Amount > 0).Sum(o => o.Amount) : 0;
                var cell8 = new PdfPCell(new Phrase(meta.Amount < 0 ? (-1 * meta.Amount).Round(2).IndianCurrency() : "0", NormalSizeNormalFont));
                cell8.HorizontalAlignment = Element.ALIGN_RIGHT; //0=Left, 1=Centre, 2=Right
                table1.AddCell(cell8);
                // Credits are negative in Amount and are flipped to show as a positive total.
                Crtotal = Report.Where(o => o.LedgerName == meta.LedgerName && o.Amount < 0).Sum(o => o.Amount) < 0 ?(-1 *  Report.Where(o => o.LedgerName == meta.LedgerName && o.Amount < 0).Sum(o => o.Amount)) : 0;
                // RunningBalance is stored without sign; the DrCr cell next to it gives the side.
                var ReportBalance = new PdfPCell(new Phrase((meta.RunningBalance).Round(2).IndianCurrency().ToString(), NormalSizeNormalFont));
                ReportBalance.HorizontalAlignment = Element.ALIGN_RIGHT; //0=Left, 1=Centre, 2=Right
                table1.AddCell(ReportBalance);
                var ReportBalanceCF = new PdfPCell(new Phrase(meta.DrCr, NormalSizeNormalFont));
                ReportBalanceCF.HorizontalAlignment = 0; //0=Left, 1=Centre, 2=Right
                table1.AddCell(ReportBalanceCF);
                GroupLedger = meta.LedgerName;
            }
            // The loop writes a subtotal only when the ledger changes, so the last ledger's
            // subtotal is written here; with an empty Report this row shows zeros.
            table1.AddCell("");
            table1.AddCell("");
            table1.AddCell("");
            table1.AddCell("");
            table1.AddCell("");
            table1.AddCell("");
            var cell44 = new PdfPCell(new Phrase(Drtotal.Round(2).IndianCurrency().ToString(),NormalSizeBoldFont));
            cell44.HorizontalAlignment = Element.ALIGN_RIGHT;
            table1.AddCell(cell44);
            cell44 = new PdfPCell(new Phrase(Crtotal.Round(2).IndianCurrency().ToString(),NormalSizeBoldFont));
            cell44.HorizontalAlignment = Element.ALIGN_RIGHT;
            table1.AddCell(cell44);
            table1.AddCell("");
            table1.AddCell("");
            // After the two cells that finish the subtotal row, a new row starts: six blanks put
            // the grand totals under Dr and Cr.
            table1.AddCell("");
            table1.AddCell("");
            table1.AddCell("");
            table1.AddCell("");
            table1.AddCell("");
            table1.AddCell("");
            // The grand debit total adds the positive amounts of all ledgers, opening rows
            // included, and shows "0.00" when there are none.
            var cell444 = new PdfPCell(new Phrase((Report.Where(o => o.Amount > 0).Sum(o => o.Amount) > 0 ? Report.Where(o => o.Amount > 0).Sum(o => o.Amount).Round(2).IndianCurrency().ToString() : "0.00"),NormalSizeBoldFont));
            cell444.HorizontalAlignment = Element.ALIGN_RIGHT;
            table1.AddCell(cell444);
            cell444 = new PdfPCell(new Phrase(Report.Where(o => o.Amount < 0).Sum(o => o.Amount) < 0 ? Report.Where(o => o.Amount < 0).Sum(o => -1 * o.Amount).Round(2).IndianCurrency().ToString() : "0.00",NormalSizeBoldFont));
            cell444.HorizontalAlignment = Element.ALIGN_RIGHT;
            table1.AddCell(cell444);
            table1.AddCell("");
            table1.AddCell("");
            doc.Add(table1);
            // doc.Close writes the end of the PDF but leaves workStream open, and it must run
            // before ToArray so the bytes are complete.
            pdfWriter.CloseStream = false;
            doc.Close();
            byte[] bytes = workStream.ToArray();
            byte[] rep = bytes;
            return rep;
        }
    }
}
