/*
 * Describes a voucher group, which VoucherSeries points to through VoucherGroupId: name and alias,
 * owning branch and entering user as id-plus-navigation pairs, a numeric id and two book settings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MeldeTix.Models
{
    public class VoucherGroup
    {

        public string Id { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }
        /// <summary>
        /// Status defaults to 1 on a new instance instead of zero.
        /// </summary>
        public Int32 Status { get; set; } = 1;
        public Int32 NumId { get; set; }
        public Int32 AccountsBook { get; set; }
        public Int32 InventoryBook { get; set; }

    }
}
