/*
 * Immutable description of a KNX data point type. Every value is set once in the constructor and
 * exposed through get-only properties, and Min, Max and Resolution are kept as strings without
 * parsing.
 */
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Helper
{
    public class KnxDataPointTypeInfo : IKnxDataPointTypeInfo
    {
        /// <summary>
        /// isDefault is the only optional parameter and defaults to false. maxLen and sizeInBit are
        /// stored as given, with no range check.
        /// </summary>
        public KnxDataPointTypeInfo(string dataTypeKnx, string dataPointUrn, string min, string max, string resolution, string unit, int maxLen, string format, bool isSubtype, string id, string name, string text, int sizeInBit, bool isDefault = false)
        {
            this.IsSubtype = isSubtype;
            this.DataTypeKnx = dataTypeKnx;
            this.DataPointTypeUrn = dataPointUrn;
            this.Min = min;
            this.Max = max;
            this.Resolution = resolution;
            this.Unit = unit;
            this.MaxLen = maxLen;
            this.Format = format;
            this.Id = id;
            this.Name = name;
            this.Text = text;
            this.SizeInBit = sizeInBit;
            this.IsDefault = isDefault;
            // The display label is computed once. DataTypeKnx "A" and Text "B" give "A B", and a
            // null Text gives "A " because C# concatenation treats null as empty.
            this.DataTypeKnxString = this.DataTypeKnx + " " + this.Text;
        }

        public bool IsSubtype { get; }

        public string DataTypeKnx { get; }

        public string DataPointTypeUrn { get; }

        public string Min { get; }

        public string Max { get; }

        public string Resolution { get; }

        public string Unit { get; }

        public string Id { get; }

        public string Name { get; }

        public string Text { get; }

        public int SizeInBit { get; }

        public int MaxLen { get; }

        public string Format { get; }

        public bool IsDefault { get; }

        public string DataTypeKnxString { get; }

        public override string ToString()
        {
            // Appends the URN to the label, so the example above with URN "U" prints "A B U".
            return this.DataTypeKnxString + " " + this.DataPointTypeUrn;
        }
    }
}
