/*
 * Holds one customer's identity, contact and address details as plain strings, with no validation
 * rule and no links to other records.
 */
using FluentValidation;

namespace MeldeTix.Models
{ 
    public class CustomerDetailByPhone
    {
       public string CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string CustomerAdd1 { get; set; }
        public string CustomerAdd2 { get; set; }
        public string CustomerMobile { get; set; }
        public string CustomerCity { get; set; }
        public string CustomerPincode { get; set; }
        public string CustomerState { get; set; }
        public string CustomerAdhaarNo { get; set; }
    }
}
