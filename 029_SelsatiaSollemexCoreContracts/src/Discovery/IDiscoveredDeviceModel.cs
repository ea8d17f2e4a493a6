using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Net;

namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
  /// <summary>
  /// Live view of one device found by SSDP; properties change as new announcements arrive.
  /// </summary>
  public interface IDiscoveredDeviceModel : INotifyPropertyChanged, IDeviceInfo, IProduct, INamedEntity, IPackageData, ITaggedObject
  {
    /// <summary>
    /// Device stable logical identifier to be backreferenced in a project
    /// </summary>
    string Uid { get; }

    /// <summary>
    /// The device mac address
    /// </summary>
    string MacAddress { get; }

    /// <summary>
    /// Address of the device
    /// </summary>
    IPAddress Address { get; set; }

    /// <summary>
    /// Ssdp device url base
    /// </summary>
    string ServiceUrl { get; set; }

    /// <summary>
    /// Gds device url base
    /// </summary>
    string GdsApiUrl { get; set; }

    /// <summary>
    /// Product/Model name
    /// </summary>
    string ModelName { get; set; }

    /// <summary>
    /// Health details feeding IsDeviceHealthy.
    /// </summary>
    IHealthStates HealthStates { get; set; }

    /// <summary>
    /// The devices <see cref="System.IUriResolvable.DeviceDescriptionUrl"/>
    /// </summary>
    string DeviceDescriptionUrl { get; set; }

    /// <summary>
    /// The devices <see cref="IUriResolvable.DeviceDefinitionUrl"/>
    /// </summary>
    string DeviceDefinitionUrl { get; set; }

    /// <summary>
    /// The devices <see cref="DevicePropertyHelper.PresentationUrl"/>
    /// </summary>
    string PresentationUrl { get; set; }

    /// <summary>
    /// The devices <see cref="DevicePropertyHelper.DiagnosticUrl"/>
    /// </summary>
    string DiagnosticUrl { get; set; }

    /// <summary>
    /// The ability to gds service
    /// If the value is false, the device does not contain any gds service
    /// otherwise the true means that device has a running gds service
    /// </summary>
    bool HasGds { get; }

    /// <summary>
    /// A human readable formattet name like 
    /// </summary>
    string LogicalName { get; }

    /// <summary>
    /// Where firmware updates for this device are sent.
    /// </summary>
    string FirmwareUpdateUrl { get; set; }

    /// <summary>
    /// Whether the device is currently connected to SDA.
    /// </summary>
    bool ConnectedToSda { get; set; }
    
    /// <summary>
    /// Returns if device is healthy
    /// </summary>
    bool IsDeviceHealthy();
  }
}
