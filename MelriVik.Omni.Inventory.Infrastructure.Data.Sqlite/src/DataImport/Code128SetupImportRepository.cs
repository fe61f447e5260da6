/*
 * Loads replicated Code 128 GS1 setup rows into the local CODE128GS1SETUP table through the
 * replication connection string. DeleteAll clears the table. Save upserts a batch under one
 * transaction with a single prepared INSERT OR REPLACE whose six parameters are rebound for each
 * entry. Unlike the barcode import, entries carry no delete flag, so every item in the batch is
 * written. Each call uses its own short-lived connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using MelriVik.Omni.Inventory.Core.Domain;
using System.Data.SqlClient;
using System.Data;
using LSOmni.Contracts.Data.Inventory.Replication;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class Code128SetupImportRepository
    {
        /// <summary>
        /// If an incoming row matches a stored row on a unique or primary key, the stored row is
        /// replaced rather than the insert raising a constraint error.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO CODE128GS1SETUP(ID, DESCRIPTION, DATA_DESCRIPTION, DATA_TYPE, LENGTH, DECIMAL_POINT) 
VALUES(@ID, @DESCRIPTION, @DATA_DESCRIPTION, @DATA_TYPE, @LENGTH, @DECIMAL_POINT)
";
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();

                using (SqliteCommand cmd = new SqliteCommand("delete from CODE128GS1SETUP", conn))
                {
                    cmd.ExecuteNonQuery();
                }

                conn.Close();
            }
        }

        public void Save(List<Code128Setup> code128Setups)
        {
            // Null or empty input exits before a connection is opened.
            if (code128Setups == null || code128Setups.Count == 0)
            {
                return;
            }

            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();

                using (SqliteTransaction tr = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = tr;

                        SqliteParameter ID = new SqliteParameter("@ID", DbType.String);
                        SqliteParameter DESCRIPTION = new SqliteParameter("@DESCRIPTION", DbType.String);
                        SqliteParameter DATA_DESCRIPTION = new SqliteParameter("@DATA_DESCRIPTION", DbType.String);
                        // DATA_TYPE, LENGTH and DECIMAL_POINT are bound as integers, while the ID
                        // and the two descriptions are bound as strings.
                        SqliteParameter DATA_TYPE = new SqliteParameter("@DATA_TYPE", DbType.Int32);
                        SqliteParameter LENGTH = new SqliteParameter("@LENGTH", DbType.Int32);
                        SqliteParameter DECIMAL_POINT = new SqliteParameter("@DECIMAL_POINT", DbType.Int32);

                        cmd.Parameters.Add(ID);
                        cmd.Parameters.Add(DESCRIPTION);
                        cmd.Parameters.Add(DATA_DESCRIPTION);
                        cmd.Parameters.Add(DATA_TYPE);
                        cmd.Parameters.Add(LENGTH);
                        cmd.Parameters.Add(DECIMAL_POINT);

                        cmd.Prepare();

                        // Each entry only rebinds values on the prepared command; a failure on any
                        // entry skips Commit, and disposing the transaction rolls back the rows
                        // already written in this call.
                        foreach (Code128Setup code128Setup in code128Setups)
                        {
                            ID.Value = code128Setup.Id;
                            DESCRIPTION.Value = code128Setup.Description;
                            DATA_DESCRIPTION.Value = code128Setup.DataDescription;
                            DATA_TYPE.Value = code128Setup.DataType;
                            LENGTH.Value = code128Setup.Length;
                            DECIMAL_POINT.Value = code128Setup.DecimalPoint;
                            cmd.ExecuteNonQuery();
                        }
                        tr.Commit();
                        cmd.Dispose();
                    }
                    tr.Dispose();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Binds the integer Id as its decimal string, so an Id of 42 is compared as "42"; it runs
        /// on the caller's open connection.
        /// </summary>
        private void Delete(int Id, SqliteConnection conn)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "delete from CODE128GS1SETUP where ID = @ID";
                cmd.Parameters.Add("@ID", DbType.String).Value = Id.ToString();
                cmd.ExecuteNonQuery();
            }
        }
}
}
