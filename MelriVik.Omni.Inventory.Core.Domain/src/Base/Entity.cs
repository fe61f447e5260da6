namespace MelriVik.Omni.Inventory.Core.Domain.Base
{
    /// <summary>
    /// Base of the domain entities: an entity is identified by its string key alone. The key can
    /// be set after construction, as the factories and replication do.
    /// </summary>
    public abstract class Entity : IEntity
    {
        protected Entity(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
    }
}
