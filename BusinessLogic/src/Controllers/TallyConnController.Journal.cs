/*
 * Builds a Tally "Import Data" XML request holding one journal voucher for each qualifying
 * database voucher in a date range. Journal first selects the voucher ids that match the voucher
 * group, the mode column, the status and the date range. It then runs a second query for each
 * voucher to get its summed ledger lines and maps them into the ENVELOPE object graph. Finally it
 * serializes that graph with XmlSerializer and returns the text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.Http;
using System.Xml.Serialization;
using Dapper;

namespace BusinessLogic.Controllers
{
    public partial class TallyConnController : ApiController
    {
        public static string Journal(IDbConnection conn, int FromDate, int ToDate, string Mode = "Business")
        {
            // Maps the caller's word to a column name, for example "Mix" becomes "AB". The check
            // that follows lets only A, B or AB through, because Mode is spliced into the SQL as a
            // VoucherSeries column name.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            if (Mode != "A" && Mode != "B" && Mode != "AB")
                throw new ArgumentException("Invalid mode.", "Mode");
            //Import Data=====================================================================================================

            ENVELOPE obj = new ENVELOPE();
            string xmlInString = "";
            obj.HEADER = new clsHEADER();
            obj.HEADER.TALLYREQUEST = "Import Data";
            obj.BODY = new clsBODY();
            obj.BODY.IMPORTDATA = new clsIMPORTDATA();
            obj.BODY.IMPORTDATA.REQUESTDESC = new clsREQUESTDESC();
            obj.BODY.IMPORTDATA.REQUESTDESC.REPORTNAME = "All Masters";
            var REQUESTDATA = new List<clsTALLYMESSAGE>();


            #region Journal Voucher
            // Both date bounds are inclusive.
            string voucherSql = @"SELECT  Vouchers.Id as voucherId FROM VoucherGroups RIGHT OUTER JOIN VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId RIGHT OUTER JOIN    Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId  WHERE(VoucherGroups.Name = 'Journal Voucher') AND(VoucherSeries." + Mode + " = 1) AND(Vouchers.Status > 0) AND(Vouchers.VoucherDate >= @FromDate AND Vouchers.VoucherDate <= @ToDate)";
            var voucherList = conn.Query<dynamic>(voucherSql, new { FromDate, ToDate }).ToList();

            foreach (var invoice in voucherList)
            {
                string itemSql = "SELECT  AccountsBooks.VoucherId, Ledgers.Name as Ledger, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number, SUM(AccountsBooks.Amount) AS Amount FROM AccountsBooks LEFT OUTER JOIN  Vouchers ON AccountsBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id GROUP BY AccountsBooks.VoucherId, Ledgers.Name, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number HAVING(AccountsBooks.VoucherId = @VoucherId)";
                // Rows are grouped by ledger, narration, date and number, so each ledger's amounts
                // are summed per voucher. Sorting by descending amount puts the largest line
                // first, and that first row supplies the header fields below.
                var itemList = conn.Query<dynamic>(itemSql, new { VoucherId = (object)invoice.voucherId }).OrderByDescending(o => o.Amount).ToList<dynamic>();

                clsTALLYMESSAGE message = new clsTALLYMESSAGE();
                message.VOUCHER = new clsVOUCHER();
                message.VOUCHER.ACTION = "Create";

                message.VOUCHER.VCHTYPE = "journal";

                message.VOUCHER.DATE = ((int)itemList.FirstOrDefault().Dated).ToDate().ToString("yyyyMMdd");
                message.VOUCHER.NARRATION = itemList.FirstOrDefault().Narration;
                message.VOUCHER.VOUCHERTYPENAME = "journal";

                message.VOUCHER.VOUCHERNUMBER = itemList.FirstOrDefault().Number.ToString();
               
                message.VOUCHER.PARTYLEDGERNAME = itemList.FirstOrDefault().Ledger;

                var ALLLEDGERENTRIES_LIST = new List<clsALLLEDGERENTRIESLIST>();
                foreach (var item in itemList)
                {
                    clsALLLEDGERENTRIESLIST entry = new clsALLLEDGERENTRIESLIST();
                    entry.LEDGERNAME = item.Ledger;
                    entry.ISDEEMEDPOSITIVE = "Yes";
                    entry.ISLASTDEEMEDPOSITIVE = "Yes";
                    // For example, a summed Amount of 500 keeps "Yes" and is written as -500,
                    // while -500 becomes "No" and is written as 500.
                    if(item.Amount < 0)
                    {
                        entry.ISDEEMEDPOSITIVE = "No";   
                        entry.ISLASTDEEMEDPOSITIVE = "No";
                    }
                    entry.AMOUNT = -1 * item.Amount;
                    ALLLEDGERENTRIES_LIST.Add(entry);
                }
                message.VOUCHER.ALLLEDGERENTRIES_LIST = ALLLEDGERENTRIES_LIST;

                REQUESTDATA.Add(message);
            }


            // If no vouchers matched, this is an empty list and the envelope is still serialized.
            obj.BODY.IMPORTDATA.REQUESTDATA = REQUESTDATA;



            XmlSerializer requestSerializer = new XmlSerializer(obj.GetType());
            using (StringWriter sw = new StringWriter())
            {
                // StringWriter reports UTF-16, so the XML declaration names utf-16 even though a
                // .NET string is returned.
                requestSerializer.Serialize(sw, obj);
                xmlInString = sw.ToString();
            }

            #endregion

            return xmlInString;
        }
    }
}
