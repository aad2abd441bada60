/*
 * Implements a WPF filter dialog for a sale register, which collects a date range, up to three
 * item groups, an item, a variant and a ledger. The constructor loads ledgers, the three group
 * lists and the items through ApiHelper. It also labels each group combo from Utility.ControlRooms
 * and hides any group whose label is empty. Enter moves focus along a fixed chain: dates, visible
 * group combos, item, variant, ledger, then the OK button. The public fields and the arguments
 * dictionary hold the result, and Group_Click (OK) or Escape fill them just before Close.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_SaleRegisterFilter.xaml
    /// </summary>
    public partial class Win_SaleRegisterFilter
    {
        /// <summary>
        /// FromDate and ToDate hold the last accepted range. Enter in either date box and a passing
        /// OK update them. When the order check fails, the text boxes are restored from them.
        /// </summary>
        public DateTime FromDate;
        public DateTime ToDate;
        /// <summary>
        /// Group and item IDs are set both by the SelectionChanged handlers and by OK, but the
        /// matching names are set only by OK.
        /// </summary>
        public string SelectedGroup1Id;
        public string SelectedGroup1Name;
        public string SelectedGroup2Id;
        public string SelectedGroup2Name;
        public string SelectedGroup3Id;
        public string SelectedGroup3Name;
        public string SelectedItemId;
        public string SelectedItemName;
        /// <summary>
        /// Holds the variant text itself, because the variant combo's source maps each variant to
        /// itself.
        /// </summary>
        public string SelectedVariant;
        public string SelectedLedger;
        /// <summary>
        /// Ends up as "VoucherDate" or "SupplierDate". SupplierDate wins if both are checked,
        /// because it is tested second. It stays null if neither is checked.
        /// </summary>
        public string DateType;
        /// <summary>
        /// These lists are kept after loading so that OK can turn a selected Id back into its Name.
        /// </summary>
        private List<ItemGroup> groups1;
        private List<ItemGroup2> groups2;
        private List<ItemGroup3> groups3;
        private List<Item> itemList;
        /// <summary>
        /// Holds the report parameters. Escape or OK replaces the whole dictionary; if the window
        /// closes any other way, it stays empty.
        /// </summary>
        public Dictionary<string, string> arguments = new Dictionary<string, string>();

        /// <summary>
        /// If any load step throws, the message is shown and the window opens with whatever was set
        /// up before the failure.
        /// </summary>
        public Win_SaleRegisterFilter(DateTime fromDate, DateTime toDate, string LedgerId, string Alias)
        {
            try
            {
                InitializeComponent();

                // cmbLedger is a searchable combo control whose DisplayMemberPath takes a
                // comma-separated column spec rather than a single property path.
                cmbLedger.DisplayMemberPath = "Name,!Alias,!Address1,!Address2,City,!GSTIN,>Balance=BalanceV,Search=%SpaceSearchingLedger";
                var ledVm = ApiHelper.LoadLedgerVM("", "1");

                cmbLedger.ItemsSource = ledVm;

             
                // Seeding the field from the caller's LedgerId means a close without picking a
                // ledger still passes that ledger on.
                SelectedLedger = LedgerId;
                FromDate = fromDate;
                ToDate = toDate;
                txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                txtFromDate.Text = FromDate.ToString("dd-MMM-yyyy");

                // Each group list is requested with an empty parameter dictionary.
                groups1 = ApiHelper.Get<ItemGroup>(new Dictionary<string, string>());
                groups2 = ApiHelper.Get<ItemGroup2>(new Dictionary<string, string>());
                groups3 = ApiHelper.Get<ItemGroup3>(new Dictionary<string, string>());

                cmbItemGroup1.ItemsSource = groups1;
                cmbItemGroup2.ItemsSource = groups2;
                cmbItemGroup3.ItemsSource = groups3;
              
                // The ?? turns a null SelectedValue into an empty string. An empty label then
                // hides the matching combo below.
                lblItemGroup1.Text = Utility.ControlRooms.Where(s => s.Feature == "ItemGroup1 Name").FirstOrDefault().SelectedValue ?? "";
                lblItemGroup2.Text = Utility.ControlRooms.Where(s => s.Feature == "ItemGroup2 Name").FirstOrDefault().SelectedValue ?? "";
                lblItemGroup3.Text = Utility.ControlRooms.Where(s => s.Feature == "ItemGroup3 Name").FirstOrDefault().SelectedValue ?? "";

                itemList = ApiHelper.Get<Item>(new Dictionary<string, string>());
                // Builds the distinct non-null variants, each mapped to itself; for example, items
                // with Red, Red, Blue and null give {Red: Red, Blue: Blue}.
                cmbVariant.ItemsSource = itemList.Where(x => x.Variant != null).GroupBy(x=>x.Variant).ToDictionary(g => g.Key, g => g.Key);
                cmbItem.ItemsSource = itemList;

                // The combos are set to Hidden, which keeps their layout space. The Enter handlers
                // check Visibility so that focus skips them.
                if (lblItemGroup1.Text == "")
                {
                    cmbItemGroup1.Visibility = Visibility.Hidden;
                }
                if (lblItemGroup2.Text == "")
                {
                    cmbItemGroup2.Visibility = Visibility.Hidden;
                }
                if (lblItemGroup3.Text == "")
                {
                    cmbItemGroup3.Visibility = Visibility.Hidden;
                }
               
                
                // ReSharper disable once ConvertIfStatementToSwitchStatement
                if (Alias == "Sale Report")
                {

                    // For "Sale Report" the two date-type choices are made visible and the
                    // from-date text is selected for typing. For any other alias, VoucherDate
                    // keeps the visibility it was given in XAML and only receives focus.
                    VoucherDate.Visibility = Visibility.Visible;
                    SupplierDate.Visibility = Visibility.Visible;


                   
                    txtFromDate.Focus();
                    txtFromDate.SelectAll();
                }
                else
                {

                    VoucherDate.Focus();
                    
                }
               
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Escape builds arguments from the fields as they stand, without re-reading the date boxes
        /// or looking up group names. As a result, the dates are the ones last committed with
        /// Enter, and names are set only if OK ran earlier.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {

                    if (VoucherDate.IsChecked == true)
                    {
                        DateType = "VoucherDate";
                    }
                    if (SupplierDate.IsChecked == true) 
                    {
                        DateType = "SupplierDate";
                    }

                    // Dates are sent as yyyyMMdd, unselected values go in as null, and SeriesId is
                    // always an empty string.
                    arguments = new Dictionary<string, string>
                                 {
                                     {"FromDate", FromDate.ToString("yyyyMMdd")},
                                     {"ToDate", ToDate.ToString("yyyyMMdd")},
                                     {"LedgerId",SelectedLedger},
                                     {"ItemGroup1", SelectedGroup1Id},
                                     {"ItemGroup2", SelectedGroup2Id},
                                     {"ItemGroup3", SelectedGroup3Id},
                                     {"ItemId", SelectedItemId},
                                     {"ItemVariant", SelectedVariant},
                                     {"ItemGroupName1", SelectedGroup1Name},
                                     {"ItemGroupName2", SelectedGroup2Name},
                                     {"ItemGroupName3", SelectedGroup3Name},
                                     {"DateType",DateType}
                                     ,{"SeriesId",""}
                                 };
                    Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// If SelectedValue is null, ToString throws here, and the catch shows that message.
        /// </summary>
        private void cmbItemGroup_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                SelectedGroup1Id = cmbItemGroup1.SelectedValue.ToString();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbItemGroup2_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                SelectedGroup2Id = cmbItemGroup2.SelectedValue.ToString();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbItemGroup3_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                SelectedGroup3Id = cmbItemGroup3.SelectedValue.ToString();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbItem_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                SelectedItemId = cmbItem.SelectedValue.ToString();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Enter moves to the search box of the next visible combo: group 2, else group 3, else the
        /// item combo.
        /// </summary>
        private void cmbItemGroup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {

                    if (cmbItemGroup2.Visibility == Visibility.Visible)
                    {
                        cmbItemGroup2.txtSearch.Focus();
                        return;
                    }
                    if (cmbItemGroup3.Visibility == Visibility.Visible)
                    {
                        cmbItemGroup3.txtSearch.Focus();
                        return;
                    }
                    cmbItem.txtSearch.Focus();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same skip rule as for group 1, starting one level lower.
        /// </summary>
        private void cmbItemGroup2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {

                    if (cmbItemGroup3.Visibility == Visibility.Visible)
                    {
                        cmbItemGroup3.txtSearch.Focus();
                        return;
                    }
                    cmbItem.txtSearch.Focus();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbItemGroup3_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    cmbItem.txtSearch.Focus();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The Enter chain goes from item to variant, from variant to ledger, and from ledger to
        /// the OK button.
        /// </summary>
        private void cmbItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    cmbVariant.txtSearch.Focus();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The OK handler re-reads every combo directly, so it does not depend on the
        /// SelectionChanged handlers having run. Any failure is written to lblError and leaves the
        /// window open.
        /// </summary>
        private void Group_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbItemGroup1.SelectedValue != null)
                {
                    SelectedGroup1Id = cmbItemGroup1.SelectedValue.ToString();
                    // Looks up the name by matching Id in the cached list. This expects the
                    // combo's SelectedValue to be an Id taken from that same list.
                    SelectedGroup1Name = groups1.Where(o => o.Id == cmbItemGroup1.SelectedValue.ToString()).FirstOrDefault().Name;
                }
                if (cmbItemGroup2.SelectedValue != null)
                {
                    SelectedGroup2Id = cmbItemGroup2.SelectedValue.ToString();
                    SelectedGroup2Name = groups2.Where(o => o.Id == cmbItemGroup2.SelectedValue.ToString()).FirstOrDefault().Name;
                }
                if (cmbItemGroup3.SelectedValue != null)
                {
                    SelectedGroup3Id = cmbItemGroup3.SelectedValue.ToString();
                    SelectedGroup3Name = groups3.Where(o => o.Id == cmbItemGroup3.SelectedValue.ToString()).FirstOrDefault().Name;
                }
                if (cmbItem.SelectedValue != null)
                {
                    SelectedItemId = cmbItem.SelectedValue.ToString();
                    SelectedItemName = itemList.Where(o => o.Id == cmbItem.SelectedValue.ToString()).FirstOrDefault().Name;
                }
                if (cmbVariant.SelectedValue != null)
                {
                    SelectedVariant = cmbVariant.SelectedValue.ToString();
                }
                if (VoucherDate.IsChecked == true)
                {
                    DateType = "VoucherDate";
                }
                if (SupplierDate.IsChecked == true)
                {
                    DateType = "SupplierDate";
                }
                // Compares the parsed text rather than the fields, and equal dates pass. On
                // failure, both boxes revert to the last accepted fields and the throw sends the
                // message to lblError.
                if (txtToDate.Text.ToDate() < txtFromDate.Text.ToDate())
                {
                    txtFromDate.Text = FromDate.ToString("dd-MMM-yyyy");
                    txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                    throw new Exception("From Date must be smaller than the TO Date");
                }
                // The fields are committed only after the order check passes.
                FromDate = txtFromDate.Text.ToDate();
                ToDate = txtToDate.Text.ToDate();

                // Uses the same keys and formats as the Escape path, but with dates, names and
                // DateType freshly read from the controls.
                arguments = new Dictionary<string, string>
                                 {
                                    {"FromDate", FromDate.ToString("yyyyMMdd")},
                                     {"ToDate", ToDate.ToString("yyyyMMdd")},
                                     {"LedgerId",SelectedLedger},
                                     {"ItemGroup1", SelectedGroup1Id},
                                     {"ItemGroup2", SelectedGroup2Id},
                                     {"ItemGroup3", SelectedGroup3Id},
                                     {"ItemId", SelectedItemId},
                                     {"ItemVariant", SelectedVariant},
                                     {"ItemGroupName1", SelectedGroup1Name},
                                     {"ItemGroupName2", SelectedGroup2Name},
                                     {"ItemGroupName3", SelectedGroup3Name},
                                      {"DateType",DateType},
                                     {"SeriesId",""}
                                 };
                Close();
                e.Handled = true;
                
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }
          }

        private void cmbVariant_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    cmbLedger.txtSearch.Focus();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// If SelectedValue is null, ToString throws here as well, and the message is shown.
        /// </summary>
        private void cmbVariant_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                SelectedVariant = cmbVariant.SelectedValue.ToString();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Enter clears the error and checks the order. It then moves focus to the next control in
        /// tab order and commits both dates. Finally it rewrites both boxes in dd-MMM-yyyy, which
        /// normalises whatever was typed.
        /// </summary>
        private void txtFromDate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    lblError.Text = "";
                    try
                    {
                        if (txtToDate.Text.ToDate() < txtFromDate.Text.ToDate())
                        {
                            // Restores the last accepted dates and puts the cursor back in the
                            // from-date box before the inner catch shows the message in lblError.
                            txtFromDate.Text =FromDate.ToString("dd-MMM-yyyy");
                            txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                            txtFromDate.Focus();
                            txtFromDate.SelectAll();
                            throw new Exception("From Date must be smaller than the TO Date");
                        }
                        // The focus move happens only when the event source is a TextBox.
                        var textBox = e.Source as TextBox;
                        if (textBox != null) textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                        txtToDate.SelectAll();
                        FromDate = txtFromDate.Text.ToDate();
                        ToDate = txtToDate.Text.ToDate();
                        txtFromDate.Text = FromDate.ToString("dd-MMM-yyyy");
                        txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                        e.Handled = true;
                    }
                    catch (Exception ex)
                    {
                        lblError.Text = ex.Message;
                    }

                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Here ToDate is accepted without comparing it to FromDate. The order is checked on Enter
        /// in From Date and on OK.
        /// </summary>
        private void txtToDate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter parses and reformats the to-date, then jumps straight to the search box of the
            // first group combo.
            if (e.Key == Key.Return)
            {
                ToDate = txtToDate.Text.ToDate();
                txtToDate.Text = ToDate.ToString("dd-MMM-yyyy");
                cmbItemGroup1.txtSearch.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Stores the chosen ledger Id, then asks the control to display the selection.
        /// </summary>
        private void cmbLedger_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                SelectedLedger= cmbLedger.SelectedValue.ToString();
                cmbLedger.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

         

        private void cmbLedger_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {

                    btnOk.Focus();

                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Focus styling for the text boxes is delegated to Utility.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
