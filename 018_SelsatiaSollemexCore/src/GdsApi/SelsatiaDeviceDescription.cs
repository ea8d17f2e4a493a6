using System.Text;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.GdsApi
{
    /// <summary>
    /// Class which contains SELSATIA custom UPNP device description data.
    /// </summary>
    public class SelsatiaDeviceDescription : ISelsatiaDeviceDescription
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="macAddress">Device mac address.</param>
        /// <param name="firmwareVersion">Device firmware version.</param>
        /// <param name="hardwareVersion">Device hardware version.</param>
        /// <param name="healthStates">Device health states.</param>
        public SelsatiaDeviceDescription(string macAddress, string firmwareVersion, string hardwareVersion, IHealthStates healthStates)
        {
            // Values are stored as given. Null is accepted, though the parser passes an empty
            // string rather than null for a missing field.
            FirmwareVersion = firmwareVersion;
            MacAddress = macAddress;
            HardwareVersion = hardwareVersion;
            HealthStates = healthStates;
        }

        /// <summary>
        /// The device mac address.
        /// </summary>
        public string MacAddress { get; private set; }

        /// <summary>
        /// The device firmware version.
        /// </summary>
        public string FirmwareVersion { get; private set; }

        /// <summary>
        /// The device hardware version.
        /// </summary>
        public string HardwareVersion { get; private set; }

        /// <summary>
        /// The discovered device health states.
        /// </summary>
        public IHealthStates HealthStates { get; private set; }

        /// <summary>
        /// Debug string.
        /// </summary>
        /// <returns>The debug string.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // HealthStates is printed through its own ToString. A null reference formats as an
            // empty string, so printing never fails on it.
            sb.Append(string.Format("MAC: {0}, FW: {1}, HW: {2}, HealthStates: {3}", MacAddress, FirmwareVersion, HardwareVersion, HealthStates));
            // The trailing newline keeps each record on its own line when several are logged
            // together.
            sb.AppendLine();

            return sb.ToString();
        }
    }
}
