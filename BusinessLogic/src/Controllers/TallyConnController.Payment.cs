/*
 * Builds one XML document that imports Payment vouchers from the database into Tally for a date
 * range and a mode (Business, Personal or Mix). A first query picks the matching voucher ids. For
 * each id, a second query fetches its ledger lines. These become a clsTALLYMESSAGE with one ledger
 * entry per line. The messages are placed under an ENVELOPE, which is serialized to a string and
 * returned.
 */
using BusinessLogic.Controllers;
using BusinessLogic.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Data;
using Dapper;
using System.Xml.Serialization;
using System.IO;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    public partial class TallyConnController : ApiController
    {
        public static string Payment(IDbConnection conn, int FromDate, int ToDate, string Mode = "Business")
        {
            // Maps friendly names to VoucherSeries flag columns, e.g. "Mix" becomes "AB". Values
            // already given as A, B or AB pass through unchanged.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            // Mode is spliced into the SQL as a column name, so only these three codes are
            // accepted.
            if (Mode != "A" && Mode != "B" && Mode != "AB")
                throw new ArgumentException("Invalid mode.", nameof(Mode));
            ENVELOPE envelope = new ENVELOPE();
            string output = "";
            // Selects Payment-group vouchers whose series has the mode flag set and whose status
            // is positive. Both date bounds are inclusive and compared as integers.
            string QRYX = "SELECT " +
                                    "Vouchers.Id as voucherId " +
                                    "FROM VoucherGroups " +
                                    "RIGHT OUTER JOIN " +
                                    "VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId RIGHT OUTER JOIN " +
                                    "Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId " +
                                    $"WHERE(VoucherGroups.Name = 'Payment') AND(VoucherSeries.{Mode} = 1) AND(Vouchers.Status > 0) AND(Vouchers.VoucherDate >= {FromDate} AND Vouchers.VoucherDate <= {ToDate})";
            // The header and request description are fixed values that every generated envelope
            // carries.
            envelope.HEADER = new clsHEADER()
            {
                TALLYREQUEST = "Import Data"
            };
            envelope.BODY = new clsBODY()
            {
                IMPORTDATA = new clsIMPORTDATA()
                {
                    REQUESTDESC = new clsREQUESTDESC()
                    {
                        REPORTNAME = "All Masters"
                    }
                }
            };
            List<clsTALLYMESSAGE> tALLIES = new List<clsTALLYMESSAGE>();
            var vouchers = conn.Query(QRYX).ToList();
            foreach (var voucher in vouchers)
            {
                // Grouping sums the amounts of rows sharing ledger, narration, date and number, so
                // repeated lines for one ledger collapse into a single entry.
                string QRY = "SELECT  AccountsBooks.VoucherId, Ledgers.Name as Ledger, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number, SUM(AccountsBooks.Amount) AS Amount " +
                                "FROM AccountsBooks LEFT OUTER JOIN " +
                                "Vouchers ON AccountsBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN " +
                                "Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id " +
                                "GROUP BY AccountsBooks.VoucherId, Ledgers.Name, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number " +
                                "HAVING(AccountsBooks.VoucherId = @VoucherId)";
                // Sorting by amount descending puts the largest line first. The voucher's date,
                // narration, number and party ledger are all taken from that row.
                var entries = conn.Query(QRY, new { VoucherId = (object)voucher.voucherId }).OrderByDescending(row => row.Amount).ToList();
                clsTALLYMESSAGE tv = new clsTALLYMESSAGE();
                tv.VOUCHER = new clsVOUCHER { ACTION = "Create" };
                tv.VOUCHER.VCHTYPE = "Payment";
                tv.VOUCHER.DATE = ((int)entries.FirstOrDefault().Dated).ToDate().ToString("yyyyMMdd");
                tv.VOUCHER.NARRATION = (entries.FirstOrDefault().Narration);
                tv.VOUCHER.VOUCHERTYPENAME = "Payment";
                tv.VOUCHER.VOUCHERNUMBER = (entries.FirstOrDefault().Number).ToString();
                tv.VOUCHER.PARTYLEDGERNAME = (entries.FirstOrDefault().Ledger);
                List<clsALLLEDGERENTRIESLIST> alllist = new List<clsALLLEDGERENTRIESLIST>();
                foreach (var entry in entries)
                {
                    var ledgerEntry = new clsALLLEDGERENTRIESLIST();
                    ledgerEntry.LEDGERNAME = (entry.Ledger);
                    // Defaults to deemed positive. Only negative amounts switch both flags to No.
                    ledgerEntry.ISDEEMEDPOSITIVE = "Yes";
                    ledgerEntry.ISLASTDEEMEDPOSITIVE = "Yes";
                    if (entry.Amount < 0)
                    {
                        ledgerEntry.ISDEEMEDPOSITIVE = "No";
                        ledgerEntry.ISLASTDEEMEDPOSITIVE = "No";
                    }
                    // The sign is inverted for the export. For example, a stored 500 becomes -500
                    // with the flags Yes, and a stored -500 becomes 500 with the flags No.
                    ledgerEntry.AMOUNT = (entry.Amount * -1);
                    alllist.Add(ledgerEntry);
                }
                tv.VOUCHER.ALLLEDGERENTRIES_LIST = alllist;
                tALLIES.Add(tv);
            }
            envelope.BODY.IMPORTDATA.REQUESTDATA = tALLIES;
            // The serializer is built from the envelope's runtime type, and the XML text is
            // captured through a StringWriter.
            XmlSerializer xsSubmit = new XmlSerializer(envelope.GetType());
            using (var sww = new StringWriter())
            {
                xsSubmit.Serialize(sww, envelope);
                output = sww.ToString();
            }
            return output;
        }
    }
}
