/*
 * Maps a button of the UI menu, placed in a UIMenuGroup and a branch. It has display strings, a
 * one-letter size, stored clause strings for select, display, search, where and order by, and a
 * page name. UIDesign rows point at this type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class UIMenuButton
    {
        [Key]
        [Required]
        public string Id { get; set; }

        [MaxLength(255)]
        [Required]
        public string Name { get; set; }

        [MaxLength(255)]
        public string Alias { get; set; }

        [MaxLength(1)]
        public string Size { get; set; }// S=Small,M=Medium,L=Large,O=Others

        public string Image { get; set; }

        public string ToolTip { get; set; }

        public string KeyTip { get; set; }

        public string TableName { get; set; }


        /// <summary>
        /// A button reaches its tab only through its group, since UIMenuGroup carries UiMenuTabId.
        /// </summary>
        [ForeignKey("UiMenuGroupNav")]
        public string UiMenuGroupId { get; set; }

        public virtual UIMenuGroup UiMenuGroupNav { get; set; }




        public string Nature { get; set; }



        public string SelectClause { get; set; }



        public string DisplayClause { get; set; }



        public string SearchClause { get; set; }



        public string WhereClause { get; set; }



        public string OrderByClause { get; set; }



        public string PageName { get; set; }

        public int DisplayIndex { get; set; }

        public int NumId { get; set; }

        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }

        public virtual Branch BranchNav { get; set; }
        /// <summary>
        /// Setting defaults to an empty string, so reads need no null check on new objects.
        /// </summary>
        public string Setting { get; set; } = "";

        public int Status { get; set; } = 1;

    }
}
