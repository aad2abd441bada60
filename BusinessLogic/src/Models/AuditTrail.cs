/*
 * Audit entry that records an action on a voucher by a user, with an int date and time and two
 * voucher JSON strings.
 */
using System;

namespace BusinessLogic.Models
{
    public class AuditTrail
    {
        public int ID { get; set; }

        public int Date { get; set; }

        public string VoucherId { get; set; }

        public string Action { get; set; }

        public int Time { get; set; }

        public string VoucherJson1 { get;set; }
        public string VoucherJson2 { get; set; }

        public string UserId { get; set; }

    }
}
