/*
 * Edits one voucher series record: the constructor loads the departments and either a new or a
 * fetched series behind a modal loading dialog, and Page_Loaded then fills the other combo boxes
 * and adds an "Action" ribbon tab. Combo selection handlers copy choices into the shared
 * voucherSeries object, which is also the page's DataContext for the bound text fields. Save
 * (ribbon button or Ctrl+S) validates, stamps the mode flags, sends the record to ApiHelper, asks
 * the parent page to reload and navigates back. Close (button or Escape) and Ctrl+D delete also
 * remove the ribbon tab before going back, so the tab never outlives the page.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Ribbon;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VSeries.xaml
    /// </summary>
    public partial class VSeries : Page
    {
        /// <summary>
        /// Page that opened this editor; after a successful save its LoadData member is invoked by
        /// name so its list shows the change.
        /// </summary>
        Page MyParent;
        List<VoucherGroup> lstvoucherGroup = new List<VoucherGroup>();

        /// <summary>
        /// Record being edited and the page's DataContext; it is created or fetched in
        /// Worker_DoWork, which runs before the constructor returns, so Page_Loaded and the
        /// handlers can use it.
        /// </summary>
        VoucherSeries voucherSeries;
        string Setting;
        /// <summary>
        /// A null or blank id means a new series is created; otherwise the series is fetched by
        /// this id.
        /// </summary>
        string id;
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// ShowDialog blocks here until Worker_RunWorkerCompleted closes the loader, so the page is
        /// built and voucherSeries is set when the constructor returns. The worker is started
        /// before the dialog opens; its dispatcher work runs inside the dialog's message loop.
        /// </summary>
        public VSeries(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.id = id;
            this.Setting = Setting;

            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }
        /// <summary>
        /// The worker thread only queues the real work onto the UI thread, because
        /// InitializeComponent and control access must run there; Background priority lets the
        /// loader dialog appear first. Any load error is shown and the dialog still closes when the
        /// worker completes.
        /// </summary>
        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    InitializeComponent();
                    cmbDepartmentId.ItemsSource = ApiHelper.Get<Department>(new Dictionary<string, string>());
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        // A fresh object has an empty Id, which Save_Click later treats as an
                        // insert.
                        voucherSeries = new VoucherSeries();
                    }
                    else
                    {
                        voucherSeries = ApiHelper.Get<VoucherSeries>(id, "N", "");
                        // The stored department is selected on the combo so an existing record
                        // opens with its department shown.
                        cmbDepartmentId.SelectedValue = voucherSeries.DepartmentId;
                        cmbDepartmentId.ShowSelection();

                    }
                    this.DataContext = voucherSeries;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }
        /// <summary>
        /// Flow: commit the focused field, validate, swap in a ribbon with Save disabled, save,
        /// refresh the parent, then leave. If anything throws, the error is shown and the normal
        /// ribbon with an enabled Save is rebuilt so the user can retry.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus off the current text box makes its binding write the typed text into
            // voucherSeries before Validate reads it.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                try
                {
                    if (Validate())
                    {
                        // Replaces the ribbon with one whose Save button is disabled while the
                        // save runs.
                        RefreshLoadMenu();
                        // In mode "A" the record is flagged A and AB, in mode "B" it is flagged B
                        // and AB; any other mode leaves these flags unchanged.
                        if (Utility.Mode == "A")
                        {
                            voucherSeries.A = 1;
                            voucherSeries.AB = 1;
                        }
                        if (Utility.Mode == "B")
                        {
                            voucherSeries.B = 1;
                            voucherSeries.AB = 1;
                        }
                        // The boolean tells SaveVoucherSeries whether this is a new record (true,
                        // no Id yet) or an update of an existing one (false).
                        if (string.IsNullOrWhiteSpace(voucherSeries.Id))
                        {
                            ApiHelper.SaveVoucherSeries(voucherSeries, true);
                        }
                        else
                        {
                            ApiHelper.SaveVoucherSeries(voucherSeries, false);
                        }

                        if (MyParent != null)
                            Dynamitey.Dynamic.InvokeMemberAction(MyParent, "LoadData");

                        RemoveMenu();
                        OblazoNavigator.GoBack();

                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    RemoveMenu();
                    LoadMenu();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LoadMenu();
            }
        }

        /// <summary>
        /// Only the name is required. A blank name tints the text box light cyan and focuses it;
        /// Page_PreviewKeyDown turns the box white again on the next key press in it.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrWhiteSpace(voucherSeries.Name))
            {
                txtName.Background = Brushes.LightCyan;
                txtName.Focus();
                return false;
            }
            return true;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the "Yes" choice; answering "No" keeps the page open with the ribbon
                // unchanged.
                var Result = Utility.Show("Quit ?", "Yes", "No");
                if (Result == Utility.MessageResult.Button1)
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
        public delegate void CallBack();
        /// <summary>
        /// Builds the "Action" tab (key tip Z) with Save (S) and Close (C), appends it to the main
        /// ribbon and selects it. RemoveMenu runs first, so repeated calls still leave a single
        /// Action tab.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab tabAction = new RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";

            RibbonGroup groupMenu = new RibbonGroup();
            groupMenu.Header = "Menu";
            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            btnSave.KeyTip = "S";
            btnSave.Click += new RoutedEventHandler(Save_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/save.png"));
            groupMenu.Items.Add(btnSave);

            btnSave = new RibbonButton();
            btnSave.Label = "Close";
            btnSave.Name = "btnClose";
            btnSave.KeyTip = "C";
            btnSave.Click += new RoutedEventHandler(Close_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
            groupMenu.Items.Add(btnSave);
            tabAction.Items.Add(groupMenu);
            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Same tab as LoadMenu, but Save is disabled and has no key tip; Save_Click shows it while
        /// a save is in progress.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab tabAction = new RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";

            RibbonGroup groupMenu = new RibbonGroup();
            groupMenu.Header = "Menu";
            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.IsEnabled = false;
            btnSave.Name = "btnSave";
            btnSave.Click += new RoutedEventHandler(Save_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/save.png"));
            groupMenu.Items.Add(btnSave);

            btnSave = new RibbonButton();
            btnSave.Label = "Close";
            btnSave.Name = "btnClose";
            btnSave.KeyTip = "C";
            btnSave.Click += new RoutedEventHandler(Close_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
            groupMenu.Items.Add(btnSave);
            tabAction.Items.Add(groupMenu);
            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Once any tab headed "Action" is found, the last tab is removed, because LoadMenu always
        /// appends the Action tab at the end. The break is needed, since the loop cannot continue
        /// over a collection it has just changed.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (HeaderedItemsControl item in Utility.MainMenu.Items)
            {
                var data = item.Header.ToString();
                if (data == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        /// <summary>
        /// Fills the remaining combo boxes from the API and from fixed dictionaries, then selects
        /// stored values for an existing record or defaults for a new one.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));

                lstvoucherGroup = ApiHelper.Get<VoucherGroup>(new Dictionary<string, string>());
                cmbGroup.ItemsSource = lstvoucherGroup;

                // Style choices use integer keys 0 to 3 (Daily, Monthly, Continuous, Manual).
                Dictionary<int, string> style = new Dictionary<int, string>();
                style.Add(0, "Daily");
                style.Add(1, "Monthly");
                style.Add(2, "Continuous");
                style.Add(3, "Manual");
                cmbStyle.ItemsSource = style;

                Dictionary<string, string> ExemptedAndRated = new Dictionary<string, string>();
                ExemptedAndRated.Add("Allowed", "Allowed");
                ExemptedAndRated.Add("Not Allowed", "Not Allowed");
                ExemptedAndRated.Add("Only Allowed", "Only Allowed");
                cmbExampted.ItemsSource = ExemptedAndRated;

                Dictionary<string, string> TaxNature = new Dictionary<string, string>();
                TaxNature.Add("Default Including Tax", "Default Including Tax");
                TaxNature.Add("Default Excluding Tax", "Default Excluding Tax");
                cmbTaxNature.ItemsSource = TaxNature;

                Dictionary<string, string> Rate = new Dictionary<string, string>();
                Rate.Add("SaleRate", "Sale Rate");
                Rate.Add("PurchaseRate", "Purchase Rate");
                Rate.Add("LastPurchaseRate", "Last Purchase Rate");
                Rate.Add("AverageRate", "Average Rate");
                cmbRateApplicable.ItemsSource = Rate;

                // Status maps 0 to "No" and 1 to "Yes".
                Dictionary<int, string> status = new Dictionary<int, string>();
                status.Add(0, "No");
                status.Add(1, "Yes");
                cmbStatus.ItemsSource = status;
                Dictionary<string, string> CashCredit = new Dictionary<string, string>();
                CashCredit.Add("Cash", "Cash");
                CashCredit.Add("Credit", "Credit");
                cmbCashCredit.ItemsSource = CashCredit;
                // An existing record shows its saved group and cash/credit nature; a new one
                // defaults to "Credit".
                if (!string.IsNullOrEmpty(voucherSeries.Id))
                {
                    cmbGroup.SelectedValue = voucherSeries.VoucherGroupId;
                    cmbGroup.ShowSelection();
                    cmbCashCredit.SelectedValue = voucherSeries.CashCreditNature;
                    cmbCashCredit.ShowSelection();
                }
                
                else
                {
                    cmbCashCredit.SelectedValue = "Credit";
                    cmbCashCredit.ShowSelection();
                }
                // The cash/credit label and combo become visible only when the "Mode Of Payment
                // Required" control-room setting is "Yes".
                if (Utility.ControlRooms.Where(s => s.Feature == "Mode Of Payment Required").FirstOrDefault().SelectedValue == "Yes")
                {
                    lblcashcredit.Visibility = Visibility.Visible;
                    cmbCashCredit.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Keyboard shortcuts for the page: Escape closes (with the quit prompt), Ctrl+S saves, and
        /// Ctrl+D asks before deleting the current series. Either Ctrl key works.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S || Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S)
                {
                    // When Ctrl+S is pressed inside a text box, its text is pushed into
                    // voucherSeries first, so the value being typed is saved too.
                    TextBox tx = e.Source as TextBox;
                    if (tx != null)
                    {
                        BindingExpression be = tx.GetBindingExpression(TextBox.TextProperty);
                        be.UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D || Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D)
                {
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        // The delete uses the record's Id; on success the ribbon tab is removed
                        // and the page goes back, and on error the message is shown and the page
                        // stays.
                        var id = voucherSeries.Id;
                        try
                        {
                            ApiHelper.Delete<VoucherSeries>(id);
                            RemoveMenu();
                            OblazoNavigator.GoBack();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }


                    }
                    e.Handled = true;
                }

                // Any key pressed in a text box clears the light cyan tint that Validate sets.
                TextBox txt = e.Source as TextBox;
                if (txt != null)
                {
                    txt.Background = Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        /// <summary>
        /// Copies the chosen department into the record; an exception raised here is shown in a
        /// message box.
        /// </summary>
        private void cmbDepartmentId_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                voucherSeries.DepartmentId = cmbDepartmentId.SelectedValue.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbDepartmentId_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the department combo moves focus to the display index box.
                if (e.Key == Key.Return)
                {
                    txtDisplayIndex.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbCashCredit_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Keeps the record's cash/credit nature in step with the combo.
                voucherSeries.CashCreditNature = cmbCashCredit.SelectedValue.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void cmbGroup_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // The null-conditional call means a cleared group selection stores null instead of
                // throwing.
                voucherSeries.VoucherGroupId = cmbGroup.SelectedValue?.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbGroup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the group combo moves focus to the print format box.
                if (e.Key == Key.Return)
                {
                    txtprintFormat.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }




        /// <summary>
        /// Focus, key and lost-focus events on text boxes are all handled by Utility, so each text
        /// box on this page behaves the same way as on other pages that use it.
        /// </summary>
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
