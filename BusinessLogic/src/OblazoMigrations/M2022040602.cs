/*
 * Adds a Receipt/Payment Format setting and three bill-by-bill voucher menu buttons, switches the
 * setting to BillByBill when button MHO21 already points at the receipt/payment page, adds an
 * IsBillByBill column to Vouchers, and stamps OblazoMigrations.Upto. Each button's filter text is
 * built first and spliced into its insert. The setting must be inserted before the check, because
 * the later update can only change a row that already exists.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    public class M2022040602
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    var query = "Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('Receipt/Payment Format','Standard|BillByBill|Both','Standard')";
                    conn.Execute(query);

                    // The quotes are doubled because this text goes inside a single-quoted SQL
                    // literal; after splicing, the stored filter reads VoucherGroups.Name =
                    // 'Receipt' and VoucherSeries.Status = '1'.
                    var query1 = @"VoucherGroups.Name = ''Receipt'' and VoucherSeries.Status = ''1''";
                    // The long values are comma-separated field lists stored as text and placed in
                    // MenuButtons column order, since no column list is given; a lone single quote
                    // in any of them would end the literal early.
                    var query2 = @"Insert into MenuButtons Values('MHO137','btnReceiptBillByBill','Receipt','L','bill.png','','RB','Vouchers','MHO3','Transaction','VoucherDate, Id, FormatedNumber,VoucherSeriesNav.Name as VoucherSeriesV,Amount,Number','VoucherDateV as Date,  FormatedNumber as Ref. No.,VoucherSeriesName as Name,Amount','FormatedNumber','" + query1 + "','VoucherDate,Number','VReceiptPaymentCaldeZa','',45,137,'MHO',1)";
                    conn.Execute(query2);

                    var query3 = @"VoucherGroups.Name = ''Payment'' and VoucherSeries.Status = ''1''";
                    // The payment button lists more fields than the receipt one, adding the
                    // voucher group, ledger name and VoucherSeriesId.
                    var query4 = @"Insert into MenuButtons Values('MHO138','btnPaymentBillByBill','Payment','L','moneye.png','','AB','Vouchers','MHO3','Transaction','VoucherDate, Id, FormatedNumber,VoucherSeriesNav.VoucherGroupNav.Name as VoucherGroupV,VoucherSeriesNav.Name as VoucherSeriesV,LedgerIndexNav.LedgerNav.Name as LedgerV,Amount,VoucherSeriesId,Number','VoucherGroupsName as Type, VoucherDateV as Date,  FormatedNumber as Ref. No.,VoucherSeriesName as Name,BillToName as Bill To,Amount','FormatedNumber','" + query3 + "','VoucherDate,Number','VReceiptPaymentCaldeZa','',35,138,'MHO',1)";
                    conn.Execute(query4);

                    var query5 = @"VoucherGroups.Name = ''Journal Voucher'' and VoucherSeries.Status = ''1''";
                    // The journal button uses a different page, VJournalVoucherCaldeZa, from the
                    // receipt and payment buttons.
                    var query6 = @"Insert into MenuButtons Values('MHO139','btnJournalVoucherBillByBill','Journal Voucher','L','journal.png','','JB','Vouchers','MHO3','Transaction','VoucherDate, Id, FormatedNumber,VoucherSeriesNav.Name as VoucherSeriesV,Amount,Number','VoucherDateV as Date,  FormatedNumber as Ref. No.,VoucherSeriesName as Name,Amount','FormatedNumber','" + query5 + "','VoucherDate,Number','VJournalVoucherCaldeZa','',85,139,'MHO',1)";
                    conn.Execute(query6);

                    // Counts rows where button MHO21 already uses VReceiptPaymentCaldeZa; a count
                    // above zero replaces the Standard default inserted above with BillByBill, and
                    // with no such row the setting stays Standard.
                    var queryCheckExist = "select count(*) from menubuttons where Id = 'MHO21' and PageName = 'VReceiptPaymentCaldeZa'";
                    if (conn.ExecuteScalar<int>(queryCheckExist) > 0)
                    {
                        var query7 = "Update ControlRooms set [SelectedValue] = 'BillByBill' where Feature = 'Receipt/Payment Format'";
                        conn.Execute(query7);
                    }

                    // Runs after the inserts, so if Vouchers already has IsBillByBill this throws
                    // with the setting and buttons already written and Upto unchanged.
                    var query8 = @"ALTER TABLE Vouchers ADD IsBillByBill int; ";
                    conn.Execute(query8);

                    var query9 = "Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", "");
                    conn.Execute(query9);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
