namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using System.Threading.Tasks;

    using Selsatia.Sollemex.Core.Contracts.Device;

    /// <summary>
    /// Pairing the device comes first so its licenses can be fetched.
    /// </summary>
    public interface IPairingAndLicensingService
    {
        /// <summary>
        /// Pairs the current device and retrieves the licenses.
        /// </summary>
        /// <param name="device">The device model.</param>
        /// <returns>A task.</returns>
        Task PairDeviceAndRetrieveLicenses(IPhysicalDeviceModel device);
    }
}
