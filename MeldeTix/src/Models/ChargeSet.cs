/*
 * Holds a named charge set for a branch, with the user who entered it and its ChargeMeta lines.
 */
using FluentValidation;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using TaxProEInvoice.API;

namespace MeldeTix.Models
{
    public class ChargeSet
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Alias { get; set; }

        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

        public int NumId { get; set; }

        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }


        /// <summary>
        /// Starts empty on a new instance, so a set with no lines has an empty list rather than
        /// null.
        /// </summary>
        public virtual List<ChargeMeta> ChargeMetas { get; set; } = new List<ChargeMeta>();

        public int Status { get; set; } = 1;
    }
}
