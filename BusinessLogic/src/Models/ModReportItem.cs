namespace BusinessLogic.Models
{
    /// <summary>
    /// An item row of the stock reports: the item with its tax rate, batch and closing stock.
    /// </summary>
    public class ModReportItem : Item
    {
        public decimal GST { get; set; }
        public string BatchNo { get; set; }
        public string Remark1 { get; set; }
        public string Remark2 { get; set; }
        public string Remark3 { get; set; }
        public decimal ClosingQty { get; set; }
        public decimal ClosingWht { get; set; }
    }
}
