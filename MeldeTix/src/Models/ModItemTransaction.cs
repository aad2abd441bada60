/*
 * Flat row for one item line of a voucher, with buyer and consignee, transport, rebate, tax, TDS
 * and commission figures beside the amount. Date and Dated each have a DateTime view that fills a
 * zero field with the login date when read. No property here computes one amount from another;
 * every figure is set by whoever fills the row, and only IsTDSV is derived.
 */
using FluentValidation;
using System;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class ModItemTransaction
    {
        /// <summary>
        /// DatedV reads and writes Date, not Dated. The Dated field has its own view, DatedNV,
        /// below, so using the wrong view puts a date into the other field.
        /// </summary>
        public DateTime DatedV
        {
            get
            {
                if (Date == 0)
                {
                    Date = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else
                    return Utility.ToDate(Date);
            }
            set
            {
                Date = int.Parse(value.ToString("yyyyMMdd"));
            }
        }

        /// <summary>
        /// Same behaviour as DatedV, but for the Dated field: a zero Dated is replaced by the login
        /// date once read.
        /// </summary>
        public DateTime DatedNV
        {
            get
            {
                if (Dated == 0)
                {
                    Dated = int.Parse(Utility.ToDate(Utility.LoginDate).ToString("yyyyMMdd"));
                    return Utility.ToDate(Utility.LoginDate);
                }
                else
                    return Utility.ToDate(Dated);
            }
            set
            {
                Dated = int.Parse(value.ToString("yyyyMMdd"));
            }
        }
        /// <summary>
        /// Date and Dated hold yyyyMMdd digits as ints; zero stays until one of the views fills it.
        /// </summary>
        public int Date { get; set; }
        public int Number { get; set; }
        public string GSTNum { get; set; }
        public string PAN { get; set; }
        public string BillTo { get; set; }

        #region Buyer Details
        public string BillToTAN { get; set; }
        public string BillToLegalName { get; set; }
        public string BillToAddress { get; set; }
        public string BillToEmail { get; set; }
        public string BillToContactNo { get; set; }
        public string BillToCity { get; set; }
        #endregion

        public string ShipTo { get; set; }

        #region Consignee Details
        public string ShipToTAN { get; set; }
        public string ShipToCity { get; set; }
        #endregion

        public string Branch { get; set; }
        public string Mill { get; set; }
        public string Broker { get; set; }
        public string SaleAdviseNumber { get; set; }
        public string PaymentMode { get; set; }
        public string Remark { get; set; }

        public string InvNo { get; set; }
        public string FormatedNumber { get; set; }

        #region Transport Details
        public string TransportDocNumber { get; set; }
        public string TransportVehicleNumber { get; set; }
        public string TransportFreightType { get; set; }
        #endregion
        public string ItemName { get; set; }
        public string ItemHSN { get; set; }

        public string UOM { get; set; }
        public decimal Quantity { get; set; }
        public decimal Literage { get; set; }
        public decimal Weight { get; set; }
        public decimal Rate { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// AmountBeforeTcs and AmountBeforeTds are separately stored values; the class does not
        /// relate them to Amount, FinalAmount or Total.
        /// </summary>
        public decimal AmountBeforeTcs { get; set; }
        public decimal Rebate2Amount { get; set; }
        public decimal Rebate2 { get; set; }
        public decimal Rebate1Amount { get; set; }
        public decimal Rebate1 { get; set; }
        public decimal TaxableAmount { get; set; }
        /// <summary>
        /// IAmt, CAmt, SAmt and TAmt are independent fields next to TPer and GSTAmt; no sum is kept
        /// in step here.
        /// </summary>
        public decimal IAmt { get; set; }
        public decimal CAmt { get; set; }
        public decimal SAmt { get; set; }
        public decimal TAmt { get; set; }
        public decimal TPer { get; set; }
        public decimal GSTAmt { get; set; }
        public decimal Total { get; set; }

        public string Mode { get; set; }
        public string RegStatus { get; set; }

        public string StateName { get; set; }
        public string VoucherId { get; set; }

        #region TDS
        public decimal AmountBeforeTds { get; set; }
        public decimal TDSPer { get; set; }
        public decimal TDSAmt { get; set; }
        #endregion

        public string SeriesId { get; set; }
        public string Series { get; set; }
        public string Group { get; set; }
        public int Dated { get; set; }
        public string BranchId { get; set; }
        public string ReferenceNumber { get; set; }
        public decimal GST { get; set; }
        public decimal FinalAmount { get; set; }
        public string Variant { get; set; }
        public string SaleTo { get; set; }
        public string ItemGrp2 { get; set; }
        public string ItemGrp2Name { get; set; }

        public decimal CommissionPer { get; set; }
        public decimal CommissionAmt { get; set; }

        public decimal Rebate3Amount { get; set; }
        public decimal Rebate3 { get; set; }
        public int IsTDS { get; set; } = 0;
        /// <summary>
        /// Any nonzero IsTDS gives Yes, and 0, the default, gives No.
        /// </summary>
        public string IsTDSV { get { if (IsTDS == 0) { return "No"; } else { return "Yes"; } } }
    }
}
