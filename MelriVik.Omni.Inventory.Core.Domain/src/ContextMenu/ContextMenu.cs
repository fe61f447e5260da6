/*
 * Collects the leaf nodes of a menu tree that a context menu of a given type can offer. It walks
 * depth-first from the root, so the results keep the tree's child order.
 */
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;

namespace MelriVik.Omni.Inventory.Core.Domain.ContextMenu
{
    public class ContextMenu
    {
        public enum ContextMenuType
        {
            None,
            Item,
            Document
        }

        public static List<TreeNode> GetAvailableNodes(ContextMenuType type, MenuTree tree)
        {
            return GetAvailableNodes(type, tree.Root);
        }

        public static List<TreeNode> GetAvailableNodes(ContextMenuType type, TreeNode treeNode)
        {
            var list = new List<TreeNode>();

            // Only leaves are tested, so a node with children is never added itself. A leaf counts
            // only for Item with a MaskList action, which means None and Document always yield an
            // empty list.
            if (treeNode.Children != null && treeNode.Children.Count > 0)
            {
                foreach (var node in treeNode.Children)
                {
                    list.AddRange(GetAvailableNodes(type, node));
                }
            }
            else
            {
                if (type == ContextMenuType.Item)
                {
                    if (treeNode.ActionItem is MaskList)
                    {
                        list.Add(treeNode);
                    }
                }
            }
            return list;
        }

    }
}
