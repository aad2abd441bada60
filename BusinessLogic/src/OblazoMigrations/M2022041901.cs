/*
 * Sets up job-work vouchers in two steps. M2022041901 adds two voucher groups, Job Work Issue and
 * Job Work Received. M2022041902 then adds a voucher series for each group, plus a menu button
 * that lists that group's vouchers. The second step finds each group's Id by name, so it needs the
 * groups from the first. Both number their new rows after the current max NumId, build each row Id
 * from a branch Id plus that number, and write their own number to OblazoMigrations.Upto only
 * after all their inserts.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022041901
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    Models.VoucherGroup o = new Models.VoucherGroup();
                    // The max is read once and the two new groups take the next two numbers; e.g.
                    // a max of 30 gives 31 and 32.
                    int NumID = con.ExecuteScalar<int>("Select max(NumId) as Id from Vouchergroups");
                    o.NumId = NumID + 1;
                    // Branch_Id and EnteredBy take whichever row the server returns first from
                    // Branches and Userinfoes.
                    o.Branch_Id = con.ExecuteScalar<string>("Select top 1 Id from Branches");
                    o.EnteredBy = con.ExecuteScalar<string>("Select top 1 Id from Userinfoes");
                    // Id joins the branch Id and the number as text; e.g. branch 'MHO' with NumId
                    // 31 gives 'MHO31'.
                    o.Id = o.Branch_Id + o.NumId.ToString();
                    o.Name = "Job Work Issue";
                    o.Alias = "Job Work Issue";
                    o.AccountsBook = 0;
                    // The two groups differ only in name, number and InventoryBook: -1 for this
                    // one and 1 for Job Work Received. AccountsBook is 0 for both.
                    o.InventoryBook = -1;
                    o.Status = 1;
                    // Dapper binds each @name placeholder to the property of o with the same name.
                    con.Execute("Insert into VoucherGroups(AccountsBook,Alias,Branch_Id,EnteredBy,Id,InventoryBook,Name,NumId,Status) Values(@AccountsBook,@Alias,@Branch_Id,@EnteredBy,@Id,@InventoryBook,@Name,@NumId,@Status)", o);
                    // The second row is built on a new object, so every field is set again rather
                    // than carried over from the first.
                    o = new Models.VoucherGroup();
                    o.NumId = NumID + 2;
                    o.Branch_Id = con.ExecuteScalar<string>("Select top 1 Id from Branches");
                    o.EnteredBy = con.ExecuteScalar<string>("Select top 1 Id from Userinfoes");
                    o.Id = o.Branch_Id + o.NumId.ToString();
                    o.Name = "Job Work Received";
                    o.Alias = "Job Work Received";
                    o.AccountsBook = 0;
                    o.InventoryBook = 1;
                    o.Status = 1;
                    con.Execute("Insert into VoucherGroups(AccountsBook,Alias,Branch_Id,EnteredBy,Id,InventoryBook,Name,NumId,Status) Values(@AccountsBook,@Alias,@Branch_Id,@EnteredBy,@Id,@InventoryBook,@Name,@NumId,@Status)", o);                    
                    con.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Migration Error " + this.GetType().Name + " : " + ex.Message);
            }
        }
    }

    class M2022041902
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    Models.VoucherSeries o = new Models.VoucherSeries();
                    // Series numbering works like group numbering but over VoucherSeries, giving
                    // the max plus 1 and plus 2.
                    int NumID = con.ExecuteScalar<int>("Select max(NumId) as Id from Voucherseries");
                    o.NumId = NumID + 1;
                    o.Branch_Id = con.ExecuteScalar<string>("Select top 1 Id from Branches");
                    o.EnteredBy = con.ExecuteScalar<string>("Select top 1 Id from Userinfoes");
                    o.Id = o.Branch_Id + o.NumId.ToString();
                    o.A = 1;
                    o.AB = 1;
                    o.Alias = "Job Work Issue";
                    o.AllowExampted = "Allowed";
                    o.B = 0;
                    o.CashCreditNature = "Credit";
                    o.DisplayIndex = 0;
                    // FooterSetting and PrintFormat are copied from the series with Id MHO1, so
                    // the new series print like it. If MHO1 is missing, both come back null.
                    o.FooterSetting = con.ExecuteScalar<string>("Select FooterSetting from VoucherSeries where Id = 'MHO1'");
                    o.MinimumWidth = 3;
                    o.Name = "Job Work Issue"; 
                    o.Postfix = "";
                    o.Prefix = "";
                    o.PrintCopy = "";
                    o.PrintFormat = con.ExecuteScalar<string>("Select PrintFormat from VoucherSeries where Id = 'MHO1'");
                    o.RateApplicable = "SaleRate";
                    o.Status = 1;
                    o.Style = 2;
                    o.TaxNature = "Default Including Tax";
                    // The group is found by the name inserted in M2022041901. If no group has that
                    // name, this is null; if several do, only the first returned Id is used.
                    o.VoucherGroupId = con.ExecuteScalar<string>("Select Id from VoucherGroups where Name = 'Job Work Issue'");
                    // The column list and the Values list run in the same order, and each @name
                    // must match a VoucherSeries property.
                    con.Execute("INSERT INTO [VoucherSeries]([A],[AB],[Alias],[AllowExampted],[B],[Branch_Id],[CashCreditNature],[DepartmentId],[DisplayIndex], [EnteredBy], [FooterSetting],[Id],  [MinimumWidth],[Name],[NumId],[Postfix],[Prefix] ,[PrintCopy],[PrintFormat],[RateApplicable],[Status],[Style],[TaxNature],[VoucherGroupId]) Values(@A,@AB,@Alias,@AllowExampted,@B,@Branch_Id,@CashCreditNature,@DepartmentId,@DisplayIndex, @EnteredBy, @FooterSetting,@Id,  @MinimumWidth,@Name,@NumId,@Postfix,@Prefix ,@PrintCopy,@PrintFormat,@RateApplicable,@Status,@Style,@TaxNature,@VoucherGroupId)", o);
                    // The second series repeats the first apart from its name, alias, number and
                    // group.
                    o = new Models.VoucherSeries();
                    o.NumId = NumID + 2;
                    o.Branch_Id = con.ExecuteScalar<string>("Select top 1 Id from Branches");
                    o.EnteredBy = con.ExecuteScalar<string>("Select top 1 Id from Userinfoes");
                    o.Id = o.Branch_Id + o.NumId.ToString();
                    o.A = 1;
                    o.AB = 1;
                    o.Alias = "Job Work Received";
                    o.AllowExampted = "Allowed";
                    o.B = 0;
                    o.CashCreditNature = "Credit";
                    o.DisplayIndex = 0;
                    o.FooterSetting = con.ExecuteScalar<string>("Select FooterSetting from VoucherSeries where Id = 'MHO1'");
                    o.MinimumWidth = 3;
                    o.Name = "Job Work Received";
                    o.Postfix = "";
                    o.Prefix = "";
                    o.PrintCopy = "";
                    o.PrintFormat = con.ExecuteScalar<string>("Select PrintFormat from VoucherSeries where Id = 'MHO1'");
                    o.RateApplicable = "SaleRate";
                    o.Status = 1;
                    o.Style = 2;
                    o.TaxNature = "Default Including Tax";
                    o.VoucherGroupId = con.ExecuteScalar<string>("Select Id from VoucherGroups where Name = 'Job Work Received'");
                    con.Execute("INSERT INTO [VoucherSeries]([A],[AB],[Alias],[AllowExampted],[B],[Branch_Id],[CashCreditNature],[DepartmentId],[DisplayIndex], [EnteredBy], [FooterSetting],[Id],  [MinimumWidth],[Name],[NumId],[Postfix],[Prefix] ,[PrintCopy],[PrintFormat],[RateApplicable],[Status],[Style],[TaxNature],[VoucherGroupId]) Values(@A,@AB,@Alias,@AllowExampted,@B,@Branch_Id,@CashCreditNature,@DepartmentId,@DisplayIndex, @EnteredBy, @FooterSetting,@Id,  @MinimumWidth,@Name,@NumId,@Postfix,@Prefix ,@PrintCopy,@PrintFormat,@RateApplicable,@Status,@Style,@TaxNature,@VoucherGroupId)", o);
                    // The doubled quotes escape single quotes inside the SQL literal, so the
                    // stored filter reads VoucherGroups.Name = 'Job Work Issue' and
                    // VoucherSeries.Status = 1.
                    string Where = "VoucherGroups.Name = ''Job Work Issue'' and VoucherSeries.Status = 1";
                    // Where is pasted into the statement text, so its quotes must stay doubled or
                    // the literal ends early. The positional values put MHO141 under MHO3, with
                    // display index 220 and NumId 141.
                    con.Execute("Insert into MenuButtons Values('MHO141','btnJobWorkIssue','Job Work Issue','L','JobIssue.png','','','Vouchers','MHO3','Transaction','','VoucherGroupsName as Type, VoucherDateV as Date,  FormatedNumber as Invoice Number,VoucherSeriesName as Name,BillToName as Bill To,Amount','FormatedNumber','" + Where + "','VoucherDate,Number','Pag_InvoiceM21','',220,141,'MHO',1)");
                    Where = "VoucherGroups.Name = ''Job Work Received'' and VoucherSeries.Status = 1";
                    // MHO142 differs from MHO141 in its Id, names and filter, and it takes display
                    // index 230 and NumId 142.
                    con.Execute("Insert into MenuButtons Values('MHO142','btnJobWorkReceived','Job Work Received','L','JobIssue.png','','','Vouchers','MHO3','Transaction','','VoucherGroupsName as Type, VoucherDateV as Date,  FormatedNumber as Invoice Number,VoucherSeriesName as Name,BillToName as Bill To,Amount','FormatedNumber','" + Where + "','VoucherDate,Number','Pag_InvoiceM21','',230,142,'MHO',1)");

                    con.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Migration Error " + this.GetType().Name + " : " + ex.Message);
            }
        }
    }
}
