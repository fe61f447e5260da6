/*
 * Customer lookup result stored as an entity whose id is the customer id handed to the base
 * Entity, carrying a name and a list of string pairs.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Lookup
{
    public class CustomerLookup : Entity, IAggregateRoot
    {
        public string Name { get; set; }
        public List<Tuple<string, string>> Lines { get; set; }

        /// <summary>
        /// Chains with an empty id, so Name and Lines start non-null even when no customer id is
        /// given.
        /// </summary>
        public CustomerLookup() : this("")
        {

        }

        public CustomerLookup(string customerId) : base(customerId)
        {
            Name = string.Empty;
            Lines = new List<Tuple<string, string>>();
        }
    }
}
