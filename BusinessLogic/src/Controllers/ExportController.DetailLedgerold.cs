/*
 * Builds a two-sided detail ledger PDF for one ledger over a date range and returns it as bytes.
 * It reads the ledger's entries with Dapper and splits each net amount into a credit or debit
 * part. It then walks the entries in order and appends formatted rows to one of two lists, each
 * with its own serial counter. Per-voucher expense footers and weight totals are looked up while
 * those lists are built, and are placed after a voucher's last line. The lists are then drawn side
 * by side with iTextSharp into an in-memory A4 document, followed by column totals and a closing
 * balance.
 */
using BusinessLogic.Models;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Cors;
using iTextSharp.text;
using iTextSharp.text.pdf;


namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        #region Ledger
        /// <summary>
        /// FromDate and ToDate are integers that are written straight into the SQL text and passed
        /// to Utility.ToDate for the heading. Mode picks the AccountsBooks flag column to filter
        /// on, and ID is the ledger id sent as a query parameter. Everything runs on one connection
        /// that stays open until the PDF bytes are produced.
        /// </summary>
        public byte[] DetailLedgerold(int FromDate, int ToDate, string Mode, string ID)
        {
            // The connection string comes from the current request, so the report reads whichever
            // database that request maps to. The using block disposes the connection after the PDF
            // has been built.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(this.Request)))
            {
                List<Ledger> Ledgers = db.Query<Ledger>("Select Id,Name from Ledgers", commandType: CommandType.Text, transaction: null, commandTimeout: null, buffered: true, param: IsolationLevel.ReadUncommitted).ToList();
                // The ledger name is used in the heading and as the filter in the per-row expense
                // query. With no matching ledger the scalar is null, and the ToString call throws.
                string LedgerName = db.ExecuteScalar<string>("SELECT Name FROM Ledgers WHERE Id = @ID;", new { ID }).ToString();
                // Maps the report mode to the flag column name: "Business" becomes A, "Personal"
                // becomes B and "Mix" becomes AB. Any other value passes through unchanged.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                // Brackets the column name and doubles any closing bracket so the value stays one
                // quoted identifier. For example "Mix" gives [AB], and the query then filters on
                // AccountsBooks.[AB] = 1.
                string modeColumn = "[" + Mode.Replace("]", "]]") + "]";
                // The inner union yields one opening row and the in-range entries. The opening row
                // sums this ledger's amounts dated before FromDate, with SerialNo -1 and
                // FormatedNumber 'Opening Balance'. The in-range entries are grouped per voucher
                // and opposite ledger, with SerialNo 0. Only entries with no voucher or with
                // voucher Status > 0 count. Joining item lines gives one row per item, and each
                // row carries the voucher's full amount for this ledger. A positive sum goes to Dr
                // and a negative one to Cr as a positive number. Rows come back ordered by date,
                // voucher and item serial.
                List<ModReportAccountLedger> Rows = db.Query<ModReportAccountLedger>("SELECT Led.VoucherId, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration, Led.Type, iif(sum(Led.Amount)>0,sum(Led.Amount),0) as Dr, iif(sum(Led.Amount)<0,-1*sum(Led.Amount),0) as Cr,sum(Led.Amount) as Amount,  Led.SerialNo, Led.ReferenceNumber,Items.Name as ItemName,Vouchermetas.Quantity ,Vouchermetas.Rate, Vouchermetas.weight, Vouchermetas.Serial, Vouchermetas.LessWeight,Vouchers.TransportVehicleNumber as TransportNo,Ledgers.Name as Agent FROM(((((SELECT    '' as LedgerId, 20211101 as dated, 'Opening Balance' as FormatedNumber, '' as VoucherId, '' as Narration, '' as ReferenceNumber, '' as Type, '' as Ledger, sum(AccountsBooks.Amount) AS Amount, -1 as SerialNo  FROM(AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE  AccountsBooks.Ledger_Id = @ID  " + "AND AccountsBooks.Dated < " + FromDate.ToString() + " AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + modeColumn + " = 1 Union all SELECT AccountsBooks.Ledger_Id AS LedgerId, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, IIf(AccountsBooks.Narration Is Null, '', AccountsBooks.Narration) AS Narration, AccountsBooks.ReferenceNumber AS ReferenceNumber, VoucherGroups.Alias AS Type,AccountsBooks.OppositeLedger_Id AS Ledger, Sum(AccountsBooks.Amount) AS Amount, 0 as SerialNo FROM(((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id GROUP BY AccountsBooks.OppositeLedger_Id, AccountsBooks.Ledger_Id, AccountsBooks.Dated, AccountsBooks.ReferenceNumber,Vouchers.FormatedNumber, AccountsBooks.VoucherId, VoucherGroups.Alias, Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, AccountsBooks.Ledger_Id, AccountsBooks." + modeColumn + ", Vouchers.Status, AccountsBooks.Narration HAVING  AccountsBooks.Ledger_Id = @ID AND(AccountsBooks.Dated >= " + FromDate.ToString() + "  And AccountsBooks.Dated <= " + ToDate.ToString() + ")  AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + modeColumn + " = 1 )  AS Led  LEFT JOIN Vouchermetas ON Led.VoucherId = Vouchermetas.VoucherId) LEFT JOIN Items ON VOUCHERMETAS.ItemId = Items.id)  LEFT JOIN Vouchers ON Led.VoucherId = Vouchers.Id)     LEFT JOIN Ledgers ON Vouchers.Agent = Ledgers.Id) Group By  Led.VoucherId, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration, Led.Type, Led.SerialNo, Led.ReferenceNumber, Items.Name, Vouchermetas.Quantity, Vouchermetas.Rate, Vouchermetas.weight, Vouchermetas.Serial, Vouchermetas.LessWeight,Vouchers.TransportVehicleNumber ,Ledgers.Name  Order by Led.Dated,Led.VoucherId ,Vouchermetas.Serial ", commandType: CommandType.Text, transaction: null, commandTimeout: null, buffered: true, param: new { ID }).ToList();
                // The first Businesses row supplies the name printed at the top. An empty table
                // makes the scalar null, and ToString then throws.
                string BusinessName = db.ExecuteScalar<string>("SELECT Top 1 Businesses.Name AS FirstOfName FROM Businesses;").ToString();
                // Totals Weight, FreeWeight and LessWeight per voucher, keeping only vouchers
                // whose weight sum is not zero. The rows are dynamic, so member access on them is
                // resolved at runtime.
                var voucherWeights = db.Query("SELECT VoucherMetas.VoucherId, Sum(VoucherMetas.Weight) AS Weight, Sum(VoucherMetas.FreeWeight) AS FreeWeight, Sum(VoucherMetas.LessWeight) AS LessWeight FROM VoucherMetas GROUP BY VoucherMetas.VoucherId HAVING(((Sum(VoucherMetas.Weight)) <> 0))", commandType: CommandType.Text, transaction: null, commandTimeout: null, buffered: true, param: IsolationLevel.ReadUncommitted).ToList();
                // rowsDr collects entries with a credit amount, printed in the left half under
                // "Credit". rowsCr collects debit entries, printed in the right half.
                List<TFormatLedger> rowsDr = new List<TFormatLedger>();
                List<TFormatLedger> rowsCr = new List<TFormatLedger>();
                // Each counter starts at 1 and grows by one per added row. The serials in each
                // list therefore run 1..Count with no gaps, which the printing loops rely on when
                // they look rows up by Serial.
                int serialDr = 1;
                int serialCr = 1;
                // These hold the number and display date of the last row added on either side.
                // They decide whether the next source row continues the same voucher.
                string lastInvNum = "";
                string lastDate = "";
                // Zero-amount rows are skipped. OrderBy is stable, so the opening row (SerialNo
                // -1) moves to the front while the in-range rows (0) keep the SQL date, voucher
                // and item order.
                foreach (var s in Rows.Where(o => o.Amount != 0).OrderBy(o => o.SerialNo))
                {
                    // A non-zero Cr means the net amount was negative. These rows go to the left,
                    // credit list.
                    if (s.Cr != 0)
                    {
                        TFormatLedger row = new TFormatLedger();
                        // Dated is turned into text and parsed back to an integer for
                        // Utility.ToDate. The result is formatted as, for example, 05-Jan-2022,
                        // and compared with lastDate.
                        string date = s.Dated.ToString();
                        DateTime convert1 = Utility.ToDate(int.Parse(date));
                        string date1 = convert1.ToString("dd-MMM-yyyy");
                        // The opening row gets no number or date, only its label and amount.
                        if (s.FormatedNumber == "Opening Balance")
                        {
                            row.InvNum = "";
                            row.InvDate = "";
                            row.Particular = "Opening Balance";
                            row.DummyDate = "";
                            row.Amount = s.Cr;
                        }
                        else if (s.VoucherId != null && s.FormatedNumber == lastInvNum && date1 == lastDate)
                        {
                            // Same voucher number and date as the previous row means another item
                            // line of that voucher. The date cell stays blank and Amount stays 0,
                            // because every item row carries the voucher's whole amount, which
                            // must be printed only once.
                            row.InvNum = s.FormatedNumber;
                            row.InvDate = "";
                            row.DummyDate = date1;
                            if (!String.IsNullOrEmpty(s.ItemName))
                            {
                                // Item lines read "name - quantity X weight X rate", with quantity
                                // rounded to 0 places, weight to 3 and rate to 2.
                                row.Particular = s.ItemName + " - " + Extensions.Round(s.Quantity, 0).ToString() + " X " + Extensions.Round(s.Weight, 3).ToString() + " X " + Extensions.Round(s.Rate, 2).ToString();
                            }
                            else
                            {
                                // Rows without an item, such as a plain receipt, show the entry's
                                // narration instead.
                                row.Particular = s.Narration;
                            }
                        }
                        else
                        {
                            // First line of a voucher: it shows the number, the formatted date and
                            // the amount.
                            row.InvNum = s.FormatedNumber;
                            date = s.Dated.ToString();
                            DateTime convert = Utility.ToDate(int.Parse(date));
                            string date2 = convert.ToString("dd-MMM-yyyy");
                            row.InvDate = date2;
                            row.DummyDate = date2;
                            if (!String.IsNullOrEmpty(s.ItemName))
                            {
                                row.Particular = s.ItemName + " - " + Extensions.Round(s.Quantity, 0).ToString() + " X " + Extensions.Round(s.Weight, 3).IndianCurrency() + " X " + Extensions.Round(s.Rate, 2).IndianCurrency();
                            }
                            else
                            {
                                row.Particular = s.Narration;
                            }
                            // The amount is set only here and on the opening row, so the column
                            // sum counts each voucher once.
                            row.Amount = s.Cr;
                        }
                        // Every row takes the next serial on its own side, including footer and
                        // weight rows added below.
                        row.Serial = serialDr;
                        serialDr++;
                        rowsDr.Add(row);
                        var exp = "";
                        // Fetches this voucher's footer charges in footer order, but only when the
                        // voucher's own ledger has the same name as this ledger. A null VoucherId
                        // is sent as an empty string. The query runs once per printed entry, which
                        // is one database round trip per row.
                        List<ModReportExpenseLedger> expens = db.Query<ModReportExpenseLedger>("SELECT Ledgers.Name AS LedgerName, VoucherFooters.Voucher_Id as VoucherId, VoucherFooters.Name as Expense, Sum(VoucherFooters.Amount) AS Amount FROM(Vouchers LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) INNER JOIN VoucherFooters ON Vouchers.Id = VoucherFooters.Voucher_Id GROUP BY Ledgers.Name, VoucherFooters.Voucher_Id, VoucherFooters.Name, VoucherFooters.Serial HAVING Ledgers.Name = @LedgerName AND Sum(VoucherFooters.Amount) <> 0 And VoucherFooters.Voucher_Id=@VoucherId  ORDER BY VoucherFooters.Serial; ", commandType: CommandType.Text, transaction: null, commandTimeout: null, buffered: true, param: new { LedgerName, VoucherId = s.VoucherId ?? "" }).ToList();
                        // voucherWeights holds at most one row per voucher, so this count is 0 or
                        // 1.
                        int freeWeightCount = voucherWeights.Where(ab => ab.VoucherId == s.VoucherId && ab.FreeWeight != 0).Count();
                        int index = 0;
                        // Joins the footer amounts into one text, rounded to 2 places. Two footers
                        // give "Exp: ", then the first amount, " + ", then the second.
                        for (index = 0; index <= expens.Count - 1; index += 1)
                        {
                            if (exp == "")
                            {
                                decimal? amount = (decimal?)expens[index].Amount;
                                exp = "Exp: " + Extensions.Round(amount.Value, 2).IndianCurrency();
                            }
                            else
                            {
                                decimal? amount = (decimal?)expens[index].Amount;
                                exp = exp + " + " + Extensions.Round(amount.Value, 2).IndianCurrency();
                            }
                        }
                        // The bill number is appended for every type except Receipt and Payment,
                        // even with no footers. exp is then non-empty, and a footer row is still
                        // produced.
                        if (s.Type != "Receipt" && s.Type != "Payment")
                        {
                            exp = exp + " Bill No: " + s.FormatedNumber;
                        }
                        // The vehicle and agent parts are added only when those values are
                        // present.
                        if (!String.IsNullOrEmpty(s.TransportNo))
                        {
                            exp = exp + " Gaadi No: " + s.TransportNo;
                        }
                        if (!String.IsNullOrEmpty(s.Agent))
                        {
                            exp = exp + " Agent: " + s.Agent;
                        }
                        // Counts how many source rows still belong to this voucher on this side.
                        // The footer lines are added only when pending reaches 0, so they follow
                        // the voucher's last item line. On this side the count matches on
                        // FormatedNumber, as on the other side.
                        int referenceCount = Rows.Where(o => o.FormatedNumber == row.InvNum).Count();
                        // For example, a voucher with three item rows all on this side gives
                        // referenceCount 3. After its first and second rows addedCount is 1 and 2,
                        // so pending is 2 and then 1. After the third, pending is 0 and the footer
                        // follows. For the opening row, InvNum is "" and normally no fetched row
                        // has that number, so pending is negative and no footer is added.
                        int addedCount = rowsDr.Where(o => o.InvNum == row.InvNum).Count();
                        int pending = 0;
                        pending = referenceCount - addedCount;
                        // The footer rows are written only after the voucher's last line, and only
                        // when there is footer text to show.
                        if (pending == 0 && exp != "")
                        {
                            // The weight row comes before the expense footer. Its FirstOrDefault
                            // lookups have a match because freeWeightCount found this voucher.
                            if (freeWeightCount > 0)
                            {
                                row = new TFormatLedger();
                                row.InvNum = s.FormatedNumber;
                                decimal TotalOpenWeight = voucherWeights.Where(ab => ab.VoucherId == s.VoucherId).FirstOrDefault().Weight;
                                TotalOpenWeight = Extensions.Round(TotalOpenWeight, 3);
                                decimal TotalFreeWeight = voucherWeights.Where(ab => ab.VoucherId == s.VoucherId).FirstOrDefault().FreeWeight;
                                TotalFreeWeight = Extensions.Round(TotalFreeWeight, 3);
                                decimal TotalLessWeight = voucherWeights.Where(ab => ab.VoucherId == s.VoucherId).FirstOrDefault().LessWeight;
                                TotalLessWeight = Extensions.Round(TotalLessWeight, 3);
                                // The first slot shows the summed Weight, the second the summed
                                // FreeWeight and the result slot the summed LessWeight, each
                                // rounded to 3 places.
                                string totalweight = "OW(" + TotalOpenWeight + ") - LW(" + TotalFreeWeight + ") = " + TotalLessWeight;
                                row.Particular = totalweight;
                                row.Serial = serialDr;
                                serialDr++;
                                rowsDr.Add(row);
                            }
                            // The footer row has a number but no date or amount, so it adds
                            // nothing to the column total.
                            row = new TFormatLedger();
                            row.InvNum = s.FormatedNumber;
                            row.Particular = exp;
                            row.Serial = serialDr;
                            serialDr++;
                            rowsDr.Add(row);
                        }
                        // After a footer, row is the footer row, whose DummyDate was never set.
                        // The next source row is then treated as a new voucher even if its number
                        // matches.
                        lastInvNum = row.InvNum;
                        lastDate = row.DummyDate;
                    }
                    else
                    {
                        // Cr is zero and the amount is not, so the net amount was positive and Dr
                        // holds it. These rows go to the right, debit list under the same rules as
                        // the credit side.
                        TFormatLedger row = new TFormatLedger();
                        string date = s.Dated.ToString();
                        DateTime convert1 = Utility.ToDate(int.Parse(date));
                        string date1 = convert1.ToString("dd-MMM-yyyy");
                        if (s.FormatedNumber == "Opening Balance")
                        {
                            row.InvNum = "";
                            row.InvDate = "";
                            row.DummyDate = "";
                            row.Particular = "Opening Balance";
                            row.Amount = s.Dr;
                        }
                        else if (s.VoucherId != null && s.FormatedNumber == lastInvNum && date1 == lastDate)
                        {
                            row.InvNum = s.FormatedNumber;
                            row.InvDate = "";
                            row.DummyDate = date1;
                            if (!String.IsNullOrEmpty(s.ItemName))
                            {
                                // Continuation lines on this side format weight and rate the same
                                // way as first lines.
                                row.Particular = s.ItemName + " - " + Extensions.Round(s.Quantity, 0).ToString() + " X " + Extensions.Round(s.Weight, 3).IndianCurrency() + " X " + Extensions.Round(s.Rate, 2).IndianCurrency();
                            }
                            else
                            {
                                row.Particular = s.Narration;
                            }
                        }
                        else
                        {
                            row.InvNum = s.FormatedNumber;
                            date = s.Dated.ToString();
                            DateTime convert = Utility.ToDate(int.Parse(date));
                            string date2 = convert.ToString("dd-MMM-yyyy");
                            row.InvDate = date2;
                            row.DummyDate = date2;
                            if (!String.IsNullOrEmpty(s.ItemName))
                            {
                                row.Particular = s.ItemName + " - " + Extensions.Round(s.Quantity, 0).ToString() + " X " + Extensions.Round(s.Weight, 3).IndianCurrency() + " X " + Extensions.Round(s.Rate, 2).IndianCurrency();
                            }
                            else
                            {
                                row.Particular = s.Narration;
                            }
                            row.Amount = s.Dr;
                        }
                        row.Serial = serialCr;
                        serialCr++;
                        rowsCr.Add(row);
                        var exp = "";
                        // The same per-row footer query as on the credit side, keyed by the
                        // voucher's name match.
                        List<ModReportExpenseLedger> expens = db.Query<ModReportExpenseLedger>("SELECT Ledgers.Name AS LedgerName, VoucherFooters.Voucher_Id as VoucherId, VoucherFooters.Name as Expense, Sum(VoucherFooters.Amount) AS Amount FROM(Vouchers LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) INNER JOIN VoucherFooters ON Vouchers.Id = VoucherFooters.Voucher_Id GROUP BY Ledgers.Name, VoucherFooters.Voucher_Id, VoucherFooters.Name, VoucherFooters.Serial HAVING Ledgers.Name = @LedgerName AND Sum(VoucherFooters.Amount) <> 0 And VoucherFooters.Voucher_Id=@VoucherId  ORDER BY VoucherFooters.Serial; ", commandType: CommandType.Text, transaction: null, commandTimeout: null, buffered: true, param: new { LedgerName, VoucherId = s.VoucherId ?? "" }).ToList();
                        int freeWeightCount = voucherWeights.Where(ab => ab.VoucherId == s.VoucherId && ab.FreeWeight != 0).Count();

                        int index = 0;
                        for (index = 0; index <= expens.Count - 1; index += 1)
                        {
                            if (exp == "")
                            {
                                decimal? amount = (decimal?)expens[index].Amount;
                                exp = "Exp: " + Extensions.Round(amount.Value, 2).IndianCurrency();
                            }
                            else
                            {
                                decimal? amount = (decimal?)expens[index].Amount;
                                exp = exp + " + " + Extensions.Round(amount.Value, 2).IndianCurrency();
                            }
                        }
                        if (s.Type != "Receipt" && s.Type != "Payment")
                        {
                            exp = exp + " Bill No: " + s.FormatedNumber;
                        }
                        if (!String.IsNullOrEmpty(s.TransportNo))
                        {
                            exp = exp + " Gaadi No: " + s.TransportNo;
                        }
                        if (!String.IsNullOrEmpty(s.Agent))
                        {
                            exp = exp + " Agent: " + s.Agent;
                        }
                        // Every fetched row with this number counts toward referenceCount. The
                        // footer is added only once as many rows with that number have landed in
                        // rowsCr.
                        int referenceCount = Rows.Where(o => o.FormatedNumber == row.InvNum).Count();
                        int addedCount = rowsCr.Where(o => o.InvNum == row.InvNum).Count();
                        int pending = 0;
                        pending = referenceCount - addedCount;
                        if (pending == 0 && exp != "")
                        {
                            if (freeWeightCount > 0)
                            {
                                row = new TFormatLedger();
                                row.InvNum = s.FormatedNumber;
                                decimal TotalOpenWeight = voucherWeights.Where(ab => ab.VoucherId == s.VoucherId).FirstOrDefault().Weight;
                                TotalOpenWeight = Extensions.Round(TotalOpenWeight, 3);
                                decimal TotalFreeWeight = voucherWeights.Where(ab => ab.VoucherId == s.VoucherId).FirstOrDefault().FreeWeight;
                                TotalFreeWeight = Extensions.Round(TotalFreeWeight, 3);
                                decimal TotalLessWeight = voucherWeights.Where(ab => ab.VoucherId == s.VoucherId).FirstOrDefault().LessWeight;
                                TotalLessWeight = Extensions.Round(TotalLessWeight, 3);
                                string totalweight = "OW(" + TotalOpenWeight + ") - LW(" + TotalFreeWeight + ") = " + TotalLessWeight;
                                row.Particular = totalweight;
                                row.Serial = serialCr;
                                serialCr++;
                                rowsCr.Add(row);
                            }
                            row = new TFormatLedger();
                            row.InvNum = s.FormatedNumber;
                            row.Particular = exp;
                            row.Serial = serialCr;
                            serialCr++;
                            rowsCr.Add(row);
                        }
                        // These values are shared with the credit branch, so the continuation test
                        // compares against whichever side added last.
                        lastInvNum = row.InvNum;
                        lastDate = row.DummyDate;
                    }
                }
                // Body text uses 9-point Arial in normal and bold, and the three heading lines use
                // 12-point bold.
                var normalFont = FontFactory.GetFont("Arial", 9, Font.NORMAL, BaseColor.Black);
                var boldFont = FontFactory.GetFont("Arial", 9, Font.BOLD, BaseColor.Black);
                var HeadFont = FontFactory.GetFont("Arial", 12, Font.BOLD, BaseColor.Black);
                // A4 page with left, right, top and bottom margins of 20, 15, 20 and 20 points.
                Document doc = new Document(PageSize.A4, 20f, 15f, 20f, 20f);
                MemoryStream memoryStream = new MemoryStream();
                // The writer binds the document to the memory stream. It must exist before
                // doc.Open so that the content is written there.
                PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                // Heading: business name, then the ledger name, then the date range, each centred.
                Paragraph paragraph = new Paragraph(BusinessName);
                paragraph.Alignment = Element.ALIGN_CENTER;
                paragraph.Font = HeadFont;
                doc.Add(paragraph);
                paragraph = new Paragraph("Detail Ledger:" + LedgerName); paragraph.Alignment = Element.ALIGN_CENTER;
                paragraph.Font = HeadFont;
                doc.Add(paragraph);
                paragraph = new Paragraph("From : " + Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " To : " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy")); paragraph.Alignment = Element.ALIGN_CENTER;
                paragraph.Font = HeadFont;
                doc.Add(paragraph);
                // Eight columns: each half holds voucher number, amount, date and narration. The
                // left half is credit and the right half is debit.
                PdfPTable table = new PdfPTable(8);
                // These are relative widths, so the first column of each half gets no share. The
                // other columns split the width in the ratio 2.9 : 2.5 : 7.
                float[] widths = new float[8] { 0, 2.9f, 2.5f, 7, 0, 2.9f, 2.5f, 7 };
                table.SetWidths(widths);
                table.SpacingBefore = 20; // Space before table
                // A4 is 595 points wide, and 595 - 20 - 15 leaves exactly 560 between the margins.
                // Locking the width keeps it fixed.
                table.TotalWidth = 560;
                table.LockedWidth = true;
                // Header row. The blank cells sit above the number columns.
                table.AddCell("");
                table.AddCell("Credit");
                table.AddCell("Date");
                table.AddCell("Narration");
                table.AddCell("");
                table.AddCell("Debit");
                table.AddCell("Date");
                table.AddCell("Narration");
                rowsDr = rowsDr.OrderBy(s => s.InvDate).ToList();
                rowsCr = rowsCr.OrderBy(s => s.InvDate).ToList();
                // The loop runs to the longer list, and the shorter side is padded with empty
                // cells. On equal counts the else branch runs.
                if ((rowsDr.Count()) > (rowsCr.Count()))
                {
                    // Rows are fetched by Serial, not by position, so the printed order is the
                    // order in which rows were added.
                    int i = 1;
                    while (i <= rowsDr.Count())
                    {
                        // Serials 1..Count are all present, so every i in this loop finds a row.
                        var row = rowsDr.Where(o => o.Serial == i).FirstOrDefault();
                        var cell = new PdfPCell(new Phrase(row.InvNum, boldFont));
                        // Alignment 2 is right in iText and 0 is left: numbers and amounts sit
                        // right, dates and text sit left.
                        cell.HorizontalAlignment = 2;
                        table.AddCell(cell);
                        // Continuation, footer and weight rows hold 0, so their amount cell is
                        // left blank.
                        cell = new PdfPCell(new Phrase(row.Amount != 0 ? Extensions.Round(row.Amount, 2).IndianCurrency() : "", normalFont));
                        cell.HorizontalAlignment = 2;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(row.InvDate, normalFont));
                        cell.HorizontalAlignment = 0;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(row.Particular, normalFont));
                        cell.HorizontalAlignment = 0;
                        table.AddCell(cell);
                        // Each table row needs all eight cells. When the debit side has run out,
                        // four empty cells keep the columns aligned.
                        if (rowsCr.Where(o => o.Serial == i).Count() > 0)
                        {
                            row = rowsCr.Where(o => o.Serial == i).FirstOrDefault();
                            cell = new PdfPCell(new Phrase(row.InvNum, boldFont));
                            cell.HorizontalAlignment = 2;
                            table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(row.Amount != 0 ? Extensions.Round(row.Amount, 2).IndianCurrency() : "", normalFont));
                            cell.HorizontalAlignment = 2;
                            table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(row.InvDate, normalFont));
                            cell.HorizontalAlignment = 0;
                            table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(row.Particular, normalFont));
                            cell.HorizontalAlignment = 0;
                            table.AddCell(cell);
                        }
                        else
                        {
                            table.AddCell("");
                            table.AddCell("");
                            table.AddCell("");
                            table.AddCell("");
                        }
                        i++;
                    }
                }
                else
                {
                    // Here rowsCr is at least as long, so the left side is the one that may need
                    // padding.
                    int i = 1;
                    while (i <= rowsCr.Count())
                    {
                        if (rowsDr.Where(o => o.Serial == i).Count() > 0)
                        {
                            var row = rowsDr.Where(o => o.Serial == i).FirstOrDefault();
                            var cell = new PdfPCell(new Phrase(row.InvNum, boldFont));
                            cell.HorizontalAlignment = 2;
                            table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(row.Amount != 0 ? Extensions.Round(row.Amount, 2).IndianCurrency() : "", normalFont));
                            cell.HorizontalAlignment = 2;
                            table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(row.InvDate, normalFont));
                            cell.HorizontalAlignment = 0;
                            table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(row.Particular, normalFont));
                            cell.HorizontalAlignment = 0;
                            table.AddCell(cell);
                        }
                        else
                        {
                            table.AddCell("");
                            table.AddCell("");
                            table.AddCell("");
                            table.AddCell("");
                        }
                        // i never exceeds rowsCr's count, so this lookup always finds a row.
                        var row1 = rowsCr.Where(o => o.Serial == i).FirstOrDefault();
                        var cell1 = new PdfPCell(new Phrase(row1.InvNum, boldFont));
                        cell1.HorizontalAlignment = 2;
                        table.AddCell(cell1);
                        cell1 = new PdfPCell(new Phrase(row1.Amount != 0 ? Extensions.Round(row1.Amount, 2).IndianCurrency() : "", normalFont));
                        cell1.HorizontalAlignment = 2;
                        table.AddCell(cell1);
                        cell1 = new PdfPCell(new Phrase(row1.InvDate, normalFont));
                        cell1.HorizontalAlignment = 0;
                        table.AddCell(cell1);
                        cell1 = new PdfPCell(new Phrase(row1.Particular, normalFont));
                        cell1.HorizontalAlignment = 0;
                        table.AddCell(cell1);
                        i++;
                    }
                }
                // Totals row: the credit sum sits under the left amount column and the debit sum
                // under the right one. The blanks fill the remaining six cells.
                table.AddCell("");
                var cell3 = new PdfPCell(new Phrase(Extensions.Round(rowsDr.Sum(o => o.Amount), 2).IndianCurrency(), boldFont));
                cell3.HorizontalAlignment = 2;
                table.AddCell(cell3);
                table.AddCell("");
                table.AddCell("");
                table.AddCell("");
                cell3 = new PdfPCell(new Phrase(Extensions.Round(rowsCr.Sum(o => o.Amount), 2).IndianCurrency(), boldFont));
                cell3.HorizontalAlignment = 2;
                table.AddCell(cell3);
                table.AddCell("");
                table.AddCell("");
                // The totals are summed again here for the closing balance comparison.
                decimal drTotal = rowsDr.Sum(o => o.Amount);
                decimal crTotal = rowsCr.Sum(o => o.Amount);
                string finalbal = "Closing Balance: ";
                // For example, a credit total of 1500 against a debit total of 1000 prints 500 Cr.
                // Equal totals fall to the else branch and print 0 Dr.
                if (drTotal > crTotal)
                {
                    finalbal = finalbal + Extensions.Round(drTotal - crTotal, 2).IndianCurrency() + " Cr.";
                }
                else
                {
                    finalbal = finalbal + Extensions.Round(crTotal - drTotal, 2).IndianCurrency() + " Dr.";
                }
                // The closing balance sits in the left narration column, and the right half is
                // left empty.
                table.AddCell("");
                table.AddCell("");
                table.AddCell("");
                cell3 = new PdfPCell(new Phrase(finalbal, boldFont));
                cell3.HorizontalAlignment = 0;
                table.AddCell(cell3);
                table.AddCell("");
                table.AddCell("");
                table.AddCell("");
                table.AddCell("");
                doc.Add(table);
                // Keeps the memory stream open when the document closes. doc.Close flushes the
                // remaining PDF content into it.
                writer.CloseStream = false;
                doc.Close();

                // The finished PDF bytes are returned to the caller.
                var content = memoryStream.ToArray();
                return content;
            }
        }

        #endregion
    }
}
