/*
 * Enums for report grids: page size, column aggregation and filter comparison.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MeldeTix.ReportGrid
{
    public enum enumPageSize
    {
        A4,
        A5
    }

    public enum enumAgregation
    {
        NONE,
        SUM,
        AVG,
        MAX,
        MIN,
        First,
        Last
    }

    public enum enumCondition
    {
        /// <summary>
        /// NotSet is the zero value, so an unassigned enumCondition field reads as NotSet.
        /// </summary>
        NotSet,
        Equal,
        Greaterthan,
        Smallthan,
        GreaterthanEqual,
        SmallthanEqual,
        NotEqual
    }
}
