/*
 * Maps one field's UI setup for a UIMenuButton: the field name, control type and header, enabled
 * and tab-stop flags, an item source with selected-value and display-member paths, a DisplayIndex
 * and a branch.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class UIDesign
    {
        [Key]
        [Required]
        public string Id { get; set; }

        [MaxLength(255)]
        [Required]
        public string FieldName { get; set; }

        [MaxLength(255)]
        public string ControlType { get; set; }

        [MaxLength(255)]
        public string Header { get; set; }

        /// <summary>
        /// This key points at UIMenuButton, not at MenuButton, even though both carry the same
        /// columns.
        /// </summary>
        [ForeignKey("UiMenuButtonNav")]
        public string UiMenuButtonId { get; set; }

        public virtual UIMenuButton UiMenuButtonNav { get; set; }



        public bool IsEnabled { get; set; }

        public bool TabStop { get; set; }


        public string ItemSource { get; set; }



        public string SelectedValuePath { get; set; }

        public string DisplayMemberPath { get; set; }

        public int DisplayIndex { get; set; }

        public int NumId { get; set; }

        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }

        public virtual Branch BranchNav { get; set; }

        public int Status { get; set; } = 1;
    }
}
