using System;
using System.IO;
using System.Runtime.CompilerServices;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database;
using Xunit;

namespace Tests.Sqlite
{
    /// <summary>
    /// SqlMobileHelper puts the database file in the Personal (Documents) folder, which on Linux is
    /// $HOME/Documents, and fixes its connection strings once per process. So HOME is pointed at one
    /// temporary folder when the test assembly loads, before anything touches SqlMobileHelper, and
    /// every test that uses the database file runs in this one collection.
    /// </summary>
    public static class SqliteHome
    {
        private static readonly object gate = new object();
        private static string home;

        [ModuleInitializer]
        internal static void Initialize()
        {
            Use();
        }

        public static string Use()
        {
            lock (gate)
            {
                if (home == null)
                {
                    home = Path.Combine(Path.GetTempPath(), "melrivik-tests-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(Path.Combine(home, "Documents"));
                    Environment.SetEnvironmentVariable("HOME", home);
                    var folder = home;
                    AppDomain.CurrentDomain.ProcessExit += (sender, args) =>
                    {
                        try { Directory.Delete(folder, true); } catch (IOException) { }
                    };
                }
                return home;
            }
        }

        /// <summary>
        /// Deletes the file and creates the database again, as the Settings screen's clear does.
        /// </summary>
        public static void Fresh()
        {
            Use();
            DB.DeleteDatabase();
            DB.CreateDatabase();
        }
    }

    [CollectionDefinition(Name)]
    public class SqliteCollection
    {
        public const string Name = "Sqlite database file";
    }
}
