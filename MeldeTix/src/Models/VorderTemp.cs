/*
 * Holds one flat order row with Type, RVoucherId, an int VoucherDate, Ledger_Id, ItemId, and
 * decimal Qty, Wgt and Rate, declared in a file-scoped namespace.
 */
namespace MeldeTix.Models;
public class VorderTemp
{
    public string Type { get; set; }
    public string RVoucherId { get; set; }
    public int VoucherDate { get; set; }
    public string Ledger_Id { get; set; }
    public string ItemId { get; set; }
    public decimal Qty { get; set; }
    public decimal Wgt { get; set; }
    public decimal Rate { get; set; }
}
