/*
 * Defines five plain data shapes with no behavior: HSN totals, a supply register row, an agent
 * entry, a TDS row and a transaction summary. Each one only stores values. None computes a total,
 * requires that tax amounts match a rate, or links a name to its id, so callers keep those in
 * step. Dates are int in every class.
 */
namespace BusinessLogic.Controllers
{
    public class ModHSN
    {
        public int Dated { get; set; }
        public decimal Quantity { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal Taxable { get; set; }
        public string HSNCode { get; set; }
        public string HSNName { get; set; }
        public string UOM { get; set; }
        public decimal CAmount { get; set; }
        public decimal SAmount { get; set; }
        public decimal IAmount { get; set; }
        public decimal TAmount { get; set; }
    }

    public class SupplyRegister
    {
        public int  VoucherDate { get; set; }
        public string ReferenceNumber { get; set; }
        public string Id { get; set; }
        public decimal Amount { get; set; }
        public string CreditLedger { get; set; }
        /// <summary>
        /// Each ledger name is paired with its own id property, but the pair is not kept in sync,
        /// so setting one leaves the other unchanged.
        /// </summary>
        public string CreditLedgerId { get; set; }
        public string DebitLedger { get; set; }
        public string DebitLedgerId { get; set; }
        public string GRNO { get; set; }
        public string Transport { get; set; }
        public string Agent { get; set; }
        public string Series { get; set; }
    }
    public class ModAgent
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public int VoucherDate { get; set; }
        public string ReferenceNumber { get; set; }
        public string CreditLedger { get; set; }
        public string DebitLedger { get; set; }
        public string Narr { get; set; }
        public decimal Amount { get; set; }
    }
    public class ModSundryTDS
    {
        public string Ledger_Id { get; set; }
        public string Party { get; set; }
        public string VNumber { get; set; }
        public string Charge_Name { get; set; }
        public string Section { get; set; }
        public int VoucherDate { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// TDSAmount sits beside Amount, and this class has no rate field, so it is stored as given
        /// rather than derived.
        /// </summary>
        public decimal TDSAmount { get; set; }
    }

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
}
