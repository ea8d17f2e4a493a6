/*
 * Network, naming, NTP and time settings reported for a device, given both as flat fields and as
 * the grouped IpConfiguration and TimeConfiguration objects.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    using System.Collections.Generic;

    using Device;

    public interface IGdsResponseForGetDeviceConfiguration : IGdsResponse
    {        
        string IpAddress { get; }

        string SubnetMask { get; }

        /// <summary>
        /// Dhcp, Ntp, NtpInterval and TimeZoneId are nullable, so callers must handle a missing
        /// value for each.
        /// </summary>
        bool? Dhcp { get; }

        string DefaultGateway { get; }

        string NameServer { get; }

        string NameServer2 { get; }

        string EntityName { get; }

        string LogicalName { get; }

        string ProjectId { get; }

        bool? Ntp { get; }

        int? NtpInterval { get; }

        bool FactoryPasswordActive { get; }

        string NtpServerAddress { get; }

        int? TimeZoneId { get; }

        /// <summary>
        /// Time and UtcTime are raw strings; this contract does no parsing.
        /// </summary>
        string Time { get; }

        string UtcTime { get; }

        IIpConfiguration IpConfiguration { get; }

        ITimeZone TimeConfiguration { get; }

        /// <summary>
        /// The only member here with a setter, so the Ipc map can be replaced after the response
        /// exists.
        /// </summary>
        IDictionary<string, string> Ipc { get; set; }
    }
}
