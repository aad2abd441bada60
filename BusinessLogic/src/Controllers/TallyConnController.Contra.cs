/*
 * Builds a Tally "Import Data" XML envelope of Contra vouchers for a date range. It first selects
 * the ids of vouchers in the Contra voucher group whose series is flagged for the chosen mode and
 * whose status is above zero. For each id it then loads that voucher's ledger lines and maps them
 * into one voucher message with ledger entries. All messages go into the envelope body, which
 * XmlSerializer writes to the returned string.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Http;
using System.Xml.Serialization;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    public partial class TallyConnController : ApiController
    {
        public static string Contra(System.Data.IDbConnection conn, int FromDate, int ToDate, string Mode = "Business")
        {
            // The replacements run in order, so "Business" becomes A, "Personal" becomes B and
            // "Mix" becomes AB. Any other input falls back to A, so Mode is always one of three
            // column names before it is placed in the SQL text.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            if (Mode != "A" && Mode != "B" && Mode != "AB")
            {
                Mode = "A";
            }

            ENVELOPE rootEl = new ENVELOPE();


            string xml = "";

            rootEl.HEADER = new clsHEADER();
            rootEl.HEADER.TALLYREQUEST = "Import Data";
            rootEl.BODY = new clsBODY();
            rootEl.BODY.IMPORTDATA = new clsIMPORTDATA();
            rootEl.BODY.IMPORTDATA.REQUESTDESC = new clsREQUESTDESC();
            rootEl.BODY.IMPORTDATA.REQUESTDESC.REPORTNAME = "All Masters";
            List<clsTALLYMESSAGE> tallyMessages = new List<clsTALLYMESSAGE>();


            // RIGHT OUTER JOINs keep every voucher row, but the WHERE conditions on group name and
            // series flag then require both matches. Dates are compared as plain integers,
            // inclusive at both ends.
            var sqlV = "SELECT  Vouchers.Id as voucherId FROM VoucherGroups RIGHT OUTER JOIN "
                        + "VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId RIGHT OUTER JOIN "
                        + "   Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId  "
                        + " WHERE(VoucherGroups.Name = \'" + "Contra" + "\') AND(VoucherSeries." + Mode + " = 1) AND(Vouchers.Status > 0) "
                        + " AND(Vouchers.VoucherDate >= " + FromDate.ToString() + " AND Vouchers.VoucherDate <= " + ToDate.ToString() + ")";

            var voucherData = conn.Query<dynamic>(sqlV).ToList();

            foreach (var item in voucherData)
            {
                // Amounts are summed per voucher, ledger, narration, date and number. One ledger
                // posted with two different narrations therefore yields two rows.
                string sql = "SELECT  AccountsBooks.VoucherId, Ledgers.Name as Ledger, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number, SUM(AccountsBooks.Amount) AS Amount " +
                        "FROM AccountsBooks LEFT OUTER JOIN  " +
                        "Vouchers ON AccountsBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN " +
                        "Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id " +
                        "GROUP BY AccountsBooks.VoucherId, Ledgers.Name, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number " +
                        "HAVING(AccountsBooks.VoucherId = @VoucherId)";

                var parameters = new DynamicParameters();
                parameters.Add("VoucherId", (object)item.voucherId);

                // Sorting by Amount descending puts the largest positive amount first, and the
                // header fields below all read from that row. For example, with rows of 500 and
                // -500, the 500 row's ledger becomes PARTYLEDGERNAME.
                var voucherLedgers = conn.Query<dynamic>(sql, parameters).OrderByDescending(o => o.Amount).ToList();

                clsTALLYMESSAGE tallyMessage = new clsTALLYMESSAGE();
                tallyMessage.VOUCHER = new clsVOUCHER();
                tallyMessage.VOUCHER.ACTION = "Create";
                tallyMessage.VOUCHER.VCHTYPE = "Contra";
                tallyMessage.VOUCHER.DATE = ((int)voucherLedgers.FirstOrDefault().Dated).ToDate().ToString("yyyyMMdd");
                tallyMessage.VOUCHER.NARRATION = voucherLedgers.FirstOrDefault().Narration;
                tallyMessage.VOUCHER.VOUCHERTYPENAME = "Contra";
                tallyMessage.VOUCHER.VOUCHERNUMBER = voucherLedgers.FirstOrDefault().Number.ToString();
                tallyMessage.VOUCHER.PARTYLEDGERNAME = voucherLedgers.FirstOrDefault().Ledger;

                List<clsALLLEDGERENTRIESLIST> ALLLEDGERENTRIES = new List<clsALLLEDGERENTRIESLIST>();
                //ALLLEDGERENTRIES
                foreach (var ledg in voucherLedgers)
                {
                    var ledger = new clsALLLEDGERENTRIESLIST();
                    ledger.LEDGERNAME = ledg.Ledger;
                    ledger.ISDEEMEDPOSITIVE = "Yes";
                    ledger.ISLASTDEEMEDPOSITIVE = "Yes";
                    // A negative amount marks the entry as not deemed positive, while zero or
                    // positive amounts keep "Yes".
                    if (ledg.Amount < 0)
                    {
                        ledger.ISDEEMEDPOSITIVE = "No";
                        ledger.ISLASTDEEMEDPOSITIVE = "No";
                    }
                    // Each sign is flipped for the output. A 500 entry is written as -500 with
                    // "Yes", and a -500 entry as 500 with "No".
                    ledger.AMOUNT = ledg.Amount * -1;
                    ALLLEDGERENTRIES.Add(ledger);
                }
                tallyMessage.VOUCHER.ALLLEDGERENTRIES_LIST = ALLLEDGERENTRIES;
                //ALLLEDGERENTRIES

                tallyMessages.Add(tallyMessage);
            }

            rootEl.BODY.IMPORTDATA.REQUESTDATA = tallyMessages;
            // Serialize main object
            XmlSerializer s = new XmlSerializer(rootEl.GetType());
            // The XML is written to a StringWriter, which declares UTF-16 encoding in the XML
            // header.
            using (StringWriter writer = new StringWriter())
            {
                s.Serialize(writer, rootEl);
                xml = writer.ToString();
            }
            return xml;
        }
    }
}
