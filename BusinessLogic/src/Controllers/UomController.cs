/*
 * Returns a fixed unit-of-measure list as JSON without touching the database. Each key joins a
 * three-letter code and the unit name with a hyphen, and each value is the unit name alone.
 */
using BusinessLogic.Models;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class UomController : ApiController
    {
        [HttpGet]
        public HttpResponseMessage GetUom()
        {
            // The key keeps both the code and the name, for example "KGS-KILOGRAMS", while the
            // value "KILOGRAMS" is plain text. A repeated key would make this initializer throw
            // ArgumentException on every request, so each new entry needs a unique key.
            Dictionary<string, string> dict = new Dictionary<string, string>() {
            {"BAG-BAGS", "BAGS"},
            {"BAL-BALE", "BALE"},
            {"BDL-BUNDLES", "BUNDLES"},
            {"BKL-BUCKLES", "BUCKLES"},
            {"BOU-BILLION OF UNITS", "BILLION OF UNITS"},
            {"BOX-BOX", "BOX"},
            {"BTL-BOTTLES", "BOTTLES"},
            {"BUN-BUNCHES", "BUNCHES"},
            {"CAN-CANS", "CANS"},
            {"CBM-CUBIC METERS", "CUBIC METERS"},
            {"CCM-CUBIC CENTIMETERS", "CUBIC CENTIMETERS"},
            {"CMS-CENTIMETERS", "CENTIMETERS"},
            {"CTN-CARTONS", "CARTONS"},
            {"DOZ-DOZENS", "DOZENS"},
            {"DRM-DRUMS", "DRUMS"},
            {"GGK-GREAT GROSS", "GREAT GROSS"},
            {"GMS-GRAMMES", "GRAMMES"},
            {"GRS-GROSS", "GROSS"},
            {"GYD-GROSS YARDS", "GROSS YARDS"},
            {"KGS-KILOGRAMS", "KILOGRAMS"},
            {"KLR-KILOLITRE", "KILOLITRE"},
            {"KME-KILOMETRE", "KILOMETRE"},
            {"LTR-LITRES", "LITRES"},
            {"MLT-MILILITRE", "MILILITRE"},
            {"MTR-METERS", "METERS"},
            {"MTS-METRIC TON", "METRIC TON"},
            {"NOS-NUMBERS", "NUMBERS"},
            {"PAC-PACKS", "PACKS"},
            {"PCS-PIECES", "PIECES"},
            {"PRS-PAIRS", "PAIRS"},
            {"QTL-QUINTAL", "QUINTAL"},
            {"ROL-ROLLS", "ROLLS"},
            {"SET-SETS", "SETS"},
            {"SQF-SQUARE FEET", "SQUARE FEET"},
            {"SQM-SQUARE METERS", "SQUARE METERS"},
            {"SQY-SQUARE YARDS", "SQUARE YARDS"},
            {"TBS-TABLETS", "TABLETS"},
            {"TGM-TEN GROSS", "TEN GROSS"},
            {"THD-THOUSANDS", "THOUSANDS"},
            {"TON-TONNES", "TONNES"},
            {"TUB-TUBES", "TUBES"},
            {"UGS-US GALLONS", "US GALLONS"},
            {"UNT-UNITS", "UNITS"},
            {"YDS-YARDS", "YARDS"},
            {"OTH-OTHERS", "OTHERS"}
        };

            // The 45 entries are serialized as one JSON object whose property names are the keys.
            var serializedResponse = JsonConvert.SerializeObject(dict);
            var response = Request.CreateResponse(HttpStatusCode.OK);
            response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
            return response;
        }
    }
}
