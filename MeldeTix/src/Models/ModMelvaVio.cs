/*
 * Holds one row of item group, vehicle, voucher number and ledger text, with its quantity and
 * weight. It has no logic.
 */
namespace MeldeTix.Models
{
    public class ModMelvaVio
    {
        public string ItemGroup { get; set; }
        public string VehicleNumber { get; set; }
        public string FormatedNumber { get; set; }
        public string VoucherGroupName { get; set; }
        public string Ledgers { get; set; }
        public decimal Quantity { get; set; }
        public decimal Weight { get; set; }
    }
}
