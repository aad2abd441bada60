/*
 * Flat Entity Framework row with an int key, date and period fields kept as strings, counterparty
 * and invoice identifiers, five money amounts, and text flags and notes. Its names parallel GSTR2B
 * fields such as gendt, rtnprd and trdnm.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class ITC
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int Id { get; set; }
        public string GenDate { get; set; }
        public string RtnPrd { get; set; }
        public string FilingDate { get; set; }
        public string InvDate { get; set; }
        public string Gstin { get; set; }
        public string TradeName { get; set; }
        public string InvNum { get; set; }
        [Column(TypeName = "money")]
        public decimal Taxable { get; set; }
        [Column(TypeName = "money")]
        public decimal CGST { get; set; }
        [Column(TypeName = "money")]
        public decimal SGST { get; set; }
        [Column(TypeName = "money")]
        public decimal IGST { get; set; }
        [Column(TypeName = "money")]
        public decimal CESS { get; set; }
        public string InvTyp { get; set; }
        public string InvRev { get; set; }
        public string InvITCavl { get; set; }
        public string InvRsn { get; set; }
        /// <summary>
        /// VoucherId is plain text with no foreign key, so the mapping never checks it against
        /// another table.
        /// </summary>
        public string VoucherId { get; set; }
        public string Remark { get; set; }
    }
}
