/*
 * Item lookup result stored as an entity keyed by the item id passed to the base Entity. It
 * carries descriptive text for the item and its variant plus a list of string pairs. Both
 * constructors leave every string empty and the list allocated, so callers never see null members
 * from construction.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Lookup
{
    public class ItemLookup : Entity, IAggregateRoot
    {
        public string Description { get; set; }
        public string VariantCode { get; set; }
        public string VariantDescription1 { get; set; }
        public string VariantDescription2 { get; set; }
        /// <summary>
        /// Starts as an empty list, never null, so callers can add pairs without checking.
        /// </summary>
        public List<Tuple<string, string>> Lines { get; set; }

        /// <summary>
        /// Chains to the id constructor with an empty id, so the empty-string and empty-list
        /// defaults still apply.
        /// </summary>
        public ItemLookup() : this("")
        {

        }

        public ItemLookup(string itemId) : base(itemId)
        {
            Description = string.Empty;
            VariantCode = string.Empty;
            VariantDescription1 = string.Empty;
            VariantDescription2 = string.Empty;
            Lines = new List<Tuple<string, string>>();
        }
    }
}
