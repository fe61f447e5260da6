/*
 * Assembles a single INSERT, INSERT OR REPLACE or DELETE statement for one table from fields and
 * conditions added one by one, and turns it into a prepared command. Each field or condition adds
 * a bound parameter, so values never enter the SQL text. Fields are named @name and conditions
 * @con plus the name, so the same column can appear as both. The text is built only when
 * CreateCommand runs, from whatever has been added by then.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB
{
    public class Statement
    {
        public enum StatementType
        {
            Insert,
            InsertOrReplace,
            Delete,
        }

        public enum ConditionType
        {
            Equals,
            NotEquals,
            MoreThan,
            LessThan,
        }

        #region Fields

        private String tableName;
        private StatementType type;
        /// <summary>
        /// Insert column names, in the order their parameters were added.
        /// </summary>
        private List<String> fields;
        private List<SqliteParameter> parameters;
        /// <summary>
        /// conditions and conditionOperatorCollection stay index-aligned: entry i of one pairs with
        /// entry i of the other.
        /// </summary>
        private List<String> conditions;
        private List<String> conditionOperatorCollection;

        #endregion Fields

        #region Constructors

        public Statement(String tableName, StatementType type)
        {
            this.tableName = tableName;
            this.type = type;
            fields = new List<String>();
            parameters = new List<SqliteParameter>();
            conditions = new List<String>();
            conditionOperatorCollection = new List<String>();
        }

        #endregion Constructors

        #region Methods

        public void AddField(String name, Object value, DbType type)
        {
            fields.Add(name);

            SqliteParameter parameter = new SqliteParameter("@" + name, type);
            parameter.Value = value;
            parameters.Add(parameter);
        }

        public void AddField(String name, String value)
        {
            fields.Add(name);

            SqliteParameter parameter = new SqliteParameter("@" + name, DataProvider.DBTypeString);
            parameter.Value = value;
            parameters.Add(parameter);
        }

        public void AddCondition(String name, object value, DbType type, ConditionType conditionType)
        {
            SqliteParameter parameter = new SqliteParameter("@con" + name, type);
            parameter.Value = value;
            parameters.Add(parameter);

            conditions.Add(name);

            switch (conditionType)
            {
                case ConditionType.Equals:         conditionOperatorCollection.Add("=");  break;
                case ConditionType.NotEquals:      conditionOperatorCollection.Add("<>"); break;
                case ConditionType.LessThan:       conditionOperatorCollection.Add("<");  break;
                case ConditionType.MoreThan:       conditionOperatorCollection.Add(">");  break;
            }
        }

        /// <summary>
        /// The connection only creates the command; every parameter collected so far is attached
        /// before Prepare.
        /// </summary>
        public SqliteCommand CreateCommand(IConnection connection)
        {
            SqliteCommand command = connection.CreateCommand(CommandText);
            foreach (SqliteParameter parameter in parameters)
            {
                command.Parameters.Add(parameter);
            }
            command.Prepare();
            return command;
        }

        private String CommandText
        {
            get
            {
                String result = "";

                // Example: fields ItemId and Price on table PRICE give INSERT INTO
                // PRICE(ItemId,Price) VALUES(@ItemId,@Price); conditions are ignored for both
                // insert types.
                if (type == StatementType.Insert || type == StatementType.InsertOrReplace)
                {
                    result = (type == StatementType.Insert ? "INSERT" : "INSERT OR REPLACE") + " INTO " + tableName + "(";
                    String values = "VALUES(";

                    for (Int32 i = 0; i < fields.Count; i++)
                    {
                        if (i != 0) { result += ","; values += ","; }
                        result = result + fields[i];
                        values = values + "@" + fields[i];
                    }

                    result += ")";
                    values += ")";

                    result = result + " " + values;
                }
                else if (type == StatementType.Delete)
                {
                    result = "DELETE FROM " + tableName;
                    // With no conditions the statement is DELETE FROM table, removing every row;
                    // with StoreId (Equals) and Qty (LessThan) it becomes DELETE FROM table WHERE
                    // StoreId=@conStoreId and Qty<@conQty.
                    if (conditions.Count > 0)
                    {
                        result += " WHERE ";
                        for (Int32 i = 0; i < conditions.Count; i++)
                        {
                            if (i != 0) { result += " and "; }
                            result = result + conditions[i] + conditionOperatorCollection[i]  + "@con" + conditions[i];
                        }
                    }
                }

                return result;
            }
        }

        #endregion Methods
    }
}
