/*
 * Holds a business's registration numbers, an integer start and end date, a status, a FreezingUpto
 * value and the branches that belong to it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MeldeTix.Models
{
    public class Business
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string PAN { get; set; }

        public string TAN { get; set; }

        public string IEC { get; set; }

        public string CIN { get; set; }

        public string MSME { get; set; }

        public string StartUp { get; set; }

        public string LicenceNumber { get; set; }

        public string Other1 { get; set; }

        public string Other2 { get; set; }

        public string Other3 { get; set; }

        public int StartDate { get; set; }

        public int EndDate { get; set; }

        public string LegalName { get; set; }

        public int Status { get; set; }

        public int FreezingUpto { get; set; }

        /// <summary>
        /// Starts as an empty list, so a freshly built Business has no branches and can be iterated
        /// without a null check.
        /// </summary>
        public virtual List<Branch> Branches { get; set; } = new List<Branch>();
    }
}
