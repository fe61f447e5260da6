/*
 * Represents a location such as a store, as an aggregate root keyed by location id, with a name,
 * code, store number and type. LocationService returns lists of these from its repository.
 */
using System;
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Locations
{
    public class Location : Entity, IAggregateRoot
	{
        #region Fields
        private string name;
        private string code;
        private string storeNumber;
        private string type;

        #endregion 

        #region Properties

        /// <summary>
        /// Name, code and store number start empty. Type keeps its default null until assigned.
        /// </summary>
        public Location(string locationId) : base(locationId)
        {
            name = string.Empty;
            code = string.Empty;
            storeNumber = string.Empty;
        }

        #endregion

        
        public string Name
        {
            get 
            {
                return name;
            }
            set 
            {
                name = value;
            }
        }
        public string Code
        {
            get 
            {
                return code;
            }
            set 
            {
                code = value;
            }
        }
        
        public string StoreNumber
        {
            get
            {
                return storeNumber;
            }
            set
            {
                storeNumber = value;
            }
        }

        public string Type
        {
            get 
            {
                return type;
            }
            set 
            {
                type = value;
            }
        }

        /// <summary>
        /// The name is the text shown wherever a location is turned into a string.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
	}
}
