/*
 * Loads replicated item variant registrations into ITEMVARIANTREGISTRATIONSTABLE through the
 * replication connection string. DeleteAll clears the table in autocommit mode. Save binds each
 * registration's item id, ten dimension values, description, barcode data, unit of measure and
 * blocked flag into one prepared INSERT OR REPLACE, and runs it once per list entry inside a
 * single transaction. Every method opens and disposes its own connection. Save never deletes, so a
 * full refresh needs DeleteAll first, and the two steps are committed separately.
 */
using Mono.Data.Sqlite;
using System.Collections.Generic;
using DordaVia.Contracts.Data.Inventory.Replication;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    /// <summary>
    /// Writes ITEMVARIANTREGISTRATIONSTABLE through the replication connection string.
    /// </summary>
    public class ItemVariantRegistrationsImportRepository 
    {
        /// <summary>
        /// Clears all registrations in one statement that commits on its own. It is not tied to any
        /// later Save, so a Save that fails after it leaves the table empty.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from ITEMVARIANTREGISTRATIONSTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Upserts all registrations in one transaction. A null or empty list returns without
        /// touching the table.
        /// </summary>
        public void Save(List<ItemVariantRegistration> itemVariantRegistrationList)
        {
            // The check runs before any connection is opened, so a null list never reaches the
            // foreach below, which would throw on it.
            if (itemVariantRegistrationList == null || itemVariantRegistrationList.Count == 0)
            {
                return;
            }

            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();
                // One transaction covers every insert in the batch, so SQLite commits them
                // together instead of once per statement.
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    using (SqliteCommand dbcmd = conn.CreateCommand())
                    {
                        dbcmd.CommandText = sqlInsert;
                        dbcmd.Transaction = trans;

                        // Each parameter name must match a placeholder in sqlInsert, because
                        // values are bound by name. A new column therefore needs both a
                        // placeholder and a parameter.
                        SqliteParameter parm1 = new SqliteParameter("@ITEMID", System.Data.DbType.String);
                        // There are ten dimension columns, bound in order. A dimension the variant
                        // lacks is stored as whatever value it carries, including null.
                        SqliteParameter parm2 = new SqliteParameter("@VARIANTDIMENSION1", System.Data.DbType.String);
                        SqliteParameter parm3 = new SqliteParameter("@VARIANTDIMENSION2", System.Data.DbType.String);
                        SqliteParameter parm4 = new SqliteParameter("@VARIANTDIMENSION3", System.Data.DbType.String);
                        SqliteParameter parm5 = new SqliteParameter("@VARIANTDIMENSION4", System.Data.DbType.String);
                        SqliteParameter parm6 = new SqliteParameter("@VARIANTDIMENSION5", System.Data.DbType.String);
                        SqliteParameter parm7 = new SqliteParameter("@VARIANTDIMENSION6", System.Data.DbType.String);
                        SqliteParameter parm8 = new SqliteParameter("@VARIANTDIMENSION7", System.Data.DbType.String);
                        SqliteParameter parm9 = new SqliteParameter("@VARIANTDIMENSION8", System.Data.DbType.String);
                        SqliteParameter parm10 = new SqliteParameter("@VARIANTDIMENSION9", System.Data.DbType.String);
                        SqliteParameter parm11 = new SqliteParameter("@VARIANTDIMENSION10", System.Data.DbType.String);
                        // Description, barcode, barcode type and unit of measure follow the
                        // dimensions in both the column list and the parameter list, and are
                        // passed through without conversion.
                        SqliteParameter parm12 = new SqliteParameter("@DESCRIPTION", System.Data.DbType.String);
                        SqliteParameter parm13 = new SqliteParameter("@BARCODE", System.Data.DbType.String);
                        SqliteParameter parm14 = new SqliteParameter("@BARCODETYPE", System.Data.DbType.String);
                        SqliteParameter parm15 = new SqliteParameter("@UNITOFMEASURE", System.Data.DbType.String);
                        // BLOCKED is the only parameter that is not a string. The loop fills it
                        // with the integer returned by ToInt.
                        SqliteParameter parm16 = new SqliteParameter("@BLOCKED", System.Data.DbType.Int32);

                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);
                        dbcmd.Parameters.Add(parm3);
                        dbcmd.Parameters.Add(parm4);
                        dbcmd.Parameters.Add(parm5);
                        dbcmd.Parameters.Add(parm6);
                        dbcmd.Parameters.Add(parm7);
                        dbcmd.Parameters.Add(parm8);
                        dbcmd.Parameters.Add(parm9);
                        dbcmd.Parameters.Add(parm10);
                        dbcmd.Parameters.Add(parm11);
                        dbcmd.Parameters.Add(parm12);
                        dbcmd.Parameters.Add(parm13);
                        dbcmd.Parameters.Add(parm14);
                        dbcmd.Parameters.Add(parm15);
                        dbcmd.Parameters.Add(parm16);

                        // The command is prepared once, and the loop only rebinds the sixteen
                        // parameters.
                        dbcmd.Prepare();

                        // Entries are written in list order. When two of them clash on a unique
                        // key of the table, the later one replaces the row written by the earlier
                        // one.
                        foreach (ItemVariantRegistration itemVariant in itemVariantRegistrationList)
                        {
                            // Every field is reassigned on each pass, so the bound values always
                            // belong to the current registration and never to the previous one.
                            parm1.Value = itemVariant.ItemId;
                            parm2.Value = itemVariant.VariantDimension1;
                            parm3.Value = itemVariant.VariantDimension2;
                            parm4.Value = itemVariant.VariantDimension3;
                            parm5.Value = itemVariant.VariantDimension4;
                            parm6.Value = itemVariant.VariantDimension5;
                            parm7.Value = itemVariant.VariantDimension6;
                            parm8.Value = itemVariant.VariantDimension7;
                            parm9.Value = itemVariant.VariantDimension8;
                            parm10.Value = itemVariant.VariantDimension9;
                            parm11.Value = itemVariant.VariantDimension10;
                            // The DESCRIPTION column receives the variant's own description,
                            // VariantDescription.
                            parm12.Value = itemVariant.VariantDescription;
                            parm13.Value = itemVariant.Barcode;
                            parm14.Value = itemVariant.BarcodeType;
                            parm15.Value = itemVariant.UnitOfMeasure;
                            // Blocked is stored as an integer through ToInt.
                            parm16.Value = SqlMobileHelper.ToInt(itemVariant.Blocked);
                            // Each execution inserts the row or, if it clashes with a stored row
                            // on a unique key, replaces that row with these sixteen values.
                            dbcmd.ExecuteNonQuery();
                        }
                        // The commit runs inside the command's using block. Any exception in the
                        // loop skips it, and the transaction is rolled back on disposal.
                        trans.Commit();
                    }
                }
                conn.Close();
            }
        }

        /// <summary>
        /// INSERT OR REPLACE overwrites a registration with the same key.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO ITEMVARIANTREGISTRATIONSTABLE(ITEMID,VARIANTDIMENSION1,VARIANTDIMENSION2,
VARIANTDIMENSION3,VARIANTDIMENSION4,VARIANTDIMENSION5,VARIANTDIMENSION6,VARIANTDIMENSION7,VARIANTDIMENSION8,VARIANTDIMENSION9,VARIANTDIMENSION10,DESCRIPTION,BARCODE,BARCODETYPE,UNITOFMEASURE, BLOCKED) 
VALUES(@ITEMID,@VARIANTDIMENSION1,@VARIANTDIMENSION2,@VARIANTDIMENSION3,@VARIANTDIMENSION4,@VARIANTDIMENSION5,@VARIANTDIMENSION6,@VARIANTDIMENSION7,
@VARIANTDIMENSION8,@VARIANTDIMENSION9,@VARIANTDIMENSION10,@DESCRIPTION,@BARCODE,@BARCODETYPE,@UNITOFMEASURE, @BLOCKED)
";
    }
}
