/*
 * Declares fetching a whole menu tree by its menu id.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Menu
{
    public interface IMenuRepository
    {
        MenuTree GetMenuTree(string menuId);
    }
}
