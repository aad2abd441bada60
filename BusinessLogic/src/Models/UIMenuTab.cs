/*
 * Maps the top level of the menu: a tab with a required name, an optional alias, tips and a
 * DisplayIndex, belonging to a branch. UIMenuGroup rows refer to it through UiMenuTabId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class UIMenuTab
    {

        [Key]
        [Required]
        public string Id { get; set; }

        [MaxLength(255)]
        [Required]
        public string Name { get; set; }

        [MaxLength(255)]
        public string Alias { get; set; }



        public int DisplayIndex { get; set; }

        public int NumId { get; set; }

        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }

        public virtual Branch BranchNav { get; set; }

        public string ToolTip { get; set; }

        public string KeyTip { get; set; }

        public int Status { get; set; } = 1;

    }
}
