/*
 * Turns one voucher into the flat list of accounts-book rows that record its money effects. The
 * posting pattern is chosen first by the voucher group's name and, when no name matches, by its
 * AccountsBook and InventoryBook codes. WriteAccountBook resolves the party ledger, then walks the
 * voucher's Metas in Serial order; the Sale, Purchase, Credit Note and Debit Note patterns also
 * walk its Footers and RoundOff. Nearly every effect becomes a mirrored pair of rows whose amounts
 * cancel, and most ledger ids are swapped for a linked SisterConcernLedgerId. The method sets
 * voucher.LedgerIndexNav, briefly fills empty navigation properties on metas, and finally numbers
 * the rows and stamps them with the voucher id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessLogic.Models;

namespace BusinessLogic
{
    public static partial class Utility
    {

        #region Accounts Impact
        /// <summary>
        /// Builds and returns a new list, and stores nothing itself. voucher.VoucherSeriesNav and
        /// its VoucherGroupNav must be loaded, because every branch test and every row reads them.
        /// voucher.Metas must not be null in any branch that loops over it, and the same holds for
        /// Footers in the four item-based branches. lstItem, lstLeder and lstIndexes are searched
        /// with Where/FirstOrDefault on each access, so the work grows with list size times line
        /// count. When no branch matches, no rows are added and an empty list is returned.
        /// </summary>
        public static List<AccountsBook> WriteAccountBook(Voucher voucher, List<Item> lstItem, List<Ledger> lstLeder, List<LedgerIndex> lstIndexes)
        {
            // Stays null when the voucher has no party ledger or carries the literal "-Main-". In
            // that case every row below that uses the party side carries a null ledger id, while
            // the pair amounts are still written.
            string partyLedgerId = null;
            // An empty Ledger_Id and the exact string "-Main-" both skip the lookup. Any other
            // value must be present in both lookup lists.
            if (!string.IsNullOrEmpty(voucher.Ledger_Id) && voucher.Ledger_Id != "-Main-")
            {
                // Attaches the matching LedgerIndex to the voucher itself, so the caller sees this
                // change after the call returns. Ledger_Id must exist in lstIndexes. Otherwise
                // FirstOrDefault yields null and the next statement throws NullReferenceException.
                voucher.LedgerIndexNav = lstIndexes.Where(o => o.Id == voucher.Ledger_Id).FirstOrDefault();
                // The Ledger is found in lstLeder by the same id, so a ledger index and its ledger
                // are expected to share Id values. A missing ledger leaves LedgerNav null, and
                // reading SisterConcernLedgerId below then throws.
                voucher.LedgerIndexNav.LedgerNav = lstLeder.Where(o => o.Id == voucher.Ledger_Id).FirstOrDefault();
                // Party postings go to the sister-concern ledger when one is linked. Here an empty
                // SisterConcernLedgerId also counts as no link. The ledger lookups further down
                // test only for null, so there an empty string would be used as the id.
                if (!string.IsNullOrEmpty(voucher.LedgerIndexNav.LedgerNav.SisterConcernLedgerId))
                {
                    // The linked ledger replaces the voucher's own ledger on every party-side row
                    // written by this call.
                    partyLedgerId = voucher.LedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                }
                else
                {
                    // With no link, the voucher's own Ledger_Id is the party side.
                    partyLedgerId = voucher.Ledger_Id;
                }
            }
            // Rows are appended in a fixed order per branch: lines first, then footers, then round
            // off. The numbering pass at the end turns that insertion order into Serial values.
            List<AccountsBook> lstAB = new List<AccountsBook>();
            // Assigned only in the final numbering pass, after all branches have finished adding
            // rows.
            int serial;
            // Per-line ledger ids for the item-based branches. They are reset at the top of each
            // line so an id resolved for one item can never reach the next line's rows.
            string taxableLedgerId, cTaxLedgerId, sTaxLedgerId, iTaxLedgerId, tcsLedgerId, tdsLedgerId, roundOffLedgerId;
            // Used only by the Supply branch, to hold each line's total before posting.
            decimal supplyAmount;
            // Group names are tested before the AccountsBook codes, so a group named "Sale" always
            // lands here whatever its codes say. In Sale the party is on the first row of each
            // pair with the positive amount, and the income or tax ledger gets the negated mirror.
            // The TDS pairs are the exception and run the other way.
            if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Sale")
            {
                // Lines are handled in ascending Serial, which fixes the order of the rows they
                // produce and therefore the row Serial numbers assigned at the end.
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    // Cleared for every line because a tax category may leave some of its ledgers
                    // empty. Without the reset, a line would post against the previous item's
                    // ledger instead of null.
                    taxableLedgerId = null; cTaxLedgerId = null; sTaxLedgerId = null; iTaxLedgerId = null;
                    // The line's item must be in lstItem with TaxCategoryNav loaded, and the item
                    // is found afresh on each access. An empty SaleLedgerId leaves taxableLedgerId
                    // null, so a taxable pair for this line would carry a null ledger.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SaleLedgerId))
                    {
                        // Sister-concern rule: when the sale ledger has a null
                        // SisterConcernLedgerId, the category's SaleLedgerId is used; otherwise
                        // the linked ledger is used. SaleLedgerIndexNav.LedgerNav must be loaded
                        // whenever SaleLedgerId is set, or this expression throws.
                        taxableLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SaleLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SaleLedgerId :
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SaleLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // Resolves the COut ledger that receives CAmt rows, with the same empty test,
                    // the same sister-concern rule, and a loaded COutLedgerIndexNav.LedgerNav
                    // required.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.COutLedgerId))
                    {
                        cTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.COutLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.COutLedgerId :
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.COutLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // Resolves the SOut ledger for SAmt rows, following the same rules as the COut
                    // ledger.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SOutLedgerId))
                    {
                        sTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SOutLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SOutLedgerId :
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SOutLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // Resolves the IOut ledger for IAmt rows, following the same rules.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IOutLedgerId))
                    {
                        iTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IOutLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IOutLedgerId :
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IOutLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // TCS and TDS ledgers come from ledger names, not from the item, so every line
                    // of the voucher resolves to the same pair. They are recomputed on each
                    // iteration with identical results.
                    tcsLedgerId = null; tdsLedgerId = null;
                    // Matching uses string ==, so it is exact and case-sensitive. When no ledger
                    // is named "TCS ON SALE", tcsLedgerId stays null. With several ledgers of that
                    // name, the first in lstLeder order wins.
                    if (lstLeder.Where(o => o.Name == "TCS ON SALE").Count() > 0)
                    {
                        // Uses the named ledger's SisterConcernLedgerId when it is not null, else
                        // the ledger's own Id.
                        tcsLedgerId = lstLeder.Where(o => o.Name == "TCS ON SALE").FirstOrDefault().SisterConcernLedgerId == null ?
                            lstLeder.Where(o => o.Name == "TCS ON SALE").FirstOrDefault().Id :
                            lstLeder.Where(o => o.Name == "TCS ON SALE").FirstOrDefault().SisterConcernLedgerId;
                    }
                    // Same lookup for the name "TDS ON SALE". If no ledger has that name,
                    // tdsLedgerId stays null and any TDS pair below carries a null ledger.
                    if (lstLeder.Where(o => o.Name == "TDS ON SALE").Count() > 0)
                    {
                        tdsLedgerId = lstLeder.Where(o => o.Name == "TDS ON SALE").FirstOrDefault().SisterConcernLedgerId == null ?
                            lstLeder.Where(o => o.Name == "TDS ON SALE").FirstOrDefault().Id :
                            lstLeder.Where(o => o.Name == "TDS ON SALE").FirstOrDefault().SisterConcernLedgerId;
                    }
                    // A zero amount adds no rows. A line with only tax, or only TDS, therefore
                    // posts just those parts.
                    if (meta.TaxableAmount != 0)
                    {
                        // Party row for the taxable value, with the sale ledger as its opposite.
                        // With TaxableAmount 1000.00 this row carries +1000.00 (after Round(2))
                        // and the next row -1000.00, so the pair sums to zero.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = taxableLedgerId,
                            Amount = (meta.TaxableAmount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        // Mirror row on the sale ledger with the negated amount. Every pair in
                        // this branch keeps this shape: the same two ledgers with their roles
                        // swapped.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = taxableLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TaxableAmount * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }

                    // Posted only when non-zero. For example, CAmt 90.00 adds +90.00 for the party
                    // and -90.00 on the COut ledger.
                    if (meta.CAmt != 0)
                    {
                        // ReferenceNumber is always empty in the Sale branch. The voucher's own
                        // ReferenceNumber is never copied here, unlike in Purchase.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = cTaxLedgerId,
                            Amount = (meta.CAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        // The COut ledger side takes the negated CAmt.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = cTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.CAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }

                    // CAmt, SAmt and IAmt are each tested on their own, so any mix of non-zero
                    // values on one line is posted as separate pairs.
                    if (meta.SAmt != 0)
                    {
                        // Party +SAmt against the SOut ledger; the next row negates it.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = sTaxLedgerId,
                            Amount = (meta.SAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = sTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.SAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }

                    // IAmt goes against the IOut ledger with the same sign pattern: party
                    // positive, tax ledger negative.
                    if (meta.IAmt != 0)
                    {
                        // Party +IAmt; for example, IAmt 180.00 gives +180.00 here and -180.00 on
                        // the IOut ledger.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = iTaxLedgerId,
                            Amount = (meta.IAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = iTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.IAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }

                    // TAmt posts against the ledger named "TCS ON SALE", with the party positive
                    // like the tax amounts.
                    if (meta.TAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = tcsLedgerId,
                            Amount = (meta.TAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        // The TCS ledger side takes the negated TAmt.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = tcsLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                    // TDSAmt uses the reverse signs. With TDSAmt 10.00, the party row gets -10.00
                    // and the TDS ledger +10.00.
                    if (meta.TDSAmt != 0)
                    {
                        // The only line amount in this branch that is negated on the party side.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = tdsLedgerId,
                            Amount = (meta.TDSAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        // The TDS ledger receives the positive TDSAmt, which balances the party
                        // row above.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = tdsLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TDSAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                }

                // Footers Voucher Effects
                foreach (var footer in voucher.Footers.Where(o => o.SundryNav.EffectSalePurchaseLedger == 0))
                {
                    // Only footers whose SundryNav.EffectSalePurchaseLedger is 0 reach this loop;
                    // all others post nothing here. Every footer's SundryNav must be loaded, since
                    // the filter reads it. A footer with Amount 0 can still post TDS below.
                    if (footer.Amount != 0)
                    {
                        // Party +Amount against the sundry's ledger. If SundryNav.LedgerNav is not
                        // loaded, the opposite ledger is null rather than SundryNav.Ledger_Id.
                        // Footer Amount 50.00 gives +50.00 here and -50.00 on the sundry ledger,
                        // and a negative Amount flips both signs.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = footer.SundryNav.LedgerNav != null ? (footer.SundryNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.Ledger_Id : footer.SundryNav.LedgerNav.SisterConcernLedgerId) : null,
                            Amount = (footer.Amount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        // Mirror row on the sundry ledger. It is resolved by the same expression
                        // as the opposite ledger above, so both rows name the same account.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = footer.SundryNav.LedgerNav != null ? (footer.SundryNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.Ledger_Id : footer.SundryNav.LedgerNav.SisterConcernLedgerId) : null,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (-1 * footer.Amount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                    // A footer posts TDS only when TDSHead_Id is non-empty and TDSAmount is
                    // non-zero. TDSHeadNav must then be loaded, and whenever its Ledger_Id is set,
                    // so must LedgerIndexNav.LedgerNav.
                    if (!string.IsNullOrEmpty(footer.SundryNav.TDSHead_Id) && footer.TDSAmount != 0)
                    {
                        // Like line TDS in a Sale, the party side is negative. TDSAmount 5.00
                        // gives -5.00 for the party and +5.00 on the TDS head's ledger, or on its
                        // sister concern.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = footer.SundryNav.TDSHeadNav.Ledger_Id != null ? (footer.SundryNav.TDSHeadNav.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.TDSHeadNav.Ledger_Id : footer.SundryNav.TDSHeadNav.LedgerIndexNav.LedgerNav.SisterConcernLedgerId) : null,
                            Amount = (-1 * footer.TDSAmount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        // TDS-head side of the pair. A null TDSHeadNav.Ledger_Id makes this row's
                        // ledger null.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = footer.SundryNav.TDSHeadNav.Ledger_Id != null ? (footer.SundryNav.TDSHeadNav.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.TDSHeadNav.Ledger_Id : footer.SundryNav.TDSHeadNav.LedgerIndexNav.LedgerNav.SisterConcernLedgerId) : null,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (footer.TDSAmount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                }


                // Reset first. If no ledger is named exactly "Round Off", the round-off pair
                // carries a null ledger id.
                roundOffLedgerId = null;
                // The first ledger with this exact name is used, redirected to its sister concern
                // when one is linked.
                if (lstLeder.Where(o => o.Name == "Round Off").Count() > 0)
                {
                    roundOffLedgerId = lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId == null ?
                                lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().Id :
                                lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId;
                }

                // RoundOff is voucher-level and is posted once, after all lines and footers. The
                // unnumbered first row gives the party +RoundOff against the round-off ledger.
                // RoundOff 0.40 yields +0.40 and -0.40, and RoundOff -0.25 reverses both signs.
                if (voucher.RoundOff != 0)
                {
                    // Round Off Effect
                    lstAB.Add(new AccountsBook
                    {
                        A = voucher.VoucherSeriesNav.A,
                        B = voucher.VoucherSeriesNav.B,
                        AB = voucher.VoucherSeriesNav.AB,
                        Ledger_Id = partyLedgerId,
                        OppositeLedger_Id = roundOffLedgerId,
                        Amount = (voucher.RoundOff).Round(2),
                        Dated = voucher.VoucherDate,
                        Narration = voucher.Narration,
                        ReferenceNumber = ""
                    });
                    // Mirror row on the round-off ledger with the negated value.
                    lstAB.Add(new AccountsBook
                    {
                        A = voucher.VoucherSeriesNav.A,
                        B = voucher.VoucherSeriesNav.B,
                        AB = voucher.VoucherSeriesNav.AB,
                        Ledger_Id = roundOffLedgerId,
                        OppositeLedger_Id = partyLedgerId,
                        Amount = (voucher.RoundOff * -1).Round(2),
                        Dated = voucher.VoucherDate,
                        Narration = voucher.Narration,
                        ReferenceNumber = ""
                    });
                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Purchase")
            {
                // Purchase mirrors Sale. The purchase or tax ledger row comes first with the
                // positive amount, the party gets the negated mirror, and most rows carry the
                // voucher's ReferenceNumber.
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    // Same reset as in Sale. This branch reads the category's purchase-side
                    // ledgers: PurLedgerId, CIn, SIn and IIn.
                    taxableLedgerId = null; cTaxLedgerId = null; sTaxLedgerId = null; iTaxLedgerId = null;
                    // The item must be in lstItem with TaxCategoryNav loaded. An empty PurLedgerId
                    // leaves taxableLedgerId null for this line.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.PurLedgerId))
                    {
                        // Sister-concern rule on PurLedgerIndexNav.LedgerNav, which must be loaded
                        // whenever PurLedgerId is set.
                        taxableLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.PurLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                                lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.PurLedgerId :
                                lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.PurLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // Resolves the CIn ledger that receives CAmt rows on a purchase.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.CInLedgerId))
                    {
                        cTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.CInLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.CInLedgerId :
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.CInLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // Resolves the SIn ledger for SAmt rows.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SInLedgerId))
                    {
                        sTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SInLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SInLedgerId :
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SInLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // Resolves the IIn ledger for IAmt rows.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IInLedgerId))
                    {
                        iTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IInLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IInLedgerId :
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IInLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // TCS and TDS ledgers come from the exact names "TCS ON PURCHASE" and "TDS ON
                    // PURCHASE", not the sale-side names. Each is null when absent.
                    tcsLedgerId = null; tdsLedgerId = null;
                    if (lstLeder.Where(o => o.Name == "TCS ON PURCHASE").Count() > 0)
                    {
                        tcsLedgerId = lstLeder.Where(o => o.Name == "TCS ON PURCHASE").FirstOrDefault().SisterConcernLedgerId == null ?
                                lstLeder.Where(o => o.Name == "TCS ON PURCHASE").FirstOrDefault().Id :
                                lstLeder.Where(o => o.Name == "TCS ON PURCHASE").FirstOrDefault().SisterConcernLedgerId;
                    }
                    if (lstLeder.Where(o => o.Name == "TDS ON PURCHASE").Count() > 0)
                    {
                        tdsLedgerId = lstLeder.Where(o => o.Name == "TDS ON PURCHASE").FirstOrDefault().SisterConcernLedgerId == null ?
                               lstLeder.Where(o => o.Name == "TDS ON PURCHASE").FirstOrDefault().Id :
                               lstLeder.Where(o => o.Name == "TDS ON PURCHASE").FirstOrDefault().SisterConcernLedgerId;
                    }
                    // Purchase taxable pair. TaxableAmount 1000.00 gives the purchase ledger
                    // +1000.00 and the party -1000.00, the reverse of a Sale line of the same
                    // value.
                    if (meta.TaxableAmount != 0)
                    {
                        // ReferenceNumber copies the voucher's value, turning null or empty into
                        // "". It is therefore never null on these rows.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = taxableLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TaxableAmount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                        // Party side of the taxable pair, negated.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = taxableLedgerId,
                            Amount = (-1 * meta.TaxableAmount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                    }
                    // CAmt pair: the CIn ledger is positive and the party negative.
                    if (meta.CAmt != 0)
                    {
                        // CAmt 90.00 gives +90.00 on the CIn ledger and -90.00 on the party in the
                        // next row.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = cTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.CAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = cTaxLedgerId,
                            Amount = (meta.CAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                    }
                    // SAmt pair against the SIn ledger, with the tax ledger positive.
                    if (meta.SAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = sTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.SAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = sTaxLedgerId,
                            Amount = (meta.SAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                    }
                    // IAmt pair against the IIn ledger, with the tax ledger positive.
                    if (meta.IAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = iTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.IAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = iTaxLedgerId,
                            Amount = (meta.IAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                    }
                    // TAmt pair: the "TCS ON PURCHASE" ledger is positive and the party negative.
                    if (meta.TAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = tcsLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = tcsLedgerId,
                            Amount = (meta.TAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                    }
                    // TDSAmt flips again. TDSAmt 10.00 gives the TDS ledger -10.00 and the party
                    // +10.00, the exact opposite of the Sale branch.
                    if (meta.TDSAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = tdsLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TDSAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                        // The party receives the positive TDSAmt.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = tdsLedgerId,
                            Amount = (meta.TDSAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                    }
                }

                // Footer Voucher Effects
                foreach (var footer in voucher.Footers.Where(o => o.SundryNav.EffectSalePurchaseLedger == 0))
                {
                    // Purchase footers put the sundry ledger positive and the party negative,
                    // under the same EffectSalePurchaseLedger == 0 filter and the same null rule
                    // when LedgerNav is not loaded.
                    if (footer.Amount != 0)
                    {
                        // Footer Amount 50.00 gives +50.00 on the sundry ledger here and -50.00 on
                        // the party next.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = footer.SundryNav.LedgerNav != null ? (footer.SundryNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.Ledger_Id : footer.SundryNav.LedgerNav.SisterConcernLedgerId) : null,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (footer.Amount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = footer.SundryNav.LedgerNav != null ? (footer.SundryNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.Ledger_Id : footer.SundryNav.LedgerNav.SisterConcernLedgerId) : null,
                            Amount = (-1 * footer.Amount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                        });
                    }
                    // Footer TDS on a purchase gives the party +TDSAmount and the TDS head ledger
                    // -TDSAmount. These two rows keep ReferenceNumber empty, while the other
                    // Purchase rows copy the voucher's value.
                    if (!string.IsNullOrEmpty(footer.SundryNav.TDSHead_Id) && footer.TDSAmount != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = footer.SundryNav.TDSHeadNav.Ledger_Id != null ? (footer.SundryNav.TDSHeadNav.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.TDSHeadNav.Ledger_Id : footer.SundryNav.TDSHeadNav.LedgerIndexNav.LedgerNav.SisterConcernLedgerId) : null,
                            Amount = (footer.TDSAmount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        // TDS-head side, negated. It is null when TDSHeadNav.Ledger_Id is null.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = footer.SundryNav.TDSHeadNav.Ledger_Id != null ? (footer.SundryNav.TDSHeadNav.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.TDSHeadNav.Ledger_Id : footer.SundryNav.TDSHeadNav.LedgerIndexNav.LedgerNav.SisterConcernLedgerId) : null,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (-1 * footer.TDSAmount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                }


                // Same name-based lookup of the round-off ledger as in Sale.
                roundOffLedgerId = null;
                if (lstLeder.Where(o => o.Name == "Round Off").Count() > 0)
                {
                    roundOffLedgerId = lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId == null ?
                                lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().Id :
                                lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId;
                }

                // Round off on a purchase, from the unnumbered row above the mirror: the round-off
                // ledger gets +RoundOff and the party -RoundOff. RoundOff 0.40 gives +0.40 and
                // -0.40.
                if (voucher.RoundOff != 0)
                {
                    // Round Off Effect
                    lstAB.Add(new AccountsBook
                    {
                        A = voucher.VoucherSeriesNav.A,
                        B = voucher.VoucherSeriesNav.B,
                        AB = voucher.VoucherSeriesNav.AB,
                        Ledger_Id = roundOffLedgerId,
                        OppositeLedger_Id = partyLedgerId,
                        Amount = (voucher.RoundOff).Round(2),
                        Dated = voucher.VoucherDate,
                        Narration = voucher.Narration,
                        ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                    });
                    // Party side of the round off, negated, with the voucher's ReferenceNumber.
                    lstAB.Add(new AccountsBook
                    {
                        A = voucher.VoucherSeriesNav.A,
                        B = voucher.VoucherSeriesNav.B,
                        AB = voucher.VoucherSeriesNav.AB,
                        Ledger_Id = partyLedgerId,
                        OppositeLedger_Id = roundOffLedgerId,
                        Amount = (voucher.RoundOff * -1).Round(2),
                        Dated = voucher.VoucherDate,
                        Narration = voucher.Narration,
                        ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                    });
                }

            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Supply")
            {
                // Supply lines are not tied to items. Each line names its own ledger in
                // meta.Ledger_Id, which is posted as is, without the sister-concern redirection.
                // The voucher's ReferenceNumber is copied, with null becoming "".
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    // Line total for posting. For example, TaxableAmount 100.00 + CAmt 9.00 + SAmt
                    // 9.00 + IAmt 0 + TDSAmt 0 gives 118.00, which is then passed through
                    // Round(2). TDSAmt is added into the total, and TAmt is not part of it.
                    supplyAmount = (meta.TaxableAmount + meta.CAmt + meta.SAmt + meta.IAmt + meta.TDSAmt).Round(2);
                    // Lines without a ledger produce no rows, whatever their amounts.
                    if (!string.IsNullOrEmpty(meta.Ledger_Id))
                    {
                        // A non-zero total gives the line ledger +total and the party -total. A
                        // zero total falls back to meta.Amount, so a line with no breakdown still
                        // posts.
                        if (supplyAmount != 0)
                        {
                            // Line ledger row with the computed total, for example +118.00.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.Ledger_Id,
                                OppositeLedger_Id = partyLedgerId,
                                Amount = supplyAmount,
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                            });
                            // Party row, for example -118.00. The pair nets to zero.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = partyLedgerId,
                                OppositeLedger_Id = meta.Ledger_Id,
                                Amount = -1 * supplyAmount,
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                            });

                        }
                        else
                        {
                            // Fallback pair using meta.Amount without Round(2). It is added even
                            // when meta.Amount is also 0, which gives two zero rows.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.Ledger_Id,
                                OppositeLedger_Id = partyLedgerId,
                                Amount = meta.Amount,
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                            });
                            // Party side of the fallback pair, negated.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = partyLedgerId,
                                OppositeLedger_Id = meta.Ledger_Id,
                                Amount = -1 * meta.Amount,
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = string.IsNullOrEmpty(voucher.ReferenceNumber) ? "" : voucher.ReferenceNumber
                            });

                        }
                    }

                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Credit Note")
            {
                // Credit Note reads the sale-side ledgers and the "TCS ON SALE"/"TDS ON SALE"
                // names, but posts with Purchase's signs. The sale or tax ledger is positive and
                // the party negative, the reverse of a Sale. ReferenceNumber is always empty here.
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    // Same per-line reset as in Sale, so an empty category ledger stays null.
                    taxableLedgerId = null; cTaxLedgerId = null; sTaxLedgerId = null; iTaxLedgerId = null;
                    // The item and its TaxCategoryNav must be present, and
                    // SaleLedgerIndexNav.LedgerNav is needed whenever SaleLedgerId is set.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SaleLedgerId))
                    {
                        taxableLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SaleLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SaleLedgerId :
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SaleLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // Resolves the COut ledger for CAmt rows, as in Sale.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.COutLedgerId))
                    {
                        cTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.COutLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.COutLedgerId :
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.COutLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SOutLedgerId))
                    {
                        sTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SOutLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SOutLedgerId :
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SOutLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IOutLedgerId))
                    {
                        iTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IOutLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IOutLedgerId :
                            lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IOutLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // Named TCS and TDS ledgers, recomputed for every line and null when absent.
                    tcsLedgerId = null; tdsLedgerId = null;
                    if (lstLeder.Where(o => o.Name == "TCS ON SALE").Count() > 0)
                    {
                        tcsLedgerId = lstLeder.Where(o => o.Name == "TCS ON SALE").FirstOrDefault().SisterConcernLedgerId == null ?
                            lstLeder.Where(o => o.Name == "TCS ON SALE").FirstOrDefault().Id :
                            lstLeder.Where(o => o.Name == "TCS ON SALE").FirstOrDefault().SisterConcernLedgerId;
                    }
                    if (lstLeder.Where(o => o.Name == "TDS ON SALE").Count() > 0)
                    {
                        tdsLedgerId = lstLeder.Where(o => o.Name == "TDS ON SALE").FirstOrDefault().SisterConcernLedgerId == null ?
                            lstLeder.Where(o => o.Name == "TDS ON SALE").FirstOrDefault().Id :
                            lstLeder.Where(o => o.Name == "TDS ON SALE").FirstOrDefault().SisterConcernLedgerId;
                    }
                    // Credit Note taxable pair. TaxableAmount 500.00 gives the sale ledger +500.00
                    // and the party -500.00, the opposite direction of a Sale posting of the same
                    // value.
                    if (meta.TaxableAmount != 0)
                    {
                        // Sale ledger side, positive.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = taxableLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TaxableAmount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        // Party side, negated.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = taxableLedgerId,
                            Amount = (meta.TaxableAmount * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }

                    // COut ledger positive, party negative.
                    if (meta.CAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = cTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.CAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = cTaxLedgerId,
                            Amount = (meta.CAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }

                    // SOut ledger positive, party negative.
                    if (meta.SAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = sTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.SAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = sTaxLedgerId,
                            Amount = (meta.SAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }

                    // IOut ledger positive, party negative.
                    if (meta.IAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = iTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.IAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = iTaxLedgerId,
                            Amount = (meta.IAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }

                    // TAmt: the "TCS ON SALE" ledger is positive and the party negative.
                    if (meta.TAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = tcsLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = tcsLedgerId,
                            Amount = (meta.TAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }

                    // TDSAmt: the TDS ledger is negative and the party positive, again the reverse
                    // of Sale's TDS pair. For example, 10.00 gives -10.00 and +10.00.
                    if (meta.TDSAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = tdsLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TDSAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = tdsLedgerId,
                            Amount = (meta.TDSAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                }

                // Footer Voucher Effects
                foreach (var footer in voucher.Footers.Where(o => o.SundryNav.EffectSalePurchaseLedger == 0))
                {
                    // Credit Note footers give the sundry ledger +Amount and the party -Amount.
                    // Footer TDS is not posted in this branch, whatever TDSAmount holds.
                    if (footer.Amount != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = footer.SundryNav.LedgerNav != null ? (footer.SundryNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.Ledger_Id : footer.SundryNav.LedgerNav.SisterConcernLedgerId) : null,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (footer.Amount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = footer.SundryNav.LedgerNav != null ? (footer.SundryNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.Ledger_Id : footer.SundryNav.LedgerNav.SisterConcernLedgerId) : null,
                            Amount = (-1 * footer.Amount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                }

                // Round-off ledger looked up by exact name, as in the other item-based branches.
                roundOffLedgerId = null;
                if (lstLeder.Where(o => o.Name == "Round Off").Count() > 0)
                {
                    roundOffLedgerId = lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId == null ?
                                lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().Id :
                                lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId;
                }

                // From the unnumbered first row: the round-off ledger gets +RoundOff and the party
                // -RoundOff, the same direction as Purchase.
                if (voucher.RoundOff != 0)
                {
                    // Round Off Effect
                    lstAB.Add(new AccountsBook
                    {
                        A = voucher.VoucherSeriesNav.A,
                        B = voucher.VoucherSeriesNav.B,
                        AB = voucher.VoucherSeriesNav.AB,
                        Ledger_Id = roundOffLedgerId,
                        OppositeLedger_Id = partyLedgerId,
                        Amount = (voucher.RoundOff).Round(2),
                        Dated = voucher.VoucherDate,
                        Narration = voucher.Narration,
                        ReferenceNumber = ""
                    });
                    // Party side of the round off, negated.
                    lstAB.Add(new AccountsBook
                    {
                        A = voucher.VoucherSeriesNav.A,
                        B = voucher.VoucherSeriesNav.B,
                        AB = voucher.VoucherSeriesNav.AB,
                        Ledger_Id = partyLedgerId,
                        OppositeLedger_Id = roundOffLedgerId,
                        Amount = (voucher.RoundOff * -1).Round(2),
                        Dated = voucher.VoucherDate,
                        Narration = voucher.Narration,
                        ReferenceNumber = ""
                    });
                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Debit Note")
            {
                // Debit Note reads the purchase-side ledgers and the PURCHASE-named TCS/TDS
                // ledgers, but posts with Sale's signs. The party is positive and the purchase or
                // tax ledger negative, the reverse of a Purchase. ReferenceNumber is always empty.
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    // Cleared so ids never carry over between lines.
                    taxableLedgerId = null; cTaxLedgerId = null; sTaxLedgerId = null; iTaxLedgerId = null;
                    // Requires the item and its TaxCategoryNav, and PurLedgerIndexNav.LedgerNav
                    // whenever PurLedgerId is set.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.PurLedgerId))
                    {
                        taxableLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.PurLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                                lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.PurLedgerId :
                                lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.PurLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // Resolves the CIn ledger for CAmt rows.
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.CInLedgerId))
                    {
                        cTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.CInLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.CInLedgerId :
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.CInLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SInLedgerId))
                    {
                        sTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SInLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SInLedgerId :
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.SInLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    if (!string.IsNullOrEmpty(lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IInLedgerId))
                    {
                        iTaxLedgerId = lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IInLedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ?
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IInLedgerId :
                        lstItem.Where(o => o.Id == meta.ItemId).FirstOrDefault().TaxCategoryNav.IInLedgerIndexNav.LedgerNav.SisterConcernLedgerId;
                    }
                    // Ledgers named "TCS ON PURCHASE" and "TDS ON PURCHASE", null when absent.
                    tcsLedgerId = null; tdsLedgerId = null;
                    if (lstLeder.Where(o => o.Name == "TCS ON PURCHASE").Count() > 0)
                    {
                        tcsLedgerId = lstLeder.Where(o => o.Name == "TCS ON PURCHASE").FirstOrDefault().SisterConcernLedgerId == null ?
                                lstLeder.Where(o => o.Name == "TCS ON PURCHASE").FirstOrDefault().Id :
                                lstLeder.Where(o => o.Name == "TCS ON PURCHASE").FirstOrDefault().SisterConcernLedgerId;
                    }
                    if (lstLeder.Where(o => o.Name == "TDS ON PURCHASE").Count() > 0)
                    {
                        tdsLedgerId = lstLeder.Where(o => o.Name == "TDS ON PURCHASE").FirstOrDefault().SisterConcernLedgerId == null ?
                               lstLeder.Where(o => o.Name == "TDS ON PURCHASE").FirstOrDefault().Id :
                               lstLeder.Where(o => o.Name == "TDS ON PURCHASE").FirstOrDefault().SisterConcernLedgerId;
                    }

                    // Debit Note taxable pair. TaxableAmount 200.00 gives the party +200.00 and
                    // the purchase ledger -200.00.
                    if (meta.TaxableAmount != 0)
                    {
                        // Party side, positive.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = taxableLedgerId,
                            Amount = (meta.TaxableAmount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        // Purchase ledger side, negated.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = taxableLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TaxableAmount * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                    // CAmt: party positive, CIn ledger negative.
                    if (meta.CAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = cTaxLedgerId,
                            Amount = (meta.CAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = cTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.CAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                    // SAmt: party positive, SIn ledger negative.
                    if (meta.SAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = sTaxLedgerId,
                            Amount = (meta.SAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = sTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.SAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                    // IAmt: party positive, IIn ledger negative.
                    if (meta.IAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = iTaxLedgerId,
                            Amount = (meta.IAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = iTaxLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.IAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                    // TAmt: party positive, "TCS ON PURCHASE" ledger negative.
                    if (meta.TAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = tcsLedgerId,
                            Amount = (meta.TAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = tcsLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                    // TDSAmt: party negative and TDS ledger positive, matching Sale's TDS signs.
                    if (meta.TDSAmt != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = tdsLedgerId,
                            Amount = (meta.TDSAmt * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = tdsLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (meta.TDSAmt).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                }

                // Footer Voucher Effects
                foreach (var footer in voucher.Footers.Where(o => o.SundryNav.EffectSalePurchaseLedger == 0))
                {
                    // Debit Note footers give the party +Amount and the sundry ledger -Amount.
                    // Footer TDS is not posted here.
                    if (footer.Amount != 0)
                    {
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = footer.SundryNav.LedgerNav != null ? (footer.SundryNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.Ledger_Id : footer.SundryNav.LedgerNav.SisterConcernLedgerId) : null,
                            Amount = (footer.Amount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = footer.SundryNav.LedgerNav != null ? (footer.SundryNav.LedgerNav.SisterConcernLedgerId == null ? footer.SundryNav.Ledger_Id : footer.SundryNav.LedgerNav.SisterConcernLedgerId) : null,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (-1 * footer.Amount).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                }

                // Round-off ledger found by exact name.
                roundOffLedgerId = null;
                if (lstLeder.Where(o => o.Name == "Round Off").Count() > 0)
                {
                    roundOffLedgerId = lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId == null ?
                                lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().Id :
                                lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId;
                }

                // From the unnumbered first row: the party gets +RoundOff and the round-off ledger
                // -RoundOff, as in Sale.
                if (voucher.RoundOff != 0)
                {
                    // Round Off Effect
                    lstAB.Add(new AccountsBook
                    {
                        A = voucher.VoucherSeriesNav.A,
                        B = voucher.VoucherSeriesNav.B,
                        AB = voucher.VoucherSeriesNav.AB,
                        Ledger_Id = partyLedgerId,
                        OppositeLedger_Id = roundOffLedgerId,
                        Amount = (voucher.RoundOff).Round(2),
                        Dated = voucher.VoucherDate,
                        Narration = voucher.Narration,
                        ReferenceNumber = ""
                    });
                    // Round-off ledger side, negated.
                    lstAB.Add(new AccountsBook
                    {
                        A = voucher.VoucherSeriesNav.A,
                        B = voucher.VoucherSeriesNav.B,
                        AB = voucher.VoucherSeriesNav.AB,
                        Ledger_Id = roundOffLedgerId,
                        OppositeLedger_Id = partyLedgerId,
                        Amount = (voucher.RoundOff * -1).Round(2),
                        Dated = voucher.VoucherDate,
                        Narration = voucher.Narration,
                        ReferenceNumber = ""
                    });
                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "D.Note")
            {

                // D.Note posts by ledger, not by item. Each line with a Ledger_Id posts
                // meta.Amount between the party and the line's ledger, and there are no tax,
                // footer or round-off rows. With no zero check, an Amount of 0 still adds two zero
                // rows.
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    // Lines without a ledger are skipped.
                    if (!string.IsNullOrEmpty(meta.Ledger_Id))
                    {
                        // When the line has no loaded LedgerIndexNav, a temporary one is built so
                        // the sister-concern test has a LedgerNav to read.
                        if (meta.LedgerIndexNav == null)
                        {
                            // The temporary index takes the line's ledger id for both Id and
                            // LedgerId, with the Ledger found in lstLeder. That ledger must exist;
                            // otherwise LedgerNav is null and reading SisterConcernLedgerId
                            // throws.
                            meta.LedgerIndexNav = new LedgerIndex
                            {
                                Id = meta.Ledger_Id,
                                LedgerId = meta.Ledger_Id,
                                LedgerNav = lstLeder.Where(o => o.Id == meta.Ledger_Id).FirstOrDefault()
                            };

                            // Party +Amount against the line's ledger or its sister concern.
                            // Amount 75.00 gives +75.00 here and -75.00 in the next row.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = partyLedgerId,
                                OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                Amount = (meta.Amount).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = ""
                            });
                            // The line-ledger row takes its Narration from meta.ReferenceNumber
                            // instead of the voucher's narration.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                OppositeLedger_Id = partyLedgerId,
                                Amount = (meta.Amount * -1).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = meta.ReferenceNumber,
                                ReferenceNumber = ""
                            });
                            // Removes the temporary index so the meta leaves with LedgerIndexNav
                            // null, as it arrived. The rows hold only ids copied from it.
                            meta.LedgerIndexNav = null;
                        }
                        else
                        {
                            // An already loaded LedgerIndexNav is used as is, and its LedgerNav
                            // must be loaded. The posting is the same as in the temporary-index
                            // path.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = partyLedgerId,
                                OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                Amount = (meta.Amount).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = ""
                            });
                            // Narration again comes from meta.ReferenceNumber on the line-ledger
                            // row.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                OppositeLedger_Id = partyLedgerId,
                                Amount = (meta.Amount * -1).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = meta.ReferenceNumber,
                                ReferenceNumber = ""
                            });
                        }
                    }
                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "C.Note")
            {
                // C.Note reverses D.Note. The line ledger is positive and the party negative, with
                // the line-ledger row narrated by meta.ReferenceNumber.
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    if (!string.IsNullOrEmpty(meta.Ledger_Id))
                    {
                        // Same temporary-index handling as in D.Note.
                        if (meta.LedgerIndexNav == null)
                        {
                            // The line's ledger must exist in lstLeder for the sister-concern test
                            // below.
                            meta.LedgerIndexNav = new LedgerIndex
                            {
                                Id = meta.Ledger_Id,
                                LedgerId = meta.Ledger_Id,
                                LedgerNav = lstLeder.Where(o => o.Id == meta.Ledger_Id).FirstOrDefault()
                            };

                            // Line ledger +Amount. Amount 75.00 gives +75.00 here and -75.00 on
                            // the party next.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                OppositeLedger_Id = partyLedgerId,
                                Amount = (meta.Amount).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = meta.ReferenceNumber,
                                ReferenceNumber = ""
                            });
                            // The party row keeps the voucher's narration.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = partyLedgerId,
                                OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                Amount = (-1 * meta.Amount).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = ""
                            });
                            // The temporary index is dropped again, leaving the meta unchanged.
                            meta.LedgerIndexNav = null;
                        }
                        else
                        {
                            // Existing-index path with the same signs and narrations.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                OppositeLedger_Id = partyLedgerId,
                                Amount = (meta.Amount).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = meta.ReferenceNumber,
                                ReferenceNumber = ""
                            });
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = partyLedgerId,
                                OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                Amount = (meta.Amount * -1).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = ""
                            });

                        }

                    }

                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.AccountsBook == -1 && voucher.VoucherSeriesNav.VoucherGroupNav.InventoryBook == 0)
            {
                // Reached only when the group name matched none of the names above, AccountsBook
                // is -1 and InventoryBook is 0. Each line with a ledger gives the party +Amount
                // and the line ledger -Amount, with no zero check.
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    if (!string.IsNullOrEmpty(meta.Ledger_Id))
                    {
                        // Builds a temporary index when none is loaded, so the sister-concern rule
                        // can run.
                        if (meta.LedgerIndexNav == null)
                        {
                            meta.LedgerIndexNav = new LedgerIndex
                            {
                                Id = meta.Ledger_Id,
                                LedgerId = meta.Ledger_Id,
                                LedgerNav = lstLeder.Where(o => o.Id == meta.Ledger_Id).FirstOrDefault()
                            };
                            // ReferenceNumber comes from the line. Null becomes "", and any other
                            // value, including an empty string, is copied. Both rows use the
                            // voucher's narration.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = partyLedgerId,
                                OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                Amount = (meta.Amount).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = meta.ReferenceNumber == null ? "" : meta.ReferenceNumber
                            });
                            // Line ledger side, negated. Amount 300.00 gives -300.00 here.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                OppositeLedger_Id = partyLedgerId,
                                Amount = (meta.Amount * -1).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = meta.ReferenceNumber == null ? "" : meta.ReferenceNumber
                            });
                            // Clears the temporary index.
                            meta.LedgerIndexNav = null;
                        }
                        else
                        {
                            // Existing LedgerIndexNav path, whose LedgerNav must be loaded.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = partyLedgerId,
                                OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                Amount = (meta.Amount).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = meta.ReferenceNumber == null ? "" : meta.ReferenceNumber
                            });
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                OppositeLedger_Id = partyLedgerId,
                                Amount = (meta.Amount * -1).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = meta.ReferenceNumber == null ? "" : meta.ReferenceNumber
                            });
                        }

                    }

                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.AccountsBook == 1 && voucher.VoucherSeriesNav.VoucherGroupNav.InventoryBook == 0)
            {
                // AccountsBook 1 with InventoryBook 0 mirrors -1. The line ledger gets +Amount and
                // the party -Amount, so Amount 300.00 gives +300.00 and -300.00.
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    if (!string.IsNullOrEmpty(meta.Ledger_Id))
                    {
                        // Temporary index when none is loaded, removed again after posting.
                        if (meta.LedgerIndexNav == null)
                        {
                            meta.LedgerIndexNav = new LedgerIndex
                            {
                                Id = meta.Ledger_Id,
                                LedgerId = meta.Ledger_Id,
                                LedgerNav = lstLeder.Where(o => o.Id == meta.Ledger_Id).FirstOrDefault()
                            };
                            // The line ledger, or its sister concern, takes the positive amount,
                            // and ReferenceNumber comes from the line.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                OppositeLedger_Id = partyLedgerId,
                                Amount = (meta.Amount).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = meta.ReferenceNumber == null ? "" : meta.ReferenceNumber
                            });
                            // Party side, negated.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = partyLedgerId,
                                OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                Amount = (meta.Amount * -1).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = meta.ReferenceNumber == null ? "" : meta.ReferenceNumber
                            });
                            // Clears the temporary index.
                            meta.LedgerIndexNav = null;
                        }
                        else
                        {
                            // Existing-index path with the same sign pattern.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                OppositeLedger_Id = partyLedgerId,
                                Amount = (meta.Amount).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = meta.ReferenceNumber == null ? "" : meta.ReferenceNumber
                            });
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = partyLedgerId,
                                OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                Amount = (meta.Amount * -1).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = meta.ReferenceNumber == null ? "" : meta.ReferenceNumber
                            });
                        }

                    }

                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.AccountsBook == 2 && voucher.VoucherSeriesNav.VoucherGroupNav.InventoryBook == 0)
            {
                // AccountsBook 2 with InventoryBook 0 posts one row per line with a ledger, not a
                // pair. The row has the line's ledger and meta.Amount, with no OppositeLedger_Id
                // set. The party ledger is not used, so the rows net to zero only if the lines'
                // own amounts do.
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    if (!string.IsNullOrEmpty(meta.Ledger_Id))
                    {
                        if (meta.LedgerIndexNav == null)
                        {
                            // Temporary index so the sister-concern check can run.
                            meta.LedgerIndexNav = new LedgerIndex
                            {
                                Id = meta.Ledger_Id,
                                LedgerId = meta.Ledger_Id,
                                LedgerNav = lstLeder.Where(o => o.Id == meta.Ledger_Id).FirstOrDefault()
                            };
                            // ReferenceNumber comes from meta.Remark, with null becoming "",
                            // rather than from meta.ReferenceNumber. Amount keeps the line's sign,
                            // so lines of +100.00 and -100.00 give rows of +100.00 and -100.00.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                Amount = (meta.Amount).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = meta.Remark == null ? "" : meta.Remark
                            });
                            // Clears the temporary index.
                            meta.LedgerIndexNav = null;
                        }
                        else
                        {
                            // Existing-index path with the same single-row shape.
                            lstAB.Add(new AccountsBook
                            {
                                A = voucher.VoucherSeriesNav.A,
                                B = voucher.VoucherSeriesNav.B,
                                AB = voucher.VoucherSeriesNav.AB,
                                Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                Amount = (meta.Amount).Round(2),
                                Dated = voucher.VoucherDate,
                                Narration = voucher.Narration,
                                ReferenceNumber = meta.Remark == null ? "" : meta.Remark
                            });
                        }

                    }

                }
            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.AccountsBook == 3 && voucher.VoucherSeriesNav.VoucherGroupNav.InventoryBook == 0)
            {
                // AccountsBook 3 with InventoryBook 0 posts meta.Amount with the party positive
                // against the line's ledger. Unless RCM is 1, it also posts CAmt, SAmt and IAmt
                // with the party positive against meta.CLedgerId, SLedgerId and ILedgerId.
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    // A zero Amount skips only the ledger pair. The tax checks sit outside this
                    // block and still run for the line.
                    if (meta.Amount != 0)
                    {
                        if (!string.IsNullOrEmpty(meta.Ledger_Id))
                        {
                            if (meta.LedgerIndexNav == null)
                            {
                                // The temporary index requires the line's ledger to exist in
                                // lstLeder.
                                meta.LedgerIndexNav = new LedgerIndex
                                {
                                    Id = meta.Ledger_Id,
                                    LedgerId = meta.Ledger_Id,
                                    LedgerNav = lstLeder.Where(o => o.Id == meta.Ledger_Id).FirstOrDefault()
                                };
                                // Amount 1000.00 gives the party +1000.00 and the line ledger
                                // -1000.00 in the next row.
                                lstAB.Add(new AccountsBook
                                {
                                    A = voucher.VoucherSeriesNav.A,
                                    B = voucher.VoucherSeriesNav.B,
                                    AB = voucher.VoucherSeriesNav.AB,
                                    Ledger_Id = partyLedgerId,
                                    OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                    Amount = (meta.Amount).Round(2),
                                    Dated = voucher.VoucherDate,
                                    Narration = voucher.Narration,
                                    ReferenceNumber = ""
                                });
                                lstAB.Add(new AccountsBook
                                {
                                    A = voucher.VoucherSeriesNav.A,
                                    B = voucher.VoucherSeriesNav.B,
                                    AB = voucher.VoucherSeriesNav.AB,
                                    Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                    OppositeLedger_Id = partyLedgerId,
                                    Amount = (meta.Amount * -1).Round(2),
                                    Dated = voucher.VoucherDate,
                                    Narration = voucher.Narration,
                                    ReferenceNumber = ""
                                });
                                // Clears the temporary index.
                                meta.LedgerIndexNav = null;
                            }
                            else
                            {
                                // Existing-index path with the same signs.
                                lstAB.Add(new AccountsBook
                                {
                                    A = voucher.VoucherSeriesNav.A,
                                    B = voucher.VoucherSeriesNav.B,
                                    AB = voucher.VoucherSeriesNav.AB,
                                    Ledger_Id = partyLedgerId,
                                    OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                    Amount = (meta.Amount).Round(2),
                                    Dated = voucher.VoucherDate,
                                    Narration = voucher.Narration,
                                    ReferenceNumber = ""
                                });
                                lstAB.Add(new AccountsBook
                                {
                                    A = voucher.VoucherSeriesNav.A,
                                    B = voucher.VoucherSeriesNav.B,
                                    AB = voucher.VoucherSeriesNav.AB,
                                    Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                    OppositeLedger_Id = partyLedgerId,
                                    Amount = (meta.Amount * -1).Round(2),
                                    Dated = voucher.VoucherDate,
                                    Narration = voucher.Narration,
                                    ReferenceNumber = ""
                                });
                            }

                        }

                    }

                    // When voucher.RCM is 1, no tax rows are posted for any line, and the
                    // round-off block after the loop is skipped too. Any other RCM value,
                    // including 0, posts them.
                    if (voucher.RCM != 1)
                    {
                        // CAmt posts only when it is non-zero and the line names a CLedgerId. A
                        // non-zero CAmt with no ledger is silently left out.
                        if (meta.CAmt != 0)
                        {
                            if (!string.IsNullOrEmpty(meta.CLedgerId))
                            {
                                // If CLedgerNav is not loaded, a temporary LedgerIndex is built
                                // from lstLeder, and the CLedgerId must exist there.
                                if (meta.CLedgerNav == null)
                                {
                                    meta.CLedgerNav = new LedgerIndex
                                    {
                                        Id = meta.CLedgerId,
                                        LedgerId = meta.CLedgerId,
                                        LedgerNav = lstLeder.Where(o => o.Id == meta.CLedgerId).FirstOrDefault()
                                    };
                                    // Party +CAmt against the C ledger. CAmt 90.00 gives +90.00
                                    // here and -90.00 next.
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.CLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.CLedgerId : meta.CLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.CAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.CLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.CLedgerId : meta.CLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.CAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    // The temporary CLedgerNav is removed so the meta is left as
                                    // found.
                                    meta.CLedgerNav = null;
                                }
                                else
                                {
                                    // Existing CLedgerNav path; its LedgerNav must be loaded.
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.CLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.CLedgerId : meta.CLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.CAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.CLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.CLedgerId : meta.CLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.CAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                }

                            }

                        }
                        // SAmt follows the same steps with SLedgerId and SLedgerNav: non-zero,
                        // ledger named, temporary index if needed.
                        if (meta.SAmt != 0)
                        {
                            if (!string.IsNullOrEmpty(meta.SLedgerId))
                            {
                                if (meta.SLedgerNav == null)
                                {
                                    // The SLedgerId must exist in lstLeder for the temporary
                                    // index.
                                    meta.SLedgerNav = new LedgerIndex
                                    {
                                        Id = meta.SLedgerId,
                                        LedgerId = meta.SLedgerId,
                                        LedgerNav = lstLeder.Where(o => o.Id == meta.SLedgerId).FirstOrDefault()
                                    };
                                    // Party +SAmt against the S ledger; the next row negates it.
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.SLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.SLedgerId : meta.SLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.SAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.SLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.SLedgerId : meta.SLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.SAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    // Removes the temporary SLedgerNav.
                                    meta.SLedgerNav = null;
                                }
                                else
                                {
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.SLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.SLedgerId : meta.SLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.SAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.SLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.SLedgerId : meta.SLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.SAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                }

                            }

                        }

                        // IAmt follows the same steps with ILedgerId and ILedgerNav.
                        if (meta.IAmt != 0)
                        {
                            if (!string.IsNullOrEmpty(meta.ILedgerId))
                            {
                                if (meta.ILedgerNav == null)
                                {
                                    meta.ILedgerNav = new LedgerIndex
                                    {
                                        Id = meta.ILedgerId,
                                        LedgerId = meta.ILedgerId,
                                        LedgerNav = lstLeder.Where(o => o.Id == meta.ILedgerId).FirstOrDefault()
                                    };
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.ILedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.ILedgerId : meta.ILedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.IAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.ILedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.ILedgerId : meta.ILedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.IAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    // Removes the temporary ILedgerNav.
                                    meta.ILedgerNav = null;
                                }
                                else
                                {
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.ILedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.ILedgerId : meta.ILedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.IAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.ILedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.ILedgerId : meta.ILedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.IAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                }

                            }

                        }
                    }
                }

                // Reset before the RCM test, so it is still null when round off is skipped.
                roundOffLedgerId = null;
                // Round off, like the tax rows, is posted only when RCM is not 1.
                if (voucher.RCM != 1)
                {
                    // The first ledger named exactly "Round Off" is used, redirected to its sister
                    // concern when one is linked.
                    if (lstLeder.Where(o => o.Name == "Round Off").Count() > 0)
                    {
                        roundOffLedgerId = lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId == null ?
                                   lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().Id :
                                   lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId;
                    }

                    // From the unnumbered first row: the party gets +RoundOff and the round-off
                    // ledger -RoundOff. RoundOff -0.30 gives -0.30 and +0.30.
                    if (voucher.RoundOff != 0)
                    {
                        // Round Off Effect
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = roundOffLedgerId,
                            Amount = (voucher.RoundOff).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        // Round-off ledger side, negated.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = roundOffLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (voucher.RoundOff * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                }

            }
            else if (voucher.VoucherSeriesNav.VoucherGroupNav.AccountsBook == -3 && voucher.VoucherSeriesNav.VoucherGroupNav.InventoryBook == 0)
            {
                // AccountsBook -3 with InventoryBook 0 mirrors 3. The line ledger and tax ledgers
                // are positive and the party negative, with the same RCM gating of tax and
                // round-off rows.
                foreach (var meta in voucher.Metas.OrderBy(o => o.Serial))
                {
                    // Only lines with a non-zero Amount get the ledger pair, and the tax block
                    // below runs regardless.
                    if (meta.Amount != 0)
                    {
                        if (!string.IsNullOrEmpty(meta.Ledger_Id))
                        {
                            if (meta.LedgerIndexNav == null)
                            {
                                // The temporary index requires the line's ledger in lstLeder.
                                meta.LedgerIndexNav = new LedgerIndex
                                {
                                    Id = meta.Ledger_Id,
                                    LedgerId = meta.Ledger_Id,
                                    LedgerNav = lstLeder.Where(o => o.Id == meta.Ledger_Id).FirstOrDefault()
                                };
                                // Line ledger +Amount and party -Amount, so 1000.00 gives +1000.00
                                // and -1000.00.
                                lstAB.Add(new AccountsBook
                                {
                                    A = voucher.VoucherSeriesNav.A,
                                    B = voucher.VoucherSeriesNav.B,
                                    AB = voucher.VoucherSeriesNav.AB,
                                    Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                    OppositeLedger_Id = partyLedgerId,
                                    Amount = (meta.Amount).Round(2),
                                    Dated = voucher.VoucherDate,
                                    Narration = voucher.Narration,
                                    ReferenceNumber = ""
                                });
                                lstAB.Add(new AccountsBook
                                {
                                    A = voucher.VoucherSeriesNav.A,
                                    B = voucher.VoucherSeriesNav.B,
                                    AB = voucher.VoucherSeriesNav.AB,
                                    Ledger_Id = partyLedgerId,
                                    OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                    Amount = (meta.Amount * -1).Round(2),
                                    Dated = voucher.VoucherDate,
                                    Narration = voucher.Narration,
                                    ReferenceNumber = ""
                                });
                                // Clears the temporary index.
                                meta.LedgerIndexNav = null;
                            }
                            else
                            {
                                // Existing-index path with the same signs.
                                lstAB.Add(new AccountsBook
                                {
                                    A = voucher.VoucherSeriesNav.A,
                                    B = voucher.VoucherSeriesNav.B,
                                    AB = voucher.VoucherSeriesNav.AB,
                                    Ledger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                    OppositeLedger_Id = partyLedgerId,
                                    Amount = (meta.Amount).Round(2),
                                    Dated = voucher.VoucherDate,
                                    Narration = voucher.Narration,
                                    ReferenceNumber = ""
                                });
                                lstAB.Add(new AccountsBook
                                {
                                    A = voucher.VoucherSeriesNav.A,
                                    B = voucher.VoucherSeriesNav.B,
                                    AB = voucher.VoucherSeriesNav.AB,
                                    Ledger_Id = partyLedgerId,
                                    OppositeLedger_Id = meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId == null ? meta.Ledger_Id : meta.LedgerIndexNav.LedgerNav.SisterConcernLedgerId,
                                    Amount = (meta.Amount * -1).Round(2),
                                    Dated = voucher.VoucherDate,
                                    Narration = voucher.Narration,
                                    ReferenceNumber = ""
                                });
                            }
                        }
                    }

                    // RCM 1 suppresses the tax rows here, as in AccountsBook 3.
                    if (voucher.RCM != 1)
                    {
                        if (meta.CAmt != 0)
                        {
                            if (!string.IsNullOrEmpty(meta.CLedgerId))
                            {
                                if (meta.CLedgerNav == null)
                                {
                                    // Temporary CLedgerNav when none is loaded; the CLedgerId must
                                    // exist in lstLeder.
                                    meta.CLedgerNav = new LedgerIndex
                                    {
                                        Id = meta.CLedgerId,
                                        LedgerId = meta.CLedgerId,
                                        LedgerNav = lstLeder.Where(o => o.Id == meta.CLedgerId).FirstOrDefault()
                                    };
                                    // The C ledger gets +CAmt and the party -CAmt in the next row.
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.CLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.CLedgerId : meta.CLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.CAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.CLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.CLedgerId : meta.CLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.CAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    // Removes the temporary CLedgerNav.
                                    meta.CLedgerNav = null;
                                }
                                else
                                {
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.CLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.CLedgerId : meta.CLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.CAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.CLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.CLedgerId : meta.CLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.CAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                }
                            }
                        }
                        // SAmt pair with the S ledger positive, posted only with a non-zero amount
                        // and a named SLedgerId.
                        if (meta.SAmt != 0)
                        {
                            if (!string.IsNullOrEmpty(meta.SLedgerId))
                            {
                                if (meta.SLedgerNav == null)
                                {
                                    meta.SLedgerNav = new LedgerIndex
                                    {
                                        Id = meta.SLedgerId,
                                        LedgerId = meta.SLedgerId,
                                        LedgerNav = lstLeder.Where(o => o.Id == meta.SLedgerId).FirstOrDefault()
                                    };
                                    // S ledger +SAmt; the party follows with -SAmt.
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.SLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.SLedgerId : meta.SLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.SAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.SLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.SLedgerId : meta.SLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.SAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    // Removes the temporary SLedgerNav.
                                    meta.SLedgerNav = null;
                                }
                                else
                                {
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.SLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.SLedgerId : meta.SLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.SAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.SLedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.SLedgerId : meta.SLedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.SAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                }

                            }

                        }
                        if (meta.IAmt != 0)
                        {
                            if (!string.IsNullOrEmpty(meta.ILedgerId))
                            {
                                if (meta.ILedgerNav == null)
                                {
                                    meta.ILedgerNav = new LedgerIndex
                                    {
                                        Id = meta.ILedgerId,
                                        LedgerId = meta.ILedgerId,
                                        LedgerNav = lstLeder.Where(o => o.Id == meta.ILedgerId).FirstOrDefault()
                                    };
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.ILedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.ILedgerId : meta.ILedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.IAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.ILedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.ILedgerId : meta.ILedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.IAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    // Removes the temporary ILedgerNav.
                                    meta.ILedgerNav = null;
                                }
                                else
                                {
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = meta.ILedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.ILedgerId : meta.ILedgerNav.LedgerNav.SisterConcernLedgerId,
                                        OppositeLedger_Id = partyLedgerId,
                                        Amount = (meta.IAmt).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                    lstAB.Add(new AccountsBook
                                    {
                                        A = voucher.VoucherSeriesNav.A,
                                        B = voucher.VoucherSeriesNav.B,
                                        AB = voucher.VoucherSeriesNav.AB,
                                        Ledger_Id = partyLedgerId,
                                        OppositeLedger_Id = meta.ILedgerNav.LedgerNav.SisterConcernLedgerId == null ? meta.ILedgerId : meta.ILedgerNav.LedgerNav.SisterConcernLedgerId,
                                        Amount = (meta.IAmt * -1).Round(2),
                                        Dated = voucher.VoucherDate,
                                        Narration = voucher.Narration,
                                        ReferenceNumber = ""
                                    });
                                }

                            }

                        }
                    }
                }

                // Reset before the RCM test, so it stays null when round off is skipped.
                roundOffLedgerId = null;
                // Round off is posted only when RCM is not 1.
                if (voucher.RCM != 1)
                {
                    if (lstLeder.Where(o => o.Name == "Round Off").Count() > 0)
                    {
                        roundOffLedgerId = lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId == null ?
                                   lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().Id :
                                   lstLeder.Where(o => o.Name == "Round Off").FirstOrDefault().SisterConcernLedgerId;
                    }

                    // From the unnumbered first row: the round-off ledger gets +RoundOff and the
                    // party -RoundOff, the opposite of AccountsBook 3.
                    if (voucher.RoundOff != 0)
                    {
                        // Round Off Effect
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = roundOffLedgerId,
                            OppositeLedger_Id = partyLedgerId,
                            Amount = (voucher.RoundOff).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                        // Party side, negated.
                        lstAB.Add(new AccountsBook
                        {
                            A = voucher.VoucherSeriesNav.A,
                            B = voucher.VoucherSeriesNav.B,
                            AB = voucher.VoucherSeriesNav.AB,
                            Ledger_Id = partyLedgerId,
                            OppositeLedger_Id = roundOffLedgerId,
                            Amount = (voucher.RoundOff * -1).Round(2),
                            Dated = voucher.VoucherDate,
                            Narration = voucher.Narration,
                            ReferenceNumber = ""
                        });
                    }
                }

            }

            // Numbering starts at 1 and follows insertion order across all rows, so Serial records
            // the posting order built above.
            serial = 1;
            foreach (var entry in lstAB)
            {
                // Every row is stamped with the voucher's Id here, since the rows were created
                // without it.
                entry.VoucherId = voucher.Id;
                // Post-increment: the first row gets 1, and serial then becomes 2 for the next
                // row.
                entry.Serial = serial++;
                // The row Id joins "V|", the voucher Id, "|" and the serial. For voucher Id "17"
                // the rows become "V|17|1", "V|17|2" and so on, so ids are unique within one call
                // and the same ones come back if the voucher is written again.
                entry.Id = "V|" + voucher.Id + "|" + entry.Serial;
            }
            // Returns the numbered rows. The caller must persist or discard them, since this
            // method stores nothing.
            return lstAB;
        }
        #endregion
    }
}
