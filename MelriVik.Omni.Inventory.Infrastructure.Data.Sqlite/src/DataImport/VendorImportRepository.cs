/*
 * Holds the vendor record and the repository that applies vendor change lists to VENDORTABLE in
 * the main database. Save walks the list in one transaction: entries flagged Del are removed by id
 * through Delete, and the others are upserted across nine text columns. The table is not cleared
 * first, so vendors missing from the list keep their rows. DeleteAll empties the table on its own
 * connection.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    /// <summary>
    /// When Del is true only Id is used, to select the row to delete; the other fields are ignored.
    /// </summary>
    public class VendorDTO
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string PostOffice { get; set; }
        public string City { get; set; }
        public string Email { get; set; }
        public string Tel { get; set; }
        public string Fax { get; set; }
        public bool Del { get; set; }
    }

    public class VendorImportRepository 
    {
        /// <summary>
        /// Removes every vendor row, outside any transaction.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from VENDORTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<VendorDTO> vendorList)
        {
            // A null or empty list returns before a connection is opened, so nothing is deleted or
            // written.
            if (vendorList == null || vendorList.Count == 0)
            {
                return;
            }

            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    using (SqliteCommand dbcmd = conn.CreateCommand())
                    {
                        dbcmd.CommandText = sqlInsert;
                        dbcmd.Transaction = trans;

                        // All nine parameters are strings, one for each column in sqlInsert and in
                        // the same order.
                        SqliteParameter parm1 = new SqliteParameter("@ID", System.Data.DbType.String);
                        SqliteParameter parm2 = new SqliteParameter("@NAME", System.Data.DbType.String);
                        SqliteParameter parm3 = new SqliteParameter("@ADDRESS1", System.Data.DbType.String);
                        SqliteParameter parm4 = new SqliteParameter("@ADDRESS2", System.Data.DbType.String);
                        SqliteParameter parm5 = new SqliteParameter("@POSTOFFICE", System.Data.DbType.String);
                        SqliteParameter parm6 = new SqliteParameter("@CITY", System.Data.DbType.String);
                        SqliteParameter parm7 = new SqliteParameter("@EMAIL", System.Data.DbType.String);
                        SqliteParameter parm8 = new SqliteParameter("@TEL", System.Data.DbType.String);
                        SqliteParameter parm9 = new SqliteParameter("@FAX", System.Data.DbType.String);

                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);
                        dbcmd.Parameters.Add(parm3);
                        dbcmd.Parameters.Add(parm4);
                        dbcmd.Parameters.Add(parm5);
                        dbcmd.Parameters.Add(parm6);
                        dbcmd.Parameters.Add(parm7);
                        dbcmd.Parameters.Add(parm8);
                        dbcmd.Parameters.Add(parm9);

                        dbcmd.Prepare();
                        // Order matters for repeated ids: with [A upsert, A Del] vendor A ends up
                        // deleted, and with [A Del, A upsert] it ends up stored with the upsert's
                        // values.
                        foreach (VendorDTO vendor in vendorList)
                        {
                            // A Del entry removes the vendor and skips binding, so the prepared
                            // insert keeps the previous row's values until the next upsert
                            // overwrites them.
                            if (vendor.Del)
                            {
                                Delete(vendor.Id, conn);
                            }
                            else
                            {
                                parm1.Value = vendor.Id;
                                parm2.Value = vendor.Name;
                                parm3.Value = vendor.Address1;
                                parm4.Value = vendor.Address2;
                                parm5.Value = vendor.PostOffice;
                                parm6.Value = vendor.City;
                                parm7.Value = vendor.Email;
                                parm8.Value = vendor.Tel;
                                parm9.Value = vendor.Fax;

                                dbcmd.ExecuteNonQuery();
                            }
                        }
                    }
                    // Commit runs only after every entry was handled; an exception from any insert
                    // leaves the batch uncommitted.
                    trans.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Creates a fresh command on the caller's open connection for each call; an id with no
        /// matching row affects zero rows without error.
        /// </summary>
        private void Delete(string Id, SqliteConnection conn)
        {
            using (SqliteCommand dbcmdDelete = conn.CreateCommand())
            {
                dbcmdDelete.CommandText = @"delete from VENDORTABLE where ID = @ID";
                dbcmdDelete.Parameters.AddWithValue("@ID", Id);
                dbcmdDelete.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// INSERT OR REPLACE overwrites every column of a vendor whose key already exists.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO VENDORTABLE(ID,NAME,ADDRESS1,ADDRESS2,POSTOFFICE,CITY,EMAIL,TEL,FAX) 
VALUES(@ID,@NAME,@ADDRESS1,@ADDRESS2,@POSTOFFICE,@CITY,@EMAIL,@TEL,@FAX)
";
    }
}
