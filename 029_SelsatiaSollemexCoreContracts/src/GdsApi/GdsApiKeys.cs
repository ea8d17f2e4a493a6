namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
    public class GdsApiKeys
    {
        /// <summary>
        /// This value is special and cannot change
        /// </summary>
        public const string EntityName = "AppDeviceName";

        // Do not remove "Device id" otherwise calibration setting on device will get lost.
        public const string LogicalName = "DeviceName";
        /// <summary>
        /// These strings are the key names used on the device side, so renaming one breaks the
        /// matching key on the device.
        /// </summary>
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
        public const string Time = "Time";
    }
}
