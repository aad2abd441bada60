/*
 * Builds a type-ahead picker from a text box and a drop-down grid, both driven by one layout
 * string that Layout parses on each call. BuildColumns makes columns from its shown entries,
 * Filter searches all of them, and ShowSelection writes the first entry's value back into the box.
 * Typing runs Filter, which fills and opens the grid. Enter, a click or leaving the box sends the
 * highlighted row to Pick, which commits through SelectedItem. SelectedItem and SelectedValue stay
 * in step through ValueOf and SelectedValuePath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace MeldeTix
{
    /// <summary>
    /// A search box over a list. Typing in txtSearch filters the list shown in a drop-down grid;
    /// Up/Down move through it, Enter, a click or leaving the box picks the row.
    /// DisplayMemberPath is a column layout: "Name,!Alias,>Balance=BalanceV,Search=%SpaceSearchingLedger".
    /// The first entry is the text shown once a row is picked. "!" searches a field without showing
    /// it, ">" right-aligns the column, "Header=Path" shows Path under Header, and "Search=" adds a
    /// field that is only searched. A field marked "%" matches anywhere, the others from the start.
    /// </summary>
    public class AdvanceCombo : UserControl
    {
        public TextBox txtSearch;
        private readonly Popup popup;
        private readonly DataGrid grid;
        /// <summary>
        /// A snapshot taken when ItemsSource is set. Filter searches this list, so items added to
        /// the source collection later are not seen until ItemsSource is assigned again.
        /// </summary>
        private List<object> items = new List<object>();
        private IEnumerable itemsSource;
        private object selectedItem;
        /// <summary>
        /// Kept even when no item matches, so a value set before the list arrives is matched again
        /// once ItemsSource is assigned.
        /// </summary>
        private object selectedValue;
        private string displayMemberPath = "";

        public event EventHandler SelectionChanged;
        public event EventHandler CreateClick;
        public event EventHandler AlterClick;

        public string SelectedValuePath { get; set; }

        public AdvanceCombo()
        {
            txtSearch = new TextBox();
            grid = new DataGrid
            {
                AutoGenerateColumns = false,
                IsReadOnly = true,
                HeadersVisibility = DataGridHeadersVisibility.Column,
                SelectionMode = DataGridSelectionMode.Single,
                MaxHeight = 300,
                MinWidth = 200
            };
            popup = new Popup { PlacementTarget = txtSearch, Placement = PlacementMode.Bottom, StaysOpen = false, Child = grid };
            var panel = new Grid();
            panel.Children.Add(txtSearch);
            panel.Children.Add(popup);
            Content = panel;
            BuildColumns();

            // Only typing while the box has focus filters, so text written from code while focus
            // is elsewhere does not open the drop-down.
            txtSearch.TextChanged += (s, e) => { if (txtSearch.IsKeyboardFocused) Filter(); };
            txtSearch.PreviewKeyDown += TxtSearch_PreviewKeyDown;
            // Leaving the box for anywhere but the grid commits the highlighted row, or restores
            // the shown text when none is highlighted. Focus moving into the grid is left to the
            // mouse handler below.
            txtSearch.LostKeyboardFocus += (s, e) => { if (popup.IsOpen && !(e.NewFocus is Visual v && grid.IsAncestorOf(v))) Pick(grid.SelectedItem); };
            grid.PreviewMouseLeftButtonUp += (s, e) => { if (grid.SelectedItem != null) Pick(grid.SelectedItem); };
        }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                items = value == null ? new List<object>() : value.Cast<object>().ToList();
                // Runs the value setter again so the held value is looked up in the new list. With
                // no match the item becomes null but the value is kept.
                SelectedValue = selectedValue;
            }
        }

        public string DisplayMemberPath
        {
            get { return displayMemberPath; }
            set
            {
                displayMemberPath = value ?? "";
                BuildColumns();
                ShowSelection();
            }
        }

        /// <summary>
        /// One grid column per shown entry of the layout; with no layout the rows show the items
        /// themselves.
        /// </summary>
        private void BuildColumns()
        {
            grid.Columns.Clear();
            foreach (var c in Layout().Where(o => o.Shown))
            {
                var col = new DataGridTextColumn { Header = c.Header, Binding = new Binding(c.Path) };
                if (c.Right)
                {
                    col.ElementStyle = new Style(typeof(TextBlock));
                    col.ElementStyle.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right));
                }
                grid.Columns.Add(col);
            }
            // An empty layout, or one with only hidden entries, leaves no column; this one binds
            // to the row itself and shows its ToString.
            if (grid.Columns.Count == 0)
            {
                grid.Columns.Add(new DataGridTextColumn { Binding = new Binding(".") });
            }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                selectedValue = value == null ? null : ValueOf(value, SelectedValuePath);
                ShowSelection();
            }
        }

        public object SelectedValue
        {
            get { return selectedItem == null ? selectedValue : ValueOf(selectedItem, SelectedValuePath); }
            set
            {
                selectedValue = value;
                // Values compare as strings, so an int 7 finds the item whose Id is "7" when
                // SelectedValuePath is "Id". With duplicates the first match wins.
                selectedItem = value == null ? null : items.FirstOrDefault(o => Equals(ValueOf(o, SelectedValuePath)?.ToString(), value.ToString()));
                ShowSelection();
            }
        }

        /// <summary>
        /// Shows the picked row's text in the box and closes the drop-down.
        /// </summary>
        public void ShowSelection()
        {
            popup.IsOpen = false;
            // The first entry decides the text even when it is hidden with "!".
            var first = Layout().FirstOrDefault();
            txtSearch.Text = selectedItem == null ? "" : (first == null ? selectedItem : ValueOf(selectedItem, first.Path))?.ToString() ?? "";
        }

        private void Filter()
        {
            var text = txtSearch.Text.Trim().ToUpper();
            var fields = Layout().ToList();
            // Empty text lists everything. With no layout the item's ToString must start with the
            // text; otherwise any entry may match. With "Name,Search=%City" and "pun" typed, Name
            // "Punjab Traders" matches from the start and City "Pune" matches anywhere, but Name
            // "Kanpur" alone does not.
            grid.ItemsSource = items.Where(o => text == "" || fields.Count == 0 && (o?.ToString() ?? "").ToUpper().StartsWith(text)
                || fields.Any(f => Matches(ValueOf(o, f.Path), text, f.Anywhere))).ToList();
            // The first match is highlighted so Enter picks it at once; no matches leaves nothing
            // highlighted.
            grid.SelectedIndex = grid.Items.Count > 0 ? 0 : -1;
            popup.IsOpen = true;
        }

        private static bool Matches(object value, string text, bool anywhere)
        {
            var s = (value?.ToString() ?? "").ToUpper();
            return anywhere ? s.Contains(text) : s.StartsWith(text);
        }

        private void Pick(object item)
        {
            popup.IsOpen = false;
            if (item == null)
            {
                ShowSelection();
                return;
            }
            // Taken before the assignment, so picking the same item again rewrites the text but
            // raises no event.
            bool changed = !Equals(item, selectedItem);
            SelectedItem = item;
            if (changed)
            {
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void TxtSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Alt alone counts; with Alt held WPF reports the letter in SystemKey, not Key.
            // Each shortcut is consumed only when its event has a handler.
            bool alt = Keyboard.Modifiers == ModifierKeys.Alt;
            if (alt && e.SystemKey == Key.C && CreateClick != null)
            {
                CreateClick(this, EventArgs.Empty);
                e.Handled = true;
            }
            else if (alt && e.SystemKey == Key.A && AlterClick != null)
            {
                AlterClick(this, EventArgs.Empty);
                e.Handled = true;
            }
            else if (e.Key == Key.Down || e.Key == Key.Up)
            {
                // The first arrow press opens the list for the current text instead of moving.
                if (!popup.IsOpen)
                {
                    Filter();
                }
                else
                {
                    int i = grid.SelectedIndex + (e.Key == Key.Down ? 1 : -1);
                    if (i >= 0 && i < grid.Items.Count)
                    {
                        grid.SelectedIndex = i;
                        grid.ScrollIntoView(grid.SelectedItem);
                    }
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Enter && popup.IsOpen)
            {
                // Enter is not marked handled, so later handlers still receive it.
                Pick(grid.SelectedItem);
            }
            else if (e.Key == Key.Escape && popup.IsOpen)
            {
                ShowSelection();
                e.Handled = true;
            }
        }

        private static object ValueOf(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
            {
                return item;
            }
            // Only a public property of exactly that name is read, so "A.B" or a missing name
            // gives null and that field never matches.
            var p = item.GetType().GetProperty(path);
            return p == null ? null : p.GetValue(item);
        }

        private IEnumerable<Column> Layout()
        {
            foreach (var part in displayMemberPath.Split(',').Select(o => o.Trim()).Where(o => o != ""))
            {
                // "!" counts only as the first character, and ">" may follow it.
                // ">Balance=BalanceV" is shown, right-aligned, headed "Balance" and bound to
                // "BalanceV"; "!>X" is hidden and right-aligned.
                var c = new Column { Shown = !part.StartsWith("!"), Right = part.TrimStart('!').StartsWith(">") };
                var name = part.TrimStart('!', '>');
                var eq = name.IndexOf('=');
                c.Header = eq < 0 ? name : name.Substring(0, eq);
                c.Path = eq < 0 ? name : name.Substring(eq + 1);
                // Only a "%" at the start of the path marks it: "Search=%SpaceSearchingLedger"
                // gives path "SpaceSearchingLedger", matched anywhere. With no "=" the header
                // keeps the "%".
                c.Anywhere = c.Path.StartsWith("%");
                c.Path = c.Path.TrimStart('%');
                if (c.Header == "Search")
                {
                    c.Shown = false;
                }
                // Parsed lazily on every call, so a new DisplayMemberPath takes effect at once.
                yield return c;
            }
        }

        private class Column
        {
            public string Header;
            public string Path;
            public bool Shown;
            public bool Right;
            public bool Anywhere;
        }
    }
}
