/*
 * Gives the partial export controller an explicit public parameterless constructor whose empty
 * body sets no state.
 */
using System.Net.Http;
using System.Net.Mime;
using System.Web;
using System.Web.Hosting;
using ClosedXML.Excel;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using System.Web.Http;
using System.Web.Http.Cors;



namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// Taking no arguments lets Web API's default activator create the controller per request
        /// without a dependency resolver.
        /// </summary>
        public ExportController()
        {
        }
    }
}
