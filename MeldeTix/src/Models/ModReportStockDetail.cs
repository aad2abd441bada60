/*
 * A row of a stock detail report holding each movement's quantity, weight and value, plus inflow,
 * outflow and closing columns; none of these are computed here. Dated holds the date as a yyyyMMdd
 * integer, and DatedV converts it in both directions.
 */
using System;

namespace MeldeTix.Models
{
    public class ModReportStockDetail
    {
        public string VoucherId { get; set; }
        public int Dated { get; set; }
        public string VoucherType { get; set; }
        public string FormatedNumber { get; set; }
        public string Particular { get; set; }
        public decimal Qty { get; set; }
        public decimal Wht { get; set; }
        public decimal Value { get; set; }

        public decimal InflowQty { get; set; }
        public decimal InflowWht { get; set; }
        public decimal InflowValue { get; set; }

        public decimal OutflowQty { get; set; }
        public decimal OutflowWht { get; set; }
        public decimal OutflowValue { get; set; }

        public decimal ClosingQty { get; set; }
        public decimal ClosingWht { get; set; }
        public decimal ClosingValue { get; set; }

        public DateTime DatedV
        {
            get
            {
                // Reading DatedV when Dated is 0 also writes the login date into Dated. A plain
                // read therefore changes the object, and later reads return that same date.
                if (Dated == 0)
                {
                    Dated = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                return Utility.ToDate(Dated);
            }
            set
            {
                Dated = int.Parse(value.ToString("yyyyMMdd"));
            }
        }
    }
}
