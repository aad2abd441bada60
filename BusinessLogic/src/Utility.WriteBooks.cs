/*
 * Turns a voucher or a ledger's opening balances into Orders rows, stock book rows, accounts book
 * rows and adjustments, and adds helpers for yyyyMMdd integers, GSTIN check characters and
 * per-request connection strings. WriteOrder deletes and reinserts the voucher's Orders rows on
 * the caller's connection and transaction. WriteStockBook, WriteAccountBookOpening and the
 * adjustment builders return lists and leave saving to the caller. Each builder chooses its rows
 * by the voucher group's Name or its InventoryBook and AccountsBook flags, numbers them with a
 * running Serial, and builds string Ids from the voucher or ledger id, the serial and, for stock
 * rows, the godown. GetDbConnectionString uses DecryptString and GetDbServer to locate the
 * database file named in a request header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using BusinessLogic.Models;
using RestSharp;
using Newtonsoft.Json;
using Zen.Barcode;
using System.Web.Hosting;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic
{
    public static partial class Utility
    {
        /// <summary>
        /// Rebuilds the Orders rows of one voucher. Unless isNew is set, it first deletes every
        /// Orders row with this VoucherId, then builds new rows from the voucher group and inserts
        /// them one at a time. A voucher whose group matches none of the branches ends with its old
        /// rows deleted and none inserted. Every command passes scope, so rolling back that
        /// transaction undoes both the delete and the inserts.
        /// </summary>
        public static void WriteOrder(System.Data.IDbConnection conn, Voucher voucher,bool isNew = false,System.Data.IDbTransaction scope = null)
        {
            List<Order> orders= new List<Order>();

            // isNew skips the delete because a voucher saved for the first time has no rows yet;
            // passing true for an existing voucher leaves its old rows in place next to the new
            // ones.
            if (!isNew) {
                conn.Execute("Delete from Orders where VoucherId = @VoucherId", new { VoucherId = voucher.Id }, scope);
            }

            // Each meta line gets one Serial, which its P and S rows share; the "|P|" or "|S|" in
            // the Id tells them apart. For example, voucher "V1" with two lines gives V1|P|1,
            // V1|S|1, V1|P|2 and V1|S|2.
            int Serial = 1;
            // Only Sauda vouchers with IsDirect equal to 0 take this branch; a Sauda voucher with
            // any other IsDirect value matches none of the later names and gets no orders.
            if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Sauda" && voucher.IsDirect ==0)
            {
                foreach (var vm in voucher.Metas)
                {
                    // Purchase side: a P row on the voucher's own ledger at Rate, with positive
                    // weight and quantity. It is skipped when the voucher has no ledger.
                    if (!string.IsNullOrEmpty(voucher.Ledger_Id))
                    {
                        orders.Add(
                            new Order()
                            {
                                Id = voucher.Id + "|P|" + Serial.ToString(),
                                Serial = Serial,
                                Remark = voucher.Narration,
                                Type = "P",
                                VoucherId = voucher.Id,
                                RVoucherId = voucher.Id,
                                Ledger_Id = voucher.Ledger_Id,
                                ItemId = vm.ItemId,
                                Weight = vm.Weight,
                                Quantity = vm.Quantity,
                                Rate = vm.Rate
                            }
                            );
                    }

                    // Sale side: an S row on the line's own ledger at Rate2. A line can produce
                    // both rows, one of them, or none.
                    if (!string.IsNullOrEmpty(vm.Ledger_Id))
                    {
                        orders.Add(
                            new Order()
                            {
                                Id = voucher.Id + "|S|" + Serial.ToString(),
                                Serial = Serial,
                                Remark = voucher.Narration,
                                Type = "S",
                                VoucherId = voucher.Id,
                                RVoucherId = voucher.Id,
                                Ledger_Id = vm.Ledger_Id,
                                ItemId = vm.ItemId,
                                Weight = vm.Weight,
                                Quantity = vm.Quantity,
                                Rate = vm.Rate2
                            }
                            );
                    }
                    // Serial advances even when neither row was added, so a line that was skipped
                    // leaves a gap in the serials.
                    Serial++;
                }


                // The clearing rows are added after the loop, so they take the next free Serial,
                // for example 3 after two lines. ItemId comes from the first meta, and the fixed
                // weight and quantity of -10000 and rate of 10000 are written as they stand.
                if (voucher.ClearPurchaseSauda ==1)
                {
                    orders.Add(
                        new Order()
                        {
                            Id = voucher.Id + "|P|" + Serial.ToString(),
                            Serial = Serial,
                            Remark = voucher.Narration,
                            Type = "P",
                            VoucherId = voucher.Id,
                            RVoucherId = voucher.Id,
                            Ledger_Id = voucher.Ledger_Id,
                            ItemId = voucher.Metas.FirstOrDefault().ItemId,
                            Weight = -10000,
                            Quantity = -10000,
                            Rate = 10000
                        }
                        );
                }
                // Same as the purchase clearing row, but an S row on the first meta's ledger. When
                // both clear flags are 1, the two rows share a serial and differ only by P or S in
                // the Id.
                if (voucher.ClearSaleSauda == 1)
                {
                    orders.Add(
                        new Order()
                        {
                            Id = voucher.Id + "|S|" + Serial.ToString(),
                            Serial = Serial,
                            Remark = voucher.Narration,
                            Type = "S",
                            VoucherId = voucher.Id,
                            RVoucherId = voucher.Id,
                            Ledger_Id = voucher.Metas.FirstOrDefault().Ledger_Id,
                            ItemId = voucher.Metas.FirstOrDefault().ItemId,
                            Weight = -10000,
                            Quantity = -10000,
                            Rate = 10000
                        }
                        );
                }
            }

            else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Supply")
            {
                // Supply lines are stored with negated weight and quantity. RVoucherId holds
                // OrderId for the purchase row and OrderId2 for the sale row instead of this
                // voucher's id.
                foreach (var vm in voucher.Metas)
                {
                    if (!string.IsNullOrEmpty(voucher.Ledger_Id))
                    {
                        orders.Add(
                            new Order()
                            {
                                Id = voucher.Id + "|P|" + Serial.ToString(),
                                Serial = Serial,
                                Remark = voucher.Narration,
                                Type = "P",
                                VoucherId = voucher.Id,
                                RVoucherId = voucher.OrderId,
                                Ledger_Id = voucher.Ledger_Id,
                                ItemId = vm.ItemId,
                                Weight = -1 * vm.Weight,
                                Quantity = -1 * vm.Quantity,
                                Rate = vm.Rate
                            }
                            );
                    }

                    if (!string.IsNullOrEmpty(vm.Ledger_Id))
                    {
                        orders.Add(
                            new Order()
                            {
                                Id = voucher.Id + "|S|" + Serial.ToString(),
                                Serial = Serial,
                                Remark = voucher.Narration,
                                Type = "S",
                                VoucherId = voucher.Id,
                                RVoucherId = voucher.OrderId2,
                                Ledger_Id = vm.Ledger_Id,
                                ItemId = vm.ItemId,
                                Weight = -1 * vm.Weight,
                                Quantity = -1 * vm.Quantity,
                                Rate = vm.Rate2
                            }
                            );
                    }
                    Serial++;
                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Sale")
            {
                // Sale vouchers give only S rows, on the voucher's ledger at Rate, with negated
                // amounts and RVoucherId set to OrderId2.
                foreach (var vm in voucher.Metas)
                {
                    if (!string.IsNullOrEmpty(voucher.Ledger_Id))
                    {
                        orders.Add(
                            new Order()
                            {
                                Id = voucher.Id + "|S|" + Serial.ToString(),
                                Serial = Serial,
                                Remark = voucher.Narration,
                                Type = "S",
                                VoucherId = voucher.Id,
                                RVoucherId = voucher.OrderId2,
                                Ledger_Id = voucher.Ledger_Id,
                                ItemId = vm.ItemId,
                                Weight = -1 * vm.Weight,
                                Quantity = -1 * vm.Quantity,
                                Rate = vm.Rate
                            }
                            );
                    }
                    Serial++;
                }
            }

            else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Purchase")
            {
                // Purchase vouchers mirror Sale: only P rows, with negated amounts and RVoucherId
                // set to OrderId.
                foreach (var vm in voucher.Metas)
                {
                    if (!string.IsNullOrEmpty(voucher.Ledger_Id))
                    {
                        orders.Add(
                            new Order()
                            {
                                Id = voucher.Id + "|P|" + Serial.ToString(),
                                Serial = Serial,
                                Remark = voucher.Narration,
                                Type = "P",
                                VoucherId = voucher.Id,
                                RVoucherId = voucher.OrderId,
                                Ledger_Id = voucher.Ledger_Id,
                                ItemId = vm.ItemId,
                                Weight = -1 * vm.Weight,
                                Quantity = -1 * vm.Quantity,
                                Rate = vm.Rate
                            }
                            );
                    }
                    Serial++;
                }
            }



            // Dapper fills the @ parameters from the Order's properties by name. Each row is a
            // separate command on the same transaction.
            foreach(var o in orders)
            {
                conn.Execute("Insert into Orders(Id,ItemId,Ledger_Id,Quantity,RVoucherId,Rate,Remark,Serial,Type,VoucherId,Weight) values (@Id,@ItemId,@Ledger_Id,@Quantity,@RVoucherId,@Rate,@Remark,@Serial,@Type,@VoucherId,@Weight)",o, scope );
            }



        }
        /// <summary>
        /// Builds the stock book rows for a voucher and returns them without touching the database.
        /// The branches are tried in order, so the two job-work names take priority over the
        /// InventoryBook flags, and InventoryBook 1 with AccountsBook 0 is handled before the
        /// general InventoryBook 1 case. Every row copies the series' A, B and AB flags and turns a
        /// null remark or empty batch number into "". The final loop sets each row's Id and
        /// VoucherId.
        /// </summary>
        public static List<StocksBook> WriteStockBook(Voucher voucher,System.Data.IDbTransaction scope = null)
        {
           List<StocksBook>  stocksBooks = new List<StocksBook>();

            // Each line moves stock out of its own godown (negative weight, quantity and amount)
            // and into the godown held in voucher.Ledger_Id (positive), with both rows under the
            // same Serial.
            if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Job Work Issue")
            {
                int Serial = 1;
                foreach (var vm in voucher.Metas)
                {
                    // "-Main-" in either ledger field is replaced with null on the caller's own
                    // voucher, so anything that reads the voucher later sees null. A row whose
                    // GodownId ends up null gets an Id without the godown suffix.
                    if (voucher.Ledger_Id == "-Main-" || voucher.Ledger_Id == "-Main-") {
                        voucher.Ledger_Id = null;
                    }
                    if (voucher.LedgerId2 == "-Main-")
                    {
                        voucher.LedgerId2 = null;
                    }
                    stocksBooks
                        .Add(new StocksBook() {
                            Serial = Serial,
                            A=voucher.VoucherSeriesNav.A,
                            B=voucher.VoucherSeriesNav.B,
                            AB=voucher.VoucherSeriesNav.AB,
                            ItemId = vm.ItemId,
                            Weight = -1 * vm.Weight,
                            Quantity = -1 * (vm.StockQuantity),
                            Amount = -1*vm.TaxableAmount,
                            GodownId = vm.GodownLedger_Id,
                            BatchNo = string.IsNullOrEmpty(vm.BatchNo) ? "" : vm.BatchNo,
                            Remark1=vm.Remark ?? "",
                            Remark2=vm.Remark2 ?? "",
                            Remark3=vm.Remark3 ?? ""
                        });
                    stocksBooks
                         .Add(new StocksBook()
                         {
                             Serial = Serial,
                             A = voucher.VoucherSeriesNav.A,
                             B = voucher.VoucherSeriesNav.B,
                             AB = voucher.VoucherSeriesNav.AB,
                             ItemId = vm.ItemId,
                             Weight = vm.Weight,
                             Quantity = vm.StockQuantity,
                             Amount = vm.TaxableAmount,
                             GodownId = voucher.Ledger_Id,
                             BatchNo = string.IsNullOrEmpty(vm.BatchNo) ? "" : vm.BatchNo,
                             Remark1 = vm.Remark ?? "",
                             Remark2 = vm.Remark2 ?? "",
                             Remark3 = vm.Remark3 ?? ""
                         });
                    Serial++;
                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Job Work Received")
            {
                // Job Work Received reverses Issue: stock goes into the line's godown as a
                // positive row and out of voucher.Ledger_Id as a negative row.
                int Serial = 1;
                foreach (var vm in voucher.Metas)
                {
                    if (voucher.Ledger_Id == "-Main-" || voucher.Ledger_Id == "-Main-") {
                        voucher.Ledger_Id = null;
                    }
                    if (voucher.LedgerId2 == "-Main-")
                    {
                        voucher.LedgerId2 = null;
                    }
                    stocksBooks
                        .Add(new StocksBook()
                        {
                            Serial = Serial,
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            ItemId = vm.ItemId,
                            Weight = vm.Weight,
                            Quantity =  vm.StockQuantity,
                            Amount = vm.TaxableAmount,
                            GodownId = vm.GodownLedger_Id,
                            BatchNo = string.IsNullOrEmpty(vm.BatchNo) ? "" : vm.BatchNo,
                            Remark1 = vm.Remark ?? "",
                            Remark2 = vm.Remark2 ?? "",
                            Remark3 = vm.Remark3 ?? ""
                        });
                    stocksBooks
                         .Add(new StocksBook()
                         {
                             Serial = Serial,
                             A = voucher.VoucherSeriesNav.A,
                             B = voucher.VoucherSeriesNav.B,
                             AB = voucher.VoucherSeriesNav.AB,
                             ItemId = vm.ItemId,
                             Weight =   -1*vm.Weight,
                             Quantity =  -1*vm.StockQuantity,
                             Amount = -1*vm.TaxableAmount,
                             GodownId = voucher.Ledger_Id,
                             BatchNo = string.IsNullOrEmpty(vm.BatchNo) ? "" : vm.BatchNo,
                             Remark1 = vm.Remark ?? "",
                             Remark2 = vm.Remark2 ?? "",
                             Remark3 = vm.Remark3 ?? ""
                         });
                    Serial++;
                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.InventoryBook == -1)
            {
                // InventoryBook -1 gives one outgoing row per line, taken from the line's own
                // godown.
                int Serial = 1;
                foreach (var vm in voucher.Metas)
                {
                    if (voucher.Ledger_Id == "-Main-" || voucher.Ledger_Id == "-Main-") {
                        voucher.Ledger_Id = null;
                    }
                    if (voucher.LedgerId2 == "-Main-")
                    {
                        voucher.LedgerId2 = null;
                    }
                    stocksBooks
                        .Add(new StocksBook()
                        {
                            Serial = Serial,
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            ItemId = vm.ItemId,
                            Weight = -1*vm.Weight,
                            Quantity = -1*(vm.StockQuantity),
                            Amount = -1* vm.TaxableAmount,
                            GodownId = vm.GodownLedger_Id,
                            BatchNo = string.IsNullOrEmpty(vm.BatchNo) ? "" : vm.BatchNo,
                            Remark1 = vm.Remark ?? "",
                            Remark2 = vm.Remark2 ?? "",
                            Remark3 = vm.Remark3 ?? ""
                        });
                    
                    Serial++;
                }
            }


            else if (voucher.VoucherSeriesNav.VoucherGroupNav.AccountsBook == 0 && voucher.VoucherSeriesNav.VoucherGroupNav.InventoryBook == 1){
                // With InventoryBook 1 and AccountsBook 0, every line comes in at
                // voucher.Ledger_Id, whatever godown the line names.
                int Serial = 1;
                foreach (var vm in voucher.Metas)
                {
                    if (voucher.Ledger_Id == "-Main-") {
                        voucher.Ledger_Id = null;
                    }
                    if (voucher.LedgerId2 == "-Main-") {
                        voucher.LedgerId2 = null;
                    }
                    stocksBooks
                        .Add(new StocksBook()
                        {
                            Serial = Serial,
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            ItemId = vm.ItemId,
                            Weight =  vm.Weight,
                            Quantity = (vm.StockQuantity),
                            Amount =  vm.TaxableAmount,
                            GodownId = voucher.Ledger_Id,
                            BatchNo = string.IsNullOrEmpty(vm.BatchNo) ? "" : vm.BatchNo,
                            Remark1 = vm.Remark ?? "",
                            Remark2 = vm.Remark2 ?? "",
                            Remark3 = vm.Remark3 ?? ""
                        });
                    
                        Serial++;
                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.InventoryBook == 1)
            {
                // Other InventoryBook 1 groups bring stock in line by line at each line's own
                // godown.
                int Serial = 1;
                foreach (var vm in voucher.Metas)
                {
                    if (voucher.Ledger_Id == "-Main-") {
                        voucher.Ledger_Id = null;
                    }
                    if (voucher.LedgerId2 == "-Main-")
                    {
                        voucher.LedgerId2 = null;
                    }
                    stocksBooks
                        .Add(new StocksBook()
                        {
                            Serial = Serial,
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            ItemId = vm.ItemId,
                            Weight = vm.Weight,
                            Quantity = (vm.StockQuantity),
                            Amount = vm.TaxableAmount,
                            GodownId = vm.GodownLedger_Id,
                            BatchNo = string.IsNullOrEmpty(vm.BatchNo) ? "" : vm.BatchNo,
                            Remark1 = vm.Remark ?? "",
                            Remark2 = vm.Remark2 ?? "",
                            Remark3 = vm.Remark3 ?? ""
                        });

                    Serial++;
                }
            }

            else if (voucher.VoucherSeriesNav.VoucherGroupNav.InventoryBook == 2)
            {
                // InventoryBook 2 splits lines by grid. Grid 1 lines leave voucher.Ledger_Id and
                // every other line arrives at LedgerId2, one row per line.
                int Serial = 1;
                foreach (var vm in voucher.Metas)
                {
                    if (voucher.Ledger_Id == "-Main-") {
                        voucher.Ledger_Id = null;
                    }
                    if (voucher.LedgerId2 == "-Main-")
                    {
                        voucher.LedgerId2 = null;
                    }
                    if (vm.GridNumber == 1)
                    {
                        stocksBooks
                            .Add(new StocksBook()
                            {
                                Serial = Serial,
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                ItemId = vm.ItemId,
                                Weight = -1* vm.Weight,
                                Quantity = -1 *(vm.StockQuantity),
                                Amount = -1* vm.TaxableAmount,
                                GodownId = voucher.Ledger_Id,
                                BatchNo = string.IsNullOrEmpty(vm.BatchNo) ? "" : vm.BatchNo,
                                Remark1 = vm.Remark ?? "",
                                Remark2 = vm.Remark2 ?? "",
                                Remark3 = vm.Remark3 ?? ""
                            });
                    }
                    else
                    {
                        stocksBooks
                             .Add(new StocksBook()
                             {
                                 Serial = Serial,
                                 A = voucher.VoucherSeriesNav.A,
                                 B = voucher.VoucherSeriesNav.B,
                                 AB = voucher.VoucherSeriesNav.AB,
                                 ItemId = vm.ItemId,
                                 Weight = vm.Weight,
                                 Quantity = (vm.StockQuantity),
                                 Amount = vm.TaxableAmount,
                                 GodownId = voucher.LedgerId2,
                                 BatchNo = string.IsNullOrEmpty(vm.BatchNo) ? "" : vm.BatchNo,
                                 Remark1 = vm.Remark ?? "",
                                 Remark2 = vm.Remark2 ?? "",
                                 Remark3 = vm.Remark3 ?? ""
                             });
                    }
                    Serial++;
                }
            }

            // Id is "V|" + voucher id + "|" + serial, with "|" + godown added when one is set. For
            // example, voucher "V7", serial 2 and godown "G1" give V|V7|2|G1. The two job-work
            // rows of a line share a serial, so only this suffix tells them apart.
            foreach (var stocksBook in stocksBooks)
            {
                stocksBook.VoucherId = voucher.Id;
                if (string.IsNullOrEmpty(stocksBook.GodownId)){
                    stocksBook.Id = "V|" + voucher.Id + "|" + stocksBook.Serial.ToString();
                }
                else {
                    stocksBook.Id = "V|" + voucher.Id + "|" + stocksBook.Serial.ToString() + "|" + stocksBook.GodownId;
                }
            }
            return stocksBooks;
        }
       
        /// <summary>
        /// Loads what the four-argument WriteAccountBook overload needs and returns that overload's
        /// result. If the voucher's series is not loaded, it reads the series and then its group.
        /// Every ledger becomes a LedgerIndex whose Id and LedgerId both equal the ledger id. Tax
        /// categories, TDS heads and sundries are linked to these and reach the overload only
        /// through the items and footers.
        /// </summary>
        public static List<AccountsBook> WriteAccountBook(System.Data.IDbConnection conn, Voucher voucher, System.Data.IDbTransaction scope = null)
        {
            if (voucher.VoucherSeriesNav == null)
            {
                voucher.VoucherSeriesNav = conn.Query<VoucherSeries>("Select * from VoucherSeries where Id = @Id", new { Id = voucher.VoucherSeriesId }, scope).FirstOrDefault();
                voucher.VoucherSeriesNav.VoucherGroupNav = conn.Query<VoucherGroup>("Select * from VoucherGroups where Id = @Id", new { Id = voucher.VoucherSeriesNav.VoucherGroupId }, scope).FirstOrDefault();
            }
            var ledgers = conn.Query<Ledger>("Select * from Ledgers", null, scope).ToList();
            var indexes = ledgers.Select(o => new LedgerIndex { Id = o.Id, LedgerId = o.Id, LedgerNav = o }).ToList();
            // The lookup scans the list and returns null for an unknown or null id, so a ledger id
            // that is not set leaves the matching navigation null.
            Func<string, LedgerIndex> index = id => indexes.FirstOrDefault(o => o.Id == id);
            var taxCategories = conn.Query<TaxCategory>("Select * from TaxCategories", null, scope).ToList();
            foreach (var t in taxCategories)
            {
                t.PurLedgerIndexNav = index(t.PurLedgerId); t.SaleLedgerIndexNav = index(t.SaleLedgerId);
                t.CInLedgerIndexNav = index(t.CInLedgerId); t.SInLedgerIndexNav = index(t.SInLedgerId); t.IInLedgerIndexNav = index(t.IInLedgerId);
                t.COutLedgerIndexNav = index(t.COutLedgerId); t.SOutLedgerIndexNav = index(t.SOutLedgerId); t.IOutLedgerIndexNav = index(t.IOutLedgerId);
            }
            var items = new List<Item>();
            // Runs one query per distinct non-empty item id. An item that is no longer in the
            // table is skipped rather than causing a failure.
            foreach (var itemId in voucher.Metas.Select(o => o.ItemId).Where(o => !string.IsNullOrEmpty(o)).Distinct())
            {
                var item = conn.Query<Item>("Select * from Items where Id = @Id", new { Id = itemId }, scope).FirstOrDefault();
                if (item == null) continue;
                item.TaxCategoryNav = taxCategories.FirstOrDefault(o => o.Id == item.TaxCategoryId);
                items.Add(item);
            }
            var tdsHeads = conn.Query<TDSHead>("Select * from TDSHeads", null, scope).ToList();
            // Each TDS head gets its ledger index before the sundries below take references to the
            // heads.
            tdsHeads.ForEach(o => o.LedgerIndexNav = index(o.Ledger_Id));
            var sundries = conn.Query<Sundry>("Select * from Sundries", null, scope).ToList();
            foreach (var s in sundries)
            {
                s.LedgerNav = ledgers.FirstOrDefault(o => o.Id == s.Ledger_Id);
                s.TDSHeadNav = tdsHeads.FirstOrDefault(o => o.Id == s.TDSHead_Id);
            }
            // Footers that already have a SundryNav keep it; only the others are looked up by
            // Sundry_Id.
            foreach (var footer in voucher.Footers.Where(o => o.SundryNav == null))
            {
                footer.SundryNav = sundries.FirstOrDefault(o => o.Id == footer.Sundry_Id);
            }
            return WriteAccountBook(voucher, items, ledgers, indexes);
        }

        /// <summary>
        /// Creates the opening accounts rows for a ledger. There are up to three: balance A with
        /// A=1, balance B with B=1, and their sum with AB=1. Each is rounded to two places and
        /// skipped when zero.
        /// </summary>
        public static List<AccountsBook> WriteAccountBookOpening(System.Data.IDbConnection conn,Ledger ledger)
        {
            var accountsBooks = new List<AccountsBook>();
            // Only the first Businesses row is read; its StartDate sets the date of every row.
            var business= conn.Query<Business>("Select * from Businesses").FirstOrDefault();
            if (ledger.BalanceA != 0)
            {
                // Dated turns StartDate, a yyyyMMdd int, into a DateTime, steps back one day and
                // packs it again as yyyyMMdd, so the opening falls before any entry dated on the
                // start day.
                accountsBooks.Add(new AccountsBook()
                {
                    Serial = 1,
                    Amount = (ledger.BalanceA).Round(2),
                    Dated = int.Parse(business.StartDate.ToDate().AddDays(-1).ToString("yyyyMMdd")),
                    ReferenceNumber="",
                    A =1
                });
            }
            if (ledger.BalanceB != 0)
            {
                accountsBooks.Add(new AccountsBook()
                {
                    Serial = 2,
                    Amount = (ledger.BalanceB).Round(2),
                    Dated = int.Parse(business.StartDate.ToDate().AddDays(-1).ToString("yyyyMMdd")),
                    ReferenceNumber="",
                    B=1
                });
            }
            if (ledger.BalanceA+ledger.BalanceB != 0)
            {
                accountsBooks.Add(new AccountsBook()
                {
                    Serial = 3,
                   
                    Amount = (ledger.BalanceA+ledger.BalanceB).Round(2),
                    Dated = int.Parse(business.StartDate.ToDate().AddDays(-1).ToString("yyyyMMdd")),
                    ReferenceNumber = "",
                    AB =1
                });
            }

            // Serials are reassigned afterwards so they run without gaps. With BalanceA 0 and
            // BalanceB 50, the B row becomes serial 1 (Id L|ledger|1) and the AB row serial 2.
            // With A at 100 and B at -100 the sum is 0, so only the A and B rows appear.
            int Serial = 1;
            foreach (var accountsBook in accountsBooks)
            {
                accountsBook.Ledger_Id = ledger.Id;
                accountsBook.Serial = Serial++;
                accountsBook.Id = "L|" + ledger.Id + "|" + accountsBook.Serial.ToString();
            }
            return accountsBooks;
        }

        /// <summary>
        /// Brings the ledger's opening adjustments in line with its balances and returns the same
        /// list it changed. For each side it sums the adjustments flagged A (or B). When that sum
        /// differs from the balance, it removes every adjustment with that flag, whatever its
        /// Voucher_Id, and adds one opening row for the full balance. For example, A rows totalling
        /// 80 against a BalanceA of 100 are replaced by one row L|ledger|A|1 for 100; if they total
        /// 100, nothing changes.
        /// </summary>
        public static List<Adjustment> WriteAdjustmentOpening(System.Data.IDbConnection conn,Ledger ledger)
        {
            var business = conn.Query<Business>("Select * from Businesses").FirstOrDefault();
            // The nullable cast with ?? 0 gives 0 when no adjustment has the flag.
            decimal BalanceA = ledger.Adjustments.Where(o => o.A == 1).Sum(o => (decimal?)o.Amount) ?? 0;
            decimal BalanceB = ledger.Adjustments.Where(o => o.B == 1).Sum(o => (decimal?)o.Amount) ?? 0;
            if (ledger.BalanceA != BalanceA)
            {
                ledger.Adjustments.RemoveAll(o => o.A == 1);
                var x = new Adjustment()
                {
                    LedgerId = ledger.Id,
                    Serial = 1,
                    RecordNumber = 1,
                    ReffNo = "Opening",
                    Id = "L|" + ledger.Id + "|A|1",
                    A = 1,
                    AB = 1,
                    B = 0,
                    Amount = ledger.BalanceA,
                    Dated = int.Parse(business.StartDate.ToDate().AddDays(-1).ToString("yyyyMMdd")),
                    DueDate = int.Parse(business.StartDate.ToDate().AddDays(-1).ToString("yyyyMMdd")),
                    IsNew = 1,
                    Voucher_Id = null
                };

                // The initializer does not set Remark, so it is set to "" here.
                if (string.IsNullOrEmpty(x.Remark))
                {
                    x.Remark = "";
                }
                ledger.Adjustments.Add(x);
            }
            if (ledger.BalanceB != BalanceB)
            {
                // The A row just added has B = 0, so this removal leaves it in place; both new
                // rows carry AB = 1.
                ledger.Adjustments.RemoveAll(o => o.B == 1);
                var x = new Adjustment()
                {
                    LedgerId = ledger.Id,
                    Serial = 1,
                    RecordNumber = 1,
                    ReffNo = "Opening",
                    Id = "L|" + ledger.Id + "|B|1",
                    A = 0,
                    B = 1,
                    AB = 1,
                    Amount = ledger.BalanceB,
                    Dated = int.Parse(business.StartDate.ToDate().AddDays(-1).ToString("yyyyMMdd")),
                    DueDate = int.Parse(business.StartDate.ToDate().AddDays(-1).ToString("yyyyMMdd")),
                    IsNew = 1,
                    Voucher_Id = null
                };
                if (string.IsNullOrEmpty(x.Remark))
                {
                    x.Remark = "";
                }
                ledger.Adjustments.Add(x);
            }


            return ledger.Adjustments;

        }
        /// <summary>
        /// Adds opening adjustments dated today when the ledger has none without a voucher, then
        /// renumbers every adjustment without a voucher according to Mode.
        /// </summary>
        public static List<Adjustment> WriteAdjustmentOpeningOld(Ledger ledger,string Mode = "A")
        {

            int Serial = 1;
            // Runs only when there is no adjustment without a voucher; existing openings are never
            // replaced here, only renumbered below.
            if (ledger.Adjustments.Where(o=>o.Voucher_Id == null).ToList().Count ==0)
            {
                {
                    // Adds an A row and a B row for each nonzero balance, dated today as yyyyMMdd,
                    // both starting at serial 1.
                    if (ledger.BalanceA != 0)
                    {
                        var x = new Adjustment()
                        {
                            LedgerId = ledger.Id,
                            Serial = 1,
                            RecordNumber = 1,
                            ReffNo = "Opening",
                            Id = "L|" + ledger.Id + "|A|1",
                            A = 1,
                            AB=1,
                            Amount = ledger.BalanceA,
                            Dated = int.Parse(DateTime.Now.Date.ToString("yyyyMMdd")),
                            DueDate = int.Parse(DateTime.Now.Date.ToString("yyyyMMdd")),
                            IsNew =1,
                            Voucher_Id = null
                        };
                        if (string.IsNullOrEmpty(x.Remark))
                        {
                            x.Remark = "";
                        }
                        ledger.Adjustments.Add(x);
                    }
                    if (ledger.BalanceB != 0)
                    {
                        var x = new Adjustment()
                        {
                            LedgerId = ledger.Id,
                            Serial = 1,
                            RecordNumber = 1,
                            ReffNo = "Opening",
                            Id = "L|" + ledger.Id + "|B|1",
                            B = 1,
                            AB=1,
                            Amount = ledger.BalanceB,
                            Dated = int.Parse(DateTime.Now.Date.ToString("yyyyMMdd")),
                            DueDate = int.Parse(DateTime.Now.Date.ToString("yyyyMMdd")),
                            IsNew = 1,
                            Voucher_Id = null
                        };
                        if (string.IsNullOrEmpty(x.Remark))
                        {
                            x.Remark = "";
                        }
                        ledger.Adjustments.Add(x);
                    }
                }
            }

            // Renumbering happens only when BalanceA + BalanceB is nonzero, so balances of 50 and
            // -50 leave both rows at serial 1. Serials restart at 1 in list order. Mode "A"
            // rewrites Ids as L|ledger|A|n and sets A; Mode "B" does the same with B. Neither
            // clears the other flag, so under Mode "A" both rows become L|ledger|A|1 and
            // L|ledger|A|2 and the B row also gets A = 1. Any other Mode changes only the serial
            // and ReffNo.
            foreach (var x in ledger.Adjustments.Where(o => o.Voucher_Id == null))
            {
                if (ledger.BalanceA + ledger.BalanceB != 0)
                {
                    x.LedgerId = ledger.Id;
                    x.Serial = Serial++;
                    x.Voucher_Id = null;
                    if (string.IsNullOrEmpty(x.ReffNo))
                    {

                        x.ReffNo = "Opening";
                    }
                    if (Mode == "A"){
                        x.Id = "L|" + ledger.Id + "|A|" + x.Serial.ToString();
                        x.A = 1;
                        x.AB = 1;
                    }
                    else if (Mode == "B"){
                        x.Id = "L|" + ledger.Id + "|B|" + x.Serial.ToString();
                        x.B = 1;
                        x.AB = 1;
                    }
                }
            }

            return ledger.Adjustments;
        }


        /// <summary>
        /// Checks a 15-character GSTIN against its last character. After upper-casing, each of the
        /// first 14 characters is mapped to a number through conversionTable. Any character missing
        /// from the table returns false, and any length other than 15 is rejected first.
        /// </summary>
        public static bool ValidateGST(string GSTIN)
        {
            if (GSTIN.Length != 15)
            {
                return false;
            }
            GSTIN = GSTIN.ToUpper();
            
            List<GSTValidate> gSTValidate = new List<GSTValidate>();

            for (int i = 0; i < 14; i++)
            {
                GSTValidate s = new GSTValidate();
                s.Digit = GSTIN[i];

                var entry = conversionTable.Where(o => o.Character ==s.Digit).FirstOrDefault();
                if (entry == null)
                {
                    return false;
                }
                s.code = entry.Number;

                // Weights alternate 1, 2, 1, 2, starting with the first character.
                s.Multiplier = (i % 2) + 1;
                s.Product = s.code * s.Multiplier;

                // Folds each product in base 36. For example, a code of 20 at an odd index gives
                // 40, which is quotient 1 and remainder 4, so 5 is added to the sum.
                s.Quotient = s.Product / 36;
                s.Remainder = s.Product % 36;

                s.Hash = s.Quotient + s.Remainder;

                gSTValidate.Add(s);
            }

            var proHash = gSTValidate.Sum(o => o.Hash);
            // The check value is 36 minus the sum modulo 36, with 36 wrapped to 0, so it stays
            // within 0..35. For example, a sum of 77 gives 77 % 36 = 5 and a check value of 31,
            // which the same table maps back to a character.
            var ChkSumVal = proHash % 36;
            var chkCode = 36 - ChkSumVal;

            if (chkCode == 36)
            {
                chkCode = 0;
            }
            char verifyDigit =  conversionTable.Where(o => o.Number == chkCode).FirstOrDefault().Character;

            if (GSTIN[14] == verifyDigit)
            {
                return true;
            }
            else
            {
                return false;
            }


        }

        /// <summary>
        /// Unpacks a yyyyMMdd integer: the last two digits are the day, the next two the month and
        /// the rest the year. A value that does not form a valid date makes the DateTime
        /// constructor throw.
        /// </summary>
        public static DateTime ToDate( this int date)
        {
            int day = (date % 100);
            int month = (date / 100) % 100;
            int Year = date / 10000;
            return new DateTime(Year, month, day);
        }
        /// <summary>
        /// Unpacks an HHmmss integer in the same way; for example, 143005 gives 14:30:05, set on
        /// January 1 of the current year, so only the time part carries meaning.
        /// </summary>
        public static DateTime ToTime(this int date)
        {
            int sec = (date % 100);
            int min = (date / 100) % 100;
            int hour = date / 10000;
            return new DateTime(DateTime.Now.Year,1,1, hour, min, sec);
        }


        /// <summary>
        /// Decrypts a Base64 string with Rijndael in CBC mode. The 256-bit key is derived from the
        /// pass phrase by PasswordDeriveBytes with no salt, and the IV is the UTF-8 bytes of
        /// InitVector. Null input returns "".
        /// </summary>
        public static string DecryptString(string cipherText)
        {
            string InitVector = "YOUR_IV_16_CHARS";
            string PassPhrase = "YOUR_DB_KEY_PASSWORD";
            int Keysize = 256;
            try
            {
                if (cipherText == null)
                {
                    return "";
                }
                var initVectorBytes = Encoding.UTF8.GetBytes(InitVector);
                var cipherTextBytes = Convert.FromBase64String(cipherText);
                var password = new PasswordDeriveBytes(PassPhrase, null);
                var keyBytes = password.GetBytes(Keysize / 8);
                var symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;
                
                var decryption = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes  );
                var memoryStream = new MemoryStream(cipherTextBytes);
                var cryptoStream = new CryptoStream(memoryStream, decryption, CryptoStreamMode.Read);
                // The plaintext is never longer than the ciphertext, so a buffer of that size is
                // large enough; only the decrypteCount bytes that Read reported are decoded.
                var plainTextBytes = new byte[cipherTextBytes.Length];
                var decrypteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                memoryStream.Close();
                cryptoStream.Close();
                return Encoding.UTF8.GetString(plainTextBytes, 0, decrypteCount);
            }
            catch (Exception ex)
            {
                // Any failure, such as malformed Base64 or a wrong key, is rethrown with an
                // "Invalid dbKey." prefix followed by the original message.
                throw new Exception("Invalid dbKey. " + ex.Message);
            }
        }

        /// <summary>
        /// The server part of a connection string: the appSettings entry "DbServer" when it is set
        /// (e.g. "Data Source=127.0.0.1,14333;User ID=sa;Password=..."), else LocalDB with
        /// Integrated Security.
        /// </summary>
        public static string GetDbServer()
        {
            string dbServer = System.Configuration.ConfigurationManager.AppSettings["DbServer"];
            return string.IsNullOrEmpty(dbServer) ? @"Data Source=(LocalDB)\MSSQLLocalDB;Integrated Security=True" : dbServer;
        }

        /// <summary>
        /// Builds the connection string for a request from its DbKey header. The header value is
        /// decrypted and read as JSON into dbCredentials, then dbServer and dbName are joined under
        /// the application's base directory to give the database file to attach. The server part
        /// comes from GetDbServer.
        /// </summary>
        public static string GetDbConnectionString(HttpRequestMessage Request)
        {
           
            string dbKey = "";
            if (Request.Headers.Contains("DbKey"))
            {
                // Only the first DbKey value is used.
                dbKey = Request.Headers.GetValues("DbKey").First();
            }
            string encString = DecryptString(dbKey);
            dbCredentials dbCredentials = JsonConvert.DeserializeObject<dbCredentials>(encString);
            string path = AppDomain.CurrentDomain.BaseDirectory;

            string basePath = Path.GetFullPath(path);
            // A trailing separator makes the prefix check below match whole folder names, so a
            // sibling folder such as "site2" does not pass as "site".
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            // GetFullPath resolves ".." segments, so the StartsWith check sees the real location.
            // A dbServer of "..\other" resolves outside the base directory and is rejected with
            // "Invalid dbKey.".
            string dbFilePath = Path.GetFullPath(path + dbCredentials.dbServer + "\\" + dbCredentials.dbName);
            if (!dbFilePath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("Invalid dbKey.");
            }

            // Seeding the builder from GetDbServer keeps the server settings; AttachDBFilename
            // then points the connection at the resolved file.
            var builder = new SqlConnectionStringBuilder(GetDbServer());
            builder.AttachDBFilename = dbFilePath;
            var ConnectionString = builder.ConnectionString;
            // Migrate runs on the finished string before it is returned, so every call to this
            // method goes through it.
            Migrate(ConnectionString);

            return ConnectionString;

        }


    }
}
