/*
 * Joins query criteria by And or Or, pinned to zero and one.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.QueryModel
{
    public enum QueryOperator
    {
        And =0,
        Or =1
    }
}
