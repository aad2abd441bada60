namespace MeldeTix.Models
{
    /// <summary>
    /// An item row of the stock reports; the client's Item already carries the tax rate, batch and
    /// closing stock that the server adds.
    /// </summary>
    public class ModReportItem : Item
    {
    }
}
