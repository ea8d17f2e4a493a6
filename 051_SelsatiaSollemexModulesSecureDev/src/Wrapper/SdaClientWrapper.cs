using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper
{
    /// <summary>
    /// Wrapper for LibSdaClient.SdaClient
    /// </summary>
    public class SdaClientWrapper : ISdaClient
    {
        /// <summary>
        /// Library client owned by this wrapper. It is created once in the constructor and released
        /// in Dispose, and every member below forwards to this same instance.
        /// </summary>
        private readonly LibSdaClient.SdaClient sdaClient;

        /// <summary>
        /// configXml must be non-null and non-empty; otherwise an ArgumentException is thrown
        /// before the library client is created.
        /// </summary>
        public SdaClientWrapper(string configXml)
        {
            if (string.IsNullOrEmpty(configXml))
            {
                // The exception message carries only the parameter name, not the offending value.
                throw new ArgumentException(nameof(configXml));
            }

            sdaClient = new LibSdaClient.SdaClient(configXml);
        }

        public string HubVersion
        {
            get
            {
                return sdaClient.HubVersion;
            }
        }

        public HashSet<LibSdaClient.SdaClient.ServiceCapability> ServiceCapabilities
        {
            get
            {
                return sdaClient.ServiceCapabilities;
            }
        }

        public string ServiceId
        {
            get
            {
                return sdaClient.ServiceId;
            }
        }

        /// <summary>
        /// Returned as ValueType, so callers get a boxed value and must cast it to the concrete
        /// type the library provides.
        /// </summary>
        public ValueType ServiceLastConnectedTime
        {
            get
            {
                return sdaClient.ServiceLastConnectedTime;
            }
        }

        public string ServiceVersion
        {
            get
            {
                return sdaClient.ServiceVersion;
            }
        }

        /// <summary>
        /// Exposes the underlying library instance so TcpProxyWrapper and UdpServerWrapper can hand
        /// it to library types that need the real client.
        /// </summary>
        public LibSdaClient.SdaClient GetSdaClient()
        {
            return sdaClient;
        }

        /// <summary>
        /// Login procedure using username and password for the specified service id
        /// </summary>
        /// <param name="serviceId">Id of the service to log into</param>
        /// <param name="userName">The username to use for login</param>
        /// <param name="password">The password to use for login</param>
        /// <param name="timeout">Request timeout in seconds</param>
        public SdaConnectResult Connect(string serviceId, string userName, string password, uint timeout)
        {
            // Every library result goes through ParseFromConnectResult, so callers only ever see
            // SdaConnectResult values.
            return ParseFromConnectResult(sdaClient.Connect(serviceId, userName, password, timeout));
        }
        /// <summary>
        /// Login procedure for the specified service id using client's username and password
        /// </summary>
        /// <param name="serviceId">Id of the service to log into</param>
        /// <param name="timeout">Request timeout in seconds</param>
        public SdaConnectResult Connect(string serviceId, uint timeout)
        {
            return ParseFromConnectResult(sdaClient.Connect(serviceId, timeout));
        }
        /// <summary>
        /// Login procedure to log in using an aKey
        /// </summary>
        /// <param name="shortServiceId">Serial number of the service to connect to</param>
        /// <param name="aKey">AKey to use for connect</param>
        /// <param name="timeout">If this timeout is exceeded, the SDA Hub stops, all resources are deposited</param>
        /// <returns>Connect result</returns>
        public SdaConnectResult Connect(string shortServiceId, string aKey, uint timeout)
        {
            return ParseFromConnectResult(sdaClient.Connect(shortServiceId, aKey, timeout));
        }
        /// <summary>
        /// Creates an AKey associated with a device
        /// </summary>
        /// <param name="shortServiceId">Short service id of the device on which the SDAService is running</param>
        /// <param name="userName">The username to be used for login</param>
        /// <param name="password">The password to be used for login</param>
        /// <param name="aKeyName">The name of the AKey to be created</param>
        /// <param name="timeout">If this timeout is exceeded, the SDA Hub stops, all resources are deposited</param>
        /// <param name="aKey">Output parameter. Will contain the AKey, if the method was successful</param>
        public SdaConnectResult CreateAKey(string shortServiceId, string userName, string password, string aKeyName, uint timeout, out IAKey aKey)
        {
            // The out parameter is assigned before the library call, so callers always receive a
            // non-null wrapper, even when the result is not Success.
            aKey = new AKeyWrapper();

            // The library's out value is attached to the wrapper whatever the result, so on
            // failure the wrapper's AKey holds whatever the library left there.
            var result = ParseFromConnectResult(sdaClient.CreateAKey(shortServiceId, userName, password, aKeyName, timeout, out var aKeyItem));

            ((AKeyWrapper)aKey).AKey = aKeyItem;

            return result;
        }
        /// <summary>
        /// Deletes an AKey associated with a device
        /// </summary>
        /// <param name="shortServiceId">Short service id of the device on which the SDAService is running</param>
        /// <param name="userName">The username to be used for login</param>
        /// <param name="password">The password to be used for login</param>
        /// <param name="aKey">AKey to be deleted</param>
        /// <param name="timeout">If this timeout is exceeded, the SDA Hub stops, all resources are deposited</param>
        public SdaConnectResult DeleteAKey(string shortServiceId, string userName, string password, string aKey, uint timeout)
        {
            return ParseFromConnectResult(sdaClient.DeleteAKey(shortServiceId, userName, password, aKey, timeout));
        }

        /// <summary>
        /// Disposes the library client; this wrapper must not be used afterwards, and proxies or
        /// UDP servers started with it depend on the same instance.
        /// </summary>
        public void Dispose()
        {
            sdaClient.Dispose();
        }

        /// <summary>
        /// Returns a list of all AKeys associated with a device, regardless, wether they are valid or not.
        /// </summary>
        /// <remarks>
        /// This method may only be called, when authenticated using username and password.
        /// Using an AKey for login will result in failure.
        /// </remarks>
        /// <param name="shortServiceId">Serial number of the service to connect to</param>
        /// <param name="userName">UserName to use for authentication. Currently limited to "admin"</param>
        /// <param name="password">Password to use for authentication</param>
        /// <param name="timeout">If this timeout is exceeded, the SDA Hub stops, all resources are deposited</param>
        /// <param name="aKeyList">Output parameter. Will contain the list of AKeys, if the method was successful</param>
        public SdaConnectResult GetAKeys(string shortServiceId, string userName, string password, uint timeout, out List<IAKey> aKeyList)
        {
            // Created first so the caller always gets a list instance; it is filled from the
            // library's output regardless of the returned result.
            aKeyList = new List<IAKey>();

            var result = ParseFromConnectResult(sdaClient.GetAKeys(shortServiceId, userName, password, timeout, out var akeys));

            // Each library AKey gets its own wrapper, in the order the library returned them.
            foreach (var item in akeys)
            {
                var aKey = new AKeyWrapper();

                ((AKeyWrapper)aKey).AKey = item;

                aKeyList.Add(aKey);
            }

            return result;
        }
        /// <summary>
        /// This method is used to get the session ticket and the websocket url of the connected hub. This may be e.g.
        /// useful, if you are working with QC.
        /// </summary>
        /// <param name="shortServiceId">Short service id of the device to connect to</param>
        /// <param name="userName">UserName to use for authentication. Currently limited to "admin"</param>
        /// <param name="password">Password to use for authentication</param>
        /// <param name="timeout">If this timeout is exceeded, the SDA Hub stops, all resources are deposited</param>
        /// <param name="sessionTicket">Output parameter. Will contain the ticket identifying the current connection. Only set, if the method is successful.</param>
        /// <param name="hubUrl">Output parameter. Will contain the URL for accessing the hub with this connection. Only set, if the method is successful.</param>
        /// <returns>Connect result</returns>
        public SdaConnectResult GetConnectionInfo(string shortServiceId, string userName, string password, uint timeout, out string sessionTicket, out string hubUrl)
        {
            // Both out strings come straight from the library; no wrapping or defaulting happens
            // here.
            return ParseFromConnectResult(sdaClient.GetConnectionInfo(shortServiceId, userName, password, timeout, out sessionTicket, out hubUrl));
        }
        /// <summary>
        /// Returns additional information about a service
        /// </summary>
        /// <param name="shortServiceId">Serial number of the service to connect to</param>
        /// <param name="aKey">AKey to use for connect</param>
        /// <param name="timeout">If this timeout is exceeded, the SDA Hub stops, all resources are deposited</param>
        /// <param name="serviceInfo">Output parameter. Will contain the service info, if the method was successful</param>
        /// <returns>Connect result</returns>
        public SdaConnectResult GetServiceInfo(string shortServiceId, string aKey, uint timeout, out IServiceInfo serviceInfo)
        {
            // Assigned before the call so callers always receive a non-null wrapper; its
            // ServiceInfo may still be whatever the library produced on failure.
            serviceInfo = new ServiceInfoWrapper();

            var result = ParseFromConnectResult(sdaClient.GetServiceInfo(shortServiceId, aKey, timeout, out var serviceInfoItem));

            ((ServiceInfoWrapper)serviceInfo).ServiceInfo = serviceInfoItem;

            return result;
        }
        /// <summary>
        /// Gets a list of all services, the authenticated user can log into
        /// </summary>
        /// <param name="userName">UserName to use for logging into services</param>
        /// <param name="password">Password to use for logging into services</param>
        /// <param name="timeout">If this timeout is exceeded, the SDA Hub stops, all resources are deposited</param>
        /// <param name="serviceInfoList">Output parameter. Will contain the list, if the method was successful</param>
        /// <returns>Connect result</returns>
        public SdaConnectResult GetUserServiceList(string userName, string password, uint timeout, out List<IServiceInfo> serviceInfoList)
        {
            // Created first so callers always get a list instance, even when the result signals an
            // error.
            serviceInfoList = new List<IServiceInfo>();

            var result = ParseFromConnectResult(sdaClient.GetUserServiceList(userName, password, timeout, out var serviceInfoItems));

            // One ServiceInfoWrapper per library item, in the library's order.
            foreach (var item in serviceInfoItems)
            {
                var serviceInfo = new ServiceInfoWrapper();

                ((ServiceInfoWrapper)serviceInfo).ServiceInfo = item;

                serviceInfoList.Add(serviceInfo);
            }

            return result;
        }
        /// <summary>
        /// Validates an aKey
        /// </summary>
        /// <param name="shortServiceId">Serial number of the service to connect to</param>
        /// <param name="aKeyOrCode">AKey or AKey code to be validated</param>
        /// <param name="timeout">If this timeout is exceeded, the SDA Hub stops, all resources are deposited</param>
        /// <param name="aKey">Output parameter. Will contain the validated AKey, if the method was successful. Can be empty, if AKey code has not been scanned/confirmed yet.</param>
        public SdaConnectResult ValidateAKey(string shortServiceId, string aKeyOrCode, uint timeout, out IAKey aKey)
        {
            // As with CreateAKey, a wrapper is always returned; its AKey may be empty when a code
            // has not been confirmed yet.
            aKey = new AKeyWrapper();

            var result = ParseFromConnectResult(sdaClient.ValidateAKey(shortServiceId, aKeyOrCode, timeout, out var akey));

            ((AKeyWrapper)aKey).AKey = akey;

            return result;
        }

        /// <summary>
        /// Maps each library ConnectResult to the SdaConnectResult of the same name. Any library
        /// value not listed here becomes UnkwownResult, so a new library value must get its own
        /// case to be told apart.
        /// </summary>
        private SdaConnectResult ParseFromConnectResult(LibSdaClient.SdaClient.ConnectResult connectResult)
        {
            switch (connectResult)
            {
                case LibSdaClient.SdaClient.ConnectResult.AlreadyConnected:
                    {
                        return SdaConnectResult.AlreadyConnected;
                    }
                case LibSdaClient.SdaClient.ConnectResult.Timeout:
                    {
                        return SdaConnectResult.Timeout;
                    }
                case LibSdaClient.SdaClient.ConnectResult.Success:
                    {
                        return SdaConnectResult.Success;
                    }
                case LibSdaClient.SdaClient.ConnectResult.ServiceNotConnected:
                    {
                        return SdaConnectResult.ServiceNotConnected;
                    }
                case LibSdaClient.SdaClient.ConnectResult.ServiceNoMoreClients:
                    {
                        return SdaConnectResult.ServiceNoMoreClients;
                    }
                case LibSdaClient.SdaClient.ConnectResult.ServiceLicenseExpired:
                    {
                        return SdaConnectResult.ServiceLicenseExpired;
                    }
                case LibSdaClient.SdaClient.ConnectResult.LicenseRestrictionTime:
                    {
                        return SdaConnectResult.LicenseRestrictionTime;
                    }
                case LibSdaClient.SdaClient.ConnectResult.LicenseRestrictionCount:
                    {
                        return SdaConnectResult.LicenseRestrictionCount;
                    }
                case LibSdaClient.SdaClient.ConnectResult.WebserverTimeout:
                    {
                        return SdaConnectResult.WebserverTimeout;
                    }
                case LibSdaClient.SdaClient.ConnectResult.WebserverProtocolError:
                    {
                        return SdaConnectResult.WebserverProtocolError;
                    }
                case LibSdaClient.SdaClient.ConnectResult.WebserverConnectionError:
                    {
                        return SdaConnectResult.WebserverConnectionError;
                    }
                case LibSdaClient.SdaClient.ConnectResult.AuthenticationFailed:
                    {
                        return SdaConnectResult.AuthenticationFailed;
                    }
                case LibSdaClient.SdaClient.ConnectResult.UnknownServiceId:
                    {
                        return SdaConnectResult.UnknownServiceId;
                    }
                case LibSdaClient.SdaClient.ConnectResult.MisformattedServiceId:
                    {
                        return SdaConnectResult.MisformattedServiceId;
                    }
                case LibSdaClient.SdaClient.ConnectResult.SessionTicketError:
                    {
                        return SdaConnectResult.SessionTicketError;
                    }
                case LibSdaClient.SdaClient.ConnectResult.HubTimeOut:
                    {
                        return SdaConnectResult.HubTimeOut;
                    }
                case LibSdaClient.SdaClient.ConnectResult.HubProtocolError:
                    {
                        return SdaConnectResult.HubProtocolError;
                    }
                case LibSdaClient.SdaClient.ConnectResult.HubConnectionError:
                    {
                        return SdaConnectResult.HubConnectionError;
                    }
                case LibSdaClient.SdaClient.ConnectResult.InternalError:
                    {
                        return SdaConnectResult.InternalError;
                    }
                case LibSdaClient.SdaClient.ConnectResult.AccessGroupDisabled:
                    {
                        return SdaConnectResult.AccessGroupDisabled;
                    }
                case LibSdaClient.SdaClient.ConnectResult.NotAuthorizedForService:
                    {
                        return SdaConnectResult.NotAuthorizedForService;
                    }
                case LibSdaClient.SdaClient.ConnectResult.AuthenticationRequired:
                    {
                        return SdaConnectResult.AuthenticationRequired;
                    }
                case LibSdaClient.SdaClient.ConnectResult.QcNotAllowed:
                    {
                        return SdaConnectResult.QcNotAllowed;
                    }
                case LibSdaClient.SdaClient.ConnectResult.ParameterError:
                    {
                        return SdaConnectResult.ParameterError;
                    }
                // Catches every library value that has no explicit case above.
                default:
                    {
                        return SdaConnectResult.UnkwownResult;
                    }
            }
        }
    }
}
