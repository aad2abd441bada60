/*
 * Holds a flat order view with voucher, ledger, name, reference and remark strings and a money
 * quantity. It declares no key, and LiftingDate is kept as a string rather than a date.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class Order1
    {
        public string Voucher_Id { get; set; }
        public string Ledger_Id { get; set; }
        public string Name { get; set; }
        public string Other3 { get; set; }
        public string LiftingDate { get; set; }
        public string ReferenceNumber { get; set; }


        [Column(TypeName = "money")]
        public decimal Quantity { get; set; }


        public string Remark1 { get; set; }//=Location
        public string Remark2 { get; set; } // =Station
    }
}
