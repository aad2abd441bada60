/*
 * Holds one line of a ChargeSet: its serial, a sundry and an amount, plus the sundry name as a
 * separate display string.
 */
using FluentValidation;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using TaxProEInvoice.API;

namespace MeldeTix.Models
{
    public class ChargeMeta
    {
        public string Id { get; set; }

        public string ChargeSetId { get; set; }
        public virtual ChargeSet ChargeSetNav { get; set; }

        public int Serial { get; set; }

        public string SundryId { get; set; }
        public virtual Sundry SundryNav { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// Set independently; it is not derived from SundryNav.
        /// </summary>
        public string SundryNameV { get; set; }

        public int Status { get; set; } = 1;
    }
}
