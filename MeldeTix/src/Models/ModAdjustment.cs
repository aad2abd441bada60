/*
 * Carries one voucher line with its party, agent, contact, group, reference, pending, opening and
 * total amounts. Dates are stored as yyyyMMdd integers, and each V date property converts between
 * that integer and DateTime through Utility.ToDate. Reading a V date also fills a zero field with
 * the login date.
 */
using FluentValidation;
using System;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class ModAdjustment
    {
        public int VoucherDate { get; set; }
        public string VouGroup { get; set; }
        public string VouSeries { get; set; }
        public string FormatedNumber { get; set; }
        public string AgentName { get; set; }
        public int Dated { get; set; }
        public int DueDate { get; set; }
        /// <summary>
        /// Days is a double while the dates are ints; nothing here computes it from Dated or
        /// DueDate.
        /// </summary>
        public double Days { get; set; }
        public string Voucher_Id { get; set; }
        public string LedgerId { get; set; }
        public string LedgerName { get; set; }
        public string MobileNo { get; set; }
        public string WhatsAppNo { get; set; }
        public string City { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string ReffNo { get; set; }
        public int Serial { get; set; }

        public decimal Pending { get; set; }
        /// <summary>
        /// Math.Abs drops the sign, so a Pending of -250.50 reads as 250.50; the signed value stays
        /// in Pending. AmountV does the same for Amount.
        /// </summary>
        public decimal PendingV { get { return Math.Abs(Pending); } }
        public decimal Opening { get; set; }
        public decimal Amount { get; set; }
        public decimal AmountV { get { return Math.Abs(Amount); } }

        public string DrCr { get; set; }
        public string OpnDrCr { get; set; }
        public string Remark { get; set; }

        /// <summary>
        /// Reading with VoucherDate at 0 has a side effect: the getter writes the login date into
        /// VoucherDate as yyyyMMdd digits and returns it, so later reads and saves see that date
        /// rather than 0. The setter keeps only the calendar date and drops the time of day.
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

        /// <summary>
        /// DatedV and DueDateV use the same zero-filling getter, each on its own int field, so
        /// reading either one also fills that field with the login date.
        /// </summary>
        public DateTime DatedV
        {
            get
            {
                if (Dated == 0)
                {
                    Dated = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else
                    return Utility.ToDate(Dated);
            }
            set
            {
                Dated = int.Parse(value.ToString("yyyyMMdd"));
            }
        }
        public DateTime DueDateV
        {
            get
            {
                if (DueDate == 0)
                {
                    DueDate = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else
                    return Utility.ToDate(DueDate);
            }
            set
            {
                DueDate = int.Parse(value.ToString("yyyyMMdd"));
            }
        }
    }
}
