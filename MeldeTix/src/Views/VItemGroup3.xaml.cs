/*
 * A WPF page that creates or edits an ItemGroup3 record. The constructor shows a modal preloader
 * while a background worker hands the real setup back to the UI thread: building the controls,
 * making a new record or fetching one by id, binding it as DataContext and applying the setting
 * string. While the page is loaded it puts an "Action" ribbon tab with Save and Close on the
 * shared main menu, and it removes that tab before navigating back. Save validates the name, sends
 * the record through ApiHelper as an insert or an update, and asks the parent page to reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MeldeTix.Models;
using Dynamitey;
using System.ComponentModel;
using System.Windows.Threading;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VItemGroup3.xaml
    /// </summary>
    public partial class VItemGroup3 : Page
    {
        /// <summary>
        /// Created with the page, shown modally in the constructor and closed only by
        /// Worker_RunWorkerCompleted.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        ItemGroup3 itemGroup;
        Page MyParent;
        string Setting, id;
        public VItemGroup3(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.id = id;
            this.Setting = Setting;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            // ShowDialog blocks the constructor, but its nested message loop keeps the dispatcher
            // running, so the work queued by Worker_DoWork still runs before the worker completes
            // and closes the dialog.
            PreLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Everything, including InitializeComponent and the API fetch, runs on the UI thread
            // through Invoke; the worker thread only waits for it to finish.
            this.Dispatcher.Invoke(new Action(() => {
                try
                {
                    InitializeComponent();
                    // A null, empty or whitespace id means a new, unsaved record.
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        itemGroup = new ItemGroup3();
                    }
                    else
                    {
                        itemGroup = ApiHelper.Get<ItemGroup3>(id, "N", "");
                    };

                    // The binding source must be set before ExecuteSetting, and before Validate
                    // and Save read itemGroup.
                    this.DataContext = itemGroup;

                    ExecuteSetting(Setting);
                }
                catch (Exception ex)
                {
                    // A failure is only shown; the worker still completes, so the preloader closes
                    // and the page may open with itemGroup null.
                    MessageBox.Show(ex.Message);
                }
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Each comma-separated token is handled on its own. For example, "!Code" collapses
        /// lblCode, txtCode and cmbCode, whichever exist. "Group Name=Name" sets the text of
        /// lblName to "Group Name". A null setting throws, and the catch below shows the error.
        /// </summary>
        private void ExecuteSetting(string setting)
        {
            try
            {
                List<string> lst = setting.Split(',').ToList();
                foreach (string s in lst)
                {
                    if (s.Contains("!"))
                    {
                        object l = this.FindName("lbl" + s.Replace("!", ""));
                        object o = this.FindName("txt" + s.Replace("!", ""));
                        object c = this.FindName("cmb" + s.Replace("!", ""));
                        // The checks compare exact runtime types, so a control of a derived type
                        // is not hidden.
                        if (l != null) { if (l.GetType() == typeof(TextBlock)) { ((TextBlock)l).Visibility = Visibility.Collapsed; } }
                        if (o != null) { if (o.GetType() == typeof(TextBox)) { ((TextBox)o).Visibility = Visibility.Collapsed; } }
                        if (c != null)
                        {
                            if (c.GetType() == typeof(ComboBox) || c.GetType() == typeof(AdvanceCombo))
                            {
                                if (c.GetType() == typeof(ComboBox))
                                {
                                    ((ComboBox)c).Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    ((AdvanceCombo)c).Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A token without '=' gives one part and is ignored. With several '='
                        // signs, only the first part (the text) and the last part (the control
                        // suffix) are used.
                        List<string> lst2 = s.Split('=').ToList();
                        if (lst2.Count > 1)
                        {
                            object l = this.FindName("lbl" + lst2.LastOrDefault());
                            if (l != null && l.GetType() == typeof(TextBlock)) { ((TextBlock)l).Text = lst2.FirstOrDefault(); }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }


        }

        /// <summary>
        /// Quits only when the first button ("Yes") of the Utility dialog is chosen.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // RemoveMenu must run before GoBack so that the Action tab does not stay on the
                // shared ribbon for the previous page.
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
            // Moving focus away makes the focused TextBox lose focus, which pushes its pending
            // text into itemGroup under the default LostFocus binding update, before Validate
            // reads it.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                try
                {
                    if (Validate())
                    {
                        // The tab is swapped for one whose Save is disabled during the API call.
                        // LoadMenu in the catch blocks restores an enabled Save after an error.
                        // When Validate fails, the menu stays as it was.
                        RefreshLoadMenu();
                        // An empty Id means the record has not been stored yet, so true requests
                        // an insert and false an update.
                        if (string.IsNullOrWhiteSpace(itemGroup.Id)) // Insert
                            ApiHelper.SaveItemGroup(itemGroup, true);
                        else
                            ApiHelper.SaveItemGroup(itemGroup, false);

                        // Calls LoadData on the parent by name at runtime, so the parent can be
                        // any page type that has such a method.
                        if (MyParent != null) { Dynamic.InvokeMemberAction(MyParent, "LoadData"); }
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
                if (e.Key == Key.Escape)
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S || Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S)
                {
                    var tb = e.Source as TextBox;
                    if (tb != null)
                    {
                        // With Ctrl+S focus has not left the TextBox yet, so its text is pushed to
                        // the source explicitly before saving.
                        tb.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D || Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D)
                {
                    // The confirmation defaults to No, so pressing Enter does not delete.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        string l_Id = itemGroup.Id;
                        try
                        {
                            // On success the parent reloads and the page closes as it does after a
                            // save. On failure the page stays open.
                            ApiHelper.Delete<ItemGroup3>(l_Id);
                            if (MyParent != null) { Dynamic.InvokeMemberAction(MyParent, "LoadData"); }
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
                // Any key pressed in a TextBox resets its background, which clears the LightCyan
                // highlight set by Validate.
                var x= e.Source as TextBox;
                if (x != null)
                {
                    x.Background = Brushes.White; 
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Removes any existing Action tab first, so repeated calls leave one tab, always appended
        /// last and then selected.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab tabAction = new RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";

            RibbonGroup grpMenu = new RibbonGroup();
            grpMenu.Header = "Menu";

            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.KeyTip = "S";
            btnSave.Name = "btnSave";
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            grpMenu.Items.Add(btnSave);

            RibbonButton btnClose = new RibbonButton();
            btnClose.Label = "Close";
            btnClose.KeyTip = "C";
            btnClose.Name = "btnClose";
            btnClose.Click += Close_Click;
            btnClose.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            grpMenu.Items.Add(btnClose);

            tabAction.Items.Add(grpMenu);
            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Same tab as LoadMenu, except that Save is disabled and has no KeyTip. It is shown while
        /// a save is in progress.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab tabAction = new RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            tabAction.KeyTip = "Z";


            RibbonGroup grpMenu = new RibbonGroup();
            grpMenu.Header = "Menu";

            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            btnSave.IsEnabled = false;
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            grpMenu.Items.Add(btnSave);

            RibbonButton btnClose = new RibbonButton();
            btnClose.Label = "Close";
            btnClose.KeyTip = "C";
            btnClose.Name = "btnClose";
            btnClose.Click += Close_Click;
            btnClose.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            grpMenu.Items.Add(btnClose);

            tabAction.Items.Add(grpMenu);
            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Finds the first tab whose header is "Action" and then removes the last tab, not the one
        /// found, which relies on LoadMenu always appending it last. The break is required because
        /// changing Items inside the foreach would invalidate the enumerator. Every item must be a
        /// RibbonTab, or the cast throws.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (var item in Utility.MainMenu.Items)
            {
                var header = ((RibbonTab)item).Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        /// <summary>
        /// The ribbon tab is added only once the page is loaded. Focus then goes to the first
        /// focusable control.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Name is the only required field; when it is blank, txtName is highlighted and focused
        /// and saving stops.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrWhiteSpace(itemGroup.Name))
            { 
                this.txtName.Background = Brushes.LightCyan;
                this.txtName.Focus();
                return false; 
            }
            return true;
        }
        /// <summary>
        /// These TextBox handlers only forward to shared Utility routines, so any behaviour they
        /// have lives there.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e){Utility.Key_Down(sender, e);}
        private void TextBox_LostFocus(object sender, RoutedEventArgs e) { Utility.LostFocus(sender, e); }
        private void TextBox_KeyUp(object sender, KeyEventArgs e) { Utility.Key_Up(sender, e); }
        private void Textbox_GotFocus(object sender, RoutedEventArgs e) { Utility.GotFocus(sender, e); }

    }
}
