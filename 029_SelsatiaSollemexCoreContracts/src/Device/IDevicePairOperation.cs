/*
 * Pairing contract for physical devices. Pair binds a device model to a discovered device, and
 * UnpairAsync reverses it. UnpairDeviceInProject is the synchronous, repository-based variant, and
 * SendUnpairCommand returns a typed Gds set-configuration response; both async unpair members
 * default ignoreError to false.
 */
using System.Threading.Tasks;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDevicePairOperation
    {
        Task<IDeviceOperationResult> Pair(
            IPhysicalDeviceModel deviceModel,
            IDiscoveredDeviceModel discoveredDeviceModel);

        Task<IDeviceOperationResult> UnpairAsync(IPhysicalDeviceModel deviceModel, bool ignoreError = false);

        void UnpairDeviceInProject(IPhysicalDeviceModel deviceModel, IRepository repository);

        Task<DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>> SendUnpairCommand(
            IPhysicalDeviceModel deviceModel, bool ignoreError = false);
    }
}
