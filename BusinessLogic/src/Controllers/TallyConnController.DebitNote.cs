/*
 * Turns posted debit-note vouchers in a date range into one serialized XML import envelope. A
 * first query picks the ids of vouchers whose series is flagged for the chosen mode. For each id,
 * a second query sums AccountsBooks amounts per ledger, narration, date and number. Those rows
 * become one voucher message, with one ledger entry per row. All messages go into the envelope's
 * request data, which XmlSerializer writes to the returned string.
 */
namespace BusinessLogic.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Web.Http;
    using Dapper;
    using System.Xml.Serialization;
    using System.Net.Http;
    using System.Web.Http.Cors;
    using RestSharp;
    using Newtonsoft.Json;
    using System.Net.Http.Headers;
    using System.Net.Http.Formatting;

    public partial class TallyConnController : ApiController
    {

        #region GeneratePharsels

        public static string DebitNote(IDbConnection conn, int FromDate, int ToDate, string Mode = "Business")
        {
            // Maps mode names to column suffixes: Business gives A, Personal gives B and Mix gives
            // AB, so the filter below reads VoucherSeries.A, VoucherSeries.B or VoucherSeries.AB.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            // Mode is joined into the SQL text as a column name, so only its letters and digits
            // are kept.
            Mode = new string(Mode.Where(char.IsLetterOrDigit).ToArray());
            ENVELOPE envelope = new ENVELOPE();
            string xrstring = "";

            envelope.HEADER = new clsHEADER();
            envelope.HEADER.TALLYREQUEST = "Import Data";

            envelope.BODY = new clsBODY();
            envelope.BODY.IMPORTDATA = new clsIMPORTDATA();
            envelope.BODY.IMPORTDATA.REQUESTDESC = new clsREQUESTDESC();
            envelope.BODY.IMPORTDATA.REQUESTDESC.REPORTNAME = "All Masters";

            List<clsTALLYMESSAGE> Tm = new List<clsTALLYMESSAGE>();

            // FromDate and ToDate are compared as integers against VoucherDate, inclusive at both
            // ends, and only vouchers with Status above zero are selected.
            string FilterQry = "SELECT  Vouchers.Id as voucherId FROM VoucherGroups RIGHT OUTER JOIN VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId RIGHT OUTER JOIN    Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId  WHERE(VoucherGroups.Name = 'Debit Note') AND(VoucherSeries." + Mode + " = 1) AND(Vouchers.Status > 0) AND(Vouchers.VoucherDate >= " + FromDate + " AND Vouchers.VoucherDate <= " + ToDate + ")";
            dynamic vouches = conn.Query<dynamic>(FilterQry).ToList();

            foreach (var item in vouches)
            {
                string Qry;
                Qry = "SELECT  AccountsBooks.VoucherId, Ledgers.Name as Ledger, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number, SUM(AccountsBooks.Amount) AS Amount FROM AccountsBooks LEFT OUTER JOIN  Vouchers ON AccountsBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id GROUP BY AccountsBooks.VoucherId, Ledgers.Name, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number HAVING(AccountsBooks.VoucherId = @VoucherId)";
                // Sorting by Amount descending puts the largest row first, and that row supplies
                // the date, narration, number and party ledger below. For example, rows of +500
                // and -500 make the +500 ledger the party.
                var entries = conn.Query<dynamic>(Qry, new { VoucherId = (object)item.voucherId }).OrderByDescending(o => o.Amount).ToList();

                clsTALLYMESSAGE message = new clsTALLYMESSAGE();
                message.VOUCHER = new clsVOUCHER();
                message.VOUCHER.ACTION = "Create";
                message.VOUCHER.VCHTYPE = "Debit Note";
                // Dated is read as an int, turned into a date by the ToDate extension, then
                // formatted as yyyyMMdd.
                message.VOUCHER.DATE = ((int)entries.FirstOrDefault().Dated).ToDate().ToString("yyyyMMdd");
                message.VOUCHER.NARRATION = entries.FirstOrDefault().Narration;
                message.VOUCHER.VOUCHERTYPENAME = "Debit Note";

                message.VOUCHER.VOUCHERNUMBER = entries.FirstOrDefault().Number.ToString();
                message.VOUCHER.PARTYLEDGERNAME = entries.FirstOrDefault().Ledger;
                message.VOUCHER.REFERENCEDATE = ((int)entries.FirstOrDefault().Dated).ToDate().ToString("yyyyMMdd");

                List<clsALLLEDGERENTRIESLIST> ledgerEntries = new List<clsALLLEDGERENTRIESLIST>();

                foreach (var item2 in entries)
                {
                    clsALLLEDGERENTRIESLIST ledgerEntry = new clsALLLEDGERENTRIESLIST();
                    ledgerEntry.LEDGERNAME = item2.Ledger;
                    ledgerEntry.ISDEEMEDPOSITIVE = "Yes";
                    ledgerEntry.ISLASTDEEMEDPOSITIVE = "Yes";
                    // A negative summed amount sets both deemed-positive fields to No, while zero
                    // and positive amounts keep Yes.
                    if (item2.Amount < 0)
                    {
                        ledgerEntry.ISDEEMEDPOSITIVE = "No";
                        ledgerEntry.ISLASTDEEMEDPOSITIVE = "No";
                    }
                    // The sign is flipped for export, so a stored 500 is written as -500 and a
                    // stored -500 as 500.
                    ledgerEntry.AMOUNT = (-1) * item2.Amount;
                    ledgerEntries.Add(ledgerEntry);
                }
                message.VOUCHER.ALLLEDGERENTRIES_LIST = ledgerEntries;
                Tm.Add(message);
            }

            envelope.BODY.IMPORTDATA.REQUESTDATA = Tm;
            // The serializer is built from the runtime type of the envelope.
            var serializer = new XmlSerializer(envelope.GetType());

            using (var sww = new StringWriter())
            {
                serializer.Serialize(sww, envelope);
                // Because the output goes through a StringWriter, the XML declaration names UTF-16
                // as its encoding.
                xrstring = sww.ToString();
            }
            string createXml = xrstring;
            return createXml;
        }
        #endregion


    }


}
