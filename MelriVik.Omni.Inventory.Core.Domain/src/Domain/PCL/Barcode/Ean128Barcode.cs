using System;

namespace Domain.PCL.Barcode
{
    public class Ean128Barcode 
    {
        public string StandardCartonId { get; private set; }
        public string DeliveryContainerCode { get; private set; }
        public string Barcode => DeliveryContainerCode; 

        private Ean128Barcode()
        {
            
        }

        /// <summary>
        /// Reads an optional "00" field of 18 characters, then an optional "01" field of 14
        /// characters; a field that is absent, or too short to be one (as an ordinary EAN-13
        /// starting with "00" or "01" is), leaves its property null.
        /// </summary>
        public static Ean128Barcode ParseEan128Code(string ean128Code)
        {
            var result = new Ean128Barcode();
            if (ean128Code.StartsWith("00") && ean128Code.Length >= 2 + 18)
            {
                ean128Code = ean128Code.Remove(0, 2);
                result.StandardCartonId = ean128Code.Substring(0, 18);
                ean128Code = ean128Code.Remove(0, 18);
            }
            // Checked after the carton id is cut off, so "01" is found only at the start or right
            // after that id.
            if (ean128Code.StartsWith("01") && ean128Code.Length >= 2 + 14)
            {
                ean128Code = ean128Code.Remove(0, 2);
                result.DeliveryContainerCode = ean128Code.Substring(0, 14);
                ean128Code = ean128Code.Remove(0, 14);
            }
            return result;
        }
    }
}
