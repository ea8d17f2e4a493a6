/*
 * Asynchronously builds the pairing note configuration for a physical device and its discovered
 * counterpart, using a stateful device connection and the pairing context.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Device.Assignment.Interfaces
{
    internal interface IPairingNoteConfigurationFactory
    {
        Task<DevicePairingNoteConfiguration> Create(IPhysicalDeviceModel device, IDiscoveredDeviceModel discoveredDevice, IStatefulDeviceConnection statefulDeviceConnection, DevicePairContext context);
    }
}
