/*
 * One order line linking a voucher and a ledger to a name, a lifting date kept as text, a
 * reference, a quantity and remarks.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MeldeTix.Models
{
    public class Order1
    {
        public string Voucher_Id { get; set; }
        public string Ledger_Id { get; set; }
        public string Name { get; set; }
        public string Other3 { get; set; }
        public string LiftingDate { get; set; }
        public string ReferenceNumber { get; set; }
        /// <summary>
        /// Quantity is stored in a money-typed database column.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal Quantity { get; set; }
        public string Remark1 { get; set; }
        public string Remark2 { get; set; }
    }

}
