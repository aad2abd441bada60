/*
 * Entity row for an application user, mapped by Entity Framework through the data annotations
 * below: a string key, a required role and branch, and a long run of int permission flags. The
 * role and branch links are foreign-key strings, each paired with a virtual navigation property.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class UserInfo
    {
        /// <summary>
        /// The key is capped at 50 characters, and the class itself gives it no value, so a new
        /// user needs one set before saving.
        /// </summary>
        [Key]
        [MaxLength(50)]
        public string Id { get; set; }
        [Required]
        [MaxLength(50)]
        public string Name { get; set; }
        [Required]
        [MaxLength(50)]
        public string Password { get; set; }
        /// <summary>
        /// The attribute pairs this 50-character id with RoleNav below, so this column is the key
        /// EF follows to reach the Role.
        /// </summary>
        [Required]
        [ForeignKey("RoleNav")]
        [MaxLength(50)]
        public string RoleId { get; set; }
        public virtual Role RoleNav { get; set; }
        /// <summary>
        /// The branch uses the same pairing, but unlike RoleId this id has no length limit.
        /// </summary>
        [Required]
        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }
        [Required]
        public int NumId { get; set; }
        /// <summary>
        /// Status and the flags below are plain ints. These initializers only seed users created in
        /// code; rows read back carry whatever the database holds.
        /// </summary>
        [Required]
        public int Status { get; set; } = 1;
        /// <summary>
        /// AllowModeChange starts at 0, as does OTPRequiredOnSundry. Every other flag starts at 1.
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
        public int OTPRequiredOnSundry { get; set; } = 0;
        public int DiscountChange { get; set; } = 1;
        public int CheckCreditLimit { get; set; } = 1;
    }
}
