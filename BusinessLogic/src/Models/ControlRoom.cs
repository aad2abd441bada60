/*
 * A row pairing a Feature string with PossibleValues and SelectedValue strings under an int key.
 */
using System.ComponentModel.DataAnnotations;

namespace BusinessLogic.Models
{
    public class ControlRoom
    {
        [Key]
        public int Id { get; set; }
        public string Feature { get; set; }
        public string PossibleValues { get; set; }
        public string SelectedValue { get; set; }
    }
}
