/*
 * Edit page for one ItemGroup2 record: it loads the record (or starts a blank one), binds it as
 * the DataContext, and saves, deletes or closes through ApiHelper and OblazoNavigator. The
 * constructor blocks on a modal preloader while a BackgroundWorker builds the page and fetches the
 * record, and Worker_RunWorkerCompleted closes that dialog to let construction finish. Loading,
 * saving and quitting each rebuild or remove an "Action" tab on the shared Utility.MainMenu
 * ribbon, so every exit path calls RemoveMenu before GoBack. A comma-separated Setting string
 * hides or relabels fields after the data is bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel.DataAnnotations;
using MeldeTix.Models;
using Dynamitey;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VItemGroup2.xaml
    /// </summary>
    public partial class VItemGroup2 : Page
    {
        /// <summary>
        /// Created when the field initializes, so it exists before the constructor starts the
        /// worker whose completion closes it.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// Record bound as DataContext; Validate, Save and delete all read it, so it must be set
        /// before any of them run.
        /// </summary>
        ItemGroup2 itemGroup;
        Page MyParent;
        string Setting;
        string id;

        /// <summary>
        /// An empty or whitespace id means a new record; MyParent, when given, has its LoadData
        /// method invoked after a save or delete.
        /// </summary>
        public VItemGroup2(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.id = id;
            this.Setting = Setting;

            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // The worker starts before ShowDialog. ShowDialog runs a nested message loop, which is
            // what lets the worker's Dispatcher.Invoke calls execute while the constructor is
            // still blocked.
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Closing the preloader ends ShowDialog and lets the constructor return; this runs
            // even when DoWork caught an exception.
            PreLoader.Close();
        }


        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // Controls must be created on the UI thread, so InitializeComponent is marshalled
                // there; Invoke waits until it completes before the record is fetched.
                Dispatcher.Invoke(new Action(() =>
                {
                    InitializeComponent();
                }), System.Windows.Threading.DispatcherPriority.Background);

                if (string.IsNullOrWhiteSpace(id))
                {
                    itemGroup = new ItemGroup2();
                }
                else
                {
                    itemGroup = ApiHelper.Get<ItemGroup2>(id, "N", "");
                }

                // Setting runs after the DataContext is assigned so named controls already exist
                // when ExecuteSetting looks them up.
                Dispatcher.Invoke(new Action(() =>
                {
                    this.DataContext = itemGroup;
                    ExecuteSetting(Setting);
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Each comma-separated token either hides or relabels. A token with "!" removes every "!"
        /// and collapses lbl, txt and cmb controls of that name: "!Code" hides lblCode, txtCode and
        /// cmbCode. Any other token is split on "=": "Group=Name" sets lblName's text to "Group".
        /// With "A=B=C", lblC gets "A", and a token without "=" is ignored.
        /// </summary>
        private void ExecuteSetting(string setting)
        {
            try
            {
                List<String> Settings = setting.Split(',').ToList();

                foreach (String set in Settings)
                {
                    if (set.Contains("!"))
                    {
                        object lb = this.FindName("lbl" + set.Replace("!", ""));
                        object txt = this.FindName("txt" + set.Replace("!", ""));
                        object cmb = this.FindName("cmb" + set.Replace("!", ""));

                        if (lb != null)
                        {
                            // Exact type comparison, so a subclass of TextBlock, TextBox or
                            // ComboBox is not hidden.
                            if (lb.GetType() == typeof(TextBlock))
                            {
                                ((TextBlock)lb).Visibility = Visibility.Collapsed;
                            }
                        }

                        if (txt != null)
                        {
                            if (txt.GetType() == typeof(TextBox))
                            {
                                ((TextBox)txt).Visibility = Visibility.Collapsed;
                            }
                        }

                        if (cmb != null)
                        {
                            if (cmb.GetType() == typeof(ComboBox) || cmb.GetType() == typeof(AdvanceCombo))
                            {
                                if (cmb.GetType() == typeof(ComboBox))
                                {
                                    ((ComboBox)cmb).Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    ((AdvanceCombo)cmb).Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }
                    else
                    {
                        List<String> sett = set.Split('=').ToList();
                        if (sett.Count > 1)
                        {
                            object lbl = this.FindName("lbl" + sett.LastOrDefault());
                            if (lbl != null && lbl.GetType() == typeof(TextBlock))
                            {
                                ((TextBlock)lbl).Text = sett.FirstOrDefault();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 corresponds to the first label, "Yes"; any other result leaves the page
                // open.
                if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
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

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus off the current TextBox commits its LostFocus binding, so the last edit
            // reaches itemGroup before Validate reads it.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                if (Validate())
                {

                    // Swaps in a tab with Save disabled while the request runs; the catch below
                    // calls LoadMenu to restore an enabled Save button after a failure.
                    RefreshLoadMenu();

                    // No Id yet means the record was never stored, so the second argument is true
                    // for a new record and false for an existing one.
                    if (string.IsNullOrWhiteSpace(itemGroup.Id))
                        ApiHelper.SaveItemGroup(itemGroup, true);
                    else
                        ApiHelper.SaveItemGroup(itemGroup, false);
                    if (MyParent != null)
                    {
                        // Late-bound call by name; the parent page must expose LoadData, otherwise
                        // the exception lands in the catch below.
                        Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    }
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LoadMenu();
            }
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Escape goes through the same confirmation as the Close button.
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S || Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S)
                {
                    TextBox textBox = e.Source as TextBox;

                    if (textBox != null)
                    {
                        // Pushes the focused box's text into the bound property explicitly, since
                        // Ctrl+S does not move focus first.
                        textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }

                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D || Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D)
                {
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        // This local id shadows the field and takes the current record's Id, which
                        // can be empty for an unsaved record.
                        string id = itemGroup.Id;
                        try
                        {
                            ApiHelper.Delete<ItemGroup2>(id);
                            if (MyParent != null)
                            {
                                Dynamic.InvokeMemberAction(MyParent, "LoadData");
                            }
                            RemoveMenu();
                            OblazoNavigator.GoBack();
                        }
                        catch (Exception ex2)
                        {
                            MessageBox.Show(ex2.Message);
                        }
                    }
                    e.Handled = true;
                }

                // Runs for any key, resetting the LightCyan highlight that Validate puts on a
                // rejected field once the user types in it.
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

        public void LoadMenu()
        {
            // Removing first keeps a single Action tab when the menu is rebuilt.
            RemoveMenu();
            RibbonTab tabAction = new RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";

            RibbonGroup groupActions = new RibbonGroup();
            groupActions.Header = "Menu";

            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            btnSave.KeyTip = "S";
            btnSave.Click += new RoutedEventHandler(Save_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            groupActions.Items.Add(btnSave);

            RibbonButton btnClose = new RibbonButton();
            btnClose.Label = "Close";
            btnClose.Name = "btnClose";
            btnClose.KeyTip = "C";
            btnClose.Click += new RoutedEventHandler(Close_Click);
            btnClose.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            groupActions.Items.Add(btnClose);

            tabAction.Items.Add(groupActions);

            Utility.MainMenu.Items.Add(tabAction);
            // The new tab is the last item, so selecting Count - 1 brings it to the front.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Same tab as LoadMenu but with Save disabled and no Save key tip; Save_Click uses it
        /// while a save is in progress.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab tabAction = new RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";

            RibbonGroup groupActions = new RibbonGroup();
            groupActions.Header = "Menu";

            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            btnSave.IsEnabled = false;
            btnSave.Click += new RoutedEventHandler(Save_Click);
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            groupActions.Items.Add(btnSave);

            RibbonButton btnClose = new RibbonButton();
            btnClose.Label = "Close";
            btnClose.KeyTip = "C";
            btnClose.Name = "btnClose";
            btnClose.Click += new RoutedEventHandler(Close_Click);
            btnClose.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            groupActions.Items.Add(btnClose);

            tabAction.Items.Add(groupActions);

            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// If any tab is headed "Action", the last tab is removed, which relies on the Action tab
        /// having been added last. The break is required because removing from the collection
        /// during the foreach would otherwise invalidate the enumeration.
        /// </summary>
        public void RemoveMenu()
        {
            // Every item in MainMenu is cast to RibbonTab here, so a different item type throws.
            foreach (RibbonTab item in Utility.MainMenu.Items)
            {
                string header = item.Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The ribbon tab is created on Loaded, not in the constructor, so it appears only
                // when the page is shown.
                LoadMenu();
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Only Name is required; on failure the field is highlighted and focused, and Save does
        /// nothing further.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrWhiteSpace(itemGroup.Name))
            {
                txtName.Background = Brushes.LightCyan;
                txtName.Focus();
                return false;
            }
            return true;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The TextBox event handlers below forward unchanged to shared Utility handlers.
            Utility.Key_Down(sender, e);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
