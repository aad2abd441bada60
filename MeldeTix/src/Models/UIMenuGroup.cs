/*
 * Describes a menu group linked to a tab through UiMenuTabId and UiMenuTabNav, with an alias,
 * DisplayIndex, tooltip and key-tip text, a branch link and a Status that starts at 1.
 */
namespace MeldeTix.Models
{
    public class UIMenuGroup
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        /// <summary>
        /// UiMenuTabId is the key and UiMenuTabNav the object; nothing here keeps them consistent.
        /// </summary>
        public string UiMenuTabId { get; set; }
        public virtual UIMenuTab UiMenuTabNav { get; set; }
        public int DisplayIndex { get; set; }
        public int NumId { get; set; }
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        public string ToolTip { get; set; }
        public string KeyTip { get; set; }
        public int Status { get; set; } = 1;
    }
}
