using System.Collections.Generic;
using Domain.PCL.Barcode;

namespace Domain.Barcode
{
    public class BarcodeParser
    {
        /// <summary>
        /// Masks are tried in the given order and the first match wins; with no match the result
        /// carries a null mask.
        /// </summary>
        public static BarcodeParseResult Parse(IEnumerable<BarcodeMask> masks, string barcode)
        {
            foreach (var segment in masks)
            {
                var result = Match(segment, barcode);
                if (result != null)
                {
                    return result;
                }
            }

            return new BarcodeParseResult(barcode, null);
        }

        private static BarcodeParseResult Match(BarcodeMask mask, string barcode)
        {
            // Validate input mask
            if (string.IsNullOrEmpty(mask.Prefix)) return null;

            if (!barcode.StartsWith(mask.Prefix)) return null;

            var result = new BarcodeParseResult(barcode, mask);
            var remainingBarcode = barcode.Substring(mask.Prefix.Length);

            // Segments are cut one after another, e.g. prefix "21" with lengths 3 and 2 turns
            // "2112345X" into "123" and "45"; trailing characters are ignored, and a code too
            // short is no match.
            foreach (var segment in mask.Segments)
            {
                if (remainingBarcode.Length < segment.Length) return null;
                result.BarcodeSegmentsValues.Add(new BarcodeParseResult.BarcodeSegmentValue { Segment = segment, Value = remainingBarcode.Substring(0, segment.Length) });
                remainingBarcode = remainingBarcode.Substring(segment.Length); // cut last value
            }

            return result;
        }
    }
}
