/*
 * Holds one bill's number, formatted number, reference, ledger and amount, with Dated and DueDate
 * as yyyyMMdd integers. Only Dated has a DateTime view.
 */
using FluentValidation;
using System;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class ModBillDue
    {
        public int VoucherDate { get; set; }
        public int Dated { get; set; }
        /// <summary>
        /// A zero Dated is overwritten with the login date when read, so reading DatedV changes the
        /// object.
        /// </summary>
        public DateTime DatedV { 
            get{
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

        /// <summary>
        /// DueDate has no view here, so a zero stays zero until a caller sets it.
        /// </summary>
        public int DueDate { get; set; }
        public int Number { get; set; }
        public string FormatedNumber { get; set; }
        public string ReferenceNumber { get; set; }
        public string Ledger { get; set; }
        public decimal Amount { get; set; }
    }
}
