using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using Xunit;
using ContextMenu = MelriVik.Omni.Inventory.Core.Domain.ContextMenu.ContextMenu;

namespace Tests.Core
{
    public class MenuTests
    {
        // A counting list and a submenu holding Who am I and a transfer list.
        static MenuTree Tree()
        {
            // The root and the submenu carry only a caption and no action item. Each child is
            // given its parent in the constructor and must also be added to that parent's
            // Children.
            var root = new TreeNode(null, null) { Caption = "Inventory" };
            var counting = new TreeNode(new MaskList(MaskType.Counting, null, "Counting"), root);
            var sub = new TreeNode(null, root) { Caption = "More" };
            sub.Children.Add(new TreeNode(new WhoAmI(), sub));
            sub.Children.Add(new TreeNode(new MaskList(MaskType.Transfer, null, "Transfer"), sub));
            root.Children.Add(counting);
            root.Children.Add(sub);
            return new MenuTree { Root = root };
        }

        [Theory]
        [InlineData(ContextMenu.ContextMenuType.Item, 2)]
        [InlineData(ContextMenu.ContextMenuType.Document, 0)]
        [InlineData(ContextMenu.ContextMenuType.None, 0)]
        public void Context_menu_offers_the_worksheet_lists_of_the_whole_tree_for_items(ContextMenu.ContextMenuType type, int count)
        {
            var nodes = ContextMenu.GetAvailableNodes(type, Tree());

            Assert.Equal(count, nodes.Count);
            // Every returned node must carry a MaskList, so WhoAmI is expected to be left out even
            // though it sits beside the transfer list.
            Assert.All(nodes, n => Assert.IsType<MaskList>(n.ActionItem));
        }
    }
}
