/*
 * Edits a tax category. The constructor creates or fetches it and fills eight ledger combos from
 * one shared ledger list. Combos maps each combo to a TaxCategory property name, and both
 * directions go through that map using reflection: the constructor reads each property to select
 * its combo, and Save_Click writes each combo's value back. Save_Click then validates, saves,
 * reloads the parent and navigates back. Adding a ledger field takes one map entry whose string
 * exactly matches a property name.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VTaxCategory.xaml: a tax category with its rate and the ledgers its
    /// purchase, sale and GST amounts are posted to.
    /// </summary>
    public partial class VTaxCategory : Page
    {
        private readonly TaxCategory taxCategory;
        private readonly Page MyParent;
        private readonly string Setting;

        public VTaxCategory(string Setting, string id = null, Page MyParent = null)
        {
            InitializeComponent();
            this.Setting = Setting;
            this.MyParent = MyParent;
            // An empty or whitespace id means a new category is created rather than fetched.
            taxCategory = string.IsNullOrWhiteSpace(id) ? new TaxCategory() : ApiHelper.Get<TaxCategory>(id, "N", "");
            var ledgers = ApiHelper.LoadLedgerVM();
            foreach (var pair in Combos())
            {
                pair.Key.DisplayMemberPath = "Name,!Alias,City";
                pair.Key.SelectedValuePath = "Id";
                pair.Key.ItemsSource = ledgers;
                // GetProperty looks the property up by its exact name. A name with no matching
                // property returns null, and the GetValue call then throws.
                pair.Key.SelectedValue = typeof(TaxCategory).GetProperty(pair.Value).GetValue(taxCategory);
            }
            DataContext = taxCategory;
            // The display setting is applied after the data is bound.
            Utility.ExecuteDisplaySetting(this, Setting);
        }

        /// <summary>
        /// A new dictionary is built on each call from the named controls, so it is only valid
        /// after InitializeComponent.
        /// </summary>
        private Dictionary<AdvanceCombo, string> Combos()
        {
            return new Dictionary<AdvanceCombo, string>
            {
                { cmbPurLedger, "PurLedgerId" }, { cmbSaleLedger, "SaleLedgerId" },
                { cmbCInLedger, "CInLedgerId" }, { cmbCOutLedger, "COutLedgerId" },
                { cmbSInLedger, "SInLedgerId" }, { cmbSOutLedger, "SOutLedgerId" },
                { cmbIInLedger, "IInLedgerId" }, { cmbIOutLedger, "IOutLedgerId" }
            };
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            RemoveMenu();
            RibbonTab tab = new RibbonTab { Header = "Action", Name = "tabAction", KeyTip = "Z" };
            RibbonGroup group = new RibbonGroup { Header = "Menu" };
            // Each tuple holds the label, name, key tip and icon file name. The click handler is
            // chosen by the label.
            foreach (var b in new[] { ("Save", "btnSave", "S", "save"), ("Close", "btnClose", "C", "close") })
            {
                RibbonButton button = new RibbonButton { Label = b.Item1, Name = b.Item2, KeyTip = b.Item3 };
                button.Click += b.Item1 == "Save" ? (RoutedEventHandler)Save_Click : Close_Click;
                button.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/Icons/" + b.Item4 + ".png"));
                group.Items.Add(button);
            }
            tab.Items.Add(group);
            Utility.MainMenu.Items.Add(tab);
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
            txtName.Focus();
        }

        public void RemoveMenu()
        {
            foreach (HeaderedItemsControl n in Utility.MainMenu.Items)
            {
                if (n.Header.ToString() == "Action")
                {
                    Utility.MainMenu.Items.RemoveAt(Utility.MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus away makes the focused TextBox push its text into the bound property
            // before saving.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            try
            {
                foreach (var pair in Combos())
                {
                    // A combo with no selection writes null to its property.
                    typeof(TaxCategory).GetProperty(pair.Value).SetValue(taxCategory, pair.Key.SelectedValue?.ToString());
                }
                var result = new TaxCategoryValidator().Validate(taxCategory);
                if (!result.IsValid)
                {
                    // All validation errors are shown one per line, and nothing is saved.
                    MessageBox.Show(string.Join("\n", result.Errors.Select(o => o.ErrorMessage)));
                    return;
                }
                // An empty Id sends the category as new. Otherwise it is sent as an update.
                ApiHelper.SaveTaxCategory(taxCategory, string.IsNullOrWhiteSpace(taxCategory.Id));
                if (MyParent != null)
                {
                    Dynamitey.Dynamic.InvokeMemberAction(MyParent, "LoadData");
                }
                RemoveMenu();
                OblazoNavigator.GoBack();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Unlike Save, closing neither confirms nor reloads the parent.
            RemoveMenu();
            OblazoNavigator.GoBack();
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close_Click(sender, e);
            }
            else if (e.Key == Key.S && Keyboard.Modifiers == ModifierKeys.Control)
            {
                (e.Source as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                // Keyboard.Modifiers must be exactly Control, so Ctrl+Shift+S does not save.
                Save_Click(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// These four handlers pass the event to Utility's shared textbox behaviour.
        /// </summary>
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }
    }
}
