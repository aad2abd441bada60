/*
 * Maps a TDS head with a name, a money limit and percentage, a section string, and a ledger
 * reached through LedgerIndex. Branch_Id is required but has no navigation property, while
 * EnteredBy links to a UserInfo.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class TDSHead
    {

        [Key]
        [MaxLength(50)]
        public string Id { get; set; }//Primary Key

        [MaxLength(50)]
        [Required]
        public string Name { get; set; }

        [Column(TypeName = "money")]
        public decimal Limit { get; set; }

        /// <summary>
        /// Percentage is stored as money, so it keeps four decimal places like the other amounts.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal Percentage { get; set; }

        [ForeignKey("LedgerIndexNav")]
        public string Ledger_Id { get; set; }
        public virtual LedgerIndex LedgerIndexNav { get; set; }

        public string Section { get; set; }

        [Required]
        public string Branch_Id { get; set; }

        [Required]
        public int NumId { get; set; }

        [Required]
        [ForeignKey("EnteredByNav")]
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }

        [Required]
        public int Status { get; set; } = 1;// 1='Active',0='Disabled'

    }
}
