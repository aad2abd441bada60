/*
 * Edits one item voucher held in the voucher field. LoadData fills the pick lists from ApiHelper
 * and copies a new or fetched voucher into the controls. The entry boxes then build VoucherMeta
 * lines in voucher.Metas and VoucherFooter charges in voucher.Footers, and each change to lines,
 * footers, TCS or TDS runs Refresh. Save_Click copies the header controls back onto the voucher,
 * checks it, saves it and then runs FollowRates. Alias picks the purchase or sale side for rates
 * and ledgers, and a few branches for Sale, Supply, Sauda and Purchase. PlaceOfSupply keeps the
 * bill-to party ledger on the voucher current and must run before LineRebates reads it.
 */
using Dynamitey;
using MeldeTix.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeTix.Views
{
    /// <summary>
    /// Item voucher entry (sale, purchase, notes, supply): the party, the item lines and the
    /// footer charges, with GST, TCS and TDS worked out by RefreshSundry.
    /// </summary>
    public partial class VInvoiceM21 : Page
    {
        /// <summary>
        /// The voucher on screen. LoadData replaces it on every load, including right after a new
        /// voucher is saved.
        /// </summary>
        private Voucher voucher;
        /// <summary>
        /// A blank id means a new voucher. whereClause filters the series list. Alias is the group
        /// name that is compared with PurchaseSide and with literal names such as "Sale" and
        /// "Supply".
        /// </summary>
        private string id, whereClause, Alias;
        /// <summary>
        /// The page that opened this one. After an edit is saved, or after a delete, its LoadData
        /// is called by name through Dynamitey.
        /// </summary>
        private Page MyParent;
        /// <summary>
        /// All items, kept for the item combo, for pasting lines by name and for turning a pending
        /// order into an item.
        /// </summary>
        private List<Item> itemsList = new List<Item>();
        /// <summary>
        /// Used to link footers to their Sundry at load and to build footers from a charge set.
        /// </summary>
        private List<Sundry> sundriesList = new List<Sundry>();
        /// <summary>
        /// Reloaded from the API each time F7 is pressed.
        /// </summary>
        private List<ChargeSet> chargeSets = new List<ChargeSet>();
        /// <summary>
        /// Percentages read from the first line's TPer and TDSPer at load, so they are 0 on a
        /// voucher with no lines. The TCS and TDS windows replace them.
        /// </summary>
        private decimal tcs, tds;
        /// <summary>
        /// Set by PlaceOfSupply and empty until it first runs.
        /// </summary>
        private string PlaceOfSupplyStateId = "";
        /// <summary>
        /// ItemLine looks up an item's category here to find the ledgers for its line.
        /// </summary>
        private List<TaxCategory> taxCategories = new List<TaxCategory>();
        /// <summary>
        /// The last ship-to ledger fetched. PlaceOfSupply fetches again only when the ship-to id
        /// changes.
        /// </summary>
        private Ledger shipToLedger;

        /// <summary>
        /// The groups entered on the purchase side: they take the item's purchase rate and its
        /// category's purchase and input tax ledgers.
        /// </summary>
        private static readonly string[] PurchaseSide = { "Purchase", "Debit Note", "Opening Stock", "RCM", "GST Inward", "Sale Advice" };

        /// <summary>
        /// The SelectionChanged handler is attached before LoadData runs, so it is already live
        /// when LoadData sets the bill-to value. An exception anywhere in setup, including from the
        /// API calls in LoadData, ends in a message box.
        /// </summary>
        public VInvoiceM21(string id, Page parent, string where, string alias)
        {
            try
            {
                this.id = id;
                MyParent = parent;
                whereClause = where ?? "";
                Alias = alias;
                InitializeComponent();
                cmbBillTo.SelectionChanged += cmbBillTo_SelectionChanged;
                LoadData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A blank id opens a new voucher dated on the login date; any other id loads that voucher.
        /// </summary>
        public void LoadData()
        {
            // The series filter is the page's clause with every "VoucherSeriesNav." prefix
            // removed. The same list is used below to preselect a series when there is exactly
            // one.
            var series = ApiHelper.Get<VoucherSeries>(new Dictionary<string, string> { { "where", whereClause.Replace("VoucherSeriesNav.", "") } });
            cmbVoucherType.ItemsSource = series;
            cmbVoucherType.DisplayMemberPath = "Name";
            cmbVoucherType.SelectedValuePath = "Id";
            // Items, sundries and tax categories are fetched unfiltered and kept in fields for
            // later lookups.
            itemsList = ApiHelper.Get<Item>(new Dictionary<string, string>());
            sundriesList = ApiHelper.Get<Sundry>(new Dictionary<string, string>());
            taxCategories = ApiHelper.Get<TaxCategory>(new Dictionary<string, string>());
            // One ledger list feeds six combos. The godown list comes from its own call with its
            // own arguments.
            var ledgers = ApiHelper.LoadLedgerVM();
            SetList(cmbBillTo, ledgers, "Name,!Alias,City,!GSTIN,Search=%SpaceSearchingLedger", "Id");
            SetList(cmbShipTo, ledgers, "Name,!Alias,City,!GSTIN,Search=%SpaceSearchingLedger", "Id");
            SetList(cmbTransporter, ledgers, "Name,City", "Id");
            SetList(cmbAgent, ledgers, "Name,City", "Id");
            SetList(cmbSalesMan, ledgers, "Name,City", "Id");
            SetList(cmbMOP, ledgers, "Name", "Id");
            SetList(cmbGodown, ApiHelper.LoadLedgerVM("MHO17", "1"), "Name", "Id");
            SetList(cmbItems, itemsList, "Name,Variant,!Alias,>Rate=SaleRate", "Id");
            SetList(cmbSundry, sundriesList, "Name,!Alias", "Id");
            // A Dictionary binds as key-value pairs, so "Value" is shown and "Key" is selected.
            // The keys "0" and "1" match IncludingTax.ToString() below and the "1" test in
            // Save_Click.
            SetList(cmbIncludeTax, new Dictionary<string, string> { { "0", "Excluding Tax" }, { "1", "Including Tax" } }, "Value", "Key");
            SetList(cmbFreight, new Dictionary<string, string> { { "Paid", "Paid" }, { "To Pay", "To Pay" } }, "Value", "Key");

            if (string.IsNullOrWhiteSpace(id))
            {
                lblTitle.Text = "Create " + Alias;
                voucher = new Voucher();
                // With several series the user must choose one, and Save_Click refuses a voucher
                // with an empty series.
                if (series.Count == 1)
                {
                    voucher.VoucherSeriesId = series[0].Id;
                }
            }
            else
            {
                lblTitle.Text = "Edit " + Alias;
                voucher = ApiHelper.Get<Voucher>(id, "N", "");
                // An edited voucher keeps its series.
                cmbVoucherType.IsEnabled = false;
            }
            // DisplayTotal reads each footer's SundryNav to decide whether its amount is added
            // outside the taxable value. A Sundry_Id not found in the list leaves SundryNav null,
            // and that footer is left out of the sum.
            foreach (var footer in voucher.Footers)
            {
                footer.SundryNav = sundriesList.FirstOrDefault(o => o.Id == footer.Sundry_Id);
            }
            // FirstOrDefault on a decimal sequence gives 0 when there are no lines.
            tcs = voucher.Metas.Select(o => o.TPer).FirstOrDefault();
            tds = voucher.Metas.Select(o => o.TDSPer).FirstOrDefault();
            // Dates are shown as dd-MMM-yyyy, the same form ReadDate writes back.
            txtMyDate.Text = voucher.VoucherDateV.ToString("dd-MMM-yyyy");
            dprDated.Text = voucher.DatedV.ToString("dd-MMM-yyyy");
            cmbVoucherType.SelectedValue = voucher.VoucherSeriesId;
            cmbBillTo.SelectedValue = voucher.Ledger_Id;
            cmbShipTo.SelectedValue = voucher.LedgerId2;
            cmbIncludeTax.SelectedValue = voucher.IncludingTax.ToString();
            cmbMOP.SelectedValue = voucher.MOP;
            cmbTransporter.SelectedValue = voucher.TransporterId;
            cmbAgent.SelectedValue = voucher.Agent;
            cmbSalesMan.SelectedValue = voucher.SalesManId;
            cmbFreight.SelectedValue = voucher.TransportFreightType;
            txtInvoiceNumber.Text = voucher.ReferenceNumber;
            txtGRNumber.Text = voucher.TransportDocNumber;
            txtVehicleNumber.Text = voucher.TransportVehicleNumber;
            txtRemark.Text = voucher.Other1;
            txtRemark2.Text = voucher.Other2;
            txtEwaybill.Text = voucher.EwayBill;
            txtNarration.Text = voucher.Narration;
            lblInvoiceNumber.Text = voucher.FormatedNumber;
            // This label is cleared on every load because a number typed through Number_Click
            // belonged to the voucher just replaced.
            lblManualNumber.Text = "";
            // Totals are rebuilt from the loaded lines instead of being shown from stored amounts.
            RefreshSundry();
            DisplayTotal();
        }

        /// <summary>
        /// The combo takes any IEnumerable. The display and value strings are handed to
        /// AdvanceCombo as they stand.
        /// </summary>
        private static void SetList(AdvanceCombo combo, System.Collections.IEnumerable list, string display, string value)
        {
            combo.SelectedValuePath = value;
            combo.DisplayMemberPath = display;
            combo.ItemsSource = list;
        }

        /// <summary>
        /// The state the goods go to: the ship-to party's state, else the bill-to party's. With
        /// no party the branch's own state is taken, so the supply counts as within the state.
        /// </summary>
        private void PlaceOfSupply()
        {
            // The bill-to id comes from the combo and falls back to the stored one when nothing is
            // selected.
            voucher.Ledger_Id = cmbBillTo.SelectedValue?.ToString() ?? voucher.Ledger_Id;
            // The party ledger is fetched only for a real id ("-Main-" counts as none) that
            // differs from the one already on LedgerIndexNav. Repeated calls for the same party
            // therefore make no API call.
            if (!string.IsNullOrEmpty(voucher.Ledger_Id) && voucher.Ledger_Id != "-Main-" && voucher.LedgerIndexNav?.LedgerNav?.Id != voucher.Ledger_Id)
            {
                voucher.LedgerIndexNav = new LedgerIndex { Id = voucher.Ledger_Id, LedgerId = voucher.Ledger_Id, LedgerNav = ApiHelper.Get<Ledger>(voucher.Ledger_Id, "N", "") };
            }
            // With no ship-to chosen, the bill-to party names the state.
            string ledgerId = cmbShipTo.SelectedValue?.ToString() ?? voucher.Ledger_Id;
            if (string.IsNullOrEmpty(ledgerId) || ledgerId == "-Main-")
            {
                // This leaves shipToLedger as it was.
                PlaceOfSupplyStateId = Utility.StateId;
                return;
            }
            // The bill-to party stays on the voucher for its rates and rebates; the ship-to
            // party only names the state.
            if (ledgerId == voucher.Ledger_Id)
            {
                // This reuses the bill-to ledger fetched above rather than calling the API again.
                shipToLedger = voucher.LedgerIndexNav.LedgerNav;
            }
            else if (shipToLedger == null || shipToLedger.Id != ledgerId)
            {
                shipToLedger = ApiHelper.Get<Ledger>(ledgerId, "N", "");
            }
            // For example, a party billed in one state and shipped to another gives the ship-to
            // party's state.
            PlaceOfSupplyStateId = shipToLedger.State_Id;
        }

        /// <summary>
        /// Choosing the bill-to party sets it on the voucher and shows its turnover and balance.
        /// </summary>
        private void cmbBillTo_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Only the id is set here, and it may be null. LedgerIndexNav is brought up to
                // date later, by PlaceOfSupply.
                voucher.Ledger_Id = cmbBillTo.SelectedValue?.ToString();
                if (string.IsNullOrEmpty(voucher.Ledger_Id) || voucher.Ledger_Id == "-Main-")
                {
                    // The chained assignment clears all three displays.
                    txtTurnOver.Text = txtBalance.Text = lblBalance.Text = "";
                    return;
                }
                txtTurnOver.Text = ApiHelper.LoadPartyTurnover(voucher.Ledger_Id, voucher.Id ?? "").ToString("0.00");
                var balance = ApiHelper.LedgerBal(voucher.Ledger_Id);
                // If LedgerBal returns null, the box is empty and the label reads "Balance: ".
                txtBalance.Text = balance?.BalanceV;
                lblBalance.Text = "Balance: " + balance?.BalanceV;
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Sums what RefreshSundry left on the lines. The sums are the taxable value, the three tax
        /// amounts and TCS, plus footers whose sundry has EffectSalePurchaseLedger 0.
        /// </summary>
        private void DisplayTotal()
        {
            decimal taxable = voucher.Metas.Sum(o => o.TaxableAmount);
            decimal cgst = voucher.Metas.Sum(o => o.CAmt), sgst = voucher.Metas.Sum(o => o.SAmt), igst = voucher.Metas.Sum(o => o.IAmt);
            decimal tcsAmt = voucher.Metas.Sum(o => o.TAmt), tdsAmt = voucher.Metas.Sum(o => o.TDSAmt);
            // Footers with a null SundryNav, or with any other EffectSalePurchaseLedger value, are
            // not added here.
            decimal outside = voucher.Footers.Where(o => o.SundryNav != null && o.SundryNav.EffectSalePurchaseLedger == 0).Sum(o => o.Amount);
            // The TDS amount is shown but is not part of the total.
            decimal total = taxable + cgst + sgst + igst + tcsAmt + outside;
            // While ManualRoundOff is 1, whatever RoundOff holds is kept. btnRoundOff_Click sets
            // it to 0.
            if (voucher.ManualRoundOff == 0)
            {
                // Applies only when the Control Room sets "Auto Round Off" to "Yes". For example,
                // a total of 1234.50 rounds away from zero to 1235, giving 0.50, and 1234.49 gives
                // -0.49. Otherwise the round-off is 0.
                voucher.RoundOff = Utility.ControlRooms?.FirstOrDefault(o => o.Feature == "Auto Round Off")?.SelectedValue == "Yes" ? Math.Round(total, 0, MidpointRounding.AwayFromZero) - total : 0;
            }
            voucher.Amount = total + voucher.RoundOff;
            voucher.TotalQuantity = voucher.Metas.Sum(o => o.Quantity);
            voucher.TotalWeight = voucher.Metas.Sum(o => o.Weight);
            txtTaxableAmt.Text = taxable.ToString("0.00");
            txtCGst.Text = cgst.ToString("0.00");
            txtSGst.Text = sgst.ToString("0.00");
            txtIGst.Text = igst.ToString("0.00");
            txtTcs.Text = tcsAmt.ToString("0.00");
            txtTds.Text = tdsAmt.ToString("0.00");
            txtRoundOff.Text = voucher.RoundOff.ToString("0.00");
            txtFinalAmount.Text = voucher.Amount.ToString("0.00");
            lblTotalQty.Text = "Qty: " + voucher.TotalQuantity.ToString("0.000");
            lblTotalWgt.Text = "Weight: " + voucher.TotalWeight.ToString("0.000");
            // This sums the lines' Amount, which can differ from the taxable value shown above.
            lblTotalGridAmt.Text = "Amount: " + voucher.Metas.Sum(o => o.Amount).ToString("0.00");
        }

        /// <summary>
        /// RefreshSundry must run first, because DisplayTotal only adds up the values it leaves on
        /// the lines and footers.
        /// </summary>
        private void Refresh()
        {
            RefreshSundry();
            DisplayTotal();
        }

        /// <summary>
        /// Text that does not parse, including an empty box, gives 0. Parsing follows the current
        /// culture.
        /// </summary>
        private static decimal Num(TextBox box)
        {
            decimal.TryParse(box.Text, out decimal value);
            return value;
        }

        /// <summary>
        /// On success the box is rewritten in dd-MMM-yyyy whatever form was typed. On failure the
        /// box is left as typed.
        /// </summary>
        private static bool ReadDate(TextBox box, out DateTime date)
        {
            if (DateTime.TryParse(box.Text, out date))
            {
                box.Text = date.ToString("dd-MMM-yyyy");
                return true;
            }
            return false;
        }

        /// <summary>
        /// The menu loaded here is removed by Close_Click through RemoveMenu.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadMenu();
                txtMyDate.Focus();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Escape closes, Ctrl+S saves, F6 lists the party's pending orders, F7 the charge sets.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Escape closes the page only when none of the three popups is open. Each popup
                // has its own Escape handler.
                if (e.Key == Key.Escape && !MyPopup.IsOpen && !MyOrderPopup.IsOpen && !MyChargeSetPopup.IsOpen)
                {
                    Close_Click(sender, e);
                }
                else if (e.Key == Key.S && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    Save_Click(sender, e);
                }
                else if (e.Key == Key.F6 && !string.IsNullOrEmpty(voucher.Ledger_Id))
                {
                    txtLedgerName.Text = cmbBillTo.txtSearch.Text;
                    MyOrderGrid.ItemsSource = ApiHelper.LoadPendingSaudaDetail(voucher.Ledger_Id, Utility.StartDate, voucher.VoucherDate);
                    MyOrderPopup.IsOpen = true;
                    MySearch.Focus();
                }
                else if (e.Key == Key.F7)
                {
                    chargeSets = ApiHelper.Get<ChargeSet>(new Dictionary<string, string>());
                    MyChargeSetGrid.ItemsSource = chargeSets;
                    MyChargeSetPopup.IsOpen = true;
                    MyChargeSearch.Focus();
                }
                else
                {
                    // Other keys are not marked handled, so they go on to the focused control.
                    return;
                }
                e.Handled = true;
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utility.Key_Down(sender, e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Utility.Key_Up(sender, e);
        }

        /// <summary>
        /// Text boxes select their text on focus. A combo passes focus to its search box.
        /// </summary>
        private void PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            (e.Source as TextBox)?.SelectAll();
            (e.Source as AdvanceCombo)?.txtSearch.Focus();
        }

        /// <summary>
        /// An unparsable date leaves the voucher date unchanged.
        /// </summary>
        private void txtMyDate_LostFocus(object sender, RoutedEventArgs e)
        {
            if (ReadDate(txtMyDate, out DateTime date))
            {
                voucher.VoucherDateV = date;
            }
        }

        private void dprDated_LostFocus(object sender, RoutedEventArgs e)
        {
            if (ReadDate(dprDated, out DateTime date))
            {
                voucher.DatedV = date;
            }
        }

        private void cmbVoucherType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            voucher.VoucherSeriesId = cmbVoucherType.SelectedValue?.ToString();
        }

        private void txtQuantity_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty or bad entry becomes 0.000.
            txtQuantity.Text = Num(txtQuantity).ToString("0.000");
        }

        private void txtQuantity_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With a nonzero bharti, the weight is quantity times bharti, for example 10 × 2.5 =
            // 25.000. Setting txtWeight raises its own TextChanged, which prices the line too.
            if (Num(txtBharti) != 0)
            {
                txtWeight.Text = (Num(txtQuantity) * Num(txtBharti)).ToString("0.000");
            }
            LineAmount();
        }

        private void txtWeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            LineAmount();
        }

        private void txtBharti_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This runs even for a zero bharti, so clearing the bharti sets the weight to 0.000
            // and the line is then priced on quantity.
            txtWeight.Text = (Num(txtQuantity) * Num(txtBharti)).ToString("0.000");
        }

        private void txtRate_GotFocus(object sender, RoutedEventArgs e)
        {
            var item = cmbItems.SelectedItem as Item;
            // A rate is suggested only when the box reads zero and an item is chosen.
            // Purchase-side groups take PurchaseRate; the others take SaleRate.
            if (Num(txtRate) == 0 && item != null)
            {
                txtRate.Text = (PurchaseSide.Contains(Alias) ? item.PurchaseRate : item.SaleRate).ToString("0.00");
            }
            txtRate.SelectAll();
        }

        private void txtRate_LostFocus(object sender, RoutedEventArgs e)
        {
            txtRate.Text = Num(txtRate).ToString("0.00");
        }

        private void txtRate_TextChanged(object sender, TextChangedEventArgs e)
        {
            LineAmount();
        }

        /// <summary>
        /// A line is priced on its weight when one is given, else on its quantity.
        /// </summary>
        private void LineAmount()
        {
            // The null test covers TextChanged events raised while the page is still being built.
            // Skipping while the amount box has focus keeps a typed amount from being overwritten,
            // and it stops txtMetaAmount_TextChanged and this method from feeding each other.
            if (txtMetaAmount == null || txtMetaAmount.IsKeyboardFocused)
            {
                return;
            }
            // For example, weight 25 at rate 40 gives 1000.00. With weight 0, quantity 10 at rate
            // 40 gives 400.00.
            decimal basis = Num(txtWeight) != 0 ? Num(txtWeight) : Num(txtQuantity);
            txtMetaAmount.Text = (basis * Num(txtRate)).ToString("0.00");
        }

        private void txtMetaAmount_GotFocus(object sender, RoutedEventArgs e)
        {
            txtMetaAmount.SelectAll();
        }

        /// <summary>
        /// An amount typed by hand sets the rate back from it.
        /// </summary>
        private void txtMetaAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // For example, 1000 typed against weight 25 gives rate 40.00. A zero basis leaves the
            // rate alone. The new rate raises LineAmount, which returns because the amount box has
            // focus.
            decimal basis = Num(txtWeight) != 0 ? Num(txtWeight) : Num(txtQuantity);
            if (txtMetaAmount.IsKeyboardFocused && basis != 0)
            {
                txtRate.Text = (Num(txtMetaAmount) / basis).ToString("0.00");
            }
        }

        private void Click_AddRecord(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = cmbItems.SelectedItem as Item;
                if (item == null)
                {
                    cmbItems.txtSearch.Focus();
                    return;
                }
                // Stock quantity falls back to the quantity when its box is zero. Amount and
                // GridAmount both take the amount box. GridNumber is one past the current line
                // count.
                voucher.Metas.Add(new VoucherMeta
                {
                    ItemId = item.Id,
                    ItemNameV = item.Name,
                    ItemVariantV = item.Variant,
                    HSNCode = item.HSNCode,
                    Quantity = Num(txtQuantity),
                    StockQuantity = Num(txtStkQty) != 0 ? Num(txtStkQty) : Num(txtQuantity),
                    Weight = Num(txtWeight),
                    StockWeight = Num(txtWeight),
                    LessWeight = Num(txtLessWeight),
                    Bharti = Num(txtBharti),
                    Rate = Num(txtRate),
                    RatePer = Num(txtRatePer),
                    RateDis = Num(txtRateDis),
                    BoxQuantity = Num(txtBoxQty),
                    FreeQuantity = Num(txtFreeQty),
                    FreeWeight = Num(txtFreeWgt),
                    MRP = Num(txtMRP),
                    Amount = Num(txtMetaAmount),
                    GridAmount = Num(txtMetaAmount),
                    Rebate1 = Num(txtDiscount1),
                    Rebate2 = Num(txtDiscount2),
                    Rebate3 = Num(txtDiscount3),
                    Remark = txtItemRemark.Text,
                    Remark2 = txtItemRemark2.Text,
                    Remark3 = txtItemRemark3.Text,
                    BatchNo = txtBatchNo.Text,
                    MultiWeight = txtMultiWeight.Text,
                    GodownLedger_Id = cmbGodown.SelectedValue?.ToString(),
                    GridNumber = voucher.Metas.Count + 1
                });
                // The order matters. PlaceOfSupply refreshes the party on LedgerIndexNav before
                // LineRebates reads its rebate types from it.
                ItemLine(voucher.Metas.Last(), item);
                PlaceOfSupply();
                LineRebates(voucher.Metas.Last());
                // Clearing raises the TextChanged handlers. Because txtBharti is cleared after
                // txtWeight, "0.000" is written back into the weight box, and the amount box ends
                // at "0.00".
                foreach (var box in new[] { txtQuantity, txtWeight, txtRate, txtMetaAmount, txtDiscount1, txtDiscount2, txtDiscount3, txtLessWeight, txtBharti, txtItemRemark, txtItemRemark2, txtItemRemark3, txtBatchNo, txtMultiWeight, txtRatePer, txtRateDis, txtBoxQty, txtStkQty, txtFreeQty, txtFreeWgt, txtMRP })
                {
                    box.Text = "";
                }
                // The item is cleared so the next line needs a fresh pick.
                cmbItems.SelectedItem = null;
                Refresh();
                cmbItems.txtSearch.Focus();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Gives a line its item's unit and tax category (RefreshSundry gives it the rate it is
        /// taxed at), and the ledgers the books post it to: the category's sale or purchase
        /// ledger and output or input tax ledgers, on the side of the voucher's group. A Supply
        /// or Sauda line is for the ship-to party.
        /// </summary>
        private void ItemLine(VoucherMeta vm, Item item)
        {
            // A null UOM is stored as an empty string.
            vm.UOM = item.UOM ?? "";
            vm.TaxCategoryId = item.TaxCategoryId;
            var tax = taxCategories.FirstOrDefault(o => o.Id == item.TaxCategoryId);
            // Supply and Sauda lines post to the chosen ship-to ledger and get no tax ledgers
            // here. For other groups, an item whose category is not found gets no ledgers at all.
            if (Alias == "Supply" || Alias == "Sauda")
            {
                vm.Ledger_Id = cmbShipTo.SelectedValue?.ToString();
            }
            else if (tax != null && PurchaseSide.Contains(Alias))
            {
                vm.Ledger_Id = tax.PurLedgerId;
                vm.CLedgerId = tax.CInLedgerId;
                vm.SLedgerId = tax.SInLedgerId;
                vm.ILedgerId = tax.IInLedgerId;
            }
            else if (tax != null)
            {
                vm.Ledger_Id = tax.SaleLedgerId;
                vm.CLedgerId = tax.COutLedgerId;
                vm.SLedgerId = tax.SOutLedgerId;
                vm.ILedgerId = tax.IOutLedgerId;
            }
        }

        /// <summary>
        /// The discounts typed on a line, each based as the bill-to party's rebate type says
        /// ("Percentage" or "Per Unit", the choices of DiscountBasedOn). A percentage is that
        /// percent of the line's amount; a per-unit discount comes off each unit of the rate, as
        /// the prints take it ((Rate - Rebate) x Quantity). A discount always lowers the line
        /// (nature -1).
        /// </summary>
        private void LineRebates(VoucherMeta vm)
        {
            // The same basis as LineAmount: the weight when nonzero, else the quantity.
            decimal basis = vm.Weight != 0 ? vm.Weight : vm.Quantity;
            var party = voucher.LedgerIndexNav?.LedgerNav;
            // Each discount is rounded to 2 places. For example, a Percentage of 5 on amount 1000
            // gives 50.00, and a Per Unit 2 on weight 25 gives 50.00. Any other type is taken as a
            // percentage.
            decimal Amount(string type, decimal value) => Extensions.Round(type == "Per Unit" ? value * basis : vm.Amount * value / 100, 2);
            // With no party, or a party with no type set, the type is "Percentage".
            vm.Rebate1Type = party?.DefaultRebateType ?? "Percentage";
            vm.Rebate2Type = party?.DefaultRebate2Type ?? "Percentage";
            vm.Rebate3Type = party?.DefaultRebate3Type ?? "Percentage";
            vm.Rebate1Amount = Amount(vm.Rebate1Type, vm.Rebate1);
            vm.Rebate2Amount = Amount(vm.Rebate2Type, vm.Rebate2);
            vm.Rebate3Amount = Amount(vm.Rebate3Type, vm.Rebate3);
            vm.Rebate1Nature = vm.Rebate2Nature = vm.Rebate3Nature = -1;
        }

        private void btnAdd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Click_AddRecord(sender, e);
                // Marked handled so the Enter key goes no further.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Takes the line back into the entry boxes to be changed and added again.
        /// </summary>
        private void MyDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a VoucherMeta row is taken back.
            if (!(MyDataGrid.SelectedItem is VoucherMeta vm))
            {
                return;
            }
            // Only these fields return to the boxes. The line's batch, bharti, free quantity,
            // second and third remarks and other fields are not carried back when it is added
            // again.
            cmbItems.SelectedValue = vm.ItemId;
            txtQuantity.Text = vm.Quantity.ToString("0.000");
            txtWeight.Text = vm.Weight.ToString("0.000");
            txtRate.Text = vm.Rate.ToString("0.00");
            txtMetaAmount.Text = vm.Amount.ToString("0.00");
            txtDiscount1.Text = vm.Rebate1.ToString();
            txtDiscount2.Text = vm.Rebate2.ToString();
            txtDiscount3.Text = vm.Rebate3.ToString();
            txtItemRemark.Text = vm.Remark;
            cmbGodown.SelectedValue = vm.GodownLedger_Id;
            // The line leaves the voucher now, so it is gone unless it is added again.
            voucher.Metas.Remove(vm);
            Refresh();
            txtQuantity.Focus();
        }

        private void MyDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete && MyDataGrid.SelectedItem is VoucherMeta vm)
            {
                // The remaining lines keep their GridNumber.
                voucher.Metas.Remove(vm);
                Refresh();
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                // Enter reuses the double-click path. It passes null for the mouse arguments,
                // which that handler does not read.
                MyDataGrid_MouseDoubleClick(sender, null);
                e.Handled = true;
            }
        }

        private void Click_AddSundry(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(cmbSundry.SelectedItem is Sundry sundry))
                {
                    cmbSundry.txtSearch.Focus();
                    return;
                }
                // The footer is added without an Amount; the next step works it out.
                voucher.Footers.Add(new VoucherFooter
                {
                    Sundry_Id = sundry.Id,
                    Name = sundry.Name,
                    NameV = sundry.Name,
                    SundryNav = sundry,
                    Value = Num(txtValue),
                    BroughtDown = Num(txtBroughtDown)
                });
                txtValue.Text = "";
                txtBroughtDown.Text = "";
                cmbSundry.SelectedItem = null;
                Refresh();
                // This is read after Refresh, once the new footer's amount has been filled in.
                txtAmount.Text = voucher.Footers.Last().Amount.ToString("0.00");
                cmbSundry.txtSearch.Focus();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void txtValue_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the value box adds the charge.
                Click_AddSundry(sender, e);
            }
        }

        private void TableViewSundry_RowDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SundryGrid.SelectedItem is VoucherFooter footer)
            {
                cmbSundry.SelectedValue = footer.Sundry_Id;
                txtValue.Text = footer.Value.ToString();
                txtBroughtDown.Text = footer.BroughtDown.ToString();
                // The footer's amount is not put back in a box, because it is worked out again
                // when the footer is re-added.
                voucher.Footers.Remove(footer);
                Refresh();
                txtValue.Focus();
            }
        }

        private void TableViewSundry_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete && SundryGrid.SelectedItem is VoucherFooter footer)
            {
                voucher.Footers.Remove(footer);
                Refresh();
                e.Handled = true;
            }
        }

        private void txtNarration_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                voucher.Narration = txtNarration.Text;
                cmbSundry.txtSearch.Focus();
                // Marked handled so the narration box does not take the Enter.
                e.Handled = true;
            }
        }

        /// <summary>
        /// A new voucher is saved and the page starts the next one; an edited voucher returns to
        /// the page that opened it.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The date box is parsed and reformatted first. A bad date leaves the old voucher
                // date in place, so the text is checked again below.
                txtMyDate_LostFocus(sender, e);
                if (!DateTime.TryParse(txtMyDate.Text, out _))
                {
                    MessageBox.Show("Enter a valid voucher date.");
                    txtMyDate.Focus();
                    return;
                }
                // The Dated box has no such check. An unparsable entry keeps the previous value.
                dprDated_LostFocus(sender, e);
                // Falls back to the voucher's own series when the combo has none selected.
                voucher.VoucherSeriesId = cmbVoucherType.SelectedValue?.ToString() ?? voucher.VoucherSeriesId;
                voucher.Ledger_Id = cmbBillTo.SelectedValue?.ToString();
                voucher.LedgerId2 = cmbShipTo.SelectedValue?.ToString();
                voucher.IncludingTax = cmbIncludeTax.SelectedValue?.ToString() == "1" ? 1 : 0;
                voucher.MOP = cmbMOP.SelectedValue?.ToString();
                voucher.TransporterId = cmbTransporter.SelectedValue?.ToString();
                voucher.Agent = cmbAgent.SelectedValue?.ToString();
                voucher.SalesManId = cmbSalesMan.SelectedValue?.ToString();
                voucher.TransportFreightType = cmbFreight.SelectedValue?.ToString();
                voucher.ReferenceNumber = txtInvoiceNumber.Text;
                voucher.TransportDocNumber = txtGRNumber.Text;
                voucher.TransportVehicleNumber = txtVehicleNumber.Text;
                voucher.Other1 = txtRemark.Text;
                voucher.Other2 = txtRemark2.Text;
                voucher.EwayBill = txtEwaybill.Text;
                voucher.Narration = txtNarration.Text;
                if (string.IsNullOrEmpty(voucher.VoucherSeriesId) || voucher.Metas.Count == 0)
                {
                    MessageBox.Show("Choose a series and add at least one item.");
                    return;
                }
                // Applies only to a new Purchase with a reference number. The save stops when
                // SamePurReffNo returns false.
                if (string.IsNullOrWhiteSpace(voucher.Id) && Alias == "Purchase" && !string.IsNullOrWhiteSpace(voucher.ReferenceNumber)
                    && !ApiHelper.SamePurReffNo(voucher.Ledger_Id, voucher.ReferenceNumber))
                {
                    MessageBox.Show("This party's bill " + voucher.ReferenceNumber + " is already entered.");
                    return;
                }
                // Totals are rebuilt after the header fields are copied, so the saved amounts
                // follow them.
                Refresh();
                // A party that keeps bill-wise balances gets its breakup before the save.
                if (cmbBillTo.SelectedItem is Ledger party && party.MaintainBalanceAdjustment == 1)
                {
                    // The adjustment windows work on the voucher with this party set on
                    // LedgerIndexNav.
                    voucher.LedgerIndexNav = new LedgerIndex { Id = party.Id, LedgerId = party.Id, LedgerNav = party };
                    if (Alias == "Supply") new Win_AdjustmentSupplyVoucher(voucher, Alias).ShowDialog();
                    else new Win_AdjustmentVoucher(voucher, Alias, voucher.FormatedNumber, voucher.ReferenceNumber).ShowDialog();
                }
                if (string.IsNullOrWhiteSpace(voucher.Id))
                {
                    // A number typed through Number_Click is passed as text, or an empty string
                    // when Number is 0.
                    ApiHelper.SaveVoucher(voucher, true, voucher.Number == 0 ? "" : voucher.Number.ToString());
                    FollowRates();
                    // Clearing id makes LoadData open a blank voucher. That also resets the
                    // controls and takes tcs and tds from the new voucher.
                    id = null;
                    LoadData();
                    txtMyDate.Focus();
                }
                else
                {
                    ApiHelper.SaveVoucher(voucher, false);
                    FollowRates();
                    // The opening page is expected to have a LoadData member. Any error from this
                    // call ends in the catch below.
                    Dynamic.InvokeMemberAction(MyParent, "LoadData");
                    Close_Click(sender, e);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// After a save the lines' rates are written back as the Control Room's "Action On Rate
        /// Change" says: to the item's rate or to the party's rate for the item.
        /// </summary>
        private void FollowRates()
        {
            // The setting is only tested here. Nothing runs when it is missing or "No".
            string action = Utility.ControlRooms?.FirstOrDefault(o => o.Feature == "Action On Rate Change")?.SelectedValue;
            if (string.IsNullOrEmpty(action) || action == "No")
            {
                return;
            }
            // Lines without an ItemId are skipped. Each other line sends its item, the party, the
            // series and its rate to UpdateRate.
            foreach (var vm in voucher.Metas.Where(o => !string.IsNullOrEmpty(o.ItemId)))
            {
                ApiHelper.UpdateRate(vm.ItemId, voucher.Ledger_Id, voucher.VoucherSeriesId, vm.Rate);
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // The menu added in Page_Loaded is removed before leaving.
            RemoveMenu();
            OblazoNavigator.GoBack();
        }

        private void Tcs_Click(object sender, RoutedEventArgs e)
        {
            Win_Tcs win = new Win_Tcs(tcs);
            win.ShowDialog();
            // The window's value is read back however the dialog closed. Refresh then rebuilds the
            // totals.
            tcs = win.Tcs;
            Refresh();
        }

        private void Tds_Click(object sender, RoutedEventArgs e)
        {
            Win_TDS win = new Win_TDS(tds);
            win.ShowDialog();
            tds = win.Tds;
            Refresh();
        }

        /// <summary>
        /// Shows the tax details of the selected line, or of the first line.
        /// </summary>
        private void btnTaxDetails_Click(object sender, RoutedEventArgs e)
        {
            // With no line selected the first line is used. With no lines at all nothing opens.
            var vm = MyDataGrid.SelectedItem as VoucherMeta ?? voucher.Metas.FirstOrDefault();
            if (vm != null)
            {
                new Win_ItemDetails(vm, Alias).ShowDialog();
                // Refresh runs because the window may have changed the line.
                Refresh();
            }
        }

        /// <summary>
        /// Switches between the automatic round-off and none.
        /// </summary>
        private void btnRoundOff_Click(object sender, RoutedEventArgs e)
        {
            // Switching to 1 keeps the round-off at 0. Switching back to 0 lets DisplayTotal work
            // out the automatic value again.
            voucher.ManualRoundOff = voucher.ManualRoundOff == 0 ? 1 : 0;
            voucher.RoundOff = 0;
            DisplayTotal();
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            OpenPrint("");
        }

        private void PackingSlip_Click(object sender, RoutedEventArgs e)
        {
            OpenPrint("PackingSlip");
        }

        private void OpenPrint(string printName)
        {
            try
            {
                // Printing needs a saved voucher id.
                if (string.IsNullOrEmpty(voucher.Id))
                {
                    MessageBox.Show("Save the voucher before printing.");
                    return;
                }
                byte[] pdf = ApiHelper.LoadPrint(voucher.Id, "", "", printName);
                Directory.CreateDirectory("Temp");
                // The file goes to a Temp folder under the current directory, named from the time
                // down to ten-thousandths of a second. Process.Start is given its full path to
                // open it.
                var f = Path.GetFullPath(Path.Combine("Temp", "Vou" + DateTime.Now.ToString("HHmmssffff") + ".pdf"));
                File.WriteAllBytes(f, pdf);
                Process.Start(f);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void btnDispatch_Click(object sender, RoutedEventArgs e)
        {
            cmbTransporter.txtSearch.Focus();
        }

        /// <summary>
        /// Fills the discount boxes with the party's default rebates.
        /// </summary>
        private void btnLoadRebate_Click(object sender, RoutedEventArgs e)
        {
            // PlaceOfSupply runs first so LedgerIndexNav holds the current bill-to party. The
            // property names are read as they stand.
            PlaceOfSupply();
            var party = voucher.LedgerIndexNav?.LedgerNav;
            if (party != null)
            {
                txtDiscount1.Text = party.DefaultRebate.ToString();
                txtDiscount2.Text = party.DefaultRebat2.ToString();
                txtDiscount3.Text = party.DefaultRebat3.ToString();
            }
        }

        /// <summary>
        /// Lets a new voucher be saved under a number typed by hand.
        /// </summary>
        private void Number_Click(object sender, RoutedEventArgs e)
        {
            var win = new Win_MobileNumber { Title = "Voucher Number" };
            win.ShowDialog();
            // Text that is not an integer leaves the number unchanged. The number is used only
            // when a new voucher is saved.
            if (int.TryParse(win.MobileNo, out int number))
            {
                voucher.Number = number;
                lblManualNumber.Text = "No. " + number;
            }
        }

        private void btnCustomerDetail_Click(object sender, RoutedEventArgs e)
        {
            new Win_CustomerDetails(voucher, "").ShowDialog();
        }

        /// <summary>
        /// Adds lines pasted as text, one a line: item name, quantity and rate, separated by tabs.
        /// </summary>
        private void btnPasteItem_Click(object sender, RoutedEventArgs e)
        {
            // Splitting on both \r and \n with empty entries dropped handles either line ending.
            foreach (var line in Clipboard.GetText().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var cells = line.Split('\t');
                // The first item whose name matches, ignoring case, is taken. Rows with an unknown
                // item or fewer than three cells are skipped without notice.
                var item = itemsList.FirstOrDefault(o => string.Equals(o.Name, cells[0].Trim(), StringComparison.OrdinalIgnoreCase));
                if (item == null || cells.Length < 3)
                {
                    continue;
                }
                // A quantity or rate that does not parse becomes 0.
                decimal.TryParse(cells[1], out decimal qty);
                decimal.TryParse(cells[2], out decimal rate);
                // For example, quantity 10 at rate 40 gives Amount 400. These lines skip
                // PlaceOfSupply and LineRebates.
                var vm = new VoucherMeta { ItemId = item.Id, ItemNameV = item.Name, Quantity = qty, StockQuantity = qty, Rate = rate, Amount = qty * rate, GridAmount = qty * rate, GridNumber = voucher.Metas.Count + 1 };
                ItemLine(vm, item);
                voucher.Metas.Add(vm);
            }
            Refresh();
        }

        private void btnCopyItemGrid_Click(object sender, RoutedEventArgs e)
        {
            // The lines are copied as JSON, the form btnPasteItemGrid_Click reads back.
            Clipboard.SetText(JsonConvert.SerializeObject(voucher.Metas));
        }

        private void btnPasteItemGrid_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var vm in JsonConvert.DeserializeObject<List<VoucherMeta>>(Clipboard.GetText()))
                {
                    // The Id and VoucherId are cleared so the pasted lines are saved as new lines
                    // of this voucher. Clipboard text that is not such JSON ends in the message
                    // box.
                    vm.Id = null;
                    vm.VoucherId = null;
                    voucher.Metas.Add(vm);
                }
                Refresh();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The dialog defaults to No, and anything but Yes cancels.
            if (MessageBox.Show("Are you sure want to delete?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }
            try
            {
                ApiHelper.Delete<Voucher>(voucher.Id);
                Dynamic.InvokeMemberAction(MyParent, "LoadData");
                Close_Click(sender, e);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void AboutCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            AboutPanel.Visibility = Visibility.Collapsed;
        }

        private void OrderCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            OrderPanel.Visibility = Visibility.Collapsed;
        }

        private void MyPopup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                MyPopup.IsOpen = false;
                e.Handled = true;
            }
        }

        private void MyOrderPopup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                MyOrderPopup.IsOpen = false;
                e.Handled = true;
            }
        }

        private void MyChargeSetPopup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                MyChargeSetPopup.IsOpen = false;
                e.Handled = true;
            }
        }

        private void MySearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The filter matches ItemGroup case-insensitively and is rebuilt on every keystroke.
            MyOrderGrid.Items.Filter = o => o is VMOrder order && (order.ItemGroup ?? "").ToUpper().Contains(MySearch.Text.ToUpper());
        }

        /// <summary>
        /// Enter takes the chosen pending order line into the item entry boxes.
        /// </summary>
        private void MySearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down && MyOrderGrid.Items.Count > 0)
            {
                // With nothing selected the index is -1, so Down selects the first row. The index
                // never goes past the last row.
                MyOrderGrid.SelectedIndex = Math.Min(MyOrderGrid.SelectedIndex + 1, MyOrderGrid.Items.Count - 1);
            }
            else if (e.Key == Key.Up && MyOrderGrid.SelectedIndex > 0)
            {
                MyOrderGrid.SelectedIndex--;
            }
            else if (e.Key == Key.Return && MyOrderGrid.SelectedItem is VMOrder order)
            {
                // A sale knocks off the deal as OrderId2, the other groups as OrderId.
                string deal = order.RVoucherId ?? order.VoucherId;
                if (Alias == "Sale") voucher.OrderId2 = deal;
                else voucher.OrderId = deal;
                // The item this party still has pending on the deal, and how much of it.
                var pending = ApiHelper.LoadPendingSaudaItemWise(Utility.StartDate, voucher.VoucherDate).Where(o => o.RVoucherId == deal && o.Ledger_Id == voucher.Ledger_Id)
                    .GroupBy(o => o.ItemId).Select(g => new { ItemId = g.Key, Qty = g.Sum(o => o.Qty) }).FirstOrDefault(o => o.Qty > 0);
                // With nothing pending, the item is cleared and the quantity reads 0.000.
                cmbItems.SelectedItem = itemsList.FirstOrDefault(o => o.Id == pending?.ItemId);
                txtQuantity.Text = (pending?.Qty ?? 0).ToString("0.000");
                MyOrderPopup.IsOpen = false;
                txtQuantity.Focus();
            }
            else
            {
                return;
            }
            e.Handled = true;
        }

        private void MyChargeSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            MyChargeSetGrid.Items.Filter = o => o is ChargeSet set && (set.Name ?? "").ToUpper().Contains(MyChargeSearch.Text.ToUpper());
        }

        /// <summary>
        /// Enter adds every charge of the chosen set to the footers.
        /// </summary>
        private void MyChargeSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down && MyChargeSetGrid.Items.Count > 0)
            {
                MyChargeSetGrid.SelectedIndex = Math.Min(MyChargeSetGrid.SelectedIndex + 1, MyChargeSetGrid.Items.Count - 1);
            }
            else if (e.Key == Key.Up && MyChargeSetGrid.SelectedIndex > 0)
            {
                MyChargeSetGrid.SelectedIndex--;
            }
            else if (e.Key == Key.Return && MyChargeSetGrid.SelectedItem is ChargeSet set)
            {
                // The chosen set is fetched again by Id for its ChargeMetas. Charges whose sundry
                // is not in sundriesList are skipped.
                foreach (var meta in ApiHelper.Get<ChargeSet>(set.Id, "N", "").ChargeMetas)
                {
                    var sundry = sundriesList.FirstOrDefault(o => o.Id == meta.SundryId);
                    if (sundry != null)
                    {
                        voucher.Footers.Add(new VoucherFooter { Sundry_Id = sundry.Id, Name = sundry.Name, NameV = sundry.Name, SundryNav = sundry, Value = meta.Amount });
                    }
                }
                MyChargeSetPopup.IsOpen = false;
                Refresh();
            }
            else
            {
                return;
            }
            e.Handled = true;
        }
    }
}
