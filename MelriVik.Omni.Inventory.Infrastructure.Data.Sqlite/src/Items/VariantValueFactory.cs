/*
 * Builds one ExtendedVariant from a row of extended variant values. It copies the item id,
 * dimension, code and value as text and parses LogicalOrder into an integer.
 */
using System;
using System.Data;

using MelriVik.Omni.Inventory.Core.Domain.Items;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items
{
    internal class VariantValueFactory
    {
        /// <summary>
        /// Column names read by BuildEntity.
        /// </summary>
        internal static class FieldNames
        {
            public const string ItemId = "ItemId";
            public const string Dimension = "Dimension";
            public const string Code = "Code";
            public const string Value = "Value";
            public const string LogicalOrder = "LogicalOrder";
        }

        public Core.Domain.Items.ExtendedVariant BuildEntity(IDataReader reader)
        {
            // LogicalOrder goes through its text form into Convert.ToInt32. A null column becomes
            // an empty string, which throws a FormatException that the repository wraps.
            return new Core.Domain.Items.ExtendedVariant()
            {
                ItemId = reader[VariantValueFactory.FieldNames.ItemId].ToString(),
                Dimension = reader[VariantValueFactory.FieldNames.Dimension].ToString(),
                Code = reader[VariantValueFactory.FieldNames.Code].ToString(),
                Value = reader[VariantValueFactory.FieldNames.Value].ToString(),
                LogicalOrder = Convert.ToInt32(reader[VariantValueFactory.FieldNames.LogicalOrder].ToString())
            };
        }
    }
}
