/*
 * Builds a landscape A4 PDF of purchase, sale, debit note and credit note vouchers in a date range
 * and returns the file as bytes. All database reads happen first, on one connection: per-voucher
 * ledger totals, voucher item lines, a business name and every ledger group. Two passes then walk
 * the same vouchers and build row lists, the first with amounts negated and the second with
 * amounts as stored. Each pass numbers its rows from 1 in Serial. The layout step pairs rows with
 * equal Serial side by side in a six-column table and closes it with a totals row.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using System;
using System.Collections.Generic;
using System.Data;
using iTextSharp.text.pdf;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Routing.Constraints;
using System.Web.UI.HtmlControls;
using ClosedXML.Excel;
using System.Data.SqlClient;
using System.Globalization;
using MimeKit.IO.Filters;
using Microsoft.Win32;
using System.Web.Http.Cors;

using Zen.Barcode;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        #region Parcha Nakal




        /// <summary>
        /// FromDate and ToDate are integers placed straight into the SQL text and compared with
        /// VoucherDate; Utility.ToDate turns them back into dates for the heading.
        /// </summary>
        public byte[] PurchaNakal(int FromDate, int ToDate,string Mode)
        {
            var Report = new List<ModPurchaNakal>();
            var SubReport = new List<ModPurchaNakalItem>();
            var extra = new List<BusinessLogic.Models.LedgerGroup>();
            string CompanyName = "";
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Mode must not be null, because Replace on a null string throws.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                // Gives one row per voucher and ledger, with TotalAmount the sum of that ledger's
                // AccountsBooks amounts on the voucher. HAVING keeps dates between FromDate and
                // ToDate inclusive and the four voucher group names.
                var salesQry = "SELECT Vouchers.Id as VoucherId,Vouchers.VoucherDate, VoucherGroups.Name, Vouchers.FormatedNumber,Vouchers.TransportVehicleNumber as VehicleNumber, Ledgers.Name as LedgerName,Ledgers.GroupId as LedgerGroupId, LedgerGroups.Name as LedgerGroup, Sum(AccountsBooks.Amount) AS TotalAmount FROM((((AccountsBooks LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id GROUP BY Vouchers.Id,Vouchers.VoucherDate,Ledgers.GroupId, VoucherGroups.Name, Vouchers.FormatedNumber,Vouchers.TransportVehicleNumber, Ledgers.Name, LedgerGroups.Name HAVING(((Vouchers.VoucherDate) >=  " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ") AND((VoucherGroups.Name) = 'Purchase' Or(VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'Debit Note' Or(VoucherGroups.Name) = 'Credit Note'));";


                // Gives one row per VoucherMetas line. Rows are later matched by VoucherId to
                // vouchers taken from Report, so item rows of vouchers absent from Report are
                // never printed.
                var salesItemQry = "SELECT VoucherMetas.VoucherId as VoucherId, Items.Name AS ItemName, VoucherMetas.Quantity as Quantity, VoucherMetas.GridAmount as GridAmount, VoucherMetas.Weight as Weight, VoucherMetas.FreeWeight as FreeWeight, VoucherMetas.Rate as Rate, Vouchers.TransportVehicleNumber as VehicleNumber FROM(((VoucherMetas LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id) LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((Vouchers.VoucherDate) >=  " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ") AND((VoucherGroups.Name) = 'Sale')) OR(((VoucherGroups.Name) = 'Purchase')) OR(((VoucherGroups.Name) = 'Debit Note')) OR(((VoucherGroups.Name) = 'Credit Note')); ";

                Report = db.Query<ModPurchaNakal>(salesQry, IsolationLevel.ReadUncommitted).ToList();
                SubReport = db.Query<ModPurchaNakalItem>(salesItemQry, IsolationLevel.ReadUncommitted).ToList();

                CompanyName = db.ExecuteScalar<string>("SELECT top 1 Businesses.Name AS FirstOfName FROM Businesses;").ToString();

                // Loads every ledger group so that each Report row's HierarchyId can be looked up
                // in memory through LedgerGroupId.
                extra = db.Query<BusinessLogic.Models.LedgerGroup>("Select * from LedgerGroups").ToList();
            }

            // data feeds the left half of the table (negated amounts) and data2 the right half
            // (stored amounts).
            var data = new List<TFormat>();
            var data2 = new List<TFormat>();
            // SNo rises by one for every row added, so the Serial values in a list run 1, 2, 3 …
            // without gaps; the layout step depends on this.
            var SNo = 1;

            // Holds a voucher's balance until it is printed on the voucher's first non-party row,
            // and is then cleared.
            decimal Bal = 0;
            // Takes distinct voucher ids in ascending order from rows whose group name is not a
            // sundry group. A voucher whose rows are all named sundry groups is skipped. This test
            // uses names only, not the hierarchy markers.
            foreach (var item in Report.Where(x => x.LedgerGroup != "SUNDRY CREDITORS" && x.LedgerGroup != "SUNDRY DEBTORS").OrderBy(x => x.VoucherId).Select(x => x.VoucherId).Distinct().ToList())
            {
                // Tests every row of the voucher. If any row is neither a sundry group by
                // name nor under either hierarchy marker, Bal is set to the voucher's negated
                // total. It is printed once on that voucher's first such row. The lookup into
                // extra throws if a row's LedgerGroupId is not found there.
                Bal = 0;
                if (Report.Where(x => x.VoucherId == item).Any(r => r.LedgerGroup != "SUNDRY CREDITORS" && !extra.Where(x => x.Id == r.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO23;") && r.LedgerGroup != "SUNDRY DEBTORS" && !extra.Where(x => x.Id == r.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO20;")))
                {
                    // Bal is reset for each voucher, so a value left from an earlier voucher
                    // cannot print on this voucher's rows.
                    Bal = -1 * Report.Where(x => x.VoucherId == item).Sum(x => x.TotalAmount);

                }

                // Ordering by group name decides which non-party row gets Bal and where each party
                // row's item lines appear.
                foreach (var mod in Report.Where(x => x.VoucherId == item).OrderBy(x => x.LedgerGroup))
                {

                    var Format = new TFormat()
                    {
                        Serial = SNo
                    };

                    // A non-party row is one that is neither a sundry group by name nor under
                    // either hierarchy marker. Its own negated amount goes in Amount.
                    if (mod.LedgerGroup != "SUNDRY CREDITORS" && !extra.Where(x => x.Id == mod.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO23;") && mod.LedgerGroup != "SUNDRY DEBTORS" && !extra.Where(x => x.Id == mod.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO20;"))
                    {
                        // Only the first non-party row in sort order shows the balance, because
                        // Bal is zeroed once it is used. A balance of zero leaves the cell blank.
                        if (Bal != 0)
                        {

                            Format.TotalAmount = Bal;
                            Bal = 0;

                        }
                        else
                        {
                            Format.TotalAmount = 0;
                        }

                        Format.Amount = -1 * mod.TotalAmount;
                    }
                    else
                    {
                        // A party row shows its negated amount in the bold TotalAmount column and
                        // leaves Amount empty, so it reads as a heading for the item lines below
                        // it.
                        Format.TotalAmount = -1 * mod.TotalAmount;
                        Format.Amount = 0;
                    }

                    // Particular joins ledger name, bill number and vehicle number, e.g. "X B.No.
                    // 12 V1". A null part becomes empty text.
                    Format.Particular = mod.LedgerName + " B.No. " + mod.FormatedNumber + " " + mod.VehicleNumber;


                    data.Add(Format);

                    SNo++;
                    // Every party row of the voucher gets the voucher's full item list, so a
                    // voucher with two party rows lists its items twice.
                    if (!(mod.LedgerGroup != "SUNDRY CREDITORS" && !extra.Where(x => x.Id == mod.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO23;") && mod.LedgerGroup != "SUNDRY DEBTORS" && !extra.Where(x => x.Id == mod.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO20;")))
                    {
                        var list = SubReport.Where(x => x.VoucherId == mod.VoucherId).ToList();

                        foreach (var sub in list)
                        {
                            // An item line shows the name, then quantity and weight rounded to 3
                            // places, and rate rounded to 2 places; GridAmount goes in Amount.
                            var Format1 = new TFormat()
                            {
                                Serial = SNo,
                                Amount = sub.GridAmount,
                                Particular = sub.ItemName + " " + Extensions.Round(sub.Quantity, 3) + " Wt " + Extensions.Round(sub.Weight, 3) + "@" + Extensions.Round(sub.Rate, 2),
                                TotalAmount = 0
                            };
                            data.Add(Format1);
                            SNo++;
                        }

                        // Whatever the items do not account for becomes a Freight/Expenses line.
                        // For example, a party amount of -1000 with items of 400 and 550 gives
                        // 1000 - 950 = 50. If the items sum to exactly 1000, no line is added.
                        if (((-1 * mod.TotalAmount) - (list.Sum(x => x.GridAmount))) != 0)
                        {
                            var Format1 = new TFormat()
                            {
                                Serial = SNo,
                                Amount = ((-1 * mod.TotalAmount) - (list.Sum(x => x.GridAmount))),
                                Particular = "Freight/Expenses",
                                TotalAmount = 0
                            };
                            data.Add(Format1);
                            SNo++;
                        }
                    }
                }

            }
            // The second pass numbers its rows from 1 again, so its Serial values line up with the
            // first pass row by row.
            SNo = 1;
            // Picks the same vouchers and rules as the first pass but keeps the stored signs, so
            // the right half mirrors the left.
            foreach (var item in Report.Where(x => x.LedgerGroup != "SUNDRY CREDITORS" && x.LedgerGroup != "SUNDRY DEBTORS").OrderBy(x => x.VoucherId).Select(x => x.VoucherId).Distinct().ToList())
            {
                Bal = 0;
                if (Report.Where(x => x.VoucherId == item).Any(r => r.LedgerGroup != "SUNDRY CREDITORS" && !extra.Where(x => x.Id == r.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO23;") && r.LedgerGroup != "SUNDRY DEBTORS" && !extra.Where(x => x.Id == r.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO20;")))
                {
                    // Not negated here: with rows of -1000 and +900 the right side shows -100,
                    // while the left side shows 100.
                    Bal = Report.Where(x => x.VoucherId == item).Sum(x => x.TotalAmount);

                }

                foreach (var mod in Report.Where(x => x.VoucherId == item).OrderBy(x => x.LedgerGroup))
                {

                    var Format = new TFormat()
                    {
                        Serial = SNo
                    };

                    if (mod.LedgerGroup != "SUNDRY CREDITORS" && !extra.Where(x => x.Id == mod.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO23;") && mod.LedgerGroup != "SUNDRY DEBTORS" && !extra.Where(x => x.Id == mod.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO20;"))
                    {
                        if (Bal != 0)
                        {

                            Format.TotalAmount = Bal;
                            Bal = 0;

                        }
                        else
                        {
                            Format.TotalAmount = 0;
                        }

                        Format.Amount = mod.TotalAmount;
                    }
                    else
                    {
                        // The party row's stored amount goes in the bold column, so a credit of
                        // -1000 prints as -1000 here and as 1000 on the left.
                        Format.TotalAmount = mod.TotalAmount;
                        Format.Amount = 0;
                    }

                    Format.Particular = mod.LedgerName + " B.No. " + mod.FormatedNumber + " " + mod.VehicleNumber;


                    data2.Add(Format);

                    SNo++;
                    if (!(mod.LedgerGroup != "SUNDRY CREDITORS" && !extra.Where(x => x.Id == mod.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO23;") && mod.LedgerGroup != "SUNDRY DEBTORS" && !extra.Where(x => x.Id == mod.LedgerGroupId).FirstOrDefault().HierarchyId.Contains("MHO20;")))
                    {
                        var list = SubReport.Where(x => x.VoucherId == mod.VoucherId).ToList();

                        foreach (var sub in list)
                        {
                            var Format1 = new TFormat()
                            {
                                Serial = SNo,
                                Amount = sub.GridAmount,
                                Particular = sub.ItemName + " " + Extensions.Round(sub.Quantity, 3) + " Wt " + Extensions.Round(sub.Weight, 3) + "@" + Extensions.Round(sub.Rate, 2),
                                TotalAmount = 0
                            };
                            data2.Add(Format1);
                            SNo++;
                        }
                        // The remainder uses the stored sign. With a party amount of -1000 and
                        // items of 950, this gives -1000 - 950 = -1950, while the left side gives
                        // 50. With items of 1000 the left side adds no freight line but this side
                        // adds -2000. The two lists can therefore differ in length.
                        if (mod.TotalAmount - (list.Sum(x => x.GridAmount)) != 0)
                        {
                            var Format1 = new TFormat()
                            {
                                Serial = SNo,
                                Amount = mod.TotalAmount - (list.Sum(x => x.GridAmount)),
                                Particular = "Freight/Expenses",
                                TotalAmount = 0
                            };
                            data2.Add(Format1);
                            SNo++;
                        }
                    }
                }

            }

            var culture = new CultureInfo("hi-IN");

            
            // Table cells use 9-point fonts, bold for the TotalAmount columns; the headings use
            // the 12-point bold font.
            var fontDetail = FontFactory.GetFont("Arial", 9f, iTextSharp.text.Font.NORMAL, BaseColor.Black);
            var fontDetailB = FontFactory.GetFont("Arial", 9f, iTextSharp.text.Font.BOLD, BaseColor.Black);
            var fontDetailSmallB = FontFactory.GetFont("Arial", 12f, iTextSharp.text.Font.BOLD, BaseColor.Black);

            // The margins are left 20, right 15, top 20 and bottom 20 points; SetPageSize then
            // turns the page to landscape before Open.
            var doc = new iTextSharp.text.Document(PageSize.A4, 20, 15, 20, 20);
            doc.SetPageSize(PageSize.A4.Rotate());
            MemoryStream memoryStream = new MemoryStream();
            // The writer sends the PDF into memoryStream as the document is built.
            PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, memoryStream);
            doc.Open();
            PdfContentByte cb = writer.DirectContent;

            //Comapny Name

            Paragraph TableName = new Paragraph(CompanyName);
            TableName.Alignment = Element.ALIGN_CENTER;
            TableName.Font = fontDetailSmallB;
            doc.Add(TableName);

            //Table Name

            TableName = new Paragraph("Parcha Nakal");
            TableName.Alignment = Element.ALIGN_CENTER;
            TableName.Font = fontDetailSmallB;
            doc.Add(TableName);


            // Dates print as day, short month and four-digit year, for example 05-Apr-2021.
            TableName = new Paragraph("From : " + Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " To : " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"));
            TableName.Alignment = Element.ALIGN_CENTER;
            TableName.Font = fontDetailSmallB;
            doc.Add(TableName);



            // The widths are relative: with the 800-point width locked in, the total of 13 units
            // gives about 61.5 points to each amount column and about 277 points to each
            // Particular column. A landscape A4 page of 842 points, less 35 points of side margin,
            // leaves room for this.
            var table = new iTextSharp.text.pdf.PdfPTable(6);
            var widths = new float[] { 1f, 1f, 4.5f, 1f, 1f, 4.5f };
            table.SetWidths(widths);
            table.SpacingBefore = 20;

            table.TotalWidth = 800f;
            table.LockedWidth = true;




            // The loop runs over the longer list and fills the shorter side with blank cells, so
            // every table row has exactly six cells.
            if (data.Count() > data2.Count())
            {
                for (int i = 1; i <= data.Count(); i++)
                {
                    // Because the Serial values have no gaps, every i up to data.Count() finds a
                    // row here.
                    var cell1 = data.Where(x => x.Serial == i).FirstOrDefault();

                    // Zero amounts print as empty cells. Other amounts are rounded to 2 places and
                    // formatted by Extensions.IndianCurrency.
                    var nc = new PdfPCell(new Phrase(cell1.TotalAmount != 0 ? (Extensions.IndianCurrency(Extensions.Round(cell1.TotalAmount, 2))) : "", fontDetailB));
                    nc.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    table.AddCell(nc);

                    var nc1 = new PdfPCell(new Phrase(cell1.Amount != 0 ? (Extensions.IndianCurrency(Extensions.Round(cell1.Amount, 2))) : "", fontDetail));
                    nc1.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    table.AddCell(nc1);

                    var nc2 = new PdfPCell(new Phrase(cell1.Particular ?? "", fontDetail));
                    nc2.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    table.AddCell(nc2);

                    // Once data2 runs out, three empty cells fill the right half of the row.
                    if (data2.Where(x => x.Serial == i).Count() > 0)
                    {
                        var cell2 = data2.Where(x => x.Serial == i).FirstOrDefault();

                        var nc3 = new PdfPCell(new Phrase(cell2.TotalAmount != 0 ? (Extensions.IndianCurrency(Extensions.Round(cell2.TotalAmount, 2))) : "", fontDetailB));
                        nc3.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        table.AddCell(nc3);

                        var nc4 = new PdfPCell(new Phrase(cell2.Amount != 0 ? (Extensions.IndianCurrency(Extensions.Round(cell2.Amount, 2))) : "", fontDetail));
                        nc4.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        table.AddCell(nc4);

                        var nc7 = new PdfPCell(new Phrase(cell2.Particular ?? "", fontDetail));
                        nc7.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        table.AddCell(nc7);
                    }
                    else
                    {
                        table.AddCell("");
                        table.AddCell("");
                        table.AddCell("");
                    }
                }
            }
            else
            {
                // Equal counts also take this branch. Here the left side may run out first and is
                // padded, while data2 always has a row for each i. With both lists empty the loop
                // does not run and only the totals row is added.
                for (int i = 1; i <= data2.Count(); i++)
                {
                    if (data.Where(x => x.Serial == i).Count() > 0)
                    {
                        var cell1 = data.Where(x => x.Serial == i).FirstOrDefault();

                        var nc = new PdfPCell(new Phrase(cell1.TotalAmount != 0 ? (Extensions.IndianCurrency(Extensions.Round(cell1.TotalAmount, 2))) : "", fontDetailB));
                        nc.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        table.AddCell(nc);

                        var nc1 = new PdfPCell(new Phrase(cell1.Amount != 0 ? (Extensions.IndianCurrency(Extensions.Round(cell1.Amount, 2))) : "", fontDetail));
                        nc1.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        table.AddCell(nc1);

                        var nc2 = new PdfPCell(new Phrase(cell1.Particular ?? "", fontDetail));
                        nc2.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        table.AddCell(nc2);
                    }
                    else
                    {

                        table.AddCell("");
                        table.AddCell("");
                        table.AddCell("");
                    }

                    var cell2 = data2.Where(x => x.Serial == i).FirstOrDefault();

                    var nc3 = new PdfPCell(new Phrase(cell2.TotalAmount != 0 ? (Extensions.IndianCurrency(Extensions.Round(cell2.TotalAmount, 2))) : "", fontDetailB));
                    nc3.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    table.AddCell(nc3);

                    var nc4 = new PdfPCell(new Phrase(cell2.Amount != 0 ? (Extensions.IndianCurrency(Extensions.Round(cell2.Amount, 2))) : "", fontDetail));
                    nc4.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    table.AddCell(nc4);

                    var nc7 = new PdfPCell(new Phrase(cell2.Particular ?? "", fontDetail));
                    nc7.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    table.AddCell(nc7);




                }
            }


            // The totals row adds up the left side's TotalAmount column and the right side's
            // Amount values, then places each sum in the first column of its half.
            var nc5 = new PdfPCell(new Phrase(Extensions.IndianCurrency(Extensions.Round(data.Sum(x => x.TotalAmount), 2)), fontDetailB));
            nc5.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
            table.AddCell(nc5);
            table.AddCell("");
            table.AddCell("");

            var nc6 = new PdfPCell(new Phrase(Extensions.IndianCurrency(Extensions.Round(data2.Sum(x => x.Amount), 2)), fontDetailB));
            nc6.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
            table.AddCell(nc6);

            table.AddCell("");
            table.AddCell("");


            doc.Add(table);
            // Keeps memoryStream open when doc.Close() finishes the PDF. The bytes are complete
            // only after Close.
            writer.CloseStream = false;
            doc.Close();

            byte[] bytes = memoryStream.ToArray();
            return bytes;
        }

        #endregion
    }
}
