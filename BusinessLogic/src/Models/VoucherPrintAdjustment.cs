/*
 * One adjustment line of a voucher print: series, reference number and amount, with Dated as an
 * integer date that no member here formats.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class VoucherPrintAdjustment
    {
        public int Dated { get; set; }
        public string VoucherSeries { get; set; }
        public string ReffNo { get; set; }
        public decimal Amount { get; set; }
        public int RecordNumber { get; set; }
        public int Serial { get; set; }
    }
}
