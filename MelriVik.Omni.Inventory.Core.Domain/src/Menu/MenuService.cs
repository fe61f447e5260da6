using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;

namespace MelriVik.Omni.Inventory.Core.Domain.Menu
{
    /// <summary>
    /// Builds the menu of a staff member. The repository call runs on a pool thread through the
    /// public Async method.
    /// </summary>
    public class MenuService
    {
        private IMenuRepository repository;

        public MenuService(IMenuRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// The tree starts at the staff member's inventory main menu.
        /// </summary>
        private MenuTree MenuTreeGet(Staff staff)
        {
            return repository.GetMenuTree(staff.InventoryMainMenuId);
        }

        public async Task<MenuTree> MenuTreeGetAsync(Staff staff)
        {
            return await Task.Run(() => MenuTreeGet(staff));
        }
    }
}
