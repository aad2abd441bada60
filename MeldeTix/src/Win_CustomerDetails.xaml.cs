/*
 * Collects cash-customer details for a Voucher that the caller passes in and edits in place; the
 * voucher is also the window's DataContext. The constructor loads menu settings, cities, states
 * and ledgers through ApiHelper, binds the combos and preselects the voucher's current city and
 * state. Picking a ledger, or leaving the mobile box after typing a number, fills the form from
 * that ledger or from a phone lookup. City and state picks go to the voucher at once, and Escape
 * copies the other filled fields before closing. The Create and Alter clicks close this dialog and
 * navigate to the city or state page, passing the Setting found in menuList.
 */
using BusinessLogic;
using MeldeTix.Models;
using MeldeTix.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_CustomerDetails.xaml
    /// </summary>
    public partial class Win_CustomerDetails : Window
    {
        public string selectedCityId;
        /// <summary>
        /// The caller's voucher. The Escape handler, the city and state selection handlers and the
        /// ledger selection handler all write its Cash* properties directly.
        /// </summary>
        public Voucher voucher;
        /// <summary>
        /// The list bound to cmbLedger. cmbLedger_GotFocus replaces it on each focus, and
        /// cmbLedger_SelectionChanged looks up the selected id in whatever list is current.
        /// </summary>
        List<Ledger> ledgers;
        /// <summary>
        /// Loaded once in the constructor; the ledger handler maps a ledger's city name to an Id
        /// through this list.
        /// </summary>
        List<City> cities;
        List<State> states;
        /// <summary>
        /// The group filter passed to LoadLedgerVM when the ledger combo gains focus.
        /// </summary>
        string AllowGp;
        /// <summary>
        /// Holds the Setting of the last menu entry looked up before navigating to the city or
        /// state page; it becomes "" when that entry's Setting is null.
        /// </summary>
        string Setting;
        /// <summary>
        /// Menu entries with Id, PageName and Setting. The Create and Alter handlers search this
        /// list for the city or state page.
        /// </summary>
        List<MenuButton> menuList;
        public Win_CustomerDetails(Voucher voucher,string AllowGroup)
        {
            // Any failure while loading shows its message and leaves the window open with whatever
            // was bound before the exception.
            try
            {
                InitializeComponent();
                this.voucher = voucher;
                DataContext = this.voucher;
                // Only Id, PageName and Setting are requested, and only the Create and Alter
                // handlers read them.
                menuList = ApiHelper.Get<MenuButton>(new Dictionary<string, string>
                {
                   { "select", "Id,PageName,Setting" }
                });
                cmbLedger.DisplayMemberPath = "Name,!Alias,!Address1,!Address2,City,!GSTIN,&gt;Balance=BalanceV,!Code,Search=%SpaceSearchingLedger";
                cities = ApiHelper.Get<City>(new Dictionary<string, string>
                {
                   { "select", "Id,Name" }
                });
                cmbCity.ItemsSource = cities;

                states = ApiHelper.Get<State>(new Dictionary<string, string>
                {
                   { "select", "Id,Name" }
                });
                cmbState.ItemsSource = states;
                AllowGp = AllowGroup;
                // The first load passes an empty group filter; the AllowGp filter is applied only
                // when the combo gains focus.
                ledgers = ApiHelper.LoadLedgerVM("","1");
                cmbLedger.ItemsSource = ledgers;
                // City and state are preselected by the ids already stored on the voucher, so
                // reopening the dialog shows earlier choices.
                cmbCity.SelectedValue = voucher.CashCity;
                cmbCity.ShowSelection();
                cmbState.SelectedValue = voucher.CashState;
                cmbState.ShowSelection();
                txtName.Focus();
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
                // Only non-empty boxes and non-null selections are copied, so clearing a box does
                // not clear the voucher. For example, if CashMobile is "123" and txtMobile is
                // emptied, CashMobile stays "123" after Escape.
                if (e.Key == Key.Escape)
                {
                    if (!string.IsNullOrEmpty(txtName.Text))
                    {
                        voucher.CashCustomerName = txtName.Text;
                    }
                    if (!string.IsNullOrEmpty(txtAdhaarNo.Text))
                    {
                        voucher.CashAdhaarNo = txtAdhaarNo.Text;
                    }
                    if (!string.IsNullOrEmpty(txtAdd1.Text))
                    {
                        voucher.CashAddress1 = txtAdd1.Text;
                    }
                    if (!string.IsNullOrEmpty(txtAdd2.Text))
                    {
                        voucher.CashAddress2 = txtAdd2.Text;
                    }
                    if (!string.IsNullOrEmpty(txtMobile.Text))
                    {
                        voucher.CashMobile = txtMobile.Text;
                    }
                    if (cmbLedger.SelectedValue != null)
                    {
                        voucher.CashPartyId= cmbLedger.SelectedValue.ToString();
                    }
                    if (cmbCity.SelectedValue != null)
                    {
                        voucher.CashCity = cmbCity.SelectedValue.ToString();
                    }
                    if (cmbState.SelectedValue != null)
                    {
                        voucher.CashState = cmbState.SelectedValue.ToString();
                    }
                    if (!string.IsNullOrEmpty(txtPincode.Text))
                    {
                        voucher.CashPincode = txtPincode.Text;
                    }
                    this.Close();
                }
                else if(e.Key==Key.Return)
                {
                    var tb = e.Source as System.Windows.Controls.TextBox;
                    if (tb != null)
                    {
                        tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        e.Handled = true;
                    }
                    var cb = e.Source as System.Windows.Controls.ComboBox;
                    if (cb != null)
                    {
                        cb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        e.Handled = true;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

       
        private void cmbCity_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the city combo jumps straight to the pincode box rather than to the
                // next tab stop.
                if (e.Key == Key.Return)
                {
                    txtPincode.Focus();
                }
                if(e.Key== Key.Escape)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbCity_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Writes the selected city id to the voucher immediately, so a city chosen here is
                // kept even without Escape.
                voucher.CashCity= cmbCity.SelectedValue.ToString();
                cmbCity.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Click_Import(object sender, RoutedEventArgs e)
        {
          
        }

        /// <summary>
        /// Every field repeats the lookup of the selected id in ledgers. If the id is missing,
        /// FirstOrDefault returns null and the property read throws, so the catch shows the message
        /// and fields filled so far keep their new values. Name, Aadhaar number and both addresses
        /// are written to the boxes and the voucher unconditionally. Pincode, state and city change
        /// only when the ledger has a value.
        /// </summary>
        private void cmbLedger_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                voucher.CashPartyId = cmbLedger.SelectedValue.ToString();
                string cityName = "";
                string contactNumber = "";
                string pincode= "";
                string stateName = "";
                txtName.Text = ledgers.Where(o => o.Id == cmbLedger.SelectedValue.ToString()).FirstOrDefault().Name;
                voucher.CashCustomerName = txtName.Text;
                txtAdhaarNo.Text = ledgers.Where(o => o.Id == cmbLedger.SelectedValue.ToString()).FirstOrDefault().AdhaarNo;
                voucher.CashAdhaarNo = txtAdhaarNo.Text;
                txtAdd1.Text = ledgers.Where(o => o.Id == cmbLedger.SelectedValue.ToString()).FirstOrDefault().Address1;
                voucher.CashAddress1 = txtAdd1.Text;
                txtAdd2.Text = ledgers.Where(o => o.Id == cmbLedger.SelectedValue.ToString()).FirstOrDefault().Address2;
                voucher.CashAddress2 = txtAdd2.Text;
                contactNumber = ledgers.Where(o => o.Id == cmbLedger.SelectedValue.ToString()).FirstOrDefault().ContactNumber1;
                pincode = ledgers.Where(o => o.Id == cmbLedger.SelectedValue.ToString()).FirstOrDefault().Pincode;
                // An empty ledger pincode keeps whatever the box already held instead of blanking
                // it.
                if (!string.IsNullOrEmpty(pincode))
                {
                    txtPincode.Text = pincode;
                }
                stateName = ledgers.Where(o => o.Id == cmbLedger.SelectedValue.ToString()).FirstOrDefault().State;
                // The ledger stores a state name while the combo selects by Id. The name must
                // equal a loaded state's Name exactly with ordinal comparison, and the first
                // match's Id is used; otherwise the state is left unchanged.
                if (!string.IsNullOrWhiteSpace(stateName) && states.Any(o => o.Name == stateName))
                {
                    cmbState.SelectedValue = states.Where(o => o.Name == stateName).FirstOrDefault().Id;
                    cmbState.ShowSelection();
                }
                // ContactNumber1 is preferred and ContactNumber2 is the fallback. For example,
                // ContactNumber1 "" and ContactNumber2 "555" gives txtMobile "555", which is then
                // written to CashMobile.
                if (string.IsNullOrEmpty(contactNumber))
                {
                    txtMobile.Text = ledgers.Where(o => o.Id == cmbLedger.SelectedValue.ToString()).FirstOrDefault().ContactNumber2;
                }
                else
                {
                    txtMobile.Text = contactNumber;
                }
                voucher.CashMobile = txtMobile.Text;
                cityName = ledgers.Where(o => o.Id == cmbLedger.SelectedValue.ToString()).FirstOrDefault().City;
                // Same exact name-to-Id mapping as for state, done after the mobile number. A city
                // name not in the loaded list leaves the city selection untouched.
                if (!string.IsNullOrWhiteSpace(cityName) && cities.Any(o => o.Name == cityName))
                {
                    cmbCity.SelectedValue = cities.Where(o => o.Name == cityName).FirstOrDefault().Id;
                    cmbCity.ShowSelection();
                }
                                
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
                
                if (e.Key == Key.Escape)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs the shared lost-focus behaviour first, then looks the number up. Only the first
        /// returned record is used, and only its non-empty fields overwrite the form. The text
        /// boxes are filled but not the voucher; the window's Escape handler copies them later. Any
        /// exception from the lookup is swallowed, so a failed call leaves the form as typed.
        /// </summary>
        private void txtMobile_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                Utility.LostFocus(sender, e);
                if(!string.IsNullOrEmpty(txtMobile.Text))
                {
                    CustomerDetailByPhone customer= ApiHelper.LoadCustomerDetailsByPhone(txtMobile.Text).FirstOrDefault();
                    if(customer!=null)
                    {
                        if(!string.IsNullOrEmpty(customer.CustomerName))
                        {
                            txtName.Text = customer.CustomerName;
                        }
                        if (!string.IsNullOrEmpty(customer.CustomerAdhaarNo))
                        {
                            txtAdhaarNo.Text = customer.CustomerAdhaarNo;
                        }
                        if (!string.IsNullOrEmpty(customer.CustomerAdd1))
                        {
                            txtAdd1.Text = customer.CustomerAdd1;
                        }
                        if (!string.IsNullOrEmpty(customer.CustomerAdd2))
                        {
                            txtAdd2.Text = customer.CustomerAdd2;
                        }
                        // CustomerCity, CustomerId and CustomerState are assigned as
                        // SelectedValue, so they are matched against each combo's selected-value
                        // path and not shown as text.
                        if (!string.IsNullOrEmpty(customer.CustomerCity))
                        {
                            cmbCity.SelectedValue = customer.CustomerCity;
                            cmbCity.ShowSelection();
                        }
                       
                        if (!string.IsNullOrEmpty(customer.CustomerId))
                        {
                            cmbLedger.SelectedValue = customer.CustomerId;
                            cmbLedger.ShowSelection();
                        }
                        if (!string.IsNullOrEmpty(customer.CustomerPincode))
                        {
                            txtPincode.Text = customer.CustomerPincode;
                        }
                        if (!string.IsNullOrEmpty(customer.CustomerState))
                        {
                            cmbState.SelectedValue = customer.CustomerState;
                            cmbState.ShowSelection();
                        }
                        
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        private void cmbState_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Like the city handler, this stores the state id on the voucher as soon as the
                // selection changes.
                voucher.CashState = cmbState.SelectedValue.ToString();
                cmbState.ShowSelection();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbState_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Every focus reloads ledgers from the API with the AllowGp filter, so both the list and
        /// the lookups in cmbLedger_SelectionChanged use fresh data.
        /// </summary>
        private void cmbLedger_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                ledgers = ApiHelper.LoadLedgerVM(AllowGp, "1");
                cmbLedger.ItemsSource = ledgers;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The dialog closes before navigating, so the city page replaces it and this form's
        /// unsaved text is not copied to the voucher. The menu entry is found by rewriting
        /// PageName, for example "Pag_City" becomes "VCity". If no entry matches, FirstOrDefault is
        /// null and the exception message is shown after the window has already closed.
        /// </summary>
        private void cmbCity_CreateClick(object sender, EventArgs e)
        {
            try
            {
                this.Close();
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VCity").FirstOrDefault().Setting ?? "";
                VCity vc = new VCity(Setting, null,null);
                OblazoNavigator.Navigate(vc);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as city creation, but for the entry whose rewritten PageName is "VState".
        /// </summary>
        private void cmbState_CreateClick(object sender, EventArgs e)
        {
            try
            {
                this.Close();
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VState").FirstOrDefault().Setting ?? "";
                VState vc = new VState(Setting, null,null);
                OblazoNavigator.Navigate(vc);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The selected id must be read before the combo is cleared, because clearing sets
        /// SelectedValue to null. The id is passed to VState so that page opens that state rather
        /// than a new one.
        /// </summary>
        private void cmbState_AlterClick(object sender, EventArgs e)
        {
            try
            {
                this.Close();
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VState").FirstOrDefault().Setting ?? "";
                string Id = cmbState.SelectedValue.ToString();
                cmbState.SelectedValue = null;
                cmbState.ShowSelection();
                VState vc = new VState(Setting, Id, null);
                OblazoNavigator.Navigate(vc);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Delegates to the shared Utility handler so these boxes behave like others in the
        /// program.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        /// <summary>
        /// Delegates to the shared Utility handler, paired with TextBox_LostFocus above.
        /// </summary>
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }

        /// <summary>
        /// Mirrors cmbState_AlterClick: close, find the "VCity" menu Setting, capture the selected
        /// city id, clear the combo, then open VCity for that id.
        /// </summary>
        private void cmbCity_AlterClick(object sender, EventArgs e)
        {
            try
            {
                this.Close();
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VCity").FirstOrDefault().Setting ?? "";
                string Id = cmbCity.SelectedValue.ToString();
                cmbCity.SelectedValue = null;
                cmbCity.ShowSelection();
                VCity vc = new VCity(Setting, Id, null);
                OblazoNavigator.Navigate(vc);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
