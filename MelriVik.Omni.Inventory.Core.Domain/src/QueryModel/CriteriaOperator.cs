/*
 * Comparison operators for query criteria, each pinned to an explicit number from 0 to 9, so
 * reordering members keeps values.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.QueryModel
{
    public enum CriteriaOperator
    {
        Equal =0,
        NotEqual = 1,
        GreaterThan = 2,
        LesserThan =3,
        GreaterThanOrEqual = 4,
        LesserThanOrEqual =5,
        Like = 6,
        NotLike = 7,
        IsNull = 8,
        IsNotNull =9
    }
}
