namespace Selsatia.Sollemex.Core.Contracts.Device.Credentials
{
    /// <summary>
    /// Defines a bundle of device credentials with a MAC and a password.
    /// </summary>
    public interface IDeviceCredentialsWithMac : IDeviceCredentialsPasswordOnly
    {
        /// <summary>
        /// Gets or sets the device MAC. Must not be empty or null.
        /// </summary>
        string MacAddress { get; set; }
    }
}
