/*
 * Describes a KNX data point type through getters only: range, resolution, unit and format are
 * strings, while the size in bits and the maximum length are integers.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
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
        int SizeInBit { get; }
        bool IsDefault { get; }
        int MaxLen { get; }
        string Format { get; }
        string DataTypeKnxString { get; }
        bool IsSubtype { get; }
    }
}
