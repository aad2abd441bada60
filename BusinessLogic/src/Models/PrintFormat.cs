/*
 * Groups the pieces of one voucher print: voucher lines, HSN summary, two separate footer lists
 * BGST and AGST of the same footer type, and adjustments.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class PrintFormat
    {
            
        public List<VoucherPrint> voucher { get; set; }
        public List<VoucherPrintHSNSummary> hsnSummary { get; set; }
        public List<VoucherPrintFooter> BGST { get; set; }
        public List<VoucherPrintFooter> AGST { get; set; }
        public List<VoucherPrintAdjustment> VoucherAdjustment { get; set; }
    }
}
