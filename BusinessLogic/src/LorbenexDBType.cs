/*
 * Defines two database kinds with explicit values 0 and 1, which keep their numbers if members are
 * reordered.
 */
using System.Web;
using System.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace BusinessLogic {
    public enum LorbenexDBType {
        Sqlserver = 0,
        MsAccess = 1,
    }
}
