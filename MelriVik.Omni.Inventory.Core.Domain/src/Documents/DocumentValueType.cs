/*
 * Names what a document value refers to: vendor, customer, location, or nothing.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    public enum DocumentValueType
    {
        Empty,
        Vendor,
        Customer,
        Location
    }
}
