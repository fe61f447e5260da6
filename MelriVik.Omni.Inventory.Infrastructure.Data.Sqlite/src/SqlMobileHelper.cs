/*
 * Locates the database file in the user's Personal folder and builds, once per process in the
 * static constructor, the two connection strings used to open it; both turn journaling off and
 * differ in cache size. It also converts stored values to booleans and times of day to seconds.
 */
using System;
using System.IO;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite
{
    public class SqlMobileHelper
    {
        static SqlMobileHelper()
        {
			pathToDatabase = DatabaseFilePath;
			connectionString = String.Format("Version=3; Data Source={0}; Cache Size=1000; Journal Mode=Off", DatabaseFilePath);
			connectionStringForReplication = String.Format("Version=3; Data Source={0};Journal Mode=Off;Cache Size=2000;", DatabaseFilePath);
		}

        public static string DatabaseFilePath
        {
            get
            {
                var sqliteFilename = DbName;
                string libraryPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); // Documents folder
                var path = Path.Combine(libraryPath, sqliteFilename);
                return path;
            }
        }

        public const string DbName = "MelriVikInventory.db3";

        /// <summary>
        /// Static field initializers run before the static constructor body, so these empty
        /// defaults are overwritten, not the computed values.
        /// </summary>
        private static string connectionString = string.Empty;
		private static string connectionStringForReplication = string.Empty;
		private static string pathToDatabase = string.Empty;

        public static String PathToDatabase()
        {
            return pathToDatabase;
        }

        public static String ConnectionString
        {
            get { return connectionString; }
        }
        public static String ConnectionStringForReplication
        {
            get { return connectionStringForReplication; }
        }

        internal static Boolean DatabaseExists()
        {
            return System.IO.File.Exists(pathToDatabase);
        }

        /// <summary>
        /// Only exactly "1" or "true" give true; any other text, including "True" or null, gives
        /// false.
        /// </summary>
        internal static Boolean ToBool(String value)
        {
            try
            {
                return (value == "1" || value == "true" ? true : (value == "0" || value == "false" ? false : false));
            }
            catch
            {
                return false;
            }
        }

        internal static Boolean ToBool(Object value)
        {
            try
            {
                // A null value throws on GetType and lands in the catch, which returns false.
                if (value.GetType() == typeof(Boolean))
                    return Convert.ToBoolean(value);

                if (value == null || value == DBNull.Value)
                    return false;

                return (value.ToString() == "1" || value.ToString() == "true" ? true : false);
            }
            catch
            {
                return false;
            }
        }

		/// <summary>
		/// Seconds since midnight, ignoring milliseconds and date: 14:05:30 gives 50400 + 300 + 30
		/// = 50730.
		/// </summary>
		internal static int GetTime(DateTime dateTime)
		{
			return (dateTime.Hour * 3600) + (dateTime.Minute * 60) + dateTime.Second;
		}

    }
}
