/*
 * Entity for a voucher series mapped through data annotations, with a required text key, name,
 * group, branch and creator, plus optional print, numbering and tax settings. Each required
 * foreign-key string is paired with the virtual navigation property named in its ForeignKey
 * attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
public	class VoucherSeries  {
        [Key]
        [Required]
        public string Id { get; set; }
		/// <summary>
		/// A new series starts active with Status 1 unless the caller sets another value.
		/// </summary>
		public  int Status{ get;set;} = 1;
		[Required]
		[MaxLength(255)]
		public  string Name{ get;set;}
		[MaxLength(255)]
		public  string Alias{ get;set;} 
		[Required]
		[ForeignKey("VoucherGroupNav")]
		public  string VoucherGroupId{ get;set;}
		public virtual VoucherGroup VoucherGroupNav { get; set; }
		[Required]
		[ForeignKey("BranchNav")]
		public  string Branch_Id{ get;set;}
		public virtual Branch BranchNav { get; set; }
		[Required]
		[ForeignKey("EnteredByNav")]
		public  string EnteredBy{ get;set;}
		public virtual UserInfo EnteredByNav { get; set; }
		public  int NumId{ get;set;}
		public  string PrintFormat{ get;set;}
		public  string PrintCopy{ get;set;}
		public  int Style{ get;set;}
		public  string Prefix{ get;set;}
		public  string Postfix{ get;set;}
		public  int MinimumWidth{ get;set;}
        public string AllowExampted { get; set; }
        [MaxLength(50)]
        public  string TaxNature{ get;set;}
		[MaxLength(50)]
		public  string CashCreditNature{ get;set;}
		[MaxLength(255)]
		public  string RateApplicable{ get;set;}
		public  string FooterSetting{ get;set;}
		/// <summary>
		/// DepartmentId has no Required attribute, so a series may have no department.
		/// </summary>
		[ForeignKey("DepartmentNav")]
		public  string DepartmentId{ get;set;}
		public virtual Department DepartmentNav { get; set; }

		public  int DisplayIndex{ get;set;}
		public int A { get; set; } = 0;
		public int B { get; set; } = 0;
		public int AB { get; set; } = 0;


    }
}
