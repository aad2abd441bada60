/*
 * Records one vehicle weighing entry: the vehicle, party ledger and item, gross, tare, deduction,
 * receipt and net weights, the scales and users for the gross and tare readings, and several dates
 * and times. Each date or time is stored as an integer (yyyyMMdd or HHmmss) and exposed through a
 * DateTime property. When the integer is 0, that property's getter writes the current moment into
 * it and returns DateTime.Now, so a read fills the stored value. NetWeight is stored as given;
 * nothing here computes it from the other weights.
 */
using System;

namespace MeldeTix.Models
{
    public class Kanta
    {
        public string Id { get; set; }

        public string VehicleNo { get; set; }

        public string VehicleType { get; set; }

        /// <summary>
        /// A yyyyMMdd integer where 0 means unset. Date, Dated, GDate and TDate all follow this
        /// rule through their V properties.
        /// </summary>
        public int Date { get; set; }

        public DateTime DateV
        {
            get
            {
                // Unlike History.DatedV, the fallback here is the machine clock rather than the
                // login date. The returned DateTime keeps the time of day, while Date keeps only
                // the day.
                if (Date == 0)
                {
                    Date = Int32.Parse(DateTime.Now.ToString("yyyyMMdd"));
                    return DateTime.Now;
                }
                else return Utility.ToDate(Date);
            }
            // The yyyyMMdd format drops the time of day, so assigning an afternoon moment stores
            // only its day.
            set { Date = Int32.Parse(value.ToString("yyyyMMdd")); }
        }

        public int Dated { get; set; }

        public DateTime DatedV
        {
            get
            {
                if (Dated == 0)
                {
                    Dated = Int32.Parse(DateTime.Now.ToString("yyyyMMdd"));
                    return DateTime.Now;
                }
                else return Utility.ToDate(Dated);
            }
            set { Dated = Int32.Parse(value.ToString("yyyyMMdd")); }
        }

        public int GDate { get; set; }

        public DateTime GDateV
        {
            get
            {
                if (GDate == 0)
                {
                    GDate = Int32.Parse(DateTime.Now.ToString("yyyyMMdd"));
                    return DateTime.Now;
                }
                else return Utility.ToDate(GDate);
            }
            set { GDate = Int32.Parse(value.ToString("yyyyMMdd")); }
        }

        public int TDate { get; set; }

        public DateTime TDateV
        {
            get
            {
                if (TDate == 0)
                {
                    TDate = Int32.Parse(DateTime.Now.ToString("yyyyMMdd"));
                    return DateTime.Now;
                }
                else return Utility.ToDate(TDate);
            }
            set { TDate = Int32.Parse(value.ToString("yyyyMMdd")); }
        }

        /// <summary>
        /// The time of day is stored as an HHmmss integer with no leading zero, so 09:05:03 becomes
        /// 90503 and 14:05:09 becomes 140509. A time of exactly 00:00:00 stores 0 and so reads as
        /// unset.
        /// </summary>
        public int GTime { get; set; }

        public DateTime GTimeV
        {
            get
            {
                if (GTime == 0)
                {
                    // HH is the 24-hour clock, so the stored value stays at or below 235959 and
                    // fits an int.
                    GTime = Int32.Parse(DateTime.Now.ToString("HHmmss"));
                    return DateTime.Now;
                }
                else return Utility.ToTime(GTime);
            }
            // Only hours, minutes and seconds are kept. The date part of value is dropped, which
            // is why the day lives in a separate date field.
            set { GTime = Int32.Parse(value.ToString("HHmmss")); }
        }

        public int TTime { get; set; }

        public DateTime TTimeV
        {
            get
            {
                if (TTime == 0)
                {
                    TTime = Int32.Parse(DateTime.Now.ToString("HHmmss"));
                    return DateTime.Now;
                }
                else return Utility.ToTime(TTime);
            }
            set { TTime = Int32.Parse(value.ToString("HHmmss")); }
        }

        public string Ledger_Id { get; set; }

        
        public virtual LedgerIndex LedgerIndexNav { get; set; }

        public string FormatedNumber { get; set; }

        public string EwayBill { get; set; }

        public decimal PartyWeight { get; set; }

        public decimal Freight { get; set; }

        public string ItemId { get; set; }

        
        public virtual Item ItemNav { get; set; }

        public string GRNumber { get; set; }

        public decimal GrossWeight { get; set; }

        public decimal TareWeight { get; set; }

        public decimal DeductionWeight { get; set; }

        public decimal ReceiptWeight { get; set; }

        public decimal NetWeight { get; set; }

        public decimal Rate { get; set; }

        public string Remarks { get; set; }

        public string Branch_Id { get; set; }

        
        public virtual Branch BranchNav { get; set; }

        public int NumId { get; set; }

        public string GrossScale { get; set; }

        public string TareScale { get; set; }

        public string EnteredBy { get; set; }


        public virtual UserInfo EnteredByNav { get; set; }

        public string LedgerV { get; set; }

        public string ItemV { get; set; }

        public int Number { get; set; }

        public string NumberV { get; set; }

        /// <summary>
        /// GrossUser is separate from EnteredBy and TareUser, each with its own UserInfo
        /// navigation, so the gross reading, the tare reading and the saved record can each name a
        /// different user.
        /// </summary>
        public string GrossUser { get; set; }


        public virtual UserInfo GrossUserNav { get; set; }

        public string TareUser { get; set; }


        public virtual UserInfo TareUserNav { get; set; }

        /// <summary>
        /// Set to 1 for each new entry.
        /// </summary>
        public int Status { get; set; } = 1;
    }
}
