/*
 * Describes a record keyed by Id that belongs to a branch and names who entered it. Data
 * annotations mark the key, the required columns and the foreign keys behind BranchNav and
 * EnteredByNav. Its two JSON settings are stored URL-encoded in private fields and decoded when
 * read. Status defaults to 1 and Under to "Root".
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;
using BusinessLogic;
using BusinessLogic.Models;

namespace Console4WebAPI.Models
{
public class MenuHelper
    {
        private string settingJson;
        private string printJson;
        
        [Key]
        [Required()]
        public string Id { get; set; }

        [Required()]
        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

        [Required()]
        public int NumId { get; set; }

        public string Name { get; set; }
        public string Alias { get; set; }
        public string Nature { get; set; }
        public string NavigateTo { get; set; }
        public string Image { get; set; }

        [Required()]
        [ForeignKey("EnteredByNav")]
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }

        /// <summary>
        /// The setter stores OblazoApiHelper.UrlEncode of the assigned text and the getter returns
        /// UrlDecode of the field, so callers read the decoded form while the field keeps the
        /// encoded one. PrintJson works the same way.
        /// </summary>
        public string SettingJson
        {
            get
            {
                return OblazoApiHelper.UrlDecode(settingJson);
            }
            set
            {
                settingJson = OblazoApiHelper.UrlEncode(value);
            }
        }

        public string PrintJson
        {
            get
            {
                return OblazoApiHelper.UrlDecode(printJson);
            }
            set
            {
                printJson = OblazoApiHelper.UrlEncode(value);
            }
        }

        // Helper Fields
        public string  Select { get; set; }
        public string whereClause { get; set; }
        public int DisplayIndex { get; set; }


        [Required()]
        public int Status { get; set; } = 1;

        public string Under { get; set; } = "Root";
    }
}
