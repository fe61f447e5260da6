/*
 * Builds one DocumentLine from a DocumentLinesTable row. Each call creates its own ItemRepository
 * and asks it for the line's item and vendor by their stored ids, while quantities are read as
 * text and converted. Stored barcode and variant values are then laid onto the fetched item
 * object, so the item lookup has to come before them. Enum columns are cast from integers and the
 * flag columns go through SqlMobileHelper.ToBool.
 */
using System;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Documents
{
	internal class DocumentLineFactory
	{
		internal static class FieldNames
		{
            public const string DocumentId = "DocumentId";
			public const string LineNum = "LineNum";
			public const string Item = "Item";
			public const string Qty = "Qty";
			public const string OutstandingQty = "OutstandingQty";
			public const string EnteredQty = "EnteredQty";
			public const string Voided = "Voided";
			public const string UnitOfMeasure = "UnitOfMeasure";
			public const string UnitOfMeasureQty = "UnitOfMeasureQty";
			public const string QuantityBase = "QuantityBase";
			public const string OutstandingQuantityBase = "OutstandingQuantityBase";
			public const string Vendor = "Vendor";
			public const string DisplayOrder = "DisplayOrder";
			public const string LineInputMethod = "LineInputMethod";
			public const string ScanItemOnRecount = "ScanItemOnRecount";
            public const string Barcode = "Barcode";
            public const string VariantId = "VariantId";
		}

		public DocumentLine BuildEntity(IDataReader reader)
		{
            var itemRepository = new ItemRepository();
			// LineNum is handed to the constructor as text.
			var documentLine = new DocumentLine(reader[FieldNames.LineNum].ToString());
			documentLine.Item = itemRepository.ItemGetById(reader[FieldNames.Item].ToString());
			//Decimal quantities -----------------------------------------------------------
			documentLine.Qty = Convert.ToDecimal(reader[FieldNames.Qty].ToString());
			documentLine.OutstandingQty = Convert.ToDecimal(reader[FieldNames.OutstandingQty].ToString());
			documentLine.EnteredQty = Convert.ToDecimal(reader[FieldNames.EnteredQty].ToString());
			documentLine.Voided = (SqlMobileHelper.ToBool(reader[FieldNames.Voided]));
			//Decimal quantities in base unit of measure -----------------------------------
			documentLine.QuantityBase = Convert.ToDecimal(reader[FieldNames.QuantityBase].ToString());
			documentLine.OutstandingQtyBase = Convert.ToDecimal(reader[FieldNames.OutstandingQuantityBase].ToString());
			// The vendor is resolved through the same ItemRepository instance as the item.
			documentLine.Vendor = itemRepository.VendorGetById(reader[FieldNames.Vendor].ToString());
			documentLine.DisplayOrder = Convert.ToInt32(reader[FieldNames.DisplayOrder].ToString());
			// The stored integer is cast to the enum without a range check.
			documentLine.InputMethod = (DocumentLineInputMethod)Convert.ToInt32(reader[FieldNames.LineInputMethod].ToString());
			documentLine.ScanItemOnRecount = SqlMobileHelper.ToBool(reader[FieldNames.ScanItemOnRecount]);
			// Rebuilt from the code column and its quantity column, e.g. "BOX" and 12 give new
			// UnitOfMeasure("BOX", 12).
			documentLine.UnitOfMeasure = new UnitOfMeasure(reader[FieldNames.UnitOfMeasure].ToString(), Convert.ToDecimal(reader[FieldNames.UnitOfMeasureQty].ToString()));
		    // A DBNull barcode leaves the Barcode that ItemGetById returned; only a stored value
		    // replaces it.
		    if (reader[FieldNames.Barcode] != DBNull.Value)
		    {
                documentLine.Item.Barcode = new Barcode(reader[FieldNames.Barcode].ToString());
		    }
		    // Same rule for the variant: only a non-null column overrides what the fetched item
		    // carries.
		    if (reader[FieldNames.VariantId] != DBNull.Value)
		    {
		        documentLine.Item.Variant = new Variant(reader[FieldNames.VariantId].ToString());
		    }
			return documentLine;
		}
	}
}
