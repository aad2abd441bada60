/*
 * A flat row shared by several account reports. Most members are plain values set by whichever
 * report fills them. Only AmountV, Dr, Cr and DatedV are computed, and each is derived from Amount
 * or Dated.
 */
using System;
using System.Collections.Generic;

namespace MeldeTix.Models
{
    public class ModReportAccount
    {
        /// <summary>
        /// Holds the date as an integer, which is read through DatedV; 0 stands for no date.
        /// </summary>
        public int Dated { get; set; }
        public string Name { get; set; }
        public string FormatedNumber { get; set; }
        public string VoucherId { get; set; }
        public string Type { get; set; }
        public string Ledger { get; set; }
        public string City { get; set; }
        public string Club { get; set; }
        public string OppLedger { get; set; }
        public string LedgerGroup { get; set; }
        public string Narration { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }

        //-------------------Outstanding-----------------
        public decimal RunningBalance { get; set; }

        //-----------------------Output Report-----------
        public decimal Amount { get; set; }
        public int SerialNo { get; set; }
        //--------------Output Report V----------
        public decimal AmountV => Math.Abs(Amount);

        //--------------Drcr----------------
        public string DetailDrCr { get; set; }
        public decimal TotalDr { get; set; }
        public decimal TotalDrNullable { get; set; }
        public decimal TotalCr { get; set; }
        public decimal TotalCrNullable { get; set; }
        public decimal Opening { get; set; }
        public decimal Closing { get; set; }
        //-------------Dr Cr----------------
        public string OpeningDrCr { get; set; }
        public string ClosingDrCr { get; set; }
        //-------------Dr Cr----------------
        public string DrCr { get; set; }
        /// <summary>
        /// Dr and Cr split the signed Amount: a positive amount is a debit, a negative one becomes
        /// a positive credit, and zero gives zero in both. For Amount -250, Dr is 0, Cr is 250 and
        /// AmountV is also 250.
        /// </summary>
        public decimal Dr => Amount > decimal.Zero ? Amount : decimal.Zero;
        public decimal Cr => Amount < decimal.Zero ? Math.Abs(Amount) : decimal.Zero;
        public string ReferenceNumber { get; set; }
        public string PaymentColl { get; set; }
        public string SalesMan { get; set; }

        //-----------------OutStanding----------
        public decimal Business { get; set; }
        public decimal Personal { get; set; }
        public decimal Mix { get; set; }

        public int A { get; set; }
        public int B { get; set; }
        public int AB { get; set; }
        /// <summary>
        /// A Dated of 0 gives null, and any other value goes through Utility.ToDate. The setter
        /// discards what it is given, so change Dated to change the date.
        /// </summary>
        public DateTime? DatedV
        {
            get
            {
                if (Dated == 0) return null;
                return Utility.ToDate(Dated);
            }
            set
            {

            }
        }

        //-----------------Bank Reconcillation
        public string LedgerId { get; set; }

        //-----------------Ledger Closing Balance
        public decimal Interest { get; set; }
        public decimal RunningBal { get; set; }
        public decimal Days { get; set; }
        public decimal Rate { get; set; }
        public string LedgerName { get; set; }
        public string Mobile { get; set; }

        /// <summary>
        /// Stays null unless the filling code assigns a list; nothing here creates one.
        /// </summary>
        public List<LedgerInventory> lstInventory { get; set; }
    }
}
