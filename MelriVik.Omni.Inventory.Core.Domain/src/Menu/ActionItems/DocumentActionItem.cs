namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    /// <summary>
    /// Base of the document actions; carries the location the documents are handled at.
    /// </summary>
    public abstract class DocumentActionItem : ActionItem
    {
        protected DocumentActionItem(string locationCode)
        {
            LocationCode = locationCode;
        }

        public string LocationCode { get; }
    }
}
