/*
 * Serves ledger, order and commission reports as JSON. Most actions open a SQL Server connection
 * from the request's connection string, run Dapper queries, serialize the rows with Json.NET and
 * return them in a UTF-8 200 response. Actions taking Mode map Business, Personal or Mix to a
 * column name A, B or AB, splice it into the SQL, and return 400 for any other result. Dates are
 * integers compared directly with integer date columns. GroupTrial and CashLedger call
 * StandardTrial and Ledger of this controller in-process, read back their JSON bodies and reshape
 * them.
 */
namespace BusinessLogic.Controllers
{
    using Dapper;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Web.Http;

    public partial class ReportController : ApiController
    {
        /// <summary>
        /// Returns the ledgers selected by a comma-separated GroupId list, each with its balance as
        /// of ToDate, keeping only Status 1 rows. A "!" anywhere in GroupId negates the whole list:
        /// ledgers inside any listed group are excluded instead of included.
        /// </summary>
        public HttpResponseMessage LedgerBalance(string GroupId, int ToDate, int IncludeChild = 1, string Mode = "Business")
        {
            List<VMLedger> list;
            string str7;
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(base.Request)))
            {
                // All "!" characters are stripped before splitting, so "!X,Y" gives ["X","Y"].
                // Negation is decided later from the raw GroupId, not per id. An empty GroupId
                // gives one empty id.
                List<string> list3 = Enumerable.ToList<string>(GroupId.Replace("!", "").Split(new char[] { ',' }));
                // Replacement order matters only for odd input. "Business" becomes "A", "Mix"
                // becomes "AB", and something like "Personalx" becomes "Bx", which the check below
                // rejects. Mode is later spliced into SQL as a column name, so only A, B or AB may
                // pass.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return base.Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // str3 accumulates the WHERE predicate. Each id's value goes into parameters under
                // a generated name, not into the text.
                string str3 = "";
                DynamicParameters parameters = new DynamicParameters();
                int num = 0;
                foreach (string str4 in list3)
                {
                    // Post-increment names the first id @p0, the next @p1, and so on, so names
                    // never collide within one request.
                    string str5 = "@p" + num++;
                    // In negated mode terms are joined with "and", so a ledger must fall outside
                    // every listed group to survive.
                    if (GroupId.Contains("!"))
                    {
                        if (!string.IsNullOrWhiteSpace(str3))
                        {
                            str3 = str3 + " and ";
                        }
                        if (IncludeChild == 1)
                        {
                            // The pattern is the id followed by ';' anywhere in the group's
                            // HierarchyId. For id G5 the value is "%G5;%", which matches any group
                            // whose path contains "G5;".
                            str3 = str3 + "HierarchyId Not Like " + str5;
                            parameters.Add(str5, "%" + str4 + ";%");
                            // MHO20 and MHO23 are tied together. Excluding either also excludes
                            // the other's hierarchy, except for ledgers with AllowPS = 'true',
                            // which are kept.
                            if (str4 == "MHO20")
                            {
                                str3 = str3 + " and (HierarchyId Not Like '%MHO23;%' or Ledgers.AllowPS = 'true')";
                            }
                            else if (str4 == "MHO23")
                            {
                                str3 = str3 + " and (HierarchyId Not Like '%MHO20;%' or Ledgers.AllowPS = 'true')";
                            }
                        }
                        else
                        {
                            // With IncludeChild other than 1, only an exact GroupId match counts,
                            // so groups nested below the listed one are not affected.
                            str3 = str3 + "GroupId = " + str5;
                            parameters.Add(str5, str4);
                        }
                    }
                    else
                    {
                        // In inclusion mode terms are joined with "or", so a ledger in any listed
                        // group is returned.
                        if (!string.IsNullOrWhiteSpace(str3))
                        {
                            str3 = str3 + " or ";
                        }
                        if (IncludeChild == 1)
                        {
                            str3 = str3 + "HierarchyId Like " + str5;
                            parameters.Add(str5, "%" + str4 + ";%");
                            if (str4 == "MHO20")
                            {
                                // SQL gives AND higher precedence than OR, so this reads "or
                                // (HierarchyId Like '%MHO23;%' and AllowPS = 'true')". Selecting
                                // MHO20 also pulls in only the AllowPS ledgers of MHO23.
                                str3 = str3 + " or HierarchyId Like '%MHO23;%' and Ledgers.AllowPS = 'true'";
                            }
                            else if (str4 == "MHO23")
                            {
                                str3 = str3 + " or HierarchyId Like '%MHO20;%' and Ledgers.AllowPS = 'true'";
                            }
                        }
                        else
                        {
                            str3 = str3 + "GroupId = " + str5;
                            parameters.Add(str5, str4);
                        }
                    }
                }
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                // Bound as @ToDate for the balance subquery. The group ids are already bound as
                // @p0, @p1 and so on.
                parameters.Add("ToDate", ToDate);
                string str6 = SqlMapper.ExecuteScalar<string>(connection, "Select SelectedValue from ControlRooms where Feature = 'Ledger and Stock Balance Required In Combo'", null, null, null, null);
                list = new List<VMLedger>();
                // Every HierarchyId in the predicate is replaced with a subquery that reads the
                // ledger's group path, so the filter applies to each ledger's group. Balance sums
                // AccountsBooks amounts dated on or before ToDate whose Mode column is 1, for
                // entries with no matching voucher (Status null) or a voucher with Status above 0.
                // A ledger with no such entries gets a null Balance from SUM.
                list = Enumerable.ToList<VMLedger>(SqlMapper.Query<VMLedger>(connection, "select Ledgers.Id,isnull(Ledgers.Agent,'') Agent, isnull(Ledgers.Pincode,'') Pincode, isnull(Ledgers.Name,'') Name,Ledgers.MaintainBalanceAdjustment,isnull(Ledgers.AdhaarNo,'') AdhaarNo, isnull(Ledgers.GroupId,'') GroupId,Ledgers.CreditLimit as CreditLimit,Ledgers.DueDays, isnull(Ledgers.Alias,'') Alias, isnull(Ledgers.Address1,'') Address1, isnull(Ledgers.Address2,'') Address2, isnull(Ledgers.ContactNumber1,'') as ContactNumber1, isnull(Ledgers.ContactNumber2,'') ContactNumber2, isnull(Ledgers.GSTIN,'') GSTIN, isnull(Ledgers.TransporterId,'') TransporterId, isnull(Ledgers.State_Id,'') State_Id,isnull(Ledgers.City_Id,'') City_Id, isnull(Ledgers.Code,'') Code, Ledgers.DefaultRebate, Ledgers.DefaultRebat2, Ledgers.DefaultRebat3, isnull(Ledgers.SalesManId,'') SalesManId, isnull(Ledgers.DefaultShipTo,'') DefaultShipTo, Ledgers.RateApplicable, Ledgers.RateApplicable2, Ledgers.IsTDS, Ledgers.AllowPS, Ledgers.Status, isnull((select LedgerGroups.HierarchyId from LedgerGroups where Id = Ledgers.GroupId),'') HierarchyId, isnull((select LedgerGroups.Name from LedgerGroups where Id = Ledgers.GroupId),'') Under, isnull((select Cities.Name from Cities where Id = Ledgers.City_Id),'') City, isnull((select States.Name from States where Id = Ledgers.State_Id),'') State, (select SUM(AccountsBooks.Amount) from AccountsBooks left join Vouchers on Vouchers.id = AccountsBooks.VoucherId where AccountsBooks.Ledger_Id = Ledgers.Id and " + Mode + " = 1 and AccountsBooks.Dated <= @ToDate and(Vouchers.Status > 0 Or Vouchers.Status Is Null)) as Balance from Ledgers where " + str3.Replace("HierarchyId", "(select LedgerGroups.HierarchyId from LedgerGroups where Id = Ledgers.GroupId)"), parameters, null, true, null, null));
                // The "-Main-" row is added only when GroupId is exactly MHO17, a single id with
                // no "!". It has status 1 so it survives the filter below, and it goes first.
                if (GroupId == "MHO17")
                {
                    list.Insert(0, new VMLedger { Id = "-Main-", Name = "-Main-", City = "", Address1 = "", Address2 = "", Alias = "-Main-", GSTIN = "", State = "", Under = "", Balance = 0M, Agent = "", SalesManId = "", Status = 1 });
                }
                // Status filtering happens in memory after the query, so ledgers with any other
                // status are fetched but never returned.
                str7 = JsonConvert.SerializeObject(from o in list
                                                   where o.Status == 1
                                                   select o);
                HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
                message.Content = new StringContent(str7, Encoding.UTF8, "application/json");
                return message;
            }
        }

        /// <summary>
        /// Lists open orders of the given Type, one row per referenced voucher (RVoucherId), ledger
        /// and voucher details. HAVING keeps only groups whose net quantity is positive. Entries of
        /// +100 and -100 net to 0 and vanish, while +100 and -40 give a TotalQty of 60.
        /// </summary>
        public HttpResponseMessage Order(string Type)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(base.Request)))
            {
                List<VMOrder> source = SqlMapper.Query<VMOrder>(connection, "SELECT Orders.RVoucherId, Orders.Type, Sum(Orders.Quantity) AS TotalQty, Sum(Orders.Weight) AS TotalWeight,  Orders.Ledger_Id AS Ledger, Ledgers.Name AS LedgerName, Vouchers.FormatedNumber, Vouchers.VoucherDate  FROM(Orders LEFT JOIN Ledgers ON Orders.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON Orders.RVoucherId = Vouchers.Id  GROUP BY Orders.RVoucherId, Orders.Type, Orders.Ledger_Id, Ledgers.Name, Vouchers.FormatedNumber, Vouchers.VoucherDate  HAVING(((Orders.Type) = @Type and Sum(Orders.Quantity) > 0 )); ", new { Type }, null, true, null, null).ToList<VMOrder>();
                string str2 = JsonConvert.SerializeObject(source);
                HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
                message.Content = new StringContent(str2, Encoding.UTF8, "application/json");
                return message;
            }
        }

        /// <summary>
        /// Uses the same grouping and positive-net rule as Order. The ledger names come from the
        /// referenced voucher rather than from the order: Ledger_Id as the purchase side, LedgerId2
        /// as the sale side, and Other3 as Remark.
        /// </summary>
        public HttpResponseMessage OrderPS(string Type)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(base.Request)))
            {
                List<VMOrder> source = SqlMapper.Query<VMOrder>(connection, "SELECT Orders.RVoucherId, Orders.Type, Sum(Orders.Quantity) AS TotalQty, Sum(Orders.Weight) AS TotalWeight, Orders.Ledger_Id AS Ledger, Vouchers.FormatedNumber,  Vouchers.VoucherDate, Ledgers.Name AS PurLedgerName, Ledgers_1.Name AS SaleLedgerName, Vouchers.Ledger_Id AS PurLedger, Vouchers.LedgerId2 AS SaleLedger, Vouchers.Other3 AS Remark FROM((Orders LEFT JOIN Vouchers ON Orders.RVoucherId = Vouchers.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.LedgerId2 = Ledgers_1.Id GROUP BY Orders.RVoucherId, Orders.Type, Orders.Ledger_Id, Vouchers.FormatedNumber, Vouchers.VoucherDate, Ledgers.Name, Ledgers_1.Name, Vouchers.Ledger_Id, Vouchers.LedgerId2, Vouchers.Other3 HAVING(((Orders.Type) = @Type) AND((Sum(Orders.Quantity)) > 0)); ", new { Type }, null, true, null, null).ToList<VMOrder>();
                string str2 = JsonConvert.SerializeObject(source);
                HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
                message.Content = new StringContent(str2, Encoding.UTF8, "application/json");
                return message;
            }
        }

        /// <summary>
        /// Nets pending orders per referenced voucher and item group. Only vouchers dated up to
        /// ToDate with IsDirect = 0 are included. HAVING tests the raw sum before the sign change,
        /// then type 'P' keeps its sign and every other type is negated. A sale group summing 50 is
        /// reported as -50, so purchases and sales cancel when totalled by the client. Items
        /// without a group show as 'UNDEFINED'.
        /// </summary>
        public HttpResponseMessage PendingSaudaBrandWise(int FromDate, int ToDate)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(base.Request)))
            {
                List<VMOrder> source = SqlMapper.Query<VMOrder>(connection, "SELECT Orders.RVoucherId, Vouchers.FormatedNumber, Vouchers.VoucherDate, IIf(Orders.Type='P',Sum(Orders.Quantity),(-1*Sum(Orders.Quantity))) AS TotalQty, IIf(Orders.Type='P',Sum(Orders.Weight),(-1*Sum(Orders.Weight))) AS TotalWeight, Vouchers.Ledger_Id AS PurLedger, ItemGroups.Id AS ItemGroupId, isnull(ItemGroups.Name,'UNDEFINED') AS ItemGroup, isnull(IIf(Orders.Type='P','Purchase','Sale'),'UNDEFINED') AS Type, Ledgers_1.Name AS PurLedgerName, Ledgers.Name AS SaleLedgerName FROM(((Orders LEFT JOIN(Vouchers LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.Ledger_Id = Ledgers_1.Id) ON Orders.RVoucherId = Vouchers.Id) LEFT JOIN Items ON Orders.ItemId = Items.Id) LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id) LEFT JOIN Ledgers ON Vouchers.LedgerId2 = Ledgers.Id  WHERE(((Vouchers.VoucherDate) <= " + ToDate.ToString() + ") AND((Vouchers.IsDirect) = 0)) GROUP BY Orders.RVoucherId, Vouchers.FormatedNumber, Vouchers.VoucherDate, Vouchers.Ledger_Id, ItemGroups.Id, ItemGroups.Name, Ledgers_1.Name, Ledgers.Name, Orders.Type HAVING(((Sum(Orders.Quantity)) > 0)); ", IsolationLevel.ReadUncommitted, null, true, null, null).ToList<VMOrder>();
                string str2 = JsonConvert.SerializeObject(source);
                HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
                message.Content = new StringContent(str2, Encoding.UTF8, "application/json");
                return message;
            }
        }

        public HttpResponseMessage PendingSaudaItemWise(int FromDate, int ToDate)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(base.Request)))
            {
                // Groups all orders by type, voucher, ledger, item and rate, with no date filter
                // in the SQL.
                List<VMOrderTemp> list = SqlMapper.Query<VMOrderTemp>(connection, "SELECT Type, RVoucherId, Ledger_Id, ItemId, SUM(Quantity) AS Qty, SUM(Weight) AS Wgt, Rate FROM dbo.Orders GROUP BY Type, RVoucherId, Ledger_Id, ItemId, Rate", IsolationLevel.ReadUncommitted, null, true, null, null).ToList<VMOrderTemp>();
                foreach (VMOrderTemp temp in list)
                {
                    // Fills each row's VoucherDate with its own query, one round trip per grouped
                    // row, so the cost grows with the number of groups.
                    temp.VoucherDate = SqlMapper.ExecuteScalar<int>(connection, "Select voucherdate from Vouchers where Id = @RVoucherId", new { temp.RVoucherId }, null, null, null);
                }
                string str = JsonConvert.SerializeObject(list);
                HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
                message.Content = new StringContent(str, Encoding.UTF8, "application/json");
                return message;
            }
        }

        /// <summary>
        /// Gives order lines for one ledger, grouped per posting voucher (Vouchers_1, via
        /// VoucherId) and referenced sauda voucher (Vouchers, via RVoucherId). Type is the voucher
        /// group name of the posting voucher's series. Balance is the total quantity of all orders
        /// pointing to the same RVoucherId for any ledger, because the correlated subquery filters
        /// only on RVoucherId. The date and ledger conditions sit in HAVING on grouped columns.
        /// Sorting is by sauda date ascending, then group name and posting date descending.
        /// </summary>
        public HttpResponseMessage PendingSaudaDetail(string LedgerId,int FromDate, int ToDate)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(base.Request)))
            {
                List<VMOrder> source = SqlMapper.Query<VMOrder>(connection, "SELECT VoucherGroups.Name AS Type, Orders.VoucherId, Orders.RVoucherId, Vouchers_1.FormatedNumber, Vouchers.FormatedNumber AS SaudaNo, Vouchers.VoucherDate, Vouchers_1.VoucherDate AS VDate, Orders.Ledger_Id AS Ledger, Ledgers.Name AS LedgerName, Ledgers_1.Name AS OppLedgerName, ItemGroups.Name AS ItemGroup, Sum(Orders.Quantity) AS Qty, Sum(Orders.Weight) AS Weight,(select sum(quantity) from Orders as ord where ord.RVoucherId= Orders.RVoucherId ) as Balance FROM(((((((Orders LEFT JOIN Vouchers ON Orders.RVoucherId = Vouchers.Id) LEFT JOIN Ledgers ON Orders.Ledger_Id = Ledgers.Id) LEFT JOIN Items ON Orders.ItemId = Items.Id) LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id) LEFT JOIN Vouchers AS Vouchers_1 ON Orders.VoucherId = Vouchers_1.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers_1.Ledger_Id = Ledgers_1.Id) LEFT JOIN VoucherSeries ON Vouchers_1.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((Vouchers.IsDirect) = 0)) GROUP BY VoucherGroups.Name, Orders.VoucherId, Orders.RVoucherId, Vouchers_1.FormatedNumber, Vouchers.FormatedNumber, Vouchers.VoucherDate, Vouchers_1.VoucherDate, Orders.Ledger_Id, Ledgers.Name, Ledgers_1.Name, ItemGroups.Name, Vouchers.VoucherDate HAVING Vouchers.VoucherDate <= " + ToDate.ToString() + " AND Orders.Ledger_Id = @LedgerId ORDER BY Vouchers.VoucherDate,VoucherGroups.Name DESC, Vouchers_1.VoucherDate DESC ;", new { LedgerId }, null, true, null, null).ToList<VMOrder>();
                string str2 = JsonConvert.SerializeObject(source);
                HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
                message.Content = new StringContent(str2, Encoding.UTF8, "application/json");
                return message;
            }
        }

        /// <summary>
        /// Sums VoucherMetas quantity, weight and amount per item group and voucher ledger. It
        /// covers vouchers whose series belongs to group MHO21 with the Mode column set, a non-null
        /// ledger, and a date between FromDate and ToDate inclusive. The ItemGroupId and LedgerId
        /// it returns are the keys DetailedCommissionReport takes.
        /// </summary>
        public HttpResponseMessage CommissionReport(int FromDate, int ToDate, string Mode)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(base.Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return base.Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                List<VMOrder> source = SqlMapper.Query<VMOrder>(connection, "SELECT Items.ItemGroup1 AS ItemGroupId, Vouchers.Ledger_Id as LedgerId, ItemGroups.Name AS ItemGroup, Ledgers.Name AS Ledger, Sum(VoucherMetas.Quantity) AS Qty, Sum(VoucherMetas.Weight) AS Weight, Sum(VoucherMetas.Amount) AS Amount FROM ((((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id WHERE VoucherSeries.VoucherGroupId = 'MHO21' and VoucherSeries." + Mode + " = 1 and Vouchers.Ledger_Id is not Null and Vouchers.VoucherDate >= " + FromDate.ToString() + " and Vouchers.VoucherDate <= " + ToDate.ToString() + " GROUP BY Items.ItemGroup1, ItemGroups.Name, Ledgers.Name, Vouchers.Ledger_Id Order by Ledgers.Name; ", IsolationLevel.ReadUncommitted, null, true, null, null).ToList<VMOrder>();
                string str = JsonConvert.SerializeObject(source);
                HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
                message.Content = new StringContent(str, Encoding.UTF8, "application/json");
                return message;
            }
        }

        /// <summary>
        /// Applies the same MHO21, Mode and date filters as CommissionReport, narrowed to one item
        /// group and ledger. Results are broken down per voucher, with Ledger_Id as the purchase
        /// party and LedgerId2 as the sale party.
        /// </summary>
        public HttpResponseMessage DetailedCommissionReport(string ItemGroupId, string LedgerId, int FromDate, int ToDate, string Mode)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(base.Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return base.Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                List<VMOrder> source = SqlMapper.Query<VMOrder>(connection, "SELECT Vouchers.Id as VoucherId, Vouchers.VoucherDate, Vouchers.FormatedNumber, Sum(VoucherMetas.Quantity) AS Qty, Sum(VoucherMetas.Weight) AS Weight, Sum(VoucherMetas.Amount) AS Amount,Ledgers.Name AS PurLedgerName, Ledgers_1.Name AS SaleLedgerName  FROM ((((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id)  LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.LedgerId2 = Ledgers_1.Id  WHERE(((VoucherSeries.VoucherGroupId) = 'MHO21') AND((VoucherSeries." + Mode + ") = 1) AND((Vouchers.Ledger_Id)Is Not Null) AND((Vouchers.VoucherDate) >= " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ") AND((Items.ItemGroup1) = @ItemGroupId) AND((Vouchers.Ledger_Id) = @LedgerId))  GROUP BY Vouchers.Id, Vouchers.VoucherDate, Vouchers.FormatedNumber, Ledgers.Name, Ledgers_1.Name; ", new { ItemGroupId, LedgerId }, null, true, null, null).ToList<VMOrder>();
                string str = JsonConvert.SerializeObject(source);
                HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
                message.Content = new StringContent(str, Encoding.UTF8, "application/json");
                return message;
            }
        }

        /// <summary>
        /// Builds a per-ledger movement summary by UNION ALL of two aggregates that the outer query
        /// merges. The opening half sums amounts dated before FromDate. The range half splits
        /// amounts in FromDate..ToDate into positive TotalDr and negated negative TotalCr. A ledger
        /// with +500 before the range and +200 and -80 inside it gives Opening 500, TotalDr 200 and
        /// TotalCr 80. A ledger with activity only in the range gets Opening 0.
        /// </summary>
        public HttpResponseMessage MovedAccSummary(int FromDate, int ToDate, string Mode = "Business")
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(base.Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return base.Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Rows are Dapper dynamic objects, so the column aliases become the JSON property
                // names.
                List<object> source = SqlMapper.Query<object>(connection, "SELECT rec.LedgerGroup, rec.LedgerId, rec.Ledger, Sum(rec.Opening) AS Opening, Sum(rec.TotalDr) AS TotalDr, Sum(rec.TotalCr) AS TotalCr  FROM(SELECT LedgerGroups.Name AS LedgerGroup, AccountsBooks.Ledger_Id as LedgerId, Ledgers.Name as Ledger, sum(AccountsBooks.Amount) as Opening, 0 AS TotalDr, 0 AS TotalCr FROM((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE AccountsBooks.Dated < " + FromDate.ToString() + " AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + " = 1 GROUP BY LedgerGroups.Name, AccountsBooks.Ledger_Id, Ledgers.Name  union all  SELECT LedgerGroups.Name AS LedgerGroup, AccountsBooks.Ledger_Id as LedgerId, Ledgers.Name as Ledger, 0 as Opening, sum(iif(AccountsBooks.Amount > 0, AccountsBooks.Amount, 0)) AS TotalDr, -1 * sum(iif(AccountsBooks.Amount < 0, AccountsBooks.Amount, 0)) AS TotalCr FROM((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE AccountsBooks.Dated >= " + FromDate.ToString() + " and AccountsBooks.Dated <= " + ToDate.ToString() + " AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + " = 1 GROUP BY LedgerGroups.Name, AccountsBooks.Ledger_Id, Ledgers.Name)  AS rec  GROUP BY rec.LedgerGroup, rec.LedgerID, rec.Ledger; ", IsolationLevel.ReadUncommitted, null, true, null, null).ToList<object>();
                string str2 = JsonConvert.SerializeObject(source);
                HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
                message.Content = new StringContent(str2, Encoding.UTF8, "application/json");
                return message;
            }
        }

        public HttpResponseMessage PhoneBook()
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(base.Request)))
            {
                // Every ledger is returned regardless of status or group.
                List<object> list = SqlMapper.Query<object>(connection, "Select Name,ContactNumber1,ContactNumber2 from Ledgers", null, null, true, null, null).ToList<object>();
                string str = JsonConvert.SerializeObject(list);
                HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
                message.Content = new StringContent(str, Encoding.UTF8, "application/json");
                return message;
            }
        }

        /// <summary>
        /// The standard trial balance summed by ledger group.
        /// </summary>
        public HttpResponseMessage GroupTrial(int ToDate, string Mode = "Business")
        {
            // Reuses StandardTrial in-process. Any non-200 response, such as 400 for a bad Mode,
            // is passed back unchanged.
            HttpResponseMessage trial = StandardTrial(ToDate, Mode);
            if (trial.StatusCode != HttpStatusCode.OK)
            {
                return trial;
            }
            // Blocks on .Result to read the body, sums Amount per LedgerGroup, and drops groups
            // that net to exactly zero. A group with +300 and -300 is omitted. The output is
            // sorted by group name and indented, unlike the other endpoints.
            var groups = JsonConvert.DeserializeObject<List<ModReportAccount>>(trial.Content.ReadAsStringAsync().Result)
                .GroupBy(o => o.LedgerGroup).Select(g => new { LedgerGroup = g.Key, Amount = g.Sum(o => o.Amount) })
                .Where(o => o.Amount != 0).OrderBy(o => o.LedgerGroup);
            HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
            message.Content = new StringContent(JsonConvert.SerializeObject(groups, Formatting.Indented), Encoding.UTF8, "application/json");
            return message;
        }

        /// <summary>
        /// The ledger statement of each ledger in the CASH-IN-HAND group, one after another in
        /// ledger name order.
        /// </summary>
        public HttpResponseMessage CashLedger(int FromDate, int ToDate, string Mode = "Business")
        {
            List<string> cashLedgers;
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(base.Request)))
            {
                // The group is matched by its exact name. Results are ordered by ledger name,
                // which sets the order in which statements are appended. The connection closes
                // before the Ledger calls, which open their own.
                cashLedgers = connection.Query<string>("SELECT Ledgers.Id FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id WHERE LedgerGroups.Name = 'CASH-IN-HAND' ORDER BY Ledgers.Name").ToList();
            }
            var rows = new List<object>();
            foreach (string id in cashLedgers)
            {
                // Each cash ledger gets one Ledger call. The first non-200 response is returned as
                // is, and rows gathered for earlier ledgers are discarded.
                HttpResponseMessage statement = Ledger(id, FromDate, ToDate, Mode);
                if (statement.StatusCode != HttpStatusCode.OK)
                {
                    return statement;
                }
                // Rows are deserialized untyped, so each statement's fields pass through as Ledger
                // produced them. Statements are concatenated with no separator row. With no cash
                // ledgers the response is an empty array.
                rows.AddRange(JsonConvert.DeserializeObject<List<object>>(statement.Content.ReadAsStringAsync().Result));
            }
            HttpResponseMessage message = base.Request.CreateResponse(HttpStatusCode.OK);
            message.Content = new StringContent(JsonConvert.SerializeObject(rows, Formatting.Indented), Encoding.UTF8, "application/json");
            return message;
        }
    }
}
