namespace MeldeTix.Models
{
    /// <summary>
    /// One opening-stock row to import: the item by name and variant, with its godown.
    /// </summary>
    public class StockList
    {
        public string Name { get; set; }
        public string Variant { get; set; }
        public decimal Quantity { get; set; }
        public decimal Weight { get; set; }
        public decimal Rate { get; set; }
        public string GodownId { get; set; }
    }
}
