/*
 * Builds a Tally "Import Data" XML envelope holding every purchase voucher in a date range. It
 * first reads the ids of the matching vouchers. For each id it loads that voucher's account lines,
 * with amounts summed per ledger, and turns them into one voucher message with its ledger entries.
 * The envelope is then serialized with XmlSerializer and returned as a string. The static method
 * uses the caller's connection and does not open or close it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic;
using System.Net.Http;
using System.Web.Http;
using System.Data.SqlClient;
using System.Dynamic;
using System.Data;
using System.Web.Http.Cors;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Web;
using System.Drawing.Imaging;
using Zen.Barcode;
using System.Xml.Serialization;
using Dapper;
namespace BusinessLogic.Controllers
{
        public partial class TallyConnController : ApiController
        {
            public static string Purchase(System.Data.IDbConnection conn,int FromDate,int ToDate,string Mode="Business")
                {
                    // Maps the mode names to series flag column letters: "Business" becomes "A",
                    // "Personal" becomes "B" and "Mix" becomes "AB". Values already given as A, B
                    // or AB pass through unchanged, and anything else throws. The result names the
                    // column used in the query below, so "Mix" filters on VoucherSeries.AB = 1.
                    Mode= Mode.Replace("Business","A").Replace("Personal","B").Replace("Mix","AB");
                    if (Mode != "A" && Mode != "B" && Mode != "AB")
                    {
                        throw new ArgumentException("Invalid mode", "Mode");
                    }
                    var xml = new ENVELOPE();
                    string result = "";

                    xml.HEADER = new clsHEADER();
                    xml.HEADER.TALLYREQUEST = "Import Data";

                    xml.BODY = new clsBODY();
                    xml.BODY.IMPORTDATA = new clsIMPORTDATA();
                    xml.BODY.IMPORTDATA.REQUESTDESC = new clsREQUESTDESC();
                    xml.BODY.IMPORTDATA.REQUESTDESC.REPORTNAME = "All Masters";
                    xml.BODY.IMPORTDATA.REQUESTDATA = new List<clsTALLYMESSAGE>();
                    // Dates are integers and the range is inclusive at both ends. Because the
                    // WHERE clause tests VoucherGroups.Name, rows with no group are dropped, so
                    // the outer joins keep only vouchers that have a series and group.
                    string Query = "SELECT  Vouchers.Id as voucherId FROM VoucherGroups RIGHT OUTER JOIN VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId RIGHT OUTER JOIN    Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId  WHERE(VoucherGroups.Name = 'Purchase') AND(VoucherSeries."+Mode+" = 1) AND(Vouchers.Status > 0) AND(Vouchers.VoucherDate >= "+FromDate+" AND Vouchers.VoucherDate <= "+ToDate+ ")";
                    var vouchers= conn.Query<dynamic>(Query).ToList();
                    foreach (var item in vouchers)
                    {
                        // Grouping by ledger, narration and date sums repeated postings to the
                        // same ledger into one line per voucher.
                        string QueryTwo = "SELECT  AccountsBooks.VoucherId, Ledgers.Name as Ledger, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.FormatedNumber as [Number],Vouchers.Dated as [ReferenceDate] ,SUM(AccountsBooks.Amount) AS Amount FROM AccountsBooks LEFT OUTER JOIN  Vouchers ON AccountsBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id GROUP BY AccountsBooks.VoucherId, Ledgers.Name, AccountsBooks.Narration, AccountsBooks.Dated, Vouchers.Number, Vouchers.FormatedNumber, Vouchers.Dated HAVING(AccountsBooks.VoucherId = @voucherId)";
                        // Sorting by ascending amount puts the most negative line first, and the
                        // header fields below are taken from that row.
                        var result2 = conn.Query<dynamic>(QueryTwo, new { voucherId = (object)item.voucherId }).OrderBy(o=>o.Amount).ToList();
                        var message = new clsTALLYMESSAGE();
                        // With no rows, VOUCHER stays unset and the message is still added without
                        // a voucher.
                        if (result2 != null && result2.Count>0)
                        {
                            message.VOUCHER = new clsVOUCHER();
                            message.VOUCHER.ACTION = "Create";
                            message.VOUCHER.VCHTYPE = "Purchase";
                            // The stored integer date is converted and written in Tally's yyyyMMdd
                            // form.
                            message.VOUCHER.DATE = ((int)result2.FirstOrDefault().Dated).ToDate().ToString("yyyyMMdd");
                            message.VOUCHER.NARRATION = result2.FirstOrDefault().Narration;
                            message.VOUCHER.VOUCHERTYPENAME = "Purchase";
                            // A null formatted number is sent as an empty string.
                            message.VOUCHER.VOUCHERNUMBER = result2.FirstOrDefault().Number??"";
                            message.VOUCHER.PARTYLEDGERNAME = result2.FirstOrDefault().Ledger;
                            message.VOUCHER.REFERENCEDATE = ((int)result2.FirstOrDefault().ReferenceDate).ToDate().ToString("yyyyMMdd");
                        }
                        var ALLLEDGERENTRIESLIST = new List<clsALLLEDGERENTRIESLIST>();
                        foreach (var entry in result2)
                        {
                            var obj = new clsALLLEDGERENTRIESLIST();
                            obj.LEDGERNAME = entry.Ledger;
                            obj.ISDEEMEDPOSITIVE = "Yes";
                            obj.ISLASTDEEMEDPOSITIVE = "Yes";
                            // Negative amounts are marked as not deemed positive.
                            if (entry.Amount<0) { 
                                obj.ISDEEMEDPOSITIVE = "No";
                                obj.ISLASTDEEMEDPOSITIVE = "No";
                            }
                            // The sign is flipped for export: -500 becomes 500 marked "No", and
                            // 500 becomes -500 marked "Yes".
                            obj.AMOUNT = ((-1) * entry.Amount);
                            ALLLEDGERENTRIESLIST.Add(obj);
                        }
                        // Entries exist only when rows were found, so VOUCHER is always set
                        // whenever this branch runs.
                        if (ALLLEDGERENTRIESLIST.Count > 0)
                        {
                            message.VOUCHER.ALLLEDGERENTRIES_LIST = ALLLEDGERENTRIESLIST;
                        }
                        xml.BODY.IMPORTDATA.REQUESTDATA.Add(message);
                    }
                    XmlSerializer Serializer = new XmlSerializer(xml.GetType());
                    using (StringWriter writer = new StringWriter())
                    {
                        Serializer.Serialize(writer, xml);
                        result = writer.ToString(); // Your XML
                    }
                     return result;
                }
	  }
    }
