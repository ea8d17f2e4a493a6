using Selsatia.Sollemex.Universal.Collections;
namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
  /// <summary>
  /// Discovered device collection
  /// </summary>
  public interface IDiscoveredDeviceCollection : IObservableCollection<IDiscoveredDeviceModel>
  {
    /// <summary>
    /// Gets a device based on a string identifier
    /// </summary>
    /// <param name="deviceId"></param>
    /// <returns></returns>
    IDiscoveredDeviceModel this[string deviceId] { get; }
  }
}
