/*
 * Builds PDF print-outs of vouchers and converts amounts to words. GetPrint chooses a print format
 * from request headers or from the voucher's series. It renders one PDF per requested copy name,
 * either through a .repx report or through a static PrintInvoice method called by name. It merges
 * all copies into one document with ConcatAndAddContent. ConvertAmount and Convert spell an amount
 * in words using lakh, crore and arab grouping.
 */
using BusinessLogic.Models;
using Dynamitey;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Net.Http.Headers;
using Zen.Barcode;
using Dapper;
using System.Web.Http.Description;
using System.Data.SqlClient;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class PrintController : ApiController
    {
        private List<Item> itemsList;
        private List<Ledger> customersList;
        /// <summary>
        /// The field is static, so all requests share one lock and their writes of test.pdf never
        /// overlap.
        /// </summary>
        private static readonly object reportFileLock = new object();


        public HttpResponseMessage GetPrint(string id)
        {
            try
            {
                byte[] Content;
                List<byte[]> MultiContent = new List<byte[]>();

                using (var conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
                {
                    // Each header is optional, and an absent header reads as an empty string.
                    var countParameter = Request.Headers.Contains("CopyName") ? Request.Headers.GetValues("CopyName").FirstOrDefault() : "";
                    var IsBarcode = Request.Headers.Contains("IsBarcode") ? Request.Headers.GetValues("IsBarcode").FirstOrDefault() : "";
                    var BarCodeParameter = Request.Headers.Contains("BarcodeName") ? Request.Headers.GetValues("BarcodeName").FirstOrDefault() : "";
                    var ewaybillParameter = Request.Headers.Contains("EwayBill") ? Request.Headers.GetValues("EwayBill").FirstOrDefault() : "";
                    var PrintNameParameter = Request.Headers.Contains("PrintName") ? Request.Headers.GetValues("PrintName").FirstOrDefault() : "";


                    string PrintName = "";
                    string CountName;
                    // A PrintName header wins. Otherwise the format is looked up from the
                    // voucher's series, and it stays empty when no voucher has this id.
                    if (!string.IsNullOrEmpty(PrintNameParameter))
                    {
                        PrintName = PrintNameParameter;
                    }
                    else
                    {
                        if (conn.ExecuteScalar<int>("select count (*) from Vouchers where Id = @id", new { id }) > 0)
                        {
                            PrintName = conn.ExecuteScalar<string>("SELECT VoucherSeries.PrintFormat " +
                                                                    "FROM Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id " +
                                                                    "WHERE(((Vouchers.Id) = @id)); ", new { id });
                        }
                    }
                    // Copy names come from the CopyName header or from the series' PrintCopy
                    // column. A null column value is turned into "" just below.
                    if (string.IsNullOrEmpty(countParameter))
                    {
                        if (conn.ExecuteScalar<int>("select count (*) from Vouchers where Id = @id", new { id }) > 0)
                        {
                            CountName = conn.ExecuteScalar<string>(
                                @"SELECT VoucherSeries.PrintCopy " +
                                "FROM Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id " +
                                "WHERE(((Vouchers.Id) = @id)); ", new { id });
                        }
                        else
                        {
                            CountName = "";
                        }
                        
                    }
                    else
                    {
                        CountName = countParameter;
                    }

                    if (string.IsNullOrEmpty(CountName))
                    {
                        CountName = "";
                    }
                    // "Original|Duplicate" yields two entries and so two rendered copies. An empty
                    // CountName still yields one entry, "", so exactly one copy is rendered.
                    var spliting = CountName.Split('|').ToList();

                    // IsBarcode "Yes" overrides any other format. Otherwise an EwayBill header of
                    // "EwayBill" or "EwayBillIRN" overrides the voucher format.
                    if (IsBarcode == "Yes")
                    {
                        PrintName = BarCodeParameter;
                    }
                    else if (ewaybillParameter == "EwayBill")
                    {
                        PrintName = "CreateEWayBillBackup";
                    }
                    else if (ewaybillParameter == "EwayBillIRN")
                    {
                        PrintName = "CreateEWayBillIRN";
                    }
                    foreach (var val in spliting)
                    {
                        // Because the split always gives at least one entry, an empty format
                        // always returns this message. The reply uses status 200 rather than an
                        // error code.
                        if (string.IsNullOrEmpty(PrintName))
                        {
                            return Request.CreateResponse(HttpStatusCode.OK, new { Message = "Format Name Required" });
                        }

                        // A name such as "Invoice.repx" is rendered through GetXtraReport as
                        // "Invoice", with the current copy name passed as val.
                        if (PrintName.Contains(".repx"))
                        {
                            Content = PrintInvoice.GetXtraReport(PrintName.Replace(".repx", ""), id, Request, val);
                            lock (reportFileLock)
                            {
                                // Each report render overwrites the same test.pdf in the current
                                // directory.
                                File.WriteAllBytes("test.pdf", Content);
                            }
                        }
                        else
                        {
                            // Dynamitey calls the public static PrintInvoice method whose name
                            // equals PrintName with (id, Request, val). An unknown name throws,
                            // and the catch reports that error.
                            Content = Dynamic.InvokeMember(InvokeContext.CreateStatic(typeof(PrintInvoice)), PrintName,
                                        new object[] { id, Request, val });
                        }

                        MultiContent.Add(Content);
                    }

                    // The copies are merged in the order of the split, so the PDF pages follow the
                    // copy names.
                    Content = ConcatAndAddContent(MultiContent);
                }
                return Request.CreateResponse(HttpStatusCode.OK, Content);
            }
            catch (Exception e)
            {
                // Failures also return 200, with the exception text in Message instead of PDF
                // bytes.
                return Request.CreateResponse(HttpStatusCode.OK, new { Message = e.Message });
            }
        }

        /// <summary>
        /// Each input PDF is imported page by page into one document. PdfSmartCopy is used for the
        /// copying.
        /// </summary>
        public static byte[] ConcatAndAddContent(List<byte[]> pdfByteContent)
        {
            using (var ms = new MemoryStream())
            {
                using (var doc = new Document())
                {
                    using (var copy = new PdfSmartCopy(doc, ms))
                    {
                        doc.Open();

                        //Loop through each byte array
                        foreach (var p in pdfByteContent)
                        {

                            //Create a PdfReader bound to that byte array
                            using (var reader = new PdfReader(p))
                            {
                                //Add the entire document
                                for (int i = 1; i <= reader.NumberOfPages; i++) copy.AddPage(copy.GetImportedPage(reader, i));
                            }
                        }

                        doc.Close();
                    }
                }

                // MemoryStream.ToArray still returns the bytes after the stream has been closed,
                // so reading the result here works after doc.Close.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Indexed directly by values 0 to 19. The tens table below leaves slots 0 and 1 empty
        /// because those values never reach it.
        /// </summary>
        private static string[] units = new string[]
        {
            "Zero", "One", "Two", "Three", "Four",
                "Five", "Six", "Seven", "Eight",
                "Nine", "Ten", "Eleven", "Twelve",
                "Thirteen", "Fourteen", "Fifteen", "Sixteen",
                "Seventeen", "Eighteen", "Nineteen"
        };

        // Tens        
        private static string[] tens = new string[] { "", "", "Twenty", "Thirty", "Forty",
                "Fifty", "Sixty", "Seventy", "Eighty", "Ninety"
    };

        /// <summary>
        /// 12.50 gives "Twelve Point Fifty Only." and 12.05 gives "Twelve Point Five Only." The
        /// paise are spelled as a whole number, not digit by digit.
        /// </summary>
        public static string ConvertAmount(decimal amount)
        {
            try
            {
                // The cast drops the fraction, so 12.99 gives 12 here.
                long Number = (long)amount;

                // N is left to decimal number which is to be converted 
                long N1 = (long)Math.Round((amount - (decimal)Number) * 100);

                // Math.Round on decimal rounds halves to even, so a fraction of 0.125 becomes 12.5
                // and then 12. Only the first two decimals count.
                if (N1 == 0)
                {
                    return Convert(Number) + " Only.";
                }
                else
                {
                    return Convert(Number) + " Point " + Convert(N1) + " Only.";
                }
            }
            catch (Exception e)
            {
                // Any exception becomes the returned text in place of the words.
                return e.Message;
            }
        }

        // Converts the number to words 
        public static string Convert(long i)
        {
            // Each branch spells the leading group and recurses on the remainder. A zero remainder
            // adds nothing, so 200 is "Two Hundred".
            if (i < 20)
                return units[i];

            if (i < 100)
                return tens[i / 10] + ((i % 10 > 0) ? " " + Convert(i % 10) : "");

            // 345 gives "Three Hundred And Forty Five".
            if (i < 1000)
                return units[i / 100] + " Hundred"
                        + ((i % 100 > 0) ? " And " + Convert(i % 100) : "");

            // Grouping follows lakh (100000), crore (10000000) and arab (1000000000). 12345678
            // spells One Crore, then Twenty Three Lakh, then Forty Five Thousand, then Six Hundred
            // And Seventy Eight.
            if (i < 100000)
                return Convert(i / 1000) + " Thousand "
                        + ((i % 1000 > 0) ? " " + Convert(i % 1000) : "");

            if (i < 10000000)
                return Convert(i / 100000) + " Lakh "
                        + ((i % 100000 > 0) ? " " + Convert(i % 100000) : "");

            if (i < 1000000000)
                return Convert(i / 10000000) + " Crore "
                        + ((i % 10000000 > 0) ? " " + Convert(i % 10000000) : "");

            return Convert(i / 1000000000) + " Arab "
                    + ((i % 1000000000 > 0) ? " " + Convert(i % 1000000000) : "");
        }
    }

    /// <summary>
    /// A data holder for one summary row, keyed by HSNCode and GstPer, carrying the taxable amount,
    /// the three tax amounts and GrAmount. It has no behavior of its own.
    /// </summary>
    public class HSNSummary
    {
        public string HSNCode { get; set; }
        public decimal GstPer { get; set; }
        public decimal TaxableAmount { get; set; }
        public decimal CGST { get; set; }
        public decimal SGST { get; set; }
        public decimal IGST { get; set; }
        public decimal GrAmount { get; set; }

    }
}
