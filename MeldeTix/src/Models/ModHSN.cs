/*
 * Totals per HSN code and unit, with Dated as an int. It holds quantity, taxable and total
 * amounts, and separate CAmount, SAmount, IAmount and TAmount figures.
 */
using FluentValidation;

namespace MeldeTix.Models
{
    public class ModHSN
    {
        public int Dated { get; set; }
        public decimal Quantity { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal Taxable { get; set; }
        public string HSNCode { get; set; }
        public string HSNName { get; set; }
        public string UOM { get; set; }
        public decimal CAmount { get; set; }
        public decimal SAmount { get; set; }
        public decimal IAmount { get; set; }
        public decimal TAmount { get; set; }
    }
}
