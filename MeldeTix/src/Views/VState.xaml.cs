/*
 * A WPF page that creates or edits one State record. The constructor starts a BackgroundWorker,
 * then shows a modal preloader. The worker queues the real setup onto the UI thread: it builds the
 * page, makes a new State or fetches one by id through ApiHelper, and binds it as the DataContext.
 * The page adds an "Action" tab with Save and Close to the shared Utility.MainMenu, and removes
 * that tab before navigating back. Saving validates, inserts or updates through
 * ApiHelper.SaveState, and asks the parent page to reload.
 */
using MeldeTix.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VState.xaml
    /// </summary>
    public partial class VState : Page
    {
        /// <summary>
        /// The bound record, assigned in Worker_DoWork and read by save, delete and validation.
        /// </summary>
        Models.State state;
        /// <summary>
        /// MyParent, if given, has LoadData invoked after a save; Setting is handed to
        /// Utility.ExecuteDisplaySetting; a null or blank id means a new record.
        /// </summary>
        Page MyParent; string Setting; string id = null;
        /// <summary>
        /// Created with the page so the constructor can show it and the completion handler can
        /// close the same instance.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");

        public VState(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.id = id;
            this.Setting = Setting;
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // The worker is started before ShowDialog because ShowDialog blocks the constructor
            // until the dialog closes. Its nested message loop still runs the work that DoWork
            // queues on the dispatcher.
            worker.RunWorkerAsync();
            PreLoader.ShowDialog();
        }

        /// <summary>
        /// Replaces any existing Action tab with a fresh one holding enabled Save and Close
        /// buttons, then selects it as the last ribbon item.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            RibbonTab tab = new RibbonTab();
            tab.Header = "Action";
            tab.Name = "tabAction";
            tab.KeyTip = "Z";
            RibbonGroup gr1 = new RibbonGroup();
            gr1.Header = "Menu";

            RibbonButton menu1 = new RibbonButton();
            menu1.Label = "Save";
            menu1.KeyTip = "S";
            menu1.Name = "btnSave";
            menu1.Click += Save_Click;
            menu1.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            gr1.Items.Add(menu1);

            menu1 = new RibbonButton();
            menu1.Label = "Close";
            menu1.Name = "btnClose";
            menu1.KeyTip = "C";
            menu1.Click += Close_Click;
            menu1.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            gr1.Items.Add(menu1);

            tab.Items.Add(gr1);

            Utility.MainMenu.Items.Add(tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Same tab as LoadMenu but with Save disabled; Save_Click shows it before calling the API,
        /// and its catch calls LoadMenu to restore the enabled button.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            RibbonTab tab = new RibbonTab();
            tab.Header = "Action";
            tab.Name = "tabAction";
            tab.KeyTip = "Z";
            RibbonGroup gr1 = new RibbonGroup();
            gr1.Header = "Menu";

            RibbonButton menu1 = new RibbonButton();
            menu1.Label = "Save";
            menu1.IsEnabled = false;
            menu1.Name = "btnSave";
            menu1.Click += Save_Click;
            menu1.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            gr1.Items.Add(menu1);

            menu1 = new RibbonButton();
            menu1.Label = "Close";
            menu1.Name = "btnClose";
            menu1.KeyTip = "C";
            menu1.Click += Close_Click;
            menu1.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            gr1.Items.Add(menu1);

            tab.Items.Add(gr1);

            Utility.MainMenu.Items.Add(tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        public void RemoveMenu()
        {
            // Looks for a tab headed "Action" but removes the last menu item, which is where
            // LoadMenu appends the tab.
            foreach (HeaderedItemsControl n in Utility.MainMenu.Items)
            {
                String text = n.Header.ToString();
                if (text == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    // Stopping here matters: continuing the foreach after changing the collection
                    // would throw.
                    break;
                }

            }
        }

        void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Closing the preloader ends ShowDialog and lets the constructor return.
            PreLoader.Close();
        }

        void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Everything runs on the UI thread through the dispatcher, including the API fetch,
            // because InitializeComponent and DataContext must be set on the thread that owns the
            // page.
            this.Dispatcher.Invoke(new Action (() =>
            {
                try
                {
                    InitializeComponent();
                    if (String.IsNullOrWhiteSpace(id))
                    {
                        state = new Models.State();
                    }
                    else
                    {
                        state = ApiHelper.Get<Models.State>(id, "N", "");
                    }
                    this.DataContext = state;

                    // Runs after DataContext is set, so the display setting applies to the bound
                    // page.
                    Utility.ExecuteDisplaySetting(this, Setting);
                }
                catch (Exception ex)
                {
                    // On failure the message is shown and state may stay null.
                    MessageBox.Show(ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender,e);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Button1 is the first label, "Yes"; any other answer leaves the page open.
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

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    // Escape goes through the same quit confirmation as the Close button.
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S || Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S)
                {

                    // A TextBox Text binding normally updates on LostFocus, and Ctrl+S does not
                    // move focus, so the focused box's value is pushed into state by hand before
                    // saving.
                    TextBox txt1 = e.Source as TextBox;
                    if (txt1 != null)
                    {
                        var bindingExpression = txt1.GetBindingExpression(TextBox.TextProperty);
                        bindingExpression.UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D || Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D)
                {
                    // Defaults to No, so pressing Enter does not delete.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        // Deletes by the record's own Id rather than the id passed to the
                        // constructor.
                        var id = state.Id;
                        try
                        {
                            ApiHelper.Delete<Models.State>(id);
                            RemoveMenu();

                            OblazoNavigator.GoBack();
                        }
                        catch(Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    e.Handled = true;
                }
                // After any key, the source text box's background is reset to white.
                TextBox tb = e.Source as TextBox;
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

        void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus makes the current text box lose focus, which commits its binding before
            // Validate reads state.
            MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
            try
            {
                if (Validate())
                {
                    RefreshLoadMenu();
                    
                    // A blank Id means the record has not been stored yet, so SaveState gets true
                    // for a new record and false for an existing one.
                    if (String.IsNullOrWhiteSpace(state.Id)) ApiHelper.SaveState(state, true);
                    else ApiHelper.SaveState(state, false);

                    // LoadData is invoked by name at run time; if the parent lacks it, the
                    // exception reaches the catch below.
                    if (MyParent != null) Dynamitey.Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    
                    RemoveMenu();

                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // Restores the menu with Save enabled after a failed save.
                LoadMenu();
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                // Puts keyboard focus on the first focusable element of the page.
                MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs StateValidator on state and joins every failure message with newlines into one
        /// message box; for failures "A" and "B" the text is "A", a newline, then "B". It returns
        /// true only when there are no failures.
        /// </summary>
        bool Validate()
        {
            StateValidator rules = new StateValidator();

            FluentValidation.Results.ValidationResult results = rules.Validate(state);

            if (!results.IsValid)
            {
                String Message = "";
                foreach (FluentValidation.Results.ValidationFailure s1 in results.Errors)
                {
                    // The separator is added only after the first message, so the text never
                    // starts with a blank line.
                    if (!String.IsNullOrWhiteSpace(Message)) { Message += Environment.NewLine; }
                    Message += s1.ErrorMessage;
                }
                MessageBox.Show(Message);
                return false;
            }
            else
                return true;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Focus handling is delegated to Utility, the same as the key handlers.
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
