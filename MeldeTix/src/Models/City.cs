/*
 * Holds a city name and alias for a branch, with the entering user and a numeric id.
 */
using FluentValidation;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;

namespace MeldeTix.Models
{
    public class City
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
        /// Plain display strings that are filled separately; nothing here derives them from the
        /// navigation properties.
        /// </summary>
        public string BranchV { get; set; }

        public string EnteredByV { get; set; }

        public int Status { get; set; } = 1;
    }
}
