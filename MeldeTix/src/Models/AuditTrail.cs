/*
 * Holds one audit entry: an integer date and time, a voucher id, an action, two voucher JSON
 * strings, the user and the voucher series name. DateTime and text views are provided over the
 * date and time.
 */
using FluentValidation;
using System;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using TaxProEInvoice.API;

namespace MeldeTix.Models
{
    public class AuditTrail
    {
        public int ID { get; set; }

        public int Date { get; set; }

        public DateTime DateV
        {
            get
            {
                // A zero Date is overwritten with the login date on read, as in the other dated
                // models.
                if (Date == 0)
                {
                    Date = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else return Utility.ToDate(Date);
            }
            set
            {
                Date = int.Parse(value.ToString("yyyyMMdd"));
            }
        }

        public string VoucherId { get; set; }

        public string Action { get; set; }

        public int Time { get; set; }

        public string TimeV
        {
            get
            {
                // A zero Time gives empty text. Otherwise HH is a 24-hour hour and tt appends the
                // AM/PM designator.
                if(Time == 0)
                {
                    return "";
                }
                else return Utility.ToTime(Time).ToString("HH:mm:ss tt");
            }
        }

        public string VoucherJson1 { get; set; }

        public string VoucherJson2 { get; set; }

        public string UserId { get; set; }

        public string VoucherSeriesName { get; set; }

        public string UserName { get; set; }
    }
}
