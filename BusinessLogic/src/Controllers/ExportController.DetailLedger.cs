/*
 * Builds a two-sided ledger statement for one ledger over a date range and returns it as PDF
 * bytes. A single SQL query returns an opening-balance row followed by the ledger's entries in the
 * range, with one row per voucher item. A loop splits these rows by sign into two lists: credit
 * amounts go to Dr and debit amounts go to Cr. Each list gets its own serial counter, and footer
 * lines with expenses, weights, transport and agent are added after the last row of each voucher.
 * The PDF step then pairs the two lists row by row by serial number into an eight-column table and
 * adds totals and a closing balance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web.Http;
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// FromDate and ToDate are integer dates compared directly against AccountsBooks.Dated and
        /// converted for display by Utility.ToDate. Mode selects which flag column of AccountsBooks
        /// must be 1. ID is the ledger id; null is sent as an empty string.
        /// </summary>
        public byte[] DetailLedger(int FromDate, int ToDate, string Mode, string ID)
        {
            string BusinessName, LedgerName;
            // All queries in this method share this one connection, whose string comes from the
            // request. The connection is disposed only after the PDF has been written.
            using (IDbConnection Con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The ledger name is used in the report heading and also as the @LedgerName filter
                // of the per-row footer query.
                LedgerName = Con.ExecuteScalar<string>("SELECT Name FROM Ledgers WHERE Id = @ID;", new { ID = ID ?? "" }).ToString();
                // Mode is mapped to a column name, so "Business" becomes A, "Personal" becomes B
                // and "Mix" becomes AB. Only these three values get past the check below, which
                // runs before Mode is concatenated into the SQL text.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    throw new ArgumentException("Invalid mode", nameof(Mode));
                }
                // The first SELECT sums every entry dated before FromDate into a single 'Opening
                // Balance' row with SerialNo -1. The second SELECT lists entries from FromDate to
                // ToDate inclusive with SerialNo 0. Both halves keep only rows with no voucher or
                // with voucher Status > 0. The outer query joins item lines, items, the voucher
                // and its agent ledger, so a voucher with three item lines yields three rows. It
                // splits the net amount into Dr for positive amounts and Cr for the negated
                // negative ones; for example, -1500 gives Dr 0 and Cr 1500.
                var r = Con.Query<ModReportAccountLedger>(
                    "SELECT Led.VoucherId, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration, Led.Type, iif(sum(Led.Amount)>0,sum(Led.Amount),0) as Dr, iif(sum(Led.Amount)<0,-1*sum(Led.Amount),0) as Cr,sum(Led.Amount) as Amount,  Led.SerialNo, Led.ReferenceNumber,Items.Name as ItemName,Vouchermetas.Quantity ,Vouchermetas.Rate, Vouchermetas.weight, Vouchermetas.Serial, Vouchermetas.LessWeight,Vouchers.TransportVehicleNumber as TransportNo,Ledgers.Name as Agent FROM(((((SELECT    " +
                    @" '' as LedgerId, 20211101 as dated, 'Opening Balance' as FormatedNumber, '' as VoucherId, '' as Narration, '' as ReferenceNumber, '' as Type, '' as Ledger, sum(AccountsBooks.Amount) AS Amount, -1 as SerialNo " +
                    @" FROM(AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE " +
                    @" AccountsBooks.Ledger_Id = @ID " +
                    @"  AND AccountsBooks.Dated < " + FromDate +
                    @" AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) " +
                    @"AND AccountsBooks." + Mode + " = 1 " +
                    @" Union all " +
                    @"SELECT AccountsBooks.Ledger_Id AS LedgerId, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, IIf(AccountsBooks.Narration Is Null, '', AccountsBooks.Narration) AS Narration, AccountsBooks.ReferenceNumber AS ReferenceNumber, VoucherGroups.Alias AS Type,AccountsBooks.OppositeLedger_Id AS Ledger, Sum(AccountsBooks.Amount) AS Amount, 0 as SerialNo FROM(((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id GROUP BY AccountsBooks.OppositeLedger_Id, AccountsBooks.Ledger_Id, AccountsBooks.Dated, AccountsBooks.ReferenceNumber,Vouchers.FormatedNumber, AccountsBooks.VoucherId, VoucherGroups.Alias, Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, AccountsBooks.Ledger_Id, AccountsBooks." + Mode + @", Vouchers.Status, AccountsBooks.Narration HAVING " +
                    @" AccountsBooks.Ledger_Id = @ID AND(AccountsBooks.Dated >= " + FromDate + "" +
                    @"  And AccountsBooks.Dated <= " + ToDate + ")" +
                    @"  AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + " = 1" +
                    @" )" +
                    @"  AS Led  LEFT JOIN Vouchermetas ON Led.VoucherId = Vouchermetas.VoucherId) LEFT JOIN Items ON VOUCHERMETAS.ItemId = Items.id)  LEFT JOIN Vouchers ON Led.VoucherId = Vouchers.Id)" +
                    "     LEFT JOIN Ledgers ON Vouchers.Agent = Ledgers.Id) " +
                    "Group By " +
                    " Led.VoucherId, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration, Led.Type, Led.SerialNo, Led.ReferenceNumber, Items.Name, Vouchermetas.Quantity, Vouchermetas.Rate, Vouchermetas.weight, Vouchermetas.Serial, Vouchermetas.LessWeight,Vouchers.TransportVehicleNumber ,Ledgers.Name " +
                    " Order by Led.Dated,Led.VoucherId, Vouchermetas.Serial ", new { ID = ID ?? "" },
                    commandType: CommandType.Text, transaction: null, buffered: true, commandTimeout: null).ToList();


                // The first business name becomes the centred title line of the PDF.
                BusinessName = Con
                    .ExecuteScalar<string>("SELECT top 1 Businesses.Name  AS FirstOfName FROM Businesses;").ToString();

                // Per-voucher totals of weight, free weight and less weight, for vouchers whose
                // weight sum is not zero. GROUP BY gives at most one row per voucher. The query
                // runs once and is filtered in memory for each ledger row.
                var wr = Con.Query<dynamic>(
                    "SELECT VoucherMetas.VoucherId, Sum(VoucherMetas.Weight) AS Weight, Sum(VoucherMetas.FreeWeight) AS FreeWeight, Sum(VoucherMetas.LessWeight) AS LessWeight FROM VoucherMetas GROUP BY VoucherMetas.VoucherId HAVING(((Sum(VoucherMetas.Weight)) <> 0))",
                    IsolationLevel.ReadUncommitted,
                    commandType: CommandType.Text, transaction: null, buffered: true, commandTimeout: null).ToList();
                // Dr collects rows with a credit amount and is printed under the "Credit" header.
                // Cr collects rows with a debit amount and is printed under "Debit".
                var Dr = new List<TFormatLedger>();
                var Cr = new List<TFormatLedger>();
                // Each side numbers its rows 1, 2, 3 and so on without gaps, including footer
                // rows. The PDF step relies on this to find the row for serial i on each side.
                var i1 = 1;
                var i2 = 1;
                // These hold the voucher id, number and display date of the previous row on either
                // side. A following row with the same three values is shown as a continuation
                // line.
                string Voucherid = "";
                string InvNo = "", InvDate = "";
                // Rows with a zero amount are skipped. OrderBy is stable, so sorting on SerialNo
                // moves the opening balance (-1) to the top and keeps the SQL date and voucher
                // order for all other rows.
                foreach (var o in r.Where(o => o.Amount != 0).OrderBy(o => o.SerialNo))
                {
                    // A nonzero Cr sends the row to the Dr list. Otherwise, since Amount is not
                    // zero, Dr is nonzero and the row goes to the Cr list.
                    if (o.Cr != 0)
                    {
                        var s = new TFormatLedger();
                        // dateText is compared with InvDate, the previous row's display date, to
                        // decide whether this row continues the same voucher.
                        var dateText = Utility.ToDate(int.Parse(o.Dated.ToString())).ToString("dd-MMM-yyyy");
                        if (o.FormatedNumber == "Opening Balance")
                        {
                            s.InvNum = "";
                            s.InvDate = "";
                            s.Particular = "Opening Balance";
                            s.DummyDate = "";
                            s.Viid = "";
                            s.Amount = o.Cr;
                        }
                        else if (o.VoucherId != null && o.FormatedNumber == InvNo && dateText == InvDate && o.VoucherId == Voucherid)
                        {
                            s.InvNum = o.FormatedNumber;
                            s.InvDate = "";
                            s.DummyDate = dateText;
                            s.Viid = o.VoucherId;
                            if (!string.IsNullOrEmpty(o.ItemName))
                            {
                                // An item row reads "name - quantity X weight X rate", rounded to
                                // 0, 3 and 2 places.
                                s.Particular = o.ItemName + " - " + o.Quantity.Round(0) + " X " + o.Weight.Round(3) +
                                               " X " + o.Rate.Round(2);
                            }
                            else
                            {
                                s.Particular = o.Narration;
                            }
                        }
                        else
                        {
                            // This is the first row of a voucher, or any row whose number, date or
                            // id differs from the previous row. It shows the number, date and
                            // amount.
                            s.InvNum = o.FormatedNumber;
                            s.Viid = o.VoucherId;
                            var ud = Utility.ToDate(int.Parse(o.Dated.ToString())).ToString("dd-MMM-yyyy");
                            s.InvDate = ud;
                            s.DummyDate = ud;
                            if (!string.IsNullOrEmpty(o.ItemName))
                            {
                                s.Particular = o.ItemName + " - " + o.Quantity.Round(0) + " X " +
                                               o.Weight.Round(3).IndianCurrency() + " X " +
                                               o.Rate.Round(2).IndianCurrency();
                            }
                            else
                            {
                                s.Particular = o.Narration;
                            }

                            s.Amount = o.Cr;
                        }

                        // The serial is taken before any footer rows, so footers always follow
                        // their voucher's rows on the same side.
                        s.Serial = i1;
                        i1++;
                        Dr.Add(s);
                        var temp = "";
                        // This query runs once per ledger row and fetches the nonzero footer
                        // amounts of this voucher. It is restricted to vouchers whose own ledger
                        // has the report ledger's name and ordered by footer serial.
                        var exp = Con.Query<ModReportExpenseLedger>(
                            "SELECT Ledgers.Name AS LedgerName, VoucherFooters.Voucher_Id as VoucherId, VoucherFooters.Name as Expense, Sum(VoucherFooters.Amount) AS Amount FROM(Vouchers LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) INNER JOIN VoucherFooters ON Vouchers.Id = VoucherFooters.Voucher_Id GROUP BY Ledgers.Name, VoucherFooters.Voucher_Id, VoucherFooters.Name, VoucherFooters.Serial HAVING Ledgers.Name = @LedgerName AND Sum(VoucherFooters.Amount) <> 0 And VoucherFooters.Voucher_Id=@VoucherId  ORDER BY VoucherFooters.Serial; ",
                            new { LedgerName, VoucherId = o.VoucherId ?? "" }, commandType: CommandType.Text, transaction: null, buffered: true,
                            commandTimeout: null).ToList();
                        // Because wr has at most one row per voucher, this count is either 0 or 1.
                        // It is 1 only when the voucher has a nonzero free weight.
                        var freeWeightCount = wr.Where(ab => ab.VoucherId == o.VoucherId && ab.FreeWeight != 0).Count();
                        for (var i = 0; i <= exp.Count - 1; i++)
                        {
                            if (temp == "")
                            {
                                // Footer amounts are joined as "Exp: a + b + c". With no footer
                                // amounts, temp stays empty at this point.
                                temp = "Exp: " + exp[i].Amount.Round(2).IndianCurrency();
                            }
                            else
                            {
                                temp = temp + " + " + exp[i].Amount.Round(2).IndianCurrency();
                            }
                        }

                        // Every type other than Receipt and Payment adds the voucher number. The
                        // opening-balance row has an empty Type, so it also gets " Bill No:
                        // Opening Balance" here.
                        if (o.Type != "Receipt" & o.Type != "Payment")
                        {
                            temp = temp + " Bill No: " + o.FormatedNumber;
                        }

                        if (!string.IsNullOrEmpty(o.TransportNo))
                        {
                            temp = temp + " Gaadi No: " + o.TransportNo;
                        }

                        if (!string.IsNullOrEmpty(o.Agent))
                        {
                            temp = temp + " Agent: " + o.Agent;
                        }
                          // referenceCount counts result rows whose FormatedNumber equals this voucher
                          // number, and addedCount counts rows already on this side with it. The footer
                          // lines are added only when the two are equal and there is footer text.
                          var referenceCount = r.Where(o => o.FormatedNumber == s.InvNum).Count();
                          var addedCount = Dr.Where(o => o.InvNum == s.InvNum).Count();
                          var pending=0;
                          // For example, a voucher with three item rows on this side gives pending
                          // 2, then 1, then 0, so the footer is added once after the third row.
                          // The opening-balance row has InvNum "", so pending is negative unless
                          // some result row has an empty FormatedNumber, and it gets no footer.
                          pending = referenceCount - addedCount;
                        if (pending == 0 & temp != "")
                        {
                            // When the voucher has a free weight, a line in the form "OW(weight) -
                            // LW(free weight) = less weight" is added before the expense text.
                            if (freeWeightCount > 0)
                            {
                                s = new TFormatLedger();
                                s.InvNum = o.FormatedNumber;
                                // FirstOrDefault returns null when the voucher has no weight row.
                                // freeWeightCount > 0 guarantees a row exists here.
                                decimal OW = wr.Where(ab => ab.VoucherId == o.VoucherId).FirstOrDefault().Weight;
                                OW = OW.Round(3);
                                decimal LW = wr.Where(ab => ab.VoucherId == o.VoucherId).FirstOrDefault().FreeWeight;
                                LW = LW.Round(3);
                                decimal NW = wr.Where(ab => ab.VoucherId == o.VoucherId).FirstOrDefault().LessWeight;
                                NW = NW.Round(3);
                                var tmp = "OW(" + OW.ToString() + ") - LW(" + LW.ToString() + ") = " + NW.ToString();
                                s.Particular =  tmp;
                                s.Serial = i1;
                                i1++;
                                Dr.Add(s);
                            }
                                // The footer text becomes its own row with no amount, using the
                                // next serial on this side.
                                s = new TFormatLedger();
                            s.InvNum = o.FormatedNumber;
                            s.Particular = temp;
                            s.Serial = i1;
                            i1++;
                            Dr.Add(s);
                        }
                        // After a footer has been added, s is that footer row, whose DummyDate and
                        // Viid are not set here. The next row therefore does not match as a
                        // continuation.
                        InvNo = s.InvNum;
                        InvDate = s.DummyDate;
                        Voucherid = s.Viid;
                    }
                    else
                    {
                        // This mirrors the branch above for debit amounts. Rows go to the Cr list
                        // with their own i2 serials, and their amount is taken from o.Dr.
                        var s = new TFormatLedger();
                        var dateText = Utility.ToDate(int.Parse(o.Dated.ToString())).ToString("dd-MMM-yyyy");
                        if (o.FormatedNumber == "Opening Balance")
                        {
                            s.InvNum = "";
                            s.InvDate = "";
                            s.DummyDate = "";
                            s.Viid = "";
                            s.Particular = "Opening Balance";
                            s.Amount = o.Dr;
                        }
                        else if (o.VoucherId != null && o.FormatedNumber == InvNo && dateText == InvDate && o.VoucherId == Voucherid)
                        {
                            s.InvNum = o.FormatedNumber;
                            s.Viid = o.VoucherId;
                            s.InvDate = "";
                            s.DummyDate = dateText;
                            if (!string.IsNullOrEmpty(o.ItemName))
                            {
                                s.Particular = o.ItemName + " - " + o.Quantity.Round(0) + " X " +
                                               o.Weight.Round(3).IndianCurrency() + " X " + o.Rate.Round(2)
                                                   .IndianCurrency();
                            }
                            else
                            {
                                s.Particular = o.Narration;
                            }
                        }
                        else
                        {
                            s.InvNum = o.FormatedNumber;
                            s.Viid = o.VoucherId;
                            var ud = Utility.ToDate(int.Parse(o.Dated.ToString())).ToString("dd-MMM-yyyy");
                            s.InvDate = ud;
                            s.DummyDate = ud;
                            if (!string.IsNullOrEmpty(o.ItemName))
                            {
                                s.Particular = o.ItemName + " - " + o.Quantity.Round(0) + " X " +
                                               o.Weight.Round(3).IndianCurrency() + " X " +
                                               o.Rate.Round(2).IndianCurrency();
                            }
                            else
                            {
                                s.Particular = o.Narration;
                            }

                            s.Amount = o.Dr;
                        }

                        s.Serial = i2;
                        i2++;
                        Cr.Add(s);
                        var temp = "";
                         // This is the same footer query as on the other side, again run once per
                         // row.
                         var exp = Con.Query<ModReportExpenseLedger>(
                            "SELECT Ledgers.Name AS LedgerName, VoucherFooters.Voucher_Id as VoucherId, VoucherFooters.Name as Expense, Sum(VoucherFooters.Amount) AS Amount FROM(Vouchers LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) INNER JOIN VoucherFooters ON Vouchers.Id = VoucherFooters.Voucher_Id GROUP BY Ledgers.Name, VoucherFooters.Voucher_Id, VoucherFooters.Name, VoucherFooters.Serial HAVING Ledgers.Name = @LedgerName AND Sum(VoucherFooters.Amount) <> 0 And VoucherFooters.Voucher_Id=@VoucherId  ORDER BY VoucherFooters.Serial; ",
                            new { LedgerName, VoucherId = o.VoucherId ?? "" }, commandType: CommandType.Text, transaction: null, buffered: true,
                            commandTimeout: null).ToList();
                         var freeWeightCount = wr.Where(ab => ab.VoucherId == o.VoucherId && ab.FreeWeight != 0).Count();
                        for (var i = 0; i <= exp.Count - 1; i++)
                        {
                            if (temp == "")
                            {
                                temp = "Exp: " + exp[i].Amount.Round(2).IndianCurrency();
                            }
                            else
                            {
                                temp = temp + " + " + exp[i].Amount.Round(2).IndianCurrency();
                            }
                        }

                        if (o.Type != "Receipt" & o.Type != "Payment")
                        {
                            temp = temp + " Bill No: " + o.FormatedNumber;
                        }

                        if (!string.IsNullOrEmpty(o.TransportNo))
                        {
                            temp = temp + " Gaadi No: " + o.TransportNo;
                        }

                        if (!string.IsNullOrEmpty(o.Agent))
                        {
                            temp = temp + " Agent: " + o.Agent;
                        }
                        // This side matches on FormatedNumber, as the credit side does.
                        var referenceCount = r.Where(o => o.FormatedNumber == s.InvNum).Count();
                          var addedCount = Cr.Where(o => o.InvNum == s.InvNum).Count();
                          var pending=0;
                          pending = referenceCount - addedCount;
                        // Pending is counted against the Cr list only, so rows of the same voucher
                        // number on the other side do not delay this side's footer.
                        if (pending == 0 & temp != "")
                        {
                            if (freeWeightCount > 0)
                            {
                                s = new TFormatLedger();
                                s.InvNum = o.FormatedNumber;
                                decimal OW = wr.Where(ab => ab.VoucherId == o.VoucherId).FirstOrDefault().Weight;
                                OW = OW.Round(3);
                                decimal LW = wr.Where(ab => ab.VoucherId == o.VoucherId).FirstOrDefault().FreeWeight;
                                LW = LW.Round(3);
                                decimal NW = wr.Where(ab => ab.VoucherId == o.VoucherId).FirstOrDefault().LessWeight;
                                NW = NW.Round(3);
                                var tmp = "OW(" + OW.ToString() + ") - LW(" + LW.ToString() + ") = " + NW.ToString();
                                s.Particular =  tmp;
                                s.Serial = i2;
                                i2++;
                                Cr.Add(s);
                            }


                            s = new TFormatLedger();
                            s.InvNum = o.FormatedNumber;
                            s.Particular = temp;
                            s.Serial = i2;
                            i2++;
                            Cr.Add(s);
                        }

                        // The previous-row key is shared by both sides, so a row continues a
                        // voucher only if the row just before it, on either side, had the same
                        // key.
                        InvNo = s.InvNum;
                        InvDate = s.DummyDate;
                        Voucherid = s.Viid;
                    }
                }

                Font normal = FontFactory.GetFont("Arial", 9, Font.NORMAL, BaseColor.Black);
                Font bold = FontFactory.GetFont("Arial", 9, Font.BOLD, BaseColor.Black);
                Font bold1 = FontFactory.GetFont("Arial", 12, Font.BOLD, BaseColor.Black);

                // The page is A4 with left, right, top and bottom margins of 20, 15, 20 and 20
                // points.
                Document doc = new Document(PageSize.A4, 20, 15, 20, 20);
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The writer sends the document into memoryStream, which is read back as a
                    // byte array at the end.
                    PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);

                    doc.Open();

                    Paragraph intro = new Paragraph(BusinessName);
                    intro.Alignment = Element.ALIGN_CENTER;
                    intro.Font = bold1;
                    doc.Add(intro);

                    intro = new Paragraph("Detail Ledger:" + LedgerName);
                    intro.Alignment = Element.ALIGN_CENTER;
                    intro.Font = bold1;
                    doc.Add(intro);

                    // The heading prints the requested date range, converted with Utility.ToDate
                    // in the same format as the row dates.
                    intro = new Paragraph("From : " + Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " To : " +
                                          Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"));
                    intro.Alignment = Element.ALIGN_CENTER;
                    intro.Font = bold1;
                    doc.Add(intro);
                    // Each table row has four cells for the Dr list (number, amount, date,
                    // particulars) followed by four for the Cr list.
                    PdfPTable table = new PdfPTable(8);
                    // Relative widths of 0 give the voucher-number columns no visible width. A
                    // cell is still added for them so every row keeps eight cells.
                    var widths = new float[] {0, 2.9f, 2.5f, 7f, 0, 2.9f, 2.5f, 7f};

                    table.SetWidths(widths);
                    table.SpacingBefore = 20;
                    table.TotalWidth = 560f;
                    table.LockedWidth = true;
                    table.AddCell("");
                    table.AddCell("Credit");
                    table.AddCell("Date");
                    table.AddCell("Narration");
                    table.AddCell("");
                    table.AddCell("Debit");
                    table.AddCell("Date");
                    table.AddCell("Narration");
                    Dr = Dr.OrderBy(s => s.InvDate).ToList();
                    Cr = Cr.OrderBy(s => s.InvDate).ToList();
                    // The loop runs up to the longer list's count. Row i pairs serial i from Dr
                    // with serial i from Cr, and the shorter side is filled with four empty cells.
                    // When the counts are equal, the second branch is taken.
                    if (Dr.Count() > Cr.Count())
                    {
                        for (var i = 1; i <= Dr.Count(); i++)
                        {
                            // Serials run 1 to Count without gaps, so i up to Dr.Count always
                            // finds a row here.
                            var s = Dr.Where(o => o.Serial == i).FirstOrDefault();
                            var cell = new PdfPCell(new Phrase(s.InvNum, bold));
                            cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                            table.AddCell(cell);
                            // A zero amount, as on continuation and footer rows, prints as an
                            // empty cell.
                            cell = new PdfPCell(new Phrase(s.Amount != 0 ? s.Amount.Round(2).IndianCurrency() : "",
                                normal));
                            cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                            table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(s.InvDate, normal));
                            cell.HorizontalAlignment = Element.ALIGN_LEFT;
                            table.AddCell(cell);
                            cell = new PdfPCell(new Phrase(s.Particular, normal));
                            cell.HorizontalAlignment = Element.ALIGN_LEFT;
                            table.AddCell(cell);
                            // Serials beyond Cr.Count have no match, and those rows get empty
                            // debit cells.
                            if (Cr.Where(o => o.Serial == i).Count() > 0)
                            {
                                s = Cr.Where(o => o.Serial == i).FirstOrDefault();
                                cell = new PdfPCell(new Phrase(s.InvNum, bold));
                                cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                table.AddCell(cell);
                                cell = new PdfPCell(new Phrase(s.Amount != 0 ? s.Amount.Round(2).IndianCurrency() : "",
                                    normal));
                                cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                table.AddCell(cell);
                                cell = new PdfPCell(new Phrase(s.InvDate, normal));
                                cell.HorizontalAlignment = Element.ALIGN_LEFT;
                                table.AddCell(cell);
                                cell = new PdfPCell(new Phrase(s.Particular, normal));
                                cell.HorizontalAlignment = Element.ALIGN_LEFT;
                                table.AddCell(cell);
                            }
                            else
                            {
                                table.AddCell("");
                                table.AddCell("");
                                table.AddCell("");
                                table.AddCell("");
                            }
                        }
                    }
                    else
                    {
                        for (var i = 1; i <= Cr.Count(); i++)
                        {
                            // When Cr is as long as or longer than Dr, the Dr side may run out
                            // first and is then padded.
                            if (Dr.Where(o => o.Serial == i).Count() > 0)
                            {
                                var s = Dr.Where(o => o.Serial == i).FirstOrDefault();
                                var cell = new PdfPCell(new Phrase(s.InvNum, bold));
                                cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                table.AddCell(cell);
                                cell = new PdfPCell(new Phrase(s.Amount != 0 ? s.Amount.Round(2).IndianCurrency() : "",
                                    normal));
                                cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                table.AddCell(cell);
                                cell = new PdfPCell(new Phrase(s.InvDate, normal));
                                cell.HorizontalAlignment = Element.ALIGN_LEFT;
                                table.AddCell(cell);
                                cell = new PdfPCell(new Phrase(s.Particular, normal));
                                cell.HorizontalAlignment = Element.ALIGN_LEFT;
                                table.AddCell(cell);
                            }
                            else
                            {
                                table.AddCell("");
                                table.AddCell("");
                                table.AddCell("");
                                table.AddCell("");
                            }
                            // Here i never exceeds Cr.Count, so a Cr row with this serial exists.
                            var ss = Cr.Where(o => o.Serial == i).FirstOrDefault();
                            var cells = new PdfPCell(new Phrase(ss.InvNum, bold));
                            cells.HorizontalAlignment = Element.ALIGN_RIGHT;
                            table.AddCell(cells);
                            cells = new PdfPCell(new Phrase(ss.Amount != 0 ? ss.Amount.Round(2).IndianCurrency() : "",
                                normal));
                            cells.HorizontalAlignment = Element.ALIGN_RIGHT;
                            table.AddCell(cells);
                            cells = new PdfPCell(new Phrase(ss.InvDate, normal));
                            cells.HorizontalAlignment = Element.ALIGN_LEFT;
                            table.AddCell(cells);
                            cells = new PdfPCell(new Phrase(ss.Particular, normal));
                            cells.HorizontalAlignment = Element.ALIGN_LEFT;
                            table.AddCell(cells);
                        }
                    }

                    // The totals row places the Dr total in the Credit column and the Cr total in
                    // the Debit column, with empty cells around each.
                    table.AddCell("");
                    var cell1 = new PdfPCell(new Phrase(Dr.Sum(o => o.Amount).Round(2).IndianCurrency(), bold));
                    cell1.HorizontalAlignment = Element.ALIGN_RIGHT;
                    table.AddCell(cell1);
                    table.AddCell("");
                    table.AddCell("");
                    table.AddCell("");
                    cell1 = new PdfPCell(new Phrase(Cr.Sum(o => o.Amount).Round(2).IndianCurrency(), bold));
                    cell1.HorizontalAlignment = Element.ALIGN_RIGHT;
                    table.AddCell(cell1);
                    table.AddCell("");
                    table.AddCell("");
                    // Only first rows of vouchers and the opening balance carry amounts, so these
                    // sums count each voucher once.
                    var d1 = Dr.Sum(o => o.Amount);
                    var d2 = Cr.Sum(o => o.Amount);
                    var t1 = "Closing Balance: ";
                    // d1 is the credit total and d2 the debit total. For example, credits of 5000
                    // and debits of 3200 give "Closing Balance: 1800 Cr.", after rounding and
                    // IndianCurrency formatting. Equal totals fall to the else branch and print a
                    // zero balance marked "Dr.".
                    if (d1 > d2)
                    {
                        t1 = t1 + (d1 - d2).Round(2).IndianCurrency() + " Cr.";
                    }
                    else
                    {
                        t1 = t1 + (d2 - d1).Round(2).IndianCurrency() + " Dr.";
                    }

                    // The closing balance goes in the Dr side's particulars column, and the rest
                    // of the row is filled with empty cells.
                    table.AddCell("");
                    table.AddCell("");
                    table.AddCell("");
                    cell1 = new PdfPCell(new Phrase(t1, bold));
                    cell1.HorizontalAlignment = Element.ALIGN_LEFT;
                    table.AddCell(cell1);
                    table.AddCell("");
                    table.AddCell("");
                    table.AddCell("");
                    table.AddCell("");

                    doc.Add(table);

                    // With CloseStream false, doc.Close finishes the PDF but leaves memoryStream
                    // open to be read. The using block disposes it afterwards.
                    writer.CloseStream = false;
                    doc.Close();
                    // The bytes are copied out before the stream and the connection are disposed.
                    byte[] data = memoryStream.ToArray();
                    return data;
                }
            }
        }
    }
}
