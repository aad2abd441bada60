/*
 * Maps a sundry entry with a required name and alias, an integer Type and a money DefaultValue. It
 * has optional links to a Ledger and a TDSHead, and required links to its branch and the entering
 * user.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class Sundry
    {
        [Key]
        [MaxLength(50)]
        public string Id { get; set; }//Primary Key

        [MaxLength(50)]
        [Required]
        public string Name { get; set; }
        [MaxLength(50)]
        [Required]
        public string Alias { get; set; }

        
        public int Type { get; set; }

        [Column(TypeName = "money")]
        public decimal DefaultValue { get; set; }


        public int EffectSalePurchaseLedger { get; set; } // 0= No, 1=Yes

        /// <summary>
        /// Unlike Order and TDSHead, this Ledger_Id points straight at Ledger rather than at
        /// LedgerIndex.
        /// </summary>
        [ForeignKey("LedgerNav")]
        public string Ledger_Id { get; set; }
        public virtual Ledger LedgerNav { get; set; }

        [ForeignKey("TDSHeadNav")]
        public string TDSHead_Id { get; set; }
        public virtual TDSHead TDSHeadNav { get; set; }

        public string Nature { get; set; }

        /// <summary>
        /// Nature, On and RoundOff are free strings with no length limit or allowed values declared
        /// here.
        /// </summary>
        public string On { get; set; }
        public string RoundOff { get; set; }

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
