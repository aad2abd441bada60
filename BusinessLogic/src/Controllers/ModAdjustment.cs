namespace BusinessLogic.Controllers
{
    public class ModAdjustment
    {
        /// <summary>
        /// Holds one row of pending-amount data per voucher and ledger, with Dated and DueDate as
        /// int and Days as double. No property is derived from another, so Days is whatever the
        /// filler computed.
        /// </summary>
        public int VoucherDate { get; set; }
        public string VouGroup { get; set; }
        public string VouSeries { get; set; }
        public string FormatedNumber { get; set; }
        public string AgentName { get; set; }
        
        public int Dated { get; set; }
        public int DueDate { get; set; }
        public double Days { get; set; }
        
        public string Voucher_Id { get; set; }
        public string LedgerId { get; set; }
        public string LedgerName { get; set; }
        public string MobileNo { get; set; }
        public string WhatsAppNo { get; set; }
        public string City { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string ReffNo { get; set; }
        public int Serial { get; set; }

        public decimal Pending { get; set; }
        public decimal Opening { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// DrCr and OpnDrCr are free strings beside Pending, Amount and Opening, and nothing here
        /// restricts their values.
        /// </summary>
        public string DrCr { get; set; }
        public string OpnDrCr { get; set; }
        public string Remark { get; set; }
    }
}
