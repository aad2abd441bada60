/*
 * Builds a ledger-master import request as an XML string from the Ledgers table, with each
 * ledger's state and group joined in. The chosen mode picks which balance column, or their sum,
 * becomes the opening balance. Each row is turned into one message: its registration status and
 * group name are mapped to fixed target labels, and a few flags are set to constants. The messages
 * go into an envelope, which XmlSerializer writes out.
 */
using BusinessLogic.Controllers;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Results;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Net.Http.Formatting;
using System.IO;
using ClosedXML.Excel;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BusinessLogic.Controllers
{
    public partial class TallyConnController : ApiController
    {
        /// <summary>
        /// Returns the serialized envelope and does no request of its own; the caller decides where
        /// the XML goes.
        /// </summary>
        public static string Ledger(IDbConnection conn,string Mode = "Business")
        {
            var xml = "";
            // Maps the mode word to a balance code, for example "Mix" becomes "AB". An
            // unrecognised word such as "Other" is left as is, matches neither branch below, and
            // so keeps the BalanceA result.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            ENVELOPE envelope = new ENVELOPE();
            envelope.HEADER = new clsHEADER();
            envelope.HEADER.TALLYREQUEST = "Import Data";
            envelope.BODY = new clsBODY();
            envelope.BODY.IMPORTDATA = new clsIMPORTDATA();
            envelope.BODY.IMPORTDATA.REQUESTDESC = new clsREQUESTDESC();
            envelope.BODY.IMPORTDATA.REQUESTDESC.REPORTNAME = "All Masters";
            List<clsTALLYMESSAGE> lstclsTALLYMESSAGE = new List<clsTALLYMESSAGE>();
            string query = @"SELECT        Ledgers.Name AS Ledger, LedgerGroups.Name AS LedgerGroup, Ledgers.BalanceA AS Balance, States.Name AS StateName, Ledgers.Pincode as Pincode, Ledgers.GSTIN as GSTIN, Ledgers.RegStatus as RegStatus  FROM Ledgers LEFT OUTER JOIN  States ON Ledgers.State_Id = States.Id LEFT OUTER JOIN   LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id";
            // This BalanceA query always runs first. Modes B and AB then run their own query and
            // replace this list, so only one result set is used.
            dynamic ledgers = conn.Query<dynamic>(query).ToList();
            if (Mode == "B")
            {
                query = @"SELECT        Ledgers.Name AS Ledger, LedgerGroups.Name AS LedgerGroup, Ledgers.BalanceB AS Balance, States.Name AS StateName, Ledgers.Pincode as Pincode, Ledgers.GSTIN as GSTIN, Ledgers.RegStatus as RegStatus  FROM Ledgers LEFT OUTER JOIN  States ON Ledgers.State_Id = States.Id LEFT OUTER JOIN   LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id";
                ledgers = conn.Query<dynamic>(query).ToList();
            }
            if (Mode == "AB")
            {
                // The sum is taken in SQL, so each row has a single Balance value whatever the
                // mode.
                query = @"SELECT        Ledgers.Name AS Ledger, LedgerGroups.Name AS LedgerGroup, Ledgers.BalanceA + Ledgers.BalanceB AS Balance, States.Name AS StateName, Ledgers.Pincode as Pincode, Ledgers.GSTIN as GSTIN, Ledgers.RegStatus as RegStatus  FROM Ledgers LEFT OUTER JOIN  States ON Ledgers.State_Id = States.Id LEFT OUTER JOIN   LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id";
                ledgers = conn.Query<dynamic>(query).ToList();
            }
            foreach (var list in ledgers)
            {
                clsTALLYMESSAGE objclsTALLYMESSAGE = new clsTALLYMESSAGE();
                objclsTALLYMESSAGE.LEDGER = new clsLEDGER();
                objclsTALLYMESSAGE.LEDGER.ACTION = "Create";
                // The same ledger name is written both as the element's name and as its single
                // name-list entry.
                objclsTALLYMESSAGE.LEDGER.NAME = list.Ledger;
                objclsTALLYMESSAGE.LEDGER.NAME_LIST = new clsNAMELIST();
                objclsTALLYMESSAGE.LEDGER.NAME_LIST.NAME = list.Ledger;
                // A null status is treated as empty before the upper-case compare, so matching
                // ignores case. Any status other than the two recognised ones is passed through
                // unchanged, which includes null.
                if ((list.RegStatus ?? "").ToUpper() == "REGULAR REGISTRATION")
                {
                    objclsTALLYMESSAGE.LEDGER.GSTREGISTRATIONTYPE = "Regular";
                }
                else if ((list.RegStatus ?? "").ToUpper() == "COMPOSITION DEALER")
                {
                    objclsTALLYMESSAGE.LEDGER.GSTREGISTRATIONTYPE = "Composition";
                }
                else
                {
                    objclsTALLYMESSAGE.LEDGER.GSTREGISTRATIONTYPE = list.RegStatus;
                }

                // The group name is upper-cased and checked against fixed source labels in order,
                // and the first match sets the target parent name. For example, "Secure Loans"
                // becomes "Secured Loans". The labels must match exactly after upper-casing,
                // including the space before ")" in the indirect expenditure label. An unmatched
                // group is used as the parent unchanged.
                if (list.LedgerGroup.ToUpper() == "EXPENDITURE ACCOUNT (DIRECT)")
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = "Expenses (Direct)";
                }
                else if (list.LedgerGroup.ToUpper() == "EXPENDITURE ACCOUNT (INDIRECT )")
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = "Expenses (Indirect)";
                }
                else if (list.LedgerGroup.ToUpper() == "SECURE LOANS")
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = "Secured Loans";
                }
                else if (list.LedgerGroup.ToUpper() == "SECURITY & DEPOSITS (ASSETS)")
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = "Deposits (Asset)";
                }
                else if (list.LedgerGroup.ToUpper() == "SUSPENSE ACCOUNT (TEMPORARY A/C)")
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = "Suspense A/c";
                }
                else if (list.LedgerGroup.ToUpper() == "PURCHASE ACCOUNTS")
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = "Purchase Accounts";
                }
                else if (list.LedgerGroup.ToUpper() == "SALES ACCOUNTS")
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = "Sales Accounts";
                }
                else if (list.LedgerGroup.ToUpper() == "CAPITAL ACCOUNT")
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = "Capital Account";
                }
                else if (list.LedgerGroup.ToUpper() == "UNSECURE LOANS")
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = "Unsecured Loans";
                }
                else if (list.LedgerGroup.ToUpper() == "LOAN & ADVANCES (ASSESTS)")
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = "Loans & Advances (Asset)";
                }
                else if (list.LedgerGroup.ToUpper() == "LOAN (LIABILITIES)")
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = "Loans (Liability)";
                }
                else
                {
                    objclsTALLYMESSAGE.LEDGER.PARENT = list.LedgerGroup;
                }
                objclsTALLYMESSAGE.LEDGER.PARTYGSTIN = list.GSTIN;
                objclsTALLYMESSAGE.LEDGER.LEDSTATENAME = list.StateName;
                // Every exported ledger gets "No" for both bill-wise tracking and stock effect,
                // whatever its group.
                objclsTALLYMESSAGE.LEDGER.ISBILLWISEON = "No";
                objclsTALLYMESSAGE.LEDGER.AFFECTSSTOCK = "No";
                objclsTALLYMESSAGE.LEDGER.PINCODE = list.Pincode;
                // The stored balance is negated, so 1500 is exported as -1500.
                objclsTALLYMESSAGE.LEDGER.OPENINGBALANCE = -1 * list.Balance;
                lstclsTALLYMESSAGE.Add(objclsTALLYMESSAGE);
            }
            // The list is attached only after the loop. If the query returns no rows, the envelope
            // still serializes, with an empty request-data list.
            envelope.BODY.IMPORTDATA.REQUESTDATA = lstclsTALLYMESSAGE;

            // The serializer is built from the envelope's runtime type, so its attributes and
            // nested classes decide the element names.
            XmlSerializer serializer = new XmlSerializer(envelope.GetType());

            using (StringWriter textWriter = new StringWriter())
            {
                // Because a StringWriter is used, the XML declaration written here reports UTF-16
                // encoding.
                serializer.Serialize(textWriter, envelope);
                xml = textWriter.ToString();
            }
            return xml;
        }  
    }
}
