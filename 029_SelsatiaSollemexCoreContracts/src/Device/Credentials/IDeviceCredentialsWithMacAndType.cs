namespace Selsatia.Sollemex.Core.Contracts.Device.Credentials
{
    /// <summary>
    /// Defines a bundle of device credentials with a MAC, a password and a device type id.
    /// </summary>
    public interface IDeviceCredentialsWithMacAndType : IDeviceCredentialsWithMac
    {
        /// <summary>
        /// Gets or sets the enum value, that is assigned to the type of the device.
        /// </summary>
        int TypeId { get; set; }

        /// <summary>
        /// Hardware revision, carried together with the type id.
        /// </summary>
        int HardwareRevision { get; set; }

        /// <summary>
        /// CRC16 checksum kept as text; WrongDevice is reported when it does not match.
        /// </summary>
        string Crc16 { get; set; }
    }
}
