using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Interfaces.Operations
{
    /// <summary>
    /// Provides functionality to pair a device (via NetworkManagement EMI or GDS).
    /// </summary>
    public interface IDevicePairOperation
    {
        /// <summary>
        /// Determines whether pairing is commissioned.
        /// </summary>
        /// <param name="device">The device to check.</param>
        /// <returns>
        ///   <c>true</c> if this instance is pairing commissioned; otherwise, <c>false</c>.
        /// </returns>
        bool IsPairingCommissioned(IDeviceModel device);

        /// <summary>
        /// Pairs a device with the device model and the discovered device model.
        /// </summary>
        /// <param name="deviceModel">The device model for pairing.</param>
        /// <param name="discoveredDeviceModel">The discovered device model for pairing.</param>
        void Pair(IDeviceModel deviceModel, IDiscoveredDeviceModel discoveredDeviceModel);


        /// <summary>
        /// Unpairs a device with the device model.
        /// </summary>
        /// <param name="deviceModel">The device model for unpairing.</param>
        /// <param name="executeOnGds">true if the unpair should also be executed via GDS, false if not.</param>
        void Unpair(IDeviceModel deviceModel, bool executeOnGds = true);
    }
}
