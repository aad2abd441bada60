using MeldeTix.Models;
using System.Collections.Generic;
using System.Windows.Controls;

namespace MeldeTix.Views
{
    // Voucher editors named by the menus and the report drill-downs. Ledger vouchers (receipt,
    // payment, contra, journal) are entered on VDNoteCNote, item vouchers on VInvoiceM21; the
    // series offered comes from the caller's where clause and the alias names the voucher group.
    // A contra moves money between the cash and bank ledgers; a journal's lines are any ledgers,
    // each a debit or a credit.

    public class VReceiptPaymentM21 : VDNoteCNote
    {
        public VReceiptPaymentM21(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }
    }

    public class VReceiptPaymentCaldeZa : VDNoteCNote
    {
        public VReceiptPaymentCaldeZa(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }
    }

    public class VJournalVoucherM21 : VDNoteCNote
    {
        public VJournalVoucherM21(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }

        protected override string PartyGroups { get { return ""; } }

        protected override bool Journal { get { return true; } }
    }

    public class VJournalVoucherCaldeZa : VJournalVoucherM21
    {
        public VJournalVoucherCaldeZa(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }
    }

    public class VContra : VDNoteCNote
    {
        public VContra(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }

        protected override string LedgerGroups { get { return "MHO15,MHO16"; } }

        protected override string PartyGroups { get { return "MHO15,MHO16"; } }
    }

    public class VSupplyVoucher : VInvoiceM21
    {
        public VSupplyVoucher(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }
    }

    public class VInvoicePaper : VInvoiceM21
    {
        public VInvoicePaper(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }
    }

    public class VGSTInwardOutward : VInvoiceM21
    {
        public VGSTInwardOutward(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }
    }

    public class VSugarDifference : VInvoiceM21
    {
        public VSugarDifference(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }
    }

    public class VCrissCross3 : VInvoiceM21
    {
        public VCrissCross3(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }
    }

    public class VCrissCrossCaldeZa : VInvoiceM21
    {
        public VCrissCrossCaldeZa(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }
    }

    public class VCrissCrossCaldeZaDispatch : VInvoiceM21
    {
        public VCrissCrossCaldeZaDispatch(string id, Page parent, string where, string alias) : base(id, parent, where, alias) { }
    }

    /// <summary>
    /// The item master page under the name the discount page opens.
    /// </summary>
    public class VItemPaint : VSugarGrades
    {
        public VItemPaint(string Setting, string id = null, Page MyParent = null) : base(Setting, id, MyParent) { }
    }

    /// <summary>
    /// The ledger master: VTransporter's page with every ledger group to choose from instead of
    /// the transporters' group alone.
    /// </summary>
    public class VLedger : VTransporter
    {
        public VLedger(string Setting, string id = null, Page MyParent = null) : base(Setting, id, MyParent)
        {
            if (DataContext is Ledger ledger)
            {
                ledger.GroupId = string.IsNullOrWhiteSpace(id) ? null : ApiHelper.Get<Ledger>(id, "N", "").GroupId;
                ddGroup.ItemsSource = ApiHelper.Get<LedgerGroup>(new Dictionary<string, string>());
                ddGroup.IsEnabled = true;
                DataContext = null;
                DataContext = ledger;
            }
        }
    }
}
