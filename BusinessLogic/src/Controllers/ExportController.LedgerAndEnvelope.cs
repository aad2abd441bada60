/*
 * Builds PDF output for one ledger: a statement of account for a date range, and two envelope
 * layouts addressed to the ledger's contact. Ledger reads postings through Dapper and adds an
 * opening-balance row. It then replaces counterpart ledger ids with names, sorts the rows, renders
 * them with LedgerPdf and wraps the bytes in an HTTP response. Envelope and EnvelopeWithPrinting
 * load the ledger with its city and state, and the second also its branch and business. Both draw
 * address lines onto an A4 page through OblazoPdf.DrawText and return the finished PDF bytes.
 * Every method works on the connection it is given and opens none itself.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using ClosedXML.Excel;
using System.Data.SqlClient;
using BusinessLogic.ViewModels;
using System.Text.RegularExpressions;
using static Dapper.SqlMapper;
using Model = BusinessLogic.Models.Ledger;
using RestSharp;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {

        /// <summary>
        /// FromDate and ToDate are integers compared directly with AccountsBooks.Dated, and both
        /// bounds are inclusive for the period rows. Mode chooses which flag column of
        /// AccountsBooks must equal 1.
        /// </summary>
        public HttpResponseMessage Ledger(IDbConnection conn, string ID,int FromDate,int ToDate, string Mode = "Business")
        {
            // All ledgers are loaded once so counterpart ids in the result can be turned into
            // names in memory rather than with one query per row.
            List<Model> Ledgers = SqlMapper.Query<Model>(conn, "Select Id,Name from Ledgers").ToList();
            // The replacements run in order, so "Mix" becomes "AB" and "Business" becomes "A",
            // while any other value passes through unchanged. The result is used as a column name.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            // Mode is concatenated into the SQL as a column name, so every character other than a
            // letter, digit or underscore is removed first; for example "A; x" becomes "Ax".
            Mode = Regex.Replace(Mode, "[^A-Za-z0-9_]", "");

            // The union yields one opening row (SerialNo -1, Dated = FromDate, empty Ledger,
            // Amount = sum of qualifying postings dated before FromDate) plus one row per grouped
            // posting inside the range (SerialNo 0). Both halves keep only postings with no
            // voucher or with a voucher whose Status is above 0. On period rows, Ledger holds the
            // voucher's credit ledger when the grouped sum is positive and its debit ledger
            // otherwise. ReferenceNumber takes the highest value within each VoucherId.
            List<ModReportAccount> Books = SqlMapper.Query<ModReportAccount>(conn, "SELECT Led.VoucherId, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration, Led.Type, Led.Amount, Led.Ledger, Led.SerialNo, Led.ReferenceNumber " +
                                                 "FROM(SELECT    '' as LedgerId, " + FromDate.ToString() + " as dated, 'Opening Balance' as FormatedNumber, '' as VoucherId, '' as Narration, '' as ReferenceNumber, '' as Type, '' as DebitLedgerId, " +
                                                 "'' as CreditLedgerId, '' as Ledger, sum(AccountsBooks.Amount) AS Amount, -1 as SerialNo  FROM(AccountsBooks " +
                                                 "LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id " +
                                                 "WHERE  AccountsBooks.Ledger_Id = @ID AND AccountsBooks.Dated < " + FromDate.ToString() + " AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + " = 1 " +
                                                 "Union all " + 
                                                 "SELECT AccountsBooks.Ledger_Id AS LedgerId, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, IIf(AccountsBooks.Narration Is Null, '', AccountsBooks.Narration) AS Narration, FIRST_VALUE(AccountsBooks.ReferenceNumber) OVER (PARTITION BY AccountsBooks.VoucherId ORDER BY AccountsBooks.ReferenceNumber DESC) as ReferenceNumber, VoucherGroups.Alias AS Type, " +
                                                 "Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, IIf(Sum(AccountsBooks.Amount) > 0, Vouchers.CreditLedgerId, Vouchers.DebitLedgerId) AS Ledger, Sum(AccountsBooks.Amount) AS Amount, 0 AS SerialNo " +
                                                 "FROM(((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) " +
                                                 "LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id GROUP BY AccountsBooks.ReferenceNumber,AccountsBooks.Ledger_Id, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, VoucherGroups.Alias, Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, AccountsBooks.Ledger_Id, AccountsBooks." + Mode + ", Vouchers.Status, AccountsBooks.Narration " +
                                                 "HAVING  AccountsBooks.Ledger_Id = @ID AND(AccountsBooks.Dated >= " + FromDate.ToString() + "  And AccountsBooks.Dated <= " + ToDate.ToString() + ")  " +
                                                 "AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + " = 1 ) " + 
                                                 " AS Led", new { ID }).ToList();

            foreach (var drcr in Books)
            {
                // Only period rows carry a ledger id; the opening row's empty Ledger stays empty.
                if (!string.IsNullOrEmpty(drcr.Ledger))
                {
                    // The id is resolved against the cached list from the start of the method.
                    drcr.Ledger = Ledgers.Where(o => o.Id == drcr.Ledger).FirstOrDefault().Name;
                }
                else
                {
                    drcr.Ledger = "";
                }
            }


            // Sorting by Dated then SerialNo puts the opening row first. With FromDate 100, the
            // opening row (100, -1) sorts ahead of a posting at (100, 0).
            Books = Books.OrderBy(s => s.Dated).ThenBy(s => s.SerialNo).ToList();

            // The ledger's own name is read separately and passed on to the PDF builder.
            string LedgerName = SqlMapper.ExecuteScalar<string>(conn, "Select top 1 Name from Ledgers where Id = @ID", new { ID });
            // LedgerPdf receives the cleaned Mode value, not the caller's original text.
            byte[] pdfbytes = this.LedgerPdf(conn, Books, FromDate, ToDate, LedgerName,Mode);


            // The PDF bytes become the content of a 200 response.
            HttpResponseMessage responseMessage = Request.CreateResponse(System.Net.HttpStatusCode.OK, pdfbytes);
            return responseMessage;
        }


        /// <summary>
        /// The city and state lookups can return null, which the drawing lines below check before
        /// reading Name.
        /// </summary>
        public byte[] Envelope(IDbConnection conn, string Id)
        {
            Ledger ObjLedger = SqlMapper.Query<Ledger>(conn, "Select * from Ledgers where Id = @Id", new { Id }).FirstOrDefault();
            ObjLedger.CityNav = SqlMapper.Query<City>(conn, "Select * from Cities where Id = @Id", new { Id = ObjLedger.City_Id }).FirstOrDefault();
            ObjLedger.StateNav = SqlMapper.Query<State>(conn, "Select * from States where Id = @Id", new { Id = ObjLedger.State_Id }).FirstOrDefault();

            CultureInfo hindi = new CultureInfo("hi-IN");

            Document document = new Document(PageSize.A4, 15, 15, 15, 15);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
            document.Open();
            PdfContentByte cb = writer.DirectContent;


            // Each DrawText call places one line. The first coordinate drops by 15 per line (320,
            // 305, 290 and on to 245) while 500 and 270 stay fixed, so the lines stack as one
            // block.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15f, Element.ALIGN_LEFT, ObjLedger.Name, 320f, 500f, 270f);

            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, ObjLedger.Address1 ?? "", 305f, 500f, 270f);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, ObjLedger.Address2 ?? "", 290f, 500f, 270f);
            // City name and pincode share a line, separated by a space; a missing city leaves only
            // the space and the pincode.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, (ObjLedger.CityNav != null ? ObjLedger.CityNav.Name : "") + " " + ObjLedger.Pincode, 275f, 500f, 270f);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, ObjLedger.StateNav != null ? ObjLedger.StateNav.Name : "", 260f, 500f, 270f);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, ObjLedger.ContactNumber1 ?? "", 245f, 500f, 270f);
            // With CloseStream false, document.Close finishes the PDF without closing
            // memoryStream, so ToArray can still read the complete bytes.
            writer.CloseStream = false;
            document.Close();

            byte[] MemoryData = memoryStream.ToArray();
            return MemoryData;
        }

        /// <summary>
        /// Works like Envelope, and also prints a sender block built from the ledger's branch and
        /// that branch's business. BusinessId is converted to a string for the lookup.
        /// </summary>
        public byte[] EnvelopeWithPrinting(IDbConnection conn,string Id)
        {
            Ledger ObjLedger = SqlMapper.Query<Ledger>(conn, "Select * from Ledgers where Id = @Id", new { Id }).FirstOrDefault();
            ObjLedger.CityNav = SqlMapper.Query<City>(conn, "Select * from Cities where Id = @Id", new { Id = ObjLedger.City_Id }).FirstOrDefault();
            ObjLedger.StateNav = SqlMapper.Query<State>(conn, "Select * from States where Id = @Id", new { Id = ObjLedger.State_Id }).FirstOrDefault();

            ObjLedger.BranchNav = SqlMapper.Query<Branch>(conn, "Select * from Branches where Id = @Id", new { Id = ObjLedger.Branch_Id }).FirstOrDefault();
            ObjLedger.BranchNav.BusinessNav = SqlMapper.Query<Business>(conn, "Select * from Businesses where Id = @Id", new { Id = ObjLedger.BranchNav.BusinessId.ToString() }).FirstOrDefault();

            // These two names are printed on the sender's last line in the order stateName,
            // pincode, cityName, contact number.
            string stateName = SqlMapper.ExecuteScalar<string>(conn, "Select Name from Cities where Id = @Id", new { Id = ObjLedger.BranchNav.City });
            string cityName = SqlMapper.ExecuteScalar<string>(conn, "Select Name from States where Id = @Id", new { Id = ObjLedger.BranchNav.State });


            CultureInfo hindi = new CultureInfo("hi-IN");

            Document document = new Document(PageSize.A4, 15, 15, 15, 15);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
            document.Open();
            PdfContentByte cb = writer.DirectContent;
            // The recipient block starts with a "To , " heading at 420 and steps down 15 per line
            // to 325, with 700 held fixed.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15f, Element.ALIGN_LEFT, "To , ", 420f, 700f, 270f);

            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15f, Element.ALIGN_LEFT, ObjLedger.Name, 400f, 700f, 270f);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, ObjLedger.Address1 ?? "", 385f, 700f, 270f);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, ObjLedger.Address2 ?? "", 370f, 700f, 270f);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, (ObjLedger.CityNav != null ? ObjLedger.CityNav.Name : "") + " " + ObjLedger.Pincode, 355f, 700f, 270f);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, ObjLedger.StateNav != null ? ObjLedger.StateNav.Name : "", 340f, 700f, 270f);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, ObjLedger.ContactNumber1 ?? "", 325f, 700f, 270f);

            // The sender block uses 790 as its fixed coordinate and starts at 200, stepping down
            // 15 per line, so it sits apart from the recipient block.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15f, Element.ALIGN_LEFT, "From , ",200f, 790f, 270f);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 15f, Element.ALIGN_LEFT, ObjLedger.BranchNav.BusinessNav.Name, 185f, 790f, 270f);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, ObjLedger.BranchNav.Address1 + ObjLedger.BranchNav.Address2, 170f, 790f, 270f);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12f, Element.ALIGN_LEFT, stateName + " , " + ObjLedger.BranchNav.PinCode + " , " + cityName + " , " + ObjLedger.BranchNav.ContactNumber, 155f, 790f, 270f);
            // As in Envelope, the stream must stay open after Close so the bytes can be copied
            // out.
            writer.CloseStream = false;
            document.Close();

            byte[] MemoryData = memoryStream.ToArray();
            return MemoryData;
        }
    }
}
