using System.Net.Http;
using System.Net.Mime;
using System.Web;
using System.Web.Hosting;
using BusinessLogicLayer;
using BusinessLogicLayer.Controllers;
using ClosedXML.Excel;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using iTextSharp.text;
using iTextSharp.text.pdf;
using DevExpress.Printing.Core.PdfExport.Metafile;
using System.Web.UI.WebControls;
using BusinessLogicLayer.Models;
using Newtonsoft.Json;
using DevExpress.XtraPrinting.HtmlExport;
using System.Web.Http;
using System.Web.Http.Cors;



namespace BusinessLogic.Controllers
{
    [EnableCorsAttribute("*", "*", "*")]
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// Web API's default activator builds a new controller per request and needs this
        /// parameterless constructor; no per-request state is set up here.
        /// </summary>
        public ExportController()
        {
        }
    }
}
