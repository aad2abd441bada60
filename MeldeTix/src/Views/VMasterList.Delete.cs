/*
 * Deletes the selected row of a master list page. It first requires the user's delete permission
 * and a Yes/No confirmation, then reads the grid's selected item at run time and maps the current
 * table name to a model type. For most known tables it calls ApiHelper's generic Delete with the
 * row's Id and uses the returned value as the grid's new ItemsSource. Any other table name is sent
 * to a static ApiHelper method found by name at run time. LoadData then runs, and any exception is
 * shown in a message box instead of being propagated.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using MeldeTix.Models;
using System.Linq.Dynamic.Core;
using System.Dynamic;
using Dynamitey;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VMasterList.xaml
    /// </summary>
    public partial class VMasterList : Page
    {
        #region event

        #region Delete Button click
        /// <summary>
        /// Does nothing unless AllowDelete equals exactly 1, so values such as 0 or 2 silently skip
        /// the delete with no message.
        /// </summary>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            // The outer handler catches failures before the delete starts, such as a null user
            // making the permission check throw, and shows them as a message.
            try
            {
                // Because of short-circuit evaluation the dialog appears only for permitted users,
                // and its default button is No, so pressing Enter cancels.
                if (user.AllowDelete == 1 && MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    // Errors from the lookup, the API call or the reload land here; a failed
                    // delete skips LoadData because it sits inside this block.
                    try
                    {
                        // The result is dynamic, so Id is bound at run time; with no row selected,
                        // SelectedItem is null and reading Id throws, which the inner handler
                        // reports.
                        var selectedItem = Dynamic.InvokeGet(DataList, "SelectedItem");
                        // Lets Dynamitey call a static member on a type rather than an instance
                        // method; only the final fallback branch uses it.
                        Func<Type, InvokeContext> staticContext = InvokeContext.CreateStatic;
                        // ToLower makes the match case-insensitive, e.g. "Cities" becomes "cities"
                        // and selects Delete<City>; a null TableName throws. In the last branch
                        // the name keeps its original casing, so "Kanta2" calls
                        // ApiHelper.DeleteKanta2(Id); if no such method exists the binder throws,
                        // and that branch's result is not assigned to ItemsSource.
                        if (TableName.ToLower() == "branches") { DataList.ItemsSource = ApiHelper.Delete<Branch>(selectedItem.Id); }
                        else if (TableName.ToLower() == "businesses") { DataList.ItemsSource = ApiHelper.Delete<Business>(selectedItem.Id); }
                        else if (TableName.ToLower() == "taxcategories") { DataList.ItemsSource = ApiHelper.Delete<TaxCategory>(selectedItem.Id); }
                        else if (TableName.ToLower() == "itemgroups") { DataList.ItemsSource = ApiHelper.Delete<ItemGroup>(selectedItem.Id); }
                        else if (TableName.ToLower() == "itemgroup2") { DataList.ItemsSource = ApiHelper.Delete<ItemGroup2>(selectedItem.Id); }
                        else if (TableName.ToLower() == "itemgroup3") { DataList.ItemsSource = ApiHelper.Delete<ItemGroup3>(selectedItem.Id); }
                        else if (TableName.ToLower() == "itemgroup4") { DataList.ItemsSource = ApiHelper.Delete<ItemGroup4>(selectedItem.Id); }
                        else if (TableName.ToLower() == "items") { DataList.ItemsSource = ApiHelper.Delete<Item>(selectedItem.Id); }
                        else if (TableName.ToLower() == "ledgergroups") { DataList.ItemsSource = ApiHelper.Delete<LedgerGroup>(selectedItem.Id); }
                        else if (TableName.ToLower() == "ledgers") { DataList.ItemsSource = ApiHelper.Delete<Ledger>(selectedItem.Id); }
                        else if (TableName.ToLower() == "menuhelpers") { DataList.ItemsSource = ApiHelper.Delete<MenuHelper>(selectedItem.Id); }
                        else if (TableName.ToLower() == "roles") { DataList.ItemsSource = ApiHelper.Delete<Role>(selectedItem.Id); }
                        else if (TableName.ToLower() == "cities") { DataList.ItemsSource = ApiHelper.Delete<City>(selectedItem.Id); }
                        else if (TableName.ToLower() == "chargesets") { DataList.ItemsSource = ApiHelper.Delete<ChargeSet>(selectedItem.Id); }
                        else if (TableName.ToLower() == "copyrates") { DataList.ItemsSource = ApiHelper.Delete<CopyRate>(selectedItem.Id); }
                        else if (TableName.ToLower() == "containers") { DataList.ItemsSource = ApiHelper.Delete<Models.Container>(selectedItem.Id); }
                        else if (TableName.ToLower() == "departments") { DataList.ItemsSource = ApiHelper.Delete<Department>(selectedItem.Id); }
                        else if (TableName.ToLower() == "ledgerclubs") { DataList.ItemsSource = ApiHelper.Delete<LedgerClub>(selectedItem.Id); }
                        else if (TableName.ToLower() == "itemclubs") { DataList.ItemsSource = ApiHelper.Delete<ItemClub>(selectedItem.Id); }
                        else if (TableName.ToLower() == "states") { DataList.ItemsSource = ApiHelper.Delete<State>(selectedItem.Id); }
                        else if (TableName.ToLower() == "uidesigns") { DataList.ItemsSource = ApiHelper.Delete<UIDesign>(selectedItem.Id); }
                        else if (TableName.ToLower() == "menubuttons") { DataList.ItemsSource = ApiHelper.Delete<MenuButton>(selectedItem.Id); }
                        else if (TableName.ToLower() == "uimenugroups") { DataList.ItemsSource = ApiHelper.Delete<UIMenuGroup>(selectedItem.Id); }
                        else if (TableName.ToLower() == "uimenutabs") { DataList.ItemsSource = ApiHelper.Delete<UIMenuTab>(selectedItem.Id); }
                        else if (TableName.ToLower() == "userinfoes") { DataList.ItemsSource = ApiHelper.Delete<UserInfo>(selectedItem.Id); }
                        else if (TableName.ToLower() == "vouchers") { DataList.ItemsSource = ApiHelper.Delete<Voucher>(selectedItem.Id); }
                        else if (TableName.ToLower() == "voucherseries") { DataList.ItemsSource = ApiHelper.Delete<VoucherSeries>(selectedItem.Id); }
                        else if (TableName.ToLower() == "vouchermetas") { DataList.ItemsSource = ApiHelper.Delete<VoucherMeta>(selectedItem.Id); }
                        else if (TableName.ToLower() == "sundries") { DataList.ItemsSource = ApiHelper.Delete<Sundry>(selectedItem.Id); }
                        else if (TableName.ToLower() == "tdsheads") { DataList.ItemsSource = ApiHelper.Delete<TDSHead>(selectedItem.Id); }
                        else if (TableName.ToLower() == "discounts") { DataList.ItemsSource = ApiHelper.Delete<Discount>(selectedItem.Id); }
                        else if (TableName.ToLower() == "controlrooms") { DataList.ItemsSource = ApiHelper.Delete<ControlRoom>(selectedItem.Id); }
                        else if (TableName.ToLower() == "productions") { DataList.ItemsSource = ApiHelper.Delete<Production>(selectedItem.Id); }
                        else if (TableName.ToLower() == "kantas") { DataList.ItemsSource = ApiHelper.Delete<Kanta>(selectedItem.Id); }
                        else Dynamic.InvokeMember(staticContext(typeof(ApiHelper)), "Delete" + TableName, selectedItem.Id);
                        // Runs after whichever branch succeeded, so anything LoadData sets
                        // replaces the ItemsSource just assigned.
                        LoadData();
                    }
                    catch (Exception ex)
                    {
                        // Only the exception text is shown; the exception is swallowed and the
                        // page stays as it was before the failing step.
                        MessageBox.Show(ex.Message);                       
                    }
                }
            }
            catch (Exception ex)
            {
                // Same message-only reporting for failures outside the inner block.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
