/*
 * Describes a discount rule that can point at an item group, an item, a ledger group or a ledger,
 * each as an id with a navigation property, and carries a quantity, a rebate value and a rate. The
 * strings ending in V or Name sit beside those ids, but no code here links them.
 */
using FluentValidation;

namespace MeldeTix.Models
{
    public class Discount
    {
        public string Id { get; set; }

        public string ItemGroupId { get; set; }

        public virtual ItemGroup ItemGroupNav { get; set; }

        public string ItemId { get; set; }

        public virtual Item ItemNav { get; set; }

        public string LedgerGroupId { get; set; }

        public virtual LedgerGroup LedgerGroupNav { get; set; }

        public string LedgerId { get; set; }

        public virtual Ledger LedgerNav { get; set; }

        public decimal Quantity { get; set; }

        public decimal RebateValue { get; set; }

        public decimal Rate { get; set; }

        /// <summary>
        /// A plain branch id; unlike Department and Item, this class has no Branch navigation
        /// property beside it.
        /// </summary>
        public string Branch_Id { get; set; }

        public int NumId { get; set; }

        public string LedgerV { get; set; }

        public string LedgerGroupV { get; set; }

        public string ItemV { get; set; }

        public string ItemGroupV { get; set; }

        public string ItemVariantV { get; set; }

        public string LedgersName { get; set; }

        public string LedgerGroupsName { get; set; }

        public string ItemsName { get; set; }

        public string ItemGroupsName { get; set; }

        public string ItemsVariant { get; set; }


        /// <summary>
        /// Set to 1 for each new discount, the same default as the other models.
        /// </summary>
        public int Status { get; set; } = 1;
    }
}
