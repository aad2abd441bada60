/*
 * Holds one voucher line: a serial, the ledger and the opposite ledger, an amount, a reference
 * number, narration and an integer date. Each id string sits beside a virtual property of the
 * referenced type.
 */
using Dynamitey;
using FluentValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace MeldeTix.Models
{
    public class AccountsBook
    {
        public string Id { get; set; }

        public string VoucherId { get; set; }
        public virtual Voucher VoucherNav { get; set; }

        public int Serial { get; set; }

        public string Ledger_Id { get; set; }
        public virtual LedgerIndex LedgerIndexNav { get; set; }

        public string OppositeLedger_Id { get; set; }
        public virtual LedgerIndex OppositeLedgerIndexNav { get; set; }
        /// <summary>
        /// The backing field is kept out of debugger displays so that only Amount shows the value.
        /// It starts at zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        decimal amount = 0;
        public decimal Amount
        {
            get => amount;
            set => amount = value;
        }

        public string ReferenceNumber { get; set; }

        public string Narration { get; set; }

        public int Dated { get; set; }

        public int A { get; set; } = 0;

        public int B { get; set; } = 0;

        public int AB { get; set; } = 0;
    }
}
