/*
 * Read-only lookup keyed by a ushort; each key gives lists of KNX datapoint models grouped by
 * physical device.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport
{
    public interface IKnxDataPointDictionary
    {
        IDictionary<IPhysicalDeviceModel, IList<IKnxDataPointModel>> this[ushort i] { get; }
        bool ContainsKey(ushort value);
    }
}
