/*
 * Describes a ledger group that names its parent group through Under and UnderNav, so groups form
 * a parent chain. It carries a validator that requires both Name and Under, and a text of name
 * initials used for space-separated searching.
 */
using FluentValidation;
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MeldeTix.Models
{
    public class LedgerGroup
    {
        public string Id { get; set; }
       
        public string Name { get; set; }
        
        public string Alias { get; set; }
      
        public string Nature { get; set; }
        
        public string Under { get; set; }
        
        /// <summary>
        /// A new group starts with DisplayIndex 1 rather than 0.
        /// </summary>
        public int DisplayIndex { get; set; } = 1;

        public virtual LedgerGroup UnderNav { get; set; }


        public string UnderV { get; set; }

        public string BranchV { get; set; }

        public string EnteredByV { get; set; }

        /// <summary>
        /// Initials of each word in Name followed by a space, e.g. "Sundry Debtors" gives "S D ".
        /// A null Name is treated as empty.
        /// </summary>
        public string SpaceSearchingLedgerGroup {
            get
            {
                string initials = "";
                // Splits on single spaces, so two spaces in a row yield an empty word, whose
                // FirstOrDefault is the '\0' character.
                foreach (var item in (Name ?? "").Split(' '))
                {
                    initials = initials + item.FirstOrDefault().ToString() + " ";
                }
                return initials;
            }
        }
    }

    public class LedgerGroupValidator : AbstractValidator<LedgerGroup>
    {
        public LedgerGroupValidator()
        {

            RuleFor(o => o.Name).NotEmpty();
            // Under must be non-empty, so every group, even one at the top, needs some parent id
            // in this field.
            RuleFor(o => o.Under).NotEmpty();
        }
    }
}
