/*
 * Pairs its own Id with one LedgerId and exposes the referenced Ledger through LedgerNav.
 */
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class LedgerIndex
    {
        public string Id { get; set; }
        
        public string LedgerId { get; set; }

        #region Virtual

        public virtual Ledger LedgerNav { get; set; }

        #endregion
    }
}
