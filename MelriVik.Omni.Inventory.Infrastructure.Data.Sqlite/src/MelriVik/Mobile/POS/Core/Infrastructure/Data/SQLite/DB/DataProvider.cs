/*
 * Base class for table providers, holding DbType aliases and helpers that run commands built by
 * the caller or by Statement. The GetList overloads read every row of a command's result, turn
 * each row into an object through a caller-supplied populator, and close the reader even when the
 * populator throws. The save, delete and count helpers each create one command, execute it once
 * and dispose it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB
{
	internal class DataProvider
	{
		#region DB type aliases

		public const DbType DBTypeString = DbType.String;
		/// <summary>
		/// Integer columns are bound as 64-bit values, so Int32 ids passed to DeleteRecord are
		/// widened.
		/// </summary>
		public const DbType DBTypeInteger = DbType.Int64;
		public const DbType DBTypeDecimal = DbType.Decimal;
		public const DbType DBTypeBlob = DbType.Binary;
		public const DbType DBTypeBoolean = DbType.Boolean;
		public const DbType DBTypeByte = DbType.Byte;

		#endregion DB type aliases

		#region Methods

		/// <summary>
		/// Creates a blank T per row with its parameterless constructor and lets the populator fill
		/// it in place; an empty result gives an empty list, never null.
		/// </summary>
		protected static List<T> GetList<T>(IConnection connection, SqliteCommand command, DataPopulator<T> populator)
			where T : class, new()
		{
			List<T> list = new List<T>();

			SqliteDataReader reader = null;
			try
			{
				reader = command.ExecuteReader();
				while (reader.Read())
				{
					T obj = new T();
					populator(reader, obj);
					list.Add(obj);
				}
			}
			finally
			{
				if (reader != null) reader.Close();
			}

			return list;
		}

		/// <summary>
		/// Here the populator builds and returns the object itself, so T needs no parameterless
		/// constructor.
		/// </summary>
		protected static List<T> GetList<T>(IConnection connection, SqliteCommand command, DataConstructionPopulator<T> populator)
			where T : class
		{
			List<T> list = new List<T>();

			SqliteDataReader reader = null;
			try
			{
				reader = command.ExecuteReader();
				while (reader.Read())
				{
					T obj = populator(reader);
					list.Add(obj);
				}
			}
			finally
			{
				if (reader != null) reader.Close();
			}

			return list;
		}

		/// <summary>
		/// Passes one shared extra value to the populator for every row.
		/// </summary>
		protected static List<T> GetList<T, B>(IConnection connection, SqliteCommand command, B param, DataConstructionPopulatorWithParam<T, B> populator)
			where T : class
		{
			List<T> list = new List<T>();

			SqliteDataReader reader = null;
			try
			{
				reader = command.ExecuteReader();
				while (reader.Read())
				{
					T obj = populator(reader, param);
					list.Add(obj);
				}
			}
			finally
			{
				if (reader != null) reader.Close();
			}

			return list;
		}

		protected void Save(IConnection connection, Statement statement)
		{
			using (SqliteCommand command = statement.CreateCommand(connection))
			{
				command.ExecuteNonQuery();
			}
		}

		protected void DeleteRecord(IConnection connection, String tableName, String fieldName, String id)
		{
			Statement statement = new Statement(tableName, Statement.StatementType.Delete);
			statement.AddCondition(fieldName, id, DBTypeString, Statement.ConditionType.Equals);

			using (SqliteCommand command = statement.CreateCommand(connection))
			{
				command.ExecuteNonQuery();
			}
		}

		protected void DeleteRecord(IConnection connection, String tableName, String fieldName, Int32 id)
		{
			Statement statement = new Statement(tableName, Statement.StatementType.Delete);
			statement.AddCondition(fieldName, id, DBTypeInteger, Statement.ConditionType.Equals);

			using (SqliteCommand command = statement.CreateCommand(connection))
			{
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The table name goes into the SQL text as is, so it must be a plain table name; the cast
		/// relies on SQLite returning the count as a 64-bit integer.
		/// </summary>
		protected Int64 Count(IConnection connection, String tableName)
		{
			using (SqliteCommand command = connection.CreateCommand("select Count('x') from " + tableName))
			{
				return ((Int64)command.ExecuteScalar());
			}
		}

		protected void ExecuteNonQuery(IConnection connection, Statement statement)
		{
			using (SqliteCommand command = statement.CreateCommand(connection))
			{
				command.ExecuteNonQuery();
			}
		}

		#endregion Methods
	}
}
