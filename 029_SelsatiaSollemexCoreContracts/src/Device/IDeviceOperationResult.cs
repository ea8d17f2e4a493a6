/*
 * Device-specific operation result carrying the affected device info and a Gds error.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceOperationResult : IOperationResult
    {
        IDeviceInfo Device { get; }

        IGdsResponseError GdsError { get; }
    }
}
