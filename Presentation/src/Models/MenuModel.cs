/*
 * Loads the menu tree for a given staff member through a menu service over its own repository. On
 * an exception it passes the error to HandleUIExceptionAsync and returns null.
 */
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Menus;

namespace Presentation.Models
{
    class MenuModel : BaseModel
    {
        private MenuService menuService;

        public MenuModel(Context context)
            : base(context)
        {
            menuService = new MenuService(new MenuRepository());
        }

        public async System.Threading.Tasks.Task<MenuTree> GetMenuTree(Staff staff)
        {
            MenuTree menuTree = null;
            
            try
            {
                menuTree = await menuService.MenuTreeGetAsync(staff);
            }
            catch (System.Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            return menuTree;
        }
    }
}
