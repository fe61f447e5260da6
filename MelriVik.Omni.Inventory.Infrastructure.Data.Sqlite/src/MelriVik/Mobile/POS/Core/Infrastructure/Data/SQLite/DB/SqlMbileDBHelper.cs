/*
 * Declares delegate shapes for filling or building items from an IDataReader, and an interface for
 * objects that create a SqliteCommand from command text.
 */
using System.Data;
using Mono.Data.Sqlite;

namespace MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB
{
	//Usefull delegates
	public delegate void DataPopulator<T>(IDataReader dr, T item);
	public delegate T DataConstructionPopulator<T>(IDataReader dr);
	public delegate T DataConstructionPopulatorWithParam<T, B>(IDataReader dr, B param);

    #region Connection
    public interface IConnection
	{
		SqliteCommand CreateCommand(string commandText);
	}
	#endregion
}
