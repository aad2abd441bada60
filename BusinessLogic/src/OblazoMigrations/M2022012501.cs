/*
 * Creates the base schema and seed rows on a database that has no Businesses table, and leaves a
 * database that has one alone. Execute probes that table, runs each CREATE TABLE text in Tables,
 * and through Insert adds the business, the branch, the states, a role and user, ledger groups
 * with their hierarchy paths, ledgers, voucher groups each with one series, and ControlRooms
 * settings. Menu then builds the ribbon rows from pipe-separated texts. Every seeded row of a
 * branch-keyed table takes the id "MHO" plus its number, with that number as NumId and the admin
 * user's id as EnteredBy, so rows refer to each other by ids built the same way. Any failure is
 * rethrown under the class name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    /// <summary>
    /// Runs before M2022012601 on a database that has no OblazoMigrations table yet. On an empty
    /// database it creates the base tables, as the classes in Models map to them, and the rows the
    /// later steps, the login and the code need: the business, branch MHO, its admin user, the
    /// states, the ledger groups, the ledgers the books post to by name, voucher groups, series and
    /// settings the code names. Columns and tables that later steps add are left to them.
    /// </summary>
    class M2022012501
    {
        /// <summary>
        /// Each text is run as written, in this order. None declares a foreign key, so the database
        /// does not check ids that point at other tables (Branch_Id, GroupId, Under,
        /// VoucherGroupId). Businesses, ControlRooms, ITCs and MetaSettings get identity integer
        /// ids; the rest take nvarchar ids supplied by the inserts. A column declared NOT NULL
        /// without a default must be listed by every insert into its table.
        /// </summary>
        static readonly string[] Tables =
        {
            "Create Table AccountsBooks(Id nvarchar(128) NOT NULL PRIMARY KEY,VoucherId nvarchar(128),Serial int NOT NULL,"
                + "Ledger_Id nvarchar(128),OppositeLedger_Id nvarchar(128),Amount money NOT NULL,ReferenceNumber nvarchar(255),"
                + "Narration nvarchar(255),A int NOT NULL,B int NOT NULL,AB int NOT NULL,Dated int NOT NULL)",
            "Create Table Adjustments(Id nvarchar(128) NOT NULL PRIMARY KEY,Serial int NOT NULL,RecordNumber int NOT NULL,"
                + "LedgerId nvarchar(128),Voucher_Id nvarchar(128),IsNew int NOT NULL,ReffNo nvarchar(255),Dated int NOT NULL,"
                + "DueDate int NOT NULL,Amount money NOT NULL,Remark nvarchar(255),A int NOT NULL,B int NOT NULL,AB int NOT NULL)",
            "Create Table Branches(Id nvarchar(3) NOT NULL PRIMARY KEY,Name nvarchar(255) NOT NULL,BusinessId int NOT NULL,"
                + "GstUserName nvarchar(max),EInvoiceUserName nvarchar(max),EInvoicePassword nvarchar(max),"
                + "EInvoiceToken nvarchar(max),EWayBillUserName nvarchar(max),EWayBillPassword nvarchar(max),"
                + "EWayBillToken nvarchar(max),GstApiLoginDetails nvarchar(max),GstApiSettingDetails nvarchar(max),"
                + "GstNumber nvarchar(max),Address1 nvarchar(max),Address2 nvarchar(max),City nvarchar(255),State nvarchar(255),"
                + "PinCode nvarchar(max),email nvarchar(max),ContactNumber nvarchar(max),ContactPerson nvarchar(max),"
                + "Bank1Name nvarchar(max),Bank1Branch nvarchar(max),Bank1IFSC nvarchar(max),Bank1AccountNumber nvarchar(max),"
                + "Bank2Name nvarchar(max),Bank2Branch nvarchar(max),Bank2IFSC nvarchar(max),Bank2AccountNumber nvarchar(max),"
                + "Bank3Name nvarchar(max),Bank3Branch nvarchar(max),Bank3IFSC nvarchar(max),Bank3AccountNumber nvarchar(max),"
                + "LUTNumber nvarchar(max),SmtpUserName nvarchar(max),SmtpPassword nvarchar(max),SmtpHost nvarchar(max),"
                + "SmtpPort int NOT NULL,SmtpEnableSSL int NOT NULL,SmsURL nvarchar(max),SmsUserName nvarchar(max),"
                + "SmsPassword nvarchar(max),SmsAuthKey nvarchar(max),SmsSenderId nvarchar(max),SmsRouteId nvarchar(max),"
                + "SmsContentType nvarchar(max),WhatsAppURL nvarchar(max),WhatsAppUserName nvarchar(max),"
                + "WhatsAppPassword nvarchar(max),Other1 nvarchar(max),Other2 nvarchar(max),Other3 nvarchar(max),"
                + "GstApiToken nvarchar(max),GstApiTokenTime datetime NOT NULL DEFAULT '1900-01-01',Status int NOT NULL)",
            "Create Table Businesses(Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,Name nvarchar(max),PAN nvarchar(max),"
                + "TAN nvarchar(max),IEC nvarchar(max),CIN nvarchar(max),MSME nvarchar(max),StartUp nvarchar(max),"
                + "LicenceNumber nvarchar(max),Other1 nvarchar(max),Other2 nvarchar(max),Other3 nvarchar(max),"
                + "LegalName nvarchar(max),StartDate int NOT NULL,EndDate int NOT NULL,Status int NOT NULL,"
                + "FreezingUpto int NOT NULL)",
            "Create Table CPMSSetting(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(max),"
                + "DiscountLedgerId nvarchar(128),SalesGodownId nvarchar(128),CreditBillManyDebit nvarchar(max),"
                + "Status int NOT NULL)",
            "Create Table ChargeMetas(Id nvarchar(50) NOT NULL PRIMARY KEY,ChargeSetId nvarchar(128),Serial int NOT NULL,"
                + "SundryId nvarchar(128),Amount money NOT NULL,Status int NOT NULL)",
            "Create Table ChargeSets(Id nvarchar(50) NOT NULL PRIMARY KEY,Name nvarchar(50) NOT NULL,"
                + "Alias nvarchar(50) NOT NULL,Branch_Id nvarchar(128) NOT NULL,NumId int NOT NULL,"
                + "EnteredBy nvarchar(128) NOT NULL,Status int NOT NULL)",
            "Create Table Cities(Id nvarchar(50) NOT NULL PRIMARY KEY,Name nvarchar(50) NOT NULL,Alias nvarchar(50) NOT NULL,"
                + "Branch_Id nvarchar(128) NOT NULL,NumId int NOT NULL,EnteredBy nvarchar(128) NOT NULL,Status int NOT NULL)",
            "Create Table Companies(Id nvarchar(128) NOT NULL PRIMARY KEY,Code nvarchar(max),Name nvarchar(max),"
                + "Status int NOT NULL)",
            "Create Table Containers(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255),Branch_Id nvarchar(128),"
                + "EnteredBy nvarchar(128),NumId int NOT NULL,Status int NOT NULL)",
            "Create Table ControlRooms(Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,Feature nvarchar(max),"
                + "PossibleValues nvarchar(max),SelectedValue nvarchar(max))",
            "Create Table CopyRates(Id nvarchar(50) NOT NULL PRIMARY KEY,ItemGroup1 nvarchar(128),ItemGroup2 nvarchar(128),"
                + "ItemGroup3 nvarchar(128),ItemGroup4 nvarchar(128),ItemId nvarchar(128),ItemName nvarchar(255),"
                + "TaxCategoryId nvarchar(128),Variant nvarchar(255),RateFrom nvarchar(255),RateTo nvarchar(255),"
                + "Insurance money NOT NULL,Rebate money NOT NULL,Rebate2 money NOT NULL,Discount1 money NOT NULL,"
                + "Discount2 money NOT NULL,Tax money NOT NULL,Freight money NOT NULL,[On] nvarchar(255),Profit money NOT NULL,"
                + "Rounding nvarchar(255),ItemClubId nvarchar(128),Branch_Id nvarchar(128) NOT NULL,NumId int NOT NULL,"
                + "EnteredBy nvarchar(128) NOT NULL,Status int NOT NULL)",
            "Create Table Departments(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255),Branch_Id nvarchar(128),"
                + "EnteredBy nvarchar(128),NumId int NOT NULL,Status int NOT NULL)",
            "Create Table Discounts(Id nvarchar(50) NOT NULL PRIMARY KEY,ItemGroupId nvarchar(128),ItemId nvarchar(128),"
                + "LedgerGroupId nvarchar(128),LedgerId nvarchar(128),Quantity money NOT NULL,RebateValue money NOT NULL,"
                + "Rate money NOT NULL,Branch_Id nvarchar(50) NOT NULL,NumId int NOT NULL,Status int NOT NULL)",
            "Create Table ITCs(Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,GenDate nvarchar(max),RtnPrd nvarchar(max),"
                + "FilingDate nvarchar(max),InvDate nvarchar(max),Gstin nvarchar(max),TradeName nvarchar(max),InvNum nvarchar(max),"
                + "Taxable money NOT NULL,CGST money NOT NULL,SGST money NOT NULL,IGST money NOT NULL,CESS money NOT NULL,"
                + "InvTyp nvarchar(max),InvRev nvarchar(max),InvITCavl nvarchar(max),InvRsn nvarchar(max),VoucherId nvarchar(max),"
                + "Remark nvarchar(max))",
            "Create Table ItemClubs(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255),Alias nvarchar(255),"
                + "FormulaQty nvarchar(max),FormulaValue nvarchar(max),Branch_Id nvarchar(128),EnteredBy nvarchar(128),"
                + "NumId int NOT NULL,Status int NOT NULL)",
            "Create Table ItemGroup2(Id nvarchar(50) NOT NULL PRIMARY KEY,Name nvarchar(100) NOT NULL,"
                + "Branch_Id nvarchar(50) NOT NULL,EnteredBy nvarchar(50) NOT NULL,NumId int NOT NULL,Status int NOT NULL)",
            "Create Table ItemGroup3(Id nvarchar(50) NOT NULL PRIMARY KEY,Name nvarchar(100) NOT NULL,"
                + "Branch_Id nvarchar(50) NOT NULL,EnteredBy nvarchar(50) NOT NULL,NumId int NOT NULL,Status int NOT NULL)",
            "Create Table ItemGroup4(Id nvarchar(50) NOT NULL PRIMARY KEY,Name nvarchar(100) NOT NULL,"
                + "Branch_Id nvarchar(50) NOT NULL,EnteredBy nvarchar(50) NOT NULL,NumId int NOT NULL,Status int NOT NULL)",
            "Create Table ItemGroups(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255) NOT NULL,Under nvarchar(128),"
                + "Branch_Id nvarchar(128) NOT NULL,EnteredBy nvarchar(128) NOT NULL,NumId int NOT NULL,Status int NOT NULL)",
            "Create Table Items(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255) NOT NULL,Alias nvarchar(255),"
                + "HSNCode nvarchar(255),Skucode nvarchar(255),Branch_Id nvarchar(128),EnteredBy nvarchar(128),NumId int NOT NULL,"
                + "SaleRate money NOT NULL,PurchaseRate money NOT NULL,ItemGroup1 nvarchar(128),ItemGroup2 nvarchar(128),"
                + "ItemGroup3 nvarchar(128),ItemGroup4 nvarchar(128),Status int NOT NULL,Rate1 money NOT NULL,Rate2 money NOT NULL,"
                + "Rate3 money NOT NULL,Rate4 money NOT NULL,Rate5 money NOT NULL,MinLevel money NOT NULL,MaxLevel money NOT NULL,"
                + "CommissionPercentage money NOT NULL,CommissionRate money NOT NULL,ItemCode nvarchar(max),"
                + "TransportWeight money NOT NULL,BoxQuantity money NOT NULL,SaleDiscount1Value money NOT NULL,"
                + "SaleDiscount2Value money NOT NULL,SaleDiscount3Value money NOT NULL,PurchaseDiscount1Value money NOT NULL,"
                + "PurchaseDiscount2Value money NOT NULL,PurchaseDiscount3Value money NOT NULL,BoxType nvarchar(max),"
                + "ContainerId nvarchar(128),MaintainStock bit NOT NULL,Variant nvarchar(255),VariantValue money NOT NULL,"
                + "UOM nvarchar(255),RateOn nvarchar(255),RateDivider money NOT NULL,MRP money NOT NULL,Cost money NOT NULL,"
                + "GodownLedgerId nvarchar(100),DepartmentId nvarchar(128),SquareFeet money NOT NULL,SquareMetres money NOT NULL,"
                + "TaxCategoryId nvarchar(128),ItemClubId nvarchar(128))",
            "Create Table Kantas(Id nvarchar(50) NOT NULL PRIMARY KEY,VehicleNo nvarchar(255),VehicleType nvarchar(255),"
                + "Date int NOT NULL,Dated int NOT NULL,GDate int NOT NULL,TDate int NOT NULL,GTime int NOT NULL,"
                + "TTime int NOT NULL,Ledger_Id nvarchar(128),FormatedNumber nvarchar(255),EwayBill nvarchar(255),"
                + "PartyWeight money NOT NULL,Freight money NOT NULL,ItemId nvarchar(128),GRNumber nvarchar(255),"
                + "GrossWeight money NOT NULL,TareWeight money NOT NULL,DeductionWeight money NOT NULL,"
                + "ReceiptWeight money NOT NULL,NetWeight money NOT NULL,Rate money NOT NULL,Remarks nvarchar(max),"
                + "Branch_Id nvarchar(max),NumId int NOT NULL,EnteredBy nvarchar(max),GrossScale nvarchar(50),"
                + "TareScale nvarchar(max),Number int NOT NULL,GrossUser nvarchar(max),TareUser nvarchar(max),Status int NOT NULL)",
            "Create Table LedgerClubs(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255),Branch_Id nvarchar(128),"
                + "EnteredBy nvarchar(128),NumId int NOT NULL,Status int NOT NULL)",
            "Create Table LedgerGroups(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255) NOT NULL,"
                + "Alias nvarchar(255) NOT NULL,Nature nvarchar(1) NOT NULL,Under nvarchar(128),Branch_Id nvarchar(128) NOT NULL,"
                + "EnteredBy nvarchar(128),NumId int NOT NULL,HierarchyId nvarchar(255) NOT NULL,Status int NOT NULL,"
                + "IsSystem bit NOT NULL,DisplayIndex int NOT NULL)",
            "Create Table Ledgers(Id nvarchar(128) NOT NULL PRIMARY KEY,GroupId nvarchar(128) NOT NULL,"
                + "Name nvarchar(255) NOT NULL,Alias nvarchar(255),Address1 nvarchar(255),Address2 nvarchar(255),"
                + "ContactNumber1 nvarchar(255),ContactNumber2 nvarchar(255),EmailId nvarchar(255),PAN nvarchar(255),"
                + "AdhaarNo nvarchar(255),State_Id nvarchar(128),City_Id nvarchar(128),Pincode nvarchar(255),GSTIN nvarchar(255),"
                + "CreditLimit money NOT NULL,DueDays int NOT NULL,Agent nvarchar(128),TransporterId nvarchar(255),"
                + "PaymentCollectorId nvarchar(255),SalesManId nvarchar(255),LedgerClubId nvarchar(255),Remark nvarchar(255),"
                + "ClosingA nvarchar(max),ClosingB nvarchar(max),IgnoreNature bit NOT NULL,BalanceA money NOT NULL,"
                + "BalanceB money NOT NULL,Status int NOT NULL,RegStatus nvarchar(255),RateApplicable nvarchar(255),"
                + "RateApplicable2 nvarchar(255),Branch_Id nvarchar(128) NOT NULL,UserLogin nvarchar(255),UserPwd nvarchar(255),"
                + "DefaultRebate money NOT NULL,DefaultRebateType nvarchar(max),DefaultRebat2 money NOT NULL,"
                + "DefaultRebate2Type nvarchar(max),DefaultRebat3 money NOT NULL,DefaultRebate3Type nvarchar(max),"
                + "DistanceKM money NOT NULL,AllowPS bit NOT NULL,EnteredBy nvarchar(128) NOT NULL,EximCode nvarchar(255),"
                + "Code nvarchar(255),NumId int NOT NULL,ContactPerson nvarchar(255),TurnOver money NOT NULL,IsTDS int NOT NULL,"
                + "SisterConcernLedgerId nvarchar(128),LicenceNumber nvarchar(255),LegalName nvarchar(max),"
                + "MaintainBalanceAdjustment int NOT NULL)",
            "Create Table MenuButtons(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255) NOT NULL,Alias nvarchar(255),"
                + "Size nvarchar(1),Image nvarchar(max),ToolTip nvarchar(max),KeyTip nvarchar(max),TableName nvarchar(max),"
                + "UiMenuGroupId nvarchar(128),Nature nvarchar(max),SelectClause nvarchar(max),DisplayClause nvarchar(max),"
                + "SearchClause nvarchar(max),WhereClause nvarchar(max),OrderByClause nvarchar(max),PageName nvarchar(max),"
                + "Setting nvarchar(max),DisplayIndex int NOT NULL,NumId int NOT NULL,Branch_Id nvarchar(128),Status int NOT NULL)",
            "Create Table MetaSettings(Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,Name nvarchar(max),"
                + "DisplayName nvarchar(max),ControlName nvarchar(max),PropertyName nvarchar(max),UIDisplayIndex int NOT NULL,"
                + "GridDisplayIndex int NOT NULL,UIWidth int NOT NULL,GridWidth int NOT NULL,FocusRequired int NOT NULL,"
                + "TotalRequired int NOT NULL,IsReleased int NOT NULL,DefaultValue nvarchar(max),ReadOnly int NOT NULL)",
            "Create Table Orders(Id nvarchar(50) NOT NULL PRIMARY KEY,Type nvarchar(255),VoucherId nvarchar(255),"
                + "RVoucherId nvarchar(255),Remark nvarchar(255),Ledger_Id nvarchar(128),ItemId nvarchar(128),"
                + "Quantity money NOT NULL,Weight money NOT NULL,Rate money NOT NULL,Serial int NOT NULL)",
            "Create Table ProductionMetas(Id nvarchar(50) NOT NULL PRIMARY KEY,ProductionId nvarchar(128),"
                + "ItemId nvarchar(128),Serial int NOT NULL,Quantity money NOT NULL)",
            "Create Table Productions(Id nvarchar(50) NOT NULL PRIMARY KEY,ItemId nvarchar(128),Branch_Id nvarchar(max),"
                + "NumId int NOT NULL,EnteredBy nvarchar(128) NOT NULL,Status int NOT NULL)",
            "Create Table Roles(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(50) NOT NULL,NumId int NOT NULL,"
                + "Branch_Id nvarchar(128) NOT NULL,Status int NOT NULL)",
            "Create Table States(Id nvarchar(50) NOT NULL PRIMARY KEY,Name nvarchar(50) NOT NULL,Alias nvarchar(50) NOT NULL,"
                + "GSTCode nvarchar(2),Branch_Id nvarchar(128) NOT NULL,EnteredBy nvarchar(128) NOT NULL,NumId int NOT NULL,"
                + "Status int NOT NULL)",
            "Create Table StockCategories(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(max),Status int NOT NULL)",
            "Create Table StocksBooks(Id nvarchar(50) NOT NULL PRIMARY KEY,VoucherId nvarchar(50) NOT NULL,"
                + "Serial int NOT NULL,ItemId nvarchar(50),Quantity money NOT NULL,Weight money NOT NULL,Amount money NOT NULL,"
                + "Remark1 nvarchar(255),Remark2 nvarchar(255),Remark3 nvarchar(255),Remark4 nvarchar(255),Remark5 nvarchar(255),"
                + "GodownId nvarchar(50),A int NOT NULL,B int NOT NULL,AB int NOT NULL)",
            "Create Table Sundries(Id nvarchar(50) NOT NULL PRIMARY KEY,Name nvarchar(50) NOT NULL,"
                + "Alias nvarchar(50) NOT NULL,Type int NOT NULL,DefaultValue money NOT NULL,EffectSalePurchaseLedger int NOT NULL,"
                + "Ledger_Id nvarchar(128),TDSHead_Id nvarchar(128),Nature nvarchar(max),[On] nvarchar(max),RoundOff nvarchar(max),"
                + "Branch_Id nvarchar(128) NOT NULL,NumId int NOT NULL,EnteredBy nvarchar(128) NOT NULL,Status int NOT NULL)",
            "Create Table TDSHeads(Id nvarchar(50) NOT NULL PRIMARY KEY,Name nvarchar(50) NOT NULL,[Limit] money NOT NULL,"
                + "Percentage money NOT NULL,Ledger_Id nvarchar(128),Section nvarchar(max),Branch_Id nvarchar(max) NOT NULL,"
                + "NumId int NOT NULL,EnteredBy nvarchar(128) NOT NULL,Status int NOT NULL)",
            "Create Table TaxCategories(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255),Alias nvarchar(255),"
                + "IsService int NOT NULL,GST money NOT NULL,PurLedgerId nvarchar(255),SaleLedgerId nvarchar(255),"
                + "CInLedgerId nvarchar(255),SInLedgerId nvarchar(255),IInLedgerId nvarchar(255),COutLedgerId nvarchar(255),"
                + "SOutLedgerId nvarchar(255),IOutLedgerId nvarchar(255),Branch_Id nvarchar(128) NOT NULL,NumId int NOT NULL,"
                + "EnteredBy nvarchar(128) NOT NULL,Status int NOT NULL)",
            "Create Table UIMenuGroups(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255) NOT NULL,Alias nvarchar(255),"
                + "UiMenuTabId nvarchar(128),DisplayIndex int NOT NULL,NumId int NOT NULL,Branch_Id nvarchar(128),"
                + "ToolTip nvarchar(max),KeyTip nvarchar(max),Status int NOT NULL)",
            "Create Table UIMenuTabs(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255) NOT NULL,Alias nvarchar(255),"
                + "DisplayIndex int NOT NULL,NumId int NOT NULL,Branch_Id nvarchar(128),ToolTip nvarchar(max),KeyTip nvarchar(max),"
                + "Status int NOT NULL)",
            "Create Table UserInfoes(Id nvarchar(50) NOT NULL PRIMARY KEY,Name nvarchar(50) NOT NULL,"
                + "Password nvarchar(50) NOT NULL,RoleId nvarchar(50) NOT NULL,Branch_Id nvarchar(128) NOT NULL,NumId int NOT NULL,"
                + "Status int NOT NULL,AllowModeChange int NOT NULL,AllowEdit int NOT NULL,AllowDelete int NOT NULL,"
                + "AllowBackDateEntry int NOT NULL,LedgerMaster int NOT NULL,ItemMaster int NOT NULL,Sales int NOT NULL,"
                + "Purchase int NOT NULL,Receipt int NOT NULL,Payment int NOT NULL,JournalVoucher int NOT NULL,Contra int NOT NULL,"
                + "StockJournal int NOT NULL,OtherVoucher int NOT NULL,BulkUpdate int NOT NULL,AdministrativeTool int NOT NULL,"
                + "Backup int NOT NULL,Export int NOT NULL,AccountReport int NOT NULL,StockReport int NOT NULL,"
                + "GSTReport int NOT NULL,CustomerHistory int NOT NULL,SupplierHistory int NOT NULL,AgentReport int NOT NULL,"
                + "OutstandingReport int NOT NULL,OtherReport int NOT NULL,RateChange int NOT NULL,Charges int NOT NULL,"
                + "PartyRate int NOT NULL,OTPRequiredOnSundry int NOT NULL,DiscountChange int NOT NULL)",
            "Create Table VoucherFooters(Id nvarchar(128) NOT NULL PRIMARY KEY,Voucher_Id nvarchar(128),"
                + "Sundry_Id nvarchar(128),Serial int NOT NULL,Name nvarchar(50),Value money NOT NULL,Amount money NOT NULL,"
                + "BroughtDown money NOT NULL,TDSAmount money NOT NULL,Type int NOT NULL,Nature nvarchar(max))",
            "Create Table VoucherGroups(Id nvarchar(128) NOT NULL PRIMARY KEY,Name nvarchar(255) NOT NULL,"
                + "Alias nvarchar(255),Branch_Id nvarchar(128) NOT NULL,EnteredBy nvarchar(128) NOT NULL,NumId int NOT NULL,"
                + "AccountsBook int NOT NULL,InventoryBook int NOT NULL,Status int NOT NULL)",
            "Create Table VoucherMetas(Id nvarchar(128) NOT NULL PRIMARY KEY,VoucherId nvarchar(128),Serial int NOT NULL,"
                + "Ledger_Id nvarchar(128),LedgerId2 nvarchar(128),Amount money NOT NULL,ReferenceNumber nvarchar(max),"
                + "Dated int NOT NULL,ItemId nvarchar(128),ComputeQuantity nvarchar(max),VariantValue money NOT NULL,"
                + "UOM nvarchar(255),BoxQuantity money NOT NULL,Quantity money NOT NULL,FreeQuantity money NOT NULL,"
                + "StockQuantity money NOT NULL,Weight money NOT NULL,FreeWeight money NOT NULL,StockWeight money NOT NULL,"
                + "LessWeight money NOT NULL,Rate money NOT NULL,RateOn nvarchar(255),RateDivider money NOT NULL,"
                + "RatePer money NOT NULL,Packing nvarchar(max),Remark nvarchar(255),Remark2 nvarchar(255),Remark3 nvarchar(255),"
                + "Rebate1 money NOT NULL,Rebate1Type nvarchar(max),Rebate1Nature int NOT NULL,Rebate1Amount money NOT NULL,"
                + "Rebate2 money NOT NULL,Rebate2Type nvarchar(max),Rebate2Nature int NOT NULL,Rebate2Amount money NOT NULL,"
                + "Rebate3 money NOT NULL,Rebate3Type nvarchar(max),Rebate3Nature int NOT NULL,Rebate3Amount money NOT NULL,"
                + "SundryAmount money NOT NULL,Sundry2Amount money NOT NULL,TaxableAmount money NOT NULL,CPer money NOT NULL,"
                + "SPer money NOT NULL,IPer money NOT NULL,TPer money NOT NULL,TDSPer money NOT NULL,CAmt money NOT NULL,"
                + "SAmt money NOT NULL,IAmt money NOT NULL,TAmt money NOT NULL,TDSAmt money NOT NULL,GodownLedger_Id nvarchar(128),"
                + "GridNumber int NOT NULL,GST money NOT NULL,TaxCategoryId nvarchar(128),HSNCode nvarchar(255),"
                + "CLedgerId nvarchar(128),SLedgerId nvarchar(128),ILedgerId nvarchar(128),MultiWeight nvarchar(255),"
                + "CommissionPer money NOT NULL,CommissionAt money NOT NULL,MRP money NOT NULL,Rate2 money NOT NULL,"
                + "DORate money NOT NULL,IsService int NOT NULL,Amount2 money NOT NULL,GridAmount money NOT NULL,"
                + "RateDis money NOT NULL,Bharti money NOT NULL)",
            "Create Table VoucherSeries(Id nvarchar(128) NOT NULL PRIMARY KEY,Status int NOT NULL,"
                + "Name nvarchar(255) NOT NULL,Alias nvarchar(255),VoucherGroupId nvarchar(128) NOT NULL,"
                + "Branch_Id nvarchar(128) NOT NULL,EnteredBy nvarchar(128) NOT NULL,NumId int NOT NULL,PrintFormat nvarchar(max),"
                + "PrintCopy nvarchar(max),Style int NOT NULL,Prefix nvarchar(max),Postfix nvarchar(max),MinimumWidth int NOT NULL,"
                + "AllowExampted nvarchar(max),TaxNature nvarchar(50),CashCreditNature nvarchar(50),RateApplicable nvarchar(255),"
                + "FooterSetting nvarchar(max),DepartmentId nvarchar(128),DisplayIndex int NOT NULL,A int NOT NULL,B int NOT NULL,"
                + "AB int NOT NULL)",
            "Create Table Vouchers(Id nvarchar(128) NOT NULL PRIMARY KEY,VoucherSeriesId nvarchar(128) NOT NULL,"
                + "Number int NOT NULL,FormatedNumber nvarchar(255),Ledger_Id nvarchar(128),DispatchFrom nvarchar(128),"
                + "LedgerId2 nvarchar(128),Agent nvarchar(128),IEPortId nvarchar(128),TransporterId nvarchar(128),"
                + "SalesManId nvarchar(128),TransportDocNumber nvarchar(255),TransportDocDate int NOT NULL,"
                + "TransportVehicleNumber nvarchar(255),TransportFreightType nvarchar(255),Amount money NOT NULL,"
                + "VoucherDate int NOT NULL,Branch_Id nvarchar(128),NumId int NOT NULL,EnteredBy nvarchar(128),"
                + "ReferenceNumber nvarchar(100),Dated int NOT NULL,LiftingDate int NOT NULL,Irn nvarchar(max),"
                + "EwayBill nvarchar(max),AcknowledgementNumber nvarchar(max),AcknowledgementDate nvarchar(max),"
                + "Other1 nvarchar(max),Other2 nvarchar(max),Other3 nvarchar(255),Other4 nvarchar(max),Other5 nvarchar(255),"
                + "Other6 nvarchar(max),Other7 nvarchar(max),Other8 nvarchar(max),Other9 nvarchar(max),Other10 nvarchar(max),"
                + "MOP nvarchar(max),Status int NOT NULL,TotalQuantity money NOT NULL,TotalWeight money NOT NULL,"
                + "EInvoiceJson nvarchar(max),EWayBillJson nvarchar(max),CashCustomerName nvarchar(255),CashAddress1 nvarchar(255),"
                + "CashAddress2 nvarchar(255),CashPincode nvarchar(255),CashMobile nvarchar(255),CashCity nvarchar(255),"
                + "CashState nvarchar(max),RoundOff money NOT NULL,Narration nvarchar(255),CreditLedgerId nvarchar(255),"
                + "DebitLedgerId nvarchar(255),ManualRoundOff int NOT NULL,IncludingTax int NOT NULL,RCM int NOT NULL,"
                + "EntryDate int NOT NULL,EntryTime int NOT NULL,ApprovedBy nvarchar(128),CashPartyId nvarchar(128),"
                + "OrderId nvarchar(255),OrderId2 nvarchar(255),IsDirect int NOT NULL,TDS money NOT NULL,UploadFile nvarchar(255))"
        };

        /// <summary>
        /// The primary ledger groups by number: name, nature and the number of the group they sit under (0 for none).
        /// The code names MHO2, 13, 15, 16, 17, 20, 23, 25 and 30, the Tally export the names, M2022031501 the rest.
        /// </summary>
        static readonly (int Id, string Name, string Nature, int Under)[] LedgerGroups =
        {
            (1, "CAPITAL ACCOUNT", "L", 0), (2, "CURRENT ASSETS", "A", 0), (3, "CURRENT LIABILITIES", "L", 0),
            (4, "INVESTMENTS", "A", 0), (5, "LOAN (LIABILITIES)", "L", 0), (6, "FIXED ASSETS", "A", 0),
            (7, "INCOME (DIRECT)", "I", 0), (8, "INCOME (INDIRECT)", "I", 0), (9, "EXPENDITURE ACCOUNT (DIRECT)", "E", 0),
            (10, "EXPENDITURE ACCOUNT (INDIRECT )", "E", 0), (11, "SALES ACCOUNTS", "I", 0), (12, "PURCHASE ACCOUNTS", "E", 0),
            (13, "STOCK-IN-HAND", "A", 2), (14, "SUSPENSE ACCOUNT (TEMPORARY A/C)", "L", 0), (15, "BANK ACCOUNTS", "A", 2),
            (16, "CASH-IN-HAND", "A", 2), (17, "GODOWN", "A", 2), (18, "UNSECURE LOANS", "L", 5), (19, "SECURE LOANS", "L", 5),
            (20, "SUNDRY DEBTORS", "A", 2), (21, "BANK OD A/C", "L", 5), (22, "PROVISIONS", "L", 3), (23, "SUNDRY CREDITORS", "L", 3),
            (24, "RESERVES & SURPLUS", "L", 1), (25, "TRANSPORT", "L", 23), (26, "DUTIES & TAXES", "L", 3),
            (27, "SECURITY & DEPOSITS (ASSETS)", "A", 2), (28, "LOAN & ADVANCES (ASSESTS)", "A", 2), (29, "AGENT", "L", 23),
            (30, "MILL", "L", 23), (31, "BROKER", "L", 29), (32, "CUSTOMER", "A", 20), (33, "Salesman", "L", 23),
        };

        /// <summary>
        /// The ledgers the voucher books post to by name, by number, each with the number of its group: round-off under
        /// the indirect expenses, TCS and TDS under duties and taxes.
        /// </summary>
        static readonly (int Id, string Name, int Group)[] Ledgers =
        {
            (1, "Round Off", 10), (2, "TCS ON SALE", 26), (3, "TCS ON PURCHASE", 26), (4, "TDS ON SALE", 26), (5, "TDS ON PURCHASE", 26),
        };

        /// <summary>
        /// The voucher groups the code names, by number, each with its books, and the number, print format and rate of
        /// its series. Job Work Issue and Received follow them (M2022041901).
        /// </summary>
        static readonly (int Id, string Name, int AccountsBook, int InventoryBook, int Series, string PrintFormat, string Rate)[] VoucherGroups =
        {
            (1, "Sale", 1, -1, 1, "CreateTaxInvoicePaper", "SaleRate"), (2, "Purchase", -1, 1, 2, "CreateTaxInvoicePaper", "PurchaseRate"),
            (3, "Credit Note", -1, 1, 3, "CreateTaxInvoicePaper", "SaleRate"), (4, "Debit Note", 1, -1, 4, "CreateTaxInvoicePaper", "PurchaseRate"),
            (5, "Receipt", 1, 0, 5, "Contra", "SaleRate"), (6, "Payment", -1, 0, 6, "Contra", "SaleRate"),
            (7, "Contra", -1, 0, 7, "Contra", "SaleRate"), (8, "Journal Voucher", 2, 0, 8, "Contra", "SaleRate"),
            (9, "GST Outward", 3, 0, 9, "CreateTaxInvoicePaper", "SaleRate"), (10, "Sale Advice", 0, 0, 10, "CreateTaxInvoicePaper", "PurchaseRate"),
            (11, "GST Inward", -3, 0, 11, "CreateTaxInvoicePaper", "PurchaseRate"), (12, "RCM", -3, 0, 12, "CreateTaxInvoicePaper", "PurchaseRate"),
            (13, "D.Note", 1, 0, 13, "Contra", "SaleRate"), (14, "Opening Stock", 0, 1, 14, "CreateTaxInvoicePaper", "PurchaseRate"),
            (15, "C.Note", -1, 0, 15, "Contra", "SaleRate"), (16, "Cover Note", 0, 0, 16, "", "SaleRate"), (17, "Supply", 0, 0, 17, "CreateTaxInvoicePaper", "SaleRate"),
            (21, "Sauda", 0, 0, 22, "CreateTaxInvoicePaper", "SaleRate"),
        };

        /// <summary>
        /// The other states and union territories by number, each with the GST state code that opens its GSTINs.
        /// </summary>
        static readonly (int Id, string Name, string GSTCode)[] States =
        {
            (2, "Jammu and Kashmir", "01"), (3, "Himachal Pradesh", "02"), (4, "Punjab", "03"), (5, "Chandigarh", "04"),
            (6, "Uttarakhand", "05"), (7, "Haryana", "06"), (8, "Delhi", "07"), (9, "Rajasthan", "08"), (10, "Uttar Pradesh", "09"),
            (11, "Bihar", "10"), (12, "Sikkim", "11"), (13, "Arunachal Pradesh", "12"), (14, "Nagaland", "13"), (15, "Manipur", "14"),
            (16, "Mizoram", "15"), (17, "Tripura", "16"), (18, "Meghalaya", "17"), (19, "Assam", "18"), (20, "West Bengal", "19"),
            (21, "Jharkhand", "20"), (22, "Odisha", "21"), (23, "Chhattisgarh", "22"), (24, "Madhya Pradesh", "23"), (25, "Gujarat", "24"),
            (26, "Dadra and Nagar Haveli and Daman and Diu", "26"), (27, "Karnataka", "29"), (28, "Goa", "30"), (29, "Lakshadweep", "31"),
            (30, "Kerala", "32"), (31, "Tamil Nadu", "33"), (32, "Puducherry", "34"), (33, "Andaman and Nicobar Islands", "35"),
            (34, "Telangana", "36"), (35, "Andhra Pradesh", "37"), (36, "Ladakh", "38"),
        };

        /// <summary>
        /// More settings the code reads by name that no later step adds: feature, possible values, selected value.
        /// </summary>
        static readonly (string Feature, string PossibleValues, string SelectedValue)[] Features =
        {
            ("MultiGodown Required", "Yes|No", "No"),
            ("Remark1 Name", "", ""), ("Remark2 Name", "", ""), ("Remark3 Name", "", ""),
            ("Rebate1 Name", "", ""), ("Rebate2 Name", "", ""), ("Rebate3 Name", "", ""),
            ("ItemGroup1 Name", "", ""), ("ItemGroup2 Name", "", ""), ("ItemGroup3 Name", "", ""), ("ItemGroup4 Name", "", ""),
            ("Action On Rate Change", "No|Update with Item Master|Update with Ledger Master", "No"), ("Auto Backup", "Yes|No|Ask", "No"),
            ("All Sale With Zero GST", "Yes|No", "No"), ("Copy and Paste Item Grid Required", "Yes|No", "No"),
            ("Voucher Paste Required", "Yes|No", "No"), ("Default Nature of Final Accounts", "Summarized|Detailed", "Summarized"),
            ("EInvoice Required", "Yes|No", "No"), ("Ledger and Stock Balance Required In Combo", "Yes|No", "No"),
            ("Mode Of Payment Required", "Yes|No", "No"), ("RoundOff TCS Amount", "Yes|No", "No"), ("TCS Value", "", "0"),
            ("Upload File With Sale Voucher", "Yes|No", "No"), ("Name On DSC", "", ""), ("Name of Packing Slip", "", ""),
            ("Print Format for Packing Slip", "", ""),
        };

        /// <summary>
        /// Dapper opens the connection for each call while it is closed, so no explicit Open is
        /// needed.
        /// </summary>
        public void Execute(string connStr)
        {
            // Everything runs inside this try, the probe included, so any failure reaches the
            // caller as one exception that names the class.
            try
            {
                using (IDbConnection db = new SqlConnection(connStr))
                {
                    // A database made before the steps began has the base tables already.
                    try
                    {
                        // Any SqlException here, whether from a missing table or a failed
                        // connection, is taken to mean an empty database; the count itself is
                        // ignored.
                        db.ExecuteScalar<int>("Select count(*) from Businesses");
                        // A Businesses table with any number of rows, none included, skips the
                        // whole step.
                        return;
                    }
                    catch (SqlException) { }
                    // Every table exists before the first insert; with no foreign keys, their
                    // order does not matter.
                    foreach (var table in Tables)
                    {
                        db.Execute(table);
                    }
                    // Businesses.Id is an identity starting at 1, so on the new table this row
                    // gets 1, which is the BusinessId the branch names next.
                    Insert(db, "Businesses", "Name,LegalName,StartDate,EndDate,Status,FreezingUpto", new Models.Business
                    { Name = "Demo Traders", LegalName = "Demo Traders", StartDate = 20220401, EndDate = 20230331, Status = 1, FreezingUpto = 20220331 });
                    // Branch Id "MHO" is the prefix of every seeded id, and State points at
                    // "MHO1", the state inserted next. SmtpPort, SmtpEnableSSL and Status are
                    // listed because they are NOT NULL, so they take the Branch object's defaults.
                    Insert(db, "Branches", "Id,Name,BusinessId,State,SmtpPort,SmtpEnableSSL,Status", new Models.Branch
                    { Id = "MHO", Name = "Head Office", BusinessId = 1, State = "MHO1" });
                    // Maharashtra is seeded outside the array as MHO1 with GST code "27", taking
                    // NumId 1; the array's numbers therefore start at 2. EnteredBy "MHO1" is the
                    // id of the user inserted below.
                    Insert(db, "States", "Id,Name,Alias,GSTCode,Branch_Id,EnteredBy,NumId,Status", new Models.State
                    { Id = "MHO1", Name = "Maharashtra", Alias = "Maharashtra", GSTCode = "27", Branch_Id = "MHO", EnteredBy = "MHO1", NumId = 1 });
                    foreach (var state in States)
                    {
                        // (9, "Rajasthan", "08") becomes Id "MHO9", NumId 9 and GSTCode "08"; the
                        // codes stay text, so leading zeros survive.
                        Insert(db, "States", "Id,Name,Alias,GSTCode,Branch_Id,EnteredBy,NumId,Status", new Models.State
                        { Id = "MHO" + state.Id, Name = state.Name, Alias = state.Name, GSTCode = state.GSTCode, Branch_Id = "MHO", EnteredBy = "MHO1", NumId = state.Id });
                    }
                    // The role and the user share Id MHO1, the value every seeded row carries as
                    // EnteredBy; RoleId ties the user to this role.
                    Insert(db, "Roles", "Id,Name,NumId,Branch_Id,Status", new Models.Role
                    { Id = "MHO1", Name = "Admin", NumId = 1, Branch_Id = "MHO" });
                    // Every permission column is listed because each is NOT NULL. Only id, name,
                    // role, branch and number are set, so the rest take the UserInfo object's
                    // defaults.
                    Insert(db, "UserInfoes", "Id,Name,Password,RoleId,Branch_Id,NumId,Status,AllowModeChange,AllowEdit,AllowDelete,"
                        + "AllowBackDateEntry,LedgerMaster,ItemMaster,Sales,Purchase,Receipt,Payment,JournalVoucher,Contra,StockJournal,"
                        + "OtherVoucher,BulkUpdate,AdministrativeTool,Backup,Export,AccountReport,StockReport,GSTReport,CustomerHistory,"
                        + "SupplierHistory,AgentReport,OutstandingReport,OtherReport,RateChange,Charges,PartyRate,OTPRequiredOnSundry,DiscountChange",
                        new Models.UserInfo { Id = "MHO1", Name = "admin", Password = "admin", RoleId = "MHO1", Branch_Id = "MHO", NumId = 1 });
                    // Holds each group's HierarchyId by group number, so a child can start from
                    // its parent's path. It relies on every parent coming before its children in
                    // LedgerGroups; otherwise paths[group.Under] throws KeyNotFoundException.
                    var paths = new System.Collections.Generic.Dictionary<int, string>();
                    foreach (var group in LedgerGroups)
                    {
                        // A root gets "MHO" plus its number and ";", e.g. "MHO2;". STOCK-IN-HAND
                        // (13, under 2) gets "MHO2;MHO13;", and BROKER (31, under 29, under 23,
                        // under 3) gets "MHO3;MHO23;MHO29;MHO31;".
                        paths[group.Id] = (group.Under == 0 ? "" : paths[group.Under]) + "MHO" + group.Id + ";";
                        // Under becomes the parent's id, or null for a root. Nature is one letter,
                        // to fit the nvarchar(1) column, and IsSystem is set on every seeded
                        // group, while Status and DisplayIndex take the object's defaults.
                        Insert(db, "LedgerGroups", "Id,Name,Alias,Nature,Under,Branch_Id,EnteredBy,NumId,HierarchyId,Status,IsSystem,DisplayIndex", new Models.LedgerGroup
                        {
                            Id = "MHO" + group.Id, Name = group.Name, Alias = group.Name, Nature = group.Nature, Under = group.Under == 0 ? null : "MHO" + group.Under,
                            Branch_Id = "MHO", EnteredBy = "MHO1", NumId = group.Id, HierarchyId = paths[group.Id], IsSystem = true
                        });
                    }
                    foreach (var ledger in Ledgers)
                    {
                        // GroupId is built from the group number, so Round Off with group 10 sits
                        // under "MHO10", EXPENDITURE ACCOUNT (INDIRECT ), and the TCS and TDS
                        // ledgers sit under "MHO26". Ledger ids MHO1 to MHO5 live in their own
                        // table, apart from the group ids that look the same. Text fields are set
                        // to "" rather than null, and the listed NOT NULL numbers and flags take
                        // the Ledger object's defaults.
                        Insert(db, "Ledgers", "Id,GroupId,Name,Alias,Address1,Address2,State_Id,GSTIN,RegStatus,CreditLimit,DueDays,IgnoreNature,BalanceA,BalanceB,"
                            + "Status,Branch_Id,DefaultRebate,DefaultRebat2,DefaultRebat3,DistanceKM,AllowPS,EnteredBy,NumId,TurnOver,IsTDS,MaintainBalanceAdjustment", new Models.Ledger
                        {
                            Id = "MHO" + ledger.Id, GroupId = "MHO" + ledger.Group, Name = ledger.Name, Alias = ledger.Name, Address1 = "", Address2 = "", State_Id = "MHO1",
                            GSTIN = "", RegStatus = "Unregistered", Branch_Id = "MHO", EnteredBy = "MHO1", NumId = ledger.Id
                        });
                    }
                    foreach (var group in VoucherGroups)
                    {
                        // The group id comes from the tuple's Id and the series id from its
                        // Series. They differ only for Sauda, which gets group MHO21 and series
                        // MHO22; group numbers 18 to 20 are never used.
                        Insert(db, "VoucherGroups", "Id,Name,Alias,Branch_Id,EnteredBy,NumId,AccountsBook,InventoryBook,Status", new Models.VoucherGroup
                        {
                            Id = "MHO" + group.Id, Name = group.Name, Alias = group.Name, Branch_Id = "MHO", EnteredBy = "MHO1", NumId = group.Id,
                            AccountsBook = group.AccountsBook, InventoryBook = group.InventoryBook
                        });
                        // Each group gets exactly one series of the same name, linked through
                        // VoucherGroupId. Every series shares Style 2, MinimumWidth 3, Credit and
                        // Default Including Tax, with A and AB set to 1 and B left at its default.
                        // Print format and rate come from the tuple, e.g. Receipt uses "Contra"
                        // and "SaleRate".
                        Insert(db, "VoucherSeries", "Id,Status,Name,Alias,VoucherGroupId,Branch_Id,EnteredBy,NumId,PrintFormat,PrintCopy,Style,Prefix,Postfix,"
                            + "MinimumWidth,AllowExampted,TaxNature,CashCreditNature,RateApplicable,DisplayIndex,A,B,AB", new Models.VoucherSeries
                        {
                            Id = "MHO" + group.Series, Name = group.Name, Alias = group.Name, VoucherGroupId = "MHO" + group.Id, Branch_Id = "MHO", EnteredBy = "MHO1",
                            NumId = group.Series, PrintFormat = group.PrintFormat, PrintCopy = "", Style = 2, Prefix = "", Postfix = "", MinimumWidth = 3,
                            AllowExampted = "Allowed", TaxNature = "Default Including Tax", CashCreditNature = "Credit", RateApplicable = group.Rate, A = 1, AB = 1
                        });
                    }
                    foreach (var feature in Features)
                    {
                        // ControlRooms.Id is an identity, so only the three text columns are
                        // inserted, and rows are numbered in insertion order: this array first,
                        // then the three switches, then stock valuation.
                        Insert(db, "ControlRooms", "Feature,PossibleValues,SelectedValue", new Models.ControlRoom
                        { Feature = feature.Feature, PossibleValues = feature.PossibleValues, SelectedValue = feature.SelectedValue });
                    }
                    foreach (var feature in new[] { "Manual ShipTo Required", "Auto Round Off", "Weight Required" })
                    {
                        // Three more Yes|No switches, each starting at No.
                        Insert(db, "ControlRooms", "Feature,PossibleValues,SelectedValue", new Models.ControlRoom { Feature = feature, PossibleValues = "Yes|No", SelectedValue = "No" });
                    }
                    // Of its two choices, AverageRate is the one selected.
                    Insert(db, "ControlRooms", "Feature,PossibleValues,SelectedValue", new Models.ControlRoom
                    { Feature = "Stock Valuation Method", PossibleValues = "AverageRate|LastPurchaseRate", SelectedValue = "AverageRate" });
                    // The ribbon is built last, on the same connection, once the voucher groups
                    // its buttons filter on exist.
                    Menu(db);
                }
            }
            catch (Exception ex)
            {
                // Only the message is carried over, e.g. "Migration Error M2022012501 : " followed
                // by the server's text; the original exception is not attached as the inner one.
                throw new Exception("Migration Error " + this.GetType().Name + " : " + ex.Message);
            }
        }

        /// <summary>
        /// The ribbon: its tabs and groups, and a button for each screen the client opens from it, under the ids that
        /// the later steps update and move (they add the report groups' tabs and more buttons themselves). Each row
        /// is a text of fields split at '|', in the order its list names.
        /// </summary>
        private static void Menu(IDbConnection db)
        {
            // Id|Name|Alias
            string[] tabs = { "MHO1|tabMaster|Master", "MHO2|tabVoucher|Voucher", "MHO3|tabReport|Report", "MHO4|tabUtility|Utility",
                "MHO5|tabAdministrator|Administrator", "MHO6|tabBackup|Backup" };
            // Id|Name|Alias|Tab
            string[] groups = { "MHO1|grpLedger|Ledger|MHO1", "MHO2|grpItem|Item|MHO1", "MHO3|grpVoucher|Voucher|MHO2", "MHO4|grpReport|Report|MHO3",
                "MHO7|grpFinancialAccounting|Financial Accounting|MHO3", "MHO8|grpGST|GST|MHO3", "MHO9|grpRegister|Register|MHO3",
                "MHO10|grpSauda|Sauda|MHO3", "MHO11|grpStock|Stock|MHO3", "MHO5|grpUtility|Utility|MHO4",
                "MHO12|grpAdministrator|Administrator|MHO5", "MHO6|grpBackup|Backup|MHO6" };
            // Masters, listed by VMasterList: Id|Name|Alias|Group|TableName|DisplayClause|SearchClause|WhereClause|OrderByClause|PageName
            string ledgers = "|Ledgers|Name,Alias,LedgerGroupsName as Group,CitiesName as City,GSTIN|Name,Alias|";
            // Each row has ten fields. The ledgers text supplies TableName, DisplayClause and
            // SearchClause along with their surrounding bars, so a ledger row adds only the where
            // clause, the order and the page. The filters name seeded group ids: MHO20 SUNDRY
            // DEBTORS for customers, MHO23 SUNDRY CREDITORS for suppliers, MHO25 TRANSPORT and
            // MHO30 MILL.
            string[] masters =
            {
                "MHO1|btnLedger|Ledger|MHO1" + ledgers + "Status eq 1|Ledgers.Name|Pag_Ledger",
                "MHO6|btnCustomer|Customer|MHO1" + ledgers + "Ledgers.GroupId eq 'MHO20' and Status eq 1|Ledgers.Name|Pag_Ledger",
                "MHO7|btnSupplier|Supplier|MHO1" + ledgers + "Ledgers.GroupId eq 'MHO23' and Status eq 1|Ledgers.Name|Pag_Ledger",
                "MHO5|btnTransporter|Transporter|MHO1" + ledgers + "Ledgers.GroupId eq 'MHO25' and Status eq 1|Ledgers.Name|Pag_Transporter",
                "MHO9|btnMill|Mill|MHO1" + ledgers + "Ledgers.GroupId eq 'MHO30' and Status eq 1|Ledgers.Name|Pag_Ledger",
                "MHO2|btnLedgerGroup|Ledger Group|MHO1|LedgerGroups|Name,Alias|Name,Alias|Status eq 1|Name|Pag_LedgerGroup",
                "MHO64|btnLedgerClub|Ledger Club|MHO1|LedgerClubs|Name|Name|Status eq 1|Name|Pag_LedgerClub",
                "MHO3|btnCity|City|MHO1|Cities|Name,Alias|Name,Alias|Status eq 1|Name|Pag_City",
                "MHO4|btnState|State|MHO1|States|Name,GSTCode as GST Code|Name|Status eq 1|Name|Pag_State",
                "MHO17|btnCharges|Charges|MHO1|Sundries|Name,Alias|Name,Alias|Status eq 1|Name|Pag_Charges",
                "MHO89|btnChargeSet|Charge Set|MHO1|ChargeSets|Name,Alias|Name,Alias|Status eq 1|Name|Pag_ChargeSet",
                "MHO116|btnTDSHead|TDS Head|MHO1|TDSHeads|Name,Section,Percentage|Name|Status eq 1|TDSHeads.Name|Pag_TDSHead",
                "MHO10|btnItem|Item|MHO2|Items|Name,Alias,HSNCode as HSN,Variant|Name,Alias|Status eq 1|Items.Name|Pag_ItemPaint",
                "MHO11|btnSugarGrades|Sugar Grades|MHO2|Items|Name,Alias,HSNCode as HSN|Name,Alias|Status eq 1|Items.Name|Pag_SugarGrades",
                "MHO12|btnItemGroup|Item Group|MHO2|ItemGroups|Name|Name|Status eq 1|Name|Pag_ItemGroup",
                "MHO13|btnItemGroup2|Item Group 2|MHO2|ItemGroup2|Name|Name|Status eq 1|Name|Pag_ItemGroup2",
                "MHO14|btnItemGroup3|Item Group 3|MHO2|ItemGroup3|Name|Name|Status eq 1|Name|Pag_ItemGroup3",
                "MHO15|btnItemGroup4|Item Group 4|MHO2|ItemGroup4|Name|Name|Status eq 1|Name|Pag_ItemGroup4",
                "MHO65|btnItemClub|Item Club|MHO2|ItemClubs|Name|Name|Status eq 1|Name|Pag_ItemClub",
                "MHO53|btnTaxCategory|Tax Category|MHO2|TaxCategories|Name,Alias|Name,Alias|Status eq 1|Name|Pag_TaxCategory",
                "MHO61|btnPartyRate|Party Rate|MHO2|Discounts|LedgersName as Ledger,ItemsName as Item,Rate|LedgersName,ItemsName|Status eq 1|rec.LedgersName|Pag_Discount",
                "MHO104|btnProduction|Production|MHO2|Productions|ItemsName as Item|ItemsName|Status eq 1|rec.ItemsName|Pag_Production",
                "MHO16|btnContainer|Container|MHO2|Containers|Name|Name|Status eq 1|Name|Pag_Container",
                "MHO49|btnDepartment|Department|MHO2|Departments|Name|Name|Status eq 1|Name|Pag_Department",
                "MHO90|btnBusiness|Business|MHO12|Businesses|Name,StartDate,EndDate|Name|||Pag_Business",
                "MHO50|btnBranch|Branch|MHO12|Branches|Id,Name,GstNumber as GSTIN|Name|Status eq 1|Name|Pag_Branch",
                "MHO51|btnControlRoom|Control Room|MHO12|ControlRooms|Feature,PossibleValues,SelectedValue|Feature|||Pag_ControlRoom",
                "MHO52|btnSeries|Voucher Series|MHO12|VoucherSeries|Name,VoucherGroupsName as Group|Name|VoucherSeries.Status eq 1||Pag_Series",
                "MHO111|btnMenuTab|Menu Tab|MHO12|UIMenuTabs|Name||||Pag_MenuTab", "MHO112|btnMenuGroup|Menu Group|MHO12|UIMenuGroups|Name||||Pag_MenuGroup",
                "MHO114|btnMenuButton|Menu Button|MHO12|MenuButtons|Name,Alias||||Pag_MenuButton",
                "MHO115|btnMetaSetting|Meta Setting|MHO12|MetaSettings|Name,DisplayName||||Pag_MetaSetting",
            };
            // Vouchers, listed by VVoucherList, each of the voucher group its alias names and entered on the page the
            // reports open for that group: Id|Name|Alias|PageName[|WhereClause]
            string[] vouchers =
            {
                "MHO19|btnSale|Sale|Pag_InvoiceM21", "MHO18|btnPurchase|Purchase|Pag_InvoiceM21", "MHO23|btnCreditNote|Credit Note|Pag_InvoiceM21",
                "MHO22|btnDebitNote|Debit Note|Pag_InvoiceM21", "MHO21|btnReceipt|Receipt|Pag_ReceiptPaymentM21", "MHO20|btnPayment|Payment|Pag_ReceiptPaymentM21",
                "MHO24|btnContra|Contra|Pag_Contra", "MHO25|btnJournalVoucher|Journal Voucher|Pag_JournalVoucherM21",
                "MHO67|btnCreditNoteSimple|Credit Note|Pag_DNoteCNote|VoucherGroups.Name eq 'C.Note' and VoucherSeries.Status eq 1 ",
                "MHO66|btnDebitNoteSimple|Debit Note|Pag_DNoteCNote|VoucherGroups.Name eq 'D.Note' and VoucherSeries.Status eq 1 ",
                "MHO27|btnOpeningStock|Opening Stock|Pag_InvoiceM21", "MHO72|btnRCM|RCM|Pag_InvoiceM21",
                "MHO56|btnGSTInward|GST Inward|Pag_GSTInwardOutward", "MHO57|btnGSTOutward|GST Outward|Pag_GSTInwardOutward",
                "MHO76|btnSauda|Sauda|Pag_CrissCrossCaldeZa", "MHO30|btnSaudaDispatch|Sauda|Pag_CrissCrossCaldeZaDispatch",
                "MHO29|btnSupply|Supply|Pag_SupplyVoucher", "MHO62|btnSupplyCrissCross|Supply|Pag_CrissCross3",
                "MHO31|btnSupplySugarDifference|Supply|Pag_SugarDifference", "MHO28|btnSalePaper|Sale|Pag_InvoicePaper",
                "MHO109|btnCoverNote|Cover Note|Pag_CoverNote",
                "MHO84|btnCardRecharge|Card Recharge|Pag_CardRecharge|VoucherSeries.Id eq 'MHO8' and VoucherSeries.Status eq 1 ",
            };
            // Reports, shown by VOblazoReport under their alias: Id|Name|Alias. The later steps move most of them to
            // the groups of their own tabs.
            string[] reports =
            {
                "MHO126|btnReportLedger|Report Ledger", "MHO34|btnCustomerBillwise|Report Customer Billwise", "MHO103|btnCustomerItemWise|Report Customer ItemWise",
                "MHO58|btnSupplierBillwise|Report Supplier Billwise", "MHO118|btnSupplierItemWise|Report Supplier ItemWise",
                "MHO80|btnTotalCommission|Total Commission Report", "MHO105|btnInterestCalculation|Interest Calculation",
                "MHO74|btnCrissCrossLedger|Criss Cross Ledger", "MHO106|btnGroupOutstanding|Group Outstanding", "MHO88|btnOutstanding|Outstanding",
                "MHO97|btnGSTRegister|GST Register", "MHO98|btnTCSSaleRegister| TCS Sale Register", "MHO117|btnTCSPurchaseRegister| TCS Purchase Register",
                "MHO129|btnSaleReport|Sale Report", "MHO100|btnPurchaseReport|Purchase Report", "MHO87|btnDetailedCommission|Detailed Commission Report",
                "MHO102|btnMovedAccount|Moved A/c Summary", "MHO96|btnDayBook|DayBook", "MHO107|btnCashierReport|Cashier Report",
                "MHO119|btnCashSaleByMobile|Cash Sale By Mobile", "MHO113|btnDispatchReport|Dispatch Report",
                "MHO101|btnBrandSaudaPending|Brand Sauda Pending", "MHO95|btnPartySaudaPending|Party Sauda Pending",
                "MHO45|btnPurchasePendingDispatch|Purchase Pending Dispatch", "MHO46|btnSalePendingDispatch|Sale Pending Dispatch", "MHO81|btnStock|Stock",
                "MHO78|btnCrissCrossOutstanding|Criss Cross Outstanding", "MHO79|btnPaymentCollectorOutstanding|Payment Collector Outstanding",
                "MHO94|btnSalesManDetails|Sales Man Details", "MHO123|btnParchaNakal|Parcha Nakal", "MHO63|btnDOReport|DO Report",
                "MHO35|btnOpeningTrial|OpeningTrial", "MHO42|btnStandardTrial|StandardTrial", "MHO85|btnProfitLoss|Profit/Loss",
                "MHO86|btnBalanceSheet|Balance Sheet", "MHO40|btnGroupLedger|Group Ledger", "MHO39|btnItemLedger|ItemLedger",
                "MHO33|btnReceiptSummary|Receipt Summary", "MHO32|btnDetailReceipt|Detail Receipt",
                "MHO75|btnMelvaVio|MelvaVio", "MHO55|btnKantaReport|Kanta Report",
            };
            // Utilities: the backups by their alias, the others' pages built without arguments: Id|Name|Alias|Group|PageName
            string[] utilities =
            {
                "MHO47|btnContinuousPrinting|Continuous Printing|MHO5|Pag_ContinuousPrinting", "MHO91|btnPaymentReminder|Payment Reminder|MHO5|Pag_PaymentReminder",
                "MHO68|btnEnvelope|Envelope|MHO5|Pag_Envelope", "MHO54|btnTally|Tally|MHO5|Pag_TallyConnection",
                "MHO125|btnTallyImport|Tally Import|MHO5|Pag_TallyConnection", "MHO108|btnChangePassword|Change Password|MHO12|Pag_ChangePassword",
                "MHO73|btnBackup|Backup|MHO6|", "MHO83|btnEmailBackup|Email Backup|MHO6|", "MHO82|btnCloudBackup|Cloud Backup|MHO6|",
            };
            // One counter runs through tabs, groups and buttons, so their DisplayIndex values
            // never overlap.
            int index = 0;
            foreach (var row in tabs)
            {
                // Split keeps empty fields, so "a||b" yields three fields and the positions hold;
                // a row with too few fields throws IndexOutOfRangeException.
                var f = row.Split('|');
                // Tabs take DisplayIndex 1 to 6. NumId is the number after the three-letter
                // prefix, so "MHO4" gives 4, and any id not of the form "MHO" plus digits makes
                // int.Parse throw.
                Insert(db, "UIMenuTabs", "Id,Name,Alias,DisplayIndex,NumId,Branch_Id,Status", new Models.UIMenuTab
                { Id = f[0], Name = f[1], Alias = f[2], DisplayIndex = ++index, NumId = int.Parse(f[0].Substring(3)), Branch_Id = "MHO" });
            }
            foreach (var row in groups)
            {
                var f = row.Split('|');
                // Groups continue at DisplayIndex 7 to 18 in list order, not id order, so
                // grpUtility (MHO5) comes after grpStock (MHO11). UiMenuTabId names one of the tab
                // ids above.
                Insert(db, "UIMenuGroups", "Id,Name,Alias,UiMenuTabId,DisplayIndex,NumId,Branch_Id,Status", new Models.UIMenuGroup
                { Id = f[0], Name = f[1], Alias = f[2], UiMenuTabId = f[3], DisplayIndex = ++index, NumId = int.Parse(f[0].Substring(3)), Branch_Id = "MHO" });
            }
            // Buttons of all four kinds are collected first, so the fields they share are filled
            // in a single pass below.
            var buttons = new System.Collections.Generic.List<Models.MenuButton>();
            foreach (var row in masters)
            {
                var f = row.Split('|');
                // Master rows map their ten fields by position; an empty WhereClause or
                // OrderByClause, as for Business and Control Room, stays an empty string.
                buttons.Add(new Models.MenuButton
                {
                    Id = f[0], Name = f[1], Alias = f[2], UiMenuGroupId = f[3], Nature = "Master", TableName = f[4], DisplayClause = f[5], SearchClause = f[6],
                    WhereClause = f[7], OrderByClause = f[8], PageName = f[9]
                });
            }
            foreach (var row in vouchers)
            {
                var f = row.Split('|');
                // Without a fifth field, the filter is built from the alias:
                // "MHO19|btnSale|Sale|Pag_InvoiceM21" gives "VoucherGroups.Name eq 'Sale' and
                // VoucherSeries.Status eq 1 ". Every alias left to this default names a voucher
                // group seeded by Execute. The C.Note, D.Note and Card Recharge rows carry their
                // own filter.
                buttons.Add(new Models.MenuButton
                {
                    Id = f[0], Name = f[1], Alias = f[2], UiMenuGroupId = "MHO3", Nature = "Transaction", TableName = "Vouchers",
                    DisplayClause = "VoucherGroupsName as Type, VoucherDateV as Date,  FormatedNumber as Invoice Number,VoucherSeriesName as Name,BillToName as Bill To,Amount",
                    SearchClause = "FormatedNumber", WhereClause = f.Length > 4 ? f[4] : "VoucherGroups.Name eq '" + f[2] + "' and VoucherSeries.Status eq 1 ",
                    OrderByClause = "VoucherDate,Number", PageName = f[3]
                });
            }
            foreach (var row in reports)
            {
                var f = row.Split('|');
                // Every report opens the same page and table and sits in group MHO4. Only these
                // buttons get a size and image here, "S" and report.png.
                buttons.Add(new Models.MenuButton
                { Id = f[0], Name = f[1], Alias = f[2], Size = "S", Image = "report.png", UiMenuGroupId = "MHO4", Nature = "Report", TableName = "AccountsBooks", PageName = "Pag_ReportLedger" });
            }
            foreach (var row in utilities)
            {
                var f = row.Split('|');
                // Backup rows end with a bar, so f[4] exists and PageName is "". Change Password
                // goes to MHO12, the Administrator group, and the backups go to MHO6.
                buttons.Add(new Models.MenuButton { Id = f[0], Name = f[1], Alias = f[2], UiMenuGroupId = f[3], Nature = "Utility", TableName = "AccountsBooks", PageName = f[4] });
            }
            foreach (var button in buttons)
            {
                // Buttons other than reports default to the large size "L".
                button.Size = button.Size ?? "L";
                // After 6 tabs and 12 groups the counter stands at 18, so the first button gets
                // 190 and each later one 10 more, in the order masters, vouchers, reports,
                // utilities.
                button.DisplayIndex = ++index * 10;
                // "MHO116" gives NumId 116, so ids must stay "MHO" followed by digits here too.
                button.NumId = int.Parse(button.Id.Substring(3));
                button.Branch_Id = "MHO";
                // SelectClause and Setting are listed but never set here, so they take whatever
                // the MenuButton object holds, as does Status.
                Insert(db, "MenuButtons", "Id,Name,Alias,Size,Image,TableName,UiMenuGroupId,Nature,SelectClause,DisplayClause,SearchClause,WhereClause,"
                    + "OrderByClause,PageName,Setting,DisplayIndex,NumId,Branch_Id,Status", button);
            }
        }

        /// <summary>
        /// Inserts the named columns of one row, each value taken from the property of that name.
        /// </summary>
        private static void Insert(IDbConnection db, string table, string columns, object row)
        {
            // Columns "Feature,PossibleValues,SelectedValue" give "Insert into
            // ControlRooms(Feature,PossibleValues,SelectedValue)
            // Values(@Feature,@PossibleValues,@SelectedValue)". Each listed name must be a
            // property of row for Dapper to bind it, and unlisted columns get their default or
            // NULL.
            db.Execute("Insert into " + table + "(" + columns + ") Values(@" + columns.Replace(",", ",@") + ")", row);
        }
    }
}
