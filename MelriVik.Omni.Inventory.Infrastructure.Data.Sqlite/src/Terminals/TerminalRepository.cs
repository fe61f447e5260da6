/*
 * Reads staff, stores and terminals from the local SQLite database. Every method opens its own
 * connection, runs one command, maps rows through the matching factory, and closes the reader and
 * the connection before returning. Single-row lookups start from an Unknown placeholder that is
 * replaced only when a row is found, so a missing id yields that placeholder instead of null,
 * while the list methods return an empty list. Any error is rethrown as an InventoryException
 * carrying a method-specific code.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Terminals
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Core.Domain;
    using MelriVik.Omni.Inventory.Core.Domain.Terminals;
    using MelriVik.Omni.Inventory.Core.Domain.Terminals.SpecialCase;
    using Mono.Data.Sqlite;

    public class TerminalRepository : ITerminalRepository
    {
        public Staff StaffGetById(string staffId)
        {
            var factory = new StaffFactory();

            Staff item = new UnknownStaff("Unknown");

            try
            {
                using (var cn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    cn.Open();
                    using (var cmd = new SqliteCommand(getStaffCommandText, cn))
                    {
                        cmd.Parameters.Add("@StaffId", DbType.String).Value = staffId;
                        var reader = cmd.ExecuteReader();
                        // Only the first matching row is used; if StaffId were duplicated, later
                        // rows would be ignored.
                        if (reader.Read())
                        {
                            // Building with detail calls StoreGetById, which opens a second
                            // connection while this reader is still open. A failure there arrives
                            // here already wrapped as SqLite_StoreGetByIdError and is wrapped
                            // again as SqLite_StaffGetByIdError.
                            item = factory.BuildEntity(reader, true);
                        }
                        reader.Close();
                    }
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_StaffGetByIdError, ex);
            }
            return item;
        }

        public List<Staff> GetStaffNames()
        {
            var factory = new StaffFactory();

            List<Staff> items = new List<Staff>();

            try
            {
                using (var cn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    cn.Open();
                    using (var cmd = new SqliteCommand(getAllStaffCommandText, cn))
                    {
                        // The query has no filter or ORDER BY, so the list comes back in whatever
                        // order SQLite returns the rows.
                        var reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            // Without detail, only StaffId and FirstName are read, so no store
                            // query runs per row and the whole list uses one connection.
                            var item = factory.BuildEntity(reader, false);
                            items.Add(item);
                        }
                        reader.Close();
                    }
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                // When any row fails, the partly filled list is discarded and the caller receives
                // only the exception.
                throw new InventoryException(InventoryErrorCode.SqLite_StaffGetByAllError, ex);
            }
            return items;
        }

        public Store StoreGetById(string storeId)
        {
            var factory = new StoreFactory();

            // StaffFactory relies on this fallback: a staff row whose StoreId matches no store
            // still gets a non-null UnknownStore.
            Store item = new UnknownStore("Unknown");

            try
            {
                using (var cn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    cn.Open();
                    using (var cmd = new SqliteCommand(getStoreCommandText, cn))
                    {
                        cmd.Parameters.Add("@StoreId", DbType.String).Value = storeId;
                        var reader = cmd.ExecuteReader();
                        if (reader.Read())
                        {
                            item = factory.BuildEntity(reader);
                        }
                        reader.Close();
                    }
                    cn.Close();
                }
            }
            catch(Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_StoreGetByIdError, ex);
            }
            return item;
        }

        public Terminal TerminalGetById(string terminalId)
        {
            var factory = new TerminalFactory();

            Terminal item = new UnknownTerminal("Unknown");

            try
            {
                using (var cn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    cn.Open();
                    using (var cmd = new SqliteCommand(getTerminalCommandText, cn))
                    {
                        cmd.Parameters.Add("@TerminalId", DbType.String).Value = terminalId;
                        var reader = cmd.ExecuteReader();
                        if (reader.Read())
                        {
                            // Any exception from TerminalFactory's conversions, including
                            // ShowNumpad, is reported as SqLite_TerminalGetByIdError.
                            item = factory.BuildEntity(reader);
                        }
                        reader.Close();
                    }
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_TerminalGetByIdError, ex);
            }
            return item;
        }

        public List<Store> StoresGetAll()
        {
            var factory = new StoreFactory();

            List<Store> items = new List<Store>();

            try
            {
                using (var cn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    cn.Open();
                    // Uses the same StoreFactory mapping as StoreGetById, so each element carries
                    // the StoreId and Name columns.
                    using (var cmd = new SqliteCommand(getStoresCommandText, cn))
                    {
                        var reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            var item = factory.BuildEntity(reader);
                            items.Add(item);
                        }
                        reader.Close();
                    }
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_StoresGetAllError, ex);
            }
            return items;
        }

        /// <summary>
        /// These queries select every column, and the factories read columns by name. A table
        /// missing any FieldNames column therefore fails the mapping, which surfaces as the calling
        /// method's error code.
        /// </summary>
        private static readonly string getStaffCommandText = " Select * From StaffTable Where StaffId=@StaffId";

        private static readonly string getAllStaffCommandText = " Select * From StaffTable";

        private static readonly string getStoreCommandText = " Select * From StoreTable Where StoreId=@StoreId";

        private static readonly string getTerminalCommandText = " Select * From TerminalTable Where TerminalId=@TerminalId";

        private static readonly string getStoresCommandText = " Select * From StoreTable";
    }
}
