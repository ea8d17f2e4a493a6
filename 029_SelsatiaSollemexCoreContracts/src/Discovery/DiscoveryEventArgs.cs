namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
  /// <summary>
  /// Discovery event kinds; Bye means the device has left the network.
  /// </summary>
  public enum EventType
  {
    Discovered,
    Update,
    Bye
  }

  public interface IDeviceDiscoveryEventArgs
  {
    /// <summary>
    /// Event type
    /// </summary>
    EventType EventType { get; }
    
    /// <summary>
    /// Encapsulated device
    /// </summary>
    IDiscoveredDeviceModel Device { get; }
  }
}
