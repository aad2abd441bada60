using System.ComponentModel.DataAnnotations;

namespace BusinessLogic.Models
{
    /// <summary>
    /// A stock category record of the StockCategories table.
    /// </summary>
    public class StockCategory
    {
        [Key]
        public string Id { get; set; }
        public string Name { get; set; }
        public int Status { get; set; } = 1;
    }
}
