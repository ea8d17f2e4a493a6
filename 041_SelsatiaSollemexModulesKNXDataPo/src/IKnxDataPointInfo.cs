/*
 * Adds a flag that permits reading from the bus to general data point info.
 */
using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
    public interface IKnxDataPointInfo : IDataPointInfo
    {
        bool PermitReadFromBus { get; set; }
    }
}
