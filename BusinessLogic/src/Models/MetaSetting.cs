/*
 * Maps one metadata row keyed by an integer Id, naming a control and property with display and
 * grid positions and widths. The flag fields such as FocusRequired, TotalRequired, IsReleased and
 * ReadOnly are stored as int rather than bool.
 */
using System.ComponentModel.DataAnnotations;

namespace BusinessLogic.Models
{
    public class MetaSetting
    {
        [Key]
        [Required]
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string ControlName { get; set; }
        public string PropertyName { get; set; }
        public int UIDisplayIndex { get; set; }
        public int GridDisplayIndex { get; set; }
        public int UIWidth { get; set; }
        public int GridWidth { get; set; }
        public int FocusRequired { get; set; }
        public int TotalRequired { get; set; }
        public int IsReleased { get; set; }
        public string DefaultValue { get; set; }
        public int ReadOnly { get; set; }
    }
}
