using System.Net;

namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
  using System.Net.NetworkInformation;
  using Device;
  using Package;

  /// <summary>
  /// Fields parsed from one SSDP message; a byebye message may leave most of them empty.
  /// </summary>
  public interface ISsdpEventArgs
  {
    /// <summary>
    /// The devices <see cref="friendlyName"/>
    /// </summary>
    string FriendlyName { get; }

    /// <summary>
    /// If the device is going live or going offline
    /// </summary>
    SsdpEventType EventType { get; }

    /// <summary>
    /// The devices <see cref="deviceid"/>
    /// </summary>
    string DeviceId { get; }

    /// <summary>
    /// The devices <see cref="type"/>
    /// </summary>
    string DeviceType { get; }

    /// <summary>
    /// Logical device identifier
    /// </summary>
    string LogicalDeviceName { get; }

    /// <summary>
    /// The devices <see cref="macaddress"/>
    /// </summary>
    string MacAddress { get; }

    /// <summary>
    /// The devices <see cref="firmwareVersion"/>
    /// </summary>
    string FirmwareVersion { get; }

    /// <summary>
    /// The devices <see cref="IUriResolvable.Address"/>
    /// </summary>
    IPAddress Address { get; }

    /// <summary>
    /// The devices <see cref="IUriResolvable.ServiceUrl"/>
    /// </summary>
    string ServiceUrl { get; }

    /// <summary>
    /// The devices <see cref="IUriResolvable.GdsApiUrl"/>
    /// </summary>
    string GdsApiUrl { get; }

    /// <summary>
    /// The devices <see cref="IUriResolvable.DeviceDescriptionUrl"/>
    /// </summary>
    string DeviceDescriptionUrl { get; }

    /// <summary>
    /// The devices <see cref="DevicePropertyHelper.PresentationUrl"/>
    /// </summary>
    string PresentationUrl { get; }

    /// <summary>
    /// The devices modelName <see cref="modelName"/>
    /// </summary>
    string ModelName { get; set; }

    /// <summary>
    /// The devices hardware version <see cref="hardwareVersion"/>
    /// </summary>
    string HardwareVersion { get; }

    /// <summary>
    /// Settable so the health states can be added after parsing.
    /// </summary>
    IHealthStates HealthStates { get; set; }
  }

  /// <summary>
  /// Used to internally parse ssdp events
  /// </summary>
  public enum SsdpEventType
  {
    /// <summary>
    /// RequestResponse answers a search; Registered, PropertyChange and Unregistered are unsolicited
    /// announcements; Invalid is any other message.
    /// </summary>
    RequestResponse,
    Registered,
    PropertyChange,
    Unregistered,
    Invalid,

    /// <summary>
    /// A device found by the direct-connection fallback instead of by an SSDP message.
    /// </summary>
    NewDevice
  }
}
