/*
 * Copies ledger balances into the current firm, either from another firm's balance sheet fetched
 * through ApiHelper or from a file the user picks. Page_Loaded reads the firm list from Firm.txt
 * into the combo and adds an Action ribbon tab. The combo selection decides whether the file
 * controls are shown. OK_Click fills importlst and shows it in the grid. ImportButton_Click then
 * matches each row to a ledger by name and saves the balance. importlst is the state shared
 * between the two buttons, so Import does nothing until OK has produced rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using MeldeTix.Models;
using Microsoft.Win32;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VAccBalanceImport.xaml
    /// </summary>
    public partial class VAccBalanceImport : Page
    {
        /// <summary>
        /// Firms read from Firm.txt, plus one appended entry; only the firms other than the open
        /// one reach the combo.
        /// </summary>
        List<FirmFile> Business = new List<FirmFile>();
        /// <summary>
        /// Preview rows shown in MyDataGrid; OK_Click replaces this list and ImportButton_Click
        /// reads it.
        /// </summary>
        List<ImportBalList> importlst = new List<ImportBalList>();

        public VAccBalanceImport()
        {
            InitializeComponent();
        }
        #region Events

     
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu is built before the file read, so the Action tab is present even when
                // Firm.txt is missing and the catch shows the error.
                LoadMenu();
                string _jsonString = File.ReadAllText("Firm.txt");
                Business = JsonConvert.DeserializeObject<List<FirmFile>>(_jsonString);
                // The appended entry has empty DbKey and Url, unlike the entries read from the
                // file.
                Business.Add(new FirmFile() { BusinessName = "Import From Excel", DbKey = "", Url = "" });
                // Filtering by BusinessName keeps the currently open firm out of the list of
                // sources.
                cmbFirm.ItemsSource = Business.Where(o => o.BusinessName != Utility.firm.BusinessName).ToList();


                cmbFirm.txtSearch.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        public void LoadMenu()
        {
            // Removing first means reloading the page does not stack a second Action tab.
            RemoveMenu();
            var tabAction = new System.Windows.Controls.Ribbon.RibbonTab { Header = "Action", Name = "tabAction", KeyTip = "Z" };

            var grp = new System.Windows.Controls.Ribbon.RibbonGroup { Header = "Menu" };

            var btn1 = new System.Windows.Controls.Ribbon.RibbonButton { Label = "Close", Name = "btnClose", KeyTip = "C" };
            btn1.Click += Close_Click;
            btn1.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            grp.Items.Add(btn1);

            tabAction.Items.Add(grp);
            Utility.MainMenu.Items.Add(tabAction);
            // The new tab is the last item, so selecting the last index brings it to the front.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;

        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the first label passed, "Yes"; any other answer leaves the page open.
                if (Utility.Show("Quit ?", "Yes", "No") == Utility.MessageResult.Button1)
                {
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        public void RemoveMenu()
        {
            // When a tab headed "Action" is found, the last tab is removed, which is the one
            // LoadMenu appended. The break stops the loop at once, since the collection has just
            // changed.
            foreach (var item in Utility.MainMenu.Items)
            {
                string header = (((System.Windows.Controls.Ribbon.RibbonTab)(item)).Header).ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }

        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }
        #endregion
        #region KeyEvents
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Escape goes through Close_Click, so it shows the same Quit confirmation as the
                // ribbon button.
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                var obj = e.Source as TextBox;
                if (obj != null)
                {
                    // Any key pressed in a text box resets that box's background to white.
                    obj.Background = Brushes.White;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void cmbFirm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter moves focus to the file box only when it is visible, meaning the selection
                // has no value; otherwise it goes straight to OK.
                if (e.Key == Key.Return)
                {
                    if (txtFile.Visibility == Visibility.Visible)
                    {
                        txtFile.Focus();
                    }
                    else{
                        OKButton.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region SelectionChanges        
        private void cmbFirm_SelectionChanged(object sender, System.EventArgs e)
        {
            try
            {
                // A null or empty selected value switches the page to file import; any other value
                // hides the file controls.
                if (cmbFirm.SelectedValue == null || string.IsNullOrEmpty(cmbFirm.SelectedValue.ToString()))
                {
                    txtFile.Visibility = Visibility.Visible;
                    BrowseButton.Visibility = Visibility.Visible;
                }
                else
                {
                    txtFile.Visibility = Visibility.Hidden;
                    BrowseButton.Visibility = Visibility.Hidden;
                }
               
            }

                catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        #endregion
        #region Other_Textbox
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }       
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var ofd = new OpenFileDialog();
                if (ofd.ShowDialog() == true)
                {
                    txtFile.Text = ofd.FileName;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty path means importing from the selected firm; with no selection,
                // SelectedValue.ToString() throws and the catch reports it.
                if (string.IsNullOrEmpty(txtFile.Text))
                {
                    importlst = new List<ImportBalList>();
                    // Both date bounds are lowered by the same 10000 before the balance sheet is
                    // requested.
                    List<ModReportTrading> Lst = ApiHelper.LoadBalanceSheet(cmbFirm.SelectedValue.ToString(), Utility.StartDate - 10000, Utility.EndDate - 10000);
                    foreach (ModReportTrading item in Lst)
                    {
                        ImportBalList _ImportBalList = new ImportBalList();
                        _ImportBalList.Ledger = item.Ledger;
                        // Amounts are rounded to two places before they reach the preview.
                        _ImportBalList.Amount = item.Amount.Round(2);
                        importlst.Add(_ImportBalList);
                    }
                }
                else
                {

                    // The whole file is read into memory and sent as Base64 text, which takes four
                    // characters for every three bytes, so a 3 MB file becomes about 4 MB of text.
                    byte[] bytes = File.ReadAllBytes(txtFile.Text);
                    string Url = Convert.ToBase64String(bytes);
                    importlst = ApiHelper.ImportBalance(Url);
                }
                
                // The grid shows the same list object that ImportButton_Click later applies.
                MyDataGrid.ItemsSource = importlst;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion       
        #region Import        
        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
               

                // With no preview rows nothing is saved, but the form below is still reset.
                if (importlst.Count > 0)
                {
                    {
                        Dictionary<int, string> Error = new Dictionary<int, string>();
                        var i = 0;

                        // The "1=1" condition matches every row, so all ledgers are loaded once
                        // and matched in memory.
                        List<Ledger> lstLedger = ApiHelper.Get<Ledger>(new Dictionary<string, string> { { "where", "1=1" } });
                        // This runs once before the loop, whether or not any row later matches a
                        // ledger.
                        ApiHelper.ResaveVoucher("UpdateLedgerBalance");
                        foreach (ImportBalList import in importlst)
                        {
                            // Matching is case-insensitive through ToLower; if several ledgers
                            // match, only the first is updated.
                            if (lstLedger.Where(o => o.Name.ToLower() == import.Ledger.ToLower()).Count() > 0)
                            {
                                Ledger led = lstLedger.Where(o => o.Name.ToLower() == import.Ledger.ToLower()).FirstOrDefault();
                                // Modes "A" and "Business" write BalanceA; every other mode writes
                                // BalanceB.
                                if (Utility.Mode == "A" || Utility.Mode == "Business")
                                {
                                    led.BalanceA = import.Amount;
                                }
                                else
                                {
                                    led.BalanceB = import.Amount;
                                }
                                ApiHelper.SaveLedger(led, false);
                            }
                            else
                            {
                                // i counts only failures, so the Row number is the position among
                                // missing ledgers, not in importlst. For example, if row 0 matches
                                // and rows 1 and 2 are missing, they are reported as Row(0) and
                                // Row(1).
                                Error.Add(i, import.Ledger + " Not Found");
                                i++;
                            }
                        }
                        if (Error.Count() > 0)
                        {
                            var str = "";
                            // Keys were added in rising order, so sorting keeps the order in which
                            // the failures were found.
                            foreach (var item in Error.OrderBy(o => o.Key))
                            {
                                str += "Row(" + item.Key + ") " + item.Value + Environment.NewLine;
                            }
                            MessageBox.Show(str);
                        }
                        else
                        {
                            MessageBox.Show("Balance Transfered Successfully");
                        }
                    }
                }
                // The combo, file box and grid are cleared after every attempt, but importlst
                // keeps its rows, so pressing Import again applies them again.
                cmbFirm.SelectedValue = null;
                cmbFirm.ShowSelection();
                txtFile.Text = "";
                MyDataGrid.ItemsSource = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
