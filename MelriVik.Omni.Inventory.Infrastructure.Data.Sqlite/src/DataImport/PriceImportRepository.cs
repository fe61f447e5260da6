/*
 * Keeps the local SQLite Price table in step with a list of price records, over the main
 * connection string. Save walks the list in order on one connection. Records flagged Del are
 * removed through the private Delete helper by a six-part key. All other records are upserted with
 * one prepared INSERT OR REPLACE whose eight parameters are rebound per record, and a transaction
 * is committed at the end. DeleteAll empties the whole table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using LSOmni.Contracts.Data.POS;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class PriceImportRepository
    {
        /// <summary>
        /// Eight columns are written here. CURRENCYCODE and UNITPRICE are not part of the key that
        /// Delete matches on.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO Price( STOREID,
        ITEMID,
        UOMID,
        VARIANTID,
        CUSTOMERDISCOUNTGROUP,
        LOYALTYSCHEMECODE,
        CURRENCYCODE,
        UNITPRICE)
VALUES(@STOREID,
        @ITEMID,
        @UOMID,
        @VARIANTID,
        @CUSTOMERDISCOUNTGROUP,
        @LOYALTYSCHEMECODE,
        @CURRENCYCODE,
        @UNITPRICE)";

        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (var cmd = new SqliteCommand("delete from Price", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<LSOmni.Contracts.Data.POS.Price> prices)
        {

            // Null or empty input returns before a connection is opened.
            if (prices == null || prices.Count == 0) return;

            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();

                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        var id = new SqliteParameter("@STOREID", System.Data.DbType.String);
                        var itemid = new SqliteParameter("@ITEMID", System.Data.DbType.String);
                        var uomid = new SqliteParameter("@UOMID", System.Data.DbType.String);
                        var variantid = new SqliteParameter("@VARIANTID", System.Data.DbType.String);
                        var cdg = new SqliteParameter("@CUSTOMERDISCOUNTGROUP", System.Data.DbType.String);
                        var lsc = new SqliteParameter("@LOYALTYSCHEMECODE", System.Data.DbType.String);
                        var cc = new SqliteParameter("@CURRENCYCODE", System.Data.DbType.String);
                        // UNITPRICE is bound as Decimal, the only parameter that is not a string.
                        var up = new SqliteParameter("@UNITPRICE", System.Data.DbType.Decimal);                

                        cmd.Parameters.Add(id);
                        cmd.Parameters.Add(itemid);
                        cmd.Parameters.Add(uomid);
                        cmd.Parameters.Add(variantid);
                        cmd.Parameters.Add(cdg);
                        cmd.Parameters.Add(lsc);
                        cmd.Parameters.Add(cc);
                        cmd.Parameters.Add(up);

                        cmd.Prepare();

                        // Order matters: a delete that follows an upsert of the same key in one
                        // list removes the row, while the reverse order keeps it.
                        foreach (var iPos in prices)
                        {
                            if (iPos.Del)
                            {
                                // Arguments follow Delete's parameter order: store, item, variant,
                                // unit of measure, discount group, loyalty scheme. For variant and
                                // unit, this differs from the insert's column order.
                                this.Delete(iPos.SI, iPos.It,iPos.Vid,iPos.UOMId,iPos.CDG,iPos.LSC, conn);
                            }
                            else
                            {                          
                                // All eight values are set for each upserted record, so nothing
                                // leaks from the previous one; delete records leave them
                                // unchanged.
                                id.Value = iPos.SI;
                                itemid.Value = iPos.It;
                                variantid.Value = iPos.Vid;
                                uomid.Value = iPos.UOMId;
                                cdg.Value = iPos.CDG;                        
                                lsc.Value = iPos.LSC;
                                cc.Value = iPos.CC;                        
                                up.Value = iPos.UP;                        

                                cmd.ExecuteNonQuery();
                            }

                        }
                        // Commit comes only after the whole list has been processed.
                        trans.Commit();
                    }
                }

                conn.Close();
            }
        }

        /// <summary>
        /// Deletes every Price row matching the six key parts. Currency is ignored, so one delete
        /// record removes the price in all currencies. Example: store S1, item I1, variant null,
        /// unit PCS and both groups null remove rows with STOREID S1, ITEMID I1 and UOMID PCS that
        /// hold NULL or an empty string in VARIANTID, CUSTOMERDISCOUNTGROUP and LOYALTYSCHEMECODE.
        /// </summary>
        private void Delete(string Id, string ItemID, string VariantId, string UomId,string CDG,string LSC,SqliteConnection conn)
        {
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "delete from Price where IFNULL(STOREID, '') = @STOREID AND IFNULL(ITEMID, '') = @ITEMID and IFNULL(VARIANTID, '') = @VARIANTID and IFNULL(UOMID, '') = @UOMID and IFNULL(CUSTOMERDISCOUNTGROUP, '') = @CUSTOMERDISCOUNTGROUP and IFNULL(LOYALTYSCHEMECODE, '') = @LOYALTYSCHEMECODE";
                // Null key parts become empty strings and NULL columns are compared as empty
                // strings, so a deletion matches rows holding either empty strings or NULL there.
                cmd.Parameters.Add(new SqliteParameter("@STOREID", Id ?? string.Empty));
                // The parameter names match the placeholders of the statement above, so the order
                // of these Add calls does not affect the match.
                cmd.Parameters.Add(new SqliteParameter("@ITEMID", ItemID ?? string.Empty));
                cmd.Parameters.Add(new SqliteParameter("@VARIANTID", VariantId ?? string.Empty));
                cmd.Parameters.Add(new SqliteParameter("@UOMID", UomId ?? string.Empty));
                cmd.Parameters.Add(new SqliteParameter("@CUSTOMERDISCOUNTGROUP", CDG ?? string.Empty));
                cmd.Parameters.Add(new SqliteParameter("@LOYALTYSCHEMECODE", LSC ?? string.Empty));
                cmd.ExecuteNonQuery();
            }
        }
       

    }
}
