/*
 * Lets the logged-in user edit their own account record and password, then saves it through the
 * API. The constructor shows a modal preloader while a background worker marshals
 * InitializeComponent and data binding back onto the UI thread. Page load adds an "Action" ribbon
 * tab with Save and Close to the shared main menu, and every exit path removes that tab again.
 * Saving validates the bound UserInfo, posts it, refreshes the cached login user and credentials
 * in Utility, then clears the main frame.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MeldeTix.Models;
using ClosedXML.Excel;


using System.Windows.Controls.Ribbon;
using System.Drawing;
using System.Drawing.Printing;

using Dynamitey;
using FluentValidation;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.ComponentModel;

namespace MeldeTix.Views
{
    public partial class VChangePassword : Page
    {
        /// <summary>
        /// The logged-in UserInfo from Utility.LoginUser, used as DataContext and edited in place,
        /// so bound fields change it directly before Save_Click posts it.
        /// </summary>
        UserInfo user;
        public delegate void CallBack();
        CallBack callBack;
        /// <summary>
        /// Built at field initialisation, before the constructor body runs, so the worker's
        /// completion handler always has a window to close.
        /// </summary>
        Win_PreLoader preLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// When non-null after a successful save, its LoadData method is called by name through
        /// Dynamitey, so the parent type needs a public LoadData taking no arguments.
        /// </summary>
        System.Windows.Controls.UserControl MyParent;
        string Setting;
        string id;
        /// <summary>
        /// ShowDialog blocks the constructor in a nested message loop, which lets the dispatched
        /// DoWork body run; the dialog returns only when RunWorkerCompleted closes it.
        /// </summary>
        public VChangePassword()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
            preLoader.ShowDialog();
        }

        void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            preLoader.Close();
        }

        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // All work is pushed back onto the UI thread at Background priority, because
            // InitializeComponent and control access must happen on the dispatcher thread, not the
            // worker's.
            Dispatcher.Invoke((Action)(() =>
            {
                  try
                {
                    InitializeComponent();
                    user = Utility.LoginUser;

                    
                    // A PasswordBox cannot bind its Password, so the current value is copied in by
                    // hand here and copied back in Save_Click.
                    txtPass.Password = user.Password;
                    this.DataContext = user;
                   
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                }
                  
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Rebuilds the page's ribbon tab: any existing "Action" tab goes first, so repeated calls
        /// never stack duplicate tabs.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            //Add IMportant Buttons
            RibbonTab ribbonTab = new RibbonTab();
            // Create the Tab
            ribbonTab.Header = "Action";
            ribbonTab.Name = "tabAction";
            ribbonTab.KeyTip = "Z";

            // Now create a Ribbon Group to add Controls - Ribbon Buttons
            RibbonGroup oRibbonGroup = new RibbonGroup();
            // Create Ribbon Group
            oRibbonGroup.Header = "Menu";
            // Add other Visuals to the Group - Ribbon Buttons
            RibbonButton oRibbonButton = new RibbonButton();
            // Create the Ribbon Button
            oRibbonButton.Label = "Save";
            oRibbonButton.Name = "btnSave";
            oRibbonButton.KeyTip = "S";
            oRibbonButton.Click += new RoutedEventHandler(Save_Click);
            oRibbonButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/AddMaster.png"));
            oRibbonGroup.Items.Add(oRibbonButton);
            // Add the button to the Ribbon Group.
            oRibbonButton = new RibbonButton();
            // Create the Ribbon Button
            oRibbonButton.Label = "Close";
            oRibbonButton.Name = "btnClose";

            oRibbonButton.KeyTip = "C";
            oRibbonButton.Click += new RoutedEventHandler(Close_Click);
            oRibbonButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));

            oRibbonGroup.Items.Add(oRibbonButton);
            // Add the button to the Ribbon Group.
            ribbonTab.Items.Add(oRibbonGroup);
            // Add the Ribbon Group to the Ribbon Tab...

            Utility.MainMenu.Items.Add(ribbonTab);
            // Add appends the tab at the end, so Count - 1 selects the tab just added.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;

        }

        /// <summary>
        /// Same tab as LoadMenu except that Save is disabled; Save_Click shows it while the API
        /// call runs so a second Save cannot be started.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            //Add IMportant Buttons
            RibbonTab ribbonTab = new RibbonTab();
            // Create the Tab
            ribbonTab.Header = "Action";
            ribbonTab.Name = "tabAction";
            ribbonTab.KeyTip = "Z";

            // Now create a Ribbon Group to add Controls - Ribbon Buttons
            RibbonGroup oRibbonGroup = new RibbonGroup();
            // Create Ribbon Group
            oRibbonGroup.Header = "Menu";
            // Add other Visuals to the Group - Ribbon Buttons
            RibbonButton oRibbonButton = new RibbonButton();
            // Create the Ribbon Button
            oRibbonButton.Label = "Save";
            oRibbonButton.Name = "btnSave";
            oRibbonButton.KeyTip = "S";
            oRibbonButton.IsEnabled = false;
            oRibbonButton.Click += new RoutedEventHandler(Save_Click);
            oRibbonButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/AddMaster.png"));
            oRibbonGroup.Items.Add(oRibbonButton);
            // Add the button to the Ribbon Group.
            oRibbonButton = new RibbonButton();
            // Create the Ribbon Button
            oRibbonButton.Label = "Close";
            oRibbonButton.Name = "btnClose";

            oRibbonButton.KeyTip = "C";
            oRibbonButton.Click += new RoutedEventHandler(Close_Click);
            oRibbonButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));

            oRibbonGroup.Items.Add(oRibbonButton);
            // Add the button to the Ribbon Group.
            ribbonTab.Items.Add(oRibbonGroup);
            // Add the Ribbon Group to the Ribbon Tab...

            Utility.MainMenu.Items.Add(ribbonTab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;

        }

        /// <summary>
        /// Stops at the first tab headed "Action" and removes the last item in Items; the break
        /// stops the loop right after the collection changes.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (var item in Utility.MainMenu.Items)
            {
                HeaderedItemsControl tb = (HeaderedItemsControl)item;
                string header = tb.Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        #region ***Form Function***

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus off the current editor makes WPF commit its pending binding (TextBox
            // Text updates the source on lost focus by default) before the user object is
            // validated.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

            try
            {
                // An empty password box leaves the stored password unchanged rather than blanking
                // it.
                if (!String.IsNullOrEmpty(txtPass.Password))
                {
                    user.Password = txtPass.Password;
                }

                try
                {
                    if (Validate())
                    {
                        // Check Screen Validation
                        RefreshLoadMenu();
                        // Order matters: save first, then update the cached credentials, then
                        // fetch the fresh login user with them, so later calls use the new
                        // password.
                        ApiHelper.SaveUserInfo(user, false);
                        Utility.LUserName = user.Name;
                        Utility.LPassword = user.Password;
                        Utility.LoginUser = ApiHelper.Get<UserInfo>("None", "Y", "");

                        LoadMenu();

                        if (MyParent != null)
                        {
                            Dynamic.InvokeMemberAction(MyParent, "LoadData");
                        }
                        // After a successful save the tab is rebuilt by LoadMenu and then removed,
                        // and the frame navigates to null, leaving the main window with no page
                        // and no Action tab.
                        RemoveMenu();
                        Utility.mainWindow.MainFrame.Navigate((Uri)null);

                    }
                    
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    // Restores an enabled Save button after RefreshLoadMenu disabled it, so the
                    // user can retry.
                    LoadMenu();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LoadMenu();
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        #endregion

        #region ***Data Validation***

        /// <summary>
        /// Runs UserValidator on the bound user and shows every failure in one message box. For
        /// failures "Name required" and "Password too short" the text is those two lines joined by
        /// one newline; the whitespace check keeps a newline from appearing before the first one.
        /// </summary>
        bool Validate()
        {
            UserValidator validator = new UserValidator();
            FluentValidation.Results.ValidationResult results = validator.Validate(user);

            if (!results.IsValid)
            {
                string error = "";
                foreach (FluentValidation.Results.ValidationFailure failure in results.Errors)
                {
                    if (!string.IsNullOrWhiteSpace(error))
                        error += Environment.NewLine;

                    error += failure.ErrorMessage;
                }
                MessageBox.Show(error);
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Utility.Key_Down runs first for shared key handling; after that, Enter in the password
        /// box jumps focus to the name box.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);

            if (e.Key == Key.Return)
            {
                if (((FrameworkElement)sender).Name == "txtPass")
                {
                    this.txtName.Focus();
                }
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Button1 is the first label passed, "Yes"; any other result keeps the page open.
                if (Utility.Show("Quit ?", "Yes", "No", "", 200) == Utility.MessageResult.Button1)
                {
                    RemoveMenu();
                    // The tab is removed before navigating back so the next page starts without
                    // this page's Save and Close buttons.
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
                    // Escape goes through the same Quit prompt as the ribbon Close button.
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && (e.Key == Key.S)) || (Keyboard.IsKeyDown(Key.RightCtrl) && (e.Key == Key.S)))
                {
                    TextBox tBox = e.Source as TextBox;
                    if (tBox != null)
                    {
                        // Ctrl+S never moves focus off the text box, so its Text binding is pushed
                        // to the source by hand; otherwise the value being typed would not be
                        // saved.
                        BindingExpression bindingExpression = tBox.GetBindingExpression(TextBox.TextProperty);

                        bindingExpression.UpdateSource();

                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                // This runs for every key, including after Escape or Ctrl+S, and resets the source
                // text box's background to white.
                TextBox sBox = e.Source as TextBox;
                if (sBox != null)
                {
                    sBox.Background = System.Windows.Media.Brushes.White;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Focus styling and behaviour are shared through Utility, and LostFocus below is its
        /// counterpart.
        /// </summary>
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {

            Utility.GotFocus(sender, e);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

    }
}
