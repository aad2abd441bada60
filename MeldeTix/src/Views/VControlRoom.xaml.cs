/*
 * Provides a WPF page for setting the selected value of one ControlRoom record fetched by integer
 * id. Loading uses a blocking preloader plus a BackgroundWorker that marshals onto the UI thread.
 * The record's pipe-separated PossibleValues, when present, fill the combo box; otherwise the
 * combo is disabled and the text box enabled for free entry. Save writes the record through
 * ApiHelper without validation, reloads the parent page and navigates back. It then copies the new
 * SelectedValue into the cached Utility.ControlRooms entry with the same Feature.
 */
using FluentValidation.Results;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MeldeTix.Models;
using System.ComponentModel;
using System.Collections.Generic;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VControlRoom.xaml
    /// </summary>
    public partial class VControlRoom : Page
    {
        public delegate void CallBack();

        private CallBack callBack;
        private Page MyParent=null;
        private int id;
        
        
        /// <summary>
        /// Starts as an empty instance, so the field is not null before the fetch replaces it.
        /// </summary>
        ControlRoom controlRoom=new ControlRoom(); 
        #region Constructor
        private Win_PreLoader PreLoader = new Win_PreLoader("Loading...");
        /// <summary>
        /// Blocks in the preloader's ShowDialog until the worker finishes. The nested message loop
        /// lets the worker's Dispatcher.Invoke run on this UI thread.
        /// </summary>
        public VControlRoom(int id,Page MyParent=null)
        {
            this.id = id;
            this.MyParent = MyParent;


            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();

            PreLoader.ShowDialog();
        }
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PreLoader.Close();
        }

        /// <summary>
        /// Builds the page and fetches the record on the UI thread through Dispatcher.Invoke. Any
        /// exception is only shown, so the page can be left without a DataContext.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                try
                {
                    InitializeComponent();
                    this.controlRoom = ApiHelper.Get<ControlRoom>(id);


                    ///FOR COMBO
                    if (!string.IsNullOrEmpty(controlRoom.PossibleValues))
                    {
                        // Each entry becomes both key and value, so the combo shows and stores the
                        // raw text. A repeated entry such as "On|Off|On" makes the third Add
                        // throw, and the catch reports it before DataContext is set.
                        var possiblevalues = controlRoom.PossibleValues.Split('|').ToList();
                        Dictionary<string, string> dc = new Dictionary<string, string>();
                        foreach (var item in possiblevalues)
                        {
                            dc.Add(item, item);
                        }
                        this.cmbValues.ItemsSource = dc;
                    }
                    ///FOR TEXTBOX
                    else
                    {
                        // Without a list of allowed values, the text box is the only way to edit
                        // SelectedValue.
                        this.cmbValues.IsEnabled = false;
                        this.txtSelectedValue.IsEnabled = true;
                    }



                    this.DataContext = controlRoom;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }, DispatcherPriority.Background);
        }
        #endregion


        /// <summary>
        /// Asks before leaving and removes the Action tab only on Yes.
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
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Removes any existing Action tab, then appends and selects a new one with Save and Close
        /// on the shared ribbon. RemoveMenu relies on this tab being the last one.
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
        /// Variant with Save disabled, shown while the save call runs. Unlike LoadMenu, its Save
        /// button has no KeyTip.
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
            rb.IsEnabled = false;
            rb.Name = "btnSave";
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
        /// Once any tab headed "Action" is found, removes the last ribbon tab, relying on the
        /// Action tab having been appended last. The break stops the foreach from continuing over a
        /// collection it just changed.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (HeaderedItemsControl item in Utility.MainMenu.Items)
            {
                string header = item.Header.ToString();
                if (header == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        /// <summary>
        /// Pushes the text box value into controlRoom explicitly, because typed text may not have
        /// reached the source while the box still has focus. This runs even when the text box is
        /// disabled.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            this.txtSelectedValue.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                // Save is disabled during the call; the catch restores an enabled tab with
                // LoadMenu.
                RefreshLoadMenu();
               

                ApiHelper.SaveControlRooms(controlRoom, false);
                if(MyParent != null)
                {
                    dynamic d = (dynamic)MyParent;
                    d.LoadData();
                }
                RemoveMenu();

                OblazoNavigator.GoBack();
                // Runs after GoBack, so the shared Utility.ControlRooms cache carries the saved
                // SelectedValue for the entry whose Feature matches.
                Utility.ControlRooms.Where(o => o.Feature == this.controlRoom.Feature).FirstOrDefault().SelectedValue =this.controlRoom.SelectedValue ;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LoadMenu();
            }
        }

        private void cmbValues_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handles only Escape, which closes, and Ctrl+S, which saves. Ctrl+S first pushes the
        /// focused text box's text to its source so the save sees it.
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
                        txtBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = true;
                    }
                    Save_Click(sender, new RoutedEventArgs());
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
        }

        /// <summary>
        /// Text box key and focus events forward to the shared Utility handlers.
        /// </summary>
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        /// <summary>
        /// Installs the Action tab each time the page loads.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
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

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
