/*
 * Reorganises the MHO menu: existing tabs move later in the display order, and four tabs and one
 * group are added. Groups and buttons are then reassigned to them, and one button's display clause
 * is rewritten. Statements run one at a time without a transaction, so a failure partway leaves
 * the earlier changes applied and Upto unchanged.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022022601
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // Update Tabs
                    conn.Execute("Update UIMenuTabs set displayIndex = 9 where id = 'MHO4'");
                    conn.Execute("Update UIMenuTabs set displayIndex = 10 where id = 'MHO5'");
                    conn.Execute("Update UIMenuTabs set displayIndex = 11 where id = 'MHO6'");
                    // The new tabs MHO7 to MHO10 must exist before the group updates below point
                    // at them.
                    conn.Execute("Insert into UIMenuTabs values('MHO7','tabAccounting','Accounting',4,7,'MHO','','',1)");
                    conn.Execute("Insert into UIMenuTabs values('MHO8','tabRegister','Register',5,8,'MHO','','',1)");
                    conn.Execute("Insert into UIMenuTabs values('MHO9','tabGST','GST',6,9,'MHO','','',1)");
                    conn.Execute("Insert into UIMenuTabs values('MHO10','tabInventory','Inventory',7,10,'MHO','','',1)");

                    // New Grps
                    conn.Execute("Update UIMenuGroups set UiMenuTabId = 'MHO8' where id = 'MHO10'");
                    // Group ids and tab ids are separate keys: group MHO11 goes to tab MHO10,
                    // while group MHO10 above went to tab MHO8.
                    conn.Execute("Update UIMenuGroups set UiMenuTabId = 'MHO10' where id = 'MHO11'");
                    conn.Execute("Update UIMenuGroups set UiMenuTabId = 'MHO7' where id = 'MHO7'");
                    conn.Execute("Update UIMenuGroups set UiMenuTabId = 'MHO9' where id = 'MHO8'");
                    conn.Execute("Update UIMenuGroups set UiMenuTabId = 'MHO8' where id = 'MHO9'");
                    // New group MHO13 sits in tab MHO8, which then holds groups MHO10, MHO9 and
                    // MHO13.
                    conn.Execute("Insert into UIMenuGroups values('MHO13','grpOther','Other','MHO8',4,13,'MHO','','',1)");

                    // Buttons
                    conn.Execute("update [MenuButtons] set UiMenuGroupId = 'MHO7' where id = 'MHO118' or id = 'MHO34' or id = 'MHO103' or id = 'MHO58' or id = 'MHO80' or id = 'MHO105' or id = 'MHO74' or id = 'MHO130' or id = 'MHO132'  or id = 'MHO126' or id = 'MHO106' or id = 'MHO88' ");
                    conn.Execute("update [MenuButtons] set UiMenuGroupId = 'MHO8' where id = 'MHO97' or id = 'MHO98' or id = 'MHO117' or id = 'MHO129'");
                    conn.Execute("update [MenuButtons] set UiMenuGroupId = 'MHO11' where id = 'MHO81' ");
                    conn.Execute("update [MenuButtons] set UiMenuGroupId = 'MHO9' where id = 'MHO87' or id = 'MHO100' or id = 'MHO102' or id = 'MHO96' or id = 'MHO107' or id = 'MHO119' or id = 'MHO113' or id = 'MHO94'");
                    conn.Execute("update [MenuButtons] set UiMenuGroupId = 'MHO10' where id = 'MHO101' or id = 'MHO95' or id = 'MHO45' or id = 'MHO46'");
                    // MHO94 is also in the MHO9 update above, but this later statement wins, so it
                    // ends in group MHO13.
                    conn.Execute("update [MenuButtons] set UiMenuGroupId = 'MHO13' where id = 'MHO78' or id = 'MHO79' or id='MHO94' or id = 'MHO123' or id = 'MHO63'");
                    conn.Execute("Update MenuButtons set [DisplayClause] = 'LedgersName as Ledger, LedgerGroupsName as Ledger Group , ItemsName as Item ,ItemsVariant as Variant, ItemGroupsName as Item Group' where id = 'MHO61'");

                    conn.Execute("Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", "")); 
                }
            }
            catch (Exception e)
            {
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
