/*
 * A supply register row with reference, amount, debit and credit ledgers, GRNO, transport, agent
 * and series. VoucherDateV reads the yyyyMMdd integer VoucherDate as a date and has no setter.
 */
using System;

namespace MeldeTix.Models
{
    public class SupplyRegister
    {
        public int VoucherDate { get; set; }
        public string ReferenceNumber { get; set; }
        public string Id { get; set; }
        public decimal Amount { get; set; }
        public string CreditLedger { get; set; }
        public string DebitLedger { get; set; }
        public string GRNO { get; set; }
        public string Transport { get; set; }
        public string Agent { get; set; }
        public string Series { get; set; }
        public DateTime VoucherDateV
        {
            get
            {
                // When VoucherDate is 0, the getter stores the login date in it first.
                if (VoucherDate == 0)
                {
                    VoucherDate = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                return Utility.ToDate(VoucherDate);
            }
        }
    }
}
