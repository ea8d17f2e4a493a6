/*
 * Read-only text fields describing one KNX datapoint, its read and write group addresses and data
 * types.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.Reports
{
    public interface IReportedUsedKnxGaDataPoint
    {
        string EntityName { get; }

        string ReadGroupAddress { get; }

        string WriteGroupAddress { get; }

        string DataTypeKnx { get; }

        string DataTypeKnxString { get; }

        string DataType { get; }
    }
}
