using System.Collections.Generic;
using System;
using Mono.Data.Sqlite;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Masks;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks
{
        /// <summary>
        /// Lists counting areas for a mask, each with the number of journal lines and the total QTY
        /// for its area id.
        /// </summary>
        public class CountingAreaRepository : ICountingAreaRepository
        {
            /// <summary>
            /// The subquery groups journal lines by maskid and areaid, so an area id used in several
            /// masks gets its own totals per mask. S is joined through jl, so an area with
            /// no lines for this mask gets NULL totals. DISTINCT folds the one row per journal line
            /// back to one row per area.
            /// </summary>
            static readonly string getCountingAreaCommandText = @"Select distinct c.*, S.numItems , S.qtyItems
        From CountingAreaTable c left outer join JOURNALLINESTABLE jl on jl.maskid = c.maskid and jl.areaid = c.areaid  
        LEFT JOIN ( select maskid,areaid,count(*) as numItems,sum(QTY) as qtyItems  from JOURNALLINESTABLE group by maskid,areaid ) as S 
on jl.maskid=S.maskid and jl.areaid=S.areaid where c.MaskId=@MaskId";
            static readonly string getCountingAreaSearchCommandText = @"Select distinct c.*, S.numItems , S.qtyItems
        From CountingAreaTable c left outer join JOURNALLINESTABLE jl on jl.maskid = c.maskid and jl.areaid = c.areaid   
        LEFT JOIN ( select maskid,areaid,count(*) as numItems,sum(QTY) as qtyItems  from JOURNALLINESTABLE group by maskid,areaid ) as S 
on jl.maskid=S.maskid and jl.areaid=S.areaid where c.MaskId=@MaskId and (c.AREAID = @SearchFor OR c.AREANAME like @AreaId )";

            #region ICountingAreaRepository

            /// <summary>
            /// Returns an empty list when the mask has no areas. Errors are rethrown as
            /// SqLite_CountingAreasGetByMaskId.
            /// </summary>
            public List<CountingArea> CountingAreasGetByMaskId(string maskId)
            {
                CountingAreaFactory factory = new CountingAreaFactory();

                List<CountingArea> collection = new List<CountingArea>();
                try
                {
                    using (Mono.Data.Sqlite.SqliteConnection sqlite_conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                    {
                        sqlite_conn.Open();

                        using (SqliteCommand cmd = new SqliteCommand(getCountingAreaCommandText, sqlite_conn))
                        {
                            cmd.Parameters.Add("@MaskId", System.Data.DbType.String).Value = maskId;

                            SqliteDataReader reader = cmd.ExecuteReader();
                            while (reader.Read())
                            {
                                CountingArea area = factory.BuildEntity(reader);
                                collection.Add(area);
                            }
                            reader.Close();
                        }
                        sqlite_conn.Close();
                    }
                }
                catch (Exception ex)
                {
                    throw new InventoryException(InventoryErrorCode.SqLite_CountingAreasGetByMaskId, ex);
                }

                return collection;
            }

            

            /// <summary>
            /// The search text matches an area by its whole id, or by any part of its name.
            /// </summary>
            public List<CountingArea> CountingAreasSearch(string maskId, string searchFor)
            {
                CountingAreaFactory factory = new CountingAreaFactory();

                List<CountingArea> collection = new List<CountingArea>();
                try
                {
                    using (Mono.Data.Sqlite.SqliteConnection sqlite_conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                    {
                        sqlite_conn.Open();

                        using (SqliteCommand cmd = new SqliteCommand(getCountingAreaSearchCommandText, sqlite_conn))
                        {
                            cmd.Parameters.Add("@MaskId", System.Data.DbType.String).Value = maskId;
                            // Any % or _ in searchFor acts as a wildcard. An empty search gives
                            // "%%", which matches every named area.
                            cmd.Parameters.Add("@AreaId", System.Data.DbType.String).Value = "%" + searchFor + "%";
                            cmd.Parameters.Add("@SearchFor", System.Data.DbType.String).Value = searchFor;

                            SqliteDataReader reader = cmd.ExecuteReader();
                            while (reader.Read())
                            {
                                CountingArea area = factory.BuildEntity(reader);
                                collection.Add(area);
                            }
                            reader.Close();
                        }
                        sqlite_conn.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Errors are rethrown as SqLite_CountingAreasSearch.
                    throw new InventoryException(InventoryErrorCode.SqLite_CountingAreasSearch, ex);
                }

                return collection;
            }
            #endregion
        }
}
