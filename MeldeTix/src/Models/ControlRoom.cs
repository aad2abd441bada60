/*
 * Holds one feature setting: its name, its possible values as one string, and the selected value.
 */
using System.Windows;

namespace MeldeTix.Models
{
    public class ControlRoom
    {
        public int Id { get; set; }

        public string Feature { get; set; }

        public string PossibleValues { get; set; }

        public string SelectedValue { get; set; }
    }
}
