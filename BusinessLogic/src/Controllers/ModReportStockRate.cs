/*
 * Holds one rate row per item and godown with Qty, Wht, Rate, Rate1, Amount, an int date and a
 * number; Amount is not computed from Qty and Rate.
 */
namespace BusinessLogic.Controllers
{
    public class ModReportStockRate
    {
        public string ItemId { get; set; }
        public string Godown { get; set; }
        public string GodownId { get; set; }
        public decimal Qty { get; set; }
        public decimal Wht { get; set; }
        public decimal Rate { get; set; }
        public decimal Rate1 { get; set; }
        public decimal Amount { get; set; }
        public int Dated { get; set; }
        public int Number { get; set; }
    }
}
