/*
 * Bundles the menu tabs, groups and buttons as three separate lists. None of the lists is
 * initialized, so each is null until set.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class MenuList
    {
        public List<UIMenuGroup> menuGroups { get; set; }
        public List<UIMenuTab> menuTabs { get; set; }
        public List<MenuButton> menuButtons { get; set; }
    }
}
