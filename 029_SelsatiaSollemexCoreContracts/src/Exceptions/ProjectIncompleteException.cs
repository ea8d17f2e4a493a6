/*
 * Expected exception that keeps a device's name, IP address and MAC address. It builds its message
 * by filling these values into a resource template.
 */
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Core.Contracts.Exceptions
{
    public class ProjectIncompleteException : ExpectedException
    {
        /// <summary>
        /// Placeholder tokens that must appear verbatim in the resource text. A token missing from
        /// the template is simply not replaced.
        /// </summary>
        public const string DeviceNameKey = "{deviceName}";
        public const string IpAddressKey = "{ipAddress}";
        public const string MacAddressKey = "{macAddress}";

        public ProjectIncompleteException(string deviceName, string ipAddress, string macAddress)
            : base(CreateMessage(deviceName, ipAddress, macAddress))
        {
            DeviceName = deviceName;
            IpAddress = ipAddress;
            MacAddress = macAddress;
        }

        public string DeviceName { get; }

        public string IpAddress { get; }

        public string MacAddress { get; }

        private static string CreateMessage(string deviceName, string ipAddress, string macAddress)
        {
            // Replace swaps every occurrence of a token. A null value removes the token, so a null
            // ipAddress turns "{ipAddress}" into nothing.
            return
                Resources.Resources.ProjectIncompleteExceptionMessage.Replace(DeviceNameKey, deviceName)
                .Replace(IpAddressKey, ipAddress)
                .Replace(MacAddressKey, macAddress);
        }
    }
}
