/*
 * Wraps one SQLite connection, opened at construction with the replication connection string, and
 * hands out text commands and transactions bound to it. Close and Dispose may each be called more
 * than once.
 */
using System;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite;
using Mono.Data.Sqlite;

namespace MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB
{
	public class Connection : IDisposable, IConnection
	{
		#region Fields

		private Boolean isClosed;
		private SqliteConnection connection;

		#endregion Fields

		#region Constructors

		public Connection()
		{
			connection = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication);
			connection.Open();
			isClosed = false;
		}

		#endregion Constructors

		#region Methods

		public void Close()
		{
			// The flag makes Close idempotent, so Dispose after an explicit Close does not close
			// twice.
			if (!isClosed)
			{
				isClosed = true;
				connection.Close();
			}
		}

		public void Dispose()
		{
			if (!isClosed) Close();
			connection.Dispose();
		}

		internal Transaction BeginTransaction()
		{
			SqliteTransaction transaction = connection.BeginTransaction();
			return new Transaction(this, transaction);
		}

		/// <summary>
		/// Commands are not tracked or disposed here; the caller owns and disposes them.
		/// </summary>
		public SqliteCommand CreateCommand(String commandText)
		{
			SqliteCommand command = connection.CreateCommand();
			command.CommandText = commandText;
			command.CommandType = System.Data.CommandType.Text;
			return command;
		}

		#endregion Methods


	}
}
