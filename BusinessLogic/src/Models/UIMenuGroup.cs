/*
 * Maps a menu group that sits in one UIMenuTab and a branch, with a name, alias, tips and a
 * DisplayIndex. Buttons point at groups and groups point at tabs, building a three-level menu.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class UIMenuGroup
    {

        [Key]
        [Required]
        public string Id { get; set; }

        [MaxLength(255)]
        [Required]
        public string Name { get; set; }

        [MaxLength(255)]
        public string Alias { get; set; }

        [ForeignKey("UiMenuTabNav")]
        public string UiMenuTabId { get; set; }

        public virtual UIMenuTab UiMenuTabNav { get; set; }


        public int DisplayIndex { get; set; }

        public int NumId { get; set; }

        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }

        public virtual Branch BranchNav { get; set; }

        public string ToolTip { get; set; }

        public string KeyTip { get; set; }

        /// <summary>
        /// Status starts at 1 here but carries no Required attribute.
        /// </summary>
        public int Status { get; set; } = 1;
    }
}
