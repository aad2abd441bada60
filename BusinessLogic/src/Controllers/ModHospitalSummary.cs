/*
 * Holds one row for a hospital summary: patient, admission, bill and department details as
 * strings, plus an int date and decimal totals split into Cash, Card and Other.
 */
namespace BusinessLogic.Controllers
{
    public class ModHospitalSummary
    {        
        public string Narration { get; set; }
        public string MOP { get; set; }
        public string ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemGroupId { get; set; }
        public string ItemGroupName { get; set; }
        public string RegNo { get; set; }
        public string Pat_Name { get; set; }
        public string Pat_Add1 { get; set; }
        public string Pat_Add2 { get; set; }
        public string Pat_Age { get; set; }
        public string User_Name { get; set; }
        public string Dept_Name { get; set; }
        public string IPNo { get; set; }
        /// <summary>
        /// AdmitDate and DisDate are strings while Date is an int, so only Date sorts numerically;
        /// the string dates compare as text.
        /// </summary>
        public string AdmitDate { get; set; }
        public string Doctor { get; set; }
        public string BillNo { get; set; }
        public string DisDate { get; set; }
        public string DeptId { get; set; }
        public string EnteredBy { get; set; }
        public string Other10 { get; set; }
        
        public int Date { get; set; }
        /// <summary>
        /// This class does not require Cash, Card and Other to add up to Amount.
        /// </summary>
        public decimal Cash { get; set; }
        public decimal Card { get; set; }
        public decimal Other { get; set; }
        public decimal Quantity { get; set; }
        public decimal Amount { get; set; }
        public string Other4 { get; set; }
        public string SeriesName { get; set; }
    }
}
