namespace Selsatia.Sollemex.Core.Contracts.Device.Credentials
{
    /// <summary>
    /// Defines a bundle of device credentials with a password.
    /// </summary>
    public interface IDeviceCredentialsPasswordOnly : IDeviceCredentials
    {
        /// <summary>
        /// Gets or sets the device password. May be empty or null if the device is not yet configured.
        /// </summary>
        string Password { get; set; }
    }
}
