/*
 * Turns the customer, item and vendor lookup contract objects that LookupRepository receives into
 * domain lookup objects. Each BuildEntity overload copies the identifying fields into a new domain
 * object. It then walks twenty numbered LeftLineN/RightLineN pairs in order from 1 to 20 and
 * appends a (left, right) tuple to Lines only when both halves are non-null and non-empty. Skipped
 * pairs leave no gap, so a tuple's index in Lines need not match its number on the contract. The
 * factory holds no state, and LookupRepository creates a new one for each call.
 */
using System;
using MelriVik.Omni.Inventory.Core.Domain.Lookup;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Lookup
{
    public class LookupFactory
    {
        /// <summary>
        /// Maps a customer lookup contract to a CustomerLookup. There is no null guard, so a null
        /// argument throws NullReferenceException on the first property read, and inside
        /// LookupRepository that exception reaches HandleException like a failed service call.
        /// </summary>
        public CustomerLookup BuildEntity(LSOmni.Contracts.Data.Inventory.CustomerLookup customerLookup)
        {
            // CustomerId on the contract becomes Id on the domain object. Only Id, Name and Lines
            // are filled in by this method.
            CustomerLookup retVal = new CustomerLookup
                                    {
                                        Id = customerLookup.CustomerId,
                                        Name = customerLookup.Name
                                    };

            // Both halves must be present. A pair with text on one side only, for example
            // LeftLine1 set and RightLine1 null, is dropped entirely rather than kept with a blank
            // side.
            if (!string.IsNullOrEmpty(customerLookup.LeftLine1) &&
                !string.IsNullOrEmpty(customerLookup.RightLine1))
            {
                // Item1 of the tuple holds the left text and Item2 the right text, and both
                // strings are stored exactly as given, with no trimming.
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine1, customerLookup.RightLine1));
            }

            // Worked example: if pair 1 is dropped and pair 2 is complete, pair 2 becomes
            // Lines[0], so a consumer cannot recover the contract numbering from the index.
            if (!string.IsNullOrEmpty(customerLookup.LeftLine2) &&
                !string.IsNullOrEmpty(customerLookup.RightLine2))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine2, customerLookup.RightLine2));
            }

            // string.IsNullOrEmpty counts a whitespace-only value such as a single space as
            // present, so a pair made of spaces is still appended.
            if (!string.IsNullOrEmpty(customerLookup.LeftLine3) &&
                !string.IsNullOrEmpty(customerLookup.RightLine3))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine3, customerLookup.RightLine3));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine4) &&
                !string.IsNullOrEmpty(customerLookup.RightLine4))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine4, customerLookup.RightLine4));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine5) &&
                !string.IsNullOrEmpty(customerLookup.RightLine5))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine5, customerLookup.RightLine5));
            }

            // Pairs are tested strictly in numeric order, so Lines keeps the contract order of the
            // pairs that pass. With pairs 1, 2, 4 and 5 dropped, complete pairs 3 and 6 give
            // Lines[0] from pair 3 and Lines[1] from pair 6.
            if (!string.IsNullOrEmpty(customerLookup.LeftLine6) &&
                !string.IsNullOrEmpty(customerLookup.RightLine6))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine6, customerLookup.RightLine6));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine7) &&
                !string.IsNullOrEmpty(customerLookup.RightLine7))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine7, customerLookup.RightLine7));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine8) &&
                !string.IsNullOrEmpty(customerLookup.RightLine8))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine8, customerLookup.RightLine8));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine9) &&
                !string.IsNullOrEmpty(customerLookup.RightLine9))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine9, customerLookup.RightLine9));
            }

            // Each block checks only its own pair. A dropped pair earlier in the sequence never
            // stops a later pair from being added.
            if (!string.IsNullOrEmpty(customerLookup.LeftLine10) &&
                !string.IsNullOrEmpty(customerLookup.RightLine10))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine10, customerLookup.RightLine10));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine11) &&
                !string.IsNullOrEmpty(customerLookup.RightLine11))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine11, customerLookup.RightLine11));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine12) &&
                !string.IsNullOrEmpty(customerLookup.RightLine12))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine12, customerLookup.RightLine12));
            }

            // Duplicate pairs are not merged. If pair 13 repeats the text of an earlier pair, both
            // tuples appear in Lines.
            if (!string.IsNullOrEmpty(customerLookup.LeftLine13) &&
                !string.IsNullOrEmpty(customerLookup.RightLine13))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine13, customerLookup.RightLine13));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine14) &&
                !string.IsNullOrEmpty(customerLookup.RightLine14))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine14, customerLookup.RightLine14));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine15) &&
                !string.IsNullOrEmpty(customerLookup.RightLine15))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine15, customerLookup.RightLine15));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine16) &&
                !string.IsNullOrEmpty(customerLookup.RightLine16))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine16, customerLookup.RightLine16));
            }

            // Each block appends at the end of Lines, so reordering these blocks would reorder the
            // entries that consumers see.
            if (!string.IsNullOrEmpty(customerLookup.LeftLine17) &&
                !string.IsNullOrEmpty(customerLookup.RightLine17))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine17, customerLookup.RightLine17));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine18) &&
                !string.IsNullOrEmpty(customerLookup.RightLine18))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine18, customerLookup.RightLine18));
            }

            if (!string.IsNullOrEmpty(customerLookup.LeftLine19) &&
                !string.IsNullOrEmpty(customerLookup.RightLine19))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine19, customerLookup.RightLine19));
            }

            // Pair 20 is the last one read, so this method appends at most twenty tuples, and it
            // reaches twenty only when every pair is complete.
            if (!string.IsNullOrEmpty(customerLookup.LeftLine20) &&
                !string.IsNullOrEmpty(customerLookup.RightLine20))
            {
                retVal.Lines.Add(new Tuple<string, string>(customerLookup.LeftLine20, customerLookup.RightLine20));
            }

            // The object is returned even when no pair passed the test; in that case this method
            // adds nothing to Lines.
            return retVal;
        }

        /// <summary>
        /// Maps an item lookup contract to an ItemLookup with the same line rule as the customer
        /// overload. The argument must be non-null for the same reason, since its properties are
        /// read without a check.
        /// </summary>
        public ItemLookup BuildEntity(LSOmni.Contracts.Data.Inventory.ItemLookup itemLookup)
        {
            // Besides Id (taken from ItemId) and Description, the variant code and both variant
            // descriptions are copied unchanged even when empty. Only the numbered lines are
            // filtered.
            ItemLookup retVal = new ItemLookup
                                {
                                    Id = itemLookup.ItemId,
                                    Description = itemLookup.Description,
                                    VariantCode = itemLookup.VariantCode,
                                    VariantDescription1 = itemLookup.VariantDescription1,
                                    VariantDescription2 = itemLookup.VariantDescription2
                                };

            // A tuple is appended only when LeftLine1 and RightLine1 are both non-empty, the same
            // test as in the customer overload.
            if (!string.IsNullOrEmpty(itemLookup.LeftLine1) &&
                !string.IsNullOrEmpty(itemLookup.RightLine1))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine1, itemLookup.RightLine1));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine2) &&
                !string.IsNullOrEmpty(itemLookup.RightLine2))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine2, itemLookup.RightLine2));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine3) &&
                !string.IsNullOrEmpty(itemLookup.RightLine3))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine3, itemLookup.RightLine3));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine4) &&
                !string.IsNullOrEmpty(itemLookup.RightLine4))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine4, itemLookup.RightLine4));
            }

            // Example: if pairs 1 to 4 are complete and pair 5 has an empty RightLine5, Lines
            // holds four tuples after this block, and a complete pair 6 becomes Lines[4].
            if (!string.IsNullOrEmpty(itemLookup.LeftLine5) &&
                !string.IsNullOrEmpty(itemLookup.RightLine5))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine5, itemLookup.RightLine5));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine6) &&
                !string.IsNullOrEmpty(itemLookup.RightLine6))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine6, itemLookup.RightLine6));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine7) &&
                !string.IsNullOrEmpty(itemLookup.RightLine7))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine7, itemLookup.RightLine7));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine8) &&
                !string.IsNullOrEmpty(itemLookup.RightLine8))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine8, itemLookup.RightLine8));
            }

            // The test is written out separately in every block of all three overloads, so a
            // change to the rule takes effect only in the blocks where it is edited.
            if (!string.IsNullOrEmpty(itemLookup.LeftLine9) &&
                !string.IsNullOrEmpty(itemLookup.RightLine9))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine9, itemLookup.RightLine9));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine10) &&
                !string.IsNullOrEmpty(itemLookup.RightLine10))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine10, itemLookup.RightLine10));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine11) &&
                !string.IsNullOrEmpty(itemLookup.RightLine11))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine11, itemLookup.RightLine11));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine12) &&
                !string.IsNullOrEmpty(itemLookup.RightLine12))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine12, itemLookup.RightLine12));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine13) &&
                !string.IsNullOrEmpty(itemLookup.RightLine13))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine13, itemLookup.RightLine13));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine14) &&
                !string.IsNullOrEmpty(itemLookup.RightLine14))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine14, itemLookup.RightLine14));
            }

            // An entry whose left text is present but whose right text is empty, such as a label
            // with no value, does not appear in Lines at all.
            if (!string.IsNullOrEmpty(itemLookup.LeftLine15) &&
                !string.IsNullOrEmpty(itemLookup.RightLine15))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine15, itemLookup.RightLine15));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine16) &&
                !string.IsNullOrEmpty(itemLookup.RightLine16))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine16, itemLookup.RightLine16));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine17) &&
                !string.IsNullOrEmpty(itemLookup.RightLine17))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine17, itemLookup.RightLine17));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine18) &&
                !string.IsNullOrEmpty(itemLookup.RightLine18))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine18, itemLookup.RightLine18));
            }

            if (!string.IsNullOrEmpty(itemLookup.LeftLine19) &&
                !string.IsNullOrEmpty(itemLookup.RightLine19))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine19, itemLookup.RightLine19));
            }

            // Last pair for items. After this block, this call has added between zero and twenty
            // tuples.
            if (!string.IsNullOrEmpty(itemLookup.LeftLine20) &&
                !string.IsNullOrEmpty(itemLookup.RightLine20))
            {
                retVal.Lines.Add(new Tuple<string, string>(itemLookup.LeftLine20, itemLookup.RightLine20));
            }

            // As with customers, the item lookup is returned even when every pair was skipped.
            return retVal;
        }

        /// <summary>
        /// Vendor counterpart: VendorId becomes Id, Name is copied, and then the same twenty pairs
        /// are filtered. This overload has no null guard either, so a null argument throws on the
        /// first read.
        /// </summary>
        public VendorLookup BuildEntity(LSOmni.Contracts.Data.Inventory.VendorLookup vendorLookup)
        {
            VendorLookup retVal = new VendorLookup
                                  {
                                      Id = vendorLookup.VendorId,
                                      Name = vendorLookup.Name
                                  };

            // Both sides of pair 1 must be non-empty for a tuple to be added, as in the other two
            // overloads.
            if (!string.IsNullOrEmpty(vendorLookup.LeftLine1) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine1))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine1, vendorLookup.RightLine1));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine2) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine2))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine2, vendorLookup.RightLine2));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine3) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine3))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine3, vendorLookup.RightLine3));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine4) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine4))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine4, vendorLookup.RightLine4));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine5) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine5))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine5, vendorLookup.RightLine5));
            }

            // Example: if pairs 1 to 5 have only their LeftLine set and pair 6 is complete, Lines
            // receives a single entry, taken from pair 6.
            if (!string.IsNullOrEmpty(vendorLookup.LeftLine6) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine6))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine6, vendorLookup.RightLine6));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine7) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine7))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine7, vendorLookup.RightLine7));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine8) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine8))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine8, vendorLookup.RightLine8));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine9) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine9))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine9, vendorLookup.RightLine9));
            }

            // Pair 10 is handled the same way as the single-digit pairs; its number affects only
            // where its tuple falls in Lines relative to the others.
            if (!string.IsNullOrEmpty(vendorLookup.LeftLine10) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine10))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine10, vendorLookup.RightLine10));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine11) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine11))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine11, vendorLookup.RightLine11));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine12) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine12))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine12, vendorLookup.RightLine12));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine13) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine13))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine13, vendorLookup.RightLine13));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine14) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine14))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine14, vendorLookup.RightLine14));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine15) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine15))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine15, vendorLookup.RightLine15));
            }

            // A pair that fails the test is not recorded anywhere, so the dropped text is lost to
            // callers of this factory.
            if (!string.IsNullOrEmpty(vendorLookup.LeftLine16) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine16))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine16, vendorLookup.RightLine16));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine17) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine17))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine17, vendorLookup.RightLine17));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine18) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine18))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine18, vendorLookup.RightLine18));
            }

            if (!string.IsNullOrEmpty(vendorLookup.LeftLine19) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine19))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine19, vendorLookup.RightLine19));
            }

            // Final vendor pair. With all twenty complete, Lines[19] holds LeftLine20 and
            // RightLine20.
            if (!string.IsNullOrEmpty(vendorLookup.LeftLine20) &&
                !string.IsNullOrEmpty(vendorLookup.RightLine20))
            {
                retVal.Lines.Add(new Tuple<string, string>(vendorLookup.LeftLine20, vendorLookup.RightLine20));
            }

            // The vendor lookup is returned whether or not any line was appended.
            return retVal;
        }
    }
}
