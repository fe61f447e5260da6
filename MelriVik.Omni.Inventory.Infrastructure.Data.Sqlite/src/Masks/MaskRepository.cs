/*
 * Reads masks from the SQLite MaskTable and turns each row into a Mask through MaskFactory.
 * MasksGetAll returns every row matching a list of criteria, and MaskGetById returns one row by
 * id. Listed masks are built without journal lines, while a mask fetched by id has its lines
 * loaded. Failures are rethrown as InventoryException with an operation-specific code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Core.Domain.Masks.SpecialCase;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;
using Mono.Data.Sqlite;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks
{
    public class MaskRepository : IMaskRepository
    {
        private static readonly string getMaskCommandText = "Select * From MaskTable where MaskId=@MaskId";
        private static readonly string getMasksByCriteriaCommandText = "Select * From MaskTable";

        public List<Mask> MasksGetAll(Query query)
        {
            var maskFactory = new MaskFactory();
            var masks = new List<Mask>();

            try
            {
                using (var connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();

                    // The WHERE clause is built from the criteria and joined with And; for
                    // example, two criteria give "Select * From MaskTable Where Type = @p0 And
                    // GroupId = @p1". Property names and operators go into the SQL text as given,
                    // and only the values are bound as parameters.
                    var whereSb = new StringBuilder(getMasksByCriteriaCommandText);
                    var values = new List<string>();
                    // With no criteria there is no WHERE clause, and every mask is returned.
                    if (query.Criteria.Count > 0)
                    {
                        whereSb.Append(" Where ");
                        int n = query.Criteria.Count;
                        int p = 0;
                        foreach (var criterion in query.Criteria)
                        {
                            whereSb.Append(criterion.PropertyName + " " + criterion.Operator + " @p" + p);
                            // Every value is bound as a string by Convert.ToString, whatever its
                            // original type.
                            values.Add(Convert.ToString(criterion.Value));
                            p++;
                            // And is added only between criteria, never after the last one.
                            if (p < n)
                            {
                                whereSb.Append(" And ");
                            }
                        }
                    }

                    using (var command = new SqliteCommand(whereSb.ToString(), connection))
                    {
                        for (int i = 0; i < values.Count; i++)
                        {
                            // Parameter names @p0, @p1 and so on line up with the placeholders
                            // written above, in the same order as the values list.
                            command.Parameters.Add("@p" + i, DbType.String).Value = values[i];
                        }

                        SqliteDataReader reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            // false: list results are built without journal lines.
                            Mask mask = maskFactory.BuildEntity(reader, false);
                            masks.Add(mask);
                        }
                        reader.Close();
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_MasksGetAll, e);
            }
            return masks;
        }

        public Mask MaskGetById(string maskId)
        {
            var maskFactory = new MaskFactory();
            // Starts as an UnknownMask with id "Unknown", which the caller receives when no row
            // has this id.
            Mask mask = new UnknownMask("Unknown");
            try
            {
                using (SqliteConnection connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = new SqliteCommand(getMaskCommandText, connection))
                    {
                        command.Parameters.Add("@MaskId", DbType.String).Value = maskId;
                        SqliteDataReader reader = command.ExecuteReader();
                        // Only the first matching row is used.
                        if (reader.Read())
                        {
                            mask = maskFactory.BuildEntity(reader, true);
                        }
                        reader.Close();
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_MaskGetById, e);
            }
            return mask;
        }

    }
}
