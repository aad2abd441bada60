/*
 * One line of a stock summary: item identity and grouping, then opening, inward, total and outward
 * figures by weight, quantity and amount, followed by plain Weight, Quantity, Amount and Rate.
 * Nothing is computed here, so the code that fills a row must keep these columns consistent.
 */
namespace MeldeTix.Models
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
        public string Runit { get; set; }

        public decimal OpnWht { get; set; }
        public decimal OpnQty { get; set; }
        public decimal OpnAmt { get; set; }

        public decimal InwardWht { get; set; }
        public decimal InwardQty { get; set; }
        public decimal InwardAmt { get; set; }

        public decimal TotalWht { get; set; }
        public decimal TotalQty { get; set; }

        public decimal OutwardWht { get; set; }
        public decimal OutwardQty { get; set; }
        public decimal OutwardAmt { get; set; }

        public decimal Weight { get; set; }
        public decimal Quantity { get; set; }
        public decimal Amount { get; set; }
        public decimal Rate { get; set; }

        /// <summary>
        /// These are nullable so that a missing level or profit stays distinct from zero. ProfitPer
        /// is text rather than a number.
        /// </summary>
        public decimal? MinLevel { get; set; }
        public decimal? MaxLevel { get; set; }
        public decimal? Profit { get; set; }
        public string ProfitPer { get; set; }
    }
}
