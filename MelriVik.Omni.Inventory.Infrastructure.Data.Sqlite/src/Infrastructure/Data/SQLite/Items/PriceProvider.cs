/*
 * Looks up an item's unit price in the PRICE table, loosening the match step by step until a row
 * is found. Each attempt builds a fresh command from the same six-parameter query and returns the
 * first non-null scalar. An empty string in the unit or variant slot matches rows stored as
 * general prices for any unit or variant. The caller supplies an open connection and keeps
 * ownership of it.
 */
using System;
using MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB;
using Mono.Data.Sqlite;

namespace Infrastructure.Data.SQLite.Items
{
	internal class PriceProvider : DataProvider
	{
		#region Queryies

		private const string tableName = "PRICE";

		#endregion Queryies

		#region Constructors

		public PriceProvider()
		{
		}
		#endregion Constructors

		#region Methods

		/// <summary>
		/// All four lookups share this query, so every one of its six parameters must be bound
		/// before execution, and ExecuteScalar yields only the first matching row's price.
		/// </summary>
		private SqliteCommand CreatePriceCommand(Connection connection)
		{
			return connection.CreateCommand("Select UNITPRICE From PRICE where StoreId=@StoreId and ItemId=@ItemId and VariantId=@VariantId and UomId=@UomId and CustomerDiscountGroup=@CustomerDiscountGroup and LoyaltySchemeCode=@LoyaltySchemeCode");
		}
		/// <summary>
		/// Tries, in order: exact match, any unit, any variant with the given unit, then any
		/// variant and any unit. For variant V1 and unit BOX the keys tried are (V1, BOX), (V1,
		/// ""), ("", BOX), ("", ""), so a unit-only fallback never beats a variant-specific price.
		/// </summary>
		public decimal GetItemPrice(Connection connection, string storeId, string itemId, string variantId, string uomId, string customerDiscountGroup, string loyaltySchemeCode)
		{
			object result;
			// search complete match
			using (SqliteCommand command = CreatePriceCommand(connection))
			{
				command.Parameters.Add("@StoreId", DBTypeString).Value = storeId;
				command.Parameters.Add("@ItemId", DBTypeString).Value = itemId;
				command.Parameters.Add("@VariantId", DBTypeString).Value = variantId;
				command.Parameters.Add("@UomId", DBTypeString).Value = uomId;
				command.Parameters.Add("@CustomerDiscountGroup", DBTypeString).Value = customerDiscountGroup;
				command.Parameters.Add("@LoyaltySchemeCode", DBTypeString).Value = loyaltySchemeCode;


				result = command.ExecuteScalar();
				// Null means no row matched and DBNull means a matching row holds no price; both
				// fall through to the next attempt.
				if (result != DBNull.Value && result != null) return (decimal)result;
			}

			// search complete match except uomId
			using (SqliteCommand command = CreatePriceCommand(connection))
			{
				command.Parameters.Add("@StoreId", DBTypeString).Value = storeId;
				command.Parameters.Add("@ItemId", DBTypeString).Value = itemId;
				command.Parameters.Add("@VariantId", DBTypeString).Value = variantId;
				command.Parameters.Add("@UomId", DBTypeString).Value = String.Empty;
				command.Parameters.Add("@CustomerDiscountGroup", DBTypeString).Value = customerDiscountGroup;
				command.Parameters.Add("@LoyaltySchemeCode", DBTypeString).Value = loyaltySchemeCode;


				result = command.ExecuteScalar();
				if (result != DBNull.Value && result != null) return (decimal)result;
			}

			// search complete match except variantId = match to item without variant specific price
			using (SqliteCommand command = CreatePriceCommand(connection))
			{
				command.Parameters.Clear();
				command.Parameters.Add("@StoreId", DBTypeString).Value = storeId;
				command.Parameters.Add("@ItemId", DBTypeString).Value = itemId;
				command.Parameters.Add("@VariantId", DBTypeString).Value = string.Empty;
				command.Parameters.Add("@UomId", DBTypeString).Value = uomId;
				command.Parameters.Add("@CustomerDiscountGroup", DBTypeString).Value = customerDiscountGroup;
				command.Parameters.Add("@LoyaltySchemeCode", DBTypeString).Value = loyaltySchemeCode;


				result = command.ExecuteScalar();
				if (!(result == DBNull.Value || result == null)) return (decimal)result;
			}
			// search complete match except uomId and variantId = match to item without variant specific price
			using (SqliteCommand command = CreatePriceCommand(connection))
			{
				command.Parameters.Clear();
				command.Parameters.Add("@StoreId", DBTypeString).Value = storeId;
				command.Parameters.Add("@ItemId", DBTypeString).Value = itemId;
				command.Parameters.Add("@VariantId", DBTypeString).Value = string.Empty;
				command.Parameters.Add("@UomId", DBTypeString).Value = String.Empty;
				command.Parameters.Add("@CustomerDiscountGroup", DBTypeString).Value = customerDiscountGroup;
				command.Parameters.Add("@LoyaltySchemeCode", DBTypeString).Value = loyaltySchemeCode;


				result = command.ExecuteScalar();
				// If this last attempt also finds nothing, zero is returned, which callers cannot
				// tell apart from a stored price of zero.
				if (!(result == DBNull.Value || result == null)) return (decimal)result;
			}

			// no match found
			return 0;
		}
		#endregion Methods

	}
}
