/*
 * Two plain data shapes. ModTransaction is a per-voucher-group tax row with ledger names,
 * registration status, a tax slab and four separate amount columns. MultiQtyWgt is a quantity and
 * weight pair with its own total weight.
 */
namespace MeldeTix.Models
{
    public class ModTransaction
    {
        public string VoucherGroupName { get; set; }
        public int Dated { get; set; }
        public decimal Taxable { get; set; }
        public string Itemtype { get; set; }
        public string PurSaleLedger { get; set; }
        public string PartyLedger { get; set; }
        public string LedgerRegstatus { get; set; }
        public string Nature { get; set; }
        public decimal taxslab { get; set; }

        public decimal CAmount { get; set; }
        public decimal SAmount { get; set; }
        public decimal IAmount { get; set; }
        public decimal TAmount { get; set; }
    }
    //--------------------Multi Qty Wgt--------------
    public class MultiQtyWgt
    {
        public decimal Quantity { get; set; }
        public decimal Weight { get; set; }
        /// <summary>
        /// TotalWgt is set independently; nothing here multiplies Quantity by Weight.
        /// </summary>
        public decimal TotalWgt { get; set; }
    }
}
