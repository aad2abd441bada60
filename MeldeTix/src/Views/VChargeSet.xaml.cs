/*
 * Edits a charge set, which is a list of ChargeMeta rows that each pair a sundry with an amount.
 * The constructor starts a BackgroundWorker whose work is sent back to the UI thread. That work
 * builds the page, loads the menu list and loads the charge set, while a modal preloader blocks
 * until the worker's completion closes it. Page_Loaded then adds the "Action" ribbon tab and loads
 * the sundries, filling in names for rows that already exist. Rows are added or updated through
 * the sundry combo and the value box, and cmEdit decides which of the two happens. Save sends the
 * set through ApiHelper, calls the parent's LoadData, removes the tab and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Dynamitey;
using MeldeTix.Models;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VChargeSet.xaml
    /// </summary>
    public partial class VChargeSet : Page
    {
        /// <summary>
        /// Set in Worker_DoWork and used as the DataContext; its ChargeMetas collection is also the
        /// grid's ItemsSource.
        /// </summary>
        private ChargeSet chargeSet;
        /// <summary>
        /// Row being edited; null means the next Click_AddSundry appends a new row instead of
        /// updating one.
        /// </summary>
        private ChargeMeta cmEdit = null;
        /// <summary>
        /// Page whose LoadData member is invoked dynamically after saving or closing; null skips
        /// that call.
        /// </summary>
        private Page MyParent = null;
        /// <summary>
        /// Starts as the constructor argument; the create and alter handlers overwrite it with the
        /// VCharges page's setting before navigating.
        /// </summary>
        private string Setting;
        private string id;
        /// <summary>
        /// Recomputed from the row count before each new row, so its value between adds is not
        /// relied on.
        /// </summary>
        private int serial = 0;

        /// <summary>
        /// Loaded with only Id, PageName and Setting, which is enough to look up another page's
        /// Setting by name.
        /// </summary>
        private List<MenuButton> menuList;
        /// <summary>
        /// Empty until Page_Loaded fills it; it feeds the combo and is the lookup table for sundry
        /// names.
        /// </summary>
        List<Sundry> sundriesList = new List<Sundry>();
       Win_PreLoader preLoader = new Win_PreLoader("Loading...");

        public VChargeSet(string Setting, string id = null, Page MyParent = null)
        {
            
            this.MyParent = MyParent;
            this.id = id;
            this.Setting = Setting;

            // ShowDialog blocks this constructor until RunWorkerCompleted closes the preloader.
            // Because DoWork dispatches its work back to the UI thread, that work runs inside the
            // dialog's message loop, so the page is initialised when the constructor returns.
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            preLoader.ShowDialog();
           
        }

        /// <summary>
        /// Raised after DoWork's Dispatcher.Invoke has returned, so closing the preloader here ends
        /// the blocking ShowDialog call.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            preLoader.Close();
        }

        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // InitializeComponent and control access must run on the UI thread. Invoke blocks the
            // worker until this work finishes, and Background priority lets the preloader render
            // first. Exceptions are shown and swallowed, so completion still fires, but chargeSet
            // may then stay null.
            Dispatcher.Invoke(() =>
            {
                try
                {
                    InitializeComponent();
                    menuList = ApiHelper.Get<MenuButton>(new Dictionary<string, string>() {
                      { "select","Id,PageName,Setting"  }
                    });
                    // A blank id means a new, empty set; otherwise the existing set is fetched by
                    // id.
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        chargeSet = new ChargeSet();
                    }
                    else
                    {
                        chargeSet = ApiHelper.Get<ChargeSet>(id, "N", "");
                    }
                    DataContext = chargeSet;
                    // The grid shows this same collection, and later changes are made visible with
                    // Items.Refresh.
                    SundryGrid.ItemsSource = chargeSet.ChargeMetas;

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }, System.Windows.Threading.DispatcherPriority.Background);
        }
       
      

        /// <summary>
        /// Enter in the sundry combo moves focus straight to the value box.
        /// </summary>
        private void cmbSundry_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtValue.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the value with the chosen sundry's DefaultValue, fetched by id and rounded to 2
        /// places. A null SelectedValue makes ToString throw, and the message is shown.
        /// </summary>
        private void cmbSundry_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                this.txtValue.Text = "";

                // The box was just cleared, so setting SelectedText inserts the default as the
                // whole text.
                txtValue.SelectedText = ApiHelper.Get<Sundry>(cmbSundry.SelectedValue.ToString(), "N", "").DefaultValue.Round(2).ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Rebuilds the "Action" tab with Save and Close buttons, appends it as the last ribbon tab
        /// and selects it.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            var myTab = new RibbonTab
            {
                Header = "Action",
                Name = "tabAction",
                KeyTip = "Z"

            };
            var group = new RibbonGroup
            {
                Header = "Menu"
            };
            var myButton = new RibbonButton { Label = "Save", Name = "btnSave", KeyTip = "S",  };
            myButton.Click += Save_Click;

            myButton.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage
                (new Uri(@"pack://application:,,,/Icons/AddMaster.png"));
            group.Items.Add(myButton);
            myButton = new RibbonButton { Label = "Close", Name = "btnClose", KeyTip = "C" };
            myButton.Click += Close_Click;
            myButton.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage
                (new Uri(@"pack://application:,,,/Icons/close.png"));
            group.Items.Add(myButton);
            myTab.Items.Add(group);
            Utility.MainMenu.Items.Add(myTab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Builds the same tab with Save disabled; Save_Click shows it while SaveChargeSet runs.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            var myTab = new RibbonTab
            {
                Header = "Action",
                Name = "tabAction",
                KeyTip = "Z"

            };
            var group = new RibbonGroup
            {
                Header = "Menu"
            };
            var myButton = new RibbonButton { Label = "Save", Name = "btnSave", KeyTip = "S", IsEnabled = false };
            myButton.Click += Save_Click;

            myButton.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage
                (new Uri(@"pack://application:,,,/Icons/AddMaster.png"));
            group.Items.Add(myButton);
            myButton = new RibbonButton { Label = "Close", Name = "btnClose", KeyTip = "C" };
            myButton.Click += Close_Click;
            myButton.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage
                (new Uri(@"pack://application:,,,/Icons/close.png"));
            group.Items.Add(myButton);
            myTab.Items.Add(group);
            Utility.MainMenu.Items.Add(myTab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// When a tab headed "Action" is found, the last tab is removed rather than the matched
        /// one. This relies on LoadMenu always appending that tab at the end. The break ends the
        /// loop at once after the collection is changed. Each item is cast to RibbonTab.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (var item in Utility.MainMenu.Items)
            {
                var tab = (RibbonTab)item;
                var sd = tab.Header.ToString();
                if (sd == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        

        /// <summary>
        /// Finds the VCharges page's Setting by turning a "Pag_" prefix into "V", so "Pag_Charges"
        /// matches "VCharges". If no entry matches, FirstOrDefault gives null and reading Setting
        /// throws; the ?? only covers a null Setting. It then opens VCharges with no id.
        /// </summary>
        private void cmbSundry_CreateClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VCharges").FirstOrDefault().Setting ?? "";

                var send = new VCharges(Setting, null, null);
                RemoveMenu();
                OblazoNavigator.Navigate(send);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reads the selected id before clearing the combo, then opens VCharges for that id.
        /// </summary>
        private void cmbSundry_AlterClick(object sender, EventArgs e)
        {
            try
            {
                Setting = menuList.Where(o => o.PageName.Replace("Pag_", "V") == "VCharges").FirstOrDefault().Setting ?? "";

                string id = cmbSundry.SelectedValue.ToString();
                cmbSundry.SelectedValue = null;
                cmbSundry.ShowSelection();
                RemoveMenu();
                var send = new VCharges(Setting, id, null);
                OblazoNavigator.Navigate(send);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #region "Validation and Save"

        /// <summary>
        /// Requires a selected sundry and a non-blank value. It marks the first missing field in
        /// light cyan and focuses it, and Page_PreviewKeyDown turns a text box white again on the
        /// next key.
        /// </summary>
        private bool Validate2()
        {
            if (cmbSundry.SelectedValue == null)
            {
                cmbSundry.Background = Brushes.LightCyan;
                cmbSundry.Focus();
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtValue.Text))
            {
                txtValue.Background = Brushes.LightCyan;
                txtValue.Focus();
                return false;
            }
            return true;
        }


        /// <summary>
        /// Always returns true, so Save_Click never stops at this check.
        /// </summary>
        private bool Validate()
        {
            return true;
        }


        /// <summary>
        /// Adds a new row or, when cmEdit is set, updates that row in place, then clears the inputs
        /// for the next entry.
        /// </summary>
        private void Click_AddSundry(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Validate2())
                {
                    ChargeMeta cm ;
                    if (cmEdit == null)
                    {
                        cm = new ChargeMeta();
                        // The serial is the count plus one, so a set with 3 rows gives the new row
                        // Serial 4.
                        serial = chargeSet.ChargeMetas.Count + 1;
                        cm.Serial = serial++;
                    }
                    else
                    {
                        cm = cmEdit;
                    }
                    cm.SundryId = this.cmbSundry.SelectedValue.ToString();
                    // The name comes from sundriesList, so this needs the list that Page_Loaded
                    // loads.
                    cm.SundryNameV = sundriesList.Where(o => o.Id == this.cmbSundry.SelectedValue.ToString()).FirstOrDefault().Name;
                    // A non-numeric value makes Parse throw. A new row is then not added, but an
                    // edited row already holds the new sundry id and name.
                    cm.Amount =Decimal.Parse(this.txtValue.Text);
                    if (cmEdit == null)
                    {
                        chargeSet.ChargeMetas.Add(cm);
                        // Refreshing the grid shows the appended row, and ScrollIntoView brings it
                        // on screen.
                        SundryGrid.Items.Refresh();
                        SundryGrid.ScrollIntoView(cm);
                    }
                    else
                    {
                        // The edited row is already in the collection, so only the refresh is
                        // needed; clearing cmEdit puts the next Add back into append mode.
                        cmEdit = null;
                        SundryGrid.Items.Refresh();
                    }
                    cmbSundry.SelectedValue = null;
                    cmbSundry.ShowSelection(); 
                    txtValue.Text = "";
                    cmbSundry.txtSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }


        /// <summary>
        /// Installs the ribbon tab, focuses the first control and loads every sundry for the combo.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                sundriesList = ApiHelper.Get<Sundry>(new Dictionary<string, string>()
                {
                    {"select", "Id,Name,Alias,Type,DefaultValue,EffectSalePurchaseLedger,Nature,RoundOff" }
                });
                cmbSundry.ItemsSource = sundriesList;
                // Only a set with an Id has existing rows that need their SundryNav and display
                // name. A SundryId missing from the list leaves SundryNav null, and reading Name
                // then throws.
                if (!string.IsNullOrEmpty(chargeSet.Id))
                {
                    foreach (var meta in chargeSet.ChargeMetas)
                    {
                        meta.SundryNav = sundriesList.Where(o => o.Id == meta.SundryId).FirstOrDefault();
                        meta.SundryNameV = meta.SundryNav.Name;
                    }
                }
                SundryGrid.Items.Refresh();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Esc asks to quit. Ctrl+S pushes the focused TextBox's text to its binding source and
        /// then saves. Any key pressed in a TextBox clears its validation highlight.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    var b = e.Source as TextBox;
                    if (b != null)
                    {
                        // Pushes the text now, because by default a TextBox binding updates its
                        // source only when it loses focus.
                        BindingExpression binding = b.GetBindingExpression(TextBox.TextProperty);
                        binding?.UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                var tb = e.Source as TextBox;
                if (tb != null)
                {
                    tb.Background = System.Windows.Media.Brushes.White;

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Saves the set, then refreshes the parent and navigates back. On an error it shows the
        /// message and rebuilds the menu with Save enabled.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {

            // Moving focus away makes the field being edited commit its binding before the set is
            // read.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

            try
            {
                try
                {
                    if (Validate())
                    {
                        RefreshLoadMenu();
                        // The boolean is true when the set has no Id yet, which marks it as new.
                        if (string.IsNullOrWhiteSpace(chargeSet.Id))
                            ApiHelper.SaveChargeSet(chargeSet,true);
                        else
                            ApiHelper.SaveChargeSet(chargeSet, false);

                        LoadMenu();
                        if (MyParent != null)
                        {
                            Dynamic.InvokeMemberAction(MyParent, "LoadData");
                        }
                        RemoveMenu();
                        OblazoNavigator.GoBack();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    LoadMenu();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                LoadMenu();
            }
        }
        #endregion
        /// <summary>
        /// Asks through Utility.Show; Button1 is the "Yes" choice. On Yes it refreshes the parent,
        /// removes the tab and goes back.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var result = Utility.Show("Quit ?", "Yes", "No", "", 200);
                if (result == Utility.MessageResult.Button1)
                {
                    if (MyParent != null)
                    {
                        Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    }
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Key handling for text boxes is delegated to Utility.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        /// <summary>
        /// Loads the selected row into the combo and the value box and remembers it in cmEdit. If
        /// no row is selected, cmEdit becomes null and reading SundryId throws, so the next Add
        /// appends.
        /// </summary>
        private void EditSundryRowBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                cmEdit = (ChargeMeta)SundryGrid.SelectedItem;
                cmbSundry.SelectedValue = cmEdit.SundryId ;
                cmbSundry.ShowSelection();
                txtValue.Text = cmEdit.Amount.Round(2).ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation, with No as the default answer, before removing the selected row.
        /// </summary>
        private void DeleteSundryRowBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                var result = MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
                if (result == MessageBoxResult.Yes)
                {
                    var c = (ChargeMeta)SundryGrid.SelectedItem;
                    try
                    {
                        var indx = chargeSet.ChargeMetas.Remove(c);
                        // Renumbers the remaining rows from 1, so removing Serial 2 out of 3 rows
                        // leaves rows 1 and 2.
                        int Siril = 1;
                        foreach (ChargeMeta tran in chargeSet.ChargeMetas)
                        {
                            tran.Serial = Siril;
                            Siril++;
                        }
                        SundryGrid.Items.Refresh();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Focus handling for text boxes is delegated to Utility.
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
