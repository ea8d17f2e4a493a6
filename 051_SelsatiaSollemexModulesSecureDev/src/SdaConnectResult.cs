/*
 * Lists the status codes that the SDA client connect and key operations return. Every value is
 * explicit and they run from 0 to 24 without gaps.
 */
namespace Selsatia.Sollemex.Modules.SecureDeviceAccess
{
    /// <summary>
    /// Result codes for creating connections to SDA services.
    /// </summary>
    public enum SdaConnectResult
    {
        /// <summary>
        /// Success is 0, so it is also the default value of an unassigned SdaConnectResult field.
        /// </summary>
        Success = 0,
        ServiceNotConnected = 1,
        ServiceNoMoreClients = 2,
        ServiceLicenseExpired = 3,
        LicenseRestrictionTime = 4,
        LicenseRestrictionCount = 5,
        WebserverTimeout = 6,
        WebserverProtocolError = 7,
        WebserverConnectionError = 8,
        AuthenticationFailed = 9,
        UnknownServiceId = 10,
        MisformattedServiceId = 11,
        SessionTicketError = 12,
        HubTimeOut = 13,
        HubProtocolError = 14,
        HubConnectionError = 15,
        InternalError = 16,
        AccessGroupDisabled = 17,
        NotAuthorizedForService = 18,
        AuthenticationRequired = 19,
        QcNotAllowed = 20,
        ParameterError = 21,
        Timeout = 22,
        AlreadyConnected = 23,
        /// <summary>
        /// The values are written out explicitly, so reordering or inserting members does not
        /// change the numbers already used for existing codes.
        /// </summary>
        UnkwownResult = 24,
    }
}
