/*
 * Builds two exports from an open database connection: a GSTR-1 style JSON document of outward
 * sales and credit notes for a date range, and a JSON HTTP response holding the menu tables. IFF
 * loads one row per voucher line with party, tax and state data and negates credit-note amounts.
 * It then groups the rows by party GSTIN, then by invoice, then into item lines for the b2b and
 * cdnr sections. Dates are integers that Utility.ToDate converts for formatting. LoadMenuList
 * reads three tables into one object and needs the controller's Request to build its response.
 */
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// fromDate and toDate are integer dates compared directly with Vouchers.VoucherDate,
        /// inclusive at both ends; the result is indented JSON with null members left out.
        /// </summary>
        public string IFF(IDbConnection conn, int fromDate, int toDate)
        {
            string GSTData = "";

            #region GST Report One
            List<ModGstr> GSTR1Recs = new List<ModGstr>();
            Branch branch = new Branch();
            // Only the first Branches row is used, and its GstNumber becomes the filer GSTIN.
            branch = conn.Query<Branch>("Select * from Branches").FirstOrDefault();
            // Returns one row per voucher meta line for the Sale, Credit Note and GST Outward
            // groups, limited to vouchers with Status above zero and series whose A column is 1.
            // Quantity is the meta Quantity multiplied by VariantValue.
            GSTR1Recs = conn.Query<ModGstr>("SELECT Vouchers.Id as VoucherId, VoucherSeries.Name as VoucherSeries, VoucherGroups.Name AS VoucherGroup, Vouchers.FormatedNumber as InvoiceNo, Ledgers.State_Id AS StateId, VoucherMetas.GST AS Gst, Ledgers.RegStatus AS RegStatus, VoucherMetas.HSNCode as HSNCode, VoucherMetas.UOM as UOM, Vouchers.Number as [Number], VoucherMetas.TaxableAmount AS Taxable, VoucherMetas.CAmt AS Cgst, VoucherMetas.SAmt AS Sgst, VoucherMetas.IAmt AS Igst, Vouchers.VoucherDate as InvoiceDate, Ledgers.Name as PartyName, Ledgers.GSTIN as PartyGSTIN, Vouchers.Amount as Amount, VoucherMetas.Quantity* VoucherMetas.VariantValue  as Quantity FROM VoucherGroups LEFT JOIN(VoucherSeries LEFT JOIN((Vouchers LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) ON VoucherSeries.Id = Vouchers.VoucherSeriesId) ON VoucherGroups.Id = VoucherSeries.VoucherGroupId  WHERE(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + "))  ORDER BY Vouchers.Number, Vouchers.VoucherDate ", IsolationLevel.ReadUncommitted).ToList();
            // States are loaded once and matched in memory by Id for each record.
            var states = conn.Query<Models.State>("Select * from States").ToList();
            foreach (var rec in GSTR1Recs)
            {
                // A record whose StateId matches no state keeps StateName and StateCode unset, so
                // its place of supply stays empty.
                var state = states.Where(o => o.Id == rec.StateId).FirstOrDefault();
                if (state != null)
                {
                    rec.StateName = state.Name;
                    rec.StateCode = state.GSTCode;
                }
                // Credit Note amounts are negated here, and the cdnr grouping negates them again.
                // For example, a credit-note line with taxable 1000 becomes -1000 at this point
                // and is reported as 1000 in cdnr.
                rec.Taxable = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward" ? rec.Taxable : -1 * rec.Taxable);
                rec.Cgst = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward" ? rec.Cgst : -1 * rec.Cgst);
                rec.Sgst = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward" ? rec.Sgst : -1 * rec.Sgst);
                rec.Igst = (rec.VoucherGroup == "Sale" || rec.VoucherGroup == "GST Outward" ? rec.Igst : -1 * rec.Igst);
            }
            GSTR1 gstr = new GSTR1();
            gstr.gstin = branch.GstNumber ?? "";
            // The filing period is the two-digit month followed by the four-digit year of toDate.
            gstr.fp = Utility.ToDate(toDate).ToString("MMyyyy");

            // Keeps sale and outward lines for registered or composition parties with a positive
            // GST rate. Lines of one invoice at the same rate are merged, and their tax amounts
            // are summed. For example, two 18% lines with taxable 100 and 200 on one invoice
            // become one row with taxable 300. Nullable sums turn an empty sum into 0.
            var recs = GSTR1Recs.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && (o.RegStatus == "Regular Registration" || o.RegStatus == "Composition Dealer") && (o.VoucherGroup == "Sale" || o.VoucherGroup == "GST Outward") && o.Gst > 0).GroupBy(
                t => new { t.PartyGSTIN, t.PartyName, t.InvoiceNo, t.InvoiceDate, t.VoucherGroup, t.StateName, t.StateCode, t.Gst, t.Amount }
                ).Select(grp => new ModGstr
                {
                    PartyGSTIN = grp.Key.PartyGSTIN,
                    PartyName = grp.Key.PartyName,
                    InvoiceNo = grp.Key.InvoiceNo,
                    InvoiceDate = grp.Key.InvoiceDate,
                    Amount = grp.Key.Amount,
                    StateName = grp.Key.StateName,
                    StateCode = grp.Key.StateCode,
                    Gst = grp.Key.Gst,
                    VoucherGroup = grp.Key.VoucherGroup,
                    Cgst = grp.Sum(t => (decimal?)t.Cgst).GetValueOrDefault(),
                    Igst = grp.Sum(t => (decimal?)t.Igst).GetValueOrDefault(),
                    Sgst = grp.Sum(t => (decimal?)t.Sgst).GetValueOrDefault(),
                    Taxable = grp.Sum(t => (decimal?)t.Taxable).GetValueOrDefault()
                }).ToList().OrderBy(o => o.PartyGSTIN).ThenBy(o => o.InvoiceDate).ThenBy(o => o.Number);

            #region b2b
            // b2b gets one entry per distinct party GSTIN.
            gstr.b2b = new List<B2b>();
            foreach (var rcd in recs.GroupBy(o => o.PartyGSTIN).Select(o => o.Key))
            {
                B2b b2b = new B2b();
                gstr.b2b.Add(b2b);
                b2b.ctin = rcd;
                b2b.inv = new List<Inv>();
                // Within a party, each distinct combination of invoice number, date, state code
                // and voucher amount becomes one invoice. val is the voucher total, not a sum of
                // the lines.
                foreach (var myInvoice in recs.Where(o => o.PartyGSTIN == rcd).GroupBy(o => new { o.InvoiceNo, o.InvoiceDate, o.StateCode, o.Amount }).Select(o => new { InvoiceNo = o.Key.InvoiceNo, InvoiceDate = o.Key.InvoiceDate, StateCode = o.Key.StateCode, Amount = o.Key.Amount }))
                {
                    Inv invoice = new Inv();
                    b2b.inv.Add(invoice);
                    invoice.inum = myInvoice.InvoiceNo;
                    invoice.idt = Utility.ToDate(myInvoice.InvoiceDate).ToString("dd-MM-yyyy");
                    invoice.val = myInvoice.Amount.Round();
                    invoice.pos = myInvoice.StateCode;
                    invoice.rchrg = "N";
                    invoice.inv_typ = "R";
                    invoice.itms = new List<Itm>();
                    int i = 1;
                    // Selects the merged rows for this party and invoice number, so there is one
                    // item per GST rate.
                    foreach (var detail in recs.Where(o => o.PartyGSTIN == rcd && o.InvoiceNo == myInvoice.InvoiceNo))
                    {
                        Itm itm = new Itm();
                        invoice.itms.Add(itm);
                        // The item number is the truncated rate followed by "01". For example,
                        // rate 18 gives 1801 and rate 5 gives 501.
                        itm.num = int.Parse(((int)detail.Gst).ToString() + "01");
                        itm.itm_det = new Itm_Det();
                        itm.itm_det.txval = detail.Taxable.Round();
                        itm.itm_det.rt = (int)detail.Gst;
                        // Zero amounts stay unset so the serializer omits them.
                        if (detail.Cgst != 0)
                        {
                            itm.itm_det.camt = detail.Cgst.Round();
                        }
                        if (detail.Sgst != 0)
                        {
                            itm.itm_det.samt = detail.Sgst.Round();
                        }
                        if (detail.Igst != 0)
                        {
                            itm.itm_det.iamt = detail.Igst.Round();
                        }
                        // These later checks keep either the CGST/SGST pair or IGST on an item. A
                        // nonzero IGST clears the pair, and a nonzero CGST clears IGST.
                        if (detail.Cgst != 0)
                        {
                            itm.itm_det.iamt = null;
                        }
                        if (detail.Igst != 0)
                        {
                            itm.itm_det.camt = null;
                            itm.itm_det.samt = null;
                        }
                        i = i + 1;
                    }
                }
            }
            #endregion
            #region CDNR
            // Credit notes are grouped like sales but without the positive-rate filter, so
            // zero-rate lines are kept. The negation here makes the earlier negative amounts
            // positive again.
            var recsN = GSTR1Recs.Where(o => o.InvoiceDate >= fromDate && o.InvoiceDate <= toDate && (o.RegStatus == "Regular Registration" || o.RegStatus == "Composition Dealer") && o.VoucherGroup == "Credit Note").GroupBy(t => new { t.PartyGSTIN, t.PartyName, t.InvoiceNo, t.InvoiceDate, t.StateName, t.StateCode, t.Gst, t.Amount }).Select(grp => new ModGstr
            {
                PartyGSTIN = grp.Key.PartyGSTIN,
                PartyName = grp.Key.PartyName,
                InvoiceNo = grp.Key.InvoiceNo,
                InvoiceDate = grp.Key.InvoiceDate,
                StateName = grp.Key.StateName,
                StateCode = grp.Key.StateCode,
                Gst = grp.Key.Gst,
                Cgst = ((-1) * grp.Sum(t => (decimal?)t.Cgst)).GetValueOrDefault(),
                Sgst = ((-1) * grp.Sum(t => (decimal?)t.Sgst)).GetValueOrDefault(),
                Igst = ((-1) * grp.Sum(t => (decimal?)t.Igst)).GetValueOrDefault(),
                Amount = grp.Key.Amount,
                Taxable = ((-1) * grp.Sum(t => (decimal?)t.Taxable)).GetValueOrDefault()
            }).ToList();
            gstr.cdnr = new List<Cdnr>();
            foreach (var rcd in recsN.GroupBy(o => o.PartyGSTIN).Select(o => o.Key))
            {
                Cdnr cdnr = new Cdnr();
                gstr.cdnr.Add(cdnr);
                cdnr.ctin = rcd;
                // Notes for a party are formed by the same number, date, state code and amount key
                // used for b2b invoices.
                cdnr.nt = new List<Nt>();
                foreach (var myNote in recsN.Where(o => o.PartyGSTIN == rcd).GroupBy(o => new { o.InvoiceNo, o.InvoiceDate, o.StateCode, o.Amount }).Select(o => new { InvoiceNo = o.Key.InvoiceNo, InvoiceDate = o.Key.InvoiceDate, StateCode = o.Key.StateCode, Amount = o.Key.Amount }))
                {
                    Nt note = new Nt();
                    cdnr.nt.Add(note);
                    note.nt_num = myNote.InvoiceNo;
                    note.nt_dt = Utility.ToDate(myNote.InvoiceDate).ToString("dd-MM-yyyy");
                    note.val = myNote.Amount.Round();
                    note.pos = myNote.StateCode;
                    note.rchrg = "N";
                    // Every note gets the same fixed flag values, with ntty "C" for credit.
                    note.ntty = "C";
                    note.inv_typ = "R";
                    note.itms = new List<Itm>();
                    int i = 1;
                    foreach (var detail in recsN.Where(o => o.PartyGSTIN == rcd && o.InvoiceNo == myNote.InvoiceNo))
                    {
                        Itm itm = new Itm();
                        note.itms.Add(itm);
                        // Items here are numbered sequentially from 1 within each note, unlike the
                        // rate-based numbers in b2b.
                        itm.num = i;
                        itm.itm_det = new Itm_Det();
                        itm.itm_det.rt = (int)detail.Gst;
                        itm.itm_det.txval = detail.Taxable.Round();
                        // Unlike b2b, there is no clearing step, so every nonzero CGST, SGST and
                        // IGST appears together.
                        if (detail.Cgst != 0)
                        {
                            itm.itm_det.camt = detail.Cgst.Round();
                        }
                        if (detail.Sgst != 0)
                        {
                            itm.itm_det.samt = detail.Sgst.Round();
                        }
                        if (detail.Igst != 0)
                        {
                            itm.itm_det.iamt = detail.Igst.Round();
                        }
                        i = i + 1;
                    }
                }
            }
            #endregion

            // NullValueHandling.Ignore drops the amounts left unset above, so zero taxes do not
            // appear in the JSON.
            GSTData = JsonConvert.SerializeObject(gstr, Formatting.Indented, new JsonSerializerSettings
            {NullValueHandling=NullValueHandling.Ignore
            });
            #endregion

            return GSTData;

        }

        /// <summary>
        /// Reads every row of three menu tables and returns them as one JSON object. It uses
        /// this.Request, so it must run within an HTTP request.
        /// </summary>
        public HttpResponseMessage LoadMenuList(IDbConnection conn)
        {
            MenuList menuList = new MenuList();
            menuList.menuButtons = conn.Query<MenuButton>("Select * from MenuButtons").ToList();
            menuList.menuGroups = conn.Query<UIMenuGroup>("Select * from UIMenuGroups").ToList();
            menuList.menuTabs = conn.Query<UIMenuTab>("Select * from UIMenuTabs").ToList();
            // ReferenceLoopHandling.Ignore skips self-referencing members instead of letting
            // serialization throw on a loop.
            string data = JsonConvert.SerializeObject(menuList, new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            });
            HttpResponseMessage response = this.Request.CreateResponse(HttpStatusCode.OK);
            // The body is set as a prebuilt UTF-8 JSON string, so content negotiation does not
            // reformat it.
            response.Content = new StringContent(data, Encoding.UTF8, "application/json");
            return response;
        }
    }
}
