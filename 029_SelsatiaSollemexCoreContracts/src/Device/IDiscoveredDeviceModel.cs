/*
 * Describes a device found on the network. Its uid and MAC address are fixed, while its IP
 * address, service and GDS API urls, model name, description url and health states are settable.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Net;

    using Selsatia.Sollemex.Universal.Version;

    public interface IDiscoveredDeviceModel : IDeviceInfo, IProduct, IDeviceBase, INotifyPropertyChanged, ITaggedObject
    {
        string Uid { get; }
        
        string MacAddress { get; }
        
        IPAddress Address { get; set; }
        
        string ServiceUrl { get; set; }
        
        string GdsApiUrl { get; set; }
        
        string ModelName { get; set; }
        
        /// <summary>
        /// Maps a name to a flag. The setter can replace the whole dictionary.
        /// </summary>
        IDictionary<string, bool> HealthStates { get; set; }

        string DeviceDescriptionUrl { get; set; }

        /// <summary>
        /// Gets whether the device has a Gds.
        /// </summary>
        /// <since>2.0.0</since>
        bool HasGds { get; }

        bool IsDeviceHealthy();
    }
}
