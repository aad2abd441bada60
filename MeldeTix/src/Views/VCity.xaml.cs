/*
 * Provides a WPF page for creating or editing one City record. The constructor starts a
 * BackgroundWorker whose DoWork marshals straight back to the UI thread to build the page and load
 * the city. Meanwhile the constructor blocks in the modal preloader until the worker's completion
 * handler closes it. When loaded, the page adds an "Action" tab with Save and Close to the shared
 * Utility.MainMenu ribbon. Save validates, saves through ApiHelper, asks the parent page to reload
 * and navigates back; Escape, Ctrl+S and Ctrl+D route to close, save and delete, and each of those
 * exits removes the Action tab first.
 */
using FluentValidation.Results;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MeldeTix.Models;
using System.ComponentModel;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VCity.xaml
    /// </summary>
    public partial class VCity : Page
    {
        /// <summary>
        /// Page that opened this one. After a save or delete its LoadData method is called through
        /// dynamic, so that method is only checked at run time.
        /// </summary>
        private Page MyParent = null;
        private City city;
        private string Setting;
        /// <summary>
        /// City key. Null or whitespace means a new, empty City is edited instead of one fetched
        /// from ApiHelper.
        /// </summary>
        private string id;

        // Use Wait-Dialog over here.
        private Win_PreLoader preLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// Returns only after the preloader dialog closes, so loading has already been attempted
        /// when the caller gets the page. ShowDialog runs a nested message loop, which lets the
        /// worker's Dispatcher.Invoke execute on this same UI thread while the constructor is still
        /// waiting.
        /// </summary>
        public VCity(string Setting,string id = null,Page MyParent = null)
        {
            this.MyParent = MyParent;
            this.Setting = Setting;
            this.id = id;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();

            preLoader.ShowDialog();
        }
        /// <summary>
        /// Runs once DoWork returns, including after a failed load, because DoWork catches its own
        /// errors. Closing the preloader releases the constructor's ShowDialog call.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            preLoader.Close();
        }
        /// <summary>
        /// Does all its work inside Dispatcher.Invoke, because InitializeComponent and the controls
        /// may only be touched on the UI thread. Invoke blocks the worker until the lambda ends, so
        /// completion fires only after loading. An exception such as a failed fetch is only shown,
        /// and it can leave DataContext unset.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                try
                {
                    InitializeComponent();
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        city = new City();
                    }
                    else
                    {
                        city = ApiHelper.Get<City>(id);
                    }

                    this.DataContext = city;

                    Utility.ExecuteDisplaySetting(this, this.Setting);

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Saves only when Validate passes. While SaveCity runs, the tab is swapped for one with
        /// Save disabled. On any exception an enabled tab is put back so the user can retry.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus away makes the focused text box push its pending text into city before
            // validation, because TextBox.Text bindings update their source on LostFocus by
            // default.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                if (Validate())
                {
                    RefreshLoadMenu();
                    // A blank Id marks a city not yet stored. SaveCity gets true for such a city
                    // and false for an existing one.
                    if (string.IsNullOrWhiteSpace(city.Id))
                    {
                        ApiHelper.SaveCity(city, true);
                    }
                    else
                    {
                        ApiHelper.SaveCity(city, false);
                    }
                   
                    // LoadMenu restores the enabled tab and RemoveMenu then takes it off again, so
                    // no Action tab is left behind for the page navigated back to.
                    LoadMenu();
                    if (MyParent != null)
                    {
                        dynamic mine = MyParent;
                        mine.LoadData();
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

        /// <summary>
        /// Replaces any Action tab with a fresh one holding Save and Close. The tab is appended as
        /// the last ribbon tab and selected; RemoveMenu depends on it staying last.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();

            RibbonTab tbAdd = new RibbonTab();
            tbAdd.Header = "Action";
            tbAdd.Name = "tabAction";
            tbAdd.KeyTip = "Z";

            RibbonGroup Group1 = new RibbonGroup();
            Group1.Header = "Menu";
            RibbonButton rb = new RibbonButton();
            rb.Label = "Save";
            rb.Name = "btnSave";
            rb.KeyTip = "S";
            rb.Click += Save_Click;
            rb.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/save.png"));
            Group1.Items.Add(rb);

            rb = new RibbonButton();
            rb.Label = "Close";
            rb.Name = "btnClose";
            rb.KeyTip = "C";
            rb.Click += Close_Click;
            rb.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            Group1.Items.Add(rb);

            tbAdd.Items.Add(Group1);

            Utility.MainMenu.Items.Add(tbAdd);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Same tab as LoadMenu but with Save disabled and another icon. It is shown while a save
        /// runs, so the button cannot start a second save.
        /// </summary>
        public void RefreshLoadMenu()
        {
            RemoveMenu();

            RibbonTab tbAdd = new RibbonTab();
            tbAdd.Header = "Action";
            tbAdd.Name = "tabAction";
            tbAdd.KeyTip = "Z";

            RibbonGroup Group1 = new RibbonGroup();
            Group1.Header = "Menu";
            RibbonButton rb = new RibbonButton();
            rb.Label = "Save";
            rb.Name = "btnSave";
            rb.KeyTip = "S";
            rb.IsEnabled = false;
            rb.Click += Save_Click;
            rb.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/AddMaster.png"));

            Group1.Items.Add(rb);

            rb = new RibbonButton();
            rb.Label = "Close";
            rb.Name = "btnClose";
            rb.KeyTip = "C";
            rb.Click += Close_Click;
            rb.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/close.png"));
            Group1.Items.Add(rb);

            tbAdd.Items.Add(Group1);

            Utility.MainMenu.Items.Add(tbAdd);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }
        /// <summary>
        /// Every ribbon item must be a HeaderedItemsControl with a non-null Header, or the foreach
        /// cast or ToString throws.
        /// </summary>
        public void RemoveMenu()
        {
          foreach(HeaderedItemsControl item in Utility.MainMenu.Items)
            {
                string header = item.Header.ToString();
                if(header== "Action")
                {
                    // Removes the last tab rather than the matched one, relying on LoadMenu or
                    // RefreshLoadMenu having appended the Action tab at the end.
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    // Stopping is required, because continuing the foreach after changing Items
                    // would throw for a modified collection.
                    break;
                }
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                LoadMenu();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Leaves only when the user picks Yes (Button1) in the Utility dialog.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Utility.Show("Quit ?", "Yes", "No") == Utility.MessageResult.Button1)
                {
                    RemoveMenu();
                    OblazoNavigator.GoBack();
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Preview handling sees the key before the focused text box does. Either Ctrl key is
        /// accepted. Every key that gets through without an exception also resets a source text box
        /// to a white background, Escape included.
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
                    var txtBox = e.Source as TextBox;
                    if (txtBox != null)
                    {
                        // The text box still has focus, so its typed text has not reached city
                        // yet. Pushing it here lets Save_Click validate the current input.
                        txtBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
                else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.D) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.D))
                {
                    // No is the default button, so pressing Enter on the prompt does not delete.
                    if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        var id = this.city.Id;
                        try
                        {
                            ApiHelper.Delete<City>(id);

                            if (MyParent != null)
                            {
                                dynamic mine = MyParent;
                                mine.LoadData();
                            }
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

                var txt = e.Source as TextBox;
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

        /// <summary>
        /// Runs CityValidator on city and, when any rule fails, shows all messages in one box and
        /// returns false. For failures "A" and "B", message becomes "A", then "A" plus a newline
        /// plus "B", because a newline is added only once message is non-blank.
        /// </summary>
        private bool Validate()
        {
            var validator = new CityValidator();
            var results = validator.Validate(this.city);
            if (!results.IsValid)
            {
                var message = "";
                foreach (ValidationFailure failure in results.Errors)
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
        /// These text box handlers forward to Utility, so key and focus behaviour is shared with
        /// other pages.
        /// </summary>
        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
