/*
 * Builds a GSTR1 return as indented JSON from the voucher tables for an inclusive date range given
 * as integers. A single method runs SQL queries over Vouchers, VoucherSeries, VoucherGroups,
 * VoucherMetas, Ledgers and States, each keeping only vouchers with Status above zero in series
 * whose A flag is 1. It fills the GSTR1 object's b2b, b2cs, cdnr, nil, hsn and doc_issue sections
 * in that order. The first Branches row supplies the filer's GSTIN and the State that splits
 * supplies into same-state and other-state buckets. The string rspdt holds SQL text for the nil
 * queries and finally the serialized result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dapper;
using Newtonsoft.Json;
using System.Net.Http;
using System.Data;
using BusinessLogic.Models;
using System.Drawing.Printing;
using ClosedXML.Excel;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// fromDate and toDate are compared directly with Vouchers.VoucherDate as integers, both
        /// ends inclusive. They become real dates only through Utility.ToDate, for the period label
        /// and invoice dates. The method returns the JSON text itself.
        /// </summary>
        public string GSTR1Json2(IDbConnection conn, int fromDate, int toDate)
        {
            string rspdt = "";
            // Invoices holds one row per voucher line for Sale, Credit Note, GST Outward and RCM
            // vouchers in range. It is ordered by Number, then date. The doc_issue section later
            // takes its series, numbers and invoice numbers from this list.
            List<ModGstr> Invoices = new List<ModGstr>();
            Branch FirstBranch = new Branch();
            // Only the first Branches row is used. Its GstNumber becomes gstr1.gstin, and its
            // State is compared with ledger state ids in b2cs and in the nil queries.
            FirstBranch = conn.Query<Branch>("Select * from Branches").FirstOrDefault();
            // Quantity here is the line Quantity multiplied by VariantValue. The ORDER BY on
            // Number is what the doc_issue block relies on for first and last invoice in a series.
            Invoices = conn.Query<ModGstr>(@"SELECT Vouchers.Id as VoucherId, VoucherSeries.Name as VoucherSeries, VoucherGroups.Name AS VoucherGroup, Vouchers.FormatedNumber as InvoiceNo, Ledgers.State_Id AS StateId, VoucherMetas.GST AS Gst, Ledgers.RegStatus AS RegStatus, VoucherMetas.HSNCode as HSNCode, VoucherMetas.UOM as UOM, Vouchers.Number as [Number], VoucherMetas.TaxableAmount AS Taxable, VoucherMetas.CAmt AS Cgst, VoucherMetas.SAmt AS Sgst, VoucherMetas.IAmt AS Igst, Vouchers.VoucherDate as InvoiceDate, Ledgers.Name as PartyName, Ledgers.GSTIN as PartyGSTIN, Vouchers.Amount as Amount, VoucherMetas.Quantity* VoucherMetas.VariantValue  as Quantity FROM VoucherGroups LEFT JOIN(VoucherSeries LEFT JOIN((Vouchers LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) ON VoucherSeries.Id = Vouchers.VoucherSeriesId) ON VoucherGroups.Id = VoucherSeries.VoucherGroupId  WHERE(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'RCM') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + "))  ORDER BY Vouchers.Number, Vouchers.VoucherDate ", IsolationLevel.ReadUncommitted).ToList();
            // All States rows are loaded once and searched in memory for every invoice row.
            List<State> States = conn.Query<State>("Select * from States").ToList();
            foreach (ModGstr rec in Invoices)
            {
                // A ledger's State_Id with no matching States row, or a voucher without a ledger,
                // falls back to an empty State, leaving the name and code at their defaults.
                rec.StateName = (States.Where(o => o.Id == rec.StateId).FirstOrDefault() ?? new State()).Name;
                // The same States lookup is repeated for the GST code, with the same fallback to
                // an empty State.
                rec.StateCode = (States.Where(o => o.Id == rec.StateId).FirstOrDefault() ?? new State()).GSTCode;
                // Sale and GST Outward rows keep their amounts; Credit Note and RCM rows are
                // negated. For example, a credit note line with Taxable 1000 and Cgst 90 becomes
                // -1000 and -90.
                rec.Taxable = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward") ? rec.Taxable : (-1 * rec.Taxable);
                rec.Cgst = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward") ? rec.Cgst : (-1 * rec.Cgst);
                rec.Sgst = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward") ? rec.Sgst : (-1 * rec.Sgst);
                rec.Igst = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward") ? rec.Igst : (-1 * rec.Igst);
            }
            GSTR1 gstr1 = new GSTR1();
            // A branch without a GST number gets an empty string rather than null, so gstin is
            // still written by the serializer, which drops nulls.
            gstr1.gstin = FirstBranch.GstNumber == null ? "" : FirstBranch.GstNumber;
            // The period is the month and four-digit year of toDate alone. A range spanning
            // several months is therefore labelled with its last month; for example, a toDate in
            // the fourth month gives "04" followed by the year.
            gstr1.fp = Utility.ToDate(toDate).ToString("MMyyyy");

            #region b2b
            // B2B rows are sales and GST outward vouchers to ledgers marked 'Regular Registration'
            // or 'Composition Dealer'. Rows are grouped so each one is one invoice at one GST
            // rate, with line amounts summed. HAVING applies the date range and drops zero-rated
            // lines, which the nil section counts instead. Ordering is by GSTIN, date, number.
            List<ModGstr> B2B = conn.Query<ModGstr>(@"SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.Number, Vouchers.FormatedNumber as InvoiceNo, Vouchers.VoucherDate as InvoiceDate, Vouchers.Amount as Amount, States.GSTCode as StateCode, States.Name as StateName, VoucherMetas.GST as Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable,Sum(VoucherMetas.CAmt) AS Cgst, Sum(VoucherMetas.SAmt) AS Sgst, Sum(VoucherMetas.IAmt) AS Igst FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id WHERE(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer')) GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.Number, Vouchers.FormatedNumber, Vouchers.VoucherDate, Vouchers.Amount, States.GSTCode, States.Name, VoucherMetas.GST HAVING(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) > 0)) ORDER BY Ledgers.GSTIN,Vouchers.VoucherDate ,Vouchers.Number", IsolationLevel.ReadUncommitted).ToList();

            // The list is created even when B2B is empty, so the JSON then carries an empty b2b
            // array.
            gstr1.b2b = new List<B2b>();

            // One B2b entry is made per distinct party GSTIN, in first-seen order, which follows
            // the query's GSTIN ordering.
            foreach (string gstin in B2B.GroupBy(o => o.PartyGSTIN).Select(o => o.Key))
            {
                B2b _b2b = new B2b();
                gstr1.b2b.Add(_b2b);
                _b2b.ctin = gstin;
                _b2b.inv = new List<Inv>();
                // Within a party, an invoice is identified by number, date, state code and amount
                // together. An invoice carrying several rates therefore appears here once.
                foreach (var myInvoice in B2B.Where(o => o.PartyGSTIN == gstin).GroupBy(o => new { o.InvoiceNo, o.InvoiceDate, o.StateCode, o.Amount }).Select(o => new { o.Key.InvoiceNo, o.Key.InvoiceDate, o.Key.StateCode, o.Key.Amount }))
                {
                    Inv inv = new Inv();
                    _b2b.inv.Add(inv);
                    inv.inum = myInvoice.InvoiceNo;
                    inv.idt = Utility.ToDate(myInvoice.InvoiceDate).ToString("dd-MM-yyyy");
                    // val is the voucher total from Vouchers.Amount, not the sum of the lines'
                    // taxable values.
                    inv.val = myInvoice.Amount.Round(2);
                    // pos is the GSTCode of the buyer ledger's state, taken from the States join.
                    inv.pos = myInvoice.StateCode;
                    // Every B2B invoice is written with rchrg "N" and inv_typ "R"; no other values
                    // are set here.
                    inv.rchrg = "N";
                    inv.inv_typ = "R";
                    inv.itms = new List<Itm>();
                    int itemnumber = 1;
                    // Items are chosen by GSTIN and invoice number, so each rate row of the
                    // invoice becomes one Itm.
                    foreach (ModGstr item in B2B.Where(o => o.PartyGSTIN == gstin && o.InvoiceNo == myInvoice.InvoiceNo))
                    {
                        Itm itm = new Itm();
                        inv.itms.Add(itm);
                        // The item number is the integer rate followed by "01". A rate of 18 gives
                        // the text "1801", parsed to 1801; a rate of 5 gives 501.
                        itm.num =int.Parse(((int)item.Gst).ToString()+"01");
                        itm.itm_det = new Itm_Det();
                        itm.itm_det.txval = item.Taxable.Round(2);
                        // Casting the rate to int drops any fraction.
                        itm.itm_det.rt = (int)item.Gst;
                        // Cgst, Sgst and Igst are the line's summed CAmt, SAmt and IAmt; a tax
                        // that is zero is left out.
                        if (item.Cgst != 0)
                        {
                            itm.itm_det.camt = item.Cgst.Round(2);
                        }
                        if (item.Sgst != 0)
                        {
                            itm.itm_det.samt = item.Sgst.Round(2);
                        }
                        if (item.Igst != 0)
                        {
                            itm.itm_det.iamt = item.Igst.Round(2);
                        }
                        // After filling, the tax kinds are made exclusive. A line with CGST loses
                        // its IGST, and a line with IGST loses CGST and SGST. The cleared values
                        // are null and so are absent from the JSON.
                        if (item.Cgst != 0)
                        {
                            itm.itm_det.iamt = null;
                        }
                        if (item.Igst != 0)
                        {
                            itm.itm_det.camt = null;
                            itm.itm_det.samt = null;
                        }
                        itemnumber++;
                    }
                }
            }
            #endregion b2b

            #region b2cs

            List<ModGstr> B2CS = new List<ModGstr>();
            // The inner query signs credit notes negative per group, and the outer query sums
            // sales and credit notes per state and rate, so returns reduce the B2C totals.
            // Unregistered vouchers above 250000 are kept only when the buyer is in the branch's
            // own state.
            B2CS = conn.Query<ModGstr>(" Select StateCode, StateName, Gst, sum(Taxable) as Taxable,sum(Cgst) as Cgst,sum(Sgst) as Sgst,sum(Igst) as Igst,StateId from(SELECT States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount)) AS Taxable,  IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.Camt), Sum(VoucherMetas.Camt)) AS Cgst,IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.Samt), Sum(VoucherMetas.Samt)) AS Sgst,IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.Iamt), Sum(VoucherMetas.Iamt)) AS Igst,Ledgers.State_Id as StateId FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE Vouchers.VoucherDate >= " + fromDate + " And Vouchers.VoucherDate <= " + toDate + "  AND Vouchers.Status > 0 AND VoucherSeries.A = 1 AND Ledgers.RegStatus = 'Unregistered' AND(Vouchers.Amount <= 250000    or(Vouchers.Amount > 250000 And  Ledgers.State_Id = '" + FirstBranch.State + "')) GROUP BY States.GSTCode, States.Name, VoucherMetas.GST, VoucherGroups.Name, Ledgers.State_Id HAVING(((VoucherMetas.GST) > 0) AND((VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward'))) as a group by StateCode, StateName, Gst,StateId ", IsolationLevel.ReadUncommitted).ToList();

            // Each B2CS row is one state and rate after credit notes are netted in. A state whose
            // credit notes exceed its sales at a rate yields negative values here.
            gstr1.b2cs = new List<B2cs>();
            // One B2cs entry is written per query row; no further grouping happens in C#.
            foreach (ModGstr B2c in B2CS)
            {

                B2cs _b2c = new B2cs();
                gstr1.b2cs.Add(_b2c);
                // The supply is INTRA when the buyer ledger's state id equals the branch State,
                // and INTER otherwise.
                if (B2c.StateId == FirstBranch.State)
                {
                    _b2c.sply_ty = "INTRA";
                }
                else
                {
                    _b2c.sply_ty = "INTER";
                }
                _b2c.rt = (int)B2c.Gst;
                // typ is fixed at "OE" and csamt at 0 for every B2C row.
                _b2c.typ = "OE";
                _b2c.pos = B2c.StateCode;
                _b2c.txval = B2c.Taxable.Round(2);
                // All three taxes are written even when zero, unlike b2b and cdnr items, where
                // zero taxes stay unset.
                _b2c.iamt = (B2c.Igst).Round(2);
                _b2c.camt = (B2c.Cgst).Round(2);
                _b2c.samt = (B2c.Sgst).Round(2);
                _b2c.csamt = 0;
            }

            #endregion b2cs

            #region cdnr
            // CDNR rows are credit notes to registered or composition ledgers, one row per note
            // per rate, with summed line amounts ordered by date. Unlike the b2cs and HSN queries,
            // the amounts are not negated. Zero-rated lines are not excluded here.
            List<ModGstr> B2BCN = conn.Query<ModGstr>(@"SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.FormatedNumber as InvoiceNo ,Vouchers.VoucherDate as InvoiceDate,States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable, Sum(VoucherMetas.CAmt) AS Cgst, Sum(VoucherMetas.SAmt) AS Sgst, Sum(VoucherMetas.IAmt) AS Igst, Vouchers.Amount as Amount FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer')) GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.FormatedNumber, States.GSTCode, States.Name, VoucherMetas.GST, Vouchers.VoucherDate, Vouchers.Amount, VoucherGroups.Name HAVING(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherGroups.Name) = 'Credit Note')) order by Vouchers.VoucherDate", IsolationLevel.ReadUncommitted).ToList();

            // The list exists even with no credit notes, giving an empty cdnr array.
            gstr1.cdnr = new List<Cdnr>();

            // As in b2b, one Cdnr entry is made per distinct party GSTIN.
            foreach (string gstin in B2BCN.GroupBy(o => o.PartyGSTIN).Select(o => o.Key))
            {
                Cdnr cdnr = new Cdnr();
                gstr1.cdnr.Add(cdnr);
                cdnr.ctin = gstin;
                cdnr.nt = new List<Nt>();
                // A note is identified by number, date, state code and amount. A note with several
                // rates is written once, with one item per rate.
                foreach (var myNote in B2BCN.Where(o => o.PartyGSTIN == gstin).GroupBy(o => new { o.InvoiceNo, o.InvoiceDate, o.StateCode, o.Amount }).Select(o => new { o.Key.InvoiceNo, o.Key.InvoiceDate, o.Key.StateCode, o.Key.Amount }))
                {
                 
                    Nt nt = new Nt();
                    cdnr.nt.Add(nt);
                    nt.nt_num = myNote.InvoiceNo;
                    nt.nt_dt = Utility.ToDate(myNote.InvoiceDate).ToString("dd-MM-yyyy");
                    // val is the note's voucher Amount.
                    nt.val = myNote.Amount.Round(2);
                    nt.pos = myNote.StateCode;
                    // Every note is written with rchrg "N", ntty "C" and inv_typ "R".
                    nt.rchrg = "N";
                    nt.ntty = "C";
                    nt.inv_typ = "R";
                    nt.itms = new List<Itm>();
                    int itemnumber = 1;
                    foreach (ModGstr item in B2BCN.Where(o => o.PartyGSTIN == gstin && o.InvoiceNo == myNote.InvoiceNo))
                    {
                        Itm itm = new Itm();
                        nt.itms.Add(itm);
                        // Items are numbered 1, 2, 3 within each note, not derived from the rate
                        // as in b2b.
                        itm.num = itemnumber;
                        itm.itm_det = new Itm_Det();
                        itm.itm_det.rt = (int)item.Gst;
                        itm.itm_det.txval = item.Taxable.Round(2);
                        // Zero taxes stay unset. Unlike b2b, no tax kind clears another, so a line
                        // with both CGST and IGST keeps both.
                        if (item.Cgst != 0)
                        {
                            itm.itm_det.camt = item.Cgst.Round(2);
                        };
                        if (item.Sgst != 0)
                        {
                            itm.itm_det.samt = item.Sgst.Round(2);
                        }
                        if (item.Igst != 0)
                        {
                            itm.itm_det.iamt = item.Igst.Round(2);
                        }
                        itemnumber++;
                    }
                }
            }


            #endregion cdnr

            #region nil
            // The nil section always holds four Inv entries in fixed order: INTRB2B, INTRAB2B,
            // INTRB2C, INTRAB2C.
            gstr1.nil = new Nil();
            gstr1.nil.inv = new List<Inv>();
            // Each nil query sums the taxable amounts of GST-rate-zero lines per voucher group,
            // negating credit notes in the inner select. The outer select adds the groups
            // together; for example, zero-rated sales of 5000 and credit notes of 800 give 4200.
            rspdt = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
             rspdt = rspdt + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // This first nil query takes registered and composition ledgers whose state id differs
            // from the branch State.
            rspdt = rspdt + " WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) = 0) AND((Ledgers.State_Id) <> '" + FirstBranch.State + "') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";
            rspdt = rspdt + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            decimal INTRB2B = new decimal();
            // ExecuteScalar reads the single summed value of the outer select as a decimal.
            INTRB2B = conn.ExecuteScalar<decimal>(rspdt);
            Inv iii = new Inv();
            gstr1.nil.inv.Add(iii);
            // The whole net sum goes to expt_amt, while nil_amt and ngsup_amt are always 0 in all
            // four entries.
            iii.sply_ty = "INTRB2B";
            iii.expt_amt = INTRB2B;
            iii.nil_amt = 0;
            iii.ngsup_amt = 0;


            rspdt = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            rspdt = rspdt + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // The same query is run for registered and composition ledgers in the branch's own
            // state.
            rspdt = rspdt + " WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) = 0) AND((Ledgers.State_Id) = '" + FirstBranch.State + "') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";
            rspdt = rspdt + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            decimal INTRAB2B = new decimal();
            INTRAB2B = conn.ExecuteScalar<decimal>(rspdt);
            Inv iiii = new Inv();
            gstr1.nil.inv.Add(iiii);
            iiii.sply_ty = "INTRAB2B";
            iiii.expt_amt = INTRAB2B;
            iiii.nil_amt = 0;
            iiii.ngsup_amt = 0;


            rspdt = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            rspdt = rspdt + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // This query covers unregistered ledgers outside the branch's state.
            rspdt = rspdt + " WHERE (((Vouchers.VoucherDate)>="+fromDate+" And (Vouchers.VoucherDate)<="+toDate+") AND ((VoucherMetas.GST)=0) AND ((Ledgers.State_Id)<>'"+FirstBranch.State+"') AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";
            rspdt = rspdt + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            decimal INTRB2C = new decimal();
            INTRB2C = conn.ExecuteScalar<decimal>(rspdt);
            Inv iiiii = new Inv();
            gstr1.nil.inv.Add(iiiii);
            iiiii.sply_ty = "INTRB2C";
            iiiii.expt_amt = INTRB2C;
            iiiii.nil_amt = 0;
            iiiii.ngsup_amt = 0;


            rspdt = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            rspdt = rspdt + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // This query covers unregistered ledgers in the branch's state.
            rspdt = rspdt + " WHERE (((Vouchers.VoucherDate)>=" + fromDate + " And (Vouchers.VoucherDate)<=" + toDate + ") AND ((VoucherMetas.GST)=0) AND ((Ledgers.State_Id)='" + FirstBranch.State + "') AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";
            rspdt = rspdt + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            decimal INTRAB2C = new decimal();
            INTRAB2C = conn.ExecuteScalar<decimal>(rspdt);
            Inv iiiiii = new Inv();
            gstr1.nil.inv.Add(iiiiii);
            iiiiii.sply_ty = "INTRAB2C";
            iiiiii.expt_amt = INTRAB2C;
            iiiiii.nil_amt = 0;
            iiiiii.ngsup_amt = 0;


            #endregion nil

            #region HSN
            // The HSN summary spans all parties and includes zero-rated lines. The inner select
            // groups by HSN code, rate, unit and voucher group, negating credit-note amounts and
            // quantities. The outer select nets those groups per code, rate and unit, skipping
            // empty codes. Amount is taxable plus the three taxes; for example, 1000 + 25 + 25 + 0
            // gives 1050.
            List<ModGstr> HSN = conn.Query<ModGstr>(@"SELECT res.HSNCode,  res.Gst, res.UOM, Sum(res.Taxable) AS Taxable, Sum(res.Quantity) AS Quantity, Sum(res.Cgst) AS Cgst, Sum(res.Sgst) AS Sgst, Sum(res.Igst) AS Igst,Sum(res.Taxable) +  Sum(res.Cgst)+ Sum(res.Sgst) +  Sum(res.Igst)as Amount FROM(SELECT VoucherMetas.HSNCode, VoucherMetas.GST AS Gst, VoucherMetas.UOM, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount)) AS Taxable, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue]), Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue])) AS Quantity, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.CAmt), Sum(VoucherMetas.CAmt)) AS Cgst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.SAmt), Sum(VoucherMetas.SAmt)) AS Sgst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.IAmt), Sum(VoucherMetas.IAmt)) AS Igst FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1)) GROUP BY VoucherMetas.HSNCode, VoucherMetas.GST, VoucherMetas.UOM, VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note')))  AS res where HSNCode <>'' GROUP BY  res.HSNCode, res.Gst, res.UOM; ", IsolationLevel.ReadUncommitted).ToList();


            gstr1.hsn = new Hsn();
            gstr1.hsn.data = new List<Datum>();
            // hsnnumber numbers the data entries 1, 2, 3 in query order.
            int hsnnumber = 1;
            foreach (ModGstr hsndet in HSN)
            {
                Datum datum = new Datum();
                gstr1.hsn.data.Add(datum);
                datum.num = hsnnumber;
                datum.hsn_sc = hsndet.HSNCode;
                // desc joins the code and the rate's default string form, e.g. "1006 GST 5
                // PERCENT" for code 1006 at rate 5.
                datum.desc = string.Format("{0} GST {1} PERCENT", hsndet.HSNCode,hsndet.Gst);
                // Codes starting "99" are treated as services: no unit and zero quantity.
                // Substring(0, 2) throws for a one-character code. A unit shorter than three
                // characters, or none, is written as it is.
                if(hsndet.HSNCode.Substring(0,2)== "99")
                {
                    datum.uqc = "NA";
                    datum.qty = 0;
                }
                else
                {
                    // Other codes take the first three characters of the unit, so "BOXES" becomes
                    // "BOX", together with the netted quantity.
                    datum.uqc = (hsndet.UOM ?? "").Length > 3 ? hsndet.UOM.Substring(0, 3) : (hsndet.UOM ?? "");
                    datum.qty = hsndet.Quantity;
                }
                // As elsewhere, the int cast keeps only the whole part of the rate.
                datum.rt =(int) hsndet.Gst;
                datum.txval = hsndet.Taxable.Round(2);
                datum.iamt =hsndet.Igst;
                datum.samt = hsndet.Sgst.Round(2);
                datum.camt = hsndet.Cgst.Round(2);

                hsnnumber++;
            }
           
            #endregion HSN

            #region DocIssue
      
                // The Invoices query reads the 'RCM' group too, so RCM series fill RCMVouchers and
                // the RCM doc_issue block.
                List<ModGstr> Docs = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate &&( o.VoucherGroup == "Sale" || o.VoucherGroup == "GST Outward" || o.VoucherGroup == "RCM")).Select(t => new { t.VoucherGroup }).GroupBy(t => new { t.VoucherGroup }).Select(grp => new ModGstr { VoucherGroup = grp.Key.VoucherGroup }).ToList();

                // VoucherSeries lists distinct series names from Sale rows only, and these fill
                // the "Invoices for outward supply" block. GST Outward appears in Docs but gets no
                // block of its own.
                List<ModGstr> VoucherSeries = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherGroup == "Sale").Select(t => new { t.VoucherSeries }).GroupBy(t => new { t.VoucherSeries }).Select(grp => new ModGstr { VoucherSeries = grp.Key.VoucherSeries }).ToList();

                // RCMVouchers lists the distinct series of RCM rows, used by the second block.
                List<ModGstr> RCMVouchers = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherGroup == "RCM").Select(t => new { t.VoucherSeries }).GroupBy(t => new { t.VoucherSeries }).Select(grp => new ModGstr { VoucherSeries = grp.Key.VoucherSeries }).ToList();



            // doc_issue and its doc_det list are created even when there are no Sale or RCM rows.
            gstr1.doc_issue = new DocIssue();
            gstr1.doc_issue.doc_det = new List<DocDet>();
            int mydocnum = 1;
            // Docs has one entry per voucher group, so this loop and the RCM loop each run at most
            // once. mydocnum numbers the blocks 1 and then 2, or only 1 when a single block
            // exists.
            foreach (ModGstr item in Docs.Where(ab => ab.VoucherGroup == "Sale"))
            {
                DocDet docdet = new DocDet();
                gstr1.doc_issue.doc_det.Add(docdet);
                docdet.doc_num = mydocnum;
                docdet.doc_typ = "Invoices for outward supply";
                docdet.docs = new List<Doc>();
                int myitemnumber = 1;
                foreach (ModGstr docdetails in VoucherSeries)
                {
                    // Invoices is ordered by Number, so within a series the first row has the
                    // lowest number and the last row the highest. from and to are their formatted
                    // invoice numbers.
                    string newinv = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().InvoiceNo;
                    string lastinv = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).LastOrDefault().InvoiceNo;
                    // Noofcancel counts the distinct invoice numbers present in the series, that
                    // is, the documents actually found.
                    int Noofcancel = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).Select(o => o.InvoiceNo).Distinct().Count();

                    int newnumber = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().Number;
                    int lastnumber = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).LastOrDefault().Number;

                    Doc doc = new Doc();
                    docdet.docs.Add(doc);
                    doc.num = myitemnumber;
                    doc.from = newinv;
                    doc.to = lastinv;
                    // totnum is the span of the numbering, and cancel is the numbers in that span
                    // with no voucher. net_issue works out to Noofcancel. For example, numbers 101
                    // to 110 with eight distinct invoices give totnum 10, cancel 2 and net_issue
                    // 8.
                    doc.totnum = lastnumber - newnumber + 1;
                    doc.cancel = (lastnumber - newnumber + 1) - Noofcancel;
                    doc.net_issue = (lastnumber - newnumber + 1) - ((lastnumber - newnumber + 1) - Noofcancel);
                    myitemnumber++;
                }
                mydocnum = mydocnum + 1;
            }
            foreach (ModGstr item in Docs.Where(ab => ab.VoucherGroup == "RCM"))
            {
                DocDet docdet = new DocDet();
                gstr1.doc_issue.doc_det.Add(docdet);
                docdet.doc_num = mydocnum;
                docdet.doc_typ = "Invoices for inward supply from unregistered person";
                docdet.docs = new List<Doc>();
                int myitemnumber = 1;
                foreach (ModGstr docdetails in RCMVouchers)
                {
                    // The RCM block computes from, to, totnum, cancel and net_issue exactly as the
                    // sale block does, over the RCM series.
                    string newinv = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().InvoiceNo;
                    string lastinv = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).LastOrDefault().InvoiceNo;
                    int Noofcancel = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).Select(o => o.InvoiceNo).Distinct().Count();

                    int newnumber = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().Number;
                    int lastnumber = Invoices.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).LastOrDefault().Number;

                    Doc doc = new Doc();
                    docdet.docs.Add(doc);
                    doc.num = myitemnumber;
                    doc.from = newinv;
                    doc.to = lastinv;
                    doc.totnum = lastnumber - newnumber + 1;
                    doc.cancel = (lastnumber - newnumber + 1) - Noofcancel;
                    doc.net_issue = (lastnumber - newnumber + 1) - ((lastnumber - newnumber + 1) - Noofcancel);
                    myitemnumber++;
                }
                mydocnum = mydocnum + 1;
            }

            #endregion DocIssue

            // NullValueHandling.Ignore drops every null property across all sections, including
            // unset taxes and any fields never assigned.
            rspdt = JsonConvert.SerializeObject(gstr1, Formatting.Indented, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });

            return rspdt;
        }
    }
}
