/*
 * Carries the data a login exchanges: the authorization string, start and end dates as ints,
 * control rooms, business and user names, the mode-change flag, branch state, GST, email and
 * address, and e-invoice credentials.
 */
using FluentValidation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MeldeTix.Models
{
    public class ModLogin
    {
        public string Authorization { get; set; }
        public int StartDate { get; set; }
        public int EndDate { get; set; }
        /// <summary>
        /// ControlRooms has no initial list, so it is null until assigned.
        /// </summary>
        public List<ControlRoom> ControlRooms { get; set; }
        public string BusinessName { get; set; }
        public string UserName { get; set; }
        public string UserPass { get; set; }
        public int AllowModeChange { get; set; }

        public string StateId { get; set; }
        public string BranchGST { get; set; }
        public string BranchEmail { get; set; }
        public string BranchAddress { get; set; }

        public string EInvoiceUserName { get; set; }
        public string EInvoicePassword { get; set; }
    }
}
