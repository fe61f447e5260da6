/*
 * Lists the barcode kinds distinguished here: a generic barcode and Code 128.
 */
namespace Domain.PCL.Barcode
{
    public enum BarcodeType
    {
        Barcode,
        Code128,
    }
}
