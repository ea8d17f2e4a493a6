using System.Net;

namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
  /// <summary>
  /// Service provides device discover action and managed discovered device collection
  /// </summary>
  public interface IDeviceDiscoveryService
  {
    /// <summary>
    /// Discovers devices in network, both adding and updating new and existing devices
    /// </summary>
    void Discover();

    /// <summary>
    /// Discovers and updates already registered device
    /// </summary>
    void Discover(IPAddress address);

    /// <summary>
    /// Looks into already associated devices and get the current configuration from this device using Ssdp
    /// </summary>
    void DiscoverPairedDevices();
  }
}
