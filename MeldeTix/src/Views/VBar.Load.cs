/*
 * Loads everything the bar voucher page shows inside its constructor: the sundry and item masters,
 * then the voucher, or a blank one when no id is given. Each footer is linked to its sundry from
 * that list and the voucher's ledger is fetched before RefreshSundry works the charges out again.
 */
using MeldeTix.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MeldeTix.Views
{
    public partial class VBar : Page
    {
        private Voucher voucher;
        private List<Sundry> sundriesList;
        private List<Item> itemsList;
        private decimal tcs, tds;
        private string Alias;

        /// <summary>
        /// Shows a bar sale voucher with its lines and charges worked out again by RefreshSundry.
        /// </summary>
        public VBar(string id, Page parent, string where, string alias)
        {
            try
            {
                InitializeComponent();
                Alias = alias;
                sundriesList = ApiHelper.Get<Sundry>(new Dictionary<string, string>());
                itemsList = ApiHelper.Get<Item>(new Dictionary<string, string>());
                voucher = string.IsNullOrWhiteSpace(id) ? new Voucher() : ApiHelper.Get<Voucher>(id, "N", "");
                foreach (var footer in voucher.Footers)
                {
                    footer.SundryNav = sundriesList.FirstOrDefault(o => o.Id == footer.Sundry_Id);
                }
                // A ledger id of "-Main-" is skipped, so no ledger is fetched for it.
                if (!string.IsNullOrEmpty(voucher.Ledger_Id) && voucher.Ledger_Id != "-Main-")
                {
                    voucher.LedgerIndexNav = new LedgerIndex { Id = voucher.Ledger_Id, LedgerId = voucher.Ledger_Id, LedgerNav = ApiHelper.Get<Ledger>(voucher.Ledger_Id, "N", "") };
                }
                // Rates come from the first meta row; with no metas both are 0.
                tcs = voucher.Metas.Select(o => o.TPer).FirstOrDefault();
                tds = voucher.Metas.Select(o => o.TDSPer).FirstOrDefault();
                RefreshSundry();
            }
            catch (Exception ex)
            {
                // A failed load shows the error and leaves the page partly filled.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
