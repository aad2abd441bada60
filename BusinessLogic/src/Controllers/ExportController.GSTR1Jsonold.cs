/*
 * Builds a GSTR-1 style return as an indented JSON string for a date range, reading voucher,
 * ledger, state and branch tables through Dapper. A single method runs a series of SQL queries.
 * Each query fills one section of a GSTR1 object: registered-party invoices (b2b),
 * unregistered-party totals (b2cs), credit notes to registered parties (cdnr), zero-rated totals
 * (nil), an HSN summary (hsn), and document-number ranges (doc_issue). The branch row supplies the
 * filer's GSTIN and home state, which several queries use to split same-state from other-state
 * supplies. Integer dates go straight into the SQL text, and null properties are left out of the
 * final JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dapper;
using System.Data;
using Newtonsoft.Json;
using System.Net.Http;
using System.Xml.Serialization;
using System.Xml;
using BusinessLogic.Models;
using System.Security.Cryptography;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        #region GSTR1JSON
        /// <summary>
        /// fromDate and toDate are integer dates compared directly with Vouchers.VoucherDate,
        /// inclusive at both ends. toDate also sets the filing period. The result is the serialized
        /// GSTR1 object.
        /// </summary>
        public string GSTR1Jsonold(IDbConnection conn, int fromDate, int toDate)
        {
            // Holds the text of each nil-rated query in turn, and is reused at the end to hold the
            // JSON that is returned.
            String myQuery = "";

            List<ModGstr> VReports = new List<ModGstr>();
            BusinessLogic.Models.Branch comp = new BusinessLogic.Models.Branch();

            // Only the first row of Branches is used. With several branches, that row alone
            // supplies the GSTIN and the home state for every query below.
            comp = conn.Query<BusinessLogic.Models.Branch>("Select * from Branches").FirstOrDefault();

            // Loads one row per voucher line for the Sale, Credit Note, GST Outward and RCM groups
            // in the range, where voucher status is above zero and the series has A = 1. Quantity
            // is Quantity times VariantValue. Rows are ordered by voucher number, then date. The
            // document-range section relies on this order when it takes the first and last row of
            // each series.
            VReports = conn.Query<ModGstr>("SELECT Vouchers.Id as VoucherId, VoucherSeries.Name as VoucherSeries, VoucherGroups.Name AS VoucherGroup, Vouchers.FormatedNumber as InvoiceNo, Ledgers.State_Id AS StateId, VoucherMetas.GST AS Gst, Ledgers.RegStatus AS RegStatus, VoucherMetas.HSNCode as HSNCode, VoucherMetas.UOM as UOM, Vouchers.Number as [Number], VoucherMetas.TaxableAmount AS Taxable, VoucherMetas.CAmt AS Cgst, VoucherMetas.SAmt AS Sgst, VoucherMetas.IAmt AS Igst, Vouchers.VoucherDate as InvoiceDate, Ledgers.Name as PartyName, Ledgers.GSTIN as PartyGSTIN, Vouchers.Amount as Amount, VoucherMetas.Quantity* VoucherMetas.VariantValue  as Quantity FROM VoucherGroups LEFT JOIN(VoucherSeries LEFT JOIN((Vouchers LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) ON VoucherSeries.Id = Vouchers.VoucherSeriesId) ON VoucherGroups.Id = VoucherSeries.VoucherGroupId " +

" WHERE(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'RCM') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + "))" +

" ORDER BY Vouchers.Number, Vouchers.VoucherDate ", System.Data.IsolationLevel.ReadUncommitted, null, true, null).ToList();

            // All states are read once and then matched in memory for each row, rather than joined
            // in this query.
            List<BusinessLogic.Models.State> States = conn.Query<BusinessLogic.Models.State>("Select * from States").ToList();

            foreach (var rec in VReports)
            {
                // An unmatched or null State_Id falls back to an empty State, leaving the name
                // and code at their defaults.
                rec.StateName = (States.Where(o => o.Id == rec.StateId).FirstOrDefault() ?? new BusinessLogic.Models.State()).Name;
                rec.StateCode = (States.Where(o => o.Id == rec.StateId).FirstOrDefault() ?? new BusinessLogic.Models.State()).GSTCode;
                // Only Sale and GST Outward keep their sign; Credit Note and RCM lines are
                // negated. For example, a credit-note line with taxable value 1000 becomes -1000.
                // The later sections query the database again, and read VReports only for series,
                // group, invoice numbers and voucher numbers.
                rec.Taxable = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward") ? rec.Taxable : decimal.MinusOne * rec.Taxable;
                rec.Cgst = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward") ? rec.Cgst : decimal.MinusOne * rec.Cgst;
                rec.Sgst = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward") ? rec.Sgst : decimal.MinusOne * rec.Sgst;
                rec.Igst = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward") ? rec.Igst : decimal.MinusOne * rec.Igst;
            }

            GSTR1 gstrmain = new GSTR1();
            // A branch without a GST number gets an empty string, so gstin is never null in the
            // output.
            gstrmain.gstin = (comp.GstNumber == null ? "" : comp.GstNumber);
            // The filing period is the month and four-digit year of toDate, with no separator. A
            // toDate in March gives "03" followed by the year.
            gstrmain.fp = Utility.ToDate(toDate).ToString("MMyyyy");

            //Reg B2B

            List<ModGstr> data1NonZero = conn.Query<ModGstr>("SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.Number, Vouchers.FormatedNumber as InvoiceNo, Vouchers.VoucherDate as InvoiceDate, Vouchers.Amount as Amount, States.GSTCode as StateCode, " +
    " States.Name as StateName, VoucherMetas.GST as Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable ,Sum(VoucherMetas.CAmt) AS Cgst, " +
   " Sum(VoucherMetas.SAmt) AS Sgst, " +
   " Sum(VoucherMetas.IAmt) AS Igst " +
    " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id " +

" WHERE(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer')) GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.Number, Vouchers.FormatedNumber, Vouchers.VoucherDate, Vouchers.Amount, States.GSTCode, States.Name, VoucherMetas.GST " +
" HAVING(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) > 0)) ORDER BY Ledgers.GSTIN,Vouchers.VoucherDate ,Vouchers.Number", System.Data.IsolationLevel.ReadUncommitted, null, true, null).ToList();

            // data1NonZero holds, for Regular Registration and Composition Dealer parties, one row
            // per invoice and GST rate, with taxable value and taxes summed. The date range and
            // rate > 0 tests sit in HAVING, which works because VoucherDate and GST are grouping
            // columns. Rows come ordered by GSTIN, date and number.
            gstrmain.b2b = new List<B2b>();

            // One B2b entry is made per distinct party GSTIN, in the order each GSTIN first
            // appears. Rows with a null GSTIN form their own group.
            foreach (string gstin in data1NonZero.GroupBy(o => o.PartyGSTIN).Select(o => o.Key))
            {
                B2b myB2b = new B2b();
                gstrmain.b2b.Add(myB2b);

                myB2b.ctin = gstin;
                myB2b.inv = new List<Inv>();

                // Invoices are separated by number, date, place-of-supply code and total amount.
                // Two rows of one invoice that differ in any of these would produce two Inv
                // entries.
                foreach (var myInvoice in data1NonZero.Where(o =>
                     o.PartyGSTIN == gstin)
                        .GroupBy(o => new { o.InvoiceNo, o.InvoiceDate, o.StateCode, o.Amount })
                        .Select(o => new { o.Key.InvoiceNo, o.Key.InvoiceDate, o.Key.StateCode, o.Key.Amount })
                    )
                {
                    Inv myInv = new Inv();
                    myB2b.inv.Add(myInv);

                    myInv.inum = myInvoice.InvoiceNo;
                    // The invoice date is converted from its integer form and written as
                    // day-month-year with dashes.
                    myInv.idt = Utility.ToDate(myInvoice.InvoiceDate).ToString("dd-MM-yyyy");
                    // The invoice value is the voucher's whole amount rounded to two places, not
                    // the sum of its item lines.
                    myInv.val = myInvoice.Amount.Round(2);
                    myInv.pos = myInvoice.StateCode;
                    // Every invoice here is written with reverse charge "N" and invoice type "R".
                    myInv.rchrg = "N";
                    myInv.inv_typ = "R";
                    myInv.itms = new List<Itm>();

                    int num = 1;
                    // Items are all rows of this party with this invoice number. Because the query
                    // grouped by rate, that gives one item per GST rate. Matching uses the number
                    // only, not the date.
                    foreach (ModGstr rec in data1NonZero.Where(o => o.PartyGSTIN == gstin && o.InvoiceNo == myInvoice.InvoiceNo))
                    {
                        Itm itm = new Itm();
                        myInv.itms.Add(itm);

                        // The item number is the truncated rate followed by "01": rate 18 gives
                        // "1801", so 1801, and rate 12.5 truncates to 12, giving 1201.
                        itm.num = int.Parse(((int)rec.Gst).ToString() + "01");

                        itm.itm_det = new Itm_Det();
                        itm.itm_det.txval = rec.Taxable.Round(2);
                        itm.itm_det.rt = (int)rec.Gst;

                        // Each tax head is set only when non-zero. A zero head stays null and is
                        // dropped from the JSON by the serializer settings.
                        if (rec.Cgst != decimal.Zero)
                        {
                            itm.itm_det.camt = rec.Cgst.Round(2);
                        }
                        if (rec.Sgst != decimal.Zero)
                        {
                            itm.itm_det.samt = rec.Sgst.Round(2);
                        }
                        if (rec.Igst != decimal.Zero)
                        {
                            itm.itm_det.iamt = rec.Igst.Round(2);
                        }
                        // A line with CGST has its IGST cleared, and a line with IGST has CGST and
                        // SGST cleared. Each item then carries one tax regime.
                        if (rec.Cgst != decimal.Zero)
                        {
                            itm.itm_det.iamt = null;
                        }
                        if (rec.Igst != decimal.Zero)
                        {
                            itm.itm_det.camt = null;
                            itm.itm_det.samt = null;
                        }

                        num++;
                    }
                   
                }
            }

            // Builds B2CS totals for Unregistered parties. It counts vouchers of at most 250000,
            // and larger ones only when the party's state equals the branch state. The inner query
            // groups by voucher group so credit notes can be negated with IIf. The outer query
            // nets them per state, rate and state id. For example, a sale of 10000 and a credit
            // note of 2000 at the same state and rate become 10000 and -2000, and net to 8000.
            List<ModGstr> data1 = conn.Query<ModGstr>("Select StateCode, StateName,Gst,sum(Taxable) as Taxable,sum(Cgst) as Cgst,sum(Sgst) as Sgst,sum(Igst) as Igst,StateId from(SELECT States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount)) AS Taxable,  IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.Camt), Sum(VoucherMetas.Camt)) AS Cgst," +
"IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.Samt), Sum(VoucherMetas.Samt)) AS Sgst," +
"IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.Iamt), Sum(VoucherMetas.Iamt)) AS Igst,Ledgers.State_Id as StateId " +
"FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId " +

" WHERE Vouchers.VoucherDate >= " + fromDate + " And Vouchers.VoucherDate <= " + toDate + "  AND Vouchers.Status > 0 AND VoucherSeries.A = 1 AND Ledgers.RegStatus = 'Unregistered' AND(Vouchers.Amount <= 250000    or(Vouchers.Amount > 250000 And  Ledgers.State_Id = '" + comp.State + "')) " +

" GROUP BY States.GSTCode, States.Name, VoucherMetas.GST, VoucherGroups.Name, Ledgers.State_Id  HAVING(((VoucherMetas.GST) > 0) AND((VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward')) ) as a group by StateCode, StateName, Gst,StateId ", System.Data.IsolationLevel.ReadUncommitted, null, true, null).ToList();
           

            // One B2cs entry is written per row of data1, so there is one per state and GST rate.
            gstrmain.b2cs = new List<B2cs>();
            foreach (ModGstr hsn1 in data1)
            {
                B2cs item = new B2cs();
                gstrmain.b2cs.Add(item);

                // The supply is INTRA only when the party's state id equals the branch state; any
                // other value, including a null state, gives INTER.
                if(hsn1.StateId==comp.State)
                {
                    item.sply_ty = "INTRA";
                }
                else
                {
                    item.sply_ty = "INTER";
                }
                // The rate is truncated to a whole number, the type is always "OE", and cess is
                // always zero.
                item.rt = (int)hsn1.Gst;
                item.typ = "OE";
                item.pos = hsn1.StateCode;
                item.txval = hsn1.Taxable.Round(2);
                // The CGST, SGST and IGST totals from the query are written for these rows.
                item.iamt = hsn1.Igst.Round(2);
                item.camt = hsn1.Cgst.Round(2);
                item.samt = hsn1.Sgst.Round(2);
                item.csamt = 0;

            }

            //Cdnr

            List < ModGstr > data2 = conn.Query<ModGstr>("SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.FormatedNumber as InvoiceNo ,Vouchers.VoucherDate as InvoiceDate,States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst,Sum(VoucherMetas.CAmt) AS Cgst,  Sum(VoucherMetas.SAmt) AS Sgst,  Sum(VoucherMetas.IAmt) AS Igst, Sum(VoucherMetas.TaxableAmount) AS Taxable, Vouchers.Amount as Amount " +
    " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId " +
    "WHERE(((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer')) " +
    "GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.FormatedNumber, States.GSTCode, States.Name, VoucherMetas.GST, Vouchers.VoucherDate, Vouchers.Amount, VoucherGroups.Name " +
    "HAVING(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherGroups.Name) = 'Credit Note')) order by Vouchers.VoucherDate", System.Data.IsolationLevel.ReadUncommitted, null, true, null).ToList();

            // data2 holds credit notes to Regular Registration and Composition Dealer parties in
            // the range, one row per note and GST rate, ordered by date. Amounts stay positive as
            // stored. No rate filter applies, so zero-rated lines appear too.
            gstrmain.cdnr = new List<Cdnr>();

            // One Cdnr entry is made per distinct party GSTIN, in order of first appearance.
            foreach (string gstin in data2.GroupBy(o => o.PartyGSTIN).Select(o => o.Key))
            {
                Cdnr myCDNR = new Cdnr();
                gstrmain.cdnr.Add(myCDNR);

                myCDNR.ctin = gstin;
                myCDNR.nt = new List<Nt>();
                // Notes are grouped by number, date, state code and amount, the same way invoices
                // are grouped in the b2b section.
                foreach (var myNote in data2.Where(o =>
                     o.PartyGSTIN == gstin)
                        .GroupBy(o => new { o.InvoiceNo, o.InvoiceDate, o.StateCode, o.Amount })
                        .Select(o => new { o.Key.InvoiceNo, o.Key.InvoiceDate, o.Key.StateCode, o.Key.Amount })
                    )
                {
                    Nt myNT = new Nt();
                    myCDNR.nt.Add(myNT);

                    // The note number and date come from the credit-note voucher itself. Note type
                    // "C", reverse charge "N" and invoice type "R" are fixed.
                    myNT.nt_num = myNote.InvoiceNo;
                    myNT.nt_dt = Utility.ToDate(myNote.InvoiceDate).ToString("dd-MM-yyyy");
                    myNT.val = myNote.Amount.Round(2);
                    myNT.pos = myNote.StateCode;
                    myNT.rchrg = "N";
                    myNT.ntty = "C";
                    myNT.inv_typ = "R";
                    myNT.itms = new List<Itm>();

                    int num = 1;
                    foreach (ModGstr rec in data2.Where(o => o.PartyGSTIN == gstin && o.InvoiceNo == myNote.InvoiceNo))
                    {
                        Itm itm = new Itm();
                        myNT.itms.Add(itm);

                        // Items are numbered 1, 2, 3 and so on within each note, in the order the
                        // rows came from the query.
                        itm.num = num;

                        itm.itm_det = new Itm_Det();
                        itm.itm_det.rt = (int)rec.Gst;
                        itm.itm_det.txval = rec.Taxable.Round(2);
                        // Unlike the b2b section, every non-zero head is kept here; none clears
                        // another.
                        if (rec.Cgst != decimal.Zero)
                        {
                            itm.itm_det.camt = rec.Cgst.Round(2);
                        }
                        if (rec.Sgst != decimal.Zero)
                        {
                            itm.itm_det.samt = rec.Sgst.Round(2);
                        }
                        if (rec.Igst != decimal.Zero)
                        {
                            itm.itm_det.iamt = rec.Igst.Round(2);
                        }

                        num++;
                    }
                }

            }

            //Nil 

            gstrmain.nil = new Nil();
            // The four nil entries below each take one scalar from the same query shape. It sums
            // the taxable value of zero-rate lines per voucher group, negating Credit Note, and
            // adds the groups together. For example, sales of 5000 and credit notes of 1000 give
            // 4000.
            gstrmain.nil.inv = new List<Inv>();

            // This first query counts registered and composition parties whose state differs from
            // the branch state.
            myQuery = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            myQuery = myQuery + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            myQuery = myQuery + " WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) = 0) AND((Ledgers.State_Id) <> '" + comp.State + "') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";
            myQuery = myQuery + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            decimal amount = default(decimal);
            // The netted total becomes the exempt amount. Nil-rated and non-GST amounts are always
            // written as zero.
            amount = conn.ExecuteScalar<decimal>(myQuery);

            Inv inv = new Inv();
            gstrmain.nil.inv.Add(inv);

            // The label "INTRB2B" goes on the other-state registered total.
            inv.sply_ty = "INTRB2B";
            inv.expt_amt = amount;
            inv.nil_amt = 0;
            inv.ngsup_amt = 0;

            // The same query with the state test reversed gives registered parties in the branch's
            // own state.
            myQuery = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            myQuery = myQuery + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            myQuery = myQuery + " WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) = 0) AND((Ledgers.State_Id) = '" + comp.State + "') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";
            myQuery = myQuery + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            amount = default(decimal);
            amount = conn.ExecuteScalar<decimal>(myQuery);

            inv = new Inv();
            gstrmain.nil.inv.Add(inv);

            // The label "INTRAB2B" goes on the same-state registered total.
            inv.sply_ty = "INTRAB2B";
            inv.expt_amt = amount;
            inv.nil_amt = 0;
            inv.ngsup_amt = 0;

            // The third query is for Unregistered parties whose state differs from the branch
            // state.
            myQuery = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            myQuery = myQuery + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            myQuery = myQuery + " WHERE (((Vouchers.VoucherDate)>=" + fromDate + " And (Vouchers.VoucherDate)<=" + toDate + ") AND ((VoucherMetas.GST)=0) AND ((Ledgers.State_Id)<>'" + comp.State + "') AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";
            myQuery = myQuery + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            amount = default(decimal);
            amount = conn.ExecuteScalar<decimal>(myQuery);

            inv = new Inv();
            gstrmain.nil.inv.Add(inv);

            // The label "INTRB2C" goes on the other-state unregistered total.
            inv.sply_ty = "INTRB2C";
            inv.expt_amt = amount;
            inv.nil_amt = 0;
            inv.ngsup_amt = 0;

            // The fourth query is for Unregistered parties in the branch's own state.
            myQuery = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            myQuery = myQuery + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            myQuery = myQuery + " WHERE (((Vouchers.VoucherDate)>=" + fromDate + " And (Vouchers.VoucherDate)<=" + toDate + ") AND ((VoucherMetas.GST)=0) AND ((Ledgers.State_Id)='" + comp.State + "') AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";
            myQuery = myQuery + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            amount = default(decimal);
            amount = conn.ExecuteScalar<decimal>(myQuery);

            inv = new Inv();
            gstrmain.nil.inv.Add(inv);

            // The label "INTRAB2C" goes on the same-state unregistered total.
            inv.sply_ty = "INTRAB2C";
            inv.expt_amt = amount;
            inv.nil_amt = 0;
            inv.ngsup_amt = 0;

            //HSN 

            List<ModGstr> data3 = conn.Query<ModGstr>("SELECT res.HSNCode,  res.Gst, res.UOM, Sum(res.Taxable) AS Taxable, Sum(res.Quantity) AS Quantity, Sum(res.Cgst) AS Cgst, Sum(res.Sgst) AS Sgst, Sum(res.Igst) AS Igst," +
    "Sum(res.Taxable) +  Sum(res.Cgst)+ Sum(res.Sgst) +  Sum(res.Igst)as Amount FROM(SELECT VoucherMetas.HSNCode, VoucherMetas.GST AS Gst, VoucherMetas.UOM, " +
"IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount)) AS Taxable," +
       "IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue]), Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue])) AS Quantity,"+
 "IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.CAmt), Sum(VoucherMetas.CAmt)) AS Cgst," +
 "IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.SAmt), Sum(VoucherMetas.SAmt)) AS Sgst," +
 "IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.IAmt), Sum(VoucherMetas.IAmt)) AS Igst" +
     " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId" +
     " WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1)) GROUP BY VoucherMetas.HSNCode, VoucherMetas.GST, VoucherMetas.UOM, VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note')) ) " +
     " AS res where HSNCode <>'' GROUP BY  res.HSNCode, res.Gst, res.UOM; ", System.Data.IsolationLevel.ReadUncommitted, null, true, null).ToList();


            // data3 holds the HSN summary for all parties, whatever their registration. The inner
            // query groups by HSN, rate, unit and voucher group, so credit notes negate taxable
            // value, quantity and taxes. The outer query nets them per HSN, rate and unit. Amount
            // is taxable value plus all three taxes, and blank HSN codes are excluded.
            gstrmain.hsn = new Hsn();
            gstrmain.hsn.data = new List<Datum>();


            // HSN rows are numbered from 1 in query order.
            int cntr1 = 1;
            foreach (ModGstr hsn1 in data3)
            {
                Datum item = new Datum();
                gstrmain.hsn.data.Add(item);

                item.num = cntr1;
                item.hsn_sc = hsn1.HSNCode;
                // The description is built from the HSN code and the GST rate as stored.
                item.desc = $"{hsn1.HSNCode} GST {hsn1.Gst} PERCENT";
                // Codes beginning "99" are treated as services, with unit "NA" and quantity 0. All
                // other codes report the netted quantity.
                if(hsn1.HSNCode.Substring(0,2)=="99")// check for service entry
                {
                    item.uqc = "NA";
                    item.qty = 0;
                }
                else
                {
                    // The unit is cut to its first three characters. Shorter or missing units are
                    // written as they are.
                    item.uqc = (hsn1.UOM ?? "").Length > 3 ? hsn1.UOM.Substring(0, 3) : (hsn1.UOM ?? "");
                    item.qty = hsn1.Quantity;
                }

                // The rate is truncated to a whole number before becoming decimal, so 12.5 becomes
                // 12.
                item.rt = (decimal)(int)hsn1.Gst;
                item.txval = hsn1.Taxable.Round(2);
                item.iamt = hsn1.Igst;
                item.samt = hsn1.Sgst.Round(2);
                item.camt = hsn1.Cgst.Round(2);

                cntr1 = cntr1 + 1;

            }
            // doc_details holds one entry per voucher group present among Sale and GST Outward in
            // the range, so there are at most two entries. These rows are already limited to the
            // range, so the date test here matches the SQL filter.
            List<ModGstr> doc_details = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && (o.VoucherGroup == "Sale" || o.VoucherGroup == "GST Outward")).GroupBy(t => new { t.VoucherGroup }).Select(grp => new ModGstr { VoucherGroup = grp.Key.VoucherGroup }).ToList();

            // Series are listed with their voucher group, so each document block reports only the
            // series of its own group.
            List<ModGstr> vseries = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && (o.VoucherGroup == "Sale" || o.VoucherGroup == "GST Outward")).GroupBy(t => new { t.VoucherSeries, t.VoucherGroup }).Select(grp => new ModGstr { VoucherSeries = grp.Key.VoucherSeries, VoucherGroup = grp.Key.VoucherGroup }).ToList();

            // Outward documents are added first, and the RCM blocks are appended to the same list
            // afterwards.
            gstrmain.doc_issue = new DocIssue();
            gstrmain.doc_issue.doc_det = new List<DocDet>();


            // Document blocks are numbered from 1, one per voucher group.
            int cntr = 1;
            foreach (ModGstr data in doc_details)
            {
                DocDet invitem = new DocDet();
                gstrmain.doc_issue.doc_det.Add(invitem);

                invitem.doc_num = cntr;
                invitem.doc_typ = "Invoices for outward supply";
                invitem.docs = new List<Doc>();

                int cntr2 = 1;
                // Series within a block are numbered from 1 by cntr2.
                foreach(ModGstr docdetails in vseries.Where(v => v.VoucherGroup == data.VoucherGroup))
                {
                    String from,to;
                    int totnum,cancel,number ; //totnum for totalnumber
                    // From and to are the invoice numbers of the first and last VReports rows of
                    // the series. Because VReports is ordered by voucher number, these are the
                    // lowest-numbered and highest-numbered vouchers.
                    from = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().InvoiceNo;
                    to = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).LastOrDefault().InvoiceNo;
                    // This counts the distinct invoice numbers actually present in the series.
                    cancel= VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).Select(o => o.InvoiceNo).Distinct().Count();
                    number = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().Number;
                    totnum = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).LastOrDefault().Number;

                    Doc doc = new Doc();
                    invitem.docs.Add(doc);

                    doc.num = cntr2;
                    doc.from = from;
                    doc.to = to;
                    // The total is the width of the voucher-number range. With numbers 101 to 150
                    // it is 50. If 47 distinct invoices exist, cancel is 3, and net_issue is 50 -
                    // 3 = 47, which always equals the distinct count.
                    doc.totnum = totnum-number+1;

                    doc.cancel = totnum - number + 1- cancel;

                    doc.net_issue = (totnum - number + 1) - (totnum - number + 1 - cancel);
                    cntr2 = cntr2 + 1;
                }


                cntr = cntr + 1;

            }

            //RCM



            doc_details = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && (o.VoucherGroup == "RCM")).GroupBy(t => new { t.VoucherGroup }).Select(grp => new ModGstr { VoucherGroup = grp.Key.VoucherGroup }).ToList();

             // RCM series are grouped by series alone. Every row here is already RCM, so
             // doc_details holds at most one RCM entry.
             vseries = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherGroup == "RCM").GroupBy(t => new { t.VoucherSeries }).Select(grp => new ModGstr { VoucherSeries = grp.Key.VoucherSeries }).ToList();


             cntr = 1;
            foreach (ModGstr data in doc_details)
            {
                DocDet invitem = new DocDet();
                gstrmain.doc_issue.doc_det.Add(invitem);

                invitem.doc_num = cntr;
                // The RCM block uses its own document type text but the same numbering and range
                // arithmetic as the outward blocks.
                invitem.doc_typ = "Invoices for inward supply from unregistered person";
                invitem.docs = new List<Doc>();

                int cntr2 = 1;
                // Every RCM series in the range is listed under the single RCM block.
                foreach (ModGstr docdetails in vseries)
                {
                    String from, to;
                    int totnum, cancel, number; //totnum for totalnumber
                    // The series lookups filter by series name only, so any VReports row with that
                    // series name counts toward the range, whatever its group.
                    from = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().InvoiceNo;
                    to = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).LastOrDefault().InvoiceNo;
                    cancel = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).Select(o => o.InvoiceNo).Distinct().Count();
                    number = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().Number;
                    totnum = VReports.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).LastOrDefault().Number;

                    Doc doc = new Doc();
                    invitem.docs.Add(doc);

                    doc.num = cntr2;
                    doc.from = from;
                    doc.to = to;
                    doc.totnum = totnum - number + 1;

                    doc.cancel = totnum - number + 1 - cancel;

                    doc.net_issue = (totnum - number + 1) - (totnum - number + 1 - cancel);
                    cntr2 = cntr2 + 1;
                }


                cntr = cntr + 1;

            }
            //RCM ENDS
            myQuery = JsonConvert.SerializeObject(gstrmain, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });
            // The returned text is the indented JSON of gstrmain. Null properties, such as tax
            // heads left unset on items, are omitted rather than written as null.
            return myQuery;
        }
        #endregion

    }
}
