/*
 * Flat report row per Slip number: item, vehicle, party, invoice and GR numbers, then party, net,
 * receipt and deduction weights, rate and freight. GrossScale is text, while every weight is a
 * decimal.
 */
using FluentValidation;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class ModKantaReport
    {
        public string Id { get; set; }
        public string ItemId { get; set; }
        public string Item { get; set; }
        public int Slip { get; set; }
        public string VehicleNo { get; set; }
        public string Party { get; set; }
        public string INV { get; set; }
        public string GRNo { get; set; }
        public decimal PartyWeight { get; set; }
        public decimal NetWeight { get; set; }
        public decimal ReceiptWeight { get; set; }
        public decimal DeductionWeight { get; set; }
        public decimal Rate { get; set; }
        public decimal Freight { get; set; }
        public string GrossScale { get; set; }
    }
}
