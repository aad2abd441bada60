namespace BusinessLogic.Models
{
    /// <summary>
    /// One item line of a voucher, shown under the voucher's row in a ledger statement.
    /// </summary>
    public class LedgerInventory
    {
        public string ItemName { get; set; }
        public decimal Quantity { get; set; }
        public decimal Rate { get; set; }
        public decimal GridAmount { get; set; }
        public decimal Weight { get; set; }
    }
}
