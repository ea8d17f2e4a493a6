/*
 * Selection outcome that is both a nested result and a plain result, and also exposes the selected
 * discovered device.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Core.Device.Assignment.Interfaces
{
    internal interface ISelectionResult : INestedResult, IResult
    {
        IDiscoveredDeviceModel Device { get; }
    }
}
