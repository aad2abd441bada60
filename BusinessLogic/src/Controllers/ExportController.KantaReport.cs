/*
 * Builds a PDF kanta report for a date range. Rows are read from the Kantas table with their item
 * and party names, optionally narrowed by GrossScale according to Mode, then grouped by item. Each
 * group gets a name line, column titles, one numbered row per kanta and a total line, all drawn at
 * fixed coordinates on A4 pages through OblazoPdf helpers. A single y cursor, shared with the
 * local NewPage function, marks the next baseline as it moves down the page, and a fresh page with
 * the same three title lines starts when y runs too low. The finished document is returned as
 * bytes.
 */
using Dapper;
using Google.Apis.Gmail.v1;
using iTextSharp.text;
using iTextSharp.text.pdf;
using MimeKit;
using RestSharp;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using Zen.Barcode;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// Returns the PDF bytes for kantas whose Date lies between FromDate and ToDate, with both
        /// ends included. Mode must not be null, since Replace is called on it directly.
        /// </summary>
        public byte[] KantaReport(int FromDate, int ToDate, string Mode)
        {
            // The connection string is taken from the current request, and the connection is
            // disposed when the method returns.
            using (var db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Maps mode names to codes: "Business" becomes "A" and "Personal" becomes "B".
                // "Mix" becomes "AB", which, like any unmatched value, matches neither filter
                // below and so keeps every row.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                var query = "SELECT Kantas.Id, Kantas.ItemId, Items.Name AS Item, Kantas.DeductionWeight, Kantas.Freight, Kantas.GRNumber AS GRNo, Kantas.FormatedNumber AS INV, Kantas.NetWeight, Ledgers.Name AS Party, Kantas.PartyWeight, Kantas.ReceiptWeight, Kantas.Rate, Kantas.Number AS Slip, Kantas.VehicleNo AS VehicleNo, Kantas.GrossScale FROM (Kantas LEFT JOIN Items ON Kantas.ItemId = Items.Id) LEFT JOIN Ledgers ON Kantas.Ledger_Id = Ledgers.Id WHERE (((Kantas.Date)>="
                + "@FromDate And (Kantas.Date)<=@ToDate));";
                // The date filter runs in SQL, and the mode filter then runs in memory on the full
                // result.
                var _Detail = db.Query<ModKantaReport>(query, new { FromDate, ToDate }).ToList();
                if (Mode == "A")
                {
                    // Business drops rows whose GrossScale is the string "3", and Personal keeps
                    // only those rows.
                    _Detail = _Detail.Where(o => o.GrossScale != "3").ToList();
                }
                else if (Mode == "B")
                {
                    _Detail = _Detail.Where(o => o.GrossScale == "3").ToList();
                }


                var Detail = _Detail;
                CultureInfo hindi = new CultureInfo("hi-IN");
                Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                var memoryStream = new System.IO.MemoryStream();
                var writer = PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();
                var cb = writer.DirectContent;
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Material Report", 290, 825, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Kanta Report", 290, 810, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " To " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 290, 795, 0);
                // Distinct keeps the order in which item ids first occur in the query result, so
                // groups print in that order.
                var Items = Detail.Select(o => o.ItemId).Distinct().ToList();
                // y is the baseline for the next drawing step and PageNo counts pages. NewPage
                // changes both.
                var y = 778; int PageNo = 1;
                // A new page starts at 778 under the title lines.
                void NewPage()
                {
                    PageNo++;
                    doc.NewPage();
                    y = 778;
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Material Report", 290, 825, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, "Kanta Report", 290, 810, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 1, Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " To " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 290, 795, 0);
                }
                foreach (var Item in Items)
                {
                    // The header and column titles take 28 points above the first row, which must
                    // stay at or above the bottom margin of 30.
                    if (y - 28 < 30)
                    {
                        NewPage();
                    }
                    // The item name comes from the first row of the group, and that row exists
                    // because the id was taken from Detail. On a fresh page with y=778, the name
                    // sits at 783, the rules at 778 and 760, the column titles at 765 and the
                    // first row at 750.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Detail.Where(o => o.ItemId == Item).FirstOrDefault().Item, 20, y + 5, 0);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, y, 585, y);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, y - 18, 585, y - 18);
                    y -= 13;
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "SN", 20, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "SLIP", 40, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "VEHICLE", 75, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "PARTY", 154, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "INV", 295, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, "GRNO", 346, y, 0);

                    // Numeric column titles use the same x positions and the same flag value as
                    // their figures below, so titles and values line up.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "PARTY", 447, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "MILL", 490, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "DED", 520, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "RATE", 550, y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, "FGT", 585, y, 0);

                    var No = 1;
                    y -= 15;
                    foreach (var Row in Detail.Where(o => o.ItemId == Item))
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, No.ToString(), 20, y, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Row.Slip.ToString() ?? "", 40, y, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Row.VehicleNo ?? "", 75, y, 0);
                        // Party names longer than 17 characters are cut to their first 17. Shorter
                        // names print as they are, and a null name prints as empty.
                        if (Row.Party != null && Row.Party.Length > 17)
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Row.Party.Substring(0, 17) ?? "", 151, y, 0);
                        }
                        else
                        {
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Row.Party ?? "", 151, y, 0);
                        }
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Row.INV ?? "", 295, y, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 0, Row.GRNo ?? "", 346, y, 0);
                        // Weights, rate and freight are rounded to whole numbers for display. The
                        // totals below sum the unrounded values and round the sum.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Row.PartyWeight.Round(0).ToString() ?? "0", 447, y, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Row.ReceiptWeight.Round(0).ToString() ?? "0", 490, y, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Row.DeductionWeight.Round(0).ToString() ?? "0", 520, y, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Row.Rate.Round(0).ToString() ?? "0", 550, y, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, 2, Row.Freight.Round(0).ToString() ?? "0", 585, y, 0);
                        // Each row takes 15 points. Once y drops below 30, the next row goes on a
                        // new page, which can happen mid-group without repeating the column
                        // titles.
                        y -= 15;
                        if (y < 30)
                        {
                            NewPage();
                        }
                        No++;
                    }
                    // Steps back up 10 from the next free baseline so the total band sits between
                    // rules just under the last row. After one row on a fresh page y is 735, so
                    // the rules go at 745 and 732 and the total at 735.
                    y += 10;
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, y, 585, y);
                    OblazoPdf.DrawLine(cb, "0,0,0", 1, 20, y - 13, 585, y - 13);
                    y -= 10;
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, "Total", 151, y, 0);
                    // Totals are given only for party weight, mill (receipt) weight and freight.
                    // The DED and RATE columns get none.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, Detail.Where(o => o.ItemId == Item).Sum(o => o.PartyWeight).Round(0).ToString(), 447, y, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, Detail.Where(o => o.ItemId == Item).Sum(o => o.ReceiptWeight).Round(0).ToString(), 490, y, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 2, Detail.Where(o => o.ItemId == Item).Sum(o => o.Freight).Round(0).ToString(), 585, y, 0);
                    // A 30-point gap separates groups; the next group header starts a new page if
                    // it would not fit.
                    y -= 30;

                }
                // Keeps memoryStream open when doc.Close finishes the PDF. Close must come before
                // ToArray so the buffer holds the complete document.
                writer.CloseStream = false;
                doc.Close();
                var fileBytes = memoryStream.ToArray();
                return fileBytes;
            }
        }
    }
}
