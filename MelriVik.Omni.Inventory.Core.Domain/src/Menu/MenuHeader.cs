using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Menu
{
    /// <summary>
    /// A menu's heading; its Id is the menu id its lines refer to.
    /// </summary>
    public class MenuHeader : Entity
    {
        public MenuHeader(string menuId)
            : base(menuId)
        {
        }

        public string Title { get; set; }
        public string Bitmap { get; set; }
    }
}
