/*
 * One footer line of a voucher print with a name and amount; no member here applies the PlusMinus
 * text to Amount.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
public	class VoucherPrintFooter  {
        public int CatId{ get;set;}
        public int Serial { get; set; }
        public string Name { get; set; }
        public string PlusMinus { get; set; }
        public decimal Amount { get; set; }
        
    }
}
