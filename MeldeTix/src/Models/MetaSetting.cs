/*
 * Describes how one named property appears on screen: its display name, control, property name,
 * order and width in the form and in the grid, and a default value. It also holds int settings for
 * focus, totals, release and read-only state.
 */
using FluentValidation;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class MetaSetting
    {
        public int Id {get;set;}
        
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
