/*
 * Describes a voucher series: a named numbering series under a VoucherGroup and branch, with print
 * settings, numbering format fields (style, prefix, postfix, minimum width), tax, cash-credit and
 * rate options, and name strings for its group and department. The NumberingStyle enum lists
 * Daily, Monthly, Continuous and Manual.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MeldeTix.Models
{
    public class VoucherSeries
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public string VoucherGroupId { get; set; }
        public virtual VoucherGroup VoucherGroupNav { get; set; }
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }
        /// <summary>
        /// Status defaults to 1 on a new instance, the same default VoucherGroup uses.
        /// </summary>
        public Int32 Status { get; set; } = 1;
        public Int32 NumId { get; set; }
        public string PrintFormat { get; set; }
        public string PrintCopy { get; set; }
        public Int32 Style { get; set; }
        public String Prefix { get; set; }
        public String Postfix { get; set; }
        public Int32 MinimumWidth { get; set; }
        public string AllowExampted { get; set; }
        public string TaxNature { get; set; }
        public string CashCreditNature { get; set; }
        public string RateApplicable { get; set; }
        public string DepartmentId { get; set; }
        public Int32 DisplayIndex { get; set; }
        public string FooterSetting { get; set; }
        public int A { get; set; } = 0;
        public int B { get; set; } = 0;
        public int AB { get; set; } = 0;

        public string VoucherGroupsName { get; set; }
        public string DepartmentsName { get; set; }
    }
    /// <summary>
    /// Values follow declared order from 0, so Daily is 0 and Manual is 3; Style above is a plain
    /// Int32 with no type link to this enum.
    /// </summary>
    public enum NumberingStyle
    {
        Daily,
        Monthly,
        Continuous,
        Manual
    }
}
