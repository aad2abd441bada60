/*
 * Edits a production record, meaning the produced item plus an ordered list of lines, each with an
 * item, quantity and weight. The constructor starts a background worker, then blocks in a modal
 * preloader. The worker's DoWork sends all of its work back to the UI thread, where it builds the
 * page and creates or fetches the record; RunWorkerCompleted closes the preloader. Page_Loaded
 * then adds the ribbon tab, loads the item list into both combos and fills in the line names.
 * Lines are added or edited through the shared pmEdit field. Save, Close and the Ctrl+D delete
 * each reload the parent, remove the Action tab and navigate back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using Dynamitey;
using MeldeTix.Models;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VProduction.xaml: the produced item and its lines, each an item with
    /// its quantity and weight.
    /// </summary>
    public partial class VProduction : Page
    {
        /// <summary>
        /// The record bound as DataContext. Its ProductionMetas list is also the grid's
        /// ItemsSource, so adding, editing or removing lines changes the data that Save sends.
        /// </summary>
        private Production production;
        /// <summary>
        /// A null value means Add creates a new line. Otherwise it holds the line being edited.
        /// </summary>
        private ProductionMeta pmEdit = null;
        /// <summary>
        /// A page whose LoadData method is called by name through Dynamitey before this page goes
        /// back. When it is null, no reload happens.
        /// </summary>
        private Page MyParent = null;
        private string Setting;
        /// <summary>
        /// An empty or whitespace id means a new production is created rather than fetched.
        /// </summary>
        private string id;

        /// <summary>
        /// The item options shared by the produced-item combo and the line combo. Only Id, Name and
        /// Variant are fetched.
        /// </summary>
        List<Item> itemsList = new List<Item>();
        Win_PreLoader preLoader = new Win_PreLoader("Loading...");

        /// <summary>
        /// The fields are set before the worker starts because DoWork reads id. RunWorkerAsync must
        /// come before ShowDialog, since ShowDialog does not return until the preloader is closed.
        /// </summary>
        public VProduction(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.id = id;
            this.Setting = Setting;

            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            preLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            preLoader.Close();
        }

        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // InitializeComponent and every control access must run on the UI thread, so the
            // worker thread only queues this block. Background priority lets it run inside the
            // preloader's message loop.
            Dispatcher.Invoke(() =>
            {
                try
                {
                    InitializeComponent();
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        production = new Production();
                    }
                    else
                    {
                        production = ApiHelper.Get<Production>(id, "N", "");
                        // Sorting by Serial makes the grid show lines in serial order, so a new
                        // line's Count + 1 serial follows the last one.
                        production.ProductionMetas = production.ProductionMetas.OrderBy(o => o.Serial).ToList();
                    }
                    DataContext = production;
                    // The grid gets the very list that is saved, not a copy, so
                    // MetaGrid.Items.Refresh is enough to show changes.
                    MetaGrid.ItemsSource = production.ProductionMetas;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        public void LoadMenu()
        {
            // The old Action tab is removed first, so loading the page again does not stack a
            // second tab.
            RemoveMenu();
            var myTab = new RibbonTab { Header = "Action", Name = "tabAction", KeyTip = "Z" };
            var group = new RibbonGroup { Header = "Menu" };
            var myButton = new RibbonButton { Label = "Save", Name = "btnSave", KeyTip = "S" };
            myButton.Click += Save_Click;
            myButton.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/AddMaster.png"));
            group.Items.Add(myButton);
            myButton = new RibbonButton { Label = "Close", Name = "btnClose", KeyTip = "C" };
            myButton.Click += Close_Click;
            myButton.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
            group.Items.Add(myButton);
            myTab.Items.Add(group);
            Utility.MainMenu.Items.Add(myTab);
            // Selects the tab just added, which is the last item.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        public void RemoveMenu()
        {
            foreach (var item in Utility.MainMenu.Items)
            {
                if (((RibbonTab)item).Header.ToString() == "Action")
                {
                    // The Action tab is always the last one added, and the break stops the loop
                    // before the changed collection is read again.
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        #region "Validation and Save"

        /// <summary>
        /// Checks the line item, then the quantity, and highlights and focuses only the first field
        /// that fails. Weight is optional. A quantity that is not numeric passes here;
        /// Decimal.Parse in Click_AddMeta then throws, and the message is shown.
        /// </summary>
        private bool ValidateMeta()
        {
            if (cmbMetaItem.SelectedValue == null)
            {
                cmbMetaItem.Background = Brushes.LightCyan;
                cmbMetaItem.Focus();
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtQuantity.Text))
            {
                txtQuantity.Background = Brushes.LightCyan;
                txtQuantity.Focus();
                return false;
            }
            return true;
        }

        private bool Validate()
        {
            // Only the produced item is required, and Save_Click relies on this to call
            // SelectedValue.ToString safely.
            if (cmbItem.SelectedValue == null)
            {
                cmbItem.Background = Brushes.LightCyan;
                cmbItem.Focus();
                return false;
            }
            return true;
        }

        private void Click_AddMeta(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ValidateMeta())
                {
                    ProductionMeta pm;
                    if (pmEdit == null)
                    {
                        pm = new ProductionMeta();
                        // Serial is one past the current count. For example, with 3 lines the new
                        // line gets 4, which holds while serials stay 1..n.
                        pm.Serial = production.ProductionMetas.Count + 1;
                    }
                    else
                    {
                        // The edited line is the instance already in the list, so it changes in
                        // place.
                        pm = pmEdit;
                    }
                    var item = (Item)cmbMetaItem.SelectedItem;
                    pm.ItemId = item.Id;
                    pm.ItemNameV = item.Name;
                    pm.Variant = item.Variant;
                    pm.Quantity = Decimal.Parse(txtQuantity.Text);
                    // An empty weight is stored as 0.
                    pm.Weight = string.IsNullOrWhiteSpace(txtWeight.Text) ? 0 : Decimal.Parse(txtWeight.Text);
                    if (pmEdit == null)
                    {
                        production.ProductionMetas.Add(pm);
                    }
                    // Returns to add mode, so the next Add creates a new line.
                    pmEdit = null;
                    MetaGrid.Items.Refresh();
                    MetaGrid.ScrollIntoView(pm);
                    // Clears the inputs and puts focus in the combo's search box for the next
                    // line.
                    cmbMetaItem.SelectedValue = null;
                    txtQuantity.Text = "";
                    txtWeight.Text = "";
                    cmbMetaItem.txtSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                itemsList = ApiHelper.Get<Item>(new Dictionary<string, string>() { { "select", "Id,Name,Variant" } });
                cmbItem.ItemsSource = itemsList;
                cmbMetaItem.ItemsSource = itemsList;
                // For a new production, ItemId is unset, so no item is selected.
                cmbItem.SelectedValue = production.ItemId;
                // Lines loaded from the service carry only ItemId. The name and variant shown in
                // the grid are filled from the item list loaded here.
                foreach (var meta in production.ProductionMetas)
                {
                    // If no item matches, the line's name and variant become null.
                    var item = itemsList.Where(o => o.Id == meta.ItemId).FirstOrDefault();
                    meta.ItemNameV = item?.Name;
                    meta.Variant = item?.Variant;
                }
                MetaGrid.Items.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Escape goes through Close_Click and its confirmation prompt. Ctrl+S saves.
                // Ctrl+D deletes only when the production has an Id, meaning it exists on the
                // service.
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && e.Key == Key.S)
                {
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && e.Key == Key.D && !string.IsNullOrWhiteSpace(production.Id))
                {
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        try
                        {
                            ApiHelper.Delete<Production>(production.Id);
                            if (MyParent != null)
                            {
                                Dynamic.InvokeMemberAction(MyParent, "LoadData");
                            }
                            RemoveMenu();
                            OblazoNavigator.GoBack();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    // Marking the key handled keeps Ctrl+D and Ctrl+S from reaching the focused
                    // control.
                    e.Handled = true;
                }
                // Any key pressed in a TextBox resets the LightCyan highlight that validation set.
                var tb = e.Source as TextBox;
                if (tb != null)
                {
                    tb.Background = Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Validate())
                {
                    // SelectedValue is not null here, because Validate succeeded.
                    production.ItemId = cmbItem.SelectedValue.ToString();
                    // An empty Id means the production was never saved, so it is sent as new
                    // (POST). Otherwise it is sent as an update (PATCH).
                    ApiHelper.SaveProduction(production, string.IsNullOrWhiteSpace(production.Id));
                    // The parent's list is reloaded before navigating back.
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
            }
        }
        #endregion

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The page is left only when the result is Button1. Any other choice keeps the
                // page open.
                if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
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

        private void EditMetaRowBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Keeps the grid's own row instance, so the next Add updates it in place instead
                // of appending. Its values are copied into the inputs.
                pmEdit = (ProductionMeta)MetaGrid.SelectedItem;
                cmbMetaItem.SelectedValue = pmEdit.ItemId;
                txtQuantity.Text = pmEdit.Quantity.ToString();
                txtWeight.Text = pmEdit.Weight.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void DeleteMetaRowBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    // The selected line is removed, then serials are renumbered from 1. For
                    // example, removing serial 2 from 1,2,3 leaves 1,2.
                    production.ProductionMetas.Remove((ProductionMeta)MetaGrid.SelectedItem);
                    // Renumbers the lines 1..n in list order so serials stay contiguous.
                    int serial = 1;
                    foreach (var meta in production.ProductionMetas)
                    {
                        meta.Serial = serial++;
                    }
                    MetaGrid.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// These four handlers pass the event to Utility's shared textbox behaviour.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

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
