/*
 * Turns one unit-of-measure row into a UnitOfMeasure from its unit code text and its quantity per
 * unit, parsed into a decimal.
 */
using System;
using System.Data;

using MelriVik.Omni.Inventory.Core.Domain.Items;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items
{
    internal class UnitOfMeasureFactory
    {
        #region Fields
        /// <summary>
        /// Column names of the unit table; BuildEntity reads the same names as string literals.
        /// </summary>
        internal static class FieldNames
        {
            public const string ItemId = "ItemId";
            public const string UnitOfMeasureCode = "UnitOfMeasureCode";
            public const string QtyPerUnitOfMeasure = "QtyPerUnitOfMeasure";
        }
        #endregion

        #region Methods

        public UnitOfMeasure BuildEntity(IDataReader reader)
        {
            // The quantity is parsed from its text with Convert.ToDecimal using the current
            // culture. Text that does not parse throws, and the repository wraps that error in an
            // InventoryException.
            return new UnitOfMeasure(reader["UnitOfMeasureCode"].ToString(),
                                     Convert.ToDecimal(reader["QtyPerUnitOfMeasure"].ToString()));
        }
        #endregion
    }
}
