/*
 * Password and MAC credentials that also hold a device type id, a hardware revision and a CRC-16
 * value stored as text.
 */
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;

namespace Selsatia.Sollemex.Core.Device.Credentials
{
    public class DeviceCredentialsWithMacAndType : DeviceCredentialsWithMac, IDeviceCredentialsWithMacAndType
    {
        public int TypeId { get; set; }

        public int HardwareRevision { get; set; }

        public string Crc16 { get; set; }
    }
}
