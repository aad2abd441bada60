/*
 * Creates every control of the invoice page in code, attaches their event handlers and nests them
 * into panels under a root DockPanel that becomes the page content. Most text boxes come from two
 * small factories: CreateFocusBox attaches the shared focus handlers, and CreateEntryBox adds the
 * shared key handlers through HookKeys and, when asked, the preview-focus handler. AddChildren
 * fills each panel in argument order. InitializeComponent must run before anything reads the
 * fields, since it is the code that assigns them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BusinessLogic;

namespace MeldeTix.Views
{
    public partial class VInvoiceM21 : Page
    {
        #region Declarations
        /// <summary>
        /// InitializeComponent creates and assigns each of these fields, so code that runs before
        /// it would find them null.
        /// </summary>
        internal TextBlock lblTitle;
        internal TextBlock lblBalance;
        internal Grid MainGrid;
        internal TextBox txtMyDate;
        internal ComboBox cmbVoucherType;
        internal TextBlock lblBillTo;
        internal AdvanceCombo cmbBillTo;
        internal TextBlock lblShipTo;
        internal AdvanceCombo cmbShipTo;
        internal AdvanceCombo cmbIncludeTax;
        internal TextBlock lblReferenceNumber;
        internal TextBox txtInvoiceNumber;
        internal TextBox dprDated;
        internal TextBlock lblMOP;
        internal AdvanceCombo cmbMOP;
        internal TextBlock lblDated;
        internal TextBlock lblInvoiceNumber;
        internal TextBlock lblManualNumber;
        internal TextBlock lblTurnOver;
        internal TextBox txtTurnOver;
        internal TextBox txtBalance;
        internal AdvanceCombo cmbItems;
        internal TextBox txtQuantity;
        internal TextBox txtWeight;
        internal TextBox txtRate;
        internal AdvanceCombo cmbGodown;
        internal TextBox txtDiscount1;
        internal TextBox txtDiscount2;
        internal TextBox txtDiscount3;
        internal TextBox txtLessWeight;
        internal TextBlock lblLessWeight;
        internal TextBox txtMultiWeight;
        internal TextBox txtItemRemark;
        internal TextBox txtItemRemark2;
        internal TextBox txtItemRemark3;
        internal TextBox txtRatePer;
        internal TextBox txtRateDis;
        internal TextBox txtBoxQty;
        internal TextBox txtStkQty;
        internal TextBox txtFreeQty;
        internal TextBox txtFreeWgt;
        internal TextBox txtMRP;
        internal TextBox txtBharti;
        internal TextBox txtBatchNo;
        internal TextBox txtMetaAmount;
        internal Button btnAdd;
        internal DataGrid MyDataGrid;
        internal TextBlock lblTaxableAmt;
        internal TextBox txtTaxableAmt;
        internal TextBox txtCGst;
        internal TextBox txtSGst;
        internal TextBox txtIGst;
        internal TextBox txtTcs;
        internal TextBox txtTds;
        internal TextBox txtRoundOff;
        internal TextBox txtFinalAmount;
        internal TextBlock lblTotalQty;
        internal TextBlock lblTotalWgt;
        internal TextBlock lblTotalGridAmt;
        internal TextBlock lblGRNo;
        internal TextBlock lblFreight;
        internal TextBlock lblTruckNo;
        internal TextBlock lblAgent;
        internal TextBlock lblTransporter;
        internal TextBlock lblVouRemark1;
        internal TextBlock lblVouRemark2;
        internal TextBlock lblEwayBill;
        internal TextBlock lblNarration;
        internal TextBlock lblSalesMan;
        internal AdvanceCombo cmbTransporter;
        internal TextBox txtGRNumber;
        internal AdvanceCombo cmbFreight;
        internal TextBox txtVehicleNumber;
        internal AdvanceCombo cmbAgent;
        internal TextBox txtRemark;
        internal TextBox txtRemark2;
        internal TextBox txtEwaybill;
        internal AutoCompleteBox txtNarration;
        internal TextBlock lblSaudaDetails;
        internal AdvanceCombo cmbSalesMan;
        internal AdvanceCombo cmbSundry;
        internal TextBox txtValue;
        internal TextBlock lblBroughtDown;
        internal TextBox txtBroughtDown;
        internal TextBox txtAmount;
        internal Button btnAddSundry;
        internal Border AboutPanel;
        internal TextBlock txtItemName;
        internal TextBlock txtItemHSN;
        internal DataGrid MyBillsDetailGrid;
        internal Border OrderPanel;
        internal DataGrid MyOrderDetailGrid;
        internal DataGrid SundryGrid;
        internal Popup MyPopup;
        internal Popup MyOrderPopup;
        internal TextBlock txtLedgerName;
        internal TextBox MySearch;
        internal DataGrid MyOrderGrid;
        internal Popup MyChargeSetPopup;
        internal TextBox MyChargeSearch;
        internal DataGrid MyChargeSetGrid;
        #endregion

        /// <summary>
        /// Builds the whole visual tree in code. The order in which children are added sets both
        /// layout and default tab order, so moving an element in an AddChildren call changes where
        /// Tab goes next. The root DockPanel fills its last child, so MainGrid must stay last to
        /// take the space left under the docked header. AboutPanel and OrderPanel start collapsed
        /// and share MainGrid's single cell with the form, so when shown they draw over it rather
        /// than beside it.
        /// </summary>
        private void InitializeComponent()
        {
            PreviewKeyDown += Page_PreviewKeyDown;
            Loaded += Page_Loaded;

            lblTitle = new TextBlock();
            lblBalance = new TextBlock();
            MainGrid = new Grid();

            txtMyDate = new TextBox();
            txtMyDate.GotFocus += Textbox_GotFocus;
            HookKeys(txtMyDate);
            txtMyDate.LostFocus += txtMyDate_LostFocus;

            cmbVoucherType = new ComboBox();
            HookKeys(cmbVoucherType);
            cmbVoucherType.SelectionChanged += cmbVoucherType_SelectionChanged;

            lblBillTo = new TextBlock();
            cmbBillTo = new AdvanceCombo();
            lblShipTo = new TextBlock();
            cmbShipTo = new AdvanceCombo();
            cmbIncludeTax = new AdvanceCombo();
            lblReferenceNumber = new TextBlock();
            txtInvoiceNumber = CreateEntryBox(false);

            dprDated = new TextBox();
            dprDated.GotFocus += Textbox_GotFocus;
            HookKeys(dprDated);
            dprDated.LostFocus += dprDated_LostFocus;

            lblMOP = new TextBlock();
            cmbMOP = new AdvanceCombo();
            lblDated = new TextBlock();
            lblInvoiceNumber = new TextBlock();
            lblManualNumber = new TextBlock();
            lblTurnOver = new TextBlock();
            txtTurnOver = CreateEntryBox(true);
            txtBalance = CreateEntryBox(true);

            cmbItems = new AdvanceCombo();

            txtQuantity = new TextBox();
            txtQuantity.GotFocus += Textbox_GotFocus;
            HookKeys(txtQuantity);
            txtQuantity.PreviewGotKeyboardFocus += PreviewGotKeyboardFocus;
            txtQuantity.LostFocus += txtQuantity_LostFocus;
            txtQuantity.TextChanged += txtQuantity_TextChanged;

            txtWeight = CreateEntryBox(true);
            txtWeight.TextChanged += txtWeight_TextChanged;

            txtRate = new TextBox();
            HookKeys(txtRate);
            txtRate.PreviewGotKeyboardFocus += PreviewGotKeyboardFocus;
            txtRate.LostFocus += txtRate_LostFocus;
            txtRate.GotFocus += txtRate_GotFocus;
            txtRate.TextChanged += txtRate_TextChanged;

            cmbGodown = new AdvanceCombo();
            txtDiscount1 = CreateEntryBox(true);
            txtDiscount2 = CreateEntryBox(true);
            txtDiscount3 = CreateEntryBox(true);
            txtLessWeight = CreateEntryBox(false);
            lblLessWeight = new TextBlock();
            txtMultiWeight = CreateEntryBox(false);
            txtItemRemark = CreateEntryBox(true);
            txtItemRemark2 = CreateEntryBox(true);
            txtItemRemark3 = CreateEntryBox(true);
            txtRatePer = CreateEntryBox(true);
            txtRateDis = CreateEntryBox(true);
            txtBoxQty = CreateEntryBox(true);
            txtStkQty = CreateEntryBox(true);
            txtFreeQty = CreateEntryBox(true);
            txtFreeWgt = CreateEntryBox(true);
            txtMRP = CreateEntryBox(true);

            txtBharti = CreateEntryBox(true);
            txtBharti.TextChanged += txtBharti_TextChanged;

            txtBatchNo = CreateEntryBox(true);

            txtMetaAmount = new TextBox();
            txtMetaAmount.LostFocus += TextBox_LostFocus;
            HookKeys(txtMetaAmount);
            txtMetaAmount.PreviewGotKeyboardFocus += PreviewGotKeyboardFocus;
            txtMetaAmount.GotFocus += txtMetaAmount_GotFocus;
            txtMetaAmount.TextChanged += txtMetaAmount_TextChanged;

            btnAdd = new Button();
            btnAdd.Click += Click_AddRecord;
            btnAdd.PreviewKeyDown += btnAdd_PreviewKeyDown;

            MyDataGrid = new DataGrid();
            MyDataGrid.MouseDoubleClick += MyDataGrid_MouseDoubleClick;
            MyDataGrid.PreviewKeyDown += MyDataGrid_PreviewKeyDown;

            lblTaxableAmt = new TextBlock();
            txtTaxableAmt = CreateFocusBox();
            txtCGst = CreateFocusBox();
            txtSGst = CreateFocusBox();
            txtIGst = CreateFocusBox();
            txtTcs = CreateFocusBox();
            txtTds = CreateFocusBox();
            txtRoundOff = CreateFocusBox();
            txtFinalAmount = CreateFocusBox();

            lblTotalQty = new TextBlock();
            lblTotalWgt = new TextBlock();
            lblTotalGridAmt = new TextBlock();
            lblGRNo = new TextBlock();
            lblFreight = new TextBlock();
            lblTruckNo = new TextBlock();
            lblAgent = new TextBlock();
            lblTransporter = new TextBlock();
            lblVouRemark1 = new TextBlock();
            lblVouRemark2 = new TextBlock();
            lblEwayBill = new TextBlock();
            lblNarration = new TextBlock();
            lblSalesMan = new TextBlock();

            cmbTransporter = new AdvanceCombo();
            txtGRNumber = CreateEntryBox(false);
            cmbFreight = new AdvanceCombo();
            txtVehicleNumber = CreateEntryBox(false);
            cmbAgent = new AdvanceCombo();
            txtRemark = CreateEntryBox(false);
            txtRemark2 = CreateEntryBox(false);
            txtEwaybill = CreateEntryBox(false);

            txtNarration = new AutoCompleteBox();
            txtNarration.PreviewKeyDown += txtNarration_PreviewKeyDown;
            HookKeys(txtNarration);
            txtNarration.PreviewGotKeyboardFocus += PreviewGotKeyboardFocus;

            lblSaudaDetails = new TextBlock();
            cmbSalesMan = new AdvanceCombo();
            cmbSundry = new AdvanceCombo();

            txtValue = CreateEntryBox(false);
            txtValue.PreviewKeyUp += txtValue_PreviewKeyUp;

            lblBroughtDown = new TextBlock();
            txtBroughtDown = CreateEntryBox(false);
            txtAmount = CreateEntryBox(false);

            btnAddSundry = new Button();
            btnAddSundry.Click += Click_AddSundry;

            AboutPanel = new Border { Visibility = Visibility.Collapsed };
            var aboutCloseButton = new Button();
            aboutCloseButton.Click += AboutCloseBtn_Click;
            txtItemName = new TextBlock();
            txtItemHSN = new TextBlock();
            MyBillsDetailGrid = new DataGrid();

            OrderPanel = new Border { Visibility = Visibility.Collapsed };
            var orderCloseButton = new Button();
            orderCloseButton.Click += OrderCloseBtn_Click;
            MyOrderDetailGrid = new DataGrid();

            SundryGrid = new DataGrid();
            SundryGrid.MouseDoubleClick += TableViewSundry_RowDoubleClick;
            SundryGrid.PreviewKeyDown += TableViewSundry_PreviewKeyDown;

            MyPopup = new Popup();
            MyPopup.PreviewKeyDown += MyPopup_PreviewKeyDown;

            MyOrderPopup = new Popup();
            MyOrderPopup.PreviewKeyDown += MyOrderPopup_PreviewKeyDown;
            txtLedgerName = new TextBlock();
            MySearch = CreateFocusBox();
            MySearch.PreviewKeyDown += MySearch_PreviewKeyDown;
            MySearch.TextChanged += MySearch_TextChanged;
            MyOrderGrid = new DataGrid();

            MyChargeSetPopup = new Popup();
            MyChargeSetPopup.PreviewKeyDown += MyChargeSetPopup_PreviewKeyDown;
            MyChargeSearch = CreateFocusBox();
            MyChargeSearch.PreviewKeyDown += MyChargeSearch_PreviewKeyDown;
            MyChargeSearch.TextChanged += MyChargeSearch_TextChanged;
            MyChargeSetGrid = new DataGrid();

            var header = new StackPanel { Orientation = Orientation.Horizontal };
            AddChildren(header, lblTitle, lblBalance);
            DockPanel.SetDock(header, Dock.Top);

            var voucherPanel = new WrapPanel();
            AddChildren(voucherPanel, txtMyDate, cmbVoucherType, lblBillTo, cmbBillTo, lblShipTo, cmbShipTo, cmbIncludeTax,
                lblReferenceNumber, txtInvoiceNumber, dprDated, lblMOP, cmbMOP, lblDated, lblInvoiceNumber, lblManualNumber,
                lblTurnOver, txtTurnOver, txtBalance);

            var itemPanel = new WrapPanel();
            AddChildren(itemPanel, cmbItems, txtQuantity, txtWeight, txtRate, cmbGodown, txtDiscount1, txtDiscount2, txtDiscount3,
                txtLessWeight, lblLessWeight, txtMultiWeight, txtItemRemark, txtItemRemark2, txtItemRemark3, txtRatePer, txtRateDis,
                txtBoxQty, txtStkQty, txtFreeQty, txtFreeWgt, txtMRP, txtBharti, txtBatchNo, txtMetaAmount, btnAdd);

            var totalsPanel = new WrapPanel();
            AddChildren(totalsPanel, lblTaxableAmt, txtTaxableAmt, txtCGst, txtSGst, txtIGst, txtTcs, txtTds, txtRoundOff,
                txtFinalAmount, lblTotalQty, lblTotalWgt, lblTotalGridAmt);

            var transportPanel = new WrapPanel();
            AddChildren(transportPanel, lblGRNo, lblFreight, lblTruckNo, lblAgent, lblTransporter, lblVouRemark1, lblVouRemark2,
                lblEwayBill, lblNarration, lblSalesMan, cmbTransporter, txtGRNumber, cmbFreight, txtVehicleNumber, cmbAgent,
                txtRemark, txtRemark2, txtEwaybill, txtNarration, lblSaudaDetails, cmbSalesMan);

            var sundryPanel = new WrapPanel();
            AddChildren(sundryPanel, cmbSundry, txtValue, lblBroughtDown, txtBroughtDown, txtAmount, btnAddSundry);

            var aboutContent = new StackPanel();
            AddChildren(aboutContent, aboutCloseButton, txtItemName, txtItemHSN, MyBillsDetailGrid);
            AboutPanel.Child = aboutContent;

            var orderDetailContent = new StackPanel();
            AddChildren(orderDetailContent, orderCloseButton, MyOrderDetailGrid);
            OrderPanel.Child = orderDetailContent;

            var form = new StackPanel();
            AddChildren(form, voucherPanel, itemPanel, MyDataGrid, totalsPanel, transportPanel, sundryPanel, SundryGrid);
            AddChildren(MainGrid, form, AboutPanel, OrderPanel);

            var orderContent = new StackPanel();
            AddChildren(orderContent, txtLedgerName, MySearch, MyOrderGrid);
            MyOrderPopup.Child = orderContent;

            var chargeContent = new StackPanel();
            AddChildren(chargeContent, MyChargeSearch, MyChargeSetGrid);
            MyChargeSetPopup.Child = chargeContent;

            var root = new DockPanel();
            AddChildren(root, header, MyPopup, MyOrderPopup, MyChargeSetPopup, MainGrid);
            Content = root;
        }

        /// <summary>
        /// Attaches only the shared LostFocus and GotFocus handlers. The totals boxes and the two
        /// popup search boxes use this directly, so they get no shared key handling; the search
        /// boxes attach their own PreviewKeyDown instead.
        /// </summary>
        private TextBox CreateFocusBox()
        {
            var box = new TextBox();
            box.LostFocus += TextBox_LostFocus;
            box.GotFocus += Textbox_GotFocus;
            return box;
        }

        /// <summary>
        /// Layers handlers on top of CreateFocusBox. For example, txtWeight, created with true,
        /// ends up with GotFocus, LostFocus, KeyUp, KeyDown and PreviewGotKeyboardFocus handlers.
        /// txtInvoiceNumber, created with false, gets the first four but not the preview-focus
        /// handler.
        /// </summary>
        private TextBox CreateEntryBox(bool withPreviewFocus)
        {
            var box = CreateFocusBox();
            HookKeys(box);
            // The preview-focus handler is opt-in, so a box built with false never has
            // PreviewGotKeyboardFocus wired by this factory.
            if (withPreviewFocus)
                box.PreviewGotKeyboardFocus += PreviewGotKeyboardFocus;
            return box;
        }

        /// <summary>
        /// Takes UIElement rather than TextBox so the same KeyUp/KeyDown pair can also be attached
        /// to the voucher-type ComboBox and the narration AutoCompleteBox.
        /// </summary>
        private void HookKeys(UIElement element)
        {
            element.KeyUp += TextBox_KeyUp;
            element.KeyDown += TextBox_KeyDown;
        }

        /// <summary>
        /// Children are appended in the order given, which fixes both their visual order and their
        /// default tab order within the panel. WPF rejects an element that already has a parent, so
        /// each control may appear in only one AddChildren call.
        /// </summary>
        private static void AddChildren(Panel panel, params UIElement[] children)
        {
            foreach (var child in children)
                panel.Children.Add(child);
        }
    }
}
