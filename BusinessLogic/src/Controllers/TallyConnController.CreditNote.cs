/*
 * Builds a Tally "Import Data" XML envelope holding the credit note vouchers in a date range. It
 * first selects matching voucher ids, then for each id loads that voucher's per-ledger totals and
 * turns them into one voucher message with its ledger entries. All messages go into a single
 * envelope, which is serialized to a string and returned. The connection is only read from.
 */
using BusinessLogic.Models;
using BusinessLogic.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using System.Web.Http.Cors;
using Dapper;
using System.Web.Http;
using System.Data.Common;
using System.Data;
using System.Xml.Serialization;
using System.IO;

namespace BusinessLogic.Controllers
{
    public partial class TallyConnController : ApiController
    {
        /// <summary>
        /// FromDate and ToDate are integers compared directly with Vouchers.VoucherDate, both ends
        /// inclusive.
        /// </summary>
        public static string CreditNote(IDbConnection conn,int FromDate,int ToDate,string Mode = "Business")
        {

            // Turns the mode into a VoucherSeries column name: "Business" becomes A, "Personal"
            // becomes B, "Mix" becomes AB. Any other value is used unchanged as the column name.
            Mode = Mode.Replace("Business","A").Replace("Personal", "B").Replace("Mix", "AB");
            #region  Envelope Initializaiton

            ENVELOPE ENV = new ENVELOPE();
            string xmlString = "";

            #region  Header Initilization
            ENV.HEADER = new clsHEADER();
            ENV.HEADER.TALLYREQUEST = "Import Data";
            #endregion
            #region  Body Initilization
            ENV.BODY = new clsBODY();
            ENV.BODY.IMPORTDATA = new clsIMPORTDATA();
            ENV.BODY.IMPORTDATA.REQUESTDESC = new clsREQUESTDESC();
            ENV.BODY.IMPORTDATA.REQUESTDESC.REPORTNAME = "All Masters";
            #endregion
            #region  Message Initilization
            List<clsTALLYMESSAGE> MSGS = new List<clsTALLYMESSAGE>(); // One for each Credit note
            #endregion
            #endregion
            // Doubling "]" keeps the mode inside its bracketed column name. Only vouchers with
            // Status above zero, in the Credit Note group, whose series has the mode column set to
            // 1 are selected.
            string Query = "SELECT  Vouchers.Id as voucherId FROM VoucherGroups RIGHT OUTER JOIN VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId RIGHT OUTER JOIN    Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId  WHERE(VoucherGroups.Name = 'Credit Note') AND(VoucherSeries.[" + Mode.Replace("]", "]]") + "] = 1) AND(Vouchers.Status > 0) AND(Vouchers.VoucherDate >= "+FromDate.ToString() +" AND Vouchers.VoucherDate <= " +ToDate.ToString() +")";

            var VoucherM = conn.Query(Query).ToList();
            foreach(var VH in VoucherM)
            {
                // Amounts are summed per ledger, narration, date and number, so several rows for
                // one ledger collapse into one entry. HAVING then keeps only the current voucher's
                // groups.
                string GetLedgerEntry = "SELECT  AccountsBooks.VoucherId, Ledgers.Name as Ledger, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number, SUM(AccountsBooks.Amount) AS Amount FROM AccountsBooks LEFT OUTER JOIN  Vouchers ON AccountsBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id GROUP BY AccountsBooks.VoucherId, Ledgers.Name, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number HAVING(AccountsBooks.VoucherId = @VoucherId)";
                object VoucherIdParam = VH.voucherId;
                // Entries are sorted by summed amount, ascending, so the first row (used below
                // for date, narration, number and party ledger) is the party, the most negative
                // amount.
                var LedgerEntries =conn.Query(GetLedgerEntry, new { VoucherId = VoucherIdParam }).OrderBy(o => o.Amount).ToList();
                #region  Tally Message Voucher
                clsTALLYMESSAGE TM = new clsTALLYMESSAGE();
                TM.VOUCHER = new clsVOUCHER();
                TM.VOUCHER.ACTION = "Create";
                TM.VOUCHER.VCHTYPE = "Credit Note";
                // Dated is cast to int and converted with the ToDate extension, then written as
                // yyyyMMdd.
                TM.VOUCHER.DATE = ((int)LedgerEntries.FirstOrDefault().Dated).ToDate().ToString("yyyyMMdd");
                TM.VOUCHER.NARRATION = LedgerEntries.FirstOrDefault().Narration;
                TM.VOUCHER.VOUCHERTYPENAME = "Credit Note";
                TM.VOUCHER.VOUCHERNUMBER = LedgerEntries.FirstOrDefault().Number.ToString();
                TM.VOUCHER.PARTYLEDGERNAME = LedgerEntries.FirstOrDefault().Ledger;

                List<clsALLLEDGERENTRIESLIST> LedgerList = new List<clsALLLEDGERENTRIESLIST>();
                foreach(var LedEnty in LedgerEntries)
                {
                    clsALLLEDGERENTRIESLIST LED = new clsALLLEDGERENTRIESLIST();
                    LED.LEDGERNAME = LedEnty.Ledger;
                    LED.ISDEEMEDPOSITIVE = "Yes";
                    LED.ISLASTDEEMEDPOSITIVE = "Yes";
                    // A negative total is marked not deemed positive. Other totals, including
                    // zero, stay marked Yes.
                    if (LedEnty.Amount < 0) {
                        LED.ISDEEMEDPOSITIVE = "No";
                        LED.ISLASTDEEMEDPOSITIVE = "No";
                    }
               
                    // The sign is flipped for the output. A stored -500 is flagged No and sent as
                    // 500. A stored 300 is flagged Yes and sent as -300.
                    LED.AMOUNT = -1 *  LedEnty.Amount;
                    LedgerList.Add(LED);
                }
                TM.VOUCHER.ALLLEDGERENTRIES_LIST = LedgerList;
                MSGS.Add(TM);
                #endregion
            }
            #region Message List 
            // Every voucher message goes into one request. If no vouchers matched, the list is
            // empty.
            ENV.BODY.IMPORTDATA.REQUESTDATA = MSGS;
            #endregion
            #region Serializing Code

            // The serializer is built from the runtime type of the envelope.
            XmlSerializer xsSubmit = new XmlSerializer(ENV.GetType());

            using (var sww = new StringWriter())
            {
                // Because a StringWriter is used, the XML declaration names UTF-16 encoding.
                xsSubmit.Serialize(sww, ENV);
                xmlString = sww.ToString();

            }



            #endregion


            // The XML is only returned as a string; nothing is sent from here.
            return xmlString;
        }
    }
}
