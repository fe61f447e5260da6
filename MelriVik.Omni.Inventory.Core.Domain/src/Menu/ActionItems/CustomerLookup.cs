/*
 * A card lookup that adds no members of its own; the three constructor values go straight to
 * LookUp.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    /// <summary>
    /// Customer LookUp
    /// </summary>
    public class CustomerLookup : LookUp
    {
        public CustomerLookup(string lookUpId, string cardView, string entityId)
            : base(lookUpId, cardView, entityId)
        {
        }
    }
}
