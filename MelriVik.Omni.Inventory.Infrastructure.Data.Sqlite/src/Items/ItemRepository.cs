/*
 * Reads items, barcodes, vendors, variants and units of measure from a local SQLite database. Each
 * row is turned into a domain object by a small factory class for its table. Every public method
 * opens its own connection from SqlMobileHelper.ConnectionString, runs one command, reads the rows
 * and releases the connection before returning. Methods therefore build on one another by calling
 * each other rather than by sharing a connection. Barcode lookups load the item through
 * ItemGetById, which in turn loads the item's unit-of-measure list, and then call VariantGetById
 * when the barcode names a variant. Single-row lookups return special-case objects such as
 * UnknownItem instead of null on a miss, and errors are rethrown wrapped in an InventoryException
 * that carries an error code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using Mono.Data.Sqlite;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;
using System.Text;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items
{
    /// <summary>
    /// Holds no instance state: each method creates its factory, connection and command locally, so
    /// calls on one instance do not depend on each other's order.
    /// </summary>
    public class ItemRepository : IItemRepository
    {
        #region Query text

        /// <summary>
        /// Statements take their values through named @ parameters, which each method binds as
        /// DbType.AnsiString before executing.
        /// </summary>
        private static readonly string getItemCommandText = @"Select * From ItemTable where ItemId=@ItemId";
        /// <summary>
        /// The plain list queries cap the result at 100 rows and have no ordering clause, so which
        /// 100 rows come back is up to SQLite.
        /// </summary>
        private static readonly string getItemsCommandText = @"Select * From ItemTable limit 100";
        /// <summary>
        /// Base text that ItemsGetByCriteria extends with a generated Where clause and its own
        /// limit of 100.
        /// </summary>
        private static readonly string getItemsByCreteriaCommandText = @"Select * From ItemTable";

        private static readonly string getBarcodeCommandText = @"Select * From BarcodeTable where ItemBarcode=@ItemBarcode";
        /// <summary>
        /// Prefix match built in SQL by joining the parameter with '%'. A value of 4006 matches
        /// every stored barcode beginning with 4006, and the caller keeps only the first row
        /// returned.
        /// </summary>
        private static readonly string getBarcodeBeginOfCommandText = @"Select * From BarcodeTable where ItemBarcode like @ItemBarcode || '%' ";

        private static readonly string getVendorCommandText = @"Select * From VendorTable where VendorId=@VendorId";
        private static readonly string getVendorsCommandText = @"Select * From VendorTable limit 100";
        private static readonly string getVendorsByCreteriaCommandText = @"Select * From VendorTable ";

        /// <summary>
        /// Filters on both the variant code and the item id, so a variant is found only under the
        /// item it is registered to.
        /// </summary>
        private static readonly string getVariantCommandText = @"Select * From ItemVariantRegistrationTable where Variant=@Variant and ItemId=@ItemId";
        private static readonly string getVariantsByIdCommandText = @"Select * From ItemVariantRegistrationTable where ItemId=@ItemId";
        /// <summary>
        /// Counts matching rows without loading them; read by VariantCountGetByItemId.
        /// </summary>
        private static readonly string getVariantCountByIdCommandText = @"Select count(*) From ItemVariantRegistrationTable where ItemId=@ItemId";
        private static readonly string getVariantValuesCommandText = @"Select * From ExtendedVariantValuesTable where ItemId=@ItemId";

        /// <summary>
        /// Needs both the item id and the unit code to match; the list query below keeps only the
        /// item id filter.
        /// </summary>
        private static readonly string getUnitOfMeasureCommandText = @"Select * From ItemUnitOfMeasureTable where ItemId=@ItemId and UnitOfMeasureCode=@UnitOfMeasureCode";
        private static readonly string getUnitOfMeasureListCommandText = @"Select * From ItemUnitOfMeasureTable where ItemId=@ItemId ";

        /// <summary>
        /// Counts every row of the item table, with no limit, unlike the list queries above.
        /// </summary>
        private static readonly string getNumberOfItems = "select count(*) from ITEMTABLE";
        #endregion

        #region Items

        /// <summary>
        /// Gets a item by itemId
        /// </summary>
        /// <param name="itemId">itemId</param>
        /// <returns>Object Item</returns>
        /// <remarks>Objects includes: UOM</remarks>
        public Item ItemGetById(string itemId)
        {
            ItemFactory itemFactory = new ItemFactory();
            // Returned unchanged when no row matches, so a missing id yields an UnknownItem with
            // an empty code instead of null.
            Item newItem = new UnknownItem(string.Empty);
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(getItemCommandText, conn))
                    {

                        // The id is bound as AnsiString, and only the first row returned is used.
                        itemCommand.Parameters.Add("@ItemId", DbType.AnsiString).Value = itemId;

                        SqliteDataReader reader = itemCommand.ExecuteReader();
                        if (reader.Read())
                        {
                            // Always asks the factory for details here, while the list methods
                            // pass the caller's loadDetails flag through.
                            newItem = itemFactory.BuildEntity(reader, true);
                            // The unit-of-measure list comes from a separate query on a second
                            // connection, opened while this reader is still open.
                            newItem.ItemUOMs = UOMGetListByItemId(itemId);
                        }

                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures from opening, reading, the factory or the nested unit-of-measure query
                // all surface with the item-by-id error code.
                throw new InventoryException(InventoryErrorCode.SqLite_ItemGetByIdError, ex);
            }
            return newItem;
        }

        /// <summary>
        /// Gets a item by a barcode
        /// </summary>
        /// <param name="itemBarcode">Barcode</param>
        /// <returns>Object Item</returns>
        /// <remarks>Objects includes: UOM, variant, barcode</remarks>
        public Item ItemGetByBarcode(string itemBarcode)
        {
            BarcodeFactory barcodeFactory = new BarcodeFactory();
            Barcode barcode = null;
            Item newItem = new UnknownItem(itemBarcode);

            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand reader = new SqliteCommand(getBarcodeCommandText, conn))
                    {
                        reader.Parameters.Add("@ItemBarcode", DbType.AnsiString).Value = itemBarcode;

                        SqliteDataReader readerGet = reader.ExecuteReader();
                        // Only the first matching barcode row is used.
                        if( readerGet.Read())
                        {
                            barcode = barcodeFactory.BuildEntity(readerGet);
                        }
                        else
                        {
                            // Reader and connection are closed before the retry below, so the
                            // recursive call does not run while this connection is still held.
                            readerGet.Close();
                            conn.Close();

                            // Example: a 12-character code such as 012345678905 is retried once as
                            // 0012345678905. That 13-character code fails this length test, so
                            // there is at most one recursion.
                            if (itemBarcode.Length == 12)   // includes old UPCA codes
                                return ItemGetByBarcode('0' + itemBarcode);            // which are 13 digits with UPCE-E

                            // A miss with no retry returns the UnknownItem carrying the scanned
                            // code, which is what the callers test for.
                            return newItem;
                        }

                        readerGet.Close();
                    }
                    conn.Close();
                }

                // The barcode row supplies only the item id. The item and its units of measure are
                // then loaded on new connections after this one has closed.
                newItem = ItemGetById(barcode.ItemId);

                // Attaches the matched barcode to the result. If the item row is missing, this
                // lands on the UnknownItem with an empty code that ItemGetById returns.
                newItem.Barcode = barcode;
                // The variant is looked up only when the barcode names one, using that code
                // together with the loaded item's Id.
                if (!string.IsNullOrEmpty(barcode.VariantCode))
                {
                    newItem.Variant = VariantGetById(barcode.VariantCode, newItem.Id);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_ItemGetByBarcodeError, ex);
            }
            return newItem;

        }

        /// <summary>
        /// Finds an item from the first barcode that begins with startOfBarcode. fullBarcode is
        /// only used to decide whether to retry with a leading zero.
        /// </summary>
        public Item ItemGetByBarcodeStartWith(string startOfBarcode, string fullBarcode)
        {
            BarcodeFactory barcodeFactory = new BarcodeFactory();
            Barcode barcode = null;
            // On a miss this returns an UnknownItem carrying the prefix, not the full barcode.
            Item newItem = new UnknownItem(startOfBarcode);

            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand reader = new SqliteCommand(getBarcodeBeginOfCommandText, conn))
                    {
                        reader.Parameters.Add("@ItemBarcode", DbType.AnsiString).Value = startOfBarcode;

                        SqliteDataReader readerGet = reader.ExecuteReader();
                        // A prefix shared by several barcodes resolves to whichever matching row
                        // SQLite returns first.
                        if (readerGet.Read())
                        {
                            barcode = barcodeFactory.BuildEntity(readerGet);
                        }
                        else
                        {
                            readerGet.Close();
                            conn.Close();

                            // A 12-character fullBarcode is retried once with a leading zero on
                            // both codes; the retried fullBarcode has 13 characters, so it cannot
                            // recurse again.
                            if (fullBarcode.Length == 12)   // includes old UPCA codes
                                return ItemGetByBarcodeStartWith('0' + startOfBarcode, '0' + fullBarcode);            // which are 13 digits with UPCE-E
                          
                            return newItem;
                        }

                        readerGet.Close();
                    }
                    conn.Close();
                }

                // From here the flow matches ItemGetByBarcode: load the item by id, attach the
                // barcode, then load the variant if the barcode names one.
                newItem = ItemGetById(barcode.ItemId);

                newItem.Barcode = barcode;
                if (!string.IsNullOrEmpty(barcode.VariantCode))
                {
                    newItem.Variant = VariantGetById(barcode.VariantCode, newItem.Id);
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_ItemGetByBarcodeStartWithError, ex);
            }
            return newItem;
        }

        /// <summary>
        /// Gets up to 100 items
        /// </summary>
        /// <param name="loadDetails">Load the item details</param>
        /// <returns>List of type Item</returns>
        /// <remarks>objects includes: UOM</remarks>
        public List<Item> ItemsGetAll(bool loadDetails)
        {
            ItemFactory itemFactory = new ItemFactory();
            List<Item> itemsCollection = new List<Item>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(getItemsCommandText, conn))
                    {
                        // The statement has no parameters; it returns at most 100 rows.
                        SqliteDataReader reader = itemCommand.ExecuteReader();

                        while (reader.Read())
                        {
                            // loadDetails only reaches the factory. The unit-of-measure list below
                            // is loaded whether the flag is true or false.
                            Item newItem = itemFactory.BuildEntity(reader, loadDetails);
                            // Runs one extra query per row, each on its own connection while this
                            // reader stays open, so 100 items cost 101 queries in all.
                            newItem.ItemUOMs = UOMGetListByItemId(newItem.Id);
                            itemsCollection.Add(newItem);
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_ItemsGetAllError, ex);
            }
            return itemsCollection;
        }

        /// <summary>
        /// Fetch a list of items based on a query
        /// </summary>
        /// <param name="query">Query</param>
        /// <param name="loadDetails">Load the item details</param>
        /// <returns>List of type Item</returns>
        /// <remarks>Objects includes: UOM</remarks>
        public List<Item> ItemsGetByCriteria(Query query, bool loadDetails)
        {
            ItemFactory itemFactory = new ItemFactory();
            List<Item> itemsCollection = new List<Item>();
            try
            {
                // Criterion values are always bound as parameters. Property names and operator
                // text are appended to the statement exactly as the criterion holds them.
                StringBuilder sqlStatement = new StringBuilder(getItemsByCreteriaCommandText);
                // Values are kept in placeholder order: a value's index in this list is the number
                // in its @Value name.
                List<string> parameterValues = new List<string>();
                // The first criterion opens the Where clause and each further one joins it with
                // And, so all criteria must hold.
                if (query.Criteria.Count > 0)
                {
                    // Build search criteriae into Query
                    foreach (Criterion criterion in query.Criteria)
                    {
                        // Like wraps the bound value in '%' on both sides, so a value of red
                        // matches any text containing red.
                        if (criterion.Operator == CriteriaOperator.Like)
                        {
                            // Example: a Like on Description with value red, then an Equal on
                            // ItemId with value 42, gives Where Description, its OperatorSql and
                            // '%' || @Value0 || '%', followed by And ItemId, its OperatorSql and
                            // @Value1. red is bound to @Value0 and 42 to @Value1.
                            sqlStatement.Append((parameterValues.Count == 0 ? " Where " : " And ") + criterion.PropertyName + " " + criterion.OperatorSql
                                + " '%' || @Value" + parameterValues.Count + " || '%'");
                            // The count read before this Add is the index just written into the
                            // placeholder name, which keeps the text and the values aligned. A
                            // null value is bound as an empty string.
                            parameterValues.Add(Convert.ToString(criterion.Value) ?? string.Empty);
                        }
                        else if (criterion.Operator == CriteriaOperator.Equal)
                        {
                            // Equal binds the value unchanged. A criterion whose operator is
                            // neither Like nor Equal falls through both branches and adds no
                            // clause and no value.
                            sqlStatement.Append((parameterValues.Count == 0 ? " Where " : " And ") + criterion.PropertyName + " " + criterion.OperatorSql
                                + " @Value" + parameterValues.Count);
                            parameterValues.Add(Convert.ToString(criterion.Value) ?? string.Empty);
                        }
                    }
                }
                // Appended even when no clause was added, giving Select * From ItemTable limit
                // 100.
                sqlStatement.Append(" limit 100");

                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(sqlStatement.ToString(), conn))
                    {
                        // Binds @Value0 through @Value(n-1) in list order, all as AnsiString.
                        for (int i = 0; i < parameterValues.Count; i++)
                        {
                            itemCommand.Parameters.Add("@Value" + i, DbType.AnsiString).Value = parameterValues[i];
                        }

                        SqliteDataReader reader = itemCommand.ExecuteReader();

                        while (reader.Read())
                        {
                            Item newItem = itemFactory.BuildEntity(reader, loadDetails);
                            // As in ItemsGetAll, each item's unit-of-measure list costs one
                            // further query on its own connection.
                            newItem.ItemUOMs = UOMGetListByItemId(newItem.Id);
                            itemsCollection.Add(newItem);
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {

                throw new InventoryException(InventoryErrorCode.SqLite_ItemsGetByCriteriaError, ex);
            }
            return itemsCollection;
        }

        /// <summary>
        /// Follows the same single-row pattern as ItemGetById but loads no related data.
        /// </summary>
        public Vendor VendorGetById(string vendorId)
        {
            VendorFactory vendorFactory = new VendorFactory();
            // A miss returns an UnknownVendor with an empty id rather than null.
            Vendor newVendor = new UnknownVendor(string.Empty);
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(getVendorCommandText, conn))
                    {
                        itemCommand.Parameters.Add("@VendorId", DbType.AnsiString).Value = vendorId;

                        SqliteDataReader reader = itemCommand.ExecuteReader();
                        if (reader.Read())
                        {
                            // Only the first row returned is used.
                            newVendor = vendorFactory.BuildEntity(reader);
                        }

                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_VendorGetByIdError, ex);
            }
            return newVendor;
        }

        public List<Vendor> VendorsGetAll()
        {
            VendorFactory vendorFactory = new VendorFactory();
            List<Vendor> vendorsCollection = new List<Vendor>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(getVendorsCommandText, conn))
                    {
                        // Reads at most 100 vendors with no ordering clause, and builds each from
                        // its own row only.
                        SqliteDataReader reader = itemCommand.ExecuteReader();

                        while (reader.Read())
                        {
                            Vendor newVendor = vendorFactory.BuildEntity(reader);
                            vendorsCollection.Add(newVendor);
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {

                throw new InventoryException(InventoryErrorCode.SqLite_VendorsGetAllError, ex);
            }
            return vendorsCollection;
        }

        public List<Vendor> VendorsGetByCriteria(Query query)
        {
            VendorFactory vendorFactory = new VendorFactory();
            List<Vendor> vendorsCollection = new List<Vendor>();
            try
            {
                StringBuilder sqlStatement = new StringBuilder(getVendorsByCreteriaCommandText);
                // Uses the same placeholder scheme as ItemsGetByCriteria: a value's index in this
                // list is its @Value number.
                List<string> parameterValues = new List<string>();
                if (query.Criteria.Count > 0)
                {
                    // Build search criteriae into Query
                    foreach (Criterion criterion in query.Criteria)
                    {
                        // Every criterion is built as a '%value%' pattern using
                        // Operator.ToString(), so the enum name becomes the SQL keyword. As in the
                        // item search, the first criterion opens the Where clause and the others
                        // join it with And.
                        sqlStatement.Append((parameterValues.Count == 0 ? " Where " : " And ") + criterion.PropertyName + " " + criterion.Operator.ToString()
                            + " '%' || @Value" + parameterValues.Count + " || '%' ");
                        // A null value is bound as an empty string.
                        parameterValues.Add(Convert.ToString(criterion.Value) ?? string.Empty);
                    }
                }
                // Both the base text and every appended fragment end with a space, so no leading
                // space is needed here. With no criteria the statement is Select * From
                // VendorTable limit 100.
                sqlStatement.Append("limit 100 ");

                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(sqlStatement.ToString(), conn))
                    {
                        for (int i = 0; i < parameterValues.Count; i++)
                        {
                            itemCommand.Parameters.Add("@Value" + i, DbType.AnsiString).Value = parameterValues[i];
                        }

                        SqliteDataReader reader = itemCommand.ExecuteReader();

                        while (reader.Read())
                        {
                            Vendor newVendor = vendorFactory.BuildEntity(reader);
                            vendorsCollection.Add(newVendor);
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_VendorsGetByCriteriaError, ex);
            }
            return vendorsCollection;
        }

        /// <summary>
        /// Takes the variant code first and the item id second, which is the order ItemGetByBarcode
        /// passes them in.
        /// </summary>
        public Variant VariantGetById(string variantId, string itemId)
        {
            VariantFactory variantFactory = new VariantFactory();
            // A miss returns a Variant with an empty id rather than null.
            Variant newVariant = new Variant(string.Empty);
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(getVariantCommandText, conn))
                    {
                        itemCommand.Parameters.Add("@Variant", DbType.AnsiString).Value = variantId;
                        itemCommand.Parameters.Add("@ItemId", DbType.AnsiString).Value = itemId;

                        SqliteDataReader reader = itemCommand.ExecuteReader();
                        // Only the first matching row is used.
                        if (reader.Read())
                        {
                            newVariant = variantFactory.BuildEntity(reader);
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_VariantGetByIdError, ex);
            }
            return newVariant;
        }

        public List<Variant> VariantsGetByItemId(string itemId)
        {
            VariantFactory variantFactory = new VariantFactory();
            List<Variant> variantsCollection = new List<Variant>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(getVariantsByIdCommandText, conn))
                    {
                        itemCommand.Parameters.Add("@ItemId", DbType.AnsiString).Value = itemId;

                        SqliteDataReader reader = itemCommand.ExecuteReader();

                        // Every variant row registered to the item is returned; an id with no rows
                        // yields an empty list.
                        while (reader.Read())
                        {
                            Variant newVariant = variantFactory.BuildEntity(reader);
                            variantsCollection.Add(newVariant);
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {

                throw new InventoryException(InventoryErrorCode.SqLite_VariantsGetByItemIdError, ex);
            }
            return variantsCollection;
        }

        /// <summary>
        /// Counts the item's variants in the database without loading them.
        /// </summary>
        public int VariantCountGetByItemId(string itemId)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(getVariantCountByIdCommandText, conn))
                    {
                        itemCommand.Parameters.Add("@ItemId", DbType.AnsiString).Value = itemId;

                        SqliteDataReader reader = itemCommand.ExecuteReader();

                        if (reader.Read())
                        {
                            // The connection and reader here are released by the using blocks, not
                            // by the Close calls below. This reuses SqLite_VariantsGetByItemIdError
                            // from the variant list query.
                            return (reader.GetInt32(0));
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {

                throw new InventoryException(InventoryErrorCode.SqLite_VariantsGetByItemIdError, ex);
            }
            // Reached only if the count query produces no row. A count(*) without grouping always
            // yields one row, so normally the value comes from the read above.
            return 0;
        }

        /// <summary>
        /// Returns every extended variant value row for the item in the order SQLite returns them.
        /// LogicalOrder is carried on each value, but the list is not sorted by it here.
        /// </summary>
        public List<ExtendedVariant> VariantGetValues(string itemId)
        {
            VariantValueFactory extendedVariantFactory = new VariantValueFactory();
            List<ExtendedVariant> variantValuesCollection = new List<ExtendedVariant>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(getVariantValuesCommandText, conn))
                    {
                        itemCommand.Parameters.Add("@ItemId", DbType.AnsiString).Value = itemId;

                        SqliteDataReader reader = itemCommand.ExecuteReader();

                        while (reader.Read())
                        {
                            ExtendedVariant newExtendedVariant = extendedVariantFactory.BuildEntity(reader);
                            variantValuesCollection.Add(newExtendedVariant);
                        }

                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_VariantGetValuesError, ex);
            }
            return variantValuesCollection;
        }

        public UnitOfMeasure UOMGetByItemId(string itemId, string code)
        {
            UnitOfMeasureFactory uomFactory = new UnitOfMeasureFactory();
            // A miss returns an UnknownUnitOfMeasure instead of null.
            UnitOfMeasure thisUOM = new UnknownUnitOfMeasure();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(getUnitOfMeasureCommandText, conn))
                    {
                        itemCommand.Parameters.Add("@ItemId", DbType.AnsiString).Value = itemId;
                        // Both the item id and the unit code must match for a row to be returned.
                        itemCommand.Parameters.Add("@UnitOfMeasureCode", DbType.AnsiString).Value = code;

                        SqliteDataReader reader = itemCommand.ExecuteReader();
                        if (reader.Read())
                        {
                            thisUOM = uomFactory.BuildEntity(reader);
                        }

                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_UOMGetByItemIdError, ex);
            }
            return thisUOM;
        }

        /// <summary>
        /// Fills ItemUOMs for the item loaders above. An item with no unit rows gets an empty list,
        /// not null.
        /// </summary>
        public List<UnitOfMeasure> UOMGetListByItemId(string itemId)
        {
            List<UnitOfMeasure> uomList = new List<UnitOfMeasure>();
            UnitOfMeasureFactory uomFactory = new UnitOfMeasureFactory();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand itemCommand = new SqliteCommand(getUnitOfMeasureListCommandText, conn))
                    {
                        itemCommand.Parameters.Add("@ItemId", DbType.AnsiString).Value = itemId;

                        SqliteDataReader reader = itemCommand.ExecuteReader();

                        while (reader.Read())
                        {
                            UnitOfMeasure thisUOM = uomFactory.BuildEntity(reader);
                            uomList.Add(thisUOM);
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {

                throw new InventoryException(InventoryErrorCode.SqLite_UOMGetListByItemIdError, ex);
            }
            return uomList;
        }
        #endregion

        /// <summary>
        /// Gets the number of items
        /// </summary>
        /// <returns>Returns the number of items</returns>
        public int ItemsGetNumberOf()
        {
            int thisCount = 0;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand sqlCommand = new SqliteCommand(getNumberOfItems, conn))
                    {
                        // ExecuteScalar returns the count as an object; Convert.ToInt64 reads it
                        // as a long and the cast narrows it to int.
                        thisCount = (int)Convert.ToInt64(sqlCommand.ExecuteScalar());
                    }

                    conn.Close();
                }

            }
            catch (Exception ex)
            {

                throw new InventoryException(InventoryErrorCode.SqLite_ItemsGetNumberOfError, ex);
            }

            return thisCount;
        }
    }
}
