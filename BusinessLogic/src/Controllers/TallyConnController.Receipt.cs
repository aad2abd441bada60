/*
 * Builds an accounting-import XML envelope of Receipt vouchers for a date range. The mode is
 * mapped to a voucher-series flag column, and one query collects the matching voucher ids. For
 * each id, a second query sums AccountsBooks amounts per ledger and turns them into one message
 * with sign-flipped ledger entries. The whole envelope is serialized with XmlSerializer and
 * returned as a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Data;
using Dapper;
using System.Xml.Serialization;
using System.IO;
using System.Dynamic;
using System.Web.Hosting;
using System.Net.Mime;
using System.Web.Http.Cors;


namespace BusinessLogic.Controllers
{
    public partial class TallyConnController : ApiController
    {
        public static string Receipt(IDbConnection conn, int FromDate, int ToDate, string Mode = "Business")
        {
            // Replace works on substrings, so "Mix" becomes "AB" and "Business" becomes "A"; any
            // other text passes through unchanged and is rejected below unless it is already A, B
            // or AB.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            // Mode is concatenated into query0 as a column name, so only these three values reach
            // the SQL.
            if (Mode != "A" && Mode != "B" && Mode != "AB")
            {
                throw new ArgumentException("Invalid mode.", "Mode");
            }
            ENVELOPE envelope = new ENVELOPE();
            string xmlString = "";
            envelope.HEADER = new clsHEADER();
            envelope.HEADER.TALLYREQUEST = "Import Data";
            envelope.BODY = new clsBODY();
            envelope.BODY.IMPORTDATA = new clsIMPORTDATA();
            envelope.BODY.IMPORTDATA.REQUESTDESC = new clsREQUESTDESC();
            envelope.BODY.IMPORTDATA.REQUESTDESC.REPORTNAME = "All Masters";
            List<clsTALLYMESSAGE> clsREQUESTDATA = new List<clsTALLYMESSAGE>();
            // Selects vouchers with Status above zero whose series belongs to the Receipt group
            // and has the Mode column set to 1; both date bounds are inclusive integer
            // comparisons.
            string query0 = "SELECT  Vouchers.Id as voucherId FROM VoucherGroups RIGHT OUTER JOIN VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId RIGHT OUTER JOIN    Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId  WHERE(VoucherGroups.Name = 'Receipt') AND(VoucherSeries." + Mode + " = 1) AND(Vouchers.Status > 0) AND(Vouchers.VoucherDate >= @FromDate AND Vouchers.VoucherDate <= @ToDate)";
            var vouchers = conn.Query(query0, new { FromDate, ToDate }).ToList();
            foreach (var voucher in vouchers)
            {
                string query1 = "SELECT  AccountsBooks.VoucherId, Ledgers.Name as Ledger, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number, SUM(AccountsBooks.Amount) AS Amount FROM AccountsBooks LEFT OUTER JOIN  Vouchers ON AccountsBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id GROUP BY AccountsBooks.VoucherId, Ledgers.Name, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number HAVING(AccountsBooks.VoucherId = @VoucherId)";
                // Sorting by Amount ascending puts the most negative ledger sum first, and the
                // header fields below are read from that row.
                var res1 = conn.Query(query1, new { VoucherId = voucher.voucherId }).OrderBy(o => o.Amount).ToList();

                clsTALLYMESSAGE clsTALLYMESSAGE = new clsTALLYMESSAGE();
                clsTALLYMESSAGE.VOUCHER = new clsVOUCHER();
                clsTALLYMESSAGE.VOUCHER.ACTION = "Create";
                clsTALLYMESSAGE.VOUCHER.VCHTYPE = "Receipt";
                // Dated is an integer; it is converted with ToDate and formatted as yyyyMMdd.
                clsTALLYMESSAGE.VOUCHER.DATE = ((int)res1.FirstOrDefault().Dated).ToDate().ToString("yyyyMMdd");
                clsTALLYMESSAGE.VOUCHER.NARRATION = res1.FirstOrDefault().Narration;
                clsTALLYMESSAGE.VOUCHER.VOUCHERTYPENAME = "Receipt";
                clsTALLYMESSAGE.VOUCHER.VOUCHERNUMBER = res1.FirstOrDefault().Number.ToString();
                // The party ledger is the ledger with the smallest summed amount, usually the
                // negative side of the receipt.
                clsTALLYMESSAGE.VOUCHER.PARTYLEDGERNAME = res1.FirstOrDefault().Ledger;
                List<clsALLLEDGERENTRIESLIST> ALLLEDGERENTRIES_LIST = new List<clsALLLEDGERENTRIESLIST>();
                foreach (var ledger2 in res1)
                {
                    clsALLLEDGERENTRIESLIST clsALLLEDGERENTRIESLIST = new clsALLLEDGERENTRIESLIST();
                    clsALLLEDGERENTRIESLIST.LEDGERNAME = ledger2.Ledger;
                    clsALLLEDGERENTRIESLIST.ISDEEMEDPOSITIVE = "No";
                    clsALLLEDGERENTRIESLIST.ISLASTDEEMEDPOSITIVE = "No";
                    // A summed amount of 500 yields deemed-positive Yes and AMOUNT -500, while
                    // -500 yields No and AMOUNT 500.
                    if (ledger2.Amount > 0)
                    {
                        clsALLLEDGERENTRIESLIST.ISDEEMEDPOSITIVE = "Yes";
                        clsALLLEDGERENTRIESLIST.ISLASTDEEMEDPOSITIVE = "Yes";
                    }
                    clsALLLEDGERENTRIESLIST.AMOUNT = (-1) * ledger2.Amount;
                    ALLLEDGERENTRIES_LIST.Add(clsALLLEDGERENTRIESLIST);
                }
                clsTALLYMESSAGE.VOUCHER.ALLLEDGERENTRIES_LIST = ALLLEDGERENTRIES_LIST;
                clsREQUESTDATA.Add(clsTALLYMESSAGE);
            }
            envelope.BODY.IMPORTDATA.REQUESTDATA = clsREQUESTDATA;
            // The serializer is built from the envelope's runtime type, and writing through a
            // StringWriter makes the XML declaration report utf-16.
            XmlSerializer xsSubmit = new XmlSerializer(envelope.GetType());
            using (var sww = new StringWriter())
            {
                xsSubmit.Serialize(sww, envelope);
                xmlString = sww.ToString(); // Your XML
            }
            // When no vouchers match, the envelope is still returned with an empty request-data
            // list.
            return xmlString;
        }
    }
}
