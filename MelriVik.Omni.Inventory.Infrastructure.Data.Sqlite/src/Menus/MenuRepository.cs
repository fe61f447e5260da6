/*
 * Builds a menu tree from two SQLite tables: one header row per menu and that menu's active lines.
 * GetMenuTree starts at a root menu id and GetNode recurses from there. Each node reads its header
 * first and reads its lines only if the header exists. Lines of code type "1" become leaves whose
 * action comes from CodeToActionItem, and lines of code type "0" become submenus loaded by their
 * id. Every header or line lookup opens and closes its own connection, so a menu with a header
 * costs two connections and one without costs one. Nothing is cached between lookups, so a submenu
 * id referenced by two lines is read and built twice.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Menu.SpecialCase;
using System;
using MelriVik.Omni.Inventory.Core.Domain;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Menus
{
    /// <summary>
    /// Reads menu records from the local SQLite database and turns them into a MenuTree of
    /// captions, bitmaps and action items.
    /// </summary>
    public class MenuRepository : IMenuRepository
    {
        /// <summary>
        /// MenuHeaderGetById uses only the first row this returns, so extra header rows with the
        /// same MenuId are ignored. With no ORDER BY, SQLite decides which row comes first.
        /// </summary>
        static readonly string getMenuHeaderCommandText = "Select * From MenuHeaderTable where MenuId=@MenuId";
        /// <summary>
        /// Only lines with STATUS '0' are loaded, and they are ordered by lineid, so the child
        /// order in the tree follows lineid.
        /// </summary>
        static readonly string getMenuLinesCommandText = "Select * From MenuLineTable where MenuId=@MenuId and STATUS='0' order by lineid";

        #region IMenuRepository Members

        /// <summary>
        /// Builds the whole tree from menuId down. An unknown menuId still gives a root, but one
        /// with no caption and no children.
        /// </summary>
        public MenuTree GetMenuTree(string menuId)
        {
            // If any lookup below throws, the InventoryException propagates out of this method and
            // no tree is returned.
            MenuTree tree = new MenuTree();
            // The root gets a null parent, which marks the top of the tree. Every lower node
            // receives the node that loaded it as its parent.
            tree.Root = GetNode(menuId, null);
            return tree;
        }

        /// <summary>
        /// Builds one node and recurses into submenus. Nothing tracks visited menus, so a menu line
        /// that points back to an ancestor menu recurses until the stack runs out.
        /// </summary>
        TreeNode GetNode(string menuId, TreeNode parent)
        {
            // Menu nodes carry no action item. Only leaves built from code-type "1" lines get one.
            TreeNode node = new TreeNode(null, parent);
            // The header is read first because a missing header ends the node, and that saves a
            // query for the lines.
            MenuHeader header = MenuHeaderGetById(menuId);

            // With no header row, the node is returned empty and its menu lines are never read.
            if (header == null)
            {
                return node;
            }

            // The lines arrive already filtered to STATUS '0' and sorted by lineid, so adding them
            // in list order keeps the menu order.
            List<MenuLine> menuLinesCol = MenuLinesByMenuId(menuId);
            node.Caption = header.Title;
            node.Bitmap = header.Bitmap;
            // Example: lines with CodeType "1", "0" with Code "SUB", and "2" give two children, a
            // leaf and the subtree for SUB. The "2" line adds nothing.
            foreach (MenuLine line in menuLinesCol)
            {
                TreeNode childNode = null;
                // Lines that are neither "1" nor "0" are skipped, as are "0" lines with an empty
                // Code.
                if (line.CodeType == "1")    // its a leaf(i.e. codetype = 1)
                {
                    // No try block surrounds this call, so an exception from CodeToActionItem
                    // aborts the whole GetMenuTree call, not just this leaf.
                    childNode = new TreeNode(CodeToActionItem(line), node);
                    // A leaf's caption and bitmap come from the line itself, unlike a submenu's,
                    // which come from the child's header.
                    childNode.Caption = line.Text;
                    childNode.Bitmap = line.Bitmap;
                    // Nothing checks for duplicates, so two lines with the same code give two
                    // separate leaves.
                    node.Children.Add(childNode);
                }
                else if (line.CodeType == "0" && !String.IsNullOrEmpty(line.Code))
                {                                           
                    // For a submenu line, Code holds the child menu's id. The child's caption and
                    // bitmap come from its own header, not from this line's Text or Bitmap.
                    childNode = GetNode(line.Code, node);
                    // The child is added only after its whole subtree is built. The tree is
                    // therefore filled depth-first, and a sibling's lines are read after the
                    // previous sibling's entire branch.
                    node.Children.Add(childNode);
                }
            }
            // The node can have no children if every line was skipped or the menu has no active
            // lines.
            return node;
        }

        /// <summary>
        /// Maps a leaf line's code to an action, ignoring case. A null Code throws here, and any
        /// code not listed gives an UnknownActionItem, so the leaf still appears in the menu.
        /// </summary>
        ActionItem CodeToActionItem(MenuLine line)
        {
            // Case is ignored because the code is upper-cased before it is compared with the
            // all-upper labels. Surrounding spaces are not trimmed, so " WORKLIST" falls through
            // to the default.
            switch (line.Code.ToUpper())
            {
                case "WORKLIST":
                    // maskGroup stays null when MaskGroupId is null or empty, so the MaskList is
                    // built without a group.
                    MaskGroup maskGroup = null;
                    if (!string.IsNullOrEmpty(line.MaskGroupId))
                    {
                        maskGroup = new MaskGroup(line.MaskGroupId);
                    }
                    // MaskType is stored as text and must parse as an integer, or Convert throws.
                    // A null MaskType converts to 0.
                    return new MaskList((MaskType)Convert.ToInt32(line.MaskType), maskGroup, line.Text);
                case "WORKSHEET":
                    // WORKSHEET uses only MaskId. The line's other fields are ignored.
                    return new MaskProcess(line.MaskId);
                case "ITEMCARD":
                    // The card lookups receive line.Code as stored, in its original case, not the
                    // upper-cased form used for matching. Each lookup also takes CardView and its
                    // own id field.
                    return new ItemLookup(line.Code, line.CardView, line.ItemNo, line.LocationCode);
                case "CUSTOMERCARD":
                    return new CustomerLookup(line.Code, line.CardView, line.CustomerId);
                case "VENDORCARD":
                    return new VendorLookup(line.Code, line.CardView, line.VendorId);
                case "CHANGESTORE":
                    // ChangeStore and the other cases built without arguments use nothing from the
                    // line beyond its code.
                    return new ChangeStore();
                case "UPDMASTER":
                    // UPDMASTER and FULLMASTER build the same type and differ only in
                    // DataUpdateType.Update versus Full. The customer/vendor pair below follows
                    // the same pattern.
                    return new MasterDataUpdate(DataUpdateType.Update);                    
                case "FULLMASTER":
                    return new MasterDataUpdate(DataUpdateType.Full);
                case "UPDCUSTVENDOR":
                    return new CustomerVendorDataUpdate(DataUpdateType.Update);
                case "FULLCUSTVENDOR":
                    return new CustomerVendorDataUpdate(DataUpdateType.Full);
                case "WHOAMI":
                    return new WhoAmI();
                case "UNSENTDOCS":
                    return new UnsentDocuments();
                case "UNSENTWORKSHEETS":
                    return new UnsentWorksheets();
                // Both codes open the same DataRetrieval action.
                case "DATARETRIEVAL":
                case "VIEWDATARETRIEVED":
                    return new DataRetrieval();
                case "MAINTAINDB":
                    return new MaintainDb();
                case "DOCUMENTSEARCH":
                    // From here down, every search, pick and receive case passes only
                    // LocationCode. The code chooses the class, for example PICKSOITEMLIST gives
                    // PickSalesOrderItemList.
                    return new DocumentSearch(line.LocationCode);
                case "DOCUMENTSEARCHBLIND":
                    return new DocumentSearchBlind(line.LocationCode);
                case "PICKTOALLCREATE":
                    return new PickTransferOrderCreateAll(line.LocationCode);
                case "PICKTOACTIVECREATE":
                    return new PickTransferOrderCreateActive(line.LocationCode);
                case "PICKTOLOCALCREATE":
                    return new PickTransferOrderCreateLocal(line.LocationCode);
                case "PICKSOALLCREATE":
                    return new PickSalesOrderCreateAll(line.LocationCode);
                case "PICKSOACTIVECREATE":
                    return new PickSalesOrderCreateActive(line.LocationCode);
                case "PICKSOLOCALCREATE":
                    return new PickSalesOrderCreateLocal(line.LocationCode);
                case "PICKPROALLCREATE":
                    return new PickPurchaseReturnOrderCreateAll(line.LocationCode);
                case "PICKPROACTIVECREATE":
                    return new PickPurchaseReturnOrderCreateActive(line.LocationCode);
                case "PICKPROLOCALCREATE":
                    return new PickPurchaseReturnOrderCreateLocal(line.LocationCode);
                case "PICKPROACTIVEBLIND":
                    return new PickPurchaseReturnOrderActiveBlind(line.LocationCode);
                case "PICKPROACTIVELIST":
                    return new PickPurchaseReturnOrderActiveList(line.LocationCode);
                case "PICKPROALLBLIND":
                    return new PickPurchaseReturnOrderAllBlind(line.LocationCode);
                case "PICKPROALLLIST":
                    return new PickPurchaseReturnOrderAllList(line.LocationCode);
                case "PICKPROITEMBLIND":
                    return new PickPurchaseReturnOrderItemBlind(line.LocationCode);
                case "PICKPROITEMLIST":
                    return new PickPurchaseReturnOrderItemList(line.LocationCode);
                case "PICKPROLOCALBLIND":
                    return new PickPurchaseReturnOrderLocalBlind(line.LocationCode);
                case "PICKPROLOCALLIST":
                    return new PickPurchaseReturnOrderLocalList(line.LocationCode);
                case "PICKSOACTIVEBLIND":
                    return new PickSalesOrderActiveBlind(line.LocationCode);
                case "PICKSOACTIVELIST":
                    return new PickSalesOrderActiveList(line.LocationCode);
                case "PICKSOALLBLIND":
                    return new PickSalesOrderAllBlind(line.LocationCode);
                case "PICKSOALLLIST":
                    return new PickSalesOrderAllList(line.LocationCode);
                case "PICKSOITEMBLIND":
                    return new PickSalesOrderItemBlind(line.LocationCode);
                case "PICKSOITEMLIST":
                    return new PickSalesOrderItemList(line.LocationCode);
                case "PICKSOLOCALBLIND":
                    return new PickSalesOrderLocalBlind(line.LocationCode);
                case "PICKSOLOCALLIST":
                    return new PickSalesOrderLocalList(line.LocationCode);
                case "PICKTOACTIVEBLIND":
                    return new PickTransferOrderActiveBlind(line.LocationCode);
                case "PICKTOACTIVELIST":
                    return new PickTransferOrderActiveList(line.LocationCode);
                case "PICKTOALLBLIND":
                    return new PickTransferOrderAllBlind(line.LocationCode);
                case "PICKTOALLLIST":
                    return new PickTransferOrderAllList(line.LocationCode);
                case "PICKTOITEMBLIND":
                    return new PickTransferOrderItemBlind(line.LocationCode);
                case "PICKTOITEMLIST":
                    return new PickTransferOrderItemList(line.LocationCode);
                case "PICKTOLOCALBLIND":
                    return new PickTransferOrderLocalBlind(line.LocationCode);
                case "PICKTOLOCALLIST":
                    return new PickTransferOrderLocalList(line.LocationCode);
                // Receiving cases mirror the picking ones: a document kind (PO, SRO, TO) combined
                // with a scope and a mode.
                case "RECEIVEPOALLCREATE":
                    return new ReceivePurchaseOrderCreateAll(line.LocationCode);
                // The code is spelled ACTIV, without the E. A stored code must match this exact
                // spelling or it falls through to UnknownActionItem.
                case "RECEIVEPOACTIVCREATE":
                    return new ReceivePurchaseOrderCreateActive(line.LocationCode);
                case "RECEIVEPOLOCALCREATE":
                    return new ReceivePurchaseOrderCreateLocal(line.LocationCode);
                case "RECEIVEPOACTIVEBLIND":
                    return new ReceivePurchaseOrderActiveBlind(line.LocationCode);
                case "RECEIVEPOACTIVELIST":
                    return new ReceivePurchaseOrderActiveList(line.LocationCode);
                case "RECEIVEPOALLBLIND":
                    return new ReceivePurchaseOrderAllBlind(line.LocationCode);
                case "RECEIVEPOALLLIST":
                    return new ReceivePurchaseOrderAllList(line.LocationCode);
                case "RECEIVEPOITEMBLIND":
                    return new ReceivePurchaseOrderItemBlind(line.LocationCode);
                case "RECEIVEPOITEMLIST":
                    return new ReceivePurchaseOrderItemList(line.LocationCode);
                case "RECEIVEPOLOCALBLIND":
                    return new ReceivePurchaseOrderLocalBlind(line.LocationCode);
                case "RECEIVEPOLOCALLIST":
                    return new ReceivePurchaseOrderLocalList(line.LocationCode);
                // This code ends in BLIN, not BLIND, and must match the stored code exactly.
                case "RECEIVESROACTIVEBLIN":
                    return new ReceiveSalesReturnOrderActiveBlind(line.LocationCode);
                case "RECEIVESROACTIVELIST":
                    return new ReceiveSalesReturnOrderActiveList(line.LocationCode);
                case "RECEIVESROALLBLIND":
                    return new ReceiveSalesReturnOrderAllBlind(line.LocationCode);
                case "RECEIVESROALLLIST":
                    return new ReceiveSalesReturnOrderAllList(line.LocationCode);
                case "RECEIVESROITEMBLIND":
                    return new ReceiveSalesReturnOrderItemBlind(line.LocationCode);
                case "RECEIVESROITEMLIST":
                    return new ReceiveSalesReturnOrderItemList(line.LocationCode);
                case "RECEIVESROLOCALBLIND":
                    return new ReceiveSalesReturnOrderLocalBlind(line.LocationCode);
                case "RECEIVESROLOCALLIST":
                    return new ReceiveSalesReturnOrderLocalList(line.LocationCode);
                case "RECEIVETOACTIVEBLIND":
                    return new ReceiveTransferOrderActiveBlind(line.LocationCode);
                case "RECEIVETOACTIVELIST":
                    return new ReceiveTransferOrderActiveList(line.LocationCode);
                case "RECEIVETOALLBLIND":
                    return new ReceiveTransferOrderAllBlind(line.LocationCode);
                case "RECEIVETOALLLIST":
                    return new ReceiveTransferOrderAllList(line.LocationCode);
                case "RECEIVETOITEMBLIND":
                    return new ReceiveTransferOrderItemBlind(line.LocationCode);
                case "RECEIVETOITEMLIST":
                    return new ReceiveTransferOrderItemList(line.LocationCode);
                case "RECEIVETOLOCALBLIND":
                    return new ReceiveTransferOrderLocalBlind(line.LocationCode);
                case "RECEIVETOLOCALLIST":
                    return new ReceiveTransferOrderLocalList(line.LocationCode);
                // Any code that matches no label, such as an empty Code or RECEIVESROACTIVEBLIND
                // spelled with the D, ends here. It yields UnknownActionItem rather than an
                // exception.
                default:
                    return new UnknownActionItem();
            }
        }

        /// <summary>
        /// Returns the first matching header row, or null when there is none. Any database or
        /// mapping error is rethrown as SqLite_MenuHeaderGetByIdError.
        /// </summary>
        MenuHeader MenuHeaderGetById(string nodeId)
        {
            // A new factory is made on each call, so no mapping state carries over between
            // lookups.
            MenuHeaderFactory factory = new MenuHeaderFactory();
            // This stays null, and is returned as null, when the query yields no row.
            MenuHeader MenuHeader = null;

            try
            {
                // Each lookup opens its own connection. The using block disposes it even when an
                // exception skips the explicit Close below.
                using (Mono.Data.Sqlite.SqliteConnection sqlite_conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    sqlite_conn.Open();

                    using (SqliteCommand cmd = new SqliteCommand(getMenuHeaderCommandText, sqlite_conn))
                    {
                        // nodeId is bound as a parameter, so it is compared as a string value and
                        // never becomes part of the SQL text.
                        cmd.Parameters.Add("@MenuId", System.Data.DbType.String).Value = nodeId;

                        SqliteDataReader reader = cmd.ExecuteReader();
                        // Read is called only once, so at most one row is mapped whatever the
                        // query returns.
                        if (reader.Read())
                        {
                            MenuHeader = factory.BuildEntity(reader);
                        }
                        reader.Close();
                    }
                    sqlite_conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The caught exception is passed along with the error code. GetNode does not catch
                // it, so a failed header read ends the whole tree build.
                throw new InventoryException(InventoryErrorCode.SqLite_MenuHeaderGetByIdError, ex);
            }

            // A non-null result always comes from the first row read.
            return MenuHeader;
        }

        /// <summary>
        /// Returns an empty list when the menu has no active lines. Errors are rethrown as
        /// SqLite_MenuLinesByMenuIdError.
        /// </summary>
        List<MenuLine> MenuLinesByMenuId(string menuId)
        {
            // A new factory is made on each call, like the header lookup.
            MenuLineFactory factory = new MenuLineFactory();
            // The list starts empty, so a menu with no active lines returns an empty list rather
            // than null.
            List<MenuLine> ss = new List<MenuLine>();

            try
            {
                // The connection is separate from the one used for the header, which has already
                // been closed by this point.
                using (SqliteConnection sqlite_conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    sqlite_conn.Open();

                    using (SqliteCommand cmd = new SqliteCommand(getMenuLinesCommandText, sqlite_conn))
                    {
                        // The same id that found the header is used here, so lines are matched on
                        // the MenuId column.
                        cmd.Parameters.Add("@MenuId", System.Data.DbType.String).Value = menuId;

                        SqliteDataReader reader = cmd.ExecuteReader();
                        // Each row becomes a MenuLine in query order, which keeps the lineid order
                        // that GetNode depends on.
                        while (reader.Read())
                        {
                            MenuLine line = factory.BuildEntity(reader);
                            ss.Add(line);
                        }
                        reader.Close();
                    }
                    sqlite_conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure, either in the query or in mapping a row, discards the lines read so
                // far and surfaces only this error code with the caught exception.
                throw new InventoryException(InventoryErrorCode.SqLite_MenuLinesByMenuIdError, ex);
            }

            // The list holds every active line for the menu, including lines that GetNode will
            // later skip.
            return ss;
        }

        #endregion
    }
}
