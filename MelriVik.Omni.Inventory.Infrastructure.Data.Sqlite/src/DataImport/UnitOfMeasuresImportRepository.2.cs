/*
 * Loads item unit-of-measure rows into ITEMUNITOFMEASURETABLE. Each row holds an item id, a unit
 * code and a quantity per unit, all carried as text. Unlike the other import repositories, it
 * connects through SqlMobileHelper.ConnectionStringForReplication. Save only upserts, within one
 * transaction, and never clears the table first, so rows missing from the list stay until
 * DeleteAll is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class UnitOfMeasuresImportRepository
    {
        private string sqlInsert = @"
INSERT OR REPLACE INTO ITEMUNITOFMEASURETABLE(ITEMID,UNITOFMEASURECODE,QTYPERUNITOFMEASURE) 
VALUES(@ITEMID,@UNITOFMEASURECODE,@QTYPERUNITOFMEASURE)
";

        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();
                using (var command = new SqliteCommand(@"delete from ITEMUNITOFMEASURETABLE", conn)) 
                { 
                    command.ExecuteNonQuery(); 
                } 
                conn.Close();
            }
        }

        /// <summary>
        /// A null or empty list returns before any connection is opened.
        /// </summary>
        public void Save(List<UnitOfMeasureDTO> uomList)
        {
            if (uomList == null || uomList.Count == 0)
                return; 

            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = transaction;

                        SqliteParameter paramItemId = new SqliteParameter("@ITEMID", DbType.String);
                        SqliteParameter paramUnitOfMeasureCode = new SqliteParameter("@UNITOFMEASURECODE", DbType.String);
                        // The DTO keeps the quantity as a string, so it is bound as DbType.String.
                        // The value is written as given, with no numeric parsing here.
                        SqliteParameter paramQtyPerUnitOfMeasure = new SqliteParameter("@QTYPERUNITOFMEASURE", DbType.String); 
                        
                        cmd.Parameters.Add(paramItemId);
                        cmd.Parameters.Add(paramUnitOfMeasureCode);
                        cmd.Parameters.Add(paramQtyPerUnitOfMeasure); 
                        
                        // Prepare compiles the statement once, and the loop reruns it with new
                        // parameter values for each unit row.
                        cmd.Prepare();

                        foreach (UnitOfMeasureDTO uom in uomList)
                        {
                            paramItemId.Value = uom.ItemId; 
                            paramUnitOfMeasureCode.Value = uom.UnitOfMeasureCode; 
                            paramQtyPerUnitOfMeasure.Value = uom.QtyPerUnitOfMeasure;
                            
                            cmd.ExecuteNonQuery();
                        }
                        // Commit runs inside the command's using block. An exception in the loop
                        // skips it, so none of the batch is kept.
                        transaction.Commit();
                    }
                }
                conn.Close();
            }
        }
    }

    /// <summary>
    /// Plain carrier for one unit-of-measure row. Save copies each string property unchanged into
    /// the matching column.
    /// </summary>
    public class UnitOfMeasureDTO
    {
        public string ItemId { get; set; }
        public string UnitOfMeasureCode { get; set; }
        public string QtyPerUnitOfMeasure { get; set; }
    }
}
