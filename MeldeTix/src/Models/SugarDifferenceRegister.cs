/*
 * A register entry that pairs a purchase and a sale against one mill, grade and DONumber. It
 * carries quantities, rates, a DoRate and two commission figures on each side. VoucherDate stores
 * the date as a yyyyMMdd integer, which VoucherDateV converts in both directions.
 */
using System;

namespace MeldeTix.Models
{
    public class SugarDifferenceRegister
    {
        public string Id { get; set; }
        public string EntryNo { get; set; }
        public int VoucherDate { get; set; }
        public string PurLedger { get; set; }
        public string SaleLedger { get; set; }
        public string Mill { get; set; }
        public string MillGrade { get; set; }
        public string DONumber { get; set; }
        public decimal PurQty { get; set; }
        public decimal PurRate { get; set; }
        public decimal SaleQty { get; set; }
        public decimal SaleRate { get; set; }
        public decimal DoRate { get; set; }
        public decimal PurCommQtl { get; set; }
        public decimal PurCommPer { get; set; }
        public decimal SaleCommQtl { get; set; }
        public decimal SaleCommPer { get; set; }
        public string Remark { get; set; }

        public DateTime VoucherDateV
        {
            get
            {
                // A zero VoucherDate is replaced by the login date on the first read, so reading
                // VoucherDateV can change the stored value.
                if (VoucherDate == 0)
                {
                    VoucherDate = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                return Utility.ToDate(VoucherDate);
            }
            set
            {
                VoucherDate = int.Parse(value.ToString("yyyyMMdd"));
            }
        }
    }
}
