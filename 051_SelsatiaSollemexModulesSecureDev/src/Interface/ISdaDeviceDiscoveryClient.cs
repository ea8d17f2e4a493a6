using System.Runtime.CompilerServices;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Service;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// SDA implementation of <see cref="IDeviceDiscoveryClient"/>.
    /// </summary>
    public interface ISdaDeviceDiscoveryClient : IDeviceDiscoveryClient
    {
        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        string State { get; set; }
    }
}
