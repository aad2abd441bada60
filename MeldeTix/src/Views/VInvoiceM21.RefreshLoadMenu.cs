/*
 * Builds an "Action" ribbon tab for the invoice page and shows it in the shared main ribbon. One
 * ribbon group gets its buttons in a fixed order, and each button is wired to its page click
 * handler. Which buttons appear depends on three inputs: the page's Alias, whether id is empty,
 * and two "Yes"/other feature switches read from Utility.ControlRooms. The method calls RemoveMenu
 * first, then appends the new tab to Utility.MainMenu and selects it.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;

namespace MeldeTix.Views
{
    /// <summary>
    /// Interaction logic for VInvoiceM21.xaml
    /// </summary>
    public partial class VInvoiceM21 : Page
    {
        /// <summary>
        /// Rebuilds the tab from scratch on each call, so changes to Alias, id or the feature
        /// switches only show up after this runs again.
        /// </summary>
        public void RefreshLoadMenu()
        {
            // RemoveMenu runs before anything is built, so the new tab is appended only after it
            // has done its work.
            RemoveMenu();

            RibbonTab tabAction = new RibbonTab();
            tabAction.Header = "Action";
            tabAction.Name = "tabAction";
            // The tab's key tip is Z, and every button key tip in the group below is a different
            // letter (C, T, G, A, R, P, I, L, V, U, S, E, Y, M, D), so none of them clash.
            tabAction.KeyTip = "Z";


            RibbonGroup grpMenu = new RibbonGroup();
            grpMenu.Header = "Menu";


            RibbonButton btnSave = new RibbonButton();
            btnSave.Label = "Save";
            btnSave.Name = "btnSave";
            // Save starts disabled and has no KeyTip, so this method never makes it usable from
            // the ribbon on its own.
            btnSave.IsEnabled = false;
            btnSave.Click += Save_Click;
            btnSave.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/save.png"));
            grpMenu.Items.Add(btnSave);

            RibbonButton btnClose = new RibbonButton();
            btnClose.Label = "Close";
            btnClose.Name = "btnClose";
            btnClose.KeyTip = "C";
            btnClose.Click += Close_Click;
            btnClose.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
            grpMenu.Items.Add(btnClose);

            // The two Job Work aliases skip TCS, TDS and Tax Details, and the same test at the
            // Dispatch block skips that block as well. For example, "Job Work Issue" gets only
            // Save, Close, Round Off and Print, plus any feature-switch or Delete buttons.
            if ((Alias != "Job Work Issue") && (Alias != "Job Work Received"))
            {
                RibbonButton btnTcs = new RibbonButton();
                btnTcs.Label = "TCS";
                btnTcs.Name = "btnTcs";
                btnTcs.KeyTip = "T";
                btnTcs.Click += Tcs_Click;
                btnTcs.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/tcs.png"));
                grpMenu.Items.Add(btnTcs);

                RibbonButton btnTds = new RibbonButton();
                btnTds.Label = "TDS";
                btnTds.Name = "btnTds";
                btnTds.KeyTip = "G";
                btnTds.Click += Tds_Click;
                btnTds.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/tds.png"));
                grpMenu.Items.Add(btnTds);

                RibbonButton btnTaxDetails = new RibbonButton();
                btnTaxDetails.Label = "Tax Details";
                btnTaxDetails.Name = "btnTaxDetails";
                btnTaxDetails.KeyTip = "A";
                btnTaxDetails.Click += btnTaxDetails_Click;
                btnTaxDetails.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/tax.png"));
                grpMenu.Items.Add(btnTaxDetails);
            }

            // Round Off and Print are added for every Alias, and they sit between the two
            // Alias-filtered blocks.
            RibbonButton btnRoundOff = new RibbonButton();
            btnRoundOff.Label = "Round Off";
            btnRoundOff.Name = "btnRoundOff";
            btnRoundOff.KeyTip = "R";
            btnRoundOff.Click += btnRoundOff_Click;
            btnRoundOff.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/roundOff.png"));
            grpMenu.Items.Add(btnRoundOff);


            RibbonButton btnPrint = new RibbonButton();
            btnPrint.Label = "Print";
            btnPrint.Name = "btnPrint";
            btnPrint.KeyTip = "P";
            btnPrint.Click += Print_Click;
            btnPrint.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/printer.png"));
            grpMenu.Items.Add(btnPrint);

            if ((Alias != "Job Work Issue") && (Alias != "Job Work Received"))
            {
                RibbonButton btnDispatch = new RibbonButton();
                btnDispatch.Label = "Dispatch";
                btnDispatch.Name = "btnDispatch";
                btnDispatch.KeyTip = "I";
                btnDispatch.Click += btnDispatch_Click;
                btnDispatch.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/dispatch.png"));
                grpMenu.Items.Add(btnDispatch);

                RibbonButton btnLoadRebate = new RibbonButton();
                btnLoadRebate.Label = "Load Rebate";
                // The Name is "btnRebate", not the variable name, so anything that finds this
                // button by Name must use that string.
                btnLoadRebate.Name = "btnRebate";
                btnLoadRebate.KeyTip = "L";
                btnLoadRebate.Click += btnLoadRebate_Click;
                btnLoadRebate.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/discount.png"));
                grpMenu.Items.Add(btnLoadRebate);

                // Change Voucher Number appears only when id is empty, the opposite of the Delete
                // test further down. An id-less, non-Job-Work page therefore shows this button and
                // never Delete.
                if (string.IsNullOrEmpty(id))
                {
                    RibbonButton btnChangeNumber = new RibbonButton();
                    btnChangeNumber.Label = "Change Voucher Number";
                    btnChangeNumber.Name = "btnChangeNumber";
                    btnChangeNumber.KeyTip = "V";
                    btnChangeNumber.Click += Number_Click;
                    btnChangeNumber.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/change.png"));
                    grpMenu.Items.Add(btnChangeNumber);
                }

                RibbonButton btnCustomerDetails = new RibbonButton();
                btnCustomerDetails.Label = "Customer Details";
                btnCustomerDetails.Name = "btnCustomerDetails";
                btnCustomerDetails.KeyTip = "U";
                btnCustomerDetails.Click += btnCustomerDetail_Click;
                btnCustomerDetails.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/ledger.png"));
                grpMenu.Items.Add(btnCustomerDetails);

                RibbonButton btnPackingSlip = new RibbonButton();
                btnPackingSlip.Label = "Packing Slip";
                btnPackingSlip.Name = "btnPackingSlip";
                btnPackingSlip.KeyTip = "S";
                btnPackingSlip.Click += PackingSlip_Click;
                btnPackingSlip.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/slip.png"));
                grpMenu.Items.Add(btnPackingSlip);
            }

            // Only the first ControlRooms entry with this exact Feature text is read, and its
            // SelectedValue must equal "Yes" exactly (case-sensitive). Any other value leaves the
            // button out.
            if (Utility.ControlRooms.Where(s => s.Feature == "Voucher Paste Required").FirstOrDefault().SelectedValue == "Yes")
            {
                RibbonButton btnPasteItem = new RibbonButton();
                btnPasteItem.Label = "Paste Item";
                btnPasteItem.KeyTip = "E";
                btnPasteItem.Name = "btnPasteItem";
                btnPasteItem.Click += btnPasteItem_Click;
                btnPasteItem.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/copyPaste.png"));
                grpMenu.Items.Add(btnPasteItem);
            }

            // This switch is separate from the one above, so both can be on. The group then shows
            // two buttons labelled "Paste Item": the one above (Name btnPasteItem, key tip E) and
            // the one added here (btnPasteItemGrid, M). All three copy/paste buttons share one
            // icon.
            if (Utility.ControlRooms.Where(s => s.Feature == "Copy and Paste Item Grid Required").FirstOrDefault().SelectedValue == "Yes")
            {
                RibbonButton btnCopyItem = new RibbonButton();
                btnCopyItem.Label = "Copy Item";
                btnCopyItem.Name = "btnCopyItemGrid";
                btnCopyItem.KeyTip = "Y";
                btnCopyItem.Click += btnCopyItemGrid_Click;
                btnCopyItem.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/copyPaste.png"));
                grpMenu.Items.Add(btnCopyItem);

                RibbonButton btnPasteItemGrid = new RibbonButton();
                btnPasteItemGrid.Label = "Paste Item";
                btnPasteItemGrid.Name = "btnPasteItemGrid";
                btnPasteItemGrid.KeyTip = "M";
                btnPasteItemGrid.Click += btnPasteItemGrid_Click;
                btnPasteItemGrid.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/copyPaste.png"));
                grpMenu.Items.Add(btnPasteItemGrid);
            }

            // Delete is added only when id is non-empty, so it never shows alongside Change
            // Voucher Number.
            if (!string.IsNullOrEmpty(id))
            {
                RibbonButton btndelete = new RibbonButton();
                btndelete.Label = "Delete";
                btndelete.Name = "btnDelete";
                btndelete.KeyTip = "D";
                btndelete.Click += btnDelete_Click;
                btndelete.LargeImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Icons/delete.png"));
                grpMenu.Items.Add(btndelete);
            }

            // The group goes into the tab only after all its buttons are added, so the order they
            // were added is the order shown.
            tabAction.Items.Add(grpMenu);

            // Items.Add appends to the end of the main ribbon's tab list.
            Utility.MainMenu.Items.Add(tabAction);
            // Count - 1 is the index of the tab just appended. For example, with three tabs
            // already present the new one is at index 3, so it becomes the selected tab.
            Utility.MainMenu.SelectedIndex = Utility.MainMenu.Items.Count - 1;
        }

    }
}
