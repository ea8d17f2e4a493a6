using System;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// Defines the interface for a SDA service info object.
    /// </summary>
    public interface IServiceInfo
    {
        /// <summary>
        /// Gets the displayname of the SDA service
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the description of the SDA service
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the external ipaddress of the SDA service
        /// </summary>
        string ExternalIpAddress { get; }

        /// <summary>
        /// Gets the local ipaddress of the SDA service
        /// </summary>
        string LocalIpAddress { get; }

        /// <summary>
        /// Gets the location of the SDA service
        /// </summary>
        string Location { get; }

        /// <summary>
        /// Gets the short ID of the SDA service
        /// </summary>
        string ServiceId { get; }

        /// <summary>
        /// Gets the revision of the SDA service
        /// </summary>
        string ServiceVersion { get; } 

        /// <summary>
        /// Gets a value indicating whether the SDA service is online.
        /// </summary>
        bool IsOnline { get; } 

        /// <summary>
        /// Gets the timestamp of the last service connection state change (connected/disconnected).
        /// </summary>
        DateTime LastConnectionChange { get; }   
    }
}
