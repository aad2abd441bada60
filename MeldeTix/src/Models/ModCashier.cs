/*
 * Holds one voucher's group, date, formatted number, amount, and debit and credit accounts.
 */
using FluentValidation;
using System;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class ModCashier
    {
        public string VoucherId { get; set; }
        public string Group { get; set; }
        public int Date { get; set; }
        public string FormatedNumber { get; set; }
        public decimal Amount { get; set; }
        public string DebitAcc { get; set; }
        public string CreditAcc { get; set; }
        /// <summary>
        /// DateV converts the yyyyMMdd int Date. When Date is 0, the getter first stores the login
        /// date in it, so a new row takes that date once read; the setter drops the time of day.
        /// </summary>
        public DateTime DateV
        {
            get
            {
                if (Date == 0)
                {
                    Date = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else
                    return Utility.ToDate(Date);
            }
            set
            {
                Date = int.Parse(value.ToString("yyyyMMdd"));
            }
        }
    }
}
