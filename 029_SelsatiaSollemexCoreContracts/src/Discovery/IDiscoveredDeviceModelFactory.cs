/*
 * Builds a discovered device model from parsed SSDP event data.
 */
namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
  public interface IDiscoveredDeviceModelFactory
  {
    IDiscoveredDeviceModel Create(ISsdpEventArgs value);
  }
}
