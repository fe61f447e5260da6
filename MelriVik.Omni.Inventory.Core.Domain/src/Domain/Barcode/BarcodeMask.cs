using System.Collections.Generic;

namespace Domain.Barcode
{
    /// <summary>
    /// A barcode layout: codes starting with Prefix are cut, after the prefix, into Segments in
    /// order. Each segment's Char names what its digits hold: "I" the item, "P" the price, "Q" the
    /// quantity; any other character (such as a check digit) is cut off and not read.
    /// </summary>
    public class BarcodeMask
    {
        public BarcodeMask(string prefix, string mask, Segment[] segments)
        {
            Prefix = prefix;
            Mask = mask;
            Segments = new List<Segment>(segments);
        }

        public int Id { get; set; }
        public string Prefix { get; }
        public string Mask { get; }
        public List<Segment> Segments { get; }

        /// <summary>
        /// One run of Length characters; Decimals is the number of those digits that fall after
        /// the decimal point.
        /// </summary>
        public class Segment
        {
            public const string ItemChar = "I";
            public const string PriceChar = "P";
            public const string QuantityChar = "Q";

            public Segment(string segmentChar, int length)
            {
                Char = segmentChar;
                Length = length;
            }

            public string Char { get; }
            public int Length { get; }
            public int Decimals { get; set; }
        }
    }
}
