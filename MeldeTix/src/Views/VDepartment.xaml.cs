/*
 * A WPF page for creating or editing one department record. The constructor starts a background
 * worker whose work is marshalled straight back to the UI thread. That work builds the page, loads
 * or creates the model and binds it. Meanwhile a modal preloader blocks until the worker finishes.
 * Save and delete go through ApiHelper, then ask the parent page to reload through a dynamic
 * "LoadData" call and navigate back. Keyboard shortcuts (Esc, Enter, Ctrl+S, Ctrl+D) mirror the
 * ribbon buttons built by LoadMenu.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dynamitey;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VDepartment.xaml
    /// </summary>
    public partial class VDepartment : Page
    {
        /// <summary>
        /// Signature of the optional callback run after a successful delete.
        /// </summary>
        public delegate void CallBack();
        private Models.Department department;
        /// <summary>
        /// Invoked after a delete when not null; nothing shown here assigns it.
        /// </summary>
        private CallBack callBack;
        /// <summary>
        /// Page to refresh after save or delete, found by name through Dynamitey, so it must expose
        /// a "LoadData" member or the call throws.
        /// </summary>
        private Page MyParent;
        private string Setting;
        private string id;
        /// <summary>
        /// Created with the field initializers, before the constructor body runs, so it exists when
        /// ShowDialog is called.
        /// </summary>
        Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        public VDepartment(string Setting, string id = null, Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.Setting = Setting;
            this.id = id;
            BackgroundWorker Worker = new BackgroundWorker();
            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // The worker is started before the dialog opens so its completion handler can close
            // the dialog that ShowDialog is about to block on.
            Worker.RunWorkerAsync();
            // ShowDialog blocks the constructor until Worker_RunWorkerCompleted closes the
            // preloader. The dialog's message loop still pumps the dispatcher, which lets the
            // queued UI work run meanwhile.
            PreLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread once DoWork returns, which releases the blocked constructor.
            PreLoader.Close();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Everything here touches UI objects, so it is sent back to the dispatcher at
            // Background priority. The worker thread just waits on Invoke, so the load itself
            // still happens on the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {

                    // InitializeComponent runs here rather than in the constructor, so named XAML
                    // elements stay null until this delegate has run.
                    InitializeComponent();
                    // A null or blank id means a new record. Otherwise the existing department is
                    // fetched by id.
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        department = new Models.Department();
                    }
                    else
                    {
                        department = ApiHelper.Get<Models.Department>(id);
                    }
                    // Bindings in the XAML read from this model; Validate later casts DataContext
                    // back to Department.
                    DataContext = department;
                    Utility.ExecuteDisplaySetting(this, Setting);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the first button ("Yes") leaves the page; "No" does nothing.
                if (Utility.Show("Quit ?","Yes", "No")== Utility.MessageResult.Button1)
                {
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Builds an "Action" ribbon tab with enabled Save and Close buttons and selects it.
        /// Calling RemoveMenu first avoids a second Action tab.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            var tabAction = new System.Windows.Controls.Ribbon.RibbonTab() { Header = "Action", Name = "tabAction", KeyTip = "Z" };
            var Menu = new System.Windows.Controls.Ribbon.RibbonGroup() { Header = "Menu" };
            var btnSave = new System.Windows.Controls.Ribbon.RibbonButton() { Label = "Save", Name = "btnSave", KeyTip = "S" };
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            Menu.Items.Add(btnSave);
            var btnClose = new System.Windows.Controls.Ribbon.RibbonButton() { Label = "Close", Name = "btnClose", KeyTip = "C" };
            btnClose.Click += Close_Click;
            btnClose.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            Menu.Items.Add(btnClose);
            tabAction.Items.Add(Menu);
            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Same as LoadMenu except Save is disabled and has no key tip. It is used while a save is
        /// in progress, and LoadMenu restores the enabled button if saving fails.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            var tabAction = new System.Windows.Controls.Ribbon.RibbonTab() { Header = "Action", Name = "tabAction", KeyTip = "Z" };
            var Menu = new System.Windows.Controls.Ribbon.RibbonGroup() { Header = "Menu" };
            var btnSave = new System.Windows.Controls.Ribbon.RibbonButton() { Label = "Save", Name = "btnSave"};
            btnSave.IsEnabled = false;
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            Menu.Items.Add(btnSave);
            var btnClose = new System.Windows.Controls.Ribbon.RibbonButton() { Label = "Close", Name = "btnClose", KeyTip = "C" };
            btnClose.Click += Close_Click;
            btnClose.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            Menu.Items.Add(btnClose);
            tabAction.Items.Add(Menu);
            Utility.MainMenu.Items.Add(tabAction);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// If any tab is headed "Action", this removes the last tab, which assumes the Action tab
        /// is always added last. The break stops enumeration right after the collection is
        /// modified.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (System.Windows.Controls.Ribbon.RibbonTab item in Utility.MainMenu.Items)
            {
                string Header = item.Header.ToString();
                if (Header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus away makes the focused box push its value through its binding, so the
            // model is current before validation.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                if (Validate() == true)
                {
                    RefreshLoadMenu();
                    // An empty Id means the record has never been saved, so the true flag marks it
                    // as new. A record with an Id is saved with false.
                    if (string.IsNullOrWhiteSpace(department.Id))
                        ApiHelper.SaveDepartment(department, true);
                    else
                        ApiHelper.SaveDepartment(department, false);
                    if (MyParent != null)
                    {
                        Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    }
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex)
            {
                // The save failed, so the enabled Save button is restored and the user can retry.
                MessageBox.Show(ex.Message);
                LoadMenu();
            }
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape) // Esc =Close Form
                {
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if (e.Key == Key.Enter)
                {
                    // Enter on a TextBox or ComboBox moves focus to the next control instead of
                    // being passed on.
                    TextBox textBox = e.Source as TextBox;
                    if (textBox != null)
                    {
                        textBox.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                        e.Handled = true;
                    }
                    var comboBox = e.Source as ComboBox;
                    if (comboBox != null)
                    {
                        comboBox.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                        e.Handled = true;
                    }
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))   // Save
                {
                    TextBox textBox = e.Source as TextBox;
                    if (textBox != null)
                    {
                        // Ctrl+S can fire while the TextBox still has focus, and its binding has
                        // not yet copied the typed text to the model; this forces that copy before
                        // saving.
                        BindingExpression be = textBox.GetBindingExpression(TextBox.TextProperty);
                        be.UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))   // Delete
                {
                    // The default button is No, so pressing Enter at the prompt does not delete.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        string Id = department.Id;
                        try
                        {
                            ApiHelper.Delete<Models.Department>(Id);
                            // After a delete, run the callback if set, reload the parent if there
                            // is one, and then go back.
                            if (callBack != null)
                            {
                                callBack();
                            }
                            if (MyParent != null)
                            {
                                Dynamic.InvokeMemberAction(MyParent, "LoadData");
                            }
                            OblazoNavigator.GoBack();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);

                        }

                    }
                    e.Handled = true;

                }

                // After any key, a TextBox that raised the event gets a white background,
                // whichever branch ran above.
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

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Puts keyboard focus on the first focusable control once the page is shown.
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Runs DepartmentValidator on the bound model. On failure it shows all error messages in
        /// one box and returns false. For errors "A" and "B" the message is "A", a newline, then
        /// "B"; the newline goes only between entries because message is blank before the first
        /// one.
        /// </summary>
        private bool Validate()
        {
            Models.DepartmentValidator validator = new MeldeTix.Models.DepartmentValidator();
            var Results = validator.Validate((Models.Department)DataContext);
            if (Results.IsValid == false)
            {

                string message = "";
                foreach (var item in Results.Errors)
                {
                    if (string.IsNullOrWhiteSpace(message) == false)
                    {
                        message = message + System.Environment.NewLine;
                    }
                    message += item.ErrorMessage;
                }
                MessageBox.Show(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// These handlers forward text-box events to shared Utility routines, so behaviour on key,
        /// focus and blur lives there.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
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
