/*
 * Defines a plain data holder for one displayed item: header text, a count, field, label and
 * control names, col and row, Remove, and colNew and rowNew, all with no logic or checks.
 */
using System.Net.NetworkInformation;
using System.Net.Mail;
using System.Net.Mime;
using System.Management;
using System.Windows;
using System.Windows.Controls;

namespace MeldeTix
{
    public class DisplaySetting
    {
        // Properties
        private string headerText = "";
        /// <summary>
        /// Backed by headerText, so it starts as an empty string, while the other string properties
        /// start as null.
        /// </summary>
        public string HeaderText
        {
            get { return headerText; }
            set { headerText = value; }
        }

        public int Count
        {
            get;set;
        }

        public string FieldName
        {
            get;
            set;
        }

        public string LabelName
        {
            get;
            set;
        }

        public string ControlName
        {
            get;
            set;
        }

        public int col
        {
            get;
            set;
        }

        public int row
        {
            get;
            set;
        }

        public int Remove
        {
            get;
            set;
        }
        public int colNew
        {
            get;
            set;
        }

        public int rowNew
        {
            get;
            set;
        }
    }

}
