/*
 * Provides a WPF page for creating or editing one Container record. The constructor starts a
 * BackgroundWorker and shows a modal preloader window. The worker hands all loading to the UI
 * dispatcher: it builds the page, either creates a new Container or fetches one by id through
 * ApiHelper, binds it as DataContext and applies the display setting. An "Action" ribbon tab with
 * Save and Close is added to the shared Utility.MainMenu. Saving and deleting persist through
 * ApiHelper, ask the optional parent page to reload, and navigate back. Keyboard shortcuts cover
 * Escape to close, Enter to move to the next field, Ctrl+S to save and Ctrl+D to delete.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MeldeTix.Models;
using Dynamitey;
using System.Windows.Input;
using System.Windows.Data;
using BusinessLogic;
using System.Windows.Controls.Ribbon;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Linq;
using Container = MeldeTix.Models.Container;
namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VContainer.xaml
    /// </summary>
    public partial class VContainer : Page
    {
        /// <summary>
        /// Signature of the hook that is run after a successful delete, when one is set.
        /// </summary>
        public delegate void CallBack();
        private Container container;
        private CallBack callBack;
        /// <summary>
        /// Created with the page, shown modally by the constructor and closed by
        /// Worker_RunWorkerCompleted.
        /// </summary>
        Win_PreLoader preLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// Optional page whose LoadData member is called by name after a save or delete, so it can
        /// refresh its data.
        /// </summary>
        Page MyParent;
        /// <summary>
        /// Passed to Utility.ExecuteDisplaySetting once the controls exist.
        /// </summary>
        string Setting;
        string id;
        /// <summary>
        /// ShowDialog blocks here but keeps pumping messages, so the dispatched DoWork body runs
        /// while the preloader is visible. The constructor returns only after the worker completes
        /// and the preloader is closed.
        /// </summary>
        public VContainer(string Setting, string id = null, Page MyParent = null)
        {
            this.Setting = Setting;
            this.id = id;
            this.MyParent = MyParent;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(Worker_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            bw.RunWorkerAsync();
            preLoader.ShowDialog();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Also runs when the load failed, because DoWork catches its own exceptions, so the
            // preloader never stays open.
            preLoader.Close();
        }
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Invoke is synchronous, so the worker thread only waits while every step below runs
            // on the UI thread at Background priority.
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    // The controls are created here rather than in the constructor, so they do not
                    // exist until this dispatched call runs.
                    InitializeComponent();
                    // A null, empty or whitespace id means a new, empty record; any other id loads
                    // the stored one.
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        container = new Container();
                    }
                    else
                    {
                        container = ApiHelper.Get<Container>(id);
                    }
                    this.DataContext = container;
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
                // Button1 is the "Yes" choice, so answering "No" leaves the page open.
                if (Utility.Show("Quit ?", "Yes", "No") == Utility.MessageResult.Button1)
                {
                    OblazoNavigator.GoBack();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region "Menu"
        /// <summary>
        /// Removes any existing Action tab first so repeated calls do not stack tabs, then appends
        /// the new tab and selects it as the last item.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();
            var Tab = new RibbonTab();
            Tab.Header = "Action";
            Tab.Name = "tabAction";
            Tab.KeyTip = "Z";

            var g = new RibbonGroup();
            g.Header = "Menu";
            var b = new RibbonButton()
            {
                Label = "Save",
                Name = "btnSave",
                KeyTip = "S"
            };
            b.Click += Save_Click;
            // Icons load from application resources through pack URIs.
            b.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            g.Items.Add(b);

            b = new RibbonButton()
            {
                Label = "Close",
                Name = "btnClose",
                KeyTip = "C"
            };
            b.Click += Close_Click;
            b.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            g.Items.Add(b);
            

            Tab.Items.Add(g);

            Utility.MainMenu.Items.Add(Tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Builds the same tab as LoadMenu but with Save disabled. Save_Click calls this before
        /// persisting so Save cannot be clicked again mid-save; LoadMenu re-enables it afterwards
        /// or on error.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();
            var Tab = new RibbonTab();
            Tab.Header = "Action";
            Tab.Name = "tabAction";
            Tab.KeyTip = "Z";

            var g = new RibbonGroup();
            g.Header = "Menu";
            var b = new RibbonButton()
            {
                Label = "Save",
                Name = "btnSave",
                KeyTip = "S",
                IsEnabled = false
            };
            b.Click += Save_Click;
            b.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            g.Items.Add(b);

            b = new RibbonButton()
            {
                Label = "Close",
                KeyTip = "C",
                Name= "btnClose"
            };
            b.Click += Close_Click;
            b.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            g.Items.Add(b);

            Tab.Items.Add(g);

            Utility.MainMenu.Items.Add(Tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Once any tab has the header "Action", the last tab is removed, which relies on the
        /// Action tab being the last one added. For tabs [Home, Action], index 1 is removed. Every
        /// item must be a HeaderedItemsControl for the foreach cast to succeed.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (HeaderedItemsControl item in Utility.MainMenu.Items)
            {
                string header = item.Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    // Leaving the loop right away is required because the collection was just
                    // changed and continuing the enumeration would throw.
                    break;
                }
            }
        }
        #endregion
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus off the current TextBox makes its LostFocus-triggered binding write the
            // typed text into container before validation.
            MoveFocus(new TraversalRequest((FocusNavigationDirection.Next)));
            try
            {
                if (Validate())
                {
                    RefreshLoadMenu();
                    // A blank Id marks a record that has not been stored yet, so true is passed
                    // for a new record and false for an existing one.
                    if (string.IsNullOrWhiteSpace(container.Id))
                        ApiHelper.SaveContainer(container, true);
                    else
                        ApiHelper.SaveContainer(container, false);
                    if (MyParent != null)
                    {
                        // Resolved by name at runtime; if the parent has no matching LoadData, the
                        // exception falls to the catch below, which shows the message and restores
                        // the menu.
                        Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    }
                    OblazoNavigator.GoBack();
                    LoadMenu();

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // Rebuilds the tab so the Save button disabled by RefreshLoadMenu becomes usable
                // again.
                LoadMenu();
            }
        }
        
        private void Page_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    // Reuses the Close confirmation dialog, so Escape also asks before leaving.
                    Close_Click(sender, new RoutedEventArgs());
                }
                else if (e.Key == Key.Enter) //Press enter for go to next textbox
                {
                    // Only TextBox and ComboBox sources are moved on; Enter in other controls
                    // keeps its normal behaviour.
                    TextBox tb = e.Source as TextBox;
                    if (tb != null)
                    {
                        tb.MoveFocus(new TraversalRequest((FocusNavigationDirection.Next)));
                        e.Handled = true;
                    }
                    var cb = e.Source as ComboBox;
                    if (cb != null)
                    {
                        cb.MoveFocus(new TraversalRequest((FocusNavigationDirection.Next)));
                        e.Handled = true;
                    }
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.S) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.S))
                {
                    TextBox tb = e.Source as TextBox;
                    if (tb != null)
                    {
                        // Focus has not left the TextBox, so its text is pushed into the bound
                        // property by hand before saving.
                        BindingExpression binding = tb.GetBindingExpression(TextBox.TextProperty);
                        binding.UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // No is the default button, so pressing Enter in the dialog does not delete.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        // The Id is taken before the delete call so it is the exact key sent to
                        // the API.
                        string _Id = container.Id;
                        try
                        {
                            ApiHelper.Delete<Container>(_Id);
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
                            // On failure the page stays open and the parent is not reloaded.
                            MessageBox.Show(ex.Message);
                        }

                    }
                    e.Handled = true;
                }
                #region Textbox with Button ClearStyle
                // Runs after every key branch above, so any key pressed in a TextBox resets its
                // background to white.
                TextBox MyTextBox = e.Source as TextBox;
                if (MyTextBox != null)
                {
                    MyTextBox.Background = Brushes.White;
                }
                #endregion Textbox with Button ClearStyle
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
                // Puts the keyboard focus on the first focusable control when the page opens.
                MoveFocus(new TraversalRequest((FocusNavigationDirection.First)));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Runs ContainerValidator on the bound record and, if it fails, shows every error message
        /// in one box. Two failures "A" and "B" produce "A", a newline, then "B". Returns false in
        /// that case so Save_Click skips persisting.
        /// </summary>
        bool Validate()
        {
            var validator = new ContainerValidator();
            var results = validator.Validate(container);
            if (!results.IsValid)
            {
                string message = "";
                foreach (var failure in results.Errors)
                {
                    if (!string.IsNullOrWhiteSpace(message))
                    {
                        message += Environment.NewLine;
                    }
                    message += failure.ErrorMessage;
                }
                MessageBox.Show(message);
                return false;
            }
            return true;
        }


        /// <summary>
        /// The text box handlers below pass their events to the shared Utility handlers, so text
        /// boxes here behave the same way as elsewhere in the application.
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
