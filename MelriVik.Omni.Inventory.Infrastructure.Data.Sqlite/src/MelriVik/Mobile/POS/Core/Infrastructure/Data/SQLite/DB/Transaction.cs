/*
 * Pairs a Connection with a SQLite transaction begun on it, exposing the connection's command
 * factory plus Commit; disposing releases only the transaction and leaves the connection open for
 * its owner to close.
 */
using System;
using Mono.Data.Sqlite;

namespace MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB
{
	public class Transaction : IDisposable, IConnection
	{
		#region Fields

		private Connection connection;
		private SqliteTransaction transaction;

		#endregion Fields

		#region Constructors

		internal Transaction(Connection connection, SqliteTransaction transaction)
		{
			this.connection = connection;
			this.transaction = transaction;
		}

		#endregion Constructors

		#region Methods

		public SqliteCommand CreateCommand(String commandText)
		{
			return connection.CreateCommand(commandText);
		}

		public void Commit()
		{
			transaction.Commit();
		}

		public void Dispose()
		{
			transaction.Dispose();
		}

		#endregion Methods
	}
}
