/*
 * Maps rows of the mask and mask segment tables to BarcodeMask and BarcodeMask.Segment objects.
 * BarcodeMaskRepository calls BuildMaskEntity once per mask row, then BuildMaskSegmentEntity once
 * per segment row, and adds each segment to that mask's Segments list.
 */
using System.Data;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items
{
    using Domain.Barcode;

    internal class BarcodeMaskFactory
    {
        internal static class MaskFieldNames
        {
            public const string Id = "ID";
            public const string Mask = "MASK";
            public const string Prefix = "PREFIX";
            public const string MaskType = "TYPE";
            public const string Description = "DESCRIPTION";
            public const string Symbology = "SYMBOLOGY";
            public const string NumberSeries = "NUMBER_SERIES";
        }

        internal static class MaskSegmentFieldNames
        {
            public const string Id = "Id";
            public const string Number = "Number";
            public const string Length = "LENGTH";
            public const string SegmentType = "TYPE";
            public const string Decimal = "DECIMALS";
            public const string Char = "CHAR";
        }

        public BarcodeMask BuildMaskEntity(IDataReader reader)
        {
            // The "as" casts give null for DBNull or values of another type. The mask starts with
            // an empty segment array, and Id falls back to 0 when the column is not a boxed int.
            return new BarcodeMask(reader[MaskFieldNames.Prefix] as string, reader[MaskFieldNames.Mask] as string, new BarcodeMask.Segment[] { })
            {
                Id = (reader[MaskFieldNames.Id] as int?) ?? 0
            };
        }

        public BarcodeMask.Segment BuildMaskSegmentEntity(IDataReader reader)
        {
            // Length falls back to 0 in the same way, but Decimals is a direct unboxing cast, so a
            // DBNull or non-int value there throws InvalidCastException.
            return new BarcodeMask.Segment(reader[MaskSegmentFieldNames.Char] as string, (reader[MaskSegmentFieldNames.Length] as int?) ?? 0)
            {
                Decimals = (int)reader[MaskSegmentFieldNames.Decimal]
            };
        }
    }
}
