/*
 * Builds a JSON day report of Sale and Purchase vouchers for one date, filtered by a Business,
 * Personal or Mix flag column. One SQL query sums each voucher's ledger postings into debit and
 * credit totals. The rows are then split four ways: by which side is positive, and by whether the
 * ledger is the voucher's own party ledger. Party rows pull in the voucher's item lines and
 * non-zero sundry footers through two further queries per voucher, while other rows become single
 * expense lines. All lines collect in one Details list in the order credit vouchers, credit
 * expenses, debit vouchers, debit expenses, and that list is serialized into the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Data.SqlClient;
using Dapper;
using Newtonsoft.Json;
using System.Web.Http.Cors;
using System.Net.Mail;
using RestSharp;
using iTextSharp.text;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
        /// <summary>
        /// OnDate is compared directly with AccountsBooks.Dated, so it must use that column's
        /// integer encoding. Mode must not be null, since Replace is called on it straight away. A
        /// day with no matching postings gives an empty JSON array.
        /// </summary>
        public HttpResponseMessage PurchaNakal(int OnDate, string Mode)
        {
            // The connection string comes from the incoming request. The one connection is reused
            // for the summary query and every per-voucher query below, and is disposed when the
            // using block ends.
            using (IDbConnection dbConnection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Maps the request words to flag column names: Business becomes A, Personal
                // becomes B and Mix becomes AB. Any other value passes through unchanged and is
                // used as the column name as it is.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                // Quotes the name as a bracketed identifier, doubling any closing bracket so it
                // stays inside the quotes. For example, Mix gives [AB], and a value X] would give
                // [X]]].
                string ModeColumn = "[" + Mode.Replace("]", "]]") + "]";
                // The inner query turns each posting on the date into Dr (a positive Amount) or Cr
                // (a negative Amount, negated). It keeps only Sale and Purchase vouchers with
                // Status above zero and the chosen flag set to 1. The outer join back to Vouchers
                // matches on both voucher and ledger, so VoucherGroup and Svnum are filled only
                // for the voucher's own party ledger and stay null for every other ledger it posts
                // to. Rows are grouped per voucher and ledger name, so repeated postings to one
                // ledger give one summed row.
                string Query = $"SELECT test.VoucherId, Ledgers.Name as Ledger, Sum(test.Dr) AS Dr, Sum(test.Cr) AS Cr, VoucherGroups.Name as VoucherGroup, Vouchers.FormatedNumber as Svnum FROM((((SELECT AccountsBooks.VoucherId, AccountsBooks.Ledger_Id, IIf(AccountsBooks.Amount > 0, AccountsBooks.Amount, 0) AS Dr, IIf(AccountsBooks.Amount < 0, -1 * AccountsBooks.Amount, 0) AS Cr FROM AccountsBooks LEFT JOIN((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) ON AccountsBooks.VoucherId = Vouchers.Id WHERE(((AccountsBooks.Ledger_Id)Is Not Null) AND((AccountsBooks.Dated) = {OnDate}) AND((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'Purchase') AND((Vouchers.Status) > 0) AND((AccountsBooks.{ModeColumn}) = 1)))  AS test LEFT JOIN Vouchers ON(test.VoucherId = Vouchers.Id) AND(test.Ledger_Id = Vouchers.Ledger_Id)) LEFT JOIN Ledgers ON test.Ledger_Id = Ledgers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id GROUP BY test.VoucherId, Ledgers.Name, VoucherGroups.Name, Vouchers.FormatedNumber ORDER BY VoucherGroups.Name";
                var response = dbConnection.Query<ModReportPurchaNakal>(Query, IsolationLevel.ReadUncommitted).ToList();
                // Credit-side party rows. A row whose Dr and Cr sums are both positive also
                // appears in the debit split further down.
                var TempVouchers = response.Where(o => o.Cr > 0 && o.VoucherGroup != null).Select(o => new { o.VoucherId, o.Ledger, o.Dr, o.Cr, o.VoucherGroup, o.Svnum }).ToList();
                // Collects every output line from all four splits; its order becomes the order of
                // the JSON array.
                List<ModTemp> Details = new List<ModTemp>();
                if (TempVouchers.Count != 0)
                {
                    foreach (var item in TempVouchers)
                    {
                        ModTemp tempvariable;
                        // Reads this voucher's item lines, with the voucher id bound as a
                        // parameter.
                        Query = "SELECT Items.Name, Items.Variant, VoucherMetas.Quantity, VoucherMetas.Weight, VoucherMetas.LessWeight, VoucherMetas.VoucherId,VoucherMetas.Rate, VoucherMetas.Amount FROM VoucherMetas LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id WHERE(((VoucherMetas.VoucherId) = @VoucherId))  ";
                        var ModItems = dbConnection.Query<dynamic>(Query, new { item.VoucherId }).ToList();
                        // Item lines are numbered from 1 within each voucher and restart for the
                        // next voucher.
                        int Sno = 1;
                        foreach (dynamic VoucherMeta in ModItems)
                        {
                            tempvariable = new ModTemp();
                            // Builds the description line; for example Name Ring, Variant 22K,
                            // Quantity 2, Weight 10.5 and Rate 5000 give "Ring 22K 2 Wt.10.5 @
                            // 5000".
                            dynamic Particular = VoucherMeta.Name + " " + VoucherMeta.Variant + " " + VoucherMeta.Quantity + " Wt." + VoucherMeta.Weight + " @ " + VoucherMeta.Rate;
                            string Particular2 = (string)Particular;
                            tempvariable.Particular = Particular2;
                            // A non-zero less weight adds a second line showing the original
                            // weight and the less weight, for example OW(10.5) - LW(0.5).
                            if (VoucherMeta.LessWeight != 0)
                            {
                                dynamic Particular3 = "OW(" + VoucherMeta.Weight + ") - LW(" + VoucherMeta.LessWeight + ")";
                                var Particular4 = (string)Particular3;
                                tempvariable.Particular = Particular2 + Environment.NewLine + Particular4;
                            }
                            tempvariable.VoucherGroup = item.VoucherGroup;
                            tempvariable.LedgerName = item.Ledger;
                            tempvariable.Narration = "Item";
                            // Joins the group and formatted voucher number; for example Purchase
                            // and 12 give "Purchase No.12".
                            tempvariable.Number = item.VoucherGroup + " No." + item.Svnum;
                            tempvariable.Sno = Sno;
                            tempvariable.Amount = (decimal)VoucherMeta.Amount;
                            Sno++;
                            Details.Add(tempvariable);
                        }
                        // Returns one row per sundry name for this voucher, with amounts summed;
                        // the HAVING clause drops totals of zero.
                        var ModFooter = dbConnection.Query<dynamic>("SELECT Sundries.Name, Sum(VoucherFooters.Amount) AS Amount FROM VoucherFooters LEFT JOIN Sundries ON VoucherFooters.Sundry_Id = Sundries.Id GROUP BY Sundries.Name, VoucherFooters.Voucher_Id HAVING(((Sum(VoucherFooters.Amount)) <> 0) AND((VoucherFooters.Voucher_Id) = @VoucherId)) ", new { item.VoucherId }).ToList();
                        // Footer lines restart at 201 for each voucher, which places them after
                        // the item lines when sorted by Sno.
                        Sno = 201;
                        foreach (dynamic VoucherFooter in ModFooter)
                        {
                            ModTemp modTemp = new ModTemp();
                            var Particular5 = (string)VoucherFooter.Name;
                            modTemp.Particular = Particular5;
                            modTemp.VoucherGroup = item.VoucherGroup;
                            modTemp.LedgerName = item.Ledger;
                            modTemp.Narration = "Expenses";
                            modTemp.Number = item.VoucherGroup + " No." + item.Svnum;
                            modTemp.Sno = Sno;
                            modTemp.Amount = (decimal)VoucherFooter.Amount;
                            Sno++;
                            Details.Add(modTemp);
                        }
                    }
                }
                // Credit rows with no VoucherGroup belong to ledgers other than the party. Each
                // becomes one line labelled Sale with its credit total and an empty number, since
                // Svnum is null for these rows.
                var TempExpenses = response.Where(o => o.Cr > 0 && o.VoucherGroup == null).Select(o => new { o.VoucherId, o.Ledger, o.Dr, o.Cr, o.VoucherGroup, o.Svnum }).ToList();
                if (TempExpenses.Count != 0)
                {
                    // Numbering starts at 301 once and runs on across all these rows rather than
                    // per voucher; for example, three rows get 301, 302 and 303.
                    int Sno = 301;
                    foreach (var item in TempExpenses)
                    {
                        ModTemp modTemp = new ModTemp();
                        modTemp.Particular = "";
                        modTemp.VoucherGroup = "Sale";
                        modTemp.LedgerName = item.Ledger;
                        modTemp.Narration = "Sale Expenses";
                        modTemp.Number = "";
                        modTemp.Sno = Sno;
                        modTemp.Amount = item.Cr;
                        Sno++;
                        Details.Add(modTemp);
                    }
                }
                // Debit-side party rows go through the same item and footer steps as the credit
                // side above; only the selection differs.
                var TempPurchase = response.Where(o => o.Dr > 0 && o.VoucherGroup != null).Select(o => new { o.VoucherId, o.Ledger, o.Dr, o.Cr, o.VoucherGroup, o.Svnum }).ToList();
                if (TempPurchase.Count != 0)
                {
                    foreach (var item in TempPurchase)
                    {
                        ModTemp tempvariable;
                        Query = "SELECT Items.Name, Items.Variant, VoucherMetas.Quantity, VoucherMetas.Weight, VoucherMetas.LessWeight, VoucherMetas.VoucherId,VoucherMetas.Rate, VoucherMetas.Amount FROM VoucherMetas LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id WHERE(((VoucherMetas.VoucherId) = @VoucherId))  ";
                        var ModItems = dbConnection.Query<dynamic>(Query, new { item.VoucherId }).ToList();
                        int Sno = 1;
                        foreach (dynamic VoucherMeta in ModItems)
                        {
                            tempvariable = new ModTemp();
                            dynamic Particular = VoucherMeta.Name + " " + VoucherMeta.Variant + " " + VoucherMeta.Quantity + " Wt." + VoucherMeta.Weight + " @ " + VoucherMeta.Rate;
                            string Particular2 = (string)Particular;
                            tempvariable.Particular = Particular2;
                            if (VoucherMeta.LessWeight != 0)
                            {
                                dynamic Particular3 = "OW(" + VoucherMeta.Weight + ") - LW(" + VoucherMeta.LessWeight + ")";
                                var Particular4 = (string)Particular3;
                                tempvariable.Particular = Particular2 + Environment.NewLine + Particular4;
                            }
                            tempvariable.VoucherGroup = item.VoucherGroup;
                            tempvariable.LedgerName = item.Ledger;
                            tempvariable.Narration = "Item";
                            tempvariable.Number = item.VoucherGroup + " No." + item.Svnum;
                            tempvariable.Sno = Sno;
                            tempvariable.Amount = (decimal)VoucherMeta.Amount;
                            Sno++;
                            Details.Add(tempvariable);
                        }

                        var ModFooter = dbConnection.Query<dynamic>("SELECT Sundries.Name, Sum(VoucherFooters.Amount) AS Amount FROM VoucherFooters LEFT JOIN Sundries ON VoucherFooters.Sundry_Id = Sundries.Id GROUP BY Sundries.Name, VoucherFooters.Voucher_Id HAVING(((Sum(VoucherFooters.Amount)) <> 0) AND((VoucherFooters.Voucher_Id) = @VoucherId)) ", new { item.VoucherId }).ToList();
                        Sno = 201;
                        foreach (dynamic VoucherFooter in ModFooter)
                        {
                            ModTemp modTemp = new ModTemp();
                            var Particular5 = (string)VoucherFooter.Name;
                            modTemp.Particular = Particular5;
                            modTemp.VoucherGroup = item.VoucherGroup;
                            modTemp.LedgerName = item.Ledger;
                            modTemp.Narration = "Expenses";
                            modTemp.Number = item.VoucherGroup + " No." + item.Svnum;
                            modTemp.Sno = Sno;
                            modTemp.Amount = (decimal)VoucherFooter.Amount;
                            Sno++;
                            Details.Add(modTemp);
                        }
                    }
                }
                // Debit rows of non-party ledgers become single lines labelled Purchase. They
                // carry the debit total and are numbered from 301, separately from the Sale
                // expense lines.
                var TempPurchaseExpenses = response.Where(o => o.Dr > 0 && o.VoucherGroup == null).Select(o => new { o.VoucherId, o.Ledger, o.Dr, o.Cr, o.VoucherGroup, o.Svnum }).ToList();
                if (TempPurchaseExpenses.Count != 0)
                {
                    int Sno = 301;
                    foreach (var item in TempPurchaseExpenses)
                    {
                        ModTemp modTemp = new ModTemp();
                        modTemp.Particular = "";
                        modTemp.VoucherGroup = "Purchase";
                        modTemp.LedgerName = item.Ledger;
                        modTemp.Narration = "Purchase Expenses";
                        modTemp.Number = "";
                        modTemp.Sno = Sno;
                        modTemp.Amount = item.Dr;
                        Sno++;
                        Details.Add(modTemp);
                    }
                }
                // Only the seven listed fields are written, and NullValueHandling.Ignore leaves
                // out any that are null. An example is a footer Particular whose sundry the left
                // join did not find.
                var json = JsonConvert.SerializeObject(Details.Select(o => new { o.VoucherGroup, o.LedgerName, o.Number, o.Sno, o.Narration, o.Particular, o.Amount }), Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                HttpResponseMessage httpResponseMessage = Request.CreateResponse(HttpStatusCode.OK);
                // The JSON text goes out as a UTF-8 application/json body with status 200.
                httpResponseMessage.Content = new StringContent((string)json, Encoding.UTF8, "application/json");
                return httpResponseMessage;
            }
        }
    }
}
