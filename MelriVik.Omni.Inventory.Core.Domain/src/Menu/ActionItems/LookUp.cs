namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    /// <summary>
    /// Base of the card lookups: LookUpId is the menu code, CardView the card layout asked of the
    /// back office and EntityId the record the menu line names, if any.
    /// </summary>
    public abstract class LookUp : ActionItem
    {
        protected LookUp(string lookUpId, string cardView, string entityId)
        {
            LookUpId = lookUpId;
            CardView = cardView;
            EntityId = entityId;
        }

        public string LookUpId { get; }
        public string CardView { get; }
        public string EntityId { get; }
    }
}
