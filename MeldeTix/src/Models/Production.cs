/*
 * A production entry and its detail lines. Production names an item and a branch and owns a list
 * of ProductionMeta rows. Each row points back through ProductionId and ProductionNav and names
 * its own item, variant, serial, quantity and weight.
 */
using System.Collections.Generic;

namespace MeldeTix.Models
{
    public class Production
    {
        public string Id { get; set; }
        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        public int NumId { get; set; }
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }
        //For Batch Name and Variant Name
        public string ItemsName { get; set; }
        public string ItemsVariant { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new Production can take lines without a null check. Status
        /// starts at 1.
        /// </summary>
        public virtual List<ProductionMeta> ProductionMetas { get; set; } = new List<ProductionMeta>();
        public int Status { get; set; } = 1;

    }
    public class ProductionMeta
    {
        public string Id { get; set; }
        public string ProductionId { get; set; }
        public virtual Production ProductionNav { get; set; }
        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }
        public string Variant { get; set; }
        public int Serial { get; set; }
        public decimal Quantity { get; set; }
        public decimal Weight { get; set; } = 0;
        public string ItemNameV { get; set; }
    }
}
