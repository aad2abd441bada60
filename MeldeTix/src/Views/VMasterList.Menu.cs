/*
 * Builds the "Action" ribbon tab for a master-list page and handles its commands and keyboard
 * shortcuts. LoadMenu first calls RemoveMenu so the tab is not added twice, then adds buttons
 * chosen by TableName and Alias, each wired to a click handler. Handlers that leave the page
 * (Import, Import Balances, Close, Escape) call RemoveMenu before navigating, so the Action tab is
 * taken off MainMenu. Merge sends the selected rows and a chosen surviving record to ApiHelper,
 * and Import passes PageName and an entity name to VImport.
 */
using BusinessLogic;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;






using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using static MeldeTix.Utility;

namespace MeldeTix.Views
{
	/// <summary>
	/// Interaction logic for VMasterList.xaml
	/// </summary>
	public partial class VMasterList : Page
    {
        /// <summary>
        /// Merges two or more selected rows into one chosen record; with fewer than two rows
        /// selected it only shows a message. LoadData runs after either branch, including when the
        /// dialog is cancelled, so the list is always refreshed.
        /// </summary>
        private void Merge_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                

				if (DataList.SelectedItems.Count>1)
				{
					Dictionary<string, string> senders = new Dictionary<string, string>();
					// Rows are read dynamically, so each must expose Id and Name. Add throws on a
					// duplicate Id, and the catch below reports it.
					foreach (dynamic item in DataList.SelectedItems)
					{
						senders.Add(item.Id, item.Name); 
					}

					Win_MergeList win = new Win_MergeList(senders);

					// ShowDialog returns a nullable bool. Only an explicit true goes on to the
					// merge; false or null skips it.
					var result = win.ShowDialog();


					if(result == true)
					{
						var masterId = win.SelectedValue;
                        var ids = new List<string>();
						// Every selected id goes into the child list, including the one picked as
						// master. For ids A, B and C with master B, the call gets "A|B|C" and "B".
						foreach (var dict in senders)
						{
                            ids.Add(dict.Key);
						}
                        string childIds = string.Join("|", ids);
						// PageName picks the entity sent to the API, and the five ledger-type
						// pages all share "Ledger". Any other page name skips the call without a
						// message.
						if(PageName == "VCity")
						{
							ApiHelper.Merge("City", childIds, masterId);
						}
						else if(PageName == "VLedger" || PageName == "VCustomer" || PageName == "VMill" || PageName == "VBroker" || PageName == "VAgent")
						{
							ApiHelper.Merge("Ledger", childIds, masterId);
						}
						else if(PageName =="VItemPaint")
						{
							ApiHelper.Merge("Item", childIds, masterId);
						}
						else if(PageName== "VItemGroup2")
						{
							ApiHelper.Merge("ItemGroup2", childIds, masterId);
						}
						else if (PageName == "VItemGroup3")
						{
							ApiHelper.Merge("ItemGroup3", childIds, masterId);
						}
						else if (PageName == "VItemGroup4")
						{
							ApiHelper.Merge("ItemGroup4", childIds, masterId);
						}
					}
				   

				}
				else
				{
					MessageBox.Show("Please select at Least 2 Accounts");
				}
                LoadData();
			}

			catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

