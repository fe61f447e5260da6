/*
 * Reads and writes the journal lines of a mask in the SQLite JournalLinesTable, addressing single
 * rows by MaskId together with LineNum. Each method opens its own connection from
 * SqlMobileHelper.ConnectionString, runs one parameterized command and closes the connection, so
 * calls share no state and can come in any order. Reads hand each row to JournalLineFactory, which
 * also loads the line's item, variant and barcode. Any error is rethrown as an InventoryException
 * with a code naming the failed operation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Mono.Data.Sqlite;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks
{
    public class JournalLineRepository : IJournalLineRepository
    {
        /// <summary>
        /// Selects every column so that JournalLineFactory can find all the names in its
        /// FieldNames.
        /// </summary>
        private static readonly string getJournalLinesCommandText = "Select * From JournalLinesTable where MaskId=@MaskId";
        /// <summary>
        /// The filter is on MaskId only, so voided lines are counted too.
        /// </summary>
        private static readonly string getJournalLineCountCommandText = "Select Count(*) From JournalLinesTable where MaskId=@MaskId";
        /// <summary>
        /// LineNum is written from the caller's journal line Id, not generated by the table.
        /// </summary>
        private static readonly string insertJournalLineCommandText = "Insert into JournalLinesTable (MaskId, LineNum, ItemId, Qty, AreaId, VariantId, Voided, UnitOfMeasureCode, QtyPerUnitOfMeasure, Barcode) " +
                                                                       "values (@MaskId, @LineNum, @ItemId, @Qty, @AreaId, @VariantId, @Voided, @UnitOfMeasureCode, @QtyPerUnitOfMeasure, @Barcode)";
        /// <summary>
        /// Used when the line's item has no variant; rows are matched on MaskId and LineNum alone.
        /// </summary>
        private static readonly string updateJournalLineCommandText = "Update JournalLinesTable Set Qty=@Qty,UnitOfMeasureCode= @UnitOfMeasureCode,QtyPerUnitOfMeasure=@QtyPerUnitOfMeasure Where MaskId=@MaskId and LineNum=@LineNum ";
        /// <summary>
        /// Used when the item has a variant; the added VariantId condition means the row changes
        /// only if its stored VariantId equals the line's current variant id.
        /// </summary>
        private static readonly string updateJournalLineCommandTextWithVariant = "Update JournalLinesTable Set Qty=@Qty,UnitOfMeasureCode= @UnitOfMeasureCode,QtyPerUnitOfMeasure=@QtyPerUnitOfMeasure Where MaskId=@MaskId and LineNum=@LineNum and VariantId=@VariantId ";
        private static readonly string deleteJournalLinesCommandText = "Delete From JournalLinesTable where MaskId=@MaskId";
        /// <summary>
        /// Removes one line, matched on MaskId and LineNum.
        /// </summary>
        private static readonly string deleteJournalLineCommandText = "Delete From JournalLinesTable Where MaskId=@MaskId and LineNum=@LineNum";

        /// <summary>
        /// Returns all lines of one mask in the order the query yields them; a mask with no lines
        /// gives an empty list.
        /// </summary>
        public List<JournalLine> JournalLinesGetByMaskId(string maskId)
        {
            var journalLineFactory = new JournalLineFactory();
            var journalLines = new List<JournalLine>();
            try
            {
                using (var connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();
                    using (var command = new SqliteCommand(getJournalLinesCommandText, connection))
                    {
                        command.Parameters.Add("@MaskId", DbType.String).Value = maskId;

                        SqliteDataReader reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            // The row is built while the reader is positioned on it, and the
                            // factory also performs the item and variant lookups for it.
                            JournalLine journalLine = journalLineFactory.BuildEntity(reader);
                            journalLines.Add(journalLine);
                        }
                        reader.Close();
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_JournalLinesGetAll, e);  
            }
            return journalLines;
        }

        /// <summary>
        /// Returns how many lines the mask has, or zero when it has none.
        /// </summary>
        public int JournalLinesGetCount(string maskId)
        {
            int result = 0;
            try
            {
                using (SqliteConnection connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = new SqliteCommand(getJournalLineCountCommandText, connection))
                    {
                        command.Parameters.Add("@MaskId", DbType.String).Value = maskId;
                        command.Parameters.Add("@Voided", DbType.Int32).Value = Convert.ToInt32(false);

                        // ExecuteScalar returns an object; Convert.ToInt64 converts it whatever
                        // integer type it holds, and the cast then narrows it to int.
                        result = (int)Convert.ToInt64(command.ExecuteScalar());
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_JournalLinesGetCount, e);
            }
            return result;
        }

        /// <summary>
        /// Inserts a new row for the line under maskId. journalLine.Item and UnitOfMeasure are read
        /// without null checks, so both must be set before the call.
        /// </summary>
        public void JournalLineSave(JournalLine journalLine, string maskId)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = new SqliteCommand(insertJournalLineCommandText, connection))
                    {
                        command.Parameters.Add("@MaskId", DbType.String).Value = maskId;
                        // The line Id must parse as an integer; non-numeric text throws and
                        // surfaces as SqLite_JournalLineSave.
                        command.Parameters.Add("@LineNum", DbType.Int32).Value = Convert.ToInt32(journalLine.Id);
                        command.Parameters.Add("@ItemId", DbType.String).Value = journalLine.Item.Id;
                        command.Parameters.Add("@Qty", DbType.Decimal).Value = journalLine.Qty;

                        // A line without a variant stores NULL, which JournalLineFactory skips
                        // when it reads the row back.
                        if (journalLine.Item.Variant == null)
                        {
                            command.Parameters.Add("@VariantId", DbType.String).Value = DBNull.Value;    
                        }
                        else
                        {
                            command.Parameters.Add("@VariantId", DbType.String).Value = journalLine.Item.Variant.Id;
                        }

                        command.Parameters.Add("@AreaId", DbType.String).Value = journalLine.AreaId;
                        // Voided is stored as 1 for true and 0 for false, the form
                        // SqlMobileHelper.ToBool reads back.
                        command.Parameters.Add("@Voided", DbType.Int32).Value = Convert.ToInt32(journalLine.Voided);
                        command.Parameters.Add("@UnitOfMeasureCode", DbType.String).Value = journalLine.UnitOfMeasure.Code;
                        command.Parameters.Add("@QtyPerUnitOfMeasure", DbType.Decimal).Value = journalLine.UnitOfMeasure.Qty;

                        // A missing barcode is stored as NULL, so a reread line keeps whatever
                        // barcode the item lookup supplied.
                        if (journalLine.Item.Barcode == null)
                        {
                            command.Parameters.Add("@Barcode", DbType.String).Value = DBNull.Value;    
                        }
                        else
                        {
                            command.Parameters.Add("@Barcode", DbType.String).Value = journalLine.Item.Barcode.Id;    
                        }

                        command.ExecuteNonQuery();
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_JournalLineSave, e);
            }
        }

        /// <summary>
        /// Rewrites quantity and unit of measure for an existing line. If no row matches, the
        /// command changes nothing and no error is raised.
        /// </summary>
        public void JournalLineUpdate(JournalLine journalLine, string maskId)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();

                    String query = String.Empty;
                    // Whether the item has a variant decides if VariantId is part of the match.
                    if (journalLine.Item.Variant == null)
                    {
                        query = updateJournalLineCommandText;
                    }
                    else
                    {
                        query = updateJournalLineCommandTextWithVariant;
                    }


                    using (SqliteCommand command = new SqliteCommand(query, connection))
                    {
                        command.Parameters.Add("@MaskId", DbType.String).Value = maskId;
                        command.Parameters.Add("@LineNum", DbType.Int32).Value = Convert.ToInt32(journalLine.Id);
                        // Only Qty, UnitOfMeasureCode and QtyPerUnitOfMeasure change; area, voided
                        // flag and barcode keep their saved values.
                        command.Parameters.Add("@Qty", DbType.Decimal).Value = journalLine.Qty;
                        command.Parameters.Add("@UnitOfMeasureCode", DbType.String).Value = journalLine.UnitOfMeasure.Code;
                        command.Parameters.Add("@QtyPerUnitOfMeasure", DbType.Decimal).Value = journalLine.UnitOfMeasure.Qty;
                        if (journalLine.Item.Variant == null)
                        {
                            command.Parameters.Add("@VariantId", DbType.String).Value = DBNull.Value;
                        }
                        else
                        {
                            command.Parameters.Add("@VariantId", DbType.String).Value = journalLine.Item.Variant.Id;
                        }
                        command.ExecuteNonQuery();
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_JournalLineUpdate, e);
            }
        }

        /// <summary>
        /// Deletes the single line whose LineNum equals journalLine.Id; no other member of
        /// journalLine is read.
        /// </summary>
        public void JournalLineDelete(JournalLine journalLine, string maskId)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = new SqliteCommand(deleteJournalLineCommandText, connection))
                    {
                        command.Parameters.Add("@MaskId", DbType.String).Value = maskId;
                        command.Parameters.Add("@LineNum", DbType.Int32).Value = Convert.ToInt32(journalLine.Id);
                        command.ExecuteNonQuery();
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_JournalLineDelete, e);
            }
        }

        /// <summary>
        /// Deletes every line of the mask; a mask with no lines is not an error.
        /// </summary>
        public void JournalLinesDeleteAll(string maskId)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = new SqliteCommand(deleteJournalLinesCommandText, connection))
                    {
                        command.Parameters.Add("@MaskId", DbType.String).Value = maskId;
                        command.ExecuteNonQuery();
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_JournalLinesDeleteAll, e);
            }
        }

    }
}
