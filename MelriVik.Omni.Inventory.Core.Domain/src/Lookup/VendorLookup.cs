/*
 * Vendor lookup result stored as an entity keyed by the vendor id passed to the base Entity,
 * holding a name and a list of string pairs.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Lookup
{
    public class VendorLookup : Entity, IAggregateRoot
    {
        public string Name { get; set; }
        public List<Tuple<string, string>> Lines { get; set; }

        /// <summary>
        /// Uses an empty id so Name and Lines are initialised, not null.
        /// </summary>
        public VendorLookup() : this("")
        {

        }

        public VendorLookup(string vendorId) : base(vendorId)
        {
            Name = string.Empty;
            Lines = new List<Tuple<string, string>>();
        }

    }
}
