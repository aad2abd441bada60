/*
 * Collects a set of item filters (variant, four item groups, department, rate column and party
 * ledger) and hands them back in the public arguments dictionary when the window closes. The
 * constructor loads every list through ApiHelper, takes the group labels from Utility.ControlRooms
 * and hides any group picker whose label comes out empty. Each SelectionChanged handler copies the
 * picked value into its Selected* field. The Return key walks focus from Variant through the four
 * groups, Department, Rates and Party to the button. Group_Click rereads all pickers, looks up
 * group names, fills arguments and closes; Escape fills arguments from the fields as they stand
 * and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MeldeTix.Models;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_ChangeItemGroups.xaml
    /// </summary>
    public partial class Win_ChangeItemGroups : Window
    {
        /// <summary>
        /// Each group list from the API is bound as a picker's source, and Group_Click also uses it
        /// to look up the Name for a picked Id.
        /// </summary>
        List<ItemGroup> groups1 = new List<ItemGroup>();
        List<ItemGroup2> groups2 = new List<ItemGroup2>();
        List<ItemGroup3> groups3 = new List<ItemGroup3>();
        List<ItemGroup4> groups4 = new List<ItemGroup4>();
        /// <summary>
        /// Items are loaded only to build the distinct variant list; the items themselves are never
        /// shown.
        /// </summary>
        List<Item> itemList = new List<Item>();
        List<Department> departments = new List<Department>();
        List<Ledger> ledgers = new List<Ledger>();
        /// <summary>
        /// Each Selected* field holds the latest choice for one picker. The SelectionChanged
        /// handlers and Group_Click write them, and both close paths copy them into arguments. The
        /// group Name fields are set only in Group_Click.
        /// </summary>
        public string SelectedGroup1Id;
        public string SelectedGroup1Name;
        public string SelectedGroup2Id;
        public string SelectedGroup2Name;
        public string SelectedGroup3Id;
        public string SelectedGroup3Name;
        public string SelectedGroup4Id;
        public string SelectedGroup4Name;
        public string SelectedVariant;
        public string SelectedDepartment;
        public string SelectedRates;
        public string SelectedLedger;
        /// <summary>
        /// Maps field-like keys to the labels the rates picker shows.
        /// </summary>
        Dictionary<string, string> Rates;
        /// <summary>
        /// Filled just before Close by Escape or Group_Click. If the window is closed any other
        /// way, it stays the empty dictionary created here.
        /// </summary>
        public Dictionary<string, string> arguments = new Dictionary<string, string>();
        /// <summary>
        /// Alias only changes which pickers show; "Sales Man Details" hides the level 3 and 4
        /// pickers and their labels.
        /// </summary>
        public Win_ChangeItemGroups(string Alias = "")
        {
            // A failure at any step, including an API call, skips the rest of setup and shows a
            // message box. The constructor still returns, with whatever was bound so far.
            try
            {
                InitializeComponent();

                // Each group level is fetched with an empty argument dictionary, the same call
                // that Win_CrissCrossPartyName makes with a where filter.
                groups1 = ApiHelper.Get<ItemGroup>(new Dictionary<string, string>() { });
                groups2 = ApiHelper.Get<ItemGroup2>(new Dictionary<string, string>() { });
                groups3 = ApiHelper.Get<ItemGroup3>(new Dictionary<string, string>() { });
                groups4 = ApiHelper.Get<ItemGroup4>(new Dictionary<string, string>() { });

                cmbItemGroup1.ItemsSource = groups1;
                cmbItemGroup2.ItemsSource = groups2;
                cmbItemGroup3.ItemsSource = groups3;
                cmbItemGroup4.ItemsSource = groups4;

                // Each label takes its text from the ControlRooms entry whose Feature names that
                // level. A missing entry or a null SelectedValue gives an empty label, which the
                // checks below use to hide the picker. Example: with no "ItemGroup3 Name" entry,
                // lblItemGroup3 is empty and cmbItemGroup3 is hidden.
                lblItemGroup1.Text = Utility.ControlRooms.Where(s => s.Feature == "ItemGroup1 Name").FirstOrDefault()?.SelectedValue ?? "";
                lblItemGroup2.Text = Utility.ControlRooms.Where(s => s.Feature == "ItemGroup2 Name").FirstOrDefault()?.SelectedValue ?? "";
                lblItemGroup3.Text = Utility.ControlRooms.Where(s => s.Feature == "ItemGroup3 Name").FirstOrDefault()?.SelectedValue ?? "";
                lblItemGroup4.Text = Utility.ControlRooms.Where(s => s.Feature == "ItemGroup4 Name").FirstOrDefault()?.SelectedValue ?? "";

                itemList = ApiHelper.Get<Item>(new Dictionary<string, string>() { });
                // Grouping by Variant lists each distinct variant once. Key and value are the same
                // text, so SelectedValue is the variant itself. Items with no Variant are not
                // listed.
                cmbVariant.ItemsSource = itemList.Where(x => x.Variant != null).GroupBy(x => x.Variant).ToDictionary(g => g.Key, g => g.Key);

                departments = ApiHelper.Get<Department>(new Dictionary<string, string>() { });
                cmbDepartment.ItemsSource = departments;
                // The empty key pairs with the --Select-- label as an entry for no rate column.
                // The other keys name rate fields, and their values are the texts the picker
                // shows.
                Rates = new Dictionary<string, string>()
                {
                    {"","--Select--" },
                    {"PurchaseRate","Purchase Rate" },
                    {"SaleRate","Sale Rate" },
                    {"MRP","MRP" },
                    {"Rate1","Rate 1" },
                    {"Rate2","Rate 2" },
                    {"Rate3","Rate 3" },
                    {"Rate4","Rate 4" },
                    {"Rate5","Rate 5" },
                };
                cmbRates.ItemsSource = Rates;

                // Loads the party ledgers through the same LoadLedgerVM call that
                // Win_CrissCrossPartyName uses; here the first argument is empty.
                ledgers = ApiHelper.LoadLedgerVM("", "1");
                cmbParty.ItemsSource = ledgers;

                // Hidden, unlike Collapsed, keeps the picker's layout space, so the form does not
                // reflow. Only the picker is hidden here, since its label is already blank.
                if (lblItemGroup1.Text == "")
                {
                    cmbItemGroup1.Visibility = System.Windows.Visibility.Hidden;
                }
                if (lblItemGroup2.Text == "")
                {
                    cmbItemGroup2.Visibility = System.Windows.Visibility.Hidden;
                }
                if (lblItemGroup3.Text == "")
                {
                    cmbItemGroup3.Visibility = System.Windows.Visibility.Hidden;
                }
                if (lblItemGroup4.Text == "")
                {
                    cmbItemGroup4.Visibility = System.Windows.Visibility.Hidden;
                }
                // This alias hides levels 3 and 4 whatever ControlRooms says. The labels are
                // hidden too, because they may still hold text.
                if(Alias == "Sales Man Details")
                {
                    cmbItemGroup3.Visibility = System.Windows.Visibility.Hidden;
                    cmbItemGroup4.Visibility = System.Windows.Visibility.Hidden;
                    lblItemGroup3.Visibility = System.Windows.Visibility.Hidden;
                    lblItemGroup4.Visibility = System.Windows.Visibility.Hidden;
                }
                // Focus starts on Variant, the first stop of the Return-key chain.
                cmbVariant.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {

                    // Escape builds arguments from the fields as the SelectionChanged handlers
                    // left them, without rereading the pickers or looking up names. The
                    // ItemGroupName entries therefore stay null unless an earlier Group_Click set
                    // them, and any picker never touched gives null.
                    arguments = new Dictionary<string, string>() { { "ItemGroup1", SelectedGroup1Id }, { "ItemGroup2", SelectedGroup2Id }, { "ItemGroup3", SelectedGroup3Id },{ "ItemGroup4", SelectedGroup4Id } ,{ "ItemVariant", SelectedVariant },
                        {"ItemGroupName1",SelectedGroup1Name },{"ItemGroupName2",SelectedGroup2Name },{"ItemGroupName3",SelectedGroup3Name },{"ItemGroupName4",SelectedGroup4Name },{"Department",SelectedDepartment },{"Rates",SelectedRates },{"Ledger",SelectedLedger }
                    };
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles the first group picker, whose handler name lacks the 1 its siblings carry. Only
        /// the Id is stored here; the Name is looked up in Group_Click.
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
        private void cmbItemGroup4_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                SelectedGroup4Id = cmbItemGroup4.SelectedValue.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Return moves focus to the next picker in the chain; other keys reach the control
        /// unchanged.
        /// </summary>
        private void cmbItemGroup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                    cmbItemGroup2.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void cmbItemGroup2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                    cmbItemGroup3.txtSearch.Focus();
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
                    cmbItemGroup4.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// The group chain ends here and passes focus on to Department.
        /// </summary>
        private void cmbItemGroup4_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                    cmbDepartment.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Rereads every picker. A picker with no selection leaves its field at any earlier value,
        /// so a choice made before still goes out.
        /// </summary>
        private void Group_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (cmbItemGroup1.SelectedValue != null)
                {
                    SelectedGroup1Id = cmbItemGroup1.SelectedValue.ToString();
                    // Finds the group whose Id equals the picked value and stores its Name; for
                    // example, a picked "G7" stores the Name of the group with Id "G7". If none
                    // matches, FirstOrDefault gives null, reading Name throws, and the error lands
                    // in lblError.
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
                if (cmbItemGroup4.SelectedValue != null)
                {
                    SelectedGroup4Id = cmbItemGroup4.SelectedValue.ToString();
                    SelectedGroup4Name = groups4.Where(o => o.Id == cmbItemGroup4.SelectedValue.ToString()).FirstOrDefault().Name;
                }
                if (cmbVariant.SelectedValue != null)
                {
                    SelectedVariant = cmbVariant.SelectedValue.ToString();
                }
                if (cmbDepartment.SelectedValue != null)
                {
                    SelectedDepartment = cmbDepartment.SelectedValue.ToString();
                }
                if (cmbRates.SelectedValue != null)
                {
                    SelectedRates = cmbRates.SelectedValue.ToString();
                }
                if (cmbParty.SelectedValue != null)
                {
                    SelectedLedger = cmbParty.SelectedValue.ToString();
                }
                // Uses the same twelve keys as the Escape path, but here the group name entries
                // are filled.
                arguments = new Dictionary<string, string>() { { "ItemGroup1", SelectedGroup1Id }, { "ItemGroup2", SelectedGroup2Id }, { "ItemGroup3", SelectedGroup3Id }, { "ItemGroup4", SelectedGroup4Id }
                        ,{ "ItemVariant", SelectedVariant },{"ItemGroupName1",SelectedGroup1Name },{"ItemGroupName2",SelectedGroup2Name },
                        {"ItemGroupName3",SelectedGroup3Name },{"ItemGroupName4",SelectedGroup4Name },{"Department",SelectedDepartment },{"Rates",SelectedRates }
                        ,{"Ledger",SelectedLedger }
                    };
                this.Close();
                // Handled is set after Close so the click routes no further.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // Errors go to lblError rather than a message box, and the window stays open.
                lblError.Text = ex.Message;
            }
        }

        /// <summary>
        /// Variant heads the Return chain and passes focus to group 1.
        /// </summary>
        private void cmbVariant_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                    cmbItemGroup1.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Stores the variant text; with the key-equals-value binding in the constructor,
        /// SelectedValue is the variant itself.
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

        private void cmbDepartment_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                    cmbRates.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbDepartment_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                SelectedDepartment = cmbDepartment.SelectedValue.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void cmbRates_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                    cmbParty.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbRates_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                SelectedRates = cmbRates.SelectedValue.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Last picker in the chain; Return moves focus to btnGroup.
        /// </summary>
        private void cmbParty_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                    btnGroup.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbParty_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                SelectedLedger = cmbParty.SelectedValue.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
