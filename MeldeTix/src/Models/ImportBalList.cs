/*
 * Holds a ledger with a signed balance. Its text form shows the absolute amount with Dr. when
 * positive and Cr. otherwise, so zero gets Cr.
 */
using System;

namespace MeldeTix.Models
{
    public class ImportBalList
    {
        public string Ledger { get; set; }

        public decimal Amount { get; set; }

        public string AmountV
        {
            get { return Amount > 0 ? (Math.Abs(Amount).ToString() + " Dr.") : (Math.Abs(Amount).ToString() + " Cr."); }
        }
    }
}
