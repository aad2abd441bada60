/*
 * Flat row for a hospital summary. It joins patient, admission, doctor, department, item, series
 * and bill details, with amounts split into Cash, Card and Other and the entering user's names.
 */
using FluentValidation;
using System;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class ModHospitalSummary
    {
        public string IPNo { get; set;}
        public string Narration { get; set; }
        /// <summary>
        /// AdmitDate and DisDate are plain strings, unlike Date, so they get no conversion or
        /// default.
        /// </summary>
        public string AdmitDate { get; set; }
        public string Doctor { get; set; }
        public string MOP { get; set; }
        public string BillNo { get; set; }
        public string ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemGroupId { get; set; }
        public string Other10 { get; set; }
        public string ItemGroupName { get; set; }
        public string RegNo { get; set; }
        public string Pat_Name { get; set; }
        public int Date { get; set; }
        public decimal Quantity { get; set; }
        public decimal Amount { get; set; }
        public decimal Cash { get; set; }
        public decimal Card { get; set; }
        public decimal Other { get; set; }
        public string User_Name { get; set; }
        public string DisDate { get; set; }
        public string EnteredBy { get; set; }
        public string Dept_Name { get; set; }
        public string DeptId { get; set; }
        public string SeriesName { get; set; }

        /// <summary>
        /// Reading DateV with Date at 0 writes the login date into Date as yyyyMMdd digits before
        /// returning it. The setter drops the time of day when it stores a date.
        /// </summary>
        public DateTime DateV
        {
            get
            {
                if (Date == 0)
                {
                    Date = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else
                    return Utility.ToDate(Date);
            }
            set
            {
                Date = int.Parse(value.ToString("yyyyMMdd"));
            }
        }

    }
}
