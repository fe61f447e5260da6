namespace MelriVik.Omni.Inventory.Core.Domain.Base
{
    /// <summary>
    /// Marks an entity that is loaded and saved as a whole, together with its parts.
    /// </summary>
    public interface IAggregateRoot
    {
    }
}
