using System.ComponentModel.DataAnnotations;

namespace BusinessLogic.Models
{
    /// <summary>
    /// A company record of the Companies table.
    /// </summary>
    public class Company
    {
        [Key]
        public string Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int Status { get; set; } = 1;
    }
}
