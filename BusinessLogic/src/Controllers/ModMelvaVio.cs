/*
 * Holds one row with item group, vehicle number, voucher group, formatted number, a ledger string,
 * and decimal quantity and weight.
 */
namespace BusinessLogic.Controllers
{
    public class ModMelvaVio
    {
        public string ItemGroup { get; set; }
        public string VehicleNumber { get; set; }
        public string VoucherGroupName { get; set; }
        public string FormatedNumber { get; set; }
        public string Ledgers { get; set; }
        public decimal Quantity { get; set; }
        public decimal Weight { get; set; }
    }
    
}
