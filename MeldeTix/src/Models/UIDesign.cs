/*
 * Describes one UI field's settings: the field name, control type, header, enabled and tab-stop
 * flags, its DisplayIndex, and three strings, ItemSource, SelectedValuePath and DisplayMemberPath,
 * tied to a menu button by UiMenuButtonId.
 */
namespace MeldeTix.Models
{
    public class UIDesign
    {
        public string Id { get; set; }
        public string FieldName { get; set; }
        public string ControlType { get; set; }
        public string Header { get; set; }
        /// <summary>
        /// UiMenuButtonId is a bare key with no navigation property here, unlike Branch_Id below.
        /// </summary>
        public string UiMenuButtonId { get; set; }
        public bool IsEnabled { get; set; }
        public bool TabStop { get; set; }
        public string ItemSource { get; set; }
        public string SelectedValuePath { get; set; }
        public string DisplayMemberPath { get; set; }
        public int DisplayIndex { get; set; }
        public int NumId { get; set; }
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        /// <summary>
        /// Status starts at 1 on every new instance.
        /// </summary>
        public int Status { get; set; } = 1;
    }
}
