/*
 * Maps a menu button that belongs to a UIMenuGroup through UiMenuGroupId and to a branch. It
 * carries display text, size, image and tip strings, plus stored select, display, search, where
 * and order-by clause strings. Its columns match UIMenuButton one for one, and MenuList carries
 * lists of this type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class MenuButton
    {
        [Key]
        [Required]
        public string Id { get; set; }

        [MaxLength(255)]
        [Required]
        public string Name { get; set; }

        [MaxLength(255)]
        public string Alias { get; set; }

        /// <summary>
        /// Only one character fits, so each size is stored as its single letter code.
        /// </summary>
        [MaxLength(1)]
        public string Size { get; set; }// S=Small,M=Medium,L=Large,O=Others

        public string Image { get; set; }

        public string ToolTip { get; set; }

        public string KeyTip { get; set; }

        public string TableName { get; set; }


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
        /// Setting starts as an empty string rather than null, while Status starts at 1.
        /// </summary>
        public string Setting { get; set; } = "";

        public int Status { get; set; } = 1;

    }
}
