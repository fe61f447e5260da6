using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Domain.Barcode
{
    /// <summary>
    /// What a code holds under the mask it matched. With no mask the whole code is the item
    /// barcode and price and quantity are 0.
    /// </summary>
    public class BarcodeParseResult
    {
        private readonly string barcode;
        private readonly BarcodeMask mask;

        public BarcodeParseResult(string barcode, BarcodeMask mask)
        {
            this.barcode = barcode;
            this.mask = mask;
            BarcodeSegmentsValues = new List<BarcodeSegmentValue>();
        }

        public List<BarcodeSegmentValue> BarcodeSegmentsValues { get; }

        /// <summary>
        /// The prefix followed by the item segments' digits, e.g. "21" and item "12345" give
        /// "2112345". A mask without an item segment leaves the whole code.
        /// </summary>
        public string ItemBarcode
        {
            get
            {
                var itemValues = ValuesOf(BarcodeMask.Segment.ItemChar).ToList();
                if (mask == null || itemValues.Count == 0)
                {
                    return barcode;
                }
                return mask.Prefix + string.Concat(itemValues.Select(v => v.Value));
            }
        }

        /// <summary>
        /// The price digits as a whole number, not yet scaled by PriceDecimals.
        /// </summary>
        public decimal Price => NumberOf(BarcodeMask.Segment.PriceChar);

        public int PriceDecimals => DecimalsOf(BarcodeMask.Segment.PriceChar);

        /// <summary>
        /// The quantity digits as a whole number, not yet scaled by QuantityDecimals.
        /// </summary>
        public decimal Quantity => NumberOf(BarcodeMask.Segment.QuantityChar);

        public int QuantityDecimals => DecimalsOf(BarcodeMask.Segment.QuantityChar);

        private IEnumerable<BarcodeSegmentValue> ValuesOf(string segmentChar)
        {
            return BarcodeSegmentsValues.Where(v => string.Equals(v.Segment.Char, segmentChar, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The first segment of the kind; digits that do not form a number count as 0.
        /// </summary>
        private decimal NumberOf(string segmentChar)
        {
            var value = ValuesOf(segmentChar).FirstOrDefault();
            decimal number;
            if (value == null || !decimal.TryParse(value.Value, NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                return 0m;
            }
            return number;
        }

        private int DecimalsOf(string segmentChar)
        {
            var value = ValuesOf(segmentChar).FirstOrDefault();
            return value == null ? 0 : value.Segment.Decimals;
        }

        /// <summary>
        /// The characters one segment cut from the code.
        /// </summary>
        public class BarcodeSegmentValue
        {
            public BarcodeMask.Segment Segment { get; set; }
            public string Value { get; set; }
        }
    }
}
