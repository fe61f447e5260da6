/*
 * Declares a read-only string Id for any entity that implements it.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Base
{
    public interface IEntity
    {
        string Id { get; }
    }
}
