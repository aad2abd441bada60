/*
 * Builds a GSTR-1 return as indented JSON for an inclusive range of integer dates. It reads the
 * branch row and a flat list of voucher lines, then runs separate aggregate queries for each
 * section: invoices to registered buyers, unregistered sales by state and rate, credit notes to
 * registered buyers, zero-rate supplies, and an HSN summary. Each query fills one part of a single
 * GSTR1 object. The flat list is used only for the document-issue section, which counts invoice
 * number ranges per series. Fields left null are dropped when the object is serialized.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using IsolationLevel = System.Data.IsolationLevel;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {

        /// <summary>
        /// Returns the serialized return. fromDate and toDate are compared directly with
        /// Vouchers.VoucherDate in every query and in the in-memory filters, so both have to be in
        /// that column's integer date form. Both ends of the range are included.
        /// </summary>
        public string GSTR1Json(IDbConnection conn, int fromDate, int toDate)
        {
            // The same variable is reused as the SQL text buffer for the four zero-rate queries,
            // and finally holds the JSON that is returned.
            string str = "";

            var data = new List<ModGstr>();
            var branch = new Branch();
            // Only the first Branches row is read. Its GstNumber fills the header, and its State
            // is bound as @State in several queries and compared with each buyer's state. The code
            // assumes this row exists.
            branch = conn.Query<Branch>("Select * from Branches").FirstOrDefault();
            // Returns one row per voucher line, since VoucherMetas is joined per voucher. It keeps
            // vouchers with Status above zero and series flag A equal to 1, in the Sale, Credit
            // Note, GST Outward and RCM groups. Quantity is line quantity times VariantValue. Rows
            // are sorted by Number and then date, which is what lets the document section take the
            // first and last row of a series as its lowest and highest numbers.
            data = conn.Query<ModGstr>(@"SELECT Vouchers.Id as VoucherId, VoucherSeries.Name as VoucherSeries, VoucherGroups.Name AS VoucherGroup, Vouchers.FormatedNumber as InvoiceNo, Ledgers.State_Id AS StateId, VoucherMetas.GST AS Gst, Ledgers.RegStatus AS RegStatus, VoucherMetas.HSNCode as HSNCode, VoucherMetas.UOM as UOM, Vouchers.Number as [Number], VoucherMetas.TaxableAmount AS Taxable, VoucherMetas.CAmt AS Cgst, VoucherMetas.SAmt AS Sgst, VoucherMetas.IAmt AS Igst, Vouchers.VoucherDate as InvoiceDate, Ledgers.Name as PartyName, Ledgers.GSTIN as PartyGSTIN, Vouchers.Amount as Amount, VoucherMetas.Quantity* VoucherMetas.VariantValue  as Quantity FROM VoucherGroups LEFT JOIN(VoucherSeries LEFT JOIN((Vouchers LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) ON VoucherSeries.Id = Vouchers.VoucherSeriesId) ON VoucherGroups.Id = VoucherSeries.VoucherGroupId " +
                               @" WHERE(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'RCM') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + "))" +
                                 " ORDER BY Vouchers.Number, Vouchers.VoucherDate ", IsolationLevel.ReadUncommitted, null, true, null, null).ToList();
            // States are loaded once and matched in memory by Id, so no per-row lookup query is
            // made.
            var states = conn.Query<State>($"Select * from States").ToList();
            foreach (var rec in data)
            {
                // An unmatched or null State_Id falls back to an empty State, leaving the name
                // and code at their defaults.
                rec.StateName = (states.Where(o => o.Id == rec.StateId).FirstOrDefault() ?? new State()).Name;
                rec.StateCode = (states.Where(o => o.Id == rec.StateId).FirstOrDefault() ?? new State()).GSTCode;
                // Sale and GST Outward keep their sign, and every other group in the list is
                // negated. For example, a credit note line with taxable 500 and CGST 45 becomes
                // -500 and -45. The four taxable and tax fields use the same condition.
                rec.Taxable = rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward" ? rec.Taxable : -1 * rec.Taxable;
                rec.Cgst = rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward" ? rec.Cgst : -1 * rec.Cgst;
                rec.Sgst = rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward" ? rec.Sgst : -1 * rec.Sgst;
                rec.Igst = rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward" ? rec.Igst : -1 * rec.Igst;
            }
            // Root object that every section below attaches to. Its lists are created here rather
            // than by the model.
            var obj = new GSTR1();
            obj.gstin = branch.GstNumber ?? "";
            // The filing period is the month and four-digit year of toDate in MMyyyy form. A
            // toDate in March gives 03 followed by the year.
            obj.fp = Utility.ToDate(toDate).ToString("MMyyyy");



            // Each row is one rate slab of one invoice to a Regular Registration or Composition
            // Dealer ledger, with taxable and tax amounts summed over that invoice's lines at that
            // rate. The date and GST > 0 tests sit in HAVING but only use grouped columns, so they
            // filter like a WHERE. Sorting by GSTIN, date and number sets the order of the JSON
            // output.
            var b2bInvoice = conn.Query<ModGstr>(@"SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.Number, Vouchers.FormatedNumber as InvoiceNo, Vouchers.VoucherDate as InvoiceDate, Vouchers.Amount as Amount, States.GSTCode as StateCode, States.Name as StateName, VoucherMetas.GST as Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable ,Sum(VoucherMetas.CAmt) AS Cgst,  Sum(VoucherMetas.SAmt) AS Sgst,  Sum(VoucherMetas.IAmt) AS Igst FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id WHERE(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer')) GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.Number, Vouchers.FormatedNumber, Vouchers.VoucherDate, Vouchers.Amount, States.GSTCode, States.Name, VoucherMetas.GST HAVING(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) > 0)) ORDER BY Ledgers.GSTIN,Vouchers.VoucherDate ,Vouchers.Number", IsolationLevel.ReadUncommitted, null, true, null, null).ToList();
            obj.b2b = new List<B2b>();
            // Distinct buyer GSTINs in first-seen order. Each one becomes one b2b entry that holds
            // all of its invoices.
            foreach (var gstin in b2bInvoice.Select(o => o.PartyGSTIN).GroupBy(o => o).Select(o => o.Key))
            {
                var b2b = new B2b();
                obj.b2b.Add(b2b);
                b2b.ctin = gstin;
                b2b.inv = new List<Inv>();
                // An invoice is identified by number, date, state code and voucher amount. Rows
                // that agree on all four are treated as one invoice, and their rate slabs become
                // its items.
                foreach (var myInvoice in b2bInvoice.Where(o => o.PartyGSTIN == gstin).GroupBy(o => new { o.InvoiceNo, o.InvoiceDate, o.StateCode, o.Amount }).Select(o => new { o.Key.InvoiceNo, o.Key.InvoiceDate, o.Key.StateCode, o.Key.Amount }))
                {
                    var i = new Inv();
                    b2b.inv.Add(i);
                    i.inum = myInvoice.InvoiceNo;
                    i.idt = Utility.ToDate(myInvoice.InvoiceDate).ToString("dd-MM-yyyy");
                    // The invoice value is the voucher's total Amount rounded to 2 places, not a
                    // sum of the slabs.
                    i.val = myInvoice.Amount.Round(2);
                    i.pos = myInvoice.StateCode;
                    // Every b2b invoice is written as not reverse charge (N) with the regular
                    // invoice type (R).
                    i.rchrg = "N";
                    i.inv_typ = "R";
                    i.itms = new List<Itm>();
                    int iIndex = 1;
                    // Selects the slab rows of the current invoice by the same four-part key,
                    // giving one item per tax rate.
                    foreach (var row in b2bInvoice.Where(o => o.InvoiceNo == myInvoice.InvoiceNo && o.InvoiceDate == myInvoice.InvoiceDate && o.StateCode == myInvoice.StateCode && o.Amount == myInvoice.Amount))
                    {
                        var itm = new Itm();
                        i.itms.Add(itm);
                        // The item number is the rate truncated to an integer followed by "01".
                        // For example, 18 gives "1801", which parses to 1801, and 5 gives 501.
                        itm.num = int.Parse((int)row.Gst + "01");
                        itm.itm_det = new Itm_Det();
                        itm.itm_det.txval = row.Taxable.Round(2);
                        itm.itm_det.rt = (int)row.Gst;
                        // Each tax amount is set only when it is non-zero. A zero amount stays
                        // null and is left out of the JSON.
                        if (row.Cgst != 0)
                        {
                            itm.itm_det.camt = row.Cgst.Round(2);
                        }
                        if (row.Sgst != 0)
                        {
                            itm.itm_det.samt = row.Sgst.Round(2);
                        }
                        if (row.Igst != 0)
                        {
                            itm.itm_det.iamt = row.Igst.Round(2);
                        }
                        // A row that carries CGST drops IGST. A row that carries IGST then drops
                        // both CGST and SGST. As a result, an intra-state slab shows camt and
                        // samt, and an inter-state slab shows iamt only.
                        if (row.Cgst != 0)
                        {
                            itm.itm_det.iamt = null;
                        }
                        if (row.Igst != 0)
                        {
                            itm.itm_det.camt = null;
                            itm.itm_det.samt = null;
                        }
                        

                        iIndex++;
                    }
                }
            }


            // Sales to unregistered buyers, summed by state and rate. The inner query groups by
            // voucher group so credit-note sums can be negated. The outer query adds them back
            // together. Vouchers up to 250000 are always included. Those above it are included
            // only when the buyer is in the branch's own state.
            var b2csInvoice = conn.Query<ModGstr>(@"Select StateCode, StateName, Gst, sum(Taxable) as Taxable,sum(Cgst) as Cgst,sum(Sgst) as Sgst,sum(Igst) as Igst,StateId from(SELECT States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount)) AS Taxable,  IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.Camt), Sum(VoucherMetas.Camt)) AS Cgst,IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.Samt), Sum(VoucherMetas.Samt)) AS Sgst,IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.Iamt), Sum(VoucherMetas.Iamt)) AS Igst,Ledgers.State_Id as StateId FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE Vouchers.VoucherDate >= " + fromDate + " And Vouchers.VoucherDate <= " + toDate + "  AND Vouchers.Status > 0 AND VoucherSeries.A = 1 AND Ledgers.RegStatus = 'Unregistered' AND(Vouchers.Amount <= 250000    or(Vouchers.Amount > 250000 And  Ledgers.State_Id = @State)) GROUP BY States.GSTCode, States.Name, VoucherMetas.GST, VoucherGroups.Name, Ledgers.State_Id HAVING(((VoucherMetas.GST) > 0) AND((VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward'))) as a group by StateCode, StateName, Gst,StateId ", new { State = branch.State }, null, true, null, null).ToList();


            // One entry per state, rate and buyer state id, taken from the unregistered-sales
            // query. Credit notes are already subtracted in that query.
            obj.b2cs = new List<B2cs>();
            foreach (var hsn_wise in b2csInvoice)
            {
                var exp = new B2cs();
                obj.b2cs.Add(exp);
                // The supply is INTRA when the buyer ledger's state id equals the branch state,
                // and INTER otherwise. This uses the same comparison that @State uses in the
                // query's amount limit.
                if (hsn_wise.StateId == branch.State)
                {
                    exp.sply_ty = "INTRA";
                }
                else { exp.sply_ty = "INTER"; }
                exp.rt = (int)hsn_wise.Gst;
                // Every row is written with type OE and a cess amount of zero. All tax amounts are
                // written, even when they are zero.
                exp.typ = "OE";
                exp.pos = hsn_wise.StateCode;
                exp.txval = hsn_wise.Taxable.Round(2);
                exp.camt = hsn_wise.Cgst.Round(2);
                exp.samt = hsn_wise.Sgst.Round(2);
                exp.iamt = hsn_wise.Igst.Round(2);
                exp.csamt = 0;
            }

            // Credit notes to Regular Registration or Composition Dealer ledgers, one row per note
            // and rate with summed amounts. Unlike the b2b query, this one has no GST > 0 test, so
            // zero-rate slabs are included. Amounts are not negated here, so they stay as stored.
            var cdnrInvoice = conn.Query<ModGstr>(@"SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.FormatedNumber as InvoiceNo ,Vouchers.VoucherDate as InvoiceDate,States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst,Sum(VoucherMetas.CAmt) AS Cgst,  Sum(VoucherMetas.SAmt) AS Sgst,  Sum(VoucherMetas.IAmt) AS Igst, Sum(VoucherMetas.TaxableAmount) AS Taxable, Vouchers.Amount as Amount FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer')) GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.FormatedNumber, States.GSTCode, States.Name, VoucherMetas.GST, Vouchers.VoucherDate, Vouchers.Amount, VoucherGroups.Name HAVING(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherGroups.Name) = 'Credit Note')) order by Vouchers.VoucherDate", IsolationLevel.ReadUncommitted, null, true, null, null).ToList();
            obj.cdnr = new List<Cdnr>();
            // Groups the notes by buyer GSTIN in first-seen order, and each GSTIN becomes one cdnr
            // entry.
            foreach (var gstin in cdnrInvoice.Select(o => o.PartyGSTIN).GroupBy(o => o).Select(o => o.Key))
            {
                var cdnr = new Cdnr();
                obj.cdnr.Add(cdnr);
                cdnr.ctin = gstin;
                cdnr.nt = new List<Nt>();
                // A note is identified by number, date, state code and amount, as in the b2b
                // section.
                foreach (var myNote in cdnrInvoice.Where(o => o.PartyGSTIN == gstin).GroupBy(o => new { o.InvoiceNo, o.InvoiceDate, o.StateCode, o.Amount }).Select(o => new { o.Key.InvoiceNo, o.Key.InvoiceDate, o.Key.StateCode, o.Key.Amount }))
                {
                    var i = new Nt();
                    cdnr.nt.Add(i);
                    i.nt_num = myNote.InvoiceNo;
                    i.nt_dt = Utility.ToDate(myNote.InvoiceDate).ToString("dd-MM-yyyy");
                    i.val = myNote.Amount.Round(2);
                    i.pos = myNote.StateCode;
                    i.rchrg = "N";
                    // Each note is written as a credit note (C) that is not reverse charge,
                    // against a regular invoice type.
                    i.ntty = "C";
                    i.inv_typ = "R";
                    i.itms = new List<Itm>();
                    int iIndex = 1;
                    foreach (var row in cdnrInvoice.Where(o => o.InvoiceNo == myNote.InvoiceNo && o.InvoiceDate == myNote.InvoiceDate && o.StateCode == myNote.StateCode && o.Amount == myNote.Amount))
                    {
                        var itm = new Itm();
                        i.itms.Add(itm);
                        // Items are numbered 1, 2, 3 and so on within each note, rather than by
                        // rate as in b2b.
                        itm.num = iIndex;
                        itm.itm_det = new Itm_Det();
                        itm.itm_det.rt = (int)row.Gst;
                        itm.itm_det.txval = row.Taxable.Round(2);
                        // Non-zero amounts are set with no CGST/IGST clearing step, so a slab
                        // carrying both kinds keeps every field.
                        if (row.Cgst != 0)
                        {
                            itm.itm_det.camt = row.Cgst.Round(2);
                        }
                        if (row.Sgst != 0)
                        {
                            itm.itm_det.samt = row.Sgst.Round(2);
                        }
                        if (row.Igst != 0)
                        {
                            itm.itm_det.iamt = row.Igst.Round(2);
                        }
                        
                        iIndex++;
                    }
                }
            }
            // The nil section always has exactly four rows. Each row's exempt amount is the net
            // taxable value of zero-rate lines for one mix of buyer registration and same-state or
            // other-state buyer. nil_amt and ngsup_amt are always zero.
            obj.nil = new Nil();
            obj.nil.inv = new List<Inv>();
            // In these four queries, the inner select sums each voucher group and negates the
            // Credit Note group. The outer select adds the group totals together. For example,
            // sales of 1000 and a credit note of 200 give an amount of 800.
            str = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            str += " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // This query covers zero-rate lines to registered or composition buyers whose state
            // differs from the branch state.
            str += @" WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) = 0) AND((Ledgers.State_Id) <> @State) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";
            str += @" GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";
            decimal expt = 0;

                // ExecuteScalar reads the single outer sum. expt is overwritten by each of the
                // four queries before it is stored.
                expt = conn.ExecuteScalar<decimal>(str, new { State = branch.State }, null, null, null);
            var i1 = new Inv();
            obj.nil.inv.Add(i1);
            // INTRB2B is the other-state, registered-buyer total from the query above.
            i1.sply_ty = "INTRB2B";
            i1.expt_amt = expt;
            i1.nil_amt = 0;
            i1.ngsup_amt = 0;
            str = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            str += " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // Same query as the first one, but with buyers in the branch's own state.
            str += @" WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) = 0) AND((Ledgers.State_Id) = @State) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";
            str += @" GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

                expt = conn.ExecuteScalar<decimal>(str, new { State = branch.State }, null, null, null);

            i1 = new Inv();
            obj.nil.inv.Add(i1);
            // INTRAB2B is the same-state, registered-buyer total.
            i1.sply_ty = "INTRAB2B";
            i1.expt_amt = expt;
            i1.nil_amt = 0;
            i1.ngsup_amt = 0;
            str = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            str += " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // Zero-rate lines to Unregistered buyers outside the branch state.
            str += @" WHERE (((Vouchers.VoucherDate)>=" + fromDate + " And (Vouchers.VoucherDate)<=" + toDate + ") AND ((VoucherMetas.GST)=0) AND ((Ledgers.State_Id)<>@State) AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";
            str += @" GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

                expt = conn.ExecuteScalar<decimal>(str, new { State = branch.State }, null, null, null);

            i1 = new Inv();
            obj.nil.inv.Add(i1);
            // INTRB2C is the other-state, unregistered-buyer total.
            i1.sply_ty = "INTRB2C";
            i1.expt_amt = expt;
            i1.nil_amt = 0;
            i1.ngsup_amt = 0;
            str = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            str += " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // Zero-rate lines to Unregistered buyers in the branch state.
            str += @" WHERE (((Vouchers.VoucherDate)>=" + fromDate + " And (Vouchers.VoucherDate)<=" + toDate + ") AND ((VoucherMetas.GST)=0) AND ((Ledgers.State_Id)=@State) AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";
            str += @" GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

                expt = conn.ExecuteScalar<decimal>(str, new { State = branch.State }, null, null, null);

            i1 = new Inv();
            obj.nil.inv.Add(i1);
            // INTRAB2C is the same-state, unregistered-buyer total.
            i1.sply_ty = "INTRAB2C";
            i1.expt_amt = expt;
            i1.nil_amt = 0;
            i1.ngsup_amt = 0;


            // HSN summary over all Sale, GST Outward and Credit Note lines, with no registration
            // or state filter. The inner select sums each voucher group and negates credit notes.
            // The outer select nets them by HSN code, rate and UOM, drops empty HSN codes, and
            // sets Amount to taxable plus the three taxes.
            var gst_hsn_summ = conn.Query<ModGstr>(@"SELECT res.HSNCode,  res.Gst, res.UOM, Sum(res.Taxable) AS Taxable, Sum(res.Quantity) AS Quantity, Sum(res.Cgst) AS Cgst, Sum(res.Sgst) AS Sgst, Sum(res.Igst) AS Igst,Sum(res.Taxable) +  Sum(res.Cgst)+ Sum(res.Sgst) +  Sum(res.Igst)as Amount FROM(SELECT VoucherMetas.HSNCode, VoucherMetas.GST AS Gst, VoucherMetas.UOM, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount)) AS Taxable, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue]), Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue])) AS Quantity, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.CAmt), Sum(VoucherMetas.CAmt)) AS Cgst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.SAmt), Sum(VoucherMetas.SAmt)) AS Sgst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.IAmt), Sum(VoucherMetas.IAmt)) AS Igst FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1)) GROUP BY VoucherMetas.HSNCode, VoucherMetas.GST, VoucherMetas.UOM, VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note')))  AS res where HSNCode <>'' GROUP BY  res.HSNCode, res.Gst, res.UOM; ", IsolationLevel.ReadUncommitted, null, true, null, null).ToList();
            obj.hsn = new Hsn();
            obj.hsn.data = new List<Datum>();
            // Serial number for the HSN rows, starting at 1 and following query order.
            int num = 1;
            foreach (var hsn_wise in gst_hsn_summ)
            {

                var exp = new Datum();
                obj.hsn.data.Add(exp);
                exp.num = num;
                exp.hsn_sc = hsn_wise.HSNCode;
                // The description joins the HSN code, the word GST, the rate as stored and the
                // word PERCENT.
                exp.desc = $"{hsn_wise.HSNCode} GST {hsn_wise.Gst} PERCENT";
                // Codes starting with 99 are treated as services. They get unit NA and quantity
                // zero, whatever UOM says. The code assumes each HSN code has at least two
                // characters.
                if (hsn_wise.HSNCode.Substring(0,2) == "99") {
                    exp.uqc = "NA";
                    exp.qty = 0;
                }
                else
                {
                // The unit code is the first three characters of UOM. Shorter or missing units
                // are written as they are.
                exp.uqc = (hsn_wise.UOM ?? "").Length > 3 ? hsn_wise.UOM.Substring(0, 3) : (hsn_wise.UOM ?? "");
                // The quantity is the net sum of quantity times variant value, so credit notes
                // reduce it.
                exp.qty = hsn_wise.Quantity;
                }
                // The rate is truncated to an integer. The taxable amount and state taxes are
                // rounded to 2 places.
                exp.rt = (int)hsn_wise.Gst;
                exp.txval = hsn_wise.Taxable.Round(2);
                exp.iamt = hsn_wise.Igst;
                exp.samt = hsn_wise.Sgst.Round(2);
                exp.camt = hsn_wise.Cgst.Round(2);


                num++;
            }
            // Document Section
            var table = data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && (o.VoucherGroup == "Sale" || o.VoucherGroup == "GST Outward")).GroupBy(t => new { t.VoucherGroup }).Select(grp => new ModGstr() { VoucherGroup = grp.Key.VoucherGroup }).Take(1).ToList();
            // The number ranges come from Sale and GST Outward series, and each series gets its
            // own entry.
            var FormatedNumber = data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && (o.VoucherGroup == "Sale" || o.VoucherGroup == "GST Outward")).GroupBy(t => new { t.VoucherSeries }).Select(grp => new ModGstr() { VoucherSeries = grp.Key.VoucherSeries }).ToList();
            // The document section is rebuilt here. The RCM block below adds to this same list
            // instead of replacing it.
            obj.doc_issue = new DocIssue();
            obj.doc_issue.doc_det = new List<DocDet>();
            int sno = 1;
            foreach (var group in table)
            {
                var exp = new DocDet();
                obj.doc_issue.doc_det.Add(exp);
                exp.doc_num = sno;
                exp.doc_typ = "Invoices for outward supply";
                exp.docs = new List<Doc>();
                int s1 = 1;
                // One Doc per Sale or GST Outward series, numbered from 1 within the DocDet.
                foreach (var docdetails in FormatedNumber)
                {

                    // Rows keep the Number-then-date order of the flat query. So the first row of
                    // a series holds its lowest-numbered invoice and the last row its highest, and
                    // their formatted numbers become the from and to of the range.
                    var fromnumber = data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().InvoiceNo;
                    var tonumber = (data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries)).LastOrDefault().InvoiceNo;
                    // Counts the distinct formatted numbers in the series. A voucher with several
                    // lines is counted once.
                    int totalInv = (data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).Select(o => o.InvoiceNo).Distinct()).Count();
                    int num1 = data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().Number;
                    int num2 = data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).LastOrDefault().Number;
                    var doc = new Doc();
                    exp.docs.Add(doc);
                    doc.num = s1;
                    doc.from = fromnumber;
                    doc.to = tonumber;
                    // The range size, cancellations and net issue come from the numbers. For
                    // example, numbers 1 to 10 with 8 distinct invoices give totnum 10, cancel 2
                    // and net_issue 8. net_issue always works out to the distinct count.
                    doc.totnum = ((num2 - num1) + 1);
                    doc.cancel = ((num2 - num1) + 1) - totalInv;
                    doc.net_issue = ((num2 - num1) + 1) - (((num2 - num1) + 1) - totalInv);
                    s1++;
                }

                sno++;
            }
            // RCM Invoice
            table = data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherGroup == "RCM").GroupBy(t => new { t.VoucherGroup }).Select(grp => new ModGstr() { VoucherGroup = grp.Key.VoucherGroup }).ToList();
            FormatedNumber = data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherGroup == "RCM").GroupBy(t => new { t.VoucherSeries }).Select(grp => new ModGstr() { VoucherSeries = grp.Key.VoucherSeries }).ToList();
            // The outward entries were already created above, so these null checks keep them and
            // new entries are appended after them.
            obj.doc_issue = obj.doc_issue ?? new DocIssue();
            obj.doc_issue.doc_det = obj.doc_issue.doc_det ?? new List<DocDet>();
            // Numbering restarts at 1 for the inward-supply document type.
            sno = 1;
            foreach (var group in table)
            {
                var exp = new DocDet();
                obj.doc_issue.doc_det.Add(exp);
                exp.doc_num = sno;
                exp.doc_typ = "Invoices for inward supply from unregistered person";
                exp.docs = new List<Doc>();
                int s1 = 1;
                // One Doc per RCM series, with from, to and the counts worked out as in the
                // outward block.
                foreach (var docdetails in FormatedNumber)
                {

                    var fromnumber = data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().InvoiceNo;
                    var tonumber = (data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries)).LastOrDefault().InvoiceNo;
                    int totalInv = (data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).Select(o => o.InvoiceNo).Distinct()).Count();
                    int num1 = data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).FirstOrDefault().Number;
                    int num2 = data.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && o.VoucherSeries == docdetails.VoucherSeries).LastOrDefault().Number;
                    var doc = new Doc();
                    exp.docs.Add(doc);
                    doc.num = s1;
                    doc.from = fromnumber;
                    doc.to = tonumber;
                    doc.totnum = ((num2 - num1) + 1);
                    doc.cancel = ((num2 - num1) + 1) - totalInv;
                    doc.net_issue = ((num2 - num1) + 1) - (((num2 - num1) + 1) - totalInv);
                    s1++;
                }

                sno++;
            }
            // Null fields are dropped, including tax amounts that were never set or were cleared.
            // Because of this, b2b items show only the tax fields that apply to them.
            str = JsonConvert.SerializeObject(obj, Formatting.Indented, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            return str;

        }

    }
}
