/*
 * Holds a named container for a branch, with the entering user, a numeric id and a status that
 * starts at 1.
 */
using FluentValidation;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using TaxProEInvoice.API;

namespace MeldeTix.Models
{
    public class Container
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }
        
        public int NumId { get; set; }

        public int Status { get; set; } = 1;

    }
}
