/*
 * Models menu data. MenuButton holds one button with its image, group link, page and the select,
 * display, search, where and order-by clause text it carries. MenuHelper is a lighter menu entry
 * whose two JSON settings are kept URL-encoded in private fields. MenuList bundles groups, tabs
 * and buttons into one object.
 */
using FluentValidation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class MenuButton
    {
        public string Id { get; set; }
        
        public string Name { get; set; }
        
        public string Alias { get; set; }
        
        public string Size { get; set; }
        
        public string Image { get; set; }

        public string TableName { get; set; }
        
        public string UiMenuGroupId { get; set; }
        
        public string Nature { get; set; }

        #region Sql & LINQ Statements
        
        /// <summary>
        /// The clause properties are plain strings; nothing in this class checks, escapes or
        /// combines them.
        /// </summary>
        public string SelectClause { get; set; }
        
        public string DisplayClause { get; set; }
        
        public string SearchClause { get; set; }
       
        public string WhereClause { get; set; }
       
        public string OrderByClause { get; set; }

        #endregion

        public string PageName { get; set; }
        public int DisplayIndex { get; set; }
        public int NumId { get; set; }
        public string Branch_Id { get; set; }
        
        public string ToolTip { get; set; }
        public string KeyTip { get; set; }
         /// <summary>
         /// Setting starts as an empty string, not null, so string operations on a new button need
         /// no null check.
         /// </summary>
         public string Setting { get; set; } = "";
        /// <summary>
        /// Status of this Row Either 1 (Active) or 0 (InActive)
        /// </summary>
        public int Status { get; set; } = 1;

        #region Virtual
        public virtual  UIMenuGroup UiMenuGroupNav { get; set; }
        public virtual Branch BranchNav { get; set; }
        #endregion
    }

    public class MenuHelper
    {
        string settingJson;
        string printJson;
        public string Id { get; set; }
        public string Name { get; set; }

        public string Alias { get; set; }

        /// <summary>
        /// A new entry shows coin.png until Image is set.
        /// </summary>
        public string Image { get; set; } = "coin.png";

        public string Under { get; set; }

        public string Nature { get; set; }

        public string NavigateTo { get; set; }


        /// <summary>
        /// The setter stores the Utility.UrlEncode form of the value, and the getter returns
        /// Utility.UrlDecode of that field. Callers therefore read and write the JSON text while
        /// the field holds its encoded form. PrintJson below follows the same pattern with its own
        /// field.
        /// </summary>
        public string SettingJson
        {
            get
            {
                return Utility.UrlDecode(settingJson);
            }
            set
            {
                settingJson = Utility.UrlEncode(value);
            }
        }

        public string PrintJson
        {
            get
            {
                return Utility.UrlDecode(printJson);
            }
            set
            {
                printJson = Utility.UrlEncode(value);
            }
        }

        public int DisplayIndex { get; set; }
        public int Status { get; set; } = 1;
        public string whereClause { get; set; }

        public string Select { get; set; }

    }

    public class VMMenuHelper
    {
        public string Name { get; set; }
        public string Alias { get; set; }
    }

    public class MenuList
    {
        /// <summary>
        /// None of the three lists is created here, so each is null until assigned.
        /// </summary>
        public List<UIMenuGroup> menuGroups { get; set; }
        public List<UIMenuTab> menuTabs { get; set; }
        public List<MenuButton> menuButtons { get; set; }
    }
}
