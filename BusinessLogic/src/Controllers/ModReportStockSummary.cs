/*
 * Holds one stock summary row with item, batch, group and godown details, plus opening, inward and
 * outward quantity, weight and amount, and overall Weight, Quantity, Amount and Rate. The class
 * only stores these values, so no balance such as opening plus inward minus outward is computed
 * here.
 */
namespace BusinessLogic.Controllers
{
    public class ModReportStockSummary
    {
        public string ItemId { get; set; }
        public string Name { get; set; }
        public string BatchNo { get; set; }
        public string Alias { get; set; }
        public string HSNCode { get; set; }
        public string Variant { get; set; }
        public string Department { get; set; }

        public string ItemGroup1 { get; set; }
        public string ItemGroup2 { get; set; }
        public string ItemGroup3 { get; set; }
        public string ItemGroup4 { get; set; }

        public string Godown { get; set; }
        public string GodownId { get; set; }
        public string TaxCategory { get; set; }

        public string Runit { get; set; } // Reporting Unit
        public decimal OpnWht { get; set; }
        public decimal OpnQty { get; set; }
        public decimal OpnAmt { get; set; }
        public decimal InwardWht { get; set; }
        public decimal InwardQty { get; set; }
        /// <summary>
        /// TotalWht and TotalQty are separate properties, not sums of the opening and inward
        /// fields.
        /// </summary>
        public decimal TotalWht { get; set; }
        public decimal TotalQty { get; set; }
        public decimal InwardAmt { get; set; }
        public decimal OutwardWht { get; set; }
        public decimal OutwardQty { get; set; }
        public decimal OutwardAmt { get; set; }
        public decimal Weight { get; set; }
        public decimal Quantity { get; set; }
        public decimal Amount { get; set; }
        public decimal Rate { get; set; }
        /// <summary>
        /// MinLevel, MaxLevel and Profit are nullable, so null marks an unset value rather than 0;
        /// ProfitPer is a string.
        /// </summary>
        public decimal? MinLevel { get; set; }
        public decimal? MaxLevel { get; set; }
        public decimal? Profit { get; set; }
        public string ProfitPer { get; set; }
    }
}
