/*
 * Carries one ledger with its group, address, GST and pincode details and extra settings such as
 * credit limit, default rebates, due days, agent and flags, all as plain properties with no
 * validation.
 */
namespace BusinessLogic.Controllers
{
    public class VMLedger
    {
        // Ledger
        public string Id { get; set; }
        public string Name { get; set; }       
        /// <summary>
        /// MaintainBalanceAdjustment, IsTDS, AllowPS and Status are ints, so the type does not
        /// enforce their allowed values.
        /// </summary>
        public int MaintainBalanceAdjustment { get; set; }
        public string GroupId { get; set; }
        public string HierarchyId { get; set; }
        public string Under { get; set; }
            
        // Address
        public string Alias { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string ContactNumber1 { get; set; }
        public string ContactNumber2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        /// <summary>
        /// State and City names have separate State_Id and City_Id fields, and nothing here keeps a
        /// name matched to its id.
        /// </summary>
        public string State_Id { get; set; }
        public string City_Id { get; set; }
        public string GSTIN { get; set; }
        public string Pincode { get; set; }
        public string Code { get; set; }

        // Extras
        public string TransporterId { get; set; }
        public decimal Balance { get; set; }
        public decimal CreditLimit { get; set; }
        /// <summary>
        /// DefaultRebate, DefaultRebat2 and DefaultRebat3 are three separate decimals that read as
        /// 0 when unset.
        /// </summary>
        public decimal DefaultRebate { get; set; }
        public decimal DefaultRebat2 { get; set; }
        public decimal DefaultRebat3 { get; set; }
        public int DueDays { get; set; }
        public string Agent { get; set; }
        public string AgentName { get; set; }
        public string SalesManId { get; set; }
        public string DefaultShipTo { get; set; }
        public string RateApplicable { get; set; }
        public string RateApplicable2 { get; set; }
        public string AdhaarNo { get; set; }
        public int IsTDS { get; set; }
        public int AllowPS { get; set; }
        public int Status { get; set; }
    }
}
