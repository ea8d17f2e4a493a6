using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess
{
    /// <summary>
    /// Defines the interface for a serivce to access the Secure Device Access infrastructure.
    /// </summary>
    public interface ISdaClient : IDisposable
    {
        // Version Utility Functions

        /// <summary>Hub version</summary>
        string HubVersion { get; }
        /// <summary>Identifies the current service</summary>
        string ServiceId { get; }
        /// <summary>UTC Time, of last connection to the hub</summary>
        System.ValueType ServiceLastConnectedTime { get; }
        /// <summary>SDA service version Major.Minor.Revision part only</summary>
        string ServiceVersion { get; }

        // Service Connection Functions

        /// <summary>
        /// @brief Connect to SDA service.
        /// Pairs and connects a service to the current Hub session or a new one.
        /// @param serviceId Service ID
        /// @param userName Username to use or empty for default
        /// @param password Password to use or empty for default
        /// @param timeout out burst per second to avoid flooding
        /// @return SDA client status code
        /// @see Hub::IAKey
        /// @see Hub::IUser
        /// </summary>
        SdaConnectResult Connect(string serviceId, string userName, String password, uint timeout);

        /// <summary>
        /// @brief Connect to SDA service using an AKey.
        /// Pairs and connects a service to the current Hub session or a new one.
        /// An AKey is needed to connect to local devices.
        /// Connect should be called only once per device during setup process.
        /// For further Hub connections, CreateAKey should be used.
        /// @param shortServiceId Service ID
        /// @param aKey AKey to use
        /// @param timeout out burst per second to avoid flooding
        /// @return SDA client status code
        /// @see Hub::IAKey
        /// @see Hub::IUser
        /// </summary>
        SdaConnectResult Connect(string shortServiceId, string aKey, uint timeout);

        /// <summary>
        /// @brief Connect to SDA service with the Hub configured service user
        /// configured for the service.
        /// Pairs and connects a service to the current Hub session or a new one.
        /// @param serviceId Service ID
        /// @param timeout out burst per second to avoid flooding
        /// @return SDA client status code
        /// @see Hub::IAKey
        /// @see Hub::IUser
        /// </summary>
        SdaConnectResult Connect(string serviceId, uint timeout);

        // User/Key Functions

        /// <summary>
        /// @brief Creates an AKey for a service.
        /// @param shortServiceId Service ID
        /// @param userName Username to create the key for
        /// @param password Password of user account on Hub
        /// @param aKeyName Name of the AKey
        /// @param timeout out burst per second to avoid flooding
        /// @param aKey AKey (out)
        /// @return SDA client status code
        /// @see Hub::IAKey
        /// </summary>
        SdaConnectResult CreateAKey([MarshalAs(UnmanagedType.LPStr)] string shortServiceId, [MarshalAs(UnmanagedType.LPStr)] String userName, [MarshalAs(UnmanagedType.LPStr)] String password, [MarshalAs(UnmanagedType.LPStr)] String aKeyName, uint timeout, out IAKey aKey);


        /// <summary>
        /// @brief Deletes an AKey of a service.
        /// @param shortServiceId Service ID
        /// @param userName Username to create the key for
        /// @param password Password of user account on Hub
        /// @param aKey AKey to delete
        /// @param timeout out burst per second to avoid flooding
        /// @return SDA client status code
        /// @see Hub::IAKey
        /// </summary>
        SdaConnectResult DeleteAKey([MarshalAs(UnmanagedType.LPStr)] string shortServiceId, [MarshalAs(UnmanagedType.LPStr)] string userName, [MarshalAs(UnmanagedType.LPStr)] string password, [MarshalAs(UnmanagedType.LPStr)] string aKey, uint timeout);

        /// <summary>
        /// @brief Gets the list of available AKeys
        /// @param shortServiceId Service ID
        /// @param userName Username
        /// @param password Password of account
        /// @param timeout out burst per second to avoid flooding
        /// @param aKeyList List of AKeys for the service (out)
        /// @return SDA client status code
        /// @see Hub::IAKey
        /// </summary>
        SdaConnectResult GetAKeys([MarshalAs(UnmanagedType.LPStr)] string shortServiceId, [MarshalAs(UnmanagedType.LPStr)] string userName, [MarshalAs(UnmanagedType.LPStr)] string password, uint timeout, out List<IAKey> aKeyList);

        /// <summary>
        /// @brief Obtain the connection details from this application instance at
        /// the current Hub to access resp. manage a SDA service.
        /// @param shortServiceId Service ID
        /// @param userName Username
        /// @param password Password of account
        /// @param timeout out burst per second to avoid flooding
        /// @param sessionTicket Session ID (out)
        /// @param hubUrl URL to the hub for devices (out)
        /// @return SDA client status code
        /// @see Hub::IAKey
        /// </summary>
        SdaConnectResult GetConnectionInfo([MarshalAs(UnmanagedType.LPStr)] string shortServiceId, [MarshalAs(UnmanagedType.LPStr)] string userName, [MarshalAs(UnmanagedType.LPStr)] string password, uint timeout, [MarshalAs(UnmanagedType.LPStr)] out string sessionTicket, [MarshalAs(UnmanagedType.LPStr)] out string hubUrl);

        /// <summary>
        /// @brief Gets SDA service connection information
        /// @param shortServiceId Service ID
        /// @param aKey AKey to use
        /// @param timeout out burst per second to avoid flooding
        /// @param serviceInfo SDA service connection information (out)
        /// @return SDA client status code
        /// @see Hub::IAKey
        /// @see Hub::IServiceInfo
        /// </summary>
        SdaConnectResult GetServiceInfo([MarshalAs(UnmanagedType.LPStr)] string shortServiceId, [MarshalAs(UnmanagedType.LPStr)] string aKey, uint timeout, out IServiceInfo serviceInfo);

        /// <summary>
        /// @brief Gets the list of services offered to a user.
        /// @param userName Username
        /// @param password Password of account
        /// @param timeout out burst per second to avoid flooding
        /// @param serviceInfoList offered services (out)
        /// @return SDA client status code
        /// @see Hub::IAKey
        /// </summary>
        SdaConnectResult GetUserServiceList([MarshalAs(UnmanagedType.LPStr)] string userName, [MarshalAs(UnmanagedType.LPStr)] string password, uint timeout, out List<IServiceInfo> serviceInfoList);

        /// <summary>
        /// @brief Validates an AKey by each online SDA service.
        /// @param shortServiceId Service ID
        /// @param aKeyOrCode AKey to validate
        /// @param timeout out burst per second to avoid flooding
        /// @param updatedAKey Updated AKey for the service in case of success (out)
        /// @return SDA client status code
        /// @see Hub::AKeyValidationResult"/>
        /// </summary>
        SdaConnectResult ValidateAKey([MarshalAs(UnmanagedType.LPStr)] string shortServiceId, [MarshalAs(UnmanagedType.LPStr)] string aKeyOrCode, uint timeout, out IAKey updatedAKey);
    }
}
