/*
 * Maps a tax category with a name, alias, service flag and money GST figure, plus eight optional
 * ledger references. Each reference is a LedgerIndex Id with its own navigation property. Branch,
 * NumId, entering user and Status are required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class TaxCategory
    {
        [Key]
        public string Id { get; set; }//Primary Key







        [MaxLength(255)]
        public string Name { get; set; }







        [MaxLength(255)]
        public string Alias { get; set; }





        /// <summary>
        /// IsService is an int, not a bool, so any integer can be stored.
        /// </summary>
        public int IsService { get; set; }



        /// <summary>
        /// GST uses the money type, keeping four decimal places.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal GST { get; set; }



        /// <summary>
        /// Each ledger key names a distinct navigation property, which lets the mapping keep eight
        /// separate relationships to the same LedgerIndex table instead of merging them.
        /// </summary>
        [MaxLength(255)]
        [ForeignKey("PurLedgerIndexNav")]
        public string PurLedgerId { get; set; }
        public virtual LedgerIndex PurLedgerIndexNav { get; set; }



        [MaxLength(255)]
        [ForeignKey("SaleLedgerIndexNav")]
        public string SaleLedgerId { get; set; }
        public virtual LedgerIndex SaleLedgerIndexNav { get; set; }



        /// <summary>
        /// CIn, SIn and IIn pair with COut, SOut and IOut below, giving one In and one Out ledger
        /// per letter.
        /// </summary>
        [MaxLength(255)]
        [ForeignKey("CInLedgerIndexNav")]
        public string CInLedgerId { get; set; }
        public virtual LedgerIndex CInLedgerIndexNav { get; set; }



        [MaxLength(255)]
        [ForeignKey("SInLedgerIndexNav")]
        public string SInLedgerId { get; set; }
        public virtual LedgerIndex SInLedgerIndexNav { get; set; }



        [MaxLength(255)]
        [ForeignKey("IInLedgerIndexNav")]
        public string IInLedgerId { get; set; }
        public virtual LedgerIndex IInLedgerIndexNav { get; set; }



        [MaxLength(255)]
        [ForeignKey("COutLedgerIndexNav")]
        public string COutLedgerId { get; set; }
        public virtual LedgerIndex COutLedgerIndexNav { get; set; }



        [MaxLength(255)]
        [ForeignKey("SOutLedgerIndexNav")]
        public string SOutLedgerId { get; set; }
        public virtual LedgerIndex SOutLedgerIndexNav { get; set; }



        [MaxLength(255)]
        [ForeignKey("IOutLedgerIndexNav")]
        public string IOutLedgerId { get; set; }
        public virtual LedgerIndex IOutLedgerIndexNav { get; set; }

        [Required]
        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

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
