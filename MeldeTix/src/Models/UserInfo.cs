/*
 * Models a user with name, password, role and branch links, and a long row of int permission
 * switches, plus a FluentValidation validator for it. Status and most switches start at 1;
 * AllowModeChange and OTPRequiredOnSundry start at 0. The validator requires only Name and
 * Password to be non-empty and leaves every other member unchecked.
 */
using FluentValidation;

namespace MeldeTix.Models
{
    public class UserInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Password is an ordinary string property; UserValidator only checks that it is not empty.
        /// </summary>
        public string Password { get; set; }
        public string RoleId { get; set; }
        public virtual Role RoleNav { get; set; }
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        public int NumId { get; set; }
        public int Status { get; set; } = 1;
        /// <summary>
        /// These switches are ints, not bools, so nothing here limits them to 0 and 1.
        /// </summary>
        public int AllowModeChange { get; set; } = 0;
        public int AllowEdit { get; set; } = 1;
        public int AllowDelete { get; set; } = 1;
        public int AllowBackDateEntry { get; set; } = 1;
        public int LedgerMaster { get; set; } = 1;
        public int ItemMaster { get; set; } = 1;
        public int Sales { get; set; } = 1;
        public int Purchase { get; set; } = 1;
        public int Receipt { get; set; } = 1;
        public int Payment { get; set; } = 1;
        public int JournalVoucher { get; set; } = 1;
        public int Contra { get; set; } = 1;
        public int StockJournal { get; set; } = 1;
        public int OtherVoucher { get; set; } = 1;
        public int BulkUpdate { get; set; } = 1;
        public int AdministrativeTool { get; set; } = 1;
        public int Backup { get; set; } = 1;
        public int Export { get; set; } = 1;
        public int AccountReport { get; set; } = 1;
        public int StockReport { get; set; } = 1;
        public int GSTReport { get; set; } = 1;
        public int CustomerHistory { get; set; } = 1;
        public int SupplierHistory { get; set; } = 1;
        public int AgentReport { get; set; } = 1;
        public int OutstandingReport { get; set; } = 1;
        public int OtherReport { get; set; } = 1;
        public int RateChange { get; set; } = 1;
        public int Charges { get; set; } = 1;
        public int PartyRate { get; set; } = 1;
        /// <summary>
        /// One of the two switches that starts at 0 rather than 1.
        /// </summary>
        public int OTPRequiredOnSundry { get; set; } = 0;
        public int DiscountChange { get; set; } = 1;
        public int AllowCreditNoteSimple { get; set; } = 1;
        public int AllowDebitNoteSimple { get; set; } = 1;
        public int CheckCreditLimit { get; set; } = 1;
    }

    /// <summary>
    /// UserValidator checks Name and Password only; role, branch and every permission int pass
    /// through unvalidated.
    /// </summary>
    public class UserValidator : FluentValidation.AbstractValidator<UserInfo>
    {
        public UserValidator()
        {
            RuleFor(o => o.Name).NotEmpty();
            RuleFor(o => o.Password).NotEmpty();
        }
    }
}
