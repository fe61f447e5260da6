/*
 * Stores Documents in SQLite as one DocumentHeaderTable row plus DocumentLinesTable rows sharing
 * its DocumentId. Each read opens its own connection and maps rows through DocumentFactory and
 * DocumentLineFactory; DocumentGetById loads the header first and then its lines through
 * DocumentAddLines on a second connection. Saving replaces a document whole: one transaction
 * deletes the header and lines and inserts them again, so after a commit the stored lines are
 * exactly the in-memory list. Failures surface as InventoryException with a per-method error code,
 * and a private helper's own InventoryException becomes the inner exception of its caller's.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using MelriVik.Omni.Inventory.Core.Domain.Documents.SpecialCase;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Documents
{
	public class DocumentRepository : IDocumentRepository
	{
        /// <summary>
        /// Unfiltered, so SavedDocumentsGetAll returns every stored header.
        /// </summary>
        static readonly string getDocumentsCommandText = "Select * From DocumentHeaderTable";
        static readonly string getDocumentCommandText = "Select * From DocumentHeaderTable Where DocumentId=@DocumentId";
        static readonly string getDocumentLinesCommandText = "Select * From DocumentLinesTable Where DocumentId=@DocumentId";
		/// <summary>
		/// SQLite matches table names without regard to case, so this counts the same table the
		/// other queries use.
		/// </summary>
		static readonly string getNumberOfDocuments = "select count(*) from DOCUMENTHEADERTABLE";

        static readonly string deleteDocumentCommandText = "Delete From DocumentHeaderTable where DocumentId=@DocumentId";
        static readonly string deleteDocumentLinesCommandText = "Delete From DocumentLinesTable where DocumentId=@DocumentId";

		/// <summary>
		/// The column list and the placeholder list must stay in step, and DocumentInsertHeader
		/// binds one parameter for each placeholder.
		/// </summary>
		static readonly string insertDocumentHeaderCommandText = "Insert into DocumentHeaderTable (" +
		"DocumentId, TransactionId," +
		"TransactionType," +
		"DocumentNumber," +
		"Terminal," +
		"InventoryLocation," +
		"TotalQty, " +
		"QtyLeft," +
		"DocumentMember," +
		"DocumentMemberName," +
		"DocumentType," +
		"ExpectedDate," +
		"BlindTotalNumberOfRecounts," +
		"BlindRecountCounter," +
		"InputType," +
        "IsReceivePO," +
		"QuantityMethod," +
		"QuickScanQuantity, " +
		"NumberOfLines" +
	") values (" +
		"@DocumentId," +
		"@TransactionId, " +
		"@TransactionType, " +
		"@DocumentNumber," +
		"@Terminal," +
		"@InventoryLocation, " +
		"@TotalQty, " +
		"@QtyLeft, " +
		"@DocumentMember, " +
		"@DocumentMemberName, " +
		"@DocumentType, " +
		"@ExpectedDate, " +
		"@BlindTotalNumberOfRecounts, " +
		"@BlindRecountCounter, " +
		"@InputType, " +
        "@IsReceivePO," +
		"@QuantityMethod," +
		"@QuickScanQuantity, " +
		"@NumberOfLines" +
		")";

        /// <summary>
        /// Seventeen columns; Barcode and VariantId are the only ones DocumentInsertLine explicitly
        /// sets to NULL.
        /// </summary>
        static readonly string insertDocumentLineCommandText = "Insert into DocumentLinesTable (DocumentId, LineNum, Item, Qty, OutstandingQty, EnteredQty, Voided, UnitOfMeasure, UnitOfMeasureQty, QuantityBase, OutstandingQuantityBase, Vendor, DisplayOrder, LineInputMethod, ScanItemOnRecount, Barcode, VariantId) values "
                                                                   + "(@DocumentId, @LineNum, @Item, @Qty, @OutstandingQty, @EnteredQty, @Voided, @UnitOfMeasure, @UnitOfMeasureQty, @QuantityBase, @OutstandingQuantityBase, @Vendor, @DisplayOrder, @LineInputMethod, @ScanItemOnRecount,@Barcode,@VariantId)";

		/// <summary>
		/// Loads headers only; DocumentLines stay empty, unlike DocumentGetById. Any failure
		/// becomes SqLite_SavedDocumentsGetAllError.
		/// </summary>
		public List<Document> SavedDocumentsGetAll()
		{
			var documentFactory = new DocumentFactory();
			var documents = new List<Document>();
			
			try
			{
				using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
				{
					conn.Open();					
					using (var command = new SqliteCommand(getDocumentsCommandText, conn))
					{
						// Rows arrive in whatever order SQLite returns them, since the query has
						// no ORDER BY.
						var reader = command.ExecuteReader();
						while (reader.Read())
						{
							var document = documentFactory.BuildEntity(reader);
							documents.Add(document);
						}
						reader.Close();
					}		
					conn.Close();
				}
			}
			catch (Exception ex)
			{
				throw new InventoryException(InventoryErrorCode.SqLite_SavedDocumentsGetAllError, ex);
			}
			
			return documents;
        }

        public Document DocumentGetById(string documentId)
        {
            var documentFactory = new DocumentFactory();
            // Fallback result: when no header matches, the caller gets an UnknownDocument with an
            // empty id rather than null.
            var document = (Document)new UnknownDocument(string.Empty);

            try
			{
				using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
				{
					conn.Open();					
					using (var command = new SqliteCommand(getDocumentCommandText, conn))
					{
						command.Parameters.Add("@DocumentId", System.Data.DbType.String).Value = documentId;
						var reader = command.ExecuteReader();
						// Only the first matching row is used; the id is expected to pick out one
						// header.
						if (reader.Read())
                        {
							document = documentFactory.BuildEntity(reader);
							// Runs while this reader is still open, on a separate connection; its
							// InventoryException becomes the inner exception of
							// SqLite_DocumentGetByIdError.
							DocumentAddLines(document);
						}
						reader.Close();
					}
					conn.Close();
				}
			}
			catch (Exception ex)
			{
				throw new InventoryException(InventoryErrorCode.SqLite_DocumentGetByIdError, ex);
			}
			
			return document;
		}

		public int DocumentGetNumberOf()
		{
			int num=0;
			try
			{
				using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
				{
					conn.Open();
					using (var command = new SqliteCommand(getNumberOfDocuments, conn))
					{
						// count(*) comes back as a 64-bit integer, so it is converted through
						// Int64 before narrowing to int.
						num = (int)Convert.ToInt64(command.ExecuteScalar());
						
					}
					conn.Close();
				}
			}
			catch (Exception ex)
			{
				throw new InventoryException(InventoryErrorCode.SqLite_DocumentGetNumberOfError, ex);
			}
			return num;
        }

        /// <summary>
        /// Appends each matching row to DocumentLines in the order SQLite returns them, without
        /// clearing the list first.
        /// </summary>
        private void DocumentAddLines(Document document)
		{
			var documentLineFactory = new DocumentLineFactory();
			try
			{
				using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
				{
					conn.Open();
					using (var command = new SqliteCommand(getDocumentLinesCommandText, conn))
					{
						command.Parameters.Add("@DocumentId", System.Data.DbType.String).Value = document.Id;
						var reader = command.ExecuteReader();
						while (reader.Read()) 
						{
							document.DocumentLines.Add(documentLineFactory.BuildEntity(reader));
						}
						reader.Close();
					}
					conn.Close();
				}
			}
			catch (Exception ex)
			{
				throw new InventoryException(InventoryErrorCode.SqLite_DocumentAddLinesError, ex);
			}
        }

		#region Save Document

		/// <summary>
		/// Works for new and stored documents alike: for a new id the deletes touch no rows. The
		/// order is delete header, delete lines, insert header, then insert each line, all inside
		/// one transaction, so a failure at any step leaves the previously stored version in place.
		/// </summary>
		public void DocumentSave(Document document)
        {
			SqliteTransaction transaction = null;
			try
			{
				using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
				{
					conn.Open();
					transaction = conn.BeginTransaction();
					// Deleting first is what drops lines no longer in document.DocumentLines;
					// inserting alone would leave them stored.
					DocumentDeleteHeader(document.Id, conn, transaction);
					DocumentDeleteLines(document.Id, conn, transaction);
					// Also rewrites document.NumberOfLines from the line count, a change to the
					// caller's object that stays even if the commit never happens.
					DocumentInsertHeader(document, conn, transaction);
					foreach (var documentLine in document.DocumentLines)
					{
						DocumentInsertLine(document, documentLine, conn, transaction);
					}
					// Only this commit makes the deletes and inserts permanent; if anything throws
					// first, the connection closes with the transaction uncommitted.
					transaction.Commit();
					transaction.Dispose();
					conn.Close();
				}
			}
			catch (Exception ex)
			{
				// transaction is null only when the failure came before BeginTransaction, e.g.
				// while opening the connection. By now the using has closed the connection, which
				// rolled the open transaction back; Rollback would throw on the closed connection,
				// so the transaction is only released.
				if (transaction != null) transaction.Dispose();
				throw new InventoryException(InventoryErrorCode.SqLite_DocumentSaveError, ex);
			}
        }

		/// <summary>
		/// Removes the header and its lines together in one transaction; an id with no stored rows
		/// deletes nothing and does not throw.
		/// </summary>
		public void DocumentDelete(string docId)
		{
			SqliteTransaction transaction = null;
			try
			{
				using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
				{
					conn.Open();
					transaction = conn.BeginTransaction();
					DocumentDeleteHeader(docId, conn, transaction);
					DocumentDeleteLines(docId, conn, transaction);
					transaction.Commit();
					transaction.Dispose();
					conn.Close();
				}
			}
			catch (Exception ex)
			{
				// The closed connection has rolled the transaction back; see DocumentSave.
				if (transaction != null) transaction.Dispose();
				throw new InventoryException(InventoryErrorCode.SqLite_DocumentDeleteError, ex);
			}
		}

		#region private Methods

		/// <summary>
		/// Runs on the caller's open connection and, when one is given, inside the caller's
		/// transaction, so the delete commits or rolls back with the rest of the save or delete.
		/// </summary>
		private void DocumentDeleteHeader(string documentID, SqliteConnection conn, SqliteTransaction transaction = null)
		{
			try
			{
				var command = new SqliteCommand();
				command.Connection = conn;
				if (transaction != null) command.Transaction = transaction;
				command.CommandText = deleteDocumentCommandText;
				command.Parameters.Add("@DocumentId", System.Data.DbType.String).Value = documentID;
				command.ExecuteNonQuery();
				command.Dispose();
			}
			catch (Exception ex)
			{
				throw new InventoryException(InventoryErrorCode.SqLite_DocumentDeleteHeaderError, ex);
			}
		}

		/// <summary>
		/// Same pattern as DocumentDeleteHeader, removing every line row of the document in one
		/// statement.
		/// </summary>
		private void DocumentDeleteLines(string documentID, SqliteConnection conn, SqliteTransaction transaction = null)
		{
			try
			{
				var command = new SqliteCommand();
				command.Connection = conn;
				if (transaction != null) command.Transaction = transaction;
				command.CommandText = deleteDocumentLinesCommandText;
				command.Parameters.Add("@DocumentId", System.Data.DbType.String).Value = documentID;
				command.ExecuteNonQuery();
				command.Dispose();
			}
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_DocumentDeleteLinesError, ex);
            }
		}

		/// <summary>
		/// Binds every header property to the insert's placeholders and runs it on the caller's
		/// connection and transaction. Any failure, including a null Terminal or InventoryLocation,
		/// is reported as SqLite_DocumentInsertHeaderError.
		/// </summary>
		private void DocumentInsertHeader(Document document, SqliteConnection conn, SqliteTransaction transaction = null)
		{
			try
			{
                var command = new SqliteCommand();
                command.Connection = conn;
                if (transaction != null) command.Transaction = transaction;
                command.CommandText = insertDocumentHeaderCommandText;

				var docMemberName = document.DocumentMemberName;

				command.Parameters.Add("@DocumentId", System.Data.DbType.String).Value = document.Id;
				command.Parameters.Add("@TransactionId", System.Data.DbType.String).Value = document.TransactionId;
				command.Parameters.Add("@TransactionType", System.Data.DbType.String).Value = document.TransactionType;
				command.Parameters.Add("@DocumentNumber", System.Data.DbType.String).Value = document.DocumentNumber;
				command.Parameters.Add("@Terminal", System.Data.DbType.String).Value = document.Terminal.Id;
				// Only the location's id is stored; DocumentFactory rebuilds both Store arguments
				// from it.
				command.Parameters.Add("@InventoryLocation", System.Data.DbType.String).Value = document.InventoryLocation.Location.Id;
				command.Parameters.Add("@TotalQty", System.Data.DbType.Decimal).Value = document.TotalQty;
				command.Parameters.Add("@QtyLeft", System.Data.DbType.Decimal).Value = document.QtyLeft;
				command.Parameters.Add("@DocumentMember", System.Data.DbType.String).Value = document.DocumentMember;
				command.Parameters.Add("@DocumentMemberName", System.Data.DbType.String).Value = docMemberName;
				command.Parameters.Add("@DocumentType", System.Data.DbType.String).Value = document.DocumentType;
				
				// A missing date is stored as NULL and any other as invariant-culture text, the
				// form DocumentFactory parses back.
				if (document.ExpectedDate == null)
				{ command.Parameters.Add("@ExpectedDate", System.Data.DbType.String).Value = System.DBNull.Value; }
				else { command.Parameters.Add("@ExpectedDate", System.Data.DbType.String).Value = Convert.ToString(document.ExpectedDate.Value,System.Globalization.CultureInfo.InvariantCulture); }
				
				command.Parameters.Add("@BlindTotalNumberOfRecounts", System.Data.DbType.Int32).Value = document.BlindTotalNumberOfRecounts;
				command.Parameters.Add("@BlindRecountCounter", System.Data.DbType.Int32).Value = document.BlindRecountCounter;
				// The enum is passed as its value under an Int32 type, and DocumentFactory casts
				// the stored integer back.
				command.Parameters.Add("@InputType", System.Data.DbType.Int32).Value = document.InputType;
                // Stored as 1 or 0, matching the reader's test for exactly 1.
                command.Parameters.Add("@IsReceivePO", System.Data.DbType.Int32).Value = document.IsReceivePO ? 1 : 0;
                // Written as the enum's number in text, e.g. a value of 2 is stored as "2", which
                // DocumentFactory turns back with Convert.ToInt32.
                command.Parameters.Add("@QuantityMethod", System.Data.DbType.String).Value = Convert.ToInt32(document.QuantityMethod).ToString();
				// Recomputed from the current lines before binding, so whatever NumberOfLines held
				// is overwritten, e.g. three lines store 3.
				document.NumberOfLines = document.DocumentLines.Count;
                command.Parameters.Add("@NumberOfLines", System.Data.DbType.Decimal).Value = document.NumberOfLines;
				// Parameters bind by name, so adding this after NumberOfLines, against the column
				// order, is harmless.
				command.Parameters.Add("@QuickScanQuantity", System.Data.DbType.Decimal).Value = document.QuickScanQty;
                command.ExecuteNonQuery();
                command.Dispose();
			}
			catch (Exception ex)
			{
				throw new InventoryException(InventoryErrorCode.SqLite_DocumentInsertHeaderError, ex);
			}
		}

		/// <summary>
		/// Writes one line row keyed by the document's id and the line's id, on the caller's
		/// connection and transaction; a null Item, UnitOfMeasure or Vendor ends as
		/// SqLite_DocumentInsertLineError.
		/// </summary>
		private void DocumentInsertLine(Document document, DocumentLine line, SqliteConnection conn, SqliteTransaction transaction = null)
		{
			try
			{
				var command = new SqliteCommand();
                command.Connection = conn;
				if (transaction != null) command.Transaction = transaction;
				command.CommandText = insertDocumentLineCommandText;

				//Reference and Keys
				command.Parameters.Add("@DocumentId", System.Data.DbType.String).Value = document.Id;
				command.Parameters.Add("@LineNum", System.Data.DbType.Int32).Value = line.Id;
				command.Parameters.Add("@Item", System.Data.DbType.String).Value = line.Item.Id;
				//Decimal quantities -----------------------------------------------------------
				command.Parameters.Add("@Qty", System.Data.DbType.Decimal).Value = line.Qty;
				command.Parameters.Add("@OutstandingQty", System.Data.DbType.Decimal).Value = line.OutstandingQty;
				command.Parameters.Add("@EnteredQty", System.Data.DbType.Decimal).Value = line.EnteredQty;
				// The bool becomes 1 or 0 through Convert.ToInt32.
				command.Parameters.Add("@Voided", System.Data.DbType.Int32).Value = Convert.ToInt32(line.Voided);

                //Other attributes
				command.Parameters.Add("@UnitOfMeasure", System.Data.DbType.String).Value = line.UnitOfMeasure.Code;
				command.Parameters.Add("@UnitOfMeasureQty", System.Data.DbType.Decimal).Value = line.UnitOfMeasure.Qty;
				command.Parameters.Add("@QuantityBase", System.Data.DbType.Decimal).Value = line.QuantityBase;
				command.Parameters.Add("@OutstandingQuantityBase", System.Data.DbType.Decimal).Value = line.OutstandingQtyBase;
				command.Parameters.Add("@Vendor", System.Data.DbType.String).Value = line.Vendor.Id;
				command.Parameters.Add("@DisplayOrder", System.Data.DbType.Int32).Value = line.DisplayOrder;
                command.Parameters.Add("@LineInputMethod", System.Data.DbType.Int32).Value = line.InputMethod;
                // Passed as the property value itself under an Int32 type; DocumentLineFactory
                // reads it back with SqlMobileHelper.ToBool.
                command.Parameters.Add("@ScanItemOnRecount", System.Data.DbType.Int32).Value = line.ScanItemOnRecount;
                // A null barcode is stored as NULL, which DocumentLineFactory reads as keeping the
                // barcode the item lookup returned.
                if (line.Item.Barcode == null)
                {
                    command.Parameters.Add("@Barcode", System.Data.DbType.String).Value = DBNull.Value;
                }
                else
                {
                    command.Parameters.Add("@Barcode", System.Data.DbType.String).Value = line.Item.Barcode.Id;
                }

			    // Same NULL convention for the variant.
			    if (line.Item.Variant == null)
			    {
			        command.Parameters.Add("@VariantId", System.Data.DbType.String).Value = DBNull.Value;
			    }
			    else
			    {
                    command.Parameters.Add("@VariantId", System.Data.DbType.String).Value = line.Item.Variant.Id;
			    }

				command.ExecuteNonQuery();
                command.Dispose();
			}
			catch (Exception ex)
			{
				throw new InventoryException(InventoryErrorCode.SqLite_DocumentInsertLineError, ex);
			}
        }
		#endregion
        #endregion
    }
}
