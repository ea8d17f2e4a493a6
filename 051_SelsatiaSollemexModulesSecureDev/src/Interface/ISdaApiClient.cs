using System.ComponentModel;
using System.Net;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Service;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// Defines the interface for a class providing access to an SDA service.
    /// </summary>
    public interface ISdaApiClient : INotifyPropertyChanged, ISdaApiConnection
    {
        /// <summary>
        /// The unique short id of the SDA service.
        /// </summary>
        string ServiceId { get; }

        /// <summary>
        /// The current session's credentials, Base64 encoded and formatted for use
        /// in an HTTP Authorization header field.
        /// </summary>
        string CredentialsAsBase64 { get; }

        /// <summary>
        /// A value indicating whether a session to the SDA service has been established.
        /// </summary>
        bool Connected { get; set; }

        /// <summary>
        /// The URL of the web proxy.
        /// </summary>
        string SdaTcpProxy { get; }

        /// <summary>
        /// Creates a new <see cref="IUdpServer" /> instance.
        /// </summary>
        /// <returns>The <see cref="IUdpServer" /> instance.</returns>
        IUdpServer CreateUdpSocket();

        /// <summary>
        /// Creates a new TCP proxy using the specified uri and binds it to a local port.
        /// </summary>
        /// <param name="uri">A URI associated with an SDA proxy.</param>
        /// <returns>
        /// The proxy created or an empty endpoint if the proxy could not be created.
        /// </returns>
        IPEndPoint CreateTcpProxy(IGdsApiUri uri);

        /// <summary>
        /// Creates a new proxy service for the specified device using its SDA ID.
        /// </summary>
        /// <param name="deviceAddress">
        /// The public IP address of an SDA device.
        /// </param>
        /// <returns>
        /// The proxy created or an empty endpoint if the proxy could not be created.
        /// </returns>
        IPEndPoint CreateServiceProxy(IPAddress deviceAddress);

        /// <summary>
        /// Creates a new firmware update proxy for a specified device.
        /// </summary>
        /// <param name="deviceAddress">
        /// The public IP address of an SDA device.
        /// </param>
        /// <returns>
        /// The proxy created or an empty endpoint if the proxy could not be created.
        /// </returns>
        IPEndPoint CreateFirmwareUpdateProxy(IPAddress deviceAddress);

        /// <summary>
        /// Creates a new HTTP proxy.
        /// </summary>
        /// <param name="uriString">The URI to create the proxy for.</param>
        /// <param name="useSyriTroUrl">if set to <c>true</c> [use selsatia one url].</param>
        /// <returns>The $IPEndpointProxyBase-URL or null on failure.</returns>
        string CreateHttpProxy(string uriString, bool useSyriTroUrl = false);

        /// <summary>
        /// Enables support for KNX connections.
        /// </summary>
        /// <returns>
        /// true if support for KNX connections was successfully enabled,
        /// false if not.
        /// </returns>
        /// <remarks>
        /// This is a no-op for version 5.0 or earlier of the library.
        /// </remarks>
        bool EnableKnx();

        /// <summary>
        /// Disables support for KNX connections.
        /// </summary>
        /// <remarks>
        /// This is a no-op for version 5.0 or earlier of the library.
        /// </remarks>
        void DisableKnx();

        /// <summary>
        /// Creates an $AuthenticationKey-object
        /// </summary>
        /// <param name="connectorId">connector id</param>
        /// <param name="activationKey">activation key</param>
        /// <returns>The $AuthenticationKey</returns>
        AuthenticationKey CreateAuthenticationKey(string connectorId, string activationKey);

        /// <summary>
        /// Disconnect sdaApiHandler from service.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Query a device name from service.
        /// </summary>
        /// <param name="connectorId">connector id</param>
        /// <param name="authenticationKey">authentication key</param>
        /// <returns>Device name or <c>null</c> on failure.</returns>
        string GetDeviceName(string connectorId, string authenticationKey);

        /// <summary>
        /// Creates a new composite endpoint proxy based on the specified address and port supplied.
        /// </summary>
        /// <param name="address">The public device IP address.</param>
        /// <param name="port">The port.</param>
        /// <returns>The $IPEndPoint or null on failure.</returns>
        IPEndPoint CreateProxy(IPAddress address, ushort port);
    }
}
