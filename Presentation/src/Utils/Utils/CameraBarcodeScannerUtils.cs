using System.Collections.Generic;
using ZXing;

namespace Presentation.Utils.Utils
{
    public static class CameraBarcodeScannerUtils
    {
        /// <summary>
        /// The linear barcodes found on items and shelves, which the camera scanner looks for.
        /// </summary>
        public static List<BarcodeFormat> GetSupportedBarcodeFormats()
        {
            return new List<BarcodeFormat>
            {
                BarcodeFormat.EAN_13,
                BarcodeFormat.EAN_8,
                BarcodeFormat.UPC_A,
                BarcodeFormat.UPC_E,
                BarcodeFormat.CODE_128,
                BarcodeFormat.CODE_39,
                BarcodeFormat.CODE_93,
                BarcodeFormat.ITF
            };
        }
    }
}
