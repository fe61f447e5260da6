/*
 * Writes imported vendor changes into VENDORTABLE. Save walks the list inside one transaction. An
 * entry whose Action is VendorAction.Delete removes that vendor by id through the private Delete
 * helper, on the same open connection. Any other entry is upserted with its id and name through a
 * prepared INSERT OR REPLACE. The table is not cleared first, so vendors absent from the list are
 * left alone; DeleteAll empties the table outright.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class VendorImportRepository
    {
        private string sqlInsert = @"
INSERT OR REPLACE INTO VENDORTABLE(VENDORID,NAME) VALUES(@VENDORID,@NAME)
";
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (var command = new SqliteCommand(@"delete from VENDORTABLE", conn)) 
                { 
                    command.ExecuteNonQuery(); 
                } 
                conn.Close();
            }
        }

        public void Save(List<VendorDTO> vendorList)
        {
            // A null or empty list returns before any connection is opened.
            if (vendorList == null || vendorList.Count == 0)
                return;

            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = transaction;

                        SqliteParameter paramVendorId = new SqliteParameter("@VENDORID", DbType.String);
                        SqliteParameter paramName = new SqliteParameter("@NAME", DbType.String);

                        cmd.Parameters.Add(paramVendorId);
                        cmd.Parameters.Add(paramName);

                        cmd.Prepare();

                        // Entries are applied in list order. A removal followed by an upsert of
                        // the same id leaves the vendor present; the reverse order leaves it
                        // removed.
                        foreach (VendorDTO vendor in vendorList)
                        {
                            if (vendor.Action == VendorAction.Delete)
                            {
                                Delete(vendor.Id, conn);
                            }
                            else
                            {
                                paramVendorId.Value = vendor.Id;
                                paramName.Value = vendor.Name;

                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    transaction.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Builds a new parameterised command for each call. Deleting an id that is not stored
        /// affects no rows and raises no error.
        /// </summary>
        void Delete(string Id, SqliteConnection conn)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = @"delete from VENDORTABLE where VENDORID = @VENDORID";
                cmd.Parameters.Add(new SqliteParameter("@VENDORID", (object)Id));
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// One vendor change record. Action chooses between removal and upsert in Save, and Name is not
    /// used for removals.
    /// </summary>
    public class VendorDTO
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public VendorAction Action { get; set; }
    }
}
