/*
 * A provider yields a result that enumerates discovered devices. The result also exposes the found
 * device and two flags: one for a main-type match and one for an exact device-type match.
 */
using Selsatia.Sollemex.Core.Contracts.Discovery;
using System.Collections;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Device.Assignment.Interfaces
{
    internal interface IMatchingDevices
    {
        IMatchingDevicesResult GetResult();
    }

    internal interface IMatchingDevicesResult : IEnumerable<IDiscoveredDeviceModel>
    {
        IDiscoveredDeviceModel FoundDevice { get; }
        bool AnyMainTypeMatches { get; }
        bool ExactDeviceTypeMatch { get; }
    }
}
