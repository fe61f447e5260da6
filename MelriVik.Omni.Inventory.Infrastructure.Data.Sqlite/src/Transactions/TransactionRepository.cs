/*
 * Saves an inventory mask's journal to SQLite as one header row plus one row per journal line, all
 * inside one database transaction. JournalSave makes a timestamp-based transaction id, then opens
 * a connection. It writes the header and then the lines on that same connection and transaction,
 * commits, and only then stamps the id onto the mask. Line rows get replication counters that
 * count on from the current maximum in the lines table, which is read on a separate connection.
 * Failures in the header or line step are wrapped in an InventoryException with a step-specific
 * code, and JournalSave wraps that again.
 */
using System;
using System.Linq;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Mono.Data.Sqlite;
using System.Data;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Transactions
{
    public class TransactionRepository : ITransactionRepository
    {
        /// <summary>
        /// On an empty lines table max returns NULL, which GetNextReplicationId turns into a
        /// starting counter of 1.
        /// </summary>
        private static readonly string getNextReplcationIdCommandText = "SELECT max(REPLICATIONCOUNTER) from InventoryTransLinesTable";

        private static readonly string insertTransHeaderCommandText =
            "Insert into InventoryTransHeaderTable (TransactionId, Type, Store, " +
            "Terminal, Staff, TransDate, TransTime, EntryStatus, MaskId, MaskDescription, MaskType) " +
            "values (@TransactionId, @Type, @Store, @Terminal, @Staff, @TransDate, @TransTime, @EntryStatus, @MaskId, @MaskDescription, @MaskType )";

        private static readonly string insertTransLineCommandText =
            "Insert into InventoryTransLinesTable (TransactionId, LineNum, Store, Terminal, Staff, " +
            "TransDate, TransTime, ItemId, VariantId, Barcode, Description, Qty, Voided,ReplicationCounter) " +
            "values (@TransactionId, @LineNum, @Store, @Terminal, @Staff, @TransDate, @TransTime, @ItemId, @VariantId, @Barcode, @Description, @Qty, @Voided," +
            "@ReplicationCounter)";

        /// <summary>
        /// Either the header and all lines are committed together, or nothing is written and the
        /// exception carries the journal-save error code.
        /// </summary>
        public void JournalSave(Mask mask, string storeId, string terminalId, string staffId)
        {
            SqliteTransaction transaction = null;
            try
            {
                // The id is made before the connection opens, so an id failure never leaves a
                // transaction to release.
                String transactionId = GetNextTransactionId(); ;
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    transaction = conn.BeginTransaction();

                    TransactionHeaderSave(mask, transactionId, storeId, terminalId, staffId, conn, transaction);
                    TransactionLinesSave(mask, transactionId, storeId, terminalId, staffId, conn, transaction);

                    // Commit is reached only if both the header and the lines inserts succeed; any
                    // throw before it skips the commit.
                    transaction.Commit();
                    transaction.Dispose();
                    conn.Close();
                }
                // This is set only after a successful commit, so on failure the mask keeps
                // whatever TransactionId it had.
                mask.TransactionId = transactionId;
            }
            catch (Exception exception)
            {
                // The using has closed the connection, which rolled the open transaction back;
                // Rollback would throw on the closed connection, so the transaction is only
                // released.
                if (transaction != null)
                    transaction.Dispose();
                // When the header or lines step failed, the step-specific InventoryException sits
                // in InnerException under this outer one.
                throw new InventoryException(InventoryErrorCode.SqLite_JournalSaveError, exception); 
            }

        }

        /// <summary>
        /// When transaction is null the command runs on the connection without one; JournalSave
        /// always passes its open transaction.
        /// </summary>
        private void TransactionHeaderSave(Mask mask, String transactionId, String storeId, String terminalId, String staffId, SqliteConnection conn, SqliteTransaction transaction = null)
        {
            try
            {
                SqliteCommand cmd = new SqliteCommand();
                cmd.Connection = conn;
                if (transaction != null)
                {
                    cmd.Transaction = transaction;
                }
                cmd.CommandText = insertTransHeaderCommandText;

                cmd.Parameters.Add("@TransactionId", DbType.String).Value = transactionId;
                cmd.Parameters.Add("@Type", DbType.Int32).Value = (int)mask.Type;
                cmd.Parameters.Add("@Store", DbType.String).Value = storeId;
                cmd.Parameters.Add("@Terminal", DbType.String).Value = terminalId;
                cmd.Parameters.Add("@Staff", DbType.String).Value = staffId;
                // TransDate and TransTime each read the clock separately.
                cmd.Parameters.Add("@TransDate", DbType.DateTime).Value = DateTime.Now;
                cmd.Parameters.Add("@TransTime", DbType.Int32).Value = SqlMobileHelper.GetTime(DateTime.Now);
                cmd.Parameters.Add("@EntryStatus", DbType.Int32).Value = 0;
                cmd.Parameters.Add("@MaskId", DbType.String).Value = mask.Id.ToString();
                cmd.Parameters.Add("@MaskDescription", DbType.String).Value = mask.Description;
                cmd.Parameters.Add("@MaskType", DbType.String).Value = "0";


                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (Exception exception)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_TransactionHeaderSaveError, exception);
            }
        }
        /// <summary>
        /// A single command is reused for every journal line, and its parameters are rebuilt on
        /// each pass.
        /// </summary>
        private void TransactionLinesSave(Mask mask, String transactionId, String storeId, String terminalId, String staffId, SqliteConnection conn, SqliteTransaction transaction = null)
        {
            try
            {
                SqliteCommand cmd = new SqliteCommand();
                cmd.Connection = conn;
                if (transaction != null)
                    cmd.Transaction = transaction;
                cmd.CommandText = insertTransLineCommandText;
                // The counter is read once: a read on another connection cannot see this
                // transaction's inserts, so each further line counts on from it.
                Int32 replicationCounter = GetNextReplicationId();
                // With an empty journal no line rows are inserted, but the header is still
                // committed.
                foreach (JournalLine line in mask.Journal.JournalLines)
                {
                    // Without clearing, Add would append a second set of same-named parameters on
                    // each pass.
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@TransactionId", DbType.String).Value = transactionId;
                    // The line id is converted through its string form, so an id that is not a
                    // whole number throws here. That abandons the whole save, header included.
                    cmd.Parameters.Add("@LineNum", DbType.Int32).Value = Convert.ToInt32(line.Id.ToString());
                    cmd.Parameters.Add("@Store", DbType.String).Value = storeId;
                    cmd.Parameters.Add("@Terminal", DbType.String).Value = terminalId;
                    cmd.Parameters.Add("@Staff", DbType.String).Value = staffId;
                    cmd.Parameters.Add("@TransDate", DbType.DateTime).Value = DateTime.Now;
                    cmd.Parameters.Add("@TransTime", DbType.Int32).Value = SqlMobileHelper.GetTime(DateTime.Now);
                    cmd.Parameters.Add("@ItemId", DbType.String).Value = line.Item.Id.ToString();

                    // A missing variant or barcode is stored as an empty string, not as a database
                    // NULL.
                    if (line.Item.Variant == null)
                        cmd.Parameters.Add("@VariantId", DbType.String).Value = string.Empty;
                    else
                        cmd.Parameters.Add("@VariantId", DbType.String).Value = line.Item.Variant.Id;

                    if (line.Item.Barcode == null)
                        cmd.Parameters.Add("@Barcode", DbType.String).Value = string.Empty;
                    else
                        cmd.Parameters.Add("@Barcode", DbType.String).Value = line.Item.Barcode.Id.ToString();

                    cmd.Parameters.Add("@Description", DbType.String).Value = line.Item.Description;
                    cmd.Parameters.Add("@Qty", DbType.Decimal).Value = line.Qty;
                    cmd.Parameters.Add("@Voided", DbType.Int32).Value = Convert.ToInt32(line.Voided);
                    // The post-increment gives each line the current value and then advances it.
                    // For example, with a table maximum of 41 a three-line journal gets 42, 43 and
                    // 44.
                    cmd.Parameters.Add("@ReplicationCounter", DbType.Int32).Value = replicationCounter++;
                    cmd.ExecuteNonQuery();
                }
                cmd.Dispose();
            }
            catch (Exception exception)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_TransactionLinesSaveError, exception);
            }
        }

        /// <summary>
        /// Returns one more than the largest REPLICATIONCOUNTER already stored, or 1 when there are
        /// no rows. It uses its own short-lived connection.
        /// </summary>
        private Int32 GetNextReplicationId()
        {
            Int64 result = 1;
            try
            {
                using (SqliteConnection connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = new SqliteCommand(getNextReplcationIdCommandText, connection))
                    {
                        Object queryResult = command.ExecuteScalar();
                        if (queryResult != DBNull.Value)
                        {
                            // The scalar comes back as a 64-bit integer and is widened before
                            // adding 1. For example, a max of 41 gives 42.
                            result = Convert.ToInt64(queryResult) + 1;
                        }
                    }
                    connection.Close();
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }

            return (int)result;
        }

        /// <summary>
        /// Builds a 17-digit id in the form yyyyMMddHHmmssfff from the current local time to the
        /// second. The last three digits come from the tick count rather than from the clock's
        /// milliseconds.
        /// </summary>
        private string GetNextTransactionId()
        {
            string result = "";

            try
            {
                int msPartOfTransactionId;
                try
                {
                    // TickCount can be negative, hence Math.Abs. Math.Abs throws OverflowException
                    // for Int32.MinValue, and the catch then falls back to 100. For example, a
                    // tick count of 123456 gives 456, which becomes the last three digits.
                    msPartOfTransactionId = Math.Abs(System.Environment.TickCount) % 1000;
                }
                catch
                {
                    msPartOfTransactionId = 100;
                }
                DateTime tmp = DateTime.Now;
                // The value is always 0 to 999, which is the range the DateTime constructor
                // accepts for milliseconds. It replaces the real sub-second part of the time.
                DateTime dateTime = new DateTime(tmp.Year, tmp.Month, tmp.Day, tmp.Hour, tmp.Minute, tmp.Second, msPartOfTransactionId);
                result = dateTime.ToString("yyyyMMddHHmmssfff");
            }
            catch (Exception exception)
            {
                throw exception;
            }
            return result;
        }

    }
}
