namespace Selsatia.Sollemex.Core.Contracts.Device.Credentials
{
    /// <summary>
    /// Defines a bundle of device credentials with all current mandatory information.
    /// </summary>
    public interface IDeviceCredentials
    {
        /// <summary>
        /// Returns the result of the command <see cref="IDeviceCredentialsService.IsCredentialsValid"/>.
        /// </summary>
        DeviceCredentialsResult Result { get; set; }
    }
}
