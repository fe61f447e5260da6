namespace MelriVik.Omni.Inventory.Core.Domain.Menu
{
    /// <summary>
    /// The menu a staff member gets, from its top node down.
    /// </summary>
    public class MenuTree
    {
        public TreeNode Root { get; set; }
    }
}
