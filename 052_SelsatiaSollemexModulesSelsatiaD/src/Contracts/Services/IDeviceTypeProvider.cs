namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services
{
    /// <summary>
    /// Tells device families apart by their device type.
    /// </summary>
    public interface IDeviceTypeProvider
    {
        /// <summary>
        /// Whether the device type is one of the SyriTro main server's types.
        /// </summary>
        bool IsSyriTro(string deviceType);
    }
}
