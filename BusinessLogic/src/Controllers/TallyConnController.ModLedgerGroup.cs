/*
 * Declares an empty part of TallyConnController and ModLedgerGroup, a two-string holder pairing
 * LedgerGroup with Under.
 */
using Dapper;
using System.Data.SqlClient;
using System.Net.Http;
using System.Xml.Serialization;
using System.Web.Http;
using Newtonsoft.Json;
using System.Web.Http.Description;
using BusinessLogic.Models;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    public partial class TallyConnController : ApiController
    {
    }

    public class ModLedgerGroup
    {
        public string LedgerGroup { get; set; }

        public string Under { get; set; }
    }
}
