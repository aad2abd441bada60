/*
 * Entity Framework entity for a vehicle record with gross and tare readings, grouped into regions
 * for input, weights and user details. Dates and times are stored as ints and every weight as a
 * money decimal, and the class only holds these values without computing any of them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class Kanta
    {
        [Key]
        [MaxLength(50)]
        public string Id { get; set; }

        #region Input

        [MaxLength(255)]
        public string VehicleNo { get; set; }
        [MaxLength(255)]
        public string VehicleType { get; set; }
        /// <summary>
        /// Date and Dated are two separate int columns, and nothing here sets one from the other.
        /// </summary>
        public int Date { get; set; }
        public int Dated { get; set; }
        /// <summary>
        /// Gross Date
        /// </summary>
        public int GDate { get; set; }
        /// <summary>
        /// Tare Date
        /// </summary>
        public int TDate { get; set; }
        /// <summary>
        /// Gross Time
        /// </summary>
        public int GTime { get; set; }
        /// <summary>
        /// Tare Time
        /// </summary>
        public int TTime { get; set; }
        /// <summary>
        /// Ledger_Id and ItemId are optional string foreign keys to LedgerIndex and Item.
        /// </summary>
        [ForeignKey("LedgerIndexNav")]
        public string Ledger_Id { get; set; }
        public virtual LedgerIndex LedgerIndexNav { get; set; }
        [MaxLength(255)]
        public string FormatedNumber { get; set; }
        [MaxLength(255)]
        public string EwayBill { get; set; }
        [Column(TypeName = "money")]
        public decimal PartyWeight { get; set; }
        [Column(TypeName = "money")]
        public decimal Freight { get; set; }
        [ForeignKey("ItemNav")]
        public string ItemId { get; set; }
        public virtual Item ItemNav { get; set; }
        [MaxLength(255)]
        public string GRNumber { get; set; }

        #endregion

        #region Operations

        [Column(TypeName = "money")]
        public decimal GrossWeight { get; set; }

        [Column(TypeName = "money")]
        public decimal TareWeight { get; set; }

        [Column(TypeName = "money")]
        public decimal DeductionWeight { get; set; }

        [Column(TypeName = "money")]
        public decimal ReceiptWeight { get; set; }

        /// <summary>
        /// NetWeight is stored rather than derived: nothing here computes it from GrossWeight,
        /// TareWeight, DeductionWeight or ReceiptWeight, so whatever writes the row must keep these
        /// values consistent.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal NetWeight { get; set; }

        [Column(TypeName = "money")]
        public decimal Rate { get; set; }

        public string Remarks { get; set; }

        #endregion

        #region User Information
        /// <summary>
        /// Unlike the other models, Branch_Id and EnteredBy carry no ForeignKey or Required
        /// attribute here, so this mapping does not link them to Branch or UserInfo.
        /// </summary>
        public string Branch_Id { get; set; }

        [Required]
        public int NumId { get; set; }

        public string EnteredBy { get; set; }
        /// <summary>
        /// Only GrossScale is limited to 50 characters, while TareScale, GrossUser and TareUser
        /// have no length limit.
        /// </summary>
        [MaxLength(50)]
        public string GrossScale { get; set; }
        public string TareScale { get; set; }
        public int Number { get; set; }
        public string GrossUser { get; set; }
        public string TareUser { get; set; }

        [Required]
        public int Status { get; set; } = 1;

        #endregion
    }
}
