/*
 * Maps a state record with a required name and alias, an optional GST code of up to two
 * characters, and required links to the owning branch and the entering user.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
    public class State
    {

        [Key]
        [MaxLength(50)]
        public string Id { get; set; }//Primary Key

        [MaxLength(50)]
        [Required]
        public string Name { get; set; }

        [MaxLength(50)]
        [Required]
        public string Alias { get; set; }


        /// <summary>
        /// Being optional, GSTCode may be null, and MaxLength caps it at two characters.
        /// </summary>
        [MaxLength(2)]
        public string GSTCode { get; set; }

        [Required]
        [ForeignKey("BranchNav")]
        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

        [Required]
        [ForeignKey("EnteredByNav")]
        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }

        [Required]
        public int NumId { get; set; }

        [Required]
        public int Status { get; set; } = 1;// 1='Active',0='Disabled'


    }
}
