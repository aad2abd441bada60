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
            // Chained replaces mean "Mix" is not confused: it becomes "AB" directly, and an input
            // already "A", "B" or "AB" passes through unchanged.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            // Mode is spliced into the SQL as a column name, so only these three values may reach
            // the query; anything else throws before any database call.
            if (Mode != "A" && Mode != "B" && Mode != "AB")
                throw new ArgumentException("Invalid mode.", nameof(Mode));
            ENVELOPE ledger = new ENVELOPE();
            string output = "";
            string QRYX = "SELECT " +
                                    "Vouchers.Id as voucherId " +
                                    "FROM VoucherGroups " +
                                    "RIGHT OUTER JOIN " +
                                    "VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId RIGHT OUTER JOIN " +
                                    "Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId " +
                                    $"WHERE(VoucherGroups.Name = 'Payment') AND(VoucherSeries.{Mode} = 1) AND(Vouchers.Status > 0) AND(Vouchers.VoucherDate >= {FromDate} AND Vouchers.VoucherDate <= {ToDate})";
            ledger.HEADER = new clsHEADER()
            {
                TALLYREQUEST = "Import Data"
            };
            ledger.BODY = new clsBODY()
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
            var dtx = conn.Query(QRYX).ToList();
            foreach (var abc in dtx)
            {
                // The HAVING filter runs after grouping, so rows sharing ledger, narration, date
                // and number for one voucher are summed into a single entry.
                string QRY = "SELECT  AccountsBooks.VoucherId, Ledgers.Name as Ledger, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number, SUM(AccountsBooks.Amount) AS Amount " +
                                "FROM AccountsBooks LEFT OUTER JOIN " +
                                "Vouchers ON AccountsBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN " +
                                "Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id " +
                                "GROUP BY AccountsBooks.VoucherId, Ledgers.Name, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number " +
                                "HAVING(AccountsBooks.VoucherId = @VoucherId)";
                // Sorting by amount descending puts the largest amount first, and that first row
                // supplies the date, narration, number and party ledger of the voucher.
                var rds = conn.Query(QRY, new { VoucherId = (object)abc.voucherId }).OrderByDescending(row => row.Amount).ToList();
                clsTALLYMESSAGE tv = new clsTALLYMESSAGE();
                tv.VOUCHER = new clsVOUCHER { ACTION = "Create" };
                tv.VOUCHER.VCHTYPE = "Payment";
                clsVOUCHER tvv = tv.VOUCHER;
                // A voucher with no ledger rows makes FirstOrDefault return null and this line
                // throws, aborting the whole export.
                tvv.DATE = ((int)rds.FirstOrDefault().Dated).ToDate().ToString("yyyyMMdd");
                clsVOUCHER tvv1 = tv.VOUCHER;
                tvv1.NARRATION = (rds.FirstOrDefault().Narration);
                tv.VOUCHER.VOUCHERTYPENAME = "Payment";
                clsVOUCHER tvv2 = tv.VOUCHER;
                tvv2.VOUCHERNUMBER = (rds.FirstOrDefault().Number).ToString();
                clsVOUCHER tvv3 = tv.VOUCHER;
                tvv3.PARTYLEDGERNAME = (rds.FirstOrDefault().Ledger);
                List<clsALLLEDGERENTRIESLIST> alllist = new List<clsALLLEDGERENTRIESLIST>();
                foreach (var asd in rds)
                {
                    var ii = new clsALLLEDGERENTRIESLIST();
                    clsALLLEDGERENTRIESLIST iii = ii;
                    iii.LEDGERNAME = (asd.Ledger);
                    ii.ISDEEMEDPOSITIVE = "Yes";
                    ii.ISLASTDEEMEDPOSITIVE = "Yes";
                    // Negative amounts are flagged "No" for both deemed-positive fields; zero and
                    // positive stay "Yes".
                    if (asd.Amount < 0)
                    {
                        ii.ISDEEMEDPOSITIVE = "No";
                        ii.ISLASTDEEMEDPOSITIVE = "No";
                    }
                    clsALLLEDGERENTRIESLIST i = ii;
                    // The sign is flipped for export, so a stored -500 becomes 500 and a stored
                    // 500 becomes -500.
                    i.AMOUNT = (asd.Amount * -1);
                    alllist.Add(ii);
                }
                tv.VOUCHER.ALLLEDGERENTRIES_LIST = alllist;
                tALLIES.Add(tv);
            }
            ledger.BODY.IMPORTDATA.REQUESTDATA = tALLIES;
            XmlSerializer xsSubmit = new XmlSerializer(ledger.GetType());
            using (var sww = new StringWriter())
            {
                xsSubmit.Serialize(sww, ledger);
                output = sww.ToString();
            }
            return output;
        }
    }
}
