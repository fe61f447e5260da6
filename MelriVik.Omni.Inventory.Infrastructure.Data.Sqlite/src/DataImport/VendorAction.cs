/*
 * Names the two actions a vendor import record can carry: delete, or insert-or-update.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public enum VendorAction
    {
        Delete = 0,
        InsertUpdate = 1,
    }
}
