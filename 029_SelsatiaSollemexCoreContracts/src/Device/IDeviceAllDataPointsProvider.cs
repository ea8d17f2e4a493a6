/*
 * Yields data point models for one physical device through four queries, each taking only the
 * device: KNX, internal and device groupings separately, plus an all-data-points query.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceAllDataPointsProvider
    {
        IEnumerable<IDataPointModel> ReceiveKnxDataPoints(IPhysicalDeviceModel deviceModel);

        IEnumerable<IDataPointModel> ReceiveInternalDataPoints(IPhysicalDeviceModel deviceModel);

        IEnumerable<IDataPointModel> ReceiveDeviceDataPoints(IPhysicalDeviceModel deviceModel);
        IEnumerable<IDataPointModel> ReceiveAllDataPoints(IPhysicalDeviceModel deviceModel);
    }
}
