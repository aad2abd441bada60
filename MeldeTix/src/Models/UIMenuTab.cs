/*
 * Describes a top-level menu tab with a name, alias, DisplayIndex, tooltip and key-tip text, and a
 * branch link. Unlike UIMenuGroup it holds no parent key, and its Status starts at 1.
 */
namespace MeldeTix.Models
{
    public class UIMenuTab
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public int DisplayIndex { get; set; }
        public int NumId { get; set; }
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        public string ToolTip { get; set; }
        public string KeyTip { get; set; }
        public int Status { get; set; } = 1;
    }
}
