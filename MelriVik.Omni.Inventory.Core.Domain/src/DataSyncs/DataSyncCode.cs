namespace MelriVik.Omni.Inventory.Core.Domain.DataSyncs
{
    /// <summary>
    /// Members 0 to 15 take implicit values, while the barcode group is pinned at 31 to 33 and
    /// Unknown at 50. Any new member after Price gets 16, so existing numbers stay stable.
    /// </summary>
    public enum DataSyncCode
    {
        Item, // 0
        Vendor, // 1
        Customer, // 2
        Barcode, // 3
        UOM, // 4 
        Variant, // 5
        ExtendedVariant, //6
        CountingArea, // 7
        MenuHeader, //8
        MenuLine, //9
        Mask, //10
        Location, //11
        Staff, //12
        Terminal, //13
        Store, //14
        Price, //15
        All, // 16, the record of a whole replication run
        LastKey, // 17, the record that holds the last key reached
        SyncNotDone, // 18, stands for a record that could not be read


        /// <summary>
        /// Explicit values keep these codes fixed whatever is added above.
        /// </summary>
        BarcodeMask = 31,
        BarcodeMaskSegment = 32,
        Code128Setup = 33,

        Unknown = 50
    }
}
