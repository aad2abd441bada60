/*
 * Describes a department tied to a branch and to the user who entered it, and pairs it with a
 * validator that rejects a null, empty or whitespace Name.
 */
using FluentValidation;


namespace MeldeTix.Models
{
    public class Department
	{
		public string Id { get; set; }

        public string Name { get; set; }

		public string Branch_Id { get; set; }


		public virtual Branch BranchNav { get; set; }

        public string EnteredBy { get; set; }


        public virtual UserInfo EnteredByNav { get; set; }

        public int NumId { get; set; }

		/// <summary>
		/// Set to 1 on every new instance.
		/// </summary>
		public int Status { get; set; } = 1;
    }

    public class DepartmentValidator : AbstractValidator<Department>
    {
        public DepartmentValidator()
        {
            RuleFor(o => o.Name).NotEmpty();
        }
    }
}
