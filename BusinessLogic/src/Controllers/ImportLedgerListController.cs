#region
using Microsoft.Owin;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using Dapper;
using System.Net.Http.Headers;
using System.Web;
using BusinessLogic.Models;
#endregion

namespace BusinessLogic.Controllers
{
    /// <summary>
    /// One opening balance row: a ledger name and its amount.
    /// </summary>
    public class ImportBalList
    {
        public string Ledger { get; set; }

        public decimal Amount { get; set; }
    }

    /// <summary>
    /// One opening stock row: an item by name and variant, its quantity, weight and rate, and the
    /// id of the godown ledger that holds it.
    /// </summary>
    public class StockList
    {
        public string Name { get; set; }

        public string Variant { get; set; }

        public decimal Quantity { get; set; }

        public decimal Weight { get; set; }

        public decimal Rate { get; set; }

        public string GodownId { get; set; }
    }

    #region ImportLedgerListController
    /// <summary>
    /// Cross-origin calls are allowed from any origin, header and method, matching
    /// ImportController.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ImportLedgerListController : ApiController
    {
    }
    #endregion
}
