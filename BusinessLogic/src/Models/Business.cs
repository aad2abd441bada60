/*
 * Top-level business record: name and registration numbers, start date, end date and FreezingUpto
 * held as ints, a status, and its list of branches.
 */
using System.Collections.Generic;

namespace BusinessLogic.Models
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


        public string LegalName { get; set; }
        public int StartDate { get; set; }
        public int EndDate { get; set; }
        public int Status { get; set; }

        public int FreezingUpto { get; set; }

        /// <summary>
        /// The list starts empty, so Branches is not null on a new instance.
        /// </summary>
        public virtual List<Branch> Branches { get; set; } = new List<Branch>();
    }
}
