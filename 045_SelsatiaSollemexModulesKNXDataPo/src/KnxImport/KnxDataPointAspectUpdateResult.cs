/*
 * Holds three counts from a data point update: names changed, types changed, and duplicated names
 * left unchanged.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    public struct KnxDataPointAspectUpdateResult
    {
        public int NamesChanged { get; set; }
        public int DatapointTypesChanged { get; set; }
        public int DuplicatedDataPointNamesNotChanged { get; set; }
    }
}
