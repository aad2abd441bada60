/*
 * Holds one footer row of a voucher: the owning Voucher and a Sundry, each as an id plus a
 * navigation property, with serial position, name, value, amounts, type, nature and a display
 * string NameV.
 */
using System;

namespace MeldeTix.Models {
    public class VoucherFooter {
		
		public string Id { get; set; }
        public string Voucher_Id { get; set; }
		public virtual Voucher VoucherNav { get; set; }
		public string Sundry_Id { get; set; }
		public virtual Sundry SundryNav { get; set; }
		public Int32 Serial { get; set; }
        public String Name { get; set; }
        public decimal Value { get; set; }
        public decimal Amount { get; set; }
        public decimal TDSAmount { get; set; }
        public Int32 Type { get; set; }
        public String Nature { get; set; }
        public decimal BroughtDown { get; set; }
		//--------For Navigation
        public String NameV { get; set; }
	}	
}
