/*
 * Read-only description of one KNX data point type: its ids and names, value range, resolution and
 * unit as strings, type URNs, size in bits, maximum length and format, and flags for default and
 * subtype.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    public interface IKnxDataPointTypeInfo
    {
        string DataTypeKnx { get; }

        string Min { get; }

        string Max { get; }

        string Resolution { get; }

        string Unit { get; }

        string DataPointTypeUrn { get; }

        string Id { get; }

        string Name { get; }

        string Text { get; }

        /// <summary>
        /// Size as an int in bits, the value the mapper's size-based default lookup takes.
        /// </summary>
        int SizeInBit { get; }

        bool IsDefault { get; }

        string ValueTypeUrn { get; }

        int MaxLen { get; }

        string Format { get; }

        string ValueSubTypeUrn { get; }

        string DataTypeKnxString { get; }
        bool IsSubtype { get; }
    }
}
