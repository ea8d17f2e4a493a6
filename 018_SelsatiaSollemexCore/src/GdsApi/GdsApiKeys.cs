/*
 * String keys for device settings: name, project, network addressing, DNS and time values. Some
 * keys differ from their constant names: TimeZoneId is "TimeZoneID", NtpActive is "Ntp", and the
 * DNS keys are NameServer and NameServer2.
 */
namespace Selsatia.Sollemex.Core.GdsApi
{
    public class GdsApiKeys
    {
        public const string DeviceName = "DeviceName";
        public const string Project = "Project";
        public const string Dhcp = "Dhcp";
        public const string IpAddress = "IpAddress";
        public const string SubnetMask = "SubnetMask";
        public const string DefaultGateway = "DefaultGateway";
        public const string TimeZoneId = "TimeZoneID";
        public const string NtpServerAddress = "NtpServerAddress";
        public const string NtpActive = "Ntp";
        public const string PrimaryDns = "NameServer";
        public const string SecondaryDns = "NameServer2";
    }
}
