/*
 * Shows a generic list page for one master table. The constructor receives a table name and
 * comma-separated select, display, search, where and order-by clauses, and LoadData turns these
 * into an ApiHelper.Get call for the matching model type and a set of DataGrid text columns. While
 * the page is being built, a modal loading dialog is shown and a BackgroundWorker hands
 * InitializeComponent and the first LoadData to the UI dispatcher; the worker's completion handler
 * closes the dialog. A few settings tables get fixed columns and a client-side sort, and every
 * other table takes its columns from DisplayClause. The buttons open a create form, export the
 * grid, or call ApiHelper.PatchCopyRate.
 */
using MeldeTix.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace MeldeTix.Views
{
    public partial class VMasterList : Page
    {
        /// <summary>
        /// Query pieces supplied by the caller. DisplayClause and SearchClause hold comma-separated
        /// entries of the form "Field" or "Field as Header". LoadData overwrites SearchClause with
        /// a fixed field list for the menu tab, menu group, menu button, meta setting and UI design
        /// tables.
        /// </summary>
        string TableName, Alias, MyId, SelectClause, DisplayClause, SearchClause, WhereClause, OrderByClause, Setting, PageName;
        private UserInfo user;
        /// <summary>
        /// Holds the collection last bound to DataList, and each LoadData run replaces it. For
        /// MetaSettings it holds a deferred OrderBy query, not a list, so the sort runs again
        /// whenever it is enumerated. A table name that no branch matches leaves it as it was,
        /// which is null on the first load.
        /// </summary>
        public IEnumerable ItemsSource { get; set; }

        /// <summary>
        /// The constructor shows this "Loading..." dialog with ShowDialog, and
        /// Worker_RunWorkerCompleted closes it. Construction therefore does not return until the
        /// first load has finished.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        Stopwatch stopwatch = new Stopwatch();

        public VMasterList(string TableName, string Alias, string SelectClause, string DisplayClause, string SearchClause, string WhereClause, string OrderByClause, string PageName, string Setting)
        {
            this.TableName = TableName;
            this.Alias = Alias;
            this.SelectClause = SelectClause;
            this.DisplayClause = DisplayClause;
            this.SearchClause = SearchClause;
            this.WhereClause = WhereClause;
            this.OrderByClause = OrderByClause;
            // Form page names are stored with a "Pag_" prefix, while the view classes use a "V"
            // prefix. For example, "Pag_Items" becomes "VItems", and GetPage later resolves that
            // name under MeldeTix.Views.
            this.PageName = PageName.Replace("Pag_", "V");
            this.Setting = Setting;
            
            BackgroundWorker Worker = new BackgroundWorker();
            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // Started before ShowDialog because ShowDialog blocks this thread until the dialog
            // closes. While it waits, its message loop runs the work that Worker_DoWork queues on
            // the dispatcher.
            Worker.RunWorkerAsync();
            // The constructor stays here until the worker completes, so the caller gets back a
            // page that already has its components and first data.
            PreLoader.ShowDialog();
        }
        /// <summary>
        /// The worker was started from the UI thread, so BackgroundWorker raises this handler there
        /// as well, and the dialog can be closed directly. It runs whether or not loading
        /// succeeded, because DoWork catches its own errors.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }
        /// <summary>
        /// Runs on a thread-pool thread but only forwards the work. Dispatcher.Invoke queues the
        /// delegate on the UI thread at Background priority and blocks this thread until the
        /// delegate returns. This keeps the worker from completing, and the dialog from closing,
        /// before the page is built.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Dispatcher.Invoke((System.Action)(() =>
            {
                try
                {
                    // Must come first, because the XAML-named elements MyTitle and DataList are
                    // assigned only when InitializeComponent runs.
                    InitializeComponent();
                    user = Utility.LoginUser;
                    // Alias is the caller's display name, so "Cities" gives the title "List of
                    // Cities".
                    MyTitle.Text = "List of " + Alias;
                    LoadData();
                }
                catch (Exception ex)
                {
                    // Any failure, including one in InitializeComponent, is only shown. The
                    // delegate still returns normally, so the dialog closes.
                    MessageBox.Show(ex.Message);
                }
            }), DispatcherPriority.Background);
        }
        /// <summary>
        /// Rebuilds the grid for TableName. It trims the columns added by an earlier run, picks the
        /// query parameters and model type, fetches rows with ApiHelper.Get, binds them, and
        /// appends one star-width text column per displayed field. Nothing is awaited, so despite
        /// the async keyword it runs to completion on the calling thread. Create_Click also passes
        /// it as the callback to the settings forms.
        /// </summary>
        public async void LoadData()
        {
            try
            {
                var NumberOfColumns = DataList.Columns.Count;
                // Keeps the leading columns and removes every later one, always at the same index
                // so the remaining columns shift into it. The eight listed tables keep only column
                // 0, and every other table keeps columns 0 and 1. For example, with five columns a
                // listed table removes index 1 four times, and any other table removes index 2
                // three times. With zero columns, or one column in the second case, the loop does
                // not run. Because the branches below only append columns, this stops a repeated
                // load from stacking duplicates.
                if(TableName == "UIMenuTabs" 
                    || TableName == "UIMenuGroups"
                    || TableName == "MenuButtons"
                    || TableName == "Branches"
                    || TableName == "Businesses"
                    || TableName == "ControlRooms"
                    || TableName == "VoucherSeries"
                    || TableName == "MetaSettings")
                {
                    for (int i = 0; i < NumberOfColumns - 1; i++)
                    {
                        DataList.Columns.RemoveAt(1);
                    }
                }
                else
                {
                    // UIDesigns is not in the list above, so it keeps two leading columns even
                    // though its branch below appends only one.
                    for (int i = 0; i < NumberOfColumns - 2; i++)
                    {
                        DataList.Columns.RemoveAt(2);
                    }
                }

                // Options passed to ApiHelper.Get. Only the keys "select", "where" and "orderby"
                // are used, and each is added only on the paths that set it.
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                if (TableName == "UIMenuTabs")
                {
                    // Only Name and Id are requested. The list is then sorted by Name with
                    // culture-sensitive string comparison, so a record whose Name is null would
                    // throw and end up in the catch at the bottom.
                    parameters.Add("select", "Name,Id");
                    List<UIMenuTab> menuTabs = ApiHelper.Get<UIMenuTab>(parameters);
                    menuTabs.Sort((x, y) => x.Name.CompareTo(y.Name));
                    ItemsSource = menuTabs;
                    DataList.ItemsSource = ItemsSource;

                    var Name = new DataGridTextColumn();
                    Name.Header = "Name";
                    Name.DisplayIndex = 0;
                    Name.Binding = new System.Windows.Data.Binding("Name");
                    Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    DataList.Columns.Add(Name);

                    // SearchClause is replaced with the single shown field. This branch itself
                    // never reads it.
                    SearchClause = "Name";
                }
                else if (TableName == "UIMenuGroups")
                {
                    // Same pattern as the menu tabs: two fields are fetched, sorted by Name, and
                    // shown in one Name column.
                    parameters.Add("select", "Name,Id");
                    List<UIMenuGroup> menuGroups = ApiHelper.Get<UIMenuGroup>(parameters);
                    menuGroups.Sort((x, y) => x.Name.CompareTo(y.Name));
                    ItemsSource = menuGroups;
                    DataList.ItemsSource = ItemsSource;

                    var Name = new DataGridTextColumn();
                    Name.Header = "Name";
                    Name.DisplayIndex = 0;
                    Name.Binding = new System.Windows.Data.Binding("Name");
                    Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    DataList.Columns.Add(Name);

                    SearchClause = "Name";
                }
                else if (TableName == "MenuButtons")
                {
                    // No select is added, so whole records are fetched. Name and Alias are both
                    // shown.
                    List<MenuButton> menuButtons = ApiHelper.Get<MenuButton>(parameters);
                    menuButtons.Sort((x, y) => x.Name.CompareTo(y.Name));
                    ItemsSource = menuButtons;
                    DataList.ItemsSource = ItemsSource;

                    var Name = new DataGridTextColumn();
                    Name.Header = "Name";
                    Name.DisplayIndex = 0;
                    Name.Binding = new System.Windows.Data.Binding("Name");
                    Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    DataList.Columns.Add(Name);

                    // This local Alias hides the field of the same name only inside this block.
                    // The title and the export name still use the field.
                    var Alias = new DataGridTextColumn();
                    Alias.Header = "Alias";
                    Alias.DisplayIndex = 1;
                    Alias.Binding = new System.Windows.Data.Binding("Alias");
                    Alias.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    DataList.Columns.Add(Alias);

                    SearchClause = "Name,Alias";
                }
                else if (TableName == "MetaSettings")
                {
                    var metaSettings = ApiHelper.Get<MetaSetting>(parameters);
                    // Ordered by Id rather than by name, and stored as a deferred query rather
                    // than a list.
                    ItemsSource = metaSettings.OrderBy(o => o.Id);
                    DataList.ItemsSource = ItemsSource;

                    var Name = new DataGridTextColumn();
                    Name.Header = "Name";
                    Name.DisplayIndex = 0;
                    Name.Binding = new System.Windows.Data.Binding("Name");
                    Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    DataList.Columns.Add(Name);

                    // The Name variable is reused for all six columns. Each assignment creates a
                    // new column object before it is added.
                    Name = new DataGridTextColumn();
                    Name.Header = "Display Name";
                    Name.DisplayIndex = 1;
                    Name.Binding = new System.Windows.Data.Binding("DisplayName");
                    Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    DataList.Columns.Add(Name);

                    Name = new DataGridTextColumn();
                    Name.Header = "UI Display Index";
                    Name.DisplayIndex = 2;
                    Name.Binding = new System.Windows.Data.Binding("UIDisplayIndex");
                    Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    DataList.Columns.Add(Name);

                    Name = new DataGridTextColumn();
                    Name.Header = "UI Width";
                    Name.DisplayIndex = 3;
                    Name.Binding = new System.Windows.Data.Binding("UIWidth");
                    Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    DataList.Columns.Add(Name);

                    Name = new DataGridTextColumn();
                    Name.Header = "Grid Display Index";
                    Name.DisplayIndex = 4;
                    Name.Binding = new System.Windows.Data.Binding("GridDisplayIndex");
                    Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    DataList.Columns.Add(Name);

                    Name = new DataGridTextColumn();
                    Name.Header = "Grid Width";
                    Name.DisplayIndex = 5;
                    Name.Binding = new System.Windows.Data.Binding("GridWidth");
                    Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    DataList.Columns.Add(Name);

                    SearchClause = "Name,DisplayName";
                }
                else if (TableName == "UIDesigns")
                {
                    // Only FieldName and Id are requested. The single column is headed "Name" but
                    // bound to FieldName.
                    parameters.Add("select", "FieldName,Id");
                    List<UIDesign> designs = ApiHelper.Get<UIDesign>(parameters);
                    designs.Sort((x, y) => x.FieldName.CompareTo(y.FieldName));
                    ItemsSource = designs;
                    DataList.ItemsSource = ItemsSource;

                    var Name = new DataGridTextColumn();
                    Name.Header = "Name";
                    Name.DisplayIndex = 0;
                    Name.Binding = new System.Windows.Data.Binding("FieldName");
                    Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    DataList.Columns.Add(Name);

                    SearchClause = "FieldName";
                }
                else if (TableName == "Branches"
                    || TableName == "Businesses"
                    || TableName == "ControlRooms")
                {
                    // These three tables take SelectClause, WhereClause and DisplayClause from the
                    // caller, but no "orderby" is sent, unlike the generic branch below.
                    if (!string.IsNullOrWhiteSpace(SelectClause))
                    {
                        parameters.Add("select", SelectClause);
                    }
                    if (!string.IsNullOrWhiteSpace(WhereClause))
                    {
                        string Mysearch = "";
                        var MyCols = SearchClause.Split(',').Select(x => x.Trim()).ToList();
                        foreach (string Mycolumn in MyCols)
                        {
                            int place = Mycolumn.IndexOf(" as ", StringComparison.InvariantCultureIgnoreCase);
                            string Name = place > 0 ? Mycolumn.Substring(0, place) : Mycolumn;
                            if (Mysearch != "")
                            {
                                Mysearch += " or ";
                            }
                        }
                        parameters.Add("where", Mysearch == "" ? WhereClause : WhereClause + " and (" + Mysearch + ")");
                    }
                    // Only the three names that led into this branch can match here. The
                    // comparison uses the lower-cased name.
                    if (TableName.ToLower() == "branches")
                    {
                        ItemsSource = ApiHelper.Get<Branch>(parameters);
                    }
                    else if (TableName.ToLower() == "businesses")
                    {
                        ItemsSource = ApiHelper.Get<Business>(parameters);
                    }
                    else if (TableName.ToLower() == "controlrooms")
                    {
                        ItemsSource = ApiHelper.Get<ControlRoom>(parameters);
                    }
                    else
                    {

                    }
                    DataList.ItemsSource = ItemsSource;

                    // Each DisplayClause entry becomes one column, in order. An entry is split at
                    // its first " as ", matched regardless of case: "BranchName AS Branch" binds
                    // BranchName under the header "Branch", while a plain "Code" serves as both
                    // binding path and header. The header is everything after the four characters
                    // of " as ", trimmed.
                    List<string> MyColumns = DisplayClause.Split(',').Select(x => x.Trim()).ToList();
                    int dindex = 0;
                    foreach (string Mycolumn in MyColumns)
                    {
                        var Name = new DataGridTextColumn();
                        int place = Mycolumn.IndexOf(" as ", StringComparison.InvariantCultureIgnoreCase);
                        string FieldName = place > 0 ? Mycolumn.Substring(0, place) : Mycolumn;
                        string DisplayName = place > 0 ? Mycolumn.Substring(place + 4, Mycolumn.Length - (place + 4)) : Mycolumn;
                        Name.Header = DisplayName.Trim();
                        // Numbers the generated columns 0, 1, 2 and so on, in DisplayClause order.
                        Name.DisplayIndex = dindex++;
                        Name.Binding = new System.Windows.Data.Binding(FieldName.Trim());
                        Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                        DataList.Columns.Add(Name);
                    }
                }
                else
                {
                    // Generic path for every other table. Select and orderby are forwarded exactly
                    // as the caller gave them.
                    if (!string.IsNullOrWhiteSpace(SelectClause)) { parameters.Add("select", SelectClause); }
                    if (!string.IsNullOrWhiteSpace(OrderByClause)) { parameters.Add("orderby", OrderByClause); }
                    if (!string.IsNullOrWhiteSpace(WhereClause) || !string.IsNullOrWhiteSpace(SearchClause))
                    {
                        string Mysearch = "";
                        var MyCols = SearchClause.Split(',').Select(x => x.Trim()).ToList();
                        foreach (string Mycolumn in MyCols)
                        {
                            int place = Mycolumn.IndexOf(" as ", StringComparison.InvariantCultureIgnoreCase);
                            string FieldName = place > 0 ? Mycolumn.Substring(0, place) : Mycolumn;
                            if (Mysearch != "")
                            {
                                Mysearch += " or ";
                            }
                        }
                        // When only a search clause is set, the always-true condition "1=1" is
                        // sent. As a result, a where parameter is present whenever either clause
                        // is non-blank.
                        if (string.IsNullOrWhiteSpace(WhereClause))
                        {
                            parameters.Add("where", "1=1");
                        }
                        else
                        {
                            parameters.Add("where", WhereClause);
                        }
                    }

                    // Maps the lower-cased table name to its model type. The exact-case names
                    // handled above, such as UIMenuTabs or Branches, never reach this chain; their
                    // lower-case entries here are reached only when TableName has different
                    // capitalization, for example "branches". A name that matches nothing leaves
                    // ItemsSource unchanged, so on a first load the grid gets no rows.
                    if (TableName.ToLower() == "branches")
                    {
                        ItemsSource = ApiHelper.Get<Branch>(parameters);
                    }
                    else if (TableName.ToLower() == "businesses")
                    {
                        ItemsSource = ApiHelper.Get<Business>(parameters);
                    }
                   
                    else if (TableName.ToLower() == "cities")
                    {
                        ItemsSource = ApiHelper.Get<City>(parameters);
                    }
                    else if (TableName.ToLower() == "chargesets")
                    {
                        ItemsSource = ApiHelper.Get<ChargeSet>(parameters);
                    }
                    else if (TableName.ToLower() == "copyrates")
                    {
                        ItemsSource = ApiHelper.Get<CopyRate>(parameters);
                    }
                    else if (TableName.ToLower() == "productions")
                    {
                        ItemsSource = ApiHelper.Get<Production>(parameters);
                    }
                    else if (TableName.ToLower() == "containers")
                    {
                        // Written as Models.Container because the short name would also match
                        // System.ComponentModel.Container, which is imported.
                        ItemsSource = ApiHelper.Get<Models.Container>(parameters);
                    }
                    else if (TableName.ToLower() == "departments")
                    {
                        ItemsSource = ApiHelper.Get<Department>(parameters);
                    }
                   else if (TableName.ToLower() == "ledgerclubs")
                    {
                        ItemsSource = ApiHelper.Get<LedgerClub>(parameters);
                    }
                    else if (TableName.ToLower() == "itemclubs")
                    {
                        ItemsSource = ApiHelper.Get<ItemClub>(parameters);
                    }
                    else if (TableName.ToLower() == "taxcategories")
                    {
                        ItemsSource = ApiHelper.Get<TaxCategory>(parameters);
                    }
                    else if (TableName.ToLower() == "itemgroups")
                    {
                        ItemsSource = ApiHelper.Get<ItemGroup>(parameters);
                    }
                    else if (TableName.ToLower() == "itemgroup2")
                    {
                        ItemsSource = ApiHelper.Get<ItemGroup2>(parameters);
                    }
                    else if (TableName.ToLower() == "itemgroup3")
                    {
                        ItemsSource = ApiHelper.Get<ItemGroup3>(parameters);
                    }
                    else if (TableName.ToLower() == "itemgroup4")
                    {
                        ItemsSource = ApiHelper.Get<ItemGroup4>(parameters);
                    }
                    else if (TableName.ToLower() == "items")
                    {
                        ItemsSource = ApiHelper.Get<Item>(parameters);
                    }
                    else if (TableName.ToLower() == "ledgergroups")
                    {
                        ItemsSource = ApiHelper.Get<LedgerGroup>(parameters);
                    }
                    else if (TableName.ToLower() == "ledgers")
                    {
                        ItemsSource = ApiHelper.Get<Ledger>(parameters);
                    }
                    else if (TableName.ToLower() == "menuhelpers")
                    {
                        ItemsSource = ApiHelper.Get<MenuHelper>(parameters);
                    }
                    else if (TableName.ToLower() == "roles")
                    {
                        ItemsSource = ApiHelper.Get<Role>(parameters);
                    }
                    else if (TableName.ToLower() == "states")
                    {
                        ItemsSource = ApiHelper.Get<State>(parameters);
                    }
                    else if (TableName.ToLower() == "uidesigns")
                    {
                        ItemsSource = ApiHelper.Get<UIDesign>(parameters);
                    }
                    else if (TableName.ToLower() == "menubuttons")
                    {
                        ItemsSource = ApiHelper.Get<MenuButton>(parameters);
                    }
                    else if (TableName.ToLower() == "uimenugroups")
                    {
                        ItemsSource = ApiHelper.Get<UIMenuGroup>(parameters);
                    }
                    else if (TableName.ToLower() == "uimenutabs")
                    {
                        ItemsSource = ApiHelper.Get<UIMenuTab>(parameters);
                    }
                    else if (TableName.ToLower() == "userinfoes")
                    {
                        ItemsSource = ApiHelper.Get<UserInfo>(parameters);
                    }
                    else if (TableName.ToLower() == "vouchers")
                    {
                        ItemsSource = ApiHelper.Get<Voucher>(parameters);
                    }
                    else if (TableName.ToLower() == "voucherseries")
                    {
                        ItemsSource = ApiHelper.Get<VoucherSeries>(parameters);
                    }
                    else if (TableName.ToLower() == "vouchermetas")
                    {
                        ItemsSource = ApiHelper.Get<VoucherMeta>(parameters);
                    }
                    else if (TableName.ToLower() == "sundries")
                    {
                        ItemsSource = ApiHelper.Get<Sundry>(parameters);
                    }
                    else if (TableName.ToLower() == "tdsheads")
                    {
                        ItemsSource = ApiHelper.Get<TDSHead>(parameters);
                    }
                    else if (TableName.ToLower() == "discounts")
                    {
                        ItemsSource = ApiHelper.Get<Discount>(parameters);
                    }
                    else if (TableName.ToLower() == "controlrooms")
                    {
                        ItemsSource = ApiHelper.Get<ControlRoom>(parameters);
                    }
                    else if (TableName.ToLower() == "kantas")
                    {
                        ItemsSource = ApiHelper.Get<Kanta>(parameters);
                    }
                    else
                    {

                    }
                    DataList.ItemsSource = ItemsSource;

                    // Builds columns exactly as the Branches branch above does, including the
                    // case-insensitive " as " header split.
                    List<string> MyColumns = DisplayClause.Split(',').Select(x => x.Trim()).ToList();
                    int dindex = 0;
                    foreach (string Mycolumn in MyColumns)
                    {
                        var Name = new DataGridTextColumn();
                        int place = Mycolumn.IndexOf(" as ", StringComparison.InvariantCultureIgnoreCase);
                        string FieldName = place > 0 ? Mycolumn.Substring(0, place) : Mycolumn;
                        string DisplayName = place > 0 ? Mycolumn.Substring(place + 4, Mycolumn.Length - (place + 4)) : Mycolumn;
                        Name.Header = DisplayName.Trim();
                        Name.Binding = new System.Windows.Data.Binding(FieldName.Trim());
                        Name.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                        Name.DisplayIndex = dindex++;
                        DataList.Columns.Add(Name);
                    }
                }
                // Keyboard focus goes to the grid after each load that completes without an
                // exception.
                DataList.Focus();
            }
            catch (Exception ex)
            {
                // An error anywhere in the load is only shown here. The grid keeps whatever
                // columns exist at that moment, which may be just the leading ones left by the
                // trimming at the top.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Moves keyboard focus to the first focusable element of the page, then calls LoadMenu.
        /// Data was already loaded during construction, so this handler does not load it again.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var request = new TraversalRequest(FocusNavigationDirection.First);
                this.MoveFocus(request);
                LoadMenu();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Opens a form for a new record. The four settings tables get their own pages with
        /// LoadData as the callback, matched by the same exact-case names LoadData checks. Every
        /// other table is resolved by class name through Utility.GetPage, which receives Setting
        /// and this list page.
        /// </summary>
        private void Create_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Called first so that it runs on every path, including the four early returns
                // below.
                RemoveMenu();
                // The settings forms take (id, callBack), as Edit opens them; no id means a new record.
                if (TableName == "UIMenuTabs") { OblazoNavigator.Navigate(new VMenuTab(null, LoadData)); return; }
                if (TableName == "UIMenuGroups") { OblazoNavigator.Navigate(new VMenuGroup(null, LoadData)); return; }
                if (TableName == "MenuButtons") { OblazoNavigator.Navigate(new VMenuButton(null, LoadData)); return; }
                // VMetaSetting receives 0 as its id, where the other three forms receive null.
                if (TableName == "MetaSettings") { OblazoNavigator.Navigate(new VMetaSetting(0, LoadData)); return; }
                // The constructor already replaced "Pag_" with "V" in PageName, so this Replace
                // has nothing left to change. For example, "Pag_Items" resolves to
                // "MeldeTix.Views.VItems".
                var page = (Page)Utility.GetPage(Utility.PageType.Master, "MeldeTix.Views." + PageName.Replace("Pag_","V"), Setting, null, this, "", "");
                OblazoNavigator.Navigate(page);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Calls ApiHelper.PatchCopyRate regardless of TableName, and reports "Done" only when that
        /// call returns without throwing.
        /// </summary>
        private void Execute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ApiHelper.PatchCopyRate();
                MessageBox.Show("Done");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// The third argument is "Master" followed by the Alias field, so the Alias "Cities" gives
        /// "MasterCities".
        /// </summary>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Utility.ExportToExcel(DataList, this,"Master" + Alias);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
