
namespace Infrastructure.BS
{
    /// <summary>
    /// The kind of barcode a scan reports. The hardware scanner reads linear (1D) barcodes such as
    /// Code 128, and the screens that take its scans (document, journal, item lookup) each test
    /// for one of these names, so all of them are the one kind it reports.
    /// </summary>
    public enum BarcodeType
    {
        Scanner,
        Linear1d = Scanner,
        Code128 = Scanner,
        ItemLookUp = Scanner
    }
}
