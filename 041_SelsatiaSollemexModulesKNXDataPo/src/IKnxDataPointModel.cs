/*
 * Combines a data point model with KNX info and returns all of its group address values as 16-bit
 * numbers.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
    public interface IKnxDataPointModel : IDataPointModel, IKnxDataPointInfo
    {
        IEnumerable<ushort> GetAllGroupAddressValues();
    }
}