		/// <summary>
		/// Opens the balance import page. LoadMenu offers this button only for the ledgers table.
		/// </summary>
		private void ImportBalance_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				VAccBalanceImport import = new VAccBalanceImport();
				RemoveMenu();
				OblazoNavigator.Navigate(import);
			}

			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void Import_Click(object sender, RoutedEventArgs e)
        {
            try
            {
				
				// PageName may carry a "Pag_" prefix. Replacing it with "V" lets both forms match,
				// so "Pag_City" becomes "VCity". The normalized name goes to VImport along with
				// the entity name.
				if (PageName.Replace("Pag_", "V") == "VCity")
				{
					VImport vImport = new VImport(PageName.Replace("Pag_", "V"), "City");
					RemoveMenu();
					OblazoNavigator.Navigate(vImport);
				}
				else if (PageName.Replace("Pag_", "V") == "VState")
				{
					VImport vImport = new VImport(PageName.Replace("Pag_", "V"), "State");
					RemoveMenu();
					OblazoNavigator.Navigate(vImport);
				}
				else if (PageName.Replace("Pag_", "V") == "VLedger" || PageName.Replace("Pag_", "V") == "VCustomer" || PageName.Replace("Pag_", "V") == "VMill" || PageName.Replace("Pag_", "V") == "VBroker" || PageName.Replace("Pag_", "V") == "VAgent")
				{
					// The five ledger-type pages all import as "Ledger", just as VItemPaint and
					// VSugarGrades both import as "Item" further down.
					VImport import = new VImport(PageName.Replace("Pag_", "V"), "Ledger");
					RemoveMenu();
					OblazoNavigator.Navigate(import);
				}
				else if (PageName.Replace("Pag_", "V") == "VLedgerGroup")
				{
					VImport vImport = new VImport(PageName.Replace("Pag_", "V"), "LedgerGroup");
					RemoveMenu();
					OblazoNavigator.Navigate(vImport);
				}
				else if (PageName.Replace("Pag_", "V") == "VItemPaint" || PageName.Replace("Pag_", "V") == "VSugarGrades")
				{
					VImport vImport = new VImport(PageName.Replace("Pag_", "V"), "Item");
					RemoveMenu();
					OblazoNavigator.Navigate(vImport);
				}
				else if (PageName.Replace("Pag_", "V") == "VItemGroup")
				{
					VImport vImport = new VImport(PageName.Replace("Pag_", "V"), "ItemGroup");
					RemoveMenu();
					OblazoNavigator.Navigate(vImport);
				}
				else if (PageName.Replace("Pag_", "V") == "VDiscount")
				{
					VImport vImport = new VImport(PageName.Replace("Pag_", "V"), "PartyWiseRate");
					RemoveMenu();
					OblazoNavigator.Navigate(vImport);
				}
				else if (PageName.Replace("Pag_", "V") == "VItemGroup2")
				{
					VImport vImport = new VImport(PageName.Replace("Pag_", "V"), "ItemGroup2");
					RemoveMenu();
					OblazoNavigator.Navigate(vImport);
				}
				else if (PageName.Replace("Pag_", "V") == "VItemGroup3")
				{
					VImport vImport = new VImport(PageName.Replace("Pag_", "V"), "ItemGroup3");
					RemoveMenu();
					OblazoNavigator.Navigate(vImport);
				}
				else if (PageName.Replace("Pag_", "V") == "VItemGroup4")
				{
					VImport vImport = new VImport(PageName.Replace("Pag_", "V"), "ItemGroup4");
					RemoveMenu();
					OblazoNavigator.Navigate(vImport);
				}
				else
				{
					// An unmapped page stays where it is and keeps its Action tab, because
					// RemoveMenu is only called when a match is found.
					MessageBox.Show("This Feature is not Available");
				}
			}

			catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Removes the Action tab and returns to the previous page; Escape in Page_PreviewKeyDown
        /// does the same.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RemoveMenu();
                OblazoNavigator.GoBack();
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Page-level shortcuts: Escape acts like Close, Ctrl+Enter like Add, and Ctrl+F moves
        /// focus to the search box. Either Ctrl key counts.
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
				if (e.Key == Key.Escape)
				{
					RemoveMenu();
					OblazoNavigator.GoBack();
				}
				else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.Enter) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.Enter))
				{
					// Setting Handled stops the Enter key from tunnelling on to child controls. It
					// also means the list never sees a Ctrl+Enter, and DataList_PreviewKeyDown
					// ignores Enter while Ctrl is held anyway.
					e.Handled = true;
					Create_Click(sender, new RoutedEventArgs());
				}
				else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.F) || (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.F))
				{
					txtSearch.Focus();
					e.Handled = true;
				}
			}
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the Action tab from scratch on each call, because the RemoveMenu call drops any
        /// earlier copy first.
        /// </summary>
        public void LoadMenu()
        {
            RemoveMenu();

            RibbonTab MainTab = new RibbonTab();
            MainTab.Header = "Action";
            MainTab.Name = "tabAction";
            MainTab.KeyTip = "Z";

            RibbonGroup MainGroup = new RibbonGroup();
            MainGroup.Header = "Menu";

            RibbonButton Btn = new RibbonButton();

            // The businesses table gets no Add or Import buttons. Close and Export are added for
            // every table.
            if (TableName.ToLower() != "businesses")
			{
				if (LoginUser.LedgerMaster != 1 || LoginUser.LedgerMaster != 0)
				{
					Btn = new RibbonButton();
					Btn.Label = "Add";
					Btn.Name = "btnAdd";
					Btn.Click += new RoutedEventHandler(Create_Click);
					Btn.KeyTip = "A";
					Btn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/AddMaster.png"));
					MainGroup.Items.Add(Btn);
				}

				Btn = new RibbonButton();
				Btn.Label = "Import";
				Btn.Name = "btnImport";
				Btn.Click += new RoutedEventHandler(Import_Click);
				Btn.KeyTip = "I";
				Btn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/excelimport.png"));
				MainGroup.Items.Add(Btn);
			}

			Btn = new RibbonButton();
			Btn.Label = "Close";
			Btn.Name = "btnClose";
			Btn.Click += new RoutedEventHandler(Close_Click);
			Btn.KeyTip = "C";
			Btn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/close.png"));
			MainGroup.Items.Add(Btn);

			// Import Balances is added only for ledgers, Merge for items and ledgers, and Execute
			// only when Alias is "CopyRate".
			if(TableName.ToLower()== "ledgers")
			{
				Btn = new RibbonButton();
				Btn.Label = "Import Balances";
				Btn.Name = "btnImportBalance";
				Btn.Click += new RoutedEventHandler(ImportBalance_Click);
				Btn.KeyTip = "B";
				Btn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/excelimport.png"));
				MainGroup.Items.Add(Btn);
			}

			if(TableName.ToLower()=="items" || TableName.ToLower()== "ledgers")
			{
				Btn = new RibbonButton();
				Btn.Label = "Merge";
				Btn.Name = "btnMerge";
				Btn.Click += new RoutedEventHandler(Merge_Click);
				Btn.KeyTip = "M";
				Btn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/merge.png"));
				MainGroup.Items.Add(Btn);
			}

			Btn = new RibbonButton();
			Btn.Label = "Export";
			Btn.Name = "btnExport";
			Btn.Click += new RoutedEventHandler(Export_Click);
			Btn.KeyTip = "E";
			Btn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/excelExport.png"));
			MainGroup.Items.Add(Btn);

			if (Alias =="CopyRate")
			{
				Btn = new RibbonButton();
				Btn.Label = "Execute";
				Btn.Name = "btnExecute";
				Btn.Click += new RoutedEventHandler(Execute_Click);
				Btn.KeyTip = "X";
				Btn.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Icons/pixels.png"));
				MainGroup.Items.Add(Btn);
			}

			MainTab.Items.Add(MainGroup);

            MainMenu.Items.Add(MainTab);

            // Selects the last tab, which is the Action tab just appended.
            MainMenu.SelectedIndex = MainMenu.Items.Count - 1;
        }

        /// <summary>
        /// Looks for a tab whose header is "Action". When one is found, it removes the last item of
        /// MainMenu and stops; that item is the Action tab when LoadMenu has appended it last. The
        /// break is needed because the loop cannot carry on over a collection that has just
        /// changed.
        /// </summary>
        public void RemoveMenu()
        {
            foreach (HeaderedItemsControl Item in MainMenu.Items)
            {
                string header = Item.Header.ToString();
                if (header == "Action" )
                {
                    MainMenu.Items.RemoveAt(MainMenu.Items.Count - 1);
                    break;
                }
            }
        }

        /// <summary>
        /// Enter without Ctrl opens the selected row for editing; Ctrl+Enter is left to the page's
        /// Add shortcut. Delete is ignored for the listed system tables. The voucher series check
        /// ignores case, while the other table names must match exactly.
        /// </summary>
        private void DataList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    EditBtn_Click(sender, new RoutedEventArgs());
                }
                else if (e.Key == Key.Delete && TableName != "MenuButtons" && TableName !="Branches" && TableName !="Businesses"
					&& TableName != "ControlRooms" && TableName.ToLower() != "voucherseries")
				{
                    DeleteBtn_Click(sender, new RoutedEventArgs());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

       

    }
}
