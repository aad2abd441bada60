/*
 * Defines two order shapes. VMOrderTemp keeps numeric quantity, weight and rate per item and
 * ledger, while VMOrder carries an order head and a grid row whose quantity fields are strings.
 * Neither class converts or checks any value.
 */
namespace BusinessLogic.Controllers
{
    public class VMOrderTemp
    {
        public string Type { get; set; }
        public string RVoucherId { get; set; }
        public int VoucherDate { get; set; }
        public string Ledger_Id { get; set; }
        public string ItemId { get; set; }
        public decimal Qty { get; set; }
        public decimal Wgt { get; set; }
        public decimal Rate { get; set; }
    }

    public class VMOrder
    {
        // Order Head
        public string RVoucherId { get; set; }
        public string VoucherId { get; set; }
        public string FormatedNumber { get; set; }
        public string SaudaNo { get; set; }
        public int VoucherDate { get; set; }
        public int VDate { get; set; }
        public string LedgerId { get; set; }
        public string Ledger { get; set; }

        public string OppLedgerName { get; set; }

        public string PurLedger { get; set; }
        public string SaleLedger { get; set; }

        public string LedgerName { get; set; }
        public string PurLedgerName { get; set; }
        public string SaleLedgerName { get; set; }

        public string Type { get; set; }
        public string TotalQty { get; set; }

        public string TotalWeight { get; set; }

        // Order Grid
        public string ItemGroupId { get; set; }
        public string ItemGroup { get; set; }
        public string ItemName { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Qty, Weight and Amount start as the string "0", so a new row reads "0" rather than null,
        /// whereas TotalQty and TotalWeight start as null. Parsing any of them back to numbers is
        /// left to the caller.
        /// </summary>
        public string Qty { get; set; } = "0";
        public string Weight { get; set; } = "0";
        public string Amount { get; set; } = "0";
        /// <summary>
        /// Balance is a decimal, unlike the string quantity fields around it.
        /// </summary>
        public decimal Balance { get; set; }

    }
}
