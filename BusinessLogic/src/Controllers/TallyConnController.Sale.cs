/*
 * Builds an XML import request of sale vouchers for a date range. It selects sale vouchers whose
 * series is flagged for the chosen mode, then loads each voucher's summed ledger amounts and maps
 * them into voucher messages inside one envelope. Each voucher needs one extra query on the same
 * connection, and the finished envelope is serialized to a string.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Http.Cors;
using System.Web.Http;
using System.Data;
using System.Xml.Serialization;

namespace BusinessLogic.Controllers
{
    public partial class TallyConnController : ApiController
    {
        /// <summary>
        /// FromDate and ToDate are compared inclusively against the integer VoucherDate column.
        /// </summary>
        public static string Sale(IDbConnection conn, int FromDate, int ToDate, string Mode = "Business")
        {

            // Mode names map to series flag columns: Business becomes A, Personal becomes B and
            // Mix becomes AB. A, B or AB passed directly also pass. The result is inserted into
            // the query as a column name, so any other value is rejected.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            if (Mode != "A" && Mode != "B" && Mode != "AB")
            {
                throw new ArgumentException("Invalid mode.", "Mode");
            }
            ENVELOPE envelope = new ENVELOPE();
            string xmldata = "";

            envelope.HEADER = new clsHEADER();
            envelope.HEADER.TALLYREQUEST = "Import Data";

            envelope.BODY = new clsBODY();
            envelope.BODY.IMPORTDATA = new clsIMPORTDATA();
            envelope.BODY.IMPORTDATA.REQUESTDESC = new clsREQUESTDESC();
            envelope.BODY.IMPORTDATA.REQUESTDESC.REPORTNAME = "All Masters";

            var requestdata = new List<clsTALLYMESSAGE>();

            // Only vouchers with a positive status, in sale-group series whose mode column equals
            // 1, are picked.
            string str = "SELECT  Vouchers.Id as voucherId FROM VoucherGroups RIGHT OUTER JOIN VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId RIGHT OUTER JOIN    Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId  WHERE(VoucherGroups.Name = 'Sale') AND(VoucherSeries." + Mode + " = 1) AND(Vouchers.Status > 0) AND(Vouchers.VoucherDate >= " + FromDate + " AND Vouchers.VoucherDate <= " + ToDate + ")";
            var data = conn.Query<dynamic>(str).ToList();

            foreach (var item in data)
            {
                // A voucher's rows are grouped by ledger, narration, date and number, with amounts
                // summed, so each ledger appears once per distinct narration and date.
                string SQL = "SELECT  AccountsBooks.VoucherId, Ledgers.Name as  Ledger, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number, SUM(AccountsBooks.Amount) AS Amount FROM AccountsBooks LEFT OUTER JOIN  Vouchers ON AccountsBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id GROUP BY AccountsBooks.VoucherId, Ledgers.Name, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number HAVING(AccountsBooks.VoucherId = @voucherId)";
                object voucherId = item.voucherId;
                var data1 = conn.Query<dynamic>(SQL, new { voucherId = voucherId });
                // Sorting with the largest amount first makes the first entry's ledger the party
                // ledger and supplies the header date, narration and number.
                var entries = data1.OrderByDescending(o => o.Amount).ToList();

                var data2 = new clsTALLYMESSAGE();

                // With no entries, VOUCHER stays unset and an empty message is still appended.
                if (entries != null && entries.Count > 0)
                {
                    data2.VOUCHER = new clsVOUCHER();
                    data2.VOUCHER.ACTION = "Create";
                    data2.VOUCHER.VCHTYPE = "Sales";
                    data2.VOUCHER.DATE = ((int)entries.FirstOrDefault().Dated).ToDate().ToString("yyyyMMdd");
                    data2.VOUCHER.NARRATION = entries.FirstOrDefault().Narration;
                    data2.VOUCHER.VOUCHERTYPENAME = "Sales";
                    data2.VOUCHER.VOUCHERNUMBER = entries.FirstOrDefault().Number.ToString();
                    data2.VOUCHER.PARTYLEDGERNAME = entries.FirstOrDefault().Ledger;
                }

                var ledgers = new List<clsALLLEDGERENTRIESLIST>();
                foreach (var entry in entries)
                {
                    var data3 = new clsALLLEDGERENTRIESLIST();
                    data3.LEDGERNAME = entry.Ledger;
                    data3.ISDEEMEDPOSITIVE = "Yes";
                    data3.ISLASTDEEMEDPOSITIVE = "Yes";
                    // The sign is flipped for export: a stored -500 gives flag No and amount 500,
                    // and a stored 500 gives Yes and -500.
                    if (entry.Amount < 0)
                    {
                        data3.ISDEEMEDPOSITIVE = "No";
                        data3.ISLASTDEEMEDPOSITIVE = "No";
                    }
                    data3.AMOUNT = -1 * entry.Amount;

                    ledgers.Add(data3);
                }
                if (ledgers.Count > 0)
                {
                    data2.VOUCHER.ALLLEDGERENTRIES_LIST = ledgers;
                }
                requestdata.Add(data2);
            }

            envelope.BODY.IMPORTDATA.REQUESTDATA = requestdata;

            // The serializer is built from the envelope's runtime type and writes into an
            // in-memory string.
            XmlSerializer xsSubmit = new XmlSerializer(envelope.GetType());
            using (var sww = new StringWriter())
            {
                xsSubmit.Serialize(sww, envelope);
                xmldata = sww.ToString();
            }

            return xmldata;
        }
    }
}
