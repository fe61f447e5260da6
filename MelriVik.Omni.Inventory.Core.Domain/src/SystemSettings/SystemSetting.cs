using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.SystemSettings
{
    /// <summary>
    /// One stored setting; the Id is its key.
    /// </summary>
    public class SystemSetting : Entity
    {
        public SystemSetting(string key)
            : base(key)
        {
        }

        public string Value { get; set; }
    }
}
