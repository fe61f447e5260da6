namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    /// <summary>
    /// Item LookUp; the location code scopes the stock figures on the card.
    /// </summary>
    public class ItemLookup : LookUp
    {
        public ItemLookup(string lookUpId, string cardView, string entityId, string locationCode)
            : base(lookUpId, cardView, entityId)
        {
            LocationCode = locationCode;
        }

        public string LocationCode { get; }
    }
}
