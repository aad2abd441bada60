/*
 * Holds a DONumber with its purchase rate, DO rate and quantity, all as whole numbers.
 */
namespace MeldeTix.Models
{
    public class SugarDifference
    {
        public string DONumber { get; set; }
        public int PurchaseRate { get; set; }
        public int DORate { get; set; }
        public int Qty { get; set; }
    }

}
