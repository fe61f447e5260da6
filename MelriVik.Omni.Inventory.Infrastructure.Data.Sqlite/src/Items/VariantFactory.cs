/*
 * Maps one variant registration row to a Variant. The Variant column becomes its id, the Code
 * column its FrameworkCode, and six dimension columns are copied across as text.
 */
using MelriVik.Omni.Inventory.Core.Domain.Items;
using System.Data;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items
{
    public class VariantFactory
    {
        #region Fields
        /// <summary>
        /// Column names read by BuildEntity. The constants Id and FrameworkCode name the columns
        /// Variant and Code.
        /// </summary>
        public static class FieldNames
        {
            public const string Id = "Variant";
            public const string FrameworkCode = "Code";
            public const string VariantDimension1 = "VariantDimension1";
            public const string VariantDimension2 = "VariantDimension2";
            public const string VariantDimension3 = "VariantDimension3";
            public const string VariantDimension4 = "VariantDimension4";
            public const string VariantDimension5 = "VariantDimension5";
            public const string VariantDimension6 = "VariantDimension6";
        }
        
        #endregion
        #region Methods
        public  Variant BuildEntity(IDataReader reader)
        {
            // Each column is read by name and turned into text with ToString, so a database null
            // becomes an empty string rather than null.
            Variant entity = new Variant(reader[VariantFactory.FieldNames.Id].ToString());

            entity.FrameworkCode = reader[FieldNames.FrameworkCode].ToString();

            entity.VariantDimension1 = reader[FieldNames.VariantDimension1].ToString();
            entity.VariantDimension2 = reader[FieldNames.VariantDimension2].ToString();
            entity.VariantDimension3 = reader[FieldNames.VariantDimension3].ToString();
            entity.VariantDimension4 = reader[FieldNames.VariantDimension4].ToString();
            entity.VariantDimension5 = reader[FieldNames.VariantDimension5].ToString();
            entity.VariantDimension6 = reader[FieldNames.VariantDimension6].ToString();
            
            return entity;
        }

        #endregion

    }
}
