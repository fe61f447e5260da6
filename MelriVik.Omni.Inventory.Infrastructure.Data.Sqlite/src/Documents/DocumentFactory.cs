/*
 * Maps one DocumentHeaderTable row to a Document header. Nearly every column goes through ToString
 * before Convert, so a numeric column works whether SQLite returns it as a number or as text.
 * DocumentLines is not touched here.
 */
using System;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Documents
{
	internal class DocumentFactory
	{
		internal static class FieldNames
		{
			/// <summary>
			/// The key column is named DocumentId, the same name the repository's queries filter
			/// on.
			/// </summary>
			public const string Id = "DocumentId";
			public const string TransactionId = "TransactionId";
			public const string TransactionType = "TransactionType";
			public const string DocumentNumber = "DocumentNumber";
			public const string Terminal = "Terminal";
			public const string InventoryLocation = "InventoryLocation";
			public const string TotalQty = "TotalQty";
			public const string QtyLeft = "QtyLeft";
			public const string DocumentMember = "DocumentMember";
			public const string DocumentMemberName = "DocumentMemberName";
			public const string DocumentType = "DocumentType";
			public const string ExpectedDate = "ExpectedDate";
			public const string BlindTotalNumberOfRecounts = "BlindTotalNumberOfRecounts";
			public const string BlindRecountCounter = "BlindRecountCounter";
			public const string InputType = "InputType";
			public const string IsReceivePO = "IsReceivePO";
			public const string QuantityMethod = "QuantityMethod";
			public const string QuickScanQuantity = "QuickScanQuantity";
			public const string NumberOfLines = "NumberOfLines";
		}

		public Document BuildEntity(IDataReader reader)
		{
			var document = new Document(reader[FieldNames.Id].ToString());
			document.TransactionId = reader[FieldNames.TransactionId].ToString();
			document.TransactionType = reader[FieldNames.TransactionType].ToString();
			document.DocumentNumber = reader[FieldNames.DocumentNumber].ToString();
			document.Terminal = new Terminal(reader[FieldNames.Terminal].ToString());
			// The one stored location id feeds both Store arguments, and the type is fixed to
			// Store, so any saved location loads back as a store location.
			document.InventoryLocation = new InventoryLocation(
				new Store(reader[FieldNames.InventoryLocation].ToString()),
				new Store(reader[FieldNames.InventoryLocation].ToString()),
				InventoryLocationType.Store);
			// A DBNull here becomes "" through ToString, and Convert.ToDecimal rejects "", so
			// these columns need a value.
			document.TotalQty = Convert.ToDecimal(reader[FieldNames.TotalQty].ToString());
			document.QtyLeft = Convert.ToDecimal(reader[FieldNames.QtyLeft].ToString());
			document.DocumentMember = reader[FieldNames.DocumentMember].ToString();
			document.DocumentMemberName = reader[FieldNames.DocumentMemberName].ToString();
			document.DocumentType = reader[FieldNames.DocumentType].ToString();
			// Null or empty text means no date; otherwise the text is parsed with the invariant
			// culture, the same culture DocumentInsertHeader writes it with.
			if (string.IsNullOrEmpty(reader[FieldNames.ExpectedDate].ToString()))
			{
				document.ExpectedDate = null;
			}
			else
			{
				document.ExpectedDate = Convert.ToDateTime(reader[FieldNames.ExpectedDate].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			}
			document.BlindTotalNumberOfRecounts = Convert.ToInt32(reader[FieldNames.BlindTotalNumberOfRecounts].ToString());
			document.BlindRecountCounter = Convert.ToInt32(reader[FieldNames.BlindRecountCounter].ToString());
			// The stored integer is cast to the enum without a range check, so an undefined number
			// still loads.
			document.InputType = (DocumentInputType)Convert.ToInt32(reader[FieldNames.InputType].ToString());
			// DBNull short-circuits to false; otherwise only exactly 1 is true, so a stored 2
			// reads as false.
			document.IsReceivePO = reader[FieldNames.IsReceivePO] != DBNull.Value && Convert.ToInt32(reader[FieldNames.IsReceivePO].ToString()) == 1;
			document.QuantityMethod = (DocumentQuantityMethod)Convert.ToInt32(reader[FieldNames.QuantityMethod].ToString());
			document.QuickScanQty = Convert.ToDecimal(reader[FieldNames.QuickScanQuantity].ToString());
			// Unlike its neighbours, this is converted straight from the column value, not from
			// its text.
			document.NumberOfLines = Convert.ToDecimal(reader[FieldNames.NumberOfLines]);
			return document;
		}
	}
}
