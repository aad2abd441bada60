/*
 * Plain classes with no keys or mapping attributes, holding a voucher summary and its item lines
 * as readable strings and numbers. The date is a DateTime, unlike the int dates on Voucher.
 */
using System;
using System.Collections.Generic;

namespace BusinessLogic.Models
{
    public class VoucherLog
    {
        public DateTime Date { get; set; }
        public string VoucherSeries { get; set; }
        public string VoucherGroup { get; set; }
        public string Number { get; set; }
        public string BillTo { get; set; }
        public string ShipTo { get; set; }
        /// <summary>
        /// This list is not initialised, so it is null until one is assigned.
        /// </summary>
        public List<ItemLog> ItemLogs { get; set; }
    }
    
    public class ItemLog
    {
        public string ItemName { get; set; }
        public decimal Quantity { get; set; }
        public decimal Rate { get; set; }
        public decimal Amount { get; set; }
        public int Serial { get; set; }
        public string Ledger { get; set; }
    }
}
