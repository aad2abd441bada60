/*
 * Per-HSN tax summary line: taxable amount and the CGST, SGST and IGST amounts with their rates.
 * Nothing here computes the taxes, and hsnQuantity and Quantity are two separate decimals.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
public	class VoucherPrintHSNSummary  {
        public string HSNCode{ get;set;}
		public  decimal GSTPer{ get;set;}
		public  decimal TaxableAmount{ get;set;}
		public  decimal CGST{ get;set;}
		public  decimal SGST{ get;set;}
		public  decimal IGST{ get;set;}
		public  decimal CGSTPer{ get;set;}
		public  decimal SGSTPer{ get;set;}
        public decimal IGSTPer { get; set; }
        public decimal hsnQuantity { get; set;}
        public decimal Amount { get;set;}
        public decimal Quantity { get; set; }
    }
}
