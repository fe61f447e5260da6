namespace MelriVik.Omni.Inventory.Core.Domain.QueryModel
{
    /// <summary>
    /// One condition of a Query: a column, an operator and the value it is compared with.
    /// </summary>
    public class Criterion
    {
        public Criterion(string propertyName, CriteriaOperator criteriaOperator, object value)
        {
            PropertyName = propertyName;
            Operator = criteriaOperator;
            Value = value;
        }

        public string PropertyName { get; }
        public CriteriaOperator Operator { get; }
        public object Value { get; }

        /// <summary>
        /// The SQL comparison for Operator. IsNull and IsNotNull take no value.
        /// </summary>
        public string OperatorSql
        {
            get
            {
                switch (Operator)
                {
                    case CriteriaOperator.Equal: return "=";
                    case CriteriaOperator.NotEqual: return "<>";
                    case CriteriaOperator.GreaterThan: return ">";
                    case CriteriaOperator.LesserThan: return "<";
                    case CriteriaOperator.GreaterThanOrEqual: return ">=";
                    case CriteriaOperator.LesserThanOrEqual: return "<=";
                    case CriteriaOperator.Like: return "LIKE";
                    case CriteriaOperator.NotLike: return "NOT LIKE";
                    case CriteriaOperator.IsNull: return "IS NULL";
                    default: return "IS NOT NULL";
                }
            }
        }
    }
}
