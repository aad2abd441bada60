/*
 * Maps an index row whose own Id is what Order, StocksBook, TDSHead and TaxCategory reference, and
 * whose LedgerId points to one Ledger.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class LedgerIndex
    {
        [Key]
        public string Id { get; set; }
        [ForeignKey("LedgerNav")]
        public string LedgerId { get; set; }
        public virtual Ledger LedgerNav { get; set; }
    }
}
