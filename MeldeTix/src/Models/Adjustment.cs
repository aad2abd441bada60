/*
 * Holds one adjustment record against a ledger and a voucher. Its dates are stored as integers of
 * year, month and day digits, with DateTime and text views over them. The date views fill an unset
 * (zero) date with the login date on first read, so reading them changes the stored field.
 */
using FluentValidation;
using System;
using System.Diagnostics;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using TaxProEInvoice.API;

namespace MeldeTix.Models
{
    public class Adjustment
    {
        public string Id { get; set; }

        public int Serial { get; set; }

        public int RecordNumber { get; set; }

        public string LedgerId { get; set; }
        public virtual LedgerIndex LedgerIndexNav { get; set; }

        public string Voucher_Id { get; set; }
        public virtual Voucher VoucherNav { get; set; }

        public int IsNew { get; set; }

        public string IsNewV { get; set; }

        public string ReffNo { get; set; }

        public int Dated { get; set; }

        public int DueDate { get; set; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        decimal amount = 0;
        public decimal Amount 
        {
            get => amount;
            set => amount = value; 
        }

        /// <summary>
        /// Read-only display text, rebuilt from Amount on every read by
        /// Extensions.IndianCurrencyDC.
        /// </summary>
        public string AmountV
        {
            get
            {
                return Extensions.IndianCurrencyDC(Amount);
            }
        }

        public DateTime DatedV
        {
            get
            {
                // A zero Dated means unset: it is replaced by the login date as an eight-digit
                // yyyyMMdd number, and that date is returned.
                if(Dated == 0)
                {
                    Dated = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else return Utility.ToDate(Dated);
            }
            set
            {
                // Only the date part is stored; the time of day in value is dropped by the
                // yyyyMMdd format.
                Dated = int.Parse(value.ToString("yyyyMMdd"));
            }
        }

        public string DatedVS
        {
            get
            {
                if (Dated == 0)
                {
                    Dated = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    // The month appears as an abbreviated name from the current culture, so this
                    // text varies with culture.
                    return Utility.ToDate(Utility.LoginDate).ToString("dd-MMM-yyyy");
                }
                else return Utility.ToDate(Dated).ToString("dd-MMM-yyyy");
            }
        }

        public DateTime DueDateV
        {
            get
            {
                // Same rule as DatedV: a zero DueDate is set to the login date when read.
                if (DueDate == 0)
                {
                    DueDate = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else return Utility.ToDate(DueDate);
            }
            set
            {
                DueDate = int.Parse(value.ToString("yyyyMMdd"));
            }
        }

        public string Remark { get; set; }

        public int A { get; set; } = 0;

        public int B { get; set; } = 0;

        public int AB { get; set; } = 0;
    }
}
