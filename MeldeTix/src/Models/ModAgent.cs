/*
 * Holds one voucher entry of the kind named in Type, with its debit and credit ledgers, reference,
 * narration and amount. It turns the yyyyMMdd integer VoucherDate into a DateTime and back.
 */
using FluentValidation;
using System;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class ModAgent
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public int VoucherDate { get; set; }
        public string ReferenceNumber { get; set; }
        public string CreditLedger { get; set; }
        public string DebitLedger { get; set; }
        public string Narr { get; set; }
        /// <summary>
        /// Amount is kept as text, so any arithmetic needs a parse first.
        /// </summary>
        public string Amount { get; set; }

        #region NotSaveToDB
        /// <summary>
        /// A zero VoucherDate is replaced by the login date on the first read, and the setter
        /// stores only the calendar date.
        /// </summary>
        public DateTime VoucherDateV
        {
            get
            {
                if (VoucherDate == 0)
                {
                    VoucherDate = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }

                else
                    return Utility.ToDate(VoucherDate);
            }
            set
            {
                VoucherDate = int.Parse(value.ToString("yyyyMMdd"));
            }

        } 
        #endregion
    }
}
