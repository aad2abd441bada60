/*
 * Entity for one branch of a Business, all in flat columns: a three-character key, a required name
 * and the parent business id, GST, e-invoice and e-way bill API logins and tokens, address and
 * contact, up to three bank accounts, and SMTP, SMS and WhatsApp settings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace BusinessLogic.Models
{
    public class Branch
    {
        /// <summary>
        /// MaxLength and MinLength together require the Id to be exactly three characters.
        /// </summary>
        [Key]
        [Required]
        [MaxLength(3)]
        [MinLength(3)]
        public string Id { get; set; }

        [MaxLength(255)]
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Required foreign key to Business; BusinessNav loads the parent record.
        /// </summary>
        [Required]
        [ForeignKey("BusinessNav")]
        public int BusinessId { get; set; }
        public virtual Business BusinessNav { get; set; }
        public string GstUserName {get;set;}

        public string EInvoiceUserName { get; set; }
        public string EInvoicePassword { get; set; }


        public string EInvoiceToken { get; set; }

        public string EWayBillUserName { get; set; }
        public string EWayBillPassword { get; set; }


        public string EWayBillToken { get; set; }



        public string GstApiLoginDetails { get; set; }
        public string GstApiSettingDetails { get; set; }

        public string GstNumber { get;set; }
        public string Address1 { get;set; }
        public string Address2 { get;set; }
        /// <summary>
        /// City and State are capped at 255 characters; most other text fields here carry no length
        /// limit.
        /// </summary>
        [MaxLength(255)]
        public string City { get;set; }
        [MaxLength(255)]
        public string State { get;set; }
        public string PinCode { get;set; }
        public string email { get;set; }

        public string ContactNumber { get; set; }
        public string ContactPerson { get; set; }



        /// <summary>
        /// The three bank sets are fixed fields, not a child table, so an unused set is left null.
        /// </summary>
        public string Bank1Name { get; set; }
        public string Bank1Branch { get; set; }
        public string Bank1IFSC { get; set; }
        public string Bank1AccountNumber { get; set; }

        public string Bank2Name { get; set; }
        public string Bank2Branch { get; set; }
        public string Bank2IFSC { get; set; }
        public string Bank2AccountNumber { get; set; }
		
		public string Bank3Name { get; set; }
        public string Bank3Branch { get; set; }
        public string Bank3IFSC { get; set; }
        public string Bank3AccountNumber { get; set; }
        public string LUTNumber { get; set; }

        public string SmtpUserName { get; set; }
        public string SmtpPassword { get; set; }
        public string SmtpHost { get; set; }
        public int SmtpPort { get; set; }
        /// <summary>
        /// SmtpEnableSSL is an int flag, not a bool.
        /// </summary>
        public int SmtpEnableSSL { get; set; }

        public string SmsURL { get; set; }
        public string SmsUserName { get; set; }
        public string SmsPassword { get; set; }
        public string SmsAuthKey { get; set; }
        public string SmsSenderId { get; set; }
        public string SmsRouteId { get; set; }
        public string SmsContentType { get; set; }

        public string WhatsAppURL { get; set; }
        public string WhatsAppUserName { get; set; }
        public string WhatsAppPassword { get; set; }
        public string Other1 { get; set; }
        public string Other2 { get; set; }
        public string Other3 { get; set; }

        public string GstApiToken { get; set; }
        /// <summary>
        /// This is a non-nullable DateTime, so when it has never been assigned it holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime GstApiTokenTime { get; set; }

        /// <summary>
        /// Status starts at 1 on a new instance unless it is set otherwise.
        /// </summary>
        public int Status { get; set; } = 1;

    }
}
