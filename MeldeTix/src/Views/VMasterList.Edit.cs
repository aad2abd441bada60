/*
 * Opens an editor page for the row selected in DataList, with the editor chosen by TableName. The
 * menu tab, group and button branches store the row's Id in MyId, and those editors and the
 * meta-setting editor receive the Id and LoadData. Businesses, ControlRooms and all other tables
 * build the editor type name from PageName; the last case creates it through Utility.GetPage with
 * Setting. Each branch that opens an editor calls RemoveMenu before OblazoNavigator.Navigate, and
 * any exception is shown in a message box.
 */
using BusinessLogic;
using Dynamitey;
using MeldeTix.Models;
using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VMasterList.xaml
    /// </summary>
    public partial class VMasterList : Page
    {
        #region 1 - Edit
        private void EditBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // TableName is compared exactly, so any name not listed here falls through to the
                // generic branch at the end.
                if (TableName == "UIMenuTabs")
                {
                    // With no selection, SelectedItem is null, the cast gives null and nothing
                    // happens; an item of another type makes the cast throw, which the catch below
                    // reports.
                    UIMenuTab M = (UIMenuTab)DataList.SelectedItem;
                    if (M != null)
                    {
                        // MyId keeps the edited row's Id on this page as well as handing it to the
                        // editor.
                        MyId = M.Id;
                        RemoveMenu();
                        OblazoNavigator.Navigate(new VMenuTab(MyId, LoadData));
                    }
                }
                else if (TableName == "UIMenuGroups")
                {
                    UIMenuGroup G = (UIMenuGroup)DataList.SelectedItem;
                    if (G != null)
                    {
                        MyId = G.Id;
                        RemoveMenu();
                        OblazoNavigator.Navigate(new VMenuGroup(MyId, LoadData));
                    }
                }
                else if (TableName == "MenuButtons")
                {
                    MenuButton B = (MenuButton)DataList.SelectedItem;
                    if (B != null)
                    {
                        MyId = B.Id;
                        RemoveMenu();
                        OblazoNavigator.Navigate(new VMenuButton(MyId, LoadData));
                    }
                }
                else if (TableName == "MetaSettings")
                {
                    // Unlike the branches above, MyId is not updated here; only the editor
                    // receives the Id.
                    MetaSetting M = (MetaSetting)DataList.SelectedItem;
                    if (M != null)
                    {
                        RemoveMenu();
                        OblazoNavigator.Navigate(new VMetaSetting(M.Id, LoadData));
                    }
                }
                else if (TableName == "UIDesigns")
                {
                    UIDesign D = (UIDesign)DataList.SelectedItem;
                    if (D != null)
                    {
                        // This branch only records the Id; no editor is opened and the menu is not
                        // removed.
                        MyId = D.Id;
                    }
                }
                else if (TableName == "Businesses")
                {
                    dynamic D = (dynamic)DataList.SelectedItem;
                    if (D != null)
                    {
                        // The editor type is found by name: a PageName of "Pag_Business" resolves
                        // to MeldeTix.Views.VBusiness, which must have a constructor taking the
                        // row Id and this page. If no such type exists, Type.GetType returns null
                        // and the failure ends up in the message box.
                        var Page = Dynamic.InvokeConstructor(Type.GetType($"MeldeTix.Views.{PageName.Replace("Pag_", "V")}"), D.Id, this);
                        RemoveMenu();
                        OblazoNavigator.Navigate(Page);
                    }
                }
                else if (TableName == "ControlRooms")
                {
                    dynamic D = (dynamic)DataList.SelectedItem;
                    if (D != null)
                    {
                        // Same name-based resolution as the Businesses branch above.
                        var Page = Dynamic.InvokeConstructor(Type.GetType($"MeldeTix.Views.{PageName.Replace("Pag_", "V")}"), D.Id, this);
                        RemoveMenu();
                        OblazoNavigator.Navigate(Page);
                    }
                }
                else
                {
                    dynamic D = (dynamic)DataList.SelectedItem;
                    if (D != null)
                    {
                        // The result of GetPage is cast to Page, so an object of any other type
                        // throws here and is reported below.
                        var Page = (Page)Utility.GetPage(Utility.PageType.Edit, $"MeldeTix.Views.{PageName.Replace("Pag_", "V")}", Setting, D.Id, this);
                        RemoveMenu();
                        OblazoNavigator.Navigate(Page);
                    }
                }
            }
            catch (Exception ex)
            {
                // If the error happens before RemoveMenu, both the menu and the current page stay
                // as they were.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
