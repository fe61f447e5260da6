using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;

namespace MelriVik.Omni.Inventory.Core.Domain.Menu
{
    /// <summary>
    /// One entry of the menu tree: a submenu (ActionItem null, with Children) or a leaf that runs
    /// its ActionItem. Children starts empty.
    /// </summary>
    public class TreeNode
    {
        public TreeNode(ActionItem actionItem, TreeNode parent)
        {
            ActionItem = actionItem;
            Parent = parent;
            Children = new List<TreeNode>();
        }

        public ActionItem ActionItem { get; set; }
        public string Caption { get; set; }
        public string Bitmap { get; set; }
        public List<TreeNode> Children { get; set; }
        public TreeNode Parent { get; set; }
    }
}
